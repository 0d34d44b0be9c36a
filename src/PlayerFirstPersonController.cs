using UnityEngine;

/// <summary>
/// Moves the player in first person. refresh asks it to re-read its state on the next update.
/// </summary>
public class PlayerFirstPersonController : MonoBehaviour
{
    public Vector3 velocity;
    public bool isOnGround;
    public bool refresh;
}
