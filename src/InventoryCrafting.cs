using System.Collections.Generic;

// Counts of each resource the player has started crafting from the inventory.
public static class InventoryCrafting
{
    public static Counts numCombinations = new Counts();

    // A resource never crafted counts 0.
    public class Counts : Dictionary<ResourceInfo, int>
    {
        public new int this[ResourceInfo resource]
        {
            get { return TryGetValue(resource, out int count) ? count : 0; }
            set { base[resource] = value; }
        }
    }
}
