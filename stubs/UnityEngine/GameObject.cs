// Stand-in for the Unity engine (headless): GameObject, the named node of the scene hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true, isAssetRoot, keepOnLoad, dying;
        readonly Transform m_Transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform in this stub, unlike Unity, which gives a plain
            // Transform unless a RectTransform is asked for.
            m_Transform = new RectTransform();
            Engine.Attach(this, m_Transform);
            Engine.roots.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
        internal bool IsAsset => m_Transform.root.gameObject.isAssetRoot;
        internal bool ActiveInScene => !destroyed && activeInHierarchy && !IsAsset;

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.InitSerialized(c);
            Engine.Attach(this, c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(this, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> list, bool includeInactive)
        {
            foreach (var c in g.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (var child in g.m_Transform.children.ToArray())
                if (includeInactive || child.gameObject.m_Active) Collect(child.gameObject, list, includeInactive);
        }
        // Searches this object, then its ancestors (active or not; the scripts call it during set-up).
        public T GetComponentInParent<T>() => GetComponentInParent<T>(true);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }

        // Active scene objects only: by name anywhere, or by a path of names from a root ("a/b/c", "/a/b").
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains('/')) return Engine.FindPath(name, true);
            foreach (var r in Engine.roots.ToArray())
            {
                var f = FindByName(r, name);
                if (f != null) return f;
            }
            return null;
        }
        static GameObject FindByName(GameObject g, string name)
        {
            if (!g.ActiveInScene) return null;
            if (g.name == name) return g;
            foreach (var c in g.m_Transform.children.ToArray())
            {
                var f = FindByName(c.gameObject, name);
                if (f != null) return f;
            }
            return null;
        }
    }
}
