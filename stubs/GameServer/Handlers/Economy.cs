// Stands in for the game server: economy requests (time shop and its free box from the shop, random box and reward
// tables, cash shop with the unpaid billing, coupons, the seven-day attendance and the month's calendar, events,
// achievements and daily quests with their rewards).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    /// <summary>A TableShop row: the time shop of a race at a hall level.</summary>
    public class ShopRow
    {
        public uint Tid; public List<uint> Slots = new List<uint>(); public uint RefreshSec, RefreshPrice, FreeBoxTid, FreeBoxCooldownSec, FreeBoxMax;
        /// <summary>The hours of the day (UTC) at which the free box refills (FreeBoxTimeForInit).</summary>
        public List<uint> FreeBoxRefillHours = new List<uint>();
        public byte RefreshPayType, RefreshPayKind;
    }

    /// <summary>A TableReward row: cash, money (gold, wood, stone), runes, battle stone, exp and medals.</summary>
    public class RewardRow { public uint Tid, Cash, BattleStone; public ulong[] Money = new ulong[3]; public uint[] Rune = new uint[5]; public int Exp, Medal; }

    public class ShopSlot { public uint Tid; public byte ProductType, PayType; public uint ProductKind, ProductValue, PayKind, PayValue, Bought, BuyMax = 1; }

    /// <summary>A cash shop item: market items are paid through the publisher's billing, the others with cash (gems).</summary>
    public class CashItem { public uint Tid, Category; public string Id = "", Name = ""; public bool Market; public byte ProductType; public uint ProductKind, ProductValue, Price; }

    /// <summary>The economy side of the world: each PC's time shop, the cash shop catalogue, coupons.</summary>
    public class Economy
    {
        static readonly ConditionalWeakTable<World, Economy> s_Of = new ConditionalWeakTable<World, Economy>();
        public static Economy Of(World w) => s_Of.GetValue(w, _ => new Economy());

        /// <summary>What each slot of the shop table sells (the slot TIDs of TableShop's ShopSlot lists).</summary>
        public static readonly Dictionary<uint, ShopSlot> ShopGoods = new Dictionary<uint, ShopSlot>
        {
            [1] = new ShopSlot { ProductType = (byte)RewardType.Money, ProductKind = (uint)MoneyType.Gold, ProductValue = 100, PayType = (byte)ShopPriceType.Cash, PayValue = 5 },
            [2] = new ShopSlot { ProductType = (byte)RewardType.Money, ProductKind = (uint)MoneyType.Wood, ProductValue = 200, PayType = (byte)ShopPriceType.Cash, PayValue = 10 },
            [3] = new ShopSlot { ProductType = (byte)RewardType.Money, ProductKind = (uint)MoneyType.Stone, ProductValue = 300, PayType = (byte)ShopPriceType.Cash, PayValue = 15 },
            [4] = new ShopSlot { ProductType = (byte)RewardType.Rune, ProductKind = 0, ProductValue = 10, PayType = (byte)ShopPriceType.Gold, PayKind = (uint)MoneyType.Gold, PayValue = 200 },
        };
        readonly Random m_Random = new Random();
        /// <summary>Events the operator has running, by TID: type (GameEventType), kind and value (for FreeTime: seconds finished free).</summary>
        public readonly Dictionary<uint, (byte type, byte kind, uint value)> Events = new Dictionary<uint, (byte, byte, uint)>();
        public const int LoginEventSlots = 10;
        /// <summary>The seconds of work finished free while FreeTime events run: the largest one's, as the client prices it.</summary>
        public uint FreeTime => Events.Values.Where(e => e.type == (byte)GameEventType.FreeTime).Select(e => e.value).DefaultIfEmpty(0u).Max();

        /// <summary>The operator starts an event (or ends it): every client in play hears of it at once; returns how many did.</summary>
        public static int SetEvent(GameServer server, uint tid, GameEventType type, uint value, bool run = true)
        {
            Economy e = Of(server.World);
            if (run) e.Events[tid] = ((byte)type, 0, value); else e.Events.Remove(tid);
            var clients = server.World.Accounts.Values.SelectMany(a => server.ClientsOf(a)).Where(c => c.Pc != null).ToList();
            foreach (Client c in clients)
                c.Send((ushort)SgTrGameEvent.eSgTrGameEventInfoNtf, w => { w.Write(run); EconomyArea.EventInfo(w, tid, run, ((byte)type, 0, value)); });
            return clients.Count;
        }

        /// <summary>The running events in the fixed slots the PC total info carries (for its writer).</summary>
        public void LoginEvents(BinaryWriter w)
        {
            var list = Events.Take(LoginEventSlots).ToList();
            for (int i = 0; i < LoginEventSlots; i++)
                if (i < list.Count) EconomyArea.EventInfo(w, list[i].Key, true, list[i].Value); else EconomyArea.EventInfo(w, 0, false, (0, 0, 0));
        }

        public readonly Dictionary<long, (DateTime refreshAt, List<ShopSlot> slots)> Shops = new Dictionary<long, (DateTime, List<ShopSlot>)>();
        /// <summary>Category TID -> (order, type: 0 crystals from the market, 1 items bought with crystals, name).</summary>
        public readonly Dictionary<uint, (byte order, byte type, string name)> CashCategories = new Dictionary<uint, (byte, byte, string)>
        {
            [1] = (0, 0, "Crystal"),
            [2] = (1, 1, "Item"),
        };
        public readonly List<CashItem> CashItems = new List<CashItem>
        {
            new CashItem { Tid = 101, Category = 1, Id = "crystal_100", Name = "Crystal x100", Market = true, ProductType = (byte)RewardType.Cash, ProductValue = 100, Price = 1 },
            new CashItem { Tid = 201, Category = 2, Id = "gold_1000", Name = "Gold x1000", ProductType = (byte)RewardType.Money, ProductKind = (uint)MoneyType.Gold, ProductValue = 1000, Price = 50 },
            new CashItem { Tid = 202, Category = 2, Id = "wood_1000", Name = "Wood x1000", ProductType = (byte)RewardType.Money, ProductKind = (uint)MoneyType.Wood, ProductValue = 1000, Price = 50 },
        };
        /// <summary>Coupon code -> gift (cash); each PC uses a code once.</summary>
        public readonly Dictionary<string, uint> Coupons = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase);
        public readonly HashSet<(long, string)> CouponsUsed = new HashSet<(long, string)>();
        public const uint AttendanceDays = 7, AttendanceEventTid = 1, AttendanceGold = 100, CalendarDays = 28;
        /// <summary>PC number -> the day (UTC) its attendance gift was last taken.</summary>
        public readonly Dictionary<long, DateTime> AttendanceTaken = new Dictionary<long, DateTime>();
        uint m_NextMailNo = 1;

        /// <summary>A new stock every refresh time of the PC's shop row: its slots' goods, each once.</summary>
        public List<ShopSlot> Stock(Pc pc, bool renew = false)
        {
            if (renew || !Shops.TryGetValue(pc.No, out var shop) || shop.refreshAt <= DateTime.UtcNow)
            {
                ShopRow row = ShopOf(pc);
                var slots = new List<ShopSlot>();
                foreach (uint tid in row?.Slots ?? new List<uint>())
                    if (ShopGoods.TryGetValue(tid, out ShopSlot g))
                        slots.Add(new ShopSlot { Tid = tid, ProductType = g.ProductType, ProductKind = g.ProductKind, ProductValue = g.ProductValue, PayType = g.PayType, PayKind = g.PayKind, PayValue = g.PayValue });
                shop = (DateTime.UtcNow.AddSeconds(row?.RefreshSec ?? 3600), slots);
                Shops[pc.No] = shop;
            }
            return shop.slots;
        }

        /// <summary>The first TableShop row of the PC's race and hall level, as the client's time shop picks it.</summary>
        public static ShopRow ShopOf(Pc pc)
        {
            Structure hall = pc.Structures.Find(x => ObjectTables.Object(x.Tid) is ObjectRow o && o.Type == 1 && o.Kind == (byte)StructureKind.Hall);
            string lv = (hall?.Lv ?? 1).ToString(), race = pc.Race.ToString();
            return ObjectTables.Rows("TableShop.csv").Where(c => c("Race") == race && c("HallLv") == lv).Select(c => new ShopRow
            {
                Tid = U(c("TID")), Slots = c("ShopSlot").Split('|').Where(x => x.Length > 0).Select(uint.Parse).ToList(), RefreshSec = U(c("RefreshTime")),
                RefreshPayType = (byte)U(c("RefreshPriceType")), RefreshPayKind = (byte)U(c("RefreshPriceKind")), RefreshPrice = U(c("RefreshPriceValue")),
                FreeBoxTid = U(c("FreeBoxTid")), FreeBoxCooldownSec = U(c("FreeBoxCooltimeForPickedUp")), FreeBoxMax = U(c("FreeBoxOpenedMaxCount")),
                FreeBoxRefillHours = c("FreeBoxTimeForInit").Split('|').Where(x => x.Length > 0).Select(uint.Parse).ToList(),
            }).FirstOrDefault();
        }

        /// <summary>Draws one reward of a TableRandomBox row by the rates of its rewards; null when the box is unknown or empty.</summary>
        public RewardRow Draw(uint box)
        {
            Func<string, string> c = ObjectTables.Rows("TableRandomBox.csv").FirstOrDefault(x => x("TID") == box.ToString());
            if (c == null) return null;
            var rewards = Enumerable.Range(1, 10).Select(i => (tid: U(c($"Reward_{i:00}")), rate: U(c($"Rate_{i:00}")))).Where(x => x.tid != 0 && x.rate != 0).ToList();
            if (rewards.Count == 0) return null;
            long roll = m_Random.NextInt64(rewards.Sum(x => (long)x.rate));
            foreach (var x in rewards)
            {
                if (roll < x.rate) return Reward(x.tid);
                roll -= x.rate;
            }
            return null;
        }

        public static RewardRow Reward(uint tid) => ObjectTables.Rows("TableReward.csv").Where(c => c("TID") == tid.ToString()).Select(c => new RewardRow
        {
            Tid = tid, Cash = U(c("Cash")), Money = new[] { UL(c("Gold")), UL(c("Wood")), UL(c("Stone")) },
            Rune = new[] { U(c("FireRune")), U(c("WaterRune")), U(c("WindRune")), U(c("EarthRune")), U(c("LightRune")) },
            BattleStone = U(c("BattleStone")), Exp = (int)U(c("Exp")), Medal = (int)U(c("Medal")),
        }).FirstOrDefault();

        static uint U(string s) => uint.TryParse(s, out uint v) ? v : 0;
        static ulong UL(string s) => ulong.TryParse(s, out ulong v) ? v : 0;

        /// <summary>The month's calendar: a login on a new UTC day reaches its next day (after the 28th the 1st), not yet seen,
        /// and mails that day's TableAttendance reward (its TableMail row).</summary>
        public void CountCalendarDay(Client c, Pc pc)
        {
            if (pc.AttendanceDate == DateTime.UtcNow.Date) return;
            pc.AttendanceDate = DateTime.UtcNow.Date;
            pc.AttendanceCnt = pc.AttendanceCnt % CalendarDays + 1;
            pc.AttendanceChecked = false;
            string mail = ObjectTables.Rows("TableAttendance.csv").Where(x => x("TID") == pc.AttendanceCnt.ToString()).Select(x => x("MailTID")).FirstOrDefault();
            Func<string, string> m = ObjectTables.Rows("TableMail.csv").FirstOrDefault(x => x("TID") == mail);
            if (m != null) SendMail(c, pc, "Attendance", m("Desc"), (byte)U(m("ProductType")), U(m("ProductKind")), U(m("ProductValue")));
        }

        public Mail SendMail(Client c, Pc pc, string sender, string text, byte giftType, uint giftKind, uint giftValue)
        {
            uint no = Math.Max(m_NextMailNo, pc.Mails.Count == 0 ? 1 : pc.Mails.Max(m => m.No) + 1);
            m_NextMailNo = no + 1;
            Mail m = new Mail { No = no, Type = 0, Sender = sender, Text = text, Expire = DateTime.UtcNow.AddDays(7), GiftType = giftType, GiftKind = giftKind, GiftValue = giftValue };
            pc.Mails.Add(m);
            foreach (Client x in c.Server.ClientsOf(pc.Account).Where(x => x.Pc == pc))
                x.Send((ushort)SgTrGameMail.eSgTrGameMailArriveNtf, w => EconomyArea.MailInfo(w, m));
            return m;
        }
    }

    public class EconomyArea : IArea
    {
        public const uint ErrLackCash = 400, ErrSoldOut = 401, ErrNoSlot = 402, ErrFreeBoxWait = 403, ErrUnpaid = 404, ErrNoItem = 405,
            ErrCouponUnknown = 406, ErrCouponUsed = 407, ErrNotDone = 408, ErrLackMoney = 409, ErrAttendanceTaken = 410;

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Shop_OnProtocol_Shop_Open] = VillageArea.Pc(ShopOpen);
            h[PacketID.Protocol_Shop_OnProtocol_Shop_Update] = VillageArea.Pc(ShopRefresh);
            h[PacketID.Protocol_Shop_OnProtocol_Shop_Buy] = VillageArea.Pc(ShopBuy);
            h[PacketID.Protocol_Shop_OnProtocol_FreeBox_Open] = VillageArea.Pc(FreeBoxOpen);
            h[PacketID.Protocol_CashShop_OnCashShopCategory] = VillageArea.Pc(CashCategory);
            h[PacketID.Protocol_CashShop_OnCashShopInfo] = VillageArea.Pc(CashInfo);
            h[PacketID.Protocol_CashShop_OnCashShopBuy] = VillageArea.Pc(CashBuy);
            h[PacketID.Protocol_Service_OnProtocol_CouponUse] = VillageArea.Pc(Coupon);
            h[PacketID.Protocol_Pc_OnProtocol_PC_AttendanceEventInfo] = VillageArea.Pc(AttendanceInfo);
            h[PacketID.Protocol_Pc_OnProtocol_PC_AttendanceEventReward] = VillageArea.Pc(AttendanceReward);
            h[PacketID.Protocol_Achieve_OnProtocol_Achieve_Complete] = VillageArea.Pc(AchieveComplete);
            h[PacketID.Protocol_Achieve_OnProtocol_DailyQuest_Complete] = VillageArea.Pc(DailyQuestComplete);
        }

        // ---- time shop -----------------------------------------------------------------------------------------

        static void ShopOpen(Client c, PacketReader r, Pc pc)
        {
            byte type = r._Reader.ReadByte();
            List<ShopSlot> stock = Economy.Of(c.World).Stock(pc);
            c.Reply(r, w =>
            {
                w.Write(type); w.Write(ShopRemain(c, pc));
                FreeBox(w, pc);
                Slots(w, stock);
            });
        }

        /// <summary>A new stock before its time, for cash.</summary>
        static void ShopRefresh(Client c, PacketReader r, Pc pc)
        {
            byte type = r._Reader.ReadByte();
            ShopRow row = Economy.ShopOf(pc);
            if (row == null || !Pay(pc, row.RefreshPayType, row.RefreshPayKind, row.RefreshPrice)) { c.Nak(r._ID, ErrLackCash); return; }
            List<ShopSlot> stock = Economy.Of(c.World).Stock(pc, renew: true);
            SendCash(c, pc); SendMoney(c, pc);
            c.Reply(r, w => { w.Write(type); w.Write(ShopRemain(c, pc)); Slots(w, stock); });
        }

        static void ShopBuy(Client c, PacketReader r, Pc pc)
        {
            byte type = r._Reader.ReadByte(), pos = r._Reader.ReadByte();
            List<ShopSlot> stock = Economy.Of(c.World).Stock(pc);
            ShopSlot s = pos < stock.Count ? stock[pos] : null;
            uint state = s == null ? ErrNoSlot : s.Bought >= s.BuyMax ? ErrSoldOut : !Pay(pc, s.PayType, s.PayKind, s.PayValue) ? ErrLackCash : 0u;
            if (state == 0)
            {
                s.Bought++;
                Grant(pc, s.ProductType, s.ProductKind, s.ProductValue);
                SendCash(c, pc); SendMoney(c, pc); SendRune(c, pc);
            }
            c.Reply(r, w => { w.Write(state); w.Write(type); w.Write(pos); Slot(w, s ?? new ShopSlot()); });
        }

        /// <summary>The shop row's free box: a few openings with a wait between them, each a draw from its random box.</summary>
        static void FreeBoxOpen(Client c, PacketReader r, Pc pc)
        {
            byte type = r._Reader.ReadByte();
            ShopRow row = Economy.ShopOf(pc);
            RefillFreeBox(pc);
            if (row == null || pc.FreeBoxOpened >= row.FreeBoxMax || pc.FreeBoxNext > DateTime.UtcNow) { c.Nak(r._ID, ErrFreeBoxWait); return; }
            RewardRow reward = Economy.Of(c.World).Draw(row.FreeBoxTid);
            if (reward == null) { c.Nak(r._ID, ErrNoItem); return; }
            pc.FreeBoxOpened++;
            pc.FreeBoxNext = DateTime.UtcNow.AddSeconds(row.FreeBoxCooldownSec);
            ulong[] over = Grant(pc, reward);
            SendCash(c, pc); SendMoney(c, pc); SendRune(c, pc);
            c.Server.Log($"[server] free box {row.FreeBoxTid} gave reward {reward.Tid}");
            c.Reply(r, w =>
            {
                w.Write(row.Tid); w.Write((byte)0);
                FreeBox(w, pc);
                w.Write((byte)0);                                           // reward box type
                RewardInfo(w, reward);
                foreach (ulong o in over) w.Write(o);                       // what the storages could not hold
            });
        }

        /// <summary>ReadEventInfo.</summary>
        public static void EventInfo(BinaryWriter w, uint tid, bool use, (byte type, byte kind, uint value) e)
        {
            w.Write(tid); w.Write(use); w.Write(e.type); w.Write(e.kind); w.Write(e.value);
        }

        /// <summary>ReadRewardInfo: cash, money, runes, battle stone, exp, medal, hero piece and count, ancient items.</summary>
        public static void RewardInfo(BinaryWriter w, RewardRow x)
        {
            w.Write(x.Cash); foreach (ulong m in x.Money) w.Write(m); foreach (uint u in x.Rune) w.Write(u);
            w.Write(x.BattleStone); w.Write(x.Exp); w.Write(x.Medal); w.Write(0u); w.Write(0u);
            for (int i = 0; i < 5; i++) w.Write(0u);
        }

        static uint ShopRemain(Client c, Pc pc) => VillageArea.Remain(Economy.Of(c.World).Shops[pc.No].refreshAt);

        /// <summary>Once its refill time has come the free box is full again, until the next of the shop row's refill hours.</summary>
        static void RefillFreeBox(Pc pc)
        {
            if (pc.FreeBoxRefill > DateTime.UtcNow) return;
            pc.FreeBoxOpened = 0;
            DateTime now = DateTime.UtcNow;
            pc.FreeBoxRefill = (Economy.ShopOf(pc)?.FreeBoxRefillHours ?? new List<uint>()).DefaultIfEmpty(0u)
                .Select(h => now.Date.AddHours(h)).Select(t => t > now ? t : t.AddDays(1)).Min();
        }

        /// <summary>The free box as the client reads it: seconds to its refill, seconds of its cool time left, boxes opened.</summary>
        public static void FreeBox(BinaryWriter w, Pc pc)
        {
            RefillFreeBox(pc);
            w.Write(VillageArea.Remain(pc.FreeBoxRefill)); w.Write(VillageArea.Remain(pc.FreeBoxNext)); w.Write(pc.FreeBoxOpened);
        }

        static void Slots(BinaryWriter w, List<ShopSlot> stock) { w.Write((byte)stock.Count); foreach (ShopSlot s in stock) Slot(w, s); }

        static void Slot(BinaryWriter w, ShopSlot s)
        {
            w.Write(s.Tid); w.Str("", 64);
            w.Write(s.ProductType); w.Write(s.ProductKind); w.Write(s.ProductValue);
            w.Write(s.PayType); w.Write(s.PayKind); w.Write(s.PayValue);
            w.Write(s.Bought); w.Write(s.BuyMax);
        }

        // ---- cash shop -----------------------------------------------------------------------------------------

        static void CashCategory(Client c, PacketReader r, Pc pc)
        {
            var cats = Economy.Of(c.World).CashCategories;
            c.Reply(r, w =>
            {
                w.Write((byte)cats.Count);
                foreach (var k in cats) { w.Write(k.Key); w.Write(k.Value.order); w.Write(k.Value.type); w.Str(k.Value.name, 50); }
            });
        }

        static void CashInfo(Client c, PacketReader r, Pc pc)
        {
            uint category = r._Reader.ReadUInt32();
            List<CashItem> items = Economy.Of(c.World).CashItems.Where(i => i.Category == category).ToList();
            c.Reply(r, w =>
            {
                w.Write(category);
                w.Write((byte)items.Count);
                foreach (CashItem i in items)
                {
                    w.Write(i.Tid); w.Write((byte)RaceType.NONE); w.Str(i.Name, 50); w.Str("", 50); w.Write((byte)i.Tid); w.Str(i.Id, 50);   // race NONE: sold to every race
                    w.Write((byte)1); w.Write((byte)0); w.Write((byte)0); w.Write((byte)0);
                    w.Write(i.ProductType); w.Write(i.ProductKind); w.Write(i.ProductValue);
                    w.FileTime(DateTime.MinValue); w.FileTime(DateTime.MinValue); w.Str("", 50); w.Write(i.Price);
                }
            });
        }

        /// <summary>
        /// Items bought with cash are paid here. A market item needs a receipt the publisher's billing has paid:
        /// this server has no billing behind it (the stand-in answers unpaid), so every market purchase is refused.
        /// </summary>
        static void CashBuy(Client c, PacketReader r, Pc pc)
        {
            r._Reader.ReadUInt32(); uint category = r._Reader.ReadUInt32(); uint tid = r._Reader.ReadUInt32(); r._Reader.ReadByte();
            r._Reader.Str(Const.MARKET_PRODUCT_ID_LEN); string receipt = r._Reader.Str(Const.RECEIPT_LEN);
            CashItem item = Economy.Of(c.World).CashItems.Find(i => i.Tid == tid && i.Category == category);
            if (item == null) { c.Nak(r._ID, ErrNoItem); return; }
            if (item.Market) { c.Server.Log($"[server] market purchase of {item.Id} refused: unpaid"); c.Nak(r._ID, ErrUnpaid); return; }
            if (pc.Account.Cash < item.Price) { c.Nak(r._ID, ErrLackCash); return; }
            pc.Account.Cash -= item.Price;
            Grant(pc, item.ProductType, item.ProductKind, item.ProductValue);
            SendCash(c, pc); SendMoney(c, pc);
            c.Reply(r, w => { w.Write(pc.Account.Cash); w.Write(item.ProductType == (byte)RewardType.Cash ? item.ProductValue : 0u); w.Write(true); });
        }

        // ---- coupons, attendance, achievements -----------------------------------------------------------------

        /// <summary>A known code, once per PC: its gift comes by mail.</summary>
        static void Coupon(Client c, PacketReader r, Pc pc)
        {
            r._Reader.ReadByte();
            string code = r._Reader.Str(Define.COUPON_CODE_LEN_MAX).Trim();
            Economy e = Economy.Of(c.World);
            if (!e.Coupons.TryGetValue(code, out uint cash)) { c.Nak(r._ID, ErrCouponUnknown); return; }
            if (!e.CouponsUsed.Add((pc.No, code.ToUpperInvariant()))) { c.Nak(r._ID, ErrCouponUsed); return; }
            e.SendMail(c, pc, "Coupon", code, (byte)RewardType.Cash, 0, cash);
            c.Reply(r, w => w.Write(cash));
        }

        /// <summary>The seven-day attendance: the day reached (one more each day the gift is taken) and whether today's gift is taken.</summary>
        static void AttendanceInfo(Client c, PacketReader r, Pc pc)
        {
            Economy e = Economy.Of(c.World);
            bool taken = e.AttendanceTaken.TryGetValue(pc.No, out DateTime last) && last == DateTime.UtcNow.Date;
            byte day = (byte)Math.Min(Economy.AttendanceDays, pc.SevenDayCnt + (taken ? 0u : 1u));
            c.Reply(r, w =>
            {
                w.Write(day); w.Write(taken);
                w.Write(Economy.AttendanceEventTid); w.FileTime(pc.Created.Date); w.FileTime(pc.Created.Date.AddDays(30));
                for (byte d = 1; d <= Economy.AttendanceDays; d++)
                {
                    w.Write(Economy.AttendanceEventTid * 10 + d); w.Write(d); w.Write(0u);
                    w.Write((byte)RewardType.Money); w.Write((uint)MoneyType.Gold); w.Write(Economy.AttendanceGold * d); w.Write((byte)0); w.Str("", 50); w.Str("", 50);
                }
            });
        }

        /// <summary>Today's gift, once a day, for the next day of the seven: 100 gold times the day.</summary>
        static void AttendanceReward(Client c, PacketReader r, Pc pc)
        {
            Economy e = Economy.Of(c.World);
            if (e.AttendanceTaken.TryGetValue(pc.No, out DateTime last) && last == DateTime.UtcNow.Date) { c.Nak(r._ID, ErrAttendanceTaken); return; }
            if (pc.SevenDayCnt >= Economy.AttendanceDays) { c.Nak(r._ID, ErrAttendanceTaken); return; }
            e.AttendanceTaken[pc.No] = DateTime.UtcNow.Date;
            pc.SevenDayCnt++;
            Grant(pc, (byte)RewardType.Money, (uint)MoneyType.Gold, Economy.AttendanceGold * pc.SevenDayCnt);
            SendMoney(c, pc);
            c.Reply(r);
        }

        /// <summary>A TableAchieve row: the progress each step needs and the TableReward row each step gives.</summary>
        static (List<ulong> need, List<uint> reward) AchieveRow(uint tid, QuestType type) => ObjectTables.Rows("TableAchieve.csv")
            .Where(c => c("TID") == tid.ToString() && c("QuestType") == ((int)type).ToString())
            .Select(c => (c("RequireProgress").Split('|').Where(x => x.Length > 0).Select(ulong.Parse).ToList(), c("Reward").Split('|').Where(x => x.Length > 0).Select(uint.Parse).ToList()))
            .FirstOrDefault();

        /// <summary>An achievement whose progress reached its step's need moves one step up and gives that step's reward.</summary>
        static void AchieveComplete(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32();
            var row = AchieveRow(tid, QuestType.Achieve);
            if (row.need == null || !pc.Achieves.TryGetValue(tid, out var a) || a.step >= row.need.Count || a.step >= row.reward.Count || a.progress < row.need[a.step]) { c.Nak(r._ID, ErrNotDone); return; }
            pc.Achieves[tid] = ((byte)(a.step + 1), a.progress);
            PayReward(c, pc, row.reward[a.step]);
            c.Reply(r, w => w.Write(tid));
        }

        /// <summary>A daily quest whose progress reached its need is completed once a day for its reward.</summary>
        static void DailyQuestComplete(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32();
            var row = AchieveRow(tid, QuestType.Daily);
            if (row.need == null || row.need.Count == 0 || row.reward.Count == 0 || !pc.DailyQuests.TryGetValue(tid, out var q) || q.complete || q.progress < row.need[0]) { c.Nak(r._ID, ErrNotDone); return; }
            pc.DailyQuests[tid] = (true, q.progress);
            PayReward(c, pc, row.reward[0]);
            c.Reply(r, w => w.Write(tid));
        }

        /// <summary>
        /// What the TableAchieve rows of a type and kind count (e.g. AchieveType.Battle, AchieveBattleKind.Win) happened
        /// once more: each such achievement and daily quest moves on, and the client is told.
        /// </summary>
        public static void Count(Client c, Pc pc, AchieveType type, byte kind)
        {
            foreach (var row in ObjectTables.Rows("TableAchieve.csv").Where(x => x("Type") == ((int)type).ToString() && x("Kind") == kind.ToString()))
            {
                uint tid = uint.Parse(row("TID"));
                if (row("QuestType") == ((int)QuestType.Achieve).ToString())
                {
                    pc.Achieves.TryGetValue(tid, out var a);
                    pc.Achieves[tid] = a = (a.step, a.progress + 1);
                    c.Send((ushort)SgTrGameAchieve.eSgTrGameAchieveUpdateNtf, w => { w.Write(tid); w.Write(a.step); w.Write(a.progress); });
                }
                else
                {
                    pc.DailyQuests.TryGetValue(tid, out var q);
                    pc.DailyQuests[tid] = q = (q.complete, q.progress + 1);
                    c.Send((ushort)SgTrGameAchieve.eSgTrGameAchieveDailyQuestUpdateNtf, w => { w.Write(tid); w.Write(q.complete); w.Write(q.progress); });
                }
            }
        }

        internal static void PayReward(Client c, Pc pc, uint reward)
        {
            RewardRow x = Economy.Reward(reward);
            if (x != null) Grant(pc, x);
            SendCash(c, pc); SendMoney(c, pc); SendRune(c, pc);
        }

        // ---- money ---------------------------------------------------------------------------------------------

        static bool Pay(Pc pc, byte type, uint kind, uint value)
        {
            if (type == (byte)RewardType.Cash) { if (pc.Account.Cash < value) return false; pc.Account.Cash -= value; return true; }
            if (type == (byte)RewardType.Money && kind < 3) { if (pc.Money[kind] < value) return false; pc.Money[kind] -= value; return true; }
            return false;
        }

        /// <summary>Money fills up to the storage's cap; cash and runes have none.</summary>
        public static void Grant(Pc pc, byte type, uint kind, uint value)
        {
            if (type == (byte)RewardType.Cash) pc.Account.Cash += value;
            else if (type == (byte)RewardType.Money && kind < 3) pc.Money[kind] = Math.Min(pc.MoneyMax[kind], pc.Money[kind] + value);
            else if (type == (byte)RewardType.Rune && kind < 5) pc.Rune[kind] += value;
        }

        /// <summary>A reward row given whole; returns the money the storages could not hold.</summary>
        public static ulong[] Grant(Pc pc, RewardRow x)
        {
            ulong[] over = new ulong[3];
            pc.Account.Cash += x.Cash;
            for (int i = 0; i < 3; i++)
            {
                ulong room = pc.MoneyMax[i] - Math.Min(pc.MoneyMax[i], pc.Money[i]);
                over[i] = x.Money[i] > room ? x.Money[i] - room : 0;
                pc.Money[i] += x.Money[i] - over[i];
            }
            for (int i = 0; i < 5; i++) pc.Rune[i] += x.Rune[i];
            pc.BattleStone[0] += x.BattleStone;
            return over;
        }

        public static void SendRune(Client c, Pc pc) =>
            c.Send((ushort)SgTrGamePc.eSgTrGamePcRuneAck, w => { foreach (uint u in pc.Rune) w.Write(u); });

        public static void SendCash(Client c, Pc pc) =>
            c.Send((ushort)SgTrGameCash.eSgTrGameCashUpdateNtf, w => { w.Write(0u); w.Write(pc.Account.Cash); });   // account cash 0, PC cash: as at login

        public static void SendMoney(Client c, Pc pc) =>
            c.Send((ushort)SgTrGamePc.eSgTrGamePcMoneyNtf, w => { foreach (ulong m in pc.Money) w.Write(m); foreach (ulong m in pc.MoneyMax) w.Write(m); });

        /// <summary>ReadMailInfo.</summary>
        public static void MailInfo(BinaryWriter w, Mail m)
        {
            w.Write(m.No); w.Write(m.Type); w.Write(VillageArea.Remain(m.Expire)); w.Write((byte)0);
            w.Str(m.Sender, 17); w.Str(m.Text, 101);
            w.Write(m.GiftType); w.Write(m.GiftKind); w.Write(m.GiftValue); w.Write((byte)0); w.Str("", 50); w.Str("", 50);
        }
    }
}
