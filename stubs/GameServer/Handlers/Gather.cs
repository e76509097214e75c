// Stands in for the game server: gathering (a worker clears a gatherable object of the village for the reward it holds).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    public class GatherArea : IArea
    {
        public const byte GatherKind = 12;    // structure kind of a gatherable object (the client makes it a StructureGather)

        class Gathering { public DateTime End; public ulong[] Paid; }
        static readonly ConditionalWeakTable<Structure, Gathering> s_Gathering = new ConditionalWeakTable<Structure, Gathering>();
        static readonly Random s_Random = new Random();
        static Dictionary<uint, uint[]> s_RandomBoxes;              // level stat TID -> its RandomBox list
        static Dictionary<uint, (uint tid, uint rate)[]> s_Boxes;   // random box TID -> rewards with their rates
        static Dictionary<uint, ulong[]> s_Rewards;                 // reward TID -> gold, wood, stone

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Gather_OnProtocol_Gather_Begin] = VillageArea.Pc(Begin);
            h[PacketID.Protocol_Gather_OnProtocol_Gather_End] = VillageArea.Pc(End);
            h[PacketID.Protocol_Gather_OnProtocol_Gather_Cancel] = VillageArea.Pc(Cancel);
        }

        /// <summary>Gathering costs the object's level money and takes its build time with its workers; the hall must reach its LimitLevel.</summary>
        static void Begin(Client c, PacketReader r, Pc pc)
        {
            Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
            byte cashFlag = r._Reader.ReadByte();
            if (s == null || ObjectTables.Object(s.Tid)?.Kind != GatherKind) { c.Nak(r._ID, StructureArea.Err.NoStructure); return; }
            if (s_Gathering.TryGetValue(s, out _)) { c.Nak(r._ID, StructureArea.Err.Busy, s.Id); return; }
            LvStatRow st = ObjectTables.Stat(s.Tid, Math.Max((int)s.Lv, 1));
            if (st == null) { c.Nak(r._ID, StructureArea.Err.NoObject, s.Tid); return; }
            Structure hall = StructureArea.Hall(pc);
            if (hall != null && st.LimitLevel > hall.Lv) { c.Nak(r._ID, StructureArea.Err.HallLevel, s.Id); return; }
            bool instant = (cashFlag & (byte)CashUseFlag.FlagTime) != 0;
            uint cash = st.ReqCash + (instant ? StructureArea.TimeCash(c.World, st.BuildTime, st.BuildTime, st.ReqWorker) : 0);
            List<Structure> busy = instant ? new List<Structure>() : StructureArea.BusyJobs(c.World, pc, st.ReqWorker, cashFlag, ref cash);
            if (busy == null) { c.Nak(r._ID, StructureArea.Err.NoWorker, s.Id); return; }
            ulong[] money = StructureArea.MoneyPart(c.World, pc, st.ReqMoney, cashFlag, ref cash);
            if (pc.Account.Cash < cash) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, s.Id); return; }
            if (!StructureArea.Pay(pc, money)) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, s.Id); return; }
            StructureArea.PayCash(pc, cash);
            StructureArea.EndJobs(c, pc, busy);
            List<Worker> free = pc.Workers.Where(StructureArea.Idle).Take(instant ? 0 : st.ReqWorker).ToList();
            s_Gathering.AddOrUpdate(s, new Gathering { End = DateTime.UtcNow.AddSeconds(instant ? 0 : st.BuildTime), Paid = st.ReqMoney });
            foreach (Worker k in free)
            {
                k.StructureNo = s.Id; k.Free = DateTime.UtcNow.AddSeconds(st.BuildTime);
                StructureArea.SendWorker(c, WorkerObjUpdateReason.Gather, k);
            }
            ArmyArea.SendMoney(c, pc);
            if (cash > 0) EconomyArea.SendCash(c, pc);
            c.Reply(r, w => w.Write(s.Id));
        }

        /// <summary>
        /// A finished gathering removes the object and gives a reward drawn from its level's random box (TableRandomBox:
        /// Reward_nn by Rate_nn; TableReward: its gold, wood, stone, within the PC's caps). The reply names the reward,
        /// which the client adds itself; the money notice after it holds the totals.
        /// </summary>
        static void End(Client c, PacketReader r, Pc pc)
        {
            Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
            bool useCash = r._Reader.ReadBoolean();
            if (s == null) { c.Nak(r._ID, StructureArea.Err.NoStructure); return; }
            LvStatRow st = ObjectTables.Stat(s.Tid, Math.Max((int)s.Lv, 1));
            s_Gathering.TryGetValue(s, out Gathering g);
            // An object that needs neither workers nor time is gathered at once (the client sends no begin for it).
            if (g == null && (st == null || st.ReqWorker > 0 || st.BuildTime > 0)) { c.Nak(r._ID, StructureArea.Err.NotBuilding, s.Id); return; }
            uint remain = g == null ? 0 : VillageArea.Remain(g.End);
            if (remain > StructureArea.FinishToleranceSec)
            {
                if (!useCash) { c.Nak(r._ID, StructureArea.Err.NotFinished, remain); return; }
                if (!StructureArea.PayCash(pc, StructureArea.TimeCash(c.World, remain, st?.BuildTime ?? remain, st?.ReqWorker ?? 1))) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, s.Id); return; }
            }
            Finish(c, pc, s);
        }

        /// <summary>Whether the object is being gathered, with the seconds left.</summary>
        public static bool Gathers(Structure s, out uint remain)
        {
            bool on = s_Gathering.TryGetValue(s, out Gathering g);
            remain = on ? VillageArea.Remain(g.End) : 0;
            return on;
        }

        /// <summary>A gathering ends: the reward, the object gone, the workers free, the client told by the end's reply.</summary>
        public static void Finish(Client c, Pc pc, Structure s)
        {
            uint reward = DrawReward(s.Tid + Math.Max((uint)s.Lv, 1));
            if (s_Rewards.TryGetValue(reward, out ulong[] money))
                for (int i = 0; i < 3; i++) pc.Money[i] += Math.Min(money[i], pc.MoneyMax[i] > pc.Money[i] ? pc.MoneyMax[i] - pc.Money[i] : 0);
            s_Gathering.Remove(s);
            Release(c, pc, s, WorkerObjUpdateReason.StructureBuildEnd);
            pc.Structures.Remove(s);
            foreach (List<LayoutSlot> layout in pc.Layouts) layout.RemoveAll(l => l.No == s.Id);
            c.Send((ushort)SgTrGameGather.eSgTrGameGatherEndAck, w => { w.Write(s.Id); w.Write(reward); for (int i = 1; i < 5; i++) w.Write(0u); });
            ArmyArea.SendMoney(c, pc);
        }

        /// <summary>Cancelling gives the money paid back and frees the workers; the object stays.</summary>
        static void Cancel(Client c, PacketReader r, Pc pc)
        {
            Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
            if (s == null || !s_Gathering.TryGetValue(s, out Gathering g)) { c.Nak(r._ID, StructureArea.Err.NotBuilding); return; }
            for (int i = 0; i < 3; i++) pc.Money[i] += g.Paid[i];
            s_Gathering.Remove(s);
            Release(c, pc, s, WorkerObjUpdateReason.StructureCancel);
            ArmyArea.SendMoney(c, pc);
            c.Reply(r, w => w.Write(s.Id));
        }

        static void Release(Client c, Pc pc, Structure s, WorkerObjUpdateReason reason)
        {
            foreach (Worker k in pc.Workers.FindAll(k => k.StructureNo == s.Id))
            {
                k.StructureNo = StructureArea.NoStructure; k.Free = DateTime.MinValue;
                StructureArea.SendWorker(c, reason, k);
            }
        }

        /// <summary>A reward TID of the level stat's first random box, by the boxes' rates; 0 when it has none.</summary>
        static uint DrawReward(uint statTid)
        {
            LoadRewards();
            if (!s_RandomBoxes.TryGetValue(statTid, out uint[] boxes) || boxes.Length == 0 || !s_Boxes.TryGetValue(boxes[0], out var rewards)) return 0;
            long total = rewards.Sum(x => (long)x.rate);
            if (total == 0) return 0;
            long pick = (long)(s_Random.NextDouble() * total);
            foreach (var x in rewards) { if (pick < x.rate) return x.tid; pick -= x.rate; }
            return rewards[^1].tid;
        }

        static void LoadRewards()
        {
            if (s_Rewards != null) return;
            s_RandomBoxes = new Dictionary<uint, uint[]>();
            foreach (Func<string, string> c in ObjectTables.Rows("TableObjectLvStat.csv"))
                s_RandomBoxes[U(c("TID"))] = c("RandomBox").Split('|').Where(x => x.Length > 0).Select(U).ToArray();
            s_Boxes = new Dictionary<uint, (uint, uint)[]>();
            foreach (Func<string, string> c in ObjectTables.Rows("TableRandomBox.csv"))
                s_Boxes[U(c("TID"))] = Enumerable.Range(1, 10).Select(i => (U(c($"Reward_{i:00}")), U(c($"Rate_{i:00}")))).Where(x => x.Item1 != 0).ToArray();
            var rewards = new Dictionary<uint, ulong[]>();
            foreach (Func<string, string> c in ObjectTables.Rows("TableReward.csv"))
                rewards[U(c("TID"))] = new[] { c("Gold"), c("Wood"), c("Stone") }.Select(x => ulong.TryParse(x, out ulong v) ? v : 0).ToArray();
            s_Rewards = rewards;
        }

        static uint U(string s) => uint.TryParse(s, out uint v) ? v : 0;
    }
}
