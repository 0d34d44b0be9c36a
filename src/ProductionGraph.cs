using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The production graph page: a node per resource (by resource id) and the quick-craft button.
public class ProductionGraph : MonoBehaviour
{
    public static ProductionGraph instance;

    public Button quickCraftButton;
    public Dictionary<int, SchematicsNode<ResourceInfo>> productionNodes = new Dictionary<int, SchematicsNode<ResourceInfo>>();

    public void Awake()
    {
        instance = this;
    }

    // An inventory of null means the player's.
    public bool isAnyOutOfStock(SchematicsRecipeData recipe, PlayerInventory.ResourceInventory inventory)
    {
        return firstNotFulfilled(recipe, inventory) != null;
    }

    // The first ingredient of the recipe that the inventory holds fewer than needed of, or null.
    public ResourceInfo firstNotFulfilled(SchematicsRecipeData recipe, PlayerInventory.ResourceInventory inventory)
    {
        if (inventory == null)
        {
            inventory = PlayerInventory.Instance.playerInventory;
        }
        foreach (SchematicsRecipeData.Ingredient ingredient in recipe.ingredients)
        {
            if (inventory.GetResourceCount(ingredient.id) < ingredient.quantity)
            {
                return ingredient.item;
            }
        }
        return null;
    }
}
