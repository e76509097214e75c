// Stands in for the game server: the rows of the object and race tables its village and battle rules read (the client's own CSV files).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class ObjectRow { public uint Tid; public byte Race, Type, Kind, MaxLv, GridX, GridZ; public uint Property; public ulong OpenPrice; }

    public class LvStatRow
    {
        public uint Tid; public int Hp, Atk, Def;
        public ulong[] ReqMoney = new ulong[3]; public uint ReqCash, BuildTime, UpgradeTime, Capacity, Output, ReqRune;
        public byte LimitLevel, ReqWorker; public ulong[] MoneyCapacity = new ulong[3]; public int Exp;
        public ulong[] UnitUpgradeMoney = new ulong[3];
    }

    /// <summary>A race's start (TableRace.csv): its main hero, trophies, cash and money.</summary>
    public class RaceRow { public uint HeroTid, Cash; public int Trophy; public ulong[] Money = new ulong[3]; }

    /// <summary>TableObject.csv and TableObjectLvStat.csv (header row, type row, two blank rows, then data; lists split by '|').</summary>
    public static class ObjectTables
    {
        static Dictionary<uint, ObjectRow> s_Objects;
        static Dictionary<uint, LvStatRow> s_Stats;

        public static ObjectRow Object(uint tid) { Load(); return s_Objects.TryGetValue(tid, out ObjectRow o) ? o : null; }

        /// <summary>The level stat of an object: its row is the object TID plus the level.</summary>
        public static LvStatRow Stat(uint tid, int lv) { Load(); return s_Stats.TryGetValue(tid + (uint)lv, out LvStatRow s) ? s : null; }

        public static IEnumerable<ObjectRow> Objects { get { Load(); return s_Objects.Values; } }

        static Dictionary<uint, RaceRow> s_Races;
        /// <summary>The race's row (its TID is the race), or null.</summary>
        public static RaceRow Race(byte race)
        {
            if (s_Races == null)
            {
                s_Races = new Dictionary<uint, RaceRow>();
                foreach (Func<string, string> c in Rows("TableRace.csv"))
                {
                    RaceRow row = new RaceRow { HeroTid = U(c("HeroTID")), Cash = U(c("Cash")), Trophy = I(c("Trophy")) };
                    List(c("Money"), row.Money);
                    s_Races[U(c("TID"))] = row;
                }
            }
            return s_Races.TryGetValue(race, out RaceRow r) ? r : null;
        }

        static void Load()
        {
            if (s_Objects != null) return;
            s_Objects = new Dictionary<uint, ObjectRow>();
            s_Stats = new Dictionary<uint, LvStatRow>();
            foreach (Func<string, string> c in Rows("TableObject.csv"))
            {
                ObjectRow o = new ObjectRow { Tid = U(c("TID")), Race = B(c("Race")), Type = B(c("Type")), Kind = B(c("Kind")), Property = U(c("Property")),
                    MaxLv = B(c("MaxLv")), GridX = B(c("GridX")), GridZ = B(c("GridZ")) };
                ulong.TryParse(c("OpenPriceValue"), out o.OpenPrice);
                s_Objects[o.Tid] = o;
            }
            foreach (Func<string, string> c in Rows("TableObjectLvStat.csv"))
            {
                LvStatRow s = new LvStatRow { Tid = U(c("TID")), Hp = I(c("HP")), Atk = I(c("Atk")), Def = I(c("Def")), ReqCash = U(c("ReqCash")),
                    BuildTime = U(c("BuildTime")), UpgradeTime = U(c("UpgradeTime")), LimitLevel = B(c("LimitLevel")), Capacity = U(c("Capacity")),
                    Output = U(c("Output")), Exp = I(c("Exp")), ReqWorker = B(c("ReqWorker")), ReqRune = U(c("ReqRune")) };
                List(c("ReqMoney"), s.ReqMoney);
                List(c("MoneyCapacity"), s.MoneyCapacity);
                List(c("UnitUpgradeMoney"), s.UnitUpgradeMoney);
                s_Stats[s.Tid] = s;
            }
        }

        public static IEnumerable<Func<string, string>> Rows(string name)
        {
            string file = Find(name);
            if (file == null) yield break;
            string[] lines = File.ReadAllLines(file);
            string[] head = lines[0].Split(',');
            foreach (string line in lines.Skip(4))
            {
                string[] cells = line.Split(',');
                if (cells.Length < 2 || !uint.TryParse(cells[0], out _)) continue;
                yield return col => { int i = Array.IndexOf(head, col); return i >= 0 && i < cells.Length ? cells[i] : ""; };
            }
        }

        /// <summary>The server's one lookup of a table: UNITY_PROJECT_ROOT, then upwards from its binary and from the current directory, as the client looks.</summary>
        static string Find(string name)
        {
            var dirs = new List<string>();
            string project = Environment.GetEnvironmentVariable("UNITY_PROJECT_ROOT");
            if (!string.IsNullOrEmpty(project)) dirs.Add(Path.Combine(project, "Assets", "Tables"));
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    dirs.Add(Path.Combine(d.FullName, "Assets", "Tables"));
                    dirs.Add(Path.Combine(d.FullName, "002_TapjoyUnity", "Assets", "Tables"));
                }
            return dirs.Select(d => Path.Combine(d, name)).FirstOrDefault(File.Exists);
        }

        static void List(string cell, ulong[] to)
        {
            string[] parts = cell.Split('|');
            for (int i = 0; i < to.Length && i < parts.Length; i++) ulong.TryParse(parts[i], out to[i]);
        }

        static uint U(string s) => uint.TryParse(s, out uint v) ? v : 0;
        static byte B(string s) => byte.TryParse(s, out byte v) ? v : (byte)0;
        static int I(string s) => int.TryParse(s, out int v) ? v : 0;
    }
}
