// Job G5 (battles): the Player readies a versus battle against another PC, the enemy village loads in battle
// mode with the seed the client chose, the defender's hall takes fatal damage, and the server judges the end
// from the events the game reports; the stored battle replays with the same seed.
using System.Linq;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleTests : WorldFixture
{
    const uint Camp = 63100, HeroCamp = 65000, Soldier = 10100;
    const int BattleTimeOption = 84;             // the contents option holding a fight's time limit in seconds

    /// <summary>The Player readies a versus battle against <paramref name="target"/>; once the fight is on, the enemy hall takes fatal damage and the player leaves the field.</summary>
    BattleRecord WinAgainst(Pc target, Pc pc)
    {
        GameMgr.ProcGame.SendBattleReady(BattleType.VERSUS, target.No);
        Assert.True(Run(() => GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight, 30));
        Assert.Equal(GameMgr.ProcGame.m_nBattleRandSeed, BattlesArea.Current(m_Server.World, pc).Seed);

        StructureBase enemyHall = null;
        Assert.True(GameMgr.PcOther.GetStructure(target.Structures[0].Id, out enemyHall));
        enemyHall.SetDamage(enemyHall.m_nHP + 10);
        Assert.True(enemyHall.IsDie());
        GameMgr.ProcGame.m_BattleUI.Callback_BattleBackAction();

        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.AtkNo == pc.No)));
        return book.History.Last(b => b.AtkNo == pc.No);
    }

    /// <summary>A village with a hero camp and a camp of soldiers; fights last up to a minute.</summary>
    Pc EnterWithArmy()
    {
        m_Server.World.ContentsOptions[BattleTimeOption] = 60;
        return EnterVillage(p => { Add(p, HeroCamp, 1, 10, 10); Structure camp = Add(p, Camp, 1, 4, 4); camp.StorageTid = Soldier; camp.StorageCnt = 5; });
    }

    [Fact]
    public void VersusBattle_HallDestroyed_IsAVictoryKeptForReplay()
    {
        Pc target = OtherPc("member:target", 2, "Target");
        Pc pc = EnterWithArmy();
        int trophy = pc.Trophy[0];

        BattleRecord rec = WinAgainst(target, pc);
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Equal(trophy + BattlesArea.WinTrophy, pc.Trophy[0]);
        Assert.Contains(target.Structures[0].Id, BattlesArea.Destroyed(rec));
        Assert.True(Run(() => GameMgr.PcOwn.CurrentTrophy[0] == pc.Trophy[0]));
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
