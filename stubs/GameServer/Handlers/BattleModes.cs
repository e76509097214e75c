// Stands in for the game server: the battle modes beside versus (defence, occupation, guild war, guild raid) and the
// points guilds earn in them.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace GameServerStandIn
{
    /// <summary>The guilds' war points and raid scores of one world.</summary>
    public class GuildBattles
    {
        static readonly ConditionalWeakTable<World, GuildBattles> s_Of = new ConditionalWeakTable<World, GuildBattles>();
        public static GuildBattles Of(World w) => s_Of.GetValue(w, _ => new GuildBattles());

        public readonly Dictionary<uint, int> War = new Dictionary<uint, int>(), Raid = new Dictionary<uint, int>();
        public int WarPoints(uint guild) => War.TryGetValue(guild, out int v) ? v : 0;
        public int RaidScore(uint guild) => Raid.TryGetValue(guild, out int v) ? v : 0;
    }
}
