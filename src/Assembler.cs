using System.Collections.Generic;

// Counts of each resource assemblers have made from raw materials.
public static class Assembler
{
    public static Dictionary<ResourceInfo, int> itemsCraftedFromRaw = new Dictionary<ResourceInfo, int>();
}
