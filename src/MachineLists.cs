using System;
using System.Collections.Generic;

public static class MachineLists
{
    /// <summary>
    /// Per machine type, the slots whose visuals bots depend on.
    /// </summary>
    public static HashSet<int>[] botDependents = CreateSets();

    static HashSet<int>[] CreateSets()
    {
        var sets = new HashSet<int>[Enum.GetValues(typeof(MachineTypeEnum)).Length];
        for (int i = 0; i < sets.Length; i++)
            sets[i] = new HashSet<int>();
        return sets;
    }
}
