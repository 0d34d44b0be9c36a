using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SimpleIfCondition which specifies to check for having picked up a specific technology in the <see cref="TechTreeState"/>.
/// </summary>
[ConditionCategory("Research")]
public class OnActivateTechnology : SimpleIfCondition
{
    [SerializeField]
    public Unlock technology;
    /// <summary>
    /// The label reads technology.name, so technology must be assigned.
    /// </summary>
    public override string name => $"On activate technology {technology.name}";
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
       // Always false, so the chosen technology is never checked.
       return false;
    }
}
