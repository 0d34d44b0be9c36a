// The scene's UI as the game's scene holds it: the UIManager with its canvases and menus, the
// pause menu, the carousel and its tabs, the compass and the machine menus; and the player's
// sounds and look input.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// Builds the scene's UI onto one root object that holds the UIManager, the input handler, the
/// cameras manager, UIReferences and the carousel database. Each part is created as a named child
/// and recorded either in UIReferences or in the UIManager's lists, and ui.Init runs only after
/// every reference is set. Child is a shortcut for WorldTools.Child, Menu makes a UIMenu with a
/// name, a priority and a CanvasGroup, and SetSerialized writes private fields by reflection.
/// AddPlayerAudioAndInput is a separate step on the player object: every Sound call adds another
/// FMODAudioSource with its own event path, and the step ends with the Input System and alternate
/// input handlers.
/// </summary>
public static class SceneUI
{
    public static UIManager Build(HUD hud)
    {
        var root = new GameObject("UI");
        var ui = root.AddComponent<UIManager>();
        root.AddComponent<InputHandler>();
        var cameras = root.AddComponent<GameCamerasManager>();
        var refs = root.AddComponent<UIReferences>();
        root.AddComponent<CarouselDatabase>();
        // The EventSystem dispatches pointer and submit events to the UI, so buttons such as the
        // quit popup's can be clicked.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        ui._hud = hud;
        var cursor = ui.mouseCursor = Child(root, "MouseCursor").AddComponent<MouseCursorBuffer>();
        // The cursor's canvas is added to UIManager's canvasesToDisableWhenNoMenusOpen list.
        ui.canvasesToDisableWhenNoMenusOpen.Add(cursor.gameObject.AddComponent<Canvas>());
        // The UIManager's inventory update event is routed to its own handler.
        ui.UpdatePlayerInventoryEvent.AddListener(ui.OnUpdatePlayerInventory);

        refs._pauseMenu = Child(root, "PauseMenu").AddComponent<PauseMenu>();
        refs._pauseMenu.menuCG = refs._pauseMenu.gameObject.AddComponent<CanvasGroup>();
        // The pause menu starts hidden.
        refs._pauseMenu.menuCG.SetCGActive(false);
        refs.crosshairUI = Child(root, "Crosshair").AddComponent<CrosshairUI>();
        refs.crosshairUI.crosshair = refs.crosshairUI.gameObject.AddComponent<RectTransform>();
        // The crosshair's position for when the carousel is open, 480 units to the left.
        refs.crosshairUI.carouselOpenPosition = new Vector2(-480f, 0f);
        // The cameras manager toggles the crosshair object.
        cameras.objectsToToggle.Add(refs.crosshairUI.gameObject);
        refs.toolbarUI = Child(root, "Toolbar").AddComponent<ToolbarUI>();
        // Ten toolbar slots, named Slot0 to Slot9, each an Image on its own child.
        for (int i = 0; i < 10; i++)
            refs.toolbarUI.slotIcons.Add(Child(refs.toolbarUI.gameObject, "Slot" + i).AddComponent<Image>());
        refs.UtilitiesUI = Child(root, "Utilities").AddComponent<UtilitiesUI>();
        refs.UtilitiesUI.addPieceButton = Child(refs.UtilitiesUI.gameObject, "AddPiece").AddComponent<Button>();
        var variants = refs.variantsUI = Child(root, "Variants").AddComponent<Techtonica.UI.VariantsUI>();
        variants.variantsParent = Child(variants.gameObject, "Items");

        // The carousel: its canvas opens with it; the tabs sit beside the canvas so they start up.
        var carousel = refs.CarouselUI = Child(root, "Carousel").AddComponent<CarouselUI>();
        // The carousel's own RectTransform is stored in UIReferences and is also written into the
        // carousel's serialized topLevelRect.
        refs.carouselTopLevelRect = carousel.gameObject.AddComponent<RectTransform>();
        var canvas = Child(carousel.gameObject, "CarouselCanvas").AddComponent<Canvas>();
        // Inactive here, so the canvas only shows once the carousel turns it on.
        canvas.gameObject.SetActive(false);
        SetSerialized(carousel, "_myCanvas", canvas);
        SetSerialized(carousel, "topLevelRect", refs.carouselTopLevelRect);
        SetSerialized(carousel, "controllerCGs", new List<CanvasGroup> { Child(canvas.gameObject, "ControllerPrompts").AddComponent<CanvasGroup>() });
        SetSerialized(carousel, "mkbCGs", new List<CanvasGroup> { Child(canvas.gameObject, "MousePrompts").AddComponent<CanvasGroup>() });
        // The four carousel tabs all have priority 1; TechTreePage later adds the tech tree tab
        // with the same priority.
        Menu<InventoryAndCraftingUI>(carousel.gameObject, "Tools", 1);
        Menu<PowerMenu>(carousel.gameObject, "Power", 1);
        Menu<JournalUI>(carousel.gameObject, "Journal", 1);
        Menu<DatabankUI>(carousel.gameObject, "Databank", 1);

        // The machine menus hang off the root with priority 2, as the chest menu does.
        Menu<AssemblerUI>(root, "Assembler", 2);
        Menu<PlanterUI>(root, "Planter", 2);

        var compass = refs.compassUI = Child(root, "Compass").AddComponent<CompassUI>();
        compass.myCanvas = compass.gameObject.AddComponent<Canvas>();
        compass.canvasGroup = compass.gameObject.AddComponent<CanvasGroup>();
        compass.topLevelRect = compass.gameObject.AddComponent<RectTransform>();
        compass.compassTransform = Child(compass.gameObject, "Strip").AddComponent<RectTransform>();
        compass.waypointContainerTransform = Child(compass.compassTransform.gameObject, "Waypoints").AddComponent<RectTransform>();
        compass.depthText = Child(compass.gameObject, "Depth").AddComponent<TextMeshProUGUI>();
        compass.degreesToDistance = 5f;
        compass.waypointFadeoffDistance = 128f;
        // Waypoints are looked up by a uint key; the dictionary starts empty.
        compass.playerWaypoints = new Dictionary<uint, CompassWaypoint>();
        compass.compassWaypointPrefab = WaypointPrefab(compass.gameObject);
        // The compass canvas and its top-level rect are registered with the UIManager.
        ui.nonMenuCanvases.Add(compass.myCanvas);
        ui.topLevelRects.Add(compass.topLevelRect);

        // The code entry window, then the quit popup: the popup's Update turns the Rewired maps
        // back on after the window turns them off while the cursor shows. Pause's Quit opens it.
        TechTreePage.Widget<CodeProcessorWindow>(root.transform, "CodeWindow").SetCodeEntryWindow(false);
        var popup = TechTreePage.Widget<ConfirmQuitPopup>(root.transform, "QuitPopup");
        // The popup starts closed, and its three buttons are wired to open it, quit and close it.
        popup.CloseMenu();
        Child(refs._pauseMenu.gameObject, "Quit").AddComponent<Button>().onClick.AddListener(popup.OpenMenu);
        Child(popup.gameObject, "Quit").AddComponent<Button>().onClick.AddListener(popup.QuitGame);
        Child(popup.gameObject, "Cancel").AddComponent<Button>().onClick.AddListener(popup.CloseMenu);

        // Init comes last, after every reference above has been assigned.
        ui.Init();
        ui.isFirstUpdatePostLoad = true;
        return ui;
    }

