using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A machine's resource holder: a row of slots, each holding up to maxStackSize of one resource.
/// allowPartial (passed for bulk moves) lets an add or space check succeed with only part of the
/// count; otherwise it is all or nothing.
/// </summary>
[Serializable]
public class Inventory
{
    public ResourceStack[] myStacks;
    public int maxStackSize;

    /// <summary>
    /// The local player's inventory. Its counts live in PlayerInventory; this one answers the
    /// item queries on them, by resource, or by transferable id (a resource's id as a ushort).
    /// </summary>
    public static Inventory instance = new Inventory(0, 0);

    [NonSerialized]
    Dictionary<ResourceInfo, ushort> _allTransferablesDict;

    public Dictionary<ResourceInfo, ushort> allTransferablesDict
    {
        get
        {
            var resources = ResourceInfo.allResources;
            if (_allTransferablesDict == null || _allTransferablesDict.Count != resources.Count)
            {
                _allTransferablesDict = new Dictionary<ResourceInfo, ushort>();
                foreach (var res in resources)
                    _allTransferablesDict[res] = (ushort)res.uniqueID;
            }
            return _allTransferablesDict;
        }
    }

    public InventoryDisplay InventoryDisplay => global::InventoryDisplay.instance;

    public static int GetItemCount(ushort transferable)
    {
        var player = PlayerInventory.Instance;
        return player == null ? 0 : player.playerInventory.GetResourceCount(transferable);
    }

    public static int GetItemCount(int id)
    {
        return GetItemCount((ushort)id);
    }

    public int GetCount(ResourceInfo item)
    {
        return item == null ? 0 : GetItemCount((ushort)item.uniqueID);
    }

    public bool Contains(ResourceInfo item)
    {
        return GetCount(item) > 0;
    }

    /// <summary>
    /// Whether one more of item fits the player's carry limit (tried, then taken back).
    /// </summary>
    public bool CanAddItemWithoutStub(ResourceInfo item)
    {
        var player = PlayerInventory.Instance;
        if (item == null || player == null || !player.AddResourceToInventory(item.uniqueID, 1))
            return false;
        player.TakeResourceFromInventory(item.uniqueID, 1);
        return true;
    }

    /// <summary>
    /// Takes amount of item from the player; false, taking nothing, when they have fewer.
    /// </summary>
    public bool RemoveItemWithoutStub(ResourceInfo item, int amount, object source)
    {
        var player = PlayerInventory.Instance;
        return item != null && player != null && player.TakeResourceFromInventory(item.uniqueID, amount);
    }

    /// <summary>
    /// Takes one of item from the player; false when they have none.
    /// </summary>
    public bool ConsumeResource(ResourceInfo item)
    {
        return RemoveItemWithoutStub(item, 1, this);
    }

    public Inventory(int numSlots, int maxStackSize)
    {
        myStacks = new ResourceStack[numSlots];
        this.maxStackSize = maxStackSize;
    }

    /// <summary>
    /// Resource in the first filled slot, -1 when empty.
    /// </summary>
    public int myResIndex
    {
        get
        {
            foreach (var stack in myStacks)
                if (stack.count > 0)
                    return stack.resId;
            return -1;
        }
    }

    public int curResCount
    {
        get
        {
            int total = 0;
            foreach (var stack in myStacks)
                total += stack.count;
            return total;
        }
    }

    public bool isEmpty => curResCount == 0;

    // A chest's slot limit leaves the slots past it unused.
    int usableSlots => hasSetLimit ? Math.Min(storageLimit, myStacks.Length) : myStacks.Length;

    int SpaceFor(int resId)
    {
        int space = 0;
        for (int i = 0; i < usableSlots; i++)
        {
            var stack = myStacks[i];
            if (stack.count == 0)
                space += maxStackSize;
            else if (stack.resId == resId)
                space += Math.Max(0, maxStackSize - stack.count);
        }
        return space;
    }

    public bool HasSpaceFor(int resId, bool allowPartial, int count)
    {
        return CanTryAdd(resId, allowPartial, count, out _);
    }

