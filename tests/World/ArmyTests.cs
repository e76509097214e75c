// Army: unit and race skill research, heroes, hero requests and the ancient tower lab, each from its screen's
// callbacks to the server's state and back into the game's PcOwnMgr; then the rules they rest on (level limits, costs).
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class ArmyTests : WorldFixture
{
    const uint Barrack = 63000, Camp = 63100, GoldMine = 61000, Soldier = 10100, RaceSkill = 900001, RaceSkillHall = 66000;
    const uint Lab = 67000, Tower = 68000;
    const uint Hero = 12000, HeroHall = 65000, HeroCamp = 65100, HeroTower = 65200, Request = 1, Area = 1;

    /// <summary>A list slot of a screen: its object TID, enabled.</summary>
    static GameObject Slot(uint tid)
    {
        GameObject go = new GameObject("Slot");
        UI_Data data = go.AddComponent<UI_Data>();
        data.m_UInt32 = tid;
        data.m_Bool = true;
        return go;
    }

    static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    /// <summary>The touch on the structure and its menu's action button; returns the screen it opens.</summary>
    static T Act<T>(Structure s, string screen) where T : WrapUIBase
    {
        Touch(s, "ActionBtn");
        return (T)GameMgr.UI.Get(screen);
    }

    [Fact]
    public void ResearchAndMadeTowers_ComeWithTheTotalInfo()
    {
        Structure lab = null, tower = null;
        EnterVillage(p =>
        {
            p.Upgrades[(byte)UpgradeType.Object][Soldier] = 3; p.Upgrades[(byte)UpgradeType.RaceSkill][RaceSkill] = 2;
            lab = Add(p, Lab, 1, 4, 4);
            tower = Add(p, Tower, 1, 0, 0); tower.StateFlag = ArmyArea.InvisibleFlag; tower.ParentTid = Lab; tower.ParentId = lab.Id;
        });

        Assert.Equal(3, GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier));
        Assert.Equal(2, GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, RaceSkill));
        Assert.Equal(1, GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier + 100));
        GameMgr.PcOwn.GetCanArrangeAncientTowerID(lab.Id, Lab, out ushort id, out uint tid);   // the lab offers its made tower for placing
        Assert.Equal((tower.Id, Tower), (id, tid));
    }

    [Fact]
    public void UnitResearch_FromTheUpgradeScreen_RaisesTheLevelTheClientReads()
    {
        Structure barrack = null;
        Pc pc = EnterVillage(p => { barrack = Add(p, Barrack, 2, 4, 4); p.Account.Cash = 100; });
        ulong gold = pc.Money[0];
        Assert.True(Run(() => GameMgr.PcOwn.GetStructure(barrack.Id, out StructureBase b) && Field<bool>(b, "m_bUpgradableHUD")));   // the "upgrade" mark: the soldier's OpenLv is the hall's level
        CreatureUpgradeUI screen = Act<CreatureUpgradeUI>(barrack, "UICreatureUpgrade");
        Assert.True(screen.IsOpen());

        screen.Callback_CreatureUpgradeClick(Slot(Soldier));
        screen.MsgCB_UpgradeCashClickOK();                    // the boost box's OK: finished at once for cash

        Assert.True(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Object, Soldier) == 2));
        Assert.Equal(2, pc.Upgrades[(byte)UpgradeType.Object][Soldier]);
        Assert.Equal(gold, pc.Money[0]);                       // the box's cash is the money's worth and the time's (flag 3)
        Assert.True(pc.Account.Cash < 100);
        Assert.Equal(0, barrack.JobType);
    }

    /// <summary>The camps' lists train short of gold (the gold held and cash for the rest): a camp holding 5 (researched) archers switches to soldiers, their
    /// value credited, and one holding 15 soldiers is refilled; the slot's gold and the box's cash are what the server charges. Then a boost.
    /// A third camp's 20 archers, worth more than a full load of soldiers, switch to soldiers: half of what they leave over comes back, as its icons show.
    /// Then an empty camp's list, opened after the third's, prices a full load with no credit.</summary>
    [Fact]
    public void ACampThatTrainsShortOfGold_IsTouchedAndBoosted_AndItsUnitsArrive()
    {
        const uint Archer = 10200;
        Structure camp = null, other = null, rich = null, empty = null;
        Pc pc = EnterVillage(p =>
        {
            camp = Add(p, Camp, 1, 4, 4); camp.StorageTid = Soldier; camp.StorageCnt = 15;
            other = Add(p, Camp, 1, 10, 4); other.StorageTid = Archer; other.StorageCnt = 5;
            rich = Add(p, Camp, 1, 16, 4); rich.StorageTid = Archer; rich.StorageCnt = 20;
            empty = Add(p, Camp, 1, 4, 10);
            p.Upgrades[(byte)UpgradeType.Object][Archer] = 2;                    // archers at level 2, dearer than soldiers
            p.Money[0] = 950; p.Account.Cash = 1000;
        });
        uint units = GameMgr.TableObjectLvStat.Get(Camp + 1).Capacity;
        ulong price = GameMgr.TableObjectLvStat.Get(Soldier + 1).ReqMoney[0];
        void Order(Structure s, ulong gold)
        {
            CreatureListUI list = Act<CreatureListUI>(s, "UICreatureList");
            if (s.StorageTid != 0) list.Callback_ChageCreatureClick();            // the held troops' frame: its change button opens the list
            UI_Data slot = Field<UIGrid>(list, "m_Grid").GetComponentsInChildren<UI_Data>().First(d => d.m_UInt32 == Soldier && d.m_Bool);
            Assert.Equal(UIMgr.MakeCommaNum(gold), slot.transform.Find("Enable/GoldText").GetComponent<UILabel>().text);
            list.Callback_CreatureListClick(slot.gameObject);
        }
        void Train(Structure s, ulong gold)
        {
            Order(s, gold);
            uint held = pc.Account.Cash, shown = BoxCash();
            Confirm();                                                            // the buy-resource box's OK
            Assert.True(Run(() => s.JobType != 0 && GameMgr.PcOwn.GetStructure(s.Id, out StructureBase b) && b.IsWorking()));
            Assert.Equal((0ul, held - shown), (pc.Money[0], pc.Account.Cash));
            Assert.True(Run(() => GameMgr.PcOwn.PcCash == pc.Account.Cash && GameMgr.PcOwn.CurrentMoney[0] == 0));
        }
        Train(other, price * units - GameMgr.TableObjectLvStat.Get(Archer + 2).ReqMoney[0] * 5);   // 50 gold short, not 1050
        Train(camp, price * (units - 15));                                        // the 5 missing, 500 gold short
        Assert.Equal(0u, other.StorageCnt);                                       // the archers left
        uint cash = pc.Account.Cash;

        Touch(camp, "BoostBtn");                                                  // the working camp's menu
        Confirm();

        Assert.True(Run(() => camp.StorageCnt == units && GameMgr.PcOwn.GetStructureStorage(camp.Id)?.m_Storage._Cnt == units));
        Assert.True(pc.Account.Cash < cash);
        Assert.True(Run(() => GameMgr.PcOwn.PcCash == pc.Account.Cash));
        Assert.Equal(0, camp.JobType);

        ulong[] money = (ulong[])pc.Money.Clone(), back = GameMgr.TableObjectLvStat.Get(Archer + 2).ReqMoney
            .Select((m, i) => (m * 20 - GameMgr.TableObjectLvStat.Get(Soldier + 1).ReqMoney[i] * units) / 2).ToArray();   // 1,000 gold and 500 wood
        Order(rich, 0);                                                           // nothing to pay
        Assert.True(Run(() => rich.JobType != 0 && GameMgr.PcOwn.GetStructure(rich.Id, out StructureBase b) && b.IsWorking()));
        Assert.Equal(new[] { money[0] + back[0], money[1] + back[1], money[2] }, pc.Money);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == money[0] + back[0] && GameMgr.PcOwn.CurrentMoney[1] == money[1] + back[1]));   // the counters too
        Assert.True(Shown($"+{UIMgr.MakeCommaNum(back[0])} gold") && Shown($"+{UIMgr.MakeCommaNum(back[1])} wood"));

        Train(empty, price * units);                                              // the list shows at once: no stored troops, nothing credited
    }

    [Fact]
    public void RaceSkillUpgrade_FromItsScreen_RaisesTheSkillLevel()
    {
        Structure hall = null, barrack = null, mine = null;
        Pc pc = EnterVillage(p => { hall = Add(p, RaceSkillHall, 3, 4, 4); barrack = Add(p, Barrack, 1, 10, 4); mine = Add(p, GoldMine, 1, 4, 10); p.Account.Cash = 100; });
        ulong gold = pc.Money[0];
        Act<CreatureUpgradeUI>(barrack, "UICreatureUpgrade").Close();
        RaceSkillUpgradeUI screen = Act<RaceSkillUpgradeUI>(hall, "UIRaceSkillUpgrade");
        Assert.False(GameMgr.UI.Get("UICreatureUpgrade").IsOpen());              // a tap on the shared action button does the touched structure's action alone
        screen.Close();
        Touch(mine, "ActionBtn");                                                 // the mine's collect
        Assert.False(screen.IsOpen());
        screen = Act<RaceSkillUpgradeUI>(hall, "UIRaceSkillUpgrade");

        screen.Callback_SkillUpgradeClick(Slot(RaceSkill));
        screen.MsgCB_UpgradeCashClickOK();

        Assert.True(Run(() => GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, RaceSkill) == 2));
        Assert.Equal(2, pc.Upgrades[(byte)UpgradeType.RaceSkill][RaceSkill]);
        Assert.Equal(gold, pc.Money[0]);                       // the box's cash is the gold's worth and the time's (flag 3)
        Assert.True(Run(() => Field<ObjectHeader>(screen, "m_SelectSkill")._Lv == 2));      // the screen moved on to the next level

        screen.Callback_UpgradeClick();                                           // the next level in its time, cancelled: half its gold comes back, as the box tells, the hall keeps no job
        Assert.True(Run(() => hall.JobType == (byte)StructureJobType.Research && GameMgr.PcOwn.GetStructure(hall.Id, out StructureBase b) && b.IsWorking()));
        uint back = GameMgr.TableSkillValue.Get(RaceSkill + 3).ReqMoney / 2;
        gold = pc.Money[0] + back;
        Touch(hall, "CancelBtn");
        Confirm();
        Assert.True(Run(() => hall.JobType == 0 && !GameMgr.PcOwn.IsStructureJobInfo(hall.Id)));
        Assert.Equal(gold, pc.Money[0]);
        Assert.True(Shown($"+{back} gold"));                                      // and its icons show that
        screen = Act<RaceSkillUpgradeUI>(hall, "UIRaceSkillUpgrade");             // a new one starts
        screen.Callback_SkillUpgradeClick(Slot(RaceSkill));
        screen.Callback_UpgradeClick();
        Assert.True(Run(() => hall.JobType == (byte)StructureJobType.Research));
    }

    [Fact]
    public void Heroes_HiredLevelledAndPlaced_FromTheirScreens()
    {
        Structure hall = null, camp = null, tower = null;
        Pc pc = EnterVillage(p =>
        {
            hall = Add(p, HeroHall, 2, 4, 4); camp = p.Structures.Find(s => s.Tid == HeroCamp); tower = Add(p, HeroTower, 1, 4, 10);   // its hero camp comes with the PC
            p.Rune[0] = 50; p.Account.Cash = 100;
            p.Heroes.Clear(); p.MainHeroTid = 0;                                 // a PC without its race's hero yet
            BattleModesArea.OccupiedBy(p)[Area] = BattleOccupationState.Occupation;   // an area that offers a hero request
        });
        ulong gold = pc.Money[0];
        Assert.True(Run(() => GameMgr.PcOwn.GetHeroInfo(Hero) != null));       // listed by the hero list, not hired (level 0)
        Assert.Equal(0, GameMgr.PcOwn.GetHeroInfo(Hero)._Lv);

        HeroListUI list = Act<HeroListUI>(hall, "UIHeroList");
        list.Callback_HeroOpenClick(Slot(Hero));
        Assert.True(Run(() => Field<HeroInfo>(list, "m_HeroInfo")._Lv == 1));          // the buy's reply hands the screen the hired hero
        Assert.Equal(gold - GameMgr.TableObject.Get(Hero).OpenPriceValue, pc.Money[0]);

        list.Callback_HeroListClick(Slot(Hero));                                 // the hired hero's page
        Assert.False(Field<GameObject>(list, "m_UpgradeLimit").activeSelf);     // the hall's level reaches the next level's LimitLevel
        list.Callback_HeroLevelUpCashClick();
        Confirm();                                                               // the boost box's OK on the hired hero
        Assert.True(Run(() => GameMgr.PcOwn.GetHeroInfo(Hero)._Lv == 2));
        Assert.Equal(50 - GameMgr.TableObjectLvStat.Get(Hero + 2).ReqRune, pc.Rune[0]);
        list.Callback_MainHeroOK();
        Assert.True(Run(() => GameMgr.PcOwn.MainHeroTID == Hero));
        Confirm();                                                               // the leader hero box's OK
        list.Callback_Close();

        HeroCampUI campScreen = Act<HeroCampUI>(camp, "UIHeroCamp");
        campScreen.Callback_HeroListClick(Hero);
        campScreen.Callback_HeroSelectClick();
        Assert.True(Run(() => GameMgr.PcOwn.AttackHeroTID == Hero));
        Assert.Equal(Hero, pc.AttackHeroTid);

        HeroDefenceUI towerScreen = Act<HeroDefenceUI>(tower, "UIHeroDefence");
        Assert.False(list.IsOpen());                                             // the hall's action, once on the same button, stays off the tower's
        towerScreen.Callback_HeroListClick(Hero);
        towerScreen.Callback_HeroSelectClick();
        Confirm();                                                               // the attack hero moves to the tower: confirmed
        Assert.True(Run(() => GameMgr.PcOwn.GetHeroInfo(Hero)._DefenceStructureNo == tower.Id));
        Assert.Equal(tower.Id, pc.Heroes[0].DefenceStructureNo);
        Assert.Equal(0u, pc.AttackHeroTid);
        Assert.Equal(0u, GameMgr.PcOwn.AttackHeroTID);                           // it left the attack slot on the client too
        Assert.Null(GameMgr.PcOwn.m_AtkHeroInfo);

        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleOccupation();              // the area's request mark opens the hero request
        BattleOccupationUI map = (BattleOccupationUI)GameMgr.UI.Get("UIBattleOccupation");
        Assert.True(Run(() => map.IsOpen() && GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(Area, out var a) && a._State == (byte)BattleOccupationState.Event));
        map.Callback_ClickStage(Area);
        HeroRequestUI request = (HeroRequestUI)GameMgr.UI.Get("UIHeroRequest");
        Assert.True(Run(() => request.IsOpen()));
        request.Callback_HeroListClick(Hero);
        request.Callback_Start();
        Confirm();                                                               // one box takes the hero off its tower, and the request starts
        Assert.True(Run(() => GameMgr.PcOwn.GetHereRequestInfo(Request)?._State == (byte)HeroRequestState.Processing));
        Assert.Equal(Hero, pc.HeroQuests.Find(q => q.Tid == Request).HeroTid);
    }

    public enum Revival { ByTime, ByTheCampsBoost, ByCashFromTheMainScreen }

    /// <summary>
    /// The attack hero fell in a battle: the main screen's train starts its revival for its level's money; it comes back when
    /// its time is up, or sooner for cash from the hero camp's boost (after a cancel that gave half the money back) or the main
    /// screen's cash train (with too little gold for the revival: the gold held and cash for the rest).
    /// </summary>
    [Theory]
    [InlineData(Revival.ByTime)]
    [InlineData(Revival.ByTheCampsBoost)]
    [InlineData(Revival.ByCashFromTheMainScreen)]
    public void FallenAttackHero_TrainedFromTheMainScreen_IsRevived(Revival way)
    {
        Structure camp = null;
        bool shortOfGold = way == Revival.ByCashFromTheMainScreen;
        Pc pc = EnterVillage(p => { p.AttackHeroTid = Hero; p.Heroes[0].State = (byte)HeroState.Dead; camp = p.Structures.Find(s => s.Tid == HeroCamp); if (shortOfGold) p.Money[0] = 40; });
        Hero hero = pc.Heroes[0];
        TableObjectLvStatData level = GameMgr.TableObjectLvStat.Get(Hero + 1);
        ulong gold = pc.Money[0];
        ulong[] money = (ulong[])pc.Money.Clone();
        uint cash = pc.Account.Cash;
        Assert.True(Run(() => GameMgr.PcOwn.m_AtkHeroInfo?._State == (byte)HeroState.Dead));
        Assert.Null(GameMgr.PcOwn.GetHeroCampStructure().m_HeroCreature);                      // no hero stands on its camp

        void Train()
        {
            GameMgr.ProcGame.m_MainUI.Callback_Train_Click();
            Confirm();                                                           // the reinforcement box's OK
            if (shortOfGold) Confirm();                                          // the buy-resource box's OK
            Assert.True(Run(() => GameMgr.PcOwn.m_AtkHeroInfo._State == (byte)HeroState.Revival && GameMgr.PcOwn.m_AtkHeroInfo._RevivalTime > 0));
            Assert.Equal(((byte)HeroState.Revival, gold - System.Math.Min(gold, level.ReqMoney[0])), (hero.State, pc.Money[0]));
        }
        Train();
        if (way == Revival.ByTime)
        {   // the selected camp's bar shows the revival: it fills as its time counts down
            Assert.True(GameMgr.PcOwn.GetStructure(camp.Id, out StructureBase b));
            GameMgr.ObjectSelector.Select(b);
            UISprite bar = b.m_StructureHUD.m_refSelectBuildBar;
            UILabel time = b.m_StructureHUD.m_refSelectBuildTimeLabel;
            string shown = time.text;
            Assert.True(Run(() => bar.fillAmount > 0 && time.text != shown, 3));
            (float, string) first = (bar.fillAmount, time.text);
            Assert.True(Run(() => bar.fillAmount > first.Item1 && time.text != first.Item2, 3));
        }
        if (shortOfGold) Assert.Equal(cash - StructureArea.MoneyCash(m_Server.World, new[] { level.ReqMoney[0] - gold, 0ul, 0ul }), pc.Account.Cash);
        if (way == Revival.ByTheCampsBoost)
        {
            Touch(camp, "CancelBtn");                                            // the reviving camp's menu: half the money comes back, as the box tells
            Confirm();
            Assert.True(Run(() => GameMgr.PcOwn.m_AtkHeroInfo._State == (byte)HeroState.Dead));
            ulong[] left = money.Select((m, i) => m - level.ReqMoney[i] + level.ReqMoney[i] / 2).ToArray();
            Assert.Equal(left, pc.Money);
            Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney.SequenceEqual(left)));                // the client's counters too
            Assert.True(Shown($"+{level.ReqMoney[0] / 2} gold") && Shown($"+{level.ReqMoney[1] / 2} wood"));   // and its icons show that
            gold = left[0];
            Train();
            Touch(camp, "BoostBtn");
            Confirm();
        }
        else if (way == Revival.ByCashFromTheMainScreen)
        {
            GameMgr.ProcGame.m_MainUI.Callback_TrainBoost_Click();
            Confirm();
        }

        Assert.True(Run(() => GameMgr.PcOwn.m_AtkHeroInfo._State == 0, way == Revival.ByTime ? level.BuildTime + 5 : level.BuildTime / 2));
        Assert.Equal(0, hero.State);
        Assert.Equal(way == Revival.ByTime, cash == pc.Account.Cash);
        Assert.True(Run(() => GameMgr.PcOwn.GetHeroCampStructure().m_HeroCreature != null));   // it stands on its camp again
    }

    [Fact]
    public void AHeroLevelUpEndingWhileTheUserIsOnAFullScreen_IsToldByANotice()
    {
        Structure hall = null;
        Pc pc = EnterVillage(p => { p.Structures[0].Lv = 2; hall = Add(p, HeroHall, 2, 4, 4); p.Rune[0] = 50; });   // its race's hero at level 1
        HeroListUI list = Act<HeroListUI>(hall, "UIHeroList");
        list.Callback_HeroListClick(Slot(Hero));
        list.Callback_HeroLevelUpClick();                                         // for fire runes, in its time
        Assert.True(Run(() => hall.JobType == (byte)StructureJobType.HeroLvUp));
        Assert.True(Run(() => GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.UpgradeHero)));   // the "level up done" push

        Assert.True(Run(() => GameMgr.PcOwn.GetStructure(hall.Id, out StructureBase b) && b.IsWorking()));     // the client counts it: the working menu
        Touch(hall, "CancelBtn");                                                 // cancelled: half the runes come back, as the box tells, the hall keeps no job
        Confirm();
        string rune = GameMgr.Icon.GetResourceSpriteName(IconResourceKind.RuneFire);
        Assert.True(Run(() => GameMgr.ProcGame.m_MainUI.GetComponentsInChildren<UISprite>().Any(i => i.name == "IconTemplete(Clone)" && i.spriteName == rune)));   // the reply's rune icons fly to the counter
        Assert.False(GameMgr.PcOwn.IsStructureJobInfo(hall.Id));
        uint paid = GameMgr.TableObjectLvStat.Get(Hero + 2).ReqRune, left = 50 - paid + paid / 2;
        Assert.Equal((0, left, left), (hall.JobType, GameMgr.PcOwn.CurrentRune[0], pc.Rune[0]));
        list = Act<HeroListUI>(hall, "UIHeroList");                               // a new one starts
        list.Callback_HeroListClick(Slot(Hero));
        list.Callback_HeroLevelUpClick();
        Assert.True(Run(() => hall.JobType == (byte)StructureJobType.HeroLvUp));
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleVersus();                   // meanwhile on the versus map, a full screen: the hall is out of sight
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleVersus").IsOpen()));

        string notice = UIMgr.GetString("MSG_LEVELUP_COMPLETE", 2u, UIMgr.GetString(GameMgr.TableObject.Get(Hero).Name));
        Assert.True(Run(() => Field<System.Collections.Generic.List<NoticeMessageUI>>(GameMgr.Message, "m_NoticeMessageList").Exists(n => Field<UILabel>(n, "m_Text").text == notice),
            GameMgr.TableObjectLvStat.Get(Hero + 2).UpgradeTime + 10));
        Assert.Equal(2, pc.Heroes.Find(h => h.Tid == Hero).Lv);
        Assert.False(GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.UpgradeHero));   // taken back at the end
    }

    [Fact]
    public void HeroRequest_StartedFromItsScreen_PaysItsRewardWhenDone()
    {
        foreach (int option in new[] { ServerContents.HERO_SKILL_UPGRADE, 345, (int)ContentsSwitchType.HeroRequest }) m_Server.World.ContentsOptions[option] = 1;
        m_Server.World.ContentsSwitches[(uint)ContentsSwitchType.HeroRequest] = true;
        Pc pc = EnterVillage(p => p.Heroes.Find(h => h.Tid == Hero).Lv = 3);         // its race's hero, above the recommended level 2: a great success
        Assert.True(Run(() => GameMgr.PcOwn.GetHereRequestInfo(Request) != null));    // offered with the village
        HeroRequestUI screen = (HeroRequestUI)GameMgr.UI.Get("UIHeroRequest");
        ulong[] money = (ulong[])pc.Money.Clone();

        GameMgr.Network.SendHeroRequestEx(ServerType.GLOBAL_MIDDLE, Request);          // as the occupation map's request mark asks
        Assert.True(Run(() => screen.IsOpen()));
        screen.Callback_HeroListClick(Hero);
        screen.Callback_Start();
        Assert.True(Run(() => GameMgr.PcOwn.GetHereRequestInfo(Request)._State == (byte)HeroRequestState.Processing));
        ulong cost = GameMgr.TableHeroRequest.Get(Request).CostGold;
        Assert.Equal(money[0] - cost, pc.Money[0]);

        lock (m_Server.World.Lock) pc.HeroQuests[0].End = System.DateTime.UtcNow;    // its time is up
        GameMgr.Network.SendHeroRequestEx(ServerType.GLOBAL_MIDDLE, Request);
        Assert.True(Run(() => screen.IsOpen() && Field<HeroRequest>(screen, "m_RequestInfo")._State == (byte)HeroRequestState.Result));
        screen.Callback_Type();                                                        // reveal the rewards and take them

        Assert.True(Run(() => GameMgr.PcOwn.GetHereRequestInfo(Request) == null));
        Assert.Equal(new[] { money[0] + cost, money[1] + cost, money[2] + cost }, pc.Money);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[2] == pc.Money[2]));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void AncientTowerLab_MakesATowerFromAncientItems(byte race)
    {
        m_Server.World.ContentsOptions[ServerContents.ANCIENT_TOWER_LAB] = 1;
        uint raceLab = Lab + (race - 1u) * 100000, raceTower = Tower + (race - 1u) * 100000;   // the race's rows step by 100000
        Structure lab = null;
        Pc pc = EnterVillage(p => { lab = Add(p, raceLab, 1, 4, 4); p.AncientItem[0] = 5; p.Tutorials.UnionWith(new uint[] { 1, 2 }); }, race);   // past the Undead greeting
        AncientTowerLabUI screen = Act<AncientTowerLabUI>(lab, "UIAncientTowerLab");
        Assert.True(screen.IsOpen());

        TableObjectLvStatData level1 = GameMgr.TableObjectLvStat.Get(raceTower + 1);
        screen.Callback_ClickedDetailSlot(level1);                                   // the tower's level-1 row in the lab's list
        Assert.True(Run(() => GameMgr.PcOwn.CurrentAncientItem[0] == 5 - level1.ReqAncientItem[0]));

        Structure tower = null;                                                       // the client finishes the job when its time is up
        Assert.True(Run(() => (tower = pc.Structures.Find(x => x.Tid == raceTower)) != null, level1.BuildTime + 10));
        Assert.Equal((ArmyArea.InvisibleFlag, lab.Tid, lab.Id), (tower.StateFlag, tower.ParentTid, tower.ParentId));
        Assert.Equal(0, lab.JobType);

        // The lab offers it; its screen's set button puts it in build mode, and the build is confirmed where it stands.
        Assert.True(Run(() => { GameMgr.PcOwn.GetCanArrangeAncientTowerID(lab.Id, raceLab, out ushort id, out _); return id == tower.Id; }));
        screen.Close();
        GameMgr.Build.SetLastBuiltPos(10, 10);
        screen = Act<AncientTowerLabUI>(lab, "UIAncientTowerLab");
        int frames = 0;
        Assert.True(Run(() => ++frames > 4));        // the screen loads the tower's preview before the tap
        screen.Callback_ClickedTowerSet();
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        GameMgr.Build.CheckBuildStructure();
        StructureBase placed = null;
        Assert.True(Run(() => tower.StateFlag == 0 && GameMgr.PcOwn.GetStructure(tower.Id, out placed) && !placed.IsInvisibleState));
        Assert.Equal((placed.m_StructureInfo._IdxX, placed.m_StructureInfo._IdxZ), (tower.X, tower.Z));
        Assert.InRange(placed.m_StructureInfo._DeletedRemainSec, 1u, level1.Output);   // the keep time the lab started runs on
        Assert.Empty(GameMgr.PcOwn.m_InvisibleStructureList);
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

    [Fact]
    public void HeroHireAndLevelUp_WithoutTheirPrice_AreRefused()
    {
        Structure hall = null;
        Pc pc = EnterVillage(p => { hall = Add(p, HeroHall, 3, 4, 4); p.Money[0] = 100; p.Heroes.Clear(); p.MainHeroTid = 0; });   // its race's hero not yet hired

        GameMgr.Network.SendHeroBuy(NetType.NT_GAME, Hero, false);            // 500 gold asked, 100 held
        Assert.False(Run(() => GameMgr.PcOwn.GetHeroInfo(Hero)?._Lv == 1, 3));
        Assert.DoesNotContain(pc.Heroes, h => h.Lv > 0);
        Assert.Equal(100ul, pc.Money[0]);

        lock (m_Server.World.Lock) pc.Heroes.Add(new Hero { Tid = Hero, Lv = 1 });
        GameMgr.Network.SendStructureJobUpdate(NetType.NT_GAME, hall.Id, (byte)StructureJobType.HeroLvUp, (byte)StructureJobState.Start,
            Hero, 2, (byte)CashUseFlag.FlagTime);                              // level 2 costs fire runes: none held
        Assert.False(Run(() => pc.Heroes[0].Lv == 2 || hall.JobType != 0, 3));
    }

    [Fact]
    public void UnitTraining_FromTheCampsScreen_BringsEachUnitAsItsOwnTimeIsUp()
    {
        const uint Camp = 63100;
        Structure camp = null;
        Pc pc = EnterVillage(p => { camp = Add(p, Camp, 1, 0, 0); camp.StorageTid = Soldier; camp.StorageCnt = 18; });   // room for two more
        uint unit = GameMgr.TableObjectLvStat.Get(Soldier + 1).BuildTime;
        ulong[] money = (ulong[])pc.Money.Clone(), cost = GameMgr.TableObjectLvStat.Get(Soldier + 1).ReqMoney.ToArray();
        CreatureListUI screen = Act<CreatureListUI>(camp, "UICreatureList");
        screen.Callback_CreatureListClick(Slot(Soldier));                         // two, cancelled from the camp's menu: half of the two's cost comes back, as the box tells
        Assert.True(Run(() => GameMgr.PcOwn.GetStructure(camp.Id, out StructureBase b) && b.IsWorking()));
        Touch(camp, "CancelBtn");
        Confirm();
        Assert.True(Run(() => camp.JobType == 0 && !GameMgr.PcOwn.IsStructureJobInfo(camp.Id)));
        Assert.Equal(new[] { money[0] - cost[0], money[1] - cost[1], money[2] }, pc.Money);
        Assert.True(Shown($"+{cost[0]} gold") && Shown($"+{cost[1]} wood"));     // and its icons show that

        screen = Act<CreatureListUI>(camp, "UICreatureList");
        screen.Callback_CreatureListClick(Slot(Soldier));
        Assert.True(Run(() => camp.JobCnt == 2));
        Assert.True(Run(() => GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.TrainUnit)));   // the "units ready" push

        Assert.True(Run(() => camp.StorageCnt == 19 && GameMgr.PcOwn.GetStructureStorage(camp.Id).m_Storage._Cnt == 19, unit + 5));
        Assert.Equal(1u, camp.JobCnt);                                            // the second trains on
        Assert.True(Run(() => GameMgr.PcOwn.GetStructureJobInfo(camp.Id, out JobInfo job) && job.m_StructureJob._Cnt == 1));   // the rest's job is told
        Assert.False(Run(() => !GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.TrainUnit), 1));   // the push waits for it
        Assert.True(Run(() => camp.StorageCnt == 20 && GameMgr.PcOwn.GetStructureStorage(camp.Id).m_Storage._Cnt == 20, unit + 5));
        Assert.Equal(0, camp.JobType);
        Assert.False(GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.PushNormalKind.TrainUnit));   // taken back at the end
    }
}
