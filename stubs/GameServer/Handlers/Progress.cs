// Stands in for the game server: the PC's progress lists (tutorials, achievements, daily quests, rank, buffs, mail, free box, heroes).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    /// <summary>
    /// Registers handlers that answer a PC's progress requests through VillageArea.Pc, each reply
    /// writing a byte count and then the entries from the PC's own lists; the mail list first drops
    /// expired mail, the buff list always sends zero entries, and the rank reply writes Rank twice.
    /// </summary>
    public class ProgressArea : IArea
    {
        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Tutorial_OnProtocol_Tutorial_List] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => { w.Write((byte)pc.Tutorials.Count); foreach (uint t in pc.Tutorials) w.Write(t); }));
            h[PacketID.Protocol_Tutorial_OnProtocol_Tutorial_Complete] = VillageArea.Pc((c, r, pc) => { pc.Tutorials.Add(r._Reader.ReadUInt32()); c.Reply(r); });
            h[PacketID.Protocol_Achieve_OnProtocol_Achieve_Info_All] = VillageArea.Pc((c, r, pc) => c.Reply(r, w =>
            {
                w.Write((byte)pc.Achieves.Count);
                foreach (var a in pc.Achieves) { w.Write(a.Key); w.Write(a.Value.step); w.Write(a.Value.progress); }
            }));
            h[PacketID.Protocol_Achieve_OnProtocol_DailyQuest_All_Req] = VillageArea.Pc((c, r, pc) => c.Reply(r, w =>
            {
                w.Write(VillageArea.Remain(DateTime.UtcNow.Date.AddDays(1)));     // daily quests reset at midnight UTC
                w.Write((byte)pc.DailyQuests.Count);
                foreach (var q in pc.DailyQuests) { w.Write(q.Key); w.Write(q.Value.complete); w.Write(q.Value.progress); }
            }));
            h[PacketID.Protocol_Pc_OnProtocol_Pc_Rank] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => { w.Write(pc.Rank); w.Write(pc.Rank); }));
            h[PacketID.Protocol_Pc_OnProtocol_Pc_BuffList] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => w.Write((byte)0)));
            h[PacketID.Protocol_Mail_OnProtocol_Mail_List] = VillageArea.Pc(MailList);
            h[PacketID.Protocol_Shop_OnProtocol_FreeBox_Info] = VillageArea.Pc((c, r, pc) =>
            {
                byte type = r._Reader.ReadByte();
                c.Reply(r, w => { w.Write(type); EconomyArea.FreeBox(w, pc); });
            });
            h[PacketID.Protocol_Hero_OnHeroList] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => { var all = ArmyArea.HeroList(pc); w.Write((byte)all.Count); foreach (Hero x in all) w.HeroInfo(x); }));
            h[PacketID.Protocol_HeroRequest_OnHeroRequestList] = VillageArea.Pc(ArmyArea.HeroRequestList);
        }

        static void MailList(Client c, PacketReader r, Pc pc)
        {
            pc.Mails.RemoveAll(m => m.Expire <= DateTime.UtcNow);
            c.Reply(r, w =>
            {
                w.Write((byte)pc.Mails.Count);
                foreach (Mail m in pc.Mails)
                {
                    w.Write(m.No); w.Write(m.Type); w.Write(VillageArea.Remain(m.Expire)); w.Write((byte)0);
                    w.Str(m.Sender, 17); w.Str(m.Text, 101);
                    w.Write(m.GiftType); w.Write(m.GiftKind); w.Write(m.GiftValue); w.Write((byte)0); w.Str("", 50); w.Str("", 50);
                }
            });
        }
    }
}
