// Stand-in for UnityEngine (Unity engine): the player loop (life-cycle messages, frames, time, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Same as time here, since there is no scene loading; in Unity it restarts at each scene
        /// load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
    }

    // The host's and tests' handle on the engine: Step runs one frame, Reset empties the world.
    public static class EngineLoop
    {
        sealed class Messages
        {
            /// <summary>
            /// No FixedUpdate is looked up, so Step's catch-up of fixedTime sends no message; Unity
            /// calls FixedUpdate once per fixed step (dt 0.05 with fixedDeltaTime 0.02 moves
            /// fixedTime 0 to 0.04, which would be two calls in Unity and none here).
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
            public int order;
        }

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // dt is taken as given: unlike Unity, no cap by Time.maximumDeltaTime is applied, so
            // deltaTime can be any size.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time) Time.fixedTime += Time.fixedDeltaTime;

            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                Call(b, Get(b).Start);
            }
            RunMessage(m => m.Update);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                foreach (Coroutine c in b.m_Coroutines.ToArray())
                    if (!b.m_Destroyed && c.Ready()) c.Advance();
            }
            RunMessage(m => m.LateUpdate);
            Input.EndFrame();

            foreach (var pending in s_PendingDestroy.ToArray())
            {
                if (pending.Value > Time.time) continue;
                s_PendingDestroy.Remove(pending);
                Object.DestroyImmediate(pending.Key);
            }
        }

        // Destroys every object, forgets loaded resources, re-reads PlayerPrefs on next use and
        // restarts time, frames and input.
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (go.m_Transform is null || go.m_Transform.parent is null) Object.DestroyImmediate(go);
            foreach (ScriptableObject so in s_ScriptableObjects.ToArray()) Object.DestroyImmediate(so);
            s_GameObjects.Clear();
            s_ScriptableObjects.Clear();
            s_Behaviours.Clear();
            s_PendingDestroy.Clear();
            Resources.Clear();
            PlayerPrefs.Clear();
            Input.Clear();
            Rewired.ReInput.players.Clear();
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.fixedTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
        }

        static void RunMessage(Func<Messages, MethodInfo> pick)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) Call(b, pick(Get(b)));
        }

        static Messages Get(Object o)
        {
            Type t = o.GetType();
            if (!s_Messages.TryGetValue(t, out Messages m))
            {
                m = new Messages
                {
                    Awake = Find(t, "Awake"), OnEnable = Find(t, "OnEnable"), Start = Find(t, "Start"),
                    Update = Find(t, "Update"), LateUpdate = Find(t, "LateUpdate"),
                    OnDisable = Find(t, "OnDisable"), OnDestroy = Find(t, "OnDestroy"),
                    order = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0,
                };
                s_Messages[t] = m;
            }
            return m;
        }

        // Messages are looked up by name, whatever their visibility, through the script's base classes.
        static MethodInfo Find(Type t, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        // An exception in a message is logged and the loop goes on, as in Unity.
        static void Call(Object target, MethodInfo m)
        {
            if (m == null || target.m_Destroyed) return;
            object result;
            try
            {
                result = m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            // Any message that returns an IEnumerator is started as a coroutine here, including
            // Awake and Update; Unity does this only for Start and certain event messages.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        internal static void Register(GameObject go) { s_GameObjects.Add(go); }

        internal static void Register(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
            Call(so, Get(so).Awake);
            Call(so, Get(so).OnEnable);
        }

        internal static void QueueDestroy(Object obj, float t) { s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            int order = Get(b).order, at = s_Behaviours.Count;
            while (at > 0 && Get(s_Behaviours[at - 1]).order > order) at--;
            s_Behaviours.Insert(at, b);
            if (c.m_GameObject.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, Get(b).Awake);
            }
            if (b.enabled && !b.m_Destroyed && !b.m_OnEnableCalled && b.m_GameObject.activeInHierarchy)
            {
                b.m_OnEnableCalled = true;
                Call(b, Get(b).OnEnable);
            }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (!b.m_OnEnableCalled) return;
            b.m_OnEnableCalled = false;
            Call(b, Get(b).OnDisable);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            if (!(c is MonoBehaviour b) || b.m_GameObject is null || !b.m_GameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Sleep(b);
        }

        // Called after a game object's own flag or its parent changed: wakes or puts to sleep the
        // scripts of the part of the hierarchy whose activeInHierarchy flipped.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now != wasActive) Propagate(go, now, true);
        }

        static void Propagate(GameObject go, bool active, bool root)
        {
            if (go.m_Destroyed || (!root && !go.activeSelf)) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed) continue;
                if (active) Wake(b);
                else
                {
                    Sleep(b);
                    b.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Propagate(child.gameObject, active, false);
        }

        // OnDisable, then OnDestroy for scripts that woke, then the objects count as destroyed.
        internal static void DestroyComponent(Component c)
        {
            if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the game object instead.");
                return;
            }
            if (c.m_Dying) return;
            c.m_Dying = true;
            if (c is MonoBehaviour b)
            {
                Sleep(b);
                Forget(b);
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Dying) return;
            go.m_Dying = true;
            if (go.activeInHierarchy) Propagate(go, false, true);
            go.m_Transform.SetParentRaw(null);
            Teardown(go);
        }

        static void Forget(MonoBehaviour b)
        {
            b.StopAllCoroutines();
            if (b.m_Awoken) Call(b, Get(b).OnDestroy);
            s_Behaviours.Remove(b);
        }

        static void Teardown(GameObject go)
        {
            go.m_Dying = true;
            s_GameObjects.Remove(go);
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour b) Forget(b);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) Teardown(child.gameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        internal static void DestroyScriptable(ScriptableObject so)
        {
            if (so.m_Dying) return;
            so.m_Dying = true;
            Call(so, Get(so).OnDisable);
            Call(so, Get(so).OnDestroy);
            so.m_Destroyed = true;
            s_ScriptableObjects.Remove(so);
        }

        // Live objects of a type: components (and game objects) in active hierarchies, or all of
        // them with includeInactive; loaded scriptable objects too.
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
            foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
                if (!so.m_Destroyed && type.IsInstanceOfType(so)) yield return so;
        }
    }
}
