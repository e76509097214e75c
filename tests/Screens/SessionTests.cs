// Job G8 (session care, the screens' part): an operator's notice, options saved and read back, the delay notice of a
// slow server, and the tutorial's steps shown as dialogs, stored and read back.
using System;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class SessionTests : ScreenTestBase
{
    [Fact]
    public void NoticeShownAndOptionsSavedAndReadBack()
    {
        Assert.True(EnterVillage());

        lock (m_Server.World.Lock) Assert.Equal(1, Operator.Notice(m_Server, "Maintenance at noon"));
        Assert.True(Run(() => Field<NoticeMessageUI>(GameMgr.Message, "m_UrgentNoticeMessage") is NoticeMessageUI n && n != null
                              && Field<UILabel>(n, "m_Text").text == "Maintenance at noon"));

        bool bgm = GameMgr.InGameOption.m_BGM;
        Screen<OptionUI>("UIOption").Callback_BGMClicked();
        PlayerLoop.Pause(true);                                         // the game goes to the background

        GameOptionJson saved = new GameOptionJson();
        saved.Load();
        Assert.Equal(!bgm, saved.m_Option.m_BGM);
    }

    [Fact]
    public void SlowServerReply_ShowsTheDelayNoticeUntilTheReplyComes()
    {
        Assert.True(EnterVillage());
        typeof(GameSettingMgr).GetField("m_CachedTimeWaitMessage", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(GameMgr.GameSetting, 1f);                         // the notice after 1 s (the table says 5)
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
    public void TutorialSteps_ShownAsDialogs_StoredByTheServer_ReadBackAtTheNextLogin()
    {
        Account a = m_Server.World.GetOrCreateAccount("member:" + StoveSDK.TestMemberNo, out _);
        a.Agreed = true;
        a.LastRace = 3;                                                 // the race the tutorial rows are for
        Pc pc = m_Server.World.CreatePc(a, 3, "Novice");
        m_Player = GamePlayer.Start(null, m_Server);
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
}
