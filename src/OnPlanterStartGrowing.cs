/*
 * True as soon as a planter set to grow targetPlant is found, provided the chunks around the
 * parent progression source contain at least one non-null grid cell.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Planter")]
public class OnPlanterStartGrowing : SimpleIfCondition
{
    [Tooltip("Target plant to check.")]
    [SerializeField] public ResourceInfo targetPlant;

    public override string name => "On Planter Start Growing";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);
        ref var list = ref StaticLibrary.MachineTypeGrid;
        ref var activePlanters = ref list[GridHash.Planter];
        
        foreach (var c in chunks) {
            ProgressionHelper.GetGridHashesOnChunk(c, out var gridIndices);

            foreach (var g in gridIndices) {
                if (list[g] == null)
                    continue;

                // The loop reads the planter slot of the grid, not list[g], so each non-null cell
                // repeats the same scan and the first non-null cell already decides the result.
                for (int i = 0; i < activePlanters.Count; i++) {
                    var planter = activePlanters[i];
                    
                    if (planter == null)
                        continue;

                    if (planter.plantToGrow == targetPlant) {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
