/*
 * A serializable wrapper holding one speaker value.
 */
using System;

[Serializable]
public class SpeakerInfo
{
    public NarrativeEntryData.Speaker speaker;
}
