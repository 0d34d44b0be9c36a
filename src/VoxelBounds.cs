using UnityEngine;

// A box of whole voxels; max is exclusive.
public struct VoxelBounds
{
    public Vector3Int min;

    public Vector3Int max;

    // The box spanned by two points, each taken as the voxel it lies in.
    public VoxelBounds(Vector3 a, Vector3 b)
    {
        var va = Vector3Int.FloorToInt(a);
        var vb = Vector3Int.FloorToInt(b);
        min = new Vector3Int(Mathf.Min(va.x, vb.x), Mathf.Min(va.y, vb.y), Mathf.Min(va.z, vb.z));
        max = new Vector3Int(Mathf.Max(va.x, vb.x), Mathf.Max(va.y, vb.y), Mathf.Max(va.z, vb.z)) + Vector3Int.one;
    }

    // The box grown by size at its max side.
    public static VoxelBounds operator +(VoxelBounds bounds, Vector3Int size)
    {
        bounds.max += size;
        return bounds;
    }

    // Whether the voxels [boxMin, boxMax) overlap the box from lower.min to upper.max.
    public static bool IntersectBounds(Vector3Int boxMin, Vector3Int boxMax, VoxelBounds lower, VoxelBounds upper)
    {
        return boxMin.x < upper.max.x && lower.min.x < boxMax.x
            && boxMin.y < upper.max.y && lower.min.y < boxMax.y
            && boxMin.z < upper.max.z && lower.min.z < boxMax.z;
    }
}
