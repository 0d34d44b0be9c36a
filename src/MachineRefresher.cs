using System;

/// <summary>
/// The events the machine lists hook into to refresh their lists, maps and visuals.
/// </summary>
public static class MachineRefresher
{
    public delegate void MapRefreshCheck(ref IMachineList[] machineLists);

    public static event Action OnListsChanged;
    public static event MapRefreshCheck OnMapRefreshCheck;
    public static event Action<bool, bool> OnMapRefresh;
    public static event Action OnUpdatePlayerDist;
    public static event Action<MachineGpuiUpdateType, MachineGpuiUpdateType, float> OnMasterUpdate;
    public static event Action OnListsRebuildAndReset;

    /// <summary>
    /// Seconds after a special rebuild during which a machine's collider is still rebuilt.
    /// </summary>
    public static float timeBeforeRebuildDynamicCollisionWhilePreviouslyPlowed = 2f;
}
