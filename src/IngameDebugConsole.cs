using UnityEngine;

// The in-game debug log, with named channels.
public static class IngameDebugConsole
{
    public static void DebugLogChannel(string channel, string message)
    {
        Debug.Log("[" + channel + "] " + message);
    }

    public static void DebugLogWarning(string message)
    {
        Debug.LogWarning(message);
    }
}
