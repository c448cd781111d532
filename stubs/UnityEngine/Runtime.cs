// Stand-in for the Unity engine (headless): the engine's internal state: hierarchy registry, messages, lifecycle, destroy.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly ConcurrentQueue<Action> mainQueue = new ConcurrentQueue<Action>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysPending = new HashSet<KeyCode>();
        internal static Stopwatch clock = Stopwatch.StartNew();
        internal static double gameTime;
        internal static int frame;
        internal static int deferDepth;
        static readonly object printLock = new object();

        internal static void Print(string line)
        {
            lock (printLock) { Console.WriteLine(line); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogError($"{e.GetType().FullName}: {e.Message}\n{e.StackTrace}");
        }

        // ---- lifecycle ----
        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.components.Add(c);
            all.Add(c);
            Refresh(c);
        }

        internal static void BeginDefer() => deferDepth++;
        internal static void EndDefer()
        {
            if (--deferDepth > 0) return;
            deferDepth = 0;
            for (int i = 0; i < all.Count; i++) Refresh(all[i]);
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.
        internal static void Refresh(Component c)
        {
            if (deferDepth > 0 || c.destroyed || !(c is MonoBehaviour mb) || mb.go == null || mb.go.dying) return;
            bool live = mb.go.ActiveInScene;
            if (live && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
                if (mb.destroyed) return;
                live = mb.go.ActiveInScene;
            }
            bool want = live && mb.enabled && mb.awoken;
            if (want != mb.enabledState)
            {
                mb.enabledState = want;
                Send(mb, want ? "OnEnable" : "OnDisable");
            }
            if (!live && mb.routines.Count > 0) mb.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject g)
        {
            if (deferDepth > 0 || g.destroyed) return;
            foreach (var c in g.components.ToArray()) Refresh(c);
            foreach (var t in g.transform.children.ToArray()) RefreshTree(t.gameObject);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (methods)
            {
                if (methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters) { m = mi; break; }
                return methods[(type, name)] = m;
            }
        }

        // Invokes a message by name; errors are logged, as Unity does. Returns whether a receiver existed.
        internal static bool Send(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                object v = hasArg ? arg : (pt == typeof(bool) && name == "OnApplicationFocus" ? true : null);
                if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
                if (v != null && !pt.IsInstanceOfType(v)) return false;
                args = new[] { v };
            }
            try { m.Invoke(mb, args); }
            catch (Exception e) { LogException(e); }
            return true;
        }

        internal static void SendMessageTo(GameObject g, string method, object value, bool hasArg, bool requireActive)
        {
            if (g == null || g.destroyed || (requireActive && !g.ActiveInScene)) return;
            bool any = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Send(mb, method, value, hasArg);
            if (!any) Debug.LogError($"SendMessage {method} has no receiver!");
        }

        internal static void Broadcast(string name)
        {
            foreach (var c in all.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.go.ActiveInScene) Send(mb, name, null, false);
        }

        // ---- destroy ----
        internal static void DestroyLater(Object o)
        {
            if (o is null || o.destroyed || pendingDestroy.Contains(o)) return;
            pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (o is null || o.destroyed) return;
            switch (o)
            {
                case GameObject g:
                    if (g.dying) return;
                    MarkDying(g);
                    if (messages) SendDestroyMessages(g);
                    var tr = g.transform;
                    if (tr.m_Parent != null) tr.m_Parent.children.Remove(tr);
                    else { roots.Remove(g); assets.Remove(g); }
                    tr.m_Parent = null;
                    MarkDestroyed(g);
                    break;
                case Transform t:
                    Debug.LogError($"Can't destroy Transform component of '{t.name}'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    if (messages && c is MonoBehaviour mb) SendDestroyMessages(mb);
                    c.go?.components.Remove(c);
                    c.destroyed = true;
                    if (c is MonoBehaviour behaviour) behaviour.StopAllCoroutines();
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void SendDestroyMessages(GameObject g)
        {
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb) SendDestroyMessages(mb);
            foreach (var t in g.transform.children.ToArray()) SendDestroyMessages(t.gameObject);
        }

        static void SendDestroyMessages(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            mb.StopAllCoroutines();
            if (mb.enabledState) { mb.enabledState = false; Send(mb, "OnDisable"); }
            if (mb.awoken) { mb.awoken = false; Send(mb, "OnDestroy"); }
        }

        static void MarkDying(GameObject g)
        {
            g.dying = true;
            foreach (var t in g.transform.children) MarkDying(t.gameObject);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            g.dying = true;
            foreach (var c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            }
            foreach (var t in g.transform.children) MarkDestroyed(t.gameObject);
        }

        /// <summary>
        /// A non-root object marks the root of its hierarchy here, whereas Unity's
        /// DontDestroyOnLoad only works on root objects and logs a warning for any other.
        /// </summary>
        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.keepOnLoad = true;
        }

        // ---- scenes ----
        internal static AsyncOperation QueueSceneLoad(string name)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            pendingLoads.Add((name, op));
            return op;
        }
        static readonly List<(string, AsyncOperation)> pendingLoads = new List<(string, AsyncOperation)>();

        static void LoadSceneNow(string name, bool rethrow)
        {
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError($"Scene '{name}' is not registered"); return; }
            foreach (var r in roots.ToArray()) if (!r.keepOnLoad) DestroyNow(r, true);
            BeginDefer();
            try { build(); }
            catch (Exception e) when (!rethrow) { LogException(e); }
            finally { EndDefer(); }
        }

        // A disabled Canvas draws nothing under it, so a user can neither see nor touch that part.
        internal static bool Drawn(GameObject g) => !g.components.Any(c => c is Canvas cv && !cv.destroyed && !cv.enabled);

        internal static GameObject FindPath(string path, bool activeOnly, bool drawnOnly = false)
        {
            var parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (var r in roots.ToArray())
            {
                if (r.name != parts[0] || (activeOnly && !r.ActiveInScene) || (drawnOnly && !Drawn(r))) continue;
                var f = Descend(r, parts, 1, activeOnly, drawnOnly);
                if (f != null) return f;
            }
            return null;
        }
        static GameObject Descend(GameObject g, string[] parts, int i, bool activeOnly, bool drawnOnly)
        {
            if (i == parts.Length) return g;
            // "name[n]" is the n-th (from 0) of the children of that name.
            string part = parts[i];
            int nth = -1, b = part.LastIndexOf('[');
            if (b > 0 && part.EndsWith("]") && int.TryParse(part.Substring(b + 1, part.Length - b - 2), out nth)) part = part.Substring(0, b);
            else nth = -1;
            foreach (var t in g.transform.children.ToArray())
            {
                if (t.name != part || t.destroyed || (activeOnly && !t.gameObject.m_Active) || (drawnOnly && !Drawn(t.gameObject))) continue;
                if (nth > 0) { nth--; continue; }
                var f = Descend(t.gameObject, parts, i + 1, activeOnly, drawnOnly);
                if (f != null) return f;
            }
            return null;
        }

        static GameObject FindAnyByName(string name)
        {
            GameObject Walk(GameObject g)
            {
                if (g.name == name) return g;
                foreach (var t in g.transform.children.ToArray()) { var f = Walk(t.gameObject); if (f != null) return f; }
                return null;
            }
            foreach (var r in roots.ToArray()) { var f = Walk(r); if (f != null) return f; }
            return null;
        }
    }
}
