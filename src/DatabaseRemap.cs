using System.Collections.Generic;

// Ids that moved between database versions: old id -> new id. Ids not listed kept their id.
public static class DatabaseRemap
{
    public static Dictionary<int, int> oldToNew = new Dictionary<int, int>();

    // False for an id that is not a valid database id.
    public static bool RemapOldId(int oldId, out int newId)
    {
        if (!oldToNew.TryGetValue(oldId, out newId))
        {
            newId = oldId;
        }
        return newId >= 0;
    }
}
