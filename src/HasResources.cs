using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for having a given <see cref="List{T}"/> of <see cref="ResourceInfo"/> of a specific amount. IE if the player has 50 of the resource "GoldNugget"
/// </summary>
[System.Serializable, ConditionCategory("Inventory")]
public class HasResources : ProgressionCondition
{
    [SerializeField]
    public List<ResourceInfo> goalResources;
    [SerializeField]
    public int goalNumber;

    /// <summary>
    /// The goal resources are alternatives joined by "OR"; one of them alone must reach goalNumber.
    /// </summary>
    public override string name => $"Has resources: Goal Resources({string.Join(" OR ", goalResources.ConvertAll(info => info.displayName))}), Goal Number({goalNumber})";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {       
        // Counts are not summed. With a goal of 50, holding 30 of one and 30 of another fails.
        foreach(ResourceInfo info in goalResources)
        {
            // A goalNumber of zero or less passes at once. An empty list never passes.
            if (Inventory.GetItemCount(info.id) >= goalNumber) return true;            
        }

        return false;
    }

    public override bool showProgressBar => true;

    public override int progressMax => goalNumber;
 
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        int maxAmount = 0;
        foreach(ResourceInfo info in goalResources)
        {
            // Progress reports the best single resource, matching how Evaluate decides: with
            // counts 30 and 45 it shows 45.
            maxAmount = Mathf.Max(Inventory.GetItemCount(info.id), maxAmount);
        }

        return maxAmount;
    }
}
