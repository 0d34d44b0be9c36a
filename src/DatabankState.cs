using System.Collections.Generic;

/// <summary>
/// The databank's contents; the narrative entries are GameDefines.narrativeEntries.
/// </summary>
public class DatabankState
{
    public static DatabankState Instance { get; } = new DatabankState();

    public List<NarrativeEntryData> allNarrativeEntryData => GameDefines.instance.narrativeEntries;
}
