using System;
using UnityEngine;

// Terrain manipulator mode that levels the terrain at the aimed height.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_FlattenMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Flatten;

    // Over the current size's footprint round the aimed voxel: fills the empty voxels up to its
    // height (as deep as the size) with its material, and empties as high again above it.
    public override int ChangeTerrain(TerrainMap map, Vector3 hitPos, Vector3 normal, Vector3 direction)
    {
        var aimed = Vector3Int.FloorToInt(hitPos - normal * 0.5f);
        GetBox(aimed, new Vector3Int(0, -1, 0), out var min, out var max);
        var above = new Vector3Int(0, currentDimensions.y, 0);
        return map.SetVoxels(min, max, map.GetVoxel(aimed)) + map.SetVoxels(min + above, max + above, 0);
    }
}
