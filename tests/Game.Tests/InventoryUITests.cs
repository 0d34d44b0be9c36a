/*
 * Checks the inventory screens and widgets in the loaded scene by driving them the way a player
 * would. Tests open menus through the carousel or the chest navigator, press Rewired actions and
 * keys, push the stick, click slots and step frames. Each test then reads back label texts, canvas
 * alpha, selection indices, the grabbed stack and the amounts held by the player or a chest.
 * Settings a test changes, such as screen height, control scheme and click mode, are reset in
 * finally blocks, so later tests start from the defaults.
 */
using System.Linq;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestScene;

// The inventory page in the carousel's inventory tab, the chest screen, the slot widgets,
// the build cursor label and cost rows, core cards, the crafting queue HUD, the craft reminder and
// the pickup streaks, in the program's scene.
public class InventoryUITests : ConsoleTest
{
    // Read after the base class has loaded the scene.
    InventoryAndCraftingUI menu => UIManager.instance.inventoryCraftingMenu;
    InventoryPageUI page => menu.inventoryPage;
    InventoryGridUI pageGrid => page.inventoryUI.resourceGridUI;
    /// <summary>
    /// Finds the scene's chest navigator on each read. Tests use it both to open chests and to
    /// reach the two grids of the chest screen.
    /// </summary>
    InventoryNavigator chest => Object.FindObjectOfType<InventoryNavigator>();

    // One frame with the left stick pushed.
    static void Stick(float x, float y)
    {
        // Sets both left-stick axes for player 0 and runs one frame so navigation reads them. It
        // then zeroes the axes so the push is not seen again next frame.
        var input = ReInput.players.GetPlayer(0);
        input.SetAxis(RewiredConsts.Action.LeftStickX, x);
        input.SetAxis(RewiredConsts.Action.LeftStickY, y);
        Step();
        input.SetAxis(RewiredConsts.Action.LeftStickX, 0f);
        input.SetAxis(RewiredConsts.Action.LeftStickY, 0f);
    }

    static string CountText(InventoryGridUI grid, int slot)
    {
        // Reads the first count label of a slot; a slot with nothing in it shows an empty string.
        return grid.GetSlot(slot).resourceCountTexts[0].text;
    }

    void OpenInventory()
    {
        // Opens the inventory menu through the carousel; the frame step lets it update before
        // tests read it.
        UIManager.instance.carouselUI.OpenCarouselMenu(menu);
        Step();
    }

    GenericMachineInstanceRef OpenChest()
    {
        // Builds a Container and opens the chest screen on it, stepping a frame. It returns the
        // reference so tests can count what the chest holds.
        var chestRef = Build(Def<StorageChestDefinition>("Container"), 0);
        chest.Open(new MachineInstanceRef<ChestInstance> { genericRef = chestRef });
        Step();
        return chestRef;
    }

    static int ChestCount(GenericMachineInstanceRef chestRef, string resourceName)
    {
        // Totals the named resource across the chest's inventory.
        return chestRef.GetInventory().GetTotalAmtOf(new ResourceStack(TestScene.Id(resourceName), 1));
    }

