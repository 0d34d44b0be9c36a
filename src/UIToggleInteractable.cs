using UnityEngine;

/// <summary>
/// Lets the player open and close a machine's menu from its collider.
/// </summary>
public class UIToggleInteractable : MonoBehaviour
{
    public GenericMachineInstanceRef instRef;

    public void Install(GenericMachineInstanceRef instRef) => this.instRef = instRef;
}
