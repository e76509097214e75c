using System.Runtime.CompilerServices;
using System.Text;
using Xunit;

namespace Tests.Tables;

// The shipped tables load through the game's own table classes, with the rows the jobs look up.
public class TableDataTests
{
    // The repository root is found above the test binaries, or above this source file.
    static string AssetsDir([CallerFilePath] string source = "")
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(source) })
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "002_TapjoyUnity", "Assets");
                if (Directory.Exists(assets)) return assets;
            }
        throw new DirectoryNotFoundException("002_TapjoyUnity/Assets");
    }

    static T Load<T>(string name) where T : TableBase
    {
        string file = Path.Combine(AssetsDir(), "Tables", name + ".csv");
        return (T)Activator.CreateInstance(typeof(T), file, Encoding.UTF8);
    }

    [Fact]
    public void EveryShippedTableLoadsWithItsOwnLoader()
    {
        var asm = typeof(TableBase).Assembly;
        var files = Directory.GetFiles(Path.Combine(AssetsDir(), "Tables"), "*.csv");
        foreach (string file in files)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            // TableMgr loads TableLocalize_<language>.csv into a TableLocalize.
            Type type = asm.GetType(name.StartsWith("TableLocalize_") ? "TableLocalize" : name);
            Assert.True(type != null, name);
            Activator.CreateInstance(type, file, Encoding.UTF8);
        }
        // The built-in strings come as a resource whose bytes TableMgr hands to the table.
        byte[] bytes = File.ReadAllBytes(Path.Combine(AssetsDir(), "Resources", "BuiltInTable", "TableBuiltInString_English.txt"));
        Assert.Equal("Error", new TableBuiltInString(bytes, bytes.Length, Encoding.UTF8).Get("ERROR_TITLE").Local);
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
        uint[] halls = { 60000, 160000, 260000 };
        for (uint r = 1; r <= 3; ++r)
        {
            TableRaceData data = race.Get(r);
            Assert.NotNull(map.Get(data.BaseMapTID));
            Assert.NotNull(map.Get(data.PVPMapTID));
            Assert.NotNull(obj.Get(data.HeroTID));
            foreach (uint tid in data.SkillTID)
                Assert.True(skill.Get(tid) != null && skillValue.Get(tid + 1) != null, tid.ToString());
            // Level stats are keyed by object TID + level (TableMgr.GetObjectLvStatData).
            TableObjectData hall = obj.Get(halls[r - 1]);
            Assert.Equal((byte)r, hall.Race);
            for (uint level = 1; level <= hall.MaxLv; ++level)
                Assert.NotNull(shape.Get(lv.Get(hall.TID + level).ShapeTID));
        }
    }
}
