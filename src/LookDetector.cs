using UnityEngine;

// What the local player looks at: the view ray, and the machine under the crosshair.
public class LookDetector : MonoBehaviour
{
    public static GenericMachineInstanceRef CurrentMachine;

    public Ray ray;
}
