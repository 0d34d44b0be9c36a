using System;
using UnityEngine;

// Terrain manipulator mode that digs a tunnel that slopes with the aim.
// Its progress runs as the add mode's does.
[Serializable]
public class TerrainManipulator_SlopedTunnelMode : TerrainManipulator_AddMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.SlopedTunnel;

    // Empties a tunnel as long as the current size's z along the aim, each step a box of its x
    // and y round the aim line.
    public override int ChangeTerrain(TerrainMap map, Vector3 hitPos, Vector3 normal, Vector3 direction)
    {
        var size = new Vector3Int(currentDimensions.x, currentDimensions.y, currentDimensions.x);
        var changed = 0;

        for (var i = 0; i < currentDimensions.z; i++)
        {
            var min = Vector3Int.FloorToInt(hitPos + direction * (i + 0.5f)) - size / 2;
            changed += map.SetVoxels(min, min + size - Vector3Int.one, 0);
        }

        return changed;
    }
}
