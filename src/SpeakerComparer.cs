/*
 * An equality comparer for speakers: two speakers are equal when their values match, and each is
 * hashed by its int conversion.
 */
using System.Collections.Generic;

public struct SpeakerComparer : IEqualityComparer<NarrativeEntryData.Speaker>
{
    public bool Equals(NarrativeEntryData.Speaker x, NarrativeEntryData.Speaker y)
    {
        return x == y;
    }

    public int GetHashCode(NarrativeEntryData.Speaker obj)
    {
        return (int)obj;
    }
}
