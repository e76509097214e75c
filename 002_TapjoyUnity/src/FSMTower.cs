/*
 * Runs a defence tower's combat state. `Reason`, paced by the `Update` timer, picks or keeps
 * `m_GoTarget` and sets `m_bAttackMode`. `Act`, paced by the `Act` timer, starts an attack through
 * `CheckAttack` and `StartAttack` while attack mode holds. An attack plays on the mounted
 * creature's animator when one exists, otherwise on the tower's own. `DoBeforeLeaving` resets both
 * animator speeds to 1.
 */
using UnityEngine;

public class FSMTower : FSMGenericState<StructureDefence>
{
    enum Timer
    {
        Update,
        Act,

        Max,
    }
    bool m_bAttackMode = false;
    MathUtil.SimpleTimer[] m_SimpleTimer = new MathUtil.SimpleTimer[(int)Timer.Max];

    public FSMTower( ObjectBase objectBase ) : base( objectBase )
    {
        SetStateID( (int)State.Tower );
        m_SimpleTimer[(int)Timer.Update] = new MathUtil.SimpleTimer( m_fUpdateLimitTime );
        m_SimpleTimer[(int)Timer.Update].Start( 0f );
        m_SimpleTimer[(int)Timer.Act] = new MathUtil.SimpleTimer( m_fStateTime );
        m_SimpleTimer[(int)Timer.Act].Start( 0f );
    }
    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // Attack speed becomes the state time on each entry. `StartAttack` separately restarts the
        // `Act` timer with `GetAS` after each attack.
        m_fStateTime = m_ObjectBase.m_StatPoint.GetAS();
    }
    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        if( null != m_ObjectBase.m_Creature && null != m_ObjectBase.m_Creature.m_Animator )
        {
            // Attack speed scales the animator speed, so it is reset to 1 to let other states play
            // at normal speed.
            m_ObjectBase.m_Creature.m_Animator.speed = 1.0f;
        }

        m_ObjectBase.m_Animator.speed = 1.0f;
    }
    public override void Reason()
    {
        m_SimpleTimer[(int)Timer.Update].Update();
        if( false == m_SimpleTimer[(int)Timer.Update].CheckTimer() )
        {
            return;
        }

        ObjectBase target = null;
        StructureDefence structure = m_ObjectBase;
        if( structure != null )
        {
            if( m_ObjectBase.m_GoTarget != null )
            {
                // Holding an attack target clears the sight target.
                structure.m_SightTarget = null;
            }

            bool bSightMode = false;
            if( structure.m_SightTarget == null && m_ObjectBase.m_GoTarget == null )
            {
                bSightMode = true;
            }
            // With neither a sight target nor a go target, the search uses sight range, otherwise
            // max range; min range applies in both cases. A hit found in sight mode is only stored
            // as `m_SightTarget`. On the next tick `bSightMode` is false, so the search runs again
            // at max range and that result can become the go target.
            float fsearchMaxRange = bSightMode == true ? m_ObjectBase.m_StatPoint.GetSight() : m_ObjectBase.m_StatPoint.GetMaxRange();
            // Under `Possession`, the tower searches with `FindAttackObject` on the side opposite
            // its own `m_Own`. Otherwise it uses `FindAttackCreature` with `m_Own` as it is.
            if( true == m_ObjectBase.IsBuffState( ObjectBase.ObjectBuffState.Possession ) )
            {
                target = GameMgr.Pc.FindAttackObject( !m_ObjectBase.m_Own, m_ObjectBase, m_ObjectBase.m_Transform.localPosition, fsearchMaxRange, m_ObjectBase.m_StatPoint.GetMinRange() );
            }
            else
            {
                target = GameMgr.Pc.FindAttackCreature( m_ObjectBase.m_Own, m_ObjectBase, m_ObjectBase.m_Transform.localPosition, fsearchMaxRange, m_ObjectBase.m_StatPoint.GetMinRange(), null );
            }

            if( bSightMode == true )
            {
                structure.m_SightTarget = target;
                target = null;
            }
        }

        bool changeTaget = target != null;
        if( m_ObjectBase.m_GoTarget != target )
        {
            changeTaget = true;
            // A new candidate replaces the current target unless the current one passes
            // `IsCheckGoTarget` and one of the three checks below keeps it.
            if( null != target && m_ObjectBase.IsCheckGoTarget() )
            {
                // The current target is kept when it has the same TID as the candidate, targets
                // this tower and is in the `Dead` state.
                if( m_ObjectBase.m_GoTarget.m_Table.TID == target.m_Table.TID && m_ObjectBase.m_GoTarget.m_GoTarget == m_ObjectBase && m_ObjectBase.m_GoTarget.m_FSMSystem.CurrentStateID == (int)State.Dead )
                {
                    changeTaget = false;
                }
                else if( m_ObjectBase.m_TableObjectAI.Type == 100 )
                {
                    // 광역기는 타겟의 절반이라도 있으면 공격함
                    Vector3 areaPos;
                    // For AI type 100, the current target is kept while `CheckAttackRange` still
                    // reports it in range.
                    if( m_ObjectBase.CheckAttackRange( m_ObjectBase.m_GoTarget, out areaPos ) == true )
                    {
                        changeTaget = false;
                    }
                }
                else
                {
                    Vector3 self = m_ObjectBase.m_Transform.localPosition;
                    self.y = 0f;

                    Vector3 src = target.m_Transform.localPosition;
                    src.y = 0f;
                    float fSrcMag = ( src - self ).sqrMagnitude;
                    src = m_ObjectBase.m_GoTarget.m_Transform.localPosition;
                    src.y = 0f;
                    float fGoMag = ( src - self ).sqrMagnitude;

                    // This compares squared ground distances, so their difference is checked, not
                    // the difference in distance. For example, a candidate at 5 (25) against the
                    // current target at 5.2 (27.04) gives a difference of 2.04, and the current
                    // target is kept.
                    if( Mathf.Abs( fSrcMag - fGoMag ) < 2.89f )
                    {
                        changeTaget = false;
                    }
                }
            }

            if( changeTaget == true )
            {
                // When nothing is found but a go target existed, `target` is null, the checks
                // above are skipped, and the go target is cleared through `ChangeGoTarget(null)`.
                m_ObjectBase.ChangeGoTarget( target );
            }
        }

        m_bAttackMode = m_ObjectBase.m_GoTarget != null ? true : false;
    }
    public override void Act()
    {
        m_SimpleTimer[(int)Timer.Act].Update();
        // The `Act` timer advances on every call, even when not in attack mode.
        if( m_bAttackMode == true &&
            m_SimpleTimer[(int)Timer.Act].CheckTimer() == true )
        {
            CheckAttack();
        }
    }

    private void CheckAttack()
    {
        if( m_ObjectBase.IsAttackGoTargetAI() == true )
        {
            StartAttack();
        }
        else
        {
            // When the current target fails `IsAttackGoTargetAI`, `FindGoTarget` chooses a
            // replacement. The result is assigned directly, without `ChangeGoTarget`, and may be
            // null.
            ObjectBase target = m_ObjectBase.FindGoTarget();
            m_ObjectBase.m_GoTarget = target;
            if( m_ObjectBase.m_GoTarget != null )
            {
                StartAttack();
            }
        }
    }

    private void StartAttack()
    {
        // 해당 FSM에 문제가 있는 관계로 공격 중단 예약이 활성화 되어 있는 경우 중단 한다
        if( false == m_bAttackMode || m_ObjectBase.IsCheckGoTarget() == false )
        {
            return;
        }

        // 공격 불가능 상태 예약이 활성화 되어 있는 경우 중단 한다
        if( true == m_ObjectBase.IsAttackDebuffState() )
        {
            return;
        }

        // 전투 중지 모드인가 확인합니다
        if( false == GameMgr.Battle.IsDefencePlayBattleState() )
        {
            return;
        }

        // The `Act` timer restarts only after every guard passes, using the current attack speed
        // as the interval.
        m_SimpleTimer[(int)Timer.Act].Start( m_ObjectBase.m_StatPoint.GetAS() );
        m_ObjectBase.m_bSecondBullet = false;

        CreatureBase creature = m_ObjectBase.m_Creature;
        if( null != creature && null != creature.m_Animator )
        {
            // The creature takes the tower's level stats and target, so its attack animation works
            // with them.
            creature.m_StatPoint.SetBasePoint( m_ObjectBase.m_TableLvStat );
            creature.m_GoTarget = m_ObjectBase.m_GoTarget;
            creature.m_Animator.speed = m_ObjectBase.m_StatPoint.GetAttackAniSpeed( m_ObjectBase.m_TableSkill );
            creature.m_Animator.SetTrigger( GlobalValue.AP_SKILLPARAM( 1 ) );
            creature.m_AttackGoTarget = m_ObjectBase.m_GoTarget;
        }
        else if( null != m_ObjectBase.m_Animator )
        {
            m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetAttackAniSpeed( m_ObjectBase.m_TableSkill );
            m_ObjectBase.m_Animator.SetTrigger( GlobalValue.AP_ATTACK_01 );
            m_ObjectBase.m_AttackGoTarget = m_ObjectBase.m_GoTarget;
        }
    }
}
