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
    }

    /// <summary>A PC's defence event: the intrusion event, the round it stands at, the tries used today.</summary>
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

        /// <summary>An area is closed below its hall level, open to attack above it, occupied once won.</summary>
        public static BattleOccupationState OccupationState(Pc pc, uint tid, byte hallLv) =>
            OccupiedBy(pc).TryGetValue(tid, out BattleOccupationState s) ? s
            : pc.Structures.Any(x => ObjectTables.Object(x.Tid)?.Type == 1 && ObjectTables.Object(x.Tid)?.Kind == 0 && x.Lv >= hallLv) ? BattleOccupationState.Open : BattleOccupationState.Close;

        /// <summary>ReadBattleOccupationInfo: the area and its state; no invasion, nothing collected.</summary>
        public static void Occupation(System.IO.BinaryWriter w, uint tid, BattleOccupationState state)
        {
            w.Write(tid); w.Write((byte)state); w.Write(0u); w.Write(0u); w.Write(0u); w.Write((byte)0); w.Write((byte)0); w.Write(0ul);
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
        static bool TableBattle(byte type) => type == (byte)BattleType.Defence || type == (byte)BattleType.Occupation;

        /// <summary>The map of a battle's field; 0 takes the defender's race village.</summary>
        static uint MapOf(BattleRecord rec) => rec.Type == (byte)BattleType.Occupation ? BattleModesArea.OccupationRows().FirstOrDefault(a => a.tid == rec.TargetTid).map : 0;

        /// <summary>
        /// The field of an occupation area (scouted or attacked by its table number): a village of the area's race with
        /// its hall at the area's stage level, on the area's map. Null when <paramref name="tid"/> names no area.
        /// </summary>
        static Pc Field(Client c, long tid, out uint map)
        {
            var area = BattleModesArea.OccupationRows().FirstOrDefault(a => a.tid == tid);
            map = area.map;
            if (area.tid == 0) return null;
            Pc field = new Pc { No = tid, Name = "", Race = area.race, Lv = area.level };
            foreach (uint hall in c.World.StartStructures(area.race))
                field.Structures.Add(new Structure { Tid = hall, Lv = Math.Max((byte)1, area.level), Id = field.NextStructureId++, X = World.MapCenter, Z = World.MapCenter });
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
            else
                field = (field = Field(c, tid, out map)) != null && BattleModesArea.OccupationState(pc, (uint)tid, BattleModesArea.OccupationRows().First(a => a.tid == tid).hallLv) == BattleOccupationState.Open ? field : null;
            if (field == null) { c.Nak(r._ID, Err.NoTarget, tid); return; }
            BattleRecord rec = new BattleRecord { Key = Of(c.World).NextKey++, Type = type, AtkNo = pc.No, TargetTid = (uint)tid, TableTarget = field, Seed = seed, Start = DateTime.UtcNow,
                DefStructures = field.Structures.Where(s => s.Lv > 0).Select(s => new Structure { Tid = s.Tid, Lv = s.Lv, Id = s.Id, X = s.X, Z = s.Z }).ToList() };
            Begin(c, rec);
            c.Reply(r, w => { w.Write(type); Target(w, field, 0, map); Village(w, field); });
        }

        /// <summary>
        /// A defence is won when the hall stands at the end of the last wave; an occupation when the area's hall falls
        /// (the area is then the PC's). A win pays the reward row of the round or area (within the storage cap).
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
            if (won)
            {
                string reward = defence
                    ? ObjectTables.Rows("TableBattleDefence.csv").Where(x => x("TID") == rec.TargetTid.ToString()).Select(x => x("Reward")).FirstOrDefault()
                    : BattleModesArea.OccupationRows().FirstOrDefault(a => a.tid == rec.TargetTid).reward;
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
            else if (won)
            {
                BattleModesArea.OccupiedBy(pc)[rec.TargetTid] = BattleOccupationState.Occupation;
                c.Send((ushort)SgTrGameBattle.eSgTrGameBattleOccupationInfoAck, w => BattleModesArea.Occupation(w, rec.TargetTid, BattleOccupationState.Occupation));
            }
        }
    }
}
