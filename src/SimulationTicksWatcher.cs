/// <summary>
/// Holds one static unsigned tick counter open to any caller.
/// </summary>
public static class SimulationTicksWatcher
{
    public static ulong currentTick;
}
