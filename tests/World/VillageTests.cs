// Job G3 (village) and the rules it rests on: the Player in the village builds through BuildMgr against the
// game server stand-in; costs and times come from the game's own tables.
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class VillageTests : WorldFixture
{
    const uint GoldMine = 61000;

    /// <summary>Places a new structure of <paramref name="tid"/> at (x, z) through BuildMgr and confirms it.</summary>
    Structure Build(Pc pc, uint tid, int x, int z)
    {
        GameMgr.Build.SetLastBuiltPos(x, z);
        GameMgr.Build.BuildReadyStructure(tid);
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        GameMgr.Build.CheckBuildStructure();
        Structure s = null;
        Assert.True(Run(() => (s = pc.Structures.Find(k => k.Tid == tid)) != null && GameMgr.PcOwn.GetStructure(s.Id, out _)));
        return s;
    }

    [Fact]
    public void BuildingAStructure_TakesTheTableCostAndTime()
    {
        Pc pc = EnterVillage();
        ulong[] before = (ulong[])pc.Money.Clone();

        Structure s = Build(pc, GoldMine, 4, 4);

        TableObjectLvStatData stat = GameMgr.TableObjectLvStat.Get(GoldMine + 1);
        for (int i = 0; i < 3; i++) Assert.Equal(before[i] - stat.ReqMoney[i], pc.Money[i]);
        Assert.Equal(0, s.Lv);
        Assert.InRange(StructureArea.Remain(s), stat.BuildTime - 2, stat.BuildTime);
        Assert.True(GameMgr.PcOwn.GetStructure(s.Id, out StructureBase built));
        Assert.True(built.IsBuilding());
        Assert.Equal(s.Id, pc.Workers[0].StructureNo);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0]));
    }

    [Fact]
    public void AStructure_IsFinishedByTheClientWhenItsTimeIsUp_NotBefore()
    {
        Pc pc = EnterVillage();
        Structure s = Build(pc, GoldMine, 4, 4);
        uint buildTime = GameMgr.TableObjectLvStat.Get(GoldMine + 1).BuildTime;
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        Assert.True(Run(() => s.Lv == 1, buildTime + 10));

        Assert.InRange(clock.Elapsed.TotalSeconds, buildTime - StructureArea.FinishToleranceSec - 1, buildTime + 10);
        Assert.True(Run(() => GameMgr.PcOwn.GetStructure(s.Id, out StructureBase b) && !b.IsBuilding()));
        Assert.Equal(StructureArea.NoStructure, pc.Workers[0].StructureNo);
    }
}
