// Stands in for the game server: the reward boxes of the battle modes - what a PC earned and has not collected yet:
// the occupation box (the rewards of the areas it won), the league box (its rank's daily reward), the guild war box
// (its guild won a war) and the guild raid box (its share of an ended raid) - and the requests that show and collect them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    /// <summary>What a box holds until it is collected.</summary>
    public class BoxContent
    {
        public uint Cash; public ulong[] Money = new ulong[3]; public uint[] Rune = new uint[5];
        /// <summary>When the box last went from empty to holding something.</summary>
        public DateTime Since;
        public bool Empty => Cash == 0 && Money.All(m => m == 0) && Rune.All(r => r == 0);

        public void Add(RewardRow x)
        {
            if (x == null) return;
            if (Empty) Since = DateTime.UtcNow;
            Cash += x.Cash;
            for (int i = 0; i < 3; i++) Money[i] += x.Money[i];
            for (int i = 0; i < 5; i++) Rune[i] += x.Rune[i];
        }
    }

    /// <summary>A member's share of an ended guild raid: its points, the raid's MVP, and per money the base reward, the MVP's extra and its contribution.</summary>
    public class RaidBox
    {
        public int MyPoint, MvpPoint; public string Mvp = "";
        public ulong[] Value = new ulong[3], MvpValue = new ulong[3], Contribution = new ulong[3];
    }

    public class RewardBoxes
    {
        static readonly ConditionalWeakTable<Pc, RewardBoxes> s_Of = new ConditionalWeakTable<Pc, RewardBoxes>();
        public static RewardBoxes Of(Pc pc) => s_Of.GetValue(pc, _ => new RewardBoxes());

        public readonly BoxContent Occupation = new BoxContent(), League = new BoxContent(), War = new BoxContent();
        public RaidBox Raid;
        /// <summary>The day whose league reward was last given.</summary>
        public DateTime LeagueDay;

        /// <summary>The league's daily reward (TableRank's DailyReward of the PC's rank) comes once a day, given when the PC's boxes are looked at.</summary>
        internal static RewardBoxes Current(Pc pc)
        {
            RewardBoxes boxes = Of(pc);
            if (boxes.LeagueDay < DateTime.UtcNow.Date)
            {
                boxes.LeagueDay = DateTime.UtcNow.Date;
                string daily = ObjectTables.Rows("TableRank.csv").Where(x => x("TID") == pc.Rank.ToString()).Select(x => x("DailyReward")).FirstOrDefault();
                if (uint.TryParse(daily, out uint tid) && tid != 0) boxes.League.Add(Economy.Reward(tid));
            }
            return boxes;
        }

        /// <summary>The twelve reward flags the client keeps by battle type (PcTotalInfo, PcRewardExist).</summary>
        public static void Exist(BinaryWriter w, Pc pc)
        {
            RewardBoxes b = Current(pc);
            for (int i = 0; i < 12; i++)
                w.Write(i == (int)BattleType.Occupation ? !b.Occupation.Empty : i == (int)BattleType.Versus ? !b.League.Empty
                    : i == (int)BattleType.GuildWar ? !b.War.Empty : i == (int)BattleType.GuildRaid && b.Raid != null);
        }

        /// <summary>Seconds the occupation box has been filling (PcTotalInfo's collect time).</summary>
        public static uint OccupationSec(Pc pc) => Of(pc).Occupation.Empty ? 0 : (uint)(DateTime.UtcNow - Of(pc).Occupation.Since).TotalSeconds;

        /// <summary>
        /// Collects a box into the PC: cash and runes whole, money as far as the storages hold it (the rest stays in the
        /// box). Returns what was paid; the PC's money, cash and runes are told.
        /// </summary>
        internal static BoxContent Collect(Client c, Pc pc, BoxContent box)
        {
            BoxContent paid = new BoxContent { Cash = box.Cash, Rune = (uint[])box.Rune.Clone() };
            RewardRow row = new RewardRow { Cash = box.Cash, Rune = box.Rune };
            for (int i = 0; i < 3; i++)
            {
                paid.Money[i] = Math.Min(box.Money[i], pc.MoneyMax[i] > pc.Money[i] ? pc.MoneyMax[i] - pc.Money[i] : 0);
                row.Money[i] = paid.Money[i];
                box.Money[i] -= paid.Money[i];
            }
            EconomyArea.Grant(pc, row);
            box.Cash = 0; box.Rune = new uint[5];
            EconomyArea.SendCash(c, pc); EconomyArea.SendMoney(c, pc); EconomyArea.SendRune(c, pc);
            return paid;
        }

        /// <summary>ReadRewardInfo: cash, money, runes, then nothing of the rest.</summary>
        internal static void RewardInfo(BinaryWriter w, BoxContent b)
        {
            w.Write(b.Cash); foreach (ulong m in b.Money) w.Write(m); foreach (uint r in b.Rune) w.Write(r);
            w.Write(0u); w.Write(0); w.Write(0); w.Write(0u); w.Write(0u);
            for (int i = 0; i < 5; i++) w.Write(0u);
        }

        /// <summary>The guild war box (GuildWarRewardInfo): its money and cash; the client puts the box in the village when there is some.</summary>
        public static void WarInfo(Client c, Pc pc) =>
            c.Send((ushort)SgTrGameGuildWar.eSgTrGameGuildWarRewardInfoNtf, w => { foreach (ulong m in Of(pc).War.Money) w.Write(m); w.Write(Of(pc).War.Cash); });

        /// <summary>The guild raid box (ReadGuildRaidReward): points, the MVP, and a row per money; empty when there is none.</summary>
        public static void RaidInfo(Client c, Pc pc) => c.Send((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidRewardInfoAck, w =>
        {
            RaidBox b = Of(pc).Raid ?? new RaidBox();
            w.Write(b.MyPoint); w.Str(b.Mvp, 17); w.Write(b.MvpPoint);
            for (int i = 0; i < 3; i++) { w.Write((byte)RewardType.Money); w.Write((byte)i); w.Write(b.Value[i]); w.Write(b.MvpValue[i]); w.Write(b.Contribution[i]); }
        });

        /// <summary>Tells the client which boxes hold something (it puts their boxes in the village).</summary>
        public static void SendExist(Client c, Pc pc) => c.Send((ushort)SgTrGamePc.eSgTrGamePcRewardExistNtf, w => Exist(w, pc));
    }

    public class RewardsArea : IArea
    {
        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Pc_OnProtocol_Pc_Reward_Exist] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => RewardBoxes.Exist(w, pc)));
            h[PacketID.Protocol_Pc_OnProtocol_Pc_RankRewardInfo] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => RewardBoxes.RewardInfo(w, RewardBoxes.Current(pc).League)));
            h[PacketID.Protocol_Pc_OnProtocol_Pc_Rank_Reward] = VillageArea.Pc((c, r, pc) =>
            {
                BoxContent paid = RewardBoxes.Collect(c, pc, RewardBoxes.Current(pc).League);
                c.Reply(r, w => { RewardBoxes.RewardInfo(w, paid); w.Write(!RewardBoxes.Of(pc).League.Empty); });
            });
            h[PacketID.Protocol_Pc_OnProtocol_Pc_OccupationRewardInfo] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => RewardBoxes.RewardInfo(w, RewardBoxes.Of(pc).Occupation)));
            h[PacketID.Protocol_Battle_OnBattleOccupationCollect] = VillageArea.Pc((c, r, pc) =>
            {
                BoxContent paid = RewardBoxes.Collect(c, pc, RewardBoxes.Of(pc).Occupation);
                c.Reply(r, w => { foreach (ulong m in paid.Money) w.Write(m); foreach (uint u in paid.Rune) w.Write(u); w.Write(!RewardBoxes.Of(pc).Occupation.Empty); });
            });
            h[PacketID.Protocol_GuildWar_OnGuildWarRewardInfo] = VillageArea.Pc((c, r, pc) => RewardBoxes.WarInfo(c, pc));
            h[PacketID.Protocol_GuildWar_OnGuildWarRewardReceive] = VillageArea.Pc((c, r, pc) =>
            {
                BoxContent paid = RewardBoxes.Collect(c, pc, RewardBoxes.Of(pc).War);
                c.Reply(r, w => { foreach (ulong m in paid.Money) w.Write(m); w.Write(paid.Cash); w.Write(!RewardBoxes.Of(pc).War.Empty); });
            });
            h[PacketID.Protocol_GuildRaid_OnGuildRaidRewardInfo] = VillageArea.Pc((c, r, pc) => RewardBoxes.RaidInfo(c, pc));
            h[PacketID.Protocol_GuildRaid_OnGuildRaidRewardReceive] = VillageArea.Pc(RaidReceive);
        }

        /// <summary>The member takes the raid box's row of one money (its base, MVP extra and contribution); the box is then spent.</summary>
        static void RaidReceive(Client c, PacketReader r, Pc pc)
        {
            byte slot = r._Reader.ReadByte();
            RaidBox b = RewardBoxes.Of(pc).Raid;
            if (b == null || slot >= 3) { c.Nak(r._ID, BattlesArea.Err.NoRecord, slot); return; }
            BoxContent box = new BoxContent();
            box.Money[slot] = b.Value[slot] + b.MvpValue[slot] + b.Contribution[slot];
            BoxContent paid = RewardBoxes.Collect(c, pc, box);
            RewardBoxes.Of(pc).Raid = null;
            c.Reply(r, w => { foreach (ulong m in paid.Money) w.Write(m); foreach (uint u in paid.Rune) w.Write(u); w.Write(paid.Cash); });
        }
    }
}
