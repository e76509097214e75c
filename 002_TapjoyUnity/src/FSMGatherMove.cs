/*
 * Walks a gather creature to a position chosen by DecideTargetPosition, and stops it on exit. Each
 * Act polls path completion. While the creature is not gathering, Act also ends the walk when the
 * creature is selected but not ready. Reason then returns to idle, unless the gather has ended,
 * which sends it to die first.
 */
using UnityEngine;

public class FSMGatherMove : FSMGenericState<CreatureMonster>
{
    public FSMGatherMove(ObjectBase objectBase) : base(objectBase)  { m_nStateID = StateTable.ST_MOVE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        Vector3 vMovePos = Vector3.zero;
        m_ObjectBase.DecideTargetPosition( ref vMovePos );
        m_ObjectBase.StartMove( vMovePos );
        m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, 1.0f );
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetMoveAniSpeed( m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale ) ;
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        // The nav mesh call runs before StopMove; after it, the move parameter and animator speed
        // are restored.
        if( m_ObjectBase.m_CompNavMesh )            m_ObjectBase.m_CompNavMesh.NavMeshForceToHall();

        m_ObjectBase.StopMove();
        m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, -1.0f );
        m_ObjectBase.m_Animator.speed = 1.0f;
    }

    public override void Reason()
    {
        byte byGatherType = 0;
        // The die check comes before the done check, so an ended gather never passes through idle.
        if ( GameMgr.Gather.IsGatherEnded( byGatherType, m_ObjectBase.m_Info._ID ) )        { SetTransition(TransitionTable.TR_DIE);    return; }
        if( m_bDoneAction == true )                                                         SetTransition(TransitionTable.TR_IDLE);
    }

    public override void Act()
    {
        // Once set, the done flag stays set until the state is entered again.
        if( m_bDoneAction == true )     return;

        m_bDoneAction =  m_ObjectBase.PathComplete();
        if ( true == m_bDoneAction )    return;

        ushort serverId     = m_ObjectBase.m_Info._ID;
        byte   gatherType   = 0;

        bool gathering      = GameMgr.Gather.IsGathering( gatherType, serverId );
        // With gather type 0, the walk ends early only when the creature is not gathering, not
        // ready and selected; any other combination keeps it walking.
        if ( false == gathering )
        {
            bool ready      = GameMgr.Gather.IsReady( gatherType, serverId );
            bool selected   = GameMgr.Gather.IsSelected( serverId );

            if ( false == ready && true == selected ) 
            {
                m_bDoneAction = true;
            }
        }
    }
}
