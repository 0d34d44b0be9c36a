using UnityEngine;

public static class GridSpreadHelpers
{
    /// <summary>
    /// The cells a machine covers: from its grid corner, its size with x and z swapped on a
    /// quarter turn.
    /// </summary>
    public static BoundsInt CalculateCurrentCellBoundsInt(MachineTypeEnum type, ref CommonMachineInfo common)
    {
        var grid = common.myGrid;
        var size = grid.CheckRotation() ? grid.dims : new Vector3Int(grid.dims.z, grid.dims.y, grid.dims.x);
        return new BoundsInt(grid.voxelPos, size);
    }
}
