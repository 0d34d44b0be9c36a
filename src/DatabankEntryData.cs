public class DatabankEntryData : UniqueIdScriptableObject
{
    public bool useOldStyleDiscovery;
}
