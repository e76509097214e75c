// An object's finite state machine: its states and the current one.
using System.Collections.Generic;

public class FSMSystem
{
    List<FSMState> m_States = new List<FSMState>();
    FSMState m_CurrentState;

    public int CurrentStateID
    {
        get { return m_CurrentState == null ? FSMState.s_NullTransition : m_CurrentState.ID; }
    }

    public FSMState CurrentState
    {
        get { return m_CurrentState; }
    }

    /// <summary>Adds a state; the first one added becomes current (entered). A state id added twice is ignored.</summary>
    public void AddState(FSMState state)
    {
        if (state == null || m_States.Exists(s => s.ID == state.ID))
        {
            return;
        }
        m_States.Add(state);
        if (m_CurrentState == null)
        {
            m_CurrentState = state;
            state.DoBeforeEntering();
        }
    }

    /// <summary>Removes the state with this id, unless it is the current one.</summary>
    public void DeleteState(int stateID)
    {
        if (m_CurrentState != null && m_CurrentState.ID == stateID)
        {
            return;
        }
        m_States.RemoveAll(s => s.ID == stateID);
    }

    /// <summary>
    /// Follows the transition from the current state: leaves it and enters the state it leads to.
    /// A transition the current state does not have changes nothing, but death (the die state's id, as CreatureBase.SetDead
    /// and the states' TR_DIE give it) leads from every state to the die state, which the hero's and boss's states don't list.
    /// </summary>
    public void PerformTransition(int transition)
    {
        if (m_CurrentState == null || transition == FSMState.s_NullTransition)
        {
            return;
        }
        int id = m_CurrentState.GetOutputState(transition);
        if (id == FSMState.s_NullTransition && transition == FSMState.StateTable.ST_DIE && m_CurrentState.ID != transition) id = transition;
        if (id == FSMState.s_NullTransition)
        {
            return;
        }
        FSMState next = m_States.Find(s => s.ID == id);
        if (next == null)
        {
            return;
        }
        m_CurrentState.DoBeforeLeaving();
        m_CurrentState = next;
        m_CurrentState.DoBeforeEntering();
    }

    /// <summary>One frame: the current state decides, then (if still current) does its work.</summary>
    public void Update()
    {
        if (m_CurrentState == null)
        {
            return;
        }
        FSMState state = m_CurrentState;
        state.Reason();
        if (m_CurrentState == state)
        {
            state.Act();
        }
    }
}
