// Stand-in for UnityEngine's asset loading (Unity engine): TextAsset, Resources, AssetBundle with its requests,
// and WWW. Written for this project. The game's art is absent: Resources serves what the host registered, the
// text files in the game's Resources folders, and blank placeholders for sprites and textures; asset bundles are
// the sets of assets the host registered under a bundle's file name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        /// <summary>Stand-in only: folders on disk that hold the game's Resources (the host adds them).</summary>
        public static readonly List<string> folders = new List<string>();
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Stand-in only: the asset Resources.Load gives for a path ("Cutscenes/Intro").</summary>
        public static void Register(string path, Object asset) { registered[Clean(path)] = asset; }
        internal static void Clear() { registered.Clear(); placeholders.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            path = Clean(path);
            Object found;
            if (registered.TryGetValue(path, out found) && found && type.IsInstanceOfType(found)) return found;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var text = ReadText(path);
                if (text != null) return text;
            }
            if (type != typeof(Sprite) && type != typeof(Texture2D) && type != typeof(Texture)) return null;
            string key = type.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out found))
            {
                string name = Path.GetFileName(path);
                placeholders[key] = found = type == typeof(Sprite) ? (Object)Sprite.CreateBlank(name) : new Texture2D(100, 100) { name = name };
            }
            return found;
        }

        /// <summary>Everything registered at or under the path, and the text files there, ordered by path.</summary>
        public static Object[] LoadAll(string path)
        {
            path = Clean(path);
            var found = new SortedDictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in registered)
                if (pair.Value && (path == "" || string.Equals(pair.Key, path, StringComparison.OrdinalIgnoreCase) || pair.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)))
                    found[pair.Key] = pair.Value;
            var single = ReadText(path);
            if (single != null && !found.ContainsKey(path)) found[path] = single;
            foreach (var folder in folders)
            {
                var dir = Path.Combine(folder, path);
                if (!Directory.Exists(dir)) continue;
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    if (!textExtensions.Contains(Path.GetExtension(file).ToLowerInvariant())) continue;
                    var rel = file.Substring(folder.Length).Replace('\\', '/').Trim('/');
                    rel = rel.Substring(0, rel.Length - Path.GetExtension(file).Length);
                    if (!found.ContainsKey(rel)) found[rel] = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(rel) };
                }
            }
            return found.Values.ToArray();
        }

        static string Clean(string path) { return path.Replace('\\', '/').Trim('/'); }
        static TextAsset ReadText(string path)
        {
            foreach (var folder in folders)
                foreach (var ext in textExtensions)
                {
                    var file = Path.Combine(folder, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                }
            return null;
        }
    }

    public class AssetBundle : Object
    {
        class Entry { public string name; public Object asset; }
        static readonly Dictionary<string, List<Entry>> registered = new Dictionary<string, List<Entry>>(StringComparer.OrdinalIgnoreCase);
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        List<Entry> entries = new List<Entry>();
        readonly Dictionary<Entry, Object> copies = new Dictionary<Entry, Object>();

        /// <summary>Stand-in only: a bundle file the game can load, holding these assets under their names.</summary>
        public static void Register(string bundleName, params Object[] assets) { Register(bundleName, assets.ToDictionary(a => a.name, a => a)); }
        /// <summary>Stand-in only: a bundle holding the assets under the given names (paths like "assets/ui/x.prefab" allowed).</summary>
        public static void Register(string bundleName, IDictionary<string, Object> assets)
        {
            registered[bundleName] = assets.Select(p => new Entry { name = p.Key.Replace('\\', '/'), asset = p.Value }).ToList();
        }
        internal static void Clear()
        {
            foreach (var b in loaded) b.destroyed = true;
            loaded.Clear();
            registered.Clear();
        }

        /// <summary>Opens the bundle registered under the file name at the end of the path (case-insensitive).</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string file = Path.GetFileName(path.Replace('\\', '/'));
            List<Entry> entries;
            if (!registered.TryGetValue(file, out entries)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            if (loaded.Any(b => string.Equals(b.name, file, StringComparison.OrdinalIgnoreCase)))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle { name = file, entries = entries };
            loaded.Add(bundle);
            return bundle;
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; }

        /// <summary>The asset by name (case-insensitive; full path, file name, or name without extension) and type.
        /// Each load of a bundle gives its own copies of the registered assets, as a bundle read from disk does.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed) throw new NullReferenceException("The AssetBundle has been unloaded.");
            var fits = entries.Where(e => e.asset && type.IsInstanceOfType(e.asset)).ToList();
            Func<Func<string, string>, Entry> by = f => fits.FirstOrDefault(e => string.Equals(f(e.name), f(name.Replace('\\', '/')), StringComparison.OrdinalIgnoreCase));
            var entry = by(s => s) ?? by(Path.GetFileName) ?? by(Path.GetFileNameWithoutExtension);
            if (entry == null) return null;
            Object copy;
            if (!copies.TryGetValue(entry, out copy))
            {
                copies[entry] = copy = Engine.BuildAsset(() => Instantiate(entry.asset));
                copy.name = entry.asset.name;
            }
            return copy;
        }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

        /// <summary>Closes the bundle (it then compares equal to null); with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var c in copies.Values) DestroyImmediate(c);
            copies.Clear();
            loaded.Remove(this);
            destroyed = true;
        }
    }

    // Bundles load at once: the requests are done when made.
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    /// <summary>An HTTP GET run in the background (the game's addresses point at the local server).</summary>
    public class WWW
    {
        volatile bool done;
        byte[] data;
        public string error { get; private set; }
        public bool isDone { get { return done; } }

        public WWW(string url)
        {
            try
            {
                var client = new WebClient();
                client.DownloadDataCompleted += (s, e) =>
                {
                    if (e.Error != null) error = e.Error.Message; else data = e.Result;
                    done = true;
                };
                client.DownloadDataAsync(new Uri(url));
            }
            catch (Exception e) { error = e.Message; done = true; }
        }

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                if (data != null) t.LoadImage(data);
                return t;
            }
        }
    }
}
