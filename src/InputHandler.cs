using Rewired;
using UnityEngine;

/// <summary>
/// Reads the UI buttons of the local player's Rewired input: cancel closes the focused menu, pause
/// opens or closes the pause menu while no menu is open, and the carousel's toggle and tab buttons.
/// </summary>
public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;

	public Rewired.Player input => ReInput.players.GetPlayer(0);

	public bool uiCancelDown => input.GetButtonDown(RewiredConsts.Action.UICancel);

	public void Awake()
	{
		instance = this;
	}

	public void Update()
	{
		UIManager manager = UIManager.instance;
		// Cancel closes only the focused menu, one per press; a carousel tab takes the carousel with it.
		if (uiCancelDown && manager.focusedMenu != null)
		{
			manager.focusedMenu.CloseMenuUI(closeCarouselUI: true);
		}
		else if (input.GetButtonDown(RewiredConsts.Action.Pause) && !manager.hasOpenMenu)
		{
			manager.pauseMenu.SetState(!manager.pauseMenu.isOpen);
		}
		CarouselUI carousel = manager.carouselUI;
		if (input.GetButtonDown(RewiredConsts.Action.ToggleCarousel))
		{
			carousel.OpenCarouselMenu(null);
		}
		else if (carousel.isOpen && input.GetButtonDown(RewiredConsts.Action.NextTab))
		{
			carousel.TryIncrementCarouselMenu();
		}
		else if (carousel.isOpen && input.GetButtonDown(RewiredConsts.Action.PreviousTab))
		{
			carousel.TryDecrementCarouselMenu();
		}
	}
}
