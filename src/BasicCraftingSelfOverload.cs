using System.Collections.Generic;

// Counts of each resource the player has crafted by hand.
public static class BasicCraftingSelfOverload
{
    public static Dictionary<ResourceInfo, int> itemsCrafted = new Dictionary<ResourceInfo, int>();
}
