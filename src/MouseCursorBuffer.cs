using UnityEngine;

/// <summary>
/// The UI's mouse cursor object.
/// </summary>
public class MouseCursorBuffer : MonoBehaviour
{
}
