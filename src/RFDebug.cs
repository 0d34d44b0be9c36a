/// <summary>
/// The game's log front; messages go to the engine log.
/// </summary>
public static class RFDebug
{
	public static void Log(string message)
	{
		UnityEngine.Debug.Log(message);
	}
}
