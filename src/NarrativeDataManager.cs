using System.Collections.Generic;

// Plays narrative dialogue; audioSchedules is the dialogue waiting to be played.
public class NarrativeDataManager
{
    public static NarrativeDataManager instance { get; } = new NarrativeDataManager();

    public List<ScheduledAudioClip> audioSchedules = new List<ScheduledAudioClip>();
}
