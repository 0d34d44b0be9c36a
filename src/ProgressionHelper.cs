using System.Collections.Generic;
using UnityEngine;

// World lookups for the quest conditions: the chunks around a place, what is in them.
public static class ProgressionHelper
{
    // The chunk holding the position and the chunks next to it.
    public static RfTerrainChunk[] GetListOfChunks(Vector3 position)
    {
        var chunks = new List<RfTerrainChunk>();
        foreach (var chunk in Object.FindObjectsOfType<RfTerrainChunk>())
        {
            Vector3 centre = chunk.transform.position + Vector3.one * (chunk.chunkSize / 2f);
            Vector3 offset = position - centre;
            float reach = chunk.chunkSize * 1.5f;
            if (Mathf.Abs(offset.x) <= reach && Mathf.Abs(offset.y) <= reach && Mathf.Abs(offset.z) <= reach)
                chunks.Add(chunk);
        }
        return chunks.ToArray();
    }

    public static BuilderInfo GetBuilderInfo(BuilderInfo info)
    {
        return info;
    }

    public static void GetGridHashesOnChunk(RfTerrainChunk chunk, out List<int> gridIndices)
    {
        gridIndices = chunk.gridIndices;
    }

    public static void GetLiftIndicesOnChunk(RfTerrainChunk chunk, out List<int> liftIndices)
    {
        liftIndices = chunk.liftIndices;
    }
}
