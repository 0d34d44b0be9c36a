using System.Collections.Generic;

public static class MachineRefreshUpdateHelper
{
    public static List<IMachineList> listsWithCheckFuncts = new List<IMachineList>();
    public static List<IMachineList> listsWithDoubleUpdatesOnPowerEvent = new List<IMachineList>();

    public static void AddMachineListForCheckFunctsRunThisFrame(IMachineList list)
    {
        if (!listsWithCheckFuncts.Contains(list))
            listsWithCheckFuncts.Add(list);
    }

    public static void AddMachineListForDoubleUpdatesOnPowerEvent(IMachineList list)
    {
        if (!listsWithDoubleUpdatesOnPowerEvent.Contains(list))
            listsWithDoubleUpdatesOnPowerEvent.Add(list);
    }

    /// <summary>
    /// A machine just rebuilt, or a refresh, asks for its visuals to be redrawn.
    /// </summary>
    public static MachineGpuiUpdateType GetChargeStateUpdateFlags(uint instanceId, float chargeState, bool wasJustRebuilt, bool isRefresh)
    {
        return wasJustRebuilt || isRefresh ? MachineGpuiUpdateType.OncePerSecond : MachineGpuiUpdateType.None;
    }

    /// <summary>
    /// A live, real machine of a map-dependent type shows on the map while the map is viewable.
    /// </summary>
    public static bool CheckIfMachineListNeedsToBeOnMap<T, V>(ref CommonMachineInfo common, ref StreamedMachineData<T, V> visData, bool mapViewable, MapDependentChangeType changeType)
        where T : struct, IMachineInstance<T, V>
        where V : MachineDefinition<T, V>
    {
        return mapViewable && changeType > MapDependentChangeType.None && visData.isActive && !common.isFake;
    }
}
