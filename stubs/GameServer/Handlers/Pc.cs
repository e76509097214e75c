// Stands in for the game server: PC requests (list, create, total info, money).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class PcArea : IArea
    {
        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Pc_OnProtocol_PC_List] = List;
            h[PacketID.Protocol_Pc_OnProtocol_PC_Create] = Create;
            h[PacketID.Protocol_Pc_OnProtocol_PC_Total_Info] = (c, r) => { if (c.Pc == null) c.Nak(r._ID, ErrorCode.PcNotFound); else SendTotalInfo(c, c.Pc); };
            h[PacketID.Protocol_Pc_OnProtocol_Pc_Money] = VillageArea.Pc((c, r, pc) => ArmyArea.SendMoney(c, pc));   // the money ntf is the reply (request + 1)
        }

        /// <summary>Four slots, one per race; an empty slot has PC number -1.</summary>
        static void List(Client c, PacketReader r)
        {
            if (c.Account == null) { c.Nak(r._ID, ErrorCode.NotLoggedIn); return; }
            c.Send((ushort)SgTrGamePc.eSgTrGamePcListAck, w =>
            {
                for (byte race = 0; race < 4; race++)
                    w.PcInfo(c.Account.Pcs.TryGetValue(race, out Pc pc) ? pc : null);
            });
        }

        static void Create(Client c, PacketReader r)
        {
            byte race = r._Reader.ReadByte();
            string name = r._Reader.Str(17).Trim();
            if (c.Account == null) { c.Nak(r._ID, ErrorCode.NotLoggedIn); return; }
            if (race >= World.RaceNone || c.Account.Pcs.ContainsKey(race)) { c.Nak(r._ID, ErrorCode.PcExists, race); return; }
            if (name.Length == 0 || name.Length > 16) { c.Nak(r._ID, ErrorCode.PcNameInvalid); return; }
            if (c.World.NameTaken(name)) { c.Nak(r._ID, ErrorCode.PcNameTaken); return; }

            Pc pc = c.World.CreatePc(c.Account, race, name);
            c.Server.Log($"[server] PC {pc.No} '{name}' created, race {race}, {pc.Structures.Count} structure(s)");
            c.Send((ushort)SgTrGamePc.eSgTrGamePcCreateAck, w => w.PcInfo(pc));
        }

        /// <summary>
        /// The PC's base block (its storage cap worked out from the village as it stands), then the detail PcMgr.CreatePcOwn
        /// reads: research, guild, heroes, battle reward flags, attendance, events and the village's structures.
        /// </summary>
        public static void SendTotalInfo(Client c, Pc pc)
        {
            pc.MoneyMax = World.MoneyMax(pc);
            c.Send((ushort)SgTrGamePc.eSgTrGamePcTotalInfoAck, w =>
            {
                w.PcInfo(pc);
                for (int group = 0; group < 3; group++)              // research groups: 30 slots each, count first
                {
                    var done = pc.Upgrades[group].Take(30).ToList();
                    w.Write((byte)done.Count);
                    for (int i = 0; i < 30; i++) { w.Write(i < done.Count ? done[i].Key : 0u); w.Write(i < done.Count ? done[i].Value : (byte)0); }
                }
                Guild g = Social.Of(c.World).GuildOf(pc);
                SocialArea.GuildInfoEx(w, g);
                w.Write(g != null && g.Members.TryGetValue(pc.No, out byte grade) ? grade : (byte)0);   // guild grade
                w.HeroInfo(pc.Heroes.Find(h => h.DefenceStructureNo != 0));
                for (int i = 0; i < 3; i++) w.HeroInfo(i < pc.Heroes.Count ? pc.Heroes[i] : null);
                RewardBoxes.Exist(w, pc);                            // battle rewards waiting
                w.Write(RewardBoxes.OccupationSec(pc));              // collect active time
                w.Write(pc.AttendanceCnt);
                w.Write(pc.AttendanceChecked);
                Economy.Of(c.World).LoginEvents(w);
                w.Write((ushort)pc.Structures.Count);
                foreach (Structure s in pc.Structures) w.StructureInfo(s, pc.No);
            });
        }
    }
}
