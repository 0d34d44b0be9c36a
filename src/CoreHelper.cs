/*
 * Static shortcuts: chunk lookup defers to CoreGameManager, and a chunk is in terrain only when it
 * is a TerrainChunk.
 */
using UnityEngine;

// Chunk lookups.
public static class CoreHelper
{
    public static RfTerrainChunk GetChunk(Vector3 position)
    {
        return CoreGameManager.instance.GetChunk(position);
    }

    public static bool ChunkInTerrain(RfTerrainChunk chunk)
    {
        return chunk is TerrainChunk;
    }
}
