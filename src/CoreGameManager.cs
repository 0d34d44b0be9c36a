using System.Collections.Generic;
using UnityEngine;

// The world's loaded chunks.
public class CoreGameManager
{
    public static CoreGameManager instance { get; } = new CoreGameManager();

    public HashSet<RfTerrainChunk> chunkMap
    {
        get { return new HashSet<RfTerrainChunk>(Object.FindObjectsOfType<RfTerrainChunk>()); }
    }

    // The loaded chunk whose cube holds the position; null when none does.
    public RfTerrainChunk GetChunk(Vector3 position)
    {
        foreach (var chunk in Object.FindObjectsOfType<RfTerrainChunk>())
        {
            Vector3 offset = position - chunk.transform.position;
            if (offset.x >= 0f && offset.y >= 0f && offset.z >= 0f && offset.x < chunk.chunkSize && offset.y < chunk.chunkSize && offset.z < chunk.chunkSize)
                return chunk;
        }
        return null;
    }
}
