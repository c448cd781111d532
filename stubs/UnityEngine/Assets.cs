// Stand-in for the Unity engine (headless): assets (Sprite, Texture2D, TextAsset, Material), Resources, Camera, Canvas, Animator.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
        /// <summary>
        /// Copies nothing here; Unity's ReadPixels copies screen pixels into the texture, which
        /// Apply then uploads.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        internal Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
        }
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out var v) ? v : 0f;
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        internal override Object CloneAsset() => new Material(this);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static T Load<T>(string path) where T : Object
        {
            var t = typeof(T);
            if (t == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
                return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
            }
            if (t == typeof(Sprite))
            {
                lock (sprites)
                {
                    // Any path gives a named Sprite here, never null; Unity gives null when no
                    // such asset exists.
                    if (!sprites.TryGetValue(path, out var s)) sprites[path] = s = new Sprite(path);
                    return (T)(Object)s;
                }
            }
            if (t == typeof(GameObject) || t == typeof(Object))
                return Engine.prefabs.TryGetValue(path, out var g) && g != null ? g as T : null;
            return null;
        }
    }

    public class Canvas : Behaviour
    {
        // Canvases of a higher order are drawn over the others.
        [SerializeField] int m_SortingOrder;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class Animator : Behaviour { }

    public class Camera : Behaviour
    {
        internal static Camera mainCamera;
        public static Camera main
        {
            get
            {
                if (mainCamera == null)
                {
                    var g = Engine.CreatePrefab("Main Camera"); // kept out of the scene, never messaged
                    mainCamera = g.AddComponent<Camera>();
                }
                return mainCamera;
            }
        }
        /// <summary>
        /// Returns the point unchanged; Unity projects it through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
