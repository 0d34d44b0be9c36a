/*
 * A small text-entry window opens when either chat key is pressed. Submitting through the field's
 * submit event or OnSubmit closes it again, and the entered text is not otherwise used. Update
 * also ties player 0's Rewired maps to cursor visibility on every frame.
 */
using UnityEngine;
using TMPro;
using Rewired;

public class CodeProcessorWindow : MonoBehaviour
{
    // REFERENCES
    [SerializeField] TMP_InputField codeInput;

	// GROUPS
	[Space(10)]
    [SerializeField] CanvasGroup codeInputCG;

    [SerializeField] CanvasGroup openWindowButtonCG;

    public const string MEOWMEOWTIME = "meowmeowtime";

    public void Start()
	{
        // Routes the input field's submit event, such as pressing Enter, through the same handler
        // with the field's current text.
        codeInput.onSubmit.AddListener(delegate { HandleCodeSubmission(codeInput.text); });
    }

    #region Code Processing

    /// <summary>
    /// The input argument is not read; a submission only closes the window.
    /// </summary>
    public void HandleCodeSubmission(string input)
    {
        SetCodeEntryWindow(false);
    }

	#endregion

	#region Canvas Group Toggling

	/// <summary>
	/// The entry group and the open-window button are always in opposite states. Opening the window
	/// also focuses the field and clears any earlier text.
	/// </summary>
	public void SetCodeEntryWindow(bool enabled)
	{
        codeInputCG.SetCGActive(enabled);
        openWindowButtonCG.SetCGActive(!enabled);
		if (enabled)
		{
            codeInput.Select();
            codeInput.text = string.Empty;
        }
	}

    public void OnSubmit()
	{
        // Both branches end with the window closed; empty or null text just skips the handler.
        if (string.IsNullOrEmpty(codeInput.text)) SetCodeEntryWindow(false);
        else HandleCodeSubmission(codeInput.text);
	}

    #endregion

    #region Input

    public void Update()
	{
        if (Input.GetKeyDown(RTInput.CHAT_OPEN) || Input.GetKeyDown(RTInput.ALT_CHAT_OPEN))
		{
            // Stops the chat key from reopening and clearing the window while the player is typing
            // in it.
            if (!codeInput.isFocused)
            {
                UIReferences.instance._pauseMenu.SetState(false);
               
                SetCodeEntryWindow(true);
                // Conitnue pressing keys for the game to perpetuate the last held action
                ReInput.players.GetPlayer(0).controllers.maps.enabled = true;
                ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "Default");
            }
        }
        // This runs after the key check on every frame, so when the cursor is visible it disables
        // the maps that were enabled just above in the same frame.
        if (Cursor.visible == true)
        {
            ReInput.players.GetPlayer(0).controllers.maps.enabled = false;
        }
        else
        {
            ReInput.players.GetPlayer(0).controllers.maps.enabled = true;
            
        }
    }

	#endregion

}
