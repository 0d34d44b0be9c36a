using UnityEngine;

public class PlayerInteraction : MonoBehaviour
{
}