    [Fact]
    public void InventoryPageShowsTheAddedResourcesAndTheHoveredOne()
    {
        Run("add IronOre 5");
        Run("add CopperOre 100");
        OpenInventory();

        // The page shows the player's own inventory object, with one slot per base encumbrance
        // slot.
        Assert.Same(GameState.playerInventory, page.inventoryUI.GetInventory());
        Assert.Equal(GameDefines.instance.baseEncumbranceSlotCount, pageGrid.slotCount);
        // Added resources fill slots in order: IronOre goes in slot 0, CopperOre in slot 1, and
        // slot 2 stays blank.
        Assert.Equal("5", CountText(pageGrid, 0));
        Assert.Equal("100", CountText(pageGrid, 1));
        Assert.Equal("", CountText(pageGrid, 2));
        // While the menu is open, the build prompt has no key; after closing it shows E again.
        Assert.Equal("", page.buildPrompt.key);

        // Hovering slot 1 makes the inspector show CopperOre's display name and count at full
        // alpha, with the mouse prompts filled in.
        pageGrid.GetSlot(1).OnPointerEnter(null);
        Step();
        Assert.Equal("Copper Ore", page.selectedInfoName.text);
        Assert.Equal("x100", page.selectedInfoQuantity.text);
        Assert.Equal(1f, page.inspectorMask.alpha);
        Assert.Equal("L-Click", page.pickUpDropMKBBP.key);
        Assert.Equal("Shift + R-Click", page.drop1BP.key);
        Assert.True(page.navigatePrompt.gameObject.activeSelf);

        // Pointing at the crafting section leaves nothing hovered.
        page.craftingSectionMouseover.OnPointerEnter(null);
        Step();
        // With nothing hovered, the inspector is half faded and the no-resource mask shows fully.
        Assert.Equal(0.5f, page.inspectorMask.alpha);
        Assert.Equal(1f, page.inspectorNoResourceMask.alpha);
        Assert.True(page.exitMenuPrompt.gameObject.activeSelf);

        UIManager.instance.carouselUI.CloseCarouselMenu();
        Step();
        Assert.Equal("E", page.buildPrompt.key);
    }

    // The preview texture is made once; the image widens for screens taller than 16:9.
    [Theory]
    [InlineData(1080, 15360f)]
    [InlineData(1200, 17066.666f)]
    [InlineData(720, 15360f)]
    public void PreviewImageFollowsTheScreenShape(int screenHeight, float width)
    {
        // Screen.height is set directly here, and the finally block restores 1080 for the other
        // tests.
        Screen.height = screenHeight;
        try
        {
            // The second call must leave the camera and the image on the same texture as the
            // first.
            page.InitRenderTexture();
            var texture = page.renderCamera.targetTexture;
            page.InitRenderTexture();
            Assert.Same(texture, page.renderCamera.targetTexture);
            Assert.Same(texture, page.renderImage.texture);
            Assert.Equal(1920, texture.width);
            // Image height stays 8640. Width is 15360 at 16:9 and wider, and grows for taller
            // screens: at height 1200 it is 15360 × 1200 / 1080 = 17066.67, while 720 stays at
            // 15360.
            Assert.Equal(width, page.renderImage.rectTransform.sizeDelta.x, 1);
            Assert.Equal(8640f, page.renderImage.rectTransform.sizeDelta.y);
        }
        finally
        {
            Screen.height = 1080;
        }
    }

    // The left stick steps along a row and between rows; west of the first slot hands over.
    [Fact]
    public void StickMovesTheSelectionOverTheGrid()
    {
        Run("add IronOre 5");
        // The stick only moves the selection under the controller scheme; the finally block puts
        // mouse and keyboard back.
        GlobalSettings.controlScheme = ControlScheme.Controller;
        try
        {
            OpenInventory();
            page.inventoryNav.SelectItem(0);
            Step();
            Assert.Equal("Iron Ore", page.selectedInfoName.text);

            // Rows hold 8 slots: right from 0 reaches 1, down from 1 reaches 9, left reaches 8,
            // and up returns to 0.
            Stick(1f, 0f);
            Assert.Equal(1, page.selectedIndex);
            Stick(0f, -1f);
            Assert.Equal(9, page.selectedIndex);
            Stick(-1f, 0f);
            Assert.Equal(8, page.selectedIndex);
            Stick(0f, 1f);
            Assert.Equal(0, page.selectedIndex);
            // A stick held short of the dead zone does nothing.
            Stick(0.3f, 0f);
            Assert.Equal(0, page.selectedIndex);
            // After these moves, the inventory nav is still the active controller navigation.
            Assert.Same(page.inventoryNav, HotkeyManager.ActiveControllerNav);

            // The last row: east goes to the last slot.
            page.inventoryNav.SelectItem(pageGrid.slotCount - 8);
            Stick(1f, 0f);
            Assert.Equal(pageGrid.slotCount - 1, page.selectedIndex);

            // West of slot 0 clears the grid selection to -1 and toggles the page's carousel side.
            page.inventoryNav.SelectItem(0);
            var side = page.GetComponent<CarouselUI>();
            bool wasOpen = side.IsOpen();
            Stick(-1f, 0f);
            Assert.Equal(-1, page.inventoryNav.currentSelectedItemIndex);
            Assert.NotEqual(wasOpen, side.IsOpen());
        }
        finally
        {
            GlobalSettings.controlScheme = ControlScheme.MouseAndKeyboard;
        }
    }

