using System;
using UnityEngine;

// Terrain manipulator mode that fills the empty voxels of the current size at the aimed surface.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_FillMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Fill;

    // Fills a box of the current size centred on the aimed voxel, of its material.
    public override int ChangeTerrain(TerrainMap map, Vector3 hitPos, Vector3 normal, Vector3 direction)
    {
        var aimed = Vector3Int.FloorToInt(hitPos - normal * 0.5f);
        GetBox(aimed, Vector3Int.zero, out var min, out var max);
        return map.SetVoxels(min, max, map.GetVoxel(aimed));
    }
}
