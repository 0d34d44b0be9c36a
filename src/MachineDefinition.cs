using System.Collections.Generic;
using Unity.Collections;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// The buildable definition of one machine kind whose instances are T structs kept in a
/// MachineInstanceList. The generic BuilderInfo hooks resolve a ref to its slot and call the
/// typed hooks on the stored instance.
/// </summary>
public abstract class MachineDefinition<T, V> : BuilderInfo, IMachineDefinition
    where T : struct, IMachineInstance<T, V>
    where V : MachineDefinition<T, V>
{
    public VisualsUpdateFrequency updateFrequency;
    public MapDependentChangeType mapDependentChangeType;

    /// <summary>
    /// The visuals prefab for types drawn with prefab instances; null for GPU-instanced types.
    /// </summary>
    public Object uniqueBehaviourData;

    public MachineDefinitionData definitionData = new MachineDefinitionData();
    public MachineDefinitionData.RotationSettings rotationInfo = new MachineDefinitionData.RotationSettings();
    public MachineDefinitionData.PortSettings myPortData = new MachineDefinitionData.PortSettings();
    public MachineInstanceValue _instanceValue = new MachineInstanceValue();

    [System.NonSerialized]
    public Dictionary<int3, uint> _listOfMachines = new Dictionary<int3, uint>();

    public MachineDefinitionData myDef => definitionData;

    public MachineInstanceValue instanceValue => _instanceValue;

    public Dictionary<int3, uint> listOfMachines => _listOfMachines;

    public MachineTypeEnum typeIndex => GetInstanceType();

    public abstract FunctionContainerForMachineInstance<T> CreateResourceContainerImplementation();
    public abstract void InitInstance(ref T newInstance);

    // Defaults for a plain machine; a kind with more to it overrides them.
    public virtual void RotateBy(ref T inst, int amount)
    {
        ref var grid = ref inst.myCommon.myGrid;
        grid.yaw = ((grid.yaw + 90 * amount) % 360 + 360) % 360;
        InitGridInfo(ref grid, inst.myCommon.variationIndex, false);
    }

    public virtual bool CanChangeVariant(ref T inst)
    {
        return hasVariations;
    }

    public virtual void ChangeVariant(ref T inst, int variationIndex)
    {
        inst.myCommon.variationIndex = variationIndex;
    }

    public virtual MachineInstanceList<T, V> GenerateMachineList()
    {
        return new MachineInstanceList<T, V>();
    }

    public override StreamedHologramData GenerateUnbuiltHologramData()
    {
        return new StreamedHologramData();
    }

    /// <summary>
    /// Erases the machine and builds the replacement in its place with the same yaw.
    /// </summary>
    public override GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex)
    {
        if (!machineToReplace.IsValidInstance())
            return default;
        var grid = machineToReplace.myCommon.myGrid;
        machineToReplace.list.GetSourceDef().EraseMachine(machineToReplace.index);
        return replacementBuilderInfo.BuildGenericHelper(grid.yaw, grid.voxelPos, replacementMachineId, true, false, replacementVariationIndex);
    }

    // Per-type hooks; a type with nothing of its own to do keeps these empty.
    public virtual void OnStreamIn(ref StreamedMachineData<T, V> streamedData, ref T inst)
    {
    }

    public virtual void OnBuild(MachineInstanceRef<T> instRef, in SaveState.BuildableSaveData saveData)
    {
    }

    public virtual void OnDeconstruct(ref T erasedInstance)
    {
    }

    public virtual void CacheUpdateDelegates()
    {
    }

    public virtual void InitStreamingDataFunctions(ref StreamedMachineData<T, V> streamedData, ref T inst)
    {
    }

    public virtual void SaveStateData(ref T inst, ref SaveState.BuildableSaveData saveData)
    {
    }

    public virtual void LoadStateData(ref T inst, in SaveState.BuildableSaveData saveData)
    {
    }

    public virtual Component CreateInstanceOfVisuals(Transform parent)
    {
        return uniqueBehaviourData is Component prefab ? Object.Instantiate(prefab, parent) : null;
    }

    public virtual float GetModifiers(int resId)
    {
        return 1f;
    }

    public virtual float GetConsumeRatePower(float modifier)
    {
        return kWPowerConsumption * modifier;
    }

    public MachineInstanceList<T, V> GetTypedList()
    {
        return (MachineInstanceList<T, V>)GetMachineList();
    }

    /// <summary>
    /// The machine manager's list for this type, made and registered on first use.
    /// </summary>
    public override IMachineList GetMachineList()
    {
        var list = MachineManager.instance.GetMachineList(typeIndex);
        if (list != null)
            return list;

        var typed = GenerateMachineList();
        typed.typeEnum = typeIndex;
        typed.unusedIndices = new HashSet<int>();
        typed.IsActive = new NativeList<bool>(GameLimits.machineMax, Allocator.Persistent);
        typed.Init((V)this);
        typed.ResyncVisualsLists(typed);
        // GPUI layers need the scene's materials; without them the type is drawn with no layers.
        if (AssetLinkMono.matList.Count > Mathf.Max(myDef.myVisInfo.defaultMat, myDef.myVisInfo.brightMat))
            typed.RefreshListRefs();
        else
            typed.allGpuiForMachineType = new List<DataForGPUI>();
        MachineManager.instance.machineLists[(int)typeIndex] = typed;
        return typed;
    }

    public override void InitGridInfo(ref GridInfo gridInfo, int variationIndex = -1, bool initMatrices = true)
    {
        gridInfo.dims = dimensions;
        bool quarterTurn = !gridInfo.CheckRotation();
        var footprint = quarterTurn ? new Vector3Int(dimensions.z, dimensions.y, dimensions.x) : dimensions;
        gridInfo.center = gridInfo.voxelPos + new Vector3Int(footprint.x / 2, 0, footprint.z / 2);
        gridInfo.zMinInPlot = gridInfo.voxelPos.y;
        gridInfo.zMaxInPlot = gridInfo.voxelPos.y + dimensions.y;
        gridInfo.allCarryingRelativePoints = new List<Vector3Int>();
        for (int x = 0; x < footprint.x; x++)
            for (int y = 0; y < footprint.y; y++)
                for (int z = 0; z < footprint.z; z++)
                    gridInfo.allCarryingRelativePoints.Add(gridInfo.voxelPos + new Vector3Int(x, y, z) - gridInfo.center);
        if (initMatrices && bakedData != null && bakedData.dynamicInitialValues != null)
            runtimeWorldMatrices = (Matrix4x4[])bakedData.dynamicInitialValues.Clone();
    }

    /// <summary>
    /// Builds an instance at gridMinInt with the given yaw and instance id and adds it to the list.
    /// Cells already taken by any machine make the build fail (a default ref) unless forceBuild or
    /// ignoreVoxels.
    /// A build tells the machine lists, the quest conditions and the quest system.
    /// </summary>
    public override GenericMachineInstanceRef BuildGenericHelper(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, bool ignoreVoxels = false, int variationIndex = -1)
    {
        var built = BuildInstance(rotation, gridMinInt, machineId, forceBuild, ignoreVoxels, variationIndex);
        if (!built.isValid)
            return built;
        GenericMachinePlopper.RaisePostBuild();
        ObjectPlacedEventController.RaisePlaced();
        var quests = PlayerQuestSystem.instance;
        if (quests != null)
            quests.OnBuildMachine(this, typeIndex, gridMinInt, variationIndex);
        return built;
    }

    // The build itself, telling no one (a save's machines are not new builds).
    GenericMachineInstanceRef BuildInstance(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild, bool ignoreVoxels, int variationIndex)
    {
        var list = GetTypedList();
        var inst = new T();
        InitInstance(ref inst);
        ref var common = ref inst.myCommon;
        common.typeIndex = typeIndex;
        common.variationIndex = variationIndex;
        common.myBuilderInfo = this;
        common.myBuilderType = GetObjectType(variationIndex);
        common.myGrid.voxelPos = gridMinInt;
        common.myGrid.yaw = rotation;
        InitGridInfo(ref common.myGrid, variationIndex);
        common.buildTick = (int)SimulationTicksWatcher.currentTick;

        var cells = new List<int3>();
        foreach (var point in common.myGrid.allCarryingRelativePoints)
            cells.Add(point.ToInt3() + common.myGrid.center.ToInt3());
        if (!forceBuild && !ignoreVoxels)
            foreach (var cell in cells)
                if (GameDefines.instance.buildableResources.Exists(b => b is IMachineDefinition def && def.listOfMachines.ContainsKey(cell)))
                    return default;

        // A full list stores nothing and gives a default ref.
        var added = list.Add(ref inst, machineId).genericRef;
        if (!added.isValid)
            return default;
        int index = added.index;
        foreach (var cell in cells)
            listOfMachines.TryAdd(cell, machineId);

        transform.position = (Vector3)gridMinInt * GameLimits.gridElementSize;
        ref var stored = ref list.GetIndex(index);
        stored.myCommon.index = index;
        OnBuild(new MachineInstanceRef<T>(ref stored), null);
        return stored.myCommon.myGenericRef;
    }

    public override GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData)
    {
        var built = BuildInstance(saveData.yaw, saveData.position, (uint)saveData.id, true, true, -1);
        if (built.isValid)
            LoadStateData(ref GetTypedList().GetIndex(built.index), saveData);
        return built;
    }

    public override void RotateBy(GenericMachineInstanceRef instanceRef, int amount)
    {
        if (!instanceRef.IsValidInstance())
            return;
        var list = GetTypedList();
        ref var inst = ref list.GetIndex(instanceRef.index);
        RotateBy(ref inst, amount);
        list.MarkRotation(instanceRef, inst.myCommon.myGrid.yaw);
    }

    public override bool CanChangeVariant(GenericMachineInstanceRef instanceRef)
    {
        return instanceRef.IsValidInstance() && CanChangeVariant(ref GetTypedList().GetIndex(instanceRef.index));
    }

    public override void ChangeVariant(GenericMachineInstanceRef instanceRef, int variationIndex)
    {
        if (CanChangeVariant(instanceRef))
            ChangeVariant(ref GetTypedList().GetIndex(instanceRef.index), variationIndex);
    }

    /// <summary>
    /// Erases the machine in the slot without the erase animation, so it drops its resources.
    /// </summary>
    public void EraseMachine(int index)
    {
        var list = GetTypedList();
        if (!list.IsValidIndex(index))
            return;
        ref var inst = ref list.GetIndex(index);
        OnDeconstruct(ref inst);
        // The cells go from the definition that built the machine, which may be another of this list's.
        var info = inst.myCommon.myBuilderInfo;
        foreach (var point in inst.myCommon.myGrid.allCarryingRelativePoints ?? new List<Vector3Int>())
            ((IMachineDefinition)info).listOfMachines.Remove(point.ToInt3() + inst.myCommon.myGrid.center.ToInt3());
        list.Destroy(index, inst.myCommon.ID, false);
        ObjectErasedEventController.RaiseErased();
        var quests = PlayerQuestSystem.instance;
        if (quests != null)
            quests.OnPlayerErasedMachine(info);
    }

    /// <summary>
    /// The slot of the live machine whose grid corner is at gridInfo's, -1 when there is none.
    /// </summary>
    public int GiveMeAnIndex(ref GridInfo gridInfo, ref CommonMachineInfo commonInfo)
    {
        var list = GetTypedList();
        for (int i = 0; i < list.curCount; i++)
            if (list.IsValidIndex(i) && list.GetIndex(i).myCommon.myGrid.voxelPos == gridInfo.voxelPos)
                return i;
        return -1;
    }

    public Inventory GetInventory(int index, int inventoryNum)
    {
        return GetTypedList().GetInventory(index, inventoryNum);
    }

    public ref GridInfo GetGridInfo(int index)
    {
        return ref GetTypedList().GetGridInfo(index);
    }
}
