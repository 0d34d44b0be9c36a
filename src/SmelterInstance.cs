using System;
using System.Diagnostics.CodeAnalysis;

[Serializable]
public struct SmelterInstance : IMachineInstance<SmelterInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    public void CopyFrom(in SmelterInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
