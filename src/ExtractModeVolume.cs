using System;
using System.Collections.Generic;
using UnityEngine;

// A zone where the terrain manipulator's beam paints the voxels it hits (extract mode).
public class ExtractModeVolume : MonoBehaviour
{
    // The volume the player is in, if any.
    public static ExtractModeVolume activateTrigger;

    // Called with the min and max voxel of a box the player painted at once.
    public Action<Vector3Int, Vector3Int> VoxelUnitsPaintedCallback;

    public HashSet<Vector3Int> paintedVoxels = new HashSet<Vector3Int>();

    // Paints the voxel behind each hit surface and reports it.
    public void PaintWithBeam(List<RaycastHit> hits, Action<Vector3Int> onPainted)
    {
        foreach (var hit in hits)
        {
            var voxel = Vector3Int.FloorToInt(hit.point - hit.normal * 0.5f);
            paintedVoxels.Add(voxel);
            onPainted?.Invoke(voxel);
        }
    }
}
