/*
 * A Unity component class with an empty body, holding no state.
 */
using UnityEngine;

public class PlayerInspector : MonoBehaviour
{
}
