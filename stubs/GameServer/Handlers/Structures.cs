// Stands in for the game server: the village's structure requests (build, upgrade, finish, cancel, move, swap, destroy,
// layouts, collecting production), with costs and times from the object tables the client reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    public class StructureArea : IArea
    {
        public const byte Construction = 0x01;     // StateFlag bit: building (level 0) or upgrading (level >= 1)
        public const ushort NoStructure = 65535;   // a worker on no structure is idle
        public const uint FinishToleranceSec = 2;  // the client's timer may end a little before the server's
        public const uint SecPerCash = 60;         // instant finish: one cash per started minute left (per worker)
        public const int GridSize = 40;         // TableMap GridCountX/Z of the villages

        public static class Err
        {
            public const uint NoObject = 100, NoStructure = 101, Occupied = 102, NotEnoughMoney = 103, NoWorker = 104, Busy = 105,
                NotFinished = 106, MaxLevel = 107, HallLevel = 108, NotEnoughCash = 109, NotBuilding = 110, Fixed = 111;
        }

        class Timer { public DateTime End; public DateTime Collected = DateTime.UtcNow; }
        static readonly ConditionalWeakTable<Structure, Timer> s_Timers = new ConditionalWeakTable<Structure, Timer>();

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Build_Start] = VillageArea.Pc(BuildStart);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Upgrade] = VillageArea.Pc(Upgrade);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Build_End] = VillageArea.Pc(BuildEnd);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Build_Cancel] = VillageArea.Pc(BuildCancel);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Move] = VillageArea.Pc(Move);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Swap] = VillageArea.Pc(Swap);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Destroy] = VillageArea.Pc(Destroy);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_Info] = VillageArea.Pc((c, r, pc) =>
            {
                Structure s = Find(pc, r._Reader.ReadUInt16());
                if (s == null) c.Nak(r._ID, Err.NoStructure); else SendInfo(c, pc, s, false);
            });
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GatherMoney] = VillageArea.Pc(GatherMoney);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_LayoutSelect] = VillageArea.Pc((c, r, pc) =>
            {
                byte idx = r._Reader.ReadByte();
                if (idx >= pc.Layouts.Length) { c.Nak(r._ID, Err.NoObject, idx); return; }
                pc.Layouts[pc.LayoutIdx] = Layout(pc, pc.LayoutIdx);
                pc.LayoutIdx = idx;
                Apply(pc, pc.Layouts[idx]);
                c.Reply(r, w => w.Write(idx));
            });
            h[PacketID.Protocol_Structure_OnProtocol_Structure_LayoutSave] = VillageArea.Pc(LayoutSave);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_LayoutCopy] = VillageArea.Pc((c, r, pc) =>
            {
                byte from = r._Reader.ReadByte(), to = r._Reader.ReadByte();
                if (from >= pc.Layouts.Length || to >= pc.Layouts.Length) { c.Nak(r._ID, Err.NoObject); return; }
                pc.Layouts[to] = Layout(pc, from).Select(s => new LayoutSlot { Tid = s.Tid, No = s.No, X = s.X, Z = s.Z, Lv = s.Lv }).ToList();
                if (to == pc.LayoutIdx) Apply(pc, pc.Layouts[to]);
                c.Reply(r, w => { w.Write(from); w.Write(to); });
            });
        }

        /// <summary>The money type a producing object makes: its Property has that type's bit (0x01 gold, 0x02 wood, 0x04 stone).</summary>
        public static byte MoneyKind(ObjectRow o)
        {
            for (byte i = 0; i < 3; i++) if (o != null && o.Property == 1u << i) return i;
            return 0;
        }

        public static Structure Find(Pc pc, ushort id) => pc.Structures.Find(s => s.Id == id);
        public static Structure Hall(Pc pc) => pc.Structures.Find(s => ObjectTables.Object(s.Tid)?.Kind == 0);
        public static bool Working(Structure s) => (s.StateFlag & Construction) != 0;

        /// <summary>Seconds left on a structure's build or upgrade (kept in BuildRemainSec too, for the lists the client reads).</summary>
        public static uint Remain(Structure s)
        {
            if (!Working(s)) return s.BuildRemainSec = 0;
            if (!s_Timers.TryGetValue(s, out Timer t)) s_Timers.Add(s, t = new Timer { End = DateTime.UtcNow.AddSeconds(s.BuildRemainSec) });
            return s.BuildRemainSec = VillageArea.Remain(t.End);
        }

        static void StartTimer(Structure s, uint sec)
        {
            s_Timers.AddOrUpdate(s, new Timer { End = DateTime.UtcNow.AddSeconds(sec) });
            s.BuildRemainSec = sec;
            s.StateFlag = sec > 0 ? (byte)(s.StateFlag | Construction) : (byte)(s.StateFlag & ~Construction);
        }

        /// <summary>Cash to skip <paramref name="remain"/> seconds of work.</summary>
        public static uint TimeCash(uint remain, byte workers = 1) => (uint)Math.Ceiling(remain / (double)SecPerCash) * Math.Max((byte)1, workers);

        /// <summary>
        /// Cash to skip <paramref name="remain"/> of <paramref name="entire"/> seconds, by the settings the login sent
        /// (contents options 220-226), as the client's MoneyMgr.GetNeedCashAmountTime prices it.
        /// </summary>
        public static uint TimeCash(World world, uint remain, uint entire, byte workers)
        {
            float[] o = world.ContentsOptions;
            if (workers == 0) workers = 1;
            if (remain == 0) return 0;
            if (remain <= (uint)o[220])
                return (uint)Math.Ceiling((entire / o[221]) * (remain / (float)entire) * workers);
            return (uint)Math.Ceiling(((entire / o[222]) / (Math.Log(entire / o[223], o[224]) + (entire / o[225])) - o[226]) * (remain / (float)entire) * workers);
        }

        /// <summary>
        /// Cash for <paramref name="lack"/> money of each type, by the settings the login sent (contents options 200-215),
        /// as the client's MoneyMgr.GetNeedCashAmountMoney prices it.
        /// </summary>
        public static uint MoneyCash(World world, ulong[] lack)
        {
            float[] o = world.ContentsOptions;
            uint cash = 0;
            for (int i = 0; i < lack.Length; i++)
            {
                if (lack[i] == 0) continue;
                if (lack[i] < (uint)o[200]) { cash += (uint)o[208 + i]; continue; }
                int f = lack[i] < (uint)o[201] ? 202 : 205;
                cash += (uint)Math.Ceiling(o[212 + i] * lack[i] / ((float)Math.Log(lack[i] / o[f], o[f + 1]) + lack[i] / o[f + 2]));
            }
            return cash;
        }

        /// <summary>
        /// The money a PC pays of <paramref name="cost"/>: all of it; with the whole-money flag (CashUseFlag.FlagWholeMoney) none,
        /// all of it added to <paramref name="cash"/> at the price of <see cref="MoneyCash"/>; or with the lack-money flag
        /// (CashUseFlag.FlagLackMoney) what it holds, the rest added to <paramref name="cash"/>.
        /// </summary>
        public static ulong[] MoneyPart(World world, Pc pc, ulong[] cost, byte cashFlag, ref uint cash)
        {
            if ((cashFlag & (byte)CashUseFlag.FlagWholeMoney) != 0) { cash += MoneyCash(world, cost); return new ulong[cost.Length]; }
            if ((cashFlag & (byte)CashUseFlag.FlagLackMoney) == 0) return cost;
            ulong[] lack = cost.Select((m, i) => m > pc.Money[i] ? m - pc.Money[i] : 0).ToArray();
            cash += MoneyCash(world, lack);
            return cost.Select((m, i) => m - lack[i]).ToArray();
        }

        public const int DestroyOption = 380;   // contents option: structures may be removed

        /// <summary>True when the PC holds every amount; then they are taken.</summary>
        public static bool Pay(Pc pc, ulong[] cost)
        {
            for (int i = 0; i < 3; i++) if (pc.Money[i] < cost[i]) return false;
            for (int i = 0; i < 3; i++) pc.Money[i] -= cost[i];
            return true;
        }

        public static bool PayCash(Pc pc, uint cash)
        {
            if (pc.Account.Cash < cash) return false;
            pc.Account.Cash -= cash;
            return true;
        }

        /// <summary>Every grid cell of the object at (x, z) is inside the map and on no other structure.</summary>
        const byte CampKind = (byte)StructureKind.Camp;

        public static bool Fits(Pc pc, ObjectRow o, int x, int z, params Structure[] ignore)
        {
            if (o.Kind == CampKind) return true;                 // camps take no map space: their X is their camp slot
            if (x < 0 || z < 0 || x + Math.Max((int)o.GridX, 1) > GridSize || z + Math.Max((int)o.GridZ, 1) > GridSize) return false;
            foreach (Structure s in pc.Structures)
            {
                if (ignore.Contains(s)) continue;
                if (s.StateFlag == ArmyArea.InvisibleFlag) continue;   // a made tower not yet placed takes no ground
                ObjectRow so = ObjectTables.Object(s.Tid);
                if (so?.Kind == CampKind) continue;
                int sx = Math.Max((int)(so?.GridX ?? 1), 1), sz = Math.Max((int)(so?.GridZ ?? 1), 1);
                if (x < s.X + sx && s.X < x + Math.Max((int)o.GridX, 1) && z < s.Z + sz && s.Z < z + Math.Max((int)o.GridZ, 1)) return false;
            }
            return true;
        }

        /// <summary>An idle worker of the PC (null when all are busy: the workers limit parallel builds).</summary>
        public static Worker FreeWorker(Client c, Pc pc) => pc.Workers.Find(Idle);

        internal static bool Idle(Worker k) => k.StructureNo == NoStructure || k.StructureNo == 0;

        /// <summary>
        /// The busy jobs to end now for <paramref name="need"/> workers, as the client's MoneyMgr.GetNeedCashAmountWorker prices
        /// them (the worker flag, CashUseFlag.FlagWorker): the jobs of the busy workers, fewest worker-seconds first, until enough
        /// are free; each one's cash to end now (<see cref="EndCash"/>) is added to <paramref name="cash"/>. None when enough
        /// workers are idle; null when they are not and the flag is not set or the jobs free too few.
        /// </summary>
        public static List<Structure> BusyJobs(World world, Pc pc, int need, byte cashFlag, ref uint cash)
        {
            int lack = need - pc.Workers.Count(Idle);
            List<Structure> jobs = new List<Structure>();
            if (lack <= 0) return jobs;
            if ((cashFlag & (byte)CashUseFlag.FlagWorker) == 0) return null;
            var busy = pc.Workers.Select(k => Find(pc, k.StructureNo)).Where(s => s != null).Select(s =>
            {
                bool gathering = GatherArea.Gathers(s, out uint remain);
                LvStatRow st = ObjectTables.Stat(s.Tid, gathering ? Math.Max((int)s.Lv, 1) : s.Lv + 1);
                return (s, remain: gathering ? remain : Remain(s), st, working: gathering || Working(s));
            }).Where(j => j.working && j.st != null).OrderBy(j => j.st.ReqWorker * (ulong)j.remain);
            foreach (var j in busy)
            {
                cash += EndCash(world, j.remain, j.st);
                jobs.Add(j.s);
                if ((lack -= j.st.ReqWorker) <= 0) return jobs;
            }
            return null;
        }

        /// <summary>Ends the busy jobs of <see cref="BusyJobs"/> now, as their ends do: the workers come free (a structure's new level told silently).</summary>
        public static void EndJobs(Client c, Pc pc, List<Structure> jobs)
        {
            foreach (Structure s in jobs.Distinct())
                if (GatherArea.Gathers(s, out _)) GatherArea.Finish(c, pc, s);
                else { Finish(c, pc, s); SendInfo(c, pc, s, true); CapMoney(c, pc); }
        }

        /// <summary>The first (default) worker every new PC gets: its race's worker object (type 0, kind 0, no property).</summary>
        public static Worker DefaultWorker(byte race) => new Worker
        {
            Tid = ObjectTables.Objects.FirstOrDefault(o => o.Race == race && o.Type == 0 && o.Kind == 0 && o.Property == 0)?.Tid ?? 0,
            No = 1, StructureNo = NoStructure, Default = true
        };

        public static void SendWorker(Client c, WorkerObjUpdateReason reason, Worker k) =>
            c.Send((ushort)SgTrGameWorkerObj.eSgTrGameWorkerObjUpdateNty, w =>
            {
                w.Write((byte)reason); w.Write(k.Tid); w.Write(k.No); w.Write(VillageArea.Remain(k.Free)); w.Write(k.StructureNo); w.Write((byte)(k.Default ? 1 : 0));
            });

        static void ReleaseWorker(Client c, Pc pc, Structure s, WorkerObjUpdateReason reason)
        {
            foreach (Worker k in pc.Workers.Where(k => k.StructureNo == s.Id))
            {
                k.StructureNo = NoStructure;
                k.Free = DateTime.MinValue;
                SendWorker(c, reason, k);
            }
        }

        public static void SendInfo(Client c, Pc pc, Structure s, bool silent)
        {
            Remain(s);
            c.Send((ushort)SgTrGameStructure.eSgTrGameStructureInfoAck, w => { w.StructureInfo(s, pc.No); w.Write(silent); });
        }

        static void BuildStart(Client c, PacketReader r, Pc pc)
        {
            BinaryReader b = r._Reader;
            uint tid = b.ReadUInt32(); byte x = b.ReadByte(), z = b.ReadByte(), idx = b.ReadByte(), cashFlag = b.ReadByte();
            ushort made = b.ReadUInt16(); if (made != NoStructure) { ArmyArea.PlaceTower(c, r, pc, made, tid, x, z, idx, cashFlag); return; }
            ObjectRow o = ObjectTables.Object(tid);
            LvStatRow st = ObjectTables.Stat(tid, 1);
            if (o == null || o.Type != 1 || st == null || o.Race != pc.Race) { c.Nak(r._ID, Err.NoObject, idx); return; }
            if (!Fits(pc, o, x, z)) { c.Nak(r._ID, Err.Occupied, idx); return; }
            bool instant = (cashFlag & (byte)CashUseFlag.FlagTime) != 0 || st.BuildTime == 0;
            uint cash = st.ReqCash + (instant ? TimeCash(c.World, st.BuildTime, st.BuildTime, st.ReqWorker) : 0);
            List<Structure> busy = instant ? new List<Structure>() : BusyJobs(c.World, pc, 1, cashFlag, ref cash);
            if (busy == null) { c.Nak(r._ID, Err.NoWorker, idx); return; }
            ulong[] money = MoneyPart(c.World, pc, st.ReqMoney, cashFlag, ref cash);
            if (pc.Account.Cash < cash) { c.Nak(r._ID, Err.NotEnoughCash, idx); return; }
            if (!Pay(pc, money)) { c.Nak(r._ID, Err.NotEnoughMoney, idx); return; }
            PayCash(pc, cash);
            EndJobs(c, pc, busy);
            Worker k = instant ? null : FreeWorker(c, pc);

            Structure s = new Structure { Tid = tid, Lv = 0, Id = pc.NextStructureId++, X = x, Z = z };
            pc.Structures.Add(s);
            StartTimer(s, instant ? 0 : st.BuildTime);
            if (instant) s.Lv = 1;
            else
            {
                k.StructureNo = s.Id; k.Free = DateTime.UtcNow.AddSeconds(st.BuildTime);
                SendWorker(c, WorkerObjUpdateReason.StructureBuildStart, k);
            }
            pc.MoneyMax = World.MoneyMax(pc);
            ArmyArea.SendMoney(c, pc);
            if (cash > 0) EconomyArea.SendCash(c, pc);
            c.Server.Log($"[server] PC {pc.No} builds {tid} as #{s.Id} at ({x},{z}): {st.BuildTime}s, cost {string.Join("/", st.ReqMoney)}");
            c.Reply(r, w => { w.Write(s.Id); w.Write(idx); w.Write(cashFlag); w.Write(0u); });
        }

        static void Upgrade(Client c, PacketReader r, Pc pc)
        {
            Structure s = Find(pc, r._Reader.ReadUInt16());
            byte cashFlag = r._Reader.ReadByte();
            if (s == null) { c.Nak(r._ID, Err.NoStructure); return; }
            ObjectRow o = ObjectTables.Object(s.Tid);
            LvStatRow next = ObjectTables.Stat(s.Tid, s.Lv + 1);
            if (Working(s)) { c.Nak(r._ID, Err.Busy, s.Id); return; }
            if (o == null || next == null || s.Lv >= o.MaxLv) { c.Nak(r._ID, Err.MaxLevel, s.Id); return; }
            Structure hall = Hall(pc);
            if (o.Kind != 0 && hall != null && next.LimitLevel > hall.Lv) { c.Nak(r._ID, Err.HallLevel, s.Id); return; }
            bool instant = (cashFlag & (byte)CashUseFlag.FlagTime) != 0 || next.BuildTime == 0;
            uint cash = next.ReqCash + (instant ? TimeCash(c.World, next.BuildTime, next.BuildTime, next.ReqWorker) : 0);
            bool whole = (cashFlag & (byte)CashUseFlag.FlagWholeMoney) != 0;   // the cash upgrade's box prices a busy worker as the worker flag does
            List<Structure> busy = instant && !whole ? new List<Structure>() : BusyJobs(c.World, pc, 1, whole ? (byte)(cashFlag | (byte)CashUseFlag.FlagWorker) : cashFlag, ref cash);
            if (busy == null) { c.Nak(r._ID, Err.NoWorker, s.Id); return; }
            ulong[] money = MoneyPart(c.World, pc, next.ReqMoney, cashFlag, ref cash);
            if (pc.Account.Cash < cash) { c.Nak(r._ID, Err.NotEnoughCash, s.Id); return; }
            if (!Pay(pc, money)) { c.Nak(r._ID, Err.NotEnoughMoney, s.Id); return; }
            PayCash(pc, cash);
            EndJobs(c, pc, busy);
            Worker k = instant ? null : FreeWorker(c, pc);

            if (instant) s.Lv++;
            else
            {
                StartTimer(s, next.BuildTime);
                k.StructureNo = s.Id; k.Free = DateTime.UtcNow.AddSeconds(next.BuildTime);
            }
            pc.MoneyMax = World.MoneyMax(pc);
            ArmyArea.SendMoney(c, pc);
            if (cash > 0) EconomyArea.SendCash(c, pc);
            c.Reply(r, w => { w.Write(s.Id); w.Write(cashFlag); });
            if (!whole) SendInfo(c, pc, s, instant);   // a whole-money upgrade's reply levels it up itself
            if (k != null) SendWorker(c, WorkerObjUpdateReason.StructureUpgrade, k);     // last: the worker goes to the site the info set up
        }

        static void BuildEnd(Client c, PacketReader r, Pc pc)
        {
            Structure s = Find(pc, r._Reader.ReadUInt16());
            bool useCash = r._Reader.ReadBoolean();
            if (s == null) { c.Nak(r._ID, Err.NoStructure); return; }
            if (!Working(s)) { c.Nak(r._ID, Err.NotBuilding, s.Id); return; }
            uint remain = Remain(s);
            if (remain > FinishToleranceSec)
            {
                if (!useCash) { c.Nak(r._ID, Err.NotFinished, remain); return; }
                if (!PayCash(pc, EndCash(c.World, remain, ObjectTables.Stat(s.Tid, s.Lv + 1)))) { c.Nak(r._ID, Err.NotEnoughCash, s.Id); return; }
                EconomyArea.SendCash(c, pc);
            }
            Finish(c, pc, s);
            c.Reply(r, w => w.Write(s.Id));
            CapMoney(c, pc);
        }

        /// <summary>Cash to end now work of <paramref name="st"/> with <paramref name="remain"/> seconds left (a running FreeTime event finishes it free).</summary>
        static uint EndCash(World world, uint remain, LvStatRow st) =>
            remain <= Economy.Of(world).FreeTime ? 0 : TimeCash(world, remain, st?.BuildTime ?? remain, st?.ReqWorker ?? 1);

        /// <summary>A build or upgrade ends: the next level and its exp, the workers free.</summary>
        static void Finish(Client c, Pc pc, Structure s)
        {
            StartTimer(s, 0);
            s.Lv++;
            pc.Exp += ObjectTables.Stat(s.Tid, s.Lv)?.Exp ?? 0;
            ReleaseWorker(c, pc, s, WorkerObjUpdateReason.StructureBuildEnd);
        }

        /// <summary>The storage cap follows the hall's and storages' levels (World.MoneyMax); the client is told when it changed.</summary>
        static void CapMoney(Client c, Pc pc)
        {
            ulong[] max = World.MoneyMax(pc);
            if (max.SequenceEqual(pc.MoneyMax)) return;
            pc.MoneyMax = max;
            ArmyArea.SendMoney(c, pc);
        }

        /// <summary>
        /// Cancelling gives half the level's cost back (the client's cancel box tells 50%; the reply carries the cost,
        /// of which the client shows half): a build removes the structure, an upgrade keeps the old level.
        /// </summary>
        static void BuildCancel(Client c, PacketReader r, Pc pc)
        {
            Structure s = Find(pc, r._Reader.ReadUInt16());
            if (s == null) { c.Nak(r._ID, Err.NoStructure); return; }
            if (!Working(s)) { c.Nak(r._ID, Err.NotBuilding, s.Id); return; }
            ulong[] refund = ObjectTables.Stat(s.Tid, s.Lv + 1)?.ReqMoney ?? new ulong[3];
            for (int i = 0; i < 3; i++) pc.Money[i] = Math.Min(pc.Money[i] + refund[i] / 2, Math.Max(pc.MoneyMax[i], pc.Money[i]));
            StartTimer(s, 0);
            ReleaseWorker(c, pc, s, WorkerObjUpdateReason.StructureCancel);
            if (s.Lv == 0) pc.Structures.Remove(s);
            pc.MoneyMax = World.MoneyMax(pc);
            ArmyArea.SendMoney(c, pc);
            c.Reply(r, w => { w.Write(s.Id); foreach (ulong m in refund) w.Write(m); });
        }

        static void Move(Client c, PacketReader r, Pc pc)
        {
            Structure s = Find(pc, r._Reader.ReadUInt16());
            byte x = r._Reader.ReadByte(), z = r._Reader.ReadByte();
            if (s == null) { c.Nak(r._ID, Err.NoStructure); return; }
            if (!Fits(pc, ObjectTables.Object(s.Tid), x, z, s)) { c.Nak(r._ID, Err.Occupied, s.Id); return; }
            s.X = x; s.Z = z;
            c.Reply(r);
        }

        /// <summary>Two structures trade places; each must fit at the other's place with only the two of them moved.</summary>
        static void Swap(Client c, PacketReader r, Pc pc)
        {
            BinaryReader b = r._Reader;
            Structure a = Find(pc, b.ReadUInt16()); byte ax = b.ReadByte(), az = b.ReadByte();
            Structure d = Find(pc, b.ReadUInt16()); byte dx = b.ReadByte(), dz = b.ReadByte();
            if (a == null || d == null) { c.Nak(r._ID, Err.NoStructure); return; }
            byte[] old = { a.X, a.Z, d.X, d.Z };
            a.X = ax; a.Z = az; d.X = dx; d.Z = dz;
            if (!Fits(pc, ObjectTables.Object(a.Tid), ax, az, a) || !Fits(pc, ObjectTables.Object(d.Tid), dx, dz, d))
            {
                a.X = old[0]; a.Z = old[1]; d.X = old[2]; d.Z = old[3];
                c.Nak(r._ID, Err.Occupied, a.Id);
                return;
            }
            c.Reply(r);
        }

        /// <summary>
        /// Where the settings allow it (contents option 380, as the client's DoDelete asks), any structure but the hall may be
        /// removed; an ancient tower whose time ran out always may. It gives nothing back.
        /// </summary>
        static void Destroy(Client c, PacketReader r, Pc pc)
        {
            Structure s = Find(pc, r._Reader.ReadUInt16());
            if (s == null) { c.Nak(r._ID, Err.NoStructure); return; }
            bool timed = ObjectTables.Object(s.Tid)?.Kind == (byte)StructureKind.AncientTower;
            if (s == Hall(pc) || (!timed && c.World.ContentsOptions[DestroyOption] == 0)) { c.Nak(r._ID, Err.Fixed, s.Id); return; }
            ReleaseWorker(c, pc, s, WorkerObjUpdateReason.StructureCancel);
            pc.Structures.Remove(s);
            foreach (List<LayoutSlot> layout in pc.Layouts) layout.RemoveAll(l => l.No == s.Id);
            c.Reply(r);
            CapMoney(c, pc);
        }

        /// <summary>
        /// A production structure makes Output of its money kind (MoneyKind) per hour since the last
        /// collection, up to its level's MoneyCapacity, and never past the PC's storage cap.
        /// </summary>
        static void GatherMoney(Client c, PacketReader r, Pc pc)
        {
            Structure s = Find(pc, r._Reader.ReadUInt16());
            if (s == null) { c.Nak(r._ID, Err.NoStructure); return; }
            ObjectRow o = ObjectTables.Object(s.Tid);
            LvStatRow st = ObjectTables.Stat(s.Tid, s.Lv);
            byte kind = MoneyKind(o);
            Timer t = s_Timers.GetValue(s, _ => new Timer { Collected = DateTime.UtcNow.AddSeconds(-s.ElapsedSec) });
            ulong stored = Working(s) || st == null ? 0 : (ulong)((DateTime.UtcNow - t.Collected).TotalHours * st.Output);
            ulong cap = st == null ? 0 : Math.Max(st.MoneyCapacity[kind], st.Capacity);
            if (cap > 0) stored = Math.Min(stored, cap);
            ulong made = Math.Min(stored, pc.MoneyMax[kind] > pc.Money[kind] ? pc.MoneyMax[kind] - pc.Money[kind] : 0);
            pc.Money[kind] += made;
            // What the PC's storage could not take stays in the structure.
            t.Collected = DateTime.UtcNow.AddHours(st == null || st.Output == 0 ? 0 : -(double)(stored - made) / st.Output);
            s.ElapsedSec = (uint)(DateTime.UtcNow - t.Collected).TotalSeconds;
            c.Reply(r, w => { w.Write(s.Id); w.Write(kind); w.Write(made); });
        }

        static void LayoutSave(Client c, PacketReader r, Pc pc)
        {
            BinaryReader b = r._Reader;
            byte idx = b.ReadByte(); ushort n = b.ReadUInt16();
            List<LayoutSlot> slots = new List<LayoutSlot>();
            for (int i = 0; i < n; i++)
            {
                LayoutSlot s = new LayoutSlot { Tid = b.ReadUInt32(), No = b.ReadUInt16(), X = b.ReadByte(), Z = b.ReadByte(), Lv = b.ReadByte() };
                b.ReadUInt32();
                slots.Add(s);
            }
            if (idx >= pc.Layouts.Length) { c.Nak(r._ID, Err.NoObject, idx); return; }
            if (slots.Any(s => Find(pc, s.No) == null)) { c.Nak(r._ID, Err.NoStructure); return; }
            pc.Layouts[idx] = slots;
            if (idx == pc.LayoutIdx) Apply(pc, slots);
            c.Reply(r, w => w.Write(idx));
        }

        /// <summary>A layout's places; the active one is the village as it stands.</summary>
        static List<LayoutSlot> Layout(Pc pc, byte idx) => idx != pc.LayoutIdx ? pc.Layouts[idx]
            : pc.Structures.Select(s => new LayoutSlot { Tid = s.Tid, No = s.Id, X = s.X, Z = s.Z, Lv = s.Lv }).ToList();

        /// <summary>The village takes a layout's places (structures it does not hold stay where they are).</summary>
        static void Apply(Pc pc, List<LayoutSlot> slots)
        {
            foreach (LayoutSlot l in slots)
            {
                Structure s = Find(pc, l.No);
                if (s != null) { s.X = l.X; s.Z = l.Z; }
            }
        }
    }
}
