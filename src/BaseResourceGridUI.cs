/*
 * RefreshGridWithMultiplier reads the InventoryUI on the same object and writes each stack into
 * the slot of the same index, clearing slots past the inventory's end. Selection is a single
 * index: SetSelectedIndex stores it and redraws every slot's selected state, and
 * GetSelectedResource reads the stack under it. Init must run before navigation can select,
 * because it wires the container's onSelectItem. Grid points and indices convert through
 * tableDimensions.x columns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A grid of resource slots drawn from the inventory of the InventoryUI on the same object: the
/// slots, which one is selected (-1: none), and the controller navigation that selects them.
/// </summary>
public class BaseResourceGridUI : MonoBehaviour
{
    public enum InventoryIndices
    {
        Player,
        PlayerBackpack,
        Furnace
    }

    [SerializeField]
    public JoystickNavContainer container;

    public List<InventoryResourceSlotUI> resourceSlots = new List<InventoryResourceSlotUI>();

    // Slot clicks: by the stack and by one.
    public Action onClick;
    public Action onClick1;

    public bool enableHighlightSelector;

    [NonSerialized]
    public RectTransform selectorParent;

    public int curSelectedSlotIndex { get; set; } = -1;

    public int slotCount => resourceSlots.Count;

    public InventoryNavigator parentMenu => GetComponentInParent<InventoryNavigator>();

    /// <summary>
    /// Looked up on each use rather than cached, so an InventoryUI must be on this same object
    /// before the grid refreshes or reads a selection.
    /// </summary>
    InventoryUI inventoryUI => GetComponent<InventoryUI>();

    public virtual int inventoryIndex => 0;

    /// <summary>
    /// The default is (0, 0), and the point methods then treat the grid as a single column.
    /// </summary>
    public virtual Vector2Int tableDimensions => default;

    public virtual int GetNumActiveSlots()
    {
        return slotCount;
    }

    public virtual int GetNumInvSlots()
    {
        return slotCount;
    }

    public virtual int GetTargetNumSlots()
    {
        return slotCount;
    }

    public virtual RectTransform GetXfmForSlot(int index)
    {
        return resourceSlots[index].rect;
    }

    public void Init()
    {
        Init(container);
    }

    /// <summary>
    /// The navigation container's selections select the slots.
    /// </summary>
    public virtual void Init(JoystickNavContainer container)
    {
        this.container = container;
        // Replaces any earlier onSelectItem handler; selections that come from the navigator
        // always ask for highlighting.
        container.onSelectItem = index => SetSelectedIndex(index, highlight: true);
    }

    public virtual void Set(int selectedIndex, bool highlight = false)
    {
        SetSelectedIndex(selectedIndex, highlight);
    }

    public virtual void RefreshWithDefaultSettings(bool hardRefresh = false)
    {
        RefreshGridWithMultiplier(1f, hardRefresh, canClickToAssignHotkey: false);
    }

    /// <summary>
    /// Draws each slot from the inventory, counts times the multiplier.
    /// </summary>
    public void RefreshGridWithMultiplier(float multiplier, bool hardRefresh, bool canClickToAssignHotkey)
    {
        var resources = inventoryUI.GetInventory().resources;
        for (int i = 0; i < slotCount; i++)
        {
            // A slot past the end of the inventory gets ResourceStack.NULL and is cleared.
            var stack = i < resources.Count ? resources[i] : ResourceStack.NULL;
            if (stack.isNull)
                resourceSlots[i].Clear();
            else
                resourceSlots[i].Set(stack.type, Mathf.RoundToInt(stack.count * multiplier));
            // The refresh keeps the stored selection and highlights it whenever
            // enableHighlightSelector is on.
            resourceSlots[i].SetSelected(i == curSelectedSlotIndex, enableHighlightSelector);
        }
    }

    public void SetSelectedIndex(int index, bool highlight)
    {
        curSelectedSlotIndex = index;
        for (int i = 0; i < slotCount; i++)
            resourceSlots[i].SetSelected(i == index, highlight && enableHighlightSelector);
    }

    public void DeselectAll()
    {
        SetSelectedIndex(-1, highlight: false);
    }

    public ResourceStack GetSelectedResource()
    {
        var resources = inventoryUI.GetInventory().resources;
        // Returns NULL for -1, for an index past the slots, and for an index past the inventory's
        // stacks.
        return curSelectedSlotIndex >= 0 && curSelectedSlotIndex < slotCount && curSelectedSlotIndex < resources.Count ? resources[curSelectedSlotIndex] : ResourceStack.NULL;
    }

    public bool IsMouseOverAnySlot()
    {
        foreach (var slot in resourceSlots)
            if (slot.isMouseOver)
                return true;
        return false;
    }

    // Slot index and (column, row), rows tableDimensions.x long.
    public Vector2Int GetAdjustedPointForIndex(int index)
    {
        // Example: with 4 columns, index 9 gives (9 % 4, 9 / 4) = (1, 2), and GetIndexForPoint
        // turns (1, 2) back into 2 * 4 + 1 = 9. A width of 0 or less counts as one column.
        int columns = Math.Max(1, tableDimensions.x);
        return new Vector2Int(index % columns, index / columns);
    }

    public int GetIndexForPoint(Vector2Int point)
    {
        return point.y * Math.Max(1, tableDimensions.x) + point.x;
    }

    public void Open()
    {
        // Opening always forces a hard refresh.
        RefreshWithDefaultSettings(hardRefresh: true);
    }

    public void Close()
    {
        // Closing clears the selection with no highlight.
        DeselectAll();
    }
}
