using UnityEngine;

/// <summary>
/// Puts a machine ref on a scene object, e.g. a cable collider, so a hit finds its machine.
/// </summary>
public class GenericMachineInstanceRefComponent : MonoBehaviour
{
    public GenericMachineInstanceRef instRef;
}
