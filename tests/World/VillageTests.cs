// The village and the rules it rests on: the Player in the village builds, upgrades, finishes, cancels, moves,
// swaps and removes structures, keeps layouts, collects production and gathers, through the game's own managers,
// structures and screens against the game server stand-in; costs and times come from the game's own tables.
using System.Reflection;
using GameServerStandIn;
using Xunit;

[Collection("Player")]
public class VillageTests : WorldFixture
{
    const uint GoldMine = 61000, Storage = 62000, Tree = 69000;

    /// <summary>Builds <paramref name="tid"/> at (x, z) as the user does: the main screen's build button, the shop's tab and card, then the placement's confirm button.</summary>
    Structure Build(Pc pc, uint tid, int x, int z)
    {
        GameMgr.Build.SetLastBuiltPos(x, z);
        ((MainUI)GameMgr.UI.Get("UIMain")).Callback_ClickBuildBtn();
        ShopUI shop = (ShopUI)GameMgr.UI.Get("UIShop");
        shop.Callback_SelectCategory((uint)GameMgr.TableObject.Get(tid).Category - 1);
        Assert.True(shop.GetShopUIObject(tid)?.m_SelectBtn.isEnabled, "the shop lists no card of " + tid);
        shop.Callback_SelectStructure(tid);
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        shop.Callback_Build_OK();
        Structure s = null;
        Assert.True(Run(() => (s = pc.Structures.Find(k => k.Tid == tid)) != null && GameMgr.PcOwn.GetStructure(s.Id, out _)));
        return s;
    }

    /// <summary>The village entered, with its workers known to the client.</summary>
    Pc Village(System.Action<Pc> setup = null, byte race = 1)
    {
        Pc pc = EnterVillage(setup, race);
        Assert.True(Run(() => GameMgr.Worker.m_DicWorkerInfo.Count == pc.Workers.Count));
        return pc;
    }

    static StructureBase Client(Structure s) => GameMgr.PcOwn.GetStructure(s.Id, out StructureBase b) ? b : null;

    /// <summary>Whether a worker unit of the village has work (a site to build).</summary>
    static bool WorkerAtWork() => GameMgr.Worker.m_DicOwnWorkerUnit.Values.Any(w => (w.m_WorkerLoad?.m_ObjectBase as CreatureWorker)?.HasWork() == true);

    /// <summary>The boost box prices a second of work at a cash (contents options 220-221, as the login sends them).</summary>
    void CashPerSecond()
    {
        m_Server.World.ContentsOptions[220] = 3600;
        m_Server.World.ContentsOptions[221] = 1;
    }