    public bool CanTryAdd(int resId, bool allowPartial, int count, out int remainder)
    {
        int space = SpaceFor(resId);
        if (allowPartial ? space <= 0 : space < count)
        {
            remainder = count;
            return false;
        }
        remainder = Math.Max(0, count - space);
        return true;
    }

    public bool TryAdd(int resId, bool allowPartial, int count, out int remainder)
    {
        if (!CanTryAdd(resId, allowPartial, count, out remainder))
            return false;

        int left = count;
        // Stacks of the same resource are topped up before empty slots are opened.
        for (int pass = 0; pass < 2 && left > 0; pass++)
        {
            for (int i = 0; i < usableSlots && left > 0; i++)
            {
                ref var stack = ref myStacks[i];
                bool fits = pass == 0 ? stack.count > 0 && stack.resId == resId : stack.count == 0;
                if (!fits)
                    continue;
                int moved = Math.Min(left, maxStackSize - stack.count);
                stack.resId = resId;
                stack.count += moved;
                left -= moved;
            }
        }
        remainder = left;
        return true;
    }

    /// <summary>
    /// Takes up to maxCount from the first filled slot holding filterType (-1: any resource).
    /// </summary>
    public bool TryTake(Vector3Int takePos, out ResourceStack stack, int filterType = -1, int maxCount = 1)
    {
        for (int i = 0; i < myStacks.Length; i++)
        {
            ref var slot = ref myStacks[i];
            if (slot.count == 0 || (filterType != -1 && slot.resId != filterType))
                continue;
            int taken = Math.Min(slot.count, maxCount);
            slot.count -= taken;
            stack = new ResourceStack(slot.resId, taken);
            return true;
        }
        stack = default;
        return false;
    }

    /// <summary>
    /// Finds the slot an add of resId would go to, filling a stack below limit before an empty
    /// slot; slotNum is -1 when none fits.
    /// </summary>
    public bool ValidateAddResource(out int slotNum, int resId, int limit)
    {
        int max = Math.Min(maxStackSize, limit);
        slotNum = -1;
        for (int i = 0; i < myStacks.Length; i++)
        {
            if (myStacks[i].count > 0 && myStacks[i].resId == resId && myStacks[i].count < max)
            {
                slotNum = i;
                return true;
            }
            if (myStacks[i].count == 0 && slotNum == -1)
                slotNum = i;
        }
        return slotNum != -1;
    }

    public List<ResourceStack> PeekInventory()
    {
        var result = new List<ResourceStack>();
        foreach (var stack in myStacks)
            if (stack.count > 0)
                result.Add(stack);
        return result;
    }

    public List<ResourceStack> TakeAll()
    {
        var result = PeekInventory();
        for (int i = 0; i < myStacks.Length; i++)
            myStacks[i] = default;
        return result;
    }

    public void CloneFrom(Inventory src)
    {
        myStacks = (ResourceStack[])src.myStacks.Clone();
        maxStackSize = src.maxStackSize;
    }

    /// <summary>
    /// Adds src's contents on top of this one's; what does not fit is left out.
    /// </summary>
    public void CloneFromAppend(Inventory src)
    {
        foreach (var stack in src.PeekInventory())
            TryAdd(stack.resId, true, stack.count, out _);
    }

    // What the inventory screens use: the slots as a list, a chest's slot limit, moves by the stack
    // or by one between the slots and the resource in hand.

    public bool hasSetLimit;
    public int storageLimit;
    public bool capacityUpgradable;

    [Serializable]
    public class InventorySet
    {
        public int id;
        public string name;
        public ResourceStack[] resources;
        public int numSlots;

        public InventorySet(int id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }

