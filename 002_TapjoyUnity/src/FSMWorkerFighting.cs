/*
 * Plays a worker's second action animation once while it faces the main camera. It returns to idle
 * after the animation length and clears its selected flag on exit.
 */
using UnityEngine;

public class FSMWorkerFighting : FSMGenericState<CreatureWorker>
{
    public FSMWorkerFighting(ObjectBase objectBase) : base(objectBase)  { m_nStateID = StateTable.ST_FIGHTING; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        m_ObjectBase.m_fCurAniLength  = 0.0f;
        // Camera.main must exist; the worker turns toward the camera, not toward any target.
        m_ObjectBase.m_Transform.LookAt( Camera.main.transform );
        m_ObjectBase.m_Animator.SetTrigger( GlobalValue.AP_ACTION_02 );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        m_ObjectBase.m_bSelected = false;;
    }

    public override void Reason()
    {
        if( m_bDoneAction == true )     SetTransition(TransitionTable.TR_IDLE);
    }

    public override void Act()
    {
        // Waits for an animation length to be set after the zero reset on entry.
        if( m_ObjectBase.m_fCurAniLength <= 0.0f )  return;
        if( m_bDoneAction == true )                 return;

        m_fActTime += Time.deltaTime;
        if( m_fActTime > m_ObjectBase.m_fCurAniLength )                        m_bDoneAction = true;
    }
}
