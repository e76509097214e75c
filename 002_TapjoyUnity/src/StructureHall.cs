/*
 * Handles the hall structure: on load it recounts structures, and for the owner it refreshes the
 * upgrade state of the barrack, race skill, hero and global buff structures. It also queues the
 * hall-level tutorial check and reopens the occupation cloud if that UI is open. It also derives a
 * gate position from its collider. Its action opens the layout UI, and only once a layout is
 * active.
 */
using UnityEngine;


using GlobalType = TableManager.GlobalType;

public class StructureHall : StructureBase
{
    public Vector3 m_GatePos = Vector3.zero;

    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (base.LoadComplete(info, table, bNew) == false)
            return false;

        // Structure counts are rebuilt for every hall, not just the owner's.
        GameMgr.PcOwn.InitStructureCount();

        if (m_Own)
        {
            UseStructureLayout();

            StructureBarrack barrack = GameMgr.PcOwn.GetBarrackStructure();
            // Each dependent structure is checked only if it exists.
            if (barrack)
                barrack.CheckUpgradable();

            StructureRaceSkill raceSkill = GameMgr.PcOwn.GetRaceSkillStructure();
            if (raceSkill)
                raceSkill.CheckUpgradable();

            StructureHero hero = GameMgr.PcOwn.GetHeroStructure();
            if (hero)
                hero.CheckUpgradable();

            StructureGlobalBuff structureGlobalBuff = GameMgr.PcOwn.GetGBStructure();
            if (structureGlobalBuff)
                structureGlobalBuff.CheckUpgradable();

            // The tutorial check is queued only for a hall on the map, not a 3D UI copy, and not
            // while a tutorial is playing.
            if (!m_b3DUIObject && !GameMgr.Tutorial.IsPlayTutorial())
            {
                GameMgr.Tutorial.ReserveTutorialCheck(TutorialMgr.TutorialType.HallLevel, info._Lv);
            }

            BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
            if (battleOccupationUI && battleOccupationUI.IsOpen())
                battleOccupationUI.OpenCloud(GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall), true);
        }

        if (m_Collider)
        {
            Bounds bounds = m_Collider.bounds;
            Vector3 minVec = bounds.min;
            Vector3 maxVec = new Vector3(bounds.max.x, minVec.y, minVec.z);

            // Gate is the middle of the collider's bottom edge along x at the minimum z; bounds
            // min (0,0,0), max (4,2,6) give (2,0,0).
            m_GatePos = (minVec + maxVec) * 0.5f;
        }

        return true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }


    public override void Update()
    {
        base.Update();
    }

    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true);

        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "ActionBtn", true);
        UIMgr.RegisterBtnEvent(this, "DoCancel", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "CancelBtn", true);
    }

    public override void DoAction()
    {
        // Does nothing until a layout index is active.
        if (GameMgr.PcOwn.m_ActivatedLayoutIndex < 0) return;

        base.DoAction();

        GameMgr.PcOwn.UpdateStructureLayout();

        GameMgr.UI.Open("UILayout");
    }

    public void UseStructureLayout()
    {
        byte level = m_StructureInfo._Lv;

        // The three-button menu with the basic action is set only when layouts are usable at this
        // hall level; otherwise the menu type is not changed.
        if (GameMgr.PcOwn.UsableLayoutCount(level, 2))
        {
            m_eSelectMenuType = StructureBase.SelectMenuType.ThreeBtn;
            m_eActionType = StructureBase.ActionType.BasicAction;
        }
    }
}
