using Rewired;
using UnityEngine;

/// <summary>
/// Input settings the UI reads: the chat keys and whether a controller is in use.
/// </summary>
public static class RTInput
{
	public const KeyCode CHAT_OPEN = KeyCode.Return;
	public const KeyCode ALT_CHAT_OPEN = KeyCode.KeypadEnter;

	public static bool UsingController => ReInput.players.GetPlayer(0).controllers.joystickCount > 0;
}
