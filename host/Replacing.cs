// The replace tool (a child of the player) and its HUD: the replace cursor with its option tiles and
// status panel, and the HUD parts the tool reports to (the hotbar on the toolbar, the inventory
// messages, the gamepad's multi-tap overlay), with their serialized fields filled as the game's
// scene holds them; and the player's camera rig and first-person controller, which the tool reads.
using System.Linq;
using TMPro;
using Techtonica.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the replace tool's serialized fields in code; each UI part is looked up by name under the
/// HUD object that UIReferences holds.
/// </summary>
public static class Replacing
{
    /// <summary>
    /// Call this only after SceneUI.Build, because it reads UIReferences.instance. GameScene.Load
    /// ignores the returned tool.
    /// </summary>
    public static ReplaceTool Add(Player player)
    {
        // The camera rig and the first-person controller are added to the player before the tool
        // is made, and the camera rig is pointed at the camera GameScene.Load created.
        player.camController = player.gameObject.AddComponent<FirstPersonCameraController>();
        player.camController.myCamera = player.cam;
        player.fpcontroller = player.gameObject.AddComponent<PlayerFirstPersonController>();
        var tool = WorldTools.Tool<ReplaceTool>(player, "ReplaceTool");

        var hud = UIReferences.instance.transform;
        UIReferences.instance.toolbarUI.gameObject.AddComponent<PlayerHotbar>();
        WorldTools.Child<InventoryDisplay>(hud, "InventoryDisplay");
        // Buttons 0 and 1: use and cancel; 2 to 6: the terrain manipulator's five sizes.
        var multiTap = WorldTools.Child<MapMultiTapControllerInput>(hud, "MultiTapControllerInput");
        // Enumerable.Range(0, 7) yields indices 0 to 6, so seven default buttons are made, one for
        // each slot listed above.
        multiTap.buttons = Enumerable.Range(0, 7).Select(i => new MultiTapControllerButton()).ToArray();

        var cursor = WorldTools.Child<ReplaceModeCursorUI>(hud, "ReplaceModeCursor");
        cursor.header = Part(cursor.transform, "Header");
        cursor.content = Part(cursor.transform, "Content");
        // The five content states are children of "Content", not of the cursor itself.
        cursor.contentSelectMachine = Part(cursor.content.transform, "SelectMachine");
        cursor.contentValidMachine = Part(cursor.content.transform, "ValidMachine");
        cursor.contentValidMachineNoReplacements = Part(cursor.content.transform, "ValidMachineNoReplacements");
        cursor.contentInvalidMachine = Part(cursor.content.transform, "InvalidMachine");
        cursor.contentMissingInInventory = Part(cursor.content.transform, "MissingInInventory");
        cursor.contentMissingLabel = WorldTools.Child<TextMeshProUGUI>(cursor.contentMissingInInventory.transform, "Label");
        cursor.menu = Part(cursor.transform, "Menu");
        cursor.labelSelectedOption = WorldTools.Child<TextMeshProUGUI>(cursor.menu.transform, "SelectedOption");
        cursor.uiItemsPreview = Items(cursor.menu.transform, "Preview");
        cursor.uiItems = Items(cursor.menu.transform, "Option");
        cursor.statusPanel = Part(cursor.transform, "StatusPanel");
        cursor.statusReplacement = Status(cursor.statusPanel.transform, "Replacement");
        // The cursor gets a single status item for the objects to replace, named "ToReplace".
        cursor.objectsToReplace = new[] { Status(cursor.statusPanel.transform, "ToReplace") };
        cursor._replacementCountErrorColour = Color.red;
        return tool;
    }

    /// <summary>
    /// Returns the GameObject of a RectTransform child, so each part is a UI object with a rect.
    /// </summary>
    static GameObject Part(Transform parent, string name)
    {
        return WorldTools.Child<RectTransform>(parent, name).gameObject;
    }

    /// <summary>
    /// Builds a status item from a part that has an "Icon" image and a "Count" label under it.
    /// </summary>
    static ReplaceModeCursorUI.StatusPanelUIItem Status(Transform parent, string name)
    {
        var item = Part(parent, name);
        return new ReplaceModeCursorUI.StatusPanelUIItem { GameObject = item, Icon = WorldTools.Child<Image>(item.transform, "Icon"), CountLabel = WorldTools.Child<TextMeshProUGUI>(item.transform, "Count") };
    }

    // Four option tiles.
    static VariantItemUI[] Items(Transform parent, string name)
    {
        // The tiles are named by appending the index, so "Option" gives "Option0" to "Option3" and
        // "Preview" gives "Preview0" to "Preview3".
        var items = new VariantItemUI[4];
        for (int i = 0; i < items.Length; i++)
        {
            var item = items[i] = WorldTools.Child<VariantItemUI>(parent, name + i);
            item.m_canvasGroup = item.gameObject.AddComponent<CanvasGroup>();
            item.m_icon = WorldTools.Child<Image>(item.transform, "Icon");
            // The "Selected" child is the only object listed to show while the tile is selected.
            item.m_showWhenSelected = new[] { Part(item.transform, "Selected") };
            item.m_scaleWhenUnselected = Vector3.one;
            // A selected tile is scaled to 1.2 times the size of an unselected one.
            item.m_scaleWhenSelected = new Vector3(1.2f, 1.2f, 1.2f);
            item.m_frame = WorldTools.Child<Image>(item.transform, "Frame");
            // The frame is grey when locked, white when unlocked and amber when selected.
            item.m_frameColourLocked = new Color(0.5f, 0.5f, 0.5f);
            item.m_frameColourUnlocked = Color.white;
            item.m_frameColourSelected = new Color(1f, 0.8f, 0f);
            item.m_lockedAlpha = 0.4f;
            item.m_showWhenLocked = Part(item.transform, "Locked");
        }
        return items;
    }
}
