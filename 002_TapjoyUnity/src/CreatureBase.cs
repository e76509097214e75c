/*
 * Drives a battle creature in a Unity scene: it builds its transform, animator, shadow, rigidbody,
 * nav-mesh link and HP bar once its data is loaded, then handles movement, facing, status effects,
 * death and revival during battle. LoadComplete fills m_CreatureInfo and the table-driven parts
 * before any Init step reads them, and the Start*Move methods pass destinations to CompNavMesh and
 * switch the FSM state. Update runs each frame, either spinning the creature through a storm or
 * turning it toward its nav-mesh velocity, and it advances the shadow fade-in. Two SimpleTimers in
 * one array, indexed by the Timer enum, carry the storm and shadow-fade timing between calls.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class CreatureBase : ObjectBase
{
    public uint m_GatherLeftTime = 0;

    public CreatureInfo m_CreatureInfo = null;
    public Transform m_Shadow = null;
    private Rigidbody m_RigidBody = null;
    /// <summary>
    /// Sized by Timer.Max and indexed by casting a Timer value, so a new timer only needs a new
    /// enum entry placed before Max.
    /// </summary>
    private MathUtil.SimpleTimer[] m_SimpleTimer = new MathUtil.SimpleTimer[(int)Timer.Max];
    public EventCreature m_EventCreature = null;
    public CreatureEffect m_CreatureEffect = null;
    public TableSoundCreatureData m_TableSoundCreatureData = null;
    /// <summary>
    /// SetAdditionalSpeedPercent clamps it to the 0..1 range.
    /// </summary>
    public float m_AdditionalSpeedPercent = 0f; // 0 ~ 1
    /// <summary>
    /// Centre that the storm spin in Update orbits around; StartStorm sets it with y forced to 0.
    /// </summary>
    Vector3 m_vStormPos;
    
    private enum Timer
    {
        ShadowAlpha,
        Storm,
        Max,
    }

    public override void Awake()
    {
        base.Awake();

        // The shadow fade timer is built here with a default of 0.9, but SetShadowAlphaEaseIn
        // restarts it with its own duration.
        m_SimpleTimer[(int)Timer.ShadowAlpha] = new MathUtil.SimpleTimer(0.9f);
        m_SimpleTimer[(int)Timer.ShadowAlpha].SetType(MathUtil.SimpleTimer.Type.OneWay);
        m_SimpleTimer[(int)Timer.Storm] = new MathUtil.SimpleTimer();
    }

    public override void Update()
    {
        base.Update();

        float fDeltaTime = Time.smoothDeltaTime;
        // A storm takes over movement completely, so facing is not updated while the storm buff is
        // active.
        if (m_eBuffState == ObjectBuffState.Storm)
        {
            m_SimpleTimer[(int)Timer.Storm].Update();
            // 360 degrees times the frame time gives one full orbit per second; at 0.02 s a frame
            // that is 7.2 degrees.
            float fLast = fDeltaTime * 360.0f;
            m_Transform.RotateAround(m_vStormPos, Vector3.up, fLast);

            float fUpTime = m_SimpleTimer[(int)Timer.Storm].GetCurrentTime();
            float fDownTime = m_SimpleTimer[(int)Timer.Storm].GetCurrentTime(true);
            float fOffset = 0f;
            // The lift rises from 0 to 10 over the first second, holds at 10, then falls back over
            // the last second of the flagged reading; a flagged reading of 0.25 gives Lerp(10, 0,
            // 0.75) = 2.5.
            if (fUpTime <= 1.0f)
            {
                fOffset = Mathf.Lerp(0.0f, 10f, fUpTime);
            }
            else if (fDownTime <= 1.0f)
            {
                fOffset = Mathf.Lerp(10f, 0.0f, 1.0f - fDownTime);
            }
            else
            {
                fOffset = 10f;
            }

            // Height is pinned to 0 so that the visible lift comes only from the nav-mesh base
            // offset set below.
            m_Transform.localPosition = new Vector3(m_Transform.position.x, 0, m_Transform.position.z);
            // When the storm timer expires, the base offset goes back to the value for the move
            // type and the timer is stopped, so this branch does no more work on later frames.
            if (m_SimpleTimer[(int)Timer.Storm].CheckTimer())
            {
                if (m_CompNavMesh)
                    m_CompNavMesh.NavMeshBaseOffsetByMoveType();
                m_SimpleTimer[(int)Timer.Storm].Stop();
            }
            else
            {
                if (m_CompNavMesh)
                    m_CompNavMesh.NavMeshBaseOffset(fOffset);
            }
        }
        else if (GameMgr.Battle && GameMgr.Battle.IsDefencePlayBattleState())
           UpdateAngle(fDeltaTime);

        // Runs only while a fade started by SetShadowAlphaEaseIn is in progress.
        if (m_SimpleTimer[(int)Timer.ShadowAlpha].IsStart())
            UpdateShadowAlphaEaseIn();
    }

    protected override void UpdateHUD()
    {
        base.UpdateHUD();

        // HP bars are only managed in the Game proc; other procs keep the base HUD behaviour.
        if (!GameMgr.Proc.CurrentProcType.Equals(ProcBase.Type.Game))
            return;

        // Check show HP_Bar
        if (m_fShowHPTime > 0.0f)
        {
            m_bShowHPBar = true;
            // In Scout battles the countdown does not run, so once shown the bar stays visible.
            if( GameMgr.Battle.m_eKind != BattleMgr.BattleKind.Scout )
                m_fShowHPTime -= Time.deltaTime;
        }
        else
        {
            m_bShowHPBar = false;
        }
        
        // Update HUD
        if (IsUpdateHUDPos()) CalculateHUDTransform();
        if (m_HP_Bar != null)
        {
            UtilGameObject.SetActive(m_HP_Bar, m_bShowHPBar);
            if (m_HP_Bar.activeSelf)
            {
                // Subtracting half the screen size moves the position into coordinates centred on
                // the UI anchor; a top point of (640, 360) on a 1280x720 screen ends up at (0, 0).
                m_HP_Bar.transform.localPosition = m_HUDTop - (GameMgr.UI.m_AnchorScript.m_Screen_HalfVector);
                m_HP_Bar.transform.localScale = m_HUDScale;
                m_Sprite_HP_Bar.fillAmount = m_fHpPer;
            }
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Stopping the fade here keeps a re-enabled creature from resuming a half-finished fade.
        m_SimpleTimer[(int)Timer.ShadowAlpha].Stop();
    }

    /// <summary>
    /// Destroys the components and the shadow object this class added or adopted before the base
    /// teardown runs.
    /// </summary>
    public override void OnDestroy()
    {
        // Destroy Unity Components.
        if (m_ObjectColor != null) GameObject.Destroy(m_ObjectColor);
        if (m_EventCreature != null) GameObject.Destroy(m_EventCreature);
        if (m_RigidBody != null) GameObject.Destroy(m_RigidBody);

        // Destroy GameObjects.
        if (m_Shadow != null) GameObject.Destroy(m_Shadow.gameObject);

        base.OnDestroy();
    }

    /// <summary>
    /// Returns false without touching any component when the base load fails. Later steps depend on
    /// the table data that the base call sets.
    /// </summary>
    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew))
            return false;

        // Set HeroObjectColor
        UtilGameObject.SetColor(gameObject, new Color(m_TableShapeData.ColorR/255f, m_TableShapeData.ColorG/255f, m_TableShapeData.ColorB/255f));

        // Set Name
        gameObject.name = m_TableShapeData.Body;

        // Initialize components.
        bool bBattleMode = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode);
        // Must be set before InitTransform, because InitTransform reads the position from
        // m_CreatureInfo.
        m_CreatureInfo = info as CreatureInfo;
        m_b3DUIObject = (info._ID == 55000) ? true : false; // 3D UI

        //소리 관련
        m_TableSoundCreatureData = GameMgr.TableSoundCreature.Get(info._TID);
        
        InitTransform(bBattleMode);
        // A CompNavMesh is added only when the prefab already carries a NavMeshAgent. Without one,
        // every movement method below returns early on its null check.
        if (gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>())
        {
            m_CompNavMesh = gameObject.AddComponent<CompNavMesh>();
            if (m_CompNavMesh)
                m_CompNavMesh.InitNavMeshAgent();
        }
        InitAnimator();
        InitShadow();
        InitRigidBody();
        // HP bars are built only in game mode and never for the 3D UI object.
        if (GameMgr.IsGameMode() && !m_b3DUIObject)
            InitHUD();

        m_ObjectColor = UtilGameObject.GetComponentForce<ObjectColor>(gameObject);
        // The ObjectColor component is ensured first. SetAlpha also sets the shadow alpha, so
        // InitShadow has to have run before this call.
        SetAlpha(1.0f);
        tag = "Tag_CreatureNormal";

        return true;
    }

    /// <summary>
    /// Keeps the level stored in m_CreatureInfo in step with the new level, because GetSkillLv
    /// reads every skill level from it.
    /// </summary>
    public override bool InitBaseInfo(byte Lv)
    {
        base.InitBaseInfo(Lv);
        if (m_CreatureInfo != null)
            m_CreatureInfo._Lv = Lv;
        return true;
    }

    protected void InitTransform(bool bBattleMode)
    {
        // Setting pos info
        m_Transform.localPosition = new Vector3(m_CreatureInfo._PosX, m_CreatureInfo._PosY, m_CreatureInfo._PosZ);
        // Battle mode spawns the creature facing along identity; otherwise it is turned 90 degrees
        // about Y.
        m_Transform.localRotation = bBattleMode ? Quaternion.identity : Quaternion.Euler(0, 90f, 0);

        // Own creatures are grouped under the player's creature root, except during replays.
        if (m_Own && (GameMgr.Battle.m_eKind != BattleMgr.BattleKind.Replay))
            m_Transform.parent = GameMgr.Pc.m_PcOwnCreatureRoot.transform;

        // Init movePos
        m_vMovePos = m_Transform.localPosition;
    }

    protected void InitAnimator()
    {
        m_Animator = gameObject.GetComponentInChildren<Animator>();
        // Creatures without an Animator skip the idle animation, the event hookup and the effect
        // setup.
        if (!m_Animator) return;

        // Initialize Idle Animation
        if (m_b3DUIObject)
            m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.LOBBY_IDLE_01));
        else
            m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01));

        // Init event creature
        m_EventCreature = UtilGameObject.GetComponentForce<EventCreature>(m_Animator.gameObject);
        m_EventCreature.m_CreatureBase = this;

        //Creature Effect를 갖다놨음.
        m_CreatureEffect = m_Animator.gameObject.GetComponent<CreatureEffect>();
        //GameObj에 Creature Effect붙어있으면
        if (m_CreatureEffect != null)
            m_CreatureEffect.LoadSetEffect(this, EffectMgr.Type.Creature);
    }

    protected void InitShadow()
    {
        Transform shadow = m_Transform.Find("Shadow");
        // An existing child named Shadow is reused; otherwise the shadow prefab named by the shape
        // table is loaded.
        GameObject obj = (null != shadow) ? shadow.gameObject : GameMgr.Resource.LoadPrefab("Prefab/GameObject/", m_TableShapeData.Shadow, ResourceMgr.Type.Max);
        m_Shadow = obj.transform;
        m_Shadow.parent = m_Transform;
        // Move type 2 puts the shadow at -4; every other type puts it just above the ground at
        // 0.05.
        m_Shadow.localPosition = new Vector3(0.0f, (m_Table.MoveType == 2) ? -4.0f : 0.05f, 0.0f);
        m_Shadow.localRotation = Quaternion.identity;
        // A missing or non-positive table scale falls back to 1.
        float fScale = (m_TableShapeData.ShadowScale > 0.0f) ? m_TableShapeData.ShadowScale : 1.0f;
        m_Shadow.localScale = new Vector3(fScale, fScale, fScale);// 앵커 오브젝트 크기의 영향을 받음 #bug3
        // The rename lets a later Find("Shadow") locate the loaded prefab as well.
        m_Shadow.name = "Shadow";
        m_Shadow.GetComponent<Shadow>().SetDegree(GameMgr.Terrain.m_LightDegree);
        UtilGameObject.SetActive(m_Shadow.gameObject, true);
    }
    public override void SetAlpha(float alpha)
    {
        base.SetAlpha(alpha);
        SetShadowAlpha(alpha);
    }

    Renderer m_ShadowRenderer;
    /// <summary>
    /// Does nothing without a shadow. The renderer is looked up once and cached, and the alpha is
    /// capped at 150/255 (about 0.59), so SetAlpha(1.0) leaves the shadow semi-transparent.
    /// </summary>
    public void SetShadowAlpha(float alpha)
    {
        if (!m_Shadow)
            return;

        if (null == m_ShadowRenderer)
            m_ShadowRenderer = m_Shadow.GetComponent<Renderer>();

        // Renderer.material hands back a material instance for this renderer, so changing its
        // colour does not touch other shadows that share the asset.
        Material material = m_ShadowRenderer.material;        
        material.color = new Color(material.color.r, material.color.g, material.color.b, Mathf.Min(150.0f / 255, alpha));
    }

    /// <summary>
    /// Starts a fade of fTime seconds and sets the shadow fully transparent at once, so the first
    /// frame does not flash at the old alpha.
    /// </summary>
    public void SetShadowAlphaEaseIn(float fTime)
    {        
        m_SimpleTimer[(int)Timer.ShadowAlpha].Start(fTime);
        SetShadowAlpha(0.0f);
    }

    /// <summary>
    /// While the timer runs, ExpoEaseIn maps the elapsed time onto 0..150/255 over the timer's
    /// duration. Once it expires the alpha is set to 1.0 and SetShadowAlpha caps it back to
    /// 150/255.
    /// </summary>
    void UpdateShadowAlphaEaseIn()
    {
        m_SimpleTimer[(int)Timer.ShadowAlpha].Update();
        float fAlpha = 1.0f;
        if (m_SimpleTimer[(int)Timer.ShadowAlpha].CheckTimer())
            m_SimpleTimer[(int)Timer.ShadowAlpha].Stop();
        else
            fAlpha = EaseAnimation.ExpoEaseIn(m_SimpleTimer[(int)Timer.ShadowAlpha].GetCurrentTime(), 0.0f, 150.0f / 255, m_SimpleTimer[(int)Timer.ShadowAlpha].Duration);
        SetShadowAlpha(fAlpha);
    }

    /// <summary>
    /// A kinematic body without gravity is never moved by physics. It only follows transform and
    /// nav-mesh movement.
    /// </summary>
    protected void InitRigidBody()
    {
        m_RigidBody = UtilGameObject.GetComponentForce<Rigidbody>(gameObject);
        m_RigidBody.useGravity = false;
        m_RigidBody.isKinematic = true;
    }
    

    // ====================================
    #region View Utility
    public void InitBattleModeSettings( Vector3 pos, byte lv = 255, bool bRevival = false )
    {
        SetAlpha(1.0f);

        Reset(ObjectBase.ResetKind.BattleStart);
        SetSuspendedFSMUpdate(false);

        // Clearing the back-move flag lets StartMove issue destinations again.
        m_bBackMove = false;
        if (!bRevival)
        {
            m_bUseDiePassive = false;
            m_bSummon = false;
        }

        if (m_Shadow)
            m_Shadow.gameObject.SetActive(true);

        if (lv != 255)
            InitBaseInfo(lv);

        if (m_CompNavMesh)
        {
            // The base offset is reset before SetPos so that a creature coming out of a storm does
            // not keep its lift.
            m_CompNavMesh.NavMeshBaseOffsetByMoveType();
            m_CompNavMesh.NavMeshEnable(true);
        }

        m_Transform.localRotation = Quaternion.identity;
        SetPos(pos);
        SetActive(true);
    }

    /// <summary>
    /// Fills the ref outputs from the creature's sound table. Without a table it returns an empty
    /// name, volume 1 and no delay.
    /// </summary>
    public override void GetSoundName(string type, ref string soundName, ref float volume, ref float delay)
    {
        if(m_TableSoundCreatureData == null)
        {
            LogMgr.Message("CreatureSound", "There's no table data for TID " + m_Table.TID.ToString());
            soundName = string.Empty;
            volume = 1.0f;
            delay = 0.0f;
            return;
        }

        switch( type )
        {
            case "Fire" :
                // An empty Fire list returns without writing to the ref values, so the caller
                // keeps whatever it passed in. Hit works the same way.
                if (m_TableSoundCreatureData.Fire.Count == 0)
                    return;

                // The integer Random.Range excludes its upper bound, so the index always falls in
                // 0..Count-1.
                int ranf = UnityEngine.Random.Range(0, m_TableSoundCreatureData.Fire.Count);
                soundName = m_TableSoundCreatureData.Fire[ranf];
                volume = m_TableSoundCreatureData.FireVolume;
                delay = m_TableSoundCreatureData.FireDelay;
                break;
            case "Hit" :
                if (m_TableSoundCreatureData.Hit.Count == 0)
                    return;

                soundName = m_TableSoundCreatureData.Hit[UnityEngine.Random.Range(0, m_TableSoundCreatureData.Hit.Count)];
                volume = m_TableSoundCreatureData.HitVolume;
                delay = m_TableSoundCreatureData.HitDelay;
                break;
            case "Beat":
                soundName = m_TableSoundCreatureData.Beat;
                volume = m_TableSoundCreatureData.BeatVolume;
                delay = m_TableSoundCreatureData.BeatDelay;
                break;
            case "Die" :
                soundName = m_TableSoundCreatureData.Die;
                volume = m_TableSoundCreatureData.DieVolume;
                delay = m_TableSoundCreatureData.DieDelay;
                break;
            case "Skill":
                soundName = m_TableSoundCreatureData.Skill;
                volume = m_TableSoundCreatureData.SkillVolume;
                delay = m_TableSoundCreatureData.SkillDelay;
                break;
            case "Select":
                soundName = m_TableSoundCreatureData.Select;
                volume = m_TableSoundCreatureData.SelectVolume;
                delay = m_TableSoundCreatureData.SelectDelay;
                break;
            case "Voice" :
                soundName = m_TableSoundCreatureData.Voice;
                volume = m_TableSoundCreatureData.VoiceVolume;
                delay = m_TableSoundCreatureData.VoiceDelay;
                break;
            case "Action1" :
                soundName = m_TableSoundCreatureData.Action1;
                volume = m_TableSoundCreatureData.Action1Volume;
                delay = m_TableSoundCreatureData.Action1Delay;
                break;
            case "Action2" :
                soundName = m_TableSoundCreatureData.Action2;
                volume = m_TableSoundCreatureData.Action2Volume;
                delay = m_TableSoundCreatureData.Action2Delay;
                break;
            // An unknown type leaves all three outputs unchanged.
            default :
                break;    
        }
    }
#endregion // View Utility

    // ====================================
#region Move
    public override void SetPos(Vector3 vPos)
    {
        // The position is applied both to the transform and to the nav-mesh agent, so the agent
        // does not drag the creature back.
        base.SetPos(vPos);

        if (m_CompNavMesh != null)
            m_CompNavMesh.SetPos(vPos);
    }

    /// <summary>
    /// Ignores the request when the creature is dead, has no valid nav mesh, is in a back move, has
    /// a move debuff, or is already heading to the same point. Height is zeroed first so the
    /// comparison and the direction ignore Y.
    /// </summary>
    public void StartMove(Vector3 kMovePos)
    {
        kMovePos.y = 0.0f;
        if (IsDie() || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false )
            return;
        
        if (m_bBackMove)
            return;

        if (IsMoveDebuffState())
            return;

        if (kMovePos == m_vMovePos)
            return;

        m_vMovePos = kMovePos;
        m_CompNavMesh.NavMeshDestination(kMovePos);
        // When the target equals the current position, Normalize leaves a zero vector, and
        // UpdateAngle then skips turning.
        m_vDirection = m_vMovePos - m_Transform.localPosition;
        m_vDirection.y = 0.0f;
        m_vDirection.Normalize();
    }

    /// <summary>
    /// Records the skill target or position even when the creature cannot move right now. With a
    /// target, the skill position is zero and the target is used instead. A target already in range
    /// switches to ATTACK; otherwise the creature moves toward kMovePos.
    /// </summary>
    public void StartSkillMove(Vector3 kMovePos, ObjectBase kTarget = null, bool bBattleDrop = false)
    {
        kMovePos.y = 0.0f;
        if (IsDie() || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false )
            return;

        // The battle-start AI skill is tried first unless this is a battle drop or
        // m_bBattleStartSkillUse is already set.
        if (false == bBattleDrop && false == m_bBattleStartSkillUse)
            UseBattleStartAISkill();

        m_GoTarget = kTarget;
        if (null == m_GoTarget)
            m_vSkillMovePos = kMovePos;
        else
            m_vSkillMovePos = Vector3.zero;

        if (IsMoveDebuffState())
            return;

        // In IDLE or ATTACK the stored target and position are kept, but no state change or
        // destination is issued.
        if (m_FSMSystem.CurrentStateID == (int)FSMStateID.IDLE || m_FSMSystem.CurrentStateID == (int)FSMStateID.ATTACK)
            return;

        Vector3 vDir;
        if (m_GoTarget && CheckAttackRange(m_GoTarget, out vDir))
        {
            if (m_FSMSystem.CurrentStateID != (int)FSMStateID.ATTACK)
                m_FSMSystem.PerformTransition(FSMStateID.ATTACK);
        }
        else
        {
            if (m_FSMSystem.CurrentStateID != (int)FSMStateID.MOVE)
                m_FSMSystem.PerformTransition(FSMStateID.MOVE);

            m_vMovePos = kMovePos;
            m_CompNavMesh.NavMeshDestination(kMovePos);
        }

        m_bSkillMoveCheck = false;
        StartCoroutine(CoSetSkillMoveActive(2.0f));//이동하는 스킬은 Velocity가 Zero일수도 있기에 Velocity 체크후 스킬 사용한다.
    }

    public bool m_bSkillMoveCheck = false;
    /// <summary>
    /// Sets m_bSkillMoveCheck to true after the delay. Each caller clears it just before starting
    /// the coroutine.
    /// </summary>
    IEnumerator CoSetSkillMoveActive(float fDelayTime = 0.0f)
    {
        yield return new WaitForSeconds(fDelayTime);
        m_bSkillMoveCheck = true;
    }

    public float m_NavMeshCheckTimer = 0.0f;

    /// <summary>
    /// Sets m_bBackMove before the debuff and state checks, so later StartMove calls are blocked
    /// even when this call returns early. InitBattleModeSettings clears the flag.
    /// </summary>
    public void StartBackMove(Vector3 kMovePos)
    {
        kMovePos.y = 0.0f;
        if (IsDie() || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false)
            return;

        m_vSkillMovePos = kMovePos;
        m_bBackMove = true;
        m_GoTarget = null;

        if (IsMoveDebuffState())
            return;

        if (m_FSMSystem.CurrentStateID == (int)FSMStateID.IDLE || m_FSMSystem.CurrentStateID == (int)FSMStateID.ATTACK)
            return;

        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.MOVE)
            m_FSMSystem.PerformTransition(FSMStateID.MOVE);

        m_vMovePos = kMovePos;
        m_CompNavMesh.NavMeshDestination(kMovePos);
    }

    /// <summary>
    /// A knockback skips the debuff and state checks and forces HIT, so it also interrupts ATTACK
    /// and IDLE.
    /// </summary>
    public void StartKnockBackMove(Vector3 kMovePos)
    {
        kMovePos.y = 0.0f;
        if (IsDie() || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false)
            return;

        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.HIT)
            m_FSMSystem.PerformTransition(FSMStateID.HIT);

        m_vMovePos = kMovePos;
        m_CompNavMesh.NavMeshDestination(kMovePos);
    }

    /// <summary>
    /// Fear movement always enters MOVE and overrides both the skill position and the move target.
    /// </summary>
    public void StartFearMove(Vector3 kMovePos)
    {
        kMovePos.y = 0.0f;
        if (IsDie() || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false)
            return;

        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.MOVE)
            m_FSMSystem.PerformTransition(FSMStateID.MOVE);

        m_vSkillMovePos = kMovePos;
        m_vMovePos = kMovePos;
        m_CompNavMesh.NavMeshDestination(kMovePos);
    }

    /// <summary>
    /// Needs an Animator as well. When entering MOVE it first plays the idle clip. It then plays
    /// the animator at three times normal speed while the rush runs.
    /// </summary>
    public void StartRushStunMove( Vector3 kMovePos )
    {
        kMovePos.y = 0.0f;
        if (IsDie() || m_Animator == null || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false)
            return;

        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.MOVE)
        {
            m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01));
            m_FSMSystem.PerformTransition(FSMStateID.MOVE);
        }

        m_vSkillMovePos = kMovePos;
        m_vMovePos = kMovePos;
        m_CompNavMesh.NavMeshDestination(kMovePos);

        m_Animator.speed = 3.0f;        
        m_bSkillMoveCheck = false;
        StartCoroutine(CoSetSkillMoveActive(0.5f));//스턴 이동 스킬은 Velocity가 Zero이기 때문에 약간의 Delay를 준다.

    }

    /// <summary>
    /// When the current skill has a child skill, the creature drops its target, moves the skill
    /// position one unit along its current velocity, switches the active skill to the child and
    /// returns to IDLE.
    /// </summary>
    public void UseRushEndSkill()
    {
        if (IsDie() || m_Animator == null || m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false)
            return;


        byte byLv = GetSkillLv(m_UseSkillTID);
        TableSkillData table_skill = null;
        TableSkillValueData table_skill_value = null;
        SkillMgr.GetSkillTable(m_UseSkillTID, byLv, ref table_skill, ref table_skill_value);
        if (null != table_skill && null != table_skill_value)
        {
            TableSkillData table_child = null;
            TableSkillValueData table_value_child = null;
            SkillMgr.GetSkillTable(table_skill.ChildSkillTID, byLv, ref table_child, ref table_value_child);
            if (null != table_child && null != table_value_child)
            {
                m_GoTarget = null;
                m_SkillUsePos += m_CompNavMesh.Velocity.normalized;
                m_UseSkillTID = table_child.TID;
                if (m_FSMSystem.CurrentStateID != (int)FSMStateID.IDLE)
                    m_FSMSystem.PerformTransition(FSMStateID.IDLE);
            }
        }

        // Called with the parent tables whenever the guard passes, even when the table lookup
        // returned nothing.
        GameMgr.Skill.ReleaseSkill(this, table_skill, table_skill_value);

    }

    /// <summary>
    /// Starts the spin and lift that Update runs around kPos for fTime seconds. Unlike the movement
    /// methods, it does not check whether the creature is dead.
    /// </summary>
    public void StartStorm(Vector3 kPos, float fTime)
    {
        kPos.y = 0.0f;
        if (m_CompNavMesh == null || m_CompNavMesh.IsNavMeshValid() == false)
            return;

        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.HIT)
            m_FSMSystem.PerformTransition(FSMStateID.HIT);

        // The lift rises over the first second and falls over the last second, so durations under
        // 2 seconds make the two phases overlap.
        if (fTime < 2f)
            Debug.LogWarning(string.Format("fTime({0}) less 2 second on CreatrueBase.StartStorm()", fTime));

        m_SimpleTimer[(int)Timer.Storm].Start(fTime);
        m_vStormPos = kPos;
    }

	/// <summary>
	/// Skipped for destroyed or inactive objects. Resetting m_vMovePos to the current position
	/// means a later StartMove to the old target is no longer ignored.
	/// </summary>
	public void StopMove()
    {
		if (!gameObject || !m_Transform || !gameObject.activeInHierarchy)
			return;

        m_vMovePos = m_Transform.localPosition;
        if (m_CompNavMesh != null)
            m_CompNavMesh.NavMeshStop();
    }
    
    /// <summary>
    /// Turns the creature about Y toward m_vDirection at m_RotateSpeed degrees per second, taking
    /// the shorter way around. It only turns in ATTACK, IDLE or DIE.
    /// </summary>
    public virtual void UpdateAngle(float deltaTime)
    {
        if (IsMoveDebuffState())
            return;

        if (m_CompNavMesh == null)
            return;

        //네비매쉬에서 패쓰를 찾으면 벨로시티값 쓰고 아니면 기존의 공격방향값을 그대로 쓰도록 함
        if (m_CompNavMesh.HasPath())
        {   //납득이 안되는 것이 벨로시티값이... (0,0,0)으로 들어오는 경우가 뜨문뜨문 있음
            if (m_CompNavMesh.Velocity.normalized != Vector3.zero)
                m_vDirection = m_CompNavMesh.Velocity.normalized;
        }

        // A zero direction has no LookRotation to turn toward, so the method stops here.
        if (m_vDirection == Vector3.zero)
            return;

        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.ATTACK && m_FSMSystem.CurrentStateID != (int)FSMStateID.IDLE && m_FSMSystem.CurrentStateID != (int)FSMStateID.DIE)
            return;

        float fRotY = m_Transform.localRotation.eulerAngles.y;

        Quaternion vRot = Quaternion.LookRotation(m_vDirection);
        float fDestRotY = vRot.eulerAngles.y;

        if (fRotY == fDestRotY)
            return;

        float fAbsValue = 0.0f;
        // When the direct difference is the shorter arc, the angle steps straight toward the
        // target and is clamped there. Otherwise it steps the other way across the 0/360 seam and
        // snaps to the target once it passes it.
        if (fDestRotY > fRotY)
        {
            fAbsValue = fDestRotY - fRotY;
            float kInverseValue = 360.0f - fDestRotY + fRotY;

            //반대 방향으로 도는게 더 빠른 경우.
            if (kInverseValue > fAbsValue)
            {
                fRotY += deltaTime * m_RotateSpeed;
                if (fRotY > fDestRotY) 
                    fRotY = fDestRotY;
            }
            else
            {
                fRotY -= deltaTime * m_RotateSpeed;
                if (fRotY < 0.0f) 
                    fRotY += 360.0f;
                if (fRotY > 180.0f && fRotY < fDestRotY) 
                    fRotY = fDestRotY;
            }
        }
        else
        {
            fAbsValue = fRotY - fDestRotY;
            float kInverseValue = 360.0f - fRotY + fDestRotY;

            //반대 방향으로 도는게 더 빠른 경우.
            if (kInverseValue > fAbsValue)
            {
                fRotY -= deltaTime * m_RotateSpeed;
                if (fRotY < fDestRotY) 
                    fRotY = fDestRotY;
            }
            else
            {
                // Example with speed 180 and a 0.1 s frame: from 350 toward 10, the direct gap is
                // 340 and the wrap gap is 20, so the angle goes 350 to 368, then wraps to 8. On
                // the next frame the gap is 2, so it steps to 26 and is clamped to 10.
                fRotY += deltaTime * m_RotateSpeed;
                if (fRotY > 360.0f)
                    fRotY -= 360.0f;
                if (fRotY < 180.0f && fRotY > fDestRotY) 
                    fRotY = fDestRotY;                    
            }
        }

        vRot.eulerAngles = new Vector3(0.0f, fRotY, 0.0f);
        m_Transform.localRotation = vRot;        
    }
#endregion

    // ====================================
#region Initialize Component
    protected virtual void InitHUD()
    {
        // Heroes get the large bar; other creatures get the small bar when narrower than 2 and the
        // medium bar otherwise.
        if (IsHeroCreature())
        {
            GameMgr.UI.InitFrames(ref m_HP_Bar, GameMgr.ProcGame.m_Creature_Hp_Bar_L, GameMgr.ProcGame.m_HUDRoot, false, true);
        }
        else
        {
            if (GetWidth() < 2f)
            {
                GameMgr.UI.InitFrames(ref m_HP_Bar, GameMgr.ProcGame.m_Creature_Hp_Bar_S, GameMgr.ProcGame.m_HUDRoot, false, true);
            }
            else
            {
                GameMgr.UI.InitFrames(ref m_HP_Bar, GameMgr.ProcGame.m_Creature_Hp_Bar_M, GameMgr.ProcGame.m_HUDRoot, false, true);
            }
        }

        m_Sprite_HP_Bar = m_HP_Bar.transform.Find("Sprite_HP_Bar").GetComponent<UISprite>();
        m_Sprite_HP_Bar.spriteName = "ProgressBar_White";
        // Own creatures are green and others red, with the colours swapped in SiegeExp battles; an
        // own creature in SiegeExp shows red.
        m_Sprite_HP_Bar.color = ((GameMgr.ProcGame.m_eBattleType == BattleType.SiegeExp) ? !m_Own : m_Own) ? Color.green : Color.red;
        m_NameLabel = m_HP_Bar.transform.Find("NameText").GetComponent<UILabel>();
        m_NameLabel.text = UIMgr.GetString(m_Table.Name);
        m_NameLabel.gameObject.SetActive(false);
    }
#endregion

    /// <summary>
    /// Stops the creature and enters DIE, then runs die passives from the hero and from soul-absorb
    /// attackers, records the kill, and updates the battle lists and UI.
    /// </summary>
    public override void SetDead(bool alreadyCorpse = false)
    {
        base.SetDead(alreadyCorpse);

        // Stop event
        StopMove();

        m_FSMSystem.PerformTransition(FSMStateID.DIE);

        CreatureHero hero = GameMgr.Battle.m_BattleHero;
        if (hero)
            hero.UseCreatureDiePassive(this);

        Dictionary<ushort, BattleCreature> attackerList = GameMgr.Battle.GetBattleCreatureByPassiveSkill(SkillType.CreatureDiePassive, SkillKind.SoulAbsorb, this);
        Dictionary<ushort, BattleCreature>.Enumerator enumAttacker = attackerList.GetEnumerator();
        // The loop is bounded by Count and advances the enumerator by hand, one step for each
        // entry.
        for (int i = 0; i < attackerList.Count; ++i)
        {
            enumAttacker.MoveNext();
            BattleCreature attacker = enumAttacker.Current.Value as BattleCreature;
            CreatureAttacker tempCreatureAttacker = attacker.m_CreatureBase as CreatureAttacker;

            // Each attacker's own passive tables are sent as a BattleStartPassive parameter, used
            // from that attacker's position.
            SkillParam paramDiePassive = new SkillParam(SkillType.BattleStartPassive);
            paramDiePassive.m_SkillData = tempCreatureAttacker.m_AttackerPassive;
            paramDiePassive.m_SkillValueData = tempCreatureAttacker.m_AttackerPassiveValue;
            paramDiePassive.m_UsePos = tempCreatureAttacker.m_Transform.localPosition;
            tempCreatureAttacker.UsePassiveSkill(paramDiePassive); 
        }
        
        BattleCreature pkBattleCreature = GameMgr.Battle.GetBattleCreature(m_CreatureInfo._ID);
        // A kill event is posted only while the undead-summon HP percentage is zero and the
        // creature has not just been revived.
        if (pkBattleCreature != null && Mathf.Approximately(m_fUndeadSummonHpPer, 0.0f))
        {
            if (m_bRevivalObject == false)
            {
                BattleObject battleObject = new BattleObject();
                battleObject._Tid = m_CreatureInfo._TID;
                battleObject._StructureID = m_CreatureInfo._ParentID;
                battleObject._Lv = m_CreatureInfo._Lv;
                battleObject._Cnt = 1;
                GameMgr.Battle.AddBattleEvent(battleObject, m_Transform.localPosition, (m_Own) ? BattleEventType.MonKilled : BattleEventType.EnemyMonKilled, 0, pkBattleCreature.m_GroupIndex, pkBattleCreature.m_DropIndex);
            }

            {
                // Unless a revival is pending, the creature leaves the battle map; non-summon,
                // non-hero creatures also join the dead list.
                if (m_bRevival == false)
                {
                    if ((m_bSummon == false) && (pkBattleCreature.m_CreatureBase.IsHeroCreature() == false))
                        GameMgr.Battle.m_DieBattleCreatureList.Add(pkBattleCreature);
                    GameMgr.Battle.m_BattleCreatureMap.Remove(m_CreatureInfo._ID);

                    if (GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Normal || GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Practice)
                    {
                        if (m_Own && !m_bSummon)
                            GameMgr.ProcGame.m_BattleUI.RefreshDieUI(pkBattleCreature.m_GroupIndex, true);
                    }
                }
            }
        }

        // Cleared after every death, so a revived creature skips the kill event only once.
        m_bRevivalObject = false;
        
        // When a structure-kind object dies, the battle counts it as fully destroyed and starts
        // the battle-end sequence.
        if (m_Table.Kind == (byte)ENUM_OBJECT_KIND.STRUCTURE)
        {
            //실시간 정보가 80% 갱신 살의 버그로 인해 전체 파괴 정보로 보내준다!!
            GameMgr.Battle.m_nDestroyedStructureCount = GameMgr.Battle.m_nTotalStructureCount;
            GameMgr.Battle.m_nDestroyedRateForReward = GameMgr.Battle.m_nTotalDestroyRateForReward;
            GameMgr.Battle.RefreshRealtimeDamage();
            GameMgr.Battle.RefreshRealtimeReward(0, true);
            GameMgr.Battle.StartCoroutine(GameMgr.Battle.CoBattleEndDirect());
        }

        if (GameMgr.ProcGame.m_eBattleType == BattleType.SiegeExp && m_Own && !m_bSummon)
            GameMgr.Battle.AddMana(m_Table.GetMP, m_Transform.localPosition);
        
    }

    
    /// <summary>
    /// Outside the play state, the creature is only removed from the battle and deactivated.
    /// Otherwise it comes back with m_fRevivalHpPer percent of its max HP.
    /// </summary>
    public void SetRevival(BattleCreature kBattleCreature = null)
    {
        if (!GameMgr.Battle.IsPlayBattleState())
        {
            if (kBattleCreature == null)
                kBattleCreature = GameMgr.Battle.GetBattleCreature(m_CreatureInfo._ID);

            GameMgr.Battle.m_BattleCreatureMap.Remove(m_CreatureInfo._ID);

            if (GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Normal || GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Practice)
            {
                if (m_Own && !m_bSummon)
                    GameMgr.ProcGame.m_BattleUI.RefreshDieUI(kBattleCreature.m_GroupIndex, true);
            }

            SetActive(false);

            return;
        }

        // m_fRevivalHpPer is a percentage: with max HP 1200 and 50, HP becomes 600 and m_fHpPer
        // becomes 0.5.
        m_nHP = Mathf.RoundToInt(m_StatPoint.GetMaxHP() * m_fRevivalHpPer * 0.01f);
        m_fHpPer = m_fRevivalHpPer * 0.01f;
        m_fShowHPTime = 4.0f;
        m_bShowHPBar = false;
        m_bCalledSetDeadFunc = false;
        m_bRevival = false;
        // Set so that the next SetDead does not post a second kill event for this creature.
        m_bRevivalObject = true;
        m_fRevivalHpPer = 0.0f;
        if (m_FSMSystem.CurrentStateID != (int)FSMStateID.HIT)
            m_FSMSystem.PerformTransition(FSMStateID.HIT);
        // HIT is entered before the reset, and the level stays as it was because 255 is passed.
        InitBattleModeSettings(m_Transform.localPosition, 255, true);

        if (kBattleCreature != null)
        {
            GameMgr.Battle.AddBattleCreature(kBattleCreature.m_CreatureBase, kBattleCreature);

            if (GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Normal || GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Practice)
            {
                if (m_Own && !m_bSummon)
                    GameMgr.ProcGame.m_BattleUI.RefreshDieUI(kBattleCreature.m_GroupIndex, false);
            }
        }

        //부활 이펙트 노플
        float fScale = GetWidth() / 1.0f;//타겟 사거리 / 이펙트 사거리
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, GlobalValue.s_RegenEffect[(int)m_Table.Race], m_Transform.localPosition, fScale, 3.0f, null);
    }

    public void SetAdditionalSpeedPercent(float percent)
    {
        // For example, 1.5 is stored as 1 and -0.2 is stored as 0.
        m_AdditionalSpeedPercent = Mathf.Clamp(percent, 0, 1);
    }
    
    public bool PathComplete()
    {
        // Returns false when there is no nav mesh instead of reporting a completed path.
        if (m_CompNavMesh == null)
            return false;

        return m_CompNavMesh.IsPathComplete();
    }

    /// <summary>
    /// Every skill uses the creature's level, whatever TID is passed.
    /// </summary>
    public override byte GetSkillLv(uint uSkillTID)
    {
        return m_CreatureInfo._Lv;
    }

    //동작되고 있는 애니 Effect를 전부 Recycle 시키고.
    public void ClearCurPlayObjectEffect()
    {
        if (!m_CreatureEffect)
            return;
        // Coroutines are stopped before the list is recycled and cleared, and each effect is
        // recycled before the list is emptied.
        m_CreatureEffect.StopAllCoroutines();
        for (int i = 0; i < m_CreatureEffect.m_CurPlayAniEffectList.Count; ++i)
            m_CreatureEffect.m_CurPlayAniEffectList[i].RecycleEffect();
        m_CreatureEffect.m_CurPlayAniEffectList.Clear();
    }
}