    // The player's sounds (build progress, tech tree build-up, footsteps per surface) and the
    // Input System look input.
    public static void AddPlayerAudioAndInput(Player player)
    {
        var audio = player.audio = player.gameObject.AddComponent<PlayerAudio>();
        audio.buildSmall = Sound(player, "event:/SFX/Building/Build Small");
        audio.techTreeBuildUp = Sound(player, "event:/SFX/UI/Tech Tree Build Up");
        // Footsteps pick a source by surface: Default and Metal, each with one FMOD event.
        audio.actionSoundTypeInfo = new List<ActionSoundTypeInfo>
        {
            new ActionSoundTypeInfo
            {
                action = PlayerAction.Footstep,
                soundType =
                {
                    new ActionSoundTypeInfo.SoundTypeSources { soundType = SoundType.Default, audioSources = { Sound(player, "event:/SFX/Footsteps/Default") } },
                    new ActionSoundTypeInfo.SoundTypeSources { soundType = SoundType.Metal, audioSources = { Sound(player, "event:/SFX/Footsteps/Metal") } },
                },
            },
        };
        // The look input uses the Mouse&Keyboard control scheme.
        player.gameObject.AddComponent<PlayerInput>().currentControlScheme = "Mouse&Keyboard";
        player.altPlayerInput = player.gameObject.AddComponent<AltInputHandler>();
    }

    // What the scene file stores in a script's private serialized field.
    public static void SetSerialized(object target, string field, object value)
    {
        // Looks on the target's runtime type only, so a private field declared on a base class is
        // not found, and a wrong name gives null and throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Child(GameObject parent, string name)
    {
        return WorldTools.Child(parent.transform, name);
    }

    /// <summary>
    /// Creates a UIMenu child whose menuName is the child's name and whose CanvasGroup sits on the
    /// same object.
    /// </summary>
    static T Menu<T>(GameObject parent, string name, int priority) where T : UIMenu
    {
        var menu = Child(parent, name).AddComponent<T>();
        menu.menuName = name;
        menu.menuPriority = priority;
        menu.menuCG = menu.gameObject.AddComponent<CanvasGroup>();
        return menu;
    }

    // The waypoint prefab: a marker with its main element and the two edge clones.
    static CompassWaypoint WaypointPrefab(GameObject parent)
    {
        var prefab = Child(parent, "CompassWaypoint");
        // The template is inactive, so its components never run; the compass is given it as its
        // waypoint prefab.
        prefab.SetActive(false);
        var waypoint = prefab.AddComponent<CompassWaypoint>();
        waypoint.rectTransform = prefab.AddComponent<RectTransform>();
        // Three elements share one layout: the main marker, plus left and right clones for the
        // compass edges.
        waypoint.mainElement = Element(prefab, "Main");
        waypoint.leftClone = Element(prefab, "Left");
        waypoint.rightClone = Element(prefab, "Right");
        return waypoint;
    }

    static WaypointUI Element(GameObject parent, string name)
    {
        // Each element is a child with a CanvasGroup, an icon image, and name and distance texts
        // on children of their own.
        var element = Child(parent, name);
        return new WaypointUI
        {
            rectTransform = element.AddComponent<RectTransform>(),
            canvasGroup = element.AddComponent<CanvasGroup>(),
            img = Child(element, "Icon").AddComponent<Image>(),
            nameText = Child(element, "Name").AddComponent<TextMeshProUGUI>(),
            distanceText = Child(element, "Distance").AddComponent<TextMeshProUGUI>(),
        };
    }

    static FMODAudioSource Sound(Player player, string eventPath)
    {
        // Each call adds another component, so every sound gets its own FMODAudioSource on the
        // player object.
        var source = player.gameObject.AddComponent<FMODAudioSource>();
        source.eventPath = eventPath;
        return source;
    }
}
