using UnityEngine;

/// <summary>
/// The popup that shows a voiced message: it keeps the current message, starts its voice-over
/// event and writes the subtitle to the log.
/// </summary>
public static class WelcomeMessageController
{
    public static NarrativeEntryData.VoiceOverUIData currentMessage;

    public static void ShowMessage(NarrativeEntryData.VoiceOverUIData data)
    {
        currentMessage = data;
        FMODUnity.RuntimeManager.PlayOneShot(data.eventPath);
        Debug.Log($"[{data.speaker}] {data.text}");
    }
}
