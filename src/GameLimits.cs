/// <summary>
/// Fixed sizes and timings of the machine simulation.
/// </summary>
public static class GameLimits
{
    /// <summary>
    /// Slots in each machine type's list.
    /// </summary>
    public static int machineMax = 4096;

    /// <summary>
    /// Length of one simulation tick, in seconds.
    /// </summary>
    public static float DeltaTime = 1f / 60f;

    /// <summary>
    /// Seconds after a port type change during which the type's ports keep refreshing.
    /// </summary>
    public static float PortTypeRefreshTime = 1f;

    /// <summary>
    /// World size of one grid cell.
    /// </summary>
    public static float gridElementSize = 1f;
}
