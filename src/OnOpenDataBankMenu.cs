using UnityEngine;

/// <summary>
/// An OnOpenMenuCondition which specifies to check for the Data Bank Menu being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnOpenDataBankMenu : OnOpenMenuCondition
{
    /// <summary>
    /// Sets the menu to DataBankMenu
    /// </summary>
    public override QuestStatusAction.QuestMenus menu => QuestStatusAction.QuestMenus.DataBankMenu;
}
