// Plain stand-in for Unity's engine part Resources: text assets, prefab views, .asset.json objects and blank art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> loading = new HashSet<string>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string file = Path.Combine(Root, path);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = LoadView(path, file + ".prefab");
                if (go != null) return type == typeof(Object) || type == typeof(GameObject) ? go : go.GetComponent(type);
                if (type != typeof(Object)) return null;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                if (File.Exists(file + ".txt")) return Cached("txt:" + path, () => new TextAsset(File.ReadAllBytes(file + ".txt")) { name = Path.GetFileName(path) });
                if (type != typeof(Object)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (!File.Exists(file + ".asset.json")) return null;
                return Cached("asset:" + path, () => AssetJson.Load(File.ReadAllText(file + ".asset.json"), type, Path.GetFileName(path)));
            }
            if (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            // Art (textures, sprites, materials, clips, atlases): a blank placeholder named by the path.
            Type concrete = type.FullName == "UnityEngine.Texture" ? type.Assembly.GetType("UnityEngine.Texture2D") ?? type : type;
            return Cached(type.FullName + ":" + path, () =>
            {
                var o = (Object)Activator.CreateInstance(concrete, true);
                o.name = Path.GetFileName(path);
                return o;
            });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out Object o) || o == null) cache[key] = o = make();
            return o;
        }

        static GameObject LoadView(string path, string file)
        {
            string key = "view:" + path;
            if (cache.TryGetValue(key, out Object o) && o != null) return (GameObject)o;
            if (!File.Exists(file) || !loading.Add(key)) return null;
            try
            {
                return ViewLoader.Load(File.ReadAllLines(file), path, root => cache[key] = root);
            }
            finally
            {
                loading.Remove(key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        public static void UnloadAsset(Object assetToUnload) { }
        internal static void ClearCache() { cache.Clear(); }
    }
}
