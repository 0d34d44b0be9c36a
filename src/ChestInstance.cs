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

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    [UnscopedRef]
    public ref MachineRotationState rotation => ref rotationState;

    public MachineUpgradeState upgrade => upgradeState;

    public void CopyFrom(in ChestInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
        rotationState = src.rotationState;
        upgradeState = src.upgradeState;
    }

    public void UpdateMachine(ref StreamedMachineData<ChestInstance, StorageChestDefinition> visData, bool shouldElapseTime, out bool wasJustRebuilt)
    {
        wasJustRebuilt = false;
    }

    /// <summary>
    /// There is no world to drop into here, so the contents are taken out and lost.
    /// </summary>
    public void DropResources()
    {
        if (commonInfo.inventories == null)
            return;
        foreach (var inv in commonInfo.inventories)
            inv?.TakeAll();
    }
}
