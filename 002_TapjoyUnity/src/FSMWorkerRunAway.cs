/*
 * Moves a worker to the point RunAway fills in, with the run animation playing. When the path
 * completes it sends the worker to the die state; leaving stops the move and restores the
 * animation speed.
 */
using UnityEngine;

public class FSMWorkerRunAway : FSMGenericState<CreatureWorker>
{
    public FSMWorkerRunAway(ObjectBase objectBase) : base(objectBase)   { m_nStateID = StateTable.ST_RUNAWAY; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        
        m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, 1.0f );
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetMoveAniSpeed( m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale );
        
        Vector3 vMovePos = Vector3.zero;
        m_ObjectBase.RunAway( ref vMovePos );
        m_ObjectBase.StartMove( vMovePos );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
        m_ObjectBase.StopMove();
        m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, -1.0f );
        m_ObjectBase.m_Animator.speed = 1.0f;
    }

    public override void Reason()
    {
        // Reaching the run-away point ends in TR_DIE rather than idle.
        if( m_bDoneAction == true )                 SetTransition(TransitionTable.TR_DIE);
    }

    public override void Act()
    {
        if( m_bDoneAction == true )     return;

        // Latched: once the flag is true, Act stops polling PathComplete.
        m_bDoneAction =  m_ObjectBase.PathComplete();
    }
}
