/*
 * Defines conveyor belts: it sets up each new belt's item array and hub slots, wires
 * ConveyorInstance's static item functions into a function container, and handles rotation,
 * variant changes, building, replacement and removal. Each of these changes the stored instance
 * and then calls its shape refresh, which also updates the belts around it. UpdateStreamedVisuals
 * writes one visual entry per item into ConveyorResourceManager, keyed by the belt's index. Saving
 * writes the shape, items, hub cursors and vertical settings as JSON into the save's extra data.
 * Loading reads them back in an order the shape code depends on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

[Serializable]
public class ConveyorDefinition : MachineDefinition<ConveyorInstance, ConveyorDefinition> {
    /// <summary>
    /// Path units per second that items advance. InitInstance copies it into each instance, and
    /// BuildReplace copies it again when another belt definition takes over.
    /// </summary>
    public float beltSpeed = 1f;

    /// <summary>
    /// Starting length of an instance's item array, not a hard cap: AddResAt doubles the array when
    /// it is full, so a seventh item grows it from 6 to 12 slots.
    /// </summary>
    public const int DEFAULT_MAX_BELT_RESOURCE_CAPACITY = 6;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() {
        return MachineTypeEnum.CONVEYOR;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<ConveyorInstance> CreateResourceContainerImplementation() {
        // Each slot points at a static ConveyorInstance function that takes the instance by ref,
        // so the stored belt changes in place. takeAll and getAllResourcesOnDeconstruct both empty
        // the belt; peekResourcesToTake only counts.
        var funcs = new FunctionContainerForMachineInstance<ConveyorInstance>();
        funcs.addResources = ConveyorInstance.AddResources;
        funcs.takeAvailableRes = ConveyorInstance.TakeAvailableRes;
        funcs.takeAll = ConveyorInstance.TakeAll;
        funcs.peekResourcesToTake = ConveyorInstance.PeekResourcesToTake;
        funcs.getAllResourcesOnDeconstruct = ConveyorInstance.GetAllResourcesOnDeconstruct;
        funcs.getCurEfficiency = funcs.CreateGetCurEfficiency(false);
        funcs.hasInit = true;
        return funcs;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override StreamedHologramData GenerateUnbuiltHologramData() {
        return new ConveyorHologramData { conveyorDef = this };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RotateBy(ref ConveyorInstance inst, int amount) {
        // A vertical belt turns its top; other belts turn where they face.
        if (inst.isVerticalBelt) {
            inst.RotateTopOfVerticalBelt(amount);
            return;
        }
        ref var grid = ref inst.commonInfo.myGrid;
        // Keeps yaw in 0..359 for negative turns too: yaw 0 with amount -1 gives (-90 % 360 + 360)
        // % 360 = 270. The forced refresh then re-derives shape and links and updates the
        // neighbors.
        grid.yaw = ((grid.yaw + 90 * amount) % 360 + 360) % 360;
        inst.RefreshShape(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanChangeVariant(ref ConveyorInstance inst) {
        // Flat belts and hubs swap into each other; ramps and vertical belts keep their form.
        return !inst.isRamp && !inst.isVerticalBelt;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ChangeVariant(ref ConveyorInstance inst, int variationIndex) {
        inst.commonInfo.variationIndex = variationIndex;
        if ((ConveyorBuilder.ConveyorVariation)variationIndex == ConveyorBuilder.ConveyorVariation.Hub) {
            inst.RefreshHub(true);
            return;
        }
        // A non-hub variant resets to Straight first. The forced refresh then takes the flat-belt
        // path, which may curve the belt again toward a side feeder.
        inst.SetBeltShape(ConveyorInstance.BeltShape.Straight);
        inst.RefreshShape(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref ConveyorInstance newInstance) {
        newInstance._myDef = this;
        newInstance.beltSpeed = beltSpeed;
        newInstance.myLength = 1f;
        newInstance.curResPositions = new ResTransportData[DEFAULT_MAX_BELT_RESOURCE_CAPACITY];
        // A hub links on its four sides.
        newInstance.hubConns = new ConveyorConnection[4];
        newInstance.hubStates = new ConveyorInstance.HubConnType[4];
    }

    [Serializable]
    public struct ConveyorVisStateData {
        public ConveyorInstance.BeltShape lastShape;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStreamIn(ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, ref ConveyorInstance inst) {
        // The backing instance is stored first. The item visuals are then recorded at once, so a
        // belt that streams in is drawn with its items before its next update.
        InitStreamingDataFunctions(ref streamedData, ref inst);
        UpdateStreamedVisuals(ref inst, ref streamedData, 0f);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<ConveyorInstance> instRef, in SaveState.BuildableSaveData saveData) {
        // A new belt links up with the belts around it.
        GetTypedList().GetIndex(instRef.genericRef.index).RefreshShape(true);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeconstruct(ref ConveyorInstance erasedInstance) {
        // The items on the belt go back to the player; the belts around it let go of it.
        foreach (var stack in ConveyorInstance.GetAllResourcesOnDeconstruct(ref erasedInstance))
            PlayerInventory.Instance.AddResourceToInventory(stack.resId, stack.count);
        if (ConveyorResourceManager.instance != null)
            ConveyorResourceManager.instance.resVisuals.Remove(erasedInstance.commonInfo.index);
        // Marked before propagation so that BeltAt skips this belt. The neighbors then refresh as
        // if it were already gone and drop their links to it.
        erasedInstance.commonInfo.isFalse = true;
        erasedInstance.PropagateShapeChanges();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex) {
        if (!machineToReplace.IsValidInstance())
            return default;
        // Another belt takes over in place, keeping shape, links and items; anything else is built
        // where the belt was.
        if (replacementBuilderInfo is ConveyorDefinition newDef) {
            // Only the definition, speed, builder info and variation change. The items, links and
            // shape stay as they were, and the same ref is returned.
            ref var inst = ref ConveyorInstance.Belt(machineToReplace);
            inst.myDef = newDef;
            inst.beltSpeed = newDef.beltSpeed;
            inst.commonInfo.myBuilderInfo = newDef;
            inst.commonInfo.variationIndex = replacementVariationIndex;
            return machineToReplace;
        }
        return base.BuildReplace(machineToReplace, replacementBuilderInfo, replacementMachineId, replacementVariationIndex);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineInstanceList<ConveyorInstance, ConveyorDefinition> GenerateMachineList() {
        return new MachineInstanceList<ConveyorInstance, ConveyorDefinition>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates() {
        // Belts have one visual update, the static UpdateStreamedVisuals; nothing to cache.
    }

    // each machine instance type should have one of these, this gets cached to call on streamed in instances
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(ref ConveyorInstance inst, ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, float dt) {
        // Where each item on the belt is drawn, kept by belt slot for the item visuals.
        var manager = ConveyorResourceManager.instance;
        if (manager == null)
            return;
        // This belt's list is reused from call to call and cleared first, so its entries match the
        // current items one to one and in belt order.
        if (!manager.resVisuals.TryGetValue(inst.commonInfo.index, out var visuals))
            manager.resVisuals[inst.commonInfo.index] = visuals = new List<ResVisualData>();
        visuals.Clear();
        for (int i = 0; i < inst.curResCount; i++)
            visuals.Add(inst.RecordPosition(i));
        // SetBeltShape sets changedShape and only this method clears it, once the manager has been
        // told that the belt order needs a refresh. With no manager, the flag stays set.
        if (inst.changedShape) {
            inst.changedShape = false;
            manager.needRefreshBeltOrder = true;
        }
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, ref ConveyorInstance inst) {
        streamedData.backingInstance = inst;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResTransportData> GetResourceStateList(in ConveyorInstance inst) {
        // Only the first curResCount slots are copied, so stale entries past the count are not
        // saved.
        var list = new List<ResTransportData>();
        for (int i = 0; i < inst.curResCount; i++)
            list.Add(inst.curResPositions[i]);
        return list;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref ConveyorInstance inst, ref SaveState.BuildableSaveData saveData) {
        // takeNum and giveNum hold the hub cursors nextTakeIndex and nextGiveIndex.
        var extra = new ExtraGridBeltSaveData {
            shape = inst.beltShape,
            resources = GetResourceStateList(inst).ToArray(),
            takeNum = inst.nextTakeIndex,
            giveNum = inst.nextGiveIndex,
            inputBottom = inst.inputBottom,
            verticalHeight = inst.verticalHeight,
            topYawRot = inst.topYawRot
        };
        saveData.extraData = JsonConvert.SerializeObject(extra);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref ConveyorInstance inst, in SaveState.BuildableSaveData saveData) {
        var extra = JsonConvert.DeserializeObject<ExtraGridBeltSaveData>(saveData.extraData);
        inst.nextTakeIndex = extra.takeNum;
        inst.nextGiveIndex = extra.giveNum;
        inst.inputBottom = extra.inputBottom;
        inst.verticalHeight = extra.verticalHeight;
        inst.topYawRot = extra.topYawRot;
        // SetBeltShape runs after verticalHeight and topYawRot are set because it reads them for
        // the length and the output voxel. force rebuilds the length and path even when the saved
        // shape matches the current one.
        inst.SetBeltShape(extra.shape, true);
        // Saved items are added after the shape is set, so SetBeltShape does not rescale them.
        // Appending at curResCount keeps their saved order.
        inst.curResCount = 0;
        foreach (var res in extra.resources)
            inst.AddResAt(res, inst.curResCount);
        // The forced refresh links the belt to its loaded neighbors and may re-derive a flat
        // belt's shape from its feeder.
        inst.RefreshShape(true);
    }

    [Serializable]
    public class ExtraGridBeltSaveData {
        public ConveyorInstance.BeltShape shape;
        public ResTransportData[] resources;
        public int takeNum;
        public int giveNum;
        public bool inputBottom;
        public int verticalHeight;
        public int topYawRot;
    }
}
