using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class ConveyorBuilder : ProceduralBuilder
{
	public enum ConveyorVariation
	{
		Horizontal_Belt,
		Horizontal_Belt_No_Down_Ramps,
		Hub,
		Vertical_Belt_Up,
		Vertical_Belt_Down,
		NumBuildVariations
	}

	/// <summary>
	/// Ghost belts for one player, grouped by shape. Each list in perTypeList has a live count in
	/// perTypeCount, so entries past the count can be reused instead of reallocated.
	/// </summary>
	public class BeltPreviewCollection
	{
		/// <summary>
		/// Must match the number of belt shape types. perTypeList and perTypeCount are indexed by
		/// shape.
		/// </summary>
		public const int NUM_TYPES = 7;

		public List<BeltPreview>[] perTypeList;

		public int[] perTypeCount;

		/// <summary>
		/// Network id of the player who owns these previews, the same key used in networkVisuals.
		/// </summary>
		public string netId;

		public bool isValidBuild;

		public bool hasInventory;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAll()
		{
		}

		/// <summary>
		/// numBelts limits how much of the data array is read. Entries past it are leftovers from
		/// earlier, longer chains.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(in TempBeltData[] data, int numBelts)
		{
		}
	}

	public class BeltPreview
	{
		public ConveyorDefinition myDefType;

		[NonSerialized]
		public ConveyorHologramData myInst;

		public Vector3Int loc;

		public int rotation;

		public StreamedHologramData.MaterialType mode;

		public int topYawRot;

		public int verticalHeight;

		public bool inputBottom;

		public bool showTopCap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(in Vector3Int newLoc, int newRot, ConveyorInstance.BeltShape shape, int topYawRot, int verticalHeight, bool inputBottom, bool showTopCap, StreamedHologramData.MaterialType canBuild)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(in Vector3Int newLoc, int newRot, ConveyorInstance.BeltShape shape, int topYawRot, int verticalHeight, bool inputBottom, bool showTopCap, StreamedHologramData.MaterialType canBuild)
		{
		}
	}

	/// <summary>
	/// Compact per-belt description sent to other players to draw ghost belts.
	/// </summary>
	[Serializable]
	public struct TempBeltData
	{
		public Vector3Int pos;

		public int rot;

		public ConveyorInstance.BeltShape shape;

		public int topYawRot;

		public int verticalHeight;

		public bool inputBottom;

		public bool showTopCap;
	}

	public ConveyorBuildInfo beltBuildInfo;

	[SerializeField]
	public LineRenderer lineAxis;

	/// <summary>
	/// Backing buffer for the current chain. Only the first curBeltCount entries are valid.
	/// </summary>
	[Space(10f)]
	public TempBeltData[] beltDatas;

	public int totalResUnitsToUse;

	public int curBeltCount;

	public int lastRotation;

	public List<int> chainIndices;

	public List<Vector3Int> DEBUG_tempGrid;

	public List<int> DEBUG_heights;

	public readonly HashSet<Vector3Int> tempGridPositions;

	public List<GenericMachineInstanceRef> _neighborsList;

	public readonly BeltPreviewCollection curBeltPreviews = new BeltPreviewCollection();

	/// <summary>
	/// Ghost previews of other players, keyed by their network id.
	/// </summary>
	public readonly Dictionary<string, BeltPreviewCollection> networkVisuals;

	public static ConveyorVisuals prefabReference;

	[NonSerialized]
	public Vector3 endPoint;

	[NonSerialized]
	public Quaternion cachedRotation;

	[NonSerialized]
	public int myCurrentYawRotation;

	[NonSerialized]
	public PlayerBuilder.Perspective myCurrentPerspective;

	public bool canBuildHere;

	public bool isReversed;

	public bool curAxisIsX;

	public bool _manuallySetRotationOnFirstBeltInChain;

	public float timeSinceLastUpdate;

	public Vector3Int _initialPos;

	public int _initialRotation;

	/// <summary>
	/// Seconds between full rebuilds of the preview. The chain alone is refreshed more often, every
	/// CHAIN_REFRESH_INTERVAL (0.1 s), so a full refresh happens once every 5 chain refreshes.
	/// </summary>
	public readonly float FULL_REFRESH_INTERVAL = 0.5f;

	public readonly float CHAIN_REFRESH_INTERVAL = 0.1f;

	public int _currentVerticalHeight;

	public int _currentVerticalEndPointYawRot;

	public int _currentVerticalTopYawRot;

	public bool _verticalInputIsBottom;

	/// <summary>
	/// A vertical belt spans at least 2 cells.
	/// </summary>
	public const int BELT_VERTICAL_MIN_HEIGHT = 2;

	public bool _resetEndPointRotation;

	public Vector3 _bottomCenterOffset;

	public Vector3Int _currentVerticalInitialPos;

	public int _currentVerticalInitialRot;

	[NonSerialized]
	public bool useEndPoint;

	public ConveyorVariation _prevBuildVariation;

	public bool _isNeighboringHub;

	public GridInfo tempGridInfo;

	public ConveyorVariation _currentBuildVariation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(ConveyorVariation);
		}
	}

	public bool _isBuildingSingleVerticalBelt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public bool _isBuildingHorizontalBelt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public bool _verticalBeltsUnlocked
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public override int currentNumUnits
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(int);
		}
	}

	public override bool allowSnapping
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public override bool hasVariations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	public override bool showSwapVariationsPrompts
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return default(bool);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CreateNewInstance(BuilderInfo newType)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CleanupInstance(ref StreamedHologramData oldHolo)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SendTempBeltData()
	{
	}

	/// <summary>
	/// Removes the ghost belts for the given player id only.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearTempBelts(string networkID)
	{
	}

	/// <summary>
	/// Sends a zero-length belt list, so other clients drop this player's ghost belts.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SendEmptyBeltData()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearAllNetworkBeltPreviews()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateNetworkTempBelts(TempConveyorInfo info)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData()
	{
		return default(BuildMachineAction);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
	{
		return default(bool);
	}

	/// <summary>
	/// beltIndexWithHeights counts vertical belts by their height, while beltIndex counts each belt
	/// once. For example, a flat belt followed by a vertical one of height 3 gives the next belt
	/// index 2 but index-with-heights 4.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceDefaultBuilder.UpdateInstanceFunc<ConveyorInstance> CreateInitFunction(ConveyorInstance.BeltShape shape, int numBelts, int beltIndex, int beltIndexWithHeights, bool buildBackwards, int verticalHeight, int topYawRot, bool inputIsBottom)
	{
		return default(MachineInstanceDefaultBuilder.UpdateInstanceFunc<ConveyorInstance>);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GenericMachineInstanceRef BuildImmediate(ConveyorBuildInfo buildInfo)
	{
		return default(GenericMachineInstanceRef);
	}

	/// <summary>
	/// Running counters are passed by ref so one chain can keep counting where the previous one
	/// stopped.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BuildHelperForSingleBelt(Vector3Int curPt, ConveyorBuildInfo buildInfo, int totalCount, ConveyorDefinition machineDef, ref int curCount, ref int curCountWithHeights, ref int numBuilt, bool hasMachineIds, in ConveyorBuildInfo.ChainData chainData, bool forceBuild)
	{
	}

	/// <summary>
	/// forceBuild is passed on to each belt. removeResources decides whether resources are taken
	/// from the builder.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool Build(ConveyorBuildInfo buildInfo, bool removeResources, bool forceBuild)
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsChainable(ConveyorInstance.BeltShape shape)
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateChainData()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PreBuild()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnSwapVariationPress()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnRotate()
	{
	}

	/// <summary>
	/// swapVariant starts the new chain with the next build variation instead of the current one.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartNewChain(bool swapVariant = false)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnCancel()
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate()
	{
	}

	/// <summary>
	/// Drops only the most recent chain and keeps earlier ones in the build.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CancelLastChain()
	{
	}

	/// <summary>
	/// initialPosition and initialRotation give the vertical belt's base. The end point is placed
	/// relative to them.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndForVerticalBelt(int beltDataIndex, Vector3Int initialPosition, int initialRotation)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndForCurrentChain()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3Int GetTargetEndPt()
	{
		return default(Vector3Int);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckForIntersect(Vector3Int pos)
	{
		return default(bool);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetDirectionFromFacing(Vector3Int fwd)
	{
		return default(int);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndPoint(Vector3Int point)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetLineRendererXfm(Vector3Int forwardDir, int numConveyors, Vector3Int chainStartPoint)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshResourceUsageCount()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateStartPoint(Vector3 placementPosition)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo)
	{
		return default(bool);
	}
}
