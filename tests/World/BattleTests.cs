// Job G5 (battles): the Player readies a versus battle against another PC, the enemy village loads in battle
// mode with the seed the client chose, the defender's hall takes fatal damage, and the server judges the end
// from the events the game reports; the stored battle replays with the same seed.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleTests : WorldFixture
{
    const uint Camp = 63100, Soldier = 10100;

    [Fact]
    public void VersusBattle_HallDestroyed_IsAVictoryKeptForReplay()
    {
        Pc target = OtherPc("member:target", 2, "Target");
        Pc pc = EnterVillage(p => { Structure camp = Add(p, Camp, 1, 4, 4); camp.StorageTid = Soldier; camp.StorageCnt = 5; });
        int trophy = pc.Trophy[0];

        GameMgr.ProcGame.SendBattleReady(BattleType.VERSUS, target.No);
        Assert.True(Run(() => GameMgr.Battle.BattleHashCode != null && GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode), 30));
        Assert.Equal(GameMgr.ProcGame.m_nBattleRandSeed, BattlesArea.Current(m_Server.World, pc).Seed);

        Structure hall = target.Structures[0];
        StructureBase enemyHall = null;
        Assert.True(Run(() => GameMgr.PcOther.GetStructure(hall.Id, out enemyHall)));
        enemyHall.SetDamage(enemyHall.m_nHP + 10);
        Assert.True(enemyHall.IsDie());
        GameMgr.Battle.BattleFight();
        GameMgr.Battle.SendBattleEnd();

        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.AtkNo == pc.No)));
        BattleRecord rec = book.History.Last(b => b.AtkNo == pc.No);
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Equal(trophy + BattlesArea.WinTrophy, pc.Trophy[0]);
        Assert.Contains(hall.Id, BattlesArea.Destroyed(rec));
        Assert.True(Run(() => GameMgr.PcOwn.CurrentTrophy[0] == pc.Trophy[0]));
    }
}
