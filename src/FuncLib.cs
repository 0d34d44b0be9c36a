using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Small shared helpers: grid directions and vector/collection extensions.
public static class FuncLib
{
    // In the order of TerrainManipulator.CoordDir.Direction: front, back, left, right, up, down.
    public static readonly Vector3[] Directions =
    {
        Vector3.forward, Vector3.back, Vector3.left, Vector3.right, Vector3.up, Vector3.down
    };

    // Offset of terrain-unit cells from the world origin.
    public static readonly Vector3 TERRAIN_UNIT_POS_ADJ = Vector3.zero;

    // Whole-number division per component: toward zero, or toward -infinity with floorNegative,
    // or up with roundUp.
    public static float TruncDiv(float value, int divisor, bool floorNegative, bool roundUp)
    {
        var quotient = value / divisor;

        if (roundUp)
            return (float)System.Math.Ceiling(quotient);

        return (float)(floorNegative ? System.Math.Floor(quotient) : System.Math.Truncate(quotient));
    }

    public static Vector3 TruncDiv(this Vector3 v, int divisor, bool floorNegative, bool roundUp)
    {
        return new Vector3(TruncDiv(v.x, divisor, floorNegative, roundUp), TruncDiv(v.y, divisor, floorNegative, roundUp), TruncDiv(v.z, divisor, floorNegative, roundUp));
    }

    public static Vector3Int TruncDiv(this Vector3Int v, int divisor, bool floorNegative, bool roundUp)
    {
        return TruncDiv((Vector3)v, divisor, floorNegative, roundUp).RoundToInt();
    }

    public static Vector3Int FloorToInt(this Vector3 v)
    {
        return Vector3Int.FloorToInt(v);
    }

    public static Vector3Int FloorToInt(this Vector3Int v)
    {
        return v;
    }

    public static Vector3Int RoundToInt(this Vector3 v)
    {
        return Vector3Int.RoundToInt(v);
    }

    public static Vector3Int ToVector3Int(this Vector3 v)
    {
        return v.RoundToInt();
    }

    public static Vector3 ToVector3(this Vector3Int v)
    {
        return v;
    }

    // Inclusive at both ends.
    public static bool IsBetween(this float value, float min, float max)
    {
        return min <= value && value <= max;
    }

    public static Vector3 Sign(this Vector3 v)
    {
        return new Vector3(System.Math.Sign(v.x), System.Math.Sign(v.y), System.Math.Sign(v.z));
    }

    // The xyz part only: a Vector4 here is a plane whose xyz is the normal.
    public static Vector3 Sign(this Vector4 v)
    {
        return new Vector3(v.x, v.y, v.z).Sign();
    }

    public static Vector3 Abs(this Vector3 v)
    {
        return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
    }

    public static Vector3 Abs(this Vector4 v)
    {
        return new Vector3(v.x, v.y, v.z).Abs();
    }

    public static int ManhattanWorldDistanceTo(this Vector3Int from, Vector3Int to)
    {
        return Mathf.Abs(to.x - from.x) + Mathf.Abs(to.y - from.y) + Mathf.Abs(to.z - from.z);
    }

    // True when a size does not fit in the grid on some axis.
    public static bool ExceedsGrid(this Vector3Int size, Vector3Int grid)
    {
        return size.x > grid.x || size.y > grid.y || size.z > grid.z;
    }

    public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items)
    {
        return items ?? Enumerable.Empty<T>();
    }

    public static bool TryGetPair<K, V>(this Dictionary<K, V> dictionary, K key, out V value)
    {
        return dictionary.TryGetValue(key, out value);
    }
}
