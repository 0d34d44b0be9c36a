using System;
using System.Collections.Generic;

// Per-machine statistics, kept by stats type (for example AssemblerStats, one entry per machine).
public static class RelicStats
{
    public struct Stat<T>
    {
        public T value;
    }

    public static Dictionary<Type, List<object>> statsByType = new Dictionary<Type, List<object>>();

    public static Stat<T>[] GetStatsAll<T>()
    {
        if (!statsByType.TryGetValue(typeof(T), out List<object> stats))
        {
            return new Stat<T>[0];
        }
        Stat<T>[] result = new Stat<T>[stats.Count];
        for (int i = 0; i < stats.Count; i++)
        {
            result[i].value = (T)stats[i];
        }
        return result;
    }
}
