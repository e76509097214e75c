/*
 * Moves a battle-alarm creature to the terrain's alarm end position and then returns it to idle.
 * This is state 2. On entry it starts the move animation, with the animator speed scaled by the
 * move stat, and begins pathing. Reason flags the action done once the path completes. Act then
 * requests idle and marks the alarm as shown. It plays a sound for the Separate battle type and
 * starts the defence tutorial event when that tutorial is running. Leaving stops movement and
 * restores the animator speed.
 */
using UnityEngine;

public class FSMBattleAlarmMove : FSMGenericState<CreatureBase>
{
    public FSMBattleAlarmMove(ObjectBase objectBase) : base(objectBase)
    {
        m_nStateID = 2;
    }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        m_ObjectBase.m_Animator.SetFloat(GlobalValue.AP_MOVESPEED, 1.0f);
        m_ObjectBase.m_Animator.speed = m_ObjectBase.m_StatPoint.GetMoveAniSpeed(m_ObjectBase.m_Table, m_ObjectBase.m_TableShapeData.Scale);

        // The as-cast yields null for any owner that is not a CreatureBattleAlarm, so this state
        // only suits CreatureBattleAlarm owners.
        CreatureBattleAlarm _Structure = m_ObjectBase as CreatureBattleAlarm;

        MoveToDest(_Structure.AlarmBattleType);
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
        if (m_ObjectBase.PathComplete()) { m_bDoneAction = true; }
    }

    public override void Act()
    {
        // The transition to idle is requested first, and the flag and sound updates below still
        // run in this same call.
        if (m_bDoneAction) 
        {
            SetTransition((int)Transition.EM_TO_IDLE);
            CreatureBattleAlarm _Structure = m_ObjectBase as CreatureBattleAlarm;

            _Structure.m_bShowBattleAlarm = true;
            if (_Structure.AlarmBattleType == BattleType.Separate)
            {
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.DefendOpen, 0.1f);
            }

            if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.HowToPlayDefenceStructure))
            {
                GameMgr.Tutorial.StartCoroutine(GameMgr.Tutorial.EventBattleDefence());
            }
        }
    }

    void MoveToDest(BattleType type)
    {
        Vector3 beginPos;
        Quaternion pathQuat;
        // Only the EndPos slot of the terrain's alarm positions is requested, and that point
        // becomes the move destination.
        GameMgr.Terrain.GetBattleAlarmPos(TerrainMgr.BattleAlarmType.EndPos, out beginPos, out pathQuat);

        m_ObjectBase.StartMove(beginPos);
    }
}
