/*
 * Controls the guild building: its select menu changes with guild membership, and its two actions
 * open the guild and army request UIs. In normal mode it places a guild army cooldown HUD and a
 * guild emblem HUD for the owner. In battle mode it polls twice a second for enemies within range.
 * On the first hit it spawns the defending guild army listed for the other player and fades them
 * in once all have loaded. m_bSummonArmy makes the summon happen once per structure, and
 * m_GuildArmy collects the creatures as their load callbacks arrive.
 */
using UnityEngine;
using System.Collections.Generic;


public class StructureGuild : StructureBase
{
    private Transform m_LookTargetTransform;

    public GameObject m_GuildArmyHUD;
    public UISprite m_GuildArmyCooltimeBar;
    public UILabel m_GuildArmyCooltimeLabel;

    public GameObject m_Guild_Emblem;

    /// <summary>
    /// Both flags start true so IsUpdateHUDPos asks for HUD placement before the first
    /// SelfUpdateHUD works out the real values.
    /// </summary>
    private bool m_bShowGuildArmyHUD = true;
    private bool m_bShowGuildEmblemHUD = true;
    public UISprite[] m_GuildEmblemSprites = new UISprite[3];

    private bool m_bSummonArmy = false;
    private float m_fCheckSummonTime = 0.0f;

    private float m_fAlphaTime = 0.0f;
    private bool m_bAlphaProcess = false;

    /// <summary>
    /// Filled by OnCreateDefGuildArmyLoadComplete; the fade starts only when its count equals the
    /// other player's guild army unit count.
    /// </summary>
    private List<CreatureAttacker> m_GuildArmy = new List<CreatureAttacker>();

    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (base.LoadComplete(info, table, bNew) == false)
            return false;

        CheckValidGuildArmyRequest();

        // Guild values are reset only for a real ID, not for a temporary one from building
        // placement.
        if (!GameMgr.Build.IsTempID(info._ID))
            GameMgr.Guild.InitValue();

