using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for mining rock with a pickaxe ie; using an object with the specified <see cref="VoxelEffectType.ApplyDamage"/> only.
/// </summary>
[System.Serializable, ConditionCategory("Mining")]
public class OnBreakMaterialWithPickaxe : SimpleIfCondition
{
    [SerializeField]
    public VoxelMaterial materialType;
    /// <summary>
    /// The label shows the material enum's name. Evaluate ignores materialType.
    /// </summary>
    public override string name => $"On break {materialType} with pickaxe";
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Always false regardless of materialType.
        return false;
    }
}
