using System;
using System.Collections.Generic;
using UnityEngine;

// A zone of the terrain where the terrain manipulator's beam extracts voxels: it paints the voxels
// the beam hits, and the boxes painted at once are dug out of the terrain map beside it.
public class ExtractModeVolume : MonoBehaviour
{
    // The volume in use, if any: the enabled one.
    public static ExtractModeVolume activateTrigger;

    // Called with the min and max voxel of a box the player painted at once.
    public Action<Vector3Int, Vector3Int> VoxelUnitsPaintedCallback;

    public HashSet<Vector3Int> paintedVoxels = new HashSet<Vector3Int>();

    public void OnEnable()
    {
        activateTrigger = this;
        var map = GetComponent<TerrainMap>();
        VoxelUnitsPaintedCallback = (min, max) => map.SetVoxels(min, max, 0);
    }

    public void OnDisable()
    {
        if (activateTrigger == this)
            activateTrigger = null;
    }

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
