/*
 * Chases a creature's target and decides when to attack (state 3). On entry it starts the move
 * animation and heads to a free spot near the target. Each Reason checks for death first. Without
 * a pending skill move, it finds a new target if none remains. Creature targets are range-checked
 * every call and repathed when out of range, with defence heroes held within a radius around their
 * defence structure. Non-creature targets are checked only after nav-mesh arrival. With a skill
 * move pending, it waits for arrival, clears it, then goes idle or retargets. Act does nothing.
 */
using UnityEngine;

public class FSMBattleFollow : FSMGenericState<CreatureBase>
{
    public FSMBattleFollow(ObjectBase objectBase) : base(objectBase)
    {
        m_nStateID = 3;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        m_ObjectBase.m_Animator.SetFloat(GlobalValue.AP_MOVESPEED, 1.0f);
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetMoveAniSpeed(m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale);

        // Unity's object truth test skips the move when the target is null or destroyed.
        if (m_ObjectBase.m_GoTarget)
        {
            Vector3 vPosition = m_ObjectBase.m_GoTarget.GetNearEmptyPos(m_ObjectBase);
            m_ObjectBase.StartMove(vPosition);
        }
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
        m_ObjectBase.ClearCurPlayObjectEffect();
        m_ObjectBase.StopMove();
        m_ObjectBase.m_Animator.SetFloat(GlobalValue.AP_MOVESPEED, -1.0f);
        m_ObjectBase.m_Animator.speed = 1.0f;
    }

    public override void Reason()
    {
        if (m_ObjectBase.IsDie())
        {
            SetTransition((int)Transition.EM_TO_DIE);
        }
        else if( m_ObjectBase.m_vSkillMovePos == Vector3.zero )
        { 
            if (!m_ObjectBase.IsCheckGoTarget()) // 아무런 타겟이 없을때
            {
                FindFollowTarget();
            }
            else if (m_ObjectBase.m_GoTarget.IsCreature()) // 타겟이 생물이면 실시간으로 공격 대상을 바라본다.
            {
                Vector3 normalVec;

                // CheckAttackRange also outputs a point, normalVec, which the defence-hero branch
                // below uses both for its distance test and as the move destination.
                if (m_ObjectBase.CheckAttackRange(m_ObjectBase.m_GoTarget, out normalVec))
                {
                    SetTransition((int)Transition.EM_TO_ATTACK);
                }
                else
                {
                    //=================================================================================
                    // 수호체 관련 공격 제한 처리

                    // 히어로 캐릭이 수호체 공격하는 상태
                    bool     isDefenceHero = m_ObjectBase.m_Own ? GameMgr.PcOwn.IsDefenceHero(m_ObjectBase.m_Info._TID) : GameMgr.PcOther.IsDefenceHero(m_ObjectBase.m_Info._TID);

                    // Defence-hero status is looked up in the owning player's manager, chosen by
                    // m_Own.
                    if (isDefenceHero)
                    {
                        // The direct cast assumes every defence hero is a CreatureHero and throws
                        // InvalidCastException otherwise.
                        CreatureHero    hero = (CreatureHero)m_ObjectBase;

                        float   tmpRange        = hero.m_fDefenceStructureRange;
                        // Example with range 10: a point 6 and 8 units from the structure gives 36
                        // + 64 = 100, which is not greater than 100, so the hero moves. At 11
                        // units it gives 121, so it goes idle. Squares are compared so no square
                        // root is needed.
                        Vector3 distVec         = hero.m_vDefenceStructurePos - normalVec;

                        distVec.y = 0f;

                        // 수호체의 공격 유효 범위보다 멀어져서 유효하지 못한 관계가 되면.
                        // 공격 동작을 멈추고, idle 상태로 전환한다.
                        if (distVec.sqrMagnitude > (tmpRange * tmpRange))
                        {
                            // 이 경우, Command exception 에 의해 수호체 공격 제한 예외상황 발생.
                            SetTransition((int)Transition.EM_TO_IDLE);
                        }
                        else
                        {
                            m_ObjectBase.StartMove(normalVec);
                        }
                    }
                    else
                    {
                        // Other creatures repath to a free spot near the target on every
                        // out-of-range Reason call.
                        Vector3 vPosition = m_ObjectBase.m_GoTarget.GetNearEmptyPos(m_ObjectBase);
                        m_ObjectBase.StartMove(vPosition);
                    }
                    //=================================================================================
                }
            }
            else // 공격 대상이 생물이 아니면 목표점으로 가면서 확인한다.
            {
                Vector3 normalVec;

                // Non-creature targets are range-checked only after arrival, so the creature keeps
                // walking until then.
                if (m_ObjectBase.m_CompNavMesh && m_ObjectBase.m_CompNavMesh.IsArrivedOnFSMBattleFollow())
                {
                    // 히어로일 경우 타겟이 사거리에 들어왔을 때 끊임없이 이동.
                    // 1. 죽기 직전 자동 유도하게 상태 전이...
                    // 2. 예기치 못한 타겟에 의한 공격.

                    if (m_ObjectBase.CheckAttackRange(m_ObjectBase.m_GoTarget, out normalVec))
                    {
                        SetTransition((int)Transition.EM_TO_ATTACK);
                    }
                }
            }
        }
        else if (m_ObjectBase.m_CompNavMesh && m_ObjectBase.m_CompNavMesh.IsArrivedOnFSMBattleFollow()) // 스킬쓰고 도착.
        {
            // Cleared before branching, so the next Reason takes the normal chase branch.
            m_ObjectBase.m_vSkillMovePos = Vector3.zero;

            if( m_ObjectBase.m_bBackMove )
            {
                SetTransition((int)Transition.EM_TO_IDLE);
            }
            else
            {
                if(m_ObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.RushStun)
                {
                    m_ObjectBase.UseRushEndSkill();
                }
                else
                {
                    FindFollowTarget();
                }

                // The battle-start AI skill is used only while m_bBattleStartSkillUse is false.
                if( !m_ObjectBase.m_bBattleStartSkillUse )
                    m_ObjectBase.UseBattleStartAISkill();
            }
        }
    }

    public override void Act()
    {
    }

    /// <summary>
    /// Picks a new target with FindGoTarget, or requests idle when none is found.
    /// </summary>
    void FindFollowTarget()
    {
        // 쫒아갈 타겟을 찾음.
        ObjectBase target = m_ObjectBase.FindGoTarget();
        if (null != target)
        {
            m_ObjectBase.m_GoTarget = target;
            // Only structures and bosses get a new move here. Other targets get no new move in
            // this call, and the next Reason handles them: for creature targets it paths toward
            // them.
            if (m_ObjectBase.m_GoTarget.IsStructure() || m_ObjectBase.m_GoTarget.IsBossCreature())
            {
                Vector3 vPosition = m_ObjectBase.m_GoTarget.GetNearEmptyPos(m_ObjectBase);
                m_ObjectBase.StartMove(vPosition);
            }
        }
        // 쫒아갈 타겟이 없으면 idle 상태로 간다.
        else
        {
            SetTransition((int)Transition.EM_TO_IDLE);
        }
    }
}
