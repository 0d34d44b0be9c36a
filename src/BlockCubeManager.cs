// Sizes of the block grid: a terrain unit is BLOCKS_PER_TERRAIN_UNIT blocks wide.
public static class BlockCubeManager
{
    public const int BLOCKS_PER_TERRAIN_UNIT = 4;

    public const float BLOCKS_PER_TERRAIN_UNIT_RCP = 1f / BLOCKS_PER_TERRAIN_UNIT;

    public const float BLOCKS_PER_TERRAIN_UNIT_UNSCALED = BLOCKS_PER_TERRAIN_UNIT;
}
