using System;
using UnityEngine;

// Terrain manipulator mode that adds voxels of the current size at the aimed surface.
// While in use, progress runs up to 1 over currentDigDuration seconds while the aim hits terrain;
// then the terrain changes, the tool takes one heat per voxel changed and progress starts again.
[Serializable]
public class TerrainManipulator_AddMode : TerrainManipulatorMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Add;

    public override int numTargetVoxels => currentDimensions.x * currentDimensions.y * currentDimensions.z;

    public override void OnUse(bool isShooting, TerrainManipulator parentObj)
    {
        var origin = aimingTransform != null ? aimingTransform.position : parentObj.transform.position;
        var direction = aimingTransform != null ? aimingTransform.forward : parentObj.transform.forward;

        if (!Voxelcast(origin, direction, out var hitPos, out var normal))
        {
            _currentProgress = 0f;
            return;
        }

        var duration = currentDigDuration;
        _currentProgress = duration > 0f ? Mathf.Min(1f, _currentProgress + Time.deltaTime / duration) : 1f;

        if (_currentProgress < 1f)
            return;

        _currentProgress = 0f;
        parentObj.UseHeat(ChangeTerrain(parentObj.terrainMap, hitPos, normal, direction));
    }

    // Stacks a box of the current size out from the aimed face, of the aimed voxel's material.
    // Gives the number of voxels changed.
    public virtual int ChangeTerrain(TerrainMap map, Vector3 hitPos, Vector3 normal, Vector3 direction)
    {
        GetBox(Vector3Int.FloorToInt(hitPos + normal * 0.5f), Vector3Int.RoundToInt(normal), out var min, out var max);
        return map.SetVoxels(min, max, map.GetVoxel(Vector3Int.FloorToInt(hitPos - normal * 0.5f)));
    }

    // The box of the current size that starts at voxel from and reaches along the axis along
    // (zero: none), centred on from on the other axes.
    public void GetBox(Vector3Int from, Vector3Int along, out Vector3Int min, out Vector3Int max)
    {
        var size = currentDimensions;
        min = from - size / 2;

        if (along.x != 0)
            min.x = along.x > 0 ? from.x : from.x - size.x + 1;
        if (along.y != 0)
            min.y = along.y > 0 ? from.y : from.y - size.y + 1;
        if (along.z != 0)
            min.z = along.z > 0 ? from.z : from.z - size.z + 1;

        max = min + size - Vector3Int.one;
    }

    public override void OnStopUsing()
    {
        _currentProgress = 0f;
    }

    public override void OnTurnOn()
    {
        _currentProgress = 0f;
    }

    public override void OnTurnOff()
    {
        _currentProgress = 0f;
    }

    public override void Refresh(bool isUsing, bool isOn)
    {
        if (!isUsing)
            _currentProgress = 0f;
    }
}
