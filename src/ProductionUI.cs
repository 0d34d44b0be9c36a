using UnityEngine;

// The production (crafting) menu; remembers the recipe on screen.
public class ProductionUI : MonoBehaviour
{
    public static ProductionUI instance;

    public SchematicsRecipeData currentRecipe;

    public void Awake()
    {
        instance = this;
    }

    public SchematicsRecipeData GetCurrentRecipe()
    {
        return currentRecipe;
    }
}
