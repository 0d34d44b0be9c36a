using UnityEngine;

public class PlayerDigger : MonoBehaviour
{
}
