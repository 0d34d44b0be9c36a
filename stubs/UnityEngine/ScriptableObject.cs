// Stand-in for UnityEngine (Unity engine): ScriptableObject, the data asset base class.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        // Awake and OnEnable run at once, as in Unity.
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = Construct(type);
            EngineLoop.Register(so);
            return so;
        }

        // A new instance whose messages have not run yet (loading fills its fields first).
        internal static ScriptableObject Construct(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            UnitySerializer.FillDefaults(so);
            return so;
        }

        internal override void DestroyNow() { EngineLoop.DestroyScriptable(this); }
    }
}
