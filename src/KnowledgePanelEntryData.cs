/// <summary>
/// A UniqueIdScriptableObject asset type with no fields or behaviour of its own.
/// </summary>
public class KnowledgePanelEntryData : UniqueIdScriptableObject
{
}
