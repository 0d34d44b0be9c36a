/*
 * True when any transit depot found at the lift indices of the chunks around the parent
 * progression source reports its mass transit system as operational. The first such depot ends the
 * search.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
[ConditionCategory("Mining")]
public class OnMassTransitSystem : SimpleIfCondition
{
    public override string name => "On Mass Transit System";

    public override bool Evaluate(List<ProgressionCondition> otherConditions)
    {
        RfTerrainChunk[] chunks = ProgressionHelper.GetListOfChunks(parentProgressionSource.transform.position);

        foreach (var c in chunks) {
            ProgressionHelper.GetLiftIndicesOnChunk(c, out var liftIndices);
            // The depot grid is indexed by the lift indices stored on the chunk.
            for (int l = 0; l < liftIndices.Count; l++) {
                // Reset per lift so an empty slot is read as not operational instead of inheriting
                // the previous lift's result.
                bool massTransitSystemOperational = false;
                // Empty depot slots are skipped, leaving the flag false.
                if (StaticLibrary.TransitDepotInstanceGrid[liftIndices[l]] != null)
                    StaticLibrary.TransitDepotInstanceGrid[liftIndices[l]].IsMassTransitSystemOperational(out massTransitSystemOperational);

                if (massTransitSystemOperational)
                    return true;
            }
        }

        return false;
    }
}
