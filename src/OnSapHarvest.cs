/*
 * Archived condition that compares the local player's held amount of the sap resource from
 * ProgressionTreeInstance.tempInfos with targetNumber.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Obsolete]
[ConditionCategory("Archived")]
public class OnSapHarvest : ProgressionCondition
{
    [SerializeField] public int targetNumber;

    public override string name => "On Sap Harvest"; 

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Floors the progress value, so 4.9 counts as 4.
        int filled = Mathf.FloorToInt(Progress(otherConditions));
        return filled >= targetNumber;
    }

    public override bool showProgressBar => true;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        PlayerInfo info = PlayerInfo.FindLocalPlayerInfo();
        // A player with no entry for the resource is at 0.
        if (!info.resources.ContainsKey(ProgressionTreeInstance.tempInfos.sapResourceInfo)) {
            return 0f;
        }

        return info.resources[ProgressionTreeInstance.tempInfos.sapResourceInfo];
    }
}
