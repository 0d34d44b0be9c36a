using System.Collections.Generic;

// Dialogue playback: how often each preview code has played, and the entries playing now.
public static class DialoguePlaybackController
{
    public static Dictionary<string, ushort> numberOfPlaybacksWithCodes = new Dictionary<string, ushort>();
    public static List<NarrativeEntryData> currentlyPlayingEntries = new List<NarrativeEntryData>();
}