    /// <summary>
    /// The slots. The local player's are laid out from PlayerInventory's counts, by resource id in
    /// stacks of maxStackableInHand, and padded with empty slots to the carry limit.
    /// </summary>
    public List<ResourceStack> resources
    {
        get
        {
            if (this != instance)
                return new List<ResourceStack>(myStacks);

            var slots = new List<ResourceStack>();
            var player = PlayerInventory.Instance;
            if (player != null)
            {
                var ids = new List<int>(player.playerInventory.inventoryResources.Keys);
                ids.Sort();
                foreach (var resId in ids)
                {
                    int size = PlayerInventory.ResourceInventory.StackSize(resId);
                    for (int left = player.playerInventory.GetResourceCount(resId); left > 0; left -= size)
                        slots.Add(new ResourceStack(resId, Math.Min(left, size)));
                }
            }
            while (slots.Count < GameDefines.instance.baseEncumbranceSlotCount)
                slots.Add(ResourceStack.NULL);
            return slots;
        }
    }

    public int NumSlots => resources.Count;

    public int GetTotalAmtOf(ResourceStack stack)
    {
        int total = 0;
        foreach (var slot in resources)
            if (!stack.isNull && !slot.isNull && slot.resId == stack.resId)
                total += slot.count;
        return total;
    }

    public bool HasAnyResources(int index)
    {
        var slots = resources;
        return index >= 0 && index < slots.Count && !slots[index].isNull;
    }

    public int GetAmtOfStacks()
    {
        int stacks = 0;
        foreach (var slot in resources)
            if (!slot.isNull)
                stacks++;
        return stacks;
    }

    /// <summary>
    /// Puts the held stack (left click) or one of it into this inventory; what is moved leaves the
    /// hand. The player's carry limit takes all or nothing.
    /// </summary>
    public bool TryAdd(ref ResourceStack held, bool isLeftClick)
    {
        if (held.isNull)
            return false;

        int amount = isLeftClick ? held.count : 1;
        int moved;
        if (this == instance)
            moved = PlayerInventory.Instance.AddResourceToInventory(held.resId, amount) ? amount : 0;
        else
            moved = TryAdd(held.resId, true, amount, out int remainder) ? amount - remainder : 0;

        held.count -= moved;
        if (held.count <= 0)
            held = ResourceStack.NULL;
        return moved > 0;
    }

    /// <summary>
    /// Takes up to maxCount out of one slot.
    /// </summary>
    public ResourceStack TakeFromSlot(int slot, int maxCount)
    {
        var slots = resources;
        if (slot < 0 || slot >= slots.Count || slots[slot].isNull)
            return ResourceStack.NULL;

        var taken = new ResourceStack(slots[slot].resId, Math.Min(slots[slot].count, maxCount));
        if (this == instance)
            PlayerInventory.Instance.TakeResourceFromInventory(taken.resId, taken.count);
        else
            myStacks[slot].count -= taken.count;
        return taken;
    }

    /// <summary>
    /// Takes every one of the resource out, as one stack.
    /// </summary>
    public ResourceStack GetResourceOfType(ResourceInfo type)
    {
        var all = new ResourceStack(type.uniqueID, GetTotalAmtOf(new ResourceStack(type.uniqueID, 1)));
        if (this == instance)
            PlayerInventory.Instance.TakeResourceFromInventory(all.resId, all.count);
        else
            for (int i = 0; i < myStacks.Length; i++)
                if (myStacks[i].resId == all.resId)
                    myStacks[i].count = 0;
        return all;
    }

    /// <summary>
    /// A click on a slot of an inventory screen: with nothing in hand it picks up the slot's stack
    /// (left click) or one of it; with something in hand it puts it (or one of it) down.
    /// </summary>
    public static void ClickSlot(InventoryGridUI grid, int slotsInPlayerInv, InventoryGridUI.InventoryIndices slotInv, int slotIndex, bool isLeftClick)
    {
        var inv = slotInv == InventoryGridUI.InventoryIndices.PlayerBackpack ? GameState.playerInventory : grid.ui.GetInventory();
        if (GameState.grabbedResource.isNull)
            GameState.grabbedResource = inv.TakeFromSlot(slotIndex, isLeftClick ? int.MaxValue : 1);
        else
            inv.TryAdd(ref GameState.grabbedResource, isLeftClick);
    }
}
