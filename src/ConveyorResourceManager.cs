/*
 * Publishes itself through the static instance field in Awake. It holds int-keyed visual pools,
 * int-keyed ResVisualData lists, four shared rotations and a belt property block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConveyorResourceManager : MonoBehaviour
{
	public static ConveyorResourceManager instance;

	public const float MIN_RESOURCE_SEPARATION = 0.42f;

	public readonly Dictionary<int, ConveyorResourceManager.ConveyorResourcePool> visualPools = new Dictionary<int, ConveyorResourceManager.ConveyorResourcePool>();

	public Transform poolParentXfm;

	[NonSerialized]
	public bool needRefreshBeltOrder;

	public readonly Dictionary<int, List<ResVisualData>> resVisuals = new Dictionary<int, List<ResVisualData>>();

	[NonSerialized]
	public MaterialPropertyBlock beltPropBlock;

	public static Quaternion degree0Rotation;

	public static Quaternion degree90Rotation;

	public static Quaternion degree180Rotation;

	public static Quaternion degree270Rotation;

	void Awake()
	{
		// With several instances, the static field ends up pointing at whichever one ran Awake
		// last, and any read before the first Awake sees null.
		instance = this;
	}

	public class ConveyorResourcePool
	{
		public readonly GameObject prefab;

		public readonly Transform parentXfm;

		public int numDisplayed;

		public readonly List<Transform> allObjs;
	}
}
