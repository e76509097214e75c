// State and transition ids the creatures use with their FSMSystem. Each transition leads to the
// state of the same number (the battle "move" is following the target, state 3).

/// <summary>Worker and gatherable monster FSMs (CreatureWorker, CreatureMonster).</summary>
public static class e_FSMStateID
{
    public const int WorkerIdle = FSMState.StateTable.ST_IDLE;
    public const int WorkerMove = FSMState.StateTable.ST_MOVE;
    public const int WorkerBuild = FSMState.StateTable.ST_BUILD;
    public const int WorkerFighting = FSMState.StateTable.ST_FIGHTING;
    public const int WorkerDie = FSMState.StateTable.ST_DIE;
    /// <summary>The run-away state, which workers wander off in.</summary>
    public const int WorkerPatrol = FSMState.StateTable.ST_RUNAWAY;

    public const int GatherIdle = FSMState.StateTable.ST_IDLE;
    public const int GatherMove = FSMState.StateTable.ST_MOVE;
    public const int GatherDie = FSMState.StateTable.ST_DIE;
}

/// <summary>Inputs of the hero, boss and battle alarm FSMs; they match the battle transitions.</summary>
public static class FSMInput
{
    public const int STOP = FSMState.Transition.EM_TO_IDLE;
    public const int WALK = FSMState.Transition.EM_TO_WALK;
    public const int FOLLOW = FSMState.Transition.EM_TO_MOVE;
    public const int MOVE = FSMState.Transition.EM_TO_MOVE;
    public const int ATTACK = FSMState.Transition.EM_TO_ATTACK;
    public const int USE_SKILL = FSMState.Transition.EM_TO_SKILL;
    public const int DIE = FSMState.Transition.EM_TO_DIE;
}

/// <summary>States of the hero, boss and battle alarm FSMs (the ids FSMBattle* and FSMBoss* states take).</summary>
public static class StateID
{
    public const int Idle = FSMState.StateTable.ST_IDLE;
    public const int Walk = FSMState.StateTable.ST_MOVE;
    public const int Follow = FSMState.StateTable.ST_FOLLOW;
    public const int Move = FSMState.StateTable.ST_FOLLOW;
    public const int Attack = FSMState.StateTable.ST_ATTACK;
    public const int Skill = FSMState.StateTable.ST_SKILL;
    public const int Die = FSMState.StateTable.ST_DIE;
}

/// <summary>
/// States (and transitions of the same number) the creatures' own moves (CreatureBase) switch on: a move is the
/// battle follow, which takes the skill move on arrival. IDLE and HIT are ids of their own that no battle FSM
/// builds, so a unit waiting in the battle idle starts the move its idle state hands it.
/// </summary>
public static class FSMStateID
{
    public const int IDLE = 13;
    public const int MOVE = FSMState.StateTable.ST_FOLLOW;
    public const int ATTACK = FSMState.StateTable.ST_ATTACK;
    public const int DIE = FSMState.StateTable.ST_DIE;
    public const int HIT = 10;
}

/// <summary>States of the battle units as BattleMgr and the camps read them.</summary>
public static class CreatureState
{
    public const int Idle = FSMState.StateTable.ST_IDLE;
    public const int Wait = FSMState.StateTable.ST_IDLE;
    public const int Move = FSMState.StateTable.ST_FOLLOW;
    public const int Attack = FSMState.StateTable.ST_ATTACK;
}

/// <summary>The unit FSM ids under the names the skills use.</summary>
public static class BaseFSM
{
    public static class StateID
    {
        public const int Stand = FSMState.StateTable.ST_IDLE;
        public const int Die = FSMState.StateTable.ST_DIE;
        public const int Bunker = 20;
        public const int CrystalMove = 21;
    }

    public static class Transition
    {
        public const int Stop = FSMState.Transition.EM_TO_IDLE;
    }
}

/// <summary>The unit FSM ids under the names the hero camp uses.</summary>
public static class FSM
{
    public static class StateID
    {
        public const int Idle = FSMState.StateTable.ST_IDLE;
    }

    public static class TransitionID
    {
        public const int ToIdle = FSMState.Transition.EM_TO_IDLE;
    }
}
