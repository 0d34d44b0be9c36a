using System.Collections.Generic;
using UnityEngine;
using Voxeland5;

// The terrain the terrain manipulator works on, on the terrain object: its voxels (the Voxeland's),
// the original voxel of each changed coordinate, and how far each voxel is broken (in percent).
public class TerrainMap : MonoBehaviour
{
    public class Progress
    {
        // Voxels started but not broken through, and voxels broken through.
        public int voxelCount;

        public int toolCount;

        public float percentage;
    }

    public Voxeland voxeland;

    public Dictionary<Vector3Int, ushort> origVoxels = new Dictionary<Vector3Int, ushort>();

    public Dictionary<Vector3Int, float> progress = new Dictionary<Vector3Int, float>();

    public void Awake()
    {
        voxeland = GetComponent<Voxeland>();
    }

    // 0 is empty.
    public ushort GetVoxel(Vector3Int coord)
    {
        return voxeland.GetBlock(coord);
    }

    // Sets the voxels of the box from min to max (inclusive) to voxel: 0 empties them, a material
    // goes into the empty ones only. A voxel removed counts as broken through. Gives the number
    // changed.
    public int SetVoxels(Vector3Int min, Vector3Int max, ushort voxel)
    {
        var changed = 0;

        for (var x = min.x; x <= max.x; x++)
            for (var y = min.y; y <= max.y; y++)
                for (var z = min.z; z <= max.z; z++)
                {
                    var coord = new Vector3Int(x, y, z);
                    var old = GetVoxel(coord);

                    if (old == voxel || (voxel != 0 && old != 0))
                        continue;

                    origVoxels.TryAdd(coord, old);
                    voxeland.SetBlocks(coord, coord, voxel);

                    if (voxel == 0)
                        progress[coord] = 100f;
                    else
                        progress.Remove(coord);
                    changed++;
                }

        return changed;
    }

    // The voxel before any change; the current one where it never changed.
    public ushort GetOrigVoxel(Vector3Int coord)
    {
        return origVoxels.TryGetValue(coord, out var voxel) ? voxel : GetVoxel(coord);
    }

    // Progress over the whole map; percentage is the mean over the voxels started.
    public Progress GetProgress()
    {
        var result = new Progress();
        var sum = 0f;

        foreach (var percent in progress.Values)
        {
            if (percent >= 100f)
                result.toolCount++;
            else if (percent > 0f)
                result.voxelCount++;
            sum += percent;
        }

        result.percentage = progress.Count > 0 ? sum / progress.Count : 0f;
        return result;
    }

    public Progress GetProgress(Vector3Int coord)
    {
        var result = new Progress();

        if (progress.TryGetValue(coord, out var percent))
        {
            result.percentage = percent;
            if (percent >= 100f)
                result.toolCount = 1;
            else if (percent > 0f)
                result.voxelCount = 1;
        }

        return result;
    }

    // Centre of the voxel's face on axis faceIndex (0 x, 1 y, 2 z), on the positive side.
    public Vector3 GetVoxelCoordFacePosition(Vector3Int coord, int faceIndex)
    {
        var position = (Vector3)coord + Vector3.one * 0.5f;
        position[faceIndex] += 0.5f;
        return position;
    }

    // Voxels started but not yet broken through.
    public List<Vector3Int> GetBrokenVoxelPositions()
    {
        var result = new List<Vector3Int>();

        foreach (var pair in progress)
        {
            if (pair.Value > 0f && pair.Value < 100f)
                result.Add(pair.Key);
        }

        return result;
    }

    // The voxel's minimum corner.
    public Vector3 GetVoxelCornerPosition(Vector3Int coord)
    {
        return coord;
    }
}
