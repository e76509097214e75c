// Stand-in for the Tapjoy SDK's Unity binding (TapjoyUnity.Internal.UnityDependency, ApiBindingAndroid): receives the scene events and scene queries the game's TapjoyUnityInit hands over.
using System;
using System.Collections.Generic;

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static bool Installed { get; private set; }

        /// <summary>Chooses the Android binding; here only remembers that it was chosen.</summary>
        public static void Install()
        {
            Installed = true;
        }
    }

    public static class UnityDependency
    {
        static readonly List<KeyValuePair<object, string>> s_LoadedScenes = new List<KeyValuePair<object, string>>();

        public static Func<int> sceneCount;
        public static Func<int, object> GetSceneAt;
        public static Func<object, string> ToJson;

        /// <summary>Names of the scenes the SDK was told are loaded, in load order.</summary>
        public static IList<string> LoadedScenes
        {
            get { return s_LoadedScenes.ConvertAll(kv => kv.Value).AsReadOnly(); }
        }

        /// <summary>A scene was loaded; mode 0 (single) replaces the scenes known so far, 1 (additive) adds to them.</summary>
        public static void OnSceneLoaded(object scene, int buildIndex, string name, string path, int mode)
        {
            if (mode == 0) s_LoadedScenes.Clear();
            s_LoadedScenes.Add(new KeyValuePair<object, string>(scene, name));
        }

        /// <summary>A scene was unloaded: it is matched by the scene itself, else by name.</summary>
        public static void OnSceneUnloaded(object scene, int buildIndex, string name, string path)
        {
            int index = s_LoadedScenes.FindIndex(kv => Equals(kv.Key, scene));
            if (index < 0) index = s_LoadedScenes.FindIndex(kv => kv.Value == name);
            if (index >= 0) s_LoadedScenes.RemoveAt(index);
        }
    }
}
