/*
 * Ties one resource grid to one inventory by passing most queries, scrolling, sorting and setup to
 * the InventoryUI component on the same object. Init fetches that component, so the forwarding
 * members depend on Init having run. Slot counts come from GameState when the grid's index is the
 * player's and from the InventoryUI otherwise. Static helpers build backdrop click handlers that
 * push GameState.grabbedResource into the player inventory or one of a machine's two inventories.
 * HandleClickSlot splits a combined slot index between the player backpack and a second inventory
 * before handing the click to Inventory.ClickSlot.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Rewired;

public class InventoryGridUI : BaseResourceGridUI 
{
    public InventoryUI ui;
    public InventoryResourceSlotUI slotPrefab;

    [SerializeField]
    public int _inventoryIndex;
    /// <summary>
    /// HandleClickSlot returns early for any index in this set, and it reads the set without a null
    /// check, so it has to be assigned before slot clicks arrive.
    /// </summary>
    public HashSet<int> lockedSlots;

    [SerializeField]
    public int transferTargetInventory = -1;  // if the storage/machine is multi-inventory, this determines where we will transfer resources on shift clicks

    public override int inventoryIndex { get { return _inventoryIndex; } }
    public override Vector2Int tableDimensions { get { return ui.tableDimensions; } }


    // how many active slots based on GameState INVENTORY NOT MACHINE
    public override int GetNumActiveSlots()
    {
        return (inventoryIndex == (int)InventoryIndices.Player) ? GameState.playerNumActiveSlots : ui.GetNumActiveSlots(); // For some reason the player's inventory is hard-coded
    }


    public override int GetNumInvSlots()
    {
        return ui.GetInventory().NumSlots;
    }


    public override int GetTargetNumSlots()
    {
        return (inventoryIndex == (int)InventoryIndices.Player) ? GameState.playerTargetNumSlots : ui.GetTargetNumSlots(); // For some reason the player's inventory is hard-coded
    }


    public override RectTransform GetXfmForSlot(int index)
    {
        return ui.GetXfmForSlot(index);
    }


    public void SetInventory(ref Inventory inv, GenericMachineInstanceRef machineRef, int invIndexForMachine)
    {
        ui.InitInventory(ref inv, machineRef, invIndexForMachine);
    }

    public float GetScrollPosition()
    {
        return ui.GetScrollRectPosition();
    }

    public void ScrollTo(float scrollPosition)
    {
        ui.ScrollTo(scrollPosition);
    }

    public void SetAsEmpty(GenericMachineInstanceRef machineRef, int invIndexForMachine)
    {
        ui.SetEmptySlotsForInventory(machineRef, invIndexForMachine);
    }


    public override void Set(int selectedIndex, bool highlight = false)
    {
        base.Set(selectedIndex, highlight);
    }

    
    public void MouseOverCallback(int slotIndex, bool isEntering)
    {
        parentMenu.OnSlotMouseover(slotIndex);
    }

    public InventoryResourceSlotUI GetSlot(int index)
    {
        return resourceSlots[index];
    }

    public int GetAdjustedIndex(int index)
    {
        return index;
    }

    public string GetButtonText(string amount)
    {
        // Both Shift keys are polled at call time, so the label follows the key state at the
        // moment it is built: an amount of 5 reads "All" while Shift is held and "5" otherwise.
        return ( Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ) ? "All" : amount;
    }

    public string GetButtonText(int intAmt)
    {
        return GetButtonText(intAmt.ToString());
    }

    public void SortCommand()
    {
        ui.SortByResource();
    }

    public override void Init(JoystickNavContainer container)
    {
        base.Init(container);

        // Replaces any ui assigned in the inspector with the InventoryUI on this object, after the
        // base setup has run.
        ui = GetComponent<InventoryUI>();

    }

    public override void RefreshWithDefaultSettings(bool hardRefresh = false)
    {
        // The default refresh uses a multiplier of 1.0 and allows click-to-assign hotkeys;
        // hardRefresh is passed through unchanged.
        RefreshGridWithMultiplier(1.0f, hardRefresh, canClickToAssignHotkey: true);
    }

    /// <summary>
    /// The machine is resolved inside the returned closure, so it is fetched at click time rather
    /// than when the handler is built. On the player path the accessor is never invoked, which is
    /// why a null accessor is accepted there.
    /// </summary>
    public static System.Action MakeClickBackdropFunction(System.Func<GenericMachineInstanceRef> machineRefAccessor, bool isLeftClick, bool isPlayerInventory = false)
    {
        if (isPlayerInventory)
            return ()=>HandleClickPlayerInventoryBackdrop(isLeftClick);

        //else...
        return ()=>HandleClickMachineBackdrop(isLeftClick, machineRefAccessor());        
    }


    public static void HandleClickMachineBackdrop(bool isLeftClick, GenericMachineInstanceRef curMachine)
    {
        Inventory invA = curMachine.GetInputInv();
        Inventory invB = curMachine.GetOutputInv();

        // Chooses whichever of input and output already holds more of the grabbed resource, and
        // ties go to output: input 5 and output 2 picks input, while input 3 and output 3 picks
        // output.
        Inventory invToUse = invA.GetTotalAmtOf(GameState.grabbedResource) > invB.GetTotalAmtOf(GameState.grabbedResource) ? invA : invB;
        // With nothing grabbed, the amount comparison carries no meaning, so the choice falls back
        // to input when it is non-empty and HasAnyResources(0) holds, and to output otherwise.
        if (GameState.grabbedResource.isNull)
            invToUse = (!invA.isEmpty && invA.HasAnyResources(0)) ? invA : invB;

        // grabbedResource is passed by ref so the add can update the held stack in place;
        // isLeftClick is forwarded as given.
        invToUse.TryAdd(ref GameState.grabbedResource, isLeftClick);
    }

    public static void HandleClickPlayerInventoryBackdrop(bool isLeftClick)
    {
        GameState.playerInventory.TryAdd(ref GameState.grabbedResource, isLeftClick);
    }

    public void HandleClickSlot(int index, bool isLeftClick)
    {        
        // A click does nothing while the parent menu is in its ExitMenu state or while the slot is
        // locked.
        if (parentMenu.curState == InventoryNavigator.State.ExitMenu || lockedSlots.Contains(index))
            return;

        GenericMachineInstanceRef machineRef = ui.machineRef;

        // Per-type side effects run before the transfer: a Chest reports the storage interaction
        // to GameState, a Generator only logs, and any other type skips straight to the click.
        switch (machineRef.typeEnum)
        {
            case MachineTypeEnum.Chest:
                GameState.OnInteractWithStorage(machineRef.type as Chest);
                break;

            case MachineTypeEnum.Generator:
                Debug.Log("Generator code was here!");
                break;
        }

        // Indices below the player's active slot count address the backpack, and higher ones are
        // shifted down into the second inventory. With 12 active player slots, index 4 stays slot
        // 4 of PlayerBackpack and index 15 becomes slot 3 of Furnace.
        int slotsInPlayerInv = GameState.playerActiveSlots.Count;
        InventoryIndices slotInv = (index < slotsInPlayerInv) ? InventoryIndices.PlayerBackpack : InventoryIndices.Furnace;
        int slotIndex = (index < slotsInPlayerInv) ? index : index - slotsInPlayerInv;
        Inventory.ClickSlot(this, slotsInPlayerInv, slotInv, slotIndex, isLeftClick);
    }

}
