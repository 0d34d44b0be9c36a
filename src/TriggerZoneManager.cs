/*
 * Holds a list of player trigger zones and looks one up by tag, wrapping the first match in a new
 * ExclusionZone on every call.
 */
using System.Collections.Generic;
using static TriggerZone;

// The protection zones of the world, found by tag.
public class TriggerZoneManager
{
    public static TriggerZoneManager Instance { get; } = new TriggerZoneManager();

    public List<PlayerTriggerZone> zones = new List<PlayerTriggerZone>();

    public bool TryGetExclusionZone(string tag, out ExclusionZone zone)
    {
        foreach (var candidate in zones)
        {
            // Entries that convert to false, such as null ones, are skipped; when two zones share
            // a tag, the earlier one in the list wins.
            if (candidate && candidate.zoneTag == tag)
            {
                zone = new ExclusionZone { zone = candidate };
                return true;
            }
        }
        zone = null;
        return false;
    }
}
