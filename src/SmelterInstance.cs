using System;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// A smelter: an input and an output inventory, drawing its definition's power while powered.
/// </summary>
[Serializable]
public struct SmelterInstance : IMachineInstance<SmelterInstance, SmelterDefinition>
{
    public CommonMachineInfo commonInfo;
    public MachineRotationState rotationState;
    public MachineUpgradeState upgradeState;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    [UnscopedRef]
    public ref MachineRotationState rotation => ref rotationState;

    public MachineUpgradeState upgrade => upgradeState;

    public void CopyFrom(in SmelterInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
        rotationState = src.rotationState;
        upgradeState = src.upgradeState;
    }

    /// <summary>
    /// The power drawn this tick: the full consumption while powered, none otherwise.
    /// </summary>
    public void UpdateMachine(ref StreamedMachineData<SmelterInstance, SmelterDefinition> visData, bool shouldElapseTime, out bool wasJustRebuilt)
    {
        wasJustRebuilt = false;
        commonInfo.myPowerInfo.input = commonInfo.isPowered ? commonInfo.myBuilderInfo.kWPowerConsumption : 0;
    }
}
