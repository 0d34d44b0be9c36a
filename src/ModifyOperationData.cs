/// <summary>
/// A serializable value type with no fields, so it carries no data.
/// </summary>
[System.Serializable]
public struct ModifyOperationData
{
}
