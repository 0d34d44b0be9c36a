using System.Collections.Generic;

/// <summary>
/// The databank's contents; the narrative entries are GameDefines.narrativeEntries.
/// </summary>
public class DatabankState
{
    static DatabankState _instance;

    public static DatabankState Instance
    {
        get
        {
            if (_instance == null)
                _instance = new DatabankState();
            return _instance;
        }
    }

    public List<NarrativeEntryData> allNarrativeEntryData => GameDefines.instance.narrativeEntries;
}
