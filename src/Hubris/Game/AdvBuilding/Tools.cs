using UnityEngine;

namespace Hubris.Game.AdvBuilding
{
    // Tool sizes of the building tools: one voxel, and one terrain-unit cube.
    public static class Tools
    {
        public static readonly Vector3Int SingleVector = new Vector3Int(1, 1, 1);

        public static readonly Vector3Int CubeVector = Vector3Int.one * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT;
    }
}
