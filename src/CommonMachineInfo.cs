/*
 * A per-instance record shared by every machine type, holding identity, grid, power, inventory,
 * builder and display state, plus helpers that read it. The validity checks build on one another:
 * ValidPorts and ValidCollider both require ValidInstance first. CopyBasicInfoFrom moves a machine
 * into a new slot of a definition in a fixed order: erase the old slot, copy placement and power,
 * request an index, then copy inventory and instance value and register the occupied cells.
 * DebugMachineInstance keeps one typed copy for each of several instance kinds and fills the
 * matching one through delegates chosen by type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Unity.Mathematics;
using UnityEngine;

[System.Serializable]
public struct CommonMachineInfo
{
    public GameObject refGameObj;
    public Inventory[] inventories;
    /// <summary>
    /// Slot of this instance in its definition's storage; CreateGenericRef copies it into the ref.
    /// </summary>
    public int index;
    /// <summary>
    /// Zero means no instance, and ValidInstance rejects it.
    /// </summary>
    public uint instanceId;
    public MachineTypeEnum typeIndex;
    public ProtectionStatus protectionStatus;
    public int buildTick;
    public int resId;
    public float curEfficiency;
    /// <summary>
    /// Copied as is by both CopyBasicInfoFrom and CopyFrom.
    /// </summary>
    public int variationIndex;
    public bool isDamaged;
    public bool showAsOn;

    public GridInfo myGrid;
    public PowerInfo myPowerInfo;
    public GenericMachineInstanceRef myGenericRef;
    public BuilderInfo myBuilderInfo;
    public BuilderInfo.SnapObjectType myBuilderType;
    /// <summary>
    /// Slot of this machine's record in its list's visualsList; -1 when it has none.
    /// </summary>
    public int indexForVisuals;
    public float timeSinceLastPortTypeChange;
    public float timeSinceLastSpecialRebuild;
    public MachineGpuiUpdateType myGpuiState;
    /// <summary>
    /// Stored charge as a fraction of full (0 to 1), for machines that hold power.
    /// </summary>
    public float chargeState;
    public PersistentStateData myPersistentState;
    public ResourceVerifier verifier;
    public bool isPowered;
    /// <summary>
    /// Fake instances (refs listed in GS.specificInstances) are small previews sharing visual slot 0.
    /// </summary>
    public bool isFake;
    public bool isBlueprint;
    public bool isRuinedVersion;
    /// <summary>
    /// Set when the instance is destroyed; its slot no longer holds a machine.
    /// </summary>
    public bool isFalse;

    /// <summary>
    /// [UnscopedRef] lets these struct members return references to the struct's own fields, so
    /// writing through ID, resHolders or persistentState changes instanceId, inventories or
    /// myPersistentState.flags in place.
    /// </summary>
    [UnscopedRef]
    public ref uint ID => ref instanceId;

    [UnscopedRef]
    public ref Inventory[] resHolders => ref inventories;

    [UnscopedRef]
    public ref MachineInstancePersistentState persistentState => ref myPersistentState.flags;

    /// <summary>
    /// Persistent state flags, with the isActive flag also reachable as a bool.
    /// </summary>
    [System.Serializable]
    public struct PersistentStateData
    {
        public MachineInstancePersistentState flags;

        public bool isActive
        {
            // The setter ORs the isActive bit in or masks it out, leaving every other flag bit as
            // it was.
            get { return (flags & MachineInstancePersistentState.isActive) != 0; }
            set { flags = value ? flags | MachineInstancePersistentState.isActive : flags & ~MachineInstancePersistentState.isActive; }
        }

        /// <summary>
        /// Lets the wrapper be passed wherever the raw flags are expected.
        /// </summary>
        public static implicit operator MachineInstancePersistentState(PersistentStateData data)
        {
            return data.flags;
        }
    }

    public bool GetIsHologram()
    {
        return isFake;
    }

    public bool GetIsBlueprint()
    {
        return isBlueprint;
    }

    public bool ValidInstance()
    {
        // Both a nonzero id and a live slot are needed; an instance marked isFalse fails whatever
        // its id.
        return instanceId != 0 && !isFalse;
    }

    public bool ValidPorts()
    {
        // A null builder info, null ports or an empty port list all give false, and the && order
        // stops before touching a null.
        return ValidInstance() && myBuilderInfo != null && myBuilderInfo.ports != null && myBuilderInfo.ports.Count > 0;
    }

    public bool ValidCollider()
    {
        return ValidInstance() && myBuilderInfo != null && myBuilderInfo.bakedData != null && myBuilderInfo.bakedData.hasColliderData;
    }

    /// <summary>
    /// A ruined machine still shows parts while it holds anything to salvage.
    /// </summary>
    public bool HasRuinedParts()
    {
        // A null array, or one holding only null or empty inventories, counts as nothing to
        // salvage; the first non-empty inventory ends the loop.
        if (inventories == null)
            return false;
        foreach (var inv in inventories)
            if (inv != null && !inv.isEmpty)
                return true;
        return false;
    }

    public bool ValidateAddResource(int resId, int inventoryIndex, out int slotNum, AddResourceValidationType validationType)
    {
        // slotNum is -1 whenever the index check fails. The parameter resId hides the field of the
        // same name, and the inventory's check is given int.MaxValue as its limit.
        slotNum = -1;
        if (inventories == null || inventoryIndex < 0 || inventoryIndex >= inventories.Length || inventories[inventoryIndex] == null)
            return false;
        return inventories[inventoryIndex].ValidateAddResource(out slotNum, resId, int.MaxValue);
    }

    /// <summary>
    /// Frees the visual record of a live machine in list slot index.
    /// </summary>
    public void ClearVisuals<T, V>(MachineInstanceList<T, V> list, int index)
        where T : struct, IMachineInstance<T, V>
        where V : MachineDefinition<T, V>
    {
        // Invalid indices and records with no visual slot are left alone; resetting
        // indexForVisuals to -1 makes a second call do nothing.
        if (!list.IsValidIndex(index) || indexForVisuals < 0)
            return;
        list.RemoveVisuals(index);
        indexForVisuals = -1;
    }

    /// <summary>
    /// Resets the runtime state a newly set up machine of type starts with; the build data (id,
    /// grid, inventories) is kept. Which inventories show a resource is read from the inventories.
    /// </summary>
    public void ResetToDefault<V>(MachineTypeEnum type, List<V> resourceCarriers)
    {
        // Example: inventories of [empty, holds items] leave invStatus as Second only; no
        // inventories, or only empty or null ones, leave it as None.
        typeIndex = type;
        myGpuiState = MachineGpuiUpdateType.None;
        timeSinceLastPortTypeChange = 0f;
        timeSinceLastSpecialRebuild = 0f;
        // Starting from None means inventory flags from an earlier state never carry over.
        verifier.invStatus = ResourceVerifier.InventoryStatus.None;
        if (inventories != null && inventories.Length > 0 && inventories[0] != null && !inventories[0].isEmpty)
            verifier.invStatus |= ResourceVerifier.InventoryStatus.First;
        if (inventories != null && inventories.Length > 1 && inventories[1] != null && !inventories[1].isEmpty)
            verifier.invStatus |= ResourceVerifier.InventoryStatus.Second;
    }
    
    public bool canRotate {
        get {
            // WaterPump is the only type that cannot rotate.
            switch (typeIndex.CastToMachineIdValue()) {
                case MachineIdValue.WaterPump:
                    return false;
                default:
                    return true;
            }
        }
    }
    public bool canErase {
        get {
            // None and WaterPump cannot be erased; every other type can.
            switch (typeIndex.CastToMachineIdValue()) {
                case MachineIdValue.None:
                case MachineIdValue.WaterPump:
                    return false;
                default:
                    return true;
            }
        }
    }
    public bool canModifyInventory {
        get {
            // Only the listed types allow inventory edits. BasicTransportMerger and
            // BasicTransportSplitter can be mass-collected but return false here.
            switch (typeIndex.CastToMachineIdValue()) {
                case MachineIdValue.Storage_Chest:
                case MachineIdValue.Smelter:
                case MachineIdValue.System_PowerGenerator:
                case MachineIdValue.System_PowerTransmitter:
                case MachineIdValue.Assembler:
                case MachineIdValue.BasicTransportConveyor:
                case MachineIdValue.BasicTransportConveyorLift:
                case MachineIdValue.BasicTransportDispenser:
                    return true;
                default:
                    return false;
            }
        }
    }
    public bool canModifyRecipe {
        get {
            switch (typeIndex.CastToMachineIdValue()) {
                case MachineIdValue.Smelter:
                case MachineIdValue.System_PowerGenerator:
                case MachineIdValue.System_PowerTransmitter:
                case MachineIdValue.Assembler:
                    return true;
                default:
                    return false;
            }
        }
    }
    public bool canMassCollect {
        get {
            switch (typeIndex.CastToMachineIdValue()) {
                case MachineIdValue.Smelter:
                case MachineIdValue.Storage_Chest:
                case MachineIdValue.Assembler:
                case MachineIdValue.BasicTransportConveyor:
                case MachineIdValue.BasicTransportConveyorLift:
                case MachineIdValue.BasicTransportMerger:
                case MachineIdValue.BasicTransportSplitter:
                    return true;
                default:
                    return false;
            }
        }
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public GenericMachineInstanceRef CreateGenericRef() {
        GenericMachineInstanceRef result = default;
        // Only isValid, refGameObj, index and def are set, and the ref's other fields keep their
        // defaults. isValid follows Unity's null check on refGameObj, so a destroyed object gives
        // false.
        result.isValid = refGameObj != null;
        result.refGameObj = refGameObj;
        result.index = index;
        result.def = typeIndex.GetDefinition();
        return result;
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public static void CopyBasicInfoFrom<V>(ref V myDef, ref CommonMachineInfo myCommon, ref GridInfo myGrid, ref PowerInfo myPower,
        in V srcDef, in CommonMachineInfo srcCommon, in GridInfo srcGrid, in PowerInfo srcPower)
    {
        // Both definitions are used through IMachineDefinition. If this record still has an
        // object, its old slot is erased first, at the old index, before index is replaced below.
        var myDefinition = (IMachineDefinition)myDef;
        var srcDefinition = (IMachineDefinition)srcDef;

        //Erase the old on this machine
        if(myCommon.refGameObj != null)
            myDefinition.EraseMachine(myCommon.index);

        myCommon.refGameObj = srcCommon.refGameObj;

        myGrid.rotation = srcGrid.rotation;
        myGrid.heightOffset = srcGrid.heightOffset;
        myGrid.center = srcGrid.center;
        // The count is read from the source before the copy and drives the cell loop below.
        int tryAddCount = srcGrid.allCarryingRelativePoints.Count;
        // The target gets its own copy of the source's points.
        myGrid.allCarryingRelativePoints = new List<Vector3Int>(srcGrid.allCarryingRelativePoints);

        myPower.input = srcPower.input;
        myPower.powerStored = srcPower.powerStored;
        myPower.omega = srcPower.omega;

        myCommon.variationIndex = srcCommon.variationIndex;

        //Reassign a new index at the location. 
        //We WANT to set a variable here as it should be possible to fail
        myCommon.buildTick = (int)SimulationTicksWatcher.currentTick;
        // GiveMeAnIndex runs after grid and variation are copied because it takes myGrid and
        // myCommon by ref. A negative result leads to the throw below.
        myCommon.index = myDefinition.GiveMeAnIndex(ref myGrid, ref myCommon);

        if (myCommon.index >= 0)
        {
            // A chest source appends its items with CloneFromAppend, while other sources use
            // CloneFrom. Only inventory 0 is copied.
            if (srcDefinition.typeIndex.GetDefinition() is StorageChestDefinition)
                myDefinition.GetInventory(myCommon.index, 0).CloneFromAppend(srcDefinition.GetInventory(srcCommon.index, 0));
            else
                myDefinition.GetInventory(myCommon.index, 0).CloneFrom(srcDefinition.GetInventory(srcCommon.index, 0));
            //Clone instance value
            myDefinition.instanceValue.CloneFrom(srcDefinition.instanceValue);
            for (int i = 0; i < tryAddCount; i++)
            {
                // Each occupied cell is the relative point plus the centre: centre (10, 0, 5) and
                // point (1, 0, 0) give (11, 0, 5). Cells are registered under myCommon.instanceId
                // as it stands after GiveMeAnIndex.
                myDefinition.listOfMachines.TryAdd(myGrid.allCarryingRelativePoints[i].ToInt3() + myGrid.center.ToInt3(), myCommon.instanceId);
            }
        }
        else
        {
            throw new CommonReturnException("Tried to read " + nameof(CommonMachineInfo.CopyBasicInfoFrom) + " but we need to make it paste to a new type of recipe. This functionality isn't implemented yet.");
        }
    }

    /// <summary>
    /// Copies only identity and simple state fields. myGrid, myPowerInfo, inventories, builder
    /// info, the visual index and flags such as isFake, isBlueprint and isFalse are left as they
    /// were.
    /// </summary>
    public void CopyFrom(in CommonMachineInfo info) {
        refGameObj = info.refGameObj;
        index = info.index;
        instanceId = info.instanceId;
        typeIndex = info.typeIndex;
        protectionStatus = info.protectionStatus;
        buildTick = info.buildTick;
        resId = info.resId;
        curEfficiency = info.curEfficiency;
        variationIndex = info.variationIndex;
        isDamaged = info.isDamaged;
        showAsOn = info.showAsOn;
    }
}

[Serializable]
public struct DebugMachineInstance 
{
    public MachineTypeEnum curType;
    public AssemblerInstance myAssembler;
    public ChestInstance myChest;
    public FloorInstance myFloor;
    public PlanterInstance myPlanter;
    public PowerGeneratorInstance myPowerGenerator;
    public SmelterInstance mySmelter;


    /// <summary>
    /// Writes a typed instance into the matching field of a DebugMachineInstance passed by ref.
    /// </summary>
    public delegate void ReadFrom<T>(ref DebugMachineInstance me, ref T target) where T : struct, IMachineInstance<T>;
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    public ReadFrom<T> GetFunc<T>(MachineTypeEnum machineType) where T : struct, IMachineInstance<T>
    {
        // The typeof comparisons pick a lambda for T. The cast through object is needed because a
        // ReadFrom of a concrete type cannot be converted to ReadFrom<T> directly. Any T other
        // than these six gives null.
        if (typeof(T) == typeof(AssemblerInstance))
            return (ReadFrom<T>)(object)new ReadFrom<AssemblerInstance>((ref DebugMachineInstance me, ref AssemblerInstance inst) => me.myAssembler = inst);
        if (typeof(T) == typeof(ChestInstance))
            return (ReadFrom<T>)(object)new ReadFrom<ChestInstance>((ref DebugMachineInstance me, ref ChestInstance inst) => me.myChest = inst);
        if (typeof(T) == typeof(FloorInstance))
            return (ReadFrom<T>)(object)new ReadFrom<FloorInstance>((ref DebugMachineInstance me, ref FloorInstance inst) => me.myFloor = inst);
        if (typeof(T) == typeof(PlanterInstance))
            return (ReadFrom<T>)(object)new ReadFrom<PlanterInstance>((ref DebugMachineInstance me, ref PlanterInstance inst) => me.myPlanter = inst);
        if (typeof(T) == typeof(PowerGeneratorInstance))
            return (ReadFrom<T>)(object)new ReadFrom<PowerGeneratorInstance>((ref DebugMachineInstance me, ref PowerGeneratorInstance inst) => me.myPowerGenerator = inst);
        if (typeof(T) == typeof(SmelterInstance))
            return (ReadFrom<T>)(object)new ReadFrom<SmelterInstance>((ref DebugMachineInstance me, ref SmelterInstance inst) => me.mySmelter = inst);
        return null;
    }

    public void Set<T>(ref T newInstance) where T : struct, IMachineInstance<T>
    {
        // T must be one of the six types GetFunc knows, because the returned delegate is called
        // without a null check.
        ReadFrom<T> func = GetFunc<T>(curType);
        func(ref this, ref newInstance);
    }
    public void Set(IUntypedMachineInstance newInstance, IMachineDefinition def) {
        // Each unboxing cast needs the boxed value to match the definition's type, otherwise it
        // throws, and each case then stores a copy. Types outside these five, including power
        // generators, are ignored.
        switch (def.typeIndex.CastToMachineIdValue()) {
            case MachineIdValue.Smelter:
                var smelter = (SmelterInstance)newInstance;
                Set(ref smelter);
                break;
            case MachineIdValue.Storage_Chest:
                var chest = (ChestInstance)newInstance;
                Set(ref chest);
                break;
            case MachineIdValue.Assembler:
                var assembler = (AssemblerInstance)newInstance;
                Set(ref assembler);
                break;
            case MachineIdValue.FarmPlot:
                var floor = (FloorInstance)newInstance;
                Set(ref floor);
                break;
            case MachineIdValue.FarmableSpot:
                var planter = (PlanterInstance)newInstance;
                Set(ref planter);
                break;
        }
    }
}
