/*
 * Sends a guild army creature to an edge of its guild structure and deletes it on arrival.
 * Entering subscribes MoveTo to the build manager's move-completed event, so when that structure
 * is moved the walk restarts toward its new place. Reason unsubscribes and deletes the creature
 * once the path is complete.
 */
using UnityEngine;

public class FSMGuildArmyMove : FSMGenericState<CreatureBase>
{
    private StructureGuild m_GuildTower;

    public FSMGuildArmyMove(ObjectBase objectBase) : base(objectBase) { m_nStateID = StateTable.ST_MOVE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, 1.0f );
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetMoveAniSpeed( m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale );

        // The structure is looked up once, then reused on later entries.
        if ( !m_GuildTower )    m_GuildTower = GameMgr.PcOwn.GetGuildStructure();

        MoveTo( m_GuildTower.m_Info._ID );
        // Subscribed on every entry; the only unsubscribe is in Reason after arrival.
        GameMgr.Build.m_MoveCompletedDelegate += MoveTo;
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
        if( m_bDoneAction == true )
        {
            GameMgr.Build.m_MoveCompletedDelegate -= MoveTo;
            GameMgr.PcOwn.DeleteCreature( m_ObjectBase.m_Info._ID );
        }
    }

    public override void Act()
    {
        if( m_bDoneAction == true )     return;

        m_bDoneAction =  m_ObjectBase.PathComplete();
    }

    void    MoveTo( ushort id )
    {
        // Events for other structures are ignored.
        if ( m_GuildTower.m_Info._ID != id)     return;

        if( m_GuildTower )
        {
            var bounds = m_GuildTower.m_Collider.bounds;
            var minPt  = bounds.min;
            // Takes the midpoint of the bounds' min corner and the point with max x on the same
            // edge, which is the centre of the min-y, min-z edge. Example: min (0,0,0) and max
            // (4,3,2) give (2,0,0).
            var maxPt  = new Vector3( bounds.max.x, minPt.y, minPt.z );
            var pos    = ( minPt + maxPt ) * 0.5f;
            m_ObjectBase.StartMove( pos );
        }
    }
}
