/*
 * Compares the local player's wattage with amount; Progress returns that wattage for the bar. The
 * wattage is not filtered to water wheels here.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Energy")]
public class OnWaterWheelProducesXAmountOfPower : ProgressionCondition
{
    [Tooltip("The target amount of power.")]
    [SerializeField] public float amount;

    public override string name => "On WaterWheel Produces X Amount Of Power";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        float amt = Progress(otherConditions);
        return amt >= amount;
    }

    public override bool showProgressBar => true;

    /// <summary>
    /// Truncated for display; for example, an amount of 7.5 shows a maximum of 7.
    /// </summary>
    public override int progressMax => (int)amount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        PlayerInfo info = PlayerInfo.FindLocalPlayerInfo();
        return info.wattage;
    }
}
