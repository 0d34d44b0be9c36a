// The start's inventory screens: the player's inventory page in the carousel's inventory tab, the
// chest screen (the player's inventory beside a chest's), and the crafting queue and build cursor
// HUD, their UI parts filled as the game's scene and prefabs hold them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the player's inventory page, the chest screen, the crafting queue and the build cursor
/// onto a UIManager that already exists, after first giving the player its interaction, crafting
/// queue and recipe crafter components. It must run after SceneUI.Build, because it looks up the
/// carousel's InventoryAndCraftingUI and the HUD's transform. One inactive slot prefab is shared by
/// every grid that Side makes, so the page and both sides of the chest screen build their slots
/// from the same template. Widgets come from TechTreePage.Widget, which fills empty serialized UI
/// parts, and the field names in the two lists below also get widgets of their own game types.
/// </summary>
public static class InventoryScreens
{
    /// <summary>
    /// The page's fields that Widget fills as widgets of their own types; without a name here, a
    /// field of a game type stays null, because Fill only creates plain Unity, UI and TextMeshPro
    /// parts and game objects.
    /// </summary>
    static readonly string[] pageParts = { "craftingSectionMouseover", "background", "buildPrompt", "navigatePrompt", "exitMenuPrompt", "sortButtonPrompt", "pickUpDropMKBBP", "pickUpSplitStackBP", "drop1BP", "assignToPrimarySlotBP", "assignToSecondarySlotBP" };
    /// <summary>
    /// The same for the chest screen; the storage limit buttons are not listed, because Fill
    /// already gives an empty Button field its own child object.
    /// </summary>
    static readonly string[] chestParts = { "playerBackdrop", "storageBackdrop", "storageLimitClickReceiver", "controllerButtonPrompts", "giveMeCursor", "sortInventoryBP", "sortChestBP", "limitStorageBP", "clearLimitBP", "grabDropStackBP", "grabDrop1BP" };

