/*
 * Compares CraftingMethod values with object.Equals, which boxes both, and hashes every value to
 * its runtime type's hash, so the hash never tells two values apart.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public struct EnumComparerCraftingMethod : System.Collections.Generic.IEqualityComparer<CraftingMethod>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Equals(CraftingMethod x, CraftingMethod y)
    {
        return object.Equals(x, y);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    public int GetHashCode(CraftingMethod obj)
    {
        return obj.GetType().GetHashCode();
    }
}
