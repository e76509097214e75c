/*
 * Ends a gather creature. Entering stops movement, plays its death trigger and asks the gather
 * manager to reward the gather. Act fades the creature out along an ease-in curve over the current
 * animation length, then reports the gather finished.
 */
using UnityEngine;

public class FSMGatherDie : FSMGenericState<CreatureMonster>
{
    public FSMGatherDie(ObjectBase objectBase) : base(objectBase)    { m_nStateID = StateTable.ST_DIE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.StopMove();
        m_ObjectBase.m_Animator.SetTrigger( GlobalValue.AP_DIE_01 );

        GameMgr.Gather.RewardCreatureGather( m_ObjectBase );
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
        float fAniTime = m_ObjectBase.m_fCurAniLength;
        // No fade happens until the animation length is known.
        if( fAniTime <= 0.0f )      return;

        // Alpha is 1 at time 0 and reaches 0 when m_fActTime equals the animation length.
        float fAlpha = 1.0f - EaseAnimation.ExpoEaseIn( m_fActTime, 0.0f, 1.0f, fAniTime );
        m_ObjectBase.SetAlpha( fAlpha );

        m_fActTime += Time.smoothDeltaTime;
        if( m_fActTime >= fAniTime )     GameMgr.Gather.EndCreatureGather( m_ObjectBase );
    }
}
