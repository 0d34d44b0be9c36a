/// <summary>
/// A unique-id asset type that adds no members of its own.
/// </summary>
public class DatabankCategoryData : UniqueIdScriptableObject
{
}
