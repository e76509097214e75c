// Job G4 (army): unit and race skill research, heroes and hero requests, each from its screen's callbacks to the
// server's state and back into the game's PcOwnMgr; then the rules they rest on (level limits, costs).
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class ArmyTests : WorldFixture
{
    const uint Barrack = 63000, Soldier = 10100, RaceSkill = 900001;

    static GameObject Slot(uint tid, bool enabled = true)
    {
        GameObject go = new GameObject("Slot");
        UI_Data data = go.AddComponent<UI_Data>();
        data.m_UInt32 = tid;
        data.m_Bool = enabled;
        return go;
    }

    /// <summary>The structure's menu action, as its HUD button calls it; returns the screen it opens.</summary>
    static T Act<T>(Structure s, string screen) where T : WrapUIBase
    {
        Assert.True(GameMgr.PcOwn.GetStructure(s.Id, out StructureBase b));
        b.DoAction();
        return (T)GameMgr.UI.Get(screen);
    }

    [Fact]
    public void ResearchedLevels_ComeWithTheTotalInfo()
    {
        EnterVillage(p => { p.Upgrades[(byte)UpgradeType.Object][Soldier] = 3; p.Upgrades[(byte)UpgradeType.RaceSkill][RaceSkill] = 2; });

        Assert.Equal(3, GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier));
        Assert.Equal(2, GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, RaceSkill));
        Assert.Equal(1, GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier + 100));
    }

    [Fact]
    public void UnitResearch_FromTheUpgradeScreen_RaisesTheLevelTheClientReads()
    {
        Structure barrack = null;
        Pc pc = EnterVillage(p => { barrack = Add(p, Barrack, 2, 4, 4); p.Account.Cash = 100; });
        ulong gold = pc.Money[0];
        CreatureUpgradeUI screen = Act<CreatureUpgradeUI>(barrack, "UICreatureUpgrade");
        Assert.True(screen.IsOpen());

        screen.Callback_CreatureUpgradeClick(Slot(Soldier));
        screen.MsgCB_UpgradeCashClickOK();                    // the boost box's OK: finished at once for cash

        Assert.True(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier) == 2));
        Assert.Equal(2, pc.Upgrades[(byte)UpgradeType.Object][Soldier]);
        Assert.Equal(gold - GameMgr.TableObjectLvStat.Get(Soldier + 2).UnitUpgradeMoney[0], pc.Money[0]);
        Assert.True(pc.Account.Cash < 100);
        Assert.Equal(0, barrack.JobType);
    }

    [Fact]
    public void UnitResearch_AboveTheBarrackLevel_IsRefused()
    {
        Structure barrack = null;
        Pc pc = EnterVillage(p => { barrack = Add(p, Barrack, 2, 4, 4); p.Upgrades[0][Soldier] = 2; p.Account.Cash = 100; });
        ulong gold = pc.Money[0];

        GameMgr.Network.SendStructureJobUpdate(NetType.NT_GAME, barrack.Id, (byte)StructureJobType.UnitUpgrade, (byte)StructureJobState.Start,
            Soldier, 3, (byte)CashUseFlag.FlagTime);    // level 3 needs a level-3 barrack (LimitLevel in the level table)

        Assert.False(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier) == 3, 3));
        Assert.Equal(2, ArmyArea.Level(pc, UpgradeType.Object, Soldier));
        Assert.Equal(gold, pc.Money[0]);
    }
}
