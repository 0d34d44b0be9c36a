/*
 * Runs the chest menu, which shows the player inventory beside a storage inventory. ProcessInput
 * polls it each frame: it toggles navigation focus, handles stack, single-item and Tab input for
 * whichever carousel is open, and then redraws the limit text and prompts. Init, Open, SoftRefresh
 * and OnClose always act on both panels together. Editing the storage's slot limit is a mode
 * shared through settingLimit, curLimit and oldSlotLimit. StorageLimitSetCommand enters the mode,
 * mouse scrolling changes curLimit and masks the slots past it, and StopSettingLimit either
 * commits curLimit to the inventory or restores the saved value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class InventoryNavigator : MachineMenuWithInventoryUI<ChestInstance>
{
    /// <summary>
    /// Inventory ids for this menu: Player is -1, the storage's output is 0, and NONE (-2) means no
    /// inventory.
    /// </summary>
    public enum StorageInventoryIndices
    {
        NONE = -2,
        Player = -1,
        Output = 0,
    }

    public InventoryUI playerInventoryUI;
    public InventoryUI otherInventoryUI;

    [SerializeField] public MouseInteraction playerBackdrop;
    [SerializeField] public MouseInteraction storageBackdrop;

    [SerializeField] public Button playerSortButton;
    [SerializeField] public Button storageLimitClearButton;
    [SerializeField] public Button storageLimitSetButton;
    [SerializeField] public Button storageLimitSetButtonHilit;
    [SerializeField] public Button storageLimitCancelButton;
    [SerializeField] public MouseInteraction storageLimitClickReceiver;

    [Space(10)]
    [SerializeField] public InventoryAndCraftingUI pauseMenuUI;

    [Header("UI Refs")]
    [SerializeField] public TextMeshProUGUI selectedInfoText;
    [SerializeField] public TextMeshProUGUI limitText;
    [SerializeField] public CanvasGroup resSelectedCG;
    [SerializeField] public CanvasGroup emptySelectionCG;

    [Space(10)]
    [SerializeField] public List<GameObject> turnOffWhenJustPlayerInventory;

    [Space(10)]
    [SerializeField] public CanvasGroup hotkeyAssignGroup;
    [SerializeField] public CanvasGroup moveAssignGroup;
    [SerializeField] public CanvasGroup exitMenuGroup;
    [SerializeField] public CanvasGroup cancelGroup;


    [Header("Button Prompts")]
    [SerializeField] public ControllerInventoryButtonPrompts controllerButtonPrompts;
    [SerializeField] public MKBInventoryButtonPrompts mkbButtonPrompts;

    [Space(10)]
    [SerializeField] public ButtonPromptUI sortInventoryBP;
    [SerializeField] public ButtonPromptUI sortChestBP;

    [SerializeField] public ButtonPromptUI limitStorageBP;
    [SerializeField] public ButtonPromptUI clearLimitBP;

    [Space(10)]
    [SerializeField] public ButtonPromptUI grabDropStackBP;
    [SerializeField] public ButtonPromptUI grabDrop1BP;

    /// <summary>
    /// Reads only the player panel's selection, even while the storage panel has focus.
    /// </summary>
    public ResourceStack selectedStack { get { return playerInventoryUI.resourceGridUI.GetSelectedResource(); } }


    public override MachineTypeEnum GetMachineEnumType()
    {
        return MachineTypeEnum.Chest;
    }

    public void ProcessJoystick()
    {
        CarouselUI playerCarouselUI = playerInventoryUI.GetComponent<CarouselUI>();
        CarouselUI otherCarouselUI = otherInventoryUI.GetComponent<CarouselUI>();

        // Stack action: Throw, or in TwoClick_Stack mode a right click instead.
        bool playerPressed = (GlobalSettings.clickMode != ClickMode.TwoClick_Stack && ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Throw)) || (GlobalSettings.clickMode == ClickMode.TwoClick_Stack && InputUtil.rightClickDown);
        // Single-item action: Throw1, and a right click, or in TwoClick_Stack mode Throw instead of
        // the right click, so one press sets only one of the two flags.
        bool playerPressed1 = ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Throw1) || (GlobalSettings.clickMode == ClickMode.TwoClick_Stack && ReInput.players.GetPlayer(0).GetButtonDown(RewiredConsts.Action.Throw)) || (GlobalSettings.clickMode != ClickMode.TwoClick_Stack && InputUtil.rightClickDown);

        // player
        if (playerCarouselUI.IsOpen())
        {
            // When the player carousel is open, this branch ends with a return, so the storage
            // block and the limit-editing section below run only while the player carousel is
            // closed.
            int curSlot = playerInventoryUI.curSelectedSlotIndex;
            int adjustedSlot = curSlot;

            // The selection is rebuilt every frame: all selection is cleared, HandleSelectItem and
            // UpdateMachineUI run, and then the index captured above is restored without
            // highlight.
            playerInventoryUI.resourceGridUI.DeselectAll();

            playerInventoryUI.HandleSelectItem(); // to support quick nav
            playerInventoryUI.UpdateMachineUI();

            // Do not highlight and select, player should be able to select even if it's empty. useful for when they want to click on another inventory slot and swap it with the items they're holding
            playerInventoryUI.curSelectedSlotIndex = adjustedSlot;
            playerInventoryUI.SetSelectedIndex(adjustedSlot, highlight: false);

            // press this to select all resources of one *type* in tf
            if (adjustedSlot >= 0 && !controllerButtonPrompts.handIconMask.activeSelf && InputUtil.GetAction(RewiredConsts.Action.Throw))
            {
                // The hand icon mask works as a latch: while it stays active, further Throw
                // actions do not grab again.
                controllerButtonPrompts.handIconMask.SetActive(true);
                // Grabs every resource of the selected slot's type; with no slot selected there is
                // nothing to grab.
                GameState.grabbedResource = playerInventoryUI.machine.GetInventory().GetResourceOfType(playerInventoryUI.machine.GetInventory().resources[adjustedSlot].type);
            }


            // Both backdrops receive input on every frame of this branch, so a click on either one
            // still reaches the handlers wired in Init.
            storageBackdrop.ProcessInput();
            playerBackdrop.ProcessInput();

            if (playerPressed)
            {
                // With no slot selected (-1), the press counts as a backdrop click. Otherwise it
                // goes to the slot handler with true as the first argument, the same player-side
                // value the player slot callbacks use.
                if (playerInventoryUI.curSelectedSlotIndex == -1)
                    HandleClickMachineBackdrop(true, playerInventoryUI.machine);
                else
                    HandleClickSlot(true, true);
            }

            if (playerPressed1)
            {
                if (playerInventoryUI.curSelectedSlotIndex == -1)
                    HandleClickMachineBackdrop(false, playerInventoryUI.machine);
                else
                    HandleClickSlot(true, false);
            }

            // Tab hands focus to the storage side: the player selection is cleared to -1, the
            // prompts retarget the other inventory, and the two carousels swap visibility.
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                playerInventoryUI.SetSelectedIndex(-1, highlight: false);
                controllerNavTransferParentController.SetInputPrompts(this, transferTargetUI: otherInventoryUI);
                otherCarouselUI.RevealAll();   // Force all carousel ui to appear
                playerCarouselUI.HideAll();    // Hide carousel UI of active while navigating across the two menus
            }

            return;
        }


        // storage (other inv)
        {
            int curSlot = otherInventoryUI.resourceGridUI.curSelectedSlotIndex;
            int adjustedSlot = otherInventoryUI.resourceGridUI.GetAdjustedIndex(curSlot);

            // Select Nothing By Default
            otherInventoryUI.resourceGridUI.SetSelectedIndex(adjustedSlot, highlight: false);

            // This is the same grab latch as the player branch, but here the stack comes from the
            // open machine's inventory.
            if (adjustedSlot >= 0 && !controllerButtonPrompts.handIconMask.activeSelf && InputUtil.GetAction(RewiredConsts.Action.Throw))  // press this to select all resources of one *type* in chest
            {
                controllerButtonPrompts.handIconMask.SetActive(true);
                GameState.grabbedResource = machine.GetInventory().GetResourceOfType(machine.GetInventory().resources[adjustedSlot].type);
            }

            storageBackdrop.ProcessInput();
            playerBackdrop.ProcessInput();

            if (playerPressed)
            {
                // The -1 test reads curSlot, which was captured before SetSelectedIndex ran this
                // frame.
                if (curSlot == -1)
                    HandleClickMachineBackdrop(true, machine);
                else
                    HandleClickSlot(false, true);
            }

            if (playerPressed1)
            {
                if (curSlot == -1)
                    HandleClickMachineBackdrop(false, machine);
                else
                    HandleClickSlot(false, false);
            }

            // allow user to shift and navigate back to player's inventory
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                otherInventoryUI.resourceGridUI.SetSelectedIndex(-1, highlight: false);
                controllerNavTransferParentController.SetInputPrompts(this, transferTargetUI: playerInventoryUI);
                playerCarouselUI.RevealAll();    // Force all carousel ui to appear
                otherCarouselUI.HideAll();      // Hide carousel UI of active while navigating across the two menus
            }
        }

        #region custom limit
        // Sampled once per frame, before the limit section, so the cancel check below knows
        // whether the mouse is over a storage slot.
        bool inGrid = otherInventoryUI.IsMouseOverAnySlot();
        
        if (settingLimit)
        {
            // The floored wheel delta is added each frame and the result is clamped to 0 through
            // the grid's target slot count. With a target of 30 and curLimit 29, a delta of 2
            // gives 30; from 1, a delta of -2 gives 0.
            curLimit = Mathf.Clamp(curLimit + Input.mouseScrollDelta.y.FloorToInt(), 0, otherInventoryUI.resourceGridUI.GetTargetNumSlots());

            UpdateLimitedSlots(curLimit);

            // During an edit, a stack press commits the pending limit.
            if (playerPressed)
                StopSettingLimit(true);
            
            // Cancelling first sets curLimit back to oldSlotLimit, and the apply that follows
            // writes that restored value. The stored limit ends at oldSlotLimit, with hasSetLimit
            // true only if that value is above 0.
            if (inGrid && playerPressed1)
            {
                StopSettingLimit(false);
                StopSettingLimit(true);
            }

        }
        #endregion
    }

    /// <summary>
    /// Set by StorageLimitSetCommand and cleared by StopSettingLimit; while true, scroll editing
    /// runs in ProcessJoystick and the limit text shows the pending value.
    /// </summary>
    public bool settingLimit;
    /// <summary>
    /// Copied from the storage's capacityUpgradable in SoftRefresh. While it is false,
    /// UpdateLimitedSlots and Set leave the masks untouched and StopSettingLimit clears them.
    /// </summary>
    public bool canUseSlotLimits = false;

    public void UpdateLimitedSlots(int limit)
    {
        // canUseSlotLimits sits in the loop condition, so no slot is touched when it is false. A
        // slot is over the limit once its index reaches limit: with limit 4, slots 0 to 3 stay
        // clear and slot 4 onward gets both the mask and the selector.
        for (int i = 0; i < otherInventoryUI.resourceGridUI.slotCount && canUseSlotLimits; i++)
        {
            bool overLimit = i > limit - 1;
            otherInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>().GetSlot(i).SetSlotLimitMask(overLimit);
            otherInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>().GetSlot(i).SetSlotLimitSelector(overLimit);
        }
    }

    /// <summary>
    /// The limit under edit: StartSettingStorageLimit seeds it, scrolling moves it, and
    /// StopSettingLimit commits it or resets it to oldSlotLimit.
    /// </summary>
    public int curLimit;


    public void ProcessButtonPresses()
    {
        // Button prompts
        {
            // During an edit, the text shows the stack count over the pending limit in green, with
            // the grid's target slot count as Max. Otherwise it shows the stored limit, or the
            // global maximum when none is set, followed by "(max)": 7 stacks with a stored limit
            // of 20 reads "7 / 20 (max)".
            limitText.text = settingLimit ?
                limitText.text = $"{machine.GetInventory().GetAmtOfStacks()} / <color=#00ff00>{curLimit}</color> (Max: {otherInventoryUI.resourceGridUI.GetTargetNumSlots()})" :
                limitText.text = $"{machine.GetInventory().GetAmtOfStacks()} / {((machine.GetInventory().hasSetLimit) ? machine.GetInventory().storageLimit : GlobalSettings.maximumStorageMenuSlots) + " (max)"}";

            // The limit prompt needs upgradable storage and the clear prompt needs an existing
            // limit; both are hidden during an edit.
            limitStorageBP.gameObject.SetActive(machine.GetInventory().capacityUpgradable && !settingLimit);
            clearLimitBP.gameObject.SetActive(machine.GetInventory().hasSetLimit && !settingLimit);

            // The grab and sort prompts flash together while a resource is held.
            grabDropStackBP.isTitleFlash = grabDrop1BP.isTitleFlash = GameState.IsHoldingResource();
            sortInventoryBP.isTitleFlash = sortChestBP.isTitleFlash = GameState.IsHoldingResource();
        }
    }

    public override void Init()
    {
        base.Init();

        // Create function for backdrop input (store all into playerInventoryUI_Storage)
        storageBackdrop.OnClick = InventoryGridUI.MakeClickBackdropFunction(()=>machineRef, isLeftClick: false);
        // The storage backdrop reads machineRef through a lambda, so it follows whichever chest is
        // open at click time. The player backdrop passes a null accessor, which is never called on
        // that path. Both handlers pass isLeftClick false, and a click on
        // storageLimitClickReceiver cancels a limit edit.
        playerBackdrop.OnClick = InventoryGridUI.MakeClickBackdropFunction(null, isLeftClick: false, isPlayerInventory: true);

        // Create functions for buttons and display relevant button text

        storageLimitClickReceiver.OnClick = ()=>StopSettingLimit(false);

        // Each panel's grid is initialised only after the click handlers are wired.
        playerInventoryUI.resourceGridUI.Init();
        otherInventoryUI.resourceGridUI.Init();
    }

    public override void Open(in MachineInstanceRef<ChestInstance> machineRef)
    {
        base.Open(machineRef);

        // The player panel's mask stays off while the chest menu is open; OnClose turns it back
        // on.
        playerInventoryUI.ShowMask(false);

        playerInventoryUI.resourceGridUI.Open();
        otherInventoryUI.resourceGridUI.Open();

        // Forcing the rebuild right after both grids open makes their layouts valid in this frame
        // instead of waiting for Unity's deferred layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(playerInventoryUI.resourceGridUI.GetComponentInParent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(otherInventoryUI.resourceGridUI.GetComponentInParent<RectTransform>());

    }

    public void Refresh(bool hardRefresh = false)
    {
        playerInventoryUI.Refresh(hardRefresh);
        otherInventoryUI.Refresh(hardRefresh);
    }

    public void Set()
    {
        // The prompt label depends on whether a limit already exists.
        limitStorageBP.key = machine.GetInventory().hasSetLimit ? "Increase Max Slots" : "Limit Storage";

        playerInventoryUI.Set(machine, array: null);
        otherInventoryUI.Set(machine, array: null);

        // Sets only the mask, not the selector, for slots at or past storageLimit; with
        // storageLimit 0, every slot is masked.
        for (int i = 0; i < otherInventoryUI.resourceGridUI.slotCount && canUseSlotLimits; i++)
            otherInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>().GetSlot(i).SetSlotLimitMask(i > machine.GetInventory().storageLimit - 1);

        UpdateSelectedText();
    }

    public override void ProcessInput()
    {
        // The storage container is toggled only while the player panel is open, but the player
        // container is toggled on every press.
        if (InputUtil.MoveBetweenStorageNavButtonDown)
        {
            if (playerInventoryUI.isOpen)
                otherInventoryUI.resourceGridUI.container.ToggleFirstObject();
            
            playerInventoryUI.resourceGridUI.container.ToggleFirstObject();
        }

        // Input runs before the button prompts, so the limit text and prompts reflect any edit
        // made this frame.
        ProcessJoystick();
        ProcessButtonPresses();
    }

    public override void SoftRefresh()
    {
        playerInventoryUI.ApplyState(InventoryUI.State.selected);
        otherInventoryUI.ApplyState(InventoryUI.State.selected);

        playerInventoryUI.SetMaxSelectable(showSelectableCount: true);
        otherInventoryUI.SetMaxSelectable(showSelectableCount: true);

        // Refreshed before Set because Set reads this flag to draw the limit masks.
        canUseSlotLimits = machine.GetInventory().capacityUpgradable;
        Set();

        LayoutRebuilder.ForceRebuildLayoutImmediate(playerInventoryUI.resourceGridUI.GetComponentInParent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(otherInventoryUI.resourceGridUI.GetComponentInParent<RectTransform>());
    }

    public override void OnClose(bool closeCarouselUI = true)
    {
        base.OnClose();

        playerInventoryUI.ShowMask(true);

        playerInventoryUI.resourceGridUI.Close();
        otherInventoryUI.resourceGridUI.Close();

        // Reset these back to player inventory
        playerInventoryUI.resourceGridUI.container.selectOnAwake = true;
        otherInventoryUI.resourceGridUI.container.selectOnAwake = false;

        // Both panels scroll back to the top, so the next open starts at the first row.
        playerInventoryUI.resourceGridUI.ScrollTo(0);
        otherInventoryUI.resourceGridUI.ScrollTo(0);

        // Highlighting is off while closed; OnOpen turns it back on.
        playerInventoryUI.resourceGridUI.enableHighlightSelector = false;
        otherInventoryUI.resourceGridUI.enableHighlightSelector = false;

        // A limit still being edited when the menu closes is kept.
        if (settingLimit)
            StopSettingLimit(true);

        GameState.isWithdrawingFromStorage = false;
    }

    /// <summary>
    /// Mirrors OnClose by enabling highlights and making the player container the one selected on
    /// awake.
    /// </summary>
    public override void OnOpen()
    {
        playerInventoryUI.resourceGridUI.enableHighlightSelector = true;
        otherInventoryUI.resourceGridUI.enableHighlightSelector = true;

        playerInventoryUI.resourceGridUI.container.selectOnAwake = true;
        otherInventoryUI.resourceGridUI.container.selectOnAwake = false;

        // The pause menu page opens only for furnace and workbench machines, sized by the x
        // dimension for a furnace and the y dimension for a workbench.
        if (machine.GetMachineEnumType() == MachineTypeEnum.Furnace)
        {
            pauseMenuUI.Open(PageType.MachineWorkbench, furnaceInventoryUI.tableDimensions.x);
        }
        else if (machine.GetMachineEnumType() == MachineTypeEnum.WorkBench)
        {
            pauseMenuUI.Open(PageType.MachineWorkbench, workbenchInventoryUI.tableDimensions.y);
        }
    }

    public void UpdateSelectedText()
    {
        // The info bar follows the player panel's selection, not the storage's.
        ResourceStack mouseOverRes = playerInventoryUI.resourceGridUI.GetSelectedResource();

        // Update context text bar
        if (mouseOverRes.isNull)
        {
            resSelectedCG.alpha = 0;
            emptySelectionCG.alpha = 1;

            // With nothing selected, capacity text appears only when a limit is set, as resource
            // count over limit plus the global maximum; otherwise the text is empty.
            selectedInfoText.text = machine.GetInventory().hasSetLimit ? "Storage Capacity: " + machine.GetInventory().resources.Count + " / " + machine.GetInventory().storageLimit + "\nMax Capacity: " + (GlobalSettings.maximumStorageMenuSlots) : "";
        }
        else
        {
            resSelectedCG.alpha = 1;
            emptySelectionCG.alpha = 0;

            selectedInfoText.text = "[" + GameState.GetResourceNameDisplay(mouseOverRes) + "] " + GameState.GetResourceInfo(mouseOverRes) + (mouseOverRes.isNull ? "" : GameState.GetResourceAmountInfo(mouseOverRes, true));
        }
    }

    /// <summary>
    /// Clearing drops hasSetLimit but leaves storageLimit as it was, so a later Set or edit starts
    /// from that old value.
    /// </summary>
    public void StorageLimitClearCommand()
    {
        machine.GetInventory().hasSetLimit = false;

        Set();

        // Runs after Set and ignores canUseSlotLimits, so every mask ends up cleared.
        for (int i = 0; i < otherInventoryUI.resourceGridUI.slotCount; i++)
            otherInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>().GetSlot(i).SetSlotLimitMask(false);
    }

    public void StorageLimitSetCommand()
    {
        // The flag is set before setup, so scroll editing in ProcessJoystick starts on the next
        // frame.
        settingLimit = true;

        StartSettingStorageLimit(machine.GetInventory().storageLimit);
    }

    public void StartSettingStorageLimit(int currentMachineSettingLimit)
    {
        // Shows the highlighted set button and moves the cursor texture to y -40; StopSettingLimit
        // moves it back to +40.
        storageLimitSetButtonHilit.gameObject.SetActive(true);

        giveMeCursor.cursorTextureRect.anchoredPosition = new Vector2(0f, -40f);

        // The saved value is read from the inventory, not from the argument, so a cancel restores
        // what is stored.
        oldSlotLimit = machine.GetInventory().storageLimit;

        var invGridUI = playerInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>();
        // The player grid's navigation container stays disabled for the whole edit;
        // StopSettingLimit re-enables it.
        invGridUI.ui.resourceGridUI.container.enabled = false;

        curLimit = currentMachineSettingLimit;
        UpdateLimitedSlots(curLimit);
    }

    public int oldSlotLimit = 0;

    public void StopSettingLimit(bool applyChanges)
    {
        settingLimit = false;

        storageLimitSetButtonHilit.gameObject.SetActive(false);

        giveMeCursor.cursorTextureRect.anchoredPosition = new Vector2(0f, 40f);

        var invGridUI = playerInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>();
        
        // If the mouse is over a player slot, that slot is reselected without highlight, unless
        // the right mouse button went down this frame.
        bool canSelect = invGridUI.IsMouseOverAnySlot();
        if (canSelect)
        {
            int tempCurSlot = invGridUI.ui.resourceGridUI.curSelectedSlotIndex;
            int tempAdjustedSlot = invGridUI.ui.resourceGridUI.GetAdjustedIndex(tempCurSlot);

            if (!Input.GetMouseButtonDown(1))
                invGridUI.ui.resourceGridUI.SetSelectedIndex(tempAdjustedSlot, highlight: false);
        }

        invGridUI.ui.resourceGridUI.container.enabled = true;

        // A cancel restores curLimit, while an apply writes it with 0 meaning no limit: curLimit 0
        // stores hasSetLimit false and 0, and curLimit 8 stores true and 8.
        if (!applyChanges)
        {
            curLimit = oldSlotLimit;
        }
        else
        {
            machine.GetInventory().hasSetLimit = curLimit > 0;
            machine.GetInventory().storageLimit = curLimit;
        }

        // The OnRefreshSelction callback is used when one is assigned, and SoftRefresh otherwise.
        if (OnRefreshSelction != null)
            OnRefreshSelction(refreshHighlight: false, hardRefresh: true);
        else
            SoftRefresh();

        // This final mask pass uses curLimit after the restore or commit, so a cancelled edit
        // redraws the previous limit.
        for (int i = 0; i < otherInventoryUI.resourceGridUI.slotCount; i++)
            otherInventoryUI.resourceGridUI.GetComponent<InventoryGridUI>().GetSlot(i).SetSlotLimitMask(canUseSlotLimits && i > curLimit - 1);
    }

    public void StorageLimitCancelCommand()
    {
        // Restores and then applies, so a cancel also rewrites hasSetLimit and storageLimit from
        // oldSlotLimit.
        curLimit = oldSlotLimit;
        StopSettingLimit(true);
    }

    public void OverridePlayerSlotCallbacks(InventoryResourceSlotUI slot, int index)
    {
        // onClick and onClick1 are stored on the slot's parent grid, so every slot of that grid
        // shares them, while onMouseover is per slot and captures its index. onClick pairs with
        // the stack press and onClick1 with the single-item press, as in ProcessJoystick.
        slot.parentGrid.onClick = ()=>HandleClickSlot(true, true);
        slot.parentGrid.onClick1 = ()=>HandleClickSlot(true, false);
        slot.onMouseover = ()=>OnSlotMouseover(index);
    }

    public void OverrideInventorySlotCallbacks(InventoryResourceSlotUI slot, int index)
    {
        // This is the same wiring as the player version, with false as the first argument.
        slot.parentGrid.onClick  = ()=>HandleClickSlot(false, true);
        slot.parentGrid.onClick1 = ()=>HandleClickSlot(false, false);
        slot.onMouseover = ()=>OnSlotMouseover(index);
    }
}
