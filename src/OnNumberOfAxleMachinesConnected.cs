/*
 * Measures the largest group of operational axles linked to a single generator or water wheel in
 * the chunk holding the parent progression source, and compares it with goalCount. A machine is
 * kept only if its resource dependency overlaps the chunk's tracked elements. Its grid index then
 * leads to a list of axle network ids, and each id leads to a list of axle instances in the shared
 * lookup. The result is a maximum over machines and networks, not a sum.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Energy")]
public class OnNumberOfAxleMachinesConnected : SimpleIfCondition
{
    /// <summary>
    /// Chooses which machine kinds are scanned; WaterwheelsAndGenerators runs both loops below.
    /// </summary>
    public enum AxleTypes
    {
        Generators = 0,
        Waterwheels = 1,
        WaterwheelsAndGenerators = 2
    }

    public AxleTypes axleType;

    /// <summary>
    /// Smallest axle group size that satisfies the condition; 0 is met as soon as the chunk is in
    /// the chunk map.
    /// </summary>
    public int goalCount;

    public override string name => "On Number Of Axle Machines Connected";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        ref var axleMasterList = ref StaticLibrary.Axles.axleLookupDictionary;
        ref List<WaterWheelInstance> waterwheels = ref StaticLibrary.PowerGenerators.waterWheels;
        ref List<PowerGeneratorInstance> generators = ref StaticLibrary.PowerGenerators.generators;
        ref var genAxleConnections = ref StaticLibrary.PowerGenerators.activeAxlesLookup;
        ref var waterAxleConnections = ref StaticLibrary.PowerGenerators.waterWheelAxleConnections;

        int currentCount = 0;

        var chunk = CoreGameManager.instance.GetChunk(parentProgressionSource.transform.position);
        // A position whose chunk is not in the chunk map cannot be evaluated and counts as not
        // met.
        if (!CoreGameManager.instance.chunkMap.Contains(chunk)) {
            return false;
        }

        // Get the instances that refer to connections with Generators
        if (axleType != AxleTypes.Waterwheels) {
            for (int i = 0; i < generators.Count; i++) {
                if (generators[i] == null)
                    continue;

                // Generators are matched to the chunk through their ocean dependency.
                if (!chunk.trackedElements.AreAnyElementsContained(generators[i].resDependency._ocean)) {
                    continue;
                }

                // If not logged, continue
                var genIndex = generators[i].gridIndex;
                if (!genAxleConnections.TryGetValue(genIndex, out List<uint> connections))
                    continue;

                if (connections == null)
                    continue;

                // iterate through connections and count number of axles connected
                int max_axles = -1;
                for (int j = 0; j < connections.Count; j++) {
                    if (!axleMasterList.TryGetValue(connections[j], out List<AxleInstance> list))
                        continue;

                    int axleCount = 0;
                    for (int k = 0; k < list.Count; k++) {
                        if (list[k] == null)
                            continue;

                        if (!list[k].isOperational)
                            continue;

                        axleCount++;
                    }

                    if (axleCount > max_axles)
                        max_axles = axleCount;
                }

                // Keeps the best generator so far; groups of 5 and 4 across two generators leave
                // 5.
                currentCount = Mathf.Max(currentCount, max_axles);
            }
        }

        // Get the instances that refer to connections with WaterWHeels
        if (axleType != AxleTypes.Generators) {
            for (int i = 0; i < waterwheels.Count; i++) {
                if (waterwheels[i] == null)
                    continue;

                // Water wheels are matched through their _terrain and _rio dependencies combined
                // with a bitwise OR.
                if (!chunk.trackedElements.AreAnyElementsContained(waterwheels[i].resDependency._terrain | waterwheels[i].resDependency._rio)) {
                    continue;
                }

                // If not logged, continue
                var genIndex = waterwheels[i].gridIndex;
                if (!waterAxleConnections.TryGetValue(genIndex, out List<uint> connections))
                    continue;

                if (connections == null)
                    continue;

                // iterate through connections and count number of axles connected
                int max_axles = -1;
                for (int j = 0; j < connections.Count; j++) {
                    if (!axleMasterList.TryGetValue(connections[j], out List<AxleInstance> list))
                        continue;
                    
                    int axleCount = 0;
                    for (int k = 0; k < list.Count; k++) {
                        if (list[k] == null)
                            continue;

                        if (!list[k].isOperational)
                            continue;

                        axleCount++;
                    }

                    if (axleCount > max_axles)
                        max_axles = axleCount;
                }

                // Shares currentCount with the generator loop, so in the combined mode the larger
                // group of either kind counts.
                currentCount = Mathf.Max(currentCount, max_axles);
            }
        }
        
        // For example, goalCount 4 is met by a single network of 5 operational axles.
        return currentCount >= goalCount;
    }
}
