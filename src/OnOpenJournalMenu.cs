using UnityEngine;

/// <summary>
/// An OnOpenMenuCondition which specifies to check for the Journal Menu being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnOpenJournalMenu : OnOpenMenuCondition
{
    /// <summary>
    /// Sets the menu to JournalMenu
    /// </summary>
    public override QuestStatusAction.QuestMenus menu => QuestStatusAction.QuestMenus.JournalMenu;
}
