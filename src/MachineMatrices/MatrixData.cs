/*
 * A serializable set of transforms, per-instance matrices, dynamic and forced index lists, initial
 * dynamic values and a root matrix.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MachineMatrices;

[System.Serializable]
public class MatrixData
{
	public List<Transform> xfms;

	public MatrixInstData[] matrices;

	public int[] dynamicIndices;

	public int[] forceUpdateIndices;

	public Matrix4x4[] dynamicInitialValues;

	public Matrix4x4 rootMatrix;

	/// <summary>
	/// Unity's serializer skips Dictionary fields, so this map is not saved with the rest.
	/// </summary>
	public Dictionary<int, int> xfmIndices;
}
