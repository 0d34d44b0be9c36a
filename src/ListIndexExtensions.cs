/*
 * A bounds check for list indexing, in which a null list counts as invalid.
 */
using System.Collections.Generic;

public static class ListIndexExtensions
{
    public static bool IsIndexValid<T>(this List<T> list, int index)
    {
        // With Count 3, only 0, 1 and 2 pass.
        return list != null && index >= 0 && index < list.Count;
    }
}
