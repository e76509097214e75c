// The Player in the village of a known PC, against the game server stand-in in-process (shared by the world tests).
using System;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

public abstract class WorldFixture : IDisposable
{
    protected readonly GameServer m_Server = new GameServer { Log = s => { if (Environment.GetEnvironmentVariable("SERVER_LOG") != null) Console.WriteLine(s); } };
    protected GamePlayer m_Player;

    protected WorldFixture() => PlayerLoop.Reset();

    public void Dispose()
    {
        m_Player?.Quit();
        m_Server.Stop();
        PlayerLoop.Reset();
    }

    protected bool Run(Func<bool> until, double seconds = 20) => m_Player.Run(until, seconds);

    /// <summary>A PC of another account (a battle target) with its hall.</summary>
    protected Pc OtherPc(string key, byte race, string name)
    {
        Account a = m_Server.World.GetOrCreateAccount(key, out _);
        return m_Server.World.CreatePc(a, race, name);
    }

    /// <summary>The sign-in account's PC (of race 1 unless told) with its hall and its one idle worker; <paramref name="setup"/> may add to it before login.</summary>
    protected Pc EnterVillage(Action<Pc> setup = null, byte race = 1)
    {
        Account a = m_Server.World.GetOrCreateAccount("member:" + StoveSDK.TestMemberNo, out _);
        a.Agreed = true;
        a.LastRace = race;
        Pc pc = m_Server.World.CreatePc(a, race, "Builder");
        setup?.Invoke(pc);
        m_Player = GamePlayer.Start(null, m_Server);
        Assert.True(Run(() => m_Player.InVillage, 60));
        return pc;
    }

    /// <summary>A label over the main screen shows the text: a money icon effect's tells its amount (IconEffectUI).</summary>
    protected bool Shown(string text) => Run(() => GameMgr.ProcGame.m_MainUI.GetComponentsInChildren<UILabel>(true).Any(l => l.text == text));

    /// <summary>The open message box.</summary>
    protected static MessageBox Box()
    {
        MessageBox box = (MessageBox)typeof(MessageMgr).GetField("m_MessageBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameMgr.Message);
        Assert.True(box != null, "no message box is open");
        return box;
    }

    /// <summary>The tap on the open message box's first (confirm) button, with the parameters the box hands its buttons.</summary>
    protected static void Confirm()
    {
        MessageBox box = Box();
        box.Callback_Button1_Click(box.m_Parameters);
    }

    /// <summary>The cash the open buy-resource box shows.</summary>
    protected static uint BoxCash()
    {
        MessageBox.CashParam param = typeof(MessageBox).GetField("m_MBParam", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Box()) as MessageBox.CashParam;
        Assert.True(param != null, "no buy-resource box is open");
        return param.CashAmount;
    }

    /// <summary>The touch on the structure, as ProcGame hands it to the selector, then a button of the select menu it shows.</summary>
    protected static void Touch(Structure s, string button)
    {
        Assert.True(GameMgr.PcOwn.GetStructure(s.Id, out StructureBase b));
        GameMgr.ObjectSelector.Select(b);
        StructureHUD hud = b.m_StructureHUD;
        GameObject menu = !b.m_bShowSelect_Boost ? hud.m_refStructureSelect_Normal
            : new[] { hud.m_refSelect_Boost_TwoBtn, hud.m_refSelect_Boost_ThreeBtn, hud.m_refSelect_Boost_FourBtn }.First(m => m.activeSelf);
        Transform btn = menu.transform.Find(button);
        Assert.True(btn.gameObject.activeSelf, button + " is not shown");
        EventDelegate.Execute(btn.GetComponent<UIButton>().onClick);
    }

    /// <summary>Fights the scouted battle as the user does (Attack; per unit slot, the first <paramref name="slots"/>: the slot, then a touch on the drop area; then <paramref name="fighting"/>, the user's moves during the fight); true when the hall falls in time.</summary>
    protected bool Fight(ushort hallId, BattleMgr.DropAreaType area = BattleMgr.DropAreaType.Left, double seconds = 60, Action fighting = null, int slots = int.MaxValue)
    {
        BattleUI ui = GameMgr.ProcGame.m_BattleUI;
        ui.Callback_Scout_Attack();
        if (GameMgr.ProcGame.m_eBattleType == BattleType.GuildRaid || GameMgr.ProcGame.m_eBattleType == BattleType.GuildWar) Confirm();   // the confirmation box's OK
        Assert.True(Run(() => GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Normal && GameMgr.Battle.IsPlayBattleState(), 30));
        Assert.True(ui.NormalUI.m_BattleTimer.activeInHierarchy && ui.NormalUI.m_Unit[0].activeInHierarchy, "the fight's battle screen (timer, unit bar) is not shown");
        Assert.True(GameMgr.PcOther.GetStructure(hallId, out StructureBase hall));
        BoxCollider box = area == BattleMgr.DropAreaType.Left ? GameMgr.Terrain.m_DropAreaLeftCollider
            : area == BattleMgr.DropAreaType.Right ? GameMgr.Terrain.m_DropAreaRightCollider : GameMgr.Terrain.m_DropAreaFrontCollider;
        Vector3 touch = box.bounds.center;                                   // where the touch's ray meets the area
        if (GameMgr.PcOwn.m_AtkHeroInfo?._IsDead == false)                    // a living attack hero first: its slot, a touch; it lands and fights
        {
            ui.Callback_HeroSelect();
            GameMgr.Battle.StartCoroutine(GameMgr.Battle.DropBattleCreature(touch, area));
            Assert.True(Run(() => GameMgr.Battle.m_BattleHero?.m_FSMSystem.CurrentStateID == StateID.Attack));
        }
        for (int slot = 0; slot < slots && slot < ui.NormalUI.m_Unit.Length && ui.NormalUI.m_Unit[slot].activeSelf; slot++)
        {
            ui.Callback_Unit(ui.NormalUI.m_Unit[slot]);
            Assert.True(ui.IsSelectDropUnit());
            GameMgr.Battle.StartCoroutine(GameMgr.Battle.DropBattleCreature(touch, area));   // as ProcGame hands a touch on a drop area
            Assert.True(Run(() => GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight));
        }
        fighting?.Invoke();
        return Run(() => hall.IsDie(), seconds);
    }

    protected static Structure Add(Pc pc, uint tid, byte lv, byte x, byte z)
    {
        Structure s = new Structure { Tid = tid, Lv = lv, Id = pc.NextStructureId++, X = x, Z = z };
        pc.Structures.Add(s);
        return s;
    }
}
