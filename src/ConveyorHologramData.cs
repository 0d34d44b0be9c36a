using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Placement preview for one belt of a chain being built. Its shape, height and hub fields use the
/// same names and types as the fields on ConveyorInstance.
/// </summary>
public class ConveyorHologramData : StreamedHologramData {
    public ConveyorDefinition conveyorDef;
    public ConveyorVisuals conveyorPrefab;
    public ConveyorInstance.BeltShape curShape;
    public int numBelts;
    public int beltIndex;
    public int beltIndexWithHeights;
    public bool buildBackwards;
    public int topYawRot;
    public int verticalHeight;
    public bool inputBottom;
    public bool showTopCap;

    /// <summary>
    /// Belts from this one to the end of the chain, counting this one: numBelts 5 and beltIndex 2
    /// give 3.
    /// </summary>
    public int SubchainLength => numBelts - beltIndex;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void GetNewHologramPreview() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SyncHologramTransform(bool smoothTransition = false, bool updateTransform = true) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void AbandonHologramPreview(bool immediatelyRecycle = false) { throw null; }

    /// <summary>
    /// Takes numBelts, beltIndex and subchainLength as arguments instead of reading this object's
    /// fields, so a caller can pass values that differ from them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetupBuildEffect(bool isErasing, int numBelts, int beltIndex, int subchainLength, bool buildBackwards, MachineInstanceRef<ConveyorInstance> myInstRef) {
        throw null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Build() { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool BuildLoop(int startTick, int curTick) { throw null; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetHologramVariation(int variationIndex) { throw null; }
}
