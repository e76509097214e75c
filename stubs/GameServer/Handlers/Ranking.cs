// Stands in for the game server: rankings (PCs by trophies, the PC's league, the season clock, guilds by trophies,
// guild war points and guild raid score).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class RankingArea : IArea
    {
        public const int ListMax = 100, LeagueMax = 50;

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Ranking_OnRankingPc] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => Pcs(c, w, Ranked(c.World).Take(ListMax).ToList())));
            h[PacketID.Protocol_Pc_OnProtocol_Pc_LeagueInfo] = VillageArea.Pc(League);
            h[PacketID.Protocol_Pc_OnProtocol_PC_Season] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => w.Write((ulong)(NextSeason(DateTime.UtcNow) - DateTime.UtcNow).TotalSeconds)));
            h[PacketID.Protocol_Ranking_OnRankingGuild] = VillageArea.Pc(Guilds);
        }

        /// <summary>Every PC of the world, most trophies first.</summary>
        public static List<Pc> Ranked(World world) =>
            world.Accounts.Values.SelectMany(a => a.Pcs.Values).OrderByDescending(p => p.Trophy[0]).ThenBy(p => p.No).ToList();

        /// <summary>Seasons turn over on Monday 00:00 UTC; the daily league reward at midnight UTC.</summary>
        public static DateTime NextSeason(DateTime now)
        {
            int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            return now.Date.AddDays(days == 0 ? 7 : days);
        }

        /// <summary>The PC's league: the PCs of its rank grade, at most <see cref="LeagueMax"/> of them around it.</summary>
        static void League(Client c, PacketReader r, Pc pc)
        {
            List<Pc> league = Ranked(c.World).Where(p => p.Rank == pc.Rank).ToList();
            int at = league.IndexOf(pc);
            league = league.Skip(Math.Max(0, at - LeagueMax / 2)).Take(LeagueMax).ToList();
            uint daily = (uint)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
            c.Reply(r, w => { w.Write(daily); Pcs(c, w, league); });
        }

        static void Pcs(Client c, BinaryWriter w, List<Pc> pcs)
        {
            List<BattleRecord> history = BattlesArea.Of(c.World).History;
            w.Write((byte)pcs.Count);
            foreach (Pc p in pcs)
            {
                w.Write(p.No); w.Write(p.Race); w.Str(p.Name, 17); w.Write(p.Lv); w.Write(p.MainHeroTid);
                w.Write(p.Trophy[0]); w.Write(p.Rank);
                w.Write((long)history.Count(b => b.AtkNo == p.No && b.Result == (byte)BattleResultType.Victory));
                w.Write((long)history.Count(b => b.DefNo == p.No && b.Result != (byte)BattleResultType.Victory));
                SocialArea.GuildInfo(w, Social.Of(c.World).GuildOf(p));
            }
        }

        /// <summary>Guilds by their value for the asked ranking: members' trophies, guild war points or raid score.</summary>
        static void Guilds(Client c, PacketReader r, Pc pc)
        {
            RankingGuildType type = (RankingGuildType)r._Reader.ReadByte();
            World world = c.World;
            List<(Guild g, int value)> list = Social.Of(world).Guilds.Select(g => (g, GuildValue(world, g, type))).OrderByDescending(x => x.Item2).Take(ListMax).ToList();
            c.Reply(r, w =>
            {
                w.Write((byte)type); w.Write((byte)list.Count);
                foreach ((Guild g, int value) in list)
                {
                    SocialArea.GuildInfo(w, g);
                    w.Write(g.Lv); w.Write((byte)g.Members.Count); w.Write(Guild.MemberMax); w.Write(value);
                }
            });
        }

        public static int GuildValue(World world, Guild g, RankingGuildType type)
        {
            switch (type)
            {
                case RankingGuildType.GuildWar: return GuildBattles.Of(world).WarPoints(g.No);
                case RankingGuildType.GuildRaid: return GuildBattles.Of(world).RaidScore(g.No);
                default: return world.Accounts.Values.SelectMany(a => a.Pcs.Values).Where(p => g.Members.ContainsKey(p.No)).Sum(p => p.Trophy[0]);
            }
        }
    }
}
