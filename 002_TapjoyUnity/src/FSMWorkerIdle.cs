/*
 * Holds a worker idle for a short wait, then decides where it goes next. The wait is 2.5 s with
 * work and a target, and 1.5 s with work alone. Without work but with a target, it is a random 1.5
 * to 2.5 s and the target is cleared. Other players' workers fight during a battle. Own workers
 * take transition 9 when running away, move when work is assigned, or show info when selected with
 * no work. Otherwise the end of the wait leads to move.
 */
using UnityEngine;

public class FSMWorkerIdle : FSMGenericState<CreatureWorker>
{
    public FSMWorkerIdle(ObjectBase objectBase) : base(objectBase)  { m_nStateID = StateTable.ST_IDLE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.m_NavMeshCheckTimer = 0.0f;
        m_ObjectBase.m_Animator.Play( GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01) );
        if( m_ObjectBase.m_CarryResource )  m_ObjectBase.m_CarryResource.SetActive( false );

        if( m_ObjectBase.HasWork() )
        {
            if( m_ObjectBase.m_GoTarget )       m_fStateTime = 2.5f;
            else                                m_fStateTime = 1.5f;
        }
        else
        {
            // With no work and no target the wait stays at 0, so the first Act ends it and Reason
            // picks move.
            if( m_ObjectBase.m_GoTarget )
            {
                m_fStateTime = Random.Range( 1.5f, 2.5f );
                m_ObjectBase.m_GoTarget = null;
            }
        }
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        // Cleared on exit, so each assignment is acted on once.
        m_ObjectBase.m_bAssignedWork = false;
    }

    public override void Reason()
    {
        int nTrans = FSMState.s_NullTransition;

        if( false == m_ObjectBase.m_Own )
        {
            if ( null != GameMgr.Battle && GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight )
            {
                nTrans = TransitionTable.TR_FIGHTING;
            }
        }
        else
        {
            if ( m_ObjectBase.m_bRunAway )                              nTrans = 9;
            else if ( m_ObjectBase.m_bAssignedWork )                    nTrans = TransitionTable.TR_MOVE;
            else if( m_ObjectBase.m_bSelected && !m_ObjectBase.HasWork() )  nTrans = TransitionTable.TR_INFO;
        }

        // The timer applies only when no other transition was chosen.
        if( m_bDoneAction == true && nTrans == FSMState.s_NullTransition )    nTrans = TransitionTable.TR_MOVE;

        if( nTrans != FSMState.s_NullTransition )           SetTransition(nTrans);
    }

    public override void Act()
    {
        if( m_bDoneAction == true )     return;

        m_fActTime += Time.deltaTime;
        if( m_fActTime > m_fStateTime )                     m_bDoneAction = true;
    }
}
