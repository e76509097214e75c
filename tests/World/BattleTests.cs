// Job G5 (battles): the Player readies a versus battle against another PC, the enemy village loads in battle
// mode with the seed the client chose, the defender's hall takes fatal damage, and the server judges the end
// from the events the game reports; the stored battle replays with the same seed.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleTests : WorldFixture
{
    const uint Camp = 63100, HeroCamp = 65100, Soldier = 10100;
    const int BattleTimeOption = 84;             // the contents option holding a fight's time limit in seconds

    /// <summary>
    /// The Player scouts the target (a PC or an occupation area), attacks from the scout screen, fells the enemy hall
    /// once the fight is on and leaves the field; returns the server's record of the battle.
    /// </summary>
    BattleRecord Win(BattleType type, long target, ushort hallId, Pc pc)
    {
        GameMgr.ProcGame.SendBattleScouting(type, target);
        StructureBase enemyHall = null;
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && GameMgr.PcOther.GetStructure(hallId, out enemyHall), 30));
        Assert.True(Run(() => !GameMgr.Loading.IsClosed()));                     // the doors open on the scouted village
        GameMgr.ProcGame.m_BattleUI.Callback_Scout_Attack();
        if (type == BattleType.GuildRaid || type == BattleType.GuildWar) GameMgr.ProcGame.m_BattleUI.MsgCB_AttackClickOK();   // the confirmation box's OK
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Normal && GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight, 30));
        Assert.Equal(GameMgr.ProcGame.m_nBattleRandSeed, BattlesArea.Current(m_Server.World, pc).Seed);

        enemyHall.SetDamage(enemyHall.m_nHP + 10);
        Assert.True(enemyHall.IsDie());
        GameMgr.ProcGame.m_BattleUI.Callback_BattleBackAction();

        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.AtkNo == pc.No)));
        return book.History.Last(b => b.AtkNo == pc.No);
    }

    BattleRecord WinAgainst(Pc target, Pc pc) => Win(BattleType.VERSUS, target.No, target.Structures[0].Id, pc);

    /// <summary>A village with a hero camp and a camp of soldiers; fights last up to a minute.</summary>
    Pc EnterWithArmy(System.Action<Pc> setup = null)
    {
        m_Server.World.ContentsOptions[BattleTimeOption] = 60;
        return EnterVillage(p => { Add(p, HeroCamp, 1, 10, 10); Structure camp = Add(p, Camp, 1, 4, 4); camp.StorageTid = Soldier; camp.StorageCnt = 5; setup?.Invoke(p); });
    }

    [Fact]
    public void VersusBattle_ScoutedThenHallDestroyed_MovesTrophiesAndLootBetweenBothSides()
    {
        Pc target = OtherPc("member:target", 2, "Target");
        target.Trophy[0] = 100; target.Money[0] = 2000;
        Pc pc = EnterWithArmy(p => p.Trophy[0] = 390);
        int trophy = pc.Trophy[0];
        ulong gold = pc.Money[0];

        BattleRecord rec = WinAgainst(target, pc);
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Contains(target.Structures[0].Id, BattlesArea.Destroyed(rec));
        Assert.Equal(trophy + BattlesArea.WinTrophy, pc.Trophy[0]);
        Assert.Equal(100 - BattlesArea.WinTrophy, target.Trophy[0]);
        Assert.Equal(200ul, rec.Loot[0]);                                     // a tenth of their gold, all structures down
        Assert.Equal(gold + 200, pc.Money[0]);
        Assert.Equal(1800ul, target.Money[0]);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentTrophy[0] == pc.Trophy[0] && GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0]));
        Assert.Equal(1, pc.Rank);                                            // 420 trophies reach the next grade of the rank table
        Assert.True(Run(() => GameMgr.PcOwn.Rank == 1));
    }

    [Fact]
    public void EndedBattle_ListedInHistory_ReplaysFromTheLibrary()
    {
        Pc target = OtherPc("member:target", 2, "Target");
        Pc pc = EnterWithArmy();
        BattleRecord rec = WinAgainst(target, pc);
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleResult").IsOpen()));
        ((BattleResultUI)GameMgr.UI.Get("UIBattleResult")).Callback_ReturnClick();
        Assert.True(Run(() => GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode)));

        GameMgr.UI.Open("UIBattleHistory");                                   // the attack tab asks for the list
        Assert.True(Run(() => GameMgr.PcOwn.m_BattleHistoryInfoAtk.TryGetValue(BattleType.VERSUS, out var l) && l.Any(h => h._InfoKey == rec.Key)));
        ((BattleHistoryUI)GameMgr.UI.Get("UIBattleHistory")).Callback_BattleInquiry(rec.Key);
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleLibrary").IsOpen()));
        Assert.Equal(target.No, GameMgr.PcOwn.m_Defender._TargetNo);

        ((BattleLibraryUI)GameMgr.UI.Get("UIBattleLibrary")).Callback_ClickReplay();
        StructureBase hall = null;
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Replay && GameMgr.PcOther.GetStructure(target.Structures[0].Id, out hall), 30));
        Assert.False(hall.IsDie());
        Assert.True(Run(() => hall.IsDie(), 30));                              // the recorded destruction plays back
    }
}
