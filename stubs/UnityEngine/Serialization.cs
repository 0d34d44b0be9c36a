// Stand-in for UnityEngine (Unity engine): the serializer's field rules, used by Instantiate and Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Unity serializes instance fields that are public or [SerializeField]/[SerializeReference], not
    // [NonSerialized], static, const or readonly, of a type it can store: primitives, enums, strings,
    // engine object references, [Serializable] classes and structs (by value) and arrays/lists of those.
    // A [SerializeReference] field keeps its runtime type. Loaded or created objects never hold a null
    // string, list, array or [Serializable] class in such a field.
    internal static class UnitySerializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var list = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        bool byRef = IsByRef(f);
                        if (!f.IsPublic && !byRef && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (byRef ? f.FieldType.IsValueType : !CanStore(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                return s_Fields[type] = list.ToArray();
            }
        }

        internal static bool IsByRef(FieldInfo f) { return f.IsDefined(typeof(SerializeReference), true); }

        static bool IsSystem(Type t) { return t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.")); }

        internal static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static bool CanStore(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && CanStore(e);
            if (t.IsArray || t.IsPointer || IsSystem(t) || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (IsUnityValue(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // What Unity stores for a field left empty: "" for strings, an empty array or list, a new
        // instance of a [Serializable] class; null for engine object references.
        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (typeof(Object).IsAssignableFrom(t) || depth > MaxDepth) return null;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || !CanStore(t)) return null;
            object o = New(t);
            Fill(o, depth + 1);
            return o;
        }

        internal static void FillDefaults(object obj) { Fill(obj, 0); }

        static void Fill(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (IsByRef(f)) continue;
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || typeof(Object).IsAssignableFrom(ft)) continue;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    f.SetValue(obj, DefaultFor(ft, depth));
                    continue;
                }
                if (depth >= MaxDepth || v is string) continue;
                Type e = ElementType(ft);
                if (e != null)
                {
                    if (e.IsPrimitive || e.IsEnum || typeof(Object).IsAssignableFrom(e)) continue;
                    var items = (IList)v;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] == null) items[i] = DefaultFor(e, depth + 1);
                        else if (!(items[i] is string) && !IsUnityValue(e)) { object item = items[i]; Fill(item, depth + 1); items[i] = item; }
                    }
                }
                else if (!IsUnityValue(ft))
                {
                    Fill(v, depth + 1);
                    if (ft.IsValueType) f.SetValue(obj, v);
                }
            }
        }

        // Engine and Unity.Mathematics structs (vectors, colours, curves' keys ...), stored by value.
        internal static bool IsUnityValue(Type t)
        {
            string ns = t.Namespace ?? "";
            return t.IsValueType && (ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "Unity.Mathematics");
        }

        // Copies the serialized fields of src into dst. References to engine objects found in map
        // (the parts of a cloned hierarchy) point at their copies; other values are copied deeply.
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Clone(f.GetValue(src), f.FieldType, IsByRef(f), map, depth));
        }

        static object Clone(object value, Type declared, bool byRef, Dictionary<object, object> map, int depth)
        {
            if (value is Object uo) return map.TryGetValue(uo, out object copy) ? copy : uo;
            if (value == null) return byRef || depth > MaxDepth ? null : DefaultFor(declared, depth);
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || IsUnityValue(t)) return value;
            if (depth > MaxDepth) return null;
            if (byRef && map.TryGetValue(value, out object shared)) return shared;
            Type e = ElementType(declared) ?? ElementType(t);
            if (e != null)
            {
                var items = (IList)value;
                IList result = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Clone(items[i], e, byRef, map, depth + 1);
                    if (t.IsArray) result[i] = item;
                    else result.Add(item);
                }
                return result;
            }
            if (t.IsValueType)
            {
                object box = RuntimeHelpers.GetObjectValue(value);
                CopyFields(value, box, map, depth + 1);
                return box;
            }
            Type ct = byRef || declared.IsAbstract || declared.IsInterface ? t : declared;
            object clone = New(ct);
            if (byRef) map[value] = clone;
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
