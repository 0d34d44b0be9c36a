using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for having picked up a resource with the <see cref="PlayerInventory"/>, this overrides <see cref="HasResources"/>
/// because it's possible to still miss resources entirely.
/// </summary>
[System.Serializable,ConditionCategory("Inventory")]
public class OnPickupResource : ProgressionCondition
{     
    /// <summary> Which resource to check for </summary>
    [SerializeField, Tooltip("Which resource to check for")]
    public ResourceInfo resource;
    /// <summary>
    /// The label reads resource.displayName, so an unassigned resource fails here even though
    /// Evaluate tolerates it.
    /// </summary>
    public override string name => $"On pickup resource {resource.displayName}";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {        
        // Unity's null check also covers an unloaded asset, giving false instead of throwing.
        if (!resource) return false;
        int count = 0;
        // A resource with no transferable id counts as zero held.
        if (Inventory.instance.allTransferablesDict.TryGetValue(resource, out ushort transferable))
        {
            count = Inventory.GetItemCount(transferable);
        }
        // This checks what is held now, not what has been picked up over time, so dropping or
        // using the items turns it false again.
        return count > 0 && resource != null;
    }

    /// <summary>
    /// progressMax is not overridden here, so the bar's top comes from the base class.
    /// </summary>
    public override bool showProgressBar => true;

    /// <summary>
    /// Progress towards completing the task. 
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        if (resource)
        {
            int count = 0;            
            if(Inventory.instance.allTransferablesDict.TryGetValue(resource, out ushort transferable))
            {
                count = Inventory.GetItemCount(transferable);
            }            
            // Returns the raw count, which can go past any maximum.
            return count;
        }
        else
        {
            return 0;
        }
    }      
}
