// Stands in for the game server: player-versus-player battles (search, scout, visit, ready, start, events, end and
// result, history, replay). Ready takes the battle's gold. The client simulates the fight with the seed it sends; the server
// judges the end from the structures the client reports destroyed, moves the loot and trophies between the two PCs
// and takes the units dropped from their camps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace GameServerStandIn
{
    public class BattleRecord
    {
        public ulong Key; public byte Type; public long AtkNo, DefNo; public int Seed; public string Hash;
        public DateTime Start; public bool Started, Ended; public byte Result; public uint RunSec;
        public List<byte[]> Events = new List<byte[]>();          // the client's 29-byte event records
        public List<Structure> DefStructures = new List<Structure>();
        public ulong[] Loot = new ulong[3]; public int AtkTrophy, DefTrophy;
        public uint TargetTid; public Pc TableTarget;                // a table battle's target (defence round, occupation area, raid stage)
    }

    public partial class BattlesArea : IArea
    {
        public const int EventSize = 29;
        public const int WinTrophy = 30, LoseTrophy = 10;
        public const double WinDestroyRate = 0.5;     // half the defender's structures, or its hall, wins
        public const uint SearchCooldownSec = 0;
        public const uint SearchCashPrice = BattleArea.SearchCashPrice;

        public static class Err { public const uint NoTarget = 200, NotReady = 201, BadHash = 202, NoRecord = 203, Ended = 204, NoGold = 205; }

        /// <summary>The battles of one server world: those under way by attacker PC, and the ended ones.</summary>
        public class Book { public readonly Dictionary<long, BattleRecord> Current = new Dictionary<long, BattleRecord>(); public readonly List<BattleRecord> History = new List<BattleRecord>(); public ulong NextKey = 1; }
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<World, Book> s_Books = new System.Runtime.CompilerServices.ConditionalWeakTable<World, Book>();
        public static Book Of(World world) => s_Books.GetOrCreateValue(world);

        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Battle_OnBattleSearch] = VillageArea.Pc(Search);
            h[PacketID.Protocol_Battle_OnBattleScout] = VillageArea.Pc(Scout);
            h[PacketID.Protocol_Battle_OnBattleScoutEnd] = VillageArea.Pc((c, r, pc) => c.Reply(r));
            h[PacketID.Protocol_Battle_OnBattleVisit] = VillageArea.Pc(Visit);
            h[PacketID.Protocol_Battle_OnBattleReady] = VillageArea.Pc(Ready);
            h[PacketID.Protocol_Battle_OnBattleStart] = VillageArea.Pc(Start);
            h[PacketID.Protocol_Battle_OnBattleEvent] = VillageArea.Pc(Event);
            h[PacketID.Protocol_Battle_OnBattleEnd] = VillageArea.Pc(End);
            h[PacketID.Protocol_Battle_OnBattleHistoryList] = VillageArea.Pc(HistoryList);
            h[PacketID.Protocol_Battle_OnBattleReplay] = VillageArea.Pc(Replay);
            h[PacketID.Protocol_Battle_OnBattleHistory] = VillageArea.Pc(History);
        }

        public static BattleRecord Current(World world, Pc pc) => Of(world).Current.TryGetValue(pc.No, out BattleRecord b) ? b : null;

        static IEnumerable<Pc> Others(Client c, Pc pc) => c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).Where(p => p.No != pc.No);
        static Pc Defender(Client c, BattleRecord rec) => rec.TableTarget ?? PcByNo(c, rec.DefNo);
        internal static Pc PcByNo(Client c, long no) => c.World.Accounts.Values.SelectMany(a => a.Pcs.Values).FirstOrDefault(p => p.No == no);

        /// <summary>ReadBattleTarget, with the defender's race village as the map (a map of 0 aborts on the client).</summary>
        static void Target(Client c, BinaryWriter w, Pc t, byte result = 0, uint map = 0)
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter tw = new BinaryWriter(ms, Encoding.Unicode, true)) BattleArea.Target(c, tw, t);
            byte[] b = ms.ToArray();
            BitConverter.GetBytes(t == null ? 0u : map != 0 ? map : (uint)t.Race).CopyTo(b, 8 + 34);
            b[b.Length - 25] = result;                                   // last result, before the three reward amounts
            w.Write(b);
        }

        static void EmptyBuff(BinaryWriter w)
        {
            w.Write(0u); w.Write((byte)0); for (int i = 0; i < 30; i++) { w.Write(0u); w.Write((byte)0); }
            w.Write((byte)0); for (int i = 0; i < 30; i++) w.Write(new byte[25]);
        }

        static void Reward(BinaryWriter w, ulong[] money, int exp = 0)
        {
            w.Write(0u); foreach (ulong m in money) w.Write(m);
            for (int i = 0; i < 5; i++) w.Write(0u);
            w.Write(0u); w.Write(exp); w.Write(0); w.Write(0u); w.Write(0u);
            for (int i = 0; i < 5; i++) w.Write(0u);
        }

        /// <summary>
        /// The block scouting and ready share after the target: the attacker's trophies on a win and on a defeat (what
        /// <see cref="Stake"/> gives), reward, buff, guild army, the village.
        /// </summary>
        static void Village(BinaryWriter w, Pc t, (int win, int lose) stake = default)
        {
            w.Write(stake.win); w.Write(stake.lose);
            Reward(w, t.Money.Select(m => m / 10).ToArray());
            EmptyBuff(w);
            w.Write((byte)0); for (int i = 0; i < 8; i++) { w.Write(0u); w.Write((byte)0); w.Write(0); }
            Built(w, t);
        }

        static void Built(BinaryWriter w, Pc t)
        {
            List<Structure> built = t.Structures.Where(s => s.Lv > 0 && s.StateFlag != ArmyArea.InvisibleFlag).ToList();   // a made, unplaced tower is no target
            w.Write((ushort)built.Count);
            foreach (Structure s in built) w.StructureInfo(s, t.No);
        }

        /// <summary>The trophies a battle of this type moves for the attacker (Judge's): won, and lost (negative); none in a guild war.</summary>
        static (int win, int lose) Stake(byte type, Pc atk) => type == (byte)BattleType.GuildWar ? (0, 0) : (WinTrophy, -Math.Min(LoseTrophy, atk.Trophy[0]));

        /// <summary>The gold a battle of this type costs (the client's ProcGame.GetBattleCost): the level row's BattleStartReqGold for a versus.</summary>
        static ulong Cost(byte type, Pc pc) => type != (byte)BattleType.VERSUS ? 0 : ObjectTables.Rows("TablePcLvUp.csv")
            .Where(x => x("TID") == pc.Lv.ToString()).Select(x => ulong.TryParse(x("BattleStartReqGold"), out ulong g) ? g : 0).FirstOrDefault();

        static void Search(Client c, PacketReader r, Pc pc) => c.Reply(r, w =>
        {
            List<Pc> found = Others(c, pc).Take(7).ToList();
            w.Write((byte)0); w.Write(SearchCooldownSec); w.Write(SearchCashPrice);
            for (int i = 0; i < 7; i++) Target(c, w, i < found.Count ? found[i] : null);
        });

        static void Scout(Client c, PacketReader r, Pc pc)
        {
            byte type = r._Reader.ReadByte();
            long no = r._Reader.ReadInt64();
            Pc field = Field(c, pc, no, out uint map), t = field ?? PcByNo(c, no);   // table numbers of areas and raid bases lie below the PC numbers
            if (t == null || t == pc) { c.Nak(r._ID, Err.NoTarget); return; }
            c.Reply(r, w => { Target(c, w, t, 0, map); Village(w, t, field == null ? Stake(type, pc) : default); });
        }

        /// <summary>A visit (a chat line's menu): the target and its village as scouting shows them, without the stake, reward, buff and guild army.</summary>
        static void Visit(Client c, PacketReader r, Pc pc)
        {
            Pc t = PcByNo(c, r._Reader.ReadInt64());
            if (t == null || t == pc) { c.Nak(r._ID, Err.NoTarget); return; }
            c.Reply(r, w => { Target(c, w, t); Built(w, t); });
        }

        static void Ready(Client c, PacketReader r, Pc pc)
        {
            BinaryReader b = r._Reader;
            byte type = b.ReadByte(); b.ReadBoolean(); long no = b.ReadInt64(); b.ReadUInt64(); int seed = b.ReadInt32();
            if (TableBattle(type)) { TableReady(c, r, pc, type, no, seed); return; }
            Pc t = PcByNo(c, no);
            if (t == null || t == pc || (type == (byte)BattleType.GuildWar && !WarAttackOpen(c, pc, t))) { c.Nak(r._ID, Err.NoTarget, no); return; }
            ulong cost = Cost(type, pc);
            if (pc.Money[0] < cost) { c.Nak(r._ID, Err.NoGold, (long)cost); return; }
            pc.Money[0] -= cost;
            ArmyArea.SendMoney(c, pc);
            BattleRecord rec = new BattleRecord { Key = Of(c.World).NextKey++, Type = type, AtkNo = pc.No, DefNo = t.No, Seed = seed, Start = DateTime.UtcNow,
                DefStructures = t.Structures.Where(s => s.Lv > 0 && s.StateFlag != ArmyArea.InvisibleFlag).Select(s => new Structure { Tid = s.Tid, Lv = s.Lv, Id = s.Id, X = s.X, Z = s.Z }).ToList() };
            Begin(c, rec);
            if (type == (byte)BattleType.GuildWar) WarAttackBegun(c, pc, t);
            c.Reply(r, w => { w.Write(type); Target(c, w, t); Village(w, t, Stake(type, pc)); });
        }

        /// <summary>Keeps the battle under way for its attacker and hands the client the hash its later requests carry.</summary>
        static void Begin(Client c, BattleRecord rec)
        {
            rec.Hash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes($"{rec.Key}:{rec.AtkNo}:{rec.DefNo}:{rec.TargetTid}:{rec.Seed}")));
            Of(c.World).Current[rec.AtkNo] = rec;
            c.Send((ushort)SgTrGameBattle.eSgTrGameBattleHashCodeNtf, w => w.Str(rec.Hash, 256));
        }

        static BattleRecord Check(Client c, PacketReader r, Pc pc)
        {
            string hash = r._Reader.Str(AuthKey.HASH_CODE_LENGTH);
            BattleRecord rec = Current(c.World, pc);
            if (rec == null) { c.Nak(r._ID, Err.NotReady); return null; }
            if (rec.Hash != hash) { c.Nak(r._ID, Err.BadHash); return null; }
            return rec;
        }

        static void Start(Client c, PacketReader r, Pc pc)
        {
            BattleRecord rec = Check(c, r, pc);
            if (rec == null) return;
            rec.Started = true; rec.Start = DateTime.UtcNow;
            c.Reply(r);
        }

        static void Event(Client c, PacketReader r, Pc pc)
        {
            byte[] e = r._Reader.ReadBytes(EventSize);
            Current(c.World, pc)?.Events.Add(e);
            c.Reply(r, w => w.Write(BitConverter.ToUInt16(e, 0)));
        }

        /// <summary>Structure ids of the defender the events report destroyed (DefObjectDie), each once.</summary>
        public static HashSet<ushort> Destroyed(BattleRecord rec) => new HashSet<ushort>(rec.Events
            .Where(e => e[2] == (byte)BattleEventType.DefObjectDie)
            .Select(e => BitConverter.ToUInt16(e, 2 + 4 + 4 + 4 + 4 + 4 + 1))
            .Where(id => rec.DefStructures.Any(s => s.Id == id)));

        /// <summary>
        /// The attacker's army as the events tell it: each group dropped (tid, level, the camp or hero camp it came from,
        /// count) with how many of that kind from that camp fell (AtkObjectDie).
        /// </summary>
        static List<(uint Tid, byte Lv, ushort Camp, ushort Cnt, ushort Dead)> Army(BattleRecord rec)
        {
            var army = new List<(uint Tid, byte Lv, ushort Camp, ushort Cnt, ushort Dead)>();
            foreach (byte[] e in rec.Events.Where(e => e[2] >= (byte)BattleEventType.DropType_Left && e[2] <= (byte)BattleEventType.DropType_Front))
                army.Add((BitConverter.ToUInt32(e, 18), e[22], BitConverter.ToUInt16(e, 23), BitConverter.ToUInt16(e, 25), 0));
            foreach (byte[] e in rec.Events.Where(e => e[2] == (byte)BattleEventType.AtkObjectDie))
            {
                int i = army.FindIndex(a => a.Tid == BitConverter.ToUInt32(e, 18) && a.Camp == BitConverter.ToUInt16(e, 23) && a.Dead < a.Cnt);
                if (i >= 0) army[i] = (army[i].Tid, army[i].Lv, army[i].Camp, army[i].Cnt, (ushort)(army[i].Dead + 1));
            }
            return army;
        }

        static void Army(BinaryWriter w, BattleRecord rec)
        {
            var army = Army(rec);
            w.Write((byte)army.Count);
            foreach (var a in army) { w.Write(a.Tid); w.Write(a.Lv); w.Write(a.Camp); w.Write(a.Cnt); w.Write(a.Dead); }
        }

        /// <summary>The units dropped leave their camps (the camp's storage is told to the client); the attack hero that fell waits for its revival.</summary>
        static void Spend(Client c, BattleRecord rec, Pc pc)
        {
            foreach (var a in Army(rec))
            {
                if (a.Dead > 0 && a.Tid == pc.AttackHeroTid && pc.Heroes.Find(h => h.Tid == a.Tid) is Hero hero)
                {
                    hero.State = (byte)HeroState.Dead;
                    c.Send((ushort)SgTrGameHero.eSgTrGameHeroUpdateNtf, w => w.HeroInfo(hero));
                }
                Structure camp = pc.Structures.Find(s => s.Id == a.Camp && s.StorageTid == a.Tid);
                if (camp == null) continue;
                camp.StorageCnt -= Math.Min(a.Cnt, camp.StorageCnt);     // an emptied camp keeps its unit kind: the main screen's Train refills it
                ArmyArea.SendStorage(c, camp);
            }
        }

        /// <summary>
        /// Win when the defender's hall or at least half its structures fell. The winner takes a tenth of the
        /// defender's money times the share destroyed (within its storage cap) and trophies move between them.
        /// </summary>
        public static void Judge(BattleRecord rec, Pc atk, Pc def)
        {
            HashSet<ushort> down = Destroyed(rec);
            double rate = rec.DefStructures.Count == 0 ? 0 : down.Count / (double)rec.DefStructures.Count;
            bool hall = rec.DefStructures.Any(s => down.Contains(s.Id) && ObjectTables.Object(s.Tid)?.Kind == 0);
            bool win = hall || rate >= WinDestroyRate;
            rec.Result = (byte)(win ? BattleResultType.Victory : BattleResultType.Defeat);
            for (int i = 0; i < 3; i++)
            {
                ulong loot = (ulong)(def.Money[i] / 10 * rate);
                loot = Math.Min(loot, atk.MoneyMax[i] > atk.Money[i] ? atk.MoneyMax[i] - atk.Money[i] : 0);
                rec.Loot[i] = loot; def.Money[i] -= loot; atk.Money[i] += loot;
            }
            rec.AtkTrophy = win ? WinTrophy : -Math.Min(LoseTrophy, atk.Trophy[0]);
            rec.DefTrophy = win ? -Math.Min(WinTrophy, def.Trophy[0]) : LoseTrophy;
            atk.Trophy[0] += rec.AtkTrophy; def.Trophy[0] += rec.DefTrophy;
            atk.Rank = RankOf(atk.Trophy[0]); def.Rank = RankOf(def.Trophy[0]);
            rec.Ended = true;
            rec.RunSec = (uint)Math.Max(0, (DateTime.UtcNow - rec.Start).TotalSeconds);
        }

        /// <summary>The rank grade of TableRank whose trophy range holds <paramref name="trophy"/> (the highest grade reached).</summary>
        public static byte RankOf(int trophy) => ObjectTables.Rows("TableRank.csv")
            .Where(x => int.TryParse(x("TrophyMin"), out int min) && min <= trophy).Select(x => byte.Parse(x("TID"))).DefaultIfEmpty((byte)0).Max();

        static void End(Client c, PacketReader r, Pc pc)
        {
            BattleRecord rec = Check(c, r, pc);
            if (rec == null) return;
            if (rec.Ended) { c.Nak(r._ID, Err.Ended); return; }
            uint n = r._Reader.ReadUInt32();
            for (uint i = 0; i < n; i++)
            {
                byte[] e = r._Reader.ReadBytes(EventSize);
                if (!rec.Events.Any(x => x[0] == e[0] && x[1] == e[1])) rec.Events.Add(e);   // those the server holds already come again unconfirmed
            }
            Pc def = Defender(c, rec);
            byte rank = pc.Rank;
            if (rec.TableTarget != null) JudgeTable(c, rec, pc); else if (rec.Type == (byte)BattleType.GuildWar) JudgeWar(c, rec, pc); else Judge(rec, pc, def);
            if (rank != pc.Rank) c.Send((ushort)SgTrGamePc.eSgTrGamePcRankNtf, w => { w.Write(rank); w.Write(pc.Rank); });
            Spend(c, rec, pc);
            Of(c.World).Current.Remove(pc.No);
            Of(c.World).History.Add(rec);
            HashSet<ushort> down = Destroyed(rec);
            ArmyArea.SendMoney(c, pc);
            c.Send((ushort)SgTrGamePc.eSgTrGamePcTrophyNtf, w => { foreach (int t in pc.Trophy) w.Write(t); });
            if (rec.Result == (byte)BattleResultType.Victory) EconomyArea.Count(c, pc, AchieveType.Battle, (byte)AchieveBattleKind.Win);
            BattleArea.CountWin(rec, pc);
            c.Server.Log($"[server] battle {rec.Key}: PC {pc.No} vs {def.No}, {down.Count}/{rec.DefStructures.Count} destroyed, {(BattleResultType)rec.Result}");
            c.Reply(r, w =>
            {
                w.Write(rec.Type);
                w.Write(rec.Key); Target(c, w, def, rec.Result, MapOf(rec));
                w.Write(rec.AtkTrophy); w.Write(rec.DefTrophy);
                Reward(w, rec.Loot);
                w.Write(rec.RunSec); w.Write(rec.RunSec); w.Write((byte)0); w.Write(0u);
                Army(w, rec);
            });
        }

        static void HistoryList(Client c, PacketReader r, Pc pc)
        {
            bool atk = r._Reader.ReadBoolean();
            List<BattleRecord> mine = Of(c.World).History.Where(b => (atk ? b.AtkNo : b.DefNo) == pc.No).Reverse().Take(50).ToList();
            c.Reply(r, w =>
            {
                w.Write(true); w.Write((byte)mine.Count);
                foreach (BattleRecord b in mine)
                {
                    Pc o = atk ? Defender(c, b) : PcByNo(c, b.AtkNo);
                    w.Write(b.Key); w.FileTime(b.Start); w.Write(b.Type); w.Write(b.Result);
                    w.Write(o?.No ?? -1); w.Str(o?.Name, 17); w.Write(o?.Race ?? 0); w.Write(o?.Lv ?? 0);
                    w.Write(o?.Trophy[0] ?? 0); w.Write(o?.Rank ?? 0); w.Write(o?.MainHeroTid ?? 0u);
                }
            });
        }

        /// <summary>One ended battle in full (both sides, trophies, loot, the attacker's army and its losses), as the library screen shows it with its replay.</summary>
        static void History(Client c, PacketReader r, Pc pc)
        {
            r._Reader.ReadInt64(); ulong key = r._Reader.ReadUInt64();
            BattleRecord rec = Of(c.World).History.Find(x => x.Key == key);
            if (rec == null) { c.Nak(r._ID, Err.NoRecord); return; }
            c.Reply(r, w =>
            {
                w.Write(rec.Type); w.Write(pc.No); w.Write(rec.Key);
                Target(c, w, PcByNo(c, rec.AtkNo)); Target(c, w, Defender(c, rec), rec.Result, MapOf(rec));
                w.Write(rec.AtkTrophy); w.Write(rec.DefTrophy);
                Reward(w, rec.Loot);
                w.Write(rec.RunSec); w.Write(rec.RunSec);
                w.Write((byte)0); w.Write(true); w.Write(false);          // no revenge yet; the replay is kept; not reported
                for (int i = 0; i < 2; i++) { w.Write((byte)0); w.Write(0u); }
                Army(w, rec);
            });
        }

        /// <summary>The stored battle: the same seed, events and defender village the fight was played with.</summary>
        static void Replay(Client c, PacketReader r, Pc pc)
        {
            BinaryReader b = r._Reader;
            b.ReadInt64(); b.ReadByte(); ulong key = b.ReadUInt64();
            BattleRecord rec = Of(c.World).History.Find(x => x.Key == key);
            if (rec == null) { c.Nak(r._ID, Err.NoRecord); return; }
            Pc def = Defender(c, rec);
            c.Reply(r, w =>
            {
                w.Write(rec.Key); w.Write(rec.Type); w.Write(rec.AtkNo); Target(c, w, def, rec.Result, MapOf(rec));
                w.Write(rec.Seed); w.Write(rec.RunSec); EmptyBuff(w);
                w.Write((byte)0); for (int i = 0; i < 8; i++) { w.Write(0u); w.Write((byte)0); w.Write(0); }
                w.Write((uint)Math.Min(rec.Events.Count, 512));
                for (int i = 0; i < 512; i++) w.Write(i < rec.Events.Count ? rec.Events[i] : new byte[EventSize]);
                w.Write((ushort)rec.DefStructures.Count);
                foreach (Structure s in rec.DefStructures) w.StructureInfo(s, rec.DefNo);
            });
        }
    }
}
