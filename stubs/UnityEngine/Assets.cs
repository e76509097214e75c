// Stand-in of the Unity engine: assets (Resources, TextAsset, AssetBundle, WWW, AudioClip, ScriptableObject).
// Files come from the game's project folder (Assets/Resources/...); what no file provides is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public byte[] bytes { get { return m_bytes; } }
        /// <summary>The bytes as UTF-8 text (a leading byte-order mark dropped).</summary>
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>Where the game's project lives and how its shipped files turn into assets.</summary>
    public static class AssetFiles
    {
        static readonly string[] s_textExt = { ".txt", ".csv", ".json", ".bytes", ".xml", ".html", ".htm", ".yaml" };
        static string s_root;

        /// <summary>The game's project root (holds Assets/). UNITY_PROJECT_ROOT, else found upwards; settable by the Player.</summary>
        public static string ProjectRoot
        {
            get { return s_root ?? (s_root = FindRoot()); }
            set { s_root = value; }
        }

        static string FindRoot()
        {
            string env = Environment.GetEnvironmentVariable("UNITY_PROJECT_ROOT");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            // first a project folder that has Assets/, then any project folder, then the current directory
            foreach (bool needAssets in new[] { true, false })
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string cand = d.Name == "002_TapjoyUnity" ? d.FullName : Path.Combine(d.FullName, "002_TapjoyUnity");
                        if (Directory.Exists(cand) && (!needAssets || Directory.Exists(Path.Combine(cand, "Assets")))) return cand;
                    }
            return Path.Combine(Directory.GetCurrentDirectory(), "002_TapjoyUnity");
        }

        /// <summary>The file for an asset path without extension under a folder, or null.</summary>
        internal static string Find(string folder, string path)
        {
            if (string.IsNullOrEmpty(path) || folder == null || !Directory.Exists(folder)) return null;
            string full = Path.Combine(folder, path.Replace('\\', '/').TrimStart('/'));
            if (File.Exists(full)) return full;
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, file + ".*").Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        /// <summary>The kind of asset a file holds, by extension (null when unknown).</summary>
        internal static Type KindOf(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (IsText(file)) return typeof(TextAsset);
            if (ext == ".prefab") return typeof(GameObject);
            if (ext == ".png" || ext == ".jpg" || ext == ".jpeg" || ext == ".tga" || ext == ".psd") return typeof(Texture2D);
            if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return typeof(AudioClip);
            if (ext == ".mat") return typeof(Material);
            return null;
        }

        internal static bool IsText(string file) { return s_textExt.Contains(Path.GetExtension(file).ToLowerInvariant()); }

        /// <summary>The asset of the asked type made from a file, or a blank placeholder (null for a missing text asset).</summary>
        internal static Object Make(string file, string name, Type type)
        {
            string shortName = Path.GetFileName(name ?? "");
            if (file != null && IsText(file) && (type == null || type.IsAssignableFrom(typeof(TextAsset))))
                return new TextAsset(File.ReadAllBytes(file), shortName);
            if (file != null && type == null) type = KindOf(file);   // an untyped load gives the file's main asset
            if (file != null && type != null && typeof(Texture).IsAssignableFrom(type) && !type.IsAbstract || type == typeof(Texture))
            {
                if (file == null) return Blank(shortName, type);
                Texture2D tex = new Texture2D(2, 2) { name = shortName };
                tex.LoadImage(File.ReadAllBytes(file));
                return tex;
            }
            return Blank(shortName, type);
        }

        /// <summary>A blank object standing for an asset no file provides.</summary>
        internal static Object Blank(string name, Type type)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject)) return Placeholder.CreateAsset(name);
            if (type == typeof(TextAsset)) return null;
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = Placeholder.CreateAsset(name);
                return go.GetComponent(type);
            }
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            Object o = (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        static string Folder { get { return Path.Combine(AssetFiles.ProjectRoot, "Assets", "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance;
            lock (s_cache)
            {
                if (s_cache.TryGetValue(key, out Object o) && o != null) return o;
                Type want = systemTypeInstance == typeof(Object) ? null : systemTypeInstance;
                o = AssetFiles.Make(AssetFiles.Find(Folder, path), path, want);
                if (o != null) s_cache[key] = o;
                return o;
            }
        }
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
        internal static void Clear() { lock (s_cache) s_cache.Clear(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        internal Object[] m_all;
        public Object asset { get { return m_asset; } }
        public Object[] allAssets { get { return m_all; } }
    }

    /// <summary>A bundle reads its assets from a folder of the project when there is one; else it gives blank placeholders.</summary>
    public class AssetBundle : Object
    {
        internal string m_folder;
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        internal AssetBundle(string folder, string name) { m_folder = folder; this.name = name ?? ""; }

        internal static string FolderFor(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (path.StartsWith("file://")) path = path.Substring(7);
            if (Directory.Exists(path)) return path;
            string noExt = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path));
            return Directory.Exists(noExt) ? noExt : null;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(null, ""); }
        /// <summary>The bundle folder's files, relative, as named on disk (a placeholder bundle has none).</summary>
        string[] Files()
        {
            if (m_folder == null) return new string[0];
            return Directory.GetFiles(m_folder, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta") && !f.EndsWith(".unity"))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => Path.GetRelativePath(m_folder, f).Replace('\\', '/')).ToArray();
        }
        /// <summary>The bundle folder's .unity files; a placeholder bundle stands for one scene named after it.</summary>
        public string[] GetAllScenePaths()
        {
            if (m_folder == null) return new[] { "Assets/Scenes/" + name + ".unity" };
            return Directory.GetFiles(m_folder, "*.unity", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => "Assets/" + Path.GetRelativePath(m_folder, f).Replace('\\', '/')).ToArray();
        }

        public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
        public T LoadAsset<T>(string assetName) where T : Object { return LoadAsset(assetName, typeof(T)) as T; }
        public Object LoadAsset(string assetName, Type type)
        {
            string key = assetName + "|" + type;
            if (m_loaded.TryGetValue(key, out Object o) && o != null) return o;
            o = AssetFiles.Make(AssetFiles.Find(m_folder, assetName), assetName, type == typeof(Object) ? null : type);
            if (o != null) m_loaded[key] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string assetName) { return LoadAssetAsync(assetName, typeof(Object)); }
        public AssetBundleRequest LoadAssetAsync(string assetName, Type type)
        {
            Object o = LoadAsset(assetName, type);
            var r = new AssetBundleRequest { m_asset = o, m_all = o == null ? new Object[0] : new[] { o } };
            r.Complete();
            return r;
        }
        public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).OfType<T>().ToArray(); }
        /// <summary>One asset per file of the bundle folder (a blank placeholder for non-text files), named after the file.</summary>
        public Object[] LoadAllAssets(Type type)
        {
            return Files().Where(n => { Type k = AssetFiles.KindOf(n); return k == null || type.IsAssignableFrom(k); })
                .Select(n => LoadAsset(Path.ChangeExtension(n, null), type)).Where(o => o != null).ToArray();
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_loaded.Values) if (o is GameObject g) g.DestroyNow(); else if (o != null) o.m_destroyed = true;
            m_loaded.Clear();
        }
    }

    /// <summary>Local files (file:// or a path) are read, a missing one reads empty (a blank bundle); other URLs answer an error: no network.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        byte[] m_bytes;
        AssetBundle m_bundle;
        public WWW(string url)
        {
            this.url = url;
            string path = url != null && url.StartsWith("file://") ? url.Substring(7) : url;
            try
            {
                if (string.IsNullOrEmpty(path) || path.Contains("://")) error = "Couldn't resolve host (no network in this player): " + url;
                else if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
                else m_bytes = new byte[0];   // a local file (bundle) no file provides: a blank one
            }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public byte[] bytes { get { return m_bytes ?? new byte[0]; } }
        public AssetBundle assetBundle
        {
            get
            {
                if (error != null) return null;
                string path = url.StartsWith("file://") ? url.Substring(7) : url;
                return m_bundle ?? (m_bundle = new AssetBundle(AssetBundle.FolderFor(path), Path.GetFileNameWithoutExtension(path)));
            }
        }
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
    }
}
