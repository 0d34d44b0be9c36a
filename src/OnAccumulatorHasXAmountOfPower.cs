using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// A ProgressionCondition which specifies to check for a given <see cref="EnergyAccumulator"/> having a given amount of total power.
/// </summary>
[ConditionCategory("Energy")]
public class OnAccumulatorHasXAmountOfPower : ProgressionCondition
{     
    /// <summary> The target amount of power. </summary>
    [SerializeField, Tooltip("The target amount of power.")]
    public float amount;
    /// <summary>
    /// amount is a float, so fractional power targets are allowed.
    /// </summary>
    public override string name => $"By internal power is greater than equal to {amount}";

    /// <summary>
    /// Evaluates the condition and returns true if the task was completed. 
    /// </summary>
    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {        
        float totalStored = 0f;

        // earlyOut stops the loop. Once the target is reached, the remaining accumulators are not
        // added.
        EnergyAccumulator.accumulators.ForEachBreakable((ref AccumulatorInstance activeInstance, out bool earlyOut) =>
        {
            // An accumulator not in the world is skipped, as in Progress.
            if (!activeInstance.accumulator.InWorld)
            {
                earlyOut = false;
                return;
            }

            totalStored += activeInstance.accumulator.Charge;

            // Stop once the target has been reached.
            earlyOut = totalStored >= amount;
        });

        // A target of zero or less passes even when no accumulator exists.
        return totalStored >= amount;     
    }

    public override bool showProgressBar => true;

    /// <summary>
    /// The cast truncates, so a target of 99.9 shows a bar maximum of 99.
    /// </summary>
    public override int progressMax => (int)amount;

    /// <summary>
    /// Progress towards completing the task. 
    /// </summary>
    public override float Progress(List<ProgressionCondition> otherConditions)
    {        
        float totalStored = 0;

        // This visits every accumulator and sums all in-world charge, with no early stop.
        EnergyAccumulator.accumulators.ForEach((ref AccumulatorInstance activeInstance) =>
        {
            if (!activeInstance.accumulator.InWorld)
            {
                return;
            }

            totalStored += activeInstance.accumulator.Charge;
        });

        return totalStored;
    }
}
