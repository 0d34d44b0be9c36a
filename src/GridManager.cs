using UnityEngine;

/// <summary>
/// The world's voxel grid. The map spans 0 .. MapMax*PlusOne - 1 voxels on each axis.
/// </summary>
public class GridManager : MonoBehaviour
{
    public static int MapMaxXPlusOne = 2048;
    public static int MapMaxYPlusOne = 512;
    public static int MapMaxZPlusOne = 2048;
    // World size of one voxel.
    public static float voxelHolderScale = 1f;

    public Vector3Int dimensions => new Vector3Int(MapMaxXPlusOne, MapMaxYPlusOne, MapMaxZPlusOne);
}
