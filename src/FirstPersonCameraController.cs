using UnityEngine;

public class FirstPersonCameraController : MonoBehaviour
{
    // Degrees; negative looks down.
    public float pitch;
    public Camera myCamera;
}
