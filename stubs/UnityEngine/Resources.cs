// Stand-in for UnityEngine (Unity engine): Resources.Load, reading assets from Resources/<path>.json beside the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Serialization;

namespace UnityEngine
{
    // An asset file holds the serialized fields of one object (plus "name"). Inside it an object may
    // carry "$id" and be pointed at with {"$ref": id}; a $ref that is no id of the file is the
    // Resources path of another asset, and "path#id" is the object with that $id in another asset.
    // "$type": "ShortClassName" picks a derived class (needed for [SerializeReference] lists of
    // abstract elements); "Name<Arg>" names a generic class, which an asset's root needs when another
    // asset reaches it by "path#id". Engine objects are created through
    // ScriptableObject.CreateInstance rules: fields first, then Awake and OnEnable.
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Dictionary<string, object>> s_FileIds = new Dictionary<string, Dictionary<string, object>>();
        static Dictionary<string, List<Type>> s_Types;

        internal static void Clear() { s_Loaded.Clear(); s_FileIds.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_Loaded.TryGetValue(path, out Object cached) && cached) return systemTypeInstance.IsInstanceOfType(cached) ? cached : null;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file)) return null;
            var reader = new Reader(JObject.Parse(File.ReadAllText(file)));
            var asset = reader.Read(reader.m_Root, systemTypeInstance) as Object;
            if (asset == null) return null;
            if (reader.m_Root["name"] == null) asset.name = Path.GetFileName(path);
            s_Loaded[path] = asset;
            s_FileIds[path] = reader.m_Made;
            reader.Finish();
            return asset;
        }

        internal static Type FindType(string shortName, Type baseType)
        {
            // "Name<Arg>": a generic class of one argument, closed over Arg.
            int open = shortName.IndexOf('<');
            if (open > 0 && shortName.EndsWith(">"))
            {
                Type closed = FindType(shortName.Substring(0, open) + "`1", typeof(object))
                    .MakeGenericType(FindType(shortName.Substring(open + 1, shortName.Length - open - 2), typeof(object)));
                if (baseType.IsAssignableFrom(closed)) return closed;
                throw new InvalidOperationException("Resources: '" + shortName + "' does not derive from " + baseType.Name);
            }
            if (s_Types == null || !s_Types.ContainsKey(shortName))
            {
                s_Types = new Dictionary<string, List<Type>>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type t in types)
                    {
                        if (t == null) continue;
                        foreach (string key in new[] { t.Name, t.FullName })
                        {
                            if (!s_Types.TryGetValue(key, out List<Type> list)) s_Types[key] = list = new List<Type>();
                            list.Add(t);
                        }
                    }
                }
            }
            if (s_Types.TryGetValue(shortName, out List<Type> found))
                foreach (Type t in found)
                    if (baseType.IsAssignableFrom(t)) return t;
            throw new InvalidOperationException("Resources: no class '" + shortName + "' derived from " + baseType.Name);
        }

        sealed class Reader
        {
            internal readonly JObject m_Root;
            readonly Dictionary<string, JObject> m_Ids = new Dictionary<string, JObject>();
            internal readonly Dictionary<string, object> m_Made = new Dictionary<string, object>();
            readonly List<object> m_Objects = new List<object>();

            internal Reader(JObject root)
            {
                m_Root = root;
                foreach (JToken t in root.DescendantsAndSelf())
                    if (t is JObject o && o["$id"] != null) m_Ids[(string)o["$id"]] = o;
            }

            // Once the whole file is read: empty fields get Unity's defaults, then assets wake up.
            internal void Finish()
            {
                foreach (object o in m_Objects) UnitySerializer.FillDefaults(o);
                foreach (object o in m_Objects)
                    if (o is ScriptableObject so) EngineLoop.Register(so);
            }

            internal object Read(JToken token, Type type)
            {
                if (token == null || token.Type == JTokenType.Null) return null;
                if (token is JObject obj)
                {
                    if (obj["$ref"] != null) return Resolve((string)obj["$ref"], type);
                    if (obj["$id"] != null && m_Made.TryGetValue((string)obj["$id"], out object made)) return made;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return token.ToObject(type);
                Type e = UnitySerializer.ElementType(type);
                if (e != null)
                {
                    var items = new List<object>();
                    foreach (JToken item in (JArray)token) items.Add(Read(item, e));
                    IList list = type.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (type.IsArray) list[i] = items[i];
                        else list.Add(items[i]);
                    }
                    return list;
                }
                obj = (JObject)token;
                if (obj["$type"] != null) type = FindType((string)obj["$type"], type);
                // Asked for a GameObject or any Component, this stub logs a warning and returns
                // null. Loading a prefab therefore gives null here, unlike Unity, where Load
                // returns the prefab's GameObject, or the matching component on it.
                if (type.IsAbstract || type.IsInterface || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogWarning("Resources: cannot create a " + type.Name + " from data; left empty.");
                    return null;
                }
                object target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.Construct(type) : UnitySerializer.New(type);
                if (obj["$id"] != null) m_Made[(string)obj["$id"]] = target;
                if (!type.IsValueType) m_Objects.Add(target);
                if (target is Object uo && obj["name"] != null) uo.name = (string)obj["name"];
                foreach (FieldInfo f in UnitySerializer.Fields(type))
                {
                    JToken value = obj[f.Name];
                    if (value == null)
                        foreach (FormerlySerializedAsAttribute old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
                            value = value ?? obj[old.oldName];
                    if (value != null) f.SetValue(target, Read(value, f.FieldType));
                }
                // Engine value types with properties over hidden fields (e.g. integer vectors).
                if (UnitySerializer.IsUnityValue(type))
                {
                    foreach (JProperty p in obj.Properties())
                    {
                        PropertyInfo pi = type.GetProperty(p.Name);
                        if (pi != null && pi.CanWrite && type.GetField(p.Name) == null) pi.SetValue(target, p.Value.ToObject(pi.PropertyType));
                    }
                }
                return target;
            }

            object Resolve(string id, Type type)
            {
                if (m_Made.TryGetValue(id, out object made)) return made;
                if (m_Ids.TryGetValue(id, out JObject obj)) return Read(obj, type);
                int hash = id.IndexOf('#');
                if (hash > 0 && Load(id.Substring(0, hash), typeof(Object)) != null
                    && s_FileIds[id.Substring(0, hash)].TryGetValue(id.Substring(hash + 1), out object other))
                    return other;
                Object asset = Load(id, type);
                if (asset == null) Debug.LogWarning("Resources: reference '" + id + "' is neither an id in the file nor an asset path.");
                return asset;
            }
        }
    }
}
