using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for any conditions regarding opening menus for quest objectives. Use <see cref="OnOpenInventoryCraftingMenu"/> for an example of how to create a quest related menu condition.
/// </summary>
[System.Serializable, ConditionCategory("Menus")]
public abstract class OnOpenMenuCondition : SimpleIfCondition
{     
    /// <summary> Specifies the menu to check for. Decides whether this condition will return true or not. </summary>    
    public abstract QuestStatusAction.QuestMenus menu { get; }

    /// <summary>
    /// The label is built from the enum value's name, so renaming a QuestMenus member changes the
    /// text shown for every subclass.
    /// </summary>
    public override string name => $"On open {menu} menu";
    /// <summary> Evaluates the condition and returns true if the menu has been opened. </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // The enum value doubles as an index into the open counts, so QuestMenus order must match
        // that array's layout; any count above zero counts as opened.
        if (QuestStatusAction.assoc.number[(int)menu] > 0)
        {
            return true;
        }            
        else
        {
            return false;
        }            
    }
}
