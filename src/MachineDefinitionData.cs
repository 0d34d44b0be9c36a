using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The serialized settings of a machine definition, grouped as the machine lists read them.
/// </summary>
[Serializable]
public class MachineDefinitionData
{
    public PowerSettings myPowerInfo = new PowerSettings();
    public VisualSettings myVisInfo = new VisualSettings();
    public CollisionSettings collisionData = new CollisionSettings();
    public ResourceSettings myResInfo = new ResourceSettings();
    public GpuiSettings gpuiInfo = new GpuiSettings();

    [Serializable]
    public class PowerSettings
    {
        public bool canEverUsePower;
        public bool behavesDifferentlyBasedOnPowerState;
    }

    [Serializable]
    public class VisualSettings
    {
        public bool usesCustomMapMarkerData;
        public bool ignoresOcclusionCulling;
        public bool requiresPermanentAnimationUpdates;
        public bool showsResource0Type;
        public bool showsResource1Type;

        /// <summary>
        /// Indices into AssetLinkMono.matList.
        /// </summary>
        public int defaultMat;
        public int brightMat;
    }

    [Serializable]
    public class CollisionSettings
    {
        public bool animatesCollider;
        public bool hasCollision;
        public bool hasAreaCollision;
    }

    /// <summary>
    /// Resource flags: a type carries what another allows when the two share a bit.
    /// </summary>
    [Serializable]
    public class ResourceSettings
    {
        public bool canCarryAnyResources;
        public int allowedResources;
        public int canCarryResources;
    }

    /// <summary>
    /// Per GPUI layer: the meshes to draw keyed by how often they update, and the layer's mesh.
    /// </summary>
    [Serializable]
    public class GpuiSettings
    {
        public List<Dictionary<VisualsUpdateFrequency, List<(Mesh, Material)>>> gpuiRuntimeToBuild = new List<Dictionary<VisualsUpdateFrequency, List<(Mesh, Material)>>>();
        public List<Mesh> gpuiRuntimeMesh = new List<Mesh>();
    }

    [Serializable]
    public class RotationSettings
    {
        public bool hasRotation;
    }

    [Serializable]
    public class PortSettings
    {
        public HashSet<PortType> portTypes = new HashSet<PortType>();
    }
}
