// Stands in for the game server: structure jobs (training, unit and race skill research, hero level ups, ancient towers made
// in the lab), heroes (hire, attack, main and defence hero, revival) and hero requests, with costs, times and limits from the client's tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    public class ArmyArea : IArea
    {
        public const byte JobEnd = 0, JobCancel = 1;   // the client's StructureJobResult
        public const byte InvisibleFlag = 16;          // the client's StateFlag of a structure kept out of sight (a made, unplaced tower)
        public static class Err { public const uint NoJob = 300, MaxLevel = 301, LimitLevel = 302, NoHero = 303, HeroOwned = 304, BadLevel = 305, NoRequest = 306, HeroBusy = 307, RequestLimit = 308; }

        class JobTimer { public DateTime End; public ulong[] Paid = new ulong[3]; public uint PaidRune; public uint[] PaidAncient = new uint[5]; }
        static readonly ConditionalWeakTable<Structure, JobTimer> s_Jobs = new ConditionalWeakTable<Structure, JobTimer>();

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Job_Update] = VillageArea.Pc(JobUpdate);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Job] = VillageArea.Pc((c, r, pc) =>
            {
                Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
                if (s == null) c.Nak(r._ID, StructureArea.Err.NoStructure); else SendJob(c, s);
            });
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Storage] = VillageArea.Pc((c, r, pc) =>
            {
                Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
                if (s == null) c.Nak(r._ID, StructureArea.Err.NoStructure); else SendStorage(c, s);
            });
            h[PacketID.Protocol_Hero_OnHeroBuy] = VillageArea.Pc(HeroBuy);
            h[PacketID.Protocol_Hero_OnAttackSet] = VillageArea.Pc((c, r, pc) => SetHero(c, r, pc, tid =>
            {
                pc.AttackHeroTid = tid;
                if (Owned(pc, tid) is Hero hero) hero.DefenceStructureNo = 0;      // an attack hero leaves its tower
            }));
            h[PacketID.Protocol_Hero_OnMainSet] = VillageArea.Pc((c, r, pc) => SetHero(c, r, pc, tid => pc.MainHeroTid = tid));
            h[PacketID.Protocol_Hero_OnDefenceSet] = VillageArea.Pc((c, r, pc) =>
            {
                ushort no = r._Reader.ReadUInt16(); uint tid = r._Reader.ReadUInt32();
                Hero hero = Owned(pc, tid);
                if (tid != 0 && hero == null) { c.Nak(r._ID, Err.NoHero, tid); return; }
                if (tid != 0 && StructureArea.Find(pc, no) == null) { c.Nak(r._ID, StructureArea.Err.NoStructure, no); return; }
                foreach (Hero x in pc.Heroes.Where(x => x.DefenceStructureNo == no)) x.DefenceStructureNo = 0;
                if (hero != null) hero.DefenceStructureNo = no;
                if (tid != 0 && pc.AttackHeroTid == tid) pc.AttackHeroTid = 0;      // a defending hero no longer attacks
                c.Reply(r, w => { w.Write(no); w.Write(tid); });
            });
            h[PacketID.Protocol_Hero_OnHeroRevivalStart] = VillageArea.Pc(RevivalStart);
            h[PacketID.Protocol_Hero_OnHeroRevivalEnd] = VillageArea.Pc(RevivalEnd);
            h[PacketID.Protocol_Hero_OnHeroRevivalCancel] = VillageArea.Pc(RevivalCancel);
            h[PacketID.Protocol_HeroRequest_OnHeroRequestEx] = VillageArea.Pc((c, r, pc) =>
            {
                HeroQuest q = Quest(pc, r._Reader.ReadUInt32());
                if (q == null) { c.Nak(r._ID, Err.NoRequest); return; }
                HeroRequestRow row = HeroRequestRow.Get(q.Tid);
                c.Reply(r, w =>
                {
                    WriteQuest(w, q);
                    ulong[] reward = Reward(row);                                 // money kinds: the normal rewards, then the great one
                    for (int kind = 0; kind < 3; kind++) { w.Write(false); w.Write((byte)ResourceType.Money); w.Write((byte)kind); w.Write(reward[kind]); }
                });
            });
            h[PacketID.Protocol_HeroRequest_OnHeroRequestStart] = VillageArea.Pc(HeroRequestStart);
            h[PacketID.Protocol_HeroRequest_OnHeroRequestCancel] = VillageArea.Pc((c, r, pc) =>
            {
                uint tid = r._Reader.ReadUInt32();
                HeroQuest q = Quest(pc, tid);
                if (q == null || QuestState(q) != (byte)HeroRequestState.Processing) { c.Nak(r._ID, Err.NoRequest, tid); return; }
                q.State = 0; q.HeroTid = 0; q.Result = 0;                       // the hero comes back; the gold stays spent
                c.Reply(r, w => w.Write(tid));
            });
            h[PacketID.Protocol_HeroRequest_OnHeroRequestRewardReceive] = VillageArea.Pc((c, r, pc) =>
            {
                uint tid = r._Reader.ReadUInt32();
                HeroQuest q = Quest(pc, tid);
                if (q == null || QuestState(q) != (byte)HeroRequestState.Result) { c.Nak(r._ID, Err.NoRequest, tid); return; }
                ulong[] reward = Reward(HeroRequestRow.Get(tid));
                if (q.Result == (byte)HeroRequestResult.Failed) reward[0] = reward[1] = 0;
                if (q.Result != (byte)HeroRequestResult.GreatSuccess) reward[2] = 0;
                for (int i = 0; i < 3; i++) pc.Money[i] = Math.Min(pc.MoneyMax[i], pc.Money[i] + reward[i]);
                pc.HeroQuests.Remove(q);
                SendMoney(c, pc);
                c.Reply(r, w => w.Write(tid));
            });
        }

        // ---- revival: a hero fallen in a battle comes back for its level row's ReqMoney after its BuildTime, or sooner for cash ----

        /// <summary>
        /// A fallen hero's revival starts: its level row's ReqMoney is paid and its BuildTime runs. A flag (4 from the main screen's
        /// cash box, 5 from the hero camp's) pays the money held and the rest in cash, priced as the structures price it.
        /// </summary>
        static void RevivalStart(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32(); byte flag = r._Reader.ReadByte();
            Hero hero = Owned(pc, tid);
            LvStatRow st = hero == null ? null : ObjectTables.Stat(tid, hero.Lv);
            if (st == null) { c.Nak(r._ID, Err.NoHero, tid); return; }
            if (hero.State != (byte)HeroState.Dead) { c.Nak(r._ID, Err.HeroBusy, tid); return; }
            uint cash = 0;
            ulong[] money = StructureArea.MoneyPart(c.World, pc, st.ReqMoney, flag == 0 ? (byte)0 : (byte)CashUseFlag.FlagLackMoney, ref cash);
            if (pc.Account.Cash < cash) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, tid); return; }
            if (!StructureArea.Pay(pc, money)) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
            StructureArea.PayCash(pc, cash);
            SendMoney(c, pc);
            if (cash > 0) EconomyArea.SendCash(c, pc);
            hero.RevivalPaid = money;
            hero.State = (byte)HeroState.Revival; hero.RevivalEnd = DateTime.UtcNow.AddSeconds(st.BuildTime);
            c.Reply(r, w => { w.HeroInfo(hero); w.Write(flag); });
        }

        /// <summary>A revival ends when its time is up, or before it for the cash of the time left (priced as the client's MoneyMgr prices it).</summary>
        static void RevivalEnd(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32(); bool cash = r._Reader.ReadBoolean();
            Hero hero = Owned(pc, tid);
            if (hero == null) { c.Nak(r._ID, Err.NoHero, tid); return; }
            if (hero.State != (byte)HeroState.Revival) { c.Nak(r._ID, Err.HeroBusy, tid); return; }
            uint remain = VillageArea.Remain(hero.RevivalEnd);
            if (remain > StructureArea.FinishToleranceSec)
            {
                if (!cash) { c.Nak(r._ID, StructureArea.Err.NotFinished, remain); return; }
                if (!StructureArea.PayCash(pc, StructureArea.TimeCash(c.World, remain, ObjectTables.Stat(tid, hero.Lv)?.BuildTime ?? remain, 1))) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, tid); return; }
                EconomyArea.SendCash(c, pc);
            }
            hero.State = (byte)HeroState.None; hero.RevivalEnd = default;
            c.Reply(r, w => { w.HeroInfo(hero); w.Write(true); });
        }

        /// <summary>
        /// A cancelled revival gives back half of the money it took, as the hero camp's cancel box tells (50%); the hero stays fallen.
        /// Its reply carries the money paid, of which the client shows half (StructureBase.ShowMoneyIconEffectRefund).
        /// </summary>
        static void RevivalCancel(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32();
            Hero hero = Owned(pc, tid);
            if (hero == null) { c.Nak(r._ID, Err.NoHero, tid); return; }
            if (hero.State != (byte)HeroState.Revival) { c.Nak(r._ID, Err.HeroBusy, tid); return; }
            ulong[] refund = hero.RevivalPaid ?? new ulong[3];
            for (int i = 0; i < 3; i++) pc.Money[i] += refund[i] / 2;
            hero.State = (byte)HeroState.Dead; hero.RevivalEnd = default;
            SendMoney(c, pc);
            c.Reply(r, w => { w.HeroInfo(hero); foreach (ulong m in refund) w.Write(m); });
        }

        // ---- hero requests: offered from TableHeroRequest by the hall level, one hero each, a limited number running at once ----

        /// <summary>The PC's requests; a row its hall has reached is offered (again, once its reward was taken).</summary>
        static List<HeroQuest> Quests(Pc pc)
        {
            byte hall = HallLevel(pc);
            foreach (HeroRequestRow row in HeroRequestRow.All.Where(x => x.AppearHallLv <= hall))
                if (!pc.HeroQuests.Any(q => q.Tid == row.Tid)) pc.HeroQuests.Add(new HeroQuest { Tid = row.Tid });
            return pc.HeroQuests;
        }

        /// <summary>What a request gives: twice its cost in gold and its cost in wood on success; its cost in stone besides on a great success.</summary>
        static ulong[] Reward(HeroRequestRow row) => new[] { row.CostGold * 2, row.CostGold, row.CostGold };

        static HeroQuest Quest(Pc pc, uint tid) => Quests(pc).Find(q => q.Tid == tid);

        /// <summary>A running request whose time is up has its result.</summary>
        static byte QuestState(HeroQuest q) =>
            q.State == (byte)HeroRequestState.Processing && q.End <= DateTime.UtcNow ? (byte)HeroRequestState.Result : q.State;

        static void WriteQuest(BinaryWriter w, HeroQuest q)
        {
            byte state = QuestState(q);
            w.Write(q.Tid); w.Write(BattleModesArea.RequestArea(q.Tid));  // the occupation area holding it
            w.Write(state); w.Write(state == (byte)HeroRequestState.Processing ? VillageArea.Remain(q.End) : 0u);
            w.Write(q.HeroTid); w.Write(state == (byte)HeroRequestState.Result ? q.Result : (byte)0);
        }

        public static void HeroRequestList(Client c, PacketReader r, Pc pc)
        {
            List<HeroQuest> all = Quests(pc);
            c.Reply(r, w => { w.Write((byte)all.Count); foreach (HeroQuest q in all) WriteQuest(w, q); });
        }

        /// <summary>
        /// A free hero (hired, not the attack hero, on no tower, on no other request) goes for the row's cost in gold, while fewer
        /// requests run than the hall level allows (TablePcHallLv). Its level against the recommended one fixes the result:
        /// below fails, equal succeeds, above succeeds greatly.
        /// </summary>
        static void HeroRequestStart(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32(), heroTid = r._Reader.ReadUInt32();
            HeroQuest q = Quest(pc, tid);
            if (q == null || q.State != 0) { c.Nak(r._ID, Err.NoRequest, tid); return; }
            Hero hero = Owned(pc, heroTid);
            if (hero == null) { c.Nak(r._ID, Err.NoHero, heroTid); return; }
            if (pc.AttackHeroTid == heroTid || hero.DefenceStructureNo != 0 || pc.HeroQuests.Any(x => x.State != 0 && x.HeroTid == heroTid)) { c.Nak(r._ID, Err.HeroBusy, heroTid); return; }
            if (pc.HeroQuests.Count(x => x.State != 0) >= HeroRequestRow.RunningMax(HallLevel(pc))) { c.Nak(r._ID, Err.RequestLimit, tid); return; }
            HeroRequestRow row = HeroRequestRow.Get(tid);
            if (!StructureArea.Pay(pc, new[] { row.CostGold, 0ul, 0ul })) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
            SendMoney(c, pc);
            q.State = (byte)HeroRequestState.Processing; q.HeroTid = heroTid; q.End = DateTime.UtcNow.AddSeconds(row.RunTimeSec);
            q.Result = (byte)(hero.Lv < row.RecommendHeroLv ? HeroRequestResult.Failed : hero.Lv == row.RecommendHeroLv ? HeroRequestResult.Success : HeroRequestResult.GreatSuccess);
            c.Reply(r, w => WriteQuest(w, q));
        }

        public static byte Level(Pc pc, UpgradeType type, uint tid) =>
            pc.Upgrades[(byte)type].TryGetValue(tid, out byte lv) ? lv : (byte)(type == UpgradeType.UpgradeBuff ? 0 : 1);   // as the client's GetUpgradeLv

        public static void SendMoney(Client c, Pc pc) =>
            c.Send((ushort)SgTrGamePc.eSgTrGamePcMoneyNtf, w => { foreach (ulong m in pc.Money) w.Write(m); foreach (ulong m in pc.MoneyMax) w.Write(m); });

        static void SendJob(Client c, Structure s) =>
            c.Send((ushort)SgTrGameStructure.eSgTrGameStructureJobNtf, w => { w.Write(s.Id); w.Write(s.JobType); w.Write(s.JobTid); w.Write(s.JobCnt); w.Write(JobRemain(s)); });

        public static void SendStorage(Client c, Structure s) =>
            c.Send((ushort)SgTrGameStructure.eSgTrGameStructureStorageNtf, w => { w.Write(s.Id); w.Write(s.StorageTid); w.Write(s.StorageCnt); });

        static uint JobRemain(Structure s) => s.JobType == 0 ? 0 : s.JobRemainSec = VillageArea.Remain(s_Jobs.GetValue(s, _ => new JobTimer { End = DateTime.UtcNow.AddSeconds(s.JobRemainSec) }).End);

        /// <summary>What a job costs and takes: (upgrade type, money, seconds, required structure level), or null when the TID/level has no row.</summary>
        public static (UpgradeType type, ulong[] cost, uint sec, byte limit)? Price(Pc pc, StructureJobType job, uint tid, uint cnt)
        {
            switch (job)
            {
                case StructureJobType.UnitTrain:
                {
                    LvStatRow st = ObjectTables.Stat(tid, Level(pc, UpgradeType.Object, tid));
                    if (st == null || cnt == 0) return null;
                    return (UpgradeType.Object, st.ReqMoney.Select(m => m * cnt).ToArray(), st.BuildTime * cnt, 0);
                }
                case StructureJobType.UnitUpgrade:
                {
                    LvStatRow st = ObjectTables.Stat(tid, (int)cnt);
                    if (st == null) return null;
                    return (UpgradeType.Object, st.UnitUpgradeMoney, st.UpgradeTime, st.LimitLevel);
                }
                case StructureJobType.HeroLvUp:
                {
                    LvStatRow st = ObjectTables.Stat(tid, (int)cnt);
                    if (st == null) return null;
                    return (UpgradeType.Object, new ulong[3], st.UpgradeTime, st.LimitLevel);    // paid in fire runes (ReqRune)
                }
                case StructureJobType.ChildStructureBuild:
                {
                    LvStatRow st = ObjectTables.Stat(tid, (int)cnt);
                    if (st == null || ObjectTables.Object(tid)?.Kind != (byte)StructureKind.AncientTower) return null;
                    return (UpgradeType.Object, new ulong[3], st.BuildTime, st.LimitLevel);     // paid in ancient items (ReqAncientItem)
                }
                case StructureJobType.RaceSkillUpgrade:
                {
                    SkillValueRow sv = SkillTables.Value(tid, (int)cnt);
                    if (sv == null) return null;
                    return (UpgradeType.RaceSkill, new ulong[] { sv.ReqMoney, 0, 0 }, sv.UpgradeTime, sv.UpgradeLimitLv);
                }
            }
            return null;
        }

        /// <summary>
        /// One request starts, finishes (when its time is up, or for cash) or cancels the structure's job.
        /// </summary>
        static void JobUpdate(Client c, PacketReader r, Pc pc)
        {
            BinaryReader b = r._Reader;
            Structure s = StructureArea.Find(pc, b.ReadUInt16());
            StructureJobType job = (StructureJobType)b.ReadByte(); StructureJobState state = (StructureJobState)b.ReadByte();
            uint tid = b.ReadUInt32(), cnt = b.ReadUInt32(); byte cashFlag = b.ReadByte(); b.ReadUInt32();
            if (s == null) { c.Nak(r._ID, StructureArea.Err.NoStructure); return; }
            bool running = s.JobType == (byte)job && s.JobTid == tid;
            if (state == StructureJobState.Cancel) { if (running) Cancel(c, pc, s); else c.Nak(r._ID, Err.NoJob, tid); return; }
            if (state == StructureJobState.End) { Finish(c, r, pc, s, cashFlag, cnt); return; }

            if (s.JobType != 0 || StructureArea.Working(s)) { c.Nak(r._ID, StructureArea.Err.Busy, s.Id); return; }
            var price = Price(pc, job, tid, cnt);
            if (price == null) { c.Nak(r._ID, StructureArea.Err.NoObject, tid); return; }
            var (type, cost, sec, limit) = price.Value;
            if (job != StructureJobType.UnitTrain && job != StructureJobType.HeroLvUp && job != StructureJobType.ChildStructureBuild && cnt != Level(pc, type, tid) + 1) { c.Nak(r._ID, Err.BadLevel, tid); return; }
            if (job == StructureJobType.HeroLvUp && (Owned(pc, tid) == null || cnt != Owned(pc, tid).Lv + 1)) { c.Nak(r._ID, Err.NoHero, tid); return; }
            if (limit > s.Lv) { c.Nak(r._ID, Err.LimitLevel, tid); return; }
            uint rune = job == StructureJobType.HeroLvUp ? ObjectTables.Stat(tid, (int)cnt).ReqRune : 0;
            if (pc.Rune[0] < rune) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
            uint[] items = job == StructureJobType.ChildStructureBuild ? AncientItemCost(tid + cnt) : new uint[5];
            if (Enumerable.Range(0, 5).Any(i => pc.AncientItem[i] < items[i])) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
            if (job == StructureJobType.ChildStructureBuild && pc.Structures.Any(x => x.ParentId == s.Id && x.StateFlag == InvisibleFlag)) { c.Nak(r._ID, StructureArea.Err.Busy, s.Id); return; }
            bool instant = (cashFlag & (byte)CashUseFlag.FlagTime) != 0 || sec == 0;
            uint cash = instant ? StructureArea.TimeCash(sec) : 0;
            ulong[] old = job == StructureJobType.UnitTrain && s.StorageTid != tid ? Price(pc, job, s.StorageTid, s.StorageCnt)?.cost : null;   // a camp switched to another unit: its troops leave, their value credited (CreatureListUI.Callback_CreatureListClick)
            ulong[] back = cost.Select((m, i) => old != null && old[i] > m ? (old[i] - m) / 2 : 0).ToArray();   // and half of what it leaves over given back, as the client's icons show (StructureBase.ShowMoneyIconEffect)
            if (old != null) cost = cost.Select((m, i) => m > old[i] ? m - old[i] : 0).ToArray();
            cost = StructureArea.MoneyPart(c.World, pc, cost, cashFlag, ref cash);
            if (pc.Account.Cash < cash) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, tid); return; }
            if (!StructureArea.Pay(pc, cost)) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
            StructureArea.PayCash(pc, cash);
            if (old != null) { s.StorageCnt = 0; for (int i = 0; i < 3; i++) pc.Money[i] += back[i]; }
            SendMoney(c, pc);
            if (cash > 0) EconomyArea.SendCash(c, pc);
            if (rune > 0) { pc.Rune[0] -= rune; SendRune(c, pc); }
            if (items.Any(x => x > 0)) { for (int i = 0; i < 5; i++) pc.AncientItem[i] -= items[i]; SendAncientItems(c, pc); }

            s.JobType = (byte)job; s.JobTid = tid; s.JobCnt = cnt; s.JobRemainSec = instant ? 0 : sec;
            s_Jobs.AddOrUpdate(s, new JobTimer { End = DateTime.UtcNow.AddSeconds(s.JobRemainSec), Paid = cost, PaidRune = rune, PaidAncient = items });
            SendJob(c, s);
            if (instant) Finish(c, r, pc, s, cashFlag, cnt);
        }

        static void Finish(Client c, PacketReader r, Pc pc, Structure s, byte cashFlag, uint units)
        {
            if (s.JobType == 0) { c.Nak(r._ID, Err.NoJob); return; }
            uint remain = JobRemain(s);
            if (s.JobType == (byte)StructureJobType.UnitTrain && units < s.JobCnt && (cashFlag & (byte)CashUseFlag.FlagTime) == 0) { TrainPart(c, r, pc, s, units, remain); return; }
            if (remain > StructureArea.FinishToleranceSec)
            {
                if ((cashFlag & (byte)CashUseFlag.FlagTime) == 0) { c.Nak(r._ID, StructureArea.Err.NotFinished, remain); return; }
                if (!StructureArea.PayCash(pc, StructureArea.TimeCash(remain))) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, s.Id); return; }
                EconomyArea.SendCash(c, pc);
            }
            StructureJobType job = (StructureJobType)s.JobType;
            uint tid = s.JobTid, cnt = s.JobCnt;
            switch (job)
            {
                case StructureJobType.UnitTrain:
                    if (s.StorageTid != tid) { s.StorageTid = tid; s.StorageCnt = 0; }
                    s.StorageCnt += cnt;
                    SendStorage(c, s);
                    break;
                case StructureJobType.HeroLvUp:
                    Hero hero = Owned(pc, tid);
                    if (hero != null) hero.Lv = (byte)cnt;
                    c.Send((ushort)SgTrGameHero.eSgTrGameHeroLevelUpAck, w => { w.HeroInfo(hero); w.Write(true); });
                    break;
                case StructureJobType.ChildStructureBuild:
                    // Made, not yet placed: an invisible tower under its lab (the client's total info lists it for the lab to place).
                    pc.Structures.Add(new Structure { Tid = tid, Lv = (byte)cnt, Id = pc.NextStructureId++, StateFlag = InvisibleFlag, ParentTid = s.Tid, ParentId = s.Id });
                    Structure tower = pc.Structures[^1];
                    tower.KeepUntil = DateTime.UtcNow.AddSeconds(ObjectTables.Stat(tid, (int)cnt)?.Output ?? 0);
                    StructureArea.SendInfo(c, pc, tower, true);    // the client keeps it in its invisible list for the lab to place
                    break;
                default:
                    UpgradeType type = job == StructureJobType.RaceSkillUpgrade ? UpgradeType.RaceSkill : UpgradeType.Object;
                    pc.Upgrades[(byte)type][tid] = (byte)cnt;
                    c.Send((ushort)SgTrGamePc.eSgTrGamePcUpgradeNtf, w => { w.Write((byte)type); w.Write(tid); w.Write((byte)cnt); });
                    break;
            }
            ClearJob(s);
            c.Send((ushort)SgTrGameStructure.eSgTrGameStructureJobUpdateAck, w =>
            {
                w.Write(s.Id); w.Write((byte)job); w.Write(JobEnd); w.Write(tid); w.Write(cnt); w.Write((byte)0);
                for (int i = 0; i < 3; i++) w.Write(0ul);
            });
        }

        /// <summary>
        /// Units train one after another; the client reports those whose own time is up (StructureBase.ProcessUnitTrainJob):
        /// they join the camp's storage, and the job goes on with the rest (told to the client, whose next report counts from it).
        /// </summary>
        static void TrainPart(Client c, PacketReader r, Pc pc, Structure s, uint units, uint remain)
        {
            uint unit = Price(pc, StructureJobType.UnitTrain, s.JobTid, 1)?.sec ?? 0;
            uint total = s.JobCnt * unit, elapsed = total > remain ? total - remain : 0;
            if (units == 0 || units * unit > elapsed + StructureArea.FinishToleranceSec) { c.Nak(r._ID, StructureArea.Err.NotFinished, remain); return; }
            if (s.StorageTid != s.JobTid) { s.StorageTid = s.JobTid; s.StorageCnt = 0; }
            s.StorageCnt += units;
            if (s_Jobs.TryGetValue(s, out JobTimer t)) for (int i = 0; i < 3; i++) t.Paid[i] -= t.Paid[i] / s.JobCnt * units;   // a cancel refunds the rest
            s.JobCnt -= units;
            SendStorage(c, s);
            c.Send((ushort)SgTrGameStructure.eSgTrGameStructureJobUpdateAck, w =>
            {
                w.Write(s.Id); w.Write(s.JobType); w.Write(JobEnd); w.Write(s.JobTid); w.Write(units); w.Write((byte)0);
                for (int i = 0; i < 3; i++) w.Write(0ul);
            });
            SendJob(c, s);                      // after the end reply, whose handler takes the "units ready" push back: the job's notice schedules it again
        }

        /// <summary>
        /// A cancelled job gives back half of what it cost, as the client's cancel box tells (50%); its reply carries the cost,
        /// of which the client shows half (StructureBase.ShowMoneyIconEffectRefund): a training's per unit (the client multiplies
        /// it by the count), a hero level-up's runes.
        /// </summary>
        static void Cancel(Client c, Pc pc, Structure s)
        {
            uint units = s.JobType == (byte)StructureJobType.UnitTrain ? s.JobCnt : 1;
            ulong[] refund = s_Jobs.TryGetValue(s, out JobTimer t) ? t.Paid.Select(m => m / units).ToArray() : new ulong[3];
            for (int i = 0; i < 3; i++) pc.Money[i] += refund[i] * units / 2;
            if (t != null && t.PaidRune > 0) { pc.Rune[0] += t.PaidRune / 2; SendRune(c, pc); }
            if (t != null && t.PaidAncient.Any(x => x > 0)) { for (int i = 0; i < 5; i++) pc.AncientItem[i] += t.PaidAncient[i] / 2; SendAncientItems(c, pc); }
            byte job = s.JobType; uint tid = s.JobTid, cnt = s.JobCnt;
            if (job == (byte)StructureJobType.HeroLvUp) refund = new ulong[] { t?.PaidRune ?? 0, 0, 0 };
            ClearJob(s);
            SendMoney(c, pc);
            c.Send((ushort)SgTrGameStructure.eSgTrGameStructureJobUpdateAck, w =>
            {
                w.Write(s.Id); w.Write(job); w.Write(JobCancel); w.Write(tid); w.Write(cnt); w.Write((byte)0);
                foreach (ulong m in refund) w.Write(m);
            });
        }

        static void ClearJob(Structure s) { s.JobType = 0; s.JobTid = 0; s.JobCnt = 0; s.JobRemainSec = 0; s_Jobs.Remove(s); }

        /// <summary>The heroes a PC may hire (objects of type 0, kind 2 of its race or of no race), the unhired ones at level 0 as the client lists them.</summary>
        public static List<Hero> HeroList(Pc pc) =>
            ObjectTables.Objects.Where(o => o.Type == 0 && o.Kind == 2 && (o.Race == pc.Race || o.Race == 0)).OrderBy(o => o.Tid)
                .Select(o => Owned(pc, o.Tid) ?? new Hero { Tid = o.Tid, Lv = 0 }).ToList();

        static Hero Owned(Pc pc, uint tid) => pc.Heroes.Find(x => x.Tid == tid && x.Lv > 0);

        /// <summary>A hero joins once, when the hall has its open level; its open price is paid in gold, or in fire runes for a hero of no race.</summary>
        static void HeroBuy(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32(); r._Reader.ReadBoolean();
            ObjectRow o = ObjectTables.Object(tid);
            if (o == null || (o.Race != pc.Race && o.Race != 0) || o.Type != 0 || o.Kind != 2) { c.Nak(r._ID, Err.NoHero, tid); return; }
            if (Owned(pc, tid) != null) { c.Nak(r._ID, Err.HeroOwned, tid); return; }
            if (HallLevel(pc) < OpenLv(tid)) { c.Nak(r._ID, Err.LimitLevel, tid); return; }
            if (o.Race == 0)
            {
                if (pc.Rune[0] < o.OpenPrice) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
                pc.Rune[0] -= (uint)o.OpenPrice;
                SendRune(c, pc);
            }
            else
            {
                if (!StructureArea.Pay(pc, new[] { o.OpenPrice, 0ul, 0ul })) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, tid); return; }
                SendMoney(c, pc);
            }
            pc.Heroes.RemoveAll(x => x.Tid == tid);
            Hero hero = new Hero { Tid = tid, Lv = 1 };
            pc.Heroes.Add(hero);
            c.Send((ushort)SgTrGameHero.eSgTrGameHeroUpdateNtf, w => w.HeroInfo(hero));
            c.Reply(r, w => w.Write(tid));
        }

        /// <summary>
        /// A made tower placed through the build-start request that carries its number: it goes to (x, z), becomes
        /// visible and finished at once (no cost, no worker), while its lab's level allows that many placed towers
        /// (Capacity) and its keep time lasts; the reply carries the keep time left, which the client counts down.
        /// </summary>
        public static void PlaceTower(Client c, PacketReader r, Pc pc, ushort no, uint tid, byte x, byte z, byte idx, byte cashFlag)
        {
            Structure s = StructureArea.Find(pc, no);
            ObjectRow o = ObjectTables.Object(tid);
            if (s == null || s.Tid != tid || s.StateFlag != InvisibleFlag || o?.Kind != (byte)StructureKind.AncientTower) { c.Nak(r._ID, StructureArea.Err.NoStructure, no); return; }
            if (s.KeepUntil != default && VillageArea.Remain(s.KeepUntil) == 0) { pc.Structures.Remove(s); c.Nak(r._ID, StructureArea.Err.NoStructure, no); return; }
            Structure lab = StructureArea.Find(pc, s.ParentId);
            int placed = pc.Structures.Count(t => t.StateFlag != InvisibleFlag && ObjectTables.Object(t.Tid)?.Kind == (byte)StructureKind.AncientTower);
            if (lab == null || placed >= (ObjectTables.Stat(lab.Tid, lab.Lv)?.Capacity ?? 0)) { c.Nak(r._ID, Err.LimitLevel, no); return; }
            if (!StructureArea.Fits(pc, o, x, z)) { c.Nak(r._ID, StructureArea.Err.Occupied, tid); return; }
            if (s.KeepUntil == default) s.KeepUntil = DateTime.UtcNow.AddSeconds(ObjectTables.Stat(tid, s.Lv)?.Output ?? 0);
            s.X = x; s.Z = z; s.StateFlag = 0;
            c.Server.Log($"[server] PC {pc.No} places ancient tower #{s.Id} at ({x},{z}), kept {VillageArea.Remain(s.KeepUntil)}s");
            c.Reply(r, w => { w.Write(s.Id); w.Write(idx); w.Write(cashFlag); w.Write(VillageArea.Remain(s.KeepUntil)); });
        }

        static void SendAncientItems(Client c, Pc pc) => c.Send((ushort)SgTrGamePc.eSgTrGamePcAncientItemNtf, w => { foreach (uint x in pc.AncientItem) w.Write(x); });

        static Dictionary<uint, uint[]> s_AncientCost;
        /// <summary>The ancient items a level row asks (TableObjectLvStat.csv ReqAncientItem, five kinds).</summary>
        static uint[] AncientItemCost(uint statTid)
        {
            if (s_AncientCost == null)
                s_AncientCost = ObjectTables.Rows("TableObjectLvStat.csv").ToDictionary(c => uint.Parse(c("TID")),
                    c => { uint[] v = new uint[5]; string[] p = c("ReqAncientItem").Split('|'); for (int i = 0; i < 5 && i < p.Length; i++) uint.TryParse(p[i], out v[i]); return v; });
            return s_AncientCost.TryGetValue(statTid, out uint[] cost) ? cost : new uint[5];
        }

        static void SendRune(Client c, Pc pc) => c.Send((ushort)SgTrGamePc.eSgTrGamePcRuneAck, w => { foreach (uint x in pc.Rune) w.Write(x); });

        static Dictionary<uint, byte> s_OpenLv;
        /// <summary>The hall level an object opens at (TableObject.csv OpenLv).</summary>
        static byte OpenLv(uint tid)
        {
            if (s_OpenLv == null)
                s_OpenLv = ObjectTables.Rows("TableObject.csv").ToDictionary(c => uint.Parse(c("TID")), c => byte.TryParse(c("OpenLv"), out byte v) ? v : (byte)0);
            return s_OpenLv.TryGetValue(tid, out byte lv) ? lv : (byte)0;
        }

        static byte HallLevel(Pc pc) =>
            pc.Structures.Where(x => ObjectTables.Object(x.Tid) is ObjectRow o && o.Type == 1 && o.Kind == 0).Select(x => x.Lv).DefaultIfEmpty((byte)0).Max();

        static void SetHero(Client c, PacketReader r, Pc pc, Action<uint> set)
        {
            uint tid = r._Reader.ReadUInt32();
            if (tid != 0 && Owned(pc, tid) == null) { c.Nak(r._ID, Err.NoHero, tid); return; }
            set(tid);
            c.Reply(r, w => w.Write(tid));
        }
    }

    public class SkillValueRow { public uint Tid; public ulong ReqMoney; public uint UpgradeTime; public byte UpgradeLimitLv; public int Exp; }

    /// <summary>TableSkillValue.csv: a skill's level row is the skill TID plus the level.</summary>
    public static class SkillTables
    {
        static Dictionary<uint, SkillValueRow> s_Values;
        public static SkillValueRow Value(uint tid, int lv)
        {
            if (s_Values == null)
            {
                s_Values = new Dictionary<uint, SkillValueRow>();
                foreach (Func<string, string> c in ObjectTables.Rows("TableSkillValue.csv"))
                {
                    SkillValueRow v = new SkillValueRow { Tid = uint.Parse(c("TID")) };
                    ulong.TryParse(c("ReqMoney"), out v.ReqMoney); uint.TryParse(c("UpgradeTime"), out v.UpgradeTime);
                    byte.TryParse(c("UpgradeLimitLv"), out v.UpgradeLimitLv); int.TryParse(c("Exp"), out v.Exp);
                    s_Values[v.Tid] = v;
                }
            }
            return s_Values.TryGetValue(tid + (uint)lv, out SkillValueRow s) ? s : null;
        }
    }

    /// <summary>TableHeroRequest.csv, and the running limit by hall level from TablePcHallLv.csv.</summary>
    public class HeroRequestRow
    {
        public uint Tid; public byte AppearHallLv, RecommendHeroLv; public uint RunTimeSec; public ulong CostGold;
        static List<HeroRequestRow> s_All;
        static Dictionary<byte, byte> s_Max;

        public static List<HeroRequestRow> All => s_All ?? (s_All = ObjectTables.Rows("TableHeroRequest.csv").Select(c => new HeroRequestRow
        {
            Tid = uint.Parse(c("TID")), AppearHallLv = byte.Parse(c("AppearHallLv")), RecommendHeroLv = byte.Parse(c("RecommendHeroLv")),
            RunTimeSec = uint.Parse(c("RunTimeSec")), CostGold = ulong.Parse(c("CostGold")),
        }).ToList());

        public static HeroRequestRow Get(uint tid) => All.Find(x => x.Tid == tid);

        public static byte RunningMax(byte hallLv)
        {
            if (s_Max == null) s_Max = ObjectTables.Rows("TablePcHallLv.csv").ToDictionary(c => byte.Parse(c("TID")), c => byte.Parse(c("HeroRequestCntMax")));
            return s_Max.TryGetValue(hallLv, out byte n) ? n : (byte)0;
        }
    }
}