    [Fact]
    public void ChestScreenMovesStacksAndSingleItemsBothWays()
    {
        Run("add IronOre 5");
        var chestRef = OpenChest();
        // The storage nav button moves the selection in and out of this container, the player's
        // grid.
        var playerNav = chest.playerInventoryUI.resourceGridUI.container;

        // The storage nav button moves the selection between the sides; the screen stays open.
        playerNav.SelectItem(0);
        // The first press selects slot 0 of the chest grid and clears the player's selection; a
        // second press brings it back.
        Press(RewiredConsts.Action.MoveBetweenStorageNav);
        Assert.True(UIManager.instance.IsMenuOpen(chest));
        Assert.Equal(-1, playerNav.currentSelectedItemIndex);
        Assert.Equal(0, chest.otherInventoryUI.resourceGridUI.container.currentSelectedItemIndex);
        Press(RewiredConsts.Action.MoveBetweenStorageNav);
        Assert.Equal(0, playerNav.currentSelectedItemIndex);

        // Throw on a selected slot with an empty hand picks up the whole stack of 5, leaving the
        // slot's label blank.
        Press(RewiredConsts.Action.Throw);
        Assert.Equal(5, GameState.grabbedResource.count);
        Assert.Equal(0, Count("IronOre"));
        Assert.Equal("", CountText(chest.playerInventoryUI.resourceGridUI, 0));

        // Tab held for two frames switches sides once.
        PressKey(KeyCode.Tab, frames: 2);
        // After the switch, the chest side's carousel is the one open.
        Assert.True(chest.otherInventoryUI.GetComponent<CarouselUI>().IsOpen());
        chest.otherInventoryUI.resourceGridUI.container.SelectItem(0);
        // Throw1 puts down one item from the hand. Throw then puts down the other 4, so the chest
        // holds 5 and the hand is empty.
        Press(RewiredConsts.Action.Throw1);
        Assert.Equal(1, ChestCount(chestRef, "IronOre"));
        Assert.Equal(4, GameState.grabbedResource.count);
        Press(RewiredConsts.Action.Throw);
        Assert.Equal(5, ChestCount(chestRef, "IronOre"));
        Assert.False(GameState.IsHoldingResource());
        Assert.Equal("5", CountText(chest.otherInventoryUI.resourceGridUI, 0));
        // The withdrawing flag stays set while the chest screen is open and is cleared when it
        // closes.
        Assert.True(GameState.isWithdrawingFromStorage);

        // A right click on the pointed-at chest slot puts one down.
        chest.otherInventoryUI.resourceGridUI.GetSlot(1).OnPointerEnter(null);
        // The hand is set to three CopperOre directly. A right click on the hovered slot puts one
        // there and keeps two.
        GameState.grabbedResource = new ResourceStack(TestScene.Id("CopperOre"), 3);
        PressKey(KeyCode.Mouse1);
        Assert.Equal(1, ChestCount(chestRef, "CopperOre"));
        Assert.Equal(2, GameState.grabbedResource.count);
        // The hand is emptied and the hover ended so the next presses act on the selected slot
        // instead of the pointer.
        GameState.grabbedResource = ResourceStack.NULL;
        chest.otherInventoryUI.resourceGridUI.GetSlot(1).OnPointerExit(null);
        chest.otherInventoryUI.resourceGridUI.container.SelectItem(0);

        // One back out of the chest and into the player's inventory.
        Press(RewiredConsts.Action.Throw1);
        // With an empty hand, Throw1 on the chest slot takes one IronOre out, leaving 4.
        Assert.Equal(4, ChestCount(chestRef, "IronOre"));
        PressKey(KeyCode.Tab, frames: 2);
        chest.playerInventoryUI.resourceGridUI.container.SelectItem(0);
        // Putting that one down in the player's grid brings the player's IronOre back to 1.
        Press(RewiredConsts.Action.Throw);
        Assert.Equal(1, Count("IronOre"));
        Assert.False(GameState.IsHoldingResource());

        chest.CloseMenuUI();
        Assert.False(UIManager.instance.IsMenuOpen(chest));
        Assert.False(GameState.isWithdrawingFromStorage);
    }

