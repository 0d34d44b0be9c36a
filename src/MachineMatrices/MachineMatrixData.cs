using UnityEngine;

namespace MachineMatrices;

/// <summary>
/// Serializable so Unity stores these matrices with the owning asset or component.
/// </summary>
[System.Serializable]
public struct MachineMatrixData
{
	public Matrix4x4[] dynamicLocalMats;

	public Matrix4x4 rootMatrix;

	/// <summary>
	/// The machine these matrices belong to; its scene object places them in the world.
	/// </summary>
	public GenericMachineInstanceRef instRef;

	/// <summary>
	/// Start of each part group in the machine's runtime matrix array.
	/// </summary>
	public int[] subGroupIndexer;

	/// <summary>
	/// Per group: whether any part moved, and which parts did.
	/// </summary>
	public bool[] isActivelyDirty;

	public SerializableArray<bool>[] dirtyIndices;

	public OutlineData outlined;

	/// <summary>
	/// The groups, and per group the parts, drawn with an outline.
	/// </summary>
	[System.Serializable]
	public struct OutlineData
	{
		public bool[] markedGroupIndices;

		public SerializableArray<bool>[] usedSubGroupIndices;
	}
}
