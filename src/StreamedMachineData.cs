using System;
using UnityEngine;

/// <summary>
/// The visual record of one machine slot: a copy of the instance as last updated plus what the
/// renderer needs. Records live in MachineInstanceList.visualsList, indexed by indexForVisuals.
/// </summary>
public struct StreamedMachineData<T, V>
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
    public T backingInstance;
    public MachineGpuiUpdateType gpuiState;
    public MachineInstancePersistentState persistentState;
    public MachineVisuals<T, V> prefabObj;
    public int botUpdateState;
    public bool isActive;
    public bool isPreWarming;
    public bool applyWorldSpaceMapMarkerCenter;
    public Vector3 worldSpaceCenter;
    public int structureMainMeshIndex;
    public HologramInfo hologramInfo;

    Vector3[] _demolishColors;

    /// <summary>
    /// Colours of the demolish meshes; empty unless the machine is being demolished.
    /// </summary>
    public Vector3[] demolishColors
    {
        get { return _demolishColors ?? Array.Empty<Vector3>(); }
        set { _demolishColors = value; }
    }

    /// <summary>
    /// The two resource holograms and the erase dissolve of a slot; made on first use, since a
    /// fresh or reset record starts zeroed.
    /// </summary>
    public struct HologramInfo
    {
        public Vector3 scaleFactor;
        public int tickCounterToShowSpecialResources;

        HoloLayer[] _holo;
        StreamedHologramData _erase;

        public HoloLayer[] holo => _holo ??= new HoloLayer[2];

        public StreamedHologramData erase => _erase ??= new StreamedHologramData();
    }

    /// <summary>
    /// A resource hologram: drawn while matOn, with the transforms it was given.
    /// </summary>
    public struct HoloLayer
    {
        public bool matOn;
        public bool forceRefresh;
        public Matrix4x4[] transforms;

        public void DeallocateTransforms()
        {
            transforms = null;
            matOn = false;
        }
    }
}
