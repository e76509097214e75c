// Social, economy and session care (screens): the Player's game against the game server stand-in in-process, taken to the village;
// the screens are the game scene's placeholders, driven through their own button callbacks.
using System;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;

public abstract class ScreenTestBase : IDisposable
{
    protected readonly GameServer m_Server = new GameServer { Log = s => { if (Environment.GetEnvironmentVariable("SERVER_LOG") != null) Console.WriteLine(s); } };
    protected GamePlayer m_Player;

    protected ScreenTestBase() => PlayerLoop.Reset();

    public void Dispose()
    {
        m_Player?.Quit();
        m_Server.Stop();
        PlayerLoop.Reset();
    }

    /// <summary>Boots the Player with a known account (terms accepted, a PC of race 1 after <paramref name="setup"/>; shop, cash shop and mail open) and runs it until the village is entered and its hall stands.</summary>
    protected bool EnterVillage(Action<Pc> setup = null)
    {
        Account a = m_Server.World.GetOrCreateAccount("member:" + StoveSDK.TestMemberNo, out _);
        a.Agreed = true;
        a.LastRace = 1;
        setup?.Invoke(m_Server.World.CreatePc(a, 1, "Tester"));
        foreach (ContentsSwitchType open in new[] { ContentsSwitchType.Shop, ContentsSwitchType.Cash, ContentsSwitchType.Mail })
            m_Server.World.ContentsSwitches[(uint)open] = true;
        m_Player = GamePlayer.Start(null, m_Server);
        return m_Player.Run(() => m_Player.InVillage && GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall) > 0, 60);
    }

    protected bool Run(Func<bool> until, double seconds = 10) => m_Player.Run(until, seconds);

    /// <summary>The server's record of the PC in play.</summary>
    protected Pc ServerPc => m_Server.World.Accounts.Values.SelectMany(a => a.Pcs.Values).Single();

    /// <summary>A tap on a button: as the engine does for a script's event handler, an exception is logged, not thrown.</summary>
    protected static void Tap(Action callback)
    {
        try { callback(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    protected static T Screen<T>(string name) where T : WrapUIBase => (T)GameMgr.UI.Get(name);

    /// <summary>A screen's private state, read as its own code keeps it.</summary>
    protected static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
}
