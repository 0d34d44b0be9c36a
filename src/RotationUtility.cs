using UnityEngine;

/// <summary>
/// Grid rotation in yaw degrees (multiples of 90, turning clockwise seen from above, as Unity's
/// yaw does). Cell positions are relative to a machine's minimum corner and stay relative to it
/// after the turn.
/// </summary>
public static class RotationUtility
{
    static int Quarter(int rotation)
    {
        return ((rotation / 90) % 4 + 4) % 4;
    }

    /// <summary>
    /// Turns an offset from the machine's bottom centre; the centre stays put, so only the yaw
    /// matters, whatever the size.
    /// </summary>
    public static Vector3 RotateWithDims(Vector3 offset, int rotation, Vector3Int dims)
    {
        switch (Quarter(rotation))
        {
            case 1: return new Vector3(offset.z, offset.y, -offset.x);
            case 2: return new Vector3(-offset.x, offset.y, -offset.z);
            case 3: return new Vector3(-offset.z, offset.y, offset.x);
            default: return offset;
        }
    }

    /// <summary>
    /// Turns a cell (possibly just outside the footprint, as ports are) within a footprint of dims.
    /// </summary>
    public static Vector3Int RotatePort(Vector3Int pos, int rotation, in Vector3Int dims)
    {
        switch (Quarter(rotation))
        {
            case 1: return new Vector3Int(pos.z, pos.y, dims.x - 1 - pos.x);
            case 2: return new Vector3Int(dims.x - 1 - pos.x, pos.y, dims.z - 1 - pos.z);
            case 3: return new Vector3Int(dims.z - 1 - pos.z, pos.y, pos.x);
            default: return pos;
        }
    }

    public static Vector2Int FromDirection(int x, int z)
    {
        return new Vector2Int(x, z);
    }

    /// <summary>
    /// The yaw a port at cell (x, z) faces out of a footprint of dims: 0 beyond the far z side, 90
    /// beyond the far x side, 180 before z 0, 270 before x 0.
    /// </summary>
    public static int QueryNewRotation(Vector2Int cell, in Vector3Int dims)
    {
        if (cell.x < 0)
            return 270;
        if (cell.x >= dims.x)
            return 90;
        if (cell.y < 0)
            return 180;
        return 0;
    }
}
