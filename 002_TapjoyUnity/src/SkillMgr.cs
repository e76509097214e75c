/*
 * Runs battle skills: race skills that the player pays for with mana, timed area buffs, skills
 * fired by units, and the linked, child and summon skills these trigger. A race cast goes from
 * UseRaceSkill (mana check, raycast for a target, cast effects, mana charge, replay record) into
 * the RaceSkillHit coroutine, which waits the hit delay, finds targets and either gives each a
 * timed buff or applies the effect at once through SetSkill. ReleaseSkill undoes what SetSkill
 * added. Timed area skills are kept in m_AreaSkillBuffList, and Update walks that list every frame
 * to fire their child skill at evenly spaced ticks. Each path first merges the hero's race passive
 * from m_RaceSkillPassiveMap into the table values, so SetRaceSkillPassive has to run before a
 * cast for the bonus to count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Derives from MonoBehaviour so that hit delays, creature loading and summon waits can run as
/// coroutines and the area-buff list can advance from Update. Several fields hold the race skill
/// currently being cast and are shared by UseRaceSkill, RaceSkillHit and SetSkill. A second cast
/// made before the first hit lands overwrites them.
/// </summary>
public class SkillMgr : MonoBehaviour {
    /// <summary>
    /// Skill row and level row of the race skill being cast. GetSkillTable fills them in
    /// UseRaceSkill or UseRaceSkillTool, and ClearRaceSkill sets them back to null at the end of
    /// RaceSkillHit.
    /// </summary>
    private TableSkillData                                          m_RaceSkillData = null;
    private TableSkillValueData                                     m_RaceSkillValueData = null;
    /// <summary>
    /// Sound row for the last race skill cast, looked up by skill TID. PlayRaceSkillSound does
    /// nothing while it is null. ClearRaceSkill does not reset it, so hit sounds of later child
    /// ticks still use it.
    /// </summary>
    private TableSoundRaceSkillData                                 m_SoundRaceSkillData = null;
    /// <summary>
    /// Object found under the cast point by CheckSkillUseTarget, or null for a plain location cast.
    /// RaceSkillHit, the linked skills it starts and the MoveCreature case of SetSkill read it
    /// later to aim at or steer units toward this object.
    /// </summary>
    private ObjectBase                                              m_RaceSkillUseTarget = null;
    /// <summary>
    /// Timer of the last FireElementBullet cast. Each new cast of that kind replaces it, and the
    /// old timer is first removed from the battle UI when its affect time is positive.
    /// </summary>
    private SkillTimerInfo                                          m_SkillMoveCastTimer = null;
    /// <summary>
    /// Cast effect and aim marker of the last FireElementBullet cast. Each is recycled before a new
    /// one is loaded, so at most one of each is kept here.
    /// </summary>
    private EffectMgr.EffectLoad                                    m_SkillMoveEffect = null;
    private EffectMgr.EffectLoad                                    m_SkillMoveAimEffect = null;

    /// <summary>
    /// Counter for the parent ID of summons made with no caster. CoSummonCreature pre-increments it
    /// on every call, and ClearSkill sets it back to the base ID.
    /// </summary>
    private ushort                                                  m_RaceSummonID = GlobalValue.SUMMON_RACE_UNDEAD_OBJECT_ID;          // 종족 스킬 소환 ID
    /// <summary>
    /// Maps a race skill TID to the mana paid at its last cast. A repeat cast costs that amount
    /// plus the skill's PlusMP. InitSkillMana clears the map, so costs start over each battle.
    /// </summary>
    public Dictionary<uint, int>                                    m_AddSkillManaMap = new Dictionary<uint, int>();                    // 추가 스킬 마나 기록
    public List<AreaBuffInfo>                                       m_AreaSkillBuffList = new List<AreaBuffInfo>();                     // 범위 버프 스킬 리스트
    /// <summary>
    /// Current mana. Casting lowers it through AddSkillMana with a negative amount, and
    /// IsCheckSkillMana compares it with the next cost.
    /// </summary>
    public int                                                      m_nManaPoint = 0;                                                   // 마나 포인트
    /// <summary>
    /// Passive value rows of the hero, keyed by the skill TID they boost. SetRaceSkillPassive
    /// rebuilds the map. ProcessRaceSkillPassive adds a row's values to a matching skill, and
    /// IsRaceSkillPassive looks up keys in it.
    /// </summary>
    public Dictionary<uint, TableSkillValueData>                    m_RaceSkillPassiveMap = new Dictionary<uint, TableSkillValueData>();    // 종족스킬 Passive Tid MAP
    /// <summary>
    /// Key for the next HpChain group. SetSkill stamps each target with the current value, and only
    /// after that does RaceSkillHit store the group under that same key and increment it.
    /// </summary>
    public int                                                      m_nHpChainIndex = 0;                                                // HP Chain Index

    /// <summary>
    /// Target lists of HpChain casts, one entry per cast, keyed by the index that SetSkill wrote
    /// into each target's m_nHpChainGroupIndex.
    /// </summary>
    public Dictionary<int, HpChainObjectInfo>                       m_HpChainObjectMap = new Dictionary<int, HpChainObjectInfo>();      // HP Chain 그룹 정보 MAP
    /// <summary>
    /// Tag filter for the raycast in CheckSkillUseTarget. One list is reused and cleared at the
    /// start of each call, so no list is allocated per cast.
    /// </summary>
    private List<string>                                            m_SelectTagList = new List<string>();

    #region Interface

    /// <summary>
    /// Sets the starting mana for a battle and resets cost escalation. Example: a fountain capacity
    /// of 100 with a global buff that returns 10 gives 110 before the relic step adjusts it.
    /// </summary>
    public void InitSkillMana() {
        m_nManaPoint = 0;

        // Only the first mana fountain counts. With none, the base stays 0 and the later buff
        // steps start from 0.
        List<StructureBase> listedStructureManafountain = GameMgr.PcOwn.GetStructuresByKind((int)StructureKind.ManaFountain);
        if (listedStructureManafountain.Count > 0) {
            m_nManaPoint = (int)listedStructureManafountain[0].m_TableLvStat.Capacity;
        }        
        // GetAccumulatedPercent receives the current base and returns an amount that is added on
        // top, not a new total.
        m_nManaPoint += GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(GlobalBuffType.Battle, (byte)BattleGlobalBuffType.MaxMana, m_nManaPoint);

        { // 유물 반영 (Before Battle 버프는 전투 시작 전에 계산해 둠)
            int rValue = m_nManaPoint;
            // The relic step works through a ref value, so a temporary carries mana in and the
            // adjusted total back out.
            GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BeforeBattle, (byte)BeforeBattleBuffType.MaxMana, (byte)RelicsLogicType.None, ref rValue);
            m_nManaPoint = rValue;
        }
        // Clearing the map makes the first cast of each skill this battle cost its plain MP again.
        m_AddSkillManaMap.Clear();

        GameMgr.ProcGame.m_BattleUI.UpdateManaUI();
    }

    /// <summary>
    /// Adds or, with a negative amount, spends mana. The value is not clamped. Both UI calls
    /// follow, so the mana bar and the slot states, which depend on affordability, stay in step.
    /// </summary>
    public void AddSkillMana(int nAddPoint) {
        m_nManaPoint += nAddPoint;
        GameMgr.ProcGame.m_BattleUI.UpdateManaUI();
        GameMgr.ProcGame.m_BattleUI.UpdateRaceSkillSlot();
    }

    // 종족 스킬 사용	
    public void UseRaceSkill(uint skillTID, Vector3 vSkillUsePos, byte replaySkillLv = 0) {
        // 마나 체크
        if (replaySkillLv == 0 && !IsCheckSkillMana(skillTID)) {
            return;
        }

        // A replay passes its recorded level, which skips the mana check above and the lookup of
        // the player's upgrade level. A live cast (replaySkillLv 0) uses the current upgrade
        // level.
        byte curLv = (replaySkillLv == 0) ? GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, skillTID) : replaySkillLv;
        // The level row is found at skill TID plus level, for example skill 1000 at level 3 reads
        // value row 1003. Either row missing stops the cast before any mana is spent.
        SkillMgr.GetSkillTable(skillTID, curLv, ref m_RaceSkillData, ref m_RaceSkillValueData);
        if (m_RaceSkillData == null || m_RaceSkillValueData == null) {
            return;
        }
        // UseTarget 체크
        if (!CheckSkillUseTarget(vSkillUsePos, m_RaceSkillData.UseType, out m_RaceSkillUseTarget, null)) {
            return;
        }
        // 종족 스킬 패시브 계산
        TableSkillValueData finalSkillValueData = new TableSkillValueData();
        // The cast-time copy with passive bonuses sets the timer length and cast effect here.
        // RaceSkillHit computes it again after the delay.
        ProcessRaceSkillPassive(m_RaceSkillData, m_RaceSkillValueData, ref finalSkillValueData);
        // Sound is looked up by skill TID only, so every level shares one sound row.
        m_SoundRaceSkillData = GameMgr.TableSoundRaceSkill.Get(skillTID);

        // 지속 스킬 타이머 등록
        SkillTimerInfo skillTimerInfo = null;
        // Only skills with a positive affect time get a UI timer. Its length is AffectTime plus
        // HitDelay (GetTotalSkillTime), for example 5 s plus 0.5 s delay gives 5.5 s.
        if (finalSkillValueData.AffectTime > 0.0f) {
            skillTimerInfo = GameMgr.ProcGame.m_BattleUI.AddSkillTimer(m_RaceSkillData.TID, vSkillUsePos, GetTotalSkillTime(m_RaceSkillData, finalSkillValueData), m_RaceSkillUseTarget);
        }
        // 스킬 경로 이펙트
        EffectMgr.EffectLoad skillCastEffectLoad = null;
        // FireElementBullet casts keep one moving cast effect and one aim marker alive in the
        // shared fields. Every other kind loads a fresh cast effect that nothing here holds.
        if (m_RaceSkillData.Kind == (int)SkillKind.FireElementBullet) {
            GameMgr.PcOther.ResetObjectEdgeInfo();

            if (m_RaceSkillUseTarget != null) {
                // 타겟 지정 표시 이펙트
                EffectMgr.RecycleEffect(ref m_SkillMoveAimEffect);
                if (m_RaceSkillData.HitEffect.Length > 1) {
                    // 이펙트 사이즈 조절
                    float fSize = m_RaceSkillUseTarget.GetWidth() / (m_RaceSkillUseTarget.IsCreature() ? 1.0f : GlobalValue.BUILDING_SIZE_DIV);
                    // The marker size is the target width for creatures and the width divided by
                    // BUILDING_SIZE_DIV for buildings, and the marker is attached to the target.
                    m_SkillMoveAimEffect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, m_RaceSkillData.HitEffect, vSkillUsePos, fSize, GlobalValue.SKILL_ETC_AIM_EFFECT_TIME, m_RaceSkillUseTarget);
                }
            }
            // 타겟형의 겅우 지속시간이 긴경우(네크로맨시) 기존 이펙트를 제거하지 않는다
            if (m_SkillMoveCastTimer != null && m_SkillMoveCastTimer.m_fAffectTime > 0.0f) {
                // The previous timed cast's timer is taken off the UI before its slot is
                // overwritten. A previous timer with no affect time is just dropped from the
                // field.
                GameMgr.ProcGame.m_BattleUI.RemoveSkillTimer(m_SkillMoveCastTimer.m_uSkillTID);
                m_SkillMoveCastTimer = null;
            }
            m_SkillMoveCastTimer = skillTimerInfo;

            EffectMgr.RecycleEffect(ref m_SkillMoveEffect);
            // Effect scale is HitRange / 5 from the unboosted level row, so HitRange 10 gives a
            // scale of 2. The infinite-radius value gives scale 1 instead of a huge effect.
            float fEffectHitRange = Mathf.Approximately(m_RaceSkillValueData.HitRange, GlobalValue.RADIUS_INFINITY) ? 1.0f : (m_RaceSkillValueData.HitRange / 5.0f);
            m_SkillMoveEffect = skillCastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, m_RaceSkillData.CastEffect, vSkillUsePos, fEffectHitRange, GetTotalEffectTime(m_RaceSkillData, finalSkillValueData), m_RaceSkillUseTarget);
        }
        // first 이펙트
        else if (m_RaceSkillData.CastEffect.Length > 1) {
            // Same scaling as above, but from the passive-boosted values, so a passive HitRange
            // bonus enlarges this effect.
            float fEffectHitRange = (finalSkillValueData.HitRange != GlobalValue.RADIUS_INFINITY) ? (finalSkillValueData.HitRange / 5.0f) : 1.0f;
            skillCastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, m_RaceSkillData.CastEffect, vSkillUsePos, fEffectHitRange, GetTotalEffectTime(m_RaceSkillData, finalSkillValueData), m_RaceSkillUseTarget);
        }

        // The target holds the new timer and cast effect, and its previous cast effect is recycled
        // first so a retargeted object never keeps two.
        if (m_RaceSkillUseTarget != null) {
            m_RaceSkillUseTarget.m_CastSkillTimer = skillTimerInfo;
            EffectMgr.RecycleEffect(ref m_RaceSkillUseTarget.m_CastEffectLoad);
            m_RaceSkillUseTarget.m_CastEffectLoad = skillCastEffectLoad;
        }

        PlayRaceSkillSound("Fire");

        // 종족 스킬 마나 차감
        if (GameMgr.ProcGame.m_ToolRaceSkillMode) {
        }
        else {
            // Cost escalates per repeat cast. With MP 10 and PlusMP 5, the first cast costs 10 and
            // records 10, the second costs 15 and records 15, the third costs 20. IsCheckSkillMana
            // uses the same formula, so the check and the charge agree.
            int UseMana = m_RaceSkillData.MP;
            if (m_AddSkillManaMap.ContainsKey(m_RaceSkillData.TID)) {
                UseMana = m_AddSkillManaMap[m_RaceSkillData.TID] + m_RaceSkillData.PlusMP;
            }
            if (m_AddSkillManaMap.ContainsKey(m_RaceSkillData.TID)) {
                m_AddSkillManaMap[m_RaceSkillData.TID] = UseMana;
            }
            else {
                m_AddSkillManaMap.Add(m_RaceSkillData.TID, UseMana);
            }
            AddSkillMana(-UseMana);
        }

        // A race skill cast during the Ready phase starts the fight.
        if (GameMgr.Battle.m_eState == BattleMgr.BattleState.Ready) {
            GameMgr.Battle.BattleFight();           
        }

        // 종족 스킬 사용 리플레이 기록
        BattleObject battleObject = new BattleObject();
        // The replay event stores TID and the level actually used, which a replay feeds back in as
        // replaySkillLv.
        battleObject._Tid = m_RaceSkillData.TID;
        battleObject._Lv = curLv;
        GameMgr.Battle.AddBattleEvent(battleObject, vSkillUsePos, BattleEventType.UseRaceSkill);

        // 종족 스킬 실행 메세지
        GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, 5, GameMgr.PcOwn.Race.ToString(), m_RaceSkillData.Desc);
        // The coroutine gets the row references as arguments, so ClearRaceSkill nulling the fields
        // later does not affect hits already scheduled.
        StartCoroutine(RaceSkillHit(m_RaceSkillData, m_RaceSkillValueData, vSkillUsePos, null, skillCastEffectLoad));

        // 튜토리얼에서 마나 사용 체크
        if (GameMgr.Tutorial.IsPlayTutorial() && GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.UseRaceSkill) {
            // In the tutorial step that waits for a race skill, any successful cast moves it on to
            // WaitEvent.
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.WaitEvent);
        }
    }

    /// <summary>
    /// Applies a race skill or one of its child ticks after HitDelay seconds. Area buffs with
    /// duration are registered, other skills hit every target found, HpChain hits are grouped, then
    /// each linked skill is fired at the same level. It ends by clearing the shared race skill
    /// rows.
    /// </summary>
    public IEnumerator RaceSkillHit(TableSkillData tblSkillData, TableSkillValueData tblSkillValueData, Vector3 vSkillUsePos, AreaBuffInfo areaBuffInfo = null, EffectMgr.EffectLoad castEffectLoad = null) {
        if (tblSkillData.HitDelay > 0.0f) {
            yield return new WaitForSeconds(tblSkillData.HitDelay);
        }

        // A battle that ended during the delay gets no hit, no linked skills and no clear of the
        // shared rows.
        if (GameMgr.Battle.IsEndBattleState()) {
            yield break;
        }
        // 종족 스킬 패시브 계산
        TableSkillValueData finalSkillValueData = new TableSkillValueData();
        // The passive is merged again at hit time, so it uses the map as it is when the hit lands.
        ProcessRaceSkillPassive(tblSkillData, tblSkillValueData, ref finalSkillValueData);

        PlayRaceSkillSound("Hit");

        // 범위 버프할 경우
        if (tblSkillData.AffectType.Get((int)AffectTargetType.AreaBuff)) {
            // 지속 시간이 있으면 범위 버프 리스트에 추가하여 일정시간 마다 반복호출, 아니라면 대미지 적용
            if (finalSkillValueData.AffectTime > 0.0f) {
                // The boosted values are stored with the area buff, and the cast effect is handed
                // over so RemoveAreaBuff can recycle it when the buff ends.
                AddAreaBuff(vSkillUsePos, tblSkillData, finalSkillValueData, castEffectLoad);
            }
            else {
                // SetSkill gets the raw level row because it merges the passive itself, so passing
                // the boosted copy would add the bonus twice.
                SetSkill(null, tblSkillData, tblSkillValueData, vSkillUsePos, null, false);
            }
        }
        // 일반 타입이라면
        else {
            // Targets are found with the boosted range and count. The shared m_RaceSkillUseTarget
            // is the only target when the skill's AffectType has no bits set.
            List<ObjectBase> targetList = FindSkillAffectTarget(tblSkillData, finalSkillValueData, vSkillUsePos, null, m_RaceSkillUseTarget);

            for (int i = 0; i < targetList.Count; i++) {
                // 버프 형식 패시브 (시간있는 버프)
                if (finalSkillValueData.AffectTime > 0.0f) {
                    // Timed effects go through AddBuff with the boosted values, and no hit effect
                    // is played for them here.
                    targetList[i].AddBuff(tblSkillData, finalSkillValueData, vSkillUsePos, null, areaBuffInfo);
                }
                else {              
                    // Instant effects get the raw row (SetSkill merges the passive) plus the
                    // target count, which DieDamaage uses to split its damage.
                    SetSkill(targetList[i], tblSkillData, tblSkillValueData, vSkillUsePos, null, false, targetList.Count);
                    PlayHitEffect(tblSkillData, finalSkillValueData, vSkillUsePos, targetList[i]);
                }
            }

            // 확률 대미지 체인
            if (targetList.Count != 0 && tblSkillData.Kind == (int)SkillKind.HpChain) {
                // 그룹 등록
                HpChainObjectInfo hpChainObjectInfo = new HpChainObjectInfo();
                hpChainObjectInfo.m_TargetObjectList = targetList;
                // SetSkill has already stamped these targets with m_nHpChainIndex, so the group is
                // stored under that key before the post-increment moves to the next one.
                m_HpChainObjectMap.Add(m_nHpChainIndex++, hpChainObjectInfo);
            }
        }

        // 연결 스킬
        for (int i = 0; i < tblSkillData.AddSkillTID.Count; i++) {
            // The level offset is the value row TID minus the skill TID, for example 1003 minus
            // 1000 gives level 3. Each linked skill therefore uses the same level as its parent.
            UseAddSkill(tblSkillData.AddSkillTID[i], (byte)(finalSkillValueData.TID - tblSkillData.TID), vSkillUsePos, null, m_RaceSkillUseTarget);
        }

        // Only the two rows are cleared. The target, sound row and move effects stay until the
        // next cast replaces them.
        ClearRaceSkill();
    }

    // 종족스킬 정리
    public void ClearRaceSkill() {
        m_RaceSkillData = null;
        m_RaceSkillValueData = null;
    }

    // 마나 체크
    public bool IsCheckSkillMana(uint skillTId) {
        // Returns false for an unknown TID and when mana is short. In the short case it also plays
        // the need-mana UI cue.
        TableSkillData tblSkill = GameMgr.TableSkill.Get(skillTId);
        if (tblSkill == null) {
            return false;
        }

        int UseMana = tblSkill.MP;
        if (m_AddSkillManaMap.ContainsKey(tblSkill.TID)) {
            UseMana = m_AddSkillManaMap[tblSkill.TID] + tblSkill.PlusMP;
        }

        // Uses the same escalating cost formula as UseRaceSkill, so a true result means the charge
        // that follows fits in the current mana.
        if (m_nManaPoint < UseMana) {
            GameMgr.ProcGame.m_BattleUI.PlayNeedManaDirect();
            return false;
        }
        return true;
    }
    
    // 스킬 사운드 재생
    public void PlayRaceSkillSound(string type) {
        // Plays the Fire or Hit clip of the last race skill's sound row as 2D audio at the row's
        // volume. Any other type string leaves the clip empty and plays nothing.
        string effectClip = string.Empty;
        float volume = 1.0f;
        float delay = 0.0f;

        if (m_SoundRaceSkillData == null) {
            return;
        }

        switch (type) {
            case "Fire":
                effectClip = m_SoundRaceSkillData.Fire;
                volume = m_SoundRaceSkillData.FireVolume;
                delay = m_SoundRaceSkillData.FireDelay;
                break;
            case "Hit":
                effectClip = m_SoundRaceSkillData.Hit;
                volume = m_SoundRaceSkillData.HitVolume;
                delay = m_SoundRaceSkillData.HitDelay;
                break;
        }
        // An empty clip name in the table means the skill has no sound for that stage.
        if (!string.IsNullOrEmpty(effectClip)) {
            GameMgr.Sound.PlaySound2D(SoundMgr.Type.Skill, effectClip, volume);
        }
    }

    #endregion

    #region Area Buff
    // AreaBuff Add
    public void AddAreaBuff(Vector3 kSkillUsePos, TableSkillData kSkillData, TableSkillValueData kSkillValueData, EffectMgr.EffectLoad castEffectLoad = null) {
        // 범위 버프 리스트 추가
        AreaBuffInfo NewAreaBuffInfo = new AreaBuffInfo();
        // Registers a timed area skill. Its child skill fires once now at a random point within
        // HitRange, and UpdateAreaBuff fires it again on each tick until the time or count runs
        // out.
        NewAreaBuffInfo.m_UsePos = kSkillUsePos;
        NewAreaBuffInfo.m_SkillData = kSkillData;
        NewAreaBuffInfo.m_SkillValueData = kSkillValueData;
        // m_fTime counts down from AffectTime, m_Count is the number of ticks left, and
        // m_CountCheck turns on the MaxCount limit only when MaxCount is positive.
        NewAreaBuffInfo.m_fTime = kSkillValueData.AffectTime;
        NewAreaBuffInfo.m_Count = kSkillValueData.AffectCount;
        NewAreaBuffInfo.m_MaxCount = kSkillValueData.MaxCount;
        NewAreaBuffInfo.m_CountCheck = kSkillValueData.MaxCount > 0;
        NewAreaBuffInfo.m_fCurTime = Time.unscaledTime;
        NewAreaBuffInfo.m_BuffEffect = castEffectLoad;
        
        // The buff is listed before the first hit is started, so a summon from that hit can find
        // this entry and bind itself as m_UserBase.
        m_AreaSkillBuffList.Add(NewAreaBuffInfo);
        

        // 필드 이펙트 생성
        TableSkillData tblSkill = GameMgr.TableSkill.Get(kSkillData.ChildSkillTID);
        // The child's level row is found by adding the parent's level offset to the child TID, so
        // a level 3 parent runs its child at level 3.
        TableSkillValueData tblSkillValue = GameMgr.TableSkillValue.Get(kSkillData.ChildSkillTID + (kSkillValueData.TID - kSkillData.TID));
        if (tblSkill != null && tblSkillValue != null) {
            if (tblSkill.CastEffect.Length > 1) {
                // 범위 내에 랜덤하게 시전
                float degree = GameMgr.Battle.m_BattleRandom.GetDegreeRand() * Mathf.Deg2Rad;
                float dist = GameMgr.Battle.m_BattleRandom.GetHitRangeRand(kSkillValueData.HitRange);
                kSkillUsePos.x += Mathf.Cos(degree) * dist;
                kSkillUsePos.z += Mathf.Sin(degree) * dist;

                float fEffectHitRange = (tblSkillValue.HitRange != GlobalValue.RADIUS_INFINITY) ? (tblSkillValue.HitRange / 5.0f) : 1.0f;
                GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, tblSkill.CastEffect, kSkillUsePos, fEffectHitRange, GetTotalEffectTime(tblSkill, tblSkillValue));
            }
            // The first child hit starts at once. Later ticks come from UpdateAreaBuff.
            StartCoroutine(RaceSkillHit(tblSkill, tblSkillValue, kSkillUsePos));
        }

        // An area buff whose count is 0 applies its own effect once with no target and then only
        // waits out its time.
        if (kSkillValueData.AffectCount == 0) {
            // 테이블에 의해 한 번만 실행
            GameMgr.Skill.SetSkill(null, kSkillData, kSkillValueData, kSkillUsePos, null);
        }
    }

    // AreaBuff Remove
    public void RemoveAreaBuff(AreaBuffInfo kAreaBuffInfo) {
        // Undoes the skill on the bound summon, ends the visual and drops the entry. m_UserBase is
        // null unless CoSummonCreature bound a summon to this buff.
        ReleaseSkill(kAreaBuffInfo.m_UserBase, kAreaBuffInfo.m_SkillData, kAreaBuffInfo.m_SkillValueData);

        if (kAreaBuffInfo.m_BuffEffect != null) {
            // EffectAniType 1 lets the effect play its end animation for AniTime[0] seconds before
            // it is recycled. Other types recycle at once.
            if (kAreaBuffInfo.m_SkillData.EffectAniType == 1) {
                StartCoroutine(kAreaBuffInfo.m_BuffEffect.CoRecycle(kAreaBuffInfo.m_SkillData.AniTime[0]));
            }
            else {
                kAreaBuffInfo.m_BuffEffect.RecycleEffect();
            }
        }

        // The caller has to stop iterating after this, because the list shrinks.
        m_AreaSkillBuffList.Remove(kAreaBuffInfo);
    }

    /// <summary>
    /// Called every frame from Update. It counts each buff's time down and fires its child skill
    /// when the remaining time reaches the next tick mark.
    /// </summary>
    public void UpdateAreaBuff() {
        // 필드에 생성된 버프 스킬 갯수만큼 여러번 갱신
        for (int i = 0; i < m_AreaSkillBuffList.Count; i++) {
            AreaBuffInfo AreaBuffInfo = m_AreaSkillBuffList[i];
            // Uses smoothDeltaTime, so the countdown follows time scale.
            AreaBuffInfo.m_fTime -= Time.smoothDeltaTime;

            // 시간 또는 발동 횟수가 끝나면 리스트 삭제
            if ((AreaBuffInfo.m_CountCheck && AreaBuffInfo.m_MaxCount <= 0) || (AreaBuffInfo.m_SkillValueData.AffectCount == 0 && AreaBuffInfo.m_fTime <= 0.0f)) {
                RemoveAreaBuff(AreaBuffInfo);
                break;
            }

            // 갱신 횟수에 맞춰 갱신시키는데...
            float UpdateTick = AreaBuffInfo.m_SkillValueData.AffectTime / AreaBuffInfo.m_SkillValueData.AffectCount;
            float CurTime = ((AreaBuffInfo.m_Count - 1) * UpdateTick);
            if (AreaBuffInfo.m_fTime <= CurTime) {
                // 현재 남은 시간이 다다르면 갱신. 갱신 횟수 감소
                TableSkillData tblSkill = GameMgr.TableSkill.Get(AreaBuffInfo.m_SkillData.ChildSkillTID);
                // Same child level rule as in AddAreaBuff, so each tick runs at the parent's
                // level.
                TableSkillValueData tblSkillValue = GameMgr.TableSkillValue.Get(AreaBuffInfo.m_SkillData.ChildSkillTID + (AreaBuffInfo.m_SkillValueData.TID - AreaBuffInfo.m_SkillData.TID));
                if (tblSkill != null && tblSkillValue != null) {
                    // 범위 내에 랜덤하게 시전
                    Vector3 skillUsePos = AreaBuffInfo.m_UsePos;
                    if (tblSkill.CastEffect.Length > 1) {
                        float degree = GameMgr.Battle.m_BattleRandom.GetDegreeRand() * Mathf.Deg2Rad;
                        float dist = GameMgr.Battle.m_BattleRandom.GetHitRangeRand(AreaBuffInfo.m_SkillValueData.HitRange);
                        skillUsePos.x += Mathf.Cos(degree) * dist;
                        skillUsePos.z += Mathf.Sin(degree) * dist;

                        float fEffectHitRange = (tblSkillValue.HitRange != GlobalValue.RADIUS_INFINITY) ? (tblSkillValue.HitRange / 5.0f) : 1.0f;
                        GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, tblSkill.CastEffect, skillUsePos, fEffectHitRange, GetTotalEffectTime(tblSkill, tblSkillValue));
                    }
                    // Passing the buff lets AddBuff on each target know which area buff it came
                    // from.
                    StartCoroutine(RaceSkillHit(tblSkill, tblSkillValue, skillUsePos, AreaBuffInfo));
                }

                // 한번 갱신 했으니 갱신 횟수 감소
                AreaBuffInfo.m_Count--;

                // 갱신 횟수가 끝났다면 삭제
                if (AreaBuffInfo.m_Count <= 0) {
                    // After the last tick the buff is removed even if time remains. The stop after
                    // removal keeps the loop index inside the shorter list.
                    RemoveAreaBuff(AreaBuffInfo);
                    break;
                }
            }
        }
    }
    #endregion

    #region Tool
    // 툴에서 종족 스킬 사용 (마나 없이 사용가능)
    public void UseRaceSkillTool(uint uSkillTID, Vector3 kSkillUsePos, byte bLv = 1) {
        // 종족 스킬 테이블 가져오기
        SkillMgr.GetSkillTable(uSkillTID, bLv, ref m_RaceSkillData, ref m_RaceSkillValueData);
        // Test cast for the tool at a chosen level. It does not check or spend mana, set a timer,
        // record a replay or start the battle, and unlike UseRaceSkill it applies no passive to
        // the effect values.
        if (m_RaceSkillData == null || m_RaceSkillValueData == null) {
            return;
        }
        // 종족 스킬 UseTarget 체크
        if (!CheckSkillUseTarget(kSkillUsePos, m_RaceSkillData.UseType, out m_RaceSkillUseTarget)) {
            return;
        }

        // Setting the sound row here lets the tool cast play the same Fire and Hit sounds as a
        // real cast.
        m_SoundRaceSkillData = GameMgr.TableSoundRaceSkill.Get(uSkillTID);

        // 이펙트 사용
        EffectMgr.EffectLoad skillCastEffectLoad = null;
        if (m_RaceSkillData.Kind == (int)SkillKind.FireElementBullet) {
            GameMgr.PcOther.ResetObjectEdgeInfo();
            // 이전 스킬 캐스팅중일 경우 이펙트 제거
            if (m_SkillMoveEffect != null && null != m_SkillMoveEffect.m_GameObject && m_SkillMoveEffect.m_GameObject.activeSelf) {
                // An old cast effect is recycled only while it is still active. Otherwise the
                // field is simply overwritten below.
                EffectMgr.RecycleEffect(ref m_SkillMoveEffect);
            }

            // In the tool the FireElementBullet cast effect is always scale 1, with no HitRange
            // scaling.
            if (m_RaceSkillData.CastEffect.Length > 1) {
                // 스킬 캐스팅 이펙트
                skillCastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, m_RaceSkillData.CastEffect, kSkillUsePos, 1.0f, GetTotalEffectTime(m_RaceSkillData, m_RaceSkillValueData), m_RaceSkillUseTarget);
            }

            // 타겟 지정 표시 이펙트
            if (m_RaceSkillUseTarget != null) {
                EffectMgr.RecycleEffect(ref m_SkillMoveAimEffect);
                if (m_RaceSkillData.HitEffect.Length > 1) {
                    // 이펙트 사이즈 조절
                    float fSize = m_RaceSkillUseTarget.GetWidth() / (m_RaceSkillUseTarget.IsCreature() ? 1.0f : GlobalValue.BUILDING_SIZE_DIV);
                    m_SkillMoveAimEffect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, m_RaceSkillData.HitEffect, kSkillUsePos, fSize, GlobalValue.SKILL_ETC_AIM_EFFECT_TIME, m_RaceSkillUseTarget);
                }            
            }
            m_SkillMoveEffect = skillCastEffectLoad;
        }
        else if (m_RaceSkillData.CastEffect.Length > 1) {
            // Non-bullet kinds scale by the raw HitRange, with 10 giving a scale of 2 and infinite
            // radius giving 1.
            float fEffectHitRange = (m_RaceSkillValueData.HitRange != GlobalValue.RADIUS_INFINITY) ? (m_RaceSkillValueData.HitRange / 5.0f) : 1.0f;
            skillCastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, m_RaceSkillData.CastEffect, kSkillUsePos, fEffectHitRange, GetTotalEffectTime(m_RaceSkillData, m_RaceSkillValueData), m_RaceSkillUseTarget);
        }

        PlayRaceSkillSound("Fire");
        // Goes through the same RaceSkillHit as a real cast, so hits, area buffs and linked skills
        // behave alike.
        StartCoroutine(RaceSkillHit(m_RaceSkillData, m_RaceSkillValueData, kSkillUsePos, null, skillCastEffectLoad));
    }
    #endregion

    #region Passive

    // 종족 스킬 패시브 세팅
    public void SetRaceSkillPassive() {
        // Rebuilt from scratch: with no living hero in the camp, or a hero without a race-skill
        // passive, the map stays empty and no skill gets a bonus.
        m_RaceSkillPassiveMap.Clear();

        CreatureHero curHero = null;
        StructureHeroCamp heroCampSructure= GameMgr.PcOwn.GetHeroCampStructure();
        // The Unity bool conversion also treats destroyed objects as missing.
        if (!heroCampSructure || !heroCampSructure.m_HeroCreature || heroCampSructure.m_HeroCreature.IsDie()) {
            return;
        }
        curHero = heroCampSructure.m_HeroCreature;

        byte bApply = 0;
        // bApply is the index of the hero's passive skill, used for both the skill row and its
        // value row.
        if (!curHero.IsHavePassiveSkill(SkillType.RaceSkillPassive, out bApply)) {
            return;
        }
        for (int i = 0; i < curHero.m_HeroSkillData[bApply].AffectTID.Count; i++) {        
            // Every TID in AffectTID maps to the same value row. Dictionary.Add throws if one TID
            // appears twice in that list.
            m_RaceSkillPassiveMap.Add(curHero.m_HeroSkillData[bApply].AffectTID[i], curHero.m_HeroSkillValueData[bApply]);
        }
    }
    #endregion

    #region Function
    // 전체 이펙트 사용 시간
    public static float GetTotalEffectTime(TableSkillData tblSkill, TableSkillValueData tblSkillValue) {
        // Length for cast effects: the skill time when AffectTime is nonzero, or 3 s for instant
        // skills. A negative AffectTime goes through GetTotalSkillTime and yields 0.
        return tblSkillValue.AffectTime != 0.0f ? GetTotalSkillTime(tblSkill, tblSkillValue) : 3.0f;
    }

    // 전체 스킬 사용시간
    public static float GetTotalSkillTime(TableSkillData tblSkill, TableSkillValueData tblSkillValue) {
        // Total time from cast to the end of the effect: AffectTime plus HitDelay when AffectTime
        // is positive, otherwise 0.
        return tblSkillValue.AffectTime > 0.0f ? tblSkillValue.AffectTime + tblSkill.HitDelay : 0.0f;
    }

    // Skill Table 읽기
    public static void GetSkillTable(uint skillTId, byte curLv, ref TableSkillData tblSkill, ref TableSkillValueData tblSkillValue) {
        // Both outputs are reset first, so a caller's earlier rows never leak through on failure.
        tblSkill = null;
        tblSkillValue = null;

        // TID 0 means no skill and returns two nulls without logging.
        if (skillTId == 0) {
            return;
        }

        tblSkill = GameMgr.TableSkill.Get(skillTId);
        if (tblSkill == null) {
            LogMgr.Error("SkillMgr.GetSkillTable", "Skill Table Error (TId:{0})", skillTId);
            return;
        }
        // Value rows are stored at skill TID plus level. A missing row returns null without
        // logging, and callers check for that.
        tblSkillValue = GameMgr.TableSkillValue.Get(skillTId + curLv);
    }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Drives area buff ticks once per frame.
    /// </summary>
    private void Update() {
        UpdateAreaBuff();
    }
    #endregion

    #region Raid Skill

    // 모든 스킬 제거 (핵쓰는놈들 발견)
    public void ClearSkill() {
        // 범위버프 스킬 - 핵쓰는놈들 발견!
        for (int i = 0; i < m_AreaSkillBuffList.Count; i++) {
            // Deletes the summoned creature bound to each area buff, on the side that owns it,
            // before the list is cleared.
            AreaBuffInfo areaInfo = m_AreaSkillBuffList[i];
            if (null != areaInfo.m_UserBase) {
                if (!areaInfo.m_UserBase.m_Own) {
                    GameMgr.PcOther.DeleteCreature(areaInfo.m_UserBase.m_Info._ID);
                }
                else {
                    GameMgr.PcOwn.DeleteCreature(areaInfo.m_UserBase.m_Info._ID);
                }
            }
        }

        // The lists are cleared without ReleaseSkill, so effects applied earlier are not undone
        // here.
        m_AreaSkillBuffList.Clear();
        m_RaceSkillPassiveMap.Clear();

        // 종족 스킬 - 핵쓰는놈들 발견!
        ClearRaceSkill();

        // 확률 대미지 체인 - 핵쓰는놈들 발견!
        m_nHpChainIndex = 0;
        m_HpChainObjectMap.Clear();

        // Both summon ID counters go back to their base values, so the next summons start
        // numbering again.
        m_RaceSummonID = GlobalValue.SUMMON_RACE_UNDEAD_OBJECT_ID;
        GameMgr.Object.m_SummonCreatureID = GlobalValue.SUMMON_CREATURE_OBJECT_ID;
    }


    // 스킬 Hit
    public IEnumerator SkillHit(TableSkillData skillData, TableSkillValueData kSkillValueData, Vector3 kSkillUsePos, ObjectBase kUserBase = null, ObjectBase kTargetBase = null, Dictionary<ushort, bool> OnceDamageMap = null) {
        // Applies a skill fired by a unit after HitDelay. It can miss on the user's miss chance,
        // then picks targets by AI type, applies buffs or instant effects, fires the linked skills
        // and records hit IDs in OnceDamageMap.
        if (skillData.HitDelay > 0.0f) {
            yield return new WaitForSeconds(skillData.HitDelay);
        }

        // 확률에 의해서 무시
        if (kUserBase != null && kUserBase.m_nMissProbabilityPer > 0 && MathUtil.Probability(kUserBase.m_nMissProbabilityPer)) {
            // A miss skips the whole hit, including linked skills.
            yield break;
        }

        if (GameMgr.Battle.IsEndBattleState()) {
            yield break;
        }

        List<ObjectBase> targetList = null;
        {   // 기본 타겟
            // A timed area buff is only registered. An area buff with no duration does nothing in
            // this method, and no targets are recorded.
            if (skillData.AffectType.Get((int)AffectTargetType.AreaBuff)) {
                // 지속 시간이 있으면 범위 버프 리스트에 추가하여 일정시간 마다 반복호출
                if (kSkillValueData.AffectTime > 0.0f) {
                    AddAreaBuff(kSkillUsePos, skillData, kSkillValueData);
                }

            }
            else {
                // Normal uses the skill's area and shape, Healer picks low-HP creatures and Buffer
                // picks creatures for this skill TID, both within HitRange and up to MaxCount.
                switch ((AttackAIType)skillData.AffectTargetAI) {
                    case AttackAIType.Normal:
                        targetList = FindSkillAffectTarget(skillData, kSkillValueData, kSkillUsePos, kUserBase, kTargetBase, OnceDamageMap);
                        break;
                    case AttackAIType.Healer:
                        // The healer search is centred on the use position with kUserBase as the
                        // source.
                        targetList = GameMgr.Pc.FindLowHpCreatureList(kUserBase, kSkillUsePos, kSkillValueData.HitRange, kSkillValueData.MaxCount);
                        break;
                    case AttackAIType.Buffer:
                        targetList = GameMgr.Pc.FindBuffCreatureList(kUserBase, skillData.TID, kSkillUsePos, kSkillValueData.HitRange, kSkillValueData.MaxCount);
                        break;
                }
                for (int i = 0; i < targetList.Count; i++) {
                    // 지속 시간이 있으면 지속 버프, 아니라면 대미지 적용
                    if (kSkillValueData != null && kSkillValueData.AffectTime > 0.0f && skillData.Kind != (int)SkillKind.ApplyTowerState) {
                        // ApplyTowerState skills always go to SetSkill even when timed, so their
                        // effect is applied at once instead of as a buff.
                        targetList[i].AddBuff(skillData, kSkillValueData, kSkillUsePos, kUserBase);
                    }
                    else {
                        SetSkill(targetList[i], skillData, kSkillValueData, kSkillUsePos, kUserBase, false, targetList.Count);
                        PlayHitEffect(skillData, kSkillValueData, kSkillUsePos, targetList[i]);
                    }
                }
            }
        }

        // 연결 스킬
        for (int i = 0; i < skillData.AddSkillTID.Count; i++) {
            // Linked skills get the same OnceDamageMap before this hit's targets are added to it.
            UseAddSkill(skillData.AddSkillTID[i], (byte)(kSkillValueData.TID - skillData.TID), kSkillUsePos, kUserBase, kTargetBase, OnceDamageMap);
        }

        // Hit object IDs are recorded after the linked skills run. Dictionary.Add throws if an ID
        // is already in the map.
        if (OnceDamageMap != null && targetList != null) {
            for (int i = 0; i < targetList.Count; i++) {
                OnceDamageMap.Add(targetList[i].m_Info._ID, true);
            }
        }
    }

    // 연쇄 스킬 Hit
    public void UseAddSkill(uint uSkillTID, byte bLv, Vector3 kSkillUsePos, ObjectBase kUserBase = null, ObjectBase kTargetBase = null, Dictionary<ushort, bool> OnceDamageMap = null) {
        TableSkillData skillData = null;
        TableSkillValueData skillValueData = null;
        // Fires one linked skill at the given level. Missing rows, a failed HitRate roll or no
        // targets end it quietly.
        GetSkillTable(uSkillTID, bLv, ref skillData, ref skillValueData);
        if (skillData == null || skillValueData == null) {
            return;
        }

        TableSkillValueData finalSkillValueData = new TableSkillValueData();
        // Boosted values decide range, hit rate, area and buff length. Instant effects still get
        // the raw row because SetSkill merges the passive itself.
        ProcessRaceSkillPassive(skillData, skillValueData, ref finalSkillValueData);

        // 확률 검사
        if (finalSkillValueData.HitRate != 100) {
            // HitRate is a percent. At 100 no roll is made, and any other value rolls, for example
            // 30 succeeds about three times in ten.
            if (!MathUtil.Probability((int)finalSkillValueData.HitRate)) {
                return;
            }
        }

        // Cast Effect
        if (skillData.CastEffect.Length > 1) {
            // Scale is HitRange / 5 from the boosted values, or 1 for the infinite radius, and the
            // effect follows kTargetBase when given.
            float fEffectHitRange = (finalSkillValueData.HitRange != GlobalValue.RADIUS_INFINITY) ? (finalSkillValueData.HitRange / 5.0f) : 1.0f;
            GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, skillData.CastEffect, kSkillUsePos, fEffectHitRange, GetTotalEffectTime(skillData, finalSkillValueData), kTargetBase);
        }

        // 범위 버프인 경우
        if (skillData.AffectType.Get((int)AffectTargetType.AreaBuff)) {
            // 범위 버프는 지속 시간 있으면 범위 버프 등록, 없으면 한번만 적용
            if (finalSkillValueData.AffectTime > 0.0f) {
                // Timed area buffs are registered with the boosted values, like in RaceSkillHit.
                AddAreaBuff(kSkillUsePos, skillData, finalSkillValueData);
            }
            else {
                // A one-shot area skill applies with no target and no user.
                SetSkill(null, skillData, skillValueData, kSkillUsePos, null);
            }
        }
        else {
            // 일반 타입
            List<ObjectBase> targetList = FindSkillAffectTarget(
                skillData,
                finalSkillValueData,
                kSkillUsePos,
                kUserBase,
                kTargetBase,
                OnceDamageMap);
            
            // Linked skills play no hit effect and no camera shake, unlike RaceSkillHit and
            // SkillHit.
            if (targetList.Count != 0) {
                for (int i = 0; i < targetList.Count; i++) {
                    if (finalSkillValueData.AffectTime > 0.0f) {
                        targetList[i].AddBuff(skillData, finalSkillValueData, kSkillUsePos, kUserBase);
                    }
                    else {
                        SetSkill(targetList[i], skillData, skillValueData, kSkillUsePos, kUserBase, false, targetList.Count);
                    }
                }
            }
        }
    }

    // 대상 본인에게 스킬 적용
    public void SetSkill(ObjectBase kObjectBase, TableSkillData skillData, TableSkillValueData kSkillValueData, Vector3 kSkillUsePos, ObjectBase kUserBase = null, bool bHitEffect = false, int nFindCount = 1) {

        TableSkillValueData finalSkillValueData = new TableSkillValueData();
        // Applies one skill's instant effect or start-of-buff change to kObjectBase. The stat
        // cases add to m_SkillPoint, which ReleaseSkill subtracts again. Several cases return
        // early for heroes, dead objects or a missing user.
        ProcessRaceSkillPassive(skillData, kSkillValueData, ref finalSkillValueData);

        switch ((SkillKind)skillData.Kind) {
            // 이동 스킬
            case SkillKind.MoveCreature: {
                    // Defence and Ward AI creatures are never moved by this skill.
                    CreatureBase creature = kObjectBase as CreatureBase;
                    if (creature.m_TableObjectAI.Type == (int)AttackAIType.Defence || creature.m_TableObjectAI.Type == (int)AttackAIType.Ward) {

                        return;
                    }

                    // FindTarget 종류일 경우 그 타겟으로 이동
                    if (m_RaceSkillUseTarget != null) {
                        // With a race skill target, each creature moves to a free spot next to
                        // that target.
                        creature.StartSkillMove(m_RaceSkillUseTarget.GetNearEmptyPos(creature), m_RaceSkillUseTarget);
                    }
                    // 타겟이 필요없는 스킬일 경우 해당 위치를 타겟으로 이동
                    else {
                        if (kObjectBase.IsHeroCreature()) {
                            creature.StartSkillMove(kSkillUsePos, null);
                        }
                        else {
                            // The scatter grows with army cost: total cost 120 gives 2, 300 gives
                            // 5 capped to 3. With Value 1 and cost 120, each axis offset is random
                            // in −3 to 3.
                            float fRange = Mathf.Min(GameMgr.Battle.m_nTotalUnitCost / 60.0f, 3.0f);
                            float fX = Random.Range(-(finalSkillValueData.Value + fRange), (finalSkillValueData.Value + fRange));
                            float fZ = Random.Range(-(finalSkillValueData.Value + fRange), (finalSkillValueData.Value + fRange));
                            creature.StartSkillMove(kSkillUsePos + new Vector3(fX, 0, fZ), null);
                        }
                    }
                }
                break;

            // 대미지 타입
            case SkillKind.Damage:
            case SkillKind.FireElementBullet:
            case SkillKind.DarkTowerBullet:
            case SkillKind.SpiritTowerBullet:
            case SkillKind.MultipleBullet:
                // All these kinds deal damage computed by the target's SetDamage from the skill
                // and boosted values.
                kObjectBase.SetDamage(kUserBase, skillData, finalSkillValueData);
                break;

            // 지정된 HP%만큼만 대미지
            case SkillKind.CurHpDamage: {
                    // Damage is a share of current HP, not max HP, rounded to an int, so repeated
                    // hits shrink as HP falls.
                    int damage = Mathf.RoundToInt(kObjectBase.m_nHP * (finalSkillValueData.Value * GlobalValue.PERCENT));
                    kObjectBase.SetDamage(damage);
                }
                break;

            // 힐
            case SkillKind.Heal:
                kObjectBase.SetDamage(kUserBase, skillData, finalSkillValueData);
                break;

            // 방어력
            case SkillKind.DefStat:
                // Percent 0 means Value is a flat amount. Otherwise Value is a percent of the base
                // stat, rounded to an int. The same rule is used by every stat case below.
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Def += (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Def += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Def) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 공격력
            case SkillKind.AtkStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Atk += (int)(finalSkillValueData.Value);
                    // Flat bonuses raise both Atk and SAtk by the same amount. Percent bonuses use
                    // each one's own base.
                    kObjectBase.m_StatPoint.m_SkillPoint.m_SAtk += (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Atk += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Atk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                    kObjectBase.m_StatPoint.m_SkillPoint.m_SAtk += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_SAtk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 공격속도
            case SkillKind.ASStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_AS += (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_AS += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_AS) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 사거리, 시야
            case SkillKind.RangeStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_MaxRange += (int)(finalSkillValueData.Value);
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Sight += (int)(finalSkillValueData.Value);
                }
                else {
                    // One amount, derived from base MaxRange, is added to both range and sight, so
                    // sight grows by the range percent and not by its own.
                    int fValue = Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_MaxRange) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                    kObjectBase.m_StatPoint.m_SkillPoint.m_MaxRange += fValue;
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Sight += fValue;
                }
                break;

            // 이동 속도
            case SkillKind.MoveSpeedStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Speed += (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Speed += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Speed) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }

                // The nav mesh speed is refreshed at once so the new speed applies to the current
                // path.
                if (kObjectBase.m_CompNavMesh) {
                    kObjectBase.m_CompNavMesh.NavMeshSpeedUpdate();
                }
                break;

            // 회피
            case SkillKind.Dodge:
                // Dodge and miss chances add Value as whole percent points.
                kObjectBase.m_nDodgePer += (int)(finalSkillValueData.Value);
                break;

            // 흡혈
            case SkillKind.BloodSucking:
                if (skillData.Percent == 0) {
                    kObjectBase.m_fBloodSucking += (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_fBloodSucking += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Atk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 공격 회피
            case SkillKind.MissProbability:
                kObjectBase.m_nMissProbabilityPer += (int)(finalSkillValueData.Value);
                break;

            // 대미지 감소
            case SkillKind.DamageReduction:
                // Reduction and increase factors are stored as fractions, Value times
                // GlobalValue.PERCENT, and ReleaseSkill subtracts the same amount.
                kObjectBase.m_fDamageReductionPer += (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 광역 대미지 감소
            case SkillKind.WideDamageReduction:
                kObjectBase.m_fWideDamageReductionPer += (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 단일(비광역) 대미지 감소
            case SkillKind.SingleDamageReduction:
                kObjectBase.m_fSingleDamageReductionPer += (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 대미지 증가
            case SkillKind.DamageIncrease:
                kObjectBase.m_fDamageIncreasePer += (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 연계 스킬 (일정 시간 후 하위 스킬)
            case SkillKind.ChildSkill: {
                    TableSkillData tblSkill = GameMgr.TableSkill.Get(skillData.ChildSkillTID);
                    // The child runs at the parent's level, found from the level offset of the
                    // boosted row, whose TID matches the raw row.
                    TableSkillValueData tblSkillValue = GameMgr.TableSkillValue.Get(skillData.ChildSkillTID + (finalSkillValueData.TID - skillData.TID));
                    if (tblSkill != null && tblSkillValue != null) {
                        if (tblSkill.CastEffect.Length > 1) {
                            float fEffectHitRange = (tblSkillValue.HitRange != GlobalValue.RADIUS_INFINITY) ? (tblSkillValue.HitRange / 5.0f) : 1.0f;
                            GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, tblSkill.CastEffect, kObjectBase.m_SkillUsePos, fEffectHitRange, GetTotalEffectTime(tblSkill, tblSkillValue));
                        }
                        // The child hit is centred on the target's position at this moment, while
                        // its cast effect uses the target's m_SkillUsePos.
                        StartCoroutine(SkillHit(tblSkill, tblSkillValue, kObjectBase.m_Transform.localPosition, kUserBase));
                    }
                }
                break;

            // 반사 대미지
            case SkillKind.Reflection:
                // Reflection and ReflectionDamage share m_fReflectionPer and differ only in the
                // buff state set.
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Reflection;
                kObjectBase.m_fReflectionPer = finalSkillValueData.Value * GlobalValue.PERCENT;
                break;

            // 반사
            case SkillKind.ReflectionDamage:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.ReflectionDamage;
                kObjectBase.m_fReflectionPer = finalSkillValueData.Value * GlobalValue.PERCENT;
                break;

            // 소환 : 소서러
            case SkillKind.Summon:
            // 소환 : 먹폭
            case SkillKind.SummonTauntWard:
            // 소환 : 임모탈 레이스
            case SkillKind.SummonSelf:
            // 소환 : 네크로맨시
            case SkillKind.SummonUndead:
            // 소환 : 그로즐링
            case SkillKind.SummonUnderling:
                // All summon kinds share one coroutine. The kind is checked again inside it for
                // per-kind setup.
                StartCoroutine(CoSummonCreature(skillData, finalSkillValueData, kSkillUsePos, kUserBase));
                break;

            // 기절 : 법사 / 비숍 / 드라이어드 / 팔라딘 / 비커서스
            case SkillKind.Stun:
                // Heroes are immune to stun, and dead or storm-caught objects ignore it.
                if (kObjectBase.IsHeroCreature()) {
                    return;
                }

                if (kObjectBase.IsDie() || kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Storm) {    // 이미 죽었거나 스톰상태(기절스킬과 무시) 일 경우 무시
                    return;
                }

                // A moving or attacking creature is sent to Stand. A unit firing a continuous
                // bullet loses its target instead. Anything else only has a defence structure's
                // creature reset to idle.
                if (kObjectBase.IsCreature() && kObjectBase.m_FSMSystem.CurrentStateID != BaseFSM.StateID.Stand && kObjectBase.m_FSMSystem.CurrentStateID != BaseFSM.StateID.Die) {
                    kObjectBase.m_FSMSystem.PerformTransition(BaseFSM.Transition.Stop);
                }
                else if (kObjectBase.m_bContinueAttack && kObjectBase.m_ContinueBullet != null && kObjectBase.m_ContinueBullet.gameObject.activeInHierarchy) {
                    kObjectBase.m_GoTarget = null;
                }
                else {
                    // 저지의 깃발 - 관리 유닛전환중일 수 있으니 애니는 IDLE로 전환
                    if (kObjectBase.IsDefenceStructure()) {
                        StructureDefence defence = kObjectBase as StructureDefence;
                        if (defence.m_Creature) {
                            defence.m_Creature.m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01));
                        }
                    }
                }
                // The stun state is set in every branch that gets this far. ReleaseSkill clears it
                // only if no other state has replaced it.
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Stun;
                break;

            // 대미지 방어
            case SkillKind.Unbeatable:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Unbeatable;
                break;

            // 지정 대상 대미지 방어
            case SkillKind.UnbeatableTarget:
                // Needs a user for the effect size, and makes every structure of the other side
                // whose TID is in AffectTID unbeatable.
                if (null == kUserBase) {
                    return;
                }
                List<StructureBase> targets = null;
                for (int i = 0; i < skillData.AffectTID.Count; ++i) {
                    targets = GameMgr.PcOther.GetStructuresByTID(skillData.AffectTID[i]);
                    if (null == targets) continue;

                    for (int j = 0; j < targets.Count; j++) {
                        // The shield effect is loaded only when a structure turns unbeatable, so
                        // repeats do not stack effects.
                        if (targets[j].m_eBuffState != ObjectBase.ObjectBuffState.Unbeatable) {
                            byte bIndex = 0;
                            if (skillData.TargetEffect.Count > 1) {
                                // With two target effects, index 0 is for creature users and 1 for
                                // structures.
                                bIndex = (kUserBase.IsCreature() ? (byte)0 : (byte)1);
                            }

                            float fSize = kUserBase.GetWidth() / (kUserBase.IsCreature() ? 1.0f : GlobalValue.BUILDING_SIZE_DIV);
                            // The effect length is RADIUS_INFINITY, so it stays until ReleaseSkill
                            // recycles it.
                            targets[j].m_CastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, skillData.TargetEffect[bIndex], Vector3.zero, fSize, GlobalValue.RADIUS_INFINITY, targets[j]);
                        }

                        targets[j].m_eBuffState = ObjectBase.ObjectBuffState.Unbeatable;
                    }
                }
                break;

            // 빙의 : 데몬피닉스
            case SkillKind.Possession:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Possession;

                // 저지의 깃발 - 관리 유닛전환중일 수 있으니 애니는 IDLE로 전환
                if (kObjectBase.IsDefenceStructure()) {
                    StructureDefence defence = kObjectBase as StructureDefence;
                    if (defence.m_Creature) {
                        defence.m_Creature.m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.IDLE_01));
                    }
                }
                break;

            // 넉백 : 데몬 닥터
            case SkillKind.Knockback:
                // Heroes are immune to knockback, and dead or storm-caught objects ignore it.
                if (kObjectBase.IsHeroCreature()) {
                    return;
                }

                if (kObjectBase.IsDie() || kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Storm) {    // 이미 죽었거나 스톰상태(넉백스킬과 무시) 일 경우 무시
                    return;
                }

                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Knockback;
                if (kObjectBase.IsCreature()) {
                    CreatureBase kCreature = kObjectBase as CreatureBase;
                    // Pushes the creature away from the user, or from the use position when there
                    // is no user, flattened to the ground plane and normalised, by Value units.
                    // Structures only shake.
                    Vector3 kTargetPos = kUserBase ? kUserBase.m_Transform.localPosition : kSkillUsePos;
                    Vector3 kDir = (kCreature.m_Transform.localPosition - kTargetPos);
                    kDir.y = 0;
                    kDir.Normalize();
                    kCreature.StartKnockBackMove(kCreature.m_Transform.localPosition + kDir * finalSkillValueData.Value);
                }
                else {
                    StructureBase kStructure = kObjectBase as StructureBase;
                    kStructure.SetShake(0.5f, 0.5f, 0.1f); // 구조물 진동
                }
                break;

            // 스톰 : 아콘
            case SkillKind.Storm:
                CreatureBase storm = kObjectBase as CreatureBase;
                // The storm needs a nav mesh agent, and an object without one gets neither the
                // move nor the Storm state.
                if (storm != null && storm.m_CompNavMesh) {
                    storm.StartStorm(kSkillUsePos, finalSkillValueData.AffectTime);
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Storm;
                }
                break;

            // 근처 디펜스 어그로 : 산들
            case SkillKind.TauntDeffence: {
                    // Every defence structure in range of the object is forced to target it, is
                    // marked Taunt and drops any continuous bullet.
                    List<ObjectBase> objectList = GameMgr.Pc.FindDeffenceStructureRange(kObjectBase);
                    if (objectList == null)
                        break;
                    for (int i = 0; i < objectList.Count; ++i) {
                        objectList[i].m_GoTarget = kObjectBase;
                        objectList[i].m_eBuffState = ObjectBase.ObjectBuffState.Taunt;
                        objectList[i].DestroyContinueBullet();
                    }
                }
                break;

            // 은신 : 스파이더 퀸
            case SkillKind.Hiding:
                // Hidden creatures are drawn at half alpha, which ReleaseSkill restores to 1.
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Hiding;
                if (kObjectBase.IsCreature()) {
                    CreatureBase kCreature = kObjectBase as CreatureBase;
                    kCreature.SetAlpha(0.5f);
                }
                break;

            // 부활 : 워해머
            case SkillKind.Revival:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Revival;
                break;

            // 패시브 : 팔라딘
            case SkillKind.RevivalPassive:
                // The revival passive is not granted while IsAloneLive is true.
                if (!GameMgr.Battle.IsAloneLive()) {
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Revival;
                    kObjectBase.m_bRevival = true;
                    kObjectBase.m_fRevivalHpPer = finalSkillValueData.Value;
                }
                break;

            // 종족 스킬 : 리버스 게이트
            case SkillKind.RevivalActive:
                // Revives dead creatures from the end of the dead list backwards until the revived
                // cost reaches MaxCount.
                if (GameMgr.Battle.m_DieBattleCreatureList.Count > 0) {
                    List<BattleCreature> revivalCreatureList = new List<BattleCreature>();
                    float fRevivalCreatureCircleCount = 0;
                    for (int i = GameMgr.Battle.m_DieBattleCreatureList.Count - 1; i >= 0; i--) {
                        // The check runs before each creature, so the last one can overshoot: with
                        // MaxCount 2 and costs 1, 0.5, 1, three creatures are revived (count 2.5).
                        if (finalSkillValueData.MaxCount <= fRevivalCreatureCircleCount) {
                            break;
                        }

                        BattleCreature kBattleCreature = GameMgr.Battle.m_DieBattleCreatureList[i];

                        // 크리쳐 코스트별 카운트
                        float fCreatureCircleCount = 1;
                        if (skillData.AffectTID != null) {
                            for (int j = 0; j < skillData.AffectTID.Count; ++j) {
                                if (skillData.AffectTID[j] == kBattleCreature.m_CreatureBase.m_Table.TID) {
                                    // Creatures whose TID is in AffectTID cost half a slot, so
                                    // MaxCount 2 revives up to four of them.
                                    fCreatureCircleCount = 0.5f;
                                    break;
                                }
                            }
                        }
                        fRevivalCreatureCircleCount += fCreatureCircleCount;

                        kBattleCreature.m_CreatureBase.m_fRevivalHpPer = finalSkillValueData.Value;
                        kBattleCreature.m_CreatureBase.SetRevival(kBattleCreature);
                        revivalCreatureList.Add(kBattleCreature);
                    }

                    // Revived entries are removed after the loop, keeping the indices valid while
                    // it runs.
                    for (int i = 0; i < revivalCreatureList.Count; i++) {
                        GameMgr.Battle.m_DieBattleCreatureList.Remove(revivalCreatureList[i]);
                    }
                }
                break;

            // 지정 크리쳐 부활 패시브 : 엔젤
            case SkillKind.RevivalActiveTarget:
                // Revives kObjectBase only if it is in the dead list, and removes it from that
                // list right away, then stops.
                for (int i = 0; i < GameMgr.Battle.m_DieBattleCreatureList.Count; i++) {
                    if (kObjectBase == GameMgr.Battle.m_DieBattleCreatureList[i].m_CreatureBase) {
                        BattleCreature kBattleCreature = GameMgr.Battle.m_DieBattleCreatureList[i];
                        kBattleCreature.m_CreatureBase.m_fRevivalHpPer = finalSkillValueData.Value;
                        kBattleCreature.m_CreatureBase.SetRevival(kBattleCreature);
                        GameMgr.Battle.m_DieBattleCreatureList.Remove(kBattleCreature);
                        break;
                    }
                }
                break;

            // 사용자 죽음 대미지 : 필중
            case SkillKind.DieDamaage:
                if (null == kUserBase) {
                    return;
                }
                // Max HP of the user times Value percent, split evenly over the targets found.
                // With 4 targets each takes a quarter.
                float dieDamageValue = (kUserBase.m_StatPoint.GetMaxHP() * finalSkillValueData.Value * GlobalValue.PERCENT / nFindCount);
                kObjectBase.SetDamage(kUserBase, skillData, finalSkillValueData, dieDamageValue);
                break;

            // 피해 면역 : 나이트폴
            case SkillKind.Protection:
                // The shield starts as flat Value HP or as a percent of max HP, and clears any
                // shield reservation.
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Protection;
                kObjectBase.m_bReserveProtection = false;

                if (skillData.Percent == 0) {
                    kObjectBase.m_nProtectionHP = (int)finalSkillValueData.Value;
                }
                else {
                    kObjectBase.m_nProtectionHP = Mathf.RoundToInt((kObjectBase.m_StatPoint.GetMaxHP()) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 확률 연쇄 공격 대미지 : 엘드리치
            case SkillKind.HpChain:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.HpChain;
                // Tags the target with the group key that RaceSkillHit stores its target list
                // under afterwards.
                kObjectBase.m_nHpChainGroupIndex = m_nHpChainIndex;
                break;

            // 연쇄 대미지 : 리치
            case SkillKind.ChainDamage: {
                    // Bounces from the hit object to up to MaxCount others within Range, each by a
                    // bullet that carries the child skill at the parent's level.
                    if (kUserBase == null) {
                        return;
                    }

                    // 순서대로 랜덤 자격이 있는 대상자들 찾기
                    List<ObjectBase> searchedList = GameMgr.Pc.FindObjectRadius(
                        kUserBase,
                        kObjectBase.m_Transform.localPosition,
                        finalSkillValueData.Range,
                        0.0f,
                        skillData,
                        finalSkillValueData.MaxCount);

                    // The first target is removed so the chain never hits it twice.
                    searchedList.Remove(kObjectBase);

                    // 불렛대미지 Sqrt
                    TableBulletData kTableBullet = GameMgr.TableBullet.Get(finalSkillValueData.BulletTID);
                    // A missing bullet or child row ends the chain without any bounce.
                    if (kTableBullet == null) {
                        return;
                    }
                    // 이펙트 대미지 Sqrt
                    TableSkillData tblSkill = GameMgr.TableSkill.Get(skillData.ChildSkillTID);
                    TableSkillValueData tblSkillValue = GameMgr.TableSkillValue.Get(skillData.ChildSkillTID + (finalSkillValueData.TID - skillData.TID));
                    if (tblSkill == null || tblSkillValue == null) {
                        return;
                    }

                    for (int i = 0; i < searchedList.Count; ++i) {
                        StartCoroutine(GameMgr.Effect.AddBullet(
                            kTableBullet,
                            kUserBase,
                            searchedList[i],
                            tblSkill,
                            tblSkillValue,
                            null, null));
                    }
                }
                break;

            // 죽이고 HP 흡혈 : 데스로드
            case SkillKind.DieBloodSucking:
                if (null == kUserBase) {
                    return;
                }
                // Kills the target with max HP damage, then heals the user.
                kObjectBase.SetDamage(kObjectBase.m_StatPoint.GetMaxHP());

                if (skillData.TargetEffect != null) {
                    byte bIndex = 0;
                    // With two target effects, index 0 is for creature users and 1 for structures.
                    // The bounds check guards a shorter list.
                    if (skillData.TargetEffect.Count > 1) {
                        bIndex = (kUserBase.IsCreature() ? (byte)0 : (byte)1);
                    }

                    float fSize = kUserBase.GetWidth() / (kUserBase.IsCreature() ? 1.0f : GlobalValue.BUILDING_SIZE_DIV);
                    if (skillData.TargetEffect.Count > bIndex && skillData.TargetEffect[bIndex].Length > 1) {
                        GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, skillData.TargetEffect[bIndex], Vector3.zero, fSize, GlobalValue.SKILL_ETC_AIM_EFFECT_TIME, kUserBase);
                    }
                }
                // Negative damage of Value heals the user by a flat amount.
                kUserBase.SetDamage((int)(-finalSkillValueData.Value));
                break;

            // 영혼 흡혈 : 스컬블레이드

            case SkillKind.SoulAbsorb: {
                    if (null == kUserBase) {
                        return;
                    }
                    // 10개 까지만
                    kObjectBase.m_nSoulAbsorbCount++;
                    // The stack count is capped at SKILL_SOUL_ABSORB_MAX.
                    if (kObjectBase.m_nSoulAbsorbCount > GlobalValue.SKILL_SOUL_ABSORB_MAX) {
                        kObjectBase.m_nSoulAbsorbCount = GlobalValue.SKILL_SOUL_ABSORB_MAX;
                    }
                    // 첫 흡혈이면 총알 이펙트 생성
                    if (kObjectBase.m_CastEffectLoad == null) {
                        // The stack effect is created only on the first stack and kept on the
                        // object, so later stacks only switch its visible stage.
                        if (skillData.TargetEffect != null) {
                            byte bIndex = 0;
                            if (skillData.TargetEffect.Count > 1) {
                                bIndex = (kUserBase.IsCreature() ? (byte)0 : (byte)1);
                            }

                            float fSize = kUserBase.GetWidth() / (kUserBase.IsCreature() ? 1.0f : GlobalValue.BUILDING_SIZE_DIV);
                            if (skillData.TargetEffect.Count > bIndex && skillData.TargetEffect[bIndex].Length > 1) {
                                kObjectBase.m_CastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, skillData.TargetEffect[bIndex], Vector3.zero, fSize, GlobalValue.RADIUS_INFINITY, kObjectBase);
                            }
                        }
                    }
                    // 중첩 횟수 따라서 이펙트 변경
                    if (kObjectBase.m_CastEffectLoad != null) {
                        // Hides every numbered stage under Dum, then shows one: stage 1 below 5
                        // stacks, stage 2 for 5 to 9, stage 3 from 10.
                        for (int i = 0; i < GlobalValue.SKILL_SOUL_ABSORB_EFFECT_MAX_COUNT; ++i) {
                            kObjectBase.m_CastEffectLoad.m_GameObject.transform.Find(string.Format("Dum/{0}", i + 1)).gameObject.SetActive(false);
                        }
                        if (kObjectBase.m_nSoulAbsorbCount < 5) {
                            kObjectBase.m_CastEffectLoad.m_GameObject.transform.Find("Dum/1").gameObject.SetActive(true);
                        }
                        else if (kObjectBase.m_nSoulAbsorbCount < 10) {
                            kObjectBase.m_CastEffectLoad.m_GameObject.transform.Find("Dum/2").gameObject.SetActive(true);
                        }
                        else {
                            kObjectBase.m_CastEffectLoad.m_GameObject.transform.Find("Dum/3").gameObject.SetActive(true);
                        }
                    }

                    // 기존 플러스 값에 추가 증뎀 갯수에 공격력 더함
                    if (skillData.Percent == 0) {
                        // Bonus damage builds up per stack with the same flat or percent rule as
                        // the stat cases.
                        kObjectBase.m_fSoulAbsorbDamage += (int)(finalSkillValueData.Value);
                    }
                    // 공격력 일정 % + 기존 추가 증뎀 갯수에 공격력 더함
                    else {
                        kObjectBase.m_fSoulAbsorbDamage += Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Atk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                    }
                }
                break;

            // 힐 감소 : 카마릴라
            case SkillKind.BloodFog:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.BloodFog;
                break;

            // 두려움 : 슈브
            case SkillKind.Fear:
                if (kObjectBase.IsHeroCreature()) {
                    return;
                }

                // Heroes, dead or storm-caught objects and casts with no user ignore fear.
                if (kObjectBase.IsDie() || kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Storm || kUserBase == null) {    // 이미 죽었거나 스톰상태(돌진스킬과 무시) 일 경우 무시
                    return;
                }

                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.Fear;
                if (kObjectBase.IsCreature()) {
                    CreatureBase creature = kObjectBase as CreatureBase;
                    Vector3 kTargetPos = kUserBase.m_Transform.localPosition;
                    if (creature.m_CompNavMesh) {
                        Vector3 dir = (creature.m_Transform.localPosition - kTargetPos);
                        dir.y = 0;
                        dir.Normalize();
                        // The creature flees directly away from the user by Value units, only when
                        // it has a nav mesh agent.
                        creature.StartFearMove(creature.m_Transform.localPosition + dir * finalSkillValueData.Value);
                    }
                }
                break;

            // 기절돌진 : 인팶
            case SkillKind.RushStun:
                // Rush stun applies even to heroes and storm-caught objects. Only dead objects
                // ignore it.
                if (kObjectBase.IsDie()) {    // 이미 죽었을 경우 무시
                    return;
                }

                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.RushStun;
                if (kObjectBase.IsCreature()) {
                    CreatureBase kCreature = kObjectBase as CreatureBase;
                    if (kCreature.m_CompNavMesh) {
                        kCreature.StartRushStunMove(kSkillUsePos);
                    }
                }
                break;
        }
    }

    // 대상 본인에게 스킬 Release
    public void ReleaseSkill(ObjectBase kObjectBase, TableSkillData skillData, TableSkillValueData kSkillValueData) {
        TableSkillValueData finalSkillValueData = new TableSkillValueData();
        // Undoes what SetSkill added when a buff or area buff ends. Stat amounts are computed
        // again from the current base and passive, so they match what was added only while those
        // are unchanged. State resets check the current state first, so a newer state is not
        // wiped.
        ProcessRaceSkillPassive(skillData, kSkillValueData, ref finalSkillValueData);
        switch ((SkillKind)skillData.Kind) {
            // 이동 스킬
            case SkillKind.MoveCreature: {
                    CreatureBase creature = kObjectBase as CreatureBase;
                    // 스폰 아이템, 유카타, 파티 팝퍼에 의해 이동으로 전투터졌을 경우 전투상태 체크
                    if (GameMgr.Battle.IsPlayBattleState() &&
                        creature.m_FSMSystem.CurrentStateID != BaseFSM.StateID.Bunker &&
                        creature.m_FSMSystem.CurrentStateID != BaseFSM.StateID.CrystalMove) {
                        // Only during a live battle, and not for creatures in Bunker or
                        // CrystalMove, is the skill move target cleared so normal AI resumes.
                        creature.m_vSkillMovePos = Vector3.zero;

                        // 좋은 타겟이 있을 경우(성벽에 의한 성능) 
                        ObjectBase fallTarget = creature.FindGoTarget();
                        // A better target from FindGoTarget clears the current one, so the AI
                        // picks again.
                        if (fallTarget && fallTarget != creature.m_GoTarget) {
                            creature.m_GoTarget = null;
                        }
                    }
                }
                break;

            // 공격력 복귀
            case SkillKind.AtkStat:
                // Same flat or percent formula as SetSkill, subtracted.
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Atk -= (int)(finalSkillValueData.Value);
                    kObjectBase.m_StatPoint.m_SkillPoint.m_SAtk -= (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Atk -= Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Atk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                    kObjectBase.m_StatPoint.m_SkillPoint.m_SAtk -= Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_SAtk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 방어력 복귀 : 라이트 건틀릿 등
            case SkillKind.DefStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Def -= (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Def -= Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Def) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            case SkillKind.ASStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_AS -= (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_AS -= Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_AS) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;


            // 사거리, 시야 복귀
            case SkillKind.RangeStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_MaxRange -= (int)(finalSkillValueData.Value);
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Sight -= (int)(finalSkillValueData.Value);
                }
                else {
                    int fValue = Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_MaxRange) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                    kObjectBase.m_StatPoint.m_SkillPoint.m_MaxRange -= fValue;
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Sight -= fValue;
                }
                break;

            // 이동 속도 복귀
            case SkillKind.MoveSpeedStat:
                if (skillData.Percent == 0) {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Speed -= (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_StatPoint.m_SkillPoint.m_Speed -= Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Speed) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }

                if (kObjectBase.m_CompNavMesh) {
                    kObjectBase.m_CompNavMesh.NavMeshSpeedUpdate();
                }
                break;

            // 회피 복귀
            case SkillKind.Dodge:
                kObjectBase.m_nDodgePer -= (int)(finalSkillValueData.Value);
                break;

            // 흡혈 복귀
            case SkillKind.BloodSucking:
                if (skillData.Percent == 0) {
                    kObjectBase.m_fBloodSucking -= (int)(finalSkillValueData.Value);
                }
                else {
                    kObjectBase.m_fBloodSucking -= Mathf.RoundToInt((kObjectBase.m_StatPoint.m_BasePoint.m_Atk) * (finalSkillValueData.Value * GlobalValue.PERCENT));
                }
                break;

            // 공격 회피 복귀
            case SkillKind.MissProbability:
                kObjectBase.m_nMissProbabilityPer -= (int)(finalSkillValueData.Value);
                break;

            // 대미지 감소 복귀
            case SkillKind.DamageReduction:
                kObjectBase.m_fDamageReductionPer -= (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 광역 대미지 감소 복귀
            case SkillKind.WideDamageReduction:
                kObjectBase.m_fWideDamageReductionPer -= (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 단일(비광역) 대미지 감소 복귀
            case SkillKind.SingleDamageReduction:
                kObjectBase.m_fSingleDamageReductionPer -= (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            // 대미지 증가 복귀
            case SkillKind.DamageIncrease:
                kObjectBase.m_fDamageIncreasePer -= (finalSkillValueData.Value * GlobalValue.PERCENT);
                break;

            case SkillKind.ChildSkill:
                break;

            // 반사 복귀
            case SkillKind.Reflection:
            case SkillKind.ReflectionDamage:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                kObjectBase.m_fReflectionPer = 0.0f;
                break;

            // 소환 : 소서러
            case SkillKind.Summon:
            // 소환 : 임모탈 레이스
            case SkillKind.SummonSelf:
            // 소환 : 그로즐링
            case SkillKind.SummonUnderling:
                // 기존 소환한 크리쳐 삭제
                Dictionary<ushort, BattleCreature> parentCreatureList = GameMgr.Battle.GetBattleCreatureByParentID(kObjectBase.m_Info._ID);
                Dictionary<ushort, BattleCreature>.Enumerator cur = parentCreatureList.GetEnumerator();
                // Kills every living creature whose parent is the object ending the skill. The
                // enumerator is moved by hand once per entry, for exactly Count steps.
                for (uint i = 0, n = (uint)parentCreatureList.Count; i < n; ++i) {
                    cur.MoveNext();
                    if (!cur.Current.Value.m_CreatureBase.IsDie()) {
                        cur.Current.Value.m_CreatureBase.SetDamage(cur.Current.Value.m_CreatureBase.m_StatPoint.GetMaxHP());
                    }
                }
                break;

            // 소환 : 먹폭
            case SkillKind.SummonTauntWard:
                // The taunt ward itself dies when its buff ends.
                if (kObjectBase != null) {
                    kObjectBase.SetDamage(kObjectBase.m_StatPoint.GetMaxHP());
                }
                break;

            // 소환 : 네크로맨시
            case SkillKind.SummonUndead:
                // Stops the per-second HP change started in CoSummonCreature.
                kObjectBase.m_fUndeadSummonHpPer = 0;
                kObjectBase.CancelInvoke("UpdateHpByOneSec");
                break;

            // 기절 : 법사 / 비숍 / 드라이어드 / 팔라딘 / 비커서스
            case SkillKind.Stun:
                if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Stun) {
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                }
                break;

            // 대미지 방어
            case SkillKind.Unbeatable:
                if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Unbeatable) {
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                }
                break;

            // 지정 대상 대미지 방어
            case SkillKind.UnbeatableTarget:
                // The shields and states are removed only when IsEnableUnbeatableTarget no longer
                // allows them, so another user of the same skill can keep them up.
                if (!GameMgr.Pc.IsEnableUnbeatableTarget(kObjectBase, skillData.TID)) {
                    // -> 이펙트 제거
                    List<StructureBase> targets = null;
                    for (int i = 0; i < skillData.AffectTID.Count; ++i) {
                        targets = GameMgr.PcOther.GetStructuresByTID(skillData.AffectTID[i]);
                        if (null == targets) continue;

                        for (int j = 0; j < targets.Count; j++) {
                            // Effects are recycled on every listed structure, and the state is
                            // reset only where it is still Unbeatable.
                            EffectMgr.RecycleEffect(ref targets[j].m_CastEffectLoad);
                            if (targets[j].m_eBuffState == ObjectBase.ObjectBuffState.Unbeatable) {
                                targets[j].m_eBuffState = ObjectBase.ObjectBuffState.None;
                            }
                        }
                    }
                }
                break;

            // 빙의 : 데몬피닉스
            case SkillKind.Possession:
                // The target and continuous bullet are dropped in any case, so the object picks a
                // new target after possession.
                if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) {
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                }
                kObjectBase.m_GoTarget = null;
                kObjectBase.DestroyContinueBullet();
                break;

            // 넉백 : 데몬 닥터
            case SkillKind.Knockback:
                if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Knockback) {
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                }
                if (kObjectBase.m_CompNavMesh != null) {
                    kObjectBase.m_CompNavMesh.NavMeshSpeedUpdate();
                }
                break;

            // 스톰 : 아콘
            case SkillKind.Storm: {
                    CreatureBase storm = (kObjectBase as CreatureBase);
                    // Storm deals its damage when it ends, with Value as the amount, then restores
                    // the nav mesh height for the move type.
                    storm.SetDamage(null, skillData, finalSkillValueData, finalSkillValueData.Value);
                    if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Storm) {
                        kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                    }
                    if (kObjectBase.m_CompNavMesh != null) {
                        kObjectBase.m_CompNavMesh.NavMeshBaseOffsetByMoveType();
                    }
                }
                break;

            // 근처 디펜스 어그로 : 산들
            case SkillKind.TauntDeffence: {
                    // Releases every defence structure in range from the taunt, by clearing its
                    // target and state unconditionally.
                    List<ObjectBase> objectList = GameMgr.Pc.FindDeffenceStructureRange(kObjectBase);
                    if (objectList == null)
                        break;
                    for (int i = 0; i < objectList.Count; ++i) {
                        objectList[i].m_GoTarget = null;
                        objectList[i].m_eBuffState = ObjectBase.ObjectBuffState.None;
                    }
                }
                break;

            // 은신 : 스파이더 퀸
            case SkillKind.Hiding:
                // Hiding, revival, protection, HpChain and BloodFog reset the state without
                // checking it first.
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                if (kObjectBase.IsCreature()) {
                    CreatureBase kCreature = kObjectBase as CreatureBase;
                    kCreature.SetAlpha(1.0f);
                }
                break;

            // 부활 : 워해머
            case SkillKind.Revival:
            // 패시브 : 팔라딘
            case SkillKind.RevivalPassive:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                break;

            // 피해 면역 : 나이트폴
            case SkillKind.Protection:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                kObjectBase.m_nProtectionHP = 0;
                break;

            // 확률 연쇄 공격 대미지 : 엘드리치
            case SkillKind.HpChain:
                // Group 0 is also a valid key in m_HpChainObjectMap.
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                kObjectBase.m_nHpChainGroupIndex = 0;
                break;

            // 힐 감소 : 카마릴라
            case SkillKind.BloodFog:
                kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                break;

            // 두려움 : 슈브
            case SkillKind.Fear:
                // The flee target is cleared and the creature sent to Stand, unless it is already
                // standing.
                kObjectBase.m_vSkillMovePos = Vector3.zero;

                if (kObjectBase.m_FSMSystem.CurrentStateID != BaseFSM.StateID.Stand) {
                    kObjectBase.m_FSMSystem.PerformTransition(BaseFSM.Transition.Stop);
                }
                if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Fear) {
                    kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                }

                break;

            // 기절돌진 : 인팶
            case SkillKind.RushStun: {
                    // Only the nav mesh speed is refreshed, and the creature cast is not used.
                    if (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.RushStun) {
                        kObjectBase.m_eBuffState = ObjectBase.ObjectBuffState.None;
                    }

                    CreatureBase kCreature = kObjectBase as CreatureBase;
                    if (kObjectBase.m_CompNavMesh != null) {
                        kObjectBase.m_CompNavMesh.NavMeshSpeedUpdate();
                    }
                }
                break;
        }
    }

    // 스킬대상 주변 찾기
    public List<ObjectBase> FindSkillAffectTarget(TableSkillData skillData, TableSkillValueData kSkillValueData, Vector3 kSkillUsePos,
                            ObjectBase kUserBase = null, ObjectBase kTargetBase = null, Dictionary<ushort, bool> OnceDamageMap = null) {
        // Picks targets by the skill's AffectType: with no bits set, only kTargetBase; with
        // SoleSoldier, only kUserBase; with a hit angle and a user, a cone from the user's
        // position; otherwise a circle of HitRange around the use position. The result can be
        // empty, never null when the finders return lists.
        List<ObjectBase> searchedList = new List<ObjectBase>();
        // 타겟에게만
        if (UtilUnity.GetUIntFromBitArray(skillData.AffectType) == 0) {
            // 타겟팅 스킬 네트워크에서 오류 발생시 TID만 보낼수 있다
            if (kTargetBase) {
                // The Unity bool check skips a null or destroyed target, which leaves the list
                // empty.
                searchedList.Add(kTargetBase);
            }
        }
        // 시전자에게만
        else if (skillData.AffectType.Get((int)AffectTargetType.SoleSoldier))
        {
            // 타겟팅 스킬 네트워크에서 오류 발생시 TID만 보낼수 있다
            if (kUserBase)
            {
                searchedList.Add(kUserBase);
            }
        }
        else if (kSkillValueData.HitAngle > 0 && kUserBase != null) {
            // 범위내에 대상자들 찾기
            searchedList = GameMgr.Pc.FindObjectCone(kUserBase,
                (kUserBase != null) ? kUserBase.m_Transform.localPosition : kSkillUsePos, kSkillValueData.HitRange, kSkillValueData.HitAngle, 0f, skillData, kSkillValueData.MaxCount, OnceDamageMap);
        }
        else {
            // 범위내에 대상자들 찾기
            searchedList = GameMgr.Pc.FindObjectRadius(kUserBase,
                kSkillUsePos, kSkillValueData.HitRange, 0f, skillData, kSkillValueData.MaxCount, OnceDamageMap);
        }

        // Cone and circle searches get MaxCount and OnceDamageMap along with the range.
        return searchedList;
    }

    // 스킬 사용 위치의 대상을 체크한다
    public bool CheckSkillUseTarget(Vector3 kPos, System.Collections.BitArray useType, out ObjectBase kUserTarget, CreatureHero hero = null) {
        // Raycasts the cast point against the tags and layers the skill's UseType allows, reports
        // the object hit and whether the cast may go ahead. With a hero, the hit point must also
        // lie within the hero's skill range.
        bool bCheck = false;
        int nLayerMask = 0;

        m_SelectTagList.Clear();

        // The five specific flags add tags, and the All flags add whole layer masks.
        if (useType.Get((int)SkillTargetType.Building)) {
            m_SelectTagList.Add("Tag_StructureNormal");
        }

        if (useType.Get((int)SkillTargetType.Defence)) {
            m_SelectTagList.Add("Tag_StructureDeffence");
        }

        if (useType.Get((int)SkillTargetType.Mine)) {
            m_SelectTagList.Add("Tag_StructureMine");
        }

        if (useType.Get((int)SkillTargetType.Creature)) {
            m_SelectTagList.Add("Tag_CreatureNormal");
        }

        if (useType.Get((int)SkillTargetType.HeroCreature)) {
            m_SelectTagList.Add("Tag_CreatureHero");
        }

        if (useType.Get((int)SkillTargetType.AllStructure)) {
            nLayerMask |= InputMgr.s_LayerMaskStructure;
        }

        if (useType.Get((int)SkillTargetType.AllCreature)) {
            nLayerMask |= InputMgr.s_LayerMaskCreature;
        }

        // Location skills pass even when the raycast hits nothing, because the terrain position
        // itself is the target.
        if (useType.Get((int)SkillTargetType.Location)) {
            nLayerMask |= InputMgr.s_LayerMaskTerrain;
            bCheck = true;
        }

        kUserTarget = null;
        // GetRaycastByPos stores its hit in m_RaycastHit, which is read here and in the range
        // check below.
        if (GameMgr.Input.GetRaycastByPos(kPos, nLayerMask, m_SelectTagList)) {
            Transform hitTrans = GameMgr.Input.m_RaycastHit.transform;
            if (hitTrans != null) {
                // 타겟 구해서 넘긴다
                ObjectBase selectedObject = hitTrans.GetComponent<ObjectBase>();
                // Hitting a non-targetable structure still allows the cast, but with no target
                // object.
                if (selectedObject != null && !selectedObject.IsNoneTargetingStructure()) {
                    kUserTarget = selectedObject;
                }
                bCheck = true;
            }
        }
        // The hero range is measured flat on XZ from the hero to the hit point. With a limit of 6
        // and the point 4 and 3 away, the distance is 5 and the check passes. A limit of 0 turns
        // the check off.
        if (hero != null) {
            float limit = hero.m_HeroSkillValueData[0].Range;
            if (limit > 0.0f) {
                Vector3 diff = GameMgr.Input.m_RaycastHit.point - hero.m_Transform.localPosition;
                diff.y = 0.0f;
                if (diff.magnitude > limit) {
                    return false;
                }
            }
        }
        return bCheck;
    }

    // 크리쳐 소환
    public IEnumerator CoSummonCreature(TableSkillData skillData, TableSkillValueData kSkillValueData, Vector3 kSkillUsePos, ObjectBase kUserBase) {
        // Summons belong to the player when ForwardAllySoldier is set, unless the caster belongs
        // to the other side.
        bool bOwn = skillData.AffectType.Get((int)AffectTargetType.ForwardAllySoldier);
        if (kUserBase != null && !kUserBase.m_Own) {
            bOwn = false;
        }

        // Value is the summon level and MaxCount the number to summon.
        byte bCurLv = (byte)kSkillValueData.Value;
        byte bSummonCount = kSkillValueData.MaxCount;
        float fMinRange = 2.0f;
        // Casts with no caster take a fresh parent ID from the counter. With a caster, the counter
        // still advances but the caster's ID is used.
        ushort uParentID = ++m_RaceSummonID;
        if (kUserBase != null) {
            // 먹이 거미 : 소환 수 유지
            if (skillData.Kind == (int)SkillKind.SummonUnderling) {
                Dictionary<ushort, BattleCreature> kTest = GameMgr.Battle.GetBattleCreatureByParentID(kUserBase.m_Info._ID);
                // Underlings keep their number at MaxCount: with MaxCount 5 and 3 alive, 2 are
                // summoned.
                bSummonCount = (byte)(kSkillValueData.MaxCount - kTest.Count);
            }

            // 몬스터의 콜라이더 Width의 50%의 거리가 최소거리 (시체와 소환 생명체의 Edge간 거리 측정이 필요)
            if (kUserBase.m_Collider) {
                // Summons are placed at least half the caster's width away from the use point.
                fMinRange = kUserBase.GetWidth() * 0.5f;
            }
            
            uParentID = kUserBase.m_Info._ID;
        }

        // 적군일때와, 아닐때 PCNo 가 반대
        long lMasterID = bOwn ? GameMgr.PcOwn.PcNo : GameMgr.PcOther.PcNo;

        for (byte i = 0; i < bSummonCount; ++i) {
            Vector3 kSummonPos = kSkillUsePos;
            Vector3 kRandPos = Vector3.zero;
            // Each axis gets its own random offset within HitRange, pushed out to at least
            // ±fMinRange. With fMinRange 2, an offset of 0.8 becomes 2 and −1.2 becomes −2.
            // HitRange 0 places every summon on the use point.
            if (kSkillValueData.HitRange > 0.0f) {
                float fRandX = kSkillValueData.HitRange * GameMgr.Battle.m_BattleRandom.GetPosRand();
                float fRandZ = kSkillValueData.HitRange * GameMgr.Battle.m_BattleRandom.GetPosRand();
                float fPosX = (fRandX > 0) ? Mathf.Max(fMinRange, fRandX) : Mathf.Min(-fMinRange, fRandX);
                float fPosZ = (fRandZ > 0) ? Mathf.Max(fMinRange, fRandZ) : Mathf.Min(-fMinRange, fRandZ);
                kRandPos.x = fPosX;
                kRandPos.z = fPosZ;
            }

            kSummonPos += kRandPos;

            // 크리쳐 생성
            CreatureInfo kInfo = new CreatureInfo();
            // Every summon uses the first AffectTID as its creature TID and gets a new summon ID
            // from the object manager.
            kInfo._TID = (uint)skillData.AffectTID[0];
            kInfo._Lv = bCurLv;
            kInfo._PosX = kSummonPos.x;
            kInfo._PosZ = kSummonPos.z;
            kInfo._MasterID = lMasterID;
            kInfo._ID = GameMgr.Object.GetSummonCreatureID();
            kInfo._ParentID = uParentID;
            ResourceMgr.LoadedObjectCreature kLoadCreature = bOwn ? GameMgr.PcOwn.CreateCreature(kInfo) : GameMgr.PcOther.CreateCreature(kInfo);
            // Waits frame by frame for the creature to load. A failed load logs and ends the
            // coroutine, and the summons after it are not made.
            while (!kLoadCreature.m_bLoad) {
                yield return null;
            }
            if (!kLoadCreature.m_bOK) {
                LogMgr.Error("SkillMgr::CoSummonCreature", "Load Fail" + skillData.Desc);
                yield break;
            }

            // Player summons are also listed in the battle's own summon list.
            if (bOwn) {
                GameMgr.Battle.m_OwnSummonCreatureList.Add(kInfo._ID);
            }

            kLoadCreature.m_ObjectBase.InitBattleModeSettings(kSummonPos, bCurLv, false);

            switch ((SkillKind)skillData.Kind) {
                // 임모탈 레이스
                case SkillKind.SummonSelf: {
                        // SummonSelf scales the summon's base stats by Value and KindValue as
                        // fractions.
                        kLoadCreature.m_ObjectBase.m_StatPoint.SetBasePointSummonSelf(kSkillValueData.Value * GlobalValue.PERCENT, kSkillValueData.KindValue * GlobalValue.PERCENT);
                    }
                break;

                // 먹폭
                case SkillKind.SummonTauntWard:
                    // The taunt ward forces nearby defence structures to target it.
                    List<ObjectBase> objectList = GameMgr.Pc.FindDeffenceStructureRange(kLoadCreature.m_ObjectBase);
                    if (objectList == null) {
                        break;
                    }

                    for (int O = 0; O < objectList.Count; ++O) {
                        objectList[O].m_GoTarget = kLoadCreature.m_ObjectBase;
                        objectList[O].m_eBuffState = ObjectBase.ObjectBuffState.Taunt;
                        if (objectList[O].m_bContinueAttack) {
                            objectList[O].DestroyContinueBullet();
                        }
                    }
                    break;

                // 네크로맨시
                case SkillKind.SummonUndead: {
                        // A positive KindValue starts the per-second HP change, which ReleaseSkill
                        // for SummonUndead stops.
                        kLoadCreature.m_ObjectBase.m_fUndeadSummonHpPer = (kSkillValueData.KindValue * GlobalValue.PERCENT);
                        if (kLoadCreature.m_ObjectBase.m_fUndeadSummonHpPer > 0.0f) {
                            kLoadCreature.m_ObjectBase.InvokeRepeating("UpdateHpByOneSec", 0.0f, 1.0f);
                        }
                    }
                    break;
            }

            // A summon from an area buff with no caster binds to the first unbound entry for the
            // same skill, so RemoveAreaBuff releases and ClearSkill deletes that creature.
            if (null == kUserBase && skillData.AffectType.Get((int)AffectTargetType.AreaBuff)) {
                for (int j = 0; j < m_AreaSkillBuffList.Count; ++j) {
                    if (skillData.TID != m_AreaSkillBuffList[j].m_SkillData.TID)
                        continue;

                    if (null != m_AreaSkillBuffList[j].m_UserBase)
                        continue;

                    m_AreaSkillBuffList[j].m_UserBase = kLoadCreature.m_ObjectBase;
                    break;
                }
            }
            
            BattleCreature creature = new BattleCreature();
            // Summons whose HP changes each second use the undead drop group. Others use their ID
            // minus the summon base ID, for example base plus 3 gives 3.
            creature.m_DropIndex = (kLoadCreature.m_ObjectBase.m_fUndeadSummonHpPer > 0.0f) ? GlobalValue.DROP_INDEX_GROUP_UNDEAD : (byte)((kInfo._ID) - GlobalValue.SUMMON_CREATURE_OBJECT_ID);   // 지속시간 지나면 드롭 없음
            creature.m_GroupIndex = 9;   // 임시
            kLoadCreature.m_ObjectBase.m_bSummon = true;
            GameMgr.Battle.AddBattleCreature(kLoadCreature.m_ObjectBase, creature);

            // Only the first summon of a cast with a nonzero Type plays the race regen effect at
            // the use point for 3 s.
            if (skillData.Type != 0 && i == 0) {
                float fSize = kLoadCreature.m_ObjectBase.GetWidth() / 1.0f;
                EffectMgr.EffectLoad skillRegenEffect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, GlobalValue.s_RegenEffect[(int)kLoadCreature.m_ObjectBase.m_Table.Race], kSkillUsePos, fSize, 3.0f);
            }
        }
    }

    // 대상에게 히트 이펙트 노출 및 흔들림 적용
    public void PlayHitEffect(TableSkillData skillData, TableSkillValueData kSkillValueData, Vector3 kSkillUsePos, ObjectBase kTargetBase) {
        // CameraShake needs four values: the first three go to the camera shake, and a nonzero
        // fourth also vibrates the device.
        if (skillData.CameraShake.Count >= 4) {
            if (skillData.CameraShake[3] != 0.0f) {
                GameMgr.Unity.Vibrate();
            }
            GameMgr.Battle.m_BattleCamera.SetCameraShake(skillData.CameraShake[0], skillData.CameraShake[1], skillData.CameraShake[2]);
        }

        if (skillData.HitEffect.Length > 1) {
            float fSize = 1.0f;
            // The hit effect lasts the skill's affect time, or the default hit time for instant
            // skills.
            float fTime = (kSkillValueData.AffectTime != 0.0f) ? kSkillValueData.AffectTime : GlobalValue.SKILL_HIT_EFFECT_TIME;
            GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, skillData.HitEffect, kSkillUsePos, fSize, fTime, kTargetBase);
        }
    }

    public bool IsDamageSkill(SkillKind eKind) {
        // Returns true for seven damage kinds and false for all others.
        if (eKind == SkillKind.Damage ||
            eKind == SkillKind.DarkTowerBullet ||
            eKind == SkillKind.SpiritTowerBullet ||
            eKind == SkillKind.MultipleBullet ||
            eKind == SkillKind.DieDamaage ||
            eKind == SkillKind.CurHpDamage ||
            eKind == SkillKind.Storm) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Searches a skill and its links, at most two steps deep, for a summon kind, and returns the
    /// first found in this order: the skill, each linked skill, that link's child, the child's
    /// links, then the skill's own child and its links. Summon kinds are those from Summon to
    /// SummonUnderling in the enum order.
    /// </summary>
    public TableSkillData IsCheckSummonSkill(TableSkillData skillData) {
        // Level 01
        if (skillData.Kind >= (int)SkillKind.Summon && skillData.Kind <= (int)SkillKind.SummonUnderling) {
            return skillData;
        }

        // Add 01
        for (int i = 0; i < skillData.AddSkillTID.Count; i++) {
            TableSkillData addskillTable = GameMgr.TableSkill.Get(skillData.AddSkillTID[i]);
            if (addskillTable == null) {
                continue;
            }

            // Add Level 1
            if (addskillTable.Kind >= (int)SkillKind.Summon && addskillTable.Kind <= (int)SkillKind.SummonUnderling) {
                return addskillTable;
            }

            // Child Level 1
            if (addskillTable.ChildSkillTID != 0) {
                TableSkillData childskillTable = GameMgr.TableSkill.Get(addskillTable.ChildSkillTID);
                if (childskillTable == null) {
                    continue;
                }

                // Child Level 2
                if (childskillTable != null && childskillTable.Kind >= (int)SkillKind.Summon && childskillTable.Kind <= (int)SkillKind.SummonUnderling) {
                    return childskillTable;
                }

                // Child Add Level 2
                for (int j = 0; j < childskillTable.AddSkillTID.Count; j++) {
                    TableSkillData addChildskillTable = GameMgr.TableSkill.Get(childskillTable.AddSkillTID[j]);
                    if (addChildskillTable == null) {
                        continue;
                    }

                    if (addChildskillTable.Kind >= (int)SkillKind.Summon && addChildskillTable.Kind <= (int)SkillKind.SummonUnderling) {
                        return addChildskillTable;
                    }
                }
            }
        }

        // Child 01
        if (skillData.ChildSkillTID != 0) {
            TableSkillData childskillTable = GameMgr.TableSkill.Get(skillData.ChildSkillTID);
            if (childskillTable == null) {
                return null;
            }

            // Child Level 1
            if (childskillTable.Kind >= (int)SkillKind.Summon && childskillTable.Kind <= (int)SkillKind.SummonUnderling) {
                return childskillTable;
            }

            // Child Add Level 1
            for (int i = 0; i < childskillTable.AddSkillTID.Count; i++) {
                TableSkillData addChildskillTable = GameMgr.TableSkill.Get(childskillTable.AddSkillTID[i]);
                if (addChildskillTable == null) {
                    continue;
                }

                if (addChildskillTable.Kind >= (int)SkillKind.Summon && addChildskillTable.Kind <= (int)SkillKind.SummonUnderling) {
                    return addChildskillTable;
                }
            }
        }

        return null;
    }

    public bool IsRaceSkillPassive(TableSkillData skillData) {
        // Matches the skill itself, any linked skill or its child, one step only. A deeper link is
        // not checked.
        if (m_RaceSkillPassiveMap.ContainsKey(skillData.TID)) {
            return true;
        }

        // AddSkill & ChildSkill 여부 체크
        for (int i = 0; i < skillData.AddSkillTID.Count; i++) {
            if (m_RaceSkillPassiveMap.ContainsKey(skillData.AddSkillTID[i])) {
                return true;
            }
        }

        if (skillData.ChildSkillTID != 0) {
            if (m_RaceSkillPassiveMap.ContainsKey(skillData.ChildSkillTID)) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Sets kFinalSkillValueData to the effective values. With a passive for this TID it becomes a
    /// field copy of the row with six passive values added. Without one it becomes the table row
    /// itself, so callers have to leave it unchanged.
    /// </summary>
    private void ProcessRaceSkillPassive(TableSkillData skillData, TableSkillValueData kSkillValueData, ref TableSkillValueData kFinalSkillValueData) {
        TableSkillValueData passiveValaue = null;

        if (m_RaceSkillPassiveMap.TryGetValue(skillData.TID, out passiveValaue)) {
            // TID is copied unchanged, so TID minus the skill TID still gives the level for child
            // and linked skills.
            kFinalSkillValueData.TID = kSkillValueData.TID;
            kFinalSkillValueData.Name = kSkillValueData.Name;
            kFinalSkillValueData.Range = kSkillValueData.Range;
            kFinalSkillValueData.HitRange = kSkillValueData.HitRange;
            kFinalSkillValueData.HitAngle = kSkillValueData.HitAngle;
            kFinalSkillValueData.HitRate = kSkillValueData.HitRate;
            kFinalSkillValueData.Value = kSkillValueData.Value;
            kFinalSkillValueData.KindValue = kSkillValueData.KindValue;
            kFinalSkillValueData.AffectTime = kSkillValueData.AffectTime;           // 지속 시간
            kFinalSkillValueData.AffectCount = kSkillValueData.AffectCount;
            kFinalSkillValueData.MaxCount = kSkillValueData.MaxCount;
            kFinalSkillValueData.UseCount = kSkillValueData.UseCount;
            kFinalSkillValueData.CoolTime = kSkillValueData.CoolTime;
            kFinalSkillValueData.BulletTID = kSkillValueData.BulletTID;
            kFinalSkillValueData.ReqMoney = kSkillValueData.ReqMoney;
            kFinalSkillValueData.ReqRuneType = kSkillValueData.ReqRuneType;
            kFinalSkillValueData.ReqRuneValue = kSkillValueData.ReqRuneValue;
            kFinalSkillValueData.UpgradeLimitLv = kSkillValueData.UpgradeLimitLv;
            kFinalSkillValueData.UpgradeTime = kSkillValueData.UpgradeTime;
            kFinalSkillValueData.Exp = kSkillValueData.Exp;
            kFinalSkillValueData.ReqHeroPiece = kSkillValueData.ReqHeroPiece;

            // Only range, value, kind value, duration and the two counts get bonuses, for example
            // HitRange 10 with a passive of 2 gives 12.
            kFinalSkillValueData.HitRange += passiveValaue.HitRange;                // 사거리
            kFinalSkillValueData.Value += passiveValaue.Value;
            kFinalSkillValueData.KindValue += passiveValaue.KindValue;
            kFinalSkillValueData.AffectTime += passiveValaue.AffectTime;            // 지속 시간
            kFinalSkillValueData.AffectCount += passiveValaue.AffectCount;
            kFinalSkillValueData.MaxCount += passiveValaue.MaxCount;
        }
        else {
            // The new object the caller passed in is discarded and the shared table row is
            // returned instead.
            kFinalSkillValueData = kSkillValueData;
        }
    }
    #endregion
}
