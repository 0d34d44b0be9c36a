/*
 * Pairs a resource type with a belt position and orders by beltPos alone, so resType never breaks
 * ties.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public struct ResTransportData : IComparable<ResTransportData>
{
	public int resType;

	public float beltPos;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int CompareTo(ResTransportData other)
	{
		return beltPos.CompareTo(other.beltPos);
	}
}
