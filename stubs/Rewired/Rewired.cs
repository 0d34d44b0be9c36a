// Stand-in for Rewired (input): players whose button and axis states a caller sets; no devices.
using System.Collections.Generic;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady => true;
        public static PlayerHelper players { get; } = new PlayerHelper();

        public class PlayerHelper
        {
            readonly List<Player> list = new List<Player>();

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
            public bool held, down, up;
        }

        readonly Dictionary<int, ButtonState> buttons = new Dictionary<int, ButtonState>();
        readonly Dictionary<int, float> axes = new Dictionary<int, float>();

        public Player(int id)
        {
            this.id = id;
        }

        public int id { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        // Stand-in only: a state stays as set until the caller changes it (down/up are this frame's edges).
        public void SetButton(int actionId, bool held, bool down = false, bool up = false)
        {
            buttons[actionId] = new ButtonState { held = held, down = down, up = up };
        }

        public void SetAxis(int actionId, float value)
        {
            axes[actionId] = value;
        }

        // Disabled maps give no input.
        ButtonState Button(int actionId)
        {
            return controllers.maps.enabled && buttons.TryGetValue(actionId, out var state) ? state : default;
        }

        public bool GetButton(int actionId) => Button(actionId).held;
        public bool GetButtonDown(int actionId) => Button(actionId).down;
        public bool GetButtonUp(int actionId) => Button(actionId).up;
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
