using UnityEngine;

namespace MachineMatrices;

/// <summary>
/// The meshes and materials drawn to outline one machine part; relativePartIndices picks them.
/// </summary>
[System.Serializable]
public class OutlineRenderingInfo
{
	public int[] relativePartIndices;

	public Mesh[] meshes;

	public Material[] materials;
}
