// Job G6 (social): chat in the whole and guild channels, a guild created, mail received; another player's guild
// searched and joined with its members, army given and asked for, history, buff, a friendly battle offered, viewed and
// taken back; then the checks the screens make on what the player enters (lengths, banned words).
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
        Assert.True(EnterVillage());
        Pc pc = ServerPc;
        ChatUI chat = Screen<ChatUI>("UIChat");

        Field<UIInput>(chat, "m_ChatInput").value = "hello village";
        chat.Callback_WholeChatEnterBtnClicked();
        Assert.True(Run(() => Field<Dictionary<uint, ChatData>>(chat, "m_WholeChatDataDic").Values.Any(d => d._Message == "hello village")));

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
        Assert.Empty(pc.Mails);
        Assert.Equal(gold + 50, pc.Money[0]);
    }

    [Fact]
    public void AnotherGuild_SearchedJoinedWithMembersHistoryBuffAndFriendlyBattle()
    {
        foreach (ContentsSwitchType open in new[] { ContentsSwitchType.GuildBuff, ContentsSwitchType.FriendlyBattle, ContentsSwitchType.FriendlyBattleRequest })
            m_Server.World.ContentsSwitches[(uint)open] = true;
        m_Server.World.ContentsOptions[122] = 3600;                       // an army request stays open an hour
        Structure camp = null;
        Assert.True(EnterVillage(p =>
        {
            p.Structures.Add(new Structure { Tid = 70000, Id = p.NextStructureId++, X = 10, Z = 10 });                   // a guild castle
            p.Structures.Add(camp = new Structure { Tid = 63100, Id = p.NextStructureId++, X = 0, Z = 0, StorageTid = 10100, StorageCnt = 5 });   // soldiers; a camp takes no ground, its X is its slot among the camps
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
        chat.Callback_GuildChatSupportDlgPossessionUnitClicked(new GameObject(camp.Id.ToString()));
        Assert.True(Run(() => hunters.UnitRequests[founder.No].Curr == 1));   // one soldier, cost 1
        Assert.Equal(4u, camp.StorageCnt);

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