    // With no slot selected, Throw puts the hand's stack into the inventory; in two-click mode
    // a right click moves the slot's stack and nothing else.
    [Fact]
    public void ChestScreenThrowWithNoSlotAndTwoClickRightClick()
    {
        Run("add IronOre 5");
        OpenChest();
        var playerNav = chest.playerInventoryUI.resourceGridUI.container;
        // A selection of -1 leaves no slot selected, so Throw acts on the hand's stack instead of
        // a slot.
        playerNav.SelectItem(-1);
        chest.controllerButtonPrompts.handIconMask.SetActive(false);
        GameState.grabbedResource = new ResourceStack(TestScene.Id("CopperOre"), 3);
        Press(RewiredConsts.Action.Throw);
        Assert.Equal(3, Count("CopperOre"));
        Assert.False(GameState.IsHoldingResource());

        // Two-click stack mode is switched back to one-click in the finally block.
        GlobalSettings.clickMode = ClickMode.TwoClick_Stack;
        try
        {
            playerNav.SelectItem(0);
            // In this mode, a right click on selected slot 0 picks up all five IronOre.
            PressKey(KeyCode.Mouse1);
            Assert.Equal(5, GameState.grabbedResource.count);
            Assert.Equal(0, Count("IronOre"));
        }
        finally
        {
            GlobalSettings.clickMode = ClickMode.OneClick;
        }
    }

    // A click picks up a slot's stack or one of it with nothing in hand, and puts down the
    // hand's stack or one of it otherwise; the player's carry limit takes all or nothing.
    [Theory]
    [InlineData(true, 7, 0)]
    [InlineData(false, 1, 6)]
    public void SlotClicksPickUpAndPutDown(bool isLeftClick, int picked, int left)
    {
        Run("add IronOre 7");
        var chestRef = OpenChest();
        // Left click picks up all 7, leaving 0; right click picks up 1, leaving 6.
        chest.playerInventoryUI.resourceGridUI.HandleClickSlot(0, isLeftClick);
        Assert.Equal(picked, GameState.grabbedResource.count);
        Assert.Equal(left, Count("IronOre"));

        // Chest grid slots are numbered after the player's active slots, so the first chest slot
        // sits at playerActiveSlots.Count.
        int chestSlot = GameState.playerActiveSlots.Count;
        chest.otherInventoryUI.resourceGridUI.HandleClickSlot(chestSlot, isLeftClick);
        // A left click puts the whole hand down and a right click puts one down, so the chest ends
        // with 7 or 1.
        Assert.Equal(isLeftClick ? picked : 1, ChestCount(chestRef, "IronOre"));

        // A stack too big for the player's free slots stays in hand.
        int tooMany = 100 * GameDefines.instance.baseEncumbranceSlotCount + 1;
        // 100 per slot times the slot count, plus one, is more than the player's inventory slots
        // can hold here.
        GameState.grabbedResource = new ResourceStack(TestScene.Id("IronOre"), tooMany);
        InventoryGridUI.HandleClickPlayerInventoryBackdrop(true);
        Assert.Equal(tooMany, GameState.grabbedResource.count);
        // The chest's backdrop takes what fits.
        InventoryGridUI.HandleClickMachineBackdrop(true, chestRef);
        // The chest ends with 100 IronOre in each of its slots.
        Assert.Equal(chestRef.GetInventory().NumSlots * 100, ChestCount(chestRef, "IronOre"));
    }

