// Job G5 (battles) beside the versus fight: rankings, replay and history, defence, occupation, guild war and raid,
// each from the screen the player uses, against the game server stand-in.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleModesTests : WorldFixture
{
    const uint HeroCamp = 65100, Cannon = 64000;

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
        Assert.True(Run(() => GameMgr.Battle.m_DefenceCreatureIDList.Any(id =>      // the wave of the table lands; the cannon damages it
            GameMgr.PcOwn.GetCreature(id, out CreatureBase cb) && cb.m_Table.Kind == 1 && cb.m_nHP < cb.m_StatPoint.GetMaxHP()), 30));
        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.Type == (byte)BattleType.Defence), 30));
        Assert.Equal((byte)BattleResultType.Victory, book.History.Single().Result);
        Assert.Equal(1, BattleModesArea.DefenceOf(pc).TriesUsed);
        Assert.Equal(gold + 300, pc.Money[0]);                               // the round's reward row
        Assert.True(Run(() => GameMgr.PcOwn.BattleDefenceInfo._TryCnt == 1));
    }
}

/// <summary>The server's judgement of a versus battle from the structures the client reports destroyed.</summary>
public class BattleJudgeTests
{
    const uint Hall = 60000, Camp = 63100, Cannon = 64000, Storage = 62000;

    static byte[] Died(ushort id, BattleEventType type = BattleEventType.DefObjectDie)
    {
        byte[] e = new byte[BattlesArea.EventSize];
        e[2] = (byte)type;
        System.BitConverter.GetBytes(id).CopyTo(e, 23);                      // the object's structure id in the 29-byte record
        return e;
    }

    static (BattleRecord rec, Pc atk, Pc def) Battle(params ushort[] destroyed)
    {
        BattleRecord rec = new BattleRecord();
        ushort id = 1;
        foreach (uint tid in new[] { Hall, Camp, Cannon, Storage }) rec.DefStructures.Add(new Structure { Tid = tid, Id = id++ });
        foreach (ushort d in destroyed) rec.Events.Add(Died(d));
        Pc atk = new Pc { Money = new ulong[] { 4980, 0, 0 }, MoneyMax = new ulong[] { 5000, 5000, 5000 } };
        Pc def = new Pc { Money = new ulong[] { 1000, 1000, 0 }, MoneyMax = new ulong[] { 5000, 5000, 5000 } };
        atk.Trophy[0] = 5; def.Trophy[0] = 10;
        return (rec, atk, def);
    }

    [Fact]
    public void HalfTheStructuresWithoutTheHall_Wins_LootFollowsTheShareWithinTheStorageCap()
    {
        var (rec, atk, def) = Battle(2, 3, 3);                                // camp and cannon; the cannon reported twice
        BattlesArea.Judge(rec, atk, def);
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Equal(new ulong[] { 20, 50, 0 }, rec.Loot);                    // gold: 50 by share, 20 by the attacker's room
        Assert.Equal(5000ul, atk.Money[0]);
        Assert.Equal(950ul, def.Money[1]);
        Assert.Equal(5 + BattlesArea.WinTrophy, atk.Trophy[0]);
        Assert.Equal(0, def.Trophy[0]);                                      // loses at most what it has
    }

    [Fact]
    public void LessThanHalf_IsADefeat_AndOnlyTheDefendersDeathsCount()
    {
        var (rec, atk, def) = Battle(2, 9);                                   // 9 is no structure of the defender
        rec.Events.Add(Died(3, BattleEventType.AtkObjectDie));                // an attacker's unit dying fells nothing
        BattlesArea.Judge(rec, atk, def);
        Assert.Equal(new ushort[] { 2 }, BattlesArea.Destroyed(rec));
        Assert.Equal((byte)BattleResultType.Defeat, rec.Result);
        Assert.Equal(0, atk.Trophy[0]);                                      // loses at most what it has
        Assert.Equal(10 + BattlesArea.LoseTrophy, def.Trophy[0]);
    }
}
