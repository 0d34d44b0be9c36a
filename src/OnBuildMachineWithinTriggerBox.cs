using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for building a given <see cref="BuilderInfo"/> within the trigger zone of the given <see cref="string"/> tag.
/// </summary>
[System.Serializable, ConditionCategory("BuildMachine")]
public class OnBuildMachineWithinTriggerBox : ProgressionCondition
{
    [SerializeField]
    public BuilderInfo info;
    [SerializeField, TriggerZoneTag]
    public string triggerZoneTag;

    /// <summary>
    /// Uses info's ToString, so the label's wording depends on how BuilderInfo formats itself.
    /// </summary>
    public override string name => $"On build {info.ToString()} in {triggerZoneTag}";

    /// <summary>
    /// Re-set overriding behaviour to ensure this action will never try to happen on a remote client, as it will try to read triggerevents which are not set up on that
    /// client.
    /// </summary>
    public override void Init()
    {
        // Clients skip the base initialisation entirely, so anything set up there never exists on
        // a client.
        if (NetworkMapSharer.isClient)
        {
            return;
        }
        base.Init();
    }
    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        // Always false on host and client alike.
        return false;
    }

    /// <summary>
    /// The bar is hidden, consistent with Progress returning zero.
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
