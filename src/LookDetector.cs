using UnityEngine;

// What the local player looks at: the view ray, and the machine under the crosshair.
public class LookDetector : MonoBehaviour
{
    public static GenericMachineInstanceRef CurrentMachine;

    public Ray ray;

    // What the view ray met this frame; no collider when it met nothing.
    public static RaycastHit Hit;

    void Update()
    {
        var view = Player.instance.cam.transform;
        ray = new Ray(view.position, view.forward);
        Physics.Raycast(ray.origin, ray.direction, out Hit);
    }
}
