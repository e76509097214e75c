/*
 * Keeps a worker building. It faces the target, triggers the first action animation and works for
 * a random eight to eleven seconds. Reason then sends it to move, sooner if the target has moved,
 * or to idle as soon as it has no work.
 */
using UnityEngine;

public class FSMWorkerBuild : FSMGenericState<CreatureWorker>
{
    public FSMWorkerBuild(ObjectBase objectBase) : base(objectBase)     { m_nStateID = StateTable.ST_BUILD; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.m_fCurAniLength  = 0.0f;

        // Without a target, the worker faces the world origin.
        Vector3 vDest = (m_ObjectBase.m_GoTarget != null) ? m_ObjectBase.m_GoTarget.GetPos() : Vector3.zero;
        m_ObjectBase.m_vDirection = vDest - m_ObjectBase.m_Transform.localPosition;
        m_ObjectBase.m_vDirection.y = 0.0f;
        m_ObjectBase.m_vDirection.Normalize();
        m_ObjectBase.m_Animator.SetTrigger( GlobalValue.AP_ACTION_01 );

        m_fStateTime = Random.Range( 8.0f, 11.0f );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
        m_ObjectBase.m_Animator.Play( GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01) );
    }

    public override void Reason()
    {
        int nTrans = FSMState.s_NullTransition;
        // Losing the work takes priority over both the timer and a moved target.
        if ( false == m_ObjectBase.HasWork() )              nTrans = TransitionTable.TR_IDLE;
        else if( m_bDoneAction == true || true == m_ObjectBase.m_bTargetMoved )     nTrans = TransitionTable.TR_MOVE;

        if( nTrans != FSMState.s_NullTransition )           SetTransition(nTrans);
    }

    public override void Act()
    {
        if( m_bDoneAction == true )     return;

        m_fActTime += Time.deltaTime;
        // Strictly greater, so the action ends on the first frame past the drawn time.
        if( m_fActTime > m_fStateTime )                    m_bDoneAction = true;
    }
}
