/*
 * Idle state (state 1). It plays the first idle clip and, outside battle mode, triggers the second
 * idle clip after a random 8 to 15 second wait. Reason leaves for death, does nothing while
 * move-debuffed, starts a pending skill move directly, and during an active battle moves toward an
 * existing target or one it finds.
 */
using UnityEngine;

public class FSMBattleIdle : FSMGenericState<CreatureBase>
{
    public FSMBattleIdle(ObjectBase objectBase) : base(objectBase)
    {
        m_nStateID = 1;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();

        // Random.Range with float bounds gives a wait anywhere from 8 to 15 seconds.
        m_fStateTime = Random.Range( 8.0f, 15.0f );

        m_ObjectBase.m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01));
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void Reason()
    {
        if (m_ObjectBase.IsDie())
        {
            SetTransition((int)Transition.EM_TO_DIE);
            return;
        }

        // A move debuff blocks skill moves and targeting, but not the death transition above.
        if (m_ObjectBase.IsMoveDebuffState())
            return;

        if (m_ObjectBase.m_vSkillMovePos != Vector3.zero)
        {
            // The skill move is started directly rather than through a state transition.
            m_ObjectBase.StartSkillMove(m_ObjectBase.m_vSkillMovePos);
        }
        // 대전중에만 타겟 체크.
        else if (GameMgr.Battle && GameMgr.Battle.IsPlayBattleState())
        {
            if (!m_ObjectBase.IsCheckGoTarget())
            {
                ObjectBase target = m_ObjectBase.FindGoTarget();
                if (null != target)
                {
                    m_ObjectBase.m_GoTarget = target;
                    SetTransition((int)Transition.EM_TO_MOVE);
                }
            }
            else
            {
                SetTransition((int)Transition.EM_TO_MOVE);
            }
        }
    }

    public override void Act()
    {
        // 전투 모드가 아닐때만 idle_02 Trigger 를 활성.
        if ( !Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) )
        {
            // This timer uses Time.deltaTime, unlike the battle states, which use smoothDeltaTime.
            m_fActTime += Time.deltaTime;
            if (m_fActTime >= m_fStateTime)
            {
                m_ObjectBase.m_Animator.SetTrigger(GlobalValue.AP_IDLE_02);
                // The current clip length is added to the next wait. Example: a 10 s roll with a 2
                // s clip gives 12 s before the next idle_02 trigger.
                m_fStateTime = Random.Range(8.0f, 15.0f) + m_ObjectBase.m_fCurAniLength;
                m_fActTime = 0.0f;
            }
        }
    }
}
