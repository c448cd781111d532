// Stand-in for the Unity engine (headless): Instantiate's deep copy of a hierarchy and its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, bool> copyable = new Dictionary<Type, bool>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            Engine.BeginDefer();
            try
            {
                var root = Build(src, null, map, pairs);
                root.name = src.name + "(Clone)";
                foreach (var (s, d) in pairs) CopyFields(s, d, s.GetType(), map, 0);
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                return (Object)map[original];
            }
            finally { Engine.EndDefer(); }
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { hideFlags = src.hideFlags };
            g.m_Active = src.m_Active;
            map[src] = g;
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (var c in src.components)
            {
                if (c.destroyed) continue;
                var d = c is Transform ? g.transform : g.AddComponent(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (var t in src.transform.children)
                if (!t.destroyed) Build(t.gameObject, g.transform, map, pairs);
            return g;
        }

        // As Unity's serializer leaves them on a new component: serialized lists, arrays and
        // [Serializable] classes are empty instances, never null.
        internal static void InitSerialized(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(c) != null || !Copyable(ft) || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!ft.IsValueType) f.SetValue(c, Activator.CreateInstance(ft, true));
                }
        }

        // Unity's serialization rule: public or [SerializeField] instance fields, not readonly/[NonSerialized].
        static bool Serialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (Serialized(f) && Copyable(f.FieldType))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static bool Copyable(Type t)
        {
            lock (copyable)
            {
                if (copyable.TryGetValue(t, out var ok)) return ok;
                copyable[t] = false; // guards recursive types while deciding
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) ok = true;
                else if (t.IsArray) ok = t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Copyable(t.GetElementType());
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) ok = Copyable(t.GetGenericArguments()[0]);
                else if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer) ok = false;
                else if (t.Namespace != null && t.Namespace.StartsWith("System")) ok = false;
                else ok = t.IsDefined(typeof(SerializableAttribute), false);
                return copyable[t] = ok;
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o)
            {
                if (map.TryGetValue(o, out var m)) return m;
                // A Material not in the copied hierarchy is copied afresh here; Unity's
                // Instantiate keeps such asset references as they are.
                return o is Material mat && !mat.destroyed ? new Material(mat) : o;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in list) r.Add(CopyValue(item, map, depth));
                return r;
            }
            if (depth >= 10) return t.IsValueType ? v : null;
            var copy = t.IsValueType ? RuntimeHelpers.GetObjectValue(v)
                : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t)
                : Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
