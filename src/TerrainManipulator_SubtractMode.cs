using System;
using UnityEngine;

// Terrain manipulator mode that removes voxels of the current size at the aimed surface.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_SubtractMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Subtract;

    // Empties a box of the current size reaching into the terrain from the aimed voxel.
    public override int ChangeTerrain(TerrainMap map, Vector3 hitPos, Vector3 normal, Vector3 direction)
    {
        GetBox(Vector3Int.FloorToInt(hitPos - normal * 0.5f), -Vector3Int.RoundToInt(normal), out var min, out var max);
        return map.SetVoxels(min, max, 0);
    }
}
