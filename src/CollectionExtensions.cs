using System.Collections.Generic;

public static class CollectionExtensions
{
    /// <summary>
    /// A random element; the list must not be empty.
    /// </summary>
    public static T Random<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
