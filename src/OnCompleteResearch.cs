/*
 * A research progression condition that passes once the unlock in the shared UnlockReferenceList
 * singleton with the same UniqueID as targetUnlock is acquired. Evaluate and Progress run the same
 * linear search. Progress reports 1 or 0 against a maximum of 1, so the bar is either empty or
 * full.
 */
using System;
using System.Collections.Generic;

[Serializable]
[ConditionCategory("Research")]
public class OnCompleteResearch : ProgressionCondition
{
    public override string name
    {
        get
        {
            return $"On Completing '{targetUnlock.Description}'";
        }
    }
    
    [UnityEngine.SerializeField] public Unlock targetUnlock;
	
	public override bool Evaluate(List<ProgressionCondition> otherConditions)
	{
		foreach (var unlock in UnlockReferenceList.Instance.unlockList)
		{
			if(unlock.UniqueID == targetUnlock.UniqueID)
			{
				return unlock.IsAcquired;
			}
		}
		
		// No unlock in the list shares the target's UniqueID, so the condition cannot pass.
		return false;
	}

    public override bool showProgressBar => true;
    public override int progressMax => 1;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        foreach (var unlock in UnlockReferenceList.Instance.unlockList)
        {
            if(unlock.UniqueID == targetUnlock.UniqueID)
            {
                return unlock.IsAcquired ? 1 : 0;
            }
        }

        return 0;
    }
}
