// Stands in for the game server: the battle lists asked for on entering the village (targets, search info).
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
        }

        /// <summary>Seven slots: other players' PCs of the same server, empty slots with target number 0.</summary>
        static void TargetList(Client c, PacketReader r, Pc pc)
        {
            List<Pc> others = c.World.Accounts.Values.Where(a => a != pc.Account).SelectMany(a => a.Pcs.Values).Take(7).ToList();
            c.Reply(r, w => { for (int i = 0; i < 7; i++) Target(w, i < others.Count ? others[i] : null); });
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
