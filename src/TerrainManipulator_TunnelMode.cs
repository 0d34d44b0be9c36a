/*
 * Tunnel mode of the terrain manipulator. While in use it drains the drill's energy and paints the
 * voxels hit by a beam into the extract trigger. It also works out a target voxel box from the aim
 * and a lock plane, and drives the beam, black-hole, molten-rock and crack effects along with the
 * FMOD status parameter. OnTurnOn creates the collections that OnUse, OnTurnOff and the effect
 * methods iterate, so it must run first. Each frame, OnUse calls GetCenterPoint, which chooses
 * horizontal or vertical aim by viewportAimPoint, then either keeps the resulting box or replaces
 * it with the locked one. lastAffectedVoxels is shared: OnUse refills it, PlayBrokenVoxelEffect
 * and OnStopUsing read it, and RefreshBrokenVoxelEffect replaces it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using FMODUnity;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Profiling;
using Mirror;
using System;
using GameAnalyticsSDK;


[System.Serializable]
public class TerrainManipulator_TunnelMode : TerrainManipulatorMode
{
    [SerializeField] public GameObject gridAlignedAimTarget;
    /// <summary>
    /// Optional; SetToWorldPoint moves it to each new lock point.
    /// </summary>
    [SerializeField] public GameObject gridLockPlane;

    [Space(10f)]
    [SerializeField] public LineRenderer beamRenderer;
    [SerializeField] public BezierLine beamBezier;
    [SerializeField] public ParticleSystem beamLoop;

    [SerializeField] public ParticleSystem blackHoleLoop;
    [SerializeField] public ParticleSystem blackHoleOnDestroy;
    /// <summary>
    /// Stopped together by StopParticles on turn-off and whenever Refresh starts the destroy
    /// effect.
    /// </summary>
    [SerializeField] public RFX1_ParticleGravityBezierLine[] rubbleToTool;

    [SerializeField] public ParticleSystem blackHoleBuildUpLoop;
    /// <summary>
    /// PersistFXInWorld copies this prefab into the world; the copy is stored in the field below
    /// and left playing.
    /// </summary>
    [SerializeField] public ParticleSystem blackHoleBuildUpLoopInWorldPrefab;
    public ParticleSystem blackHoleBuildUpLoopInWorld;

    [SerializeField] public GameObject moltenTerrainEffect;
    /// <summary>
    /// Taken from the pool once per voxel face in PlayBrokenVoxelEffect; the instances live in
    /// surfaceVoxelEffectInstances.
    /// </summary>
    [SerializeField] public RFX1_ParticleGravityPoint moltenRockPrefab;
    /// <summary>
    /// Acts only as a switch for RefreshBrokenVoxelEffect; the crack markers themselves come from
    /// Misc.prefabpool.
    /// </summary>
    [SerializeField] public TM_BrokenVoxelInstance brokenVoxelPrefab;
    [SerializeField] public GameObject MOLECursorQuadFacePrefab;

    [SerializeField] public Transform blackHoleTarget;

    /// <summary>
    /// Fields read here: updateFocusPoint gates the action UI refresh, usePointForLockPlaneOrigin
    /// chooses lockedPt on a vertical lock, and separateEnergyUsageFromSuccesses gates the timer
    /// reset.
    /// </summary>
    [SerializeField] public LockPlaneConfiguration lockPlaneConfiguration;

    [Space(10f)]
    [SerializeField] public float maxBuildUpBlackHoleSize;
    [SerializeField] public AnimationCurve blackHoleSizeBuildUpCurve;

    [Space(10f)]
    [SerializeField] public float maxBuildUpScreenshake;
    /// <summary>
    /// Strength of the camera shake used when the drill runs out of energy in OnUse.
    /// </summary>
    [SerializeField] public float onDestroyScreenshake;
    [SerializeField] public AnimationCurve screenshakeBuildUpCurve;

    [Header("Audio")]
    [SerializeField] public StudioEventEmitter blackHoleAudio;
    [SerializeField] public StudioEventEmitter rockDestroyAudio;
    [SerializeField] public StudioEventEmitter rockCollectedAudio;

    [System.NonSerialized] public FMOD.Studio.PARAMETER_ID destroyProgressAudioParamId;
    [System.NonSerialized] public FMOD.Studio.PARAMETER_ID statusAudioParamId;

    public enum Shape
    {
        Sphere, Cube
    }
    /// <summary>
    /// Written as a float to blackHoleAudio's Status parameter: Idle from StopSoundLoops,
    /// ActiveButNotDestroying when the beam starts.
    /// </summary>
    public enum FMODMoleStatus {
        Idle,
        ActiveButNotDestroying,
        Destroying
    }

    /// <summary>
    /// Plane direction, with the normal in xyz. It is zero until the first lock. Vertical aim fills
    /// w only in a local copy.
    /// </summary>
    public Vector4 lockedPlane;
    /// <summary>
    /// One minus the rounded plane normal, so a normal of up gives (1,0,1). It is set to all ones
    /// while a plane is locked, and GetGridAlignedCenter scales by it.
    /// </summary>
    public Vector3 planarMask;

    public Shape _currentShape;
    /// <summary>
    /// Written only in the Cube case of OnUse, from the distance between the box corners.
    /// </summary>
    public int _numTargetVoxels;
    /// <summary>
    /// Grows by mining speed times unscaled delta on every Cube frame.
    /// </summary>
    public float useTimeIgnoringSuccess;
    /// <summary>
    /// Set to Time.fixedTime when use stops.
    /// </summary>
    public float startUsingTime;

    public bool isUsing;

    /// <summary>
    /// Chooses the aim path: a value between 0 and 1.01 gives horizontal aim, anything else
    /// vertical. Both aim methods can rewrite it, and OnStopUsing resets it to 0.
    /// </summary>
    public float viewportAimPoint;
    /// <summary>
    /// RefreshActionUI compares against this to decide whether to kill the last UI tween.
    /// </summary>
    public Vector3Int lastMinInt;

    /// <summary>
    /// Set when the first-frame progress check in OnUse reports a count of zero or less. While it
    /// is set, both aim methods skip the action UI refresh so the error label stays shown.
    /// </summary>
    public bool lockOutActionUI;

    /// <summary>
    /// These flags keep each loop from being started or stopped twice; each is set and cleared next
    /// to its Play or Stop call.
    /// </summary>
    public bool playingLaserLoop;
    public bool playingIdleBlackHoleLoop;
    public bool playingBuildUpBlackHoleLoop;
    /// <summary>
    /// Molten-rock effects keyed by voxel face. PlayBrokenVoxelEffect fills it,
    /// RefreshSurfaceEffects replaces it when killing, and OnTurnOff kills its effects.
    /// </summary>
    public Dictionary<TerrainManipulator.CoordDir, RFX1_ParticleGravityPoint> surfaceVoxelEffectInstances;
    /// <summary>
    /// Crack markers taken from the pool in RefreshBrokenVoxelEffect and given back by ResetCracks.
    /// </summary>
    public HashSet<TM_BrokenVoxelInstance> brokenVoxelInstances;

    /// <summary>
    /// When true, OnUse throws away each freshly computed box and reuses lockedMin, lockedMax and
    /// lockedPt; OnTurnOn clears it.
    /// </summary>
    public bool lockAimPosition;

    /// <summary>
    /// Inclusive voxel box and centre that OnUse falls back on when the aim position is locked.
    /// </summary>
    public Vector3Int lockedMin;
    public Vector3Int lockedMax;
    public Vector3 lockedPt;

    /// <summary>
    /// Tip direction from the previous frame; OnUse reshapes the box only when it is unchanged.
    /// </summary>
    public Vector3 lastAimDirectionWhenLocked;
    /// <summary>
    /// Voxels the beam touched in the latest pass.
    /// </summary>
    public HashSet<Vector3Int> lastAffectedVoxels;
    public List<GameObject> currentMoleActionFaces;

    /// <summary>
    /// Rotations that face each of the six axis directions with a fixed up vector, built once per
    /// instance.
    /// </summary>
    public Quaternion _lookRotationLeftUp =
            Quaternion.LookRotation(
                Vector3.left,
                Vector3.up);

    public Quaternion _lookRotationRightUp =
            Quaternion.LookRotation(
                Vector3.right,
                Vector3.up);

    public Quaternion _lookRotationDownForward =
            Quaternion.LookRotation(
                Vector3.down,
                Vector3.forward);

    public Quaternion _lookRotationUpForward =
            Quaternion.LookRotation(
                Vector3.up,
                Vector3.forward);

    public Quaternion _lookRotationBackUp =
            Quaternion.LookRotation(
                Vector3.back,
                Vector3.up);

    public Quaternion _lookRotationForwardUp =
            Quaternion.LookRotation(
                Vector3.forward,
                Vector3.up);

    public bool playingMoltenRockParticles;

    public float minDistanceToAutoMoveImpactParticles;

    public override TerrainManipulator.Mode type
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return TerrainManipulator.Mode.Tunnel;
        }
    }

    public Vector3 planeNormal
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lockedPlane;
        }
    }

    /// <summary>
    /// Finds an up vector that lies in the lock plane. If the normal is between 35 and 135 degrees
    /// from world up, world up is made orthogonal to it. Otherwise world up would be almost
    /// parallel to the normal, so the camera forward is used instead. Example: normal (1,0,0) is 90
    /// degrees from up, which gives (0,1,0).
    /// </summary>
    public Vector3 planeUp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            Vector3 planeVector = lockedPlane;
            float angleFromUp = Vector3.Angle(lockedPlane , Vector3.up);

            if (angleFromUp < 135 && angleFromUp > 35)
            {
                Vector3 up = Vector3.up;
                Vector3.OrthoNormalize(ref planeVector, ref up);
                return up;
            }
            else
            {
                Vector3 forward = _terrainManipulator._look.forward;
                Vector3.OrthoNormalize(ref planeVector, ref forward);
                return forward;
            }
        }
    }

    /// <summary>
    /// Follows the manipulator's lock mode, not whether lockedPlane has been set.
    /// </summary>
    public bool hasLockedPlane { [MethodImpl(MethodImplOptions.NoInlining)] get { return _terrainManipulator.currentLockMode == TerrainManipulator.AimLockMode.Lock; } }

    public Shape currentShape
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _currentShape;
        }
    }

    public override int numTargetVoxels
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _numTargetVoxels;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStopUsing()
    {
        StopBlackHoleBuildUpLoop();
        Profiler.BeginSample("TunnelMode.OnStopUsing");

        if (playingLaserLoop)
        {
            beamLoop.Stop();
            playingLaserLoop = false;
        }

        startUsingTime = Time.fixedTime;

        StopSoundLoops();

        TerrainManipulator.AimLockMode currentLockMode = _terrainManipulator.currentLockMode;

        // Runs only while locked with a machine present. For each voxel from the last beam pass,
        // it adds a usage entry with 0 as the second argument for both the voxel's current
        // material and its original material.
        if (currentLockMode == TerrainManipulator.AimLockMode.Lock && _terrainManipulator.currentMachine != null && _terrainManipulator.currentMachine.machine)
        {
            _terrainManipulator.currentMachine.data.TryGetPair(_terrainManipulator.generalMachineDataIndex, out GeneralMachineData data);

            if (lastAffectedVoxels != null)
                foreach (var voxelPos in lastAffectedVoxels)
                {
                    ushort voxel = _terrainManipulator.terrainMap.GetVoxel(voxelPos);
                    ushort origVoxel = _terrainManipulator.terrainMap.GetOrigVoxel(voxelPos);
                    data.AddUsage(VoxelMaterialManager.main.info[voxel], 0, Time.time);
                    data.AddUsage(VoxelMaterialManager.main.info[origVoxel], 0, Time.time);
                }
        }

        // Reset so that the next use starts from aim point 0.
        viewportAimPoint = 0f;

        Profiler.EndSample();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnTurnOff()
    {
        StopSoundLoops();
        // Must run while playingBuildUpBlackHoleLoop is still set, which PersistFXInWorld
        // requires; OnTurnOff itself never stops the build-up loop.
        PersistFXInWorld();

        if (surfaceVoxelEffectInstances != null)
            foreach (var keyPair in surfaceVoxelEffectInstances)
                keyPair.Value.Kill();
        blackHoleLoop.Stop();
        blackHoleOnDestroy.Stop();

        if (playingLaserLoop)
        {
            beamLoop.Stop();
            playingLaserLoop = false;
        }

        StopParticles(rubbleToTool);
        // With playParticles false, each remaining effect first has its velocity zeroed and is
        // played. Then killParticles kills them all and swaps in an empty dictionary.
        RefreshSurfaceEffects(false, true);
        ResetActionUI();
        // Gives back the crack markers; does nothing when Misc.prefabpool is null.
        ResetCracks();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnTurnOn()
    {
        // Clears any position lock left over from the last session.
        lockAimPosition = false;
        surfaceVoxelEffectInstances = new Dictionary<TerrainManipulator.CoordDir, RFX1_ParticleGravityPoint>();
        brokenVoxelInstances = new HashSet<TM_BrokenVoxelInstance>();
        lastAffectedVoxels = new HashSet<Vector3Int>();
        currentMoleActionFaces = new List<GameObject>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetLockPlane(Vector3 centerPosition)
    {
        // Casts straight down on the LockPlaneCollider layer, up to maxRange minus 2 but never
        // under 5 (maxRange 4 gives 5). The hit point becomes the lock point. With no hit,
        // hit.transform is null and centerPosition itself is used.
        Physics.Raycast(centerPosition, Vector3.down, out RaycastHit hit, Mathf.Max(5, _terrainManipulator.maxRange - 2), 1 << LayerMask.NameToLayer("LockPlaneCollider"));
        if (hit.transform)
            SetToWorldPoint(hit.point);
        else
            SetToWorldPoint(centerPosition);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Setup()
    {
        ParticleSystem.MainModule beamLoopSettings = beamLoop.main;
        // Unscaled time keeps the beam loop animating whatever Time.timeScale is.
        beamLoopSettings.useUnscaledTime = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetCenterPoint(out Vector3Int intMin, out Vector3Int intMax, bool setLockPlane = false)
    {
        planarMask = Vector3Int.one - planeNormal.RoundToInt();

        // Horizontal aim leaves viewportAimPoint non-positive after a lock. Vertical aim under a
        // lock writes a value ending in -0.5. Either result can move the next call to the other
        // path.
        if (viewportAimPoint.IsBetween(0f, 1.01f))
        {
            return GetCenterPoint_HorizontalAim(out intMin, out intMax, setLockPlane);
        }
        else
            return GetCenterPoint_VerticalAim(out intMin, out intMax, setLockPlane);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetCenterPoint_HorizontalAim(out Vector3Int intMin, out Vector3Int intMax, bool setLockPlane = false)
    {
        // Snaps the aim target to the centre of its terrain unit: a truncating division by
        // BLOCKS_PER_TERRAIN_UNIT, plus one half, times the unit.
        Vector3 snappedAimTarget = (_terrainManipulator._lastAimTarget.TruncDiv(BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT, true, false) + Vector3.one * 0.5f) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT;

        intMin = snappedAimTarget.FloorToInt();
        // The box spans exactly one unit on each axis, inclusive. With 4 blocks per unit, intMin
        // (8,0,4) gives intMax (11,3,7).
        intMax = intMin + Vector3.one.FloorToInt() * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT - Vector3Int.one;

        if (setLockPlane)
        {
            if (hasLockedPlane)
            {
                // Widening planarMask to all ones makes GetGridAlignedCenter keep every axis while
                // a plane is locked.
                planarMask = Vector3Int.one;
            }
            // There are three cases. An aim within about 20 RCP units of the snapped height locks
            // an up plane spanning the base height. An aim at or below the snapped centre locks a
            // down plane with the same span. An aim above it locks a down plane flattened to the
            // base minimum height.
            if (Mathf.Abs(_terrainManipulator._lastAimTarget.y - snappedAimTarget.y) < BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT_RCP * 20f - 0.001f)
            {
                lockedPlane = Vector3.up;
                lockedMin = new Vector3Int(intMin.x, _baseMin.y, intMin.z);
                lockedMax = new Vector3Int(intMax.x, _baseMax.y, intMax.z);
            }
            else if (Vector3.Dot(_terrainManipulator._lastAimTarget - snappedAimTarget, Vector3.up) <= 0)
            {
                lockedPlane = Vector3.down;
                lockedMin = new Vector3Int(intMin.x, _baseMin.y, intMin.z);
                lockedMax = new Vector3Int(intMax.x, _baseMax.y, intMax.z);
            }
            else
            {
                lockedPlane = Vector3.down;
                lockedMin = new Vector3Int(intMin.x, _baseMin.y, intMin.z);
                lockedMax = new Vector3Int(intMax.x, _baseMin.y, intMax.z);
            }

            // Every case above sets a vertical normal, so this block always runs when locking. It
            // stores 1 minus the rounded block height where the camera ray meets the plane.
            // Example: with 4 blocks per unit and a hit at height 2, 7.5 rounds to 8 and the
            // result is -7, which sends the next call to vertical aim.
            if (Mathf.Abs(lockedPlane.y) > 0.01f)
            {
                Plane p = new Plane(lockedPlane, snappedAimTarget);
                p.Raycast(new Ray(_terrainManipulator._look.position, _terrainManipulator._look.forward), out float enter);

                viewportAimPoint = 1f - Mathf.RoundToInt((_terrainManipulator._look.position + _terrainManipulator._look.forward * enter).y * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT - 0.5f);
            }
        }

        // The label shows lockedMin, which changes here only when setLockPlane is true.
        if (lockPlaneConfiguration.updateFocusPoint)
        {
            if (lockOutActionUI == false)
            {
                RefreshActionUI(lockedMin);

                System.Text.StringBuilder textA = new System.Text.StringBuilder();
                textA.Append("Tunnel Mode ");
                textA.Append(lockedMin);

                textB = textA.ToString();
                textC = "";

                if (lockOutActionUI == false)
                    UpdateActionUI();
            }
        }

        // The value returned is the unqualified _lastAimTarget; the snapped point only feeds the
        // box and the lock plane.
        return _lastAimTarget;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetCenterPoint_VerticalAim(out Vector3Int intMin, out Vector3Int intMax, bool setLockPlane)
    {
        Vector3 snappedAimTarget = (_terrainManipulator._lastAimTarget.TruncDiv(BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT, true, false) + Vector3.one * 0.5f) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT;

        Vector3 lockDir = lockedPlane;

        // With no plane locked yet, camera right gives the offset below a direction.
        if (lockDir == Vector3.zero)
        {
            lockDir = _terrainManipulator._look.right;
        }

        // Builds a horizontal plane 10 units ahead of the camera, offset along lockDir by
        // viewportAimPoint times the unscaled unit, plus 1. Only lockDir's y part moves the plane.
        // Where the camera ray crosses it gives snappedDepth.
        Plane _lockPlane = new Plane(Vector3.down, _terrainManipulator._look.forward * 10f + _terrainManipulator._look.position + lockDir * (viewportAimPoint * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT_UNSCALED + 1));
        _lockPlane.Raycast(
            new Ray(_terrainManipulator._look.position, _terrainManipulator._look.forward),
            out float distance);

        Vector3 snappedDepth = _terrainManipulator._look.position + _terrainManipulator._look.forward * distance;

        if (setLockPlane)
        {
            // The raw camera forward becomes the lock direction, with no snapping to an axis.
            lockedPlane = _terrainManipulator._look.forward;

            if (_lockPlane.normal == Vector3.down)
            {
                // Locks a single flat layer at the depth's block row. Example: with 4 blocks per
                // unit and a depth y of 2, 7.5 floors to 7 and times 4 gives a y of 28.
                lockedMin = new Vector3Int(_baseMin.x, Mathf.FloorToInt(snappedDepth.y * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT - 0.5f) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT, _baseMin.z);
                lockedMax = new Vector3Int(_baseMax.x, lockedMin.y, _baseMax.z);
            }
            else
            {
                lockedMin = new Vector3Int(_baseMin.x, _baseMin.y, Mathf.FloorToInt(snappedDepth.z * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT - 0.5f) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT);
                lockedMax = new Vector3Int(_baseMax.x, _baseMax.y, lockedMin.z);
            }

            if (lockPlaneConfiguration.usePointForLockPlaneOrigin)
            {
                lockedPt = snappedAimTarget;
            }
            else
                lockedPt = Vector3.zero;
        }

        Vector3 centerPoint;
        intMin = Vector3Int.zero;
        intMax = Vector3Int.zero;

        // Under a lock, the camera ray is intersected with lockedPlane, shifted by the dot of its
        // sign with lockedMin. On a hit, viewportAimPoint is derived from the hit's height along
        // the down normal. Example: with an RCP of 0.25 and a hit y of 2, -0.5 rounds to 0 and
        // gives -0.5.
        if (hasLockedPlane)
        {
            planarMask = Vector3Int.one;

            Vector3 result = Vector3.zero;
            Vector4 lockPlane = lockedPlane;
            lockPlane.w = Vector3.Dot(lockedPlane.Sign(), lockedMin);
            if (Mathfx.RayPlaneIntersection(_terrainManipulator._look.position, _terrainManipulator._look.forward, lockPlane, out distance, out result, true))
            {
                viewportAimPoint = Mathf.RoundToInt(Vector3.Dot(result, _lockPlane.normal) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT_RCP) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT_RCP - 0.5f;
            }
        }

        if (viewportAimPoint.IsBetween(0f, 1f))
        {
            Vector3Int floorSnappedDepthInt = snappedDepth.FloorToInt();
            // Applies the same unit-centre snapping to the floored depth.
            Vector3Int snappedDepthInt = ((floorSnappedDepthInt.TruncDiv(BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT, true, false) + Vector3.one / 2) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT).FloorToInt();

            intMin = (snappedDepthInt - _baseMin).FloorToInt() + snappedAimTarget.FloorToInt();
            // The +one and -one cancel, so intMax is intMin plus _baseMax rounded down.
            intMax = (intMin + _baseMax + Vector3Int.one).FloorToInt() - Vector3Int.one;

            centerPoint = snappedAimTarget;
        }
        else
        {
            Vector3Int floorSnappedAimTargetInt = snappedAimTarget.FloorToInt();
            Vector3Int roundedDepthInt = snappedDepth.RoundToInt();

            // Vector3Int is a struct, so this pattern always matches. pDiff is the aim target
            // minus the depth.
            if ((floorSnappedAimTargetInt - roundedDepthInt) is Vector3Int pDiff)
            {
                if (hasLockedPlane)
                {
                    // planeNormal is compared exactly, so an unsnapped camera-forward normal takes
                    // the last branch. Example for a back normal: target (4,4,4), depth (6,5,4)
                    // and _baseMax (3,3,3) give intMin (6,5,4) and intMax (10,9,4), with the
                    // extent along the normal taken from pDiff.
                    if (planeNormal == Vector3.back || planeNormal == Vector3.forward)
                    {
                        intMin = Vector3Int.Scale(new Vector3Int(1, 1, 0), roundedDepthInt - floorSnappedAimTargetInt) + floorSnappedAimTargetInt;
                        intMax = intMin + Vector3Int.Scale(new Vector3Int(1, 1, 0), _baseMax.FloorToInt()) + new Vector3Int(1, 1, pDiff.z);
                    }
                    else if (planeNormal == Vector3.left || planeNormal == Vector3.right)
                    {
                        intMin = Vector3Int.Scale(new Vector3Int(0, 1, 1), roundedDepthInt - floorSnappedAimTargetInt) + floorSnappedAimTargetInt;
                        intMax = intMin + Vector3Int.Scale(new Vector3Int(0, 1, 1), _baseMax.FloorToInt()) + new Vector3Int(pDiff.x, 1, 1);
                    }
                    else
                    {
                        intMin = Vector3Int.Scale(new Vector3Int(1, 0, 1), roundedDepthInt - floorSnappedAimTargetInt) + floorSnappedAimTargetInt;
                        intMax = intMin + Vector3Int.Scale(new Vector3Int(1, 0, 1), _baseMax.FloorToInt()) + new Vector3Int(1, pDiff.y, 1);
                    }
                }
                else
                {
                    intMin = Vector3Int.Scale(new Vector3Int(1, 1, 0), roundedDepthInt - floorSnappedAimTargetInt) + floorSnappedAimTargetInt;
                    intMax = intMin + Vector3Int.Scale(new Vector3Int(1, 1, 0), _baseMax.FloorToInt()) + new Vector3Int(1, 1, pDiff.z);
                }
            }
            // When depth and target differ, the centre takes the target's coordinates on the axes
            // where lockDir.Sign().Abs() is 1 and the depth's coordinates on the others.
            centerPoint = roundedDepthInt != floorSnappedAimTargetInt
                ? Vector3.Scale(
                    snappedAimTarget,
                    lockDir.Sign().Abs())
                + Vector3.Scale(roundedDepthInt, (Vector3.one - lockDir.Sign().Abs()))
                : snappedAimTarget;
        }

        if (lockPlaneConfiguration.updateFocusPoint)
        {
            if (lockOutActionUI == false)
            {
                // Unlike horizontal aim, the label and UI use the freshly computed intMin.
                RefreshActionUI(intMin);

                System.Text.StringBuilder textA = new System.Text.StringBuilder();
                textA.Append("Tunnel Mode ");
                textA.Append(intMin);

                textB = textA.ToString();
                textC = "";

                if (lockOutActionUI == false)
                    UpdateActionUI();
            }
        }
        return centerPoint;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshSurfaceEffects(bool playParticles, bool killParticles)
    {
        Profiler.BeginSample("TunnelMode.RefreshSurfaceEffects");
        foreach (var instance in surfaceVoxelEffectInstances)
        {
            // With false, each effect restarts from rest, its velocity zeroed before Play. With
            // true, its motion is left alone. Both paths switch the hologram proxy to the blue
            // material in shader mode 1.
            if (!playParticles)
            {
                instance.Value.rb.velocity = Vector3.zero;
                instance.Value.Play();
            }

            instance.Value.hologramProxy.material = _terrainManipulator.materialAppearance.blueHologramMaterial;
            instance.Value.hologramProxy.shaderMode = 1;
        }

        // Keeps the second handle at length 10 and puts the end point there in the beam loop's
        // space. A zero handle stays zero, which puts the end at the beam origin.
        beamBezier.handles[1] = beamBezier.handles[1].normalized * 10f;
        beamBezier.endPt = beamLoop.transform.position + beamLoop.transform.TransformDirection(beamBezier.handles[1]);

        if (killParticles)
        {
            // Particles are killed instead of falling when destroyed.
            foreach (var instance in surfaceVoxelEffectInstances)
            {
                instance.Value.Kill();
            }
            // A new dictionary replaces the old one so that PlayBrokenVoxelEffect does not find
            // the killed effects again.
            surfaceVoxelEffectInstances = new Dictionary<TerrainManipulator.CoordDir, RFX1_ParticleGravityPoint>();
        }

        Profiler.EndSample();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUse(bool notFirstFrame, TerrainManipulator terrainManipulator)
    {
        // Runs on every call, even without a drill; the flag makes repeat calls do nothing.
        StartBlackHoleBuildUpLoop();

        Profiler.BeginSample("TunnelMode.OnUse");

        // Profiler samples stay balanced: each exit path below ends exactly the samples it opened,
        // which is why EndSample appears in the no-drill branch, the energy exit and both switch
        // cases.
        Profiler.BeginSample("EquipmentStorage.GetCurrent");
        if ((terrainManipulator.equipment.GetCurrent() as MoleMiningLaser) is MoleMiningLaser drill)
        {
            Profiler.EndSample();

            // Energy drains per second of scaled time. At 10 per second, a 0.02 s frame removes
            // 0.2.
            drill.energy -= terrainManipulator.miningEnergyPerRightClickFrame * Time.deltaTime;
            // Energy at or below zero is clamped to 0. Use then stops, the camera shakes, and the
            // frame ends before any beam work.
            if (drill.energy <= 0)
            {
                drill.energy = 0;
                OnStopUsing();
                terrainManipulator.ShakeCamera(onDestroyScreenshake, 0.25f, 60f);
                Profiler.EndSample();
                return;
            }

            Profiler.BeginSample("Paint Activation Trigger");
            if (ExtractModeVolume.activateTrigger != null)
            {
                Profiler.BeginSample("PaintActivationTrigger.PaintWithBeam");
                lastAffectedVoxels.Clear();
                // C# reads the old tip forward before the nested assignment sets it to the camera
                // forward. That value has length 1, so the ray runs 35% of the way from camera
                // forward to the old tip forward. Layer-11 hits at the same point are merged, and
                // each painted voxel goes into lastAffectedVoxels.
                ExtractModeVolume.activateTrigger.PaintWithBeam(Physics.RaycastAll(drill.tipPt.position, Vector3.Lerp(terrainManipulator._look.forward, drill.tipPt.forward, Mathf.Lerp(0f, 0.35f, (drill.tipPt.forward = terrainManipulator._look.forward).magnitude)), _terrainManipulator.maxRange, 1 << 11).DistinctBy(inf => inf.point).ToList(), x => lastAffectedVoxels.Add(x));
                // Shows one affected voxel, or (0,0,0) when there are none, plus the count, only
                // while the FirstPerson action map is current.
                if (terrainManipulator.playerInput.CurrentActionMap == terrainManipulator.playerInput.actions.GetActionMap("FirstPerson"))
                {
                    System.Text.StringBuilder textA = new System.Text.StringBuilder();
                    textA.Append("Tunnel Mode ");
                    textA.Append(lastAffectedVoxels.ToArray().FirstOrDefault());
                    textA.Append(";  LastAffected:");
                    textA.Append(lastAffectedVoxels.Count);

                    textB = textA.ToString();
                    textC = "";
                }
                Profiler.EndSample();
            }
            Profiler.EndSample();

            // Lock geometry is recomputed on the first frame of a use unless input is locked, and
            // on every frame while the lock mode is Lock.
            Vector3 centerPt = GetCenterPoint(out Vector3Int intMin, out Vector3Int intMax, (notFirstFrame == false && terrainManipulator.lockInput == false) || terrainManipulator.currentLockMode == TerrainManipulator.AimLockMode.Lock);

            Profiler.BeginSample("Locked Position");
            // Without a position lock, the new box and centre become the locked ones. With one,
            // they are dropped in favour of the stored ones.
            if (!lockAimPosition)
            {
                lockedMin = intMin;
                lockedMax = intMax;
                lockedPt = centerPt;

            }
            else
            {
                intMin = lockedMin;
                intMax = lockedMax;
                centerPt = lockedPt;
            }
            Profiler.EndSample();

            // The beam and the idle black-hole loop start once per use. OnStopUsing and OnTurnOff
            // clear playingLaserLoop so that the next use starts them again.
            if (beamLoop && !playingLaserLoop)
            {
                beamLoop.Play();
                if (!blackHoleLoop.isPlaying)
                    blackHoleLoop.Play();
                blackHoleAudio.SetParameter("Status", (float)FMODMoleStatus.ActiveButNotDestroying);
                playingLaserLoop = true;
            }

            beamBezier.handles[1] = beamBezier.handles[1].normalized * 10f;
            beamBezier.endPt = beamLoop.transform.position + beamLoop.transform.TransformDirection(beamBezier.handles[1]);

            if (viewportAimPoint.IsBetween(0f, 1f))
            {
                // Points the tip along the bezier's second handle, as seen from the tip.
                drill.tipPt.forward = (drill.tipPt.TransformPoint(beamBezier.handles[1]) - drill.tipPt.position).normalized;
                // When the tip direction is the same as on the previous frame, the box is rebuilt
                // from its offsets to the locked point, along the plane's normal and in the plane.
                // A changed direction just updates the stored one.
                if (lastAimDirectionWhenLocked != drill.tipPt.forward)
                {
                    lastAimDirectionWhenLocked = drill.tipPt.forward;
                }
                else
                {
                    centerPt = Vector3.Scale((centerPt - lockedPt), lockedPlane.Abs()) + Vector3.Scale(Vector3.one - lockedPlane.Abs(), centerPt - lockedPt) + lockedPt;
                    intMin = Vector3Int.Scale((intMin.ToVector3() - lockedPt).ToVector3Int(), lockedPlane.Abs().ToVector3Int()) + (Vector3.Scale(Vector3.one - lockedPlane.Abs(), intMin.ToVector3() - lockedPt) + lockedPt).ToVector3Int();
                    intMax = Vector3Int.Scale((intMax.ToVector3() - lockedPt).ToVector3Int(), lockedPlane.Abs().ToVector3Int()) + (Vector3.Scale(Vector3.one - lockedPlane.Abs(), intMax.ToVector3() - lockedPt) + lockedPt).ToVector3Int();
                }
            }

            // Only Cube does any work; any other shape just closes the OnUse sample.
            switch (currentShape)
            {
                case TerrainManipulator_TunnelMode.Shape.Cube:
                    {
                        // notFirstFrame is passed as playParticles, so effects restart from rest
                        // only on the first frame.
                        RefreshSurfaceEffects(notFirstFrame, false);
                        _numTargetVoxels = intMin.ManhattanWorldDistanceTo(intMax);
                        // Unscaled delta keeps this growing even when the time scale is zero.
                        useTimeIgnoringSuccess += terrainManipulator.miningSpeedPerSecond * Time.unscaledDeltaTime;

                        Profiler.BeginSample("HashSet");
                        // On the first frame with a power storage machine and
                        // separateEnergyUsageFromSuccesses set, both mining timers reset to 5.
                        if (_terrainManipulator.currentMachine?.machine is PowerStorageMachine && lockPlaneConfiguration.separateEnergyUsageFromSuccesses)
                        {
                            if (notFirstFrame == false)
                            {
                                _terrainManipulator.miningSuccessTimer = 5f;
                                _terrainManipulator.miningEnergyTimer = 5f;
                            }
                        }

                        Profiler.EndSample();

                        Profiler.EndSample();

                        Profiler.BeginSample("PaintActivationTrigger.VoxelUnitsPaintedCallback");
                        // First frame only. The box goes to VoxelUnitsPaintedCallback. If saveData
                        // has no ExtractMode entry, that fragment's progress is set to -1 and then
                        // ExtractMode is unlocked.
                        if (ExtractModeVolume.activateTrigger != null && notFirstFrame == false)
                        {
                            ExtractModeVolume.activateTrigger.VoxelUnitsPaintedCallback?.Invoke(intMin, intMax);

                            if (_terrainManipulator.saveData.unlocks.ContainsKey(Unlocks.ExtractMode.ToString()) == false)
                            {
                                PlayerController.main.unlockHandler.SetPercentCompleteForFragment(Unlocks.ExtractMode, -1);
                                PlayerController.main.unlockHandler.PlayerUnlock(Unlocks.ExtractMode);
                            }
                        }
                        Profiler.EndSample();

                        int errorCount;
                        if (notFirstFrame == false)
                        {
                            // A voxel-plus-tool count of zero or less locks the action UI on an
                            // error label that shows the count, right-aligned. Any other result
                            // releases the lock.
                            if (terrainManipulator.terrainMap.GetProgress() is TerrainMap.Progress progress && (errorCount = progress.voxelCount + progress.toolCount) <= 0)
                            {
                                lockOutActionUI = true;
                                textB = "Error ";
                                textA = TextAlign.Right;
                                textC = errorCount.ToString();
                                UpdateActionUI();
                            }
                            else
                            {
                                lockOutActionUI = false;
                            }
                        }

                        if (notFirstFrame == false)
                            PlayBrokenVoxelEffect(lastAffectedVoxels.ToList());
                        break;
                    }
                default:
                    {
                        Profiler.EndSample();
                        break;
                    }
            }
        }
        else
        {
            Profiler.EndSample();
            Profiler.EndSample();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PlayBrokenVoxelEffect(List<Vector3Int> affectedVoxels)
    {
        // Cracks from an earlier call are given back first.
        ResetCracks();

        // Right now only cubes.
        Vector3Int lockedMinInt = lockedMin;
        Vector3Int lockedMaxInt = lockedMax;

        Profiler.BeginSample("CoordDirection");
        List<TerrainManipulator.CoordDir> affectedCoordDirections = new List<TerrainManipulator.CoordDir>();
        foreach (Vector3Int coordPos in affectedVoxels)
        {
            // Each of the six offsets from FuncLib.Directions tests all three axes. Face 0, 1 or 2
            // is recorded for the axis on which the offset neighbour falls outside the locked box.
            for (int i = 0; i < 6; i++)
            {
                Vector3Int moveInt = Vector3Int.RoundToInt(FuncLib.Directions[i] * 1);
                if (!(lockedMinInt.x <= coordPos.x + moveInt.x && coordPos.x + moveInt.x <= lockedMaxInt.x))
                {
                    affectedCoordDirections.Add(new TerrainManipulator.CoordDir()
                    {
                        faceIndex = 0,
                        coord = coordPos
                    });
                }
                if (!(lockedMinInt.y <= coordPos.y + moveInt.y && coordPos.y + moveInt.y <= lockedMaxInt.y))
                {
                    affectedCoordDirections.Add(new TerrainManipulator.CoordDir()
                    {
                        faceIndex = 1,
                        coord = coordPos
                    });
                }
                if (!(lockedMinInt.z <= coordPos.z + moveInt.z && coordPos.z + moveInt.z <= lockedMaxInt.z))
                {
                    affectedCoordDirections.Add(new TerrainManipulator.CoordDir()
                    {
                        faceIndex = 2,
                        coord = coordPos
                    });
                }
            }
        }
        Profiler.EndSample();

        Profiler.BeginSample("TerrainMap.GetVoxelCoordFaceInfo");
        // A single terrain-layer ray, starting 5 units ahead of the beam and reaching maxRange
        // capped at 50, supplies the transform passed to new effects. With no hit, that transform
        // is null.
        Physics.Raycast(beamLoop.transform.position + beamLoop.transform.forward * 5, beamLoop.transform.forward, out RaycastHit hit, Mathf.Min(_terrainManipulator.maxRange, 50), 1 << LayerMask.NameToLayer("Terrain"));
        foreach (TerrainManipulator.CoordDir coordDirection in affectedCoordDirections)
        {
            float percentage = 0f;

            percentage = _terrainManipulator.terrainMap.GetProgress(coordDirection.coord).percentage;

            // Progress up to 20 is replaced by the material's effective minability percent.
            // Anything above 20 is eased over 0 to 100.
            if (percentage <= 20f)
            {
                percentage = VoxelMaterialManager.GetFullInfoByCoord(coordDirection.coord, _terrainManipulator.terrainMap).minability.effectivePercent;
            }
            else
            {
                percentage = TerrainManipulator.Easing.Ease(percentage, 0f, 100f);
            }

            Vector3 surfacePoint = _terrainManipulator.terrainMap.GetVoxelCoordFacePosition(coordDirection.coord, coordDirection.faceIndex);

            // A new face gets a pooled effect, built from the face point and a point 2 units to
            // the beam's right. An existing effect is moved to the face and resized with lower
            // limits. At 50%: glow 5, swirl 5, rock 1, dirt 2.
            if (!surfaceVoxelEffectInstances.TryGetValue(coordDirection, out RFX1_ParticleGravityPoint findEffect))
            {
                surfaceVoxelEffectInstances[coordDirection] = Misc.rfxpool.TakeWithParams(moltenRockPrefab, hit.transform, surfacePoint + beamLoop.transform.right * 2f, surfacePoint, blackHoleOnDestroy, blackHoleTarget);
            }
            else
            {
                findEffect.destinationPoint.localPosition = surfacePoint;
                findEffect.emitterPoint.localPosition = surfacePoint;

                findEffect.glowParticle.startSize = Mathf.Max(2f, (10f * percentage / 100f));
                findEffect.swirlParticle.startSize = Mathf.Max(3f, (10f * percentage / 100f));
                findEffect.rockParticle.startSize = Mathf.Max(1f, (2f * percentage / 100f));

                findEffect.dirtParticle.startSize = Mathf.Max(2f, (3f * percentage / 100f));
            }
        }

        Profiler.EndSample();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshBrokenVoxelEffect(bool killParticles)
    {
        Profiler.BeginSample("UpdateBrokenVoxelPositions");

        if (brokenVoxelPrefab)
        {
            List<Vector3Int> voxelPositions = _terrainManipulator.terrainMap.GetBrokenVoxelPositions();
            // Each voxel from the last set that is no longer broken takes a crack marker, but only
            // when the pool has one to give.
            List<Vector3Int> removedVoxelPositions = lastAffectedVoxels.ToList().Except(voxelPositions).ToList();
            if (removedVoxelPositions.Any())
            {
                foreach (var pos in removedVoxelPositions)
                {
                    if (Misc.prefabpool.TryTake(out TM_BrokenVoxelInstance brokenVoxelInstance))
                    {
                        brokenVoxelInstance.positions.Add(pos);
                        brokenVoxelInstance.SetDead(false);
                        brokenVoxelInstances.Add(brokenVoxelInstance);
                    }
                }
            }

            // Zip pairs markers with broken positions in enumeration order and stops at the
            // shorter sequence.
            var zippedNewBrokenInstances = brokenVoxelInstances.Zip(voxelPositions, Tuple.Create);
            foreach (var zip in zippedNewBrokenInstances)
            {
                // Each step covers 5 times deltaTime of the remaining gap; at 0.02 s a frame that
                // is 10%.
                zip.Item1.transform.position =
                    Vector3.Lerp(
                        zip.Item1.transform.position,
                        _terrainManipulator.terrainMap.GetVoxelCornerPosition(zip.Item2),
                        5 * Time.deltaTime);
                zip.Item1.spriteRenderer.size = Vector2.one * 3.5f;
                zip.Item1.spriteRenderer.color = Color.white * 1;
            }

            // Becomes the set the next call compares against, replacing the beam's set.
            lastAffectedVoxels = voxelPositions.ToHashSet();
        }

        Profiler.EndSample();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetCracks()
    {
        // Markers are left in place when there is no pool.
        if (Misc.prefabpool != null)
        {
            foreach (var instance in brokenVoxelInstances)
            {
                instance.positions.Clear();
                instance.SetDead(true);
            }
            brokenVoxelInstances.Clear();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetGridAlignedCenter(Vector3 centerPt)
    {
        // Same unit-centre snapping after subtracting FuncLib.TERRAIN_UNIT_POS_ADJ, then scaled
        // axis by axis by planarMask.
        return Vector3.Scale(((centerPt - FuncLib.TERRAIN_UNIT_POS_ADJ).TruncDiv(BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT, true, false) + Vector3.one / 2) * BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT, planarMask);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetGroundedMinMax(Vector3 centerPt, out Vector3Int intMin, out Vector3Int intMax)
    {
        intMin = centerPt.FloorToInt();
        // Integer division rounds down. With _baseMax (4,4,4), size 2 and 4 blocks per unit,
        // (8,8,8)/4 gives (2,2,2), so intMax is intMin plus (1,1,1).
        intMax = intMin + ((_baseMax.FloorToInt() * _terrainManipulator.currentShapeSize) / BlockCubeManager.BLOCKS_PER_TERRAIN_UNIT) * Vector3Int.one - Vector3Int.one;

        return _lastAimTarget;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Vector3 GetCenteredMinMax(Vector3 centerPt, out Vector3Int intMin, out Vector3Int intMax)
    {
        intMin = centerPt.FloorToInt();
        // Measured from _lastAimTarget rather than centerPt: half of _baseMax times the shape
        // size, floored, plus one.
        intMax = (_lastAimTarget + (_baseMax / 2) * _terrainManipulator.currentShapeSize).FloorToInt() + Vector3Int.one;

        return _lastAimTarget;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RefreshActionUI(Vector3Int minInt)
    {
        // Moving to a different min corner kills the last UI tween with true. The transform update
        // below runs on every call.
        if (lastMinInt != minInt)
        {
            if (s_LastUITween != null)
                s_LastUITween.Kill(true);
        }

        UpdateActionUITransform(GetModePosition(), GetModeRotation(), _terrainManipulator._look.up);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetActionUI()
    {
        if (s_LastUITween != null)
            s_LastUITween.Kill(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Refresh(bool isUsing, bool isOn)
    {
        // In use or on, the idle loop gives way to the destroy effect, which starts only if it is
        // not already playing. Its speed is the fire rate times the energy fraction: fire rate 2
        // at half energy gives 1. Starting it also stops the rubble lines.
        if (isUsing || isOn)
        {
            blackHoleLoop.Stop();

            if (!blackHoleOnDestroy.isPlaying)
            {
                ParticleSystem.MainModule modifierMain = blackHoleOnDestroy.main;
                if ((_terrainManipulator.equipment.GetCurrent() as MoleMiningLaser) is MoleMiningLaser drill)
                    modifierMain.simulationSpeed = drill.fireRate * drill.energy / drill.maxEnergy;

                blackHoleOnDestroy.Play();
                StopParticles(rubbleToTool);
            }
        }
        else
        {
            blackHoleOnDestroy.Stop();
        }
    }

    public void StartBlackHoleBuildUpLoop()
    {
        if (playingBuildUpBlackHoleLoop)
            return;

        if (blackHoleBuildUpLoop)
            blackHoleBuildUpLoop.Play();
        // Set even when no build-up system is assigned, so PersistFXInWorld checks the system
        // separately.
        playingBuildUpBlackHoleLoop = true;
    }

    public void StopBlackHoleBuildUpLoop()
    {
        if (!playingBuildUpBlackHoleLoop)
            return;

        if (blackHoleBuildUpLoop)
            blackHoleBuildUpLoop.Stop();
        playingBuildUpBlackHoleLoop = false;
    }

    public void StopSoundLoops()
    {
        // Only moves the FMOD status to Idle; the emitter itself keeps playing.
        if (blackHoleAudio)
            blackHoleAudio.SetParameter("Status", (float)FMODMoleStatus.Idle);
    }

    /// <summary>
    /// Leaves a running build-up effect in the world, where it plays out on its own.
    /// </summary>
    public void PersistFXInWorld()
    {
        if (!playingBuildUpBlackHoleLoop || !blackHoleBuildUpLoopInWorldPrefab || !blackHoleBuildUpLoop)
            return;

        // Each qualifying call makes a new copy at the build-up system's pose; only the latest one
        // is kept in the field.
        blackHoleBuildUpLoopInWorld = UnityEngine.Object.Instantiate(blackHoleBuildUpLoopInWorldPrefab, blackHoleBuildUpLoop.transform.position, blackHoleBuildUpLoop.transform.rotation);
        blackHoleBuildUpLoopInWorld.Play();
    }

    public void StopParticles(RFX1_ParticleGravityBezierLine[] lines)
    {
        if (lines == null)
            return;

        foreach (var line in lines)
        {
            // Skips entries that are null or destroyed, then stops every particle system under
            // each remaining line.
            if (!line)
                continue;

            foreach (var ps in line.GetComponentsInChildren<ParticleSystem>())
                ps.Stop();
        }
    }

    /// <summary>
    /// Moves the lock plane to a world point.
    /// </summary>
    public void SetToWorldPoint(Vector3 point)
    {
        // Only the point moves; lockedMin, lockedMax and lockedPlane stay as they are.
        lockedPt = point;

        if (gridLockPlane)
            gridLockPlane.transform.position = point;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RubbleConsumedCallback()
    {
        // Written as 0 and then 1 back to back, so the parameter ends each call at 1.
        rockCollectedAudio.SetParameter("Status", 0);
        rockCollectedAudio.SetParameter("Status", 1);
    }
}
