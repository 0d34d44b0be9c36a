using UnityEngine;

// The player's movement and camera while the terrain manipulator is held.
public class MoleController : MonoBehaviour
{
    public static MoleController i { get; private set; }

    // How far the camera is pulled out (0 normal, 1 fully out).
    public float largeCamAmount;

    // Slows the player down while the tool is in use or moving over the ground.
    public bool setSlowSpeed;

    public void Awake()
    {
        i = this;
    }

    public void SetLargeCam(float amount)
    {
        largeCamAmount = amount;
    }
}
