using UnityEngine;

// The inventory HUD: it shows the player's messages about the inventory and redraws when the
// inventory changes. It keeps the last message and a change count; nothing is drawn here.
public class InventoryDisplay : MonoBehaviour
{
    public const string INVENTORY_FULL = "Inventory full";

    public const string CANNOT_USE = "Cannot use";

    public static InventoryDisplay instance { get; private set; }

    public string message;

    public int changeCount;

    public void Awake()
    {
        instance = this;
    }

    public void InventoryIsFull()
    {
        message = INVENTORY_FULL;
    }

    public void CannotMenuUse()
    {
        message = CANNOT_USE;
    }

    public void InventoryChanged()
    {
        changeCount++;
    }

    public void InventoryStackChanged()
    {
        changeCount++;
    }
}
