namespace MachineMatrices;

/// <summary>
/// An array inside an array: Unity does not serialize jagged arrays, so the inner one is wrapped.
/// </summary>
[System.Serializable]
public struct SerializableArray<T>
{
	public T[] arr;
}
