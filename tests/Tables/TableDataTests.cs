/*
 * Loads the real table CSVs in two ways. One way runs TableMgr's preload coroutine frame by frame
 * on the PlayerLoop. The other calls each table class's file constructor on a file found by
 * walking up the directory tree. The second test then follows the keys that races 1 to 3 hold into
 * the map, object, skill, skill value, level stat and shape tables. PlayerLoop is reset before and
 * after each test because GameMgr, its TableMgr and their coroutines live on it.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests.Tables;

// The shipped tables load through the game's own loaders, with the rows the jobs look up.
[Collection("Player")]
public class TableDataTests : IDisposable
{
    public TableDataTests() => PlayerLoop.Reset();

    public void Dispose() => PlayerLoop.Reset();

    [Fact]
    public void TableMgrLoadsEveryTableAndTheBuiltInStrings()
    {
        GameMgr game = Singleton<GameMgr>.Instance;   // its Awake adds the TableMgr (built-in strings)
        TableMgr tables = GameMgr.Table;
        // The coroutine only advances when frames run, so it is driven below.
        tables.StartCoroutine(tables.CoPreLoad());
        // Up to 100 frames of 0.02 s, which is 2 simulated seconds; the loop stops early once
        // m_bPreLoaded is set.
        for (int frame = 0; frame < 100 && !tables.m_bPreLoaded; ++frame)
            PlayerLoop.RunFrame(0.02f);

        Assert.True(tables.m_bPreLoaded);
        Assert.False(game.m_bPreLoadError);
        // Every public field whose type is a TableBase must have been filled, and a failure names
        // the field.
        foreach (FieldInfo field in typeof(TableMgr).GetFields().Where(f => typeof(TableBase).IsAssignableFrom(f.FieldType)))
            Assert.True(field.GetValue(tables) != null, field.Name);
        Assert.Equal("Error", UIMgr.GetBuiltInString("ERROR_TITLE"));
    }

    // The repository root is found above the test binaries, or above this source file.
    static T Load<T>(string name, [CallerFilePath] string source = "") where T : TableBase
    {
        // CallerFilePath makes source the compile-time path of the calling file, so the search
        // still works when the binaries sit outside the repository. Each start directory is walked
        // up to the root.
        foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(source) })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string file = Path.Combine(dir.FullName, "002_TapjoyUnity", "Assets", "Tables", name + ".csv");
                // Calls T's (string, Encoding) constructor, which every table class used here must
                // have.
                if (File.Exists(file)) return (T)Activator.CreateInstance(typeof(T), file, Encoding.UTF8);
            }
        // The file was found under neither start directory.
        throw new FileNotFoundException(name);
    }

    [Fact]
    public void RaceRowsLeadToTheirMapHallAndSkills()
    {
        var race = Load<TableRace>("TableRace");
        var map = Load<TableMap>("TableMap");
        var obj = Load<TableObject>("TableObject");
        var lv = Load<TableObjectLvStat>("TableObjectLvStat");
        var shape = Load<TableShape>("TableShape");
        var skill = Load<TableSkill>("TableSkill");
        var skillValue = Load<TableSkillValue>("TableSkillValue");
        for (uint r = 1; r <= 3; ++r)
        {
            TableRaceData data = race.Get(r);
            Assert.NotNull(map.Get(data.BaseMapTID));
            Assert.NotNull(map.Get(data.PVPMapTID));
            Assert.NotNull(obj.Get(data.HeroTID));
            foreach (uint tid in data.SkillTID)
                Assert.True(skill.Get(tid) != null && skillValue.Get(tid + 1) != null, tid.ToString());
            // Level stats are keyed by object TID + level (TableMgr.GetObjectLvStatData).
            TableObjectData hall = obj.Get(GlobalValue.s_HallObjectTableTIDs[r]);
            // The hall object listed for race r must belong to that race.
            Assert.Equal((byte)r, hall.Race);
            for (uint level = 1; level <= hall.MaxLv; ++level)
                Assert.NotNull(shape.Get(lv.Get(hall.TID + level).ShapeTID));
        }
    }
}
