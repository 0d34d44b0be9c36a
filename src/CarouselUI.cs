/*
 * Keeps a runtime list of carousel menus, each paired with a title string, and tracks which one is
 * showing. OpenCarouselMenu and CloseCarouselMenu show or hide the canvas, while SetMenuIndex and
 * the increment and decrement methods switch between menus, wrapping at either end. Menus must be
 * added through RegisterMenuToList before any index is used, because every index points into
 * carouselMenus. Start subscribes ProcessInput to controller-setting changes, so each change picks
 * either the controller prompt groups or the mouse-and-keyboard groups.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.InputSystem;
public class CarouselUI : MonoBehaviour
{
	[SerializeField] Canvas _myCanvas;

	// SIZING
	[SerializeField] RectTransform topLevelRect;

	[Serializable]
	public class CarouselMenuInfo
	{
		public CarouselMenu myMenu;
		/// <summary>
		/// GetMenuIndex matches this string against UIMenu.menuName, so a menu is found only if it
		/// was registered under exactly its menuName.
		/// </summary>
		public string menuTitleHash;
	}

	// INTEGER
    public int menuIndex;
	/// <summary>
	/// Also serves as the wrap bound for TryIncrementCarouselMenu and TryDecrementCarouselMenu.
	/// </summary>
	public int numCarouselMenus { get => carouselMenus.Count; }
	/// <summary>
	/// NonSerialized, so the list starts empty at runtime and is filled only by RegisterMenuToList.
	/// </summary>
	[NonSerialized]
	public List<CarouselMenuInfo> carouselMenus = new List<CarouselMenuInfo>();

	/// <summary>
	/// Looked up again on every read. If no "Tools" entry is registered, FindIndex gives -1, and
	/// quickAccessMenu would then index the list with -1.
	/// </summary>
	public int quickAccessIndex { get => GetMenuIndex(CarouselDatabase.instance.GetMenu("Tools"));  }
	public CarouselMenu quickAccessMenu { get => carouselMenus[quickAccessIndex].myMenu; }
	/// <summary>
	/// Written only by SetMenuIndex: it holds the index that was showing when the carousel switched
	/// to a menu other than the quick-access one.
	/// </summary>
	public int tempQuickAccessIndex;

	public int CurrentMenuIndex => menuIndex;

	[Header("MKB and Controller Groups")]
	[SerializeField] GameObject leftControllerPrompt;
	public GameObject LeftControllerPrompt { get => leftControllerPrompt; }
	[SerializeField] GameObject rightControllerPrompt;
	public GameObject RightControllerPrompt { get => rightControllerPrompt; }
	[SerializeField] List<CanvasGroup> controllerCGs;
	[SerializeField] List<CanvasGroup> mkbCGs;

	bool _isOpen;
	public bool isOpen => _isOpen;

	[Header("Focus Colours")]
	[SerializeField] List<UnityEngine.UI.Graphic> headerGraphics = new List<UnityEngine.UI.Graphic>();
	[SerializeField] Color focusedColor = Color.white;
	[SerializeField] Color unfocusedColor = new Color(0.5f, 0.5f, 0.5f);

	/// <summary>
	/// The header shows in full colour while the focused menu is one of the carousel's tabs, and
	/// greyed while another menu is on top or nothing is open.
	/// </summary>
	public void SetColor(UIMenu menu)
	{
		Color color = menu is CarouselMenu ? focusedColor : unfocusedColor;
		foreach (UnityEngine.UI.Graphic graphic in headerGraphics)
			graphic.color = color;
	}

	public void Start()
	{
		GameSettings.OnControllerSettingsChanged += ProcessInput;
	}

	// On the two sides of the inventory screens: the side whose carousel is open takes the input;
	// revealing shows its prompt groups, hiding hides them.
	public bool IsOpen()
	{
		return _isOpen;
	}

	public void RevealAll()
	{
		SetAllGroups(true);
	}

	public void HideAll()
	{
		SetAllGroups(false);
	}

	/// <summary>
	/// Sets _isOpen and the active state of both prompt lists together, so IsOpen reports the last
	/// reveal or hide even though the canvas object itself is not touched here.
	/// </summary>
	void SetAllGroups(bool open)
	{
		_isOpen = open;
		foreach (var cg in controllerCGs)
			cg.SetCGActive(open);
		foreach (var cg in mkbCGs)
			cg.SetCGActive(open);
	}

	public void Hide()
	{
		HideAll();
	}

	/// <summary>
	/// Hands the input over to the left (or back): this side hides if open, else reveals.
	/// </summary>
	public void ToggleLeftOnly()
	{
		if (_isOpen)
			HideAll();
		else
			RevealAll();
	}

	public void InitCameraReference(Camera cam)
	{
		_myCanvas.worldCamera = cam;
	}


	public void RegisterMenuToList(CarouselMenu menu, string titleHash)
	{
		CarouselMenuInfo info = new CarouselMenuInfo();
		info.myMenu = menu;
		info.menuTitleHash = titleHash;
		carouselMenus.Add(info);
	}

	/// <summary>
	/// A null menu means the quick-access menu. When the carousel is open, asking for the menu
	/// already showing closes it and any other menu switches to it. When closed, the canvas is
	/// activated and _isOpen is set before SetMenuIndex, because SetMenuIndex reads isOpen to
	/// decide whether to close the previous menu.
	/// </summary>
	public void OpenCarouselMenu(UIMenu menu)
	{
		int index;

		if (menu != null)
			index = GetMenuIndex(menu);
		else
			index = quickAccessIndex;

		if (_isOpen)
		{
			if (menuIndex == index)
				CloseCarouselMenu();
			else
				SetMenuIndex(index);
		}

		else
		{
			_myCanvas.gameObject.SetActive(true);
			_isOpen = true;
			SetMenuIndex(index);
		}
		// Runs after all three branches, so the crosshair is corrected whether the carousel
		// opened, switched or closed.
		UIReferences.instance.crosshairUI.CorrectCrosshairPosition();
	}

	public void CloseCarouselMenu()
	{
		_isOpen = false;
		_myCanvas.gameObject.SetActive(false);
		// Whether a joystick is present is decided from Rewired player 0's joystick count, not
		// from RTInput.UsingController as SetMenuIndex does.
		if (ReInput.players.GetPlayer(0).controllers.joystickCount > 0)
		{
			// Select close button
			EventSystem.current.SetSelectedGameObject(UIReferences.instance.CarouselUI.carouselMenus[UIReferences.instance.CarouselUI.menuIndex].myMenu._xButton.gameObject);

			// Disable event system viewing so when menus close, event system doesn't auto focus other objects
			EventSystem.current.enabled = false;
		}
		else
		{
			EventSystem.current.SetSelectedGameObject(null);
		}

		// Toolbar slots are redrawn on every close, after the selection has been handled.
		UIReferences.instance.toolbarUI.SetSlots();
		UIReferences.instance.crosshairUI.CorrectCrosshairPosition();
	}

	public void Refresh()
	{
		// Only the quick-access "Tools" menu is refreshed, and only while it is the current index;
		// any other current menu is left as it is.
		if (menuIndex == GetMenuIndex(CarouselDatabase.instance.GetMenu("Tools")))
		{
			carouselMenus[menuIndex].myMenu.Refresh();
		}
	}

	public void ProcessInput()
	{
		// Only use MKB for carousels if using KB and Mouse or no joysticks are plugged in
		if (GameSettings.GetBool(GameSettings.CAROUSEL_CONTROLS) && !RTInput.UsingController)
			ToggleMouseOrControllerGroups(false);
		else
			ToggleMouseOrControllerGroups(true);
	}

	/// <summary>
	/// Returns -1 when no entry matches, and callers index carouselMenus with the result, so the
	/// menu must be registered. The lambda reads menu.menuName, so a null menu cannot be passed;
	/// OpenCarouselMenu substitutes the quick-access index for null.
	/// </summary>
	public int GetMenuIndex(UIMenu menu)
	{
		// Find index based on name hash
		return carouselMenus.FindIndex(0, carouselMenus.Count, x => x.menuTitleHash == menu.menuName);
	}

	/// <summary>
	/// The previous menu is closed only while the carousel is open and that menu's CanvasGroup is
	/// interactable. The new menu is then opened, the add-piece button follows its
	/// MenuCanPlacePieces flag, and with a controller its FirstButton is selected. The index must
	/// be in range.
	/// </summary>
	public void SetMenuIndex(int index)
	{
		if (isOpen && carouselMenus[menuIndex].myMenu.menuCG.interactable == true)
		{
			carouselMenus[menuIndex].myMenu.CloseMenu();

			// Example: going from index 2 to a menu that is not the quick-access one stores 2;
			// going to the quick-access menu leaves the stored value unchanged.
			if (index != quickAccessIndex)
				tempQuickAccessIndex = menuIndex;
		}

		menuIndex = index;

		carouselMenus[menuIndex].myMenu.OpenMenu();
		UIReferences.instance.UtilitiesUI.addPieceButton.gameObject.SetActive(carouselMenus[menuIndex].myMenu.MenuCanPlacePieces);

		if (RTInput.UsingController)
		{
			EventSystem.current.SetSelectedGameObject(carouselMenus[index].myMenu.FirstButton.gameObject);
		}
	}

	/// <summary>
	/// Closes the current menu first, then steps forward with wrap-around: with 4 menus, index 3
	/// goes to 0.
	/// </summary>
	public void TryIncrementCarouselMenu()
	{
		int originalIndex = menuIndex;
		int newIndex = menuIndex + 1;
		carouselMenus[originalIndex].myMenu.CloseMenu();

		int count = numCarouselMenus;
		if (newIndex >= count)
			newIndex = 0;

		SetMenuIndex(newIndex);
	}

	/// <summary>
	/// Closes the current menu first, then steps back with wrap-around: with 4 menus, index 0 goes
	/// to 3.
	/// </summary>
	public void TryDecrementCarouselMenu()
	{
		int originalIndex = menuIndex;
		int newIndex = menuIndex - 1;
		carouselMenus[originalIndex].myMenu.CloseMenu();

		if (newIndex < 0)
			newIndex = numCarouselMenus - 1;

		
		SetMenuIndex(newIndex);
	}

	#region MKB or Controller

	/// <summary>
	/// The two lists are always set opposite to each other: one is fully visible, interactable and
	/// raycast-blocking while the other is transparent and inert. GameObjects stay active either
	/// way.
	/// </summary>
	public void ToggleMouseOrControllerGroups(bool useController)
	{
		foreach (CanvasGroup grp in controllerCGs)
		{
			if (useController)
			{
				grp.alpha = 1f;
				grp.interactable = true;
				grp.blocksRaycasts = true;
			}

			else
			{
				grp.alpha = 0f;
				grp.interactable = false;
				grp.blocksRaycasts = false;
			}
		}

		// Then MKB
		foreach (CanvasGroup grp in mkbCGs)
		{
			if (!useController)
			{
				grp.alpha = 1f;
				grp.interactable = true;
				grp.blocksRaycasts = true;
			}

			else
			{
				grp.alpha = 0f;
				grp.interactable = false;
				grp.blocksRaycasts = false;
			}
		}
	}

	#endregion
}
