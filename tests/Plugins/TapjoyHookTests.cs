using System.Reflection;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Plugins
{
    /// <summary>Job G9: the game's TapjoyUnityInit hands scene events and scene queries to the Tapjoy SDK stand-in.</summary>
    [Collection("Engine")]
    public class TapjoyHookTests
    {
        [Fact]
        public void SceneLoadAndUnload_AreHandedToTheSdk()
        {
            // A fresh process: no engine objects or scene hooks, and TapjoyUnityInit not yet run.
            PlayerLoop.Reset();
            typeof(TapjoyUnityInit).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            new GameObject("TapjoyUnity").AddComponent<TapjoyUnityInit>();
            Assert.True(ApiBindingAndroid.Installed);

            SceneManager.LoadScene("TapjoyHookScene", LoadSceneMode.Additive);
            PlayerLoop.RunFrame(1f / 30f);

            Assert.Contains("TapjoyHookScene", UnityDependency.LoadedScenes);
            Assert.Equal(SceneManager.sceneCount, UnityDependency.sceneCount());
            Scene handed = (Scene)UnityDependency.GetSceneAt(SceneManager.sceneCount - 1);
            Assert.Equal("TapjoyHookScene", handed.name);

            SceneManager.UnloadSceneAsync("TapjoyHookScene");
            PlayerLoop.RunFrame(1f / 30f);

            Assert.DoesNotContain("TapjoyHookScene", UnityDependency.LoadedScenes);
        }
    }
}
