/*
 * An equality comparer for research core types: two are equal when they are the same value, and
 * each is hashed as its integer value.
 */
using System.Collections.Generic;

public struct CoreTypeComparer : IEqualityComparer<ResearchCoreDefinition.CoreType>
{
    public bool Equals(ResearchCoreDefinition.CoreType x, ResearchCoreDefinition.CoreType y)
    {
        return x == y;
    }

    public int GetHashCode(ResearchCoreDefinition.CoreType obj)
    {
        return (int)obj;
    }
}
