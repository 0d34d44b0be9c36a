/*
 * A quit confirmation popup, shown and hidden through one CanvasGroup, with isOpen tracking its
 * state. It keeps player 0's Rewired maps enabled, and QuitGame calls MLib.LeaveGame when
 * MLib.isClient before quitting the application.
 */
using UnityEngine;
using TMPro;

using Debug = RFDebug;
using UnityEngine.SceneManagement;
using Rewired;
public class ConfirmQuitPopup : MonoBehaviour
{
    [SerializeField] CanvasGroup myCanvasGroup;
    [SerializeField] TextMeshProUGUI quitMessage;

    [Space(10)]
    [SerializeField] AudioSource uiFXSource;

    bool _isOpen;
    public bool isOpen => _isOpen;

    public void Awake()
	{
          ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "UI");
	}

    public void Update()
    {
        // Re-enables player 0's maps on every frame while this component runs, so a disable from
        // another Update, such as CodeProcessorWindow's when the cursor is visible, holds only if
        // that other Update runs later in the same frame.
        if (ReInput.players.GetPlayer(0).controllers.maps.enabled == false)
        {
            ReInput.players.GetPlayer(0).controllers.maps.enabled = true;
        }
    }


    public void OpenMenu()
	{
        myCanvasGroup.SetCGActive(true);
        _isOpen = true;
	}

    public void CloseMenu()
    {
        myCanvasGroup.SetCGActive(false);
        _isOpen = false;
    }

    public void QuitGame()
	{
        Debug.Log("We need to quit now");
		// MLib.LeaveGame runs before Application.Quit, and only when MLib.isClient is true.
		if (MLib.isClient)
            MLib.LeaveGame();
        Application.Quit();
	}
}
