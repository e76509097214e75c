// Stands in for the game server: the battle lists asked for on entering the village (targets, search info) and the
// versus screen (the rivals' buffs, the win box).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class BattleArea : IArea
    {
        public const uint SearchCashPrice = 10;
        public const uint WinBoxReward = 96200;           // TableReward: what the versus win box holds
        public const int WinBoxWinsOption = 5;            // the contents option of the wins that fill the box
        public const uint ErrWinBoxNotFull = 206;

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Battle_OnBattleTargetList] = VillageArea.Pc(TargetList);
            h[PacketID.Protocol_Battle_OnBattleSearchInfo] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => { w.Write(0u); w.Write(SearchCashPrice); w.Write(VillageArea.Remain(pc.VersusBoxEnd)); w.Write(pc.VersusWins); }));
            h[PacketID.Protocol_Battle_OnBattleTargetListBuff] = VillageArea.Pc(TargetListBuff);
            h[PacketID.Protocol_Battle_OnBattlePvPReward] = VillageArea.Pc(WinBox);
        }

        /// <summary>A versus victory outside the win box's cool time counts toward the box (as the client counts it on the result).</summary>
        public static void CountWin(BattleRecord rec, Pc pc)
        {
            if (rec.Type == (byte)BattleType.VERSUS && rec.Result == (byte)BattleResultType.Victory && pc.VersusBoxEnd <= DateTime.UtcNow) pc.VersusWins++;
        }

        /// <summary>The win box, full after the option's count of versus wins: pays its reward row, empties the count and starts its cool time.</summary>
        static void WinBox(Client c, PacketReader r, Pc pc)
        {
            if (pc.VersusWins < c.World.ContentsOptions[WinBoxWinsOption] || pc.VersusBoxEnd > DateTime.UtcNow) { c.Nak(r._ID, ErrWinBoxNotFull); return; }
            pc.VersusWins = 0;
            pc.VersusBoxEnd = DateTime.UtcNow.AddSeconds(c.World.ContentsOptions[(int)ContentsOptionBattle2Kind.PvPReWardCoolTime]);
            EconomyArea.PayReward(c, pc, WinBoxReward);
            c.Reply(r, w => { w.Write((byte)RewardBoxType.Wood); EconomyArea.RewardInfo(w, Economy.Reward(WinBoxReward) ?? new RewardRow()); });
        }

        static List<Pc> Rivals(Client c, Pc pc) => c.World.Accounts.Values.Where(a => a != pc.Account).SelectMany(a => a.Pcs.Values).Take(7).ToList();

        /// <summary>Seven slots: other players' PCs of the same server, empty slots with target number 0.</summary>
        static void TargetList(Client c, PacketReader r, Pc pc)
        {
            List<Pc> others = Rivals(c, pc);
            c.Reply(r, w => { for (int i = 0; i < 7; i++) Target(c, w, i < others.Count ? others[i] : null); });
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

        public static void Target(Client c, BinaryWriter w, Pc t)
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
            SocialArea.GuildInfo(w, Social.Of(c.World).GuildOf(t));
            w.Write(0u);                                   // battle buff: guild buff tid
            w.Write((byte)0); for (int i = 0; i < 30; i++) { w.Write(0u); w.Write((byte)0); }   // global buffs
            w.Write((byte)0);
            for (int i = 0; i < 30; i++) { w.Write(0u); w.Write(new byte[5]); w.Write(0u); w.Write(0f); w.Write(0); w.Write(0u); }   // pc buffs (25 bytes each)
            w.Write((byte)0);                              // last result
            for (int i = 0; i < 3; i++) w.Write(t == null ? 0ul : t.Money[i] / 10);   // reward: a tenth of their money
        }
    }
}
