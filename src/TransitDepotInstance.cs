using System;
using System.Diagnostics.CodeAnalysis;

// A mass-transit depot; belts link to it through its connection points.
[Serializable]
public struct TransitDepotInstance : IMachineInstance<TransitDepotInstance>
{
    public CommonMachineInfo commonInfo;

    [UnscopedRef]
    public ref CommonMachineInfo myCommon => ref commonInfo;

    // Friending: two depots under different agreements linked by a transit cable.
    public bool isFriendingMachine;
    public int friendingAgreement;
    public bool massTransitOperational;

    public void IsMassTransitSystemOperational(out bool operational)
    {
        operational = massTransitOperational;
    }

    // The quest conditions test table entries against null; a stored instance is never null.
    public static bool operator ==(TransitDepotInstance a, TransitDepotInstance b) => a.Equals(b);
    public static bool operator !=(TransitDepotInstance a, TransitDepotInstance b) => !a.Equals(b);

    public void CopyFrom(in TransitDepotInstance src)
    {
        commonInfo.CopyFrom(src.commonInfo);
    }
}
