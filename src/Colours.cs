/*
 * Turns a colour into six uppercase hex digits: each channel is clamped to 0–1, multiplied by 255
 * and truncated, so Orange gives "FF7F00" (0.5 × 255 = 127.5 becomes 7F).
 */
using UnityEngine;

// Colours of the quest labels, as rich-text hex.
public static class Colours
{
    public static readonly Color Orange = new Color(1f, 0.5f, 0f);

    public static string ColorToHex(Color color)
    {
        return ((int)(Mathf.Clamp01(color.r) * 255f)).ToString("X2") + ((int)(Mathf.Clamp01(color.g) * 255f)).ToString("X2")
            + ((int)(Mathf.Clamp01(color.b) * 255f)).ToString("X2");
    }

    public static string ToHex(this Color color)
    {
        return ColorToHex(color);
    }
}
