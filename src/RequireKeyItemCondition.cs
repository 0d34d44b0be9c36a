/*
 * Met when the local player's inventory holds at least one keyItem.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Key Item")]
public class RequireKeyItemCondition : ProgressionCondition
{
    [SerializeField] public KeyItemData keyItem; 

    public override string name => "Require Touch Item Condition"; 

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        PlayerInfo info = PlayerInfo.FindLocalPlayerInfo();
        var c = info.inventory[keyItem];
        return c > 0;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        int a = PlayerInfo.FindLocalPlayerInfo().inventory[keyItem];
        // Clamped to 1 so the bar reads either 0 or full; 3 items still shows 1.
        return Mathf.Min(a, 1);
    }
}
