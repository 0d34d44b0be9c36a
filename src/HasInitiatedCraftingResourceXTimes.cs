using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for initiating the crafting of a given resource within the Inventory Crafting menu X amount of times.
/// </summary>
[System.Serializable,ConditionCategory("Crafting")]
public class HasInitiatedCraftingResourceXTimes : SimpleIfCondition
{         
    [SerializeField]
    public ResourceInfo info;
    [SerializeField]
    public int amount;
    /// <summary>
    /// The label reads info.displayName, so info must be assigned.
    /// </summary>
    public override string name => $"By has initiated crafting {info.displayName} {amount} times";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {          
        // numCombinations counts 0 for a resource never initiated.
        if(InventoryCrafting.numCombinations[info]>= amount)
        {
            return true;
        }
        else
        {
            return false;
        }  
    }
}
