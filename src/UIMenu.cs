using System;
using UnityEngine;

/// <summary>
/// A menu on the UIManager's stack. Opening puts it on the stack (menus of higher priority close),
/// closing takes it off; subclasses fill in what the menu shows through the virtual hooks.
/// </summary>
public class UIMenu : MonoBehaviour
{
	public string menuName;

	/// <summary>
	/// Higher priorities sit on top of the stack; -1 keeps the menu out of input and auto-close.
	/// </summary>
	public int menuPriority;

	public CanvasGroup menuCG;

	bool _menuOpen;
	public bool menuOpen => _menuOpen;

	SelectTransform _selectTransform;

	/// <summary>
	/// The machine the menu shows, if any; selecting it opens the menu.
	/// </summary>
	public SelectTransform selectTransform => _selectTransform ??= new SelectTransform(this);

	public virtual void Start()
	{
		UIManager.instance.RegisterSimpleMenu(this);
		menuCG.SetCGActive(false);
	}

	public void OpenMenuUI()
	{
		// The manager is told first, while menuOpen is still false, so it stacks the menu once.
		UIManager manager = UIManager.instance;
		manager.OpenMenu(this);
		_menuOpen = true;
		menuCG.SetCGActive(true);
		// Open menus turn on the objects kept for menus (e.g. the mouse cursor's canvas).
		manager._cachedMenuList.Add(this);
		manager.UpdateToggledObjects();
		QuestStatusAction.OnMenuOpened(this);
		OnOpen();
	}

	public void CloseMenuUI(bool closeCarouselUI = false)
	{
		if (!_menuOpen)
		{
			return;
		}
		// The manager is told while menuOpen is still true, so it takes the menu off the stack.
		UIManager manager = UIManager.instance;
		manager.CloseMenu(this);
		_menuOpen = false;
		menuCG.SetCGActive(false);
		manager._cachedMenuList.Remove(this);
		manager.UpdateToggledObjects();
		OnClose(closeCarouselUI);
	}

	public virtual void OnOpen()
	{
	}

	public virtual void OnClose(bool closeCarouselUI = true)
	{
	}

	/// <summary>
	/// Runs every frame for every registered menu, open or not.
	/// </summary>
	public virtual void ProcessInput()
	{
	}

	public virtual bool ShouldAutoClose()
	{
		return false;
	}

	public virtual void LateUpdateUIMenu()
	{
	}

	public virtual void SoftRefresh()
	{
	}

	public virtual void HardRefresh()
	{
	}

	public class SelectTransform
	{
		public uint machineId;

		readonly UIMenu menu;

		public SelectTransform(UIMenu menu)
		{
			this.menu = menu;
		}

		public void OnSelect()
		{
			menu.OpenMenuUI();
		}
	}
}
