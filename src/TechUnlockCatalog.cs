/*
 * Lookups scan the objects list; the instance property caches the asset after its first successful
 * load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Catalog of the tech tree's entries, one per unlock; loaded from Resources/TechUnlockCatalog.
public class TechUnlockCatalog : ScriptableObject
{
    [Serializable]
    public class Object
    {
        public Unlock unlock;
    }

    public List<Object> objects = new List<Object>();

    public static TechUnlockCatalog _instance;
    public static TechUnlockCatalog instance
    {
        get
        {
            if (_instance == null)
            {
                // A failed load leaves null, so later accesses try again.
                _instance = Resources.Load<TechUnlockCatalog>(nameof(TechUnlockCatalog));
            }
            return _instance;
        }
    }

    public Object FindCatalogObjectForUnlock(Unlock unlock)
    {
        // First entry whose unlock equals the given one; null when none matches.
        return objects.Find(entry => entry.unlock == unlock);
    }
}
