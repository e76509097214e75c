// One state of an object's finite state machine: its id, its transitions and its per-frame work.
using System.Collections.Generic;

/// <summary>
/// A state maps transition ids to the ids of the states they lead to. Reason picks a transition,
/// Act does the state's work; the FSMSystem calls DoBeforeLeaving and DoBeforeEntering on a change.
/// </summary>
public abstract class FSMState
{
    /// <summary>No transition.</summary>
    public const int s_NullTransition = 0;

    /// <summary>Ids of the structure states.</summary>
    public enum eID
    {
        Defence = 11,
        Build_Completed = 12,
    }

    /// <summary>Ids of the structure states as the tower and idle states name them.</summary>
    public static class State
    {
        public const int Idle = 1;
        public const int Dead = 8;
        public const int Tower = (int)eID.Defence;
    }

    /// <summary>State ids of the unit FSMs (workers, gatherable monsters, bosses, battle units).</summary>
    public static class StateTable
    {
        public const int ST_IDLE = 1;
        public const int ST_MOVE = 2;
        public const int ST_FOLLOW = 3;
        public const int ST_ATTACK = 4;
        public const int ST_SKILL = 5;
        public const int ST_BUILD = 6;
        public const int ST_FIGHTING = 7;
        public const int ST_DIE = 8;
        public const int ST_RUNAWAY = 9;
    }

    /// <summary>Transitions of the unit FSMs; each leads to the state of the same number.</summary>
    public static class TransitionTable
    {
        public const int TR_IDLE = 1;
        public const int TR_MOVE = 2;
        public const int TR_ATTACK = 4;
        public const int TR_GATHER = 4;
        public const int TR_BUILD = 6;
        public const int TR_FIGHTING = 7;
        public const int TR_DIE = 8;
        public const int TR_INFO = 10;
    }

    /// <summary>Transitions of the battle states (FSMBattle*): to move means to follow the target.</summary>
    public static class Transition
    {
        public const int EM_TO_IDLE = 1;
        public const int EM_TO_WALK = 2;
        public const int EM_TO_MOVE = 3;
        public const int EM_TO_ATTACK = 4;
        public const int EM_TO_SKILL = 5;
        public const int EM_TO_DIE = 6;
    }

    protected int m_nStateID;
    Dictionary<int, int> m_Transitions = new Dictionary<int, int>();

    public int ID
    {
        get { return m_nStateID; }
    }

    protected void SetStateID(int id)
    {
        m_nStateID = id;
    }

    /// <summary>Adds transition -> state; a transition already set, or the null one, is ignored.</summary>
    public void AddTransition(int transition, int stateID)
    {
        if (transition == s_NullTransition || m_Transitions.ContainsKey(transition))
        {
            return;
        }
        m_Transitions.Add(transition, stateID);
    }

    /// <summary>The state the transition leads to, or s_NullTransition when this state has no such transition.</summary>
    public int GetOutputState(int transition)
    {
        int stateID;
        return m_Transitions.TryGetValue(transition, out stateID) ? stateID : s_NullTransition;
    }

    public virtual void DoBeforeEntering() { }
    public virtual void DoBeforeLeaving() { }

    /// <summary>Decides whether to change state (SetTransition).</summary>
    public virtual void Reason() { }

    /// <summary>The state's work for this frame.</summary>
    public virtual void Act() { }
}
