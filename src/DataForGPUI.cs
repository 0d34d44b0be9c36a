using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One GPUI layer of a machine type: the visual slots it draws (memberOf) and, per batch of
/// GPUI_Manager.maxPerBatchedArray, the position and rotation arrays handed to the renderer.
/// </summary>
public class DataForGPUI
{
    public Dictionary<VisualsUpdateFrequency, List<(Mesh, Material)>> meshesByFrequency;
    public int count;
    public List<int> memberOf = new List<int>();
    public List<Vector4>[] positionArrays;
    public List<Vector4>[] curPositionArrays;
    public List<Matrix4x4>[] rotationArrays;
    public List<PrototypeSet> prototypes = new List<PrototypeSet>();

    public DataForGPUI(Dictionary<VisualsUpdateFrequency, List<(Mesh, Material)>> meshesByFrequency)
    {
        this.meshesByFrequency = meshesByFrequency;
        int batches = GameLimits.machineMax / GPUI_Manager.maxPerBatchedArray + 1;
        positionArrays = new List<Vector4>[batches];
        curPositionArrays = new List<Vector4>[batches];
        rotationArrays = new List<Matrix4x4>[batches];
        for (int i = 0; i < batches; i++)
            rotationArrays[i] = new List<Matrix4x4>();
    }

    /// <summary>
    /// The prefab objects registered as one GPUI prototype.
    /// </summary>
    public class PrototypeSet
    {
        public List<GameObject> protoTypes = new List<GameObject>();
    }
}
