/*
 * Compares the fraction of scanGroup's targets that the player has scanned, taken from the player
 * quest system, with scanPercentage. Progress returns the same fraction for the bar.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Scanning")]
public class OnScannedObjectGroup : ProgressionCondition
{
    [Tooltip("Which group to check")]
    [SerializeField] public ScanTargetGroup scanGroup;

    [Tooltip("Percentage of scanned objects in group needed.\n1.0 = 100%, TRUE when ALL objects in the group have been scanned.")]
    [SerializeField] public float scanPercentage;

    public override string name => "On Scanned Object Group";

    public override bool showProgressBar => true;

    public float percentPlayerScanned {
        get {
            // The share of scanGroup's targets that the player has scanned; 0 for an empty group.
            int denom = PlayerQuestSystem.instance.GetScanGroupMaxScans(scanGroup);
            // The cast makes this a float division, so 3 of 4 scans gives 0.75 rather than 0.
            return denom == 0 ? 0f : (float)PlayerQuestSystem.instance.GetScanGroupPlayerScans(scanGroup) / denom;
        }
    }

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // CondOut splits the fraction into a value and an earlyOut flag; when earlyOut is set the
        // condition is not met and Progress shows 0.
        this.percentPlayerScanned.CondOut(out var per, out var earlyOut);
        if (earlyOut) return false;

        // For example, 0.75 meets a scanPercentage of 0.75, while 1.0 needs every target scanned.
        return per >= scanPercentage;
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        this.percentPlayerScanned.CondOut(out var per, out var earlyOut);
        if (earlyOut) return 0f;

        return per;
    }
}
