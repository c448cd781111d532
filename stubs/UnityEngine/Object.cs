// Stand-in for the Unity engine (headless): UnityEngine.Object with Unity's null semantics, HideFlags, SerializeField.
using System;
using System.Threading;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1,
        HideAndDontSave = 61
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        static int lastId;
        int id = Interlocked.Increment(ref lastId);
        string m_Name = "";
        internal bool destroyed;

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        /// <summary>
        /// Only stored here; in Unity, DontSave flags also keep an object through scene loads.
        /// </summary>
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => destroyed ? "null" : $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Engine.DestroyLater(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);

        // Non-hierarchy objects (materials, sprites, textures) clone as a member-wise copy.
        internal virtual Object CloneAsset()
        {
            var c = (Object)MemberwiseClone();
            c.id = Interlocked.Increment(ref lastId);
            c.destroyed = false;
            c.name = name + "(Clone)";
            return c;
        }
    }
}
