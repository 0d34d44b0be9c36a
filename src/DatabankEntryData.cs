public class DatabankEntryData : UniqueIdScriptableObject
{
    public bool useOldStyleDiscovery;

    // Every databank entry of the game.
    public static System.Collections.Generic.List<DatabankEntryData> all => GameDefines.instance.databankEntries;
}
