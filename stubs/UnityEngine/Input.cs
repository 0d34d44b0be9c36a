// Stand-in for UnityEngine (Unity engine): the legacy Input state (set by a caller, read by the code) and Cursor.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54,
        KeypadEnter = 271,
        RightShift = 303, LeftShift = 304,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    // No devices: a caller (host or test) sets keys with SetKey; a press is seen by GetKeyDown
    // from then until the end of the next EngineLoop.Step.
    // Mouse buttons are the keys Mouse0..Mouse2.
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key)) s_Down.Add(key);
            else if (!held) s_Held.Remove(key);
        }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        internal static void EndFrame()
        {
            s_Down.Clear();
        }

        internal static void Clear()
        {
            s_Held.Clear();
            EndFrame();
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
