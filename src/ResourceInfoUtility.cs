/*
 * Exposes the loaded resource list and builds a fresh id-keyed dictionary from it on every read;
 * if two resources share a uniqueID, the later one wins.
 */
using System.Collections.Generic;

/// <summary>
/// Lookups over the game's resources (GameDefines.resources).
/// </summary>
public static class ResourceInfoUtility
{
    public static List<ResourceInfo> ResourceTypes => ResourceInfo.allResources;

    public static Dictionary<int, ResourceInfo> ResourceLookupMap
    {
        get
        {
            var map = new Dictionary<int, ResourceInfo>();
            foreach (var res in ResourceTypes)
                map[res.uniqueID] = res;
            return map;
        }
    }
}