    // The limit is set with the wheel and applied, cancelled, and cleared; a limited chest
    // fills only the slots under the limit.
    [Fact]
    public void ChestSlotLimitSetAppliedCancelledAndCleared()
    {
        var chestRef = OpenChest();
        var inventory = chestRef.GetInventory();
        var grid = chest.otherInventoryUI.resourceGridUI;
        // A new chest can use every slot.
        Assert.All(grid.resourceSlots, slot => Assert.Equal(0f, slot.slotLimitedMask.alpha));
        // Tab moves to the chest side before the limit is changed.
        PressKey(KeyCode.Tab);

        // The wheel takes the limit down from the slot count to 3.
        chest.storageLimitSetButton.onClick.Invoke();
        // A scroll of 3 minus the slot count moves the limit from NumSlots to 3 in one frame. The
        // label shows the pending value in green, and slots from index 3 on get the limited mask.
        Input.mouseScrollDelta = new Vector2(0f, 3 - inventory.NumSlots);
        Step();
        Input.mouseScrollDelta = Vector2.zero;
        Assert.Equal($"0 / <color=#00ff00>3</color> (Max: {inventory.NumSlots})", chest.limitText.text);
        Assert.Equal(0f, grid.GetSlot(2).slotLimitedMask.alpha);
        Assert.Equal(1f, grid.GetSlot(3).slotLimitedMask.alpha);
        // Throw confirms the pending limit: the inventory stores it, and the label loses its
        // colour.
        Press(RewiredConsts.Action.Throw);
        Assert.True(inventory.hasSetLimit);
        Assert.Equal(3, inventory.storageLimit);
        Assert.Equal("0 / 3 (max)", chest.limitText.text);
        Assert.Equal(1f, grid.GetSlot(3).slotLimitedMask.alpha);
        Assert.Equal("Increase Max Slots", chest.limitStorageBP.key);

        // With 3 usable slots of 100, adding 400 IronOre still returns true but leaves 100 over.
        Assert.True(inventory.TryAdd(TestScene.Id("IronOre"), true, 400, out int remainder));
        Assert.Equal(100, remainder);

        // Scrolling up by 2 and then cancelling keeps the stored limit at 3 and leaves
        // limit-setting mode.
        chest.storageLimitSetButton.onClick.Invoke();
        Input.mouseScrollDelta = new Vector2(0f, 2f);
        Step();
        Input.mouseScrollDelta = Vector2.zero;
        chest.storageLimitCancelButton.onClick.Invoke();
        Assert.Equal(3, inventory.storageLimit);
        Assert.False(chest.settingLimit);

        // Clearing removes the limit and the slot masks, and the prompt returns to Limit Storage.
        chest.storageLimitClearButton.onClick.Invoke();
        Assert.False(inventory.hasSetLimit);
        Assert.Equal(0f, grid.GetSlot(3).slotLimitedMask.alpha);
        Assert.Equal("Limit Storage", chest.limitStorageBP.key);

        // Closing keeps the clear, and an untouched second chest keeps its own limit.
        chest.CloseMenuUI();
        Assert.False(inventory.hasSetLimit);
        // A second chest that is opened and closed without a limit keeps its limit equal to its
        // slot count.
        var second = Build(Def<StorageChestDefinition>("Container"), 4);
        chest.Open(new MachineInstanceRef<ChestInstance> { genericRef = second });
        Step();
        chest.CloseMenuUI();
        Assert.False(second.GetInventory().hasSetLimit);
        Assert.Equal(second.GetInventory().NumSlots, second.GetInventory().storageLimit);
    }

