// Boot, login and session care (alive ping, disconnect): the Player's first scene against the game server stand-in in-process.
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Tests.Game;

[Collection("Player")]
public class LoginTests : IDisposable
{
    /// <summary>
    /// The no-op Log handler drops the server's log lines.
    /// </summary>
    readonly GameServer m_Server = new GameServer { Log = s => { } };
    GamePlayer m_Player;

    /// <summary>
    /// Clears engine state left by an earlier test before this one builds anything.
    /// </summary>
    public LoginTests() => PlayerLoop.Reset();

    public void Dispose()
    {
        // Quits the Player only if a test started one, then stops the server and clears engine
        // state for the next test.
        m_Player?.Quit();
        m_Server.Stop();
        PlayerLoop.Reset();
    }

    /// <summary>
    /// Starts the Player on first use, so a test can set up server accounts before the Player
    /// boots; later calls keep stepping that Player until the condition holds or the seconds run
    /// out.
    /// </summary>
    bool Run(Func<bool> until, double seconds = 60)
    {
        m_Player ??= GamePlayer.Start(null, m_Server);
        return m_Player.Run(until, seconds);
    }

    Account KnownAccount(byte race)
    {
        // Keyed by the SDK's test member number, so the Player's login finds this account rather
        // than making a new one.
        Account a = m_Server.World.GetOrCreateAccount("member:" + StoveSDK.TestMemberNo, out _);
        a.Agreed = true;
        a.LastRace = race;
        m_Server.World.CreatePc(a, race, "Known");
        return a;
    }

    [Fact]
    public void NewAccount_BootsLogsInCreatesPcOfTheRacePickedAndEntersVillage()
    {
        // Started here, not in Run, so the race can be set before the first frame.
        m_Player = GamePlayer.Start(null, m_Server);
        m_Player.Hand.Race = 2;                                         // not the race the screen opens with
        bool created = false;
        var shown = new HashSet<RaceType>();                            // what the open race screen shows once the PC is made
        Assert.True(Run(() =>
        {
            // The world is read under its lock; created stays true once any PC exists.
            lock (m_Server.World.Lock) created |= m_Server.World.Accounts.Values.Any(x => x.Pcs.Count > 0);
            // Races are recorded only after the PC is made, so the screen's opening value is not
            // counted.
            if (created && GameMgr.UI?.Get("UIRaceCreate") is RaceCreateUI ui && ui.IsOpen()) shown.Add(ui.GetSelectedRaceType());
            return m_Player.InVillage;
        }));

        Account a = Assert.Single(m_Server.World.Accounts.Values);
        Assert.True(a.Agreed);
        Pc pc = Assert.Single(a.Pcs.Values);
        Assert.Equal(m_Player.Hand.Name, pc.Name);
        Assert.Equal(2, pc.Race);
        Assert.Equal(new[] { RaceType.Elf }, shown);                    // picked on the open screen, not reset by its opening
        Assert.Equal(pc.No, GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._PcNo);
        Assert.NotNull(GameMgr.ProcGame);
    }

    [Fact]
    public void KnownAccount_EntersVillageWithoutCreatingPc()
    {
        Account a = KnownAccount(2);
        bool raceCreateSeen = false;

        // The flag is OR-ed over every polled frame, so even one frame in race creation fails the
        // test.
        Assert.True(Run(() => { raceCreateSeen |= GameMgr.Proc != null && GameMgr.Proc.CurrentProcType == ProcBase.Type.RaceCreate; return m_Player.InVillage; }));

        Assert.False(raceCreateSeen);
        Assert.Single(a.Pcs);
        Assert.Equal(2, GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._Race);
    }

    [Fact]
    public void BlockedAccount_IsRefusedAtLogin()
    {
        Account a = KnownAccount(1);
        a.BlockedUntil = DateTime.UtcNow.AddHours(1);
        a.BlockReason = "REASON";

        Assert.True(Run(() => Singleton<GameMgr>.Instance.m_AccountRemainTime > 0, 30));
        // Two more seconds with a condition that never holds, so a later change of scene would
        // show in the asserts below.
        Run(() => false, 2);

        Assert.Equal("REASON", Singleton<GameMgr>.Instance.AccountReason);
        Assert.Equal(ProcBase.Type.Login, GameMgr.Proc.CurrentProcType);
        Assert.All(m_Server.ClientsOf(a), c => Assert.Null(c.Pc));     // no race was entered
    }

    [Fact]
    public void AlivePing_IsAnsweredAfterResume()
    {
        KnownAccount(1);
        Assert.True(Run(() => m_Player.InVillage));

        // A pause and resume leaves the connection waiting for an alive answer, which must then
        // arrive within 10 seconds.
        PlayerLoop.Pause(true);
        PlayerLoop.Pause(false);
        Assert.True(GameMgr.Connection.IsWaitingForAliveAck);

        Assert.True(Run(() => !GameMgr.Connection.IsWaitingForAliveAck, 10));
    }

    [Fact]
    public void ServerClosingTheConnectionAtLogin_RestartsLoginAndLogsInAgain()
    {
        KnownAccount(1);
        Assert.True(Run(() => m_Server.Logins == 1));

        // After the drop, the Player logs in again: a second login, and a single client left.
        m_Server.DropClients();

        Assert.True(Run(() => m_Server.Logins == 2 && m_Server.ClientCount == 1, 30));
    }
}
