/*
 * Keeps a defending hero around its defence structure. While a battle is being played, it looks
 * for an enemy first near the structure, then within its own range, and takes transition 3 when
 * one turns up. Otherwise it wanders: every eight to fifteen seconds it walks to a random point
 * near the structure, and it stops the run animation when the path completes. ResetUpdateMove is a
 * public way to start a walk to a given point with the same animation setup.
 */
using UnityEngine;

public class FSMDefenceHeroIdle : FSMGenericState<CreatureBase>
{
    /// <summary>
    /// The owner cast to CreatureHero, or null if the owner is not one; the defence position and
    /// range are read through it.
    /// </summary>
    CreatureHero m_CreatureHero;
    /// <summary>
    /// True from StartMove until Reason sees the path complete; while set, it stops Act from
    /// starting another wander.
    /// </summary>
    bool m_bMove = false;

    public FSMDefenceHeroIdle(ObjectBase objectBase) : base(objectBase) { m_nStateID = StateTable.ST_IDLE; m_CreatureHero = objectBase as CreatureHero; }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_fStateTime = Random.Range( 8.0f, 15.0f );
        // m_fActTime starts equal to the wait, so the first Act starts a wander at once.
        m_fActTime   = m_fStateTime;
        m_ObjectBase.m_Animator.Play( GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01) );
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
        if( m_ObjectBase.IsDie() )      { SetTransition(TransitionTable.TR_DIE);        return; }

        if( GameMgr.Battle.IsPlayBattleState() == true )
        {
            // The structure's surroundings are searched first, so enemies near the structure take
            // priority over those merely near the hero.
            ObjectBase obAttack = GameMgr.Pc.FindAttackObject( false, m_ObjectBase, m_CreatureHero.m_vDefenceStructurePos, m_CreatureHero.m_fDefenceStructureRange, 0.0f );
            if( null == obAttack )
            {
                // Fallback search around the hero's own position, using its maximum attack range.
                obAttack = GameMgr.Pc.FindAttackObject( false, m_ObjectBase, m_ObjectBase.m_Transform.localPosition, m_ObjectBase.m_StatPoint.GetMaxRange(), 0.0f );
            }
            if( null != obAttack )
            {
                m_ObjectBase.m_GoTarget = obAttack;
                SetTransition(3);
            }
        }

        // Runs whether or not a target was found above, so a finished walk is always stopped.
        if( m_bMove == true && m_ObjectBase.PathComplete() == true )
        {
            m_ObjectBase.StopMove();
            // Resets the move parameter to -1 and the animator speed to 1, the same values other
            // move states use when stopping.
            m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, -1.0f );
            m_ObjectBase.m_Animator.speed = 1.0f;
            m_bMove = false;
        }
    }

    public override void Act()
    {
        m_fActTime += Time.deltaTime;
        if( m_bMove == false && m_fActTime >= m_fStateTime )
        {
            // Picks a random direction in a square of side 2, scales it by 2.5 up to the structure
            // range, then offsets it from the structure. Example: (0.5, 0, -1) scaled by 4 gives
            // (2, 0, -4) from the structure.
            Vector3 vMovePos = new Vector3( Random.Range( -1.0f, 1.0f ), 0.0f, Random.Range( -1.0f, 1.0f ) );
            vMovePos *= Random.Range( 2.5f, m_CreatureHero.m_fDefenceStructureRange );
            vMovePos += m_CreatureHero.m_vDefenceStructurePos;
            vMovePos.y = 0.0f;
            m_ObjectBase.StartMove( vMovePos );
            m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, 1.0f );
            m_ObjectBase.m_Animator.speed  = m_ObjectBase.m_StatPoint.GetMoveAniSpeed( m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale );
            // The next wait adds the current animation length, and m_fActTime restarts so the wait
            // counts from now.
            m_fStateTime = Random.Range( 8.0f, 15.0f ) + m_ObjectBase.m_fCurAniLength;
            m_fActTime = 0.0f;
            m_bMove = true;
        }
    }

    public void ResetUpdateMove( Vector3 vMovePos )
    {
        // Restarting m_fActTime delays the next wander by the full current wait.
        m_fActTime = 0.0f;
        m_ObjectBase.StartMove( vMovePos );
        m_ObjectBase.m_Animator.SetFloat( GlobalValue.AP_MOVESPEED, 1.0f );
        m_ObjectBase.m_Animator.speed  = m_ObjectBase.m_StatPoint.GetMoveAniSpeed( m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale );
        m_bMove = true;
    }
}
