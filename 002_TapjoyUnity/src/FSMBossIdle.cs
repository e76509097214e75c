/*
 * Keeps a boss idle until it has a target. An existing valid target goes straight to attack.
 * Otherwise Reason asks for a random attackable object within the boss's maximum range, stores any
 * one found as the target and switches to attack.
 */
using UnityEngine;

public class FSMBossIdle : FSMGenericState<CreatureBoss>
{
    private bool m_bCanUseSkill;

    public FSMBossIdle(ObjectBase objectBase) : base(objectBase) { m_nStateID = StateTable.ST_IDLE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_bCanUseSkill = false;
        m_ObjectBase.m_Animator.Play( GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01) );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
        if( m_ObjectBase.IsDie() )              { SetTransition(TransitionTable.TR_DIE);        return; }

        // An existing valid target skips the search for a new one.
        if( m_ObjectBase.IsCheckGoTarget() == true )                                    { SetTransition(TransitionTable.TR_ATTACK);        return; }

        // A null result keeps the boss idle, and the search repeats on the next Reason.
        ObjectBase obAttack = GameMgr.Pc.FindRandAttackObject( m_ObjectBase, m_ObjectBase.m_Transform.localPosition, m_ObjectBase.m_StatPoint.GetMaxRange() );
        if( null != obAttack )
        {
            m_ObjectBase.m_GoTarget = obAttack;
            SetTransition(TransitionTable.TR_ATTACK);
        }
    }

    public override void Act()
    {
    }
}
