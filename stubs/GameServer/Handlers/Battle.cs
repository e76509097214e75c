// Stands in for the game server: the battle lists asked for on entering the village (targets, search info) and the
// versus screen (the rivals' buffs).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class BattleArea : IArea
    {
        public const uint SearchCashPrice = 10;

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Battle_OnBattleTargetList] = VillageArea.Pc(TargetList);
            h[PacketID.Protocol_Battle_OnBattleSearchInfo] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => { w.Write(0u); w.Write(SearchCashPrice); w.Write(0u); w.Write(0u); }));
            h[PacketID.Protocol_Battle_OnBattleTargetListBuff] = VillageArea.Pc(TargetListBuff);
        }

        static List<Pc> Rivals(Client c, Pc pc) => c.World.Accounts.Values.Where(a => a != pc.Account).SelectMany(a => a.Pcs.Values).Take(7).ToList();

        /// <summary>Seven slots: other players' PCs of the same server, empty slots with target number 0.</summary>
        static void TargetList(Client c, PacketReader r, Pc pc)
        {
            List<Pc> others = Rivals(c, pc);
            c.Reply(r, w => { for (int i = 0; i < 7; i++) Target(w, i < others.Count ? others[i] : null); });
        }

        /// <summary>The buffs of the same seven rivals (the server keeps no PC buffs: none each); an empty slot's number is -1.</summary>
        static void TargetListBuff(Client c, PacketReader r, Pc pc)
        {
            List<Pc> others = Rivals(c, pc);
            c.Reply(r, w =>
            {
                for (int i = 0; i < 7; i++)
                {
                    w.Write(i < others.Count ? others[i].No : -1L);
                    w.Write((byte)0);
                    for (int j = 0; j < 30; j++) { w.Write((byte)0); w.Write(0u); }
                }
            });
        }

        public static void Target(BinaryWriter w, Pc t)
        {
            w.Write(t == null ? 0L : t.No);
            w.Str(t?.Name, 17);
            w.Write(0u);                                   // map tid: the client takes the race's base map
            w.Write(t == null ? (byte)0 : t.Race);
            w.Write(t == null ? (byte)0 : t.Lv);
            w.Write(t == null ? 0u : t.MainHeroTid);
            for (int i = 0; i < 3; i++) w.HeroInfo(null);
            w.Write(t == null ? 0 : t.Trophy[0]);
            w.Write(t == null ? (byte)0 : t.Rank);
            w.Write(0u); w.Str("", 20); for (int i = 0; i < 8; i++) w.Write((byte)0);   // guild: none
            w.Write(0u);                                   // battle buff: guild buff tid
            w.Write((byte)0); for (int i = 0; i < 30; i++) { w.Write(0u); w.Write((byte)0); }   // global buffs
            w.Write((byte)0);
            for (int i = 0; i < 30; i++) { w.Write(0u); w.Write(new byte[5]); w.Write(0u); w.Write(0f); w.Write(0); w.Write(0u); }   // pc buffs (25 bytes each)
            w.Write((byte)0);                              // last result
            for (int i = 0; i < 3; i++) w.Write(t == null ? 0ul : t.Money[i] / 10);   // reward: a tenth of their money
        }
    }
}
