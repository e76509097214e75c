/*
 * Move state for a boss that only resets the shared timers on entry; Reason and Act do nothing, so
 * no transition starts from here.
 */
using UnityEngine;

public class FSMBossMove : FSMGenericState<CreatureBoss>
{
    public FSMBossMove(ObjectBase objectBase) : base(objectBase) { m_nStateID = StateTable.ST_MOVE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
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
