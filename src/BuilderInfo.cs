/*
 * Describes one buildable kind of machine or structure as a serialized resource. It holds
 * editor-set data for variants, size, ports, inventory, snapping, power and build timing, plus
 * runtime fields that are not serialized. Per-variant accessors look up a value by variation index
 * and fall back to one shared value when the per-variant list does not accept that index.
 * GetBuilder picks the placement builder from the PBuilderManager singleton, first by build mode
 * and then by builderType. Concrete subclasses supply the machine type, building, rotating,
 * variant changes and construction from a save through the abstract members.
 */
using Generators;
using UnityEngine;
using System;
using System.Collections.Generic;
using NaughtyAttributes;

/// <summary>
/// Abstract: each subclass provides the machine type, the machine list, grid info setup, unbuilt
/// hologram data, and building from scratch, from a save and by replacement.
/// </summary>
public abstract class BuilderInfo : ResourceInfo
{
	/// <summary>
	/// Selects which procedural builder GetBuilder returns once the build mode falls to its default
	/// branch. MachineInstanceDefaultBuilder has no case there, so it ends at the general machine
	/// instance builder.
	/// </summary>
	public enum BuilderType
	{
		ConveyorBuilder,
		DrillBuilder,
		FloorBuilder,
		MachineInstanceDefaultBuilder,
		MassTransitBuilder,
		ResearchCoreBuilder,
		StairsBuilder,
		WaterWheelBuilder,
		HighVoltageCableBuilder,
		PowerGeneratorBuilder,
		ExplosiveBuilder,
		StructureBuilder,
		MultiPlaceBuilder
	}

	/// <summary>
	/// Each mode is a single bit, so buildModes can hold several allowed modes at once. GetBuilder
	/// matches only exact single values, so None, Default or any combined value goes to the
	/// builderType choice.
	/// </summary>
	[Flags]
	public enum BuildMode
	{
		None = 0,
		Default = 1,
		HorizontalPlane = 2,
		HorizontalLine = 4,
		VerticalPlane = 8,
		VerticalLine = 16,
		DiagonalPlane = 32,
		DiagonalLine = 64,
		HorizontalLineForcedX = 128,
		HorizontalLineForcedZ = 256
	}

	/// <summary>
	/// Bit flags, so a mask such as allowedObjectTypes can hold several types. CeilingDeco sits at
	/// 0x400000, out of sequence after Ceiling, but it is still a distinct bit.
	/// </summary>
	[Flags]
	public enum SnapObjectType
	{
		None = 0,
		Floor = 1,
		Wall = 2,
		Pillar = 4,
		Beam = 8,
		Rail = 0x10,
		Stairs = 0x20,
		Ramp = 0x40,
		AngledSupportUp = 0x80,
		AngleSupportDown = 0x100,
		Catwalk = 0x200,
		Arch = 0x400,
		Gate = 0x800,
		WallDeco = 0x1000,
		FloorDeco = 0x2000,
		Ceiling = 0x4000,
		CeilingDeco = 0x400000,
		WallCapHorizontalTop = 0x8000,
		WallCapHorizontalBot = 0x10000,
		WallCapVertical = 0x20000,
		WallCapCornerTop = 0x40000,
		WallCapCornerBot = 0x80000,
		WallCutawayTop = 0x100000,
		WallCutawayBot = 0x200000,
		PerfectSquare = 0x800000,
		// Names the base-building conditions use.
		Platform = Floor,
		Roof = Ceiling,
		/// <summary>
		/// ~0 is -1 with every bit set, so a mask of All matches any type, including bits that have
		/// no name.
		/// </summary>
		All = ~0
	}

	/// <summary>
	/// Per-variant display and gating data, indexed by variation index. GetIcon and GetDisplayName
	/// read name and icon from here whenever the array is not empty.
	/// </summary>
	[Serializable]
	public struct VariationData
	{
		public string name;

		public Sprite icon;

		public bool requireScan;

		[Tooltip("Redacted variants and their assets should not be included in the game AT ALL.\nSet during baking process.")]
		public bool isRedacted;

		/// <summary>
		/// IsVariantAvailable reports a variant's availability straight from this unlock's
		/// GetIsUnlocked.
		/// </summary>
		public Unlock requiredUnlock;

		// A hidden (easter egg) variant, named by the unknown name.
		public bool egg;
	}

	/// <summary>
	/// An id no builder has, e.g. for a machine with nothing to build.
	/// </summary>
	public const int TYPE_INVALID = -1;

	/// <summary>
	/// A variant as a built model: the builder info it is built from and the one it belongs to.
	/// Variants share their builder info, so both are this one.
	/// </summary>
	public class VariantModel
	{
		public BuilderInfo type;

		public BuilderInfo BaseType;

