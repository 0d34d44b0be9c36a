/*
 * Pairs a resource id with a count, and treats a stack whose type resolves to null as empty;
 * equality and hashing count all empty stacks as one.
 */
using System;

[Serializable]
public struct ResourceStack : IEquatable<ResourceStack>
{
    public int resId;
    public int count;

    public ResourceStack(int resId, int count)
    {
        this.resId = resId;
        this.count = count;
    }

    // The empty stack: no resource in hand or in the slot.
    public static readonly ResourceStack NULL = default;

    /// <summary>
    /// ResourceInfo.Get is consulted only for positive counts, so (5, 0) and (5, -3) both yield
    /// null.
    /// </summary>
    public ResourceInfo type => count > 0 ? ResourceInfo.Get(resId) : null;

    public bool isNull => type == null;

    // A stack stands for its resource; the empty stack for none.
    public static implicit operator ResourceInfo(ResourceStack stack)
    {
        return stack.type;
    }

    public bool Equals(ResourceStack other)
    {
        // Empty stacks match whatever their ids, e.g. (3, 0) equals (7, 0); otherwise both fields
        // must agree.
        return (isNull && other.isNull) || (resId == other.resId && count == other.count);
    }

    public override bool Equals(object obj)
    {
        return obj is ResourceStack other && Equals(other);
    }

    public override int GetHashCode()
    {
        // Every empty stack hashes to 0, in line with Equals.
        return isNull ? 0 : HashCode.Combine(resId, count);
    }

    public static bool operator ==(ResourceStack a, ResourceStack b)
    {
        return a.Equals(b);
    }

    public static bool operator !=(ResourceStack a, ResourceStack b)
    {
        return !a.Equals(b);
    }
}
