using UnityEngine;

// Debug lines in the scene view.
public static class AdvGizmo
{
    // Only the editor's scene view shows these; nothing is drawn here.
    public static void DrawLine(Vector3 from, Vector3 to, Color color)
    {
    }
}
