using System;
using System.Collections.Generic;
using UnityEngine;

// A content table of one asset kind, loaded from Resources/Database/<kind name>; an entry's id is its
// place in the table. With no table the kind has no entries.
public class Database<T> : ScriptableObject where T : class
{
    public List<T> items = new List<T>();

    public static Dictionary<int, T> _entries;

    static Database<T> _table;

    public static Dictionary<int, T> Load()
    {
        // A table destroyed with its scene is read again.
        if (_entries == null || ((object)_table != null && !_table))
        {
            _entries = new Dictionary<int, T>();
            Database<T> table = _table = Resources.Load<Database<T>>("Database/" + typeof(T).Name);
            if (table != null && table.items != null)
            {
                for (int i = 0; i < table.items.Count; i++)
                {
                    _entries[i] = table.items[i];
                }
            }
        }
        return _entries;
    }

    public static RSG.IPromise<T> Query(int id)
    {
        if (Load().TryGetValue(id, out T entry))
        {
            return RSG.Promise<T>.Resolved(entry);
        }
        return RSG.Promise<T>.Rejected(new KeyNotFoundException(typeof(T).Name + " " + id + " is not in the database"));
    }
}
