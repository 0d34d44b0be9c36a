// Stand-in for UnityEngine.InputSystem (Unity Input System): player input state a caller sets; no devices.
using System.Reflection;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public string currentControlScheme { get; set; }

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
