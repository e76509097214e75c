/*
 * Runs the attack loop for a creature (state 4), with swings repeating at the attack-speed
 * interval from the creature's stats. StartAttack may skip a swing because of debuffs or AI-type
 * rules; otherwise it fires one of two random attack triggers, faces the target and records the
 * attack target. Act accumulates time, flags the action done once the current clip length passes,
 * and calls CheckAttack once the state interval is reached. CheckAttack attacks again, reselects a
 * target, or asks to move or idle. Between swings, Reason can leave for die, idle, or move,
 * including when the target falls out of range.
 */
using UnityEngine;

public class FSMBattleAttack : FSMGenericState<CreatureBase>
{
    /// <summary>
    /// Cleared on each StartAttack. Once Reason has range-checked a finished swing, non-creature
    /// targets are not rechecked until the next swing, while creature targets are checked on every
    /// Reason call.
    /// </summary>
    bool                        m_bDoneActionDistCheck = false;

    /// <summary>
    /// These flags live on the state object and are never reset here, so each combat-tutorial step
    /// fires at most once per state instance.
    /// </summary>
    private bool                m_bTutorialRaceSkillEvent = false;
    private bool                m_bTutorialHeroSkillEvent = false;

    public FSMBattleAttack(ObjectBase objectBase) : base(objectBase)
    {
        m_nStateID = 4;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        StartAttack();
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();

        // Undoes the attack-speed scaling that StartAttack applied to the animator.
        m_ObjectBase.m_Animator.speed = 1.0f;
        m_ObjectBase.ClearCurPlayObjectEffect();
    }

    public override void Reason()
    {
        // Death is tested first, so it overrides every other transition.
        if (m_ObjectBase.IsDie())
        {
            SetTransition((int)Transition.EM_TO_DIE);
        }
        else if (m_bDoneAction)
        {
            if (m_ObjectBase.IsCheckGoTarget() == false)
            {
                SetTransition((int)Transition.EM_TO_IDLE);
            }
            else if (m_ObjectBase.m_vSkillMovePos != Vector3.zero)
            {
                SetTransition((int)Transition.EM_TO_MOVE);
            }
            else if(m_ObjectBase.IsAttackGoTargetAI() == true)
            {
                // The range test runs only after the swing's clip has finished (m_bDoneAction), so
                // a target that moves away mid-swing doesn't cut the animation short.
                if (!m_bDoneActionDistCheck || m_ObjectBase.m_GoTarget.IsCreature())
                {
                    Vector3 normalVec;
                    // Check whether command target(Soldier / Structure) is valid in attack range
                    if (!m_ObjectBase.CheckAttackRange(m_ObjectBase.m_GoTarget, out normalVec))
                    {
                        SetTransition((int)Transition.EM_TO_MOVE);
                    }

                    m_bDoneActionDistCheck = true;
                }
            }
        }
    }

    public override void Act()
    {
        // Example: with a 0.8 s clip and a GetAS interval of 1.2 s, m_bDoneAction is true from 0.8
        // s to 1.2 s, letting Reason leave between swings. At 1.2 s the timer and flag reset and
        // CheckAttack runs.
        m_fActTime += Time.smoothDeltaTime;
        float fAniLen = m_ObjectBase.m_fCurAniLength;
        if (m_fActTime >= fAniLen)
        {
            m_bDoneAction = true;
        }

        if (m_fActTime >= m_fStateTime)
        {
            m_bDoneAction = false;
            m_fActTime = 0.0f;
            CheckAttack();
        }
    }

