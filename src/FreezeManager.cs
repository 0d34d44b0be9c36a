/// <summary>
/// Whether the game is frozen; while it is, open menus get no late update.
/// </summary>
public static class FreezeManager
{
	public static bool isFrozen;
}
