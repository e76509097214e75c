/*
 * Runs one basic attack for a boss. Entering picks one of two attack animations at random, sets
 * the animator speed from stats for that attack, faces the current target and records it as the
 * attack target. Act marks the action done once the animation length has passed. Reason then
 * returns to idle, or does so earlier if the target is no longer valid or an attack debuff
 * applies.
 */
using UnityEngine;

public class FSMBossAttack : FSMGenericState<CreatureBoss>
{
    public FSMBossAttack(ObjectBase objectBase) : base(objectBase)      { m_nStateID = StateTable.ST_ATTACK; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        // Integer Random.Range excludes the upper bound, so the index is 0 or 1 and the trigger is
        // Attack_01 or Attack_02.
        int nAttackIndex = Random.Range( 0, 2 );
        m_ObjectBase.m_Animator.SetTrigger( string.Format( "Attack_0{0}", (nAttackIndex + 1) ) );
        m_fStateTime = m_ObjectBase.m_StatPoint.GetAS();
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetAttackAniSpeed( m_ObjectBase.m_TableSkill, nAttackIndex );
        // Expects m_GoTarget to be set on entry; the direction is flattened to the ground plane.
        m_ObjectBase.m_vDirection = m_ObjectBase.m_GoTarget.m_Transform.localPosition - m_ObjectBase.m_Transform.localPosition;
        m_ObjectBase.m_vDirection.y = 0.0f;
        m_ObjectBase.m_vDirection.Normalize();
        m_ObjectBase.m_AttackGoTarget = m_ObjectBase.m_GoTarget;
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        // The target is cleared on exit, so FSMBossIdle must find or hold a valid target before
        // attacking again.
        m_ObjectBase.m_GoTarget = null;
    }

    public override void Reason()
    {
        if( m_ObjectBase.IsDie() )  { SetTransition(TransitionTable.TR_DIE);    return; }

        if( m_ObjectBase.IsCheckGoTarget() == false || m_bDoneAction == true || m_ObjectBase.IsAttackDebuffState() == true )  SetTransition(TransitionTable.TR_IDLE);
    }

    public override void Act()
    {
        if( m_ObjectBase.m_fCurAniLength <= 0.0f )  return;

        m_fActTime += Time.deltaTime;
        if( m_fActTime >= m_ObjectBase.m_fCurAniLength )                       m_bDoneAction = true;
    }
}
