using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The resources the local player carries, as counts per resource id. The carry limit is
/// GameDefines.baseEncumbranceSlotCount stacks of maxStackableInHand each; the no-carry-limit
/// cheat lifts it.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    [Serializable]
    public class ResourceInventory
    {
        // Resource id -> count; a resource that runs out is removed.
        public Dictionary<int, int> inventoryResources = new Dictionary<int, int>();

        public int GetResourceCount(int resId)
        {
            return inventoryResources.TryGetValue(resId, out var count) ? count : 0;
        }

        /// <summary>
        /// Inventory slots the counts fill: each resource takes whole stacks.
        /// </summary>
        public int GetUsedSlots()
        {
            var slots = 0;
            foreach (var pair in inventoryResources)
                slots += StacksFor(pair.Key, pair.Value);
            return slots;
        }

        public static int StacksFor(int resId, int count)
        {
            var stack = StackSize(resId);
            return (count + stack - 1) / stack;
        }

        public static int StackSize(int resId)
        {
            var info = ResourceInfo.Get(resId);
            return (info != null && info.maxStackableInHand > 0) ? info.maxStackableInHand : 1;
        }
    }

    public static PlayerInventory Instance { get; private set; }

    public ResourceInventory playerInventory = new ResourceInventory();

    public void Awake()
    {
        Instance = this;
    }

    public void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    bool carryLimitLifted
    {
        get
        {
            var cheats = WorldState.Instance.Cheats;
            return cheats != null && cheats.nocarryLimit;
        }
    }

    /// <summary>
    /// Adds amount of the resource. Refuses (and adds nothing) for an unknown id, an amount
    /// below 1, or when the stacks would go over the carry limit.
    /// </summary>
    public bool AddResourceToInventory(int resId, int amount)
    {
        if (amount <= 0 || ResourceInfo.Get(resId) == null)
            return false;

        var have = playerInventory.GetResourceCount(resId);
        if (!carryLimitLifted)
        {
            var slots = playerInventory.GetUsedSlots() - ResourceInventory.StacksFor(resId, have) + ResourceInventory.StacksFor(resId, have + amount);
            if (slots > GameDefines.instance.baseEncumbranceSlotCount)
                return false;
        }

        playerInventory.inventoryResources[resId] = have + amount;
        InventoryChanged();
        return true;
    }

    /// <summary>
    /// Takes amount of the resource; false (and nothing taken) when fewer are held.
    /// </summary>
    public bool TakeResourceFromInventory(int resId, int amount)
    {
        var have = playerInventory.GetResourceCount(resId);
        if (amount < 0 || have < amount)
            return false;

        if (have == amount)
            playerInventory.inventoryResources.Remove(resId);
        else
            playerInventory.inventoryResources[resId] = have - amount;
        InventoryChanged();
        return true;
    }

    // Open menus are told, so they show the new counts.
    static void InventoryChanged()
    {
        UIManager.instance?.UpdatePlayerInventoryEvent.Invoke();
    }
}
