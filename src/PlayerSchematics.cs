/// <summary>
/// Which recipes the player knows: a recipe is known once its required unlock is active.
/// </summary>
public static class PlayerSchematics
{
    public static bool CanCraftFromSchematic(SchematicsRecipeData recipe)
    {
        return recipe.requiredUnlock == null || TechTreeState.Instance.DoesPlayerHaveUnlocked(recipe.requiredUnlock);
    }
}
