/*
 * Compares the world score for broken cave entrances against numberOfDetonations; Progress exposes
 * the same score to the progress bar.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Mining")]
public class OnMiningChargeDetonated : ProgressionCondition
{
    [Tooltip("How many times should the player detonate charges for this condition to return TRUE")]
    [SerializeField] public int numberOfDetonations;

    public override string name => "On Mining Charge Detonated";

    public override bool showProgressBar => true;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // The cast truncates toward zero, so a score of 2.9 counts as 2 detonations.
        int dets = (int)Progress(otherConditions);
        return dets >= numberOfDetonations;
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return ProgressionExperienceManager.instance.GetWorldScore(ProgressionTrackingValue.NumberOfCaveEntrancesBroken);
    }
}
