/// <summary>
/// Pages of the inventory and crafting menu.
/// </summary>
public enum PageType
{
    Inventory,
    MachineWorkbench
}
