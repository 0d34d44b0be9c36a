/*
 * Runs the same inserter scan as the builder-based variant, but matches the ends by machine type,
 * with MachineTypeEnum.None meaning that end is not checked. Evaluate walks the grid hashes of the
 * chunks around the parent progression source in the shared inserter grid. It returns true at the
 * first inserter whose configured ends match and whose output is targetResource.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Inserters")]
public class OnInserterGiveToOrTakeFromType : SimpleIfCondition
{
    [Tooltip("OPTIONAL: A target TYPE to give to.")]
    [SerializeField] public MachineTypeEnum givesTo;

    [Tooltip("OPTIONAL: A target TYPE to take from.")]
    [SerializeField] public MachineTypeEnum takesFrom;

    [Tooltip("The specific resource taken or given.")]
    [SerializeField] public ResourceInfo targetResource;

    public override string name => "On Inserter Give or Take";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);
        // Reference to the shared inserter grid, indexed by the grid hashes each chunk reports.
        ref List<InserterInstance> listInserters = ref StaticLibrary.Inserters.networkInserterGrid;

        foreach (var c in chunks) {
            ProgressionHelper.GetGridHashesOnChunk(c, out var gridIndices);

            foreach (var g in gridIndices) {
                if (listInserters[g] == null)
                    continue;

                if (DoInserterGiveOrTakeBetweenCorrectTypes(listInserters[g]))
                    return true;
            }
        }

        return false;
    }

    private bool DoInserterGiveOrTakeBetweenCorrectTypes(InserterInstance activeInstance)
    {
        bool matchGivesTo = false;
        bool matchResType = false;
        bool matchTakesFrom = false;

        // Only the receiving type is set; the resource is compared just when the machine ahead has
        // that type.
        if (givesTo != MachineTypeEnum.None && takesFrom == MachineTypeEnum.None) {
            matchGivesTo = activeInstance.machineAhead != null 
                && activeInstance.machineAhead.machineData.machineType == givesTo;

            if (matchGivesTo) {
                matchResType = activeInstance.outputResource == targetResource;
            }
        }

        // Only the source type is set; the machine behind must exist and have takesFrom's type.
        if (givesTo == MachineTypeEnum.None && takesFrom != MachineTypeEnum.None) {
            matchTakesFrom = activeInstance.machineBehind != null 
                && activeInstance.machineBehind.machineData.machineType == takesFrom;

            if (matchTakesFrom) {
                matchResType = activeInstance.outputResource == targetResource;
            }
        }

        // Both types set: the inserter must sit between a takesFrom machine and a givesTo machine
        // before its output counts.
        if (givesTo != MachineTypeEnum.None && takesFrom != MachineTypeEnum.None) {
            matchGivesTo = activeInstance.machineAhead != null 
                && activeInstance.machineAhead.machineData.machineType == givesTo;

            matchTakesFrom = activeInstance.machineBehind != null 
                && activeInstance.machineBehind.machineData.machineType == takesFrom;

            if (matchGivesTo && matchTakesFrom) {
                matchResType = activeInstance.outputResource == targetResource;
            } 
        }

        // If both fields are None no branch runs and this stays false, so such a condition never
        // fires.
        if (matchResType)
            return true;

        return false;
    }
}
