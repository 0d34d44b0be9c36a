/*
 * Converts between a Dictionary and two parallel keys and values lists, where index i of each list
 * forms one pair.
 */
using System;
using System.Collections.Generic;

// A dictionary kept as two parallel lists so it survives serialization.
[Serializable]
public class SerializableDictionary<TKey, TValue>
{
    public List<TKey> keys = new List<TKey>();
    public List<TValue> values = new List<TValue>();

    public Dictionary<TKey, TValue> ToDictionary()
    {
        var dictionary = new Dictionary<TKey, TValue>(keys.Count);
        for (int i = 0; i < keys.Count; i++)
        {
            // Indexer assignment rather than Add, so a repeated key keeps its last value instead
            // of throwing; values must hold at least as many entries as keys.
            dictionary[keys[i]] = values[i];
        }
        return dictionary;
    }

    public static SerializableDictionary<TKey, TValue> FromDictionary(Dictionary<TKey, TValue> dictionary)
    {
        var serialized = new SerializableDictionary<TKey, TValue>();
        foreach (KeyValuePair<TKey, TValue> pair in dictionary)
        {
            serialized.keys.Add(pair.Key);
            serialized.values.Add(pair.Value);
        }
        return serialized;
    }
}
