namespace MachineMatrices;

/// <summary>
/// One baked matrix of a machine part; dynamicRead is its slot in the runtime matrix array.
/// </summary>
[System.Serializable]
public struct MatrixInstData
{
	public int dynamicRead;
}
