using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Met when any transit depot reports the mass transit system as operational.
/// </summary>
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
            // The depot grid is indexed by the loop counter l, not by the values stored in
            // liftIndices.
            for (int l = 0; l < liftIndices.Count; l++) {
                bool massTransitSystemOperational = false;
                if (StaticLibrary.TransitDepotInstanceGrid[l] != null)
                    StaticLibrary.TransitDepotInstanceGrid[l].IsMassTransitSystemOperational(out massTransitSystemOperational);

                if (massTransitSystemOperational)
                    return true;
            }
        }

        return false;
    }
}
