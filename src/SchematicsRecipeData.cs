using System;
using System.Collections.Generic;

/// <summary>
/// A crafting recipe. The inputs (with their amounts), the output, the fuel and the planter's
/// seed ("right") name resources; their ids index GameDefines.resources.
/// </summary>
public class SchematicsRecipeData : UniqueIdScriptableObject
{
    [Serializable]
    public class Ingredient
    {
        public ResourceInfo item;
        public int quantity = 1;

        public int id => item.id;
    }

    public CraftingMethod craftType;
    public int minTier;
    public List<Ingredient> ingredients = new List<Ingredient>();
    public ResourceInfo output;
    public int outputQuantity = 1;
    public ResourceInfo fuel;
    public ResourceInfo right;
    public float duration;
    // Null when the recipe needs no tech.
    public Unlock requiredUnlock;

    public int id => uniqueID;

    // The kind of machine that makes it.
    public CraftingMethod factoryType => craftType;

    public float timePerOutput => duration / (outputQuantity > 0 ? outputQuantity : 1);

    public string GetTitle()
    {
        return output != null ? output.displayName : name;
    }
}
