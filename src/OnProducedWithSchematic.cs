using System.Collections.Generic;
using UnityEngine;
using System;


/// <summary>
/// A ProgressionCondition which specifies to check for producing a given <see cref="ResourceInfo"/> of a specific amount using a given <see cref="SchematicsRecipeData"/>.
/// IE if the player has crafted an "IronPlate" using the recipe "Cost: stoneChunk * 1 -> Yield: IronPlate * 1"
/// </summary>
[System.Serializable,ConditionCategory("Crafting")]
public class OnProducedWithSchematic : ProgressionCondition
{           
    /// <summary> Which recipe the player must use to complete this condition </summary>
    [SerializeField,Tooltip("Which recipe the player must use to complete this condition")]
    public SchematicsRecipeData recipe;
    /// <summary> How many times must the player craft this specific recipe.\nMust be more than 0. </summary>
    [SerializeField,Tooltip("How many times must the player craft this specific recipe.\nMust be more than 0.")]
    public int amount;
    /// <summary>
    /// The label does not include the recipe or the amount.
    /// </summary>
    public override string name => $"On produce with recipe";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {      
        // Always false, so neither recipe nor amount has any effect.
        return false;
    }

    /// <summary>
    /// The bar is shown, but Progress always returns zero, so it stays empty whatever the player
    /// crafts.
    /// </summary>
    public override bool showProgressBar => true;

    /// <summary> Sets the progress max. </summary>
    public override int progressMax => amount;

    /// <summary>
    /// Progress towards completing the task. 
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Constant zero, out of progressMax, which is amount.
        return 0;
    }
}
