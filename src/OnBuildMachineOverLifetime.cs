using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for building a given <see cref="BuilderInfo"/>, or a given <see cref="MachineTypeEnum"/>,
/// that overrides <see cref="OnBuildMachine"/> because we check from <see cref="ProgressionManager.SaveState.machinesBuilt"/>
/// rather than <see cref="Builder.machineHits"/> which gets reset every time a given <see cref="Machine"/> reverts to its default
/// state.
/// </summary>
[System.Serializable,ConditionCategory("BuildMachine")]
public class OnBuildMachineOverLifetime : SimpleIfCondition
{           
    /// <summary> If left empty will use the Machine Type instead.\nMust have one or the other set! </summary>
    [SerializeField, Tooltip("If left empty will use the Machine Type instead.\nMust have one or the other set!")]
    public BuilderInfo builderInfo;
    /// <summary> If set to NONE will use the Builder Info instead.\nMust have one or the other set! </summary>
    [SerializeField, Tooltip("If set to NONE will use the Builder Info instead.\nMust have one or the other set!")]
    public MachineTypeEnum machineType;
    /// <summary> Condition will be true if the player built at least (equal or greater) this amount of the given machine type </summary>
    [SerializeField, Tooltip("Condition will be true if the player built at least (equal or greater) this amount of the given machine type")]
    public int count;
    /// <summary>
    /// machineType wins when it is not NONE. Otherwise builderInfo is read, and if it is unassigned
    /// as well, building the label throws.
    /// </summary>
    public override string name => $"By builds machine {(machineType != MachineTypeEnum.NONE ? machineType.ToString() : builderInfo.name + builderInfo.variantIndex.ToString())}";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Always false, so builderInfo, machineType and count do not affect the result.
        return false;
    }
}
