/*
 * Handles a creature's death (state 8). It plays one of two death triggers, then finishes after
 * two seconds. Creatures not flagged for revival fade out over that time and are removed. Own
 * summons are recycled, other own creatures are deactivated, and another player's creatures are
 * deleted when that manager exists. Revival-flagged creatures stay visible and are revived
 * instead. Reason never transitions, and m_bDoneAction makes the finishing step run once.
 */
using UnityEngine;

public class FSMBattleDie : FSMGenericState<CreatureBase>
{
    public FSMBattleDie(ObjectBase objectBase) : base(objectBase)
    {
        m_nStateID = 8;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // The integer Range excludes its upper bound, so index is 1 or 2, selecting "Die_01" or
        // "Die_02".
        int index = UnityEngine.Random.Range(1, 3);

        string temp = "Die_0" + index.ToString();

        m_ObjectBase.m_Animator.SetTrigger(temp);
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
        if (m_bDoneAction) return;

        // 흔적 없이 사라지게 하든지, 부활시키든지.
        float hideTime = 2f;

        m_fActTime += Time.smoothDeltaTime;

        // 현재 부활하지 않을때 까지 숨긴다.
        if ( !m_ObjectBase.m_bRevival )
        {
            // Alpha is one minus the eased value of the elapsed time over the two-second hideTime,
            // so the creature fades from opaque toward invisible.
            float newAlpha = 1f - EaseAnimation.ExpoEaseIn(m_fActTime, 0f, 1f, hideTime);
            m_ObjectBase.SetAlpha( newAlpha );
        }

        // Once hideTime passes, this branch runs once, because m_bDoneAction makes later Act calls
        // return early.
        if (m_fActTime >= hideTime)
        {
            if ( m_ObjectBase.m_bRevival )
            {
                m_ObjectBase.SetRevival(null);
            }
            else
            {
                if ( m_ObjectBase.m_Own )
                {
                    if ( m_ObjectBase.m_bSummon )
                    {
                        GameMgr.PcOwn.RecycleCreature(m_ObjectBase.m_Info._ID);
                    }
                    else
                    {
                        m_ObjectBase.SetActive(false);
                    }
                }
                else
                {
                    if ( GameMgr.PcOther != null )       // 로비에서 GameMgr.PcOther null 이다.
                    {
                        GameMgr.PcOther.DeleteCreature( m_ObjectBase.m_Info._ID );
                    }
                }
            }

            m_bDoneAction = true;
        }
    }
}
