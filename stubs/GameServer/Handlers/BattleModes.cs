// Stands in for the game server: the battle modes beside versus, fought against a target of the data tables rather
// than another PC (defence of the own village against waves; occupation of an area; a guild raid stage), and the
// points guilds earn in guild wars and raids.
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>The wars under way, one per guild taking part.</summary>
        public readonly Dictionary<uint, GuildWar> Wars = new Dictionary<uint, GuildWar>();
        /// <summary>The guilds seeking a rival, with the members they applied with.</summary>
        public readonly Dictionary<uint, long[]> Applied = new Dictionary<uint, long[]>();
        /// <summary>A war's time, and a raid's when set (else its table row's): a test's setup shortens the raid's; a war may be ended sooner by moving its End.</summary>
        public uint WarSec = 3600, RaidSec;

        /// <summary>Matches two guilds with their rosters: their war is in its battle stage at once.</summary>
        public GuildWar StartWar(uint a, uint b, long[] rosterA, long[] rosterB)
        {
            GuildWar war = new GuildWar { Key = m_NextKey++, Guilds = new[] { a, b }, Rosters = new[] { rosterA, rosterB }, End = DateTime.UtcNow.AddSeconds(WarSec) };
            Wars[a] = Wars[b] = war;
            return war;
        }

        /// <summary>The raids under way by guild number.</summary>
        public readonly Dictionary<uint, GuildRaid> Raids = new Dictionary<uint, GuildRaid>();
        ulong m_NextKey = 1;

        /// <summary>Starts raid <paramref name="tid"/> of TableGuildRaid for the guild: its bases (TableGuildRaidBase) stand, each member has its attacks.</summary>
        public GuildRaid StartRaid(uint guild, uint tid)
        {
            var row = ObjectTables.Rows("TableGuildRaid.csv").FirstOrDefault(c => c("TID") == tid.ToString());
            if (row == null) return null;
            GuildRaid raid = new GuildRaid { Key = m_NextKey++, Tid = tid, End = DateTime.UtcNow.AddSeconds(RaidSec != 0 ? RaidSec : uint.Parse(row("RunTimeSec"))) };
            foreach (var b in ObjectTables.Rows("TableGuildRaidBase.csv").Where(c => c("RaidTid") == tid.ToString()).OrderBy(c => int.Parse(c("Slot"))).Take(6))
                raid.Bases.Add(new GuildRaid.Base { Tid = uint.Parse(b("TID")), Map = uint.Parse(b("MapTid")), Level = byte.Parse(b("Difficulty")) });
            Raids[guild] = raid;
            return raid;
        }
    }

    /// <summary>
    /// A guild war between two guilds: as many members of each side take part (the rosters); every one attacks members
    /// of the other roster a few times; destruction scores points.
    /// </summary>
    public class GuildWar
    {
        public const byte AttacksPerMember = 2;
        /// <summary>The screen's member slots per side.</summary>
        public const int RosterMax = 30;
        /// <summary>The TableReward row each member of the winning guild earns.</summary>
        public const uint RewardTid = 95200;
        public ulong Key; public uint[] Guilds = new uint[2]; public long[][] Rosters = { new long[0], new long[0] }; public DateTime End;
        /// <summary>Set once the war is over and its rewards given.</summary>
        public bool Ended;
        public readonly Dictionary<long, int> Attacks = new Dictionary<long, int>();
        public readonly Dictionary<long, float> DestroyRate = new Dictionary<long, float>();     // best rate each defender suffered
        /// <summary>The war's battles in order.</summary>
        public readonly List<Battle> Battles = new List<Battle>();
        public class Battle { public long Atk, Def; public float Rate; public ulong Key; public bool Won; }
        public bool InBattle => DateTime.UtcNow < End;
        public uint Enemy(uint guild) => Guilds[0] == guild ? Guilds[1] : Guilds[0];
        public long[] Roster(uint guild) => Guilds[0] == guild ? Rosters[0] : Rosters[1];
        /// <summary>A guild's war points: the best share destroyed of each enemy member its roster attacked.</summary>
        public int Points(uint guild) => Battles.Where(b => Roster(guild).Contains(b.Atk)).GroupBy(b => b.Def).Sum(d => (int)Math.Round(d.Max(b => b.Rate) * BattlesArea.WarPointsPerRate));
    }

    public class GuildRaid
    {
        public const byte AttacksPerMember = 3;
        public class Base
        {
            public uint Tid, Map; public byte Level; public GuildRaidBaseState State; public string Attacker = "";
            /// <summary>The members' memo on the base: its text, who wrote it last and when; and their marks on its structures (structure id, flag).</summary>
            public string Memo = "", MemoBy = ""; public DateTime MemoTime; public List<(ushort id, byte mark)> Marks = new List<(ushort, byte)>();
        }
        public ulong Key; public uint Tid; public DateTime End;
        public readonly List<Base> Bases = new List<Base>();
        public readonly Dictionary<long, int> Attacks = new Dictionary<long, int>(), Points = new Dictionary<long, int>();
        /// <summary>Set once the raid is over and its rewards given.</summary>
        public bool Closed;
        public bool Open => !Closed && DateTime.UtcNow < End && Bases.Any(b => b.State != GuildRaidBaseState.Destroyed);
    }

    /// <summary>A PC's defence event: the intrusion event, the round it stands at, the tries used.</summary>
    public class Defence { public uint EventTid = BattleModesArea.DefenceEventTid; public uint RoundTid; public byte TriesUsed; }

    public class BattleModesArea : IArea
    {
        public const uint DefenceEventTid = 1;

        static readonly ConditionalWeakTable<Pc, Defence> s_Defences = new ConditionalWeakTable<Pc, Defence>();

        /// <summary>The PC's defence event, at the first round of the defence table until it wins one.</summary>
        public static Defence DefenceOf(Pc pc) => s_Defences.GetValue(pc, _ => new Defence { RoundTid = DefenceRounds().FirstOrDefault().tid });

        /// <summary>TableBattleDefence rows (tid, round, waves) in round order.</summary>
        public static List<(uint tid, int round, int waves)> DefenceRounds() => ObjectTables.Rows("TableBattleDefence.csv")
            .Select(c => (uint.Parse(c("TID")), int.Parse(c("Round")), int.Parse(c("MaxWave")))).OrderBy(x => x.Item2).ToList();

        static int TryLimit(uint eventTid) => ObjectTables.Rows("TableBattleIntrusionEvent.csv").Where(c => c("TID") == eventTid.ToString())
            .Select(c => int.TryParse(c("TryLimitCnt"), out int v) ? v : 0).FirstOrDefault();

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_GuildWar_OnGuildWarState] = VillageArea.Pc((c, r, pc) => WarState(c, pc));
            h[PacketID.Protocol_GuildWar_OnGuildWarApply] = VillageArea.Pc(WarApply);
            h[PacketID.Protocol_GuildWar_OnGuildWarApplyCancel] = VillageArea.Pc(WarApplyCancel);
            h[PacketID.Protocol_GuildWar_OnGuildWarFieldInfo] = VillageArea.Pc(WarField);
            h[PacketID.Protocol_GuildWar_OnGuildWarProgressOurMember] = VillageArea.Pc(WarOurMember);
            h[PacketID.Protocol_GuildWar_OnGuildWarProgressEnemyMember] = VillageArea.Pc(WarEnemyMember);
            h[PacketID.Protocol_GuildWar_OnGuildWarResult] = VillageArea.Pc(WarResult);
            h[PacketID.Protocol_GuildWar_OnGuildWarWinRewardInfo] = VillageArea.Pc((c, r, pc) => c.Reply(r, w =>
            {
                RewardRow win = Economy.Reward(GuildWar.RewardTid) ?? new RewardRow();          // what each member of the winning guild earns
                foreach (ulong m in win.Money) w.Write(m);
                w.Write(win.Cash);
            }));
            h[PacketID.Protocol_Battle_OnBattleOccupationEvent] = VillageArea.Pc((c, r, pc) => c.Reply(r, w =>
            {
                for (int i = 0; i < 15; i++) w.Write(0u);                                           // no ancient ruins, no intrusion events on the areas
                w.Write((byte)0);
            }));
            h[PacketID.Protocol_Battle_OnBattleOccupationInvasion] = VillageArea.Pc((c, r, pc) =>
            {
                uint tid = r._Reader.ReadUInt32();
                c.Reply(r, w => { w.Write(tid); w.Write((byte)BattleOccupationInvadeResult.Fail); });   // no invaders come
            });
            h[PacketID.Protocol_GuildRaid_OnGuildRaidState] = VillageArea.Pc((c, r, pc) => c.Send((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidStateNtf, w => RaidState(w, RaidOf(c, pc))));
            h[PacketID.Protocol_GuildRaid_OnGuildRaidField] = VillageArea.Pc(RaidField);
            h[PacketID.Protocol_GuildRaid_OnGuildRaidStart] = VillageArea.Pc(RaidStart);
            h[PacketID.Protocol_GuildRaid_OnGuildRaidMemoInfo] = VillageArea.Pc((c, r, pc) => RaidBase(c, r, pc, b => c.Reply(r, w => RaidMemo(w, b))));
            h[PacketID.Protocol_GuildRaid_OnGuildRaidMemoModify] = VillageArea.Pc((c, r, pc) => RaidBase(c, r, pc, b =>
            {
                b.Memo = r._Reader.Str(Define.GUILD_RAID_MEMO_MSG_MAX); b.MemoBy = pc.Name; b.MemoTime = DateTime.UtcNow;
                c.Reply(r);
            }));
            h[PacketID.Protocol_GuildRaid_OnGuildRaidMarkingSet] = VillageArea.Pc((c, r, pc) => RaidBase(c, r, pc, b =>
            {
                int n = r._Reader.ReadUInt16();
                b.Marks = Enumerable.Range(0, n).Select(_ => (r._Reader.ReadUInt16(), r._Reader.ReadByte())).ToList();
                c.Reply(r);
            }));
            h[PacketID.Protocol_GuildRaid_OnGuildRaidMarkingGet] = VillageArea.Pc((c, r, pc) => RaidBase(c, r, pc, b => c.Reply(r, w =>
            {
                w.Write((ushort)b.Marks.Count);
                foreach ((ushort id, byte mark) in b.Marks) { w.Write(id); w.Write(mark); }
            })));
            h[PacketID.Protocol_Battle_OnBattleDefenceEvent] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => DefenceEvent(w, pc)));
            h[PacketID.Protocol_Battle_OnBattleDefenceInfo] = VillageArea.Pc((c, r, pc) => c.Reply(r, w => w.Write(DefenceOf(pc).RoundTid)));
            h[PacketID.Protocol_Battle_OnBattleOccupationInfoAll] = VillageArea.Pc((c, r, pc) => c.Reply(r, w =>
            {
                List<(uint tid, BattleOccupationState state)> areas = OccupationRows().Select(a => (a.tid, OccupationState(pc, a.tid, a.hallLv))).ToList();
                w.Write((byte)0); w.Write((ushort)areas.Count);
                foreach ((uint tid, BattleOccupationState state) in areas) Occupation(w, tid, state);
            }));
        }

        static readonly ConditionalWeakTable<Pc, Dictionary<uint, BattleOccupationState>> s_Occupied = new ConditionalWeakTable<Pc, Dictionary<uint, BattleOccupationState>>();
        public static Dictionary<uint, BattleOccupationState> OccupiedBy(Pc pc) => s_Occupied.GetValue(pc, _ => new Dictionary<uint, BattleOccupationState>());

        /// <summary>TableBattleOccupation rows: the area, its race, stage level, map and reward, and the hall level that opens it.</summary>
        public static List<(uint tid, byte race, byte level, uint map, string reward, byte hallLv)> OccupationRows() => ObjectTables.Rows("TableBattleOccupation.csv")
            .Select(c => (uint.Parse(c("TID")), byte.Parse(c("Race")), byte.Parse(c("StageLevel")), uint.Parse(c("MapTID")), c("Reward"), byte.TryParse(c("OpenHallLv"), out byte h) ? h : (byte)0)).ToList();

        /// <summary>The occupation area that holds a hero request: the areas of the table in turn.</summary>
        public static uint RequestArea(uint requestTid)
        {
            var areas = OccupationRows();
            return areas.Count == 0 ? 0u : areas[(int)(requestTid % (uint)areas.Count)].tid;
        }

        /// <summary>
        /// An area is closed below its hall level, open to attack above it, occupied once won; an occupied area holding a
        /// hero request offered to the PC shows it as its event.
        /// </summary>
        public static BattleOccupationState OccupationState(Pc pc, uint tid, byte hallLv) =>
            OccupiedBy(pc).TryGetValue(tid, out BattleOccupationState s)
                ? (s == BattleOccupationState.Occupation && pc.HeroQuests.Any(q => RequestArea(q.Tid) == tid) ? BattleOccupationState.Event : s)
            : pc.Structures.Any(x => ObjectTables.Object(x.Tid)?.Type == 1 && ObjectTables.Object(x.Tid)?.Kind == 0 && x.Lv >= hallLv) ? BattleOccupationState.Open : BattleOccupationState.Close;

        /// <summary>ReadBattleOccupationInfo: the area and its state; no invasion, nothing collected.</summary>
        public static void Occupation(System.IO.BinaryWriter w, uint tid, BattleOccupationState state)
        {
            w.Write(tid); w.Write((byte)state); w.Write(0u); w.Write(0u); w.Write(0u); w.Write((byte)0); w.Write((byte)0); w.Write(0ul);
        }

        /// <summary>The war of the PC's guild, if any.</summary>
        public static GuildWar WarOf(Client c, Pc pc)
        {
            Guild g = Social.Of(c.World).GuildOf(pc);
            return g != null && GuildBattles.Of(c.World).Wars.TryGetValue(g.No, out GuildWar war) ? war : null;
        }

        static IEnumerable<Pc> Pcs(World world) => world.Accounts.Values.SelectMany(a => a.Pcs.Values);
        static Pc PcByNo(World world, long no) => Pcs(world).FirstOrDefault(p => p.No == no);

        /// <summary>Tells the members online of the guilds <paramref name="guilds"/>.</summary>
        public static void TellMembers(GameServer server, IEnumerable<uint> guilds, Action<Client, Pc> tell)
        {
            foreach (Guild g in Social.Of(server.World).Guilds.Where(g => guilds.Contains(g.No)))
                foreach (Pc m in Pcs(server.World).Where(m => g.Members.ContainsKey(m.No)))
                    foreach (Client x in server.ClientsOf(m.Account).Where(x => x.Pc == m))
                        tell(x, m);
        }

        /// <summary>
        /// Matches two guilds for a war (in its battle stage at once): as many members of each take part, the smaller
        /// side's count, of those a guild applied with (else of all, by PC number); their members online hear of it. The
        /// war ends at its time.
        /// </summary>
        public static GuildWar MatchWar(GameServer server, uint a, uint b)
        {
            List<Guild> guilds = Social.Of(server.World).Guilds;
            GuildBattles battles = GuildBattles.Of(server.World);
            long[] Members(uint no) => battles.Applied.TryGetValue(no, out long[] applied) ? applied : guilds.Find(g => g.No == no).Members.Keys.OrderBy(m => m).ToArray();
            int size = Math.Min(GuildWar.RosterMax, Math.Min(Members(a).Length, Members(b).Length));
            GuildWar war = battles.StartWar(a, b, Members(a).Take(size).ToArray(), Members(b).Take(size).ToArray());
            battles.Applied.Remove(a); battles.Applied.Remove(b);
            TellMembers(server, war.Guilds, WarState);
            At(server, () => war.End, () => EndWar(server, war));
            return war;
        }

        /// <summary>
        /// Runs <paramref name="then"/> once <paramref name="time"/> has come, under the world's lock as a request would; the
        /// time is read again each second, so a time moved sooner is kept.
        /// </summary>
        static void At(GameServer server, Func<DateTime> time, Action then) =>
            System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(Math.Clamp((time() - DateTime.UtcNow).TotalSeconds, 0, 1)))
                .ContinueWith(_ => { lock (server.World.Lock) { if (DateTime.UtcNow < time()) At(server, time, then); else then(); } });

        /// <summary>
        /// The master or an elder applies with the members it picked: the guild seeks a rival, and its members online
        /// hear of it; a guild already seeking is the rival, and their war begins at once.
        /// </summary>
        static void WarApply(Client c, PacketReader r, Pc pc)
        {
            long[] roster = new long[r._Reader.ReadByte()];
            for (int i = 0; i < roster.Length; i++) roster[i] = r._Reader.ReadInt64();
            Guild g = WarLeader(c, r, pc);
            if (g == null) return;
            GuildBattles battles = GuildBattles.Of(c.World);
            battles.Applied[g.No] = roster.Where(g.Members.ContainsKey).ToArray();
            c.Reply(r);
            uint rival = battles.Applied.Keys.FirstOrDefault(x => x != g.No);
            if (rival != 0) MatchWar(c.Server, rival, g.No);
            else TellMembers(c.Server, new[] { g.No }, WarState);
        }

        /// <summary>The guild of the PC if it is its master or an elder, who apply for wars; else the request is refused.</summary>
        static Guild WarLeader(Client c, PacketReader r, Pc pc)
        {
            Guild g = Social.Of(c.World).GuildOf(pc);
            if (g != null && g.Members[pc.No] >= (byte)GuildMemberGrade.Elder) return g;
            c.Nak(r._ID, SocialArea.ErrNotInGuild);
            return null;
        }

        /// <summary>The master or an elder takes the guild's application back: it seeks a rival no more, and its members online hear of it.</summary>
        static void WarApplyCancel(Client c, PacketReader r, Pc pc)
        {
            Guild g = WarLeader(c, r, pc);
            if (g == null) return;
            GuildBattles.Of(c.World).Applied.Remove(g.No);
            c.Reply(r);
            TellMembers(c.Server, new[] { g.No }, WarState);
        }

        /// <summary>
        /// The war's time is up: the guild with more war points wins, and each member of its roster earns the war's
        /// reward row in the war reward box; the members online hear of the end and of their box.
        /// </summary>
        public static void EndWar(GameServer server, GuildWar war)
        {
            if (war.Ended) return;
            war.Ended = true;
            war.End = DateTime.UtcNow;
            int[] points = war.Guilds.Select(war.Points).ToArray();
            int winner = points[0] == points[1] ? -1 : points[0] > points[1] ? 0 : 1;
            if (winner >= 0)
                foreach (Pc m in war.Rosters[winner].Select(no => PcByNo(server.World, no)).Where(m => m != null))
                    RewardBoxes.Of(m).War.Add(Economy.Reward(GuildWar.RewardTid));
            TellMembers(server, war.Guilds, (x, m) => { WarState(x, m); RewardBoxes.WarInfo(x, m); });
        }

        /// <summary>
        /// The state of the PC's guild: seeking a rival with its applied members, at war, at its time's end until the server
        /// ends it, or none; a war ended is over (the client shows its result on the step from the battle to none), and the
        /// guild may apply again.
        /// </summary>
        static void WarState(Client c, Pc pc) => c.Send((ushort)SgTrGameGuildWar.eSgTrGameGuildWarStateNtf, w =>
        {
            GuildWar war = WarOf(c, pc) is GuildWar at && !at.Ended ? at : null;
            Guild g = Social.Of(c.World).GuildOf(pc);
            long[] applied = g != null && GuildBattles.Of(c.World).Applied.TryGetValue(g.No, out long[] a) ? a : null;
            w.Write((byte)(applied != null ? GuildWarStateType.Seek : war == null ? GuildWarStateType.None : war.InBattle ? GuildWarStateType.Battle : GuildWarStateType.End));
            w.Write(war == null || applied != null ? 0u : VillageArea.Remain(war.End)); w.Write(applied != null ? 0ul : war?.Key ?? 0ul);
            w.Write((byte)(applied?.Length ?? war?.Rosters[0].Length ?? 0));
        });

        /// <summary>
        /// GuildWarFieldInfo: the war, the enemy guild, the roster size of each side, then fifty member slots of each
        /// side (the roster; an empty slot is PC number -1).
        /// </summary>
        static void WarField(Client c, PacketReader r, Pc pc)
        {
            GuildWar war = WarOf(c, pc);
            Social social = Social.Of(c.World);
            Guild ours = social.GuildOf(pc), enemy = war == null ? null : social.Guilds.Find(g => g.No == war.Enemy(ours.No));
            c.Reply(r, w =>
            {
                w.Write(war?.Key ?? 0ul); SocialArea.GuildInfo(w, enemy);
                w.Write((byte)(war?.Rosters[0].Length ?? 0));
                foreach (Guild g in new[] { ours, enemy })
                {
                    List<Pc> members = war == null || g == null ? new List<Pc>() : war.Roster(g.No).Select(no => PcByNo(c.World, no)).Where(m => m != null).ToList();
                    for (int i = 0; i < 50; i++)
                    {
                        Pc m = i < members.Count ? members[i] : null;
                        int used = m != null && war.Attacks.TryGetValue(m.No, out int n) ? n : 0;
                        w.Write(m?.No ?? -1L); w.Write(m?.Race ?? 0); w.Write(m?.Lv ?? 0);
                        w.Write(m == null ? (byte)0 : m.Structures.Where(s => ObjectTables.Object(s.Tid)?.Type == 1 && ObjectTables.Object(s.Tid)?.Kind == 0).Select(s => s.Lv).DefaultIfEmpty((byte)0).Max());
                        w.Write((byte)(m == null ? 0 : GuildWar.AttacksPerMember - used));
                        w.Write(-1L); w.FileTime(DateTime.MinValue);
                        w.Write(m != null && war.DestroyRate.TryGetValue(m.No, out float rate) ? rate : 0f);
                        w.Str(m?.Name, 17); w.Write(false);
                    }
                }
            });
        }

        /// <summary>
        /// ReadGuildWarResult of the PC's war: each side's guild, points, members beaten (stars), battles won and fought,
        /// the average share destroyed; then the reward each member of the PC's guild earned (the war's row if it won).
        /// </summary>
        static void WarResult(Client c, PacketReader r, Pc pc)
        {
            r._Reader.ReadUInt64();
            GuildWar war = WarOf(c, pc);
            if (war == null) { c.Nak(r._ID, BattlesArea.Err.NoRecord); return; }
            uint ours = Social.Of(c.World).GuildOf(pc).No;
            RewardRow win = war.Points(ours) > war.Points(war.Enemy(ours)) ? Economy.Reward(GuildWar.RewardTid) ?? new RewardRow() : new RewardRow();
            c.Reply(r, w =>
            {
                foreach (uint g in new[] { ours, war.Enemy(ours) })
                {
                    List<GuildWar.Battle> fought = war.Battles.Where(b => war.Roster(g).Contains(b.Atk)).ToList();
                    SocialArea.GuildInfo(w, Social.Of(c.World).Guilds.Find(x => x.No == g));
                    w.Write(war.Points(g)); w.Write(fought.Where(b => b.Won).Select(b => b.Def).Distinct().Count());
                    w.Write((uint)fought.Count(b => b.Won)); w.Write((uint)fought.Count); w.Write(fought.Count == 0 ? 0f : fought.Average(b => b.Rate));
                }
                foreach (ulong m in win.Money) w.Write(m);
                for (int i = 0; i < 3; i++) w.Write(0ul);
                w.Write(win.Cash);
            });
        }

        /// <summary>ReadGuildWarBattleSimpleResult of a war battle; the other side is <paramref name="other"/>; none is PC number -1.</summary>
        static void WarBattle(System.IO.BinaryWriter w, World world, GuildWar.Battle b, long other)
        {
            w.Write(b == null ? -1L : other); w.Str(b == null ? "" : PcByNo(world, other)?.Name, 17); w.Write(b?.Rate ?? 0f); w.Write(b?.Key ?? 0ul);
        }

        /// <summary>A member of our roster: its (two) attacks, then the best attack it suffered.</summary>
        static void WarOurMember(Client c, PacketReader r, Pc pc)
        {
            long no = r._Reader.ReadInt64();
            GuildWar war = WarOf(c, pc);
            if (war == null || !war.Roster(Social.Of(c.World).GuildOf(pc).No).Contains(no)) { c.Nak(r._ID, BattlesArea.Err.NoTarget, no); return; }
            List<GuildWar.Battle> attacks = war.Battles.Where(b => b.Atk == no).Take(GuildWar.AttacksPerMember).ToList();
            GuildWar.Battle suffered = war.Battles.Where(b => b.Def == no).OrderByDescending(b => b.Rate).FirstOrDefault();
            c.Reply(r, w =>
            {
                w.Write(no);
                for (int i = 0; i < GuildWar.AttacksPerMember; i++) WarBattle(w, c.World, i < attacks.Count ? attacks[i] : null, i < attacks.Count ? attacks[i].Def : -1);
                WarBattle(w, c.World, suffered, suffered?.Atk ?? -1);
            });
        }

        /// <summary>
        /// A member of the enemy roster: the best attack on it so far (share, attacker, battle key), its heroes, and the
        /// money an attack on it takes (none: a war attack scores points only).
        /// </summary>
        static void WarEnemyMember(Client c, PacketReader r, Pc pc)
        {
            long no = r._Reader.ReadInt64();
            GuildWar war = WarOf(c, pc);
            Pc target = PcByNo(c.World, no);
            if (war == null || target == null || !war.Roster(war.Enemy(Social.Of(c.World).GuildOf(pc).No)).Contains(no)) { c.Nak(r._ID, BattlesArea.Err.NoTarget, no); return; }
            GuildWar.Battle best = war.Battles.Where(b => b.Def == no).OrderByDescending(b => b.Rate).FirstOrDefault();
            c.Reply(r, w =>
            {
                w.Write(no); w.Write(best?.Rate ?? 0f); w.Str(best == null ? "" : PcByNo(c.World, best.Atk)?.Name, 17); w.Write(best?.Key ?? 0ul);
                for (int i = 0; i < 3; i++) w.Write(i < target.Heroes.Count ? target.Heroes[i].Tid : 0u);
                for (int i = 0; i < 3; i++) w.Write(0ul);
            });
        }

        /// <summary>
        /// The guild's raid is over (its last base fell, or its time is up): each member who scored gets its share in the
        /// raid box - the raid's reward row (TableGuildRaid's RewardTID) per money, the row times its share of the
        /// guild's points, and for the MVP (most points) half the row again if every base fell; the members online
        /// hear that the raid closed.
        /// </summary>
        public static void CloseRaid(GameServer server, uint guild)
        {
            GuildRaid raid = GuildBattles.Of(server.World).Raids[guild];
            if (raid.Closed) return;
            raid.Closed = true;
            bool success = raid.Bases.All(b => b.State == GuildRaidBaseState.Destroyed);
            string tid = ObjectTables.Rows("TableGuildRaid.csv").Where(x => x("TID") == raid.Tid.ToString()).Select(x => x("RewardTID")).FirstOrDefault();
            RewardRow row = Economy.Reward(uint.TryParse(tid, out uint t) ? t : 0) ?? new RewardRow();
            int total = raid.Points.Values.Sum();
            KeyValuePair<long, int> mvp = raid.Points.OrderByDescending(x => x.Value).FirstOrDefault();
            foreach (KeyValuePair<long, int> p in raid.Points.Where(x => x.Value > 0))
            {
                Pc m = PcByNo(server.World, p.Key);
                if (m == null) continue;
                RaidBox box = new RaidBox { MyPoint = p.Value, Mvp = success ? PcByNo(server.World, mvp.Key)?.Name ?? "" : "", MvpPoint = success ? mvp.Value : 0 };
                for (int i = 0; i < 3; i++)
                {
                    box.Value[i] = row.Money[i];
                    box.Contribution[i] = row.Money[i] * (ulong)p.Value / (ulong)total;
                    box.MvpValue[i] = success && p.Key == mvp.Key ? row.Money[i] / 2 : 0;
                }
                RewardBoxes.Of(m).Raid = box;
            }
            TellMembers(server, new[] { guild }, (x, m) => x.Send((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidStateNtf, w => RaidState(w, raid)));
        }

        /// <summary>The raid under way of the PC's guild, if any.</summary>
        public static GuildRaid RaidOf(Client c, Pc pc)
        {
            Guild g = Social.Of(c.World).GuildOf(pc);
            return g != null && GuildBattles.Of(c.World).Raids.TryGetValue(g.No, out GuildRaid raid) ? raid : null;
        }

        static void RaidState(System.IO.BinaryWriter w, GuildRaid raid)
        {
            w.Write(0u); w.Write((byte)(raid != null && raid.Open ? GuildRaidState.Open : GuildRaidState.Close));
            w.Write(raid == null ? 0u : VillageArea.Remain(raid.End));
        }

        /// <summary>The guild master opens a raid of the table for the guild; every member online hears of it. The raid closes at its time.</summary>
        static void RaidStart(Client c, PacketReader r, Pc pc)
        {
            uint tid = r._Reader.ReadUInt32();
            Guild g = Social.Of(c.World).GuildOf(pc);
            if (g == null || g.Members[pc.No] != (byte)GuildMemberGrade.Master) { c.Nak(r._ID, SocialArea.ErrNotInGuild); return; }
            GuildRaid raid = GuildBattles.Of(c.World).StartRaid(g.No, tid);
            if (raid == null) { c.Nak(r._ID, BattlesArea.Err.NoTarget, tid); return; }
            foreach (Pc m in c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).Where(m => g.Members.ContainsKey(m.No)))
                foreach (Client x in c.Server.ClientsOf(m.Account).Where(x => x.Pc == m))
                    x.Send((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidStateNtf, w => RaidState(w, raid));
            GameServer server = c.Server;
            At(server, () => raid.End, () => { if (GuildBattles.Of(server.World).Raids[g.No] == raid) CloseRaid(server, g.No); });
        }

        /// <summary>The base of the guild's raid whose table number the request carries.</summary>
        static void RaidBase(Client c, PacketReader r, Pc pc, Action<GuildRaid.Base> then)
        {
            uint tid = r._Reader.ReadUInt32();
            GuildRaid.Base b = RaidOf(c, pc)?.Bases.Find(x => x.Tid == tid);
            if (b == null) c.Nak(r._ID, BattlesArea.Err.NoTarget, tid); else then(b);
        }

        /// <summary>ReadGuildRaidMemo: the base's memo, who wrote it last, and when.</summary>
        static void RaidMemo(System.IO.BinaryWriter w, GuildRaid.Base b)
        {
            w.Str(b?.Memo, Define.GUILD_RAID_MEMO_MSG_MAX); w.Str(b?.MemoBy, 17); w.FileTime(b?.MemoTime ?? DateTime.MinValue);
        }

        /// <summary>ReadGuildRaidField: the raid, the attacks left, the PC's points, its part in the raid, the six base slots.</summary>
        static void RaidField(Client c, PacketReader r, Pc pc)
        {
            GuildRaid raid = RaidOf(c, pc);
            c.Reply(r, w =>
            {
                int used = raid != null && raid.Attacks.TryGetValue(pc.No, out int n) ? n : 0;
                w.Write(raid?.Key ?? 0ul); w.Write(raid?.Tid ?? 0u);
                w.Write((byte)(raid == null ? 0 : GuildRaid.AttacksPerMember - used));
                w.Write((byte)(raid == null ? 0 : raid.Bases.Count(b => b.State != GuildRaidBaseState.Destroyed)));
                w.Write(raid == null ? 0u : VillageArea.Remain(raid.End));
                w.Write(raid != null && raid.Points.TryGetValue(pc.No, out int p) ? p : 0);
                w.Write(raid != null && raid.Open);
                for (int i = 0; i < 6; i++)
                {
                    GuildRaid.Base b = raid != null && i < raid.Bases.Count ? raid.Bases[i] : null;
                    w.Write(b?.Tid ?? 0u); w.Write((byte)(b?.State ?? 0)); w.Str(b?.Attacker, 17);
                    w.Write((ushort)(b == null || b.State == GuildRaidBaseState.Destroyed ? 0 : 1));
                    RaidMemo(w, b);
                }
            });
        }

        /// <summary>ReadBattleIntrusionEvent: the event, the round number, no area, the time left today, the tries used.</summary>
        static void DefenceEvent(System.IO.BinaryWriter w, Pc pc)
        {
            Defence d = DefenceOf(pc);
            int round = DefenceRounds().FirstOrDefault(x => x.tid == d.RoundTid).round;
            w.Write(d.RoundTid == 0 ? 0u : d.EventTid); w.Write((byte)round); w.Write(0u);
            w.Write((uint)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds); w.Write(d.TriesUsed);
        }

        /// <summary>A defence round lost or won: one try used; a win moves the PC on to the next round of the table.</summary>
        public static void DefenceEnded(Client c, Pc pc, bool won)
        {
            Defence d = DefenceOf(pc);
            d.TriesUsed++;
            if (won)
            {
                List<(uint tid, int round, int waves)> rounds = DefenceRounds();
                int at = rounds.FindIndex(x => x.tid == d.RoundTid);
                d.RoundTid = at + 1 < rounds.Count ? rounds[at + 1].tid : d.RoundTid;
            }
            c.Send((ushort)SgTrGameBattle.eSgTrGameBattleDefenceEventAck, w => DefenceEvent(w, pc));
        }

        /// <summary>Whether the PC may start the defence round <paramref name="tid"/>: its current round, with tries left.</summary>
        public static bool DefenceOpen(Pc pc, uint tid)
        {
            Defence d = DefenceOf(pc);
            return d.RoundTid == tid && d.TriesUsed < TryLimit(d.EventTid);
        }
    }

    public partial class BattlesArea
    {
        public const int RaidPointsPerStructure = 100;
        public const int WarPointsPerRate = 100;

        /// <summary>
        /// A guild war attack on a member of the enemy guild: allowed while the war is in battle and the attacker has
        /// attacks left, from its guild's roster on one of the enemy's. No trophies or loot move; the attacker's guild
        /// scores the share destroyed, if it beats the best attack on that defender so far.
        /// </summary>
        static bool WarAttackOpen(Client c, Pc pc, Pc target)
        {
            GuildWar war = BattleModesArea.WarOf(c, pc);
            Guild ours = Social.Of(c.World).GuildOf(pc);
            return war != null && war.InBattle && war.Roster(ours.No).Contains(pc.No) && war.Roster(war.Enemy(ours.No)).Contains(target.No)
                && (war.Attacks.TryGetValue(pc.No, out int used) ? used : 0) < GuildWar.AttacksPerMember;
        }

        /// <summary>Tells the members online of both guilds how an attack stands: the attacker's attack counted, the defender under attack, or the defender's best share destroyed.</summary>
        static void WarUnderAttack(Client c, GuildWar war, GuildWarUnderAttackState state, long atk, long def, float rate) =>
            BattleModesArea.TellMembers(c.Server, war.Guilds, (x, m) => x.Send((ushort)SgTrGameGuildWar.eSgTrGameGuildWarBattleUnderAttackNtf, w => { w.Write((byte)state); w.Write(atk); w.Write(def); w.Write(rate); }));

        /// <summary>A war attack begins: one of the attacker's attacks is used, and the defender is under attack.</summary>
        static void WarAttackBegun(Client c, Pc pc, Pc target)
        {
            GuildWar war = BattleModesArea.WarOf(c, pc);
            WarUnderAttack(c, war, GuildWarUnderAttackState.Attacking, pc.No, target.No, 0f);
            WarUnderAttack(c, war, GuildWarUnderAttackState.Attacked, pc.No, target.No, 0f);
        }

        static void JudgeWar(Client c, BattleRecord rec, Pc pc)
        {
            HashSet<ushort> down = Destroyed(rec);
            float rate = rec.DefStructures.Count == 0 ? 0f : down.Count / (float)rec.DefStructures.Count;
            bool hall = rec.DefStructures.Any(s => down.Contains(s.Id) && ObjectTables.Object(s.Tid)?.Kind == 0);
            rec.Result = (byte)(hall || rate >= WinDestroyRate ? BattleResultType.Victory : BattleResultType.Defeat);
            rec.Ended = true;
            rec.RunSec = (uint)Math.Max(0, (DateTime.UtcNow - rec.Start).TotalSeconds);
            GuildWar war = BattleModesArea.WarOf(c, pc);
            if (!war.InBattle) return;                                                          // the war's time is up: it is scored as it stood
            war.Attacks[pc.No] = (war.Attacks.TryGetValue(pc.No, out int used) ? used : 0) + 1;
            war.Battles.Add(new GuildWar.Battle { Atk = pc.No, Def = rec.DefNo, Rate = rate, Key = rec.Key, Won = rec.Result == (byte)BattleResultType.Victory });
            float best = war.DestroyRate.TryGetValue(rec.DefNo, out float b) ? b : 0f;
            WarUnderAttack(c, war, GuildWarUnderAttackState.Defence, pc.No, rec.DefNo, Math.Max(rate, best));
            if (rate <= best) return;
            war.DestroyRate[rec.DefNo] = rate;
            uint guild = Social.Of(c.World).GuildOf(pc).No;
            GuildBattles.Of(c.World).War[guild] = GuildBattles.Of(c.World).WarPoints(guild) + (int)Math.Round((rate - best) * WarPointsPerRate);
        }

        /// <summary>
        /// A raid attack over: the base falls with its hall, or stands again; the attacker and its guild score per
        /// structure destroyed. The raid ends with its last base.
        /// </summary>
        static void RaidEnded(Client c, BattleRecord rec, Pc pc, int destroyed)
        {
            GuildRaid raid = BattleModesArea.RaidOf(c, pc);
            GuildRaid.Base b = raid?.Bases.Find(x => x.Tid == rec.TargetTid);
            if (b == null) return;
            b.State = rec.Result == (byte)BattleResultType.Victory ? GuildRaidBaseState.Destroyed : GuildRaidBaseState.Normal;
            b.Attacker = pc.Name;
            int points = destroyed * RaidPointsPerStructure;
            raid.Points[pc.No] = (raid.Points.TryGetValue(pc.No, out int p) ? p : 0) + points;
            uint guild = Social.Of(c.World).GuildOf(pc).No;
            GuildBattles.Of(c.World).Raid[guild] = GuildBattles.Of(c.World).RaidScore(guild) + points;
            if (!raid.Open) BattleModesArea.CloseRaid(c.Server, guild);
        }

        static bool TableBattle(byte type) => type == (byte)BattleType.Defence || type == (byte)BattleType.Occupation || type == (byte)BattleType.GuildRaid;

        /// <summary>The map of a battle's field; 0 takes the defender's race village.</summary>
        static uint MapOf(BattleRecord rec) => rec.Type == (byte)BattleType.Occupation ? BattleModesArea.OccupationRows().FirstOrDefault(a => a.tid == rec.TargetTid).map
            : rec.Type == (byte)BattleType.GuildRaid ? (uint)rec.TableTarget.Race : 0;

        /// <summary>
        /// The field of an occupation area or of a base of the guild's raid (scouted or attacked by its table number): a
        /// village of the map's race with its hall at the area's stage level or the base's difficulty, on the table's map.
        /// Null when <paramref name="tid"/> names neither.
        /// </summary>
        static Pc Field(Client c, Pc pc, long tid, out uint map)
        {
            var area = BattleModesArea.OccupationRows().FirstOrDefault(a => a.tid == tid);
            GuildRaid.Base raidBase = area.tid == 0 ? BattleModesArea.RaidOf(c, pc)?.Bases.Find(b => b.Tid == tid) : null;
            map = area.tid != 0 ? area.map : raidBase?.Map ?? 0;
            if (area.tid == 0 && raidBase == null) return null;
            byte race = area.tid != 0 ? area.race : (byte)raidBase.Map, level = area.tid != 0 ? area.level : raidBase.Level;
            Pc field = new Pc { No = tid, Name = "", Race = race, Lv = level };
            foreach (uint hall in c.World.StartStructures(race))
                field.Structures.Add(new Structure { Tid = hall, Lv = Math.Max((byte)1, level), Id = field.NextStructureId++, X = World.MapCenter, Z = World.MapCenter });
            return field;
        }

        /// <summary>
        /// A battle against a table target: in defence the PC's own village is the field and the waves of the round
        /// (which the client reads from the same tables) attack it; in occupation the area's village is attacked.
        /// </summary>
        static void TableReady(Client c, PacketReader r, Pc pc, byte type, long tid, int seed)
        {
            Pc field;
            uint map = 0;
            if (type == (byte)BattleType.Defence)
                field = BattleModesArea.DefenceOpen(pc, (uint)tid) ? new Pc { No = tid, Name = pc.Name, Race = pc.Race, Lv = pc.Lv, Structures = pc.Structures } : null;
            else if (type == (byte)BattleType.Occupation)
                field = (field = Field(c, pc, tid, out map)) != null && BattleModesArea.OccupationState(pc, (uint)tid, BattleModesArea.OccupationRows().First(a => a.tid == tid).hallLv) == BattleOccupationState.Open ? field : null;
            else
            {
                GuildRaid raid = BattleModesArea.RaidOf(c, pc);
                bool open = raid != null && raid.Open && (raid.Attacks.TryGetValue(pc.No, out int used) ? used : 0) < GuildRaid.AttacksPerMember
                    && raid.Bases.Any(b => b.Tid == tid && b.State != GuildRaidBaseState.Destroyed);
                field = open ? Field(c, pc, tid, out map) : null;
                if (field != null) { raid.Attacks[pc.No] = (raid.Attacks.TryGetValue(pc.No, out used) ? used : 0) + 1; raid.Bases.Find(b => b.Tid == tid).State = GuildRaidBaseState.UnderAttack; }
            }
            if (field == null) { c.Nak(r._ID, Err.NoTarget, tid); return; }
            BattleRecord rec = new BattleRecord { Key = Of(c.World).NextKey++, Type = type, AtkNo = pc.No, TargetTid = (uint)tid, TableTarget = field, Seed = seed, Start = DateTime.UtcNow,
                DefStructures = field.Structures.Where(s => s.Lv > 0 && s.StateFlag != ArmyArea.InvisibleFlag).Select(s => new Structure { Tid = s.Tid, Lv = s.Lv, Id = s.Id, X = s.X, Z = s.Z }).ToList() };
            Begin(c, rec);
            c.Reply(r, w => { w.Write(type); Target(c, w, field, 0, map); Village(w, field); });
        }

        /// <summary>
        /// A defence is won when the hall stands at the end of the last wave; an occupation when the area's hall falls
        /// (the area is then the PC's). A defence win pays the round's reward row (within the storage cap); an area won
        /// puts its reward row in the PC's occupation box; a raid pays at its end.
        /// </summary>
        static void JudgeTable(Client c, BattleRecord rec, Pc pc)
        {
            HashSet<ushort> down = Destroyed(rec);
            bool hallDown = rec.DefStructures.Any(s => down.Contains(s.Id) && ObjectTables.Object(s.Tid)?.Kind == 0);
            bool defence = rec.Type == (byte)BattleType.Defence;
            bool won = defence ? !hallDown : hallDown;
            rec.Result = (byte)(won ? BattleResultType.Victory : BattleResultType.Defeat);
            rec.Ended = true;
            rec.RunSec = (uint)Math.Max(0, (DateTime.UtcNow - rec.Start).TotalSeconds);
            if (won && defence)
            {
                string reward = ObjectTables.Rows("TableBattleDefence.csv").Where(x => x("TID") == rec.TargetTid.ToString()).Select(x => x("Reward")).FirstOrDefault();
                Func<string, string> row = ObjectTables.Rows("TableReward.csv").FirstOrDefault(x => x("TID") == reward);
                string[] money = { "Gold", "Wood", "Stone" };
                for (int i = 0; row != null && i < 3; i++)
                {
                    ulong.TryParse(row(money[i]), out ulong v);
                    rec.Loot[i] = Math.Min(v, pc.MoneyMax[i] > pc.Money[i] ? pc.MoneyMax[i] - pc.Money[i] : 0);
                    pc.Money[i] += rec.Loot[i];
                }
            }
            if (defence) BattleModesArea.DefenceEnded(c, pc, won);
            else if (rec.Type == (byte)BattleType.GuildRaid) RaidEnded(c, rec, pc, down.Count);
            else if (won)
            {
                BattleModesArea.OccupiedBy(pc)[rec.TargetTid] = BattleOccupationState.Occupation;
                c.Send((ushort)SgTrGameBattle.eSgTrGameBattleOccupationInfoAck, w => BattleModesArea.Occupation(w, rec.TargetTid, BattleModesArea.OccupationState(pc, rec.TargetTid, 0)));
                RewardBoxes.Of(pc).Occupation.Add(Economy.Reward(uint.Parse(BattleModesArea.OccupationRows().First(a => a.tid == rec.TargetTid).reward)));
                RewardBoxes.SendExist(c, pc);
            }
        }
    }
}
