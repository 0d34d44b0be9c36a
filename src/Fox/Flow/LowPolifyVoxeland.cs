/*
 * Holds the low-poly settings for the Voxeland terrain on the same object: edge changes, a
 * flat-surface look and a randomization seed. While it is enabled, it records itself and the
 * object's rotation in two static dictionaries keyed by that terrain. OnEnable creates those
 * dictionaries when needed and replaces any earlier entries. OnDisable removes both entries again.
 */
using System.Collections.Generic;
using UnityEngine;
using Voxeland5;

namespace Fox.Flow;

/// <summary>
/// Enabling and disabling also run in the editor, so the dictionaries are filled there too.
/// </summary>
[ExecuteInEditMode]
public class LowPolifyVoxeland : MonoBehaviour
{
	/// <summary>
	/// Each value is its own bit, so RelativeEdges can hold any mix, e.g. A | C = 5.
	/// </summary>
	[System.Flags]
	public enum Edges
	{
		A = 1,
		B = 2,
		C = 4,
		D = 8
	}

	[Header("Settings")]
	[Tooltip("Makes Enable the whole transformation")]
	[SerializeField]
	public bool UseLowPolyMesh;

	[Space]
	[Tooltip("The Seed for the Randomization, if any Randomization is used")]
	[SerializeField]
	public int HighPolyIncreaseRandomizationSeed;

	[Header("Edges")]
	[Tooltip("If using Edge Transformation the Edges gets transformed outside or inside of the blocks")]
	[SerializeField]
	public bool UseEdgesTransformation;

	[Tooltip("Lower means more chance of edges having a Introverted or Extroverted shape")]
	[Range(0f, 6f)]
	[SerializeField]
	public byte HighPolyIncreaseEdges;

	[Space]
	[Tooltip("Edges which are gets effected by the Edge Transformation")]
	[SerializeField]
	public Edges RelativeEdges;

	[Range(0f, 1.5f)]
	[Tooltip("Multiplier to create Edges which goes inside the shape")]
	[SerializeField]
	public float IntrovertedEdgeValueMultiplier;

	[Range(0f, 3f)]
	[Tooltip("Multiplier to create Edges which goes outside the shape")]
	[SerializeField]
	public float ExtrovertedEdgeValueMultiplier;

	[Header("Flat Look")]
	[Tooltip("If using Flat Surface the faces are not rounded anymore")]
	[SerializeField]
	public bool UseFlatSurface;

	[Tooltip("Lower means more chance of having a flat surface on the blocks")]
	[Range(0f, 6f)]
	[SerializeField]
	public byte HighPolyIncreaseFlatSurface;

	/// <summary>
	/// Shared by every instance, and null until the first OnEnable runs.
	/// </summary>
	public static Dictionary<Voxeland, LowPolifyVoxeland> instances;

	[HideInInspector]
	public Voxeland _voxeland;

	public static Dictionary<Voxeland, Quaternion> voxelandRotations;

	/// <summary>
	/// Registers these settings, and the terrain's rotation, under the terrain on this object.
	/// </summary>
	public void OnEnable()
	{
		_voxeland = GetComponent<Voxeland>();
		instances ??= new Dictionary<Voxeland, LowPolifyVoxeland>();
		voxelandRotations ??= new Dictionary<Voxeland, Quaternion>();
		instances[_voxeland] = this;
		// The rotation is read once, at enable time; later turns are only picked up after the
		// component is enabled again.
		voxelandRotations[_voxeland] = transform.rotation;
	}

	public void OnDisable()
	{
		// Remove on a missing key returns false and does not throw.
		instances.Remove(_voxeland);
		voxelandRotations.Remove(_voxeland);
	}
}
