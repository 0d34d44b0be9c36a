using System;
using System.Diagnostics.CodeAnalysis;

// A mass-transit depot; belts link to it through its connection points.
[Serializable]
public struct TransitDepotInstance : IMachineInstance<TransitDepotInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    public void CopyFrom(in TransitDepotInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