    void StartAttack()
    {
        // Cleared first, so a skipped swing leaves no attack target recorded.
        m_ObjectBase.m_AttackGoTarget = null;

        bool startAttack = true;
        // AI type 2 skips when the target is at max HP, and AI type 3 skips when IsAffectBuffSkill
        // reports this creature's table skill TID on the target. A skipped swing keeps the
        // previous m_fStateTime.
        if(m_ObjectBase.IsAttackDebuffState() || (m_ObjectBase.m_TableObjectAI.Type == 2 && m_ObjectBase.m_GoTarget.IsMaxHP() )
            || (m_ObjectBase.m_TableObjectAI.Type == 3 && m_ObjectBase.m_GoTarget.IsAffectBuffSkill(m_ObjectBase.m_TableSkill.TID)) )
        {
            startAttack = false;
        }

        if(startAttack == false)
        {
            m_ObjectBase.m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01));
            return;
        }
        // The integer Range has an exclusive upper bound, so attackWay is 0 or 1. That gives the
        // trigger "Attack_01" or "Attack_02", and the same index selects the animation speed.
        int attackWay = UnityEngine.Random.Range(0, 2);
        m_ObjectBase.m_Animator.SetTrigger(string.Format("Attack_0{0}", (attackWay + 1)));

        // This becomes the interval Act waits before the next CheckAttack.
        m_fStateTime = m_ObjectBase.m_StatPoint.GetAS();

        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetAttackAniSpeed(m_ObjectBase.m_TableSkill, attackWay);

        // The direction to the target is flattened to the horizontal plane before normalizing, so
        // the creature doesn't tilt toward targets at other heights.
        m_ObjectBase.m_vDirection = m_ObjectBase.m_GoTarget.m_Transform.localPosition - m_ObjectBase.m_Transform.localPosition;
        m_ObjectBase.m_vDirection.y = 0.0f;
        m_ObjectBase.m_vDirection.Normalize();

        m_ObjectBase.m_AttackGoTarget = m_ObjectBase.m_GoTarget;

        m_bDoneActionDistCheck = false;

        // 일반 공격을 하면
        if(m_ObjectBase.IsHeroCreature()
            && GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.HowToPlayCombat))
        {
            // The first qualifying swing after unit drop ends sets the race-skill step and the
            // next one sets the hero-skill step. After both have fired, nothing more happens.
            if(GameMgr.Battle.m_bUnitDropEnd && !m_bTutorialRaceSkillEvent)
            {
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectRaceSkill);
                m_bTutorialRaceSkillEvent = true;
            }
            else if (GameMgr.Battle.m_bUnitDropEnd && !m_bTutorialHeroSkillEvent)
            {
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectHeroSkill);
                m_bTutorialHeroSkillEvent = true;
            }
        }
    }

    /// <summary>
    /// Runs once per attack interval and follows the same order as Reason. It checks for a missing
    /// target, then a pending skill move, then command-target range, and otherwise reselects a
    /// target.
    /// </summary>
    void CheckAttack()
    {
        if (m_ObjectBase.IsCheckGoTarget() == false)
        {
            SetTransition((int)Transition.EM_TO_IDLE);
        }
        else if (m_ObjectBase.m_vSkillMovePos != Vector3.zero)
        {
            SetTransition((int)Transition.EM_TO_MOVE);
        }
        else
        {
            Vector3 normalVec;

            // 명령 대상이 펫
            if (m_ObjectBase.IsAttackGoTargetAI() == true)
            {
                // 명령 대상이 공격 범위에 있는지 체크
                if (m_ObjectBase.CheckAttackRange(m_ObjectBase.m_GoTarget, out normalVec))
                {
                    StartAttack();
                }
                else
                {
                    SetTransition((int)Transition.EM_TO_MOVE);
                }
            }
            // 오브젝트 AI 테이블 기준에 따른 타겟 설정
            else
            {
                // When the current target is not the AI attack target, a target is reselected on
                // every swing. The result is stored even when null, and IsCheckGoTarget then
                // decides between attacking, moving and going idle.
                ObjectBase target = m_ObjectBase.FindGoTarget();
                m_ObjectBase.m_GoTarget = target;

                // 타겟이 있으면
                if (m_ObjectBase.IsCheckGoTarget() == true)
                {
                    // 공격 범위에 있는지 체크
                    if (m_ObjectBase.CheckAttackRange(m_ObjectBase.m_GoTarget, out normalVec))
                    {
                        StartAttack();
                    }
                    else
                    {
                        SetTransition((int)Transition.EM_TO_MOVE);
                    }
                }
                else
                {
                    SetTransition((int)Transition.EM_TO_IDLE);
                }
            }
        }
    }
}
