/*
 * Runs one gather action for a worker. Entering branches on the work's object. A structure makes
 * the worker face the target and work eight to eleven seconds with the first action animation; a
 * creature uses the first attack animation for 1.5 seconds. Act keeps the worker facing the target
 * until the time runs out. Reason then sends it to move, or to idle once no work is left, and
 * leaving restores the idle animation.
 */
using UnityEngine;

public class FSMWorkerGather : FSMGenericState<CreatureWorker>
{
    /// <summary>
    /// The state ID is given as the number 4.
    /// </summary>
    public FSMWorkerGather(ObjectBase objectBase) : base(objectBase)    { m_nStateID = 4; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        int nGatherParam = GlobalValue.AP_ACTION_01;
        // Expects m_WorkToDo and its object to be set. If the object is neither a structure nor a
        // creature, m_fStateTime stays 0 from the base reset, so the first Act ends the action.
        if ( m_ObjectBase.m_WorkToDo.ObjectBase.IsStructure() )
        {
            Vector3 vGatherPos = Vector3.zero;
            Vector3 vDest = (m_ObjectBase.m_GoTarget != null) ? m_ObjectBase.m_GoTarget.GetPos() : Vector3.zero;
            m_ObjectBase.m_vDirection = vDest - m_ObjectBase.m_Transform.localPosition;
            m_ObjectBase.m_vDirection.y = 0.0f;
            m_ObjectBase.m_vDirection.Normalize();

            m_fStateTime = Random.Range( 8.0f, 11.0f );
        }
        else if( m_ObjectBase.m_WorkToDo.ObjectBase.IsCreature() )    
        {
            nGatherParam = GlobalValue.AP_ATTACK_01;
            m_fStateTime = 1.5f;
        }

        m_ObjectBase.m_Animator.SetTrigger( nGatherParam );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
        m_ObjectBase.m_Animator.StopPlayback();
        m_ObjectBase.m_Animator.Play( GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01) );
        // Zeroing the animation length makes later states wait for a new one.
        m_ObjectBase.m_fCurAniLength  = 0.0f;
    }

    public override void Reason()
    {
        int nTrans = FSMState.s_NullTransition;
        if ( false == m_ObjectBase.HasWork() )              nTrans = TransitionTable.TR_IDLE;
        else if( m_bDoneAction == true )                    nTrans = TransitionTable.TR_MOVE;

        if( nTrans != FSMState.s_NullTransition )           SetTransition(nTrans);
    }

    public override void Act()
    {
        // 강제로 상대를 바라보게 한다.
        if( m_bDoneAction == true )     return;

        // Unity's object test skips a missing or destroyed target.
        if( m_ObjectBase.m_GoTarget )
        {
            m_ObjectBase.m_Transform.LookAt( m_ObjectBase.m_GoTarget.m_Transform );
        }

        m_fActTime += Time.deltaTime;
        if( m_fActTime > m_fStateTime )                 m_bDoneAction = true;
    }
}
