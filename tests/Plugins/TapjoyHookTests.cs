using System;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using TapjoyUnity.Internal;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Plugins
{
    /// <summary>The first scene's TapjoyUnityInit hands a Player run's scene loads and scene queries to the Tapjoy SDK stand-in.</summary>
    [Collection("Player")]
    public class TapjoyHookTests : IDisposable
    {
        readonly GameServer m_Server = new GameServer { Log = s => { } };
        GamePlayer m_Player;

        public void Dispose()
        {
            m_Player?.Quit();
            m_Server.Stop();
            PlayerLoop.Reset();
        }

        [Fact]
        public void PlayersSceneLoads_ReachTheSdk()
        {
            // A fresh process: no engine objects or scene hooks, TapjoyUnityInit not yet run, nothing handed to the SDK.
            PlayerLoop.Reset();
            typeof(TapjoyUnityInit).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            UnityDependency.sceneCount = null;

            m_Player = GamePlayer.Start(null, m_Server);
            Assert.True(m_Player.Run(() => m_Player.InVillage, 60));

            string[] loaded = Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();
            Assert.Contains("Game", loaded);
            Assert.Equal(loaded, UnityDependency.LoadedScenes);
            Assert.Equal(SceneManager.sceneCount, UnityDependency.sceneCount());
            Assert.Equal(loaded.Last(), ((Scene)UnityDependency.GetSceneAt(loaded.Length - 1)).name);
        }
    }
}
