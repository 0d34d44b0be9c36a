using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for mining ore with a pickaxe ie; using an object with the specified <see cref="VoxelEffectType.ApplyDamage"/> only.
/// </summary>
[System.Serializable, ConditionCategory("Mining")]
public class OnMineOreWithPickaxe : SimpleIfCondition
{
    public override string name => $"On mine ore with pickaxe";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Always false, so this objective can never be met.
        return false; 
    }
}
