using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for building a given <see cref="BuilderInfo"/>, this could include a specific type of Assembler
/// through <see cref="BuilderInfo.variantIndex"/>.
/// </summary>
[System.Serializable, ConditionCategory("BuildMachine")]
public class OnBuildMachine : ProgressionCondition
{
    [SerializeField]
    public BuilderInfo info;
    /// <summary>
    /// The label needs info assigned and shows the variant index before the machine type.
    /// </summary>
    public override string name => $"By builds machine {info.variantIndex}  {info.machineType}";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {        
        // Always false; building the machine does not complete this.
        return false;
    }

    public override bool showProgressBar => true;

    /// <summary>
    /// The goal is a single build, but Progress is a constant zero.
    /// </summary>
    public override int progressMax => 1;

    /// <summary>
    /// Progress towards completing the task. 
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        return 0;
    }
}
