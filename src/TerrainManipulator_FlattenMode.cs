using System;
using UnityEngine;

// Terrain manipulator mode that levels the terrain at the aimed height.
// While in use, progress runs up to 1 over currentDigDuration seconds while the aim hits terrain.
[Serializable]
public class TerrainManipulator_FlattenMode : TerrainManipulatorMode
{
    public override TerrainManipulator.Mode type => TerrainManipulator.Mode.Flatten;

    public override int numTargetVoxels => currentDimensions.x * currentDimensions.y * currentDimensions.z;

    public override void OnUse(bool isShooting, TerrainManipulator parentObj)
    {
        var origin = aimingTransform != null ? aimingTransform.position : parentObj.transform.position;
        var direction = aimingTransform != null ? aimingTransform.forward : parentObj.transform.forward;

        if (!Voxelcast(origin, direction, out _, out _))
        {
            _currentProgress = 0f;
            return;
        }

        var duration = currentDigDuration;
        _currentProgress = duration > 0f ? Mathf.Min(1f, _currentProgress + Time.deltaTime / duration) : 1f;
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
