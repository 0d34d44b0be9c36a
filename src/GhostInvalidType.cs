/// <summary>
/// Why a build preview (ghost) can't be placed.
/// </summary>
public enum GhostInvalidType
{
    None,
    Inventory,
    Player,
    Ghost,
    Wall
}
