using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One inventory shown in a menu: the inventory and the machine it belongs to (the player's own
/// for the player side), its grid of slots (made from the grid's slot prefab), scroll and mask.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    public enum State
    {
        selected,
        deselected
    }

    public InventoryGridUI resourceGridUI;
    public Vector2Int tableDimensions;
    public CanvasGroup mask;
    // The player's own inventory rather than a machine's.
    public bool isPlayer;

    [SerializeField]
    Inventory inventory;

    [NonSerialized]
    public GenericMachineInstanceRef serverMachineRef;
    [NonSerialized]
    public MachineTypeEnum machineType;
    [NonSerialized]
    public bool isOpen;

    float scrollPosition;
    int invIndexForMachine;

    public GenericMachineInstanceRef machineRef { get; set; }

    public GenericMachineInstanceRef machine => machineRef;

    public int curSelectedSlotIndex
    {
        get => resourceGridUI.curSelectedSlotIndex;
        set => resourceGridUI.curSelectedSlotIndex = value;
    }

    public void Awake()
    {
        resourceGridUI.Init();
    }

    public Inventory GetInventory()
    {
        return inventory;
    }

    public int GetNumActiveSlots()
    {
        return inventory.NumSlots;
    }

    public int GetTargetNumSlots()
    {
        return inventory.NumSlots;
    }

    public RectTransform GetXfmForSlot(int index)
    {
        return resourceGridUI.resourceSlots[index].rect;
    }

    public void Init(Inventory.InventorySet set, bool isPlayer)
    {
        this.isPlayer = isPlayer;
    }

    public void InitInventory(ref Inventory inv, GenericMachineInstanceRef machineRef, int invIndexForMachine)
    {
        inventory = inv;
        this.machineRef = machineRef;
        this.invIndexForMachine = invIndexForMachine;
        resourceGridUI.lockedSlots = new HashSet<int>();
        Refresh(hardRefresh: true);
    }

    /// <summary>
    /// Shows the machine's inventory (the player side keeps the player's).
    /// </summary>
    public void Set<T>(T machine, ResourceStack[] array) where T : struct, IMachineInstance<T>
    {
        if (isPlayer)
            InitInventory(ref PlayerInteraction.instance.playerInventory, GenericMachineInstanceRef.FromPlayer(PlayerInteraction.instance.playerInventory), (int)InventoryGridUI.InventoryIndices.Player);
        else
            InitInventory(ref machine.myCommon.inventories[invIndexForMachine], machine.myCommon.myGenericRef, invIndexForMachine);
    }

    public void SetEmptySlotsForInventory(GenericMachineInstanceRef machineRef, int invIndexForMachine)
    {
        var empty = new Inventory(0, 0);
        InitInventory(ref empty, machineRef, invIndexForMachine);
    }

    /// <summary>
    /// Makes a slot for each of the inventory's slots, then draws them.
    /// </summary>
    public void Refresh(bool hardRefresh = false)
    {
        var slots = resourceGridUI.resourceSlots;
        int numSlots = inventory.NumSlots;
        while (slots.Count < numSlots)
        {
            var slot = Instantiate(resourceGridUI.slotPrefab, resourceGridUI.transform);
            int index = slots.Count;
            slot.parentGrid = resourceGridUI;
            // Pointing at a slot selects it.
            slot.onMouseover = () => resourceGridUI.container.SelectItem(index);
            slots.Add(slot);
        }
        resourceGridUI.RefreshWithDefaultSettings(hardRefresh);
    }

    public void UpdateMachineUI()
    {
        Refresh();
    }

    // Stacks of one resource side by side, by id; empty slots last.
    public void SortByResource()
    {
        Array.Sort(inventory.myStacks, (a, b) => a.isNull || b.isNull ? a.isNull.CompareTo(b.isNull) : a.resId.CompareTo(b.resId));
        Refresh();
    }

    public float GetScrollRectPosition()
    {
        return scrollPosition;
    }

    public void ScrollTo(float position)
    {
        scrollPosition = position;
    }

    public void ShowMask(bool show)
    {
        mask.alpha = show ? 1f : 0f;
    }

    public void SetSelectedIndex(int index, bool highlight)
    {
        resourceGridUI.SetSelectedIndex(index, highlight);
    }

    /// <summary>
    /// Selects the slot the navigation container points at.
    /// </summary>
    public void HandleSelectItem()
    {
        resourceGridUI.SetSelectedIndex(resourceGridUI.container.currentSelectedItemIndex, highlight: true);
    }

    public void ApplyState(State state)
    {
        isOpen = state == State.selected;
    }

    /// <summary>
    /// Marks the slots that can take resources.
    /// </summary>
    public void SetMaxSelectable(bool showSelectableCount)
    {
        int activeSlots = GetNumActiveSlots();
        for (int i = 0; i < resourceGridUI.slotCount; i++)
            resourceGridUI.resourceSlots[i].availableBackground.alpha = showSelectableCount && i < activeSlots ? 1f : 0f;
    }

    public bool IsMouseOverAnySlot()
    {
        return resourceGridUI.IsMouseOverAnySlot();
    }
}