        return true;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // The army HUD is a shared object from ProcGame and is only hidden; the emblem is the
        // structure's own and OnDestroy destroys it.
        UtilGameObject.SetActive(m_GuildArmyHUD, false);
        UtilGameObject.SetActive(m_Guild_Emblem, false);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (m_Guild_Emblem)
            GameObject.Destroy(m_Guild_Emblem);
    }

    public override void Update()
    {
        base.Update();

        if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
        {
            // Summon checks run every 0.5 s of smoothed time, not every frame.
            m_fCheckSummonTime += Time.smoothDeltaTime;
            if (m_fCheckSummonTime >= 0.5f)
            {
                m_fCheckSummonTime = 0.0f;
                CheckSummonArmy();
            }

            if (m_bSummonArmy && m_bAlphaProcess && 0 < m_GuildArmy.Count)
            {
                // The alpha comes from EaseAnimation.Linear on the elapsed fade time; once it
                // reaches 1 the fade stops and the last value is applied to every summoned
                // creature.
                float f = EaseAnimation.Linear(m_fAlphaTime, 0.0f, 1.0f, 0.7f);

                if (f >= 1.0f)
                    m_bAlphaProcess = false;

                for (int i = 0; i < m_GuildArmy.Count; ++i)
                    m_GuildArmy[i].SetAlpha(f);

                m_fAlphaTime += Time.smoothDeltaTime;
            }
        }
    }

    public override void Select()
    {
        // Refreshes the menu layout before the base select, since membership may have changed
        // since load.
        CheckValidGuildArmyRequest();

        base.Select();
    }

    protected override void InitHUD()
    {
        base.InitHUD();

        m_GuildArmyHUD = GameMgr.ProcGame.m_Structure_Guild_Army;
        m_GuildArmyCooltimeBar = m_GuildArmyHUD.transform.Find("CooltimeBG/Cooltime").GetComponent<UISprite>();
        m_GuildArmyCooltimeLabel = m_GuildArmyHUD.transform.Find("CooltimeBG/Cooltime/Time").GetComponent<UILabel>();

        GameMgr.UI.InitFrames(ref m_Guild_Emblem, GameMgr.ProcGame.m_Structure_Guild_Emblem, GameMgr.ProcGame.m_HUDRoot, false, true);

        // Walks the emblem enum from Border up to index 2, finds each child by the enum name and
        // stores its sprite in the three-slot array.
        for (GlobalType.GuildEmblemType ce = GlobalType.GuildEmblemType.Border; (int)ce < 3; ++ce)
        {
            GameObject obj = m_Guild_Emblem.transform.Find(string.Format("{0}", ce.ToString())).gameObject;
            obj.SetActive(true);
            m_GuildEmblemSprites[(int)ce] = obj.GetComponent<UISprite>();
        }
    }

    protected override bool IsUpdateHUDPos()
    {
        if (base.IsUpdateHUDPos())
            return true;

        return m_bShowGuildArmyHUD || m_bShowGuildEmblemHUD;
    }

    protected override void UpdateHUD()
    {
        base.UpdateHUD();

        SelfUpdateHUD();
    }

    private void SelfUpdateHUD()
    {
        // The army HUD shows only for the owner's guild member while a request cooldown is
        // running, in normal mode and not while building.
        m_bShowGuildArmyHUD = m_Own
                            && GameMgr.Guild.IsGuildMember()
                            && GameMgr.Guild.ReqArmyRemainTime > 0
                            && GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode)
                            && !IsBuilding();
        if (m_StructureHUD != null && (null != m_GuildArmyHUD))
        {
            if (m_bShowGuildArmyHUD)
            {
                SetHUDTransform(m_GuildArmyHUD.transform, GameMgr.GameSetting.HUDNamePos, false, true, -60.0f * m_HUDScale.y);

                // Fill is the elapsed part of the cooldown: ArmyCoolTime 600 with 150 s left gives
                // (600 - 150) / 600 = 0.75; a zero cooldown gives 0.
                m_GuildArmyCooltimeBar.fillAmount = GameMgr.Guild.ArmyCoolTime > 0f ? (float)(GameMgr.Guild.ArmyCoolTime - GameMgr.Guild.ReqArmyRemainTime) / (float)GameMgr.Guild.ArmyCoolTime : 0f;
                m_GuildArmyCooltimeLabel.text = UIMgr.SecToTimeText(GameMgr.Guild.ReqArmyRemainTime);
            }

            UtilGameObject.SetActive(m_GuildArmyHUD, m_bShowGuildArmyHUD);
        }

        m_bShowGuildEmblemHUD = m_Own
                              && GameMgr.Guild.IsGuildMember()
                              && GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode);
        if (m_Guild_Emblem)
            UtilGameObject.SetActive(m_Guild_Emblem, m_bShowGuildEmblemHUD);

        if (m_bShowGuildEmblemHUD)
        {
            // The emblem sprites are refreshed from the player's guild info on every HUD update
            // while shown.
            GameMgr.Guild.SetGuildEmblem(((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._Emblem, m_GuildEmblemSprites);

            SetHUDTransform(m_Guild_Emblem.transform, GameMgr.GameSetting.HUDNamePos, true, false, -60.0f * m_HUDMenuScale.y);
        }
    }

    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true);
        UIMgr.RegisterBtnEvent(this, "DoAction2", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn2", true);

        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refSelect_Boost_FourBtn, "ActionBtn", true);
        UIMgr.RegisterBtnEvent(this, "DoAction2", m_StructureHUD.m_refSelect_Boost_FourBtn, "ActionBtn2", true);
    }

    public override void DoAction()
    {
        base.DoAction();

        GameMgr.UI.Open("UIGuild");
    }

    public override void DoAction2()
    {
        base.DoAction2();

        GameMgr.UI.Open("UIGuildRequestArmy");
    }

    private void CheckSummonArmy()
    {
        // Runs once: after a summon, or once the structure has died, nothing more happens.
        if (m_bSummonArmy || IsDie())
            return;

        List<GuildTowerUnit> battleTargetGuildArmy = GameMgr.PcOther.BattleTargetGuildArmy;
        if (battleTargetGuildArmy == null || battleTargetGuildArmy.Count == 0)
            return;

        // Only enemies inside the structure's max stat range count; the first one found becomes
        // the direction the summoned units face.
        List<ObjectBase> hostileTargets = GameMgr.Pc.FindCreatureRadius(true, m_Transform.localPosition, m_StatPoint.GetMaxRange());
        if(hostileTargets.Count > 0)
        {
            m_LookTargetTransform = hostileTargets[0].m_Transform;
            SummonDefenseArmy();
            m_bSummonArmy = true;
        }
    }

    public void SummonDefenseArmy()
    {
        List<GuildTowerUnit> battleTargetGuildArmy = GameMgr.PcOther.BattleTargetGuildArmy;

        for (int i = 0; i < battleTargetGuildArmy.Count; ++i)
        {
            for (int j = 0; j < battleTargetGuildArmy[i]._Cnt; ++j)
            {
                CreatureInfo info = new CreatureInfo();
                // IDs are 45000 plus 100 per unit group plus the index in the group, e.g. group 1,
                // unit 2 gives 45102; a group with 100 or more units would overlap the next
                // group's IDs.
                info._ID = (ushort)(45000 + i * 100 + j);
                info._TID = battleTargetGuildArmy[i]._Tid;
                info._Lv = battleTargetGuildArmy[i]._Lv;

                Vector3 pos = GetRandEdgePos(false);
                info._PosX = pos.x;
                info._PosY = 0f;
                info._PosZ = pos.z;

                info._MasterID = GameMgr.PcOther.PcNo;

                GameMgr.PcOther.CreateCreature(info, OnCreateDefGuildArmyLoadComplete);
            }
        }
    }

    public void OnCreateDefGuildArmyLoadComplete(GameObject gameObject)
    {
        CreatureAttacker creature = gameObject.GetComponent<CreatureAttacker>();
        // Starts fully transparent so the Update fade can bring the whole army in together.
        creature.SetAlpha(0f);

        if (m_LookTargetTransform)
            creature.m_Transform.LookAt(m_LookTargetTransform);

        BattleCreature battle = new BattleCreature();
        battle.m_GroupIndex = 8;
        GameMgr.Battle.AddBattleCreature(creature, battle);

        creature.InitBattleModeSettings(creature.GetPos(), creature.m_Info._Lv);

        m_GuildArmy.Add(creature);

        // The fade starts only after the last expected unit has loaded.
        if(GameMgr.PcOther.GuildArmyUnitCount == m_GuildArmy.Count)
        {
            m_bAlphaProcess = true;
        }
    }

    private void CheckValidGuildArmyRequest()
    {
        // Non-members get the three-button menu with just the guild action; members get four
        // buttons with the army request as the second action.
        if (!GameMgr.Guild.IsGuildMember())
        {
            m_eSelectMenuType = StructureBase.SelectMenuType.ThreeBtn;
            m_eActionType = StructureBase.ActionType.Guild;
            m_eActionType2 = StructureBase.ActionType.None;
        }
        else
        {
            m_eSelectMenuType = StructureBase.SelectMenuType.FourBtn;
            m_eActionType = StructureBase.ActionType.Guild;
            m_eActionType2 = StructureBase.ActionType.Train;
        }
    }
}
