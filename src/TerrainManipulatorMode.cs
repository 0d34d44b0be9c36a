/*
 * Base for the manipulator's mode objects, holding each mode's aim transforms, range, current size
 * and size options, action-UI state and gear tuning. It supplies the dig-time formulas, the
 * size-to-name mapping and the voxel cast. TerrainManipulator's _modes getter sets the back-link
 * _terrainManipulator, and its Start calls Setup on each mode. Subclasses supply the mode type,
 * the number of target voxels, and the use, stop and turn-on/off handlers. Being serializable, its
 * fields can be set in the inspector.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using Tools = Hubris.Game.AdvBuilding.Tools;

[System.Serializable]
public abstract class TerrainManipulatorMode
{
    [System.Serializable]
    public class DimensionOption
    {
        public Vector3Int dimensions;

        public NamedSprite namedSprite;
    }

    [System.Serializable]
    public class LockPlaneConfiguration
    {
        public Vector3 normal;

        public Vector3 up;

        public bool exists;

        public bool updateFocusPoint;

        public bool usePointForLockPlaneOrigin;

        public bool separateEnergyUsageFromSuccesses;
    }

    /// <summary>
    /// The size options seen as an option menu: CurrentOption is the option of the current size,
    /// null when the size is not one of them.
    /// </summary>
    public class SizeOptions
    {
        public TerrainManipulatorMode mode;

        public Option<NamedSprite> CurrentOption
        {
            get
            {
                // A new option is built on every read; a null option list or no matching size
                // gives null.
                var option = mode.dimensionsOptions?.Find(o => o.dimensions == mode.currentDimensions);
                return option != null ? new Option<NamedSprite> { value = option.namedSprite } : null;
            }
        }
    }

    /// <summary>
    /// The action UI's running animation; Kill ends it.
    /// </summary>
    public class UITween
    {
        public bool isKilled;

        public bool completed;

        public void Kill(bool complete)
        {
            isKilled = true;
            completed = complete;
        }
    }

    /// <summary>
    /// Static, so every mode shares one last tween.
    /// </summary>
    public static UITween s_LastUITween;

    [System.NonSerialized] public TerrainManipulator _terrainManipulator;

    /// <summary>
    /// A fresh wrapper on every access; it reads the mode live, so it never goes stale.
    /// </summary>
    public SizeOptions options => new SizeOptions { mode = this };

    public Vector3 _lastAimTarget;

    /// <summary>
    /// The mode's base box in blocks.
    /// </summary>
    public Vector3Int _baseMin;

    public Vector3Int _baseMax;

    /// <summary>
    /// The action UI: alignment, main text and extra text, and where it is shown.
    /// </summary>
    public TextAlign textA;

    public string textB;

    public string textC;

    public string actionUIText;

    public Vector3 actionUIPosition;

    public Quaternion actionUIRotation;

    public Vector3 actionUIUp;

    /// <summary>
    /// Zero means no voxels are being changed, through affectingVoxelsInProgress.
    /// </summary>
    public float _currentProgress;

    public float currentProgress => _currentProgress;

    [SerializeField] public Transform _aimingTransform;

    public Transform aimingTransform => _aimingTransform;

    [SerializeField] public Transform _aimTarget;

    public Transform aimTarget => _aimTarget;

    /// <summary>
    /// Passed to VoxelCast as the cast distance.
    /// </summary>
    public int range;

    public Vector3Int _currentDimensions;

    public Vector3Int currentDimensions => _currentDimensions;

    public List<DimensionOption> dimensionsOptions;

    public float basePerVoxelActionDuration;

    /// <summary>
    /// Base of the power that scales the dig time by integrity, limited to [1.5, 4] in the
    /// inspector.
    /// </summary>
    [Range(1.5f, 4f)]
    public float logarithmicReductionBase;

    public abstract int numTargetVoxels { get; }

    /// <summary>
    /// Hardness scales the time exponentially: a scalar base of 1.1, hardness 2 and a base duration
    /// of 0.5 give 1.21*0.5=0.605.
    /// </summary>
    public float perVoxelActionDuration => Mathf.Pow(BaseTerrainManipulatorData.instance.voxelHardnessScalarBase, totalVoxelHardness) * basePerVoxelActionDuration;

    /// <summary>
    /// An integrity of 1 leaves the time unchanged; with base 2 and integrity 3, the factor is 4,
    /// so 0.605 becomes 2.42.
    /// </summary>
    public float currentDigDuration => Mathf.Pow(logarithmicReductionBase, totalVoxelIntegrity - 1) * perVoxelActionDuration;

    public abstract void OnUse(bool isShooting, TerrainManipulator parentObj);

    public abstract void OnStopUsing();

    public abstract void OnTurnOff();

    public abstract void OnTurnOn();

    public abstract TerrainManipulator.Mode type { get; }

    public virtual bool affectingVoxelsInProgress => currentProgress > 0f;

    public int totalVoxelHardness;

    public int totalVoxelIntegrity;

    public float gearSpeedMultiplier;

    public float gearIdleSpeed;

    public float gearInUseSpeed;

    public float gearDestroyingRockSpeed;

    public float gearBaseAcceleration;

    public float gearBaseDeceleration;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void Setup()
    {
        // Only with a running Mirror client are hardness and integrity both set to the number of
        // target voxels.
        if (NetworkClient.active)
            totalVoxelHardness = totalVoxelIntegrity = numTargetVoxels;
    }

    public abstract void Refresh(bool isUsing, bool isOn);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SetCurrentDimensions(Vector3Int newDimensions) => _currentDimensions = newDimensions;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void SetCurrentDimensions(string name)
    {
        // Add and Remove ids of the same size give the same dimensions; an unknown name leaves the
        // size unchanged.
        if (name == Statics.AddToVoxelId_1x4 || name == Statics.RemoveVoxelId_1x4)
            _currentDimensions = new Vector3Int(1, 4, 1);
        else if (name == Statics.AddToVoxelId_4x1 || name == Statics.RemoveVoxelId_4x1)
            _currentDimensions = new Vector3Int(4, 1, 4);
        else if (name == Statics.AddToVoxelId_2x2 || name == Statics.RemoveVoxelId_2x2)
            _currentDimensions = new Vector3Int(2, 2, 2);
        else if (name == Statics.AddToVoxelId_4x4 || name == Statics.RemoveVoxelId_4x4)
            _currentDimensions = new Vector3Int(4, 4, 4);
        else if (name == Statics.AddToVoxelId_9x9 || name == Statics.RemoveVoxelId_9x9)
            _currentDimensions = new Vector3Int(9, 9, 9);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual string GetCurrentDimensionsByName()
    {
        // Add, Tunnel and SlopedTunnel name their size with the Add ids; all other modes use the
        // Remove ids.
        if (_currentDimensions == new Vector3Int(1, 4, 1))
            return type is TerrainManipulator.Mode.Add or TerrainManipulator.Mode.Tunnel or TerrainManipulator.Mode.SlopedTunnel ? Statics.AddToVoxelId_1x4 : Statics.RemoveVoxelId_1x4;

        if (_currentDimensions == new Vector3Int(4, 1, 4))
            return type is TerrainManipulator.Mode.Add or TerrainManipulator.Mode.Tunnel or TerrainManipulator.Mode.SlopedTunnel ? Statics.AddToVoxelId_4x1 : Statics.RemoveVoxelId_4x1;

        if (_currentDimensions == new Vector3Int(2, 2, 2))
            return type is TerrainManipulator.Mode.Add or TerrainManipulator.Mode.Tunnel or TerrainManipulator.Mode.SlopedTunnel ? Statics.AddToVoxelId_2x2 : Statics.RemoveVoxelId_2x2;

        if (_currentDimensions == new Vector3Int(4, 4, 4))
            return type is TerrainManipulator.Mode.Add or TerrainManipulator.Mode.Tunnel or TerrainManipulator.Mode.SlopedTunnel ? Statics.AddToVoxelId_4x4 : Statics.RemoveVoxelId_4x4;

        if (_currentDimensions == new Vector3Int(9, 9, 9))
            return type is TerrainManipulator.Mode.Add or TerrainManipulator.Mode.Tunnel or TerrainManipulator.Mode.SlopedTunnel ? Statics.AddToVoxelId_9x9 : Statics.RemoveVoxelId_9x9;

        // Remove-type modes also map the builder's single and cube sizes to the 1x4 and 4x4 names.
        if (type is not TerrainManipulator.Mode.Add and not TerrainManipulator.Mode.Tunnel and not TerrainManipulator.Mode.SlopedTunnel)
        {
            if (_currentDimensions == Tools.SingleVector)
                return Statics.RemoveVoxelId_1x4;

            if (_currentDimensions == Tools.CubeVector)
                return Statics.RemoveVoxelId_4x4;
        }

        // Any other size has no name.
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual bool ProcessSpecialInput() => false;

    /// <summary>
    /// Returns the mode's own list, not a copy, so callers see later edits.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<DimensionOption> GetValidSizeOptions() => dimensionsOptions;

    public void UpdateActionUI()
    {
        // textA is not part of the text.
        actionUIText = textB + textC;
    }

    public void UpdateActionUITransform(Vector3 position, Quaternion rotation, Vector3 up)
    {
        actionUIPosition = position;
        actionUIRotation = rotation;
        actionUIUp = up;
    }

    /// <summary>
    /// Falls back to the stored aim point when the mode has no target transform.
    /// </summary>
    public Vector3 GetModePosition() => _aimTarget != null ? _aimTarget.position : _lastAimTarget;

    public Quaternion GetModeRotation() => _aimingTransform != null ? _aimingTransform.rotation : Quaternion.identity;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Voxelcast(Vector3 originalPos, Vector3 ray, out Vector3 hitPos, out Vector3 normalDir)
    {
        // A zero vector is passed by reference as the cast's default.
        var defaultValue = Vector3.zero;

        return VoxelUtility.VoxelCast(originalPos, ray, range, ref defaultValue, out hitPos, out normalDir);
    }
}
