using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for selecting an object with the specified <see cref="ResourceInfo"/> in the player's toolbar. 
/// </summary>
[System.Serializable, ConditionCategory("Toolbar")]
public class HasSelectedInToolbar : SimpleIfCondition
{
    [SerializeField]
    public ResourceInfo info;
    public override string name => $"By has selected {info.name}";
    
    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {      
        // The return value is ignored, so heldTransferable is used even when the slot lookup
        // fails.
        PlayerEquipment.TryGetTransferableInSlot(out ushort heldTransferable);
        // The held id indexes the lookup table directly, so it must be in range for that table.
        ResourceInfo heldInfo = GlobalFunctions.lookupTransferableInfo[heldTransferable];
        // Compares asset references, so the exact ResourceInfo asset held must be the one set
        // here.
        if (heldInfo == info){return true;}
        else{return false;}
    }
}
