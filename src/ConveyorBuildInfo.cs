/*
 * Serializable description of a belt build made of runs. Each ChainData is a run of identical
 * belts starting at start, and the list order is the build order. Clone copies the list, so
 * changing the clone's runs leaves the original alone. GetQuantityToBuild gives the belt cost that
 * building checks against the inventory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class ConveyorBuildInfo : MultiBuildInfo
{
	[Serializable]
	public struct ChainData
	{
		public int rotation;

		public ConveyorInstance.BeltShape shape;

		public Vector3Int start;

		public int count;

		public int height;

		public int topYawRot;

		public bool inputBottom;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return $"{count} x {shape} from {start}, rotation {rotation}, height {height}";
		}
	}

	public override BuilderInfo.BuilderType builderType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return BuilderInfo.BuilderType.ConveyorBuilder;
		}
	}

	public bool isReversed;

	public List<ChainData> chainData;

	public string ownerID;

	public bool autoHubsEnabled;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override NetworkBuildInfo Clone()
	{
		return new ConveyorBuildInfo
		{
			isReversed = isReversed,
			chainData = new List<ChainData>(chainData),
			ownerID = ownerID,
			autoHubsEnabled = autoHubsEnabled
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override int GetQuantityToBuild()
	{
		// A vertical belt costs one belt per voxel of height.
		int total = 0;
		foreach (var chain in chainData)
			total += chain.shape == ConveyorInstance.BeltShape.Vertical ? chain.count * Mathf.Abs(chain.height) : chain.count;
		return total;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override string ToString()
	{
		return $"{GetQuantityToBuild()} belts in {chainData.Count} runs" + (isReversed ? ", reversed" : "");
	}
}
