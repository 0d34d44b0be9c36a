/*
 * Vector3Int helpers: a test that every axis is odd, and a copy into an int3 that loses nothing.
 */
using Unity.Mathematics;
using UnityEngine;

public static class Vector3IntExtensions
{
    public static bool AllDimsOdd(this Vector3Int v)
    {
        // A negative odd value gives -1 here, which is still nonzero, so it counts as odd.
        return v.x % 2 != 0 && v.y % 2 != 0 && v.z % 2 != 0;
    }

    public static int3 ToInt3(this Vector3Int v)
    {
        return new int3(v.x, v.y, v.z);
    }
}
