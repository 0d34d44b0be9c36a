/// <summary>
/// A tech-tree entry that stands for an item. ResourceInfo derives from it, so the tech tree's
/// resources are the game's ResourceInfo assets (same id, same name).
/// </summary>
public class Resource : UniqueIdScriptableObject
{
}
