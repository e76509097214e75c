// Job G5 (battles) beside the versus fight: rankings, replay and history, defence, occupation, guild war and raid,
// each from the screen the player uses, against the game server stand-in.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleModesTests : WorldFixture
{
    const uint HeroCamp = 65000, Cannon = 64000;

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

    [Fact]
    public void DefenceRound_WaveLandsAndTheCannonFires_HallStandsAndATryIsUsed()
    {
        Pc pc = EnterVillage(p => { Add(p, HeroCamp, 1, 30, 30); Add(p, Cannon, 1, 17, 20); });
        ulong gold = pc.Money[0];
        Assert.True(Run(() => GameMgr.PcOwn.BattleDefenceInfo != null));      // the defence event told at login
        GameMgr.Network.SendBattleDefenceInfo((byte)ServerType.Game);        // as the alarm creature asks when tapped
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleDefence").IsOpen()));

        ((BattleDefenceUI)GameMgr.UI.Get("UIBattleDefence")).Callback_StartDefence();
        CreatureBase hit = null;                                             // the wave of the table lands; the cannon damages it
        Assert.True(Run(() => (hit = GameMgr.Battle.m_DefenceCreatureIDList.Select(id => GameMgr.PcOwn.GetCreature(id, out CreatureBase cb) ? cb : null)
            .FirstOrDefault(cb => cb != null && cb.m_Table.Kind == 1 && cb.m_nHP < cb.m_StatPoint.GetMaxHP())) != null, 30));
        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.Type == (byte)BattleType.Defence), 30));
        Assert.Equal((byte)BattleResultType.Victory, book.History.Single().Result);
        Assert.Equal(1, BattleModesArea.DefenceOf(pc).TriesUsed);
        Assert.Equal(gold + 300, pc.Money[0]);                               // the round's reward row
        Assert.True(Run(() => GameMgr.PcOwn.BattleDefenceInfo._TryCnt == 1));
    }
}