		/// <summary>
		/// GetModelOfVariant checks this against numVariations before it builds a model.
		/// </summary>
		public int variationIndex;
	}

	/// <summary>
	/// Index of this building among the building models (what inserters report they give to or
	/// take from).
	/// </summary>
	public int modelIndex;

	/// <summary>
	/// The variant picked for the next build.
	/// </summary>
	[NonSerialized]
	public int variantIndex;

	/// <summary>
	/// Backing field for transform, which creates it on first read. NonSerialized, so it starts
	/// null after loading and a new GameObject is made on the next access.
	/// </summary>
	[NonSerialized]
	Transform _transform;

	[NonSerialized]
	public int indexAmongMyType;

	[NonSerialized]
	public bool updatedMaterialProps;

	[NonSerialized]
	public Matrix4x4[] runtimeWorldMatrices;

	public BakedMachineData bakedData;

	[NonSerialized, ReadOnly]
	public int buildableUID;

	[Header("Overlay Settings")]
	public bool useOverlayMode;

	public bool useOverlayIcon;

	public float overlayBillboardScale;

	public float overlayBillboardHeight;

	[Header("Light Settings")]
	public float minLightDistance;

	public float maxLightDistance;

	[Header("Audio")]
	public float audioRange;

	public MachineFMODSource[] audioSources;

	public List<bool> isOneShot;

	/// <summary>
	/// When false, numVariations is 1 whatever variationData's length is, and that count bounds
	/// GetModelOfVariant and GetVariationIndex.
	/// </summary>
	[Header("Variations")]
	public bool hasVariations;

	/// <summary>
	/// GetIcon and GetDisplayName test only this array's length, not hasVariations, so a filled
	/// array is used even when hasVariations is false.
	/// </summary>
	public VariationData[] variationData;

	public VariationData[] Variations => variationData;

	[NonSerialized]
	public bool[] colliderVariationFlags;

	public bool[][] lightVariationMask;

	/// <summary>
	/// Integer size; uses180Rotations depends on this field alone, not on the variant.
	/// </summary>
	[Header("Size Settings")]
	public Vector3Int dimensions;

	public ProceduralObject.MachineSizeCategory sizeCategory;

	public ModifyOperationData[] voxelFootprintData;

	public VariationIndex[] voxelFootprintVariationIndices;

	[Header("Inventory")]
	public List<Vector2Int> inventorySizes;

	public List<PortInfo> ports;

	public Vector2Int invSizeOutput;

	public Vector2Int invSizeInput;

	public Vector2Int invSizeFuel;

	public Vector2Int invSizeMisc;

	[Header("Visual References")]
	public MachineBasedLogisticsObject rawBuilderPrefab;
	public HologramPreviewData hologramData;
	public PooledBuildEffectData buildEffectData;

	[Header("Build Settings")]
	public BuilderType builderType;
	/// <summary>
	/// May combine several BuildMode bits, unlike the single mode passed to GetBuilder.
	/// </summary>
	public BuildMode buildModes;
	public int maxNumOverlappingVoxels;
	public bool sinkInTerrain;
	public int maxMultiplaceRange;
	/// <summary>
	/// CanBeReplaced is true for every group except ReplaceGroup.None.
	/// </summary>
	public ReplaceGroup replaceGroup;

    [Header("Snap Settings")]
	public FaceSnapDataProfile faceSnapDataProfile;

	/// <summary>
	/// Optional per-variant overrides. GetFaceSnapDataProfile uses the shared faceSnapDataProfile
	/// for any index this list does not accept.
	/// </summary>
	public List<FaceSnapDataProfile> faceSnapVariations;

	public bool alignToTerrain;

	/// <summary>
	/// Stored unrotated. GetRotatedOffsetFromBottomCenter turns it by the caller's current rotation
	/// and dims.
	/// </summary>
	[SerializeField]
	public Vector3 offsetFromBottomCenter;

	public int snapRotationCheckOffset;

	[Tooltip("Only applies to machine snapping, is ignored for face snapping.")]
	public bool snapToBottomWhenNoGroundBelow;

	public float buildDuration;

	public SnapObjectType objectType;

	/// <summary>
	/// The object types counted as built of this kind; All counts every type.
	/// </summary>
	public SnapObjectType allowedObjectTypes;

	public List<SnapObjectType> objectTypeVariations;

	public float buildDurationLog;

	public bool useCustomSnapBox;

	public Vector3[] customSnapBoxData;

	public SnapBoxEdge rampRemovedEdge;

	public List<SnapBoxEdge> rampRemovedEdgeVariations;

	[Header("Misc")]
	public bool canBeInfected;

	public int numInfectionsToSpawn;

	[Header("Power")]
	public bool isPowered;

	public int kWPowerConsumption;

	public int machineTier;

	public int gridClearance;

