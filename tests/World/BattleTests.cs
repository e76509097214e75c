// Battles: the Player readies a versus battle against another PC, the enemy village loads in battle
// mode with the seed the client chose, the units dropped from the battle screen walk to the hall and fell it, and
// the server judges the end from the events the game reports; the stored battle replays with the same seed.
using System;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class BattleTests : WorldFixture
{
    const uint Camp = 63100, Soldier = 10100, Hero = 12000;
    const ulong BattleCost = 20;                 // a level-1 PC's versus: TablePcLvUp's BattleStartReqGold
    const uint RaceSkillHall = 66000, RaceSkill = 900001, ElfCannon = 164000, HumanCannon = 64000;
    const int RaceSkillMana = 10;                // the race skill hall's Capacity at level 1, the race skill's MP

    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    /// <summary>Fights the scouted target from the scout screen until its units fell the enemy hall, which ends the battle; returns the server's record of the battle.</summary>
    BattleRecord FightScouted(ushort hallId, Pc pc, System.Action fighting = null)
    {
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && GameMgr.PcOther.GetStructure(hallId, out _), 30));
        Assert.True(Run(() => !GameMgr.Loading.IsClosed()));                     // the doors open on the scouted village
        Assert.True(Fight(hallId, fighting: fighting));                      // the fallen hall ends the battle

        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.AtkNo == pc.No)));
        BattleRecord rec = book.History.Last(b => b.AtkNo == pc.No);
        Assert.Equal(GameMgr.ProcGame.m_nBattleRandSeed, rec.Seed);
        return rec;
    }

    /// <summary>From the main screen's versus button (its hall level 2 opens it): the rival's marker, its scout button, the fight.</summary>
    BattleRecord WinAgainst(Pc target, Pc pc, System.Action fighting = null)
    {
        BattleVersusUI versus = (BattleVersusUI)GameMgr.UI.Get("UIBattleVersus");
        UILabel trophies = (UILabel)typeof(BattleVersusUI).GetField("m_TrophyLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(versus);
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleVersus();
        Assert.True(Run(() => versus.IsOpen() && trophies.text == pc.Trophy[0].ToString()));   // shown once the rivals' buffs are in
        versus.Callback_ClickEnemy(target.No);
        string guild = Social.Of(m_Server.World).GuildOf(target)?.Name ?? "";
        Assert.Equal(guild, Field<UILabel>(versus, "m_SubGuildLabel").gameObject.activeSelf ? Field<UILabel>(versus, "m_SubGuildLabel").text : "");   // the rival's panel
        versus.Callback_ClickScoutBtn();
        BattleUI ui = GameMgr.ProcGame.m_BattleUI;                           // the versus battle screen's opponent panel
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && Field<GameObject>(ui, "m_PcInfo").activeSelf && Field<UILabel>(ui, "m_PcName").text == target.Name
            && Field<UILabel>(ui, "m_PcGuildName").text == guild, 30));
        return FightScouted(target.Structures[0].Id, pc, fighting);
    }

    /// <summary>A village with its hall at level 2, its hero camp and a camp of soldiers.</summary>
    Pc EnterWithArmy(System.Action<Pc> setup = null)
    {
        return EnterVillage(p => { p.Structures[0].Lv = 2; Structure camp = Add(p, Camp, 1, 4, 4); camp.StorageTid = Soldier; camp.StorageCnt = 5; setup?.Invoke(p); });
    }

    /// <summary>During the fight: the rival's cannon shoots the units that come in its range; then the race skill spends the mana.</summary>
    void CannonFiresAndRaceSkillSpendsMana(ushort hallId)
    {
        Assert.True(Run(() => GameMgr.Battle.m_BattleCreatureMap.Values.Any(b => b.m_CreatureBase.m_Own && b.m_CreatureBase.m_nHP < b.m_CreatureBase.m_StatPoint.GetMaxHP())));
        RaceSkillSpendsMana(hallId, RaceSkill);
    }

    /// <summary>The battle screen's race skill (its slot, then a touch on the hall as ProcGame hands it to SkillMgr) spends the mana
    /// of the race skill hall, and a second cast beyond the mana left is refused.</summary>
    void RaceSkillSpendsMana(ushort hallId, uint skill)
    {
        BattleUI ui = GameMgr.ProcGame.m_BattleUI;
        UILabel mana = (UILabel)typeof(BattleUI.BattleNormalUI).GetField("m_ManaText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui.NormalUI);
        Assert.Equal(RaceSkillMana.ToString(), mana.text);
        ui.Callback_Command(ui.NormalUI.m_Skill[0]);
        Assert.Equal(skill, ui.m_SelectSkillTID);
        Assert.True(GameMgr.PcOther.GetStructure(hallId, out StructureBase hall));
        GameMgr.Skill.UseRaceSkill(ui.m_SelectSkillTID, hall.m_Transform.localPosition);
        Assert.Equal("0", mana.text);
        GameMgr.Skill.UseRaceSkill(ui.m_SelectSkillTID, hall.m_Transform.localPosition);
        Assert.Equal("0", mana.text);                                       // refused: no mana spent
    }

    /// <summary>The result screen's return: the client is back in its village.</summary>
    void ReturnToTheVillage()
    {
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleResult").IsOpen(), 30));
        ((BattleResultUI)GameMgr.UI.Get("UIBattleResult")).Callback_ReturnClick();
        Assert.True(Run(() => GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode)));
    }

    /// <summary>The attack hero's drop from the PC's hero camp, among the battle's events.</summary>
    static bool HeroDropped(BattleRecord rec, Pc pc) => rec.Events.Any(e => e[2] >= (byte)BattleEventType.DropType_Left && e[2] <= (byte)BattleEventType.DropType_Front
        && BitConverter.ToUInt32(e, 18) == pc.AttackHeroTid && BitConverter.ToUInt16(e, 23) == pc.Structures.Find(s => ObjectTables.Object(s.Tid).Kind == (byte)StructureKind.HeroCamp).Id);

    /// <summary>The amount a reward slot of the open result screen shows for a kind (0 when it has none).</summary>
    static ulong Shown(IconResourceKind kind) => GameMgr.UI.Get("UIBattleResult").transform.Find("ScreenArea/NormalResult/Reward/RewardBG/ListArea")
        .GetComponentsInChildren<UI_Data>().Where(d => d.m_UInt16 == (ushort)kind).Select(d => d.m_UInt64).DefaultIfEmpty(0ul).First();

    [Fact]
    public void VersusBattle_UnitsFellTheHall_TrophiesAndLootMoveBetweenBothSidesAndShowOnTheResult()
    {
        Pc target = OtherPc("member:target", 2, "Target");
        target.Trophy[0] = 100; target.Money[0] = 2000;
        target.Structures[0].Z = 4;                                          // the hall near the left drop area
        Add(target, ElfCannon, 1, 23, 8);                                    // a cannon beside it, in range of the units at the hall
        Social.Of(m_Server.World).Create(target, "Ironclad");
        Pc second = OtherPc("member:second", 2, "Second");
        second.Structures[0].Z = 4;
        Structure campB = null;
        Pc pc = EnterWithArmy(p => { p.Trophy[0] = 390; p.AttackHeroTid = Hero; Add(p, RaceSkillHall, 1, 16, 16); campB = Add(p, Camp, 1, 4, 10); p.Money[0] = 5000; p.Money[1] = 500; p.Account.Cash = 1000; p.VersusWins = 2; });   // the hero fights beside the soldiers; two versus wins counted
        Structure camp = pc.Structures.Find(s => s.Tid == Camp && s.StorageCnt > 0);
        int trophy = pc.Trophy[0];
        ulong gold = pc.Money[0];

        BattleRecord rec = WinAgainst(target, pc, () => CannonFiresAndRaceSkillSpendsMana(target.Structures[0].Id));
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Contains(target.Structures[0].Id, BattlesArea.Destroyed(rec));
        Assert.Single(rec.Events, e => e[2] == (byte)BattleEventType.UseRaceSkill);   // the one cast the mana allowed
        Assert.Equal(3u, pc.VersusWins);                                     // the third win fills the win box
        Assert.Equal(trophy + BattlesArea.WinTrophy, pc.Trophy[0]);
        Assert.Equal(100 - BattlesArea.WinTrophy, target.Trophy[0]);
        Assert.Equal(200ul, rec.Loot[0]);                                     // a tenth of their gold, all structures down
        Assert.Equal(gold - BattleCost + 200, pc.Money[0]);
        Assert.Equal(1800ul, target.Money[0]);
        Assert.Equal(0u, camp.StorageCnt);                                    // the soldiers dropped left their camp
        Assert.True(Run(() => Shown(IconResourceKind.Trophy) == BattlesArea.WinTrophy && Shown(IconResourceKind.Gold) == 200));
        Assert.True(Run(() => GameMgr.PcOwn.CurrentTrophy[0] == pc.Trophy[0] && GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0]
            && GameMgr.PcOwn.GetStructureStorage(camp.Id).m_Storage._Cnt == 0));
        Assert.Equal(1, pc.Rank);                                            // 420 trophies reach the next grade of the rank table
        Assert.True(Run(() => GameMgr.PcOwn.Rank == 1));

        Assert.Equal(1ul, pc.Achieves[9001].progress);                       // TableAchieve's won-battle rows: the achievement
        Assert.Equal(1ul, pc.DailyQuests[9101].progress);                    // and the daily quest, each needing 1 win
        Assert.True(Run(() => GameMgr.PcOwn.m_AchieveMap.TryGetValue(9001, out AchieveInfo a) && a._Progress == 1
            && GameMgr.PcOwn.m_DailyQuestMap.TryGetValue(9101, out DailyQuestInfo q) && q._Progress == 1));
        UnityEngine.Transform badge = (UnityEngine.Transform)typeof(MainUI).GetField("m_NoticeAchieve", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameMgr.ProcGame.m_MainUI);
        Assert.True(badge.gameObject.activeSelf);                            // the main screen's mark: two rewards to take
        Assert.Equal("2", badge.Find("PopupCount").GetComponent<UILabel>().text);
        Assert.True(HeroDropped(rec, pc));

        ReturnToTheVillage();                                                // back in the village, short of wood: the main screen's Train refills the emptied camp
        Confirm();                                                           // the new league's box: closed
        Assert.True(Run(() => !GameMgr.Message.IsActivatedMessageBox()));
        uint held = pc.Account.Cash;
        GameMgr.ProcGame.m_MainUI.Callback_Train_Click();
        Confirm();                                                           // the reinforcement box's OK
        uint price = BoxCash();                                              // the gold held is not priced in cash
        Confirm();                                                           // the buy-resource box's OK: the wood held and cash for the rest
        Assert.True(Run(() => camp.JobType != 0 && camp.JobTid == Soldier && GameMgr.PcOwn.GetStructure(camp.Id, out StructureBase b) && b.IsWorking()));
        Assert.True(pc.Money[1] == 0 && price > 0);
        Assert.Equal(held - price, pc.Account.Cash);
        Assert.True(Run(() => GameMgr.PcOwn.PcCash == pc.Account.Cash));
        Touch(campB, "ActionBtn");                                           // the other camp trains from its list, and is boosted
        GameObject slot = new GameObject("Slot");                           // the soldier's slot of the camp's list
        UI_Data unit = slot.AddComponent<UI_Data>(); unit.m_UInt32 = Soldier; unit.m_Bool = true;
        ((CreatureListUI)GameMgr.UI.Get("UICreatureList")).Callback_CreatureListClick(slot);
        Confirm();                                                           // the buy-resource box's OK
        Assert.True(Run(() => GameMgr.PcOwn.GetStructure(campB.Id, out StructureBase b) && b.IsWorking()));
        Touch(campB, "BoostBtn");
        Confirm();
        Assert.True(Run(() => GameMgr.PcOwn.GetStructureStorage(campB.Id)?.m_Storage._Cnt > 0));
        Assert.True(Run(() => GameMgr.PcOwn.PcCash == pc.Account.Cash));

        Singleton<GameMgr>.Instance.RestartGame();                          // a new login: the versus screen shows the win box full
        Assert.True(Run(() => m_Server.Logins >= 2 && m_Player.InVillage, 60));
        BattleVersusUI versus = (BattleVersusUI)GameMgr.UI.Get("UIBattleVersus");
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleVersus();
        Assert.True(Run(() => versus.IsOpen() && Field<GameObject>(versus, "m_FxRewardBox").activeSelf));
        ulong[] money = (ulong[])pc.Money.Clone(); uint cash = pc.Account.Cash;
        versus.Callback_ClickBoxOpen();                                      // the box's tap, its opening closed, then the popup of each reward
        Assert.True(Run(() => pc.VersusWins == 0));
        versus.Callback_PerfectWinClose();
        RewardPopupUI popup = (RewardPopupUI)GameMgr.UI.Get("UIRewardPopup");
        int shown = 0;
        Assert.True(Run(() => { if (popup.IsOpen()) { popup.Callback_Close(); shown++; } return shown == 4; }));   // its cash and three moneys
        RewardRow box = Economy.Reward(BattleArea.WinBoxReward);
        Assert.Equal(money.Select((m, i) => m + box.Money[i]), pc.Money);
        Assert.Equal(cash + box.Cash, pc.Account.Cash);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney.SequenceEqual(pc.Money) && Field<UILabel>(versus, "m_RewardRemainTime").gameObject.activeSelf));   // the box shut for its cool time
        versus.Callback_ClickEnemy(second.No);                               // a second rival, its hall where the first one's stood
        versus.Callback_ClickScoutBtn();
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && !GameMgr.Loading.IsClosed(), 30));
        BattleUI ui = GameMgr.ProcGame.m_BattleUI;
        ui.Callback_Scout_Attack();
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Normal && GameMgr.Battle.IsPlayBattleState(), 30));
        Assert.True(GameMgr.PcOther.GetStructure(second.Structures[0].Id, out StructureBase hall));
        ui.Callback_Unit(ui.NormalUI.m_Unit[0]);
        GameMgr.Battle.StartCoroutine(GameMgr.Battle.DropBattleCreature(GameMgr.Terrain.m_DropAreaRightCollider.bounds.center, BattleMgr.DropAreaType.Right));
        Assert.True(Run(() => GameMgr.Battle.m_BattleCreatureMap.Count > 0));  // the first unit lands
        Assert.Equal(hall.m_StatPoint.GetMaxHP(), hall.m_nHP);                // the rival's village whole: the first battle's units left the field
        ui.Callback_BattleBackReady();                                       // the back button, then its give-up
        ui.Callback_BattleBackAction();
        BattlesArea.Book book = BattlesArea.Of(m_Server.World);
        Assert.True(Run(() => book.History.Any(b => b.DefNo == second.No), 30));
        Assert.Equal((byte)BattleResultType.Defeat, book.History.Last().Result);
    }

    [Fact]
    public void NewUndeadPc_AfterItsGreeting_LandsItsUnitsThroughThePortalAndFellsTheHall()
    {
        Pc target = OtherPc("member:target", 1, "Target");
        target.Structures[0].X = 34;                                         // the hall near the right drop area
        Pc pc = EnterVillage(p => { Structure camp = Add(p, 263100, 1, 4, 4); camp.StorageTid = 210100; camp.StorageCnt = 5; p.AttackHeroTid = 212000; Add(p, 266000, 1, 16, 16); }, 3);
        DialogUI dialog = (DialogUI)GameMgr.UI.Get("UIDialog");              // the tutorial's greeting, read as the player taps through it
        for (uint step = 1; step <= 2; step++)
        {
            Assert.True(Run(() => dialog.IsOpen()));
            dialog.Callback_Skip();
            Assert.True(Run(() => pc.Tutorials.Contains(step)));
        }
        Assert.True(Run(() => !GameMgr.Tutorial.IsPlayTutorial()));

        GameMgr.ProcGame.SendBattleScouting(BattleType.VERSUS, target.No);
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && !GameMgr.Loading.IsClosed(), 30));
        Assert.True(Fight(target.Structures[0].Id, BattleMgr.DropAreaType.Right, fighting: () => RaceSkillSpendsMana(target.Structures[0].Id, 1100001)));   // its race skill hall's mana
        Assert.True(Run(() => BattlesArea.Of(m_Server.World).History.Any(b => b.AtkNo == pc.No && b.Result == (byte)BattleResultType.Victory)));
        Assert.True(HeroDropped(BattlesArea.Of(m_Server.World).History.Last(), pc));
        Assert.Single(BattlesArea.Of(m_Server.World).History.Last().Events, e => e[2] == (byte)BattleEventType.UseRaceSkill);
        ReturnToTheVillage();                                                // its hero camp came with the PC
    }

    [Fact]
    public void ElfPcWithItsAttackHero_ScoutsDropsTheHeroFellsTheHall_AndIsBackInItsVillage()
    {
        Pc target = OtherPc("member:target", 1, "Target");
        target.Structures[0].Z = 4;
        foreach (byte x in new byte[] { 17, 23 }) Add(target, HumanCannon, 2, x, 8);   // cannons beside the hall: the hero, there first, falls
        Pc pc = EnterVillage(p => { p.Structures[0].Lv = 2; p.AttackHeroTid = 112000; Structure camp = Add(p, 163100, 1, 4, 4); camp.StorageTid = 110100; camp.StorageCnt = 5; Add(p, 166000, 1, 16, 16); }, 2);
        BattleRecord rec = WinAgainst(target, pc, () => RaceSkillSpendsMana(target.Structures[0].Id, 1000001));   // its race skill hall's mana
        Assert.True(HeroDropped(rec, pc));
        Assert.Single(rec.Events, e => e[2] == (byte)BattleEventType.UseRaceSkill);
        Assert.Equal((byte)HeroState.Dead, pc.Heroes.Find(h => h.Tid == 112000).State);   // fallen: it waits for its revival
        ReturnToTheVillage();
        Assert.True(Run(() => GameMgr.PcOwn.m_AtkHeroInfo._State == (byte)HeroState.Dead));
        StructureHeroCamp heroCamp = GameMgr.PcOwn.GetHeroCampStructure();
        Assert.True(Run(() => !heroCamp.m_HeroCreature.gameObject.activeSelf && Field<bool>(heroCamp, "m_bShowReviveIcon")));   // the fallen hero left the field; its camp offers the revival
    }

    [Fact]
    public void EndedBattle_ListedInHistory_ReplaysFromTheLibrary()
    {
        Pc target = OtherPc("member:target", 2, "Target");
        target.Structures[0].Z = 4;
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
        Assert.True(Run(() => GameMgr.Battle.m_BattleCreatureMap.Values.Count(b => b.m_CreatureBase.m_Info._TID == Soldier) == 5, 30));   // the recorded drop lands them
        Assert.Equal(5, GameMgr.PcOwn.DicCreature.Values.Count(c => c.m_bLoad && c.m_ObjectBase.m_Info._TID == Soldier && c.m_ObjectBase.gameObject.activeInHierarchy));   // and only them
        Assert.True(Run(() => hall.IsDie(), 30));                              // the recorded destruction plays back
    }
}
