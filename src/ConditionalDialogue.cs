/*
 * Two quest conditions that are met once a chosen databank entry or narrative entry is found among
 * all instances of its type, matched by uniqueId rather than by reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
[ConditionCategory("Trigger")]
public class TriggerDatabankEntry : SimpleIfCondition
{
    [SerializeField]
    public DatabankEntryData databankEntry;

    public override string name {
        get {
            return $"Trigger Databank Entry: {(databankEntry == null ? NullUtil.UnityNullString : databankEntry.name)}";
        }
    }
    /// <summary>
    /// The loop variable hides the field, hence this.databankEntry; the first entry in
    /// DatabankEntryData.all that shares its uniqueId makes the condition true, and an empty
    /// collection gives false.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions) {
        foreach (var databankEntry in DatabankEntryData.all) {
            if (this.databankEntry.uniqueId == databankEntry.uniqueId) {
                return true;
            }
        }

        return false;
    }
}
[System.Serializable]
[ConditionCategory("Signals")]
public class TriggerSignal : SimpleIfCondition
{
    [SerializeField]
    public NarrativeEntryData signalEntry;
    public override string name {
        get {
            return $"Trigger Signal: {(signalEntry == null ? NullUtil.UnityNullString : signalEntry.name)}";
        }
    }
    /// <summary>
    /// Matches the same way as TriggerDatabankEntry, against NarrativeEntryData.all.
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions) {
        foreach (var narrativeEntryData in NarrativeEntryData.all) {
            if (signalEntry.uniqueId == narrativeEntryData.uniqueId) {
                return true;
            }
        }

        return false;
    }
}
