/*
 * A chest machine made of shared info, rotation and upgrade state; its inventory is the first one
 * in the shared info, and its per-tick update does no work. CopyFrom takes all three parts from
 * another chest.
 */
using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// A storage chest: one inventory, no work of its own per tick.
/// </summary>
[Serializable]
public struct ChestInstance : IMachineInstance<ChestInstance, StorageChestDefinition>
{
    public CommonMachineInfo commonInfo;
    public MachineRotationState rotationState;
    public MachineUpgradeState upgradeState;

    /// <summary>
    /// Returns a reference to the field, so callers change the chest's shared info in place.
    /// </summary>
    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    [UnscopedRef]
    public ref MachineRotationState rotation => ref rotationState;

    public MachineUpgradeState upgrade => upgradeState;

    // What the chest screen reads.
    public Inventory GetInventory()
    {
        return commonInfo.inventories[0];
    }

    public MachineTypeEnum GetMachineEnumType()
    {
        return MachineTypeEnum.Chest;
    }

    public void CopyFrom(in ChestInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
        rotationState = src.rotationState;
        upgradeState = src.upgradeState;
    }

    /// <summary>
    /// No rebuild ever happens here: wasJustRebuilt is always false and visData is untouched.
    /// </summary>
    public void UpdateMachine(ref StreamedMachineData<ChestInstance, StorageChestDefinition> visData, bool shouldElapseTime, out bool wasJustRebuilt)
    {
        wasJustRebuilt = false;
    }
}
