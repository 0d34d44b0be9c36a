// Stand-in for UnityEngine (Unity engine): Object.Instantiate, cloning a hierarchy or an asset as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                // An asset (a ScriptableObject, material, mesh ...): a copy of its fields.
                Object copy = original is ScriptableObject ? ScriptableObject.Construct(original.GetType()) : (Object)UnitySerializer.New(original.GetType());
                UnitySerializer.CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) EngineLoop.Register(so);
                return copy;
            }

            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Build(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var p in pairs) UnitySerializer.CopyFields(p.Key, p.Value, map);
            Transform rt = root.m_Transform;
            // Under a parent the copy keeps its local placement.
            if (!(parent is null)) rt.SetParentRaw(parent);
            if (position != null) rt.position = position.Value;
            if (rotation != null) rt.rotation = rotation.Value;
            foreach (var p in pairs) EngineLoop.ComponentAdded(p.Value);
            return (Object)map[original];
        }

        // The game objects and components of the copy, not yet woken; fields are copied afterwards
        // so that references inside the hierarchy can point at the copies.
        static GameObject Build(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src);
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c == src.m_Transform) go.m_Transform = (Transform)copy;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
                Build(child.gameObject, map, pairs).m_Transform.SetParentRaw(go.m_Transform);
            return go;
        }
    }
}