    /// <summary>A drag of a structure in build mode to (x, z), as ProcGame hands the touch to BuildMgr, and its release.</summary>
    static void Drag(StructureBase b, byte x, byte z)
    {
        byte fromX = b.m_StructureInfo._IdxX, fromZ = b.m_StructureInfo._IdxZ;
        if (!GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode)) GameMgr.ProcGame.SetCurStep(ProcGame.Step.BuildMode);
        GameMgr.Build.ChangeBuildModeStep(BuildMgr.BuildModeStep.StepEdit);
        Assert.True(GameMgr.Build.MoveStructure(b.m_Info._ID));
        GameMgr.Build.UpdateStructurePos(GameMgr.Build.ConvertGridToCoord(x, z, b.m_Table.GridX, b.m_Table.GridZ));
        GameMgr.Build.CheckSwapable(b, fromX, fromZ);
        GameMgr.Build.MoveStructureComplete();
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    public void BuildingEachKindOfTheRacesShop_TakesTheTableCostAndTime(byte race)
    {
        // The mine, hero hall, hero tower, race skill hall, ancient tower lab and guild castle: the race's rows step by 100000
        uint[] kinds = new uint[] { GoldMine, 65000, 65200, 66000, 67000, 70000 }.Select(k => k + (race - 1u) * 100000).ToArray();
        Pc pc = Village(p => { for (uint n = 2; n <= kinds.Length; n++) p.Workers.Add(new Worker { Tid = p.Workers[0].Tid, No = n, StructureNo = StructureArea.NoStructure, Default = true }); }, race);

        for (int k = 0; k < kinds.Length; k++)
        {
            ulong[] before = (ulong[])pc.Money.Clone();

            Structure s = Build(pc, kinds[k], 4 + 6 * (k % 4), 4 + 6 * (k / 4));

            TableObjectLvStatData stat = GameMgr.TableObjectLvStat.Get(kinds[k] + 1);
            for (int i = 0; i < 3; i++) Assert.Equal(before[i] - stat.ReqMoney[i], pc.Money[i]);
            Assert.Equal(0, s.Lv);
            Assert.InRange(StructureArea.Remain(s), stat.BuildTime - 2, stat.BuildTime);
            Assert.True(Client(s).IsBuilding());
            Assert.Equal(s.Id, pc.Workers[k].StructureNo);
            Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0]));
        }

        // The ancient tower is the lab's product: no tab of the shop lists it
        ((MainUI)GameMgr.UI.Get("UIMain")).Callback_ClickBuildBtn();
        ShopUI shop = (ShopUI)GameMgr.UI.Get("UIShop");
        for (uint c = 0; c < (uint)GlobalType.ShopCategory.Count; c++) { shop.Callback_SelectCategory(c); Assert.Null(shop.GetShopUIObject(68000 + (race - 1u) * 100000)); }
    }

    [Fact]
    public void AStructure_IsFinishedByTheClientWhenItsTimeIsUp_NotBefore()
    {
        Pc pc = Village();
        Structure s = Build(pc, GoldMine, 4, 4);
        uint buildTime = GameMgr.TableObjectLvStat.Get(GoldMine + 1).BuildTime;
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        Assert.True(Run(() => s.Lv == 1, buildTime + 10));

        Assert.InRange(clock.Elapsed.TotalSeconds, buildTime - StructureArea.FinishToleranceSec - 1, buildTime + 10);
        Assert.True(Run(() => Client(s) != null && !Client(s).IsBuilding()));
        Assert.Equal(StructureArea.NoStructure, pc.Workers[0].StructureNo);
    }

    [Fact]
    public void ABuild_IsFinishedAtOnceForTheCashTheBoostBoxAsks()
    {
        CashPerSecond();
        Pc pc = Village();
        Structure s = Build(pc, GoldMine, 4, 4);
        uint cash = pc.Account.Cash;

        Client(s).DoBoost();
        Confirm();

        Assert.True(Run(() => s.Lv == 1 && Client(s) != null && !Client(s).IsBuilding(), 5));
        Assert.InRange(cash - pc.Account.Cash, 8u, 10u);     // ten seconds of work, a cash each, less what passed
        Assert.Equal(StructureArea.NoStructure, pc.Workers[0].StructureNo);
        Assert.True(Run(() => GameMgr.Worker.GetAvailableWorkerCount(0) == 1));
    }

    [Fact]
    public void AnUpgrade_FromTheUpgradeScreen_TakesTheNextLevelsCost_AndEndsAtThatLevel()
    {
        CashPerSecond();
        Structure s = null, store = null, camp = null;
        Pc pc = Village(p =>
        {
            p.Structures[0].Lv = 3; s = Add(p, GoldMine, 1, 4, 4); store = Add(p, Storage, 1, 4, 10);   // a level-3 mine needs a level-3 hall
            camp = Add(p, 63100, 1, 10, 10); camp.StorageTid = 10100; camp.StorageCnt = 15;               // a camp with 15 soldiers
        });
        ulong gold = pc.Money[0];

        Client(s).DoUpgradeStructure();
        int frames = 0;
        Assert.True(Run(() => ++frames > 4));   // the screen loads its preview over a few frames before the tap
        StructureUpgradeUI ui = (StructureUpgradeUI)GameMgr.UI.Get("UIStructureUpgrade");
        ui.Callback_UpgradeClick();

        Assert.True(Run(() => StructureArea.Working(s) && GameMgr.Worker.GetAvailableWorkerCount(0) == 0));
        Assert.Equal(gold - GameMgr.TableObjectLvStat.Get(GoldMine + 2).ReqMoney[0], pc.Money[0]);
        Assert.Equal(s.Id, pc.Workers[0].StructureNo);
        Assert.True(Client(s).IsUpgrading());

        uint cash = pc.Account.Cash;
        gold = pc.Money[0];
        Client(store).DoUpgradeStructure();
        frames = 0;
        Assert.True(Run(() => ++frames > 4));
        ui.Callback_UpgradeClick();                                           // the one worker is busy: the box offers cash for it
        uint price = ConfirmCash();
        Assert.InRange(price, 15u, 20u);                                      // the mine's upgrade time left, a cash a second

        Assert.True(Run(() => s.Lv == 2 && Client(s)?.m_Info._Lv == 2 && !Client(s).IsUpgrading(), 5));   // ended for the cash
        Assert.True(Run(() => StructureArea.Working(store) && Client(store).IsUpgrading()));
        Assert.Equal(store.Id, pc.Workers[0].StructureNo);
        Assert.Equal(gold - GameMgr.TableObjectLvStat.Get(Storage + 2).ReqMoney[0], pc.Money[0]);
        Assert.InRange(cash - pc.Account.Cash, price - 1, price);              // priced a moment later on the server
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash));

        Client(store).DoBoost();
        Confirm();

        Assert.True(Run(() => store.Lv == 2 && Client(store)?.m_Info._Lv == 2 && !Client(store).IsUpgrading(), 5));
        Assert.Equal(StructureArea.NoStructure, pc.Workers[0].StructureNo);

        Client(s).DoUpgradeStructure();
        frames = 0;
        Assert.True(Run(() => ++frames > 4));
        ui.Callback_UpgradeClick();
        Assert.True(Run(() => StructureArea.Working(s) && Client(s).IsUpgrading()));
        cash = pc.Account.Cash;
        Client(store).DoUpgradeStructure();
        frames = 0;
        Assert.True(Run(() => ++frames > 4));
        ui.Callback_CashUpgradeClick();                                       // the cash upgrade, the one worker busy: its box prices the mine's time left too
        price = ConfirmCash();
        Assert.True(Run(() => store.Lv == 3 && Client(store)?.m_Info._Lv == 3));
        Assert.True(Run(() => s.Lv == 3 && Client(s)?.m_Info._Lv == 3 && !Client(s).IsUpgrading(), 5));   // ended for the cash
        Assert.InRange(cash - pc.Account.Cash, price - 1, price);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash && GameMgr.Worker.GetAvailableWorkerCount(0) == 1));

        Client(camp).DoUpgradeStructure();
        frames = 0;
        Assert.True(Run(() => ++frames > 4));
        ui.Callback_UpgradeClick();
        Assert.True(Run(() => StructureArea.Working(camp) && Client(camp).IsUpgrading() && GameMgr.Worker.GetAvailableWorkerCount(0) == 0));
        StructureStorage kept = GameMgr.PcOwn.GetStructureStorage(camp.Id).m_Storage;
        Assert.Equal((10100u, 15u), (kept._Tid, kept._Cnt));                  // the info of its upgrade leaves its soldiers
    }

    /// <summary>The cash the open box's "use cash" button asks (its first button's parameter), then the tap on it.</summary>
    static uint ConfirmCash()
    {
        uint cash = System.Convert.ToUInt32(Box().m_Parameters[MessageMgr.ParamType.Btn][0]);
        Confirm();
        return cash;
    }

    [Fact]
    public void AnUpgradeAndABuild_ShortOfGoldOrWorkers_ArePaidWithTheGoldThereIsAndCashForTheRest_ACashUpgradeWithCashAlone()
    {
        Structure mine = null, store = null;
        Pc pc = Village(p =>
        {
            p.Structures[0].Lv = 2; mine = Add(p, GoldMine, 1, 10, 4);         // a level-2 mine needs a level-2 hall
            store = Add(p, Storage, 1, 4, 10);
            p.Money[0] = 150;                                                 // the upgrade costs 200 gold and 100 wood
            p.Account.Cash = 1000;
        });
        uint cash = pc.Account.Cash;
        ulong wood = pc.Money[1];
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == cash));           // the client holds the cash the server holds

        Client(store).DoUpgradeStructure();
        int frames = 0;
        Assert.True(Run(() => ++frames > 4));
        StructureUpgradeUI ui = (StructureUpgradeUI)GameMgr.UI.Get("UIStructureUpgrade");
        int thrown = 0;
        UnityEngine.Application.LogCallback watch = (text, stack, type) => thrown += type == UnityEngine.LogType.Exception ? 1 : 0;
        UnityEngine.Application.logMessageReceived += watch;
        ui.Callback_CashUpgradeClick();                                       // the cash upgrade: the money's worth and the time in cash
        uint price = ConfirmCash();
        Assert.Equal(StructureArea.MoneyCash(m_Server.World, new ulong[] { 200, 100, 0 }) + 1, price);   // and a started minute's time
        Assert.True(Run(() => store.Lv == 2 && Client(store)?.m_Info._Lv == 2));
        Assert.False(Run(() => Client(store)?.m_Info._Lv != 2, 2));
        UnityEngine.Application.logMessageReceived -= watch;
        Assert.Equal(0, thrown);                                              // levelled up once (twice, the second threw in PcBaseMgr.DeleteStructure)
        Assert.Equal((150ul, wood), (pc.Money[0], pc.Money[1]));
        Assert.Equal(cash - price, pc.Account.Cash);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash && GameMgr.PcOwn.CurrentMoney[0] == 150));
        ui.Close();

        cash = pc.Account.Cash;
        Client(mine).DoUpgradeStructure();
        frames = 0;
        Assert.True(Run(() => ++frames > 4));
        ui.Callback_UpgradeClick();                                           // 50 gold short: the box offers cash for it
        price = ConfirmCash();
        Assert.Equal(1u, price);                                              // below contents option 200: option 208's cash
        Assert.True(Run(() => StructureArea.Working(mine) && Client(mine).IsUpgrading()));
        Assert.Equal(0ul, pc.Money[0]);
        Assert.Equal(wood - 100, pc.Money[1]);
        Assert.Equal(cash - price, pc.Account.Cash);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash && GameMgr.PcOwn.CurrentMoney[0] == 0));

        cash = pc.Account.Cash;
        GameMgr.Build.SetLastBuiltPos(4, 4);
        GameMgr.Build.BuildReadyStructure(GoldMine);
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        GameMgr.Build.CheckBuildStructure();                                  // a new mine: 100 gold short, and the one worker on the upgrade
        price = ConfirmCash();
        Assert.Equal(StructureArea.MoneyCash(m_Server.World, new ulong[] { 100, 0, 0 }) + 1, price);   // the curve of options 201-215, and the upgrade's minute
        Structure s = null;
        Assert.True(Run(() => (s = pc.Structures.Find(k => k.Tid == GoldMine && k != mine)) != null && Client(s) != null));
        Assert.True(Run(() => mine.Lv == 2 && Client(mine)?.m_Info._Lv == 2 && !Client(mine).IsUpgrading()));   // the upgrade ended for the cash
        Assert.Equal(s.Id, pc.Workers[0].StructureNo);
        Assert.Equal(wood - 150, pc.Money[1]);
        Assert.Equal(cash - price, pc.Account.Cash);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash));
    }

    /// <summary>The stat rows the structure screen shows on its info or upgrade page: (name, figure).</summary>
    static System.Collections.Generic.List<(string, string)> Stats(StructureUpgradeUI ui, string grid) =>
        ((UIGrid)typeof(StructureUpgradeUI).GetField(grid, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui)).GetChildList()
            .Select(t => (t.Find("StatNameLabel").GetComponent<UILabel>().text, t.Find("StatPointLabel").GetComponent<UILabel>().text)).ToList();

    [Fact]
    public void TheInfoAndUpgradeScreens_ShowEachKindsFigures()
    {
        Structure mine = null, camp = null, lab = null, heroCamp = null;
        Village(p => { mine = Add(p, GoldMine, 1, 4, 4); camp = Add(p, 63100, 1, 10, 4); lab = Add(p, 67000, 1, 4, 10); heroCamp = p.Structures.Find(s => s.Tid == 65100); });   // the hero camp comes with the PC
        StructureUpgradeUI ui = (StructureUpgradeUI)GameMgr.UI.Get("UIStructureUpgrade");
        var figures = new (Structure s, IconStatKind kind, string figure, bool upgrade)[]
        {
            (mine, IconStatKind.Produce_Capacity, "100", true), (mine, IconStatKind.Produce_Output_Per_Hour, "10", true),   // the level's MoneyCapacity and Output
            (camp, IconStatKind.Capacity, "20", true), (lab, IconStatKind.AncientTowerCapacity, "1", true),                 // the army room, the tower limit
            (heroCamp, IconStatKind.HeroCapacity, UIMgr.GetString("MSGV_STAT_HUMANASSEMBLETROOPSHERO", "1"), false),           // the hero's assembly spot
        };
        foreach (var (s, kind, figure, upgrade) in figures)
        {
            Touch(s, "InfoBtn");
            Assert.Contains((UIMgr.GetStatTitleString(kind), figure), Stats(ui, "m_kInfoStatGrid"));
            ui.Callback_Close();
            if (!upgrade) continue;
            Touch(s, "UpgradeBtn");
            Assert.Contains((UIMgr.GetStatTitleString(kind), figure), Stats(ui, "m_kUpgradeStatGrid"));
            ui.Callback_Close();
        }
    }

    [Fact]
    public void AnUndeadBuilderHut_ShowsItsSelfDestructOnItsInfoAndUpgradeScreens()
    {
        Structure hut = null;
        EnterVillage(p => hut = Add(p, 260100, 1, 4, 4), race: 3);
        StructureUpgradeUI ui = (StructureUpgradeUI)GameMgr.UI.Get("UIStructureUpgrade");
        string name = UIMgr.GetStatTitleString(IconStatKind.SuicideDamage);

        Touch(hut, "InfoBtn");
        Assert.Contains(Stats(ui, "m_kInfoStatGrid"), r => r.Item1 == name);
        ui.Callback_Close();
        Touch(hut, "UpgradeBtn");
        Assert.Contains(Stats(ui, "m_kUpgradeStatGrid"), r => r.Item1 == name);
    }

    [Fact]
    public void CancellingABuild_RemovesIt_AndGivesHalfTheCostBack()
    {
        Pc pc = Village();
        ulong[] before = (ulong[])pc.Money.Clone();
        Structure s = Build(pc, GoldMine, 4, 4);

        Client(s).DoCancel();
        Confirm();

        Assert.True(Run(() => Client(s) == null && !pc.Structures.Contains(s)));
        ulong[] cost = GameMgr.TableObjectLvStat.Get(GoldMine + 1).ReqMoney.ToArray();
        for (int i = 0; i < 3; i++) Assert.Equal(before[i] - cost[i] + cost[i] / 2, pc.Money[i]);
        Assert.Equal(StructureArea.NoStructure, pc.Workers[0].StructureNo);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == pc.Money[0] && GameMgr.Worker.GetAvailableWorkerCount(0) == 1));
    }

    [Fact]
    public void CancellingAnUpgrade_KeepsTheOldLevel()
    {
        Structure s = null;
        Pc pc = Village(p => { p.Structures[0].Lv = 2; s = Add(p, GoldMine, 1, 4, 4); });
        Client(s).DoUpgradeStructure();
        int frames = 0;
        Assert.True(Run(() => ++frames > 4));   // the screen loads its preview over a few frames before the tap
        ((StructureUpgradeUI)GameMgr.UI.Get("UIStructureUpgrade")).Callback_UpgradeClick();
        Assert.True(Run(() => StructureArea.Working(s) && GameMgr.Worker.GetAvailableWorkerCount(0) == 0 && WorkerAtWork()));

        Client(s).DoCancel();
        Confirm();

        Assert.True(Run(() => !StructureArea.Working(s) && Client(s) != null && !Client(s).IsUpgrading()));
        Assert.True(Run(() => !WorkerAtWork()));                   // the released worker's work ends
        Assert.Equal(1, s.Lv);
        Assert.Equal(1, Client(s).m_Info._Lv);
        Assert.Equal(StructureArea.NoStructure, pc.Workers[0].StructureNo);
    }

    [Fact]
    public void DraggingAStructure_MovesIt_AndOntoAnother_SwapsThem()
    {
        Structure mine = null, storage = null;
        Pc pc = Village(p => { mine = Add(p, GoldMine, 1, 4, 4); storage = Add(p, Storage, 1, 10, 4); });

        Drag(Client(mine), 4, 10);
        Assert.True(Run(() => mine.X == 4 && mine.Z == 10));

        Drag(Client(mine), 10, 4);
        Assert.True(Run(() => mine.X == 10 && mine.Z == 4));
        Assert.Equal((4, 10), (storage.X, storage.Z));
        Assert.Equal((4, 10), (Client(storage).m_StructureInfo._IdxX, Client(storage).m_StructureInfo._IdxZ));
    }

    [Fact]
    public void RemovingAStructure_WhereTheSettingsAllowIt_TakesItFromTheVillage()
    {
        m_Server.World.ContentsOptions[StructureArea.DestroyOption] = 1;
        Structure s = null;
        Pc pc = Village(p => s = Add(p, GoldMine, 1, 4, 4));

        Client(s).DoDelete();
        Confirm();

        Assert.True(Run(() => Client(s) == null));
        Assert.DoesNotContain(s, pc.Structures);
    }

    [Fact]
    public void ALayout_CopiedAndEditedInTheMapEditor_IsTheVillageOnceApplied()
    {
        Structure s = null;
        Pc pc = Village(p => s = Add(p, GoldMine, 1, 4, 4));
        Touch(pc.Structures[0], "ActionBtn");                 // the hall's layout button
        LayoutUI ui = (LayoutUI)GameMgr.UI.Get("UILayout");
        ui.Callback_SelectLayout(0);
        ui.Callback_CopyMapClicked();
        ui.Callback_SelectLayout(1);
        Confirm();
        Assert.True(Run(() => pc.Layouts[1].Exists(l => l.No == s.Id && l.X == 4 && l.Z == 4)));

        ui.Callback_SelectLayout(1);
        ui.Callback_EditMapBtnClicked();
        Assert.True(Run(() => GameMgr.UI.Get("UIMapEdit").IsOpen() && !GameMgr.Loading.IsClosed()));   // the loading door closed and opened
        Drag(Client(s), 12, 12);
        GameMgr.PcOwn.LeaveMapEdit(true);                     // the editor's save button
        Assert.True(Run(() => !GameMgr.UI.Get("UIMapEdit").IsOpen() && !GameMgr.Loading.IsClosed()));
        Assert.True(Run(() => pc.Layouts[1].Exists(l => l.No == s.Id && l.X == 12 && l.Z == 12)));
        Assert.Equal((4, 4), (s.X, s.Z));
        Assert.Equal((4, 4), (Client(s).m_StructureInfo._IdxX, Client(s).m_StructureInfo._IdxZ));   // the active layout the copy came from stays
        Assert.Equal(4, GameMgr.PcOwn.GetStructureLayout(0)[s.Id]._PosX);

        ui.Callback_SelectLayout(1);
        ui.Callback_ActiveLayoutClicked();
        Confirm();

        Assert.True(Run(() => pc.LayoutIdx == 1 && s.X == 12 && s.Z == 12));
        Assert.Equal(12, Client(s).m_StructureInfo._IdxX);
        Assert.Contains(pc.Layouts[0], l => l.No == s.Id && l.X == 4);     // the old layout keeps the old places

        Assert.True(Run(() => !GameMgr.Message.IsActivatedMessageBox()));   // the activation's box gone
        ui.Callback_SelectLayout(0);                          // the old layout copied onto the active one
        ui.Callback_CopyMapClicked();
        ui.Callback_SelectLayout(1);
        Confirm();
        Assert.True(Run(() => pc.Layouts[1].Exists(l => l.No == s.Id && l.X == 4) && s.X == 4));
        Assert.Equal(pc.LayoutIdx, GameMgr.PcOwn.m_ActivatedLayoutIndex);    // the active one stays active
    }

    [Fact]
    public void CollectingAMine_AddsWhatItMade_UpToTheStorageCap()
    {
        Structure s = null;
        Pc pc = Village(p => { s = Add(p, GoldMine, 1, 4, 4); s.ElapsedSec = 10 * 3600; p.Money[0] = p.MoneyMax[0] - 30; });

        ((StructureProduce)Client(s)).Collect();

        Assert.True(Run(() => pc.Money[0] == pc.MoneyMax[0] && GameMgr.PcOwn.CurrentMoney[0] == pc.MoneyMax[0]));
        Assert.InRange(s.ElapsedSec, 7u * 3600 - 10, 7u * 3600 + 10);     // 100 made (the cap), 30 taken: 70 stay
        Assert.InRange(Client(s).m_StructureInfo._LastCalcElapsedSec, 7u * 3600 - 10, 7u * 3600 + 10);   // the client's too
    }

    [Fact]
    public void GatheringATree_TakesAWorkerOrCashToFreeTheBusyOne_AndItsCost_ThenGivesItsReward()
    {
        Structure tree = null;
        Pc pc = Village(p => tree = Add(p, Tree, 1, 2, 2));
        Structure mine = Build(pc, GoldMine, 4, 4);                          // the one worker builds
        ulong gold = pc.Money[0], wood = pc.Money[1];
        uint cash = pc.Account.Cash;
        Assert.True(Run(() => Client(tree) != null));

        GameMgr.Gather.OnSelected(Client(tree));
        GameMgr.Gather.OnClickedGatherStartBtn();
        Confirm();
        uint price = ConfirmCash();                                           // the box's cash for the busy worker: the build's minute left

        Assert.True(Run(() => pc.Workers[0].StructureNo == tree.Id && GameMgr.Gather.IsGathering(1, tree.Id)));
        Assert.True(Run(() => mine.Lv == 1 && Client(mine)?.m_Info._Lv == 1 && !Client(mine).IsBuilding()));   // ended for the cash
        Assert.Equal((1u, cash - price), (price, pc.Account.Cash));
        Assert.True(Run(() => GameMgr.PcOwn.CurrentCash == pc.Account.Cash));
        Assert.Equal(gold - 10, pc.Money[0]);
        Assert.True(Run(() => !pc.Structures.Contains(tree) && Client(tree) == null, 10));
        Assert.Equal(wood + 50, pc.Money[1]);
        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[1] == pc.Money[1] && GameMgr.Worker.GetAvailableWorkerCount(0) == 1));
    }

    [Fact]
    public void ANewPc_HasOneWorker_WhichLimitsTheVillageToOneBuildAtATime()
    {
        Pc pc = Village();
        Assert.True(Run(() => GameMgr.Worker.m_DicWorkerInfo.Count == 1));
        Assert.Single(pc.Workers);
        Build(pc, GoldMine, 4, 4);

        GameMgr.Network.SendStructureBuildStart(NetType.NT_GAME, GoldMine, 10, 10, 0);

        Assert.False(Run(() => pc.Structures.FindAll(k => k.Tid == GoldMine).Count > 1, 2));
        Assert.Equal(0, GameMgr.Worker.GetAvailableWorkerCount(0));
    }

    [Fact]
    public void AnUpgrade_IsRefused_AboveTheHallLevel_OrWithoutItsMoney()
    {
        Structure mine = null;
        Pc pc = Village(p => mine = Add(p, GoldMine, 1, 4, 4));
        ulong[] money = (ulong[])pc.Money.Clone();

        GameMgr.Network.SendStructureUpgrade(NetType.NT_GAME, mine.Id);        // a level-2 mine needs a level-2 hall
        Assert.False(Run(() => StructureArea.Working(mine), 2));
        Assert.Equal(money, pc.Money);

        pc.Money[0] = 0;
        GameMgr.Network.SendStructureUpgrade(NetType.NT_GAME, pc.Structures[0].Id);
        Assert.False(Run(() => StructureArea.Working(pc.Structures[0]), 2));
        Assert.Equal(money[1], pc.Money[1]);
        Assert.Equal(1, Client(mine).m_Info._Lv);
    }

    [Fact]
    public void TheMoneyCap_IsTheHallsAndStoragesCapacity_OnBothSides_AsStoragesComeAndGo()
    {
        CashPerSecond();
        m_Server.World.ContentsOptions[StructureArea.DestroyOption] = 1;
        Pc pc = Village(p => p.Structures[0].Lv = 2);
        ulong[] hall = GameMgr.TableObjectLvStat.Get(pc.Structures[0].Tid + 2).MoneyCapacity.ToArray();
        Assert.Equal(hall, GameMgr.PcOwn.MaxMoney);                               // at login, from the level-2 hall

        Structure s = Build(pc, Storage, 4, 4);
        Client(s).DoBoost();
        Confirm();
        ulong[] both = hall.Zip(GameMgr.TableObjectLvStat.Get(Storage + 1).MoneyCapacity, (a, b) => a + b).ToArray();
        Assert.True(Run(() => s.Lv == 1 && GameMgr.PcOwn.MaxMoney.SequenceEqual(both), 5));
        Assert.Equal(both, pc.MoneyMax);

        Client(s).DoDelete();
        Confirm();
        Assert.True(Run(() => Client(s) == null && GameMgr.PcOwn.MaxMoney.SequenceEqual(hall)));
        Assert.Equal(hall, pc.MoneyMax);
    }

    [Fact]
    public void ABuildTheServerRefuses_IsTakenDown_AndTheMoneyReplyUndoesWhatTheClientTookAhead()
    {
        Pc pc = Village();
        lock (m_Server.World.Lock) pc.Money[0] = 0;        // a raid took the gold on the server meanwhile; the client still shows it
        int structures = GameMgr.PcOwn.DicStructure.Count;

        GameMgr.Build.SetLastBuiltPos(4, 4);
        GameMgr.Build.BuildReadyStructure(GoldMine);
        Assert.True(Run(() => GameMgr.Build.m_BuildingStructure != null));
        GameMgr.Build.CheckBuildStructure();

        Assert.True(Run(() => GameMgr.PcOwn.CurrentMoney[0] == 0 && GameMgr.PcOwn.CurrentMoney[1] == pc.Money[1]));   // the wood taken ahead is back
        Assert.Equal(structures, GameMgr.PcOwn.DicStructure.Count);
        Assert.DoesNotContain(pc.Structures, k => k.Tid == GoldMine);
    }
}
