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

    /// <summary>
    /// The machine manager's frame after it ticks the lists: the player's distance, the map check
    /// and the proximity lists, then the visuals pass.
    /// </summary>
    public static void RefreshAll(ref IMachineList[] machineLists, float dt)
    {
        OnUpdatePlayerDist?.Invoke();
        OnMapRefreshCheck?.Invoke(ref machineLists);
        OnMapRefresh?.Invoke(false, false);
        OnMasterUpdate?.Invoke(MachineGpuiUpdateType.Everything, MachineGpuiUpdateType.None, dt);
    }
}
