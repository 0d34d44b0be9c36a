/*
 * Compares the skyhook distance stored in the local build location info with distanceAmount;
 * Progress feeds the bar with that distance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Monorail")]
public class OnSkyhookDistanceTraveled : ProgressionCondition
{
    [Tooltip("The distance travelled on skyhook.")]
    [SerializeField] public float distanceAmount;

    public override string name => "On Skyhook Distance Traveled";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        float amt = Progress(otherConditions);
        return amt >= distanceAmount;
    }

    public override bool showProgressBar => true;

    /// <summary>
    /// Truncates the float target, so a distanceAmount of 12.7 shows a bar maximum of 12 while
    /// Evaluate still needs 12.7.
    /// </summary>
    public override int progressMax => (int)distanceAmount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return BuildLocationData.instance.localInfo.skyhookDistanceTraveled;
    }
}
