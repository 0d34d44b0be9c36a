// Stand-in for UnityEngine.InputSystem (Unity Input System): player input state a caller sets; no devices.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        public InputActionMap(string name = null)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputActionMap> maps = new List<InputActionMap>();

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            maps.Add(map);
            return map;
        }

        // src's name for the lookup (Unity's is FindActionMap); null when no map has that name.
        public InputActionMap GetActionMap(string name)
        {
            return maps.Find(m => m.name == name);
        }
    }

    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme { get; set; }
        public InputActionAsset actions { get; set; }
        // src's name for the active map (Unity's is currentActionMap).
        public InputActionMap CurrentActionMap { get; set; }

        // Stand-in only: an action performed with a value. As with the "Send Messages" behaviour,
        // every script on the object gets the message "On<action>" with the value.
        public void PerformAction(string actionName, object value)
        {
            var args = new object[] { new InputValue(value) };
            foreach (var script in GetComponents<MonoBehaviour>())
            {
                var method = script.GetType().GetMethod("On" + actionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(InputValue) }, null);
                method?.Invoke(script, args);
            }
        }
    }

    // The value an input message carries.
    public class InputValue
    {
        readonly object value;

        public InputValue(object value)
        {
            this.value = value;
        }

        public TValue Get<TValue>() where TValue : struct
        {
            return value is TValue v ? v : default(TValue);
        }
    }
}
