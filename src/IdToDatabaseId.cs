/*
 * Both methods yield lazily, one result per input id, in input order.
 */
using System.Collections.Generic;

// Converts lists of ids between the old and the new database numbering (DatabaseRemap).
public static class IdToDatabaseId
{
    public static IEnumerable<int> GetNewIds(List<int> oldIds)
    {
        foreach (int oldId in oldIds)
        {
            DatabaseRemap.RemapOldId(oldId, out int newId);
            yield return newId;
        }
    }

    public static IEnumerable<int> GetOldIds(List<int> newIds)
    {
        foreach (int newId in newIds)
        {
            int oldId = newId;
            // Reverse lookup scans every pair; a new id that no old id maps to passes through
            // unchanged, and the first pair found wins.
            foreach (KeyValuePair<int, int> pair in DatabaseRemap.oldToNew)
            {
                if (pair.Value == newId)
                {
                    oldId = pair.Key;
                    break;
                }
            }
            yield return oldId;
        }
    }
}
