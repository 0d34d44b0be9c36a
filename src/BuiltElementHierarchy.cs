/*
 * Keeps one HierarchyLookup per bank in a shared instance and searches a lookup's transit cables
 * by distance to a point. Callers get a lookup through GetHierarchyLookupForIndex, fill its
 * transitCables, then call ElementsNearPoint with a query whose filter is "TransitCable".
 */
using System.Collections.Generic;
using UnityEngine;

// The built elements of the world by bank, searched by place.
public class BuiltElementHierarchy
{
    public static BuiltElementHierarchy instance { get; } = new BuiltElementHierarchy();

    public Dictionary<BuiltElementHierarchyBank, HierarchyLookup> lookups = new Dictionary<BuiltElementHierarchyBank, HierarchyLookup>();

    public HierarchyLookup GetHierarchyLookupForIndex(BuiltElementHierarchyBank bank)
    {
        // A bank seen for the first time gets an empty lookup stored, so later calls return that
        // same one.
        if (!lookups.TryGetValue(bank, out HierarchyLookup lookup))
            lookups[bank] = lookup = new HierarchyLookup();
        return lookup;
    }

    public class HierarchyLookup
    {
        public List<TransitCableElement> transitCables = new List<TransitCableElement>();

        // Fills results with the transit cables within the query's range of the point.
        public PickupableElementQueryResult ElementsNearPoint(ElementQuery query, Vector3 point, List<TransitCableElement> results)
        {
            // Cleared before the filter check, so a failed query also leaves results empty.
            results.Clear();
            if (query.filter != "TransitCable")
                return PickupableElementQueryResult.Failed;
            foreach (var element in transitCables)
            {
                // Inclusive bound: with range 5, a cable exactly 5 units away is added.
                if (Vector3.Distance(element.position, point) <= query.genericOptions.range)
                    results.Add(element);
            }
            return PickupableElementQueryResult.Successful;
        }
    }
}
