using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for having picked up a resource and having our <see cref="PlayerEquipment"/> is at it's <see cref="Inventory"/> max capacity.
/// </summary>
[System.Serializable,ConditionCategory("Inventory")]
public class OnPlayerEncumbered : ProgressionCondition
{
    /// <summary>
    /// This check has no fields; the label is fixed text.
    /// </summary>
    public override string name => $"By is encumbered";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {      
        // Always false, so an encumbered player never completes this.
        return false;
    }

    /// <summary>
    /// The bar is hidden and Progress is a constant zero.
    /// </summary>
    public override bool showProgressBar => false;

    /// <summary>
    /// Progress towards completing the task.
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
