/*
 * Three conditions that pass a trigger zone tag to TriggerZoneEvents and report whether that tag
 * is being entered, stayed in or exited. Each one holds only the tag, which is chosen in the
 * editor through TriggerZoneTag, and its name shows the tag in parentheses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ConditionCategory("Trigger")]
public class OnEnterTriggerZone : SimpleIfCondition
{
    [TriggerZoneTag]
    [SerializeField]
    public string tag;
    public override string name {
        get {
            return $"On Enter Trigger Zone ({tag})";
        }
    }

    /// <summary>
    /// Ignores otherConditions; the answer comes entirely from TriggerZoneEvents for this tag.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions) {
        return TriggerZoneEvents.OnEnterTriggerZone(tag);
    }
}
[System.Serializable]
[ConditionCategory("Trigger")]
public class OnStayTriggerZone : SimpleIfCondition
{
    [TriggerZoneTag]
    [SerializeField]
    public string tag;

    public override string name {
        get {
            return $"On Stay Trigger Zone ({tag})";
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions) {
        return TriggerZoneEvents.OnStayTriggerZone(tag);
    }
}
[System.Serializable]
[ConditionCategory("Trigger")]
public class OnExitedTriggerZone : SimpleIfCondition
{
    [TriggerZoneTag]
    [SerializeField]
    public string tag;
    public override string name {
        get {
            return $"On Exited Trigger Zone ({tag})";
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions) {
        return TriggerZoneEvents.OnExitedTriggerZone(tag);
    }
}
