using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for using a given tool ie; using an object with the specified <see cref="EquippableResourceInfo"/>.
/// </summary>
[System.Serializable, ConditionCategory("Archived")]
public class OnUseTool : SimpleIfCondition
{
    [SerializeField]
    public EquippableResourceInfo info;
    /// <summary>
    /// The label reads info.name, so building it needs info assigned.
    /// </summary>
    public override string name => $"On use tool {info.name}";
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Always false whatever tool is set, so a quest using this check never completes.
        return false;
    }
}
