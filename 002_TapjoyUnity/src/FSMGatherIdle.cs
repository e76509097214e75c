/*
 * Holds a gather creature in place with its idle animation and its target cleared. It moves to the
 * die state once the gather manager reports that gather type 0 has ended for the creature's ID.
 */
using UnityEngine;

public class FSMGatherIdle : FSMGenericState<CreatureMonster>
{
    public FSMGatherIdle(ObjectBase objectBase) : base(objectBase)  { m_nStateID = StateTable.ST_IDLE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.m_NavMeshCheckTimer = 0.0f;
        m_ObjectBase.m_Animator.Play( GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01) );
        m_ObjectBase.m_GoTarget = null;
        m_fStateTime = Random.Range( 3.0f, 5.0f );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
        byte byGatherType = 0;
        // Checked on every Reason, so an ended gather goes to die straight from idle.
        if ( GameMgr.Gather.IsGatherEnded( byGatherType, m_ObjectBase.m_Info._ID ) )        { SetTransition(TransitionTable.TR_DIE);   return; }
    }

    public override void Act()
    {
    }
}
