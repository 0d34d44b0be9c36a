/*
 * Lets the player lay conveyor belts as a sequence of chains. Cursor input feeds UpdateStartPoint
 * and UpdateEndPoint. UpdateEndForCurrentChain rebuilds the current chain's temporary belts in
 * beltDatas, starting at the cursor or at the previous chain's output, and sets canBuildHere.
 * OnUpdate, throttled by CHAIN_REFRESH_INTERVAL, refreshes the chain, its cost and the per-shape
 * hologram previews. On a build press with a chain started, UpdateChainData packs beltDatas into
 * ConveyorBuildInfo runs, the static Build places each belt and charges the inventory, and
 * PostBuild prepares the next chain. chainIndices stores the beltDatas index at which each started
 * chain begins.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using NaughtyAttributes;
using UnityEngine;

[Serializable]
public class ConveyorBuilder : ProceduralBuilder
{
	/// <summary>
	/// The order matters. SwapVariation cycles by integer value and skips every value from
	/// Vertical_Belt_Up on while vertical belts are locked. NumBuildVariations is the count, not a
	/// variant.
	/// </summary>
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
	/// Pools hologram previews per belt shape, so a chain that changes length reuses previews
	/// before creating new ones. The builder keeps one of these for the local chain and one per
	/// remote netId.
	/// </summary>
	public class BeltPreviewCollection
	{
		/// <summary>
		/// Shapes are used as indices into arrays of this size, so every BeltShape value must be
		/// below it.
		/// </summary>
		public const int NUM_TYPES = 7;

		public List<BeltPreview>[] perTypeList;

		public int[] perTypeCount;

		public string netId;

		public bool isValidBuild;

		public bool hasInventory;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ClearAll()
		{
			// Nothing has been created yet, so there is nothing to hide.
			if (perTypeList == null)
				return;
			for (int t = 0; t < NUM_TYPES; t++)
			{
				foreach (var preview in perTypeList[t])
					preview.Clear();
				perTypeCount[t] = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(in TempBeltData[] data, int numBelts)
		{
			if (perTypeList == null)
			{
				perTypeList = new List<BeltPreview>[NUM_TYPES];
				for (int t = 0; t < NUM_TYPES; t++)
					perTypeList[t] = new List<BeltPreview>();
				perTypeCount = new int[NUM_TYPES];
			}
			// The counts restart at zero and end up as the number of previews in use for each
			// shape.
			Array.Clear(perTypeCount, 0, NUM_TYPES);
			// Invalid placement outranks a shortage, so a chain that is both blocked and
			// unaffordable shows as Invalid.
			var mode = !isValidBuild ? StreamedHologramData.MaterialType.Invalid : hasInventory ? StreamedHologramData.MaterialType.Default : StreamedHologramData.MaterialType.OutOfInventory;
			for (int i = 0; i < numBelts; i++)
			{
				var belt = data[i];
				var list = perTypeList[(int)belt.shape];
				// The postfix increment gives this belt the next free slot of its shape and counts
				// it at the same time.
				int index = perTypeCount[(int)belt.shape]++;
				if (index < list.Count)
				{
					list[index].Update(belt.pos, belt.rot, belt.shape, belt.topYawRot, belt.verticalHeight, belt.inputBottom, belt.showTopCap, mode);
					continue;
				}
				// A new preview is made only when that shape's pool has no unused entry left.
				var preview = new BeltPreview { myDefType = GetBeltDefinition() };
				preview.Init(belt.pos, belt.rot, belt.shape, belt.topYawRot, belt.verticalHeight, belt.inputBottom, belt.showTopCap, mode);
				list.Add(preview);
			}
			// Previews past the counts are hidden until a longer chain needs them again.
			for (int t = 0; t < NUM_TYPES; t++)
				for (int i = perTypeCount[t]; i < perTypeList[t].Count; i++)
					perTypeList[t][i].Clear();
		}
	}

	/// <summary>
	/// Wraps the hologram for one temporary belt. Init must run before Update or Clear, since both
	/// use myInst.
	/// </summary>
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
			myInst.AbandonHologramPreview();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Init(in Vector3Int newLoc, int newRot, ConveyorInstance.BeltShape shape, int topYawRot, int verticalHeight, bool inputBottom, bool showTopCap, StreamedHologramData.MaterialType canBuild)
		{
			myInst = (ConveyorHologramData)myDefType.GenerateUnbuiltHologramData();
			Update(newLoc, newRot, shape, topYawRot, verticalHeight, inputBottom, showTopCap, canBuild);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(in Vector3Int newLoc, int newRot, ConveyorInstance.BeltShape shape, int topYawRot, int verticalHeight, bool inputBottom, bool showTopCap, StreamedHologramData.MaterialType canBuild)
		{
			loc = newLoc;
			rotation = newRot;
			mode = canBuild;
			this.topYawRot = topYawRot;
			this.verticalHeight = verticalHeight;
			this.inputBottom = inputBottom;
			this.showTopCap = showTopCap;
			myInst.curShape = shape;
			myInst.topYawRot = topYawRot;
			myInst.verticalHeight = verticalHeight;
			myInst.inputBottom = inputBottom;
			myInst.showTopCap = showTopCap;
			// Converts grid coordinates to world space.
			myInst.position = (Vector3)newLoc * GameLimits.gridElementSize;
			myInst.rotation = Quaternion.Euler(0f, newRot, 0f);
			myInst.GetNewHologramPreview();
			// The material type is set on the prefab's BeltShapeVisuals, which is where
			// GetHologramMaterial reads it.
			myInst.conveyorPrefab.GetComponentInChildren<BeltShapeVisuals>().currentMaterialType = canBuild;
		}
	}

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

	[Space(10f)]
	public TempBeltData[] beltDatas;

	public int totalResUnitsToUse;

	public int curBeltCount;

	public int lastRotation;

	public List<int> chainIndices;

	public List<Vector3Int> DEBUG_tempGrid;

	public List<int> DEBUG_heights;

	/// <summary>
	/// Filled during validation to catch a chain that visits the same voxel twice.
	/// </summary>
	public readonly HashSet<Vector3Int> tempGridPositions = new HashSet<Vector3Int>();

	public List<GenericMachineInstanceRef> _neighborsList;

	public readonly BeltPreviewCollection curBeltPreviews = new BeltPreviewCollection();

	/// <summary>
	/// Keyed by the remote player's netId.
	/// </summary>
	public readonly Dictionary<string, BeltPreviewCollection> networkVisuals = new Dictionary<string, BeltPreviewCollection>();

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

	public readonly float FULL_REFRESH_INTERVAL = 0.5f;

	/// <summary>
	/// Minimum number of seconds between OnUpdate refreshes.
	/// </summary>
	public readonly float CHAIN_REFRESH_INTERVAL = 0.1f;

	public int _currentVerticalHeight;

	public int _currentVerticalEndPointYawRot;

	public int _currentVerticalTopYawRot;

	public bool _verticalInputIsBottom;

	/// <summary>
	/// Even a belt whose target is at its own height is two voxels tall. A height difference of 0
	/// gives 1, which is raised to 2.
	/// </summary>
	public const int BELT_VERTICAL_MIN_HEIGHT = 2;

	public bool _resetEndPointRotation;

	public Vector3 _bottomCenterOffset;

	public Vector3Int _currentVerticalInitialPos;

	public int _currentVerticalInitialRot;

	/// <summary>
	/// False while only the start follows the cursor; true once a chain has been started.
	/// </summary>
	[NonSerialized]
	public bool useEndPoint;

	public ConveyorVariation _prevBuildVariation;

	public bool _isNeighboringHub;

	public GridInfo tempGridInfo;

	public ConveyorVariation _currentBuildVariation
	{
		// The variant picked on the belt's builder info.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return (ConveyorVariation)GetBeltDefinition().variantIndex;
		}
	}

	public bool _isBuildingSingleVerticalBelt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _currentBuildVariation == ConveyorVariation.Vertical_Belt_Up || _currentBuildVariation == ConveyorVariation.Vertical_Belt_Down;
		}
	}

	public bool _isBuildingHorizontalBelt
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _currentBuildVariation == ConveyorVariation.Horizontal_Belt || _currentBuildVariation == ConveyorVariation.Horizontal_Belt_No_Down_Ramps;
		}
	}

	public bool _verticalBeltsUnlocked
	{
		// Vertical belts are a variant; a variant with an unlock waits for it.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			var def = GetBeltDefinition();
			int index = (int)ConveyorVariation.Vertical_Belt_Up;
			// True when the definition has no variants, has no entry for the vertical variant, has
			// an entry with no unlock requirement, or reports that variant as available.
			return !def.hasVariations || def.variationData.Length <= index || def.variationData[index].requiredUnlock == null || def.IsVariantAvailable(index);
		}
	}

	public override int currentNumUnits
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return totalResUnitsToUse;
		}
	}

	public override bool allowSnapping
	{
		// Belts follow the grid; they do not snap to faces.
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	public override bool hasVariations
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return true;
		}
	}

	public override bool showSwapVariationsPrompts
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return true;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnReset()
	{
		// Back to a single belt following the cursor.
		if (beltDatas == null || beltDatas.Length == 0)
			beltDatas = new TempBeltData[16];
		// Dropping chainIndices discards every started chain.
		chainIndices = new List<int>();
		useEndPoint = false;
		curBeltCount = 0;
		totalResUnitsToUse = 0;
		tempGridPositions.Clear();
		curBeltPreviews.ClearAll();
		SendEmptyBeltData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnShow()
	{
		OnReset();
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnBuildPress()
	{
		// The first press fixes the start of the chain, the next builds it.
		if (!useEndPoint)
		{
			StartNewChain();
			return false;
		}
		// The cost is counted again right here, since the cursor may have moved after the last
		// throttled update.
		RefreshResourceUsageCount();
		if (!canBuildHere || !curBeltPreviews.hasInventory)
			return false;
		// PreBuild packs the runs and hides the previews. PostBuild then resets the builder
		// whether or not anything was placed.
		PreBuild();
		bool built = Build(beltBuildInfo, true, false);
		PostBuild();
		return built;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void UpdatePlaceableInstanceVisibility(bool shouldShow, BuilderInfo info, ref StreamedHologramData curHolo)
	{
		// The chain's own previews stand in for the single placement hologram.
		curHolo?.AbandonHologramPreview();
		if (!shouldShow)
			curBeltPreviews.ClearAll();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CreateNewInstance(BuilderInfo newType)
	{
		OnReset();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void CleanupInstance(ref StreamedHologramData oldHolo)
	{
		oldHolo?.AbandonHologramPreview(true);
		oldHolo = null;
		curBeltPreviews.ClearAll();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SendTempBeltData()
	{
		// A one-host session has no other player to send the ghost chain to.
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearTempBelts(string networkID)
	{
		// Hides and forgets that player's previews; an unknown id is ignored.
		if (networkVisuals.TryGetValue(networkID, out var previews))
		{
			previews.ClearAll();
			networkVisuals.Remove(networkID);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SendEmptyBeltData()
	{
		// A one-host session has no other player to send the empty chain to.
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ClearAllNetworkBeltPreviews()
	{
		foreach (var previews in networkVisuals.Values)
			previews.ClearAll();
		networkVisuals.Clear();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateNetworkTempBelts(TempConveyorInfo info)
	{
		// Zero belts means the remote player has no chain, so their previews go away.
		if (info.numBelts == 0)
		{
			ClearTempBelts(info.netId);
			return;
		}
		if (!networkVisuals.TryGetValue(info.netId, out var previews))
			networkVisuals[info.netId] = previews = new BeltPreviewCollection { netId = info.netId };
		previews.isValidBuild = info.isValidBuild;
		previews.hasInventory = info.hasInventory;
		previews.Update(info.beltData, info.numBelts);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override BuildMachineAction GenerateNetworkData()
	{
		// The runs are packed first so the action matches the current beltDatas. The info is
		// cloned so later edits to beltBuildInfo do not change the action.
		UpdateChainData();
		return new BuildMachineAction { buildInfo = beltBuildInfo.Clone() };
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool BuildFromNetworkData(NetworkBuildInfo buildInfo, bool forceBuild)
	{
		// Info of any other type returns false without building.
		return buildInfo is ConveyorBuildInfo beltInfo && Build(beltInfo, false, forceBuild);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static MachineInstanceDefaultBuilder.UpdateInstanceFunc<ConveyorInstance> CreateInitFunction(ConveyorInstance.BeltShape shape, int numBelts, int beltIndex, int beltIndexWithHeights, bool buildBackwards, int verticalHeight, int topYawRot, bool inputIsBottom)
	{
		// The lambda captures these values and writes them onto the belt once the machine exists.
		return (ref ConveyorInstance inst) =>
		{
			inst.numBelts = numBelts;
			inst.beltIndex = beltIndex;
			inst.beltIndexWithHeights = beltIndexWithHeights;
			inst.buildBackwards = buildBackwards;
			inst.verticalHeight = verticalHeight;
			inst.topYawRot = topYawRot;
			inst.inputBottom = inputIsBottom;
			inst.SetBeltShape(shape, true);
		};
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static GenericMachineInstanceRef BuildImmediate(ConveyorBuildInfo buildInfo)
	{
		// Built at once, whatever stands there, without taking belts from anyone; returns the first belt.
		if (!Build(buildInfo, false, true))
			return default;
		// This line is reached only when Build placed a belt, so chainData has a first run.
		return ConveyorInstance.BeltAt(GetBeltDefinition(), buildInfo.chainData[0].start);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void BuildHelperForSingleBelt(Vector3Int curPt, ConveyorBuildInfo buildInfo, int totalCount, ConveyorDefinition machineDef, ref int curCount, ref int curCountWithHeights, ref int numBuilt, bool hasMachineIds, in ConveyorBuildInfo.ChainData chainData, bool forceBuild)
	{
		// The counters are read before they advance, so indices start at 0. For a run of two
		// straight belts followed by a height-3 vertical belt, beltIndex is 0, 1, 2 and
		// beltIndexWithHeights is 0, 1, 2, ending at 5.
		var init = CreateInitFunction(chainData.shape, totalCount, curCount, curCountWithHeights, buildInfo.isReversed, chainData.height, chainData.topYawRot, chainData.inputBottom);
		// Both counters advance even if placement fails, so later belts keep their positions in
		// the chain.
		curCount++;
		curCountWithHeights += chainData.shape == ConveyorInstance.BeltShape.Vertical ? Mathf.Abs(chainData.height) : 1;
		var built = machineDef.BuildGenericHelper(chainData.rotation, curPt, GenericMachinePlopper.GetNextIDForInstance(), forceBuild);
		// A failed placement is neither initialized nor counted in numBuilt.
		if (!built.IsValid)
			return;
		ref var belt = ref ConveyorInstance.Belt(built);
		// The captured shape and height data are written before RefreshShape runs, so the refresh
		// sees them.
		init(ref belt);
		belt.RefreshShape(true);
		if (buildInfo.autoHubsEnabled)
			belt.TryAutoCreateHub();
		numBuilt++;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool Build(ConveyorBuildInfo buildInfo, bool removeResources, bool forceBuild)
	{
		var machineDef = GetBeltDefinition();
		int totalCount = buildInfo.GetQuantityToBuild();
		var inventory = PlayerInventory.Instance;
		// The whole cost, heights included, is checked before anything is placed.
		if (removeResources && inventory.playerInventory.GetResourceCount(machineDef.uniqueID) < totalCount)
			return false;
		int curCount = 0;
		int curCountWithHeights = 0;
		int numBuilt = 0;
		foreach (var chain in buildInfo.chainData)
		{
			var pt = chain.start;
			for (int i = 0; i < chain.count; i++)
			{
				BuildHelperForSingleBelt(pt, buildInfo, totalCount, machineDef, ref curCount, ref curCountWithHeights, ref numBuilt, false, chain, forceBuild);
				// The next belt goes where this one outputs; ramps and vertical belts change y.
				pt = ConveyorInstance.GetOutputPosition(pt, chain.rotation, chain.shape, chain.height, chain.topYawRot);
			}
		}
		// Only the belts that went up are paid for; a vertical belt costs its height.
		if (removeResources && numBuilt > 0)
			inventory.TakeResourceFromInventory(machineDef.uniqueID, numBuilt == curCount ? totalCount : numBuilt);
		return numBuilt > 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static bool IsChainable(ConveyorInstance.BeltShape shape)
	{
		// Straight belts and ramps repeat along a run; turns, hubs and vertical belts stand alone.
		return shape == ConveyorInstance.BeltShape.Straight || shape == ConveyorInstance.BeltShape.Up || shape == ConveyorInstance.BeltShape.Down;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateChainData()
	{
		beltBuildInfo ??= new ConveyorBuildInfo();
		beltBuildInfo.chainData = new List<ConveyorBuildInfo.ChainData>();
		beltBuildInfo.isReversed = isReversed;
		beltBuildInfo.ownerID = Player.instance.networkedPlayer.username;
		// The first belt never compares against this value, because chains is empty at that point.
		var nextPos = Vector3Int.zero;
		for (int i = 0; i < curBeltCount; i++)
		{
			var belt = beltDatas[i];
			var chains = beltBuildInfo.chainData;
			// A belt that carries on a run of its own shape and rotation joins it.
			if (chains.Count > 0 && IsChainable(belt.shape) && chains[^1].shape == belt.shape && chains[^1].rotation == belt.rot && nextPos == belt.pos)
			{
				var run = chains[^1];
				run.count++;
				// ChainData is a struct, so the changed copy has to be written back.
				chains[^1] = run;
			}
			else
			{
				chains.Add(new ConveyorBuildInfo.ChainData { rotation = belt.rot, shape = belt.shape, start = belt.pos, count = 1, height = belt.verticalHeight, topYawRot = belt.topYawRot, inputBottom = belt.inputBottom });
			}
			nextPos = ConveyorInstance.GetOutputPosition(belt.pos, belt.rot, belt.shape, belt.verticalHeight, belt.topYawRot);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PreBuild()
	{
		UpdateChainData();
		curBeltPreviews.ClearAll();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostBuild()
	{
		// The next chain starts facing the way this one ended.
		if (curBeltCount > 0)
			lastRotation = beltDatas[curBeltCount - 1].rot;
		myCurrentYawRotation = lastRotation;
		OnReset();
		// The next chain's start belt faces the direction the built chain ended with.
		_initialRotation = lastRotation;
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnSwapVariationPress()
	{
		// Mid-chain a new chain starts at the end of this one with the next variant.
		if (useEndPoint)
		{
			StartNewChain(true);
			return;
		}
		SwapVariation();
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnRotate()
	{
		// A vertical belt turns its top; otherwise the start belt turns until the chain is started.
		if (_isBuildingSingleVerticalBelt)
			_currentVerticalTopYawRot = (_currentVerticalTopYawRot + 90) % 360;
		else if (!useEndPoint)
		{
			myCurrentYawRotation = (myCurrentYawRotation + 90) % 360;
			_initialRotation = myCurrentYawRotation;
			_manuallySetRotationOnFirstBeltInChain = true;
		}
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void StartNewChain(bool swapVariant = false)
	{
		// The belts so far stay; the new chain begins where they end.
		_prevBuildVariation = _currentBuildVariation;
		if (swapVariant)
			SwapVariation();
		// On the first press the chain starts at index 0. After that, a new chain starts after the
		// belts already laid out. The index must be added before useEndPoint is set.
		chainIndices.Add(useEndPoint ? curBeltCount : 0);
		useEndPoint = true;
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool OnCancel()
	{
		// Returns false when no chain has been started.
		if (!useEndPoint)
			return false;
		CancelLastChain();
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void OnUpdate()
	{
		timeSinceLastUpdate += Time.deltaTime;
		if (timeSinceLastUpdate < CHAIN_REFRESH_INTERVAL)
			return;
		timeSinceLastUpdate = 0f;
		UpdateEndForCurrentChain();
		RefreshResourceUsageCount();
		// This runs after the chain refresh and the recount, so canBuildHere and hasInventory are
		// current when the previews pick their material.
		curBeltPreviews.isValidBuild = canBuildHere;
		curBeltPreviews.Update(beltDatas, curBeltCount);
		SendTempBeltData();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void CancelLastChain()
	{
		if (chainIndices.Count == 0)
			return;
		chainIndices.RemoveAt(chainIndices.Count - 1);
		// Cancelling the only chain goes back to a start that follows the cursor.
		useEndPoint = chainIndices.Count > 0;
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndForVerticalBelt(int beltDataIndex, Vector3Int initialPosition, int initialRotation)
	{
		// From the start voxel up (or down) to the target's height, never under the minimum.
		int height = Mathf.Max(BELT_VERTICAL_MIN_HEIGHT, Mathf.Abs(GetTargetEndPt().y - initialPosition.y) + 1);
		// For a start at y 2 and a target at y 5, the height is 4; the Down variant makes it -4.
		if (_currentBuildVariation == ConveyorVariation.Vertical_Belt_Down)
			height = -height;
		_currentVerticalHeight = height;
		// A positive height means items enter at the bottom.
		_verticalInputIsBottom = height > 0;
		_currentVerticalInitialPos = initialPosition;
		_currentVerticalInitialRot = initialRotation;
		// The chain is cut back to its first slot, so the single vertical belt replaces whatever
		// this chain held.
		curBeltCount = beltDataIndex;
		AddTempBelt(new TempBeltData { pos = initialPosition, rot = initialRotation, shape = ConveyorInstance.BeltShape.Vertical, topYawRot = _currentVerticalTopYawRot, verticalHeight = height, inputBottom = _verticalInputIsBottom, showTopCap = true });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndForCurrentChain()
	{
		// The current chain starts at the cursor, or where the previous chain puts its items.
		int first = chainIndices.Count > 0 ? chainIndices[^1] : 0;
		var start = _initialPos;
		int startRot = _initialRotation;
		if (first > 0)
		{
			var last = beltDatas[first - 1];
			start = ConveyorInstance.GetOutputPosition(last.pos, last.rot, last.shape, last.verticalHeight, last.topYawRot);
			// A vertical belt hands over in the direction of its top, so the next chain continues
			// from topYawRot.
			startRot = last.shape == ConveyorInstance.BeltShape.Vertical ? last.topYawRot : last.rot;
		}
		// Only the current chain is rebuilt; entries for earlier chains stay in place.
		curBeltCount = first;
		if (_isBuildingSingleVerticalBelt)
			UpdateEndForVerticalBelt(first, start, startRot);
		else if (_currentBuildVariation == ConveyorVariation.Hub)
			AddTempBelt(new TempBeltData { pos = start, rot = startRot, shape = ConveyorInstance.BeltShape.Hub });
		else
		{
			// Along the longer axis first, then the other; a turn at the corner, ramps on straight
			// stretches while the height differs.
			var target = useEndPoint ? GetTargetEndPt() : start;
			int dx = target.x - start.x;
			int dz = target.z - start.z;
			// Ties go to x. With dx 3 and dz -2, there are 3 steps at yaw 90, then 2 steps at yaw
			// 180, giving 6 belts.
			curAxisIsX = Mathf.Abs(dx) >= Mathf.Abs(dz);
			int yawX = GetDirectionFromFacing(new Vector3Int(Math.Sign(dx), 0, 0));
			int yawZ = GetDirectionFromFacing(new Vector3Int(0, 0, Math.Sign(dz)));
			int firstYaw = curAxisIsX ? yawX : yawZ;
			int secondYaw = curAxisIsX ? yawZ : yawX;
			int firstSteps = curAxisIsX ? Mathf.Abs(dx) : Mathf.Abs(dz);
			int secondSteps = curAxisIsX ? Mathf.Abs(dz) : Mathf.Abs(dx);
			int numBelts = firstSteps + secondSteps + 1;
			// The last belt continues the last direction of travel. When the target is the start,
			// it keeps startRot.
			int finalYaw = secondSteps > 0 ? secondYaw : firstSteps > 0 ? firstYaw : startRot;
			// In the first chain, -1 means the first belt can never be a turn. A continuing chain
			// can turn on its first belt.
			int prevYaw = first > 0 ? startRot : -1;
			var pos = start;
			for (int i = 0; i < numBelts; i++)
			{
				int yaw = i < firstSteps ? firstYaw : i < firstSteps + secondSteps ? secondYaw : finalYaw;
				var shape = ConveyorInstance.BeltShape.Straight;
				if (prevYaw >= 0 && yaw != prevYaw)
					shape = (yaw - prevYaw + 360) % 360 == 90 ? ConveyorInstance.BeltShape.Clockwise : ConveyorInstance.BeltShape.Counterclockwise;
				else if (i < numBelts - 1 && pos.y < target.y)
					shape = ConveyorInstance.BeltShape.Up;
				else if (i < numBelts - 1 && pos.y > target.y && _currentBuildVariation != ConveyorVariation.Horizontal_Belt_No_Down_Ramps)
					shape = ConveyorInstance.BeltShape.Down;
				AddTempBelt(new TempBeltData { pos = pos, rot = yaw, shape = shape });
				// Height and top yaw are 0 because no belt in this loop is vertical.
				pos = ConveyorInstance.GetOutputPosition(pos, yaw, shape, 0, 0);
				prevYaw = yaw;
			}
		}
		// A chain may not cross itself or a belt already built.
		tempGridPositions.Clear();
		// An empty chain cannot be built.
		canBuildHere = curBeltCount > 0;
		for (int i = 0; i < curBeltCount; i++)
			canBuildHere &= !CheckForIntersect(beltDatas[i].pos) && tempGridPositions.Add(beltDatas[i].pos);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public Vector3Int GetTargetEndPt()
	{
		return Vector3Int.RoundToInt(endPoint);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool CheckForIntersect(Vector3Int pos)
	{
		return tempGridPositions.Contains(pos) || ConveyorInstance.BeltAt(GetBeltDefinition(), pos).IsValid;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int GetDirectionFromFacing(Vector3Int fwd)
	{
		// +x gives 90, -x gives 270, -z gives 180, and +z or a zero vector gives 0.
		if (fwd.x > 0)
			return 90;
		if (fwd.x < 0)
			return 270;
		return fwd.z < 0 ? 180 : 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateEndPoint(Vector3Int point)
	{
		endPoint = point;
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetLineRendererXfm(Vector3Int forwardDir, int numConveyors, Vector3Int chainStartPoint)
	{
		var xfm = lineAxis.transform;
		// Converts the grid start to world space.
		xfm.position = (Vector3)chainStartPoint * GameLimits.gridElementSize;
		xfm.rotation = Quaternion.LookRotation(forwardDir);
		// The scale along z stretches the line over numConveyors cells.
		xfm.localScale = new Vector3(1f, 1f, numConveyors);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void RefreshResourceUsageCount()
	{
		UpdateChainData();
		totalResUnitsToUse = beltBuildInfo.GetQuantityToBuild();
		// The comparison uses the cost including heights, the same total Build checks.
		curBeltPreviews.hasInventory = PlayerInventory.Instance.playerInventory.GetResourceCount(GetBeltDefinition().uniqueID) >= totalResUnitsToUse;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SetGridDimensions(Transform dimensionsBox)
	{
		// One voxel per belt.
		dimensionsBox.localScale = Vector3.one * GameLimits.gridElementSize;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UpdateStartPoint(Vector3 placementPosition)
	{
		// The start follows the cursor until the chain is started.
		if (useEndPoint)
			return;
		// Flooring maps any point inside a cell to that cell; 2.7 cells gives 2.
		_initialPos = Vector3Int.FloorToInt(placementPosition / GameLimits.gridElementSize);
		_initialRotation = myCurrentYawRotation;
		UpdateEndForCurrentChain();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool CheckBuildIsValid(ref GridInfo gridInfo)
	{
		tempGridInfo = gridInfo;
		// Validity comes from the last chain refresh, not from gridInfo.
		return canBuildHere;
	}

	// The belt kind in the game data; the builder places that one.
	static ConveyorDefinition GetBeltDefinition()
	{
		return (ConveyorDefinition)GameDefines.instance.resources.Find(res => res is ConveyorDefinition);
	}

	// Appends a belt to the current chain.
	void AddTempBelt(TempBeltData data)
	{
		// This needs a non-empty array, which OnReset ensures, because doubling a length of zero
		// stays zero.
		if (curBeltCount == beltDatas.Length)
			Array.Resize(ref beltDatas, curBeltCount * 2);
		beltDatas[curBeltCount++] = data;
	}

	// The next variant in order; vertical belts only once unlocked.
	void SwapVariation()
	{
		var def = GetBeltDefinition();
		// Hub (2) advances to Vertical_Belt_Up (3), or to 0 while vertical belts are locked.
		// Vertical_Belt_Down (4) wraps to 0.
		int next = ((int)_currentBuildVariation + 1) % (int)ConveyorVariation.NumBuildVariations;
		if (!_verticalBeltsUnlocked && next >= (int)ConveyorVariation.Vertical_Belt_Up)
			next = 0;
		// The variant is stored on the definition, which is where _currentBuildVariation reads it
		// back.
		def.variantIndex = next;
	}
}
