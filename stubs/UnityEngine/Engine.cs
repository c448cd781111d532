// Stand-in for the Unity engine (headless): Engine, the control surface for the start program and the tests (frames, user actions).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static bool QuitRequested { get; private set; }
        static readonly Dictionary<string, Action<string>> commands = new Dictionary<string, Action<string>>();

        // ---- set-up ----
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name) => LoadSceneNow(name, true);
        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;
        public static void AddCommand(string verb, Action<string> handler) => commands[verb] = handler;

        public static GameObject CreatePrefab(string name)
        {
            var g = new GameObject(name);
            roots.Remove(g);
            g.isAssetRoot = true;
            assets.Add(g);
            return g;
        }

        // UnitySendMessage: delivered at the next frame to the named object, active or not.
        public static void SendMessage(string objectName, string method, string arg) => mainQueue.Enqueue(() =>
        {
            var g = FindAnyByName(objectName);
            if (g == null) Debug.LogWarning($"SendMessage: object {objectName} not found!");
            else SendMessageTo(g, method, arg, true, false);
        });

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Broadcast("OnApplicationQuit");
        }

        // ---- frames ----
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt;
            gameTime += dt;
            lock (keysPending) { keysDown.Clear(); keysDown.UnionWith(keysPending); keysPending.Clear(); }
            while (mainQueue.TryDequeue(out var action))
            {
                try { action(); } catch (Exception e) { LogException(e); }
            }
            for (int i = 0; i < all.Count; i++)
                if (all[i] is MonoBehaviour mb && mb.enabledState && !mb.started && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            CallAll("Update");
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            if (pendingLoads.Count > 0)
            {
                var loads = pendingLoads.ToArray();
                pendingLoads.Clear();
                foreach (var (name, op) in loads) { LoadSceneNow(name, false); op.isDone = true; }
            }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o, true);
            }
            all.RemoveAll(c => c.destroyed);
            foreach (var co in coroutines) if (co.done) co.owner.routines.Remove(co);
            coroutines.RemoveAll(c => c.done);
            keysDown.Clear();
        }

        static void CallAll(string message)
        {
            int n = all.Count;
            for (int i = 0; i < n; i++)
                if (all[i] is MonoBehaviour mb && mb.enabledState && mb.started && !mb.destroyed) Send(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                bool ready;
                try { ready = co.Ready(endOfFrame); }
                catch (Exception e) { co.done = true; LogException(e); continue; }
                if (ready) co.Advance();
            }
        }

        public static void RunFor(float gameSeconds, float dt = 1f / 60f)
        {
            double end = gameTime + gameSeconds - 1e-6;
            while (gameTime < end) Step(dt);
        }

        // Steps frames until no HTTP request has been in flight for a few frames (for tests). No game
        // time passes, so a game clock reads the same however long the server takes to answer.
        public static bool Settle(float realSecondsTimeout = 10)
        {
            int quiet = 0;
            return RunUntil(() => (quiet = WWW.InFlight == 0 ? quiet + 1 : 0) > 5, realSecondsTimeout, 0);
        }

        public static bool RunUntil(Func<bool> cond, float realSecondsTimeout = 10, float dt = 1f / 60f)
        {
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                if (sw.Elapsed.TotalSeconds >= realSecondsTimeout) return cond();
                Step(dt);
                Thread.Sleep(2);
            }
            return true;
        }

        // The frame loop of the start program: one input line is one user action, done between frames.
        public static void Run(TextReader input)
        {
            var queue = new ConcurrentQueue<string>();
            bool ended = false;
            var reader = new Thread(() =>
            {
                try { string l; while ((l = input.ReadLine()) != null) queue.Enqueue(l); }
                catch (Exception) { }
                Volatile.Write(ref ended, true);
            }) { IsBackground = true, Name = "stdin" };
            reader.Start();
            var sw = Stopwatch.StartNew();
            double last = sw.Elapsed.TotalSeconds, waitLeft = 0;
            while (!QuitRequested)
            {
                if (waitLeft <= 0)
                {
                    bool done = Volatile.Read(ref ended);
                    if (queue.TryDequeue(out var line))
                    {
                        line = line.Trim();
                        if (line.Length > 0 && !line.StartsWith("#"))
                        {
                            Out("> " + line);
                            if (Verb(line, out var rest) == "wait") waitLeft = ParseSeconds(rest, Out);
                            else ExecuteCore(line, Out);
                        }
                    }
                    else if (done) Application.Quit();
                }
                if (QuitRequested) break;
                double now = sw.Elapsed.TotalSeconds;
                float dt = (float)Math.Min(now - last, 1.0 / 3);
                last = now;
                Step(dt);
                waitLeft -= dt;
                int sleep = (int)((1.0 / 60 - (sw.Elapsed.TotalSeconds - now)) * 1000);
                if (sleep > 0) Thread.Sleep(sleep);
            }
        }

        // ---- user actions ----
        public static string Execute(string commandLine)
        {
            var sb = new StringBuilder();
            ExecuteCore(commandLine, s => { sb.AppendLine(s); Out(s); });
            return sb.ToString();
        }

        static void Out(string s) { lock (printLock) Console.WriteLine(s); }

        static string Verb(string line, out string rest)
        {
            int sp = line.IndexOf(' ');
            rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            return sp < 0 ? line : line.Substring(0, sp);
        }

        static float ParseSeconds(string s, Action<string> output)
        {
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return v;
            output("usage: wait SECONDS");
            return 0;
        }

        static void ExecuteCore(string line, Action<string> output)
        {
            line = line?.Trim() ?? "";
            if (line.Length == 0 || line.StartsWith("#")) return;
            string verb = Verb(line, out var rest);
            try
            {
                switch (verb)
                {
                    case "click": Click(rest, output); break;
                    case "type": TypeInto(rest, output); break;
                    case "drag": Drag(rest, output); break;
                    case "show": Show(rest, output); break;
                    case "quit": Application.Quit(); break;
                    case "key":
                        if (!int.TryParse(rest, out _) && Enum.TryParse<KeyCode>(rest, true, out var key))
                            lock (keysPending) keysPending.Add(key);
                        else output($"unknown key {rest}");
                        break;
                    case "wait":
                        double end = gameTime + ParseSeconds(rest, output) - 1e-6;
                        while (gameTime < end && !QuitRequested) { Step(1f / 60f); Thread.Sleep(1); }
                        break;
                    default:
                        if (commands.TryGetValue(verb, out var handler)) handler(rest);
                        else output("unknown command");
                        break;
                }
            }
            catch (Exception e) { LogException(e); }
        }

        static bool Usable(Component c) => !c.destroyed && (!(c is Behaviour b) || b.isActiveAndEnabled);

        // The object a touch at PATH reaches: none when a full-screen raycast target is drawn over it.
        static GameObject Touch(string path, Action<string> output)
        {
            var g = FindPath(path, true, true);
            if (g == null) return null;
            var drawn = new List<GameObject>();
            void Walk(GameObject o)
            {
                drawn.Add(o);
                foreach (var t in o.transform.children) if (t.gameObject.m_Active && !t.destroyed && Drawn(t.gameObject)) Walk(t.gameObject);
            }
            foreach (var r in roots.Where(r => r.ActiveInScene && Drawn(r)).OrderBy(r => r.GetComponent<Canvas>()?.sortingOrder ?? 0)) Walk(r);
            // Only a raycast target at least the screen's size blocks here; in Unity, any raycast
            // target drawn over the touched point would catch the touch.
            var cover = drawn.Skip(drawn.IndexOf(g) + 1).FirstOrDefault(o => o.GetComponents<Graphic>().Any(c => c.raycastTarget && Usable(c))
                && ((RectTransform)o.transform).sizeDelta.x >= Screen.width && ((RectTransform)o.transform).sizeDelta.y >= Screen.height);
            if (cover == null) return g;
            output($"{path} is covered by {cover.name}");
            return null;
        }

        static void Click(string path, Action<string> output)
        {
            var g = Touch(path, output);
            if (g == null && FindPath(path, true, true) != null) return;
            var handlers = g == null ? new IPointerClickHandler[0]
                : g.GetComponents<IPointerClickHandler>().Where(h => Usable((Component)h)).ToArray();
            // Only the object's own handlers are tried; Unity's event system passes a click up to
            // the nearest parent that has a handler.
            if (handlers.Length == 0) { output($"no active clickable object at {path}"); return; }
            var button = g.GetComponent<Button>();
            if (button != null && handlers.Length == 1 && handlers[0] == (object)button && !button.interactable)
            {
                output($"button at {path} is not interactable");
                return;
            }
            foreach (var h in handlers)
            {
                try { h.OnPointerClick(new PointerEventData()); }
                catch (Exception e) { LogException(e); }
            }
        }

        static void TypeInto(string rest, Action<string> output)
        {
            // PATH has no spaces unless a longer prefix is needed to reach an input field.
            for (int i = rest.IndexOf(' '); ; i = rest.IndexOf(' ', i + 1))
            {
                string path = i < 0 ? rest : rest.Substring(0, i), text = i < 0 ? "" : rest.Substring(i + 1);
                var field = FindPath(path, true, true)?.GetComponent<InputField>();
                if (field != null && Touch(path, output) == null) return;
                if (field != null)
                {
                    field.text = text;
                    field.onEndEdit.Invoke(field.text);
                    return;
                }
                if (i < 0) break;
            }
            output($"no active input field at {rest}");
        }

        static void Drag(string rest, Action<string> output)
        {
            int sp = rest.LastIndexOf(' ');
            if (sp < 0 || !float.TryParse(rest.Substring(sp + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out var dy))
            {
                output("usage: drag PATH DY");
                return;
            }
            string path = rest.Substring(0, sp).Trim();
            var g = FindPath(path, true, true);
            if (g != null && Touch(path, output) == null) return;
            if (g == null || !g.components.Any(c => c is IBeginDragHandler || c is IDragHandler || c is IEndDragHandler))
            {
                output($"no active draggable object at {path}");
                return;
            }
            // The whole drag is sent at once, with one OnDrag carrying the full DY; in Unity a
            // drag runs over frames, with one OnDrag per frame of movement.
            var ev = new PointerEventData { delta = new Vector2(0, dy) };
            Dispatch<IBeginDragHandler>(g, h => h.OnBeginDrag(ev));
            Dispatch<IDragHandler>(g, h => h.OnDrag(ev));
            Dispatch<IEndDragHandler>(g, h => h.OnEndDrag(ev));
        }

        static void Dispatch<T>(GameObject g, Action<T> call)
        {
            foreach (var h in g.GetComponents<T>().Where(h => Usable((Component)(object)h)).ToArray())
            {
                try { call(h); } catch (Exception e) { LogException(e); }
            }
        }

        static void Show(string path, Action<string> output)
        {
            if (path.Length == 0)
            {
                foreach (var r in roots.ToArray())
                    if (r.ActiveInScene && (r.hideFlags & HideFlags.HideInHierarchy) == 0 && Drawn(r)) ShowTree(r, 0, output);
                return;
            }
            var g = FindPath(path, true, true);
            if (g == null) output($"no active object at {path}");
            else ShowTree(g, 0, output);
        }

        static void ShowTree(GameObject g, int depth, Action<string> output, string label = null)
        {
            var sb = new StringBuilder().Append(' ', depth * 2).Append(label ?? g.name);
            foreach (var c in g.components)
            {
                string d = Describe(c);
                if (d == null) continue;
                sb.Append("  ").Append(d);
                if (c is Behaviour b && !b.enabled) sb.Append(" (disabled)");
            }
            output(sb.ToString());
            // Siblings of one name are shown as name[i] (i counts the active ones), the path a command takes.
            var shown = g.transform.children.Where(t => t.gameObject.m_Active && !t.destroyed && Drawn(t.gameObject) && Visible(t.gameObject)).ToList();
            foreach (var t in shown)
            {
                var same = shown.Where(o => o.name == t.name).ToList();
                ShowTree(t.gameObject, depth + 1, output, same.Count > 1 ? $"{t.name}[{same.IndexOf(t)}]" : null);
            }
        }

        static string ColorUtilityHex(Color c) => $"{(int)(c.r * 255 + 0.5f):X2}{(int)(c.g * 255 + 0.5f):X2}{(int)(c.b * 255 + 0.5f):X2}";

        // Whether anything on the object or under it can be seen: an empty Text alone can't.
        static bool Visible(GameObject g) =>
            g.components.Any(c => !c.destroyed && Describe(c) != null && !(c is Text t && !(c is InputField) && string.IsNullOrEmpty(t.text)))
            || g.transform.children.Any(t => t.gameObject.m_Active && !t.destroyed && Visible(t.gameObject));

        static string Quote(string s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "") + "\"";

        static string Describe(Component c) => c.destroyed ? null : c switch
        {
            InputField f => "InputField " + Quote(f.text),
            Text t => "Text " + Quote(t.text),
            Slider s => "Slider " + s.value.ToString(CultureInfo.InvariantCulture),
            Image i => "Image " + (i.sprite != null ? i.sprite.name : "none") + (i.color == Color.white ? "" : " #" + ColorUtilityHex(i.color)),
            Button b => b.interactable ? "Button" : "Button (not interactable)",
            _ => null
        };

        // ---- tests and the start ----
        public static void Reset()
        {
            foreach (var r in roots.Concat(assets).ToArray()) MarkDestroyed(r);
            foreach (var c in all) c.destroyed = true;
            roots.Clear(); assets.Clear(); all.Clear(); coroutines.Clear(); pendingDestroy.Clear(); pendingLoads.Clear();
            prefabs.Clear(); scenes.Clear(); commands.Clear();
            while (mainQueue.TryDequeue(out _)) { }
            lock (keysPending) { keysDown.Clear(); keysPending.Clear(); }
            gameTime = 0; frame = 0; Time.deltaTime = 0; clock.Restart();
            QuitRequested = false; deferDepth = 0;
            Camera.mainCamera = null;
            lock (Resources.sprites) Resources.sprites.Clear();
            SystemInfo.ClearCache();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Application.targetFrameRate = -1;
        }

        static readonly Type[] fillTypes =
        {
            typeof(GameObject), typeof(Transform), typeof(RectTransform), typeof(Text), typeof(Image), typeof(Button),
            typeof(InputField), typeof(Slider), typeof(ScrollRect), typeof(Canvas), typeof(Animator), typeof(GridLayoutGroup)
        };

        // Gives each still-null public field of an engine UI type a new child object named after the field.
        public static void FillUnassigned(Component c)
        {
            if (c is ScrollRect own && own.content == null)
            {
                own.content = (RectTransform)new GameObject("content").transform;
                own.content.SetParent(c.transform, false);
            }
            var chain = new List<Type>();
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!fillTypes.Contains(f.FieldType) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.GetValue(c) is Object current && current != null) continue;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform, false);
                    object value = f.FieldType == typeof(GameObject) ? child
                        : typeof(Transform).IsAssignableFrom(f.FieldType) ? child.transform
                        : child.AddComponent(f.FieldType);
                    if (value is ScrollRect sr) FillUnassigned(sr);
                    f.SetValue(c, value);
                }
        }
    }
}
