/*
 * Walks a worker to the point DecideTargetPosition picks, then chooses what follows by ownership.
 * Own workers fight during a battle and restart the move when work is assigned. On arrival they
 * switch to build, gather or idle by the kind of work, or to idle when they have none. Before
 * arrival, a moved target restarts the move and a selected worker without work shows info. Other
 * players' workers leave only for fighting or, on arrival, for idle.
 */
using UnityEngine;

public class FSMWorkerMove : FSMGenericState<CreatureWorker>
{
    public FSMWorkerMove(ObjectBase objectBase) : base(objectBase)      { m_nStateID = StateTable.ST_MOVE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // Cleared before the destination is chosen, so only a later target move restarts the walk.
        m_ObjectBase.m_bTargetMoved = false;

        Vector3 vMovePos = Vector3.zero;
        m_ObjectBase.DecideTargetPosition( ref vMovePos );
        m_ObjectBase.StartMove( vMovePos );
        // Uses the owner's own animator parameter rather than AP_MOVESPEED, which the other move
        // states use.
        m_ObjectBase.m_Animator.SetFloat( m_ObjectBase.m_AniParam, 1.0f );
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetMoveAniSpeed( m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        if( m_ObjectBase.m_CompNavMesh )            m_ObjectBase.m_CompNavMesh.NavMeshForceToHall();
        m_ObjectBase.StopMove();
        m_ObjectBase.m_Animator.SetFloat( m_ObjectBase.m_AniParam, -1.0f );
        // Cleared on exit, so a single assignment causes one restart of the move.
        m_ObjectBase.m_bAssignedWork  = false;
        m_ObjectBase.m_Animator.speed = 1.0f;
    }

    public override void Reason()
    {
        int nTrans = m_ObjectBase.m_Own ? ReasonOwnSide() : ReasonOtherSide();
        if( nTrans != FSMState.s_NullTransition )           SetTransition(nTrans);
    }

    private int ReasonOwnSide()
    {
        // The battle check comes first, so fighting wins over every work rule.
        if( null != GameMgr.Battle && GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight ) return TransitionTable.TR_FIGHTING;    // 전투중이면 배틀 상태로 변환

        if ( m_ObjectBase.m_bAssignedWork ) return TransitionTable.TR_MOVE;                                                         // 일감이 있으면 일을 하러...

        int nTrans  = FSMState.s_NullTransition;
        bool hasWork = m_ObjectBase.HasWork();
        if( m_bDoneAction == true )
        {
            if ( hasWork )
            {
                ToDoKind kind = m_ObjectBase.m_WorkToDo.Kind;
				// Carry work leads to idle. Any kind not listed leaves nTrans null, so the worker
				// stays in move.
				if( kind == ToDoKind.Build )							nTrans = TransitionTable.TR_BUILD;
                else if ( kind == ToDoKind.CarryWood || kind == ToDoKind.CarryStone ) nTrans = TransitionTable.TR_IDLE;
				else if( kind == ToDoKind.Gather )						nTrans = TransitionTable.TR_GATHER;
            }
            else   nTrans = TransitionTable.TR_IDLE;                        // 현재 위치로 이동 완료 또는 진행 불가? 
        }
        else if( hasWork )
        {
            // With work in hand, a target that has moved restarts the walk toward its new
            // position.
            if( m_ObjectBase.HasWork() == false )                       nTrans = TransitionTable.TR_IDLE;
            else if( m_ObjectBase.m_GoTarget && m_ObjectBase.m_bTargetMoved )   nTrans = TransitionTable.TR_MOVE;
        }
        else if ( m_ObjectBase.m_bRunAway )                             nTrans = 9;           // 도망~
        else if ( m_ObjectBase.m_bTargetMoved )                         nTrans = TransitionTable.TR_MOVE;
        else if( m_ObjectBase.m_bSelected )                             nTrans = TransitionTable.TR_INFO;              // 캐릭터 터치로 인한 정보 창 정지~

        // Without work and before arrival, the order is: run away (transition 9), then a moved
        // target, then selection.
        return nTrans;
    }

    private int ReasonOtherSide()
    {
		if( null != GameMgr.Battle && GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight ) return TransitionTable.TR_FIGHTING; 

		// Other players' workers only stop at arrival or for a battle.
		if( m_bDoneAction == true )		    return TransitionTable.TR_IDLE;                     

        return FSMState.s_NullTransition;
    }

    /// <summary>
    /// Recomputed every frame from PathComplete rather than latched.
    /// </summary>
    public override void Act()  { m_bDoneAction = m_ObjectBase.PathComplete(); }
}
