using UnityEngine;

/// <summary>
/// An OnOpenMenuCondition which specifies to check for the Research Menu being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnOpenResearchMenu : OnOpenMenuCondition
{
    /// <summary>
    /// Sets the menu to ResearchMenu
    /// </summary>
    public override QuestStatusAction.QuestMenus menu => QuestStatusAction.QuestMenus.ResearchMenu;
}
