/*
 * Vein-depletion mining, read from MinedResourceEventController.totalDisplacedResources as
 * DrillStats entries. DrillStats pairs a resource with its drilled count, and amount is an alias
 * for that count. OnVeinVoxelDepleted sums all entries when targetOre is null and otherwise checks
 * matching entries alone. Evaluate stops once voxelsCount is reached, and Progress returns the raw
 * count for the bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DrillStats is a pair collection, used to track a resourceInfo to its amount drilled
/// </summary>
public class DrillStats
{
    public ResourceInfo resource;
    public int amountDrilled;

    // The quest system records drills by resource id: amount is amountDrilled.
    public int uniqueId;
    public int amount { get => amountDrilled; set => amountDrilled = value; }

    /// <summary>
    /// The constructor leaves resource unset, so such an entry counts in the null-targetOre sums
    /// but never matches a set targetOre until resource is assigned.
    /// </summary>
    public DrillStats(int uniqueId, int amount)
    {
        this.uniqueId = uniqueId;
        this.amountDrilled = amount;
    }

    public void IncrementDrilled()
    {
        // The count stops one short of int.MaxValue: an entry already at that value logs an error
        // and stays put.
        if(amountDrilled == int.MaxValue - 1)
        {
            Debug.LogError("DrillStats: Overflow");
            return;
        }
        amountDrilled += 1;
    }
}

[Serializable]
[ConditionCategory("Mining")]
public class OnVeinVoxelDepleted : ProgressionCondition
{
    public override string name
    {
        get
        {
            if (targetOre == null)
            {
                return $"On Mining <size=30>{voxelsCount}</size><size=20> Ore Voxels</size>";
            }
            else
            {
                // The chosen ore is not named in this text; only the count is shown.
                return $"On Mining <size=30>{voxelsCount}</size><size=20> <INSERT> Voxels</size>";
            }
        }
    }

    [Tooltip("Which ore type to check." +
             "\nCan be left empty, in which case ANY depleted vein voxel will count - " +
             "if the player dug out 2 iron and 1 copper, condition will use 3.")]
    [SerializeField] public ResourceInfo targetOre;

    [Tooltip("How many voxels does the player need to mine out")]
    [SerializeField] public int voxelsCount;

    public override bool showProgressBar => true;
    public override int progressMax => voxelsCount;

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // If no resource, any resource counts, on currently set amount
        if (targetOre == null)
        {
            int count = 0;
            // The running sum lets Evaluate return before reading every entry; an empty list
            // returns false even when voxelsCount is 0.
            foreach (var drillingResource in MinedResourceEventController.totalDisplacedResources)
            {
                count += drillingResource.amountDrilled;
                if (count >= voxelsCount)
                {
                    return true;
                }
            }
        }
        else // Else check if the resource and amount matches
        {
            foreach (var drillingResource in MinedResourceEventController.totalDisplacedResources)
            {
                if (drillingResource.resource == targetOre)
                {
                    // Matching entries are tested one at a time, not summed.
                    if (drillingResource.amountDrilled >= voxelsCount)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        int count = 0;

        // If no resource, combine total resource count
        if (targetOre == null)
        {
            foreach (var resource in MinedResourceEventController.totalDisplacedResources)
            {
                count += resource.amountDrilled;
            }
        }
        else // Else check for the resource
        {
            foreach (var drillingResource in MinedResourceEventController.totalDisplacedResources)
            {
                if (drillingResource.resource == targetOre)
                {
                    // Later matches overwrite earlier ones, so only the last matching entry's
                    // count is reported.
                    count = drillingResource.amountDrilled;
                }
            }
        }

        return count;
    }
}
