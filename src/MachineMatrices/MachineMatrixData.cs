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
}
