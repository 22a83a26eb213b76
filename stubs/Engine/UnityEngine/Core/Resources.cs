// Stand-in for UnityEngine.Resources, TextAsset and AssetBundle (Unity engine): host-registered assets, data files beside the program, JSON bundle files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly List<(string path, Object asset)> registered = new List<(string, Object)>();
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        internal static void Clear() { registered.Clear(); cache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            var r = registered.LastOrDefault(x => x.path == path && type.IsInstanceOfType(x.asset) && x.asset).asset;
            if (r != null) return r;
            if (cache.TryGetValue((path, type), out r) && r) return r;
            // Only host-registered assets and files in a Resources folder beside the program with
            // the listed extensions are found, and only for ScriptableObject types or types a
            // TextAsset fits; Unity loads any asset type built into Resources folders.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var f = new[] { ".json", ".asset" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (f != null) r = ScriptableObject.Create(type, so => { JsonConvert.PopulateObject(File.ReadAllText(f), so); so.name = Path.GetFileName(path); });
            }
            else if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var f = new[] { ".txt", ".json", ".bytes", ".xml", ".csv" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (f != null) r = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            if (r != null) cache[(path, type)] = r;
            return r;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component) { Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles"); return; }
            foreach (var k in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(k);
        }

        public static Object[] FindObjectsOfTypeAll(Type type) =>
            Engine.gos.Where(g => !g.destroyed).SelectMany(g => g.comps.Cast<Object>().Prepend(g))
                .Concat(registered.Select(x => x.asset)).Concat(cache.Values)
                .Where(o => o && type.IsInstanceOfType(o)).Distinct().ToArray();
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        string[] scenes;
        internal static void Clear() => loaded.Clear();
        internal static bool HasScene(SceneData s) =>
            loaded.Any(b => b.scenes.Any(p => p == s.path || Path.GetFileNameWithoutExtension(p) == s.name));

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return LoadFromMemory(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Reads a JSON document with name and scenes, not Unity's binary bundle format.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var b = new AssetBundle();
            try
            {
                var j = JObject.Parse(Encoding.UTF8.GetString(binary).TrimStart('\uFEFF'));
                b.name = (string)j["name"] ?? throw new FormatException();
                b.scenes = j["scenes"]?.ToObject<string[]>() ?? new string[0];
            }
            catch (Exception) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
            if (loaded.Any(x => x.name == b.name))
            {
                Debug.LogError("The AssetBundle 'Memory' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            loaded.Add(b);
            return b;
        }

        public string[] GetAllScenePaths() => (string[])scenes.Clone();
        /// <summary>
        /// Always returns an empty array, unlike Unity, which returns the bundle's assets.
        /// </summary>
        public Object[] LoadAllAssets() => new Object[0];
        /// <summary>
        /// unloadAllLoadedObjects is ignored, whereas in Unity true also destroys objects loaded
        /// from the bundle.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); destroyed = true; }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => loaded.ToArray();
    }
}
