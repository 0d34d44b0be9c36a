/*
 * A mining condition that counts drilled amounts recorded as DrillStats entries in
 * MinedResourceEventController.totalDrillingResources. With targetResource null, every entry's
 * amountDrilled is summed; otherwise only entries whose resource matches are read. Evaluate
 * compares against targetAmt and stops early once it is reached. Progress returns the raw count
 * for a bar whose maximum is targetAmt.
 */
using System;
using System.Collections.Generic;

[Serializable]
[ConditionCategory("Mining")]
public class OnDrillSuccess : ProgressionCondition
{
    public override string name
    {
        get
        {
            if (targetResource == null) return $"On mining <size=30>ANY</size> ore <size=20> with drill</size>";
            return $"On mining <size=30>{targetAmt} {targetResource.itemName}</size><size=20> with drill</size>";
        }
    }
    
    [UnityEngine.SerializeField] public ResourceInfo targetResource;
    [UnityEngine.SerializeField] public int targetAmt;

    public override bool showProgressBar => true;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // If no resource, any resource counts, on currently set amount
        if (targetResource == null)
        {
            int count = 0;
            // Running sum, e.g. entries of 3 and 4 with targetAmt 5 pass on the second entry at 7;
            // an empty list returns false even when targetAmt is 0.
            foreach (var drillingResource in MinedResourceEventController.totalDrillingResources)
            {
                count += drillingResource.amountDrilled;
                if (count >= targetAmt)
                {
                    return true;
                }
            }
        }
        else // Else check if the resource and amount matches
        {
            foreach (var drillingResource in MinedResourceEventController.totalDrillingResources)
            {
                if (drillingResource.resource == targetResource)
                {
                    // Each matching entry is tested alone; amounts from several entries for the
                    // same resource are not added together.
                    if (drillingResource.amountDrilled >= targetAmt)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    
    public override int progressMax => targetAmt;
    
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        int count = 0;

        // If no resource, combine total resource count
        if (targetResource == null)
        {
            foreach (var drillingResource in MinedResourceEventController.totalDrillingResources)
            {
                count += drillingResource.amountDrilled;
            }
        }
        else // Else check for the resource
        {
            foreach (var drillingResource in MinedResourceEventController.totalDrillingResources)
            {
                if (drillingResource.resource == targetResource)
                {
                    // Assignment, not addition: when several entries match, the last one's amount
                    // is reported.
                    count = drillingResource.amountDrilled;
                }
            }
        }

        return count;
    }
}
