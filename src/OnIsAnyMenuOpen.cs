using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for any menus being opened.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public class OnIsAnyMenuOpen : SimpleIfCondition
{
    /// <summary>
    /// Unlike the per-menu checks, this reads whether a menu is open right now, so it can turn
    /// false again once menus close.
    /// </summary>
    public override string name => $"On open any menu";

    /// <summary>
    /// Evaluates the condition and returns true if any menu is opened.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {        
        return QuestStatusAction.isAnyMenuOpen();
    }
}
