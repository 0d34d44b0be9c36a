/*
 * Holds a hologram preview's authored setup together with its runtime batching state. The
 * inspector-read-only fields describe each renderable (mesh, submesh, matrix, material set), plus
 * an optional point light, mesh variations, axle overrides, HVC connector sets and vertical belt
 * segment sets. The remaining fields keep per-renderable instance collections split by display
 * state, a running count for each state, and property block lists for the build effect. No methods
 * are defined here, so nothing in this type fills these lists or keeps the counts in step with
 * them.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(fileName = "Hologram_", menuName = "Hologram Data")]
public class HologramPreviewData : ScriptableObject
{
	[Header("General")]
	[ReadOnly]
	public bool usePointLight;

	[ReadOnly]
	public Vector3 pointLightPosition;

	[ReadOnly]
	public float pointLightRange;

	[ReadOnly]
	public float pointLightIntensity;

	[Space(10f)]
	[ReadOnly]
	public HologramPreviewData.RenderableData[] renderableData;

	[Space(10f)]
	[ReadOnly]
	public bool useSkips;

	[Header("Mesh Variations")]
	[ReadOnly]
	public HologramPreviewData.MeshVariationSet[] meshVariationSet;

	[Header("Axle Connectors")]
	[ReadOnly]
	public bool useAxleConnectors;

	[ReadOnly]
	public HologramPreviewData.AxleTRSMatrixOverride[] axleTrsMatrixOverrides;

	[Header("HVC")]
	[ReadOnly]
	public bool useHVC;

	[ReadOnly]
	public int[] startHVCConnectorSet;

	[ReadOnly]
	public int[] endHVCConnectorSet;

	[Header("Vertical Belts")]
	[ReadOnly]
	public bool useVerticalBelts;

	[ReadOnly]
	public int[] verticalBeltTopInputSet;

	[ReadOnly]
	public int[] verticalBeltTopOutputSet;

	[ReadOnly]
	public int[] verticalBeltBottomInputSet;

	[ReadOnly]
	public int[] verticalBeltBottomOutputSet;

	[ReadOnly]
	public int[] verticalBeltMiddleUpSet;

	[ReadOnly]
	public int[] verticalBeltMiddleDownSet;

	public const int PROP_BLOCK_ARRAY_SIZE = 1023;

	/// <summary>
	/// Both wrapper objects exist from construction, but their List fields have no initializer and
	/// stay null until something assigns them.
	/// </summary>
	public HologramPreviewData.BuildEffectPropBlockList fixedBuildEffectPropBlockList = new HologramPreviewData.BuildEffectPropBlockList();

	public HologramPreviewData.DynamicBuildEffectPropBlockList dynamicBuildEffectPropBlockList = new HologramPreviewData.DynamicBuildEffectPropBlockList();

	public List<IHologramRenderable> registeredSources;

	public HologramPreviewData.RenderableDataInstanceCollection[] renderableInstances;

	public int defaultCount;

	public int invalidCount;

	public int deconstructCount;

	public int outOfInventoryCount;

	public int fixedBuildEffectCount;

	public int dynamicBuildEffectCount;

	/// <summary>
	/// Holds two lists and a size counter. Nothing in this class keeps size equal to the Count of
	/// either list.
	/// </summary>
	public class BuildEffectPropBlockList
	{
		public List<MaterialPropertyBlock> propBlocks;

		public List<HologramPreviewData.BuildEffectPropBlockData> data;

		public int size;
	}

	/// <summary>
	/// Same shape as BuildEffectPropBlockList, but one level deeper: each outer entry has its own
	/// inner list and its own entry in size. numDataTypes is stored separately from the outer list
	/// lengths.
	/// </summary>
	public class DynamicBuildEffectPropBlockList
	{
		public List<List<MaterialPropertyBlock>> propBlocks;

		public List<List<HologramPreviewData.BuildEffectPropBlockData>> data;

		public List<int> size;

		public int numDataTypes;
	}

	[Serializable]
	public struct AxleTRSMatrixOverride
	{
		public Vector3 position;

		public Quaternion rotation;

		public Vector3 scale;

		public int renderableDataIndex;
	}

	/// <summary>
	/// Every field is an array. Because the struct is not marked Serializable, Unity does not save
	/// it with the asset, and copying the struct copies only the array references.
	/// </summary>
	public struct BuildEffectPropBlockData
	{
		public float[] isErasing;

		public float[] progress;

		public float[] uvRescale;

		public float[] uvOffset;

		public float[] uvBackwards;

		public float[] subchainLength;

		public Vector4[] startPoint;

		public Vector4[] endPoint;
	}

	[Serializable]
	public struct MeshVariationSet
	{
		public int[] renderableInstanceIndices;
	}

	[Serializable]
	public struct RenderableData
	{
		public Matrix4x4 trsMatrix;

		public Mesh mesh;

		public int submeshIndex;

		public HologramMaterialSet materialSet;

		public bool isAxle;

		public bool isEndHVC;

		public HologramPreviewData.VerticalBeltSegment verticalBeltSegment;
	}

	/// <summary>
	/// Each display state stores its matrices as a list of lists, and its Count, ArrayCount and
	/// active ArrayCount values are plain ints that do not follow the lists' Count. Axle, HVC end
	/// and the four end vertical belt positions use one flat list each, while MiddleUp and
	/// MiddleDown are nested lists.
	/// </summary>
	public class RenderableDataInstanceCollection
	{
		public List<List<Matrix4x4>> defaultTrsMatrixArray;

		public List<List<Matrix4x4>> invalidTrsMatrixArray;

		public List<List<Matrix4x4>> deconstructTrsMatrixArray;

		public List<List<Matrix4x4>> outOfInventoryTrsMatrixArray;

		public List<List<Matrix4x4>> fixedBuildEffectTrsMatrixArray;

		public List<List<Matrix4x4>> dynamicBuildEffectTrsMatrixArray;

		public List<Matrix4x4> axleTrsMatrixArray;

		public List<Matrix4x4> hvcEndTrsMatrixArray;

		public List<Matrix4x4> verticalBeltTopInputTrsMatrixArray;

		public List<Matrix4x4> verticalBeltTopOutputTrsMatrixArray;

		public List<Matrix4x4> verticalBeltBottomInputTrsMatrixArray;

		public List<Matrix4x4> verticalBeltBottomOutputTrsMatrixArray;

		public List<List<Matrix4x4>> verticalBeltMiddleUpTrsMatrixArray;

		public List<List<Matrix4x4>> verticalBeltMiddleDownTrsMatrixArray;

		public int defaultCount;

		public int invalidCount;

		public int deconstructCount;

		public int outOfInventoryCount;

		public int fixedBuildEffectCount;

		public int dynamicBuildEffectCount;

		public int defaultArrayCount;

		public int invalidArrayCount;

		public int deconstructArrayCount;

		public int outOfInventoryArrayCount;

		public int fixedBuildEffectArrayCount;

		public int dynamicBuildEffectArrayCount;

		public int activeDefaultArrayCount;

		public int activeInvalidArrayCount;

		public int activeDeconstructArrayCount;

		public int activeOutOfInventoryArrayCount;

		public int activeFixedBuildEffectArrayCount;

		public int activeDynamicBuildEffectArrayCount;

		public List<bool> skipsArray;

		public Mesh mesh;

		public int submeshIndex;

		public HologramMaterialSet materialSet;
	}

	/// <summary>
	/// None has the value 0, so a RenderableData left at its default has no vertical belt segment.
	/// </summary>
	public enum VerticalBeltSegment
	{
		None,
		TopInput,
		TopOutput,
		BottomInput,
		BottomOutput,
		MiddleUp,
		MiddleDown
	}
}
