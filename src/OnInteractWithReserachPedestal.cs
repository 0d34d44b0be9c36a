/*
 * Quest condition that turns true once ResearchPedestal.GetInteracts reports at least one
 * interaction, and keeps no state of its own.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable, ConditionCategory("Archived")]
public class OnInteractWithReserachPedestal : SimpleIfCondition
{
    public override string name => $"On interact with research pedestal";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // A count of zero or less returns false.
        if (ResearchPedestal.GetInteracts() >= 1)
        {
            return true;
        }
        else
        {
            return false ;
        }
    }
}
