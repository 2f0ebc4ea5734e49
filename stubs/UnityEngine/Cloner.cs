// Stand-in for Unity's Instantiate (engine code): copies a hierarchy and its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) return original.CloneAsset();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcRoot, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.name = srcRoot.name + "(Clone)";

            // Place the root: at the given or the original's world pose, or at its local pose under the new parent.
            Transform src = srcRoot.transform, dst = root.transform;
            if (position.HasValue || parent == null || worldStays)
            {
                dst.position = position ?? src.position;
                dst.rotation = rotation ?? src.rotation;
                if (parent != null) { dst.localScale = src.lossyScale; dst.SetParent(parent, true); }
            }
            else dst.SetParent(parent, false);

            // RectTransforms keep their anchored positions, which is what Unity stores.
            foreach (var pair in map)
                if (pair.Key is RectTransform s && pair.Value is RectTransform d && (s != src || (parent != null && !worldStays && !position.HasValue)))
                    d.anchoredPosition = s.anchoredPosition;

            if (root.activeInHierarchy) Engine.Activated(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            g.activeSelfValue = src.activeSelfValue;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var t = CloneTree(child.gameObject, map).transform;
                t.parentValue = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }

        // Engine (stand-in) types: every field not marked [NonSerialized]. Game types: what Unity serializes.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly || !Serialized(f.FieldType)))
                        continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            if (t.IsGenericType && t.Namespace?.StartsWith("System") == true) return false;
            return t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                // Delegates on engine-type fields are copied and rebound to the clones; Unity's
                // Instantiate carries no listeners added at run time over to the copy.
                case Delegate d: return Remap(d, map);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return array;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 10) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth));
                return list;
            }
            if (v is IDictionary dict && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth);
                return copy;
            }
            if (type.Assembly != engine && !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            if (type.IsValueType)
            {
                CopyFields(v, v, map, depth + 1); // v is a fresh box from GetValue
                return v;
            }
            var clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        // A listener bound to an object of the cloned hierarchy is bound to its clone instead.
        static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            if (map == null) return d;
            Delegate result = null;
            foreach (var single in d.GetInvocationList())
            {
                var part = single.Target is Object o && map.TryGetValue(o, out var clone)
                    ? Delegate.CreateDelegate(single.GetType(), clone, single.Method)
                    : single;
                result = Delegate.Combine(result, part);
            }
            return result;
        }
    }
}
