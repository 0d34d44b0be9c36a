/// <summary>
/// A line of story dialogue: who says it, the subtitle, and the FMOD event of its voice-over.
/// </summary>
public class NarrativeEntryData : UniqueIdScriptableObject
{
    public enum Speaker
    {
        None,
        Narrator,
        Player,
        System
    }

    /// <summary>
    /// What the message popup needs to play the line.
    /// </summary>
    public class VoiceOverUIData
    {
        public NarrativeEntryData entry;
        public Speaker speaker;
        public string text;
        public string eventPath;
    }

    public Speaker speaker;
    public string text;
    public string voiceOverEvent;
    public string previewCode;
    public bool isAlternateDialogue;

    // Every narrative entry of the game.
    public static System.Collections.Generic.List<NarrativeEntryData> all => GameDefines.instance.narrativeEntries;

    /// <summary>
    /// Null when the line has no voice-over event.
    /// </summary>
    public VoiceOverUIData GetVoiceOverUIData()
    {
        if (string.IsNullOrEmpty(voiceOverEvent))
            return null;

        return new VoiceOverUIData { entry = this, speaker = speaker, text = text, eventPath = voiceOverEvent };
    }
}
