// Session care, the screens' part: an operator's notice, options saved and read back, the delay notice of a
// slow server, a build's local push handed to the device in the background and at quit, the tutorial's steps shown as
// dialogs, stored by the server and read back at the next login, and a silent server's restart during the tutorial.
using System;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class SessionTests : ScreenTestBase
{
    const uint Barrack = 63000;                 // a structure built over time (a mine's build sets no push)

    /// <summary>The sign-in account's PC of <paramref name="race"/> (terms accepted), the Player started (it logs in once frames run).</summary>
    Pc Login(byte race, string name)
    {
        Account a = m_Server.World.GetOrCreateAccount("member:" + StoveSDK.TestMemberNo, out _);
        a.Agreed = true;
        a.LastRace = race;
        Pc pc = m_Server.World.CreatePc(a, race, name);
        m_Player = GamePlayer.Start(null, m_Server);
        return pc;
    }

    /// <summary>A time the connection reads from the client settings (WaitForCheckingAlive), shortened for the test.</summary>
    static void Setting(string cachedField, float seconds) =>
        typeof(GameSettingMgr).GetField(cachedField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameMgr.GameSetting, seconds);

    [Fact]
    public void NoticeShownAndOptionsSavedAndReadBack()
    {
        Assert.True(EnterVillage());

        lock (m_Server.World.Lock) Assert.Equal(1, Operator.Notice(m_Server, "Maintenance at noon"));
        Assert.True(Run(() => Field<NoticeMessageUI>(GameMgr.Message, "m_UrgentNoticeMessage") is NoticeMessageUI n && n != null
                              && Field<UILabel>(n, "m_Text").text == "Maintenance at noon"));
        lock (m_Server.World.Lock) Operator.Notice(m_Server, "Maintenance at noon\n\nBack by one\nThanks");   // two lines shown, then the rest
        Assert.True(Run(() => Field<NoticeMessageUI>(GameMgr.Message, "m_UrgentNoticeMessage") is NoticeMessageUI n && n != null
                              && Field<UILabel>(n, "m_Text").text == "Thanks", 30));

        bool bgm = GameMgr.InGameOption.m_BGM;
        Screen<OptionUI>("UIOption").Callback_BGMClicked();
        PlayerLoop.Pause(true);                                         // the game goes to the background

        GameOptionJson saved = new GameOptionJson();
        saved.Load();
        Assert.Equal(!bgm, saved.m_Option.m_BGM);

        saved.m_Option.m_LastRune = new uint[] { 1, 2, 3, 4, 5, 6 };     // a file saved with a longer array (another build's)
        saved.Save();
        GameOptionJson longer = new GameOptionJson();
        longer.Load();
        Assert.Equal(new uint[] { 1, 2, 3, 4, 5 }, longer.m_Option.m_LastRune);
        longer.Save();
    }

    [Fact]
    public void SlowServerReply_ShowsTheDelayNoticeUntilTheReplyComes()
    {
        Assert.True(EnterVillage());
        Setting("m_CachedTimeWaitMessage", 1f);                         // the notice after 1 s (the table says 5)
        WaitIndicatorUI wait = Screen<WaitIndicatorUI>("UIWaitIndicator");

        lock (m_Server.World.Lock)                                      // the server is busy: the request waits
        {
            GameMgr.Network.SendPcBuffList(ServerType.MAX);
            Assert.True(Run(() => wait.IsOpen(), 5));
            Assert.Equal("MSG_BOX_CONTENTS_NETWORK_DELAY", Field<UILabel>(Field<NoticeMessageUI>(GameMgr.Message, "m_NoticeMessage"), "m_Text").text);
        }

        Assert.True(Run(() => !wait.IsOpen()));                          // the reply closes it
    }

    [Fact]
    public void BuildPush_GoesToTheDeviceInTheBackgroundAndAtQuit_NotWhenPushIsOff()
    {
        Pc pc = Login(1, "Builder");
        pc.Account.Auth = 1;                                            // pushes are kept for this account
        Assert.True(Run(() => m_Player.InVillage, 60));
        GameMgr.Build.SetLastBuiltPos(4, 4);
        GameMgr.Build.BuildReadyStructure(Barrack);
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        GameMgr.Build.CheckBuildStructure();
        Assert.True(Run(() => GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.BuildStructure)));

        PlayerLoop.Pause(true);
        double buildTime = GameMgr.TableObjectLvStat.Get(Barrack + 1).BuildTime;
        Assert.Contains(UnityNotificationManager.Pending.Values, n => Math.Abs((n.At - DateTime.Now).TotalSeconds - buildTime) < 5);
        PlayerLoop.Pause(false);                                        // back in the game: the device forgets them
        Assert.Empty(UnityNotificationManager.Pending);

        UI_Data off = new GameObject("PushOff").AddComponent<UI_Data>();
        off.m_Int32 = (int)PushType.Off;
        Screen<OptionUI>("UIOption").Callback_PushClicked(off);
        PlayerLoop.Pause(true);
        Assert.Empty(UnityNotificationManager.Pending);
        Assert.True(GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.BuildStructure));

        PlayerLoop.Pause(false);
        off.m_Int32 = (int)PushType.On;
        Screen<OptionUI>("UIOption").Callback_PushClicked(off);
        m_Player.Quit();                                                // the game quits: its pushes go to the device
        Assert.Contains(UnityNotificationManager.Pending.Values, n => Math.Abs((n.At - DateTime.Now).TotalSeconds - buildTime) < 5);
    }

    [Fact]
    public void TutorialSteps_ShownAsDialogs_StoredByTheServer_ReadBackAtTheNextLogin()
    {
        Pc pc = Login(3, "Novice");                                     // the race the tutorial rows are for
        DialogUI dialog = null;
        Func<string> line = () => Field<UILabel>(dialog, "m_CommentLabel").text;

        Assert.True(Run(() => m_Player.InVillage && (dialog = Screen<DialogUI>("UIDialog")) != null && dialog.IsOpen(), 60));
        Assert.Equal("TUTORIAL_DIALOG_1", line());
        Tap(dialog.Callback_Skip);                                      // step 1 read: done, step 2 opens its dialog
        Assert.True(Run(() => pc.Tutorials.Contains(1) && dialog.IsOpen() && line() == "TUTORIAL_DIALOG_2"));
        Tap(dialog.Callback_Skip);
        Assert.True(Run(() => pc.Tutorials.Contains(2) && !GameMgr.Tutorial.IsPlayTutorial()));

        Singleton<GameMgr>.Instance.RestartGame();                      // as the disconnect box's restart button
        Assert.True(Run(() => m_Server.Logins >= 2 && m_Player.InVillage && GameMgr.Tutorial.m_bReceiveTutorialList, 60));
        Run(() => false, 1);
        Assert.False(GameMgr.Tutorial.IsPlayTutorial());
        Assert.True(GameMgr.Tutorial.m_TutorialMap.ContainsKey(1) && GameMgr.Tutorial.m_TutorialMap.ContainsKey(2));
    }

    [Fact]
    public void ServerSilentDuringTheTutorial_TheGameRestartsAfterTheNoResponseTime_AndTheStepShowsAgain()
    {
        Login(3, "Novice");
        DialogUI dialog = null;
        Func<bool> stepOne = () => m_Player.InVillage && (dialog = Screen<DialogUI>("UIDialog")) != null && dialog.IsOpen()
                                   && Field<UILabel>(dialog, "m_CommentLabel").text == "TUTORIAL_DIALOG_1";
        Assert.True(Run(stepOne, 60));
        Setting("m_CachedTimeWaitMessage", 1f);
        Setting("m_CachedTimeNoResponse", 2f);                          // no reply for 2 s restarts (the table says 30)

        lock (m_Server.World.Lock)                                      // the server falls silent
        {
            GameMgr.Network.SendPcBuffList(ServerType.MAX);
            Assert.True(Run(() => GameMgr.Proc.CurrentProcType == ProcBase.Type.Login, 10));   // the notice, then the restart
        }

        Assert.True(Run(() => m_Server.Logins >= 2 && stepOne(), 30));  // logged in again: the step opens again
    }

    [Fact]
    public void SecondDeviceLogin_ShowsTheDuplicateBoxOnTheFirst_AndItsRestartLogsBackIn()
    {
        Assert.True(EnterVillage());
        ReceiveBase receive = new ReceiveBase();
        receive.SetIgnoreChecker(id => false);
        NetworkMgr second = new NetworkMgr();                           // another device signs in to the same member
        second.Connect(1, "127.0.0.1", m_Server.Port.ToString(), receive);
        Assert.True(Run(() => second.IsConnected(1)));
        second.SendAccountLogin(1, 0, "second-device", "en", "", StoveSDK.TestMemberNo);

        Func<MessageBox.Param> shown = () => GameMgr.Message.GetMessgeBox() is GameObject o && o != null ? Field<MessageBox.Param>(o.GetComponent<MessageBox>(), "m_MBParam") : null;
        Assert.True(Run(() => m_Server.Logins == 2 && m_Server.ClientCount == 1 && shown()?.Message == "MSG_BOX_CONTENTS_DUPLICATE"));
        Run(() => false, 1);                                            // the first device's connection is closed: the box stays
        Assert.Equal("MSG_BOX_CONTENTS_DUPLICATE", shown()?.Message);

        MessageBox box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        Tap(() => box.Callback_Button1_Click(box.m_Parameters));       // its only button: restart
        Assert.True(Run(() => m_Server.Logins == 3 && m_Player.InVillage && GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall) > 0, 60));
        second.Destroy();
    }
}
