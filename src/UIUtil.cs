using UnityEngine;

public static class UIUtil
{
    // Set by the pointer while it is over a UI element that takes it.
    public static bool mouseIsOverUI;

    /// <summary>
    /// Whether the screen point lies in the outer rect but not in the inner one, both in the
    /// transform's space.
    /// </summary>
    public static bool GetPosIsInRect(Rect inner, Rect outer, Transform transform, Canvas canvas, Vector3 screenPos)
    {
        Vector2 local = transform.InverseTransformPoint(screenPos);
        return outer.Contains(local) && !inner.Contains(local);
    }
}
