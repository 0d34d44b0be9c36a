using Mirror;

/// <summary>
/// Multiplayer session helpers.
/// </summary>
public static class MLib
{
	/// <summary>
	/// A client connected to another player's game (the host is both server and client).
	/// </summary>
	public static bool isClient => NetworkClient.active && !NetworkServer.active;

	public static void LeaveGame()
	{
		NetworkClient.Disconnect();
	}
}
