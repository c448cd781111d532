// Stand-in for the Unity engine (headless): Time, Screen, Application, SystemInfo, Debug, Input, KeyCode, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public enum FontStyle { Normal }

    public static class SleepTimeout { public const int SystemSetting = -2; }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)Engine.clock.Elapsed.TotalSeconds;
        public static int frameCount => Engine.frame;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        // GAME_DATA_DIR (read on every access), default ~/.sudoku-game; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (string.IsNullOrEmpty(home)) home = Environment.GetEnvironmentVariable("HOME") ?? ".";
                string p = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(home, ".sudoku-game");
                else if (p == "~" || p.StartsWith("~/")) p = home + p.Substring(1);
                p = Path.GetFullPath(p);
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static void Quit() => Engine.Quit();
    }

    public static class SystemInfo
    {
        static readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        internal static void ClearCache() { lock (ids) ids.Clear(); }

        // One id per data folder, kept in <persistentDataPath>/device_id.
        public static string deviceUniqueIdentifier
        {
            // A random GUID, made again when the file is missing or not 32 characters long, unlike
            // Unity, which derives the id from the device.
            get
            {
                string dir = Application.persistentDataPath;
                lock (ids)
                {
                    if (ids.TryGetValue(dir, out var id)) return id;
                    string file = Path.Combine(dir, "device_id");
                    id = File.Exists(file) ? File.ReadAllText(file).Trim() : null;
                    if (string.IsNullOrEmpty(id) || id.Length != 32)
                    {
                        id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(file, id);
                    }
                    return ids[dir] = id;
                }
            }
        }
    }

    public static class Debug
    {
        static string Text(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Engine.Print(Text(message));
        public static void LogWarning(object message) => Engine.Print("WARNING: " + Text(message));
        public static void LogError(object message) => Engine.Print("ERROR: " + Text(message));
    }

    public enum KeyCode
    {
        Escape = 27,
        Joystick1Button1 = 351
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Public fields and public properties are written here; Unity's JsonUtility skips
        /// properties and also writes private fields marked SerializeField.
        /// </summary>
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions
        { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions(plain) { WriteIndented = true };

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, plain);
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
    }
}
