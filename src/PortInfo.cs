/*
 * Describes one machine port by its unrotated position and type, and uses RotationUtility to turn
 * that position into offsets for a placed rotation. GetRotation caches its result in
 * _cachedRotation, with -1 meaning not yet computed, so later calls return the first result
 * whatever dims they pass.
 */
using System;
using UnityEngine;

[Serializable]
public class PortInfo
{
	public Vector3Int pos;

	public PortType type;

	public int _cachedRotation = -1;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public Vector3Int GetOffset(int rotation, in Vector3Int dims)
	{
		return RotationUtility.RotatePort(pos, rotation, in dims);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public Vector3Int GetHVCAttachPos(int rotation, in Vector3Int dims)
	{
		return RotationUtility.RotatePort(new Vector3Int(pos.x, 0, pos.z), rotation, in dims);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public int GetRotation(in Vector3Int dims)
	{
		if (_cachedRotation == -1)
		{
			_cachedRotation = RotationUtility.QueryNewRotation(RotationUtility.FromDirection(pos.x, pos.z), in dims);
		}
		return _cachedRotation;
	}
}
