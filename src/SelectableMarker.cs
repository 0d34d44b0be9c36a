using UnityEngine;

// Marks a world object the player can select (a highlight target).
public class SelectableMarker : MonoBehaviour
{
}
