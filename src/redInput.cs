/*
 * Reads Rewired player 0's stick axes afresh on every property access; nothing is cached here.
 */
using Rewired;

/// <summary>
/// The local player's stick axes.
/// </summary>
public static class redInput
{
	/// <summary>
	/// Player 0 is the first Rewired player, and the action ids come from RewiredConsts.
	/// </summary>
	public static float LeftStickX => ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Action.LeftStickX);
	public static float LeftStickY => ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Action.LeftStickY);
	public static float RightStickX => ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Action.RightStickX);
	public static float RightStickY => ReInput.players.GetPlayer(0).GetAxis(RewiredConsts.Action.RightStickY);
}
