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


    // The kind of machine that makes it.
    public CraftingMethod factoryType => craftType;

    public float timePerOutput => duration / (outputQuantity > 0 ? outputQuantity : 1);

    public string GetTitle()
    {
        return output != null ? output.displayName : name;
    }

    // What the build cursor's eyedropper preview reads: the output, and each input that has a
    // recipe of its own, with the amount needed.
    public class ProcessedInput
    {
        public SchematicsRecipeData recipe;
        public int quantity;
    }

    public ResourceInfo GetOutputInfo()
    {
        return output;
    }

    /// <summary>
    /// The first recipe whose output is item, or null when none makes it.
    /// </summary>
    public static SchematicsRecipeData FirstMaking(ResourceInfo item)
    {
        foreach (var recipe in GameDefines.instance.schematicsRecipeEntries)
        {
            if (recipe.output == item)
                return recipe;
        }
        return null;
    }

    public List<ProcessedInput> GetProcessedInputs()
    {
        var inputs = new List<ProcessedInput>();
        foreach (var ingredient in ingredients)
        {
            var recipe = FirstMaking(ingredient.item);
            if (recipe != null)
                inputs.Add(new ProcessedInput { recipe = recipe, quantity = ingredient.quantity });
        }
        return inputs;
    }
}
