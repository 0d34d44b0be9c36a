using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Keeps the GPU-instanced draw data of the machine lists: which visual slots each layer draws,
/// per-slot shader values and the position arrays pushed for drawing. Nothing is drawn here.
/// </summary>
public class GPUI_Manager
{
    public const int MAIN_START_INDEX = 8;
    public const int EXPANSION_START_INDEX = 16;
    public const int RUINED_MAIN_START_INDEX = 24;
    public const int RUINED_EXPANSION_START_INDEX = 32;
    public const int RUINED_PART_START_INDEX = 40;
    public const int RUINED_PART_END_INDEX = 48;
    public const int MAX_DEMOLISH_MESHES_PER_PART = 4;

    public static int maxPerBatchedArray = 1023;

    public static GPUI_Manager MainInstance = new GPUI_Manager();

    public static List<IMachineList> machineLists = new List<IMachineList>();

    /// <summary>
    /// Per visual slot shader value: the slot's position and yaw.
    /// </summary>
    public static Vector4[] shaderSeedValues = new Vector4[1];

    public static ReaderWriterLockSlim machineListLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

    /// <summary>
    /// Parent of the prefab visuals made ahead of use.
    /// </summary>
    public static Transform MachineVisualsForPreWarm;

    /// <summary>
    /// The last position array pushed for each layer.
    /// </summary>
    public Dictionary<int, List<Vector4>> layerArrays = new Dictionary<int, List<Vector4>>();

    public void UpdateArrays(List<Vector4> positions, int layer)
    {
        layerArrays[layer] = positions;
    }

    /// <summary>
    /// Takes a visual slot out of every layer that draws it.
    /// </summary>
    public static void RemoveMeshesForOneItem(int typeIndex, int visualsIndex, MachineInstancePersistentState state, List<DataForGPUI> layers)
    {
        if (layers == null)
            return;
        foreach (var layer in layers)
        {
            if (layer.memberOf.Remove(visualsIndex))
                layer.count--;
        }
    }

    public static void UpdateMapMarkerShaderData<T, V>(StreamedMachineData<T, V>[] visualsList, Vector3 worldSpaceCenter, int visualsIndex)
        where T : struct, IMachineInstance<T, V>
        where V : MachineDefinition<T, V>
    {
        SetSeed(visualsIndex, new Vector4(worldSpaceCenter.x, worldSpaceCenter.y, worldSpaceCenter.z, 0f));
    }

    public static void UpdateBuiltAndDataFields<T, V>(ref StreamedMachineData<T, V> visData, ref T inst, bool isFake, int visualsIndex)
        where T : struct, IMachineInstance<T, V>
        where V : MachineDefinition<T, V>
    {
        var grid = inst.myCommon.myGrid;
        SetSeed(visualsIndex, new Vector4(grid.voxelPos.x, grid.voxelPos.y, grid.voxelPos.z, grid.yaw));
    }

    /// <summary>
    /// Shows or hides the demolish meshes: the gpui flags from startIndex up to endIndex.
    /// </summary>
    public static void UpdateDemolishMeshStatusForAllGpui<T, V>(ref StreamedMachineData<T, V> visData, int startIndex, int endIndex, bool visible)
        where T : struct, IMachineInstance<T, V>
        where V : MachineDefinition<T, V>
    {
        for (int i = startIndex; i < endIndex; i++)
        {
            var flag = (MachineGpuiUpdateType)(1L << i);
            if (visible)
                visData.gpuiState |= flag;
            else
                visData.gpuiState &= ~flag;
        }
    }

    static void SetSeed(int visualsIndex, Vector4 value)
    {
        if (visualsIndex < 0)
            return;
        if (visualsIndex >= shaderSeedValues.Length)
            DynamicArray<Vector4>.Resize(ref shaderSeedValues, visualsIndex + 1);
        shaderSeedValues[visualsIndex] = value;
    }
}
