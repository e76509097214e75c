/*
 * Drives a creature through one skill use. Entering looks up the skill's table rows for the
 * creature's current skill TID and level, then fires the skill's animation trigger. Act counts
 * time until the animation, or the skill's effect time, has run out, and keeps the creature turned
 * toward the skill's target. Reason then sends it to attack, idle or die. Entry resets
 * m_fCurAniLength to zero, and Act does nothing until that length becomes positive.
 */
using UnityEngine;

public class FSMBattleSkill : FSMGenericState<CreatureBase>
{
    /// <summary>
    /// Filled by SkillMgr.GetSkillTable in StartSkill; its partner m_SkillValueData supplies
    /// AffectTime when the animation loops.
    /// </summary>
    private TableSkillData       m_SkillData;
    private TableSkillValueData  m_SkillValueData;

    public FSMBattleSkill(ObjectBase objectBase) : base(objectBase)   { m_nStateID = StateTable.ST_SKILL; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // Both are reset before StartSkill, so Act waits for a fresh animation length; the loop
        // flag decides which duration Act compares against.
        m_ObjectBase.m_bLoopAnimation = false;
        m_ObjectBase.m_fCurAniLength  = 0.0f;
        StartSkill();
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        m_ObjectBase.ClearCurPlayObjectEffect();
    }

    public override void Reason()
    {
        // The death check runs first, so it wins over every other transition.
        if( m_ObjectBase.IsDie() )              { SetTransition(TransitionTable.TR_DIE);    return; }

        if( m_bDoneAction == true )
        {
            // Once the action ends, a still-valid target inside attack range leads to attack; an
            // out-of-range or invalid target leads to idle.
            if( m_ObjectBase.IsCheckGoTarget() == true )
            {
                Vector3 vDist;
                if( m_ObjectBase.CheckAttackRange( m_ObjectBase.m_GoTarget, out vDist ) == true )      { SetTransition(TransitionTable.TR_ATTACK); }
                else                                                                                    { SetTransition(TransitionTable.TR_IDLE);   }
            }
            else                                                                                        { SetTransition(TransitionTable.TR_IDLE);   }
        }
    }

    public override void Act()
    {
        if( m_ObjectBase.m_fCurAniLength <= 0.0f )  return;

        // Looping skills last AffectTime from the value table, and one-shot skills last the
        // current animation length. Example: a 1.2 s clip with no loop ends once m_fActTime
        // reaches 1.2.
        float fActTime = m_ObjectBase.m_bLoopAnimation == true ? m_SkillValueData.AffectTime : m_ObjectBase.m_fCurAniLength;
        m_fActTime += Time.smoothDeltaTime;

        if( m_fActTime >= fActTime )                        m_bDoneAction = true;

        // Faces the target creature if there is one, else the stored use position; zeroing y keeps
        // the facing on the ground plane.
        Vector3 vDist = m_ObjectBase.m_SkillUseTarget != null ? m_ObjectBase.m_SkillUseTarget.m_Transform.localPosition : m_ObjectBase.m_SkillUsePos;

        m_ObjectBase.m_vDirection  = vDist - m_ObjectBase.m_Transform.localPosition;
        m_ObjectBase.m_vDirection.y = 0.0f;
        m_ObjectBase.m_vDirection.Normalize();
    }

    void StartSkill()
    {
        uint nSkillTID = m_ObjectBase.m_UseSkillTID;
        SkillMgr.GetSkillTable( nSkillTID, m_ObjectBase.GetSkillLv(nSkillTID), ref this.m_SkillData, ref m_SkillValueData );
        // If either row is missing, no trigger fires. An AniID of 0 also skips the trigger below.
        if( this.m_SkillData == null || this.m_SkillValueData == null )         return;

        if( m_SkillData.AniID != 0 )
        {
            int nAniParam = GlobalValue.AP_SKILLPARAM(m_SkillData.AniID);
            m_ObjectBase.m_Animator.SetTrigger( nAniParam );
        }
    }
}
