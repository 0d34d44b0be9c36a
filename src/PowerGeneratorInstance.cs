using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public struct PowerGeneratorInstance : IMachineInstance<PowerGeneratorInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    public void CopyFrom(in PowerGeneratorInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
