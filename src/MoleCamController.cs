using UnityEngine;

// The terrain manipulator's camera.
public class MoleCamController : MonoBehaviour
{
    public static MoleCamController i { get; private set; }

    // Counts down while the camera slides after the player; below 0 it has settled.
    public float kinematicSlidingTimer = -1f;

    public void Awake()
    {
        i = this;
    }
}
