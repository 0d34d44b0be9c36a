/// <summary>
/// A serializable struct with no fields, so every value of it equals the default.
/// </summary>
[System.Serializable]
public struct VariationIndex
{
}
