/*
 * A singleton MonoBehaviour that tracks the game's menus and HUD canvases and decides which are
 * shown. Menus are registered into uiMenus, carouselMenus or machineMenus, and OpenMenu adds them
 * to activeMenus, which is sorted each frame by menuPriority so its last entry is the focused
 * menu. Each Update lets registered menus take input or auto-close, re-sorts, and tells
 * GameCamerasManager when the any-menu-open state changes; LateUpdate then runs LateUpdateUIMenu
 * only on open menus. UpdateToggledObjects enables or hides HUD parts from the cached menu set and
 * the pause state. A small shake system keyed by component instance id wobbles rect positions or
 * text margins along an animation curve.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy only by that same instance. Any later copy
	/// destroys its own GameObject.
	/// </summary>
	public static UIManager _instance;

	public MouseCursorBuffer mouseCursor;

	/// <summary>
	/// NonSerialized, so it must be assigned at runtime before pauseMenuOpen,
	/// RegisterComponentDisabler or UpdateToggledObjects read it.
	/// </summary>
	[NonSerialized, Space(10)]
	public PauseMenu pauseMenu;

    [NonSerialized]
    public EditShortcutMenuUI editShortcutMenu;

    [NonSerialized]
	public CompassUI compassUI;
	[SerializeField]
	public WaypointManager waypointManager;

	[NonSerialized]
	public InspectorUI inspectorUI;

	[NonSerialized]
	public DialogueEntryPopupUI dialoguePopup;

	[NonSerialized]
	public QuestUI questUI;

	[NonSerialized]
	public SaveNotification saveNotification;

	[NonSerialized]
	public MoleUI moleUI;

	[NonSerialized]
	public WaypointManagementMenu waypointManagementMenu;

	[NonSerialized]
	public OmniseekerUI omniseekerUI;

	[NonSerialized]
	public DisconnectScreen disconnectScreen;

	[NonSerialized]
	public SystemLogUI systemLog;

	[NonSerialized]
	public PlayerInventoryUI playerInventoryUI;

	[NonSerialized]
	public RecipePickerUI recipePickerUI;

	public Image fadeOverlay;
	public TextMeshProUGUI fadeOverlayMessage;

	[NonSerialized]
	public ToolbarUI toolbarUI;

	/// <summary>
	/// UpdateToggledObjects shows or hides its variantsParent together with the HUD.
	/// </summary>
	[NonSerialized]
	public Techtonica.UI.VariantsUI variantsUI;

	[NonSerialized]
	public MouseUICanvas cursorUI;

	/// <summary>
	/// Simple menus. ProcessInput and LateUpdate walk this list every frame, and RegisterSimpleMenu
	/// adds to it without duplicates.
	/// </summary>
	[Space(10)]
	public List<UIMenu> uiMenus;
	/// <summary>
	/// Carousel menus. The typed accessors below search this list by type, and UpdateFocusedMenu
	/// and OnUpdatePlayerInventory treat the last open entry as the topmost.
	/// </summary>
	public List<CarouselMenu> carouselMenus;
	/// <summary>
	/// RegisterMachineMenu also adds each machine menu to uiMenus, so machine menus get the
	/// simple-menu input and LateUpdate passes.
	/// </summary>
	[SerializeField]
	public List<UIMenu> machineMenus;

    [Space(10)]
	[SerializeField]
	public List<Canvas> nonMenuCanvases;
	/// <summary>
	/// Open menus, in ascending menuPriority after EvaluatePriorities, so the last entry is the
	/// focused one. OpenMenu adds to it and CloseMenu removes from it.
	/// </summary>
	[NonSerialized]
	public readonly List<UIMenu> activeMenus = new List<UIMenu>();
	/// <summary>
	/// Scratch copy used by CloseAllMenus, so its loop does not walk activeMenus while CloseMenu
	/// may be removing entries from it.
	/// </summary>
	[NonSerialized]
	public readonly List<UIMenu> menuIterationList = new List<UIMenu>();
	[NonSerialized]
	public CarouselUI carouselUI;

	/// <summary>
	/// Scratch list for OnScreenSizeChanged; it is cleared before and after each use.
	/// </summary>
	public List<CarouselMenu> tempCarouselMenus = new();

	/// <summary>
	/// Enabled only while a cached menu, the edit shortcut menu or the pause menu is open.
	/// </summary>
	[SerializeField]
	public List<Canvas> canvasesToDisableWhenNoMenusOpen;

	[Header("HUD")]
	[SerializeField]
	public HUD _hud;

	[Space(10)]
	public List<RectTransform> topLevelRects;

	/// <summary>
	/// Filled without duplicates by RegisterHudTopLevelRect. Unlike topLevelRects,
	/// UpdateToggledObjects does not toggle these.
	/// </summary>
	public List<RectTransform> hudTopLevelRects = new();

	/// <summary>
	/// Backing fields for the per-machine menu-open properties below, which return them unchanged.
	/// </summary>
	public bool _assemblerMenuOpen;

	public bool _smelterMenuOpen;

	public bool _drillMenuOpen;

	public bool _sapTapMenuOpen;

	public bool _researchLabMenuOpen;

	public bool _researchMenuOpen;

	public bool _craftingMenuOpen;

	public bool _editShortcutMenuOpen;

	/// <summary>
	/// A non-empty set counts as a menu being open for the component and canvas toggles.
	/// </summary>
	public HashSet<UIMenu> _cachedMenuList = new();

	/// <summary>
	/// Switched on and off together with canvasesToDisableWhenNoMenusOpen, by the same test.
	/// </summary>
	public HashSet<MonoBehaviour> _monoBehavioursToDisableWhenNoMenusOpen = new();

	public InputHandler inputHandler;

	/// <summary>
	/// Holds hasOpenMenu from the previous Update, so cameras switch only when that state changes.
	/// </summary>
	public bool wasAnyMenuOpen;

	/// <summary>
	/// When set, the next Update runs UpdateToggledObjects once and clears the flag.
	/// </summary>
	public bool isFirstUpdatePostLoad;

	public bool toggleObjectsOff;

	public UnityEvent UpdatePlayerInventoryEvent;

	/// <summary>
	/// Keyed by the target component's GetInstanceID, so each component has at most one shake
	/// instance, which is reused between shakes.
	/// </summary>
	public Dictionary<int, ShakeInstance> shakeInstances = new();

	public static UIManager instance => _instance;

    /// <summary>
    /// These typed accessors scan their list on every read and return null when no menu of that
    /// type is registered.
    /// </summary>
    public InventoryAndCraftingUI inventoryCraftingMenu => carouselMenus.OfType<InventoryAndCraftingUI>().FirstOrDefault();

    public InventoryNavigator inventoryAndStorageMenu => carouselMenus.OfType<InventoryNavigator>().FirstOrDefault();

	public AssemblerUI assemblerMenu => machineMenus.OfType<AssemblerUI>().FirstOrDefault();

    public PlanterUI planterUI => machineMenus.OfType<PlanterUI>().FirstOrDefault();

    public MapMenuUI mapMenu => carouselMenus.OfType<MapMenuUI>().FirstOrDefault();

    public PowerMenu powerMenu => carouselMenus.OfType<PowerMenu>().FirstOrDefault();

    public TeleporterUI teleporterMenu => carouselMenus.OfType<TeleporterUI>().FirstOrDefault();

    public DatabankUI narrativeDatabase => carouselMenus.OfType<DatabankUI>().FirstOrDefault();

    public ProductionTerminalMenu productionTerminalMenu => carouselMenus.OfType<ProductionTerminalMenu>().FirstOrDefault();

	public LogUI logMenu => carouselMenus.OfType<LogUI>().FirstOrDefault();

	public JournalUI journalMenu => carouselMenus.OfType<JournalUI>().FirstOrDefault();

	public TransitDepotUI transitDepotMenu => carouselMenus.OfType<TransitDepotUI>().FirstOrDefault();

	public TechTreeUI techTreeMenu => carouselMenus.OfType<TechTreeUI>().FirstOrDefault();

	/// <summary>
	/// Returns mouseCursor converted to bool; for a Unity object this means the object exists and
	/// is not destroyed.
	/// </summary>
	public bool showCursor
	{
		get
		{
			return mouseCursor;
		}
	}

	public List<UIMenu> getUiMenus => uiMenus;

	public List<Canvas> getNonMenucanvases => nonMenuCanvases;
	public HUD hud => _hud;

	public bool pauseMenuOpen => pauseMenu.isOpen;

	public bool hasOpenMenu => activeMenus.Count > 0;

	/// <summary>
	/// The highest-priority open menu once EvaluatePriorities has sorted. Between sorts it is
	/// simply the last one added.
	/// </summary>
	public UIMenu focusedMenu
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		get
		{
			if (activeMenus.Count <= 0)
			{
				return null;
			}
			return activeMenus[activeMenus.Count - 1];
		}
	}

    public bool inventoryCraftingMenuOpen => IsMenuOpen(inventoryCraftingMenu);

    public bool assemblerMenuOpen => _assemblerMenuOpen;
	public bool smelterMenuOpen => _smelterMenuOpen;
	public bool drillMenuOpen => _drillMenuOpen;
	public bool sapTapMenuOpen => _sapTapMenuOpen;
	public bool researchLabMenuOpen => _researchLabMenuOpen;
    public bool researchMenuOpen => _researchMenuOpen;
    public bool craftingMenuOpen => _craftingMenuOpen;

    public bool editShortcutMenuOpen => _editShortcutMenuOpen;

    public bool anyMenuOpen => hasOpenMenu || pauseMenuOpen;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Awake()
	{
		// A second manager logs a warning and destroys its own GameObject, leaving the first
		// instance in place.
		if (_instance != null)
		{
			Debug.LogWarning("Attempting to create another UI Manager! There should only be ONE!", base.gameObject);
			Destroy(base.gameObject);
		}
		else
		{
			_instance = this;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
		// Start runs after the scene's Awake calls, so InputHandler.instance is read after
		// InputHandler's own Awake.
		inputHandler = InputHandler.instance;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnDestroy()
	{
        // Only the registered instance clears the static, so destroying a rejected duplicate does
        // not unset the live manager.
        if (_instance == this)
		{
			_instance = null;
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Init()
	{
		// Initialises the HUD but leaves it hidden; UpdateToggledObjects shows it again whenever
		// the pause menu is closed.
		_hud.Init();
		_hud.gameObject.SetActive(value: false);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Update()
	{
		if (isFirstUpdatePostLoad)
		{
			UpdateToggledObjects();
			isFirstUpdatePostLoad = false;
		}
		ProcessInput();
		// Sorting after input keeps menus opened during input in priority order before hasOpenMenu
		// and focusedMenu are read.
		EvaluatePriorities();
		// Cameras switch only on a change: closed to open passes true and open to closed passes
		// false. A menu held open over many frames calls SwitchCameras once.
		if (hasOpenMenu)
		{
			if (!wasAnyMenuOpen)
			{
				GameCamerasManager.instance.SwitchCameras(newToggleObjectsOff: true);
			}
		}
		else if (wasAnyMenuOpen)
		{
			GameCamerasManager.instance.SwitchCameras(newToggleObjectsOff: false);
		}
		wasAnyMenuOpen = hasOpenMenu;
		UpdateUIShakes();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void LateUpdate()
	{
		// Skipped entirely while frozen. Counts are taken once, so a menu registered during these
		// loops waits until the next frame.
		if (FreezeManager.isFrozen)
		{
			return;
		}
		int count = uiMenus.Count;
		for (int i = 0; i < count; i++)
		{
			// Machine menus are reached here through uiMenus, where RegisterMachineMenu also
			// places them.
			if (IsMenuOpen(uiMenus[i]))
			{
				uiMenus[i].LateUpdateUIMenu();
			}
		}
		int carouselMenuCount = carouselMenus.Count;
		for (int j = 0; j < carouselMenuCount; j++)
		{
			if (IsMenuOpen(carouselMenus[j]))
			{
				carouselMenus[j].LateUpdateUIMenu();
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterSimpleMenu(UIMenu menu)
	{
		if (!uiMenus.Contains(menu))
		{
			uiMenus.Add(menu);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterCarouselMenu(CarouselMenu menu)
	{
		if (!carouselMenus.Contains(menu))
		{
			carouselMenus.Add(menu);
		}
	}

	/// <summary>
	/// The top-level rect goes to hudTopLevelRects. The disable list is appended without a
	/// duplicate check, so a canvas registered twice with disableWhenNoMenuOpen appears in it
	/// twice.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterNonMenuCanvas(Canvas hudElement, RectTransform topLevelRect, bool disableWhenNoMenuOpen = false)
	{
		if (!nonMenuCanvases.Contains(hudElement))
		{
			nonMenuCanvases.Add(hudElement);
		}
		RegisterHudTopLevelRect(topLevelRect);
		if (disableWhenNoMenuOpen)
		{
			canvasesToDisableWhenNoMenusOpen.Add(hudElement);
		}
	}

	/// <summary>
	/// Adds the menu to both machineMenus and uiMenus, each without duplicates.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterMachineMenu<T>(MachineMenuUI<T> menu, MachineTypeEnum type) where T : struct, IMachineInstance<T>
	{
		if (!machineMenus.Contains(menu))
		{
			machineMenus.Add(menu);
		}
		RegisterSimpleMenu(menu);
	}

	/// <summary>
	/// Only one carousel header is kept, and a later call replaces it. UpdateFocusedMenu colours
	/// it, so it must be set first.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterCarouselHeader(CarouselUI header, RectTransform topLevelRect)
	{
		carouselUI = header;
		RegisterHudTopLevelRect(topLevelRect);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterTopLevelRect(RectTransform topLevelRect)
	{
		if (!topLevelRects.Contains(topLevelRect))
		{
			topLevelRects.Add(topLevelRect);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterHudTopLevelRect(RectTransform topLevelRect)
	{
		if (!hudTopLevelRects.Contains(topLevelRect))
		{
			hudTopLevelRects.Add(topLevelRect);
		}
	}

	/// <summary>
	/// Closes every simple or carousel menu whose selected machine id matches, so no menu stays
	/// bound to an erased machine.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void HandleMachineErase(uint machineInstanceId)
	{
		foreach (UIMenu uiMenu in uiMenus)
		{
			if (uiMenu.selectTransform.machineId == machineInstanceId)
			{
				uiMenu.CloseMenuUI();
			}
		}
		foreach (CarouselMenu carouselMenu in carouselMenus)
		{
			if (carouselMenu.selectTransform.machineId == machineInstanceId)
			{
				carouselMenu.CloseMenuUI();
			}
		}
	}

	/// <summary>
	/// Applies the current state at once, using the same open test as UpdateToggledObjects, so a
	/// component registered while nothing is open starts disabled.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void RegisterComponentDisabler(MonoBehaviour mb)
	{
		_monoBehavioursToDisableWhenNoMenusOpen.Add(mb);
		bool active = _cachedMenuList.Count > 0 || editShortcutMenuOpen || pauseMenu.isOpen;
		mb.enabled = active;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void DeregisterComponentDisabler(MonoBehaviour mb)
	{
		_monoBehavioursToDisableWhenNoMenusOpen.Remove(mb);
	}

	/// <summary>
	/// Uses two separate tests. The menu-open test drives the disabler sets, while the pause state
	/// alone hides non-menu canvases, top-level rects, the HUD and the variants UI. For example, an
	/// open cached menu with no pause enables the disabler components and keeps the HUD shown;
	/// pausing then hides the HUD.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdateToggledObjects()
	{
		bool isOpen = pauseMenu.isOpen;
		bool active = _cachedMenuList.Count > 0 || editShortcutMenuOpen || isOpen;
		foreach (MonoBehaviour mb in _monoBehavioursToDisableWhenNoMenusOpen)
		{
			mb.enabled = active;
		}
		foreach (Canvas item in canvasesToDisableWhenNoMenusOpen)
		{
			item.enabled = active;
		}
		foreach (Canvas nonMenuCanvas in nonMenuCanvases)
		{
			// Destroyed or unassigned canvases are passed over here.
			if (nonMenuCanvas != null)
			{
				nonMenuCanvas.enabled = !isOpen;
			}
		}
		foreach (RectTransform topLevelRect in topLevelRects)
		{
			topLevelRect.gameObject.SetActive(!isOpen);
		}
		if (isOpen)
		{
			_hud.gameObject.SetActive(value: false);
			variantsUI.variantsParent.SetActive(value: false);
		}
		else
		{
			_hud.gameObject.SetActive(value: true);
			variantsUI.variantsParent.SetActive(value: true);
		}
	}

	/// <summary>
	/// Only assemblers and bio planters are handled, and other machine types do nothing. The
	/// assembler is pointed at the instance first; the planter opens through its selection instead.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OpenMachineMenu(GenericMachineInstanceRef machineRef)
	{
		if (machineRef.typeIndex == MachineTypeEnum.Assembler)
		{
			assemblerMenu.SetMenuUnitID(machineRef.instanceId);
			assemblerMenu.OpenMenuUI();
		}
		else if (machineRef.typeIndex == MachineTypeEnum.BioPlanter)
		{
			planterUI.selectTransform.OnSelect();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool IsMenuOpen(UIMenu menu)
	{
		return activeMenus.Contains(menu);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void ProcessInput()
	{
		foreach (UIMenu uiMenu in uiMenus)
		{
			// A menuPriority of -1 leaves a menu out of this pass. Any other menu either
			// auto-closes or takes input, never both in one frame.
			if (uiMenu.menuPriority != -1)
			{
				if (uiMenu.ShouldAutoClose())
				{
					uiMenu.CloseMenuUI();
				}
				else
				{
					uiMenu.ProcessInput();
				}
			}
		}
		foreach (CarouselMenu carouselMenu in carouselMenus)
		{
			if (carouselMenu.menuPriority != -1)
			{
				if (carouselMenu.ShouldAutoClose())
				{
					carouselMenu.CloseMenuUI();
				}
				else
				{
					carouselMenu.ProcessInput();
				}
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void EvaluatePriorities()
	{
		// Sorts ascending by menuPriority, so higher values end up last and become focusedMenu.
		// List.Sort is unstable, so menus with equal priorities may change order between frames.
		activeMenus.Sort((UIMenu a, UIMenu b) => a.menuPriority - b.menuPriority);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OpenMenu(UIMenu menu, bool clearOthers = true, bool closeCarousel = true)
	{
		// With clearOthers, open menus of strictly higher priority than the new one close first,
		// and equal or lower ones stay. For example, opening priority 2 over open menus at 1 and 3
		// closes only the 3. With closeCarousel false, carousel menus are left as they are.
		foreach (UIMenu uiMenu in uiMenus)
		{
			if (clearOthers && IsMenuOpen(uiMenu) && uiMenu.menuPriority > menu.menuPriority)
			{
				uiMenu.CloseMenuUI();
			}
		}
		if (closeCarousel)
		{
			foreach (CarouselMenu carouselMenu in carouselMenus)
			{
				if (clearOthers && IsMenuOpen(carouselMenu) && carouselMenu.menuPriority > menu.menuPriority)
				{
					carouselMenu.CloseMenuUI();
				}
			}
		}
		// A null or destroyed menu, or one whose menuOpen is already true, is not added.
		if ((bool)menu && !menu.menuOpen)
		{
			activeMenus.Add(menu);
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void CloseAllMenus(bool closeCarousel = true)
	{
		menuIterationList.Clear();
		menuIterationList.AddRange(activeMenus);
		foreach (UIMenu item in menuIterationList)
		{
			item.CloseMenuUI();
		}
		// Every carousel menu is closed, whether or not it is in activeMenus.
		if (closeCarousel)
		{
			foreach (CarouselMenu carouselMenu in carouselMenus)
			{
				carouselMenu.CloseMenuUI();
			}
		}
		// Refreshes the carousel header colour once, after all the closes.
		UpdateFocusedMenu();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void CloseMenu(UIMenu menu, bool closeCarousel = true)
	{
		// Focus is refreshed only when a menu was actually removed.
		if ((bool)menu && menu.menuOpen)
		{
			activeMenus.Remove(menu);
			UpdateFocusedMenu();
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdateFocusedMenu()
	{
		// Prefers the focused active menu, then the last open carousel menu found scanning from
		// the end, otherwise null. The header colour follows that choice, including null.
		UIMenu menu = focusedMenu;
		if (menu == null)
		{
			for (int num = carouselMenus.Count - 1; num >= 0; num--)
			{
				if (carouselMenus[num].menuOpen)
				{
					menu = carouselMenus[num];
					break;
				}
			}
		}
		carouselUI.SetColor(menu);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnUpdatePlayerInventory()
	{
		// Only the last open carousel menu, found by searching from the end, is told of the
		// inventory change.
		for (int num = carouselMenus.Count - 1; num >= 0; num--)
		{
			if (carouselMenus[num].menuOpen)
			{
				carouselMenus[num].OnUpdatePlayerInventory();
				break;
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnScreenSizeChanged()
	{
		// Closes every open carousel menu first and then shows each one again at the new size. The
		// temporary list records which menus were open.
		tempCarouselMenus.Clear();
		foreach (CarouselMenu carouselMenu in carouselMenus)
		{
			if (carouselMenu.menuOpen)
			{
				carouselMenu.CloseMenuUI();
				tempCarouselMenus.Add(carouselMenu);
			}
		}
		foreach (CarouselMenu tempCarouselMenu in tempCarouselMenus)
		{
			tempCarouselMenu.ShowMenuUI();
		}
		tempCarouselMenus.Clear();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdateUIShakes()
	{
		foreach (ShakeInstance shakeInstance in shakeInstances.Values)
		{
			if (shakeInstance.IsActive)
			{
				shakeInstance.UpdateShake();
			}
		}
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public Vector2 GetShakeValueForElement(RectTransform rectTransform)
	{
		// Returns zero unless an active rect-transform shake exists for this element.
		if (shakeInstances.TryGetValue(rectTransform.GetInstanceID(), out ShakeInstance shakeInstance) && shakeInstance.IsActive && shakeInstance is ShakeInstanceRectTransform rectShake)
		{
			return rectShake.CurrentOffset;
		}
		return Vector2.zero;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool IsShaking(Component component)
	{
		return shakeInstances.TryGetValue(component.GetInstanceID(), out ShakeInstance shakeInstance) && shakeInstance.IsActive;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Shake(RectTransform rectTransform, float intensity = 1f)
	{
		// A shake already running on this component is not restarted; the call returns and changes
		// nothing.
		if (!TryGetInactiveInstance(rectTransform, out ShakeInstance shakeInstance))
		{
			return;
		}
		// When there is no entry, or an inactive entry of the other kind, a fresh rect-transform
		// shake replaces it.
		if (!(shakeInstance is ShakeInstanceRectTransform rectShake))
		{
			rectShake = new ShakeInstanceRectTransform { Target = rectTransform };
			shakeInstances[rectTransform.GetInstanceID()] = rectShake;
		}
		// The rest position is captured at the start of each shake, so the element shakes around
		// where it is now.
		rectShake.DefaultPosition = rectTransform.anchoredPosition;
		rectShake.CurrentOffset = Vector2.zero;
		SharedStartShake(rectShake, intensity);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Shake(TextMeshProUGUI textMeshPro, float intensity = 1f)
	{
		if (!TryGetInactiveInstance(textMeshPro, out ShakeInstance shakeInstance))
		{
			return;
		}
		if (!(shakeInstance is ShakeInstanceTMP tmpShake))
		{
			tmpShake = new ShakeInstanceTMP { Target = textMeshPro };
			shakeInstances[textMeshPro.GetInstanceID()] = tmpShake;
		}
		// Only the left margin is animated. The current margins are recorded as the rest values.
		tmpShake.DefaultMargin = textMeshPro.margin;
		SharedStartShake(tmpShake, intensity);
	}

	/// <summary>
	/// True when the component has no entry, leaving shakeInstance null, or has an inactive one.
	/// False while a shake is running.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public bool TryGetInactiveInstance(Component component, out ShakeInstance shakeInstance)
	{
		if (shakeInstances.TryGetValue(component.GetInstanceID(), out shakeInstance))
		{
			return !shakeInstance.IsActive;
		}
		return true;
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void SharedStartShake(ShakeInstance shakeInstance, float intensity)
	{
		shakeInstance.Intensity = intensity;
		// Uses unscaled time, so shakes keep moving while the timescale is zero.
		shakeInstance.StartTime = Time.unscaledTime;
		// Defaults fill only unset values, so a reused instance keeps its first duration and
		// curve. The defaults are 0.3 seconds and a curve that swings to 1, -1, 0.5 and -0.5, then
		// back to 0.
		if (shakeInstance.Duration <= 0f)
		{
			shakeInstance.Duration = 0.3f;
		}
		if (shakeInstance.Curve == null)
		{
			shakeInstance.Curve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.4f, -1f), new Keyframe(0.6f, 0.5f), new Keyframe(0.8f, -0.5f), new Keyframe(1f, 0f));
		}
		shakeInstance.IsActive = true;
	}

	/// <summary>
	/// UpdateUIShakes calls UpdateShake each frame while IsActive is set. Each subclass maps the
	/// curve value onto its own target.
	/// </summary>
	public abstract class ShakeInstance
	{
		public bool IsActive;
		public float StartTime;
		public float Intensity;
		public float Duration;
		public AnimationCurve Curve;

		public abstract void Shake(float value);

		public float CurrentNormalisedTime
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// A zero or negative duration counts as finished. For example, a duration of 0.3
				// with 0.15 seconds elapsed gives 0.5.
				if (Duration <= 0f)
				{
					return 1f;
				}
				return Mathf.Clamp01((Time.unscaledTime - StartTime) / Duration);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void UpdateShake()
		{
			float time = CurrentNormalisedTime;
			// The final frame evaluates the curve at time 1, where the default curve is 0, so the
			// target returns to rest before IsActive clears.
			Shake(Curve != null ? Curve.Evaluate(time) : 0f);
			if (time >= 1f)
			{
				IsActive = false;
			}
		}
	}

	public class ShakeInstanceRectTransform : UIManager.ShakeInstance
	{
		public RectTransform Target;
		public Vector2 DefaultPosition;
		public Vector2 CurrentOffset;

		public override void Shake(float value)
		{
			// The x offset is the curve value times Intensity times 10. For example, intensity 1
			// at the curve peak of 1 moves the element 10 units right.
			value *= Intensity * 10;
			CurrentOffset = new Vector2(value, 0f);
			Target.anchoredPosition = DefaultPosition + CurrentOffset;
		}
	}

	public class ShakeInstanceTMP : UIManager.ShakeInstance
	{
		public TextMeshProUGUI Target;
		public Vector4 DefaultMargin;

		public override void Shake(float value)
		{
			// Interpolates the left margin from its rest value toward rest minus 1000 times
			// Intensity. For example, intensity 1 at curve value 1 gives DefaultMargin.x minus
			// 1000, and negative curve values push the margin the other way, which LerpUnclamped
			// allows.
			value = Mathf.LerpUnclamped(DefaultMargin.x, DefaultMargin.x - (25 * Intensity * 10) * 4, value);
			Target.margin = new Vector4(value, DefaultMargin.y, DefaultMargin.z, DefaultMargin.w);
		}
	}
}
