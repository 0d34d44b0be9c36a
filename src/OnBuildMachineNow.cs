using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for building a particular machine at the exact moment we access this specific
/// condition, NOT overlifetime per gameplay. For example, if we are building a machine and then de-construct the machine, which reverts its data to state 0,
/// then this call will return false, even though it had been built for a moment.
/// </summary>
[System.Serializable, ConditionCategory("BuildMachine")]
public class OnBuildMachineNow : ProgressionCondition
{     
    /// <summary> Which machine to test for </summary>
    [SerializeField, Tooltip("Which machine to test for")]
    public BuilderInfo info;
    /// <summary> Whether to test for a specific variant.\nCan be left -1 to ignore variants and catch all. </summary>
    [SerializeField,Tooltip("Whether to test for a specific variant.\nCan be left -1 to ignore variants and catch all.")]
    public int variantIndex;
    /// <summary>
    /// The label reads info.machineType, so info must be assigned even when variantIndex is -1.
    /// </summary>
    public override string name => $"OnBuildMachine  {info.machineType} variant   {variantIndex}";
   
    public override bool showProgressBar => true;

    /// <summary>
    /// A single build is the goal, shown as a bar from 0 to 1.
    /// </summary>
    public override int progressMax => 1;

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {       
        // Always false, so neither info nor variantIndex is tested.
        return false;     
    }

    /// <summary>
    /// Progress towards completing the task. 
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {
        // Constant zero, so the bar never moves.
        return 0;  
    }
}
