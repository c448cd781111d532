// Stand-in for the Unity engine (headless): AndroidJavaObject/AndroidJavaClass; calls are printed, the ad SDK always completes.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Print(methodName, args);
            // Ad SDK stand-in: every video is watched to the end; the SDK answers on the next frame.
            if (methodName == "showVideoAD") Engine.SendMessage("YZADSDK", "OnVideoCompletion", "");
        }
        public void CallStatic(string methodName, params object[] args) => Print(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(fieldName);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            // Other field types give default here; Unity reads the Java static field.
            return default;
        }

        void Print(string method, object[] args)
            => Engine.Print($"[phone] {className}.{method}({string.Join(", ", (args ?? new object[0]).Select(Arg))})");

        static string Arg(object a) => a switch
        {
            null => "null",
            string s => "\"" + s + "\"",
            bool b => b ? "true" : "false",
            AndroidJavaObject o => o.className,
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => a.ToString()
        };

        /// <summary>
        /// Releases nothing; Unity's Dispose frees the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
