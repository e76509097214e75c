/*
 * Removes a worker as soon as it enters the die state. It stops moving and deletes the creature
 * from its owner's list; if the worker belongs to this player, it is also dropped from the
 * own-worker dictionary.
 */
using UnityEngine;

public class FSMWorkerDie : FSMGenericState<CreatureWorker>
{
    public FSMWorkerDie(ObjectBase objectBase) : base(objectBase)     { m_nStateID = StateTable.ST_DIE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.StopMove();

        if ( m_ObjectBase.m_Own )
        {
            GameMgr.PcOwn.DeleteCreature( m_ObjectBase.m_Info._ID );
			GameMgr.Worker.m_DicOwnWorkerUnit.Remove( m_ObjectBase.m_Info._ID );
        }
        else
        {
            GameMgr.PcOther.DeleteCreature( m_ObjectBase.m_Info._ID );
        }
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
    }

    public override void Act()
    {
    }
}
