// Stand-in for Rewired (input): players whose button and axis states a caller sets; no devices.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();

        public class PlayerHelper
        {
            readonly List<Player> list = new List<Player>();

            // A fresh world starts with fresh players (their buttons, axes and maps).
            internal void Clear()
            {
                list.Clear();
            }

            // Players are made when first asked for.
            public Player GetPlayer(int playerId)
            {
                while (list.Count <= playerId)
                    list.Add(new Player(list.Count));
                return list[playerId];
            }
        }
    }

    public class Player
    {
        struct ButtonState
        {
            public bool held;
            public int changedFrame;
        }

        readonly Dictionary<int, ButtonState> buttons = new Dictionary<int, ButtonState>();
        readonly Dictionary<int, float> axes = new Dictionary<int, float>();

        public Player(int id)
        {
            this.id = id;
        }

        public int id { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        // Stand-in only: as UnityEngine.Input.SetKey, a press or release is seen by GetButtonDown/Up from
        // then until the end of the next EngineLoop.Step.
        public void SetButton(int actionId, bool held)
        {
            buttons.TryGetValue(actionId, out var state);
            if (state.held != held)
                buttons[actionId] = new ButtonState { held = held, changedFrame = Time.frameCount };
        }

        public void SetAxis(int actionId, float value)
        {
            axes[actionId] = value;
        }

        // Disabled maps give no input.
        bool Read(int actionId, out ButtonState state)
        {
            state = default;
            return controllers.maps.enabled && buttons.TryGetValue(actionId, out state);
        }

        bool Changed(ButtonState state) => Time.frameCount == state.changedFrame || Time.frameCount == state.changedFrame + 1;

        public bool GetButton(int actionId) => Read(actionId, out var s) && s.held;
        public bool GetButtonDown(int actionId) => Read(actionId, out var s) && s.held && Changed(s);
        public bool GetButtonUp(int actionId) => Read(actionId, out var s) && !s.held && Changed(s);
        public float GetAxis(int actionId) => controllers.maps.enabled && axes.TryGetValue(actionId, out var v) ? v : 0f;

        public class ControllerHelper
        {
            public MapHelper maps { get; } = new MapHelper();
            public int joystickCount => 0;

            public class MapHelper
            {
                public bool enabled = true;

                // Map categories switched on or off, by name.
                public readonly Dictionary<string, bool> categoriesEnabled = new Dictionary<string, bool>();

                public void SetMapsEnabled(bool state, string categoryName)
                {
                    categoriesEnabled[categoryName] = state;
                }
            }
        }
    }
}

namespace Rewired.Utils
{
    // A namespace without types does not reach other assemblies; this keeps `using` of it valid.
    internal static class NamespaceMarker
    {
    }
}
