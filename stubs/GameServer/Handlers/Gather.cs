// Stands in for the game server: gathering (a worker clears a gatherable object of the village for what it holds).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    public class GatherArea : IArea
    {
        class Gathering { public DateTime End; public ulong[] Paid; }
        static readonly ConditionalWeakTable<Structure, Gathering> s_Gathering = new ConditionalWeakTable<Structure, Gathering>();

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Gather_OnProtocol_Gather_Begin] = VillageArea.Pc(Begin);
            h[PacketID.Protocol_Gather_OnProtocol_Gather_End] = VillageArea.Pc(End);
            h[PacketID.Protocol_Gather_OnProtocol_Gather_Cancel] = VillageArea.Pc(Cancel);
        }

        /// <summary>Gathering costs the object's level money and takes its build time with one worker.</summary>
        static void Begin(Client c, PacketReader r, Pc pc)
        {
            Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
            byte cashFlag = r._Reader.ReadByte();
            if (s == null) { c.Nak(r._ID, StructureArea.Err.NoStructure); return; }
            if (s_Gathering.TryGetValue(s, out _)) { c.Nak(r._ID, StructureArea.Err.Busy, s.Id); return; }
            LvStatRow st = ObjectTables.Stat(s.Tid, Math.Max((int)s.Lv, 1));
            if (st == null) { c.Nak(r._ID, StructureArea.Err.NoObject, s.Tid); return; }
            bool instant = (cashFlag & (byte)CashUseFlag.FlagTime) != 0;
            Worker k = st.ReqWorker == 0 || instant ? null : StructureArea.FreeWorker(c, pc);
            if (st.ReqWorker > 0 && !instant && k == null) { c.Nak(r._ID, StructureArea.Err.NoWorker, s.Id); return; }
            if (instant && !StructureArea.PayCash(pc, StructureArea.TimeCash(st.BuildTime))) { c.Nak(r._ID, StructureArea.Err.NotEnoughCash, s.Id); return; }
            if (!StructureArea.Pay(pc, st.ReqMoney)) { c.Nak(r._ID, StructureArea.Err.NotEnoughMoney, s.Id); return; }
            s_Gathering.AddOrUpdate(s, new Gathering { End = DateTime.UtcNow.AddSeconds(instant ? 0 : st.BuildTime), Paid = st.ReqMoney });
            if (k != null)
            {
                k.StructureNo = s.Id; k.Free = DateTime.UtcNow.AddSeconds(st.BuildTime);
                StructureArea.SendWorker(c, WorkerObjUpdateReason.StructureBuildStart, k);
            }
            ArmyArea.SendMoney(c, pc);
            c.Reply(r, w => w.Write(s.Id));
        }

        /// <summary>A finished gathering removes the object and gives its level's output in its money kind (within the cap).</summary>
        static void End(Client c, PacketReader r, Pc pc)
        {
            Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
            bool useCash = r._Reader.ReadBoolean();
            if (s == null || !s_Gathering.TryGetValue(s, out Gathering g)) { c.Nak(r._ID, StructureArea.Err.NotBuilding); return; }
            uint remain = VillageArea.Remain(g.End);
            if (remain > StructureArea.FinishToleranceSec && (!useCash || !StructureArea.PayCash(pc, StructureArea.TimeCash(remain))))
            {
                c.Nak(r._ID, useCash ? StructureArea.Err.NotEnoughCash : StructureArea.Err.NotFinished, remain);
                return;
            }
            LvStatRow st = ObjectTables.Stat(s.Tid, Math.Max((int)s.Lv, 1));
            byte kind = StructureArea.MoneyKind(ObjectTables.Object(s.Tid));
            ulong gain = Math.Min((ulong)(st?.Output ?? 0), pc.MoneyMax[kind] > pc.Money[kind] ? pc.MoneyMax[kind] - pc.Money[kind] : 0);
            pc.Money[kind] += gain;
            s_Gathering.Remove(s);
            Release(c, pc, s);
            pc.Structures.Remove(s);
            ArmyArea.SendMoney(c, pc);
            c.Reply(r, w => { w.Write(s.Id); for (int i = 0; i < 5; i++) w.Write(0u); });
        }

        static void Cancel(Client c, PacketReader r, Pc pc)
        {
            Structure s = StructureArea.Find(pc, r._Reader.ReadUInt16());
            if (s == null || !s_Gathering.TryGetValue(s, out Gathering g)) { c.Nak(r._ID, StructureArea.Err.NotBuilding); return; }
            for (int i = 0; i < 3; i++) pc.Money[i] += g.Paid[i];
            s_Gathering.Remove(s);
            Release(c, pc, s);
            ArmyArea.SendMoney(c, pc);
            c.Reply(r, w => w.Write(s.Id));
        }

        static void Release(Client c, Pc pc, Structure s)
        {
            foreach (Worker k in pc.Workers.FindAll(k => k.StructureNo == s.Id))
            {
                k.StructureNo = StructureArea.NoStructure; k.Free = DateTime.MinValue;
                StructureArea.SendWorker(c, WorkerObjUpdateReason.StructureBuildEnd, k);
            }
        }
    }
}
