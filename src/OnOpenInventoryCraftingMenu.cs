using UnityEngine;

/// <summary>
/// An OnOpenMenuCondition which specifies to check for the Inventory Crafting Menu being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnOpenInventoryCraftingMenu : OnOpenMenuCondition
{
    /// <summary>
    /// Sets the menu to InventoryCraftingMenu
    /// </summary>
    public override QuestStatusAction.QuestMenus menu => QuestStatusAction.QuestMenus.InventoryCraftingMenu;
}
