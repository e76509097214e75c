// Battles beside the versus fight: rankings, defence, occupation, guild war and guild raid, each reached from
// its own button and screen, fought by the units the player drops until the code fells the hall, and the reward boxes
// the modes earn collected from the village; against the game server stand-in.
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class BattleModesTests : WorldFixture
{
    const uint Cannon = 64000, Camp = 63100, Soldier = 10100, GuildCastle = 70000;
    const ushort OccupationBox = 42000, LeagueBox = 42001, GuildWarBox = 42002, GuildRaidBox = 42003;
    /// <summary>The raid's time in its test: room for its fight, then it ends.</summary>
    const uint RaidSec = 70;

    /// <summary>A screen's private state (field or property), read as its own code keeps it.</summary>
    static T Member<T>(object o, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        FieldInfo f = o.GetType().GetField(name, flags);
        return (T)(f != null ? f.GetValue(o) : o.GetType().GetProperty(name, flags).GetValue(o));
    }

    /// <summary>A village with a hero camp, a camp of soldiers and a guild castle.</summary>
    Pc EnterWithArmy(System.Action<Pc> setup = null)
    {
        return EnterVillage(p =>
        {
            Add(p, GuildCastle, 1, 20, 20);
            Structure camp = Add(p, Camp, 1, 4, 4); camp.StorageTid = Soldier; camp.StorageCnt = 5;
            setup?.Invoke(p);
        });
    }

    /// <summary>The scouted target fought from the scout screen (the units of the first <paramref name="slots"/>, then <paramref name="fighting"/>) until they fell its hall; back from the result screen; the server's record.</summary>
    BattleRecord FightScouted(ushort hallId, Pc pc, int slots = int.MaxValue, System.Action fighting = null)
    {
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && !GameMgr.Loading.IsClosed(), 30));
        Assert.True(Fight(hallId, fighting: fighting, slots: slots));
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleResult").IsOpen(), 30));
        ((BattleResultUI)GameMgr.UI.Get("UIBattleResult")).Callback_ReturnClick();
        Assert.True(Run(() => GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode)));
        return BattlesArea.Of(m_Server.World).History.Last(b => b.AtkNo == pc.No);
    }

    /// <summary>The reward box appears in the village; a tap opens its screen, whose button <paramref name="take"/> collects it, and the box goes.</summary>
    void Collect(ushort box, System.Action<RewardBoxUI> take)
    {
        StructureBase reward = null;
        Assert.True(Run(() => GameMgr.PcOwn.GetStructure(box, out reward)));
        GameMgr.ObjectSelector.Select(reward);
        Assert.True(Run(() => GameMgr.UI.Get("UIRewardBox").IsOpen()));
        take((RewardBoxUI)GameMgr.UI.Get("UIRewardBox"));
        Assert.True(Run(() => !GameMgr.PcOwn.GetStructure(box, out reward)));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void RankingScreen_ListsLeagueAndPcsByTrophies_TheLeaguesDailyBoxPays(byte race)
    {
        Pc top = OtherPc("member:top", 2, "Top"); top.Trophy[0] = 900;
        Pc low = OtherPc("member:low", 3, "Low"); low.Trophy[0] = 5;
        Pc pc = EnterVillage(p => { p.Trophy[0] = 420; p.Rank = 1; p.Tutorials.UnionWith(new uint[] { 1, 2 }); }, race);   // past the Undead greeting; each race's league box (GlobalValue.s_VersusRankRewardTID)
        ulong gold = pc.Money[0];

        BattleRankingUI ranking = (BattleRankingUI)GameMgr.UI.Get("UIBattleRanking");
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleRanking();            // the rank info tab: league and season
        Assert.True(Run(() => GameMgr.PcOwn.m_MyRankingPcInfos.Any(i => i._PcNo == pc.No)));
        ranking.Callback_TabChange((ushort)BattleRankingUI.RankingType.UserRanking);
        Assert.True(Run(() => GameMgr.PcOwn.m_RankingPcInfos.Count == 3));
        Assert.Equal(new[] { top.No, pc.No, low.No }, GameMgr.PcOwn.m_RankingPcInfos.Select(i => i._PcNo));
        Assert.Equal(900, GameMgr.PcOwn.m_RankingPcInfos[0]._Trophy);
        GameMgr.UI.Get("UIBattleRanking").Close();

        Collect(LeagueBox, box => box.Callback_ClickPvP_OK());              // the rank's daily reward waits in the league box
        Assert.Equal(gold + 500, pc.Money[0]);                               // the rank's reward row
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0]));
    }

    [Fact]
    public void DefenceRound_FromTheAlarmTap_WaveLandsAndTheCannonFires_HallStandsAndATryIsUsed()
    {
        Pc pc = EnterVillage(p => Add(p, Cannon, 1, 17, 20));
        ulong gold = pc.Money[0];
        CreatureBase alarm = null;                                           // the defence event told at login walks in its alarm creature
        Assert.True(Run(() => GameMgr.PcOwn.GetCreature((ushort)CreatureType.DefenceScout, out alarm)));
        Assert.IsType<CreatureBattleAlarm>(alarm);
        GameMgr.ObjectSelector.Select(alarm);                                 // the tap asks for the round and opens its screen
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

    [Fact]
    public void OccupationArea_TappedOnTheMapScoutedAndWon_IsOccupied_ItsRewardCollectedFromTheBox()
    {
        const uint Area = 1;
        Pc pc = EnterWithArmy();
        ulong gold = pc.Money[0];
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleOccupation();          // the main screen's occupation button opens the map
        BattleOccupationUI map = (BattleOccupationUI)GameMgr.UI.Get("UIBattleOccupation");
        Assert.True(Run(() => map.IsOpen() && GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(Area, out var a) && a._State == (byte)BattleOccupationState.Open));
        map.Callback_ClickStage(Area);                                       // the area's window offers scout and attack
        BattleOccupationUI_InfoWindow info = Member<BattleOccupationUI_InfoWindow>(map, "m_InfoWindow");
        Assert.True(info.IsActive);
        info.Callback_SW_Select_ClickScout();

        BattleRecord rec = FightScouted(1, pc);
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Equal(BattleOccupationState.Occupation, BattleModesArea.OccupiedBy(pc)[Area]);
        Assert.True(Run(() => GameMgr.PcOwn.m_BattleOccupationInfoDic[Area]._State == (byte)BattleOccupationState.Event));   // ours, holding a hero request
        Assert.Equal(gold, pc.Money[0]);                                     // the area's reward waits in the occupation box
        Collect(OccupationBox, box => box.Callback_ClickPvP_OK());
        Assert.Equal(gold + 500, pc.Money[0]);                               // the area's reward row
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0]));
    }

    [Fact]
    public void HeroRequest_OnAnOccupiedArea_OpensFromTheMapTap()
    {
        const uint Area = 1, Hero = 12000;
        EnterVillage(p => { p.Heroes.Add(new Hero { Tid = Hero }); BattleModesArea.OccupiedBy(p)[Area] = BattleOccupationState.Occupation; });
        Assert.True(Run(() => GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Count > 0));          // offered with the village
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleOccupation();
        BattleOccupationUI map = (BattleOccupationUI)GameMgr.UI.Get("UIBattleOccupation");
        Assert.True(Run(() => map.IsOpen() && GameMgr.PcOwn.m_BattleOccupationInfoDic[Area]._State == (byte)BattleOccupationState.Event));   // the area holds it
        map.Callback_ClickStage(Area);
        Assert.True(Run(() => GameMgr.UI.Get("UIHeroRequest").IsOpen()));
    }

    [Fact]
    public void GuildWar_AppliedForFromTheWarScreen_CancelledAndAppliedAgain_EnemyMemberTappedScoutedAndAttacked_ScoresWarPoints_TheWarEndsAtItsTime_ABattleOverItsEndScoresNothing_ItsBoxCollected()
    {
        Pc foe = OtherPc("member:foe", 2, "Foe"), foe2 = OtherPc("member:foe2", 2, "Foe2"), late = OtherPc("member:late", 2, "Late");
        Guild theirs = Social.Of(m_Server.World).Create(foe, "Theirs");
        theirs.Members[foe2.No] = theirs.Members[late.No] = (byte)GuildMemberGrade.Member;
        Pc mate = OtherPc("member:mate", 3, "Mate");
        Guild ours = null;
        GuildBattles battles = GuildBattles.Of(m_Server.World);
        Pc pc = EnterWithArmy(p =>
        {
            ours = Social.Of(m_Server.World).Create(p, "Ours"); ours.Members[mate.No] = (byte)GuildMemberGrade.Member;
            Structure camp = Add(p, Camp, 1, 4, 10); camp.StorageTid = Soldier; camp.StorageCnt = 5;   // a second camp's soldiers for a second attack
        });
        ulong gold = pc.Money[0];
        int trophy = pc.Trophy[0];
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleGuildWar();            // no war yet: the apply form lists the members
        GuildWarRequestUI request = (GuildWarRequestUI)GameMgr.UI.Get("UIGuildWarRequest");
        var members = Member<GridPool<GuildWarRequestUI.GuildMemberFrame>>(request, "m_GridPoolGuildMember");
        Assert.True(Run(() => request.IsOpen() && members.GetFrameByIndex(1) != null));
        for (int i = 0; i < 2; i++) request.Callback_MemberRequestChange(members.GetFrameByIndex(i).m_Data.gameObject);   // both take part
        request.Callback_GuildWarRequest();
        Assert.True(Run(() => GameMgr.Guild.GuildWarState == GuildWarStateType.Seek && Member<UnityEngine.GameObject>(request, "m_SearchPopup").activeSelf));   // no rival yet: ours seeks
        request.Callback_RequestCancel();                                    // the search popup's cancel, and its OK
        Confirm();
        Assert.True(Run(() => GameMgr.Guild.GuildWarState == GuildWarStateType.None && !request.IsOpen()));
        Assert.False(battles.Applied.ContainsKey(ours.No));                  // the application is taken back
        lock (m_Server.World.Lock) battles.Applied[theirs.No] = new[] { foe.No, foe2.No, late.No };    // the other guild seeks a war
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleGuildWar();            // the apply form again, its members listed anew
        Assert.True(Run(() => request.IsOpen() && Member<byte>(request, "m_TotalRequestCount") == 0 && members.GetFrameByIndex(1) != null));
        for (int i = 0; i < 2; i++) request.Callback_MemberRequestChange(members.GetFrameByIndex(i).m_Data.gameObject);
        request.Callback_GuildWarRequest();
        Assert.True(Run(() => GameMgr.Guild.GuildWarState == GuildWarStateType.Battle));   // matched with the guild that seeks
        GuildWar war = battles.Wars[ours.No];
        Assert.Equal(new[] { pc.No, mate.No }.OrderBy(n => n), war.Roster(ours.No).OrderBy(n => n));
        request.Callback_SerachPopupClose();

        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleGuildWar();            // the main screen's war button asks for the field
        BattleGuildWarUI field = (BattleGuildWarUI)GameMgr.UI.Get("UIBattleGuildWar");
        Assert.True(Run(() => field.IsOpen()));
        Assert.Equal(2, GameMgr.Guild.GuildWarMemberCntPerGuild);           // two a side: the smaller guild's count
        Assert.Equal(new[] { foe.No, foe2.No }, GameMgr.Guild.m_GuildWarEnemyMembers.OrderBy(n => n));
        field.Callback_ClickCloneGuildPc(foe.No);                            // the enemy member's window
        Assert.True(Run(() => Member<long>(field, "SelectedPcNo") == foe.No));
        field.Callback_ClickSubWindowScoutBtn();

        BattleRecord rec = FightScouted(foe.Structures[0].Id, pc, 1);       // one camp's soldiers
        Assert.False(GameMgr.Message.IsActivatedMessageBox(), "a message box is left open (the ready's battle type unknown)");
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Equal(BattlesArea.WarPointsPerRate, GuildBattles.Of(m_Server.World).WarPoints(ours.No));
        Assert.Equal(trophy, pc.Trophy[0]);
        Assert.True(Run(() => GameMgr.Guild.GetGuildWarMember(foe.No)._DestroyRate == 1f && GameMgr.Guild.GetGuildWarMember(pc.No)._AttackRemainCnt == GuildWar.AttacksPerMember - 1));
        field.Callback_ClickCloneGuildPc(pc.No);                             // our member's window lists the attack
        Assert.True(Run(() => Member<long>(field, "SelectedPcNo") == pc.No));
        Assert.Equal("Foe", Member<UILabel[]>(field, "m_POPIEnemyPcNameLabel")[0].text);

        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleRanking();              // the guild war ranking lists the points
        ((BattleRankingUI)GameMgr.UI.Get("UIBattleRanking")).Callback_TabChange((ushort)BattleRankingUI.RankingType.GuildWarRanking);
        Assert.True(Run(() => GameMgr.PcOwn.m_RankingGuildInfos[(int)RankingGuildType.GuildWar]?.FirstOrDefault()?._Guild._GuildNo == ours.No));
        Assert.Equal(BattlesArea.WarPointsPerRate, GameMgr.PcOwn.m_RankingGuildInfos[(int)RankingGuildType.GuildWar][0]._Value);
        GameMgr.UI.Get("UIBattleRanking").Close();

        Assert.True(Run(() => field.IsOpen() && !GameMgr.Loading.IsClosed()));   // back on the war's field, the doors open
        field.Callback_ClickCloneGuildPc(foe2.No);                           // a second attack, begun before the war's time is up
        Assert.True(Run(() => Member<long>(field, "SelectedPcNo") == foe2.No));
        field.Callback_ClickSubWindowScoutBtn();
        rec = FightScouted(foe2.Structures[0].Id, pc, fighting: () => { lock (m_Server.World.Lock) war.End = System.DateTime.UtcNow; });   // its time is up as the units land
        Assert.Equal(foe2.No, rec.DefNo);
        Assert.Equal(BattlesArea.WarPointsPerRate, GuildBattles.Of(m_Server.World).WarPoints(ours.No));   // judged after the end: the points stand
        Assert.Equal(BattlesArea.WarPointsPerRate, war.Points(ours.No));
        Assert.True(Run(() => GameMgr.Guild.GuildWarState == GuildWarStateType.None));   // the war's time is up: ours won, the war is over
        Collect(GuildWarBox, box => box.Callback_OK());
        Assert.Equal(gold + 500, pc.Money[0]);                               // the war's reward row
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleGuildWar();            // the war button opens the apply form again
        Assert.True(Run(() => request.IsOpen() && Member<UnityEngine.GameObject>(request, "m_Request").activeSelf));
    }

    [Fact]
    public void GuildRaid_StartedByTheMaster_CampMemoAndMarksKept_CampScoutedAndDestroyed_ScoresForTheGuild_EndsAtItsTime_ItsShareCollectedFromTheBox()
    {
        const uint RaidCamp = 11;
        Guild guild = null;
        GuildBattles.Of(m_Server.World).RaidSec = RaidSec;
        Pc pc = EnterWithArmy(p => guild = Social.Of(m_Server.World).Create(p, "Raiders"));
        ulong gold = pc.Money[0];
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleGuildRaid();           // no raid yet: the master picks one
        GuildRaidRequestUI request = (GuildRaidRequestUI)GameMgr.UI.Get("UIGuildRaidRequest");
        Assert.True(Run(() => request.IsOpen()));
        request.Callback_ClickRaidFrame(1);
        request.Callback_ClickBtnRaid();
        Assert.True(Run(() => GameMgr.Guild.CurGuildRaidState == GuildRaidState.Open));

        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleGuildRaid();           // the raid's field
        BattleGuildRaidUI raid = (BattleGuildRaidUI)GameMgr.UI.Get("UIBattleGuildRaid");
        Assert.True(Run(() => raid.IsOpen() && GameMgr.Guild.GuildRaidFieldInfo != null));
        Assert.Equal(RaidCamp, GameMgr.Guild.GuildRaidFieldInfo._Base[0]._Tid);
        Assert.True(Run(() => { raid.Callback_SelectObject(RaidCamp); return raid.RaidStagePopupTID == RaidCamp; }));   // taps take once the field's opening has played
        object popup = Member<object>(raid, "m_RaidStagePopup");
        UIInput memo = Member<UIInput>(popup, "m_Input");
        memo.value = "Hall first";
        raid.Callback_RSP_SubmitMemo(memo);                                  // the camp's memo, written in its window
        Assert.True(Run(() => Member<UILabel>(popup, "m_Memo").text == "Hall first"));   // the server's copy, asked again once it took it
        GuildRaid state = GuildBattles.Of(m_Server.World).Raids[guild.No];
        Assert.Equal(pc.Name, state.Bases[0].MemoBy);
        raid.Callback_RSP_Scout();
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && !GameMgr.Loading.IsClosed(), 30));
        BattleUI ui = GameMgr.ProcGame.m_BattleUI;
        ui.Callback_ClickGuildRaidMemoBtn();                                 // the scout view's memo button shows it
        Assert.True(Run(() => Member<UnityEngine.Transform>(Member<object>(ui, "m_BattleScoutUI"), "m_GuildRaidMemoPopup").gameObject.activeSelf));
        ui.Callback_ClickGuildRaidFlagPanelBtn();                            // the flags: a touch on the hall marks it
        Assert.True(GameMgr.PcOther.GetStructure(1, out StructureBase hall));
        GameMgr.ObjectSelector.Select(hall);
        ui.Callback_Scout_Back();                                            // leaving the scout keeps the marks
        Assert.True(Run(() => GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode) && state.Bases[0].Marks.Contains((1, 1))));
        Assert.True(Run(() => raid.IsOpen() && GameMgr.Guild.GuildRaidFieldInfo != null && !GameMgr.Loading.IsClosed()));   // back on the raid's field, the doors open: scouted again, the camp shows the marks
        Assert.True(Run(() => { raid.Callback_SelectObject(RaidCamp); return raid.RaidStagePopupTID == RaidCamp; }));
        raid.Callback_RSP_Scout();
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout && GameMgr.PcOther.GetStructure(1, out hall)
            && hall.m_StructureHUD.m_StructureFlagLabel.text == "1", 30));

        BattleRecord rec = FightScouted(1, pc);
        Assert.Equal((byte)BattleResultType.Victory, rec.Result);
        Assert.Equal(GuildRaidBaseState.Destroyed, state.Bases[0].State);
        Assert.Equal(BattlesArea.RaidPointsPerStructure, GuildBattles.Of(m_Server.World).RaidScore(guild.No));
        Assert.Equal(1, state.Attacks[pc.No]);                                // one of its attacks used
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleRanking();              // the guild raid ranking lists the score
        ((BattleRankingUI)GameMgr.UI.Get("UIBattleRanking")).Callback_TabChange((ushort)BattleRankingUI.RankingType.GuildRaidRanking);
        Assert.True(Run(() => GameMgr.PcOwn.m_RankingGuildInfos[(int)RankingGuildType.GuildRaid]?.FirstOrDefault()?._Guild._GuildNo == guild.No));
        Assert.Equal(BattlesArea.RaidPointsPerStructure, GameMgr.PcOwn.m_RankingGuildInfos[(int)RankingGuildType.GuildRaid][0]._Value);
        GameMgr.UI.Get("UIBattleRanking").Close();

        Assert.True(Run(() => GameMgr.Guild.CurGuildRaidState == GuildRaidState.Close, RaidSec));   // the raid's time is up
        Assert.Equal(gold, pc.Money[0]);
        Collect(GuildRaidBox, box => box.Callback_ClickGuildRaidSelectBtn(0));    // the gold row: the raid's reward and all the contribution
        Assert.Equal(gold + 1000, pc.Money[0]);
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
