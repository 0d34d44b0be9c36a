using UnityEngine;

// The first-person camera rig; ProjectileCamera is the camera the player looks through.
public class FLPCameraController : MonoBehaviour
{
    public static FLPCameraController instance;

    public Camera ProjectileCamera;

    public void Awake()
    {
        instance = this;
    }
}
