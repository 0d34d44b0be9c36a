using System.Collections.Generic;
using UnityEngine;

// A narrative asset (Database<NarrativeData>): a sequence of dialogue entries.
public class NarrativeData : ScriptableObject
{
    public List<NarrativeEntryData> _items = new List<NarrativeEntryData>();
}