    [Fact]
    public void SlotWidgetsDrawTheirResource()
    {
        var iron = ResourceInfo.Get(TestScene.Id("IronOre"));
        Step();
        var slot = pageGrid.GetSlot(0);
        // A count of 0 shows no number, but the coloured mask stays on.
        slot.Set(iron, 0);
        Assert.Equal("", slot.resourceCountTexts[0].text);
        Assert.Equal(1f, slot.coloredMask.alpha);
        // xedOut shows the X group. A later Set without it hides the X, and Clear drops the
        // resource while the X stays hidden.
        slot.Set(iron, 3, xedOut: true);
        Assert.Equal(1f, slot.xCanvasGroup.alpha);
        Assert.Same(iron, slot.resourceType);
        slot.Set(iron, 3);
        Assert.Equal(0f, slot.xCanvasGroup.alpha);
        slot.Clear();
        Assert.Null(slot.resourceType);
        Assert.Equal(0f, slot.xCanvasGroup.alpha);

        // Shortcut slots print every count; inside the chest screen a selected one shows the
        // shortcut's key.
        var shortcut = TechTreePage.Widget<InventoryResourceSlotUI_ShortcutMenu>(chest.playerInventoryUI.transform, "Shortcut", "resourceIcons", "selectedMasks", "resourceCountTexts", "toolbarIndexMasks", "toolbarIndexTexts");
        shortcut._rect = shortcut.gameObject.AddComponent<RectTransform>();
        shortcut.Set(iron, 0, xedOut: true);
        // Unlike the grid slot, a count of 0 prints as 0 here, and the second Set without xedOut
        // clears the X.
        shortcut.Set(iron, 0, false, toolbarIndex: 4);
        Assert.Equal(0f, shortcut.xCanvasGroup.alpha);
        Assert.Equal("0", shortcut.resourceCountTexts[0].text);
        Assert.Equal("4", shortcut.toolbarIndexTexts[0].text);
        // Selected inside the chest screen, the index text shows shortcutIndex plus one, so 2
        // gives 3.
        GameState.shortcutIndex = 2;
        shortcut.SetSelected(true);
        Assert.Equal("3", shortcut.toolbarIndexTexts[0].text);
        Assert.Equal(1f, shortcut.toolbarIndexMasks[0].alpha);
        shortcut.SetSelected(false);
        Assert.Equal(0f, shortcut.selectedMasks[0].alpha);
    }

