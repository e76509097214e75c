// Stands in for the game server: social requests (whole and guild chat, chat channels, mail receipt, guilds and
// their members, history and notice, the friendly battle of a guild, its battle library and medal gifts).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    public class Guild
    {
        public uint No; public string Name = "", Intro = "", Notice = "";
        public byte[] Emblem = new byte[8];
        public byte JoinType; public int NeedTrophy; public byte Lv = 1;
        public int Medal, Point;          // the guild's medals and contribution points, as the guild screen asks for them (kept, not earned here)
        public DateTime Created = DateTime.UtcNow, MedalGiftTime;
        /// <summary>The battles members shared to the guild's library, oldest first.</summary>
        public readonly List<(Pc pc, BattleRecord rec)> Shared = new List<(Pc, BattleRecord)>();
        public readonly Dictionary<long, byte> Members = new Dictionary<long, byte>();    // PC number -> grade
        public readonly List<(DateTime time, byte type, Pc pc, long value)> History = new List<(DateTime, byte, Pc, long)>();
        public readonly List<(byte kind, Pc pc, string text, ushort lang)> Chat = new List<(byte, Pc, string, ushort)>();
        public readonly HashSet<long> FriendlyApplied = new HashSet<long>();
        /// <summary>PCs that asked to join a guild that screens its members, in the order they asked.</summary>
        public readonly List<long> JoinQueue = new List<long>();
        /// <summary>Open army requests by the requesting PC's number.</summary>
        public readonly Dictionary<long, UnitRequest> UnitRequests = new Dictionary<long, UnitRequest>();
        public const byte MemberMax = 30;
    }

    /// <summary>A member's call for units: the castle's room (unit cost), what was given and by whom (at most 15 donors).</summary>
    public class UnitRequest
    {
        public byte Max, Curr; public string Text = "";
        public readonly List<long> Donors = new List<long>();
        public const int DonorMax = 15, DonationsPerDonor = 5;
    }

    /// <summary>The social side of the world: guilds, who belongs where, chat channels.</summary>
    public class Social
    {
        static readonly ConditionalWeakTable<World, Social> s_Of = new ConditionalWeakTable<World, Social>();
        public static Social Of(World w) => s_Of.GetValue(w, _ => new Social());

        public readonly List<Guild> Guilds = new List<Guild>();
        public readonly ConditionalWeakTable<Client, object> Channels = new ConditionalWeakTable<Client, object>();
        /// <summary>PC number -> the guild buff it bought (TableGuildBuff TID) and when it ends.</summary>
        public readonly Dictionary<long, (uint tid, DateTime end)> Buffs = new Dictionary<long, (uint, DateTime)>();
        /// <summary>PC number -> the units in its guild castle, given by other members (unit TID, level, count).</summary>
        public readonly Dictionary<long, List<(uint tid, byte lv, int cnt)>> CastleUnits = new Dictionary<long, List<(uint, byte, int)>>();
        /// <summary>PC number -> when the cool time of its last army request ends.</summary>
        public readonly Dictionary<long, DateTime> UnitRequestWait = new Dictionary<long, DateTime>();
        uint m_NextGuildNo = 1;

        public Guild GuildOf(Pc pc) => pc == null ? null : Guilds.FirstOrDefault(g => g.Members.ContainsKey(pc.No));
        public uint ChannelOf(Client c) => Channels.TryGetValue(c, out object ch) ? (uint)ch : 0u;

        public Guild Create(Pc master, string name)
        {
            Guild g = new Guild { No = m_NextGuildNo++, Name = name };
            g.Members[master.No] = (byte)GuildMemberGrade.Master;
            Guilds.Add(g);
            return g;
        }
    }

    public class SocialArea : IArea
    {
        public const uint ChatChannels = 1000;
        public const uint ErrGuildNameTaken = 500, ErrGuildNameInvalid = 501, ErrInGuild = 502, ErrGuildNotFound = 503,
            ErrGuildFull = 504, ErrMailNotFound = 505, ErrNotInGuild = 506, ErrChannel = 507, ErrFriendlyOpen = 508, ErrLackGold = 509,
            ErrNoBuff = 510, ErrNoCastle = 511, ErrNoRequest = 512, ErrNoUnits = 513, ErrCastleFull = 514, ErrNotAllowed = 515,
            ErrGuildNotEmpty = 516, ErrNoJoinRequest = 517, ErrGiftWait = 518, ErrLackMedal = 519;
        public const byte GuildCastleKind = (byte)StructureKind.Guild;
        /// <summary>The contents option holding a guild's price in gold (the client shows it on the create page).</summary>
        public const int GuildCreateCostOption = 120;
        /// <summary>Medal gift i (0-2): its TableMail row, its price in guild medals; the wait between gifts; a rename's price in cash.</summary>
        public const int MedalGiftMailOption = 123, MedalGiftCostOption = 126, MedalGiftWaitOption = 129, GuildRenameCostOption = 132;
        public const int ChatRecordBytes = 202, GuildChatListSize = 200;

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Chat_OnChat] = VillageArea.Pc(Chat);
            h[PacketID.Protocol_Chat_OnChannelMove] = VillageArea.Pc(ChannelMove);
            h[PacketID.Protocol_Chat_OnGuildChat] = VillageArea.Pc(GuildChat);
            h[PacketID.Protocol_Chat_OnReqGuildChatList] = VillageArea.Pc(GuildChatList);
            h[PacketID.Protocol_Mail_OnProtocol_Mail_Receipt_Req] = VillageArea.Pc(MailReceipt);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Create] = VillageArea.Pc(GuildCreate);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Search] = VillageArea.Pc(GuildSearch);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Join] = VillageArea.Pc(GuildJoin);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Recommend] = VillageArea.Pc(GuildRecommend);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Medal] = VillageArea.Pc((c, r, pc) => GuildOfNo(c, r, g => c.Reply(r, w => w.Write(g.Medal))));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Point] = VillageArea.Pc((c, r, pc) => GuildOfNo(c, r, g => c.Reply(r, w => w.Write(g.Point))));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_JoinQList] = VillageArea.Pc((c, r, pc) => InGuild(c, r, pc, g =>
                c.Reply(r, w => MemberInfos(w, g, c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).Where(p => g.JoinQueue.Contains(p.No) && Social.Of(c.World).GuildOf(p) == null).ToList()))));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Info] = VillageArea.Pc(GuildInfo);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_MemberList] = VillageArea.Pc(GuildMemberList);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_HistoryAll] = VillageArea.Pc(GuildHistoryAll);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Notice] = VillageArea.Pc((c, r, pc) =>
                c.Send((ushort)SgTrGameGuild.eSgTrGameGuildNoticeNtf, w => w.Str(Social.Of(c.World).GuildOf(pc)?.Notice, 200)));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Notice_Edit_Start] = VillageArea.Pc((c, r, pc) => InGuild(c, r, pc, g => c.Reply(r)));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Notice_Edit_Cancel] = VillageArea.Pc((c, r, pc) => InGuild(c, r, pc, g => c.Reply(r)));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Notice_Set] = VillageArea.Pc(GuildNoticeSet);
            h[PacketID.Protocol_Guild_OnProtocol_GuildBattleFriendlyApply] = VillageArea.Pc(FriendlyApply);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GuildBuff_Buy] = VillageArea.Pc(GuildBuffBuy);
            h[PacketID.Protocol_Guild_OnProtocol_GuildBattleFriendlySharingChatInfo] = VillageArea.Pc(FriendlyInfo);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitRequest] = VillageArea.Pc(UnitRequestPost);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitDonate] = VillageArea.Pc(UnitDonate);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitInfo] = VillageArea.Pc(CastleUnitsInfo);
            h[PacketID.Protocol_Guild_OnProtocol_GuildBattleFriendlyCancel] = VillageArea.Pc((c, r, pc) => InGuild(c, r, pc, g =>
            {
                g.FriendlyApplied.Remove(pc.No);
                g.Chat.RemoveAll(l => l.kind == (byte)ChatGuildKind.BattleFriendly && l.pc == pc);
                foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No))) x.Send((ushort)SgTrGameGuild.eSgTrGameGuildBattleFriendlyCancelAck, w => w.Write(pc.No));
            }));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_JoinQResponse] = VillageArea.Pc(JoinQResponse);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Out] = VillageArea.Pc((c, r, pc) => InGuild(c, r, pc, g => Leave(c, g, pc, null)));
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Kickout] = VillageArea.Pc(Kickout);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Delete] = VillageArea.Pc(GuildDelete);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_MemberGrade] = VillageArea.Pc(MemberGrade);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_ModifyInfo] = VillageArea.Pc(ModifyInfo);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_Update_Name] = VillageArea.Pc(UpdateName);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_MedalGift] = VillageArea.Pc(MedalGift);
            h[PacketID.Protocol_Battle_OnBattleHistoryShare] = VillageArea.Pc(BattleShare);
            h[PacketID.Protocol_Guild_OnProtocol_Guild_BattleShareList] = VillageArea.Pc((c, r, pc) => InGuild(c, r, pc, g => c.Reply(r, w =>
            {
                var shared = g.Shared.AsEnumerable().Reverse().Take(50).ToList();          // ReadBattleHistoryInfo: the battle, then its sharer
                w.Write((byte)shared.Count);
                foreach ((Pc p, BattleRecord b) in shared)
                {
                    w.Write(b.Key); w.FileTime(b.Start); w.Write(b.Type); w.Write(b.Result);
                    w.Write(p.No); w.Str(p.Name, 17); w.Write(p.Race); w.Write(p.Lv); w.Write(p.Trophy[0]); w.Write(p.Rank); w.Write(p.MainHeroTid);
                }
            })));
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GuildUnitRemove] = VillageArea.Pc(UnitRemove);
        }

        static void InGuild(Client c, PacketReader r, Pc pc, Action<Guild> then)
        {
            Guild g = Social.Of(c.World).GuildOf(pc);
            if (g == null) c.Nak(r._ID, ErrNotInGuild); else then(g);
        }

        /// <summary>The guild whose number the request carries.</summary>
        static void GuildOfNo(Client c, PacketReader r, Action<Guild> then)
        {
            uint no = r._Reader.ReadUInt32();
            Guild g = Social.Of(c.World).Guilds.Find(x => x.No == no);
            if (g == null) c.Nak(r._ID, ErrGuildNotFound); else then(g);
        }

        /// <summary>A master or an elder.</summary>
        static bool Manages(Guild g, Pc pc) => g.Members[pc.No] >= (byte)GuildMemberGrade.Elder;

        /// <summary>Sends to the guild's members in play.</summary>
        static void ToMembers(Client c, Guild g, ushort id, Action<BinaryWriter> body)
        {
            foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No))) x.Send(id, body);
        }

        /// <summary>Every client in play (a PC entered), optionally only those <paramref name="to"/> accepts.</summary>
        static IEnumerable<Client> Players(Client c, Func<Client, bool> to) =>
            c.World.Accounts.Values.SelectMany(a => c.Server.ClientsOf(a)).Where(x => x.Pc != null && to(x));

        // ---- chat ----------------------------------------------------------------------------------------------

        /// <summary>A line said in the whole chat goes to everyone on the sender's channel.</summary>
        static void Chat(Client c, PacketReader r, Pc pc)
        {
            ushort lang = r._Reader.ReadUInt16();
            string text = r._Reader.Str(Const.CHAT_MSG_LEN);
            if (text.Length == 0) return;
            Social s = Social.Of(c.World);
            uint channel = s.ChannelOf(c);
            List<Client> to = Players(c, x => s.ChannelOf(x) == channel).ToList();
            Guild g = s.GuildOf(pc);
            foreach (Client x in to)
                x.Send((ushort)SgTrGameChat.eSgTrGameChatAck, w =>
                {
                    w.Write((uint)to.Count);
                    w.Write((byte)ChatType.PUBLIC); w.Write((byte)0); w.Write(lang); w.Write(0u);
                    w.Write(pc.No); w.Write(pc.Trophy[0]); w.Write(pc.Rank);
                    GuildInfo(w, g);
                    w.Str(pc.Name, 17); w.Str(text, ChatRecordBytes / 2);
                });
        }

        static void ChannelMove(Client c, PacketReader r, Pc pc)
        {
            uint channel = r._Reader.ReadUInt32();
            if (channel >= ChatChannels) { c.Reply(r, w => w.Write(ErrChannel)); return; }
            Social s = Social.Of(c.World);
            s.Channels.AddOrUpdate(c, channel);
            c.Reply(r, w => { w.Write(0u); w.Write(channel); });
        }

        static void GuildChat(Client c, PacketReader r, Pc pc)
        {
            ushort lang = r._Reader.ReadUInt16();
            string text = r._Reader.Str(Const.CHAT_MSG_LEN);
            Social s = Social.Of(c.World);
            Guild g = s.GuildOf(pc);
            if (g == null) { c.Nak(r._ID, ErrNotInGuild); return; }
            if (text.Length == 0) return;
            g.Chat.Add((0, pc, text, lang));
            if (g.Chat.Count > GuildChatListSize) g.Chat.RemoveAt(0);
            foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No)))
                x.Send((ushort)SgTrGameChat.eSgTrGameChatGuildAck, w => { w.Write(0u); GuildChatRecord(w, g, 0, pc, text, lang); });
        }

        /// <summary>The guild's last lines in a block of 200 records; unused records are blank.</summary>
        static void GuildChatList(Client c, PacketReader r, Pc pc)
        {
            Guild g = Social.Of(c.World).GuildOf(pc);
            c.Send((ushort)SgTrGameChat.eSgTrGameChatGuildListAck, w =>
            {
                int n = g == null ? 0 : g.Chat.Count;
                for (int i = 0; i < GuildChatListSize; i++)
                    if (i < n) GuildChatRecord(w, g, g.Chat[i].kind, g.Chat[i].pc, g.Chat[i].text, g.Chat[i].lang);
                    else GuildChatRecord(w, null, 0, null, null, 0);
            });
        }

        /// <summary>One guild chat record; an army request carries its room, what was given and the donors in the text's place.</summary>
        static void GuildChatRecord(BinaryWriter w, Guild g, byte kind, Pc pc, string text, ushort lang)
        {
            w.Write(kind);
            w.Write(g != null && pc != null && g.Members.TryGetValue(pc.No, out byte grade) ? grade : (byte)0);
            w.Write(lang); w.Write(0u);
            w.Write(pc == null ? 0L : pc.No); w.Write(pc == null ? 0 : pc.Trophy[0]); w.Write(pc == null ? (byte)0 : pc.Rank);
            w.Str(pc?.Name, 17);
            if (kind == (byte)ChatGuildKind.UnitReq && g.UnitRequests.TryGetValue(pc.No, out UnitRequest q))
            {
                w.Write(q.Max); w.Write(q.Curr);
                for (int i = 0; i < UnitRequest.DonorMax; i++) w.Write(i < q.Donors.Count ? q.Donors[i] : 0L);
                w.Str(q.Text, 35); w.Write(new byte[10]);
            }
            else w.Str(text, ChatRecordBytes / 2);
        }

        static void SendGuildChat(Client c, Guild g, byte kind, Pc pc, string text)
        {
            foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No)))
                x.Send((ushort)SgTrGameChat.eSgTrGameChatGuildAck, w => { w.Write(0u); GuildChatRecord(w, g, kind, pc, text, 0); });
        }

        // ---- army requests -------------------------------------------------------------------------------------

        /// <summary>
        /// A member with a guild castle asks the guild for units, up to the castle's capacity (unit cost); the request shows
        /// in the guild chat. The next request waits the cool time (contents option 122), or costs the cash of the time
        /// left, as the castle screen's boost prices it.
        /// </summary>
        static void UnitRequestPost(Client c, PacketReader r, Pc pc)
        {
            string text = r._Reader.Str(Define.GUILD_UNIT_REQUEST_MSG_MAX);
            InGuild(c, r, pc, g =>
            {
                LvStatRow castle = Castle(pc).stat;
                if (castle == null) { c.Nak(r._ID, ErrNoCastle); return; }
                Social s = Social.Of(c.World);
                uint coolTime = (uint)c.World.ContentsOptions[(int)ContentsOptionGuildKind.TowerUnitRequestCoolTimeSec];
                uint wait = s.UnitRequestWait.TryGetValue(pc.No, out DateTime end) ? VillageArea.Remain(end) : 0;
                uint cash = wait <= Economy.Of(c.World).FreeTime ? 0 : StructureArea.TimeCash(c.World, wait, coolTime, 1);
                if (!StructureArea.PayCash(pc, cash)) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash); return; }
                if (cash > 0) EconomyArea.SendCash(c, pc);
                s.UnitRequestWait[pc.No] = DateTime.UtcNow.AddSeconds(coolTime);
                int held = Social.Of(c.World).CastleUnits.TryGetValue(pc.No, out var units) ? units.Sum(u => UnitCost(u.tid) * u.cnt) : 0;
                g.UnitRequests[pc.No] = new UnitRequest { Max = (byte)Math.Min(byte.MaxValue, castle.Capacity), Curr = (byte)Math.Min(byte.MaxValue, held), Text = text };
                g.Chat.RemoveAll(l => l.kind == (byte)ChatGuildKind.UnitReq && l.pc == pc);
                g.Chat.Add(((byte)ChatGuildKind.UnitReq, pc, text, 0));
                c.Send((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitRequestNtf);
                SendGuildChat(c, g, (byte)ChatGuildKind.UnitReq, pc, text);
            });
        }

        /// <summary>
        /// Units given from one of the donor's camps to a guild mate's open request: they leave the camp, fill the
        /// request by their cost, and go into the requester's castle; every member's chat adds their cost to the request's line
        /// in place (a renewed line would replace the item the donor's open support dialog belongs to).
        /// </summary>
        static void UnitDonate(Client c, PacketReader r, Pc pc)
        {
            long target = r._Reader.ReadInt64(); ushort campNo = r._Reader.ReadUInt16(); uint tid = r._Reader.ReadUInt32();
            byte lv = r._Reader.ReadByte(); int cnt = r._Reader.ReadInt32();
            InGuild(c, r, pc, g =>
            {
                if (!g.Members.ContainsKey(target) || !g.UnitRequests.TryGetValue(target, out UnitRequest q)) { c.Nak(r._ID, ErrNoRequest); return; }
                Structure camp = pc.Structures.Find(x => x.Id == campNo);
                if (cnt <= 0 || camp == null || camp.StorageTid != tid || camp.StorageCnt < cnt) { c.Nak(r._ID, ErrNoUnits); return; }
                int cost = UnitCost(tid) * cnt;
                if (q.Curr + cost > q.Max || q.Donors.Count(d => d == pc.No) >= UnitRequest.DonationsPerDonor || q.Donors.Count >= UnitRequest.DonorMax) { c.Nak(r._ID, ErrCastleFull); return; }
                camp.StorageCnt -= (uint)cnt;                                         // an emptied camp keeps its unit kind: the main screen's Train refills it
                q.Curr += (byte)cost;
                q.Donors.Add(pc.No);
                Social s = Social.Of(c.World);
                if (!s.CastleUnits.TryGetValue(target, out var units)) s.CastleUnits[target] = units = new List<(uint, byte, int)>();
                int i = units.FindIndex(u => u.tid == tid && u.lv == lv);
                if (i < 0) units.Add((tid, lv, cnt)); else units[i] = (tid, lv, units[i].cnt + cnt);
                ArmyArea.SendStorage(c, camp);                                           // the donor's camp as the server holds it
                c.Send((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitDonateNtf);
                foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No)))    // the request's line grows in place; the requester's castle takes them in
                    x.Send((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitInfoNtf, w => { w.Write(target); w.Write(pc.No); w.Write(tid); w.Write(lv); w.Write(cnt); });
            });
        }

        /// <summary>
        /// The units in a PC's guild castle (the donors' gifts), the seconds left of its request cool time, and how many
        /// times the asker gave to its open request (the support dialog's count).
        /// </summary>
        static void CastleUnitsInfo(Client c, PacketReader r, Pc pc)
        {
            long target = r._Reader.ReadInt64();
            Social s = Social.Of(c.World);
            var units = s.CastleUnits.TryGetValue(target, out var held) ? held : new List<(uint tid, byte lv, int cnt)>();
            UnitRequest q = null;
            s.GuildOf(pc)?.UnitRequests.TryGetValue(target, out q);
            c.Reply(r, w =>
            {
                w.Write(target); w.Write((int)(s.UnitRequestWait.TryGetValue(target, out DateTime end) ? VillageArea.Remain(end) : 0));
                w.Write((byte)(q == null ? 0 : q.Donors.Count(d => d == pc.No)));
                w.Write((byte)units.Count);
                foreach (var u in units) { w.Write(u.tid); w.Write(u.lv); w.Write(u.cnt); }
            });
        }

        /// <summary>A PC takes units out of its guild castle: the request carries the change of the unit's count (negative).</summary>
        static void UnitRemove(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32();
            byte lv = r._Reader.ReadByte();
            int cnt = r._Reader.ReadInt32();
            List<(uint tid, byte lv, int cnt)> units = Social.Of(c.World).CastleUnits.TryGetValue(pc.No, out var held) ? held : new List<(uint, byte, int)>();
            int i = units.FindIndex(u => u.tid == tid && u.lv == lv);
            if (i < 0) { c.Nak(r._ID, ErrNoUnits); return; }
            if (units[i].cnt + cnt > 0) units[i] = (tid, lv, units[i].cnt + cnt); else units.RemoveAt(i);
            c.Reply(r);
        }

        /// <summary>A unit's room in a castle: the Cost column of the object table.</summary>
        static int UnitCost(uint tid) =>
            ObjectTables.Rows("TableObject.csv").Where(row => row("TID") == tid.ToString()).Select(row => int.TryParse(row("Cost"), out int v) ? v : 1).FirstOrDefault();

        // ---- mail ----------------------------------------------------------------------------------------------

        /// <summary>Takes the mail's gift (money kinds 0-2 and cash), tells the client its new money or cash, and deletes it.</summary>
        static void MailReceipt(Client c, PacketReader r, Pc pc)
        {
            uint no = r._Reader.ReadUInt32();
            Mail m = pc.Mails.Find(x => x.No == no && x.Expire > DateTime.UtcNow);
            if (m == null) { c.Reply(r, w => { w.Write(ErrMailNotFound); w.Write(no); }); return; }
            if (m.GiftType == (byte)RewardType.Money && m.GiftKind < 3)
            {
                pc.Money[m.GiftKind] = Math.Min(pc.MoneyMax[m.GiftKind], pc.Money[m.GiftKind] + m.GiftValue);
                EconomyArea.SendMoney(c, pc);
            }
            else if (m.GiftType == (byte)RewardType.Cash)
            {
                pc.Account.Cash += m.GiftValue;
                EconomyArea.SendCash(c, pc);
            }
            pc.Mails.Remove(m);
            c.Reply(r, w => { w.Write(0u); w.Write(no); });
        }

        // ---- guild ---------------------------------------------------------------------------------------------

        static void GuildCreate(Client c, PacketReader r, Pc pc)
        {
            string name = r._Reader.Str(Define.GUILD_NM_LEN_MAX).Trim();
            string intro = r._Reader.Str(Define.GUILD_INTRO_LEN_MAX);
            byte[] emblem = r._Reader.ReadBytes(8);
            byte joinType = r._Reader.ReadByte();
            int needTrophy = r._Reader.ReadInt32();
            Social s = Social.Of(c.World);
            if (s.GuildOf(pc) != null) { c.Nak(r._ID, ErrInGuild); return; }
            if (name.Length == 0) { c.Nak(r._ID, ErrGuildNameInvalid); return; }
            if (s.Guilds.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase))) { c.Nak(r._ID, ErrGuildNameTaken); return; }
            ulong cost = (ulong)c.World.ContentsOptions[GuildCreateCostOption];
            if (pc.Money[(int)MoneyType.Gold] < cost) { c.Nak(r._ID, ErrLackGold); return; }
            pc.Money[(int)MoneyType.Gold] -= cost;
            EconomyArea.SendMoney(c, pc);
            Guild guild = s.Create(pc, name);
            guild.Intro = intro; guild.Emblem = emblem; guild.JoinType = joinType; guild.NeedTrophy = needTrophy;
            guild.History.Add((DateTime.UtcNow, (byte)GuildHistoryType.Create, pc, 0));
            c.Server.Log($"[server] guild {guild.No} '{name}' created by PC {pc.No}");
            c.Reply(r, w => GuildInfoEx(w, guild));
        }

        /// <summary>Guilds whose name holds the search word and that fit the member and level bounds.</summary>
        static void GuildSearch(Client c, PacketReader r, Pc pc)
        {
            string word = r._Reader.Str(Define.GUILD_NM_LEN_MAX).Trim();
            r._Reader.ReadByte(); r._Reader.ReadInt32();
            byte memberMin = r._Reader.ReadByte(), memberMax = r._Reader.ReadByte(), lvMin = r._Reader.ReadByte(), lvMax = r._Reader.ReadByte();
            List<Guild> found = Social.Of(c.World).Guilds.Where(g => g.Name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0
                && g.Members.Count >= memberMin && (memberMax == 0 || g.Members.Count <= memberMax)
                && g.Lv >= lvMin && (lvMax == 0 || g.Lv <= lvMax)).Take(50).ToList();
            c.Reply(r, w => { w.Write((byte)found.Count); foreach (Guild g in found) GuildInfoEx(w, g); });
        }

        /// <summary>
        /// Guilds the PC could join, for the search page before a word is typed: not its own, with room, and asking no
        /// more trophies than it has. The search's reply (the request has no reply id of its own).
        /// </summary>
        static void GuildRecommend(Client c, PacketReader r, Pc pc)
        {
            Social s = Social.Of(c.World);
            Guild own = s.GuildOf(pc);
            List<Guild> found = s.Guilds.Where(g => g != own && g.Members.Count < Guild.MemberMax && g.NeedTrophy <= pc.Trophy[0]).Take(50).ToList();
            c.Send((ushort)SgTrGameGuild.eSgTrGameGuildSearchAck, w => { w.Write((byte)found.Count); foreach (Guild g in found) GuildInfoEx(w, g); });
        }

        /// <summary>
        /// An open guild takes the PC at once; a guild that screens its members notes the request in its join queue and
        /// its guild chat, where the masters and elders answer it.
        /// </summary>
        static void GuildJoin(Client c, PacketReader r, Pc pc)
        {
            uint no = r._Reader.ReadUInt32();
            Social s = Social.Of(c.World);
            Guild g = s.Guilds.Find(x => x.No == no);
            if (g == null) { c.Nak(r._ID, ErrGuildNotFound); return; }
            if (s.GuildOf(pc) != null) { c.Nak(r._ID, ErrInGuild); return; }
            if (g.Members.Count >= Guild.MemberMax) { c.Nak(r._ID, ErrGuildFull); return; }
            bool requested = g.JoinType != (byte)GuildJoinType.Auto || pc.Trophy[0] < g.NeedTrophy;
            if (!requested) Join(c, g, pc);
            else if (!g.JoinQueue.Contains(pc.No))
            {
                g.JoinQueue.Add(pc.No);
                g.Chat.Add(((byte)ChatGuildKind.JoinReq, pc, "", 0));
                SendGuildChat(c, g, (byte)ChatGuildKind.JoinReq, pc, "");
            }
            c.Reply(r, w => { w.Write(requested); GuildInfoEx(w, g); });
        }

        /// <summary>The PC becomes a member; the members in play see it in the history.</summary>
        static void Join(Client c, Guild g, Pc pc)
        {
            g.Members[pc.No] = (byte)GuildMemberGrade.Member;
            AddHistory(c, g, GuildHistoryType.Join, pc, 0);
        }

        /// <summary>
        /// A master or an elder answers a join request: the PC leaves the join queue and the guild chat; the members in
        /// play hear the answer. An accepted PC joins and is told as by a join into an open guild (which sets its guild
        /// and asks what the guild needs); a refused one hears the answer.
        /// </summary>
        static void JoinQResponse(Client c, PacketReader r, Pc pc)
        {
            long no = r._Reader.ReadInt64();
            bool accept = r._Reader.ReadBoolean();
            InGuild(c, r, pc, g =>
            {
                Pc p = BattlesArea.PcByNo(c, no);
                if (!Manages(g, pc) || p == null || !g.JoinQueue.Remove(no)) { c.Nak(r._ID, ErrNoJoinRequest); return; }
                g.Chat.RemoveAll(l => l.kind == (byte)ChatGuildKind.JoinReq && l.pc == p);
                GuildJoinResult result = !accept ? GuildJoinResult.Reject
                    : Social.Of(c.World).GuildOf(p) == null && g.Members.Count < Guild.MemberMax ? GuildJoinResult.Accept : GuildJoinResult.Invalid;
                Action<BinaryWriter> answer = w => { w.Write(no); w.Write((byte)result); w.Str(p.Name, 17); w.Str(g.Name, 20); };
                ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildJoinQResponseNtf, answer);
                if (result == GuildJoinResult.Accept) Join(c, g, p);
                foreach (Client x in Players(c, x => x.Pc == p))
                    if (result == GuildJoinResult.Accept) x.Send((ushort)SgTrGameGuild.eSgTrGameGuildJoinAck, w => { w.Write(false); GuildInfoEx(w, g); });
                    else x.Send((ushort)SgTrGameGuild.eSgTrGameGuildJoinQResponseNtf, answer);
            });
        }

        /// <summary>
        /// A member leaves, or is kicked out by a member of a higher grade (<paramref name="by"/>): the members in play and
        /// the PC hear of it, its requests leave the guild chat, a master's grade passes to the highest remaining member,
        /// and the last member's guild is gone.
        /// </summary>
        static void Leave(Client c, Guild g, Pc pc, Pc by)
        {
            List<Client> told = Players(c, x => g.Members.ContainsKey(x.Pc.No)).ToList();
            byte grade = g.Members[pc.No];
            g.Members.Remove(pc.No);
            g.UnitRequests.Remove(pc.No);
            g.FriendlyApplied.Remove(pc.No);
            g.Chat.RemoveAll(l => l.pc == pc && (l.kind == (byte)ChatGuildKind.UnitReq || l.kind == (byte)ChatGuildKind.BattleFriendly));
            foreach (Client x in told)
                if (by == null) x.Send((ushort)SgTrGameGuild.eSgTrGameGuildOutAck, w => { w.Str(g.Name, 20); w.Write(pc.No); w.Str(pc.Name, 17); });
                else x.Send((ushort)SgTrGameGuild.eSgTrGameGuildKickoutAck, w => w.Write(pc.No));
            if (g.Members.Count == 0) { Social.Of(c.World).Guilds.Remove(g); return; }
            AddHistory(c, g, by == null ? GuildHistoryType.Out : GuildHistoryType.KickOut, pc, by == null ? 0 : g.Members[by.No]);
            if (grade != (byte)GuildMemberGrade.Master) return;
            Pc heir = BattlesArea.PcByNo(c, g.Members.OrderByDescending(m => m.Value).First().Key);
            g.Members[heir.No] = grade;
            ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildMemberInfoNtf, w => MemberInfo(w, g, heir));
        }

        static void Kickout(Client c, PacketReader r, Pc pc)
        {
            long no = r._Reader.ReadInt64();
            InGuild(c, r, pc, g =>
            {
                Pc p = BattlesArea.PcByNo(c, no);
                if (p == null || !g.Members.TryGetValue(no, out byte grade) || grade >= g.Members[pc.No]) { c.Nak(r._ID, ErrNotAllowed); return; }
                Leave(c, g, p, pc);
            });
        }

        /// <summary>The last member deletes its guild.</summary>
        static void GuildDelete(Client c, PacketReader r, Pc pc)
        {
            uint no = r._Reader.ReadUInt32();
            InGuild(c, r, pc, g =>
            {
                if (g.No != no || g.Members.Count > 1) { c.Nak(r._ID, ErrGuildNotEmpty); return; }
                Social.Of(c.World).Guilds.Remove(g);
                c.Reply(r, w => w.Str(g.Name, 20));
            });
        }

        /// <summary>
        /// A member sets the grade of a member below it, up to its own: a master handing over the guild becomes an elder.
        /// The members in play see the changed members and the history.
        /// </summary>
        static void MemberGrade(Client c, PacketReader r, Pc pc)
        {
            long no = r._Reader.ReadInt64();
            byte grade = r._Reader.ReadByte();
            InGuild(c, r, pc, g =>
            {
                byte mine = g.Members[pc.No];
                Pc p = BattlesArea.PcByNo(c, no);
                if (p == null || !g.Members.TryGetValue(no, out byte old) || old >= mine || grade > mine || grade == old || grade < (byte)GuildMemberGrade.Member)
                { c.Nak(r._ID, ErrNotAllowed); return; }
                g.Members[no] = grade;
                if (grade == (byte)GuildMemberGrade.Master) g.Members[pc.No] = (byte)GuildMemberGrade.Elder;
                foreach (Pc m in grade == (byte)GuildMemberGrade.Master ? new[] { p, pc } : new[] { p })
                    ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildMemberInfoNtf, w => MemberInfo(w, g, m));
                AddHistory(c, g, grade > old ? GuildHistoryType.GradeUp : GuildHistoryType.GradeDown, p, grade);
            });
        }

        /// <summary>A master or an elder edits the guild's intro, emblem, join type and trophy bound; the members in play see them.</summary>
        static void ModifyInfo(Client c, PacketReader r, Pc pc)
        {
            string intro = r._Reader.Str(Define.GUILD_INTRO_LEN_MAX);
            byte[] emblem = r._Reader.ReadBytes(8);
            byte joinType = r._Reader.ReadByte();
            int needTrophy = r._Reader.ReadInt32();
            InGuild(c, r, pc, g =>
            {
                if (!Manages(g, pc)) { c.Nak(r._ID, ErrNotAllowed); return; }
                g.Intro = intro; g.Emblem = emblem; g.JoinType = joinType; g.NeedTrophy = needTrophy;
                ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildModifyInfoNtf, w => { w.Str(intro, 100); w.Write(emblem); w.Write(joinType); w.Write(needTrophy); });
            });
        }

        /// <summary>A master or an elder renames the guild for the cash a rename costs; the members in play see the new name.</summary>
        static void UpdateName(Client c, PacketReader r, Pc pc)
        {
            string name = r._Reader.Str(Define.GUILD_NM_LEN_MAX).Trim();
            InGuild(c, r, pc, g =>
            {
                uint cost = (uint)c.World.ContentsOptions[GuildRenameCostOption];
                if (!Manages(g, pc)) { c.Nak(r._ID, ErrNotAllowed); return; }
                if (name.Length == 0) { c.Nak(r._ID, ErrGuildNameInvalid); return; }
                if (Social.Of(c.World).Guilds.Any(x => x != g && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))) { c.Nak(r._ID, ErrGuildNameTaken); return; }
                if (pc.Account.Cash < cost) { c.Nak(r._ID, EconomyArea.ErrLackCash); return; }
                pc.Account.Cash -= cost;
                EconomyArea.SendCash(c, pc);
                g.Name = name;
                AddHistory(c, g, GuildHistoryType.UpdateName, pc, 0);
                ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildUpdateNameNtf, w => { w.Write(g.No); w.Str(name, 20); });
            });
        }

        /// <summary>
        /// A master or an elder spends guild medals on a gift mailed to every member: gift i is the TableMail row in
        /// contents option 123+i and costs option 126+i medals, once in option 129 seconds. The members in play see the
        /// gift's time and the medals left.
        /// </summary>
        static void MedalGift(Client c, PacketReader r, Pc pc)
        {
            uint mailTid = r._Reader.ReadUInt32();
            InGuild(c, r, pc, g =>
            {
                float[] o = c.World.ContentsOptions;
                int i = Enumerable.Range(0, 3).FirstOrDefault(k => (uint)o[MedalGiftMailOption + k] == mailTid, -1);
                Func<string, string> mail = ObjectTables.Rows("TableMail.csv").FirstOrDefault(x => x("TID") == mailTid.ToString());
                if (!Manages(g, pc) || i < 0 || mail == null) { c.Nak(r._ID, ErrNotAllowed); return; }
                int cost = (int)o[MedalGiftCostOption + i];
                if (DateTime.UtcNow < g.MedalGiftTime.AddSeconds(o[MedalGiftWaitOption])) { c.Nak(r._ID, ErrGiftWait); return; }
                if (g.Medal < cost) { c.Nak(r._ID, ErrLackMedal); return; }
                g.Medal -= cost;
                g.MedalGiftTime = DateTime.UtcNow;
                foreach (Pc m in c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).Where(p => g.Members.ContainsKey(p.No)).ToList())
                    Economy.Of(c.World).SendMail(c, m, g.Name, mail("Desc"), byte.Parse(mail("ProductType")), uint.Parse(mail("ProductKind")), uint.Parse(mail("ProductValue")));
                AddHistory(c, g, GuildHistoryType.MedalGift, pc, cost);
                ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildMedalGiftNtf, w => w.FileTime(g.MedalGiftTime));
                ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildMedalAck, w => w.Write(g.Medal));
            });
        }

        /// <summary>A member shares one of its ended battles to the guild's library; the members in play are told to load it again.</summary>
        static void BattleShare(Client c, PacketReader r, Pc pc)
        {
            ulong key = r._Reader.ReadUInt64();
            InGuild(c, r, pc, g =>
            {
                BattleRecord rec = BattlesArea.Of(c.World).History.Find(b => b.Key == key && (b.AtkNo == pc.No || b.DefNo == pc.No));
                if (rec == null) { c.Nak(r._ID, BattlesArea.Err.NoRecord); return; }
                g.Shared.RemoveAll(x => x.rec == rec);
                g.Shared.Add((pc, rec));
                ToMembers(c, g, (ushort)SgTrGameBattle.eSgTrGameBattleHistoryShareNtf, null);
            });
        }

        static void GuildInfo(Client c, PacketReader r, Pc pc)
        {
            uint no = r._Reader.ReadUInt32();
            Guild g = Social.Of(c.World).Guilds.Find(x => x.No == no);
            c.Reply(r, w => GuildInfoEx(w, g));
        }

        static void GuildMemberList(Client c, PacketReader r, Pc pc)
        {
            uint no = r._Reader.ReadUInt32();
            Guild g = Social.Of(c.World).Guilds.Find(x => x.No == no);
            if (g == null) { c.Nak(r._ID, ErrGuildNotFound); return; }
            List<Pc> members = c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).Where(p => g.Members.ContainsKey(p.No)).ToList();
            c.Reply(r, w => MemberInfos(w, g, members));
        }

        /// <summary>ReadGuildMemberInfo for each PC, after their count; one not yet a member has grade 0.</summary>
        static void MemberInfos(BinaryWriter w, Guild g, List<Pc> pcs)
        {
            w.Write((byte)pcs.Count);
            foreach (Pc m in pcs) MemberInfo(w, g, m);
        }

        static void MemberInfo(BinaryWriter w, Guild g, Pc m)
        {
            w.Write(m.No); w.Str(m.Name, 17); w.Write(m.Race); w.Write(m.Lv); w.Write(m.MainHeroTid);
            w.Write(m.Trophy[0]); w.Write(m.Rank); w.Write((byte)0); w.Write(g.Members.TryGetValue(m.No, out byte grade) ? grade : (byte)0);
            w.Write(0u); w.Write(0); w.Write(0); w.FileTime(DateTime.MinValue); w.Write(false);
        }

        static void GuildHistoryAll(Client c, PacketReader r, Pc pc) => InGuild(c, r, pc, g => c.Reply(r, w =>
        {
            w.Write((byte)g.History.Count);
            foreach (var e in g.History) HistoryRecord(w, e);
        }));

        static void HistoryRecord(BinaryWriter w, (DateTime time, byte type, Pc pc, long value) e)
        {
            w.FileTime(e.time); w.Write(e.type); w.Write(e.pc.No); w.Str(e.pc.Name, 17); w.Write(e.pc.Race);
            w.Write(e.pc.MainHeroTid); w.Write(e.pc.Rank); w.Write(e.value);
        }

        /// <summary>Notes an event in the guild's history; the members in play see it.</summary>
        static void AddHistory(Client c, Guild g, GuildHistoryType type, Pc pc, long value)
        {
            var e = (DateTime.UtcNow, (byte)type, pc, value);
            g.History.Add(e);
            ToMembers(c, g, (ushort)SgTrGameGuild.eSgTrGameGuildHistoryNtf, w => HistoryRecord(w, e));
        }

        /// <summary>A friendly battle offered to the guild: every member online hears of it (a 101-character slot for the name).</summary>
        static void FriendlyApply(Client c, PacketReader r, Pc pc)
        {
            byte layout = r._Reader.ReadByte();
            string text = r._Reader.Str(101);
            InGuild(c, r, pc, g =>
            {
                if (!g.FriendlyApplied.Add(pc.No)) { c.Nak(r._ID, ErrFriendlyOpen); return; }
                g.Chat.Add(((byte)ChatGuildKind.BattleFriendly, pc, text, 0));    // the offer stays in the guild chat for the members to take
                foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No)))
                {
                    x.Send((ushort)SgTrGameGuild.eSgTrGameGuildBattleFriendlyApplyAck, w => { w.Write(pc.No); w.Str(pc.Name, 101); });
                    x.Send((ushort)SgTrGameChat.eSgTrGameChatGuildAck, w => { w.Write(0u); GuildChatRecord(w, g, (byte)ChatGuildKind.BattleFriendly, pc, text, 0); });
                }
            });
        }

        /// <summary>The PC's guild castle and the level stat of its level (null: none built).</summary>
        public static (Structure castle, LvStatRow stat) Castle(Pc pc)
        {
            Structure castle = pc.Structures.Find(x => ObjectTables.Object(x.Tid)?.Kind == GuildCastleKind && x.BuildRemainSec == 0);
            return (castle, castle == null ? null : ObjectTables.Stat(castle.Tid, castle.Lv));
        }

        /// <summary>
        /// A guild member with a guild castle buys the buff of a type: the buff table's row of that type for the guild's
        /// level, lasting as long as the castle's level gives (its output).
        /// </summary>
        static void GuildBuffBuy(Client c, PacketReader r, Pc pc)
        {
            byte type = r._Reader.ReadByte();
            InGuild(c, r, pc, g =>
            {
                LvStatRow castle = Castle(pc).stat;
                if (castle == null) { c.Nak(r._ID, ErrNoCastle); return; }
                uint tid = ObjectTables.Rows("TableGuildBuff.csv")
                    .Where(row => row("Type") == type.ToString() && byte.TryParse(row("GuildLvMin"), out byte min) && byte.TryParse(row("GuildLvMax"), out byte max) && g.Lv >= min && g.Lv <= max)
                    .Select(row => uint.Parse(row("TID"))).FirstOrDefault();
                if (tid == 0) { c.Nak(r._ID, ErrNoBuff); return; }
                Social.Of(c.World).Buffs[pc.No] = (tid, DateTime.UtcNow.AddSeconds(castle.Output));
                c.Send((ushort)SgTrGameStructure.eSgTrGameStructureGuildBuffInfoAck, w => { w.Write(tid); w.Write(castle.Output); w.Write(true); });
            });
        }

        /// <summary>
        /// What a guild mate sees of an open friendly battle offer: the offering PC's race, guild buff, defence heroes
        /// and village (no global or personal buffs, no past friendly battles kept).
        /// </summary>
        static void FriendlyInfo(Client c, PacketReader r, Pc pc)
        {
            long target = r._Reader.ReadInt64();
            InGuild(c, r, pc, g =>
            {
                Pc t = c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).FirstOrDefault(p => p.No == target);
                if (t == null || !g.Members.ContainsKey(target) || !g.FriendlyApplied.Contains(target)) { c.Nak(r._ID, ErrFriendlyOpen); return; }
                Social s = Social.Of(c.World);
                uint buff = s.Buffs.TryGetValue(target, out var b) && b.end > DateTime.UtcNow ? b.tid : 0u;
                List<Hero> defenders = t.Heroes.Where(h => h.DefenceStructureNo != 0).Take(3).ToList();
                c.Send((ushort)SgTrGameGuild.eSgTrGameGuildBattleFriendlyChatInfoAck, w =>
                {
                    w.Write(t.Race);
                    w.Write(buff);
                    w.Write((byte)0); for (int i = 0; i < 30; i++) { w.Write(0u); w.Write((byte)0); }                    // global buffs
                    w.Write((byte)0); for (int i = 0; i < 30; i++) { w.Write(new byte[13]); w.Write(0f); w.Write(0); w.Write(0u); }  // personal buffs
                    w.Write((byte)defenders.Count);
                    for (int i = 0; i < 3; i++) w.HeroInfo(i < defenders.Count ? defenders[i] : null);
                    for (int i = 0; i < 10; i++) { w.Write(0ul); w.Str("", 17); w.Write((byte)0); }                   // past friendly battles
                    w.Write((ushort)t.Structures.Count);
                    foreach (Structure x in t.Structures) w.StructureInfo(x, t.No);
                });
            });
        }

        static void GuildNoticeSet(Client c, PacketReader r, Pc pc)
        {
            string text = r._Reader.Str(Define.GUILD_NOTICE_LEN_MAX);
            InGuild(c, r, pc, g =>
            {
                g.Notice = text;
                c.Reply(r);
                foreach (Client x in Players(c, x => g.Members.ContainsKey(x.Pc.No)))
                    x.Send((ushort)SgTrGameGuild.eSgTrGameGuildNoticeNtf, w => w.Str(text, 200));
            });
        }

        /// <summary>ReadGuildInfo: number, name, emblem; no guild is number 0.</summary>
        public static void GuildInfo(BinaryWriter w, Guild g)
        {
            w.Write(g == null ? 0u : g.No);
            w.Str(g?.Name, 20);
            w.Write(g == null ? new byte[8] : g.Emblem);
        }

        /// <summary>ReadGuildInfoEx; a null guild is written as "no guild".</summary>
        public static void GuildInfoEx(BinaryWriter w, Guild g)
        {
            GuildInfo(w, g);
            w.FileTime(g == null ? DateTime.MinValue : g.Created);
            w.Write(g == null ? (byte)0 : g.JoinType);
            w.Write(g == null ? 0 : g.Medal); w.Write(g == null ? 0 : g.Point);
            w.Write(g == null ? (byte)0 : g.Lv);
            w.Write(0u);
            w.Write(g == null ? (byte)0 : (byte)g.Members.Count);
            w.Write(g == null ? (byte)0 : Guild.MemberMax);
            w.Str(g?.Intro, 100);
            w.Write(g == null ? 0 : g.NeedTrophy);
            w.FileTime(g == null ? DateTime.MinValue : g.MedalGiftTime);
        }
    }
}