    public static void Add(Player player, UIManager ui)
    {
        player.interaction = player.gameObject.AddComponent<PlayerInteraction>();
        player.CraftingQueue = player.gameObject.AddComponent<CraftingQueue>();
        player.gameObject.AddComponent<RecipeCrafter>();

        // Prefabs are assets: kept under an inactive holder so they never run.
        var prefabs = new GameObject("InventoryPrefabs").transform;
        prefabs.gameObject.SetActive(false);
        // These three names are also filled by Widget; any list or array among them gets two
        // elements through Parts.
        var slotPrefab = TechTreePage.Widget<InventoryResourceSlotUI>(prefabs, "InventorySlot", "resourceIcons", "selectedMasks", "resourceCountTexts");
        // Points _rect at the slot object's own RectTransform rather than at a child object's.
        slotPrefab._rect = slotPrefab.gameObject.AddComponent<RectTransform>();
        // The crafting queue's icon template, with progressMasks filled as a named part; it sits
        // under the same inactive holder.
        var iconPrefab = TechTreePage.Widget<CraftingQueueIcon>(prefabs, "CraftingQueueIcon", "progressMasks");
        iconPrefab.gameObject.AddComponent<CanvasGroup>();

        // Finds the Tools tab that SceneUI.Build placed under the carousel; if it is missing, this
        // returns null and the next step throws.
        var inventoryMenu = ui.GetComponentInChildren<InventoryAndCraftingUI>();
        var page = inventoryMenu.inventoryPage = TechTreePage.Widget<InventoryPageUI>(inventoryMenu.transform, "InventoryPage", pageParts);
        page.gameObject.AddComponent<CarouselUI>();
        page.craftingSectionMouseover.gameObject.AddComponent<RectTransform>();
        page.background.gameObject.AddComponent<RectTransform>();
        // The page and the chest screen's player side are built by the same Side call with the
        // player's index and row dimensions.
        page.inventoryUI = Side(page.transform, "PlayerInventory", slotPrefab, InventoryGridUI.InventoryIndices.Player, GlobalSettings.playerInventoryRowDims);
        // Navigation on the page goes through the JoystickNavContainer that Side put on the grid
        // object.
        page.inventoryNav = page.inventoryUI.resourceGridUI.container;

        // The chest screen hangs off the UI root with priority 2, like the machine menus, and
        // names the carousel's inventory menu as its pause menu.
        var chestMenu = TechTreePage.Widget<InventoryNavigator>(ui.transform, "ChestMenu", chestParts);
        chestMenu.menuName = "Storage";
        chestMenu.menuPriority = 2;
        chestMenu.pauseMenuUI = inventoryMenu;
        chestMenu.playerInventoryUI = Side(chestMenu.transform, "PlayerSide", slotPrefab, InventoryGridUI.InventoryIndices.Player, GlobalSettings.playerInventoryRowDims);
        // The chest side uses the Furnace index and an 8 by 2 table, which is 16 slots.
        chestMenu.otherInventoryUI = Side(chestMenu.transform, "ChestSide", slotPrefab, InventoryGridUI.InventoryIndices.Furnace, new Vector2Int(8, 2));
        // These buttons are the children Fill created for empty Button fields; their clicks are
        // wired to the navigator's own commands.
        chestMenu.storageLimitSetButton.onClick.AddListener(chestMenu.StorageLimitSetCommand);
        chestMenu.storageLimitCancelButton.onClick.AddListener(chestMenu.StorageLimitCancelCommand);
        chestMenu.storageLimitClearButton.onClick.AddListener(chestMenu.StorageLimitClearCommand);
        // The player's side takes the input first.
        chestMenu.playerInventoryUI.GetComponent<CarouselUI>().RevealAll();

        var queue = TechTreePage.Widget<CraftingQueueGrid>(ui._hud.transform, "CraftingQueue");
        var layout = queue.gameObject.AddComponent<GridLayoutGroup>();
        // A fixed row count of one lays the queued icons out in a single row.
        layout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        layout.constraintCount = 1;
        // The grid and the icon template are private fields, so they are written through
        // reflection.
        SceneUI.SetSerialized(queue, "grid", layout);
        SceneUI.SetSerialized(queue, "craftingIconPrefab", iconPrefab);

        // The build cursor sits on the HUD, and both of its eye-drop lists are filled as named
        // parts.
        var cursor = TechTreePage.Widget<ConstructableCursorUI>(ui._hud.transform, "ConstructableCursor", "eyeDropRecipeInputs", "eyeDropRecipeHideGameObjects");
        var recipeName = WorldTools.Child(cursor.transform, "RecipeNameGroup");
        recipeName.AddComponent<RectTransform>();
        SceneUI.SetSerialized(cursor, "recipeNameCG", recipeName.AddComponent<CanvasGroup>());
        // The cursor's placement messages and its colour for when building is not possible, all
        // held in private fields.
        SceneUI.SetSerialized(cursor, "invalidPlacementMessage", "Can't place here");
        SceneUI.SetSerialized(cursor, "insufficientResourcesMessage", "Not enough resources");
        SceneUI.SetSerialized(cursor, "playerObstructingMessage", "You are in the way");
        SceneUI.SetSerialized(cursor, "otherPlayerObstructingMessage", "Another player is in the way");
        SceneUI.SetSerialized(cursor, "cannotBuildColor", Color.red);
    }

    // One inventory of a screen: its grid, navigation, side carousel and InventoryUI on one object.
    static InventoryUI Side(Transform parent, string name, InventoryResourceSlotUI slotPrefab, InventoryGridUI.InventoryIndices index, Vector2Int dimensions)
    {
        // Each side is its own object under the screen, named after the side.
        var grid = TechTreePage.Widget<InventoryGridUI>(parent, name);
        // Inactive while its fields are filled, so that Awake sees them.
        grid.gameObject.SetActive(false);
        grid.slotPrefab = slotPrefab;
        // The enum is stored as its integer value.
        grid._inventoryIndex = (int)index;
        grid.container = grid.gameObject.AddComponent<JoystickNavContainer>();
        grid.gameObject.AddComponent<CarouselUI>();
        var ui = grid.gameObject.AddComponent<InventoryUI>();
        ui.resourceGridUI = grid;
        ui.tableDimensions = dimensions;
        // Only the Player index marks the side as the player's, so the chest side is false.
        ui.isPlayer = index == InventoryGridUI.InventoryIndices.Player;
        // Uses a CanvasGroup on a child named Mask.
        ui.mask = WorldTools.Child<CanvasGroup>(grid.transform, "Mask");
        grid.gameObject.SetActive(true);
        return ui;
    }
}
