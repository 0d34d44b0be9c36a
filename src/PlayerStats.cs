using System.Collections.Generic;

// The local player's stat values (from upgrades) and the upgrade resources the player owns.
public class PlayerStats
{
    public Dictionary<StatType, int> values = new Dictionary<StatType, int>();

    public HashSet<ResourceInfo> resources = new HashSet<ResourceInfo>();

    // 0 for a stat that was never set.
    public int Query(StatType stat)
    {
        return values.TryGetValue(stat, out var value) ? value : 0;
    }

    public bool HasResource(ResourceInfo resource)
    {
        return resource != null && resources.Contains(resource);
    }
}
