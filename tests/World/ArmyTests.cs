// Job G4 (army): unit research through the structure job request, read back by the game's PcOwnMgr; the
// barrack's level limits how far a unit may be raised.
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class ArmyTests : WorldFixture
{
    const uint Barrack = 63000, Soldier = 10100;

    void Research(Structure barrack, uint level) =>
        GameMgr.Network.SendStructureJobUpdate(NetType.NT_GAME, barrack.Id, (byte)StructureJobType.UnitUpgrade, (byte)StructureJobState.Start,
            Soldier, level, (byte)CashUseFlag.FlagTime);

    [Fact]
    public void UnitResearch_RaisesTheLevelTheClientReads()
    {
        Structure barrack = null;
        Pc pc = EnterVillage(p => { barrack = Add(p, Barrack, 2, 4, 4); p.Account.Cash = 100; });
        ulong gold = pc.Money[0];

        Research(barrack, 2);

        Assert.True(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier) == 2));
        Assert.Equal(gold - GameMgr.TableObjectLvStat.Get(Soldier + 2).ReqMoney[0], pc.Money[0]);
        Assert.Equal(0, barrack.JobType);
    }

    [Fact]
    public void UnitResearch_AboveTheBarrackLevel_IsRefused()
    {
        Structure barrack = null;
        Pc pc = EnterVillage(p => { barrack = Add(p, Barrack, 2, 4, 4); p.Account.Cash = 100; });
        Research(barrack, 2);
        Assert.True(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier) == 2));
        ulong gold = pc.Money[0];

        Research(barrack, 3);          // level 3 needs a level-3 barrack (LimitLevel in the level table)

        Assert.False(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier) == 3, 3));
        Assert.Equal(2, ArmyArea.Level(pc, UpgradeType.Object, Soldier));
        Assert.Equal(gold, pc.Money[0]);
    }
}
