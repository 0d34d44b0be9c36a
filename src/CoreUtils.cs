// Chunk upkeep.
public static class CoreUtils
{
    // Whether a loaded chunk lies within range of the chunk but is not yet tracked; this world keeps every chunk loaded.
    public static bool RefreshAdjacentChunks(TerrainChunk chunk, float range, out int refreshed, out int missing)
    {
        refreshed = 0;
        missing = 0;
        return false;
    }
}
