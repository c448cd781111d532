// Stand-in for the Unity engine (headless): Transform and RectTransform (translation/scale/rotation, parenting, siblings).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null) Move(m_Parent.children, this, index);
            else if (Engine.roots.Contains(go)) Move(Engine.roots, go, index);
        }
        static void Move<T>(List<T> list, T item, int index)
        {
            list.Remove(item);
            list.Insert(Mathf.Clamp(index, 0, list.Count), item);
        }

        // A direct child by name, or a path "a/b/c"; inactive children included.
        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            if (p is not null && p.destroyed) { Debug.LogError("SetParent: the new parent has been destroyed"); return; }
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot make a transform a child of itself or of its children"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (m_Parent != null) m_Parent.children.Remove(this); else Engine.roots.Remove(go);
            m_Parent = p;
            if (p != null) p.children.Add(this); else if (!go.isAssetRoot) Engine.roots.Add(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.RefreshTree(go);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        /// <summary>
        /// Scales are multiplied component by component up the chain with rotation ignored, whereas
        /// Unity's lossyScale takes parent rotations into account.
        /// </summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        // World values ignore rotation for positions: parent position plus parent scale times local position.
        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set
            {
                if (m_Parent == null) { m_LocalPosition = value; return; }
                Vector3 d = value - m_Parent.position, s = m_Parent.lossyScale;
                m_LocalPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }
        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // The stand-in keeps anchoredPosition and localPosition.xy the same (anchors at the pivot).
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
    }
}
