/*
 * Each test gets a freshly loaded scene and drives the UI the way a player would, through Rewired
 * actions, keys and frame steps from the statically imported TestScene helpers. It then checks
 * UIManager state: which menus are open and focused, the HUD and canvas visibility, and the
 * carousel index. Most tests open menus through the manager or an input action and never touch
 * menu internals. A few build components in code to test one behaviour on its own: the counting
 * tab, the credit header and the shaken label. Those tests set the fields the component reads
 * before the first frame that uses them.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static TestScene;

// The UI framework in the program's scene: the UIManager's menu stack, pause, machine
// menus, the carousel, the compass, the quit popup, credits, the code window, player audio and
// input helpers.
public class UITests
{
    /// <summary>
    /// Field initializers run in declaration order, so the scene is loaded before
    /// UIManager.instance is read on the next line; swapping the two would read the manager before
    /// this test's scene exists.
    /// </summary>
    readonly GameScene scene = TestScene.Load();
    readonly UIManager ui = UIManager.instance;

    /// <summary>
    /// The tests only need a machine type to choose the menu and an id to match erase events, so
    /// the middle argument is left at 0.
    /// </summary>
    static GenericMachineInstanceRef Machine(MachineTypeEnum type, uint id)
    {
        return new GenericMachineInstanceRef(type, 0, id);
    }

    // A tab that counts the inventory updates it is told of.
    class CountingTab : CarouselMenu
    {
        /// <summary>
        /// Raised once for each inventory update the tab receives; the test expects 1 on the open
        /// tab and 0 on the closed one.
        /// </summary>
        public int updates;

        public override void OnUpdatePlayerInventory()
        {
            updates++;
        }
    }

    [Fact]
    public void CarouselKeyOpensTheToolsTabAndClosesIt()
    {
        var tools = ui.inventoryCraftingMenu;
        var crosshair = UIReferences.instance.crosshairUI;

        // Press holds the action down for one frame and releases it on the next, so the carousel
        // has already toggled when the asserts run.
        Press(RewiredConsts.Action.ToggleCarousel);
        Assert.True(ui.carouselUI.isOpen);
        Assert.True(tools.menuOpen);
        Assert.Same(tools, ui.focusedMenu);
        Assert.False(crosshair.gameObject.activeSelf);
        Assert.Equal(1f, tools.menuCG.alpha);

        // A relayout shows the tab again under the open carousel.
        ui.OnScreenSizeChanged();
        Step();
        Assert.True(ui.carouselUI.isOpen);
        Assert.True(tools.menuOpen);

        Press(RewiredConsts.Action.ToggleCarousel);
        Assert.False(ui.carouselUI.isOpen);
        // The tab auto-closes once its carousel is closed, and the gameplay view comes back.
        Assert.False(tools.menuOpen);
        Assert.False(ui.hasOpenMenu);
        Assert.True(crosshair.gameObject.activeSelf);
        Assert.Equal(0f, tools.menuCG.alpha);
    }

    [Fact]
    public void TabButtonsStepThroughTheTabsAndWrap()
    {
        var tabs = ui.carouselUI.carouselMenus;
        Press(RewiredConsts.Action.ToggleCarousel);

        // From index 0, PreviousTab wraps to the last tab (index Count - 1), and that tab's menu
        // opens while the first tab's menu closes.
        Press(RewiredConsts.Action.PreviousTab);
        Assert.Equal(tabs.Count - 1, ui.carouselUI.menuIndex);
        Assert.True(tabs[tabs.Count - 1].myMenu.menuOpen);
        Assert.False(tabs[0].myMenu.menuOpen);

        Press(RewiredConsts.Action.NextTab);
        Assert.Equal(0, ui.carouselUI.menuIndex);
        Assert.True(tabs[0].myMenu.menuOpen);
        // Only one menu is active after two tab changes, so switching tabs replaces the open tab
        // instead of stacking it.
        Assert.Single(ui.activeMenus);
    }

    [Fact]
    public void PauseHidesTheHudAndShowsItAgain()
    {
        var compassRect = ui.compassUI.topLevelRect.gameObject;
        Assert.True(ui.hud.gameObject.activeSelf);

        Press(RewiredConsts.Action.Pause);
        Assert.True(ui.pauseMenuOpen);
        Assert.False(ui.hud.gameObject.activeSelf);
        Assert.False(compassRect.activeSelf);
        Assert.False(ui.variantsUI.variantsParent.activeSelf);
        // This canvas is enabled only while a menu is open; the second pause press turns it off
        // again.
        Assert.True(ui.canvasesToDisableWhenNoMenusOpen[0].enabled);

        Press(RewiredConsts.Action.Pause);
        Assert.False(ui.pauseMenuOpen);
        Assert.True(ui.hud.gameObject.activeSelf);
        Assert.True(compassRect.activeSelf);
        Assert.True(ui.compassUI.myCanvas.enabled);
        Assert.False(ui.canvasesToDisableWhenNoMenusOpen[0].enabled);
    }

    [Fact]
    public void PauseKeyDoesNothingWhileAMenuIsOpen()
    {
        // An open machine menu blocks the pause action: the pause menu stays closed and the
        // assembler menu stays open.
        ui.OpenMachineMenu(Machine(MachineTypeEnum.ASSEMBLER, 3));
        Press(RewiredConsts.Action.Pause);
        Assert.False(ui.pauseMenuOpen);
        Assert.True(ui.assemblerMenu.menuOpen);
    }

    [Fact]
    public void MachineMenuOpensForItsMachineAndClosesWhenItIsErased()
    {
        ui.OpenMachineMenu(Machine(MachineTypeEnum.ASSEMBLER, 7));
        Assert.True(ui.assemblerMenu.menuOpen);
        Assert.Equal(7u, ui.assemblerMenu.selectTransform.machineId);

        // Erasing a machine with a different id (8) leaves the menu open; only the id it was
        // opened with (7) closes it.
        ui.HandleMachineErase(8);
        Assert.True(ui.assemblerMenu.menuOpen);
        ui.HandleMachineErase(7);
        Assert.False(ui.assemblerMenu.menuOpen);

        ui.OpenMachineMenu(Machine(MachineTypeEnum.PLANTER, 2));
        Assert.True(ui.planterUI.menuOpen);
    }

    [Fact]
    public void HigherPriorityMenuTakesFocusAndCancelGivesItBack()
    {
        Press(RewiredConsts.Action.ToggleCarousel);
        ui.OpenMachineMenu(Machine(MachineTypeEnum.ASSEMBLER, 1));
        Step();
        Assert.Equal(2, ui.activeMenus.Count);
        Assert.Same(ui.assemblerMenu, ui.focusedMenu);

        // Cancel closes only the focused menu; focus falls back to the tab under it.
        Press(RewiredConsts.Action.UICancel);
        Assert.False(ui.assemblerMenu.menuOpen);
        Assert.True(ui.inventoryCraftingMenu.menuOpen);
        Assert.Same(ui.inventoryCraftingMenu, ui.focusedMenu);

        Press(RewiredConsts.Action.UICancel);
        Assert.False(ui.hasOpenMenu);
        Assert.False(ui.carouselUI.isOpen);
    }

    [Fact]
    public void OpeningALowerPriorityMenuClosesHigherOnes()
    {
        ui.OpenMachineMenu(Machine(MachineTypeEnum.ASSEMBLER, 1));
        Press(RewiredConsts.Action.ToggleCarousel);
        Assert.False(ui.assemblerMenu.menuOpen);
        Assert.Same(ui.inventoryCraftingMenu, ui.focusedMenu);
    }

    [Fact]
    public void MenuWithPriorityMinusOneIsNotAutoClosed()
    {
        var tools = ui.inventoryCraftingMenu;
        Press(RewiredConsts.Action.ToggleCarousel);
        // A priority of -1 keeps the tab open when its carousel closes, unlike the default case in
        // CarouselKeyOpensTheToolsTabAndClosesIt.
        tools.menuPriority = -1;
        ui.carouselUI.CloseCarouselMenu();
        Step();
        Assert.True(tools.menuOpen);
    }

    [Fact]
    public void InventoryUpdateReachesOnlyTheOpenTab()
    {
        // Both tabs get a name and a CanvasGroup before the frame runs, but only "open" is passed
        // to OpenCarouselMenu, so the update event must skip the other tab.
        var open = new GameObject("Open").AddComponent<CountingTab>();
        var closed = new GameObject("Closed").AddComponent<CountingTab>();
        foreach (var tab in new[] { open, closed })
        {
            tab.menuName = tab.name;
            tab.menuCG = tab.gameObject.AddComponent<CanvasGroup>();
        }
        Step();
        ui.carouselUI.OpenCarouselMenu(open);

        ui.UpdatePlayerInventoryEvent.Invoke();
        Assert.Equal(1, open.updates);
        Assert.Equal(0, closed.updates);
    }

    // A change to the player's inventory redraws the open tab: the Tools tab's slot counts, the
    // tech tree's affordable nodes.
    [Fact]
    public void InventoryChangeRedrawsTheOpenTab()
    {
        ui.carouselUI.OpenCarouselMenu(ui.inventoryCraftingMenu);
        Step();
        // The console line goes through the scene; the 7 added Biobricks must appear as the count
        // text of slot 0 in the open Tools tab.
        scene.Type("add Biobrick 7");
        Assert.Equal("7", ui.inventoryCraftingMenu.inventoryPage.inventoryUI.resourceGridUI.GetSlot(0).resourceCountTexts[0].text);

        ui.carouselUI.OpenCarouselMenu(ui.techTreeMenu);
        Step();
        var smelting = ui.techTreeMenu.gridUI.techTreeNodes[0];
        // The first tech tree node's name is red while it cannot be afforded, and turns white once
        // givecores 25 changes the inventory.
        Assert.Equal(Color.red, smelting.nodeNameText.color);
        scene.Type("givecores 25");
        Assert.Equal(Color.white, smelting.nodeNameText.color);
    }

    [Fact]
    public void ShakeMovesTheElementAndPutsItBack()
    {
        var rect = new GameObject("Label").AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(5f, 2f);

        // With strength 1, x moves from 5 to 15 after 0.06 s. The second call with strength 3 is
        // ignored, so after a further 0.06 s x is -5. After 0.3 s more the shake has ended and the
        // position is back to exactly (5, 2).
        ui.Shake(rect, 1f);
        Step(0.06f);
        Assert.True(ui.IsShaking(rect));
        Assert.Equal(15f, rect.anchoredPosition.x, 3);
        // A shake already running is not restarted.
        ui.Shake(rect, 3f);
        Step(0.06f);
        Assert.Equal(-5f, rect.anchoredPosition.x, 3);

        Step(0.3f);
        Assert.False(ui.IsShaking(rect));
        Assert.Equal(new Vector2(5f, 2f), rect.anchoredPosition);
    }

    [Fact]
    public void CompassWaypointShowsItsNameAndGoesAfterItsDuration()
    {
        var compass = ui.compassUI;
        var waypoint = Object.Instantiate(compass.compassWaypointPrefab, compass.waypointContainerTransform);
        waypoint.gameObject.SetActive(true);
        var eye = scene.player.CameraTransform.position;
        // The target is 10 ahead of the eye on +z, so the direction is forward. With a 2 s
        // duration the waypoint is still alive at 1.5 s and gone at 2.1 s.
        waypoint.Init(eye + new Vector3(0f, 0f, 10f), "Beacon", new Sprite(), hasDuration: true, duration: 2f);

        Assert.Equal("Beacon", waypoint.mainElement.nameText.text);
        Assert.Equal("Beacon", waypoint.rightClone.nameText.text);
        // Without a sprite the name is shown all the same.
        var unmarked = Object.Instantiate(compass.compassWaypointPrefab, compass.waypointContainerTransform);
        // This call passes no sprite and no duration, only a position and a name; the name must
        // still reach the left clone.
        unmarked.Init(eye, "Rock");
        Assert.Equal("Rock", unmarked.leftClone.nameText.text);
        Assert.Equal(Vector3.forward, waypoint.direction);
        Step(1.5f);
        Assert.True(waypoint != null);
        Step(0.6f);
        // Unity's overloaded == treats a destroyed object as null, so this checks that the
        // waypoint was destroyed, not that the reference was cleared.
        Assert.True(waypoint == null);
    }

    [Theory]
    [InlineData(12.34f, "12.3m")]
    [InlineData(5f, "5m")]
    public void WaypointDistanceText(float distance, string text)
    {
        var element = ui.compassUI.compassWaypointPrefab.mainElement;
        // The cases show one decimal for a fractional distance (12.34 gives "12.3m") and none for
        // a whole one (5 gives "5m").
        element.UpdateDistance(distance);
        Assert.Equal(text, element.distanceText.text);
    }

    [Theory]
    [InlineData(0f, 1f)]
    [InlineData(64f, 0.5f)]
    [InlineData(-64f, 0.5f)]
    [InlineData(200f, 0f)]
    public void WaypointFadesWithOffset(float x, float alpha)
    {
        // The alpha depends only on the size of the offset: 1 at 0, 0.5 at both +64 and -64, and 0
        // at 200.
        Assert.Equal(alpha, ui.compassUI.compassWaypointPrefab.GetAlpha(x), 3);
    }

    [Fact]
    public void PauseMenuQuitOpensThePopupWhichClosesAndQuits()
    {
        var popup = Object.FindObjectOfType<ConfirmQuitPopup>();
        // The "UI" map category must already be enabled, or the pause press and the popup buttons
        // would not be reached through Rewired.
        Assert.True(ReInput.players.GetPlayer(0).controllers.maps.categoriesEnabled["UI"]);

        Press(RewiredConsts.Action.Pause);
        Part<Button>(ui.pauseMenu, "Quit").onClick.Invoke();
        Assert.True(popup.isOpen);
        Assert.Equal(1f, Part<CanvasGroup>(popup, "myCanvasGroup").alpha);
        Part<Button>(popup, "Cancel").onClick.Invoke();
        Assert.False(popup.isOpen);

        bool quit = false;
        System.Action onQuit = () => quit = true;
        // The handler is removed before the assert, so a failing test does not leave it attached
        // to the static quitting event.
        Application.quitting += onQuit;
        Part<Button>(popup, "Quit").onClick.Invoke();
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void CreditHeaderTakesItsTitleAndHeight()
    {
        var header = new GameObject("Header").AddComponent<CreditSectionHeader>();
        var title = new GameObject("Title").AddComponent<TextMeshProUGUI>();
        title.rectTransform.sizeDelta = new Vector2(300f, 40f);
        var rect = header.gameObject.AddComponent<RectTransform>();
        // The header is built in code without its prefab, so its private serialized title and
        // transform are set through SetSerialized before Set is called.
        SceneUI.SetSerialized(header, "title", title);
        SceneUI.SetSerialized(header, "myXFM", rect);

        header.Set("Art", 40f);
        // SetHeight takes the value that Set computed; a 40-point title gives a rect height of 70.
        header.SetHeight(header.height);
        Assert.Equal("Art", title.text);
        Assert.Equal(40f, title.fontSize);
        Assert.Equal(70f, rect.sizeDelta.y);
    }

    [Fact]
    public void CodeWindowOpensOnTheChatKeyAndClosesOnSubmit()
    {
        var window = Object.FindObjectOfType<CodeProcessorWindow>();
        var field = Part<TMP_InputField>(window, "codeInput");
        var inputGroup = Part<CanvasGroup>(window, "codeInputCG");
        Assert.Equal(0f, inputGroup.alpha);
        field.text = "old";
        // The pause menu is opened first so the test can show that the chat key closes it while
        // opening the code window.
        ui.pauseMenu.SetState(true);

        PressKey(RTInput.ALT_CHAT_OPEN);
        Assert.False(ui.pauseMenuOpen);
        Assert.Equal(1f, inputGroup.alpha);
        Assert.Equal(0f, Part<CanvasGroup>(window, "openWindowButtonCG").alpha);
        Assert.True(field.isFocused);
        // Opening the window clears the text left from before ("old") and focuses the field.
        Assert.Equal("", field.text);

        // Submitting any text hides the input group again.
        field.onSubmit.Invoke("meow");
        Assert.Equal(0f, inputGroup.alpha);
    }

    [Fact]
    public void PlayerAudioFindsTheSoundForAnActionAndSetsProgress()
    {
        var audio = scene.player.audio;
        Assert.Equal("event:/SFX/Footsteps/Metal", audio.GetActionSoundType(PlayerAction.Footstep, SoundType.Metal).eventPath);
        // A missing action/sound pair throws instead of returning a default sound.
        Assert.Throws<KeyNotFoundException>(() => audio.GetActionSoundType(PlayerAction.Jump, SoundType.Metal));

        audio.buildsmallProgress = 0.25f;
        audio.techTreeProgress = 0.75f;
        Assert.Equal(0.25f, audio.buildSmall.parameters["Progress"]);
        Assert.Equal(0.75f, audio.techTreeBuildUp.parameters["Progress"]);
    }

    [Fact]
    public void LookInputReachesTheAltInputHandler()
    {
        var alt = scene.player.altPlayerInput;
        Assert.True(alt.isUsingMouse);
        alt.playerInput.PerformAction("Look", new Vector2(3f, -1f));
        // Each entry in the smoothing buffer packs the look delta into x and y and the unscaled
        // time into z.
        Assert.Equal(new Vector3(3f, -1f, Time.unscaledTime), Assert.Single(alt.lookInput.smoothingBuffer));
        // Inputs older than the smoothing time are dropped.
        Step(0.1f);
        alt.playerInput.PerformAction("Look", new Vector2(1f, 0f));
        // The cast drops the time in z, so only the delta of the newer input is compared.
        Assert.Equal(new Vector2(1f, 0f), (Vector2)Assert.Single(alt.lookInput.smoothingBuffer));
    }

    [Theory]
    [InlineData(0.1f, 0f, true)]
    [InlineData(-0.1f, 0f, true)]
    [InlineData(0f, 0.5f, true)]
    [InlineData(0.09f, 0f, false)]
    [InlineData(0.05f, 0.05f, false)]
    public void StickCountsAsPushedFromTheThreshold(float x, float y, bool pushed)
    {
        // Stick 2 is fed the same x through RightStickY; its expected value shows a threshold of
        // 0.1 of either sign, inclusive. For stick 1, (0.05, 0.05) and (0.09, 0) stay below the
        // threshold, while (0.1, 0) and (0, 0.5) count as pushed.
        var input = ReInput.players.GetPlayer(0);
        input.SetAxis(RewiredConsts.Action.LeftStickX, x);
        input.SetAxis(RewiredConsts.Action.LeftStickY, y);
        input.SetAxis(RewiredConsts.Action.RightStickY, x);
        Assert.Equal(pushed, JoystickHelper.stick1OverThreshold);
        Assert.Equal(x <= -0.1f || x >= 0.1f, JoystickHelper.stick2OVerThreshold);
    }

    [Theory]
    [InlineData(PlayerCheats.OverrideMode.None, PlayerCheats.OverrideMode.ForceOn, PlayerCheats.OverrideMode.ForceOff)]
    [InlineData(PlayerCheats.OverrideMode.ForceOff, PlayerCheats.OverrideMode.None, PlayerCheats.OverrideMode.ForceOn)]
    public void OverrideModeStepsAndWraps(PlayerCheats.OverrideMode mode, PlayerCheats.OverrideMode next, PlayerCheats.OverrideMode previous)
    {
        // Each copy of the enum is changed in place by Increment or Decrement. Following the data,
        // the cycle goes None, ForceOn, ForceOff and back to None in both directions.
        var up = mode;
        up.Increment();
        var down = mode;
        down.Decrement();
        Assert.Equal(next, up);
        Assert.Equal(previous, down);
    }
}
