using UnityEngine;

/// <summary>
/// The local player's interaction with the world and its menus; playerInventory is the player's
/// inventory as the inventory screens see it.
/// </summary>
public class PlayerInteraction : MonoBehaviour
{
    public static PlayerInteraction instance;

    public Inventory playerInventory = Inventory.instance;

    public void Awake()
    {
        instance = this;
    }
}
