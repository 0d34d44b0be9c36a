using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a machine sits on the voxel grid: its minimum corner, its yaw in degrees (0, 90, 180,
/// 270) and its unrotated size in voxels.
/// </summary>
[Serializable]
public struct GridInfo
{
    public Vector3Int voxelPos;
    public int yaw;
    public Vector3Int dims;
    public Vector3Int center;
    public float heightOffset;
    public float zMinInPlot;
    public float zMaxInPlot;
    public List<Vector3Int> allCarryingRelativePoints;

    public int rotation
    {
        get { return yaw; }
        set { yaw = value; }
    }

    public int curRot => yaw;

    public int sizeX => dims.x;

    public int sizeZ => dims.z;

    public int occupiedArea => dims.x * dims.z;

    /// <summary>
    /// True while the footprint is not turned a quarter: at 90 or 270 degrees x and z swap.
    /// </summary>
    public bool CheckRotation()
    {
        return ((yaw % 360 + 360) % 180) == 0;
    }
}
