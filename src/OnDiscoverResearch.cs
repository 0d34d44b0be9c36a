/*
 * A research condition that passes when every unlock listed before the target in
 * UnlockReferenceList is discovered. It shows no progress bar, and Progress always returns 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ConditionCategory("Research")]
public class OnDiscoverResearch : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On Discovering '{targetUnlock.Description}'";
        }
    }
    
    [SerializeField] public Unlock targetUnlock;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        var unlockList = UnlockReferenceList.Instance.unlockList;
        
        foreach (var unlock in unlockList)
        {
            if(unlock.UniqueID == targetUnlock.UniqueID)
            {
                // Make sure all previous unlocks are discovered
                foreach (var us in unlockList)
                {
                    // Reaching the matched entry means every earlier entry passed the discovery
                    // check; the matched entry itself is never tested.
                    if (unlock == us) return true;
                    if (!us.IsDiscovered()) return false;
                }
            }
        }
		
        // Reached only when no list entry shares the target's UniqueID.
        return false;
    }
		
    public override bool showProgressBar => false;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
