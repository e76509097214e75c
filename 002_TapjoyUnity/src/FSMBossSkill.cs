/*
 * Runs a boss skill. Entering looks up the skill and level tables and fires the skill's animation
 * trigger. Act counts time until the looping skill's affect time, or the animation length, is
 * reached. Reason then returns to idle, or goes to die whenever the boss is dead. Unlike
 * FSMBattleSkill, it does not turn the boss or choose attack afterwards.
 */
using UnityEngine;

public class FSMBossSkill : FSMGenericState<CreatureBoss>
{
    private TableSkillData       m_SkillData;
    private TableSkillValueData  m_SkillValueData;

    public FSMBossSkill(ObjectBase objectBase) : base(objectBase)       { m_nStateID = StateTable.ST_SKILL; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.m_bLoopAnimation = false;
        m_ObjectBase.m_fCurAniLength  = 0.0f;
        m_fStateTime = 1.0f;
        StartSkill();
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
        if( m_ObjectBase.IsDie() )              { SetTransition(TransitionTable.TR_DIE);    return; }

        if( m_bDoneAction == true )                                                         SetTransition(TransitionTable.TR_IDLE);
    }

    public override void Act()
    {
        // The zero length set on entry holds the timer until an animation length is known.
        if( m_ObjectBase.m_fCurAniLength <= 0.0f )  return;

        // Example: a looping skill with AffectTime 3 ends after three seconds, whatever the clip
        // length.
        float fActTime = m_ObjectBase.m_bLoopAnimation == true ? m_SkillValueData.AffectTime : m_ObjectBase.m_fCurAniLength;
        m_fActTime += Time.smoothDeltaTime;

        if( m_fActTime >= fActTime )                        m_bDoneAction = true;
    }

    void StartSkill()
    {
        uint nSkillTID = m_ObjectBase.m_UseSkillTID;
        SkillMgr.GetSkillTable( nSkillTID, m_ObjectBase.GetSkillLv(nSkillTID), ref this.m_SkillData, ref m_SkillValueData );
        // If either row is missing, no trigger fires.
        if( this.m_SkillData == null || this.m_SkillValueData == null )         return;

        // Unlike FSMBattleSkill, an AniID of 0 is still passed to AP_SKILLPARAM and triggered.
        int nAniParam = GlobalValue.AP_SKILLPARAM(m_SkillData.AniID);
        m_ObjectBase.m_Animator.SetTrigger( nAniParam );
    }
}
