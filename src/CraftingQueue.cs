using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's crafting queue: crafts run one after another, the first one in progress;
/// each finished craft puts the recipe's output into the player's inventory.
/// </summary>
public class CraftingQueue : MonoBehaviour
{
    [Serializable]
    public class QueuedCraft
    {
        public SchematicsRecipeData recipe;
        // Crafts of this recipe still to make.
        public int amt;
    }

    public List<QueuedCraft> craftQueue = new List<QueuedCraft>();
    public int maxQueueSize = 32;
    public float currentProgress;

    public bool IsCrafting => craftQueue.Count > 0;

    public float secsToCraft => IsCrafting ? craftQueue[0].recipe.duration : 0f;

    /// <summary>
    /// Adds a craft at the end; false when the queue is full or the amount is below 1.
    /// </summary>
    public bool Enqueue(SchematicsRecipeData recipe, int amt)
    {
        if (amt < 1 || craftQueue.Count >= maxQueueSize)
            return false;
        craftQueue.Add(new QueuedCraft { recipe = recipe, amt = amt });
        InventoryCrafting.numCombinations[recipe.output] += amt;
        for (int i = 0; i < amt; i++)
            PlayerQuestSystem.instance.IncrementInitiatedResourceCrafting(recipe.output.uniqueID);
        return true;
    }

    public void Update()
    {
        if (!IsCrafting)
            return;

        currentProgress += Time.deltaTime;
        if (currentProgress < secsToCraft)
            return;

        currentProgress = 0f;
        var craft = craftQueue[0];
        PlayerInventory.Instance.AddResourceToInventory(craft.recipe.output.uniqueID, craft.recipe.outputQuantity);
        BasicCraftingSelfOverload.itemsCrafted[craft.recipe.output] = BasicCraftingSelfOverload.itemsCrafted.GetValueOrDefault(craft.recipe.output) + craft.recipe.outputQuantity;
        if (--craft.amt <= 0)
            craftQueue.RemoveAt(0);
    }
}
