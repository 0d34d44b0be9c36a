using UnityEngine;

/// <summary>
/// An <see cref="OnOpenMenuCondition"/> which specifies to check for the Map Menu being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnOpenMapMenu : OnOpenMenuCondition
{
    /// <summary>
    /// Sets the menu to MapMenu
    /// </summary>
    public override QuestStatusAction.QuestMenus menu => QuestStatusAction.QuestMenus.MapMenu;
}
