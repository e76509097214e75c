/*
 * A mine that stays a solid structure until a battle reaches the fight state, then becomes a
 * trigger box sized by its range. When an enemy unit whose move type matches the skill's attack
 * mask enters, the mine records that unit as its target and starts a timer. After the table's
 * delay, it destroys itself through SetDead. Outside battle it only offers an info button, and for
 * enemy mines that info shows a damage value.
 */
using UnityEngine;

public class StructureMine : StructureBase
{
    // Explosion Mine.
    private bool m_bExplosion = false;
    private float m_ExplosionTimer = 0f;
    private float m_ExplosionDelayTime;
    

    // - public.
    // ----------------------------------------------------------------------------------------- //
    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew)) {
            return false;
        }

        m_eSelectMenuType = StructureBase.SelectMenuType.OneBtn; // infoBtn
        
        if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode)) {
                // In battle mode the collider starts solid, and Update turns it into a trigger
                // once fighting begins.
                m_Collider.isTrigger = false;
        }

        // The object's tag is changed to mark it as a mine.
        tag = "Tag_StructureMine";

        // The explosion delay is read once, from the AI table row.
        m_ExplosionDelayTime = m_TableObjectAI.DelayTime;

        return true;
    }

    protected override void InitSelectMenuEvent()
    {
        UIMgr.RegisterBtnEvent(this, "DoShowInfo", m_StructureHUD.m_refStructureSelect_Normal, "InfoBtn");
    }

    protected override void InitAdditionalObjectAttachFn()
    {
        m_fnCoAttach[(int)StructureBase.AdditionalObjectType.Destroyed] = AttachAdditionalObjectDestroyed;
    }

    public override void Update()
    {
        base.Update();

        bool bBattle = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode);

        // The switch to a trigger happens only once, because the isTrigger check fails afterwards.
        if (bBattle && GameMgr.Battle != null && GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight && !m_Collider.isTrigger) {
            m_Collider.isTrigger = true;

            // Range is in grid cells and is converted to world units. For example, range 2 with
            // cell size 10 gives a box 20 wide; an air mine's box is 20 high, otherwise 1.
            float range = m_StatPoint.GetMaxRange() * GameMgr.GameSetting.GridCellSize;
            m_Collider.size  = new Vector3(range, IsAirMineStructure() ? 20f : 1f, range);
        }

        if (m_bExplosion) {
            m_ExplosionTimer += Time.smoothDeltaTime;
            
            if (m_ExplosionTimer >= m_ExplosionDelayTime) {
                Explosion();
            }
        }
    }

    protected override void SetHUDOption()
    {
        if (m_Own) {
            // Owned mines show no option rows. Enemy mines show one damage row, using SAtk when
            // Atk is 0.
            m_bShowSelect_Option[0] = m_bShowSelect_Option[1] = false;
        } else {
            if(GameMgr.PcOther == null)
                return;

            m_bShowSelect_Option[0] = true;
            m_bShowSelect_Option[1] = false;

            int nAtkPoint = m_TableLvStat.Atk == 0 ? m_TableLvStat.SAtk : m_TableLvStat.Atk;

            m_StructureHUD.m_refStructureSelect_Option_Title[0].text = UIMgr.GetString("MSG_HUD_OPTION_TITLE_DAMAGE");
            m_StructureHUD.m_refStructureSelect_Option_Value[0].text = UIMgr.GetString("MSG_HUD_OPTION_VALUE", UIMgr.MakeCommaNum(nAtkPoint));
        }
    }

    protected override void OnTriggerEnter(Collider col)
    {
        if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode)) {
           return;
        }

        if (col.CompareTag("Tag_Gather")) {
            return;
        }

        ObjectBase attacker = col.gameObject.GetComponent<ObjectBase>();

        // The trigger is ignored for objects without an ObjectBase, for units on the same side,
        // and for units whose move type bit is not set in the skill's attack mask.
        if (attacker == null || m_Own == attacker.m_Own || !BitMask.IsSet((int)attacker.m_Table.MoveType, (int)m_TableSkill.MoveAttackType)) {
            return;
        }

        m_AttackGoTarget = attacker;

        m_bExplosion = true;
        // The timer starts with one frame's time. Update keeps adding until the delay is reached.
        m_ExplosionTimer += Time.smoothDeltaTime;
    }

    // Explosion. ------------------------------------------------ //
    private void Explosion()
    {
        m_bExplosion = false;
        m_ExplosionTimer = 0f;

        // SetDead is called at most once, even if the timer fires again.
        if (m_bCalledSetDeadFunc) {
            return;
        }

        SetDead(false);
    }
    // ------------------------------------------------------------ //

    public void ChangeBattleCollider(bool bBattle)
    {
        if (null == m_Collider) return;

        float range   = m_StatPoint.GetMaxRange();
        // The height of the original collider size is kept, and only X and Z take the range.
        Vector3 vSize = new Vector3(range, m_ColliderSize.y, range);

        m_Collider.size = bBattle ? vSize : m_ColliderSize;
    }
}
