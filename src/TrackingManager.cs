// Play tracking: the last checkpoint the player reached (0 at the start of a run).
public class TrackingManager
{
    public static TrackingManager instance { get; } = new TrackingManager();

    public int lastCheckpointId;

    public int GetLastCheckpointId()
    {
        return lastCheckpointId;
    }
}
