// Social: chat in the whole and guild channels, a visit from a chat line, a guild created, mail received; another
// player's guild searched and joined with its members, army given and asked for, history, buff, a friendly battle
// offered, viewed and taken back; the guild, its castle units and the running events sent again at the next login; the
// own guild's points, medals, recommended guilds and join queue, and units a mate gives reaching the castle; then the
// checks the screens make on what the player enters (lengths, banned words).
using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("Player")]
public class SocialTests : ScreenTestBase
{
    [Fact]
    public void ChatGuildAndMail_SentFromTheScreensAndShownOnReply()
    {
        Pc pc = null;
        Assert.True(EnterVillage(p =>
        {
            pc = p;
            p.Structures[0].Lv = 2;                                       // its hall opens the versus screen
            m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2001", out _), 1, "Ally");
        }));
        ChatUI chat = Screen<ChatUI>("UIChat");

        Field<UIInput>(chat, "m_ChatInput").value = "hello village";
        chat.Callback_WholeChatEnterBtnClicked();
        Assert.True(Run(() => Field<Dictionary<uint, ChatData>>(chat, "m_WholeChatDataDic").Values.Any(d => d._Message == "hello village")));
        for (int i = 0; i < 200; i++)                                     // two hundred lines, then a dropped connection empties the whole chat
        {
            Field<UIInput>(chat, "m_ChatInput").value = "line " + i;
            chat.Callback_WholeChatEnterBtnClicked();
        }
        Assert.True(Run(() => Field<Dictionary<uint, ChatData>>(chat, "m_WholeChatDataDic").Values.Any(d => d._Message == "line 199")));
        chat.OnDisconnected();
        foreach (string line in new[] { "back again", "still here" })     // the lines said after it all stay
        {
            Field<UIInput>(chat, "m_ChatInput").value = line;
            chat.Callback_WholeChatEnterBtnClicked();
        }
        Assert.True(Run(() => Field<Dictionary<uint, ChatData>>(chat, "m_WholeChatDataDic").Values.Count(d => d._Message == "back again" || d._Message == "still here") == 2));

        NetworkMgr allyDevice = OtherDevice(2001);                        // a line of another player's: its menu's visit, from the versus screen, then from the village
        allyDevice.SendChat(Device, (ushort)SystemLanguage.English, "come over");
        Assert.True(Run(() => Field<List<ChatWhloeItem>>(chat, "m_WholeChatItemUIList").Any(i => Field<Dictionary<uint, ChatData>>(chat, "m_WholeChatDataDic")[i.DataIndex]._Message == "come over")));
        ChatWhloeItem allyLine = Field<List<ChatWhloeItem>>(chat, "m_WholeChatItemUIList").Last();
        BattleVersusUI versus = Screen<BattleVersusUI>("UIBattleVersus");
        GameMgr.ProcGame.m_MainUI.Callback_ClickBattleVersus();
        Assert.True(Run(() => versus.IsOpen()));
        for (int visit = 0; visit < 2; visit++)
        {
            chat.Callback_WholeChatMsgAreaClicked(allyLine);
            chat.Callback_WholeChatContextVisit();
            Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Visit && !GameMgr.Loading.IsClosed(), 30));
            Assert.False(versus.IsOpen());
            GameMgr.ProcGame.m_BattleUI.Callback_Scout_Back();
            Assert.True(Run(() => GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode) && !GameMgr.Loading.IsClosed(), 30));
            Assert.Equal(visit == 0, Run(() => versus.IsOpen(), 2));      // the screen it left is back; none after a visit from the village
            versus.Callback_Back();
        }
        allyDevice.Destroy();

        GuildUI guild = Screen<GuildUI>("UIGuild");
        GameMgr.UI.Open("UIGuild");
        guild.transform.Find("ScreenArea/Contents/ContentArea/CreateGuild/BG/Container/GuildNameInput/Label").GetComponent<UILabel>().text = "Builders";
        guild.Callback_Create_ClickCreateGuild();
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._GuildNo != 0));
        Assert.Equal("Builders", Social.Of(m_Server.World).GuildOf(pc).Name);
        Assert.Equal("Builders", GameMgr.Guild.MyGuildInfoEx._GuildNm);

        Field<UIInput>(chat, "m_GuildChatInput").value = "guild hello";
        chat.Callback_GuildChatEnterBtnClicked();
        Assert.True(Run(() => Field<Dictionary<uint, ChatData>>(chat, "m_GuildChatDataDic").Values.Any(d => d._Message == "guild hello")));

        ulong gold = pc.Money[0];
        Mail mail;
        lock (m_Server.World.Lock)
            mail = Economy.Of(m_Server.World).SendMail(m_Server.ClientsOf(pc.Account).Single(), pc, "Ops", "gift", (byte)RewardType.Money, 0, 50);
        Assert.True(Run(() => GameMgr.PcOwn.m_MailInfoMap.ContainsKey(mail.No)));
        GameMgr.UI.Open("UIMail");                                        // lists the mail
        GameObject slot = new GameObject("MailSlot");
        slot.AddComponent<UI_Data>().m_UInt32 = mail.No;
        Screen<MailUI>("UIMail").Callback_RecieveMail(slot);
        Assert.True(Run(() => !GameMgr.PcOwn.m_MailInfoMap.ContainsKey(mail.No)));
        Assert.DoesNotContain(mail, pc.Mails);
        Assert.Equal(gold + 50, pc.Money[0]);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == gold + 50));   // told to the client
    }

    const int Device = 1;

    /// <summary>Another player's device: the library's session to the server, signed in as a member and in play with its PC of race 1; <paramref name="listen"/> adds its own handlers.</summary>
    NetworkMgr OtherDevice(long memberNo, System.Action<ReceiveBase> listen = null)
    {
        ReceiveBase receive = new ReceiveBase();
        listen?.Invoke(receive);
        bool entered = false;
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcTotalInfoAck, (s, p) => entered = true);
        receive.SetIgnoreChecker(id => false);
        NetworkMgr device = new NetworkMgr();
        device.Connect(Device, "127.0.0.1", m_Server.Port.ToString(), receive);
        Assert.True(Run(() => device.IsConnected(Device)));
        device.SendAccountLogin(Device, 0, "device" + memberNo, "en", "", memberNo);
        device.SendAccountPlayRaceSelect(Device, 1, false);
        Assert.True(Run(() => { device.Update(); return entered; }));
        return device;
    }

    [Fact]
    public void OwnGuild_PointsMedalsRecommendedGuildsAndJoinQueueShown_AndAMatesUnitsReachTheCastle()
    {
        Pc pc = null, ally = null, applicant = null;
        Guild builders = null;
        Structure camp = null;
        Assert.True(EnterVillage(p =>
        {
            pc = p;
            p.Structures.Add(new Structure { Tid = 70000, Id = p.NextStructureId++, X = 10, Z = 10 });   // a guild castle
            Social s = Social.Of(m_Server.World);
            builders = s.Create(p, "Builders");
            builders.JoinType = (byte)GuildJoinType.Manual;
            ally = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2001", out _), 1, "Ally");
            ally.Structures.Add(camp = new Structure { Tid = 63100, Id = ally.NextStructureId++, StorageTid = 10100, StorageCnt = 5 });
            builders.Members[ally.No] = (byte)GuildMemberGrade.Member;
            applicant = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2002", out _), 1, "Applicant");
            s.Create(m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("other", out _), 1, "Founder"), "Hunters").JoinType = (byte)GuildJoinType.Auto;
        }));
        lock (m_Server.World.Lock) { builders.Point = 120; builders.Medal = 30; }    // what the members earned since the login

        GuildUI guild = Screen<GuildUI>("UIGuild");
        GameMgr.UI.Open("UIGuild");                                        // asks for the guild's points and medals
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._Point == 120 && GameMgr.Guild.MyGuildInfoEx._Medal == 30));
        guild.Callback_ChangeMainTab((int)GuildUI.Page.Search);            // the search page starts with guilds to join
        Assert.True(Run(() => GameMgr.Guild.SearchedGuilds?.Count == 1));
        Assert.Equal("Hunters", GameMgr.Guild.SearchedGuilds[0]._GuildNm);

        NetworkMgr applicantDevice = OtherDevice(2002);
        applicantDevice.SendGuildJoin(Device, builders.No);               // Builders screens its members: the request waits
        Assert.True(Run(() => builders.JoinQueue.Contains(applicant.No)));
        guild.Callback_ChangeMainTab((int)GuildUI.Page.Visit);
        guild.Callback_Visit_ClickManagement();                           // the management page lists the requests
        Assert.True(Run(() => GameMgr.Guild.JoinMembers?.SingleOrDefault()?._Name == "Applicant"));
        Assert.False(builders.Members.ContainsKey(applicant.No));

        GuildRequestArmyUI army = Screen<GuildRequestArmyUI>("UIGuildRequestArmy");
        army.Callback_ClickReqBtn();
        MessageBox box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => builders.UnitRequests.ContainsKey(pc.No)));
        Assert.True(Run(() => GameMgr.Guild.ReqArmyRemainTime > 0));      // the next request waits the cool time (contents option 122)
        Assert.Equal(3600, GameMgr.Guild.ArmyCoolTime);
        NetworkMgr allyDevice = OtherDevice(2001);
        allyDevice.SendStructureGuildUnitDonate(Device, pc.No, camp.Id, 10100, 1, 2);    // two soldiers from the ally's camp
        Assert.True(Run(() => GameMgr.Guild.GuildArmyList.Any(u => u._Tid == 10100 && u._Cnt == 2)));   // in the castle, without a new login
        Assert.Equal(2, builders.UnitRequests[pc.No].Curr);

        GameMgr.UI.Open("UIGuildRequestArmy");                             // the castle's screen: its cool time, and a soldier taken out
        Assert.True(Field<GameObject>(army, "m_CoolTimeArea").activeSelf);
        army.Callback_DecreaseUnit(0);
        army.Callback_ClickRemoveOK();
        Assert.True(Run(() => GameMgr.Guild.GuildArmyList.Single()._Cnt == 1));
        Assert.Equal(1, Social.Of(m_Server.World).CastleUnits[pc.No].Single().cnt);

        uint cash = pc.Account.Cash;
        GameMgr.UI.Open("UIGuildRequestArmy");                             // asked again within the cool time: the boost's cash, then the text
        army.Callback_ClickReqBtn();
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => pc.Account.Cash < cash && GameMgr.PcOwn.PcCash == pc.Account.Cash));   // the server takes the time left's cash
        applicantDevice.Destroy();
        allyDevice.Destroy();
    }

    [Fact]
    public void Leader_AnswersJoinRequestsFromTheChat_SetsGradesKicksAndLeaves_ThenDeletesItsOwnGuild()
    {
        Pc pc = null, ally = null, first = null, second = null;
        Guild builders = null;
        Assert.True(EnterVillage(p =>
        {
            pc = p;
            p.Structures.Add(new Structure { Tid = 70000, Id = p.NextStructureId++, X = 10, Z = 10 });   // a guild castle: the member's tabs
            builders = Social.Of(m_Server.World).Create(p, "Builders");
            builders.JoinType = (byte)GuildJoinType.Manual;
            builders.History.Add((System.DateTime.UtcNow, (byte)GuildHistoryType.Create, p, 0));
            ally = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2001", out _), 1, "Ally");
            builders.Members[ally.No] = (byte)GuildMemberGrade.Member;
            first = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2002", out _), 1, "First");
            second = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2003", out _), 1, "Second");
        }));
        bool joined = false, kicked = false;
        GuildJoinResult? answer = null;
        NetworkMgr firstDevice = OtherDevice(2002, r =>
        {
            r.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildJoinAck, (s, p) => joined = !p._Reader.ReadBoolean());
            r.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildKickoutAck, (s, p) => kicked = p._Reader.ReadInt64() == first.No);
        });
        NetworkMgr secondDevice = OtherDevice(2003, r => r.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildJoinQResponseNtf, (s, p) =>
        {
            p._Reader.ReadInt64();
            answer = (GuildJoinResult)p._Reader.ReadByte();
            return true;
        }));
        GuildUI guild = Screen<GuildUI>("UIGuild");
        GameMgr.UI.Open("UIGuild");
        guild.Callback_ChangeMainTab((int)GuildUI.Page.History);
        Assert.True(Run(() => GameMgr.Guild.Histories?.Count == 1));

        ChatUI chat = Screen<ChatUI>("UIChat");                            // the requests reach the leader's guild chat
        Dictionary<long, List<ChatGuildItem>> requests = Field<Dictionary<long, List<ChatGuildItem>>>(chat, "m_JoinReqChatItemList");
        firstDevice.SendGuildJoin(Device, builders.No);
        secondDevice.SendGuildJoin(Device, builders.No);
        Assert.True(Run(() => requests.ContainsKey(first.No) && requests.ContainsKey(second.No)));
        requests[first.No].Single().Callback_GuildJoinAllowBtnClicked();
        Assert.True(Run(() => !requests.ContainsKey(first.No)));
        Assert.True(builders.Members.ContainsKey(first.No));
        Assert.True(Run(() => { firstDevice.Update(); return joined; }));  // told as by a join, which sets its guild
        Assert.True(Run(() => GameMgr.Guild.Histories.Count == 2));       // the join, shown to the members in play
        Assert.Equal(first.No, GameMgr.Guild.Histories[1]._PcNo);
        ChatGuildItem refused = requests[second.No].Single();
        refused.Callback_GuildJoinRejectBtnClicked();
        Assert.True(Run(() => { secondDevice.Update(); return answer == GuildJoinResult.Reject; }));
        Assert.True(Run(() => !Field<GameObject>(refused, "m_SupportReqButtonGroup").activeSelf));   // answered: the line shows the refusal
        Assert.False(builders.Members.ContainsKey(second.No));
        Assert.Empty(builders.JoinQueue);

        guild.Callback_ChangeMainTab((int)GuildUI.Page.Visit);             // the member list: a grade, a kick
        Assert.True(Run(() => GameMgr.Guild.ShowingGuildMembers?.Count == 3));
        guild.Callback_Visit_MakeToElder(ally.No);
        Assert.True(Run(() => GameMgr.Guild.ShowingGuildMembers.Single(m => m._PcNo == ally.No)._Grade == (byte)GuildMemberGrade.Elder));
        Assert.Equal((byte)GuildMemberGrade.Elder, builders.Members[ally.No]);
        guild.Callback_Visit_Kick(first.No);
        Assert.True(Run(() => GameMgr.Guild.ShowingGuildMembers.Count == 2));
        Assert.False(builders.Members.ContainsKey(first.No));
        Assert.True(Run(() => { firstDevice.Update(); return kicked; }));

        guild.Callback_Visit_ClickLeave();                                 // the master leaves: the elder takes the guild
        MessageBox box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._GuildNo == 0));
        Assert.False(builders.Members.ContainsKey(pc.No));
        Assert.Equal((byte)GuildMemberGrade.Master, builders.Members[ally.No]);

        GameMgr.UI.Open("UIGuild");                                        // a guild of its own, left as its last member: deleted
        guild.transform.Find("ScreenArea/Contents/ContentArea/CreateGuild/BG/Container/GuildNameInput/Label").GetComponent<UILabel>().text = "Loners";
        guild.Callback_Create_ClickCreateGuild();
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._GuildNm == "Loners"));
        GameMgr.UI.Open("UIGuild");
        guild.Callback_ChangeMainTab((int)GuildUI.Page.Visit);
        guild.Callback_Visit_ClickLeave();
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._GuildNo == 0));
        Assert.DoesNotContain(Social.Of(m_Server.World).Guilds, g => g.Name == "Loners");
        firstDevice.Destroy();
        secondDevice.Destroy();
    }

    [Fact]
    public void Leader_EditsRenamesAndGivesMedalGifts_AndASharedBattleFillsTheLibrary()
    {
        Pc pc = null, ally = null;
        Guild builders = null;
        BattleRecord battle = null;
        Assert.True(EnterVillage(p =>
        {
            pc = p;
            p.Account.Cash = 500;
            p.Structures.Add(new Structure { Tid = 70000, Id = p.NextStructureId++, X = 10, Z = 10 });   // a guild castle: the member's tabs
            builders = Social.Of(m_Server.World).Create(p, "Builders");
            builders.Medal = 50;
            builders.Emblem[7] = (byte)GuildEmblemType.Nation;              // a national flag for its emblem
            ally = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("member:2001", out _), 1, "Ally");
            builders.Members[ally.No] = (byte)GuildMemberGrade.Member;
            BattlesArea.Book book = BattlesArea.Of(m_Server.World);                // a battle the leader won
            book.History.Add(battle = new BattleRecord { Key = book.NextKey++, Type = (byte)BattleType.VERSUS, AtkNo = p.No, DefNo = ally.No,
                Start = System.DateTime.UtcNow, Started = true, Ended = true, Result = (byte)BattleResultType.Victory });
        }));
        GuildUI guild = Screen<GuildUI>("UIGuild");
        GameMgr.UI.Open("UIGuild");
        guild.Callback_ChangeMainTab((int)GuildUI.Page.Visit);
        guild.Callback_Visit_ClickManagement();
        guild.Callback_Manage_ClickEditEmblem();                           // the flag's own tab is the one to edit
        Transform emblemWnd = guild.transform.Find("ScreenArea/GuildEmblemEditWnd/BG/Content");
        Assert.True(emblemWnd.Find("NationFlag").gameObject.activeSelf);
        Assert.False(emblemWnd.Find("Custom").gameObject.activeSelf);
        guild.Callback_ClickSwapEmblemType();                              // and the parts' tab once swapped to them
        Assert.True(emblemWnd.Find("Custom").gameObject.activeSelf);
        Assert.False(emblemWnd.Find("NationFlag").gameObject.activeSelf);
        guild.Callback_CloseEmblemEditWnd();
        guild.transform.Find("ScreenArea/Contents/ContentArea/ManageGuild/GuildEditBG/GuildDecsInput/Label").GetComponent<UILabel>().text = "We build";
        guild.Callback_Manage_ClickNextJointype();
        guild.Callback_Manage_ClickChangeGuildInfo();
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._Intro == "We build"));
        Assert.Equal("We build", builders.Intro);
        Assert.Equal((byte)GuildJoinType.Auto, builders.JoinType);

        GameMgr.UI.Open("UIGuild");                                        // renamed for the rename's cash (100)
        guild.Callback_ChangeMainTab((int)GuildUI.Page.Visit);
        guild.Callback_Visit_ClickManagement();
        guild.Callback_Manage_ClickBtnChangeGuildName();
        MessageBox box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        Field<UILabel>(box, "m_InputBoxInputLabel").text = "Masons";
        box.Callback_Button1_Click(box.m_Parameters);
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();    // the cash it costs, confirmed
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._GuildNm == "Masons"));
        Assert.Equal("Masons", builders.Name);
        Assert.Equal(400u, pc.Account.Cash);

        GameMgr.Message.CloseMessageBoxUI();                               // the rename's notice
        guild.Callback_Manage_ClickGift1();                                // the first gift: 10 medals, 100 gold to every member
        guild.Callback_Gift_ClickSend();
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._Medal == 40 && GameMgr.PcOwn.m_MailInfoMap.Count > 0));
        Assert.NotEqual(0, GameMgr.Guild.MyGuildInfoEx._MedalGiftTime.dwHighDateTime);
        Assert.Equal(40, builders.Medal);
        Assert.Equal(100u, ally.Mails.Single().GiftValue);

        GameMgr.UI.Open("UIBattleHistory");                                // the won battle shared from its own screen
        Assert.True(Run(() => GameMgr.PcOwn.m_BattleHistoryInfoAtk.TryGetValue(BattleType.VERSUS, out var l) && l.Any(h => h._InfoKey == battle.Key)));
        ((BattleHistoryUI)GameMgr.UI.Get("UIBattleHistory")).Callback_BattleInquiry(battle.Key);
        Assert.True(Run(() => GameMgr.UI.Get("UIBattleLibrary").IsOpen()));
        ((BattleLibraryUI)GameMgr.UI.Get("UIBattleLibrary")).Callback_ClickShare();
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => builders.Shared.Any(x => x.rec == battle)));
        GameMgr.UI.Open("UIGuild");                                        // the guild's library lists it
        guild.Callback_ChangeMainTab((int)GuildUI.Page.Visit);
        guild.Callback_Visit_ClickBattleLibrary();
        Assert.True(Run(() => GameMgr.Guild.GuildSharedBattles?.SingleOrDefault()?._InfoKey == battle.Key));
        Assert.Equal(pc.No, GameMgr.Guild.GuildSharedBattles[0]._No);
    }

    [Fact]
    public void AnotherGuild_SearchedJoinedWithMembersHistoryBuffAndFriendlyBattle()
    {
        foreach (ContentsSwitchType open in new[] { ContentsSwitchType.GuildBuff, ContentsSwitchType.FriendlyBattle, ContentsSwitchType.FriendlyBattleRequest })
            m_Server.World.ContentsSwitches[(uint)open] = true;
        m_Server.World.ContentsOptions[122] = 3600;                       // an army request stays open an hour
        Structure camp = null, other = null;
        Assert.True(EnterVillage(p =>
        {
            p.Structures.Add(new Structure { Tid = 70000, Id = p.NextStructureId++, X = 10, Z = 10 });                   // a guild castle
            p.Structures.Add(camp = new Structure { Tid = 63100, Id = p.NextStructureId++, StorageTid = 10100, StorageCnt = 3 });   // soldiers; a camp's X is its assemble slot (0)
            p.Structures.Add(other = new Structure { Tid = 63100, Id = p.NextStructureId++, X = 1, StorageTid = 10100, StorageCnt = 2 });   // and another camp's
            p.Money[0] = p.Money[1] = 5000;                                // the two camps' training
        }));
        Pc pc = ServerPc;
        Guild hunters;
        Pc founder;
        lock (m_Server.World.Lock)
        {
            founder = m_Server.World.CreatePc(m_Server.World.GetOrCreateAccount("other", out _), 1, "Founder");
            founder.MainHeroTid = pc.MainHeroTid = 12000;                  // the race's hero, shown on the member list
            hunters = Social.Of(m_Server.World).Create(founder, "Hunters");
            hunters.JoinType = (byte)GuildJoinType.Auto;
            hunters.History.Add((System.DateTime.UtcNow, (byte)GuildHistoryType.Create, founder, 0));
            hunters.UnitRequests[founder.No] = new UnitRequest { Max = 10, Text = "send soldiers" };
            hunters.Chat.Add(((byte)ChatGuildKind.UnitReq, founder, "", 0));
        }

        GuildUI guild = Screen<GuildUI>("UIGuild");
        GameMgr.UI.Open("UIGuild");
        guild.Callback_Search_ClickSearchBtn("hunt");
        Assert.True(Run(() => GameMgr.Guild.SearchedGuilds?.Count == 1));
        guild.Callback_Search_ClickVisitGuild(hunters.No);                 // the visit page lists its members
        Assert.True(Run(() => GameMgr.Guild.ShowingGuildMembers?.Single()._Name == "Founder"));
        guild.Callback_Visit_ClickSignIn();
        MessageBox box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);                     // "join" on the box it asks with
        Assert.True(Run(() => GameMgr.Guild.MyGuildInfoEx._GuildNo == hunters.No));
        Assert.True(hunters.Members.ContainsKey(pc.No));

        ChatUI chat = Screen<ChatUI>("UIChat");                            // the founder's army request, from the guild chat list
        Assert.True(Run(() => Field<Dictionary<long, ChatGuildItem>>(chat, "m_UnitReqChatItemList").ContainsKey(founder.No)));
        chat.Callback_GuildChatSupportDlgBtnClicked(Field<Dictionary<long, ChatGuildItem>>(chat, "m_UnitReqChatItemList")[founder.No]);
        Assert.True(Run(() => Field<GameObject>(chat, "m_SupportDialogObject").activeSelf));
        for (uint left = 3; left-- > 0;)                                   // the camp given one soldier (cost 1) at a time, until empty
        {
            chat.Callback_GuildChatSupportDlgPossessionUnitClicked(new GameObject(camp.Id.ToString()));
            Assert.True(Run(() => hunters.UnitRequests[founder.No].Curr == 3 - left && GameMgr.PcOwn.GetStructureStorage(camp.Id).m_Storage._Cnt == left));   // the client's camp at once
            Assert.Equal(left, camp.StorageCnt);
        }
        chat.Callback_GuildChatSupportDlgCloseBtnClicked();                 // opened again: the founder's castle as the server holds it
        chat.Callback_GuildChatSupportDlgBtnClicked(Field<Dictionary<long, ChatGuildItem>>(chat, "m_UnitReqChatItemList")[founder.No]);
        Assert.True(Run(() => Field<System.Collections.IList>(chat, "m_SupportedUnitInfoList").Count == 1));
        Assert.Equal(3, Field<GuildTowerUnit>(Field<System.Collections.IList>(chat, "m_SupportedUnitInfoList")[0], "info")._Cnt);
        Assert.Equal(3, Field<Dictionary<long, ChatGuildItem>>(chat, "m_UnitReqChatItemList")[founder.No].GetSupportCount());   // given three times
        Assert.False(Field<System.Collections.IDictionary>(chat, "m_PossessionUnitInfoList").Contains(camp.Id));   // only the other camp is offered
        for (uint left = 2; left-- > 0;)                                   // and given too, until empty: the main screen's Train refills it after the next login
        {
            chat.Callback_GuildChatSupportDlgPossessionUnitClicked(new GameObject(other.Id.ToString()));
            Assert.True(Run(() => GameMgr.PcOwn.GetStructureStorage(other.Id).m_Storage._Cnt == left && other.StorageCnt == left));
        }
        chat.Callback_GuildChatSupportDlgCloseBtnClicked();
        GameMgr.ProcGame.m_MainUI.Callback_Train_Click();                  // the main screen's Train offers the emptied camp in full
        Assert.True(GameMgr.PcOwn.GetStructure(camp.Id, out StructureBase emptied) && emptied.m_NeedCreatures == 20);
        GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>().Callback_Close();
        GameMgr.ObjectSelector.Select(emptied);                            // the camp touched: its list shows its kept soldiers, and refills it
        EventDelegate.Execute(emptied.m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn").GetComponent<UIButton>().onClick);
        CreatureListUI list = Screen<CreatureListUI>("UICreatureList");
        Assert.True(list.IsOpen() && Field<GameObject>(list, "m_SelectFrame").activeSelf && Field<UILabel>(list, "m_EmptyCreatureCount").text == "20");
        list.Callback_AddCreatureClick();
        Assert.True(Run(() => camp.JobTid == 10100 && camp.JobCnt == 20 && emptied.IsWorking()));

        GuildRequestArmyUI army = Screen<GuildRequestArmyUI>("UIGuildRequestArmy");
        army.Callback_ClickReqBtn();
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);                     // sent with the text typed in the box
        Assert.True(Run(() => Field<Dictionary<long, ChatGuildItem>>(chat, "m_UnitReqChatItemList").ContainsKey(pc.No)));
        Assert.Equal(10, hunters.UnitRequests[pc.No].Max);                 // the castle's level 1 capacity

        GameMgr.UI.Open("UIGuild");
        guild.Callback_ChangeMainTab((int)GuildUI.Page.History);
        Assert.True(Run(() => GameMgr.Guild.Histories?.Count == 2));      // created, joined

        guild.Callback_Buff_ClickUseBtn((int)GuildbuffType.Offence);
        Assert.True(Run(() => GameMgr.Guild.IsHavingBuff));
        Assert.Equal((byte)GuildbuffType.Offence, GameMgr.Guild.TblBuff.Type);
        Assert.Equal(GameMgr.Guild.TblBuff.TID, Social.Of(m_Server.World).Buffs[pc.No].tid);
        Assert.Equal(3600u, GameMgr.Guild.BuffLength);                      // the castle's level 1 output

        FriendlyBattlePopupUI friendly = Screen<FriendlyBattlePopupUI>("UIFriendlyBattlePopup");
        friendly.Open(FriendlyBattlePopupUI.State.BattleRequest);
        friendly.Callback_ClickBattleStart();
        Assert.True(Run(() => GameMgr.Guild.HaveBattleFriendly));         // the offer came back as a guild chat line
        Assert.Contains(pc.No, hunters.FriendlyApplied);
        chat.Callback_GuildFriendlyBattleBtnClicked();                    // the open offer's own view: the village a mate would attack
        Assert.True(Run(() => Field<BattleFriendlyChatInfo>(friendly, "m_BattleInfo")?._StructureCnt == pc.Structures.Count));
        friendly.Callback_ClickCancleBattle();
        Assert.True(Run(() => !GameMgr.Guild.HaveBattleFriendly));
        Assert.Empty(hunters.FriendlyApplied);

        lock (m_Server.World.Lock)
        {
            Social.Of(m_Server.World).CastleUnits[pc.No] = new List<(uint, byte, int)> { (10100, 1, 3) };
            Economy.Of(m_Server.World).Events[5] = ((byte)GameEventType.FreeTime, 0, 300);
        }
        Singleton<GameMgr>.Instance.RestartGame();                         // logged in again: still a member, the castle's units and the event loaded
        Assert.True(Run(() => m_Server.Logins >= 2 && m_Player.InVillage && GameMgr.Guild?.UsingSlotCount == 3, 60));
        Assert.Equal(hunters.No, GameMgr.Guild.MyGuildInfoEx._GuildNo);
        Assert.Equal(2, GameMgr.Guild.MyGuildInfoEx._MemberCnt);
        Assert.Equal(10100u, GameMgr.Guild.GuildArmyList.Single()._Tid);
        Assert.True(GameMgr.Guild.ReqArmyRemainTime > 0);                  // the army request's cool time, kept by the server
        Assert.True(GameMgr.Event.GetEventInfos(GameEventType.FreeTime, out _));
        GameMgr.ProcGame.m_MainUI.Callback_Train_Click();                  // the main screen's Train refills the other emptied camp
        box = GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>();
        box.Callback_Button1_Click(box.m_Parameters);
        Assert.True(Run(() => other.JobTid == 10100 && other.JobCnt == 20));
    }

    [Fact]
    public void EnteredTextOutOfBounds_IsNotSent()
    {
        Assert.True(EnterVillage());
        ChatUI chat = Screen<ChatUI>("UIChat");
        uint channel = GameMgr.Proc.m_TempProcInfo.m_ChatServerChannel;

        chat.Callback_WholeChatChannelInputSubmit("1001");               // channels are 1..1000
        GuildUI guild = Screen<GuildUI>("UIGuild");
        GameMgr.UI.Open("UIGuild");
        guild.transform.Find("ScreenArea/Contents/ContentArea/CreateGuild/BG/Container/GuildNameInput/Label").GetComponent<UILabel>().text = "ThirteenChars";
        Tap(guild.Callback_Create_ClickCreateGuild);                      // guild names are 1..12 characters
        guild.transform.Find("ScreenArea/Contents/ContentArea/CreateGuild/BG/Container/GuildNameInput/Label").GetComponent<UILabel>().text = "AdminClub";
        GameMgr.Message.CloseMessageBoxUI();
        Tap(guild.Callback_Create_ClickCreateGuild);                      // TableStringBan: "admin" in no name
        Assert.Equal(UIMgr.GetString("MSG_MAIL_CHANGENAME_STRINGBAN", "admin"),
            Field<MessageBox.Param>(GameMgr.Message.GetMessgeBox().GetComponent<MessageBox>(), "m_MBParam").Message);
        Run(() => false, 2);

        Assert.Equal(channel, GameMgr.Proc.m_TempProcInfo.m_ChatServerChannel);
        Assert.Empty(Social.Of(m_Server.World).Guilds);

        chat.Callback_WholeChatChannelInputSubmit("7");
        Assert.True(Run(() => GameMgr.Proc.m_TempProcInfo.m_ChatServerChannel == 6));

        Field<UIInput>(chat, "m_ChatInput").value = "hello Admin";          // and is masked in chat lines
        chat.Callback_WholeChatEnterBtnClicked();
        Assert.True(Run(() => Field<Dictionary<uint, ChatData>>(chat, "m_WholeChatDataDic").Values.Any(d => d._Message == "hello *****")));
    }
}
