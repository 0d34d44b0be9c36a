/*
 * A condition that is met when the exclusion zone registered under a tag reports power.
 */
using System.Collections.Generic;
using UnityEngine;
using static TriggerZone;

[System.Serializable]
[ConditionCategory("Energy")]
public class OnHasPowerWithinTriggerBox : SimpleIfCondition
{
    [TriggerZoneTag]
    [SerializeField]
    public string triggerZoneTag;
    public override string name {
        get {
            return $"Has power within '{triggerZoneTag}'";
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions) {
        ExclusionZone zone;
        // An unknown tag, where TryGetExclusionZone fails, counts as unpowered.
        if (TriggerZoneManager.Instance.TryGetExclusionZone(triggerZoneTag, out zone)) {
            return zone.HasPower();
        }

        return false;
    }
}