	/// <summary>
	/// Read through amountPerUnitPrice, which replaces values that are not positive.
	/// </summary>
	[SerializeField]
	public float _amountPerUnitPrice;

	[Space(10f)]
	public Texture2D[] crossSectionAtlas;

	/// <summary>
	/// Count of selectable variants: the variationData length when hasVariations is set, otherwise
	/// 1, so a builder without variants still has variant 0. With hasVariations true and an empty
	/// array the count is 0, and no index is valid.
	/// </summary>
	public int numVariations
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			if (hasVariations)
			{
				return variationData.Length;
			}
			return 1;
		}
	}

	/// <summary>
	/// The index is not checked against numVariations. It must lie inside variationData, which is
	/// read even when hasVariations is false.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool IsVariantAvailable(int index)
	{
		return variationData[index].requiredUnlock.GetIsUnlocked();
	}

	/// <summary>
	/// Falls back to the base icon only when variationData is empty. Otherwise variationIndex must
	/// index the array; for example, index 2 with three entries returns the third entry's icon.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public Sprite GetIcon(int variationIndex)
	{
		if (variationData.Length == 0)
		{
			return icon;
		}
		return variationData[variationIndex].icon;
	}

	/// <summary>
	/// Same fallback as GetIcon. With no variation entries it returns the name member, not the
	/// displayName that PrefabFriendlyName uses.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public string GetDisplayName(int variationIndex)
	{
		if (variationData.Length == 0)
		{
			return name;
		}
		return variationData[variationIndex].name;
	}

	/// <summary>
	/// Forwards to the subclass's GetInstanceType on each read.
	/// </summary>
	public MachineTypeEnum machineType => GetInstanceType();

	/// <summary>
	/// Where a machine of this kind was last built; made on first use.
	/// </summary>
	public Transform transform
	{
		// Unity's overloaded null check also treats a destroyed object as null, so a destroyed
		// transform is replaced by a new GameObject named after this builder.
		get
		{
			if (_transform == null)
				_transform = new GameObject(name).transform;
			return _transform;
		}
	}

	/// <summary>
	/// The model of variant variationIndex, null for a variant this builder does not have.
	/// </summary>
	public VariantModel GetModelOfVariant(int variationIndex)
	{
		// Example: with hasVariations false, numVariations is 1, so only index 0 gives a model,
		// and -1 or 1 give null.
		if (variationIndex < 0 || variationIndex >= numVariations)
			return null;
		// A new object is made on each call.
		return new VariantModel { type = this, BaseType = this, variationIndex = variationIndex };
	}

	/// <summary>
	/// The first instance of this buildable item: the builder info itself, as its variants share it.
	/// </summary>
	public BuilderInfo GetFirstInstance()
	{
		return this;
	}

	/// <summary>
	/// The variation index of the variant at position i, -1 for one out of range.
	/// </summary>
	public int GetVariationIndex(int i)
	{
		// Returns the index unchanged when it is in range. With three variants, 2 gives 2 and 3
		// gives -1.
		return i >= 0 && i < numVariations ? i : -1;
	}

	public abstract MachineTypeEnum GetInstanceType();

	// The quest labels' name for the machine: its display name.
	public string PrefabFriendlyName() => displayName;
	public abstract void RotateBy(GenericMachineInstanceRef instanceRef, int amount);
	public abstract bool CanChangeVariant(GenericMachineInstanceRef instanceRef);

	public abstract void ChangeVariant(GenericMachineInstanceRef instanceRef, int variationIndex);
	/// <summary>
	/// variationIndex defaults to -1, the same default InitGridInfo takes. The subclass decides
	/// what -1 means.
	/// </summary>
	public abstract GenericMachineInstanceRef BuildGenericHelper(int rotation, Vector3Int gridMinInt, uint machineId, bool forceBuild = false, bool ignoreVoxels = false, int variationIndex = -1);

	public abstract IMachineList GetMachineList();

	public abstract void InitGridInfo(ref GridInfo gridInfo, int variationIndex = -1, bool initMatrices = true);

	public abstract StreamedHologramData GenerateUnbuiltHologramData();
	public abstract GenericMachineInstanceRef BuildGenericInstanceFromSave(in SaveState.BuildableSaveData saveData);

	public abstract GenericMachineInstanceRef BuildReplace(GenericMachineInstanceRef machineToReplace, BuilderInfo replacementBuilderInfo, uint replacementMachineId, int replacementVariationIndex);

	public MachineBasedLogisticsObject builderPrefab
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			return rawBuilderPrefab;
		}
	}

	public bool uses180Rotations
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			return !dimensions.AllDimsOdd();
		}
	}

	/// <summary>
	/// Uses the per-variant override when faceSnapVariations accepts varIndex under IsIndexValid,
	/// otherwise the shared faceSnapDataProfile. GetObjectType and GetRampRemovedEdge follow the
	/// same rule, each with its own list and shared default.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public FaceSnapDataProfile GetFaceSnapDataProfile(int varIndex)
	{
		if (faceSnapVariations.IsIndexValid(varIndex))
		{
			return faceSnapVariations[varIndex];
		}
		return faceSnapDataProfile;
	}

	/// <summary>
	/// Rotates with the rotation and dims held in the caller's GridInfo, not with this builder's
	/// dimensions, so that grid info must already describe the placement being made.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public Vector3 GetRotatedOffsetFromBottomCenter(ref GridInfo curGridInfo)
	{
		return RotationUtility.RotateWithDims(offsetFromBottomCenter, curGridInfo.curRot, curGridInfo.dims);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public SnapObjectType GetObjectType(int varIndex)
	{
		if (objectTypeVariations.IsIndexValid(varIndex))
		{
			return objectTypeVariations[varIndex];
		}
		return objectType;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public SnapBoxEdge GetRampRemovedEdge(int varIndex)
	{
		if (rampRemovedEdgeVariations.IsIndexValid(varIndex))
		{
			return rampRemovedEdgeVariations[varIndex];
		}
		return rampRemovedEdge;
	}

	/// <summary>
	/// Values that are not positive read as 1. For example, an unset 0 gives 1, -2 gives 1 and 0.5
	/// gives 0.5.
	/// </summary>
	public float amountPerUnitPrice
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			if (_amountPerUnitPrice <= 0f)
			{
				return 1f;
			}
			return _amountPerUnitPrice;
		}
	}

	/// <summary>
	/// The mode is matched as an exact value. The three horizontal line modes share one builder,
	/// and Default, None or any combined flags go to the builderType switch below.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public virtual ProceduralBuilder GetBuilder(BuildMode mode = BuildMode.Default)
	{
		switch (mode)
		{
			case BuildMode.HorizontalPlane:
				return PBuilderManager.instance.HorizontalPlaneBuilder;
			case BuildMode.HorizontalLine:
			case BuildMode.HorizontalLineForcedX:
			case BuildMode.HorizontalLineForcedZ:
				return PBuilderManager.instance.HorizontalLineBuilder;
			case BuildMode.VerticalPlane:
				return PBuilderManager.instance.VerticalPlaneBuilder;
			case BuildMode.VerticalLine:
				return PBuilderManager.instance.VerticalLineBuilder;
			case BuildMode.DiagonalPlane:
				return PBuilderManager.instance.DiagonalPlaneBuilder;
			case BuildMode.DiagonalLine:
				return PBuilderManager.instance.DiagonalLineBuilder;
			default:
				// Each builder type maps to its own PBuilderManager builder. DrillBuilder maps to
				// the drill overlap builder and ResearchCoreBuilder to the research lab builder;
				// any type without a case gets the machine instance builder.
				switch (builderType)
				{
					case BuilderType.ConveyorBuilder:
						return PBuilderManager.instance.ConveyorBuilder;
					case BuilderType.WaterWheelBuilder:
						return PBuilderManager.instance.WaterWheelBuilder;
					case BuilderType.DrillBuilder:
						return PBuilderManager.instance.DrillOverlapBuilder;
					case BuilderType.StairsBuilder:
						return PBuilderManager.instance.StairsBuilder;
					case BuilderType.FloorBuilder:
						return PBuilderManager.instance.FloorBuilder;
					case BuilderType.MassTransitBuilder:
						return PBuilderManager.instance.MassTransitNodesBuilder;
					case BuilderType.ResearchCoreBuilder:
						return PBuilderManager.instance.ResearchLabBuilder;
					case BuilderType.HighVoltageCableBuilder:
						return PBuilderManager.instance.HighVoltageCableBuilder;
					case BuilderType.PowerGeneratorBuilder:
						return PBuilderManager.instance.PowerGeneratorBuilder;
					case BuilderType.ExplosiveBuilder:
						return PBuilderManager.instance.ExplosiveBuilder;
					case BuilderType.StructureBuilder:
						return PBuilderManager.instance.StructureBuilder;
					case BuilderType.MultiPlaceBuilder:
						return PBuilderManager.instance.MultiPlaceBuilder;
					default:
						return PBuilderManager.instance.MachineInstanceBuilder;
				}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool CanBeReplaced()
	{
		return replaceGroup != ReplaceGroup.None;
	}

	/// <summary>
	/// Defaults for subclasses: no interact action, a null interact string and no HUD prompt.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public virtual void InteractAction()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public virtual string GetInteractString()
	{
		return null;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public virtual bool ShowInteractHudPrompt()
	{
		return false;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public virtual bool ShouldTieIdleAudioWithIsOnState()
	{
		return false;
	}

	/// <summary>
	/// Every builder info counts as buildable, overriding the base resource's answer.
	/// </summary>
	public override bool buildable => true;
}
