using UnityEngine;

/// <summary>
/// Lets the player open a machine's inventory from its collider.
/// </summary>
public class InventoryInteractable : MonoBehaviour
{
    public GenericMachineInstanceRef instRef;

    public void Install(GenericMachineInstanceRef instRef) => this.instRef = instRef;
}
