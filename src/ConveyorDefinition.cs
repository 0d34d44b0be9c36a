using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = System.Random;

/// <summary>
/// Definition shared by every conveyor belt; per-belt state lives in ConveyorInstance. Unity
/// serializes the public fields below by name, so renaming one drops its saved or inspector value.
/// </summary>
[Serializable]
public class ConveyorDefinition : MachineDefinition<ConveyorInstance, ConveyorDefinition> {
    public float beltSpeed = 1f;

    /// <summary>
    /// A C# const is copied into each assembly that uses it at compile time, so changing it needs
    /// those assemblies rebuilt too.
    /// </summary>
    public const int DEFAULT_MAX_BELT_RESOURCE_CAPACITY = 6;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineTypeEnum GetInstanceType() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override FunctionContainerForMachineInstance<ConveyorInstance> CreateResourceContainerImplementation() {
        throw null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override StreamedHologramData GenerateUnbuiltHologramData() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void RotateBy(ref ConveyorInstance inst, int amount) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool CanChangeVariant(ref ConveyorInstance inst) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ChangeVariant(ref ConveyorInstance inst, int variationIndex) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitInstance(ref ConveyorInstance newInstance) { throw null; }

    /// <summary>
    /// Unity stores the enum field by its integer value, so reordering BeltShape changes what
    /// lastShape reads back as.
    /// </summary>
    [Serializable]
    public struct ConveyorVisStateData {
        public ConveyorInstance.BeltShape lastShape;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStreamIn(ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, ref ConveyorInstance inst) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnBuild(MachineInstanceRef<ConveyorInstance> instRef, in SaveState.BuildableSaveData saveData) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnDeconstruct(ref ConveyorInstance erasedInstance) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override MachineInstanceList<ConveyorInstance, ConveyorDefinition> GenerateMachineList() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CacheUpdateDelegates() { throw null; }

    // each machine instance type should have one of these, this gets cached to call on streamed in instances
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void UpdateStreamedVisuals(ref ConveyorInstance inst, ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, float dt) { throw null; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void InitStreamingDataFunctions(ref StreamedMachineData<ConveyorInstance, ConveyorDefinition> streamedData, ref ConveyorInstance inst) { throw null; }

    /// <summary>
    /// Takes the instance by in to avoid copying the struct; the instance is read-only here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ResTransportData> GetResourceStateList(in ConveyorInstance inst) { throw null; }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SaveStateData(ref ConveyorInstance inst, ref SaveState.BuildableSaveData saveData) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void LoadStateData(ref ConveyorInstance inst, in SaveState.BuildableSaveData saveData) { throw null; }

    /// <summary>
    /// Extra belt state kept alongside the common save data. Fields are matched by name when
    /// loading, so renaming one loses its value in existing saves.
    /// </summary>
    [Serializable]
    public class ExtraGridBeltSaveData {
        public ConveyorInstance.BeltShape shape;
        /// <summary>
        /// Holds the same kind of entries as ConveyorInstance.curResPositions.
        /// </summary>
        public ResTransportData[] resources;
        public int takeNum;
        public int giveNum;
        public bool inputBottom;
        public int verticalHeight;
        public int topYawRot;
    }
}
