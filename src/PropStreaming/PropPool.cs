using System;
using System.Collections.Generic;
using UnityEngine;

namespace PropStreaming
{
    /// <summary>
    /// The pools of the streaming managers: inactive copies of a prefab, and the free slots.
    /// </summary>
    public static class PropPool
    {
        public static void Expand<T>(ref T[] pool, T prefab, Transform parent, Stack<int> unused, int amount) where T : Component
        {
            int start = pool.Length;
            Array.Resize(ref pool, start + amount);
            for (int i = start; i < pool.Length; i++)
            {
                pool[i] = UnityEngine.Object.Instantiate(prefab, parent);
                pool[i].gameObject.SetActive(false);
                unused.Push(i);
            }
        }

        // Adds slot to the list kept under key.
        public static void AddSlot<TKey>(Dictionary<TKey, List<int>> lookup, TKey key, int slot)
        {
            if (!lookup.TryGetValue(key, out var slots))
                lookup[key] = slots = new List<int>();
            slots.Add(slot);
        }
    }
}