    [Fact]
    public void BuildCursorLabelShowsWarningsAndVariantAndCostRowsTheirResource()
    {
        // The cursor label follows the local RecipeCrafter's state each time a frame is stepped.
        var cursor = Object.FindObjectOfType<ConstructableCursorUI>();
        var variant = Part<TextMeshProUGUI>(cursor, "variantName");
        var crafter = RecipeCrafter.localInstance;
        var smelter = ResourceInfo.Get(TestScene.Id("Smelter"));
        Step();

        // A ghost that is invalid for lack of inventory shows the warning in red.
        crafter.isInvalidDisplayed = true;
        crafter.invalidType = GhostInvalidType.Inventory;
        Step();
        Assert.Equal("Not enough resources", variant.text);
        Assert.Equal(Color.red, variant.color);
        crafter.invalidType = GhostInvalidType.None;
        crafter.IsDragging = true;
        Step();
        // With invalid type None while dragging, the label reads nope.
        Assert.Equal("nope", variant.text);

        crafter.isInvalidDisplayed = false;
        // With the warning off and slot 0 filtered to Smelter, Set shows Smelter on both labels in
        // a colour other than red.
        crafter.slots[0] = new RecipeCrafter.Slot { recipeFilter = new RecipeCrafter.Filter { variant = smelter } };
        cursor.Set(smelter);
        Assert.Equal("Smelter", Part<TextMeshProUGUI>(cursor, "recipeName").text);
        Assert.Equal("Smelter", variant.text);
        Assert.NotEqual(Color.red, variant.color);

        // The craft-more shake swings the recipe name about its own place and leaves it there.
        var recipeName = Part<CanvasGroup>(cursor, "RecipeNameGroup").transform;
        recipeName.localPosition = new Vector3(20f, 0f, 0f);
        cursor.Start();
        // The private shake curve is replaced with a straight line so the offset over time is
        // known.
        typeof(ConstructableCursorUI).GetField("recipeNameShakeCurve", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(cursor, new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));
        crafter.showingCraftMoreMsg = true;
        Step(0.4f);
        Step(0.4f);
        // After two 0.4 s steps the name is mid-shake, within 5 of its rest x of 20. After a third
        // step it is back at exactly 20.
        Assert.InRange(recipeName.localPosition.x, 15f, 25f);
        Step(0.4f);
        Assert.Equal(20f, recipeName.localPosition.x);
        crafter.showingCraftMoreMsg = false;

        var row = TechTreePage.Widget<ConstructableResourceSlotUI>(cursor.transform, "CostRow");
        // Set shows the row with the resource name and stores the number needed; Clear hides the
        // row.
        row.Set(smelter, 3);
        Assert.True(row.gameObject.activeSelf);
        Assert.Equal("Smelter", Part<TextMeshProUGUI>(row, "resourceName").text);
        Assert.Equal(3, row.numNeeded);
        row.Clear();
        Assert.False(row.gameObject.activeSelf);
    }

    [Fact]
    public void CraftingQueueHudShowsQueuedCraftsAndTheOverflow()
    {
        var queue = Player.localPlayer.CraftingQueue;
        var hud = Object.FindObjectOfType<CraftingQueueGrid>();
        // Takes the first recipe with a crafting time, so progress and completion can be checked.
        var recipe = GameDefines.instance.schematicsRecipeEntries.First(r => r.duration > 0f);
        for (int i = 0; i < 10; i++)
            Assert.True(queue.Enqueue(recipe, 2));
        Step();

        var icons = hud.GetComponentsInChildren<CraftingQueueIcon>(true);
        Assert.Equal(8, icons.Length);
        Assert.All(icons, icon => Assert.Equal(1f, icon.GetComponent<CanvasGroup>().alpha));
        Assert.Equal("2", Part<TextMeshProUGUI>(icons[0], "quantityText").text);
        Assert.Equal("+2 more in queue", Part<TextMeshProUGUI>(hud, "moreInQueueText").text);
        // The first icon's fill is the queue's progress divided by the recipe duration, to 3
        // decimal places.
        Assert.Equal(queue.currentProgress / recipe.duration, Part<Image>(icons[0], "progressMasks0").fillAmount, 3);

        int before = Count(recipe.output.name);
        // One step the length of the duration finishes one craft of the first entry. That gives
        // outputQuantity and leaves 1 queued.
        Step(recipe.duration);
        Assert.Equal(before + recipe.outputQuantity, Count(recipe.output.name));
        Assert.Equal(1, queue.craftQueue[0].amt);
        // Enqueue refuses an amount of 0.
        Assert.False(queue.Enqueue(recipe, 0));
    }

    [Fact]
    public void CoreCardsShowAmounts()
    {
        Run("givecores 25");
        var card = TechTreePage.Widget<CoreInfoSquare>(null, "CoreCard");
        // The card gets the QCD_Cube count as its Green amount, and only the green core group is
        // shown.
        card.Set(ResearchCoreDefinition.CoreType.Green, Count("QCD_Cube"));
        Assert.Equal("25", Part<TextMeshProUGUI>(card, "amountText").text);
        Assert.Equal(1f, Part<CanvasGroup>(card, "greenCore").alpha);
        Assert.Equal(0f, Part<CanvasGroup>(card, "redCore").alpha);
    }

