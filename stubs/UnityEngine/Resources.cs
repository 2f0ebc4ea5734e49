// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine code): assets the host registered, or text files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }

        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => (byte[])data.Clone();
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> registered = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes" };

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        #region Host-facing
        /// <summary>Registers assets under a path. A GameObject passed here becomes a prefab asset (out of the scene).</summary>
        public static void Register(string path, params Object[] assets)
        {
            path = Normalize(path);
            if (!registered.TryGetValue(path, out var list)) registered[path] = list = new List<Object>();
            foreach (var a in assets)
            {
                if (a is GameObject g) Engine.MakeAsset(g);
                list.Add(a);
            }
        }

        /// <summary>Builds a prefab with no Awake or other message sent (it is an asset) and registers it under the path.</summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            var g = Engine.BuildAsset(build);
            Register(path, g);
            return g;
        }

        /// <summary>The folder whose Resources/ holds the text assets; null: Application.dataPath.</summary>
        public static string GameFolder { get; set; }
        #endregion

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            if (registered.TryGetValue(path, out var list))
                foreach (var a in list)
                {
                    var match = As(a, systemTypeInstance);
                    if (match != null) return match;
                }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return ReadTextAsset(path);
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            return registered
                .Where(e => path.Length == 0 || e.Key.Equals(path, StringComparison.OrdinalIgnoreCase) ||
                            e.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                .SelectMany(e => e.Value)
                .Select(a => As(a, systemTypeInstance))
                .Where(a => a != null)
                .ToArray();
        }

        // A prefab asked for by one of its component types yields that component of its root, as Unity does.
        static Object As(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }

        static TextAsset ReadTextAsset(string path)
        {
            foreach (var ext in textExtensions)
            {
                var file = Path.Combine(GameFolder ?? Application.dataPath, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }
}
