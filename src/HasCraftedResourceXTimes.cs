using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for producing a given <see cref="ResourceInfo"/> of a specific amount. <br />
/// IE if the player has crafted an "IronPlate" 10 times.
/// </summary>
[System.Serializable,ConditionCategory("Crafting")]
public class HasCraftedResourceXTimes : ProgressionCondition
{        
    [SerializeField]
    public ResourceInfo info;
    [SerializeField]
    public int amount;
    /// <summary>
    /// The label reads info.name, so info must be assigned before the name is shown.
    /// </summary>
    public override string name => $"Has crafted {info.name} basic crafting self overload {amount} times";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // ContainsKey guards the indexer, so a resource never crafted counts as not done instead
        // of failing the lookup.
        if (BasicCraftingSelfOverload.itemsCrafted.ContainsKey(info) && BasicCraftingSelfOverload.itemsCrafted[info] >= amount)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// The bar runs from zero up to amount, fed by the same crafted count that Evaluate reads.
    /// </summary>
    public override bool showProgressBar => true;

    public override int progressMax => amount;

    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        int val;
        // A resource never crafted shows zero progress rather than throwing.
        if (!BasicCraftingSelfOverload.itemsCrafted.TryGetValue(info, out val))
        {
            val = 0;
        }

        return val;
    }
}
