using UnityEngine;

/// <summary>
/// A machine's world box for occlusion culling, with the index of the 10-voxel map chunk its
/// centre lies in (row z, column x).
/// </summary>
public struct InstanceAABB
{
    public const int CHUNK_SIZE = 10;

    public int InstanceId;
    public int AreaIndex;
    public float xMin, xMax, yMin, yMax, zMin, zMax;

    public void SetMinAndMax(float xMin, float xMax, float yMin, float yMax, float zMin, float zMax)
    {
        this.xMin = xMin;
        this.xMax = xMax;
        this.yMin = yMin;
        this.yMax = yMax;
        this.zMin = zMin;
        this.zMax = zMax;
    }

    public void ShiftByOrigin(Vector3 origin)
    {
        xMin += origin.x;
        xMax += origin.x;
        yMin += origin.y;
        yMax += origin.y;
        zMin += origin.z;
        zMax += origin.z;
    }

    /// <summary>
    /// The chunk index of the box centre, rows of 1 + MapMaxXPlusOne / 10 chunks.
    /// </summary>
    public int ExtentsArea
    {
        get
        {
            int chunkX = Mathf.FloorToInt((xMin + xMax) * 0.5f / CHUNK_SIZE);
            int chunkZ = Mathf.FloorToInt((zMin + zMax) * 0.5f / CHUNK_SIZE);
            return chunkZ * (1 + GridManager.MapMaxXPlusOne / CHUNK_SIZE) + chunkX;
        }
    }

    public void SetArea(int areaIndex)
    {
        AreaIndex = areaIndex;
    }
}
