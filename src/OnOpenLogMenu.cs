using UnityEngine;

/// <summary>
/// An OnOpenMenuCondition which specifies to check for the Log Menu being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnOpenLogMenu : OnOpenMenuCondition
{
    /// <summary>
    /// Sets the menu to LogMenu
    /// </summary>
    public override QuestStatusAction.QuestMenus menu => QuestStatusAction.QuestMenus.LogMenu;
}
