using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for producing a given <see cref="ResourceInfo"/> of a specific amount.
/// IE if the player has crafted an "IronPlate"
/// </summary>
[System.Serializable,ConditionCategory("Crafting")]
public class HasCraftedResourceFromRawXTimes : SimpleIfCondition
{
    [SerializeField]
    public ResourceInfo info;
    [SerializeField]
    public int amount;
    public override string name => $"Has crafted{info.name} x{amount} from raw in a assembler";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A missing key means nothing was crafted from raw yet and gives false. An amount of zero
        // or less passes once the key exists.
        if(Assembler.itemsCraftedFromRaw.ContainsKey(info) && Assembler.itemsCraftedFromRaw[info] >= amount)
        {
            return true;
        }
        else
        {
            return false;
        }
    }        
}
