/*
 * Base for the creature states. It keeps the owner cast to T, the timers the subclasses read, and
 * the done flag that Act sets. Every entry resets all of them, and SetTransition is routed to the
 * owner's FSM system.
 */
using UnityEngine;

public abstract class FSMGenericState<T> : FSMState where T:ObjectBase
{
    /// <summary>
    /// Null when the owner is not a T.
    /// </summary>
    protected T                 m_ObjectBase;

    protected float             m_fStateTime;           // T 상태에 유지된 시간
    protected float             m_fUpdateTime;          // T 상태가 유지되는 시간
    protected float             m_fActTime;             // T 상태에서 수행되어지는 Action 시간
    protected bool              m_bDoneAction;          // Act()에서 결정되어진다.
    protected readonly float    m_fUpdateLimitTime = 0.5f;

    public                      FSMGenericState(ObjectBase owner) { m_ObjectBase = owner as T; }

    public override void DoBeforeEntering()
    {
        // Subclasses call this first, then set their own timers.
        m_fStateTime    = 0.0f;
        m_fUpdateTime   = 0.0f;
        m_fActTime      = 0.0f;
        m_bDoneAction   = false;
    }

    public override void DoBeforeLeaving()  {}

    protected void SetTransition(int nTransition)
    {
        // Unity's object test skips the call when the owner is null or destroyed.
        if( m_ObjectBase )    m_ObjectBase.m_FSMSystem.PerformTransition( nTransition );
    }
}
