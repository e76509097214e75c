// Stands in for the game server: its small in-memory world (accounts by sign-in id, PCs, money, villages).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class Account
    {
        public string Key;                 // the sign-in id the client logged in with
        public long No;
        public bool Agreed;                // terms accepted once
        public byte LastRace = World.RaceNone;
        public uint Cash;
        public byte Auth;                  // the account's permission level sent at login (the client keeps pushes from 1 on)
        public DateTime BlockedUntil;      // refused login until then: the client shows the block box
        public bool Blocked => BlockedUntil > DateTime.UtcNow;
        public string BlockReason = string.Empty;
        public DateTime DeleteAt;          // set while a deletion waits out its grace time
        public Dictionary<byte, Pc> Pcs = new Dictionary<byte, Pc>();
    }

    public class Hero
    {
        public uint Tid; public byte Lv = 1; public uint Piece; public byte[] SkillLv = { 1, 1, 1, 1 }; public ushort DefenceStructureNo;
        public byte State; public DateTime RevivalEnd;   // HeroState: fallen in a battle (Dead), reviving until RevivalEnd (Revival)
        public ulong[] RevivalPaid;                       // the money the revival took (a cancel gives it back; cash paid for a lack is not)
    }

    /// <summary>A hero request (TableHeroRequest row) offered to a PC: state 0 offered, 1 running until End; its result is fixed at the start.</summary>
    public class HeroQuest { public uint Tid, HeroTid; public byte State, Result; public DateTime End; }

    public class Structure
    {
        public uint Tid; public byte Lv = 1; public ushort Id; public byte StateFlag; public byte X, Z;
        public uint BuildRemainSec, ElapsedSec;
        public byte JobType; public uint JobTid, JobCnt, JobRemainSec;
        public uint StorageTid, StorageCnt;
        public uint ParentTid; public ushort ParentId;   // an ancient tower: the lab that made it
        public DateTime KeepUntil;                       // a lab-made ancient tower is kept until then (its level's Output seconds)
    }

    public class LayoutSlot { public uint Tid; public ushort No; public byte X, Z, Lv; }
    public class SpawnSlot { public ushort StructureNo; public DateTime Ready; }
    public class Worker { public uint Tid, No; public ushort StructureNo; public DateTime Free; public bool Default; }
    public class Mail { public uint No; public byte Type; public string Sender = "", Text = ""; public DateTime Expire; public byte GiftType; public uint GiftKind, GiftValue; }

    public class Pc
    {
        [System.Text.Json.Serialization.JsonIgnore] public Account Account;
        public long No; public byte Race; public string Name; public byte Lv = 1; public int Exp;
        public uint AttackHeroTid, MainHeroTid;
        public int[] Trophy = new int[4]; public byte Rank;
        public ulong[] Money = new ulong[3]; public ulong[] MoneyMax = new ulong[3];
        public uint[] Rune = new uint[5]; public uint[] BattleStone = new uint[2]; public uint[] AncientItem = new uint[5];
        public List<Structure> Structures = new List<Structure>();
        public List<Hero> Heroes = new List<Hero>();
        public HashSet<uint> Tutorials = new HashSet<uint>();
        public uint AttendanceCnt; public bool AttendanceChecked; public DateTime AttendanceDate;   // the month's calendar: the day reached (1-28), seen, counted on
        public uint SevenDayCnt;                                                                     // the seven-day attendance: gifts taken
        public List<LayoutSlot>[] Layouts = { new List<LayoutSlot>(), new List<LayoutSlot>(), new List<LayoutSlot>() };
        public List<SpawnSlot> SpawnSlots = new List<SpawnSlot>();
        public List<Worker> Workers = new List<Worker>();
        public List<Mail> Mails = new List<Mail>();
        public Dictionary<uint, (byte step, ulong progress)> Achieves = new Dictionary<uint, (byte, ulong)>();
        public Dictionary<uint, (bool complete, ulong progress)> DailyQuests = new Dictionary<uint, (bool, ulong)>();
        public uint FreeBoxOpened; public DateTime FreeBoxNext, FreeBoxRefill;
        public uint VersusWins; public DateTime VersusBoxEnd;                                       // the versus win box: wins counted toward it, the end of its cool time
        public byte LayoutIdx;
        public DateTime Created = DateTime.UtcNow;
        public ushort NextStructureId = 1;
        /// <summary>Researched levels by upgrade group (UpgradeType: units, race skills, buffs): TID -> level.</summary>
        public Dictionary<uint, byte>[] Upgrades = { new Dictionary<uint, byte>(), new Dictionary<uint, byte>(), new Dictionary<uint, byte>() };
        public List<HeroQuest> HeroQuests = new List<HeroQuest>();
    }

    /// <summary>
    /// The server's state and its rules for new PCs. Starting structures come from the object table
    /// the client reads too (TableObject.csv: a race's structures of kind 0, the hall), so TIDs match.
    /// </summary>
    public class World
    {
        public const byte RaceNone = 4;           // a race value >= 4 means "no race"
        public const uint DeleteGraceSec = 24 * 3600;
        public const byte MapCenter = 20;         // grid position of the hall

        public const int ContentsOptionCount = 400;
        /// <summary>
        /// Settings the login hands the client (index -> value): the <see cref="DefaultOptions"/>, then ContentsOption.csv
        /// beside the server when present.
        /// </summary>
        public readonly float[] ContentsOptions = new float[ContentsOptionCount];
        /// <summary>Contents open or closed (type -> open), sent on the contents switch request: every kind open at the start.</summary>
        public readonly Dictionary<uint, bool> ContentsSwitches = new Dictionary<uint, bool>();

        /// <summary>The contents options the client's jobs read, at plain working values (index, value); the others stay 0.</summary>
        public static readonly (int index, float value)[] DefaultOptions =
        {
            (2, GuildWar.AttacksPerMember),                     // a guild war member's attacks (the screen's totals)
            (3, 24),                                            // occupation rewards: collected up to 24 hours
            (5, 3), ((int)ContentsOptionBattle2Kind.PvPReWardCoolTime, 3600),   // the versus win box: full after 3 wins, then shut for an hour
            (10, 1), (11, 1),                                   // hero skill upgrades; the ancient tower lab
            ((int)ContentsSwitchType.HeroRequest, 1),           // the hero request screen reads its switch's number as an option
            (82, 30), (83, 10), (84, 180),                      // seconds: the attacker's ready time, a defence wave's, a fight's
            (87, 0.2f),                                         // a defeat's share of the loot
            (92, 50), (93, 75),                                 // % destroyed for one and for two stars
            (121, 1), (122, 3600),                              // guild: tower level for all tabs; an army request stays an hour
            (123, 103), (124, 104), (125, 105), (126, 10), (127, 20), (128, 30), (129, 3600), (132, 100),   // guild medal gifts (mail, medals, a wait of an hour); a rename's cash
            (200, 100), (201, 10000), (202, 10), (203, 10), (204, 100), (205, 10), (206, 10), (207, 100),
            (208, 1), (209, 1), (210, 1), (211, 1), (212, 0.1f), (213, 0.1f), (214, 0.1f), (215, 0.1f),   // cash for money: 1 below 100, then a curve
            (220, 3600), (221, 60), (222, 60), (223, 360), (224, 10), (225, 1e9f),   // cash for time: a cash a minute up to an hour, then less
            (280, 1), (281, 1),                                 // a guild war: any guild may apply
            (289, GuildWar.AttacksPerMember), (294, 1),         // guild war attacks a day; guild wars on
            (300, GuildRaid.AttacksPerMember), (302, 1),        // guild raid attacks a day; guild raids on
            (345, 1), (346, 0.1f), (347, 0.01f), (348, 0.05f),  // hero requests on; least success, bonus a level, least bonus
            (380, 1),                                           // structures may be removed
            (391, 1), (392, 1),                                 // the guild war and guild raid ranking tabs
        };

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly object Lock = new object();
        long m_NextAccountNo = 1, m_NextPcNo = 1000;

        public Action<string> Log = s => { };

        public World()
        {
            foreach (ContentsSwitchType t in Enum.GetValues(typeof(ContentsSwitchType))) if (t < ContentsSwitchType.Max) ContentsSwitches[(uint)t] = true;
            foreach ((int index, float value) in DefaultOptions) ContentsOptions[index] = value;
            string file = Path.Combine(AppContext.BaseDirectory, "ContentsOption.csv");
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] c = line.Split(',');
                if (c.Length >= 2 && int.TryParse(c[0], out int i) && i >= 0 && i < ContentsOptionCount
                    && float.TryParse(c[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v))
                    ContentsOptions[i] = v;
            }
        }

        public Account GetOrCreateAccount(string key, out bool created)
        {
            created = !Accounts.TryGetValue(key, out Account a);
            if (created)
            {
                a = new Account { Key = key, No = m_NextAccountNo++ };
                Accounts.Add(key, a);
            }
            return a;
        }

        /// <summary>Where the accounts are kept between runs (none: in memory only).</summary>
        public string DataFile { get; set; }
        static readonly System.Text.Json.JsonSerializerOptions s_Json = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

        public void Save()
        {
            if (string.IsNullOrEmpty(DataFile)) return;
            File.WriteAllText(DataFile, System.Text.Json.JsonSerializer.Serialize(Accounts.Values.ToList(), s_Json));
        }

        public void Load()
        {
            if (string.IsNullOrEmpty(DataFile) || !File.Exists(DataFile)) return;
            foreach (Account a in System.Text.Json.JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(DataFile), s_Json))
            {
                Accounts[a.Key] = a;
                m_NextAccountNo = Math.Max(m_NextAccountNo, a.No + 1);
                foreach (Pc pc in a.Pcs.Values) { pc.Account = a; m_NextPcNo = Math.Max(m_NextPcNo, pc.No + 1); }
            }
            Log($"{Accounts.Count} account(s) loaded from {DataFile}");
        }

        public bool NameTaken(string name) =>
            Accounts.Values.SelectMany(a => a.Pcs.Values).Any(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>A new PC starts from its race's row (TableRace.csv): money, cash, trophies and its hero, hired and main; with its hall and hero camp.</summary>
        public Pc CreatePc(Account a, byte race, string name)
        {
            Pc pc = new Pc { Account = a, No = m_NextPcNo++, Race = race, Name = name };
            RaceRow row = ObjectTables.Race(race) ?? new RaceRow();
            Array.Copy(row.Money, pc.Money, 3);
            a.Cash += row.Cash;
            pc.Trophy[0] = row.Trophy;
            if (row.HeroTid != 0) { pc.Heroes.Add(new Hero { Tid = row.HeroTid }); pc.MainHeroTid = row.HeroTid; }
            foreach (uint tid in StartStructures(race))
                pc.Structures.Add(new Structure { Tid = tid, Id = pc.NextStructureId++, X = MapCenter, Z = MapCenter });
            foreach (ObjectRow camp in ObjectTables.Objects.Where(o => o.Type == 1 && o.Kind == (byte)StructureKind.HeroCamp && o.Race == race).Take(1))
                pc.Structures.Add(new Structure { Tid = camp.Tid, Id = pc.NextStructureId++, X = MapCenter - 6, Z = MapCenter });   // the hero camp the game reads at every battle
            pc.MoneyMax = MoneyMax(pc);
            pc.Workers.Add(StructureArea.DefaultWorker(race));
            a.Pcs[race] = pc;
            return pc;
        }

        /// <summary>The PC's storage cap: the MoneyCapacity of its hall's and storages' levels (TableObjectLvStat.csv).</summary>
        public static ulong[] MoneyMax(Pc pc)
        {
            ulong[] max = new ulong[3];
            foreach (Structure s in pc.Structures)
            {
                ObjectRow o = ObjectTables.Object(s.Tid);
                LvStatRow st = ObjectTables.Stat(s.Tid, s.Lv);
                if (o == null || o.Type != 1 || (o.Kind != (byte)StructureKind.Hall && o.Kind != (byte)StructureKind.Storage) || s.Lv == 0 || st == null) continue;
                for (int i = 0; i < 3; i++) max[i] += st.MoneyCapacity[i];
            }
            return max;
        }

        /// <summary>Halls (structure type 1, kind 0) of the race in the object table.</summary>
        public IEnumerable<uint> StartStructures(byte race) =>
            ObjectTables.Objects.Where(o => o.Type == 1 && o.Kind == 0 && o.Race == race).Select(o => o.Tid).Take(1);
    }
}
