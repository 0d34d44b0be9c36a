using UnityEngine;

/// <summary>
/// The pause menu; opening or closing it shows or hides the HUD.
/// </summary>
public class PauseMenu : MonoBehaviour
{
	public CanvasGroup menuCG;

	bool _isOpen;
	public bool isOpen => _isOpen;

	public void SetState(bool open)
	{
		_isOpen = open;
		menuCG.SetCGActive(open);
		UIManager.instance.UpdateToggledObjects();
	}
}
