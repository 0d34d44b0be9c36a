using UnityEngine;

// Run-time log lines tagged with a colour.
public static class RTLogger
{
    public static void Log(string message, Color color)
    {
        Debug.Log($"<color=#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}>{message}</color>");
    }
}
