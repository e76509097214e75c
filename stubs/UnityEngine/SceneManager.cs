// Stand-in of the Unity engine: UnityEngine.SceneManagement (scenes are built by callbacks the Player registers).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        internal int handle { get { return m_handle; } }
        SceneManager.Info info { get { return SceneManager.Get(m_handle); } }
        public bool IsValid() { return info != null; }
        public string name { get { return info?.name ?? (m_handle == -1 ? "DontDestroyOnLoad" : null); } }
        /// <summary>
        /// The path is always built from the name under Assets/Scenes, unlike Unity, which reports
        /// the real path of the scene asset.
        /// </summary>
        public string path { get { return info == null ? null : "Assets/Scenes/" + info.name + ".unity"; } }
        public int buildIndex { get { return info == null ? -1 : SceneManager.BuildIndexOf(info.name); } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_handle;
            return PlayerLoop.RootObjects().Where(g => g.scene.m_handle == h).ToArray();
        }
        public bool Equals(Scene o) { return m_handle == o.m_handle; }
        public override bool Equals(object o) { return o is Scene s && Equals(s); }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        internal sealed class Info { public int handle; public string name; public bool loaded; }
        sealed class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool unload; public int handle; }

        static readonly List<Info> s_scenes = new List<Info>();
        static readonly List<Pending> s_pending = new List<Pending>();
        static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
        static readonly List<string> s_buildList = new List<string>();
        static int s_nextHandle = 1;
        internal static int s_activeHandle = 0;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Host part (not a Unity API): the scene list of the build and the code that builds each scene.</summary>
        public static void RegisterSceneBuilder(string sceneName, Action build)
        {
            s_builders[sceneName] = build;
            if (!s_buildList.Contains(sceneName, StringComparer.OrdinalIgnoreCase)) s_buildList.Add(sceneName);
        }

        internal static Info Get(int handle) { return s_scenes.FirstOrDefault(s => s.handle == handle); }
        internal static int BuildIndexOf(string name) { return s_buildList.FindIndex(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }

        public static int sceneCount { get { return s_scenes.Count(s => s.loaded); } }
        /// <summary>
        /// An index out of range gives an invalid scene here (handle 0, which matches no entry),
        /// unlike Unity, which throws an ArgumentException.
        /// </summary>
        public static Scene GetSceneAt(int index) { Info[] l = s_scenes.Where(s => s.loaded).ToArray(); return new Scene(index >= 0 && index < l.Length ? l[index].handle : 0); }
        public static Scene GetSceneByName(string name)
        {
            Info i = s_scenes.FirstOrDefault(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
            return new Scene(i == null ? 0 : i.handle);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid()) return null;
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new Pending { unload = true, handle = scene.handle, op = op });
            return op;
        }

        static string NameOf(int index) { return index >= 0 && index < s_buildList.Count ? s_buildList[index] : "Scene" + index; }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_pending.Add(new Pending { name = name, mode = mode, op = op });
            return op;
        }

        /// <summary>Runs the queued loads/unloads (called by the frame loop at the start of a frame).</summary>
        internal static void ProcessPending()
        {
            if (s_pending.Count == 0) return;
            Pending[] batch = s_pending.ToArray();
            foreach (Pending p in batch)
            {
                // A held load doesn't stop later queued operations here, and they still run in
                // this pass, unlike Unity, where operations queued behind a load with
                // allowSceneActivation false wait for it.
                if (!p.op.allowSceneActivation && !p.unload) continue;   // held by the caller
                s_pending.Remove(p);
                if (p.unload) Unload(p.handle);
                else Load(p.name, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(int handle)
        {
            Info i = Get(handle);
            if (i == null) return;
            foreach (GameObject go in new Scene(handle).GetRootGameObjects()) go.DestroyNow();
            s_scenes.Remove(i);
            i.loaded = false;
            if (s_activeHandle == handle) s_activeHandle = s_scenes.Count > 0 ? s_scenes[0].handle : 0;
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                PlayerLoop.FlushDestroy();
                PlayerLoop.DestroySceneObjects();
                foreach (Info old in s_scenes.ToArray())
                {
                    s_scenes.Remove(old);
                    old.loaded = false;
                    sceneUnloaded?.Invoke(new Scene(old.handle));
                }
            }
            Info info = new Info { handle = s_nextHandle++, name = name, loaded = true };
            s_scenes.Add(info);
            int prevActive = s_activeHandle;
            s_activeHandle = info.handle;
            if (s_builders.TryGetValue(name, out Action build))
            {
                try { build(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            else if (s_builders.Count > 0) Debug.LogWarning("Scene '" + name + "' has no builder: loaded empty");
            if (mode == LoadSceneMode.Additive && prevActive != 0 && Get(prevActive) != null) s_activeHandle = prevActive;
            else
            {
                activeSceneChanged?.Invoke(new Scene(prevActive), new Scene(info.handle));
            }
            sceneLoaded?.Invoke(new Scene(info.handle), mode);
        }

        internal static void ResetState()
        {
            s_scenes.Clear(); s_pending.Clear();
            s_activeHandle = 0;
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}