    // The amount is shown in the negative colour when nothing is researched yet, or when it is
    // below zero and that is asked for.
    [Theory]
    [InlineData(5, 0, false, true)]
    [InlineData(-2, 10, true, true)]
    [InlineData(-2, 10, false, false)]
    [InlineData(3, 10, true, false)]
    public void CoreCardNegativeColour(int available, int total, bool redNegative, bool negative)
    {
        var card = TechTreePage.Widget<CoreNeedCard>(null, "CoreCard");
        // The colours are set explicitly so the check can compare against plain red and white.
        SceneUI.SetSerialized(card, "negativeTextColor", Color.red);
        SceneUI.SetSerialized(card, "defaultTextColor", Color.white);
        card.SetAvailableOutOfTotal(ResearchCoreDefinition.CoreType.Red, available, total, redNegative);
        Assert.Equal(negative ? Color.red : Color.white, Part<TextMeshProUGUI>(card, "amountText").color);
        // The label shows available exactly as given, including its minus sign.
        Assert.Equal(available.ToString(), Part<TextMeshProUGUI>(card, "amountText").text);
    }

    // The groups slide in one after another, and hiding sends them straight out.
    [Fact]
    public void CraftReminderFadesInStaggeredAndHides()
    {
        var reminder = TechTreePage.Widget<CraftMenuReminder>(null, "CraftReminder", "groups");
        // Each group fades over 0.5 s and starts 0.1 s after the one before it.
        SceneUI.SetSerialized(reminder, "fadeAnimDuration", 0.5f);
        SceneUI.SetSerialized(reminder, "fadeAnimStaggerTime", 0.1f);
        var groups = reminder.GetComponentsInChildren<CanvasGroup>();
        // A second with no reminder shown leaves the groups at 0.
        Step(1f);
        Assert.Equal(0f, groups[0].alpha);

        reminder.ShowReminder(ResourceInfo.Get(TestScene.Id("Smelter")));
        Assert.True(reminder.showingReminder);
        // After 0.5 s the first group is at 1, and the second, 0.1 s behind, is at 0.4 / 0.5 =
        // 0.8. Another 0.2 s completes it.
        Step(0.5f);
        Assert.Equal(1f, groups[0].alpha, 2);
        Assert.Equal(0.8f, groups[1].alpha, 2);
        Step(0.2f);
        Assert.Equal(1f, groups[1].alpha);

        // SetAnimState(false) drops every group to 0 within one frame.
        reminder.SetAnimState(false);
        Step();
        Assert.Equal(0f, groups[0].alpha);
        Assert.Equal(0f, groups[1].alpha);
    }

    // Repeated pickups add to one streak until it runs out; the status shows one of its groups.
    [Fact]
    public void PickupStreaksAndActiveStatus()
    {
        var iron = ResourceInfo.Get(TestScene.Id("IronOre"));
        // A streak lasts 2 s from its latest pickup: with pickups at 0 and 1 s, it is still active
        // at 2.5 s and gone at 3.5 s.
        var notifications = new AcquiredResourceNotifications { streakDuration = 2f };
        notifications.OnCollectResource(iron, 2);
        Step(1f);
        notifications.OnCollectResource(iron, 3);
        Assert.Equal(5, notifications.activeStreaks[iron].quantity);
        Assert.Equal(2, notifications.thisFrameStreaks[iron]);
        Step(1.5f);
        notifications.RefreshStreaks();
        Assert.True(notifications.activeStreaks.ContainsKey(iron));
        Step(1f);
        notifications.RefreshStreaks();
        Assert.False(notifications.activeStreaks.ContainsKey(iron));

        var status = TechTreePage.Widget<ActiveStatus>(null, "Status");
        // Setting it inactive hides the active group's object and shows the inactive group at full
        // alpha.
        status.SetActive(false);
        Assert.False(status.activeCG.gameObject.activeSelf);
        Assert.Equal(1f, status.inactiveCG.alpha);
    }
}
