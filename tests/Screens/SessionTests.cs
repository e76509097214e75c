// Job G8 (session care, the screens' part): an operator's notice shown, options changed on their screen, saved
// when the game goes to the background and read back.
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
}
