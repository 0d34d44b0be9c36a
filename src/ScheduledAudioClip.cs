// A dialogue entry waiting to be played.
public class ScheduledAudioClip
{
    public NarrativeEntryData narrativeEntry;
}
