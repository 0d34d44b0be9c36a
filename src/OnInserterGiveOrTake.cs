/*
 * Decides whether any inserter in the chunks around the parent progression source moves
 * targetResource between machines whose finalName matches the configured builders. Evaluate turns
 * givesTo and takesFrom into builder infos. It then walks each chunk's grid hashes in the shared
 * inserter grid and hands every non-null inserter to the helper, stopping at the first match. The
 * helper checks only the ends that were configured: the machine ahead for givesTo, the machine
 * behind for takesFrom, or both.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Inserters/Nested")]
public class OnInserterGiveOrTake : SimpleIfCondition
{
    [Tooltip("OPTIONAL: A specific target to give to.")]
    [SerializeField] public BuilderInfo givesTo;

    [Tooltip("OPTIONAL: A specific target to take from.")]
    [SerializeField] public BuilderInfo takesFrom;

    [Tooltip("The specific resource taken or given.")]
    [SerializeField] public ResourceInfo targetResource;

    public override string name => "On Inserter Give or Take";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);
        BuilderInfo giveInfo = ProgressionHelper.GetBuilderInfo(givesTo);
        BuilderInfo takeInfo = ProgressionHelper.GetBuilderInfo(takesFrom);
        // Taken by ref so the loop indexes the shared network grid directly; the grid hashes
        // reported for a chunk are used as list indices.
        ref List<InserterInstance> listInserters = ref StaticLibrary.Inserters.networkInserterGrid;

        foreach (var c in chunks) {
            ProgressionHelper.GetGridHashesOnChunk(c, out var gridIndices);

            foreach (var g in gridIndices) {
                if (listInserters[g] == null)
                    continue;

                if (DoInserterGiveOrTakeBetweenCorrectMachines(listInserters[g], giveInfo, takeInfo))
                    return true;
            }
        }

        return false;
    }

    private bool DoInserterGiveOrTakeBetweenCorrectMachines(InserterInstance activeInstance, BuilderInfo givetoInfo, BuilderInfo takefromInfo)
    {
        // With neither end configured the condition can never match, so every inserter is
        // rejected.
        if (givetoInfo == null && takefromInfo == null)
            return false;

        bool matchGivesTo = false;
        bool matchResType = false;
        bool matchTakesFrom = false;

        // Only the receiving end is set. The resource is compared only after the machine ahead
        // matches, so an inserter feeding the right machine with another resource still fails.
        if (givetoInfo != null && takefromInfo == null) {
            matchGivesTo = activeInstance.machineAhead != null 
                && activeInstance.machineAhead.machineData.finalName == givetoInfo.name;

            if (matchGivesTo) {
                matchResType = activeInstance.outputResource == targetResource;
            }
        }

        // Only the source end is set; the machine behind must exist and carry takefromInfo's name
        // before the resource is compared.
        if (givetoInfo == null && takefromInfo != null) {
            matchTakesFrom = activeInstance.machineBehind != null 
                && activeInstance.machineBehind.machineData.finalName == takefromInfo.name;

            if (matchTakesFrom) {
                matchResType = activeInstance.outputResource == targetResource;
            }
        }

        // Both ends set: with givesTo A and takesFrom B, only an inserter sitting between B and A
        // matches, and then only if its output is targetResource.
        if (givetoInfo != null && takefromInfo != null) {
            matchGivesTo = activeInstance.machineAhead != null 
                && activeInstance.machineAhead.machineData.finalName == givetoInfo.name;

            matchTakesFrom = activeInstance.machineBehind != null
                && activeInstance.machineBehind.machineData.finalName == takefromInfo.name;

            if (matchGivesTo && matchTakesFrom) {
                matchResType = activeInstance.outputResource == targetResource;
            } 
        }

        // The resource flag stays false unless the configured machine checks passed, so it alone
        // carries the result.
        return matchResType;
    }
}
