/*
 * Plays one of two boss death animations and fades the boss out over two seconds. The boss is
 * removed from the other player's creature list when the state is left.
 */
using UnityEngine;

public class FSMBossDie : FSMGenericState<CreatureBoss>
{
    public FSMBossDie(ObjectBase objectBase) : base(objectBase) { m_nStateID = StateTable.ST_DIE; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        // Integer Random.Range excludes 3, so the trigger is Die_01 or Die_02.
        int nAttackIndex = Random.Range( 1, 3 );
        string strTrigger = "Die_0"+nAttackIndex.ToString();
        m_ObjectBase.m_Animator.SetTrigger( strTrigger );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        GameMgr.PcOther.DeleteCreature( m_ObjectBase.m_Info._ID );
    }

    public override void Reason()
    {
    }

    public override void Act()
    {
        float fDieTime = 2.0f;
        // Alpha is computed before time advances, so the first frame is fully opaque; it then
        // follows the ease-in curve down to 0 at two seconds.
        float fAlpha   = 1.0f - EaseAnimation.ExpoEaseIn( m_fActTime, 0.0f, 1.0f, fDieTime );
        m_ObjectBase.SetAlpha( fAlpha );

        m_fActTime += Time.smoothDeltaTime;
        if( m_fActTime >= fDieTime )                       m_bDoneAction = true;
    }
}
