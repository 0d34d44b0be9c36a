/*
 * Looks in the grid cells around the parent progression source for a power network whose usable
 * power share is under powerPercent. It then requires the time since the parent's goal trigger to
 * reach lowPowerDuration.
 */
using System.Collections.Generic;
using UnityEngine;

[ConditionCategory("Energy")]
public class OnNetworkLowOnPower : SimpleIfCondition
{
    [Tooltip("Condition will be TRUE if the grid has less than this percent of power")]
    [SerializeField] public float powerPercent;

    [Tooltip("Low power needs to be maintained for this long (in seconds) for the condition to be true")]
    [SerializeField] public float lowPowerDuration;

    public override string name => "On Network Low On Power";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);
        ref var list = ref StaticLibrary.MachineTypeGrid;

        foreach (var c in chunks) {
            ProgressionHelper.GetGridHashesOnChunk(c, out var gridIndices);

            foreach (var g in gridIndices) {
                if (list[g] == null)
                    continue;

                for (int i = 0; i < list[g].Count; i++) {
                    if (list[g][i] == null)
                        continue;

                    var network = list[g][i].GetPowerNetwork();
                    if (network == null)
                        continue;

                    // powerPercent is compared with this fraction: 40 usable out of 200 capacity
                    // gives 0.2, which counts as low for a powerPercent of 0.25.
                    var totalPower = network.totalUsablePower / network.totalUsableCapacity;
                    if (totalPower < this.powerPercent) {
                        // Elapsed time is measured from the parent's timeOfInitialGoalTrigger, not
                        // from when power dropped. The first low network decides the result even
                        // if the duration is not yet reached.
                        var time = Time.timeSinceLevelLoad - parentProgressionSource.timeOfInitialGoalTrigger;
                        return time >= lowPowerDuration;
                    }

                    // A cell is judged by its first machine that has a network; a healthy reading
                    // moves on to the next cell.
                    break;
                }
            }
        }

        return false;
    }
}
