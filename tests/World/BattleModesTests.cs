// Job G5 (battles) beside the versus fight: rankings, replay and history, defence, occupation, guild war and raid,
// each from the screen the player uses, against the game server stand-in.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleModesTests : WorldFixture
{
    [Fact]
    public void RankingScreen_ListsLeagueAndPcsByTrophies()
    {
        Pc top = OtherPc("member:top", 2, "Top"); top.Trophy[0] = 900;
        Pc low = OtherPc("member:low", 3, "Low"); low.Trophy[0] = 5;
        Pc pc = EnterVillage(p => p.Trophy[0] = 120);

        BattleRankingUI ranking = (BattleRankingUI)GameMgr.UI.Get("UIBattleRanking");
        GameMgr.UI.Open("UIBattleRanking");                                  // the rank info tab: league and season
        Assert.True(Run(() => GameMgr.PcOwn.m_MyRankingPcInfos.Any(i => i._PcNo == pc.No)));
        ranking.Callback_TabChange((ushort)BattleRankingUI.RankingType.UserRanking);
        Assert.True(Run(() => GameMgr.PcOwn.m_RankingPcInfos.Count == 3));
        Assert.Equal(new[] { top.No, pc.No, low.No }, GameMgr.PcOwn.m_RankingPcInfos.Select(i => i._PcNo));
        Assert.Equal(900, GameMgr.PcOwn.m_RankingPcInfos[0]._Trophy);
    }
}
