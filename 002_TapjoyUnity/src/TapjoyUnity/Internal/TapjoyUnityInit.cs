/*
 * Wires the Unity engine to the plugin's UnityDependency layer once: Awake installs the Android
 * binding, forwards every scene load and unload with the scene's index, name, path and load mode,
 * and hands over delegates for scene count, scene lookup and JsonUtility serialization.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TapjoyUnity.Internal
{
    /// <exclude />
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        /// <summary>
        /// Static, so only the first instance to run Awake does the setup; later instances find it
        /// true and register nothing, which avoids duplicate scene event handlers.
        /// </summary>
        static bool initialized = false;

        void Awake()
        {
            if (!initialized)
            {
                initialized = true;

                ApiBindingAndroid.Install();

                SceneManager.sceneLoaded += (scene, mode) =>
                {
                    UnityDependency.OnSceneLoaded(scene, scene.buildIndex, scene.name, scene.path, (int)mode);
                };
                SceneManager.sceneUnloaded += (scene) =>
                {
                    UnityDependency.OnSceneUnloaded(scene, scene.buildIndex, scene.name, scene.path);
                };

                UnityDependency.sceneCount = () =>
                {
                    return SceneManager.sceneCount;
                };
                UnityDependency.GetSceneAt = (index) =>
                {
                    return SceneManager.GetSceneAt(index);
                };
                UnityDependency.ToJson = JsonUtility.ToJson;
            }
        }
    }
}
