/*
 * Moves a projectile toward its target each frame according to its BulletType, detects arrival,
 * applies the skill hit and then recycles itself. Init must run after the public fields are set:
 * it fixes the aim point, the direction and the per-type motion values. Update calls CheckHit
 * before moving. A hit then does one of four things: it turns a Return bullet back toward its
 * user, starts guided mode for ParabolaGuided, or calls Hit and then either chains to the next
 * nearby target or starts BulletDestroy. Laser types stay in place and stretch their z scale
 * toward the target. A tick buff, when set, applies its child skill periodically along the way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bullet : MonoBehaviour
{
    public enum AccelerationType
    {
        None,
        Linear,
        Multiple,
    };

    [SerializeField]
    public float m_Speed = 10.0f;
    [SerializeField]
    public float m_fParabolicAngle = 45.0f;
    public EffectMgr.EffectLoad m_LoadBullet;

    public BulletType m_Type;

    public ObjectBase m_User;
    public ObjectBase m_Target;
    public TableSkillData m_SkillData;
    public TableSkillValueData m_SkillValueData;
    public BuffInfo m_TickBuffInfo;
    public TableSkillData m_ChainSkillData;
    public TableSkillValueData m_ChainSkillValueData;
    public Vector3 m_TargetPos;
    public Vector3 m_StructureRandPos;
    /// <summary>
    /// Its meaning depends on the type. For Line it is the speed gain per second, for parabolas a 0
    /// to 1 lift factor, and for lasers the growth rate of m_fTimeDelta.
    /// </summary>
    public float m_AccelSpeed;
    public bool m_DontRotate;
    public AccelerationType m_AccelType;

    public class ChainObjectInfo
    {
        public Vector3 m_StartPos;
        public ObjectBase m_User;
        public ObjectBase m_Target;
        public GameObject m_GameObject;
    }

    private Transform m_Transform;
    private Vector3 m_vDir;
    private float m_Time;
    /// <summary>
    /// This is the laser's progress per second. The beam reaches its target when m_Time gets to 1.
    /// </summary>
    private float m_fTimeDelta;
    private float m_fDamageTick;
    private float m_fDamageTickTime;
    private float m_fHitEffectTick;
    private float m_fHitEffectTickTime;
    private float m_fBulletContinueTime;
    private bool m_bDestroyDelay;
    private float m_fDestroyDelayTime;
    private Vector3 m_ParabolicVelocity = Vector3.zero;
    private float m_ParabolicGravity;
    private Matrix4x4 m_ParabolicTransformed = Matrix4x4.identity;
    private List<ObjectBase> m_ChainTargetList = new List<ObjectBase>();
    private List<ChainObjectInfo> m_ChainObjectList = new List<ChainObjectInfo>();
    private int m_nChainHit = 0;
    /// <summary>
    /// Holds the IDs of characters already hit by chain or tick-buff damage. It is passed to target
    /// searches and SkillHit, and its count drives the tick damage multiplier.
    /// </summary>
    public Dictionary<ushort, bool> m_OnceDamageCharMap = new Dictionary<ushort, bool>();
    /// <summary>
    /// True only on the outward leg of a Return bullet.
    /// </summary>
    private bool m_bBeforeReturn;
    /// <summary>
    /// Set by ParabolaGuideStart. It stops parabola movement, and for Line and Return bullets it
    /// makes the target's death count as a hit.
    /// </summary>
    private bool m_bGuideMode;
    private TrailRenderer m_TrailRenderer;
    private bool m_bTrailHit = false;     //해당 옵션 활성화중에 타겟에 부딧히면 true. 트레일 끄고만 있는 중인지 판단.

    void Awake()
    {
        m_Transform = transform;
    }

    void OnDestroy()
    {
        for (int i = 0; i < m_ChainObjectList.Count; ++i)
            Destroy(m_ChainObjectList[i].m_GameObject);
    }

    public void Init()
    {
        if (m_Target)
        {
            m_TargetPos = m_Target.GetTargetPos();

            if (m_Target.IsStructure())
            {
                // Structures get a random aim point on their footprint. With GridX 4 and cell size
                // 1, the radius is 2, so x falls within ±1 and z within -1..0. This is rotated
                // toward the flight direction, so negative z lies on the near side.
                Vector3 dir = m_TargetPos - m_Transform.localPosition;
                dir.y = 0.0f;
                Quaternion rot = Quaternion.LookRotation(dir);
                float radius = m_Target.m_Table.GridX * GameMgr.GameSetting.GridCellSize * 0.5f;
                m_StructureRandPos.x = radius * UnityEngine.Random.Range(-0.5f, 0.5f);
                m_StructureRandPos.y = 0.0f;
                m_StructureRandPos.z = radius * UnityEngine.Random.Range(-0.5f, 0.0f);
                m_StructureRandPos = rot * m_StructureRandPos;

                m_TargetPos += m_StructureRandPos;
            }
        }
        m_vDir = m_TargetPos - m_Transform.localPosition;
        m_Time = 0;
        m_ChainTargetList.Clear();
        m_ChainObjectList.Clear();
        m_nChainHit = 0;
        m_bDestroyDelay = false;
        m_bBeforeReturn = false;
        m_bGuideMode = false;
        m_bTrailHit = false;
        m_fBulletContinueTime = 0.0f;
        m_TrailRenderer = GetComponentInChildren<TrailRenderer>();

        if (m_DontRotate == false && m_vDir != Vector3.zero)
            m_Transform.forward = m_vDir.normalized;

        switch (m_Type)
        {
            case BulletType.Line:
                // The speed gains half its starting value each second, e.g. 5 per second at speed
                // 10.
                if (m_AccelType == AccelerationType.Linear)
                    m_AccelSpeed = m_Speed * 0.5f;
                break;

            case BulletType.Parabola:
            case BulletType.ParabolaGuided:
                {
                    // Solves the range formula R = v²·sin2θ/g for v, with gravity set to
                    // speed·sinθ·4.9. At speed 10, 45° and distance 10, g ≈ 34.6 and v ≈ 18.6, so
                    // each component is about 13.2. The start pose is stored so that local z is
                    // the launch direction.
                    m_AccelSpeed = 1.0f;

                    float angle = m_fParabolicAngle * Mathf.Deg2Rad;
                    m_ParabolicGravity = (m_Speed * Mathf.Sin(angle)) * 4.9f;
                    float distance = Vector3.Distance(m_Transform.localPosition, m_TargetPos);
                    float range = distance / (Mathf.Sin(2 * angle) / m_ParabolicGravity);
                    float velocityXZ = Mathf.Sqrt(range) * Mathf.Cos(angle);
                    float velocityY = Mathf.Sqrt(range) * Mathf.Sin(angle);
                    m_ParabolicVelocity.z = velocityXZ;
                    m_ParabolicVelocity.y = velocityY;

                    m_ParabolicTransformed = Matrix4x4.TRS(m_Transform.localPosition, m_Transform.localRotation, Vector3.one);
                }
                break;

            case BulletType.Laser:
                m_fDestroyDelayTime = 0.5f;
                // Equals (speed/distance)². Speed 10 over distance 20 gives 0.25, so without
                // acceleration the beam takes 4 s to reach.
                m_fTimeDelta = (m_Speed * m_Speed) / (m_TargetPos - m_Transform.position).sqrMagnitude;
                if (m_AccelType == AccelerationType.Linear)
                    m_AccelSpeed = m_fTimeDelta * 0.5f;
                break;

            case BulletType.LaserContinue:
                m_fDestroyDelayTime = 0.5f;
                // The continuous laser deals damage every 0.1 s once the beam has reached the
                // target.
                m_fDamageTick = m_fDamageTickTime = 0.1f;
                // When m_User is null, the global laser effect tick is used.
                if (!m_User || m_User.m_TableObjectAI.Type == 100)
                    m_fHitEffectTick = m_fHitEffectTickTime = GlobalValue.s_BulletLaserEffectTick;
                else
                    m_fHitEffectTick = m_fHitEffectTickTime = m_User.m_StatPoint.GetAS();
                m_fTimeDelta = (m_Speed * m_Speed) / (m_TargetPos - m_Transform.position).sqrMagnitude;
                if (m_AccelType == AccelerationType.Linear)
                    m_AccelSpeed = m_fTimeDelta * 0.5f;
                break;

            case BulletType.Return:
                // Return bullets fly outward first, and CheckHit then sends them back toward the
                // user.
                m_bBeforeReturn = true;
                break;
        }
    }

    void Update()
    {
        // Hits are judged from last frame's position, before this frame's move.
        CheckHit();
        switch(m_Type)
        {
            case BulletType.Line:
            case BulletType.Return:
                UpdateLine();
                break;

            case BulletType.Parabola:
            case BulletType.ParabolaGuided:
                UpdateParabola();
                break;

            case BulletType.Laser:
            case BulletType.LaserContinue:
                UpdateLaser();
                break;
        }
    }

    void UpdateLine()
    {
        // Once a trailed bullet has hit, it stays in place while its trail fades.
        if (m_bTrailHit)
            return;

        // Only creatures are tracked. Structures keep their fixed, randomized aim point.
        if (m_Target && m_Target.IsCreature())
            m_TargetPos = m_Target.GetTargetPos();
        m_vDir = (m_TargetPos - m_Transform.localPosition).normalized;
        // Linear adds a constant each frame. Multiple scales speed by (1 + dt) each frame, roughly
        // multiplying it by e every second.
        if (m_AccelType == AccelerationType.Linear)
            m_Speed += Time.smoothDeltaTime * m_AccelSpeed;
        else if (m_AccelType == AccelerationType.Multiple)
            m_Speed += Time.smoothDeltaTime * m_Speed;
        m_Transform.localPosition += m_vDir * m_Speed * Time.smoothDeltaTime;
        m_Time += Time.smoothDeltaTime;

        if (m_DontRotate == false && m_vDir != Vector3.zero)
            m_Transform.forward = m_vDir;
    }

    void UpdateParabola()
    {
        if (m_bGuideMode || m_bTrailHit)
            return;

        // Shifts the whole arc by the target's movement since the last frame, so the landing point
        // follows a moving creature.
        Vector3 targetMove = Vector3.zero;
        if (m_Target && m_Target.IsCreature())
        {
            targetMove = m_Target.GetTargetPos() - m_TargetPos;
            m_TargetPos = m_Target.GetTargetPos();
        }

        Vector3 vOldPos = m_Transform.localPosition;
        float deltaTime = Time.smoothDeltaTime;
        // heightScale is 1 + 0.3·(m_AccelSpeed − 0.5), so it ranges from 0.85 to 1.15. It scales
        // both gravity and forward travel.
        float heightBuff = m_Speed * 0.3f * (m_AccelSpeed - 0.5f);
        float heightScale = (m_Speed + heightBuff) / m_Speed;
        float gravity = m_ParabolicGravity * heightScale;

        // This is the vertical displacement for this frame: (v_y − g·t)·dt.
        float velocityY = (m_ParabolicVelocity.y - (gravity * m_Time)) * deltaTime;
        float velocityZ = m_ParabolicVelocity.z * deltaTime * heightScale;

        // 상승중일 때 = 체중이 없어진다, 하강중일 때는 원래대로
        if (velocityY > 0)
        {
            // While rising, the lift factor drains toward 0, which lowers heightScale.
            m_AccelSpeed -= deltaTime;
            if (m_AccelSpeed < 0)
                m_AccelSpeed = 0;
        }
        else
        {
            m_AccelSpeed += deltaTime;
            if (m_AccelSpeed > 1.0f)
                m_AccelSpeed = 1.0f;
        }

        // MultiplyVector applies only the stored start rotation, turning the local (0, y, z) step
        // into a world step along the launch direction.
        Vector3 pos = vOldPos + m_ParabolicTransformed.MultiplyVector(new Vector3(0, velocityY, velocityZ)) + targetMove;
        // A step with an infinite component is dropped, but time still advances.
        if (!float.IsInfinity(pos.x) && !float.IsInfinity(pos.y) && !float.IsInfinity(pos.z))
        {
            m_Transform.localPosition = pos;
            m_vDir = (pos - vOldPos).normalized;
            if (m_vDir != Vector3.zero)
                m_Transform.forward = m_vDir;
        }
        m_Time += deltaTime;
    }

    void UpdateLaser()
    {
        if (m_bTrailHit)
            return;

        if (m_Target && m_Target.IsCreature())
            m_TargetPos = m_Target.GetTargetPos();

        // Left unnormalized because its length sets the beam length.
        m_vDir = m_TargetPos - m_Transform.localPosition;

        if (m_AccelType == AccelerationType.Linear)
            m_fTimeDelta += Time.smoothDeltaTime * m_AccelSpeed;
        else if (m_AccelType == AccelerationType.Multiple)
            m_fTimeDelta += Time.smoothDeltaTime * m_fTimeDelta;
        // m_Time is laser progress, and CheckHit treats reaching 1 as arrival.
        m_Time += m_fTimeDelta * Time.smoothDeltaTime;

        // Lerp clamps m_Time to 0..1. With a distance of 8 and m_Time 0.5, the z scale is 4.
        m_Transform.localScale = new Vector3(1.0f, 1.0f, m_vDir.magnitude * Mathf.Lerp(0, 1, m_Time));
        if (m_vDir != Vector3.zero)
            m_Transform.forward = m_vDir.normalized;

        //체인 되었을 경우 [시작점 ~ 대상1], [대상1 ~ 대상2] 그려줌.
        int nLen = m_ChainObjectList.Count;
        // For each chain segment, the transform is moved to the segment start and stretched toward
        // the current aim point, and progress is advanced again. After the loop the bullet shows
        // the last segment.
        for (int i = 0; i < nLen; ++i)
        {
            if (m_ChainObjectList[i].m_Target && m_ChainObjectList[i].m_Target.IsCreature())
                m_TargetPos = m_ChainObjectList[i].m_Target.GetTargetPos();

            Vector3 chainStartPos = m_ChainObjectList[i].m_User ? m_ChainObjectList[i].m_User.GetTargetPos() : m_ChainObjectList[i].m_StartPos;
            m_vDir = m_TargetPos - chainStartPos;

            if (m_AccelType == AccelerationType.Linear)
                m_fTimeDelta += Time.smoothDeltaTime * m_AccelSpeed;
            else if (m_AccelType == AccelerationType.Multiple)
                m_fTimeDelta += Time.smoothDeltaTime * m_fTimeDelta;
            m_Time += m_fTimeDelta * Time.smoothDeltaTime;

            m_Transform.localPosition = chainStartPos;
            m_Transform.localScale = new Vector3(1.0f, 1.0f, m_vDir.magnitude * Mathf.Lerp(0, 1, m_Time));
            if (m_vDir != Vector3.zero)
                m_Transform.forward = m_vDir.normalized;

            //[시작점 ~ 대상1] 그려진 후에는 체인을 건 시작점은 현재 타격대상1이 되어 [대상1 ~ 대상2] 그 다음 [대상2 ~ 대상3] 이렇게 진행됨.
        }
    }

    void CheckHit()
    {
        // Once BulletDestroy has started, no further hits are processed.
        if (m_bDestroyDelay)
            return;

        bool bHit = false;
        bool bCheckDist = true;
        bool bHitEffect = true;

        switch (m_Type)
        {
            case BulletType.Line:
            case BulletType.Return:
                // In guided mode a dead target counts as a hit, which ends the flight.
                if (m_bGuideMode && m_Target && m_Target.IsDie())
                    bHit = true;
                break;

            case BulletType.Parabola:
                // A plain parabola hits when it drops below y = 0.
                if (m_Transform.localPosition.y < 0.0f)
                    bHit = true;
                break;

            case BulletType.ParabolaGuided:
                if (!m_bGuideMode)
                {
                    // On its first landing, a guided parabola hits with no effect, and the hit
                    // branch below starts guided mode.
                    if (m_Transform.localPosition.y < 0.0f)
                    {
                        bHit = true;
                        bHitEffect = false;
                    }
                }
                break;

            case BulletType.Laser:
                bCheckDist = false;
                // A laser hits once the beam is fully extended.
                bHit = m_Time >= 1.0f;
                break;

            case BulletType.LaserContinue:
                bCheckDist = false;
                bHit = m_Time >= 1.0f;
                // After arrival, damage is only allowed on 0.1 s ticks. The effect plays once its
                // own timer passes m_fHitEffectTick: with a 0.5 s tick, every fifth damage tick.
                if (bHit)
                {
                    bHitEffect = false;
                    m_fDamageTickTime += Time.smoothDeltaTime;
                    if (m_fDamageTickTime >= m_fDamageTick)
                    {
                        m_fHitEffectTickTime += m_fDamageTickTime;
                        m_fBulletContinueTime += m_fDamageTickTime;
                        if (m_fHitEffectTickTime >= m_fHitEffectTick)
                        {
                            bHitEffect = true;
                            m_fHitEffectTickTime = 0.0f;
                        }
                        m_fDamageTickTime = 0.0f;

                        // After 2 s of contact with skill Kind 1305, each tick adds 0.2 × attack
                        // to the user's bonus damage. BulletDestroy resets this bonus.
                        if (m_fBulletContinueTime >= 2.0f && m_SkillData.Kind == 1305)
                            m_User.m_fBulletAddDamage += m_User.m_StatPoint.GetAtk() * m_fDamageTick * 2.0f;
                    }
                    else
                        bHit = false;
                }
                break;
        }

        if (!bHit && bCheckDist)
        {
            // 부딪히기 직전
            Vector3 vDist = m_TargetPos - m_Transform.localPosition;
            float distSqr = vDist.sqrMagnitude;
            float move = m_Speed * Time.smoothDeltaTime;
            bHit = (move * move > distSqr) || distSqr <= 0.1f;
        }

        // A Return bullet on its outward leg keeps moving, so its trail does not freeze.
        if (m_TrailRenderer && bHit && !m_bBeforeReturn)
        {
            m_bTrailHit = true;     //피격대상이 정해지면 트레일 끔
        }

        if (bHit)
        {
            if (m_bBeforeReturn)
            {
                // The turn-back retargets the user. The next hit goes through Hit with the user as
                // target.
                m_Target = m_User;
                m_TargetPos = m_User.GetTargetPos();
                m_bBeforeReturn = false;
            }
            else if (m_bGuideMode == false && m_Type == BulletType.ParabolaGuided)
            {
                // ParabolaGuideStart sets m_bGuideMode at once, so this branch runs only once.
                StartCoroutine(ParabolaGuideStart());
            }
            else
            {
                Hit(bHitEffect);

                // Chains pick their next target on every hit. Without a chain, a continuous laser
                // is not destroyed here, so it keeps ticking.
                if (m_ChainSkillData != null)
                    UpdateChainHit();
                else if (m_Type != BulletType.LaserContinue)
                    StartCoroutine(BulletDestroy());
            }
        }

        // Runs every frame until BulletDestroy starts, whether or not a hit occurred.
        if (m_TickBuffInfo != null)
            UpdateTickBuff();
    }

    /// <summary>
    /// Sorts by ascending m_fTargetLength, which sets the order in which chain targets are visited.
    /// </summary>
    private static System.Comparison<ObjectBase> mo = (ObjectBase o1, ObjectBase o2) => { return o1.m_fTargetLength.CompareTo(o2.m_fTargetLength); };
    void UpdateChainHit()
    {
        // The chain list is built only on the first chain hit, around the first impact point. The
        // first target is first recorded in the map passed to the search.
        if (m_ChainTargetList.Count == 0)
        {
            if(m_Target)
                m_OnceDamageCharMap.Add(m_Target.m_Info._ID, true);

            m_ChainTargetList = GameMgr.Pc.FindObjectRadius(m_User, m_TargetPos, m_ChainSkillValueData.Range, 0, m_ChainSkillData, m_ChainSkillValueData.MaxCount, m_OnceDamageCharMap);
            if (m_ChainTargetList.Count == 0)
                StartCoroutine(BulletDestroy());
            else
               m_ChainTargetList.Sort(mo); 
        }

        // FindChainTarget returns null once the list is exhausted.
        m_Target = FindChainTarget();
    }

    void UpdateTickBuff()
    {
        m_TickBuffInfo.m_fTime += Time.smoothDeltaTime;
        // For example, an AffectTime of 2 s and an AffectCount of 4 give a 0.5 s interval. With a
        // count of 0 the interval is 0.1 s.
        float buffInterval = m_TickBuffInfo.m_SkillValueData.AffectCount > 0 ? m_TickBuffInfo.m_SkillValueData.AffectTime / m_TickBuffInfo.m_SkillValueData.AffectCount : 0.1f;
        if (m_TickBuffInfo.m_fTime < buffInterval)
            return;

        m_TickBuffInfo.m_fTime = 0;

        TableSkillData data = null;
        TableSkillValueData valueData = null;
        SkillMgr.GetSkillTable(m_TickBuffInfo.m_SkillData.ChildSkillTID,
            (byte)(m_TickBuffInfo.m_SkillValueData.TID - m_TickBuffInfo.m_SkillData.TID), ref data, ref valueData);
        if (data == null || valueData == null)
            return;

        if (m_User)
        {
            float value = (m_SkillValueData != null) ? m_SkillValueData.Value * 0.01f : -0.1f;
            // The damage multiplier is (1 + value) raised to the number of targets hit so far.
            // With the default -0.1 and 3 hits it is 0.9³ ≈ 0.729.
            m_User.m_fBulletDamagePer = Mathf.Pow(1.0f + value, m_OnceDamageCharMap.Count);
        }

        // StartCoroutine runs SkillHit up to its first yield straight away. A changed count
        // therefore means new targets were recorded this tick, which is when the effect plays.
        int nPrevHit = m_OnceDamageCharMap.Count;
        GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(data, valueData, m_Transform.localPosition, m_TickBuffInfo.m_UserBase, m_Target, m_OnceDamageCharMap));

        if (m_User && nPrevHit != m_OnceDamageCharMap.Count)
            GameMgr.Effect.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_User.m_HitEffect, m_Transform.localPosition, m_Target, valueData.HitRange));

        // The bullet ends once MaxCount distinct targets have been hit.
        if (m_SkillValueData != null && m_SkillValueData.MaxCount > 0 && m_OnceDamageCharMap.Count >= m_SkillValueData.MaxCount)
            StartCoroutine(BulletDestroy());
    }

    void Hit(bool bHitEffect = true)
    {
        // Tick-buff bullets deal damage only through UpdateTickBuff, so Hit does nothing for them.
        if (m_TickBuffInfo != null || m_SkillData == null || null == GameMgr.Skill)
            return;

        if (m_User)
        {
            // m_nChainHit is already incremented for the current chain target. With Value -20, the
            // first chain target gets 0.8 and the second 0.64. Before any chain hit the multiplier
            // is set to 0.
            m_User.m_fBulletDamagePer = m_nChainHit > 0 ? Mathf.Pow(1.0f + m_ChainSkillValueData.Value * 0.01f, (float)m_nChainHit) : 0.0f;
            m_User.PlayObjectSound("Hit");
            if(bHitEffect)
                GameMgr.Effect.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_User.m_HitEffect, m_TargetPos, m_Target, m_SkillValueData.HitRange));
        }

        GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_SkillData, m_SkillValueData, m_TargetPos, m_User, m_Target, null));
    }

    public IEnumerator BulletDestroy()
    {
        // Blocks CheckHit for the rest of the bullet's life.
        m_bDestroyDelay = true;

        // 이미 타격한 객체들 BulletAttackObject 리스트에서 제거
        if (m_User)
        {
            m_User.m_fBulletAddDamage = 0f;
            if(m_Target)
                m_User.m_BulletAttackObjectMap.Remove(m_Target.m_Info._ID);
        }
        m_User = null;
        m_Target = null;

        float fDelayTime = m_fDestroyDelayTime;
        if (m_TrailRenderer)
        {
            float trailTime = (m_TrailRenderer.time * 0.5f);
            // For example, a laser's 0.5 s delay with a 2 s trail becomes 1 s, half the trail
            // time.
            fDelayTime = (fDelayTime > m_TrailRenderer.time) ? fDelayTime : trailTime;

            GetComponent<ParticleScaler>().SetTrailBulletEnable(false);
        }
        yield return new WaitForSeconds(fDelayTime);

        // The bullet goes back to its effect loader for reuse rather than being destroyed, while
        // the chain copies are destroyed.
        if (m_LoadBullet != null && m_LoadBullet.m_GameObject)
            m_LoadBullet.RecycleEffect();
        for (int i = 0; i < m_ChainObjectList.Count; ++i)
            Destroy(m_ChainObjectList[i].m_GameObject);
        m_ChainObjectList.Clear();
        m_OnceDamageCharMap.Clear();
    }

    ObjectBase FindChainTarget()
    {
        // Ran out of targets: destroy the bullet and return null.
        if (m_nChainHit >= m_ChainTargetList.Count)
        {
            StartCoroutine(BulletDestroy());
            return null;
        }

        ObjectBase target = m_ChainTargetList[m_nChainHit];
        // Dead targets are skipped. Each skip raises the index, so the recursion ends.
        if (target.IsDie())
        {
            ++m_nChainHit;
            return FindChainTarget();
        }

        // Each segment starts at the previous aim point.
        Vector3 chainStartPos = m_TargetPos;
        // For Kind 901, a copy of this object without the Bullet component stays behind as a
        // segment. It is anchored on the previous target if that is a creature, otherwise on the
        // fixed start point.
        if (m_ChainSkillData.Kind == 901)
        {
            ChainObjectInfo chainObj = new ChainObjectInfo();
            chainObj.m_GameObject = Instantiate(gameObject) as GameObject;
            Destroy(chainObj.m_GameObject.GetComponent<Bullet>());
            if (m_Target && m_Target.IsCreature())
                chainObj.m_User = m_Target;
            else
                chainObj.m_StartPos = chainStartPos;
            chainObj.m_Target = target;
            m_Target = target;
            m_ChainObjectList.Add(chainObj);
        }

        m_TargetPos = target.GetTargetPos();

        if (target.IsStructure())
        {
            Vector3 dir = m_TargetPos - chainStartPos;
            dir.y = 0.0f;
            Quaternion rot = Quaternion.LookRotation(dir);
            float radius = target.m_Table.GridX * GameMgr.GameSetting.GridCellSize * 0.5f;
            m_StructureRandPos.x = radius * (GameMgr.Battle.m_BattleRandom.GetBulletRand() - 0.5f);
            m_StructureRandPos.y = 0.0f;
            m_StructureRandPos.z = radius * -(GameMgr.Battle.m_BattleRandom.GetBulletRand());
            m_StructureRandPos = rot * m_StructureRandPos;

            m_TargetPos += m_StructureRandPos;
        }

        // Advances the chain index and restarts progress for the new segment.
        ++m_nChainHit;
        m_Time = 0.0f;

        if (m_Type == BulletType.Laser)
        {
            // This is half of Init's rate. Speed 10 over a 10-unit segment gives 0.5, so the beam
            // takes 2 s.
            m_fTimeDelta = ((m_Speed * m_Speed) / (m_TargetPos - chainStartPos).sqrMagnitude) * 0.5f;
            if (m_AccelType == AccelerationType.Linear)
                m_AccelSpeed = m_fTimeDelta * 0.5f;
        }

        m_Transform.localPosition = chainStartPos;

        return target;
    }

    Vector3 CalculateParabolicPos(Vector3 start, Vector3 end, float height, float t)
    {
        // f peaks at 1 when t is 0.5 and is 0 at both ends. At t = 0.25, parabolicT is -0.5 and f
        // is 0.75.
        float parabolicT = t * 2 - 1;
        float f = 1 - parabolicT * parabolicT;

        if (Mathf.Abs(start.y - end.y) < 0.1f)
        {
            Vector3 travelDirection = end - start;
            Vector3 result = start + t * travelDirection;
            result.y += f * height;
            return result;
        }

        // When the ends differ in height, the bulge is perpendicular to the travel line in its
        // vertical plane. The flip for a higher end keeps it pointing upward. When start and end
        // share x and z, up is zero and there is no arc.
        Vector3 travelDirectionS = end - start;
        Vector3 levelDirection = end - new Vector3(start.x, end.y, start.z);
        Vector3 right = Vector3.Cross(travelDirectionS, levelDirection);
        Vector3 up = Vector3.Cross(right, travelDirectionS);
        if (end.y > start.y) up = -up;

        Vector3 result2 = start + travelDirectionS * t;
        result2 += f * height * up.normalized;

        return result2;
    }

    public IEnumerator ParabolaGuideStart()
    {
        // Set before any wait, so parabola movement stops and CheckHit does not start this again.
        m_bGuideMode = true;

        if (m_User)
            m_Target = GameMgr.Pc.FindAttackObject(m_User.m_Own, m_User, m_TargetPos, m_SkillValueData.Range, 0);
        if (m_Target)
            m_TargetPos = m_Target.GetTargetPos();

        yield return new WaitForSeconds(m_SkillValueData.AffectTime);

        if (m_Target == null)
        {
            if(m_User)
                GameMgr.Effect.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_User.m_HitEffect, m_TargetPos, null, m_SkillValueData.HitRange));
            StartCoroutine(BulletDestroy());
        }
        else
        {
            // After the wait, the bullet flies as a Line bullet at double speed toward the
            // target's refreshed position.
            m_TargetPos = m_Target.GetTargetPos();
            m_Type = BulletType.Line;
            m_Speed *= 2.0f;
        }
    }
}
