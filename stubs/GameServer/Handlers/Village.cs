// Stands in for the game server: the village lists the client asks for on entering (layouts, spawn slots, workers).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    public class VillageArea : IArea
    {
        public const int SpawnSlotsSent = 8;      // the client reads as many as its hall level has

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Structure_OnProtocol_Structure_LayoutInfo] = Pc(LayoutInfo);
            h[PacketID.Protocol_Spawn_OnProtocol_Spawn_Slot_All] = Pc(SpawnSlotAll);
            h[PacketID.Protocol_Worker_OnProtocol_Worker_Obj_List] = Pc(WorkerList);
            h[PacketID.Protocol_Structure_OnProtocol_Structure_GuildBuff_Info] = Pc((c, r, pc) => c.Reply(r, w => { w.Write(0u); w.Write(0u); w.Write(false); }));
            h[PacketID.Protocol_UniqueCreature_OnProtocol_UniqueCreature_Info] = Pc((c, r, pc) => c.Reply(r));
            h[PacketID.Protocol_WorkerDonate_OnProtocol_WorkerDonate_Info] = Pc((c, r, pc) => c.Reply(r));
        }

        /// <summary>Wraps a handler that needs the PC in play; without one the request is refused.</summary>
        public static Handler Pc(Action<Client, PacketReader, Pc> handler) =>
            (c, r) => { if (c.Pc == null) c.Nak(r._ID, ErrorCode.PcNotFound); else handler(c, r, c.Pc); };

        static void LayoutInfo(Client c, PacketReader r, Pc pc) => c.Reply(r, w =>
        {
            w.Write(pc.LayoutIdx);
            foreach (List<LayoutSlot> layout in pc.Layouts)
            {
                w.Write((ushort)layout.Count);
                for (int i = 0; i < 512; i++)
                {
                    LayoutSlot s = i < layout.Count ? layout[i] : new LayoutSlot();
                    w.Write(s.Tid); w.Write(s.No); w.Write(s.X); w.Write(s.Z); w.Write(s.Lv); w.Write(0u);
                }
            }
        });

        static void SpawnSlotAll(Client c, PacketReader r, Pc pc) => c.Reply(r, w =>
        {
            for (int i = 0; i < SpawnSlotsSent; i++)
            {
                SpawnSlot s = i < pc.SpawnSlots.Count ? pc.SpawnSlots[i] : null;
                w.Write(s == null ? (ushort)0 : s.StructureNo);
                w.Write(s == null ? 0u : Remain(s.Ready));
            }
        });

        static void WorkerList(Client c, PacketReader r, Pc pc) => c.Reply(r, w =>
        {
            w.Write((byte)pc.Workers.Count);
            foreach (Worker k in pc.Workers) { w.Write(k.Tid); w.Write(k.No); w.Write(Remain(k.Free)); w.Write(k.StructureNo); w.Write((byte)(k.Default ? 1 : 0)); }
        });

        /// <summary>Seconds left until <paramref name="t"/>, 0 once passed.</summary>
        public static uint Remain(DateTime t) => t <= DateTime.UtcNow ? 0u : (uint)Math.Ceiling((t - DateTime.UtcNow).TotalSeconds);
    }
}
