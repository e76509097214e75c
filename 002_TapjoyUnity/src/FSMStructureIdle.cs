// 배경 시설물 대기
public class FSMStructureIdle :
    FSMGenericState<StructureBase>
{
    enum Timer
    {
        Act,
        Rotate,

        Max,
    }
    float m_fRotateTime = 0f;
    float m_fRotateWaitTime = 0f;
    /// <summary>
    /// Holds one timer per `Timer` entry, indexed by the enum, and `Max` sets the array size.
    /// </summary>
    MathUtil.SimpleTimer[] m_SimpleTimer = new MathUtil.SimpleTimer[(int)Timer.Max];

    // 생성자에서 스테이트 아이디를 지정합니다
    public FSMStructureIdle( ObjectBase objectBase ) : base( objectBase )
    {
        SetStateID( (int)State.Idle );
        // The `Act` timer is built from `m_fStateTime`, but its real interval comes from the
        // `Start` call in `DoBeforeEntering`.
        m_SimpleTimer[(int)Timer.Act] = new MathUtil.SimpleTimer( m_fStateTime );
        m_SimpleTimer[(int)Timer.Rotate] = new MathUtil.SimpleTimer( 0f );
    }
    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        m_ObjectBase.m_Animator.SetTrigger( GlobalValue.AP_IDLE_01 );
        // Each entry restarts the idle flourish at a random 8 to 15 seconds and the turret turn at
        // a random 5 to 10 seconds.
        m_SimpleTimer[(int)Timer.Act].Start( UnityEngine.Random.Range( 8.0f, 15.0f ) );
        m_fRotateWaitTime = UnityEngine.Random.Range( 5f, 10f );
        m_SimpleTimer[(int)Timer.Rotate].Start( UnityEngine.Random.Range( 5f, 10f ) );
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
        // Idling stops in battle mode and while the structure is destroyed, upgrading or building.
        // Neither timer's `Update` is called during these times.
        if( GameMgr.Instance.IsGameProcMode( ProcGame.Step.BattleMode ) == true )
        {
            return;
        }

        if( m_ObjectBase.m_eStatus == StructureBase.StructureStatus.Destroyed
            || m_ObjectBase.m_eStatus == StructureBase.StructureStatus.Upgrading
            || m_ObjectBase.m_eStatus == StructureBase.StructureStatus.Building )
        {
            return;
        }

        m_SimpleTimer[(int)Timer.Act].Update();
        if( true == m_SimpleTimer[(int)Timer.Act].CheckTimer() )
        {
            // When the `Act` timer fires, the second idle animation plays once and a new 8 to 15
            // second interval is drawn.
            m_ObjectBase.m_Animator.SetTrigger( GlobalValue.AP_IDLE_02 );
            m_SimpleTimer[(int)Timer.Act].Start( UnityEngine.Random.Range( 8.0f, 15.0f ) );
        }

        // 타겟 돌림
        if( m_ObjectBase.m_Table.Kind == (int)StructureTable.Kind.Tower )
        {
            // A `Tower` kind is treated as a `StructureDefence`, and only towers that have
            // `m_StructureRotate` turn.
            StructureDefence structure = m_ObjectBase as StructureDefence;
            if( structure.m_StructureRotate != null )
            {
                m_SimpleTimer[(int)Timer.Rotate].Update();
                if( true == m_SimpleTimer[(int)Timer.Rotate].CheckTimer() )
                {
                    // The int overload of `Random.Range` excludes its maximum, so the angle falls
                    // between -60 and 59.
                    structure.SetRotateAngle( UnityEngine.Random.Range( -60, 60 ) );
                    m_SimpleTimer[(int)Timer.Rotate].Start( UnityEngine.Random.Range( 5f, 10f ) );
                }
            }
        }
    }
}
