/*
 * Holds the shared battle state of a creature or structure and drives it each frame: Update calls
 * UpdateHUD, steps the FSM, and in battle mode runs the table-driven AI skill loop and ticks
 * buffs. LoadComplete must run first; it sets transform, ownership and table, then InitBaseInfo
 * loads level stats, shape, attack skill and AI rules and resets every combat modifier. Damage
 * enters SetDamage(attacker, skill, value), which derives an amount, applies reductions and
 * attacker bonuses, then routes it through reflection, HP chains or the int overload that handles
 * shields, clamping and death. Buffs live in m_SkillBuffMap keyed by skill TID, with stacked
 * copies under TID+n counted in m_BuffOverlapCountMap. Edge and circle slot lists around the
 * object hand out attack positions through GetNearEmptyPos until ResetEnableEdgeInfo frees them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ObjectBase : MonoBehaviour
{
	/// <summary>
	/// One AI skill rule built from a column of the object AI table by LoadAIData. Time counts down
	/// in 0.5 s AI ticks, Ready marks the rule chosen as m_CurAIData, and UseCount limits uses only
	/// when CountCheck is set.
	/// </summary>
	public class AIData
	{
		/// <summary>
		/// Copied from the AI table row to every rule; passed to FindBuffCreature and
		/// FindDeBuffObject for Buff and DeBuff targeting.
		/// </summary>
		public uint TypeValue;
		public uint SkillTID;
		public AIConditionKind ConditionKind;
		/// <summary>
		/// Minimum m_nAttackCount an AttackCount rule needs before it can fire.
		/// </summary>
		public byte AttackCountCondition;
		/// <summary>
		/// A fraction from 0 to 1 (table percent × 0.01). SelfHP rules fire only at or below it,
		/// and it also decides when the AIEffect is shown.
		/// </summary>
		public float HPCondition;
		/// <summary>
		/// Uses left for limited rules; for DieCast rules it is the number of casts made on death.
		/// </summary>
		public int UseCount;
		public byte TargetKind;
		/// <summary>
		/// LoadAIData assigns the table's own list here, so every rule from one table row refers to
		/// the same List instance.
		/// </summary>
		public List<uint> TargetAffectTID = new List<uint>();
		/// <summary>
		/// Effect name shown while HP is at or below HPCondition; names of length 0 or 1 mean no
		/// effect.
		/// </summary>
		public string AIEffect;
		public float CoolTime;
		/// <summary>
		/// Non-positive table values are replaced with the object's max attack range at load.
		/// </summary>
		public float Range;
		/// <summary>
		/// Seconds of cooldown left; starts at CoolTime and drops 0.5 per AI tick.
		/// </summary>
		public float Time;
		public bool Ready;
		public bool CountCheck;
	}

	/// <summary>
	/// Only one state is held at a time in m_eBuffState, so every check compares by equality rather
	/// than as flags.
	/// </summary>
	public enum ObjectBuffState : int
	{
		None = 0,
		Unbeatable = 800,
		Hiding = 1600,
		Reflection = 500,
		ReflectionDamage = 501,
		Revival = 1700,
		Protection = 1900,
		HpChain = 2000,
		BloodFog = 2300,

		Stun = 700,		// 기절
		Possession = 1000,	// 빙의
		Knockback = 1100,	// 넉백
		Storm = 1200,		// 폭풍

		Taunt = 1500,	// 도발
		Fear = 2500,	// 공포
		RushStun = 2600, // 출격기절
	}

	/// <summary>
	/// Falls back to AI table entry 0 when no row exists for the object's TID; in that case
	/// LoadAIData is not called.
	/// </summary>
	public TableObjectAIData m_TableObjectAI;
	
	/// <summary>
	/// When true UpdateFSM skips the FSM; LoadComplete sets it to true outside game mode.
	/// </summary>
	private bool m_bSuspendedFSMUpdate;
	/// <summary>
	/// The single rule picked by UpdateAI. While non-null no other rule is chosen and UseAISkill is
	/// retried each AI tick; UsedAISkill clears it.
	/// </summary>
	public AIData m_CurAIData;

	protected List<AIData> m_AIDataList = new List<AIData>();
	public FSMSystem m_FSMSystem = new FSMSystem();

	/// <summary>
	/// Key is the skill TID, or TID+n for the nth extra stacked copy of a skill with Overlap 1.
	/// </summary>
	public Dictionary<uint, BuffInfo> m_SkillBuffMap = new Dictionary<uint, BuffInfo>();
	/// <summary>
	/// Number of extra stacked copies per base skill TID; absent when only the base entry exists.
	/// </summary>
	public Dictionary<uint, ushort> m_BuffOverlapCountMap = new Dictionary<uint, ushort>();

	/// <summary>
	/// Reset to an inverted box by InitTargetBound and passed by ref to FindPopulatedAreaCenter for
	/// Populated targeting.
	/// </summary>
	protected Bounds m_TargetBound;

	public TableSkillData m_TableSkill;
	public TableSkillValueData m_TableSkillValue;
	public TableBulletData m_TableBullet;
	public Transform m_BulletFireNode;
	public ObjectBuffState m_eBuffState;
	public ObjectBase m_SkillUseTarget;
	public Vector3 m_SkillUsePos = Vector3.zero;

	public HitEffectSetting m_HitEffect;
	public EffectMgr.EffectLoad m_HitEffectLoad;

	public SkillTimerInfo m_CastSkillTimer;
	public EffectMgr.EffectLoad m_CastEffectLoad;
	public uint m_UseSkillTID;
	public bool m_bSkillHit;

	/// <summary>
	/// Cleared on every Reset.
	/// </summary>
	public Dictionary<ushort, bool> m_BulletAttackObjectMap = new Dictionary<ushort, bool>();

	public bool m_bLoopAnimation;
	public float m_fCurAniLength;
	/// <summary>
	/// Share of damage sent back to the attacker in Reflection state, or back to this object as
	/// attacker in ReflectionDamage state.
	/// </summary>
	public float m_fReflectionPer;
	/// <summary>
	/// When above zero, multiplies the damage this object deals as attacker.
	/// </summary>
	public float m_fAniDamagePer;
	public float m_fDamageReductionPer;
	/// <summary>
	/// Applied only against skills whose HitRange is above zero.
	/// </summary>
	public float m_fWideDamageReductionPer;
	/// <summary>
	/// Applied only against skills whose HitRange is about zero.
	/// </summary>
	public float m_fSingleDamageReductionPer;
	public float m_fDamageIncreasePer;
	public float m_fBulletDamagePer;
	/// <summary>
	/// Percent chance to ignore a hit from an attacker on the other side.
	/// </summary>
	public int m_nDodgePer;
	/// <summary>
	/// Flat HP this object regains each time it deals non-healing damage as attacker.
	/// </summary>
	public float m_fBloodSucking;
	/// <summary>
	/// Shield points that absorb positive damage before HP; overflow spills into HP.
	/// </summary>
	public int m_nProtectionHP;
	/// <summary>
	/// Set when an AI picks this object as a Protection target; ResetReserve clears it two seconds
	/// after this object's own UpdateAI sees it, and InitBaseInfo clears it.
	/// </summary>
	public bool m_bReserveProtection = false;
	public int m_nHpChainGroupIndex;
	public int m_nSoulAbsorbCount;
	/// <summary>
	/// Bonus added to this object's next hit as attacker, then set back to zero.
	/// </summary>
	public float m_fSoulAbsorbDamage;
	public float m_fBulletAddDamage;
	public int m_nMissProbabilityPer;
	/// <summary>
	/// Fraction of max HP lost on each UpdateHpByOneSec call.
	/// </summary>
	public float m_fUndeadSummonHpPer;
	public bool m_bRevival;
	/// <summary>
	/// Set together with m_bRevival by ClearBuff from a REVIVAL buff's Value.
	/// </summary>
	public float m_fRevivalHpPer;

	/// <summary>
	/// Stops the int SetDamage overload from calling SetDead more than once per life; InitBaseInfo
	/// resets it.
	/// </summary>
	public bool m_bCalledSetDeadFunc;
	public bool m_bContinueAttack;
	public Bullet m_ContinueBullet;
	public bool m_bSecondBullet;
	public bool m_bUseDiePassive;
	public bool m_bSummon;
	public bool m_bRevivalObject;
	public bool m_bBattleStartSkillUse;
	/// <summary>
	/// Raised by ProcessBasicSkill and reset to 0 when an AttackCount rule is used.
	/// </summary>
	public int m_nAttackCount;
	public Transform m_Transform;
	/// <summary>
	/// True when the object's master ID matches the local player's number; recomputed in
	/// LoadComplete.
	/// </summary>
	public bool m_Own = true;
	public ObjectInfo m_Info;
	public TableObjectData m_Table;
	public TableObjectLvStatData m_TableLvStat;
	public TableObjectLvStatData m_TableNextLvStat;
	public TableShapeData m_TableShapeData;
	public ObjectStat m_StatPoint = new ObjectStat();	// Creature Property Infomation
	public CompNavMesh m_CompNavMesh;
	public Animator m_Animator;
	public float m_RotateSpeed = 500.0f;
	public ObjectBase m_GoTarget;	//!< AI Mode.
	public ObjectBase m_AttackGoTarget;	//!< 공격 AI가 인식하고 있는 타겟
	public bool m_bLoadComplete;

	public bool m_bSelected;
	public bool m_b3DUIObject;
	public bool m_bSendGatherBegin;

	/// <summary>
	/// Kept between 0 and max HP by the int SetDamage overload.
	/// </summary>
	public int m_nHP;
	/// <summary>
	/// Current HP divided by max HP, used by SelfHP rules and AI effects.
	/// </summary>
	public float m_fHpPer;
	public bool m_bShowHPBar;
	public GameObject m_HP_Bar;
	public UISprite m_Sprite_HP_Bar;
	public UILabel m_NameLabel;
	/// <summary>
	/// Raised to at least 4 on every hit and zeroed on death.
	/// </summary>
	public float m_fShowHPTime;

	// AI ---------
	public bool m_bBackMove;
	public Vector3 m_vMovePos;

	public Vector3 m_vSkillMovePos;
	public Vector3 m_vDirection;
	/// <summary>
	/// Indexed by Timer; the AI slot is created only when LoadAIData finds rules, and UpdateAI
	/// returns before touching it when the list is empty.
	/// </summary>
	private MathUtil.SimpleTimer[] m_SimpleTimer = new MathUtil.SimpleTimer[(int)Timer.Max];
	public BoxCollider m_Collider;

	public bool m_bNeedHUDUpdate;
	/// <summary>
	/// GridX and GridZ multiplied by the grid cell size, filled by CalculateEdgePos.
	/// </summary>
	public float m_fScaledGridX;
	public float m_fScaledGridZ;
	protected ObjectColor m_ObjectColor;
	protected EffectObject m_EffectObject;

	/// <summary>
	/// Attack slots around a gridded object: four runs of GridX entries for the top, right, bottom
	/// and left sides.
	/// </summary>
	protected List<ObjectEdgePosInfo> m_kEdgeInfoList = new List<ObjectEdgePosInfo>();
	/// <summary>
	/// 71 direction slots 5° apart around the object, filled by CalculateCirclePos.
	/// </summary>
	protected List<ObjectCirclePosInfo> m_kCircleInfoList = new List<ObjectCirclePosInfo>();

	public float m_fTargetLength;
	/// <summary>
	/// Reciprocal of the shape scale, or 1 when the scale is not positive.
	/// </summary>
	public float m_fInverseScale = 1.0f;

	/// <summary>
	/// Screen positions of the object's feet and head, scaled by the UI anchor ratios in
	/// CalculateHUDTransform.
	/// </summary>
	public Vector3 m_HUDTop;
	public Vector3 m_HUDBottom;
	public Vector3 m_HUDScale = new Vector3();
	public Vector3 m_HUDMenuScale = new Vector3();

	/// <summary>
	/// Runs once per 0.5 s AI tick in battle: each eligible rule's cooldown drops by 0.5, the first
	/// rule with an expired cooldown and a met condition becomes m_CurAIData, AI effects are shown
	/// or recycled by HP, and the chosen rule is cast.
	/// </summary>
	protected void UpdateAI()
	{
		if( !GameMgr.Battle.IsPlayBattleState() )
			return;

		if( m_AIDataList.Count == 0 )
			return;

		// The timer must be updated before it is checked, or CheckTimer never reports the 0.5 s
		// interval as elapsed.
		m_SimpleTimer[(int)Timer.AI].Update();
		if( m_SimpleTimer[(int)Timer.AI].CheckTimer() == false )
			return;

		// While the flag is set, each AI tick schedules another ResetReserve two seconds out.
		if (m_bReserveProtection)
			Invoke("ResetReserve", 2.0f);

		for( int i = 0; i < m_AIDataList.Count; i++ )
		{
			// DieCast rules fire only from UseDieCastSkill when the object dies.
			if (m_AIDataList[i].ConditionKind == AIConditionKind.DieCast)
				continue;

			// A rule already chosen and waiting to be cast does not count down.
			if( m_AIDataList[i].Ready == true )
				continue;

			// Limited rules with no uses left are skipped entirely.
			if( m_AIDataList[i].CountCheck == true && m_AIDataList[i].UseCount <= 0 )
				continue;

			// The step matches the 0.5 s timer, so CoolTime 3 reaches zero after six ticks.
			// Cooldowns keep falling even while another rule is current, because that check comes
			// next.
			m_AIDataList[i].Time -= 0.5f;

			// Once a rule is current, later rules still tick but cannot be picked, so at most one
			// rule is chosen and earlier list entries win.
			if( m_CurAIData != null )
				continue;

			if( m_AIDataList[i].Time > 0.0f )
				continue;

			// 특정 state에서는 사용 금지
			if (IsAttackDebuffState())
				continue;

			// Kinds without a case here, such as BattleStart and TargetHP, pass on cooldown alone.
			bool bCond = true;
			switch( m_AIDataList[i].ConditionKind )
			{
			case AIConditionKind.SelfHP:
				// HPCondition 0.3 (table value 30) lets the rule fire only when the HP fraction is
				// 0.3 or lower.
				if( m_AIDataList[i].HPCondition < m_fHpPer )
					bCond = false;
				break;
			case AIConditionKind.AttackCount:
				// AttackCountCondition 5 needs at least five basic attacks since the last
				// AttackCount rule was used.
				if( m_AIDataList[i].AttackCountCondition > m_nAttackCount )
					bCond = false;
				break;
			}

			if( bCond == true )
			{
				m_AIDataList[i].Ready = true;
				m_CurAIData = m_AIDataList[i];
			}
		}

		// AI Effect
		for( int i = 0; i < m_AIDataList.Count; i++ )
		{
			// All rules share the single FxType.AI slot on the effect object.
			if (m_AIDataList[i].AIEffect.Length > 1)
			{
				// The effect is made only when none is showing and HP is at or below the rule's
				// threshold; Range 10 gives scale 2, Range 0 gives 1.
				if (m_EffectObject.IsEffect(FxType.AI) == false && m_AIDataList[i].HPCondition >= m_fHpPer)
				{
					float fScale = (m_AIDataList[i].Range != 0) ? m_AIDataList[i].Range/5f : 1f;
					m_EffectObject.Make(FxType.AI, EffectMgr.Type.Skill, m_AIDataList[i].AIEffect, Vector3.zero, fScale, 9999.0f, this);
				}
				else if (m_AIDataList[i].HPCondition < m_fHpPer)
				{
					// Once HP rises above the threshold the shared AI effect is recycled.
					m_EffectObject.Recycle(FxType.AI);
				}
			}
		}

		// If the cast attempt fails, the rule stays current and Ready and is tried again on the
		// next tick.
		if( m_CurAIData != null )
			UseAISkill();
	}

	/// <summary>
	/// Called by name through Invoke in UpdateAI, so renaming it breaks the delayed reset.
	/// </summary>
	void ResetReserve()
	{
		m_bReserveProtection = false;
	}

	/// <summary>
	/// Builds one AIData per skill slot of the AI table row, reading its per-slot arrays in
	/// parallel by index, then starts the AI timer only when rules exist. InitBaseInfo calls it
	/// when the object has an AI row.
	/// </summary>
	public void LoadAIData()
	{
		// A reload replaces the rules instead of appending to them.
		m_AIDataList.Clear();

		for( byte i = 0; i < m_TableObjectAI.SkillCount; i++ )
		{
			AIData aiData = new AIData();
			aiData.TypeValue = m_TableObjectAI.TypeValue;
			aiData.TargetAffectTID = m_TableObjectAI.AffectTID;

			aiData.SkillTID = m_TableObjectAI.SkillTID[i];
			aiData.ConditionKind = (AIConditionKind)m_TableObjectAI.ConditionType[i];
			switch( aiData.ConditionKind )
			{
			case AIConditionKind.SelfHP:
			case AIConditionKind.TargetHP:
				// Table percent becomes a fraction: 30 gives 0.3.
				aiData.HPCondition = m_TableObjectAI.ConditionValue[i] * 0.01f;
				break;
			case AIConditionKind.AttackCount:
				// Stored as a byte count of basic attacks.
				aiData.AttackCountCondition = m_TableObjectAI.ConditionValue[i];
				break;
			}
			aiData.UseCount = (int)m_TableObjectAI.UseCount[i];
			// A table UseCount of 0 means unlimited: CountCheck stays false and UpdateAI ignores
			// UseCount, while a DieCast rule with 0 makes no casts.
			aiData.CountCheck = (m_TableObjectAI.UseCount[i] > 0);
			aiData.Range = m_TableObjectAI.Range[i];
			aiData.AIEffect = m_TableObjectAI.AIEffect[i];

			aiData.TargetKind = m_TableObjectAI.TargetKind[i];
			aiData.CoolTime = m_TableObjectAI.CoolTime[i];
			// Time starts at CoolTime, so a rule's first use waits one full cooldown.
			aiData.Time = m_TableObjectAI.CoolTime[i];
			aiData.Ready = false;

			if (aiData.Range <= 0)
				aiData.Range = m_StatPoint.GetMaxRange();
			m_AIDataList.Add(aiData);
		}

		if (m_AIDataList.Count != 0)
		{
			// 0.5 s local-time timer; UpdateAI's 0.5 s cooldown step depends on this interval.
			m_SimpleTimer[(int)Timer.AI] = new MathUtil.SimpleTimer(0.5f);
			m_SimpleTimer[(int)Timer.AI].SetType(MathUtil.SimpleTimer.Type.LocalTime);
			m_SimpleTimer[(int)Timer.AI].Start(0.0f);
		}

		// Clears the populated-area bound before any Populated targeting runs.
		InitTargetBound();
	}

	/// <summary>
	/// Looks up the current rule's skill at this object's level, checks summon limits and picks a
	/// target. Any failure returns without clearing m_CurAIData, so the rule is retried next tick;
	/// clearing is left to UsedAISkill.
	/// </summary>
	protected void UseAISkill()
	{
		if( m_CurAIData == null )
			return;

		SkillParam param = new SkillParam(SkillType.BattleAISkill);

		SkillMgr.GetSkillTable( m_CurAIData.SkillTID, GetSkillLv(m_CurAIData.SkillTID), ref param.m_SkillData, ref param.m_SkillValueData );
		if( param.m_SkillData == null || param.m_SkillValueData == null )
			return;

		// Default cast position is this object; CheckAITarget may replace it.
		param.m_UsePos = m_Transform.localPosition;

		if( CheckUseSkill( param.m_SkillData, param.m_SkillValueData ) == false )
			return;

		if (CheckAITarget(m_CurAIData, ref param) == false)
			return;

		UseSkill( param );
	}

	/// <summary>
	/// Casts every BattleStart rule at once, ignoring cooldown and conditions. The flag is set even
	/// when the object has no rules.
	/// </summary>
	public void UseBattleStartAISkill()
	{
		m_bBattleStartSkillUse = true;

		if (m_AIDataList.Count == 0)
			return;

		for (int i = 0; i < m_AIDataList.Count; i++)
		{
			if (m_AIDataList[i].ConditionKind != AIConditionKind.BattleStart)
				continue;

			// Cooldown restarts before the cast attempt, so a rule whose cast fails also waits a
			// full cooldown before UpdateAI can fire it.
			m_AIDataList[i].Time = m_AIDataList[i].CoolTime;

			SkillParam param = new SkillParam(SkillType.BattleAISkill);

			SkillMgr.GetSkillTable( m_AIDataList[i].SkillTID, GetSkillLv(m_AIDataList[i].SkillTID), ref param.m_SkillData, ref param.m_SkillValueData );
			if( param.m_SkillData == null || param.m_SkillValueData == null )
				continue;

			param.m_UsePos = m_Transform.localPosition;

			if( CheckUseSkill( param.m_SkillData, param.m_SkillValueData ) == false )
				continue;

			if (CheckAITarget(m_AIDataList[i], ref param) == false)
				continue;

			UseSkill( param );
		}
	}

	/// <summary>
	/// Coroutine started by SetDead. For each DieCast rule it casts UseCount times, waiting
	/// CoolTime seconds after each successful cast; the loop index reaches CheckAITarget so
	/// RandomPos casts spread around a circle.
	/// </summary>
	public IEnumerator UseDieCastSkill()
	{
		if (m_AIDataList.Count == 0)
			yield break;

		for (int i = 0; i < m_AIDataList.Count; i++)
		{
			if (m_AIDataList[i].ConditionKind != AIConditionKind.DieCast)
				continue;

			for (int j = 0; j < m_AIDataList[i].UseCount; j++)
			{
				SkillParam param = new SkillParam(SkillType.BattleAISkill);

				SkillMgr.GetSkillTable(m_AIDataList[i].SkillTID, GetSkillLv(m_AIDataList[i].SkillTID), ref param.m_SkillData, ref param.m_SkillValueData);
				// Failed attempts skip the wait, so the next attempt follows at once.
				if (param.m_SkillData == null || param.m_SkillValueData == null)
					continue;

				param.m_UsePos = m_Transform.localPosition;

				if (CheckUseSkill(param.m_SkillData, param.m_SkillValueData) == false)
					continue;

				if (CheckAITarget(m_AIDataList[i], ref param, j) == false)
					continue;

				UseSkill(param);

				// Runs on this MonoBehaviour, so StopAllCoroutines in OnDisable or OnDestroy ends
				// the remaining casts.
				yield return new WaitForSeconds(m_AIDataList[i].CoolTime);
			}
		}

		yield break;
	}

	/// <summary>
	/// Blocks only SummonUnderling skills: false once the battle creatures registered with this
	/// object as parent reach the skill's MaxCount; every other kind passes.
	/// </summary>
	bool CheckUseSkill( TableSkillData skillData, TableSkillValueData skillValueData )
	{
		SkillKind eSkillType = (SkillKind)skillData.Kind;
		switch( eSkillType )
		{
		case SkillKind.SummonUnderling:
			{
				Dictionary<ushort, BattleCreature> dic = GameMgr.Battle.GetBattleCreatureByParentID( m_Info._ID );
				if( dic.Count >= skillValueData.MaxCount )
					return false;
			}
			break;
		}

		return true;
	}

	/// <summary>
	/// Fills the target and cast position for the rule's TargetKind. Only Protection, Hp, Buff,
	/// DeBuff and Revive fail when nothing is found; other kinds return true even with a null
	/// target, and unknown kinds leave param unchanged.
	/// </summary>
	bool CheckAITarget(AIData kAIData, ref SkillParam param, int nSkillIndex = 0)
	{
		switch( (AITargetKind)kAIData.TargetKind )
		{
		case AITargetKind.Current:
			param.m_Target = m_GoTarget;
			break;

		case AITargetKind.Nearest:
			param.m_Target = GameMgr.Pc.FindAttackObject( m_Own, this, m_Transform.localPosition, 0.0f );
			break;

		case AITargetKind.RandomTarget:
			param.m_Target = GameMgr.Pc.FindRandAttackObject( this, m_Transform.localPosition, m_StatPoint.GetMaxRange() );
			break;

		case AITargetKind.RandomPos:
			// Spreads the casts evenly around a circle. Example: UseCount 4 gives 90° steps, and
			// nSkillIndex picks the slot. A UseCount of 0 or below uses a single 360° step.
			param.m_UsePos = GameMgr.Pc.FindRandPosArcCount( param.m_UsePos, kAIData.Range, kAIData.Range * 0.5f, 360/Mathf.Max(kAIData.UseCount, 1), nSkillIndex );
			break;

		case AITargetKind.Populated:
			param.m_UsePos = GameMgr.Pc.FindPopulatedAreaCenter( ref m_TargetBound, this );
			break;

		case AITargetKind.Protection:
			// The chosen creature is marked reserved; its flag clears only through its own
			// UpdateAI scheduling ResetReserve or through InitBaseInfo.
			param.m_Target = GameMgr.Pc.FindProtectionCreature(this, m_StatPoint.GetMaxRange(), kAIData.SkillTID, kAIData.HPCondition);

			if(param.m_Target)
				param.m_Target.m_bReserveProtection = true;
			else
				return false;
			break;

		case AITargetKind.Hp:
			// Searches within the rule's Range, limited to the TIDs in TargetAffectTID.
			param.m_Target = GameMgr.Pc.FindLowHpCreature(this, kAIData.Range, 1.0f, kAIData.TargetAffectTID);
			if (null == param.m_Target)
				return false;
			break;

		case AITargetKind.Buff:
			param.m_Target = GameMgr.Pc.FindBuffCreature( this, kAIData.TypeValue, kAIData.Range );
			if (null == param.m_Target)
				return false;
			break;

		case AITargetKind.DeBuff:
			param.m_Target = GameMgr.Pc.FindDeBuffObject( this, kAIData.TypeValue, m_Transform.localPosition, kAIData.Range );
			if (null == param.m_Target)
				return false;
			break;

		case AITargetKind.Revive:
			// Squared so it can be compared with sqrMagnitude without a square root: Range 4 gives
			// 16.
			float fRange = kAIData.Range * kAIData.Range;
			for (int i = 0; i < GameMgr.Battle.m_DieBattleCreatureList.Count; i++)
			{
				var creature = GameMgr.Battle.m_DieBattleCreatureList[i].m_CreatureBase;
				// Destroyed objects, objects without a transform and inactive corpses are skipped.
				if (!creature
					|| !creature.m_Transform
					|| !creature.gameObject.activeInHierarchy)
					continue;

				var vec = creature.m_Transform.localPosition - m_Transform.localPosition;
				// Height is ignored so the distance is measured on the ground plane.
				vec.y = 0;
				float fSqrMagnitude = vec.sqrMagnitude;

				// The first dead creature in list order inside the range is revived, not the
				// nearest.
				if (fSqrMagnitude < fRange)
				{
					param.m_Target = creature;
					break;
				}
			}
			if (null == param.m_Target)
				return false;
			break;

		case AITargetKind.Self:
			param.m_Target = this;
			param.m_UsePos = m_Transform.localPosition;
			break;
		}

		// Callers preset m_UsePos to this object's position, so the target's position is used only
		// when that position, or one returned by a RandomPos or Populated lookup, is exactly
		// Vector3.zero.
		if( param.m_UsePos == Vector3.zero && param.m_Target )
			param.m_UsePos = param.m_Target.m_Transform.localPosition;

		return true;
	}

	/// <summary>
	/// Finishes the current rule after a cast: resets the attack counter for AttackCount rules,
	/// restarts the cooldown, spends a use, and clears m_CurAIData so UpdateAI can choose again.
	/// UseCount drops even for unlimited rules, where it is not read.
	/// </summary>
	protected void UsedAISkill() 
	{
		if( m_CurAIData != null )
		{
			switch( m_CurAIData.ConditionKind )
			{
			case AIConditionKind.AttackCount:
				m_nAttackCount = 0;
				break;
			}

			m_CurAIData.Time = m_CurAIData.CoolTime;
			m_CurAIData.Ready = false;
			m_CurAIData.UseCount--;
			m_CurAIData = null;
		}

		InitTargetBound();
	}

	/// <summary>
	/// Min starts at +99999 and max at −99999 on every axis, so the first point added sets both.
	/// </summary>
	private void InitTargetBound()
	{
		m_TargetBound.min = new Vector3( 99999, 99999, 99999 );
		m_TargetBound.max = new Vector3( -99999, -99999, -99999 );
	}

	/// <summary>
	/// Only changes the flag; UpdateFSM reads it on the next frame.
	/// </summary>
	public void SetSuspendedFSMUpdate( bool suspendedFSMUpdate )
	{
		if( m_bSuspendedFSMUpdate == suspendedFSMUpdate )
			return;

		m_bSuspendedFSMUpdate = suspendedFSMUpdate;
	}

	protected void UpdateFSM()
	{
		if( m_bSuspendedFSMUpdate )
			return;

		m_FSMSystem.Update();
	}

	/// <summary>
	/// True while the current target is alive, active, not in Storm or Hiding, and, for AI types 0,
	/// 1 and 100, on the opposing side.
	/// </summary>
	public bool IsCheckGoTarget()
	{
		if( m_GoTarget == null || m_GoTarget.gameObject.activeInHierarchy == false || m_GoTarget.IsDie() )
		{
			return false;
		}

		if( m_TableObjectAI.Type == 0 || m_TableObjectAI.Type == 1 || m_TableObjectAI.Type == 100 )
		{
			// Possession flips this object's side: a possessed object with m_Own true treats
			// targets with m_Own true as enemies.
			if ((m_eBuffState == ObjectBuffState.Possession ? !m_Own : m_Own) == m_GoTarget.m_Own)
			{
				return false;
			}
		}

		if (m_GoTarget.m_eBuffState == ObjectBuffState.Storm ||
			m_GoTarget.m_eBuffState == ObjectBuffState.Hiding)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// False for dead objects, NPC creatures, mine structures and objects in Storm or Hiding.
	/// </summary>
	public bool IsEnableFindTarget()
	{
		if( IsDie() )
			return false;
		if( IsNpcCreature() )
			return false;

		if( IsStructure() && m_Table.Kind == (byte)StructureKind.Mine )
			return false;

		if( m_eBuffState == ObjectBuffState.Storm ||
			m_eBuffState == ObjectBuffState.Hiding )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Same five states as IsMoveDebuffState; UpdateAI uses this one to block AI skill use.
	/// </summary>
	public bool IsAttackDebuffState()
	{
		if (m_eBuffState == ObjectBuffState.Stun ||
			m_eBuffState == ObjectBuffState.Knockback ||
			m_eBuffState == ObjectBuffState.Storm ||
			m_eBuffState == ObjectBuffState.Fear ||
			m_eBuffState == ObjectBuffState.RushStun)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same five states as IsAttackDebuffState.
	/// </summary>
	public bool IsMoveDebuffState()
	{
		if (m_eBuffState == ObjectBuffState.Stun ||
			m_eBuffState == ObjectBuffState.Knockback ||
			m_eBuffState == ObjectBuffState.Storm ||
			m_eBuffState == ObjectBuffState.Fear ||
			m_eBuffState == ObjectBuffState.RushStun)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True for AI types 0 and 100, or whenever the object is in Taunt state.
	/// </summary>
	public bool IsAttackGoTargetAI()
	{
		if( m_TableObjectAI.Type == 0 || m_TableObjectAI.Type == 100 || IsBuffState(ObjectBuffState.Taunt) )
			return true;

		return false;
	}

	/// <summary>
	/// Every skill uses the object's level here; derived types can override it per skill.
	/// </summary>
	public virtual byte GetSkillLv( uint uSkillTID )
	{
		return m_Info._Lv;
	}

	/// <summary>
	/// Empty here, so the AI casting paths in this class have effect only where a derived type
	/// overrides it.
	/// </summary>
	public virtual void UseSkill( SkillParam param )
	{
	}

	/// <summary>
	/// Feeds AttackCount rules; an override that skips the base call stops the count.
	/// </summary>
	public virtual void ProcessBasicSkill()
	{
		++m_nAttackCount;
	}

	public virtual void ProcessSkill(TableSkillData tblSkillData, TableSkillValueData tblSkillValueData)
	{
	}

	/// <summary>
	/// Rolls the hit rate, plays the cast effect, then either places an area buff or applies the
	/// skill to targets chosen by the skill's AffectTargetAI, and finally fires any chained skills.
	/// </summary>
	public void UsePassiveSkill( SkillParam param )
	{
		// A HitRate of exactly 100 skips the random roll.
		if( param.m_SkillValueData.HitRate != 100 && MathUtil.Probability((int)param.m_SkillValueData.HitRate) == false )
			return;

		if( param.m_SkillData.CastEffect.Length > 1 && param.m_SkillData.Type != 4 )
		{
			// HitRange 9999 keeps scale 1; otherwise HitRange 10 gives scale 2.
			float fScale = (param.m_SkillValueData.HitRange != 9999) ? param.m_SkillValueData.HitRange/5f : 1f;
			GameMgr.Effect.LoadEffect( EffectMgr.Type.Skill, param.m_SkillData.CastEffect, param.m_UsePos, fScale, SkillMgr.GetTotalEffectTime(param.m_SkillData, param.m_SkillValueData ), param.m_Target );
		}

		// With AffectType bit 20 set, the skill becomes an area buff at the use position only when
		// it has a duration; no targets are collected.
		if( param.m_SkillData.AffectType.Get( 20 ) )
		{
			if( param.m_SkillValueData.AffectTime > 0.0f )
				GameMgr.Skill.AddAreaBuff( param.m_UsePos, param.m_SkillData, param.m_SkillValueData, null );
		}
		else
		{
			List<ObjectBase> list = new List<ObjectBase>();
			// Other AI types leave the list empty, so nothing is applied but chained skills still
			// fire.
			switch( (AttackAIType)param.m_SkillData.AffectTargetAI )
			{
			case AttackAIType.Normal:
				list = GameMgr.Skill.FindSkillAffectTarget( param.m_SkillData, param.m_SkillValueData, param.m_UsePos, this, param.m_Target );
				break;

			case AttackAIType.Buffer:
				list = GameMgr.Pc.FindBuffCreatureList(this, param.m_SkillData.TID, param.m_UsePos, param.m_SkillValueData.HitRange, param.m_SkillValueData.MaxCount);
				break;
			}

			for( int i = 0; i < list.Count; i++ )
			{
				// Skills with a duration become buffs; instant ones apply once and play a hit
				// effect per target.
				if( param.m_SkillValueData.AffectTime > 0.0f )
				{
					list[i].AddBuff( param.m_SkillData, param.m_SkillValueData, m_Transform.localPosition, this );
				}
				else
				{
					GameMgr.Skill.SetSkill( list[i], param.m_SkillData, param.m_SkillValueData, m_Transform.localPosition, this, true, list.Count );
					GameMgr.Skill.PlayHitEffect(param.m_SkillData, param.m_SkillValueData, list[i].m_Transform.localPosition, list[i]);
				}
			}

			// 연쇄 스킬 사용
			for( int i = 0; i < param.m_SkillData.AddSkillTID.Count; i++ )
			{
				// The byte argument is the offset of the value row from the skill TID, e.g. 10003
				// − 10000 gives 3.
				GameMgr.Skill.UseAddSkill( param.m_SkillData.AddSkillTID[i], (byte)(param.m_SkillValueData.TID - param.m_SkillData.TID), param.m_UsePos, this, param.m_Target );
			}
		}
	}

	/// <summary>
	/// Returns the first skill in m_Table.SkillTID whose Type equals the requested type; Index is
	/// its slot, or 0 when none matches.
	/// </summary>
	public virtual bool IsHavePassiveSkill( SkillType type, out byte Index )
	{
		Index = 0;
		for( byte i = 0; i < m_Table.SkillTID.Count; i++ )
		{
			TableSkillData skillData = GameMgr.TableSkill.Get( m_Table.SkillTID[i] );
			if( skillData == null )
				continue;

			if( (byte)type == skillData.Type )
			{
				Index = i;
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Applies a passive skill to this object only: checks the skill may affect it, rolls the hit
	/// rate, then adds a buff or applies it once.
	/// </summary>
	public void SetPassiveSkill( TableSkillData kSkillData, TableSkillValueData kSkillValueData )
	{
		if (GameMgr.Pc.IsEnableSkillAffect( this, kSkillData ) == false)
			return;

		if( kSkillValueData.HitRate != 100 && MathUtil.Probability((int)kSkillValueData.HitRate) == false )
			return;

		if( kSkillValueData.AffectTime > 0.0f )
			AddBuff( kSkillData, kSkillValueData, m_Transform.localPosition, this );
		else
			GameMgr.Skill.SetSkill( this, kSkillData, kSkillValueData, m_Transform.localPosition );
	}

	/// <summary>
	/// Undoes a passive skill on the targets FindSkillAffectTarget reports around this object:
	/// buffs are removed by TID, instant skills are released.
	/// </summary>
	public void ReleasePassiveSkill( SkillParam param )
	{
		List<ObjectBase> list = GameMgr.Skill.FindSkillAffectTarget( param.m_SkillData, param.m_SkillValueData, m_Transform.localPosition );
		for( int i = 0; i < list.Count; i++ )
		{
			if( param.m_SkillValueData.AffectTime > 0.0f )
				list[i].RemoveBuff( param.m_SkillData.TID );
			else
				GameMgr.Skill.ReleaseSkill( list[i], param.m_SkillData, param.m_SkillValueData );
		}
	}

#region func.Damage
	/// <summary>
	/// Derives a damage amount, applies this object's skill modifiers and the attacker's bonuses,
	/// then handles heals, reflection, blood sucking and HP chains. Dead targets, non-game mode and
	/// battles outside the defence play state take nothing.
	/// </summary>
	public void SetDamage( ObjectBase kAttacker, TableSkillData kSkillData, TableSkillValueData kSkillValueData, float fDamage = 0.0f )
	{
		if( GameMgr.IsGameMode() == false )
			return;

		if( GameMgr.Battle.IsDefencePlayBattleState() == false )
			return;

		if( IsDie() )
			return;

		if( kAttacker )
		{
			// Dodge applies only to attackers on the other side.
			if( m_nDodgePer > 0 && kAttacker.m_Own != m_Own && MathUtil.Probability( m_nDodgePer ) )
				return;

			// BloodFog blocks ranged attackers: creatures with max range above 3 and structures
			// above 5.
			if (m_eBuffState == ObjectBuffState.BloodFog)
			{
				if (kAttacker.IsRangeCreature() || kAttacker.IsRangeStructure())
					return;
			}
		}

		if (IsUnbeatableStructure())
			return;

		// In Unbeatable state only HEAL_DEMAGE skills get through.
		if (m_eBuffState == ObjectBuffState.Unbeatable)
		{
			if (kSkillData.Kind != (byte)SkillKind.HEAL_DEMAGE)
				return;
		}

		float fAtk = fDamage;
		// A zero fDamage means derive it. The base is the attacker's Atk when this object's
		// MoveType is 1, else its SAtk, or 0 with no attacker; a non-passive skill replaces it
		// with its flat Value, or with this object's max HP × Value%, e.g. 2000 HP and Value 15
		// give 300.
		if( Mathf.Approximately( fDamage, 0.0f ) )
		{
			fAtk = ( kAttacker != null ) ? ( ( m_Table.MoveType == 1 ) ? Mathf.Max( kAttacker.m_StatPoint.GetAtk(), 0.0f ) : Mathf.Max( kAttacker.m_StatPoint.GetSAtk(), 0.0f ) ) : 0;
			if( kSkillData != null && kSkillValueData != null && kSkillData.Type != (byte)SpellSkillType.Passive )
			{
				if( kSkillData.Percent == 0 )
					fAtk = kSkillValueData.Value;
				else
					fAtk = m_StatPoint.GetMaxHP() * ( kSkillValueData.Value * 0.01f );
			}
		}

		// Defence is subtracted and the result floored at 0 and rounded: attack 120 against
		// defence 50 gives 70.
		float fDef = Mathf.Max( m_StatPoint.GetDef(), 0 );
		int nAtk = (int)Mathf.Round( Mathf.Max( fAtk-fDef, 0 ) );
		nAtk = GetDamageBySkill( kSkillData, kSkillValueData, nAtk );

		if( kAttacker )
		{
			// Soul absorb damage is spent on this one hit.
			if( kAttacker.m_fSoulAbsorbDamage > 0 )
			{
				nAtk += (int)Mathf.Round( kAttacker.m_fSoulAbsorbDamage );
				kAttacker.m_fSoulAbsorbDamage = 0.0f;
			}

			if( kAttacker.m_fBulletAddDamage > 0 )
				nAtk += (int)Mathf.Round( kAttacker.m_fBulletAddDamage );

			// Multipliers apply only when above zero: 70 × 1.5 gives 105.
			if( kAttacker.m_fAniDamagePer > 0.0f )
				nAtk = (int)Mathf.Round( nAtk * kAttacker.m_fAniDamagePer );

			if( kAttacker.m_fBulletDamagePer > 0.0f )
				nAtk = (int)Mathf.Round( nAtk * kAttacker.m_fBulletDamagePer );
		}

		// A heal is the same amount negated, so the int overload raises HP.
		if( kSkillData.Kind == (byte)SkillKind.HEAL_DEMAGE )
		{
			nAtk *= -1;
		}
		else
		{
			if( kAttacker )
			{
				// Reflection uses this object's share and the amount before any HP chain split.
				if( m_eBuffState == ObjectBuffState.Reflection )
					kAttacker.SetDamage( (int)Mathf.Round(nAtk * m_fReflectionPer) );

				// Blood sucking heals the attacker by a flat amount through negative damage.
				if( kAttacker.m_fBloodSucking > 0 )
					kAttacker.SetDamage( -(int)Mathf.Round( kAttacker.m_fBloodSucking ) );
			}
		}

		// Damage is split evenly over the chain group by integer division: 100 over 3 members
		// gives 33 each. If the group is not found, no damage is applied.
		if( m_eBuffState == ObjectBuffState.HpChain )
		{
			HpChainObjectInfo info = null;
			if( GameMgr.Skill.m_HpChainObjectMap.TryGetValue( m_nHpChainGroupIndex, out info ) )
			{
				nAtk /= info.m_TargetObjectList.Count;
				for( int i = 0; i < info.m_TargetObjectList.Count; i++ )
					info.m_TargetObjectList[i].SetDamage( nAtk );
			}
		}
		else
		{
			SetDamage( nAtk );
			// ReflectionDamage makes the attacker take a share of the damage it just dealt.
			if( kAttacker && kAttacker.m_eBuffState == ObjectBuffState.ReflectionDamage )
				kAttacker.SetDamage( (int)Mathf.Round( nAtk * kAttacker.m_fReflectionPer ) );
		}
	}

	/// <summary>
	/// Positive values damage and negative values heal. Tool damage mode ignores all changes, and
	/// zero is raised to 1 so every hit counts.
	/// </summary>
	public virtual void SetDamage( int nDamage )
	{
		if (GameMgr.ProcGame.m_ToolDamageMode)
			return;

		if( nDamage == 0 )
			nDamage = 1;

		m_fShowHPTime = Mathf.Max( m_fShowHPTime, 4.0f );

		// The shield absorbs only positive damage; shield 30 against 50 leaves −20, which comes
		// off HP, and Protection buffs are zeroed so UpdateBuff removes them.
		if( m_nProtectionHP > 0 && nDamage > 0 )
		{
			m_nProtectionHP -= nDamage;
			if( m_nProtectionHP <= 0 )
			{
				m_nHP += m_nProtectionHP;
				RemoveBuffByKind( SkillKind.Protection );
			}
		}
		else
		{
			m_nHP -= nDamage;
		}

		// Clamped so heals cannot exceed max HP and HP never goes negative.
		m_nHP = Mathf.Clamp( m_nHP, 0, m_StatPoint.GetMaxHP() );

		m_fHpPer = (float)m_nHP / (float)m_StatPoint.GetMaxHP();
		if( IsDie() && m_bCalledSetDeadFunc == false )
		{
			// In replays, non-summoned objects are held at 1 HP instead of dying.
			if (GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Replay)
			{
				if (m_bSummon == false)
					m_nHP = 1;
				else
					SetDead();
			}
			else
				SetDead();
		}
	}

	/// <summary>
	/// Marks the object dead, hides its HP bar, stops continuous bullets aimed at it, plays the
	/// death sound and starts DieCast skills unless it is already a corpse, then resets with
	/// ResetKind.Dead, which also clears buffs.
	/// </summary>
	public virtual void SetDead( bool alreadyCorpse = false )
	{
		m_bCalledSetDeadFunc = true;
		m_nHP = 0;
		m_bShowHPBar = false;
		m_fShowHPTime = 0.0f;

		// Each object returned for this one stops its continuous bullet, and this object's hit
		// effect is recycled.
		List<ObjectBase> list = GameMgr.Pc.FindAttackContinueBullet(this);
		if( list.Count > 0 )
		{
			for( int i = 0; i < list.Count; i++ )
				list[i].DestroyContinueBullet();

			EffectMgr.RecycleEffect( ref m_HitEffectLoad );
		}

		if( alreadyCorpse == false )
		{
			PlayObjectSound( IsCreature() ? "Die" : "Destroy" );

			// DieCast skills start only while the battle is in its play state.
			if( GameMgr.Battle.IsPlayBattleState() )
				StartCoroutine( UseDieCastSkill() );
		}

		Reset( ResetKind.Dead );
	}

	/// <summary>
	/// Only damage-kind skills are modified. Each active modifier is applied in turn with rounding:
	/// 100 with reduction 0.2 gives 80, then increase 0.1 gives 88. The result is never below 1.
	/// </summary>
	public int GetDamageBySkill(TableSkillData kSkillData, TableSkillValueData kSkillValueData, int nDamage)
	{
		if( kSkillData == null || GameMgr.Skill.IsDamageSkill( (SkillKind)kSkillData.Kind ) == false )
			return nDamage;

		int nTotalDamage = nDamage;

		if (m_fDamageReductionPer != 0)
			nTotalDamage = (int)Mathf.Round( nTotalDamage - (nTotalDamage * m_fDamageReductionPer) );

		if (Mathf.Approximately( m_fWideDamageReductionPer, 0 ) == false && kSkillValueData.HitRange > 0)
			nTotalDamage = (int)Mathf.Round( nTotalDamage - (nTotalDamage * m_fWideDamageReductionPer) );

		if (Mathf.Approximately( m_fSingleDamageReductionPer, 0 ) == false && Mathf.Approximately( kSkillValueData.HitRange, 0 ))
			nTotalDamage = (int)Mathf.Round( nTotalDamage - (nTotalDamage * m_fSingleDamageReductionPer) );

		if (Mathf.Approximately( m_fDamageIncreasePer, 0 ) == false)
			nTotalDamage = (int)Mathf.Round( nTotalDamage + (nTotalDamage * m_fDamageIncreasePer) );

		return Mathf.Max( 1, nTotalDamage );
	}
#endregion

#region func.Buff
	/// <summary>
	/// Adds or refreshes a buff. A repeated non-stacking skill is refreshed in place and
	/// re-applied; a stacking skill gets a new entry under TID+count; a new skill loads its target
	/// effect. Instant application and colour flicker follow.
	/// </summary>
	public void AddBuff(TableSkillData kSkillData, TableSkillValueData kSkillValueData, Vector3 kSkillUsePos, ObjectBase kUserBase, AreaBuffInfo kAreaBuffInfo = null)
	{
		uint buffTID = kSkillData.TID;

		bool addBuff = true;
		bool overlap = false;
		if( m_SkillBuffMap.ContainsKey(kSkillData.TID) )
		{
			// Overlap 1 stacks: the first copy sits at TID 5000, the next at 5001 with count 1,
			// the next at 5002 with count 2.
			if (kSkillData.Overlap == 1)
			{
				if (m_BuffOverlapCountMap.ContainsKey(kSkillData.TID) == false)
				{
					m_BuffOverlapCountMap.Add(kSkillData.TID, 1);
				}
				else
				{
					++m_BuffOverlapCountMap[kSkillData.TID];
				}

				buffTID += m_BuffOverlapCountMap[kSkillData.TID];
				overlap = true;
			}
			else
			{
				// The existing entry is refreshed with the new caster, data, position, duration
				// and tick count.
				m_SkillBuffMap[kSkillData.TID].m_UserBase = kUserBase;
				m_SkillBuffMap[kSkillData.TID].m_SkillData = kSkillData;
				m_SkillBuffMap[kSkillData.TID].m_SkillValueData = kSkillValueData;
				m_SkillBuffMap[kSkillData.TID].m_SkillUsePos = kSkillUsePos;
				m_SkillBuffMap[kSkillData.TID].m_fTime = kSkillValueData.AffectTime;
				m_SkillBuffMap[kSkillData.TID].m_Count = kSkillValueData.AffectCount;
				m_SkillBuffMap[kSkillData.TID].m_fCurTime = Time.unscaledTime;
				m_SkillBuffMap[kSkillData.TID].m_AreaBuffInfo = kAreaBuffInfo;

				// 초기화후 다시 세팅해준다.
				GameMgr.Skill.ReleaseSkill( this, kSkillData, kSkillValueData );
				addBuff = false;
			}
		}

		if( addBuff )
		{
			// New
			BuffInfo kBuffInfo = new BuffInfo();
			kBuffInfo.m_UserBase = kUserBase;
			kBuffInfo.m_SkillData = kSkillData;
			kBuffInfo.m_SkillValueData = kSkillValueData;
			kBuffInfo.m_SkillUsePos = kSkillUsePos;
			kBuffInfo.m_fTime = kSkillValueData.AffectTime;
			kBuffInfo.m_Count = kSkillValueData.AffectCount;
			kBuffInfo.m_fCurTime = Time.unscaledTime;
			kBuffInfo.m_AreaBuffInfo = kAreaBuffInfo;

			if( kSkillData.TargetEffect != null )
			{
				if (overlap)
				{
					// The effect instance is taken from the entry at buffTID − 1 and the base
					// entry's reference is cleared, so a stack shows one effect instead of loading
					// another.
					kBuffInfo.m_BuffEffect = m_SkillBuffMap[buffTID - 1].m_BuffEffect;
					m_SkillBuffMap[kSkillData.TID].m_BuffEffect = null;
				}
				else
				{
					byte nEffIndex = 0;
					if (kSkillData.TargetEffect.Count > 1)
					{
						// With two or more effect names, creatures use the first and other objects
						// the second.
						nEffIndex = IsCreature() ? (byte)0 : (byte)1;
					}

					// Creatures scale by width; other objects by width / 6.8, so width 13.6 gives
					// 2.
					float fScale = GetWidth()/(IsCreature() ? 1.0f : 6.8f);
					if (kSkillData.TargetEffect.Count > nEffIndex && kSkillData.TargetEffect[nEffIndex].Length > 1 )
						kBuffInfo.m_BuffEffect = GameMgr.Effect.LoadEffect( EffectMgr.Type.Skill, kSkillData.TargetEffect[nEffIndex], Vector3.zero, fScale, float.MaxValue, this );
				}
			}
			m_SkillBuffMap.Add( buffTID, kBuffInfo );
		}

		// Buffs with no tick count apply once here; counted buffs apply on their ticks in
		// UpdateBuff.
		if (kSkillValueData.AffectCount == 0)
			GameMgr.Skill.SetSkill(this, kSkillData, kSkillValueData, kSkillUsePos, kUserBase);

		// Colours are RGB bytes scaled to 0–1. Skills of Type 4 flicker only on the local player's
		// objects.
		if( kSkillData.TargetColor.Count == 3 )
		{
			if (kSkillData.Type != 4 || m_Own)
			{
				StartFlickering(new Color(kSkillData.TargetColor[0] / 255.0f, kSkillData.TargetColor[1] / 255.0f, kSkillData.TargetColor[2] / 255.0f)
					, kSkillValueData.AffectTime);
			}
		}
	}

	/// <summary>
	/// Ages every buff and applies counted ticks. The enumerator is advanced by hand, and the loop
	/// stops right after any removal because RemoveBuff changes the dictionary; later buffs skip
	/// this frame and at most one buff is removed per frame.
	/// </summary>
	public void UpdateBuff()
	{
		Dictionary<uint, BuffInfo>.Enumerator iter = m_SkillBuffMap.GetEnumerator();
		for( int i = 0; i < m_SkillBuffMap.Count; i++ )
		{
			iter.MoveNext();

			BuffInfo kBuffInfo = iter.Current.Value;
			// Buff time uses smoothed frame time.
			kBuffInfo.m_fTime -= Time.smoothDeltaTime;

#region ----- buff affect count -----
			if (kBuffInfo.m_SkillValueData.AffectCount == 0)
			{
				if (kBuffInfo.m_fTime <= 0f)
				{
					RemoveBuff(kBuffInfo.m_SkillData.TID);
					break;
				}
			}
			else
			{
				// Ticks are spread evenly: AffectTime 6 and AffectCount 3 give 2 s per tick,
				// firing when remaining time reaches 4, 2 and 0, after which the buff is removed.
				float			fForTime = kBuffInfo.m_SkillValueData.AffectTime / kBuffInfo.m_SkillValueData.AffectCount;
				float			fDeltaTime = (kBuffInfo.m_Count - 1) * fForTime;
				if (kBuffInfo.m_fTime <= fDeltaTime)
				{
					bool		bShowEffect = true;
					if (kBuffInfo.m_SkillValueData.AffectCount == kBuffInfo.m_Count)
						bShowEffect = false;

					GameMgr.Skill.SetSkill(this, kBuffInfo.m_SkillData, kBuffInfo.m_SkillValueData
						, kBuffInfo.m_SkillUsePos, kBuffInfo.m_UserBase, bShowEffect);

					kBuffInfo.m_Count--;
				}
				
				if (kBuffInfo.m_Count <= 0)
				{
					RemoveBuff(kBuffInfo.m_SkillData.TID);
					break;
				}
			}
#endregion
		}
	}

	/// <summary>
	/// Drains m_fUndeadSummonHpPer of max HP per call: 1000 max HP at 0.05 loses 50; the HP bar
	/// timer and death follow through the int SetDamage overload.
	/// </summary>
	private void UpdateHpByOneSec()
	{
		if( IsDie() )
			return;

		if( m_fUndeadSummonHpPer > 0.0f )
		{	
			int nDamage = (int)Mathf.Round( m_StatPoint.GetMaxHP() * m_fUndeadSummonHpPer );
			SetDamage( nDamage );
		}
	}

	/// <summary>
	/// Releases the skill and removes the entry. For a stacking skill with copies, the remaining
	/// copies shift down one key so keys stay contiguous from the base TID, and the count drops.
	/// </summary>
	public void RemoveBuff(uint uSkillTID)
	{
		BuffInfo kBuffInfo = null;
		if (m_SkillBuffMap.TryGetValue(uSkillTID, out kBuffInfo))
		{
			GameMgr.Skill.ReleaseSkill(this, kBuffInfo.m_SkillData, kBuffInfo.m_SkillValueData);

			m_SkillBuffMap.Remove(uSkillTID);

			// Only a base TID is a key in the overlap count map, so removing a stacked key like
			// 5001 takes the plain path below.
			if (kBuffInfo.m_SkillData.Overlap == 1 && m_BuffOverlapCountMap.ContainsKey(uSkillTID))
			{
				List<BuffInfo> list = new List<BuffInfo>();
				for (int i = 0; i < m_BuffOverlapCountMap[uSkillTID]; ++i)
				{
					// Copies at TID+1 … TID+count are lifted out first; e.g. with 5001 and 5002
					// present and 5000 removed, they become 5000 and 5001 and the count goes from
					// 2 to 1.
					var key = uSkillTID + (uint)i + 1;

					BuffInfo info = null;
					if (m_SkillBuffMap.TryGetValue(key, out info))
					{
						list.Add(info);
						m_SkillBuffMap.Remove(key);
					}
				}

				for (int i = 0; i < list.Count; ++i)
				{
					var key = uSkillTID + (uint)i;
					m_SkillBuffMap.Add(key, list[i]);
				}

				if (m_BuffOverlapCountMap[uSkillTID] > 1)
				{
					m_BuffOverlapCountMap[uSkillTID]--;
				}
				else
				{
					m_BuffOverlapCountMap.Remove(uSkillTID);
				}
			}
			else
			{
				if (kBuffInfo.m_BuffEffect != null)
				{
					// EffectAniType 1 recycles the effect after AniTime[0] seconds through a
					// coroutine; other types recycle at once.
					if( kBuffInfo.m_SkillData.EffectAniType == 1 )
						StartCoroutine( kBuffInfo.m_BuffEffect.CoRecycle( kBuffInfo.m_SkillData.AniTime[0] ) );
					else
						EffectMgr.RecycleEffect( ref kBuffInfo.m_BuffEffect );
				}

				// A coloured buff ending hands the flicker back to another coloured buff, if any.
				if( kBuffInfo.m_SkillData.TargetColor.Count == 3 )
					CheckFlickering( kBuffInfo );
			}
		}
	}

	/// <summary>
	/// Heroes never flicker; other objects flicker for affectTime with a 0.5 period.
	/// </summary>
	private void StartFlickering( Color color, float affectTime )
	{
		if( IsHeroCreature() )
			return;

		m_ObjectColor.StartFlicker( color, affectTime, 0.5f );
	}

	/// <summary>
	/// Restarts the flicker for the remaining coloured buff that started last, using its full
	/// AffectTime, or ends the flicker when none remains.
	/// </summary>
	private void CheckFlickering( BuffInfo kBuffInfo )
	{
		float fLastTime = 0.0f;
		BuffInfo lastTimeInfo = null;
		Dictionary<uint, BuffInfo>.Enumerator iter = m_SkillBuffMap.GetEnumerator();
		for( int i = 0; i < m_SkillBuffMap.Count; i++ )
		{
			iter.MoveNext();

			BuffInfo info = iter.Current.Value;
			if (kBuffInfo == info)
				continue;

			if( info.m_SkillData.TargetColor.Count == 3 && fLastTime < info.m_fCurTime )
			{
				lastTimeInfo = info;
				fLastTime = info.m_fCurTime;
			}
		}

		if (lastTimeInfo != null)
		{
			if( lastTimeInfo.m_SkillData.TargetColor.Count == 3 )
			{
				StartFlickering( new Color( lastTimeInfo.m_SkillData.TargetColor[0] / 255.0f, lastTimeInfo.m_SkillData.TargetColor[1] / 255.0f, lastTimeInfo.m_SkillData.TargetColor[2] / 255.0f )
					, lastTimeInfo.m_SkillValueData.AffectTime );
			}
		}
		else
		{
			m_ObjectColor.EndFlicker();
		}
	}

	/// <summary>
	/// Does not remove anything itself: zeroing count and time lets UpdateBuff remove the matching
	/// buffs on later frames.
	/// </summary>
	public void RemoveBuffByKind( SkillKind eSkillKind )
	{
		Dictionary<uint, BuffInfo>.Enumerator iter = m_SkillBuffMap.GetEnumerator();
		for( int i = 0; i < m_SkillBuffMap.Count; i++ )
		{
			iter.MoveNext();

			BuffInfo kBuffInfo = iter.Current.Value;
			if ((ushort)eSkillKind != kBuffInfo.m_SkillData.Kind)
				continue;

			kBuffInfo.m_Count = 0;
			kBuffInfo.m_fTime = 0.0f;
		}
	}

	/// <summary>
	/// Releases every buff and recycles its effect, then empties both maps and ends the flicker.
	/// REVIVAL buffs arm m_bRevival first unless the battle reports this object alone alive.
	/// </summary>
	public void ClearBuff()
	{
		Dictionary<uint, BuffInfo>.Enumerator iter = m_SkillBuffMap.GetEnumerator();
		for( int i = 0; i < m_SkillBuffMap.Count; i++ )
		{
			iter.MoveNext();

			BuffInfo kBuffInfo = iter.Current.Value;

			if (kBuffInfo.m_SkillData.Kind == (byte)SkillKind.REVIVAL)
			{
				// 마지막 생존의 경우 막타를 맞아도 부활하지 않는다.
				if (GameMgr.Battle.IsAloneLive())
					continue;

				// Area revival buffs use a shared charge counter on their AreaBuffInfo; each
				// revival spends one, and none is armed when it is zero.
				if (kBuffInfo.m_AreaBuffInfo != null)
				{
					if (kBuffInfo.m_AreaBuffInfo.m_MaxCount > 0)
					{
						m_bRevival = true;
						m_fRevivalHpPer = kBuffInfo.m_SkillValueData.Value;
						--kBuffInfo.m_AreaBuffInfo.m_MaxCount;
					}
				}
				else
				{
					m_bRevival = true;
					m_fRevivalHpPer = kBuffInfo.m_SkillValueData.Value;
				}
			}

			GameMgr.Skill.ReleaseSkill( this, kBuffInfo.m_SkillData, kBuffInfo.m_SkillValueData );
			if( kBuffInfo.m_BuffEffect != null )
			{
				if( kBuffInfo.m_SkillData.EffectAniType == 1 )
					StartCoroutine( kBuffInfo.m_BuffEffect.CoRecycle( kBuffInfo.m_SkillData.AniTime[0] ) );
				else
					EffectMgr.RecycleEffect( ref kBuffInfo.m_BuffEffect );
			}
		}

		m_BuffOverlapCountMap.Clear();
		m_ObjectColor.EndFlicker();
		m_SkillBuffMap.Clear();
	}

	/// <summary>
	/// Matches on the stored skill TID, so stacked copies under TID+n still match their base TID.
	/// </summary>
	public bool IsAffectBuffSkill( uint uSkillTID )
	{
		Dictionary<uint, BuffInfo>.Enumerator iter = m_SkillBuffMap.GetEnumerator();
		for( int i = 0; i < m_SkillBuffMap.Count; i++ )
		{
			iter.MoveNext();

			BuffInfo kBuffInfo = iter.Current.Value;
			if (kBuffInfo.m_SkillData.TID == uSkillTID)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Exact match against the single current state.
	/// </summary>
	public bool IsBuffState( ObjectBuffState eState )
	{
		return m_eBuffState == eState;
	}
#endregion

	// funcs
	public bool CheckAttackRange( ObjectBase target, out Vector3 targetPos )
	{
		// Tests range to the target's edge and returns the edge point. Min range is measured to
		// the target's centre; gridded targets use the point where the line to the centre crosses
		// their footprint, and others are pulled back by width × half √2.
		Vector3 targetTr = target.m_Transform.localPosition;
		Vector3 attackerTr = m_Transform.localPosition;

		targetPos = targetTr;

		Vector3 toTarget = targetTr - attackerTr;
		toTarget.y = 0;
		Vector3 diff = toTarget;
		toTarget.Normalize();

		float fMinRange = m_StatPoint.GetMinRange();
		// A non-zero min range rejects targets whose centre is too close.
		if( fMinRange > 0 )
		{
			float fbb = diff.sqrMagnitude;
			if( fbb < (fMinRange*fMinRange) )
				return false;
		}

		// The footprint is GridX × cell by GridZ × cell, centred on the target, 5 units tall.
		if (target.m_Table.GridX > 0)
		{
			Lineseg tSeg = new Lineseg(attackerTr, targetTr);

			float	fGridCellSize = GameMgr.GameSetting.GridCellSize;
			Vector3 vBoundSize = Vector3.zero;
			vBoundSize.x = target.m_Table.GridX * fGridCellSize;
			vBoundSize.y = 5;
			vBoundSize.z = target.m_Table.GridZ * fGridCellSize;

			Bounds bounds = new Bounds(targetTr, vBoundSize);
			Vector3 vPos = Vector3.zero;
			if(Intersect.Lineseg_AABB( ref tSeg, ref bounds, ref vPos ))
			{
				targetPos.x = vPos.x;
				targetPos.y = 0;
				targetPos.z = vPos.z;
				attackerTr.y = 0;
				diff = targetPos-attackerTr;
			}
			else
			{
				// When the segment does not cross the footprint, the check reports in range with
				// no distance test.
				return true;
			}
		}
		else
		{
			// Width 2 moves the target point about 1.414 units toward the attacker.
			Vector3 targetSize = toTarget * (target.GetWidth() * MathUtility.s_HalfSqrt2);
			targetPos -= targetSize;
			diff = targetPos-attackerTr;
		}

		float fSqrMagnitude = diff.sqrMagnitude;
		// Max range is clamped to 2–9999, so range 1 is treated as 2 and compared as 4 squared.
		float fMaxRange = Mathf.Clamp( m_StatPoint.GetMaxRange(), 2.0f, 9999 );
		if( fSqrMagnitude > (fMaxRange*fMaxRange) )
			return false;

		return true;
	}

	/// <summary>
	/// A continuous bullet is stopped only when the target actually changes.
	/// </summary>
	public virtual void ChangeGoTarget( ObjectBase newGoTarget )
	{
		if ( m_GoTarget == newGoTarget )
			return;

		DestroyContinueBullet();

		m_GoTarget = newGoTarget;
	}

	/// <summary>
	/// Picks a target by AI type: random within range, a heal target, a buff target within 1.5 ×
	/// max range, a debuff target within range, or otherwise the attack target FindAttackObject
	/// returns.
	/// </summary>
	public ObjectBase FindGoTarget()
	{
		ObjectBase findTarget = null;
		switch( (AttackAIType)m_TableObjectAI.Type )
		{
		case AttackAIType.RandAttack:
			findTarget = GameMgr.Pc.FindRandAttackObject( this, m_Transform.localPosition, m_StatPoint.GetMaxRange() );
			break;

		case AttackAIType.Healer:
			findTarget = GameMgr.Pc.FindHealCreature(this);
			break;

		case AttackAIType.Buffer:
			findTarget = GameMgr.Pc.FindBuffCreature( this, m_TableObjectAI.TypeValue, m_StatPoint.GetMaxRange()*1.5f );
			break;

		case AttackAIType.DeBuffer:
			findTarget = GameMgr.Pc.FindDeBuffObject( this, m_TableObjectAI.TypeValue, m_Transform.localPosition, m_StatPoint.GetMaxRange() );
			break;

		default:
			findTarget = GameMgr.Pc.FindAttackObject(m_Own, this, m_Transform.localPosition);
			break;
		}

		return findTarget;
	}

	/// <summary>
	/// Acts only for ContinuousAttack AI with a live, active bullet; starts the bullet's
	/// BulletDestroy coroutine by name and clears the attack flag.
	/// </summary>
	public void DestroyContinueBullet()
	{
		if( m_TableObjectAI.Type != (byte)AttackAIType.ContinuousAttack )
			return;

		if( m_bContinueAttack == false )
			return;

		if( m_ContinueBullet == null )
			return;

		if(m_ContinueBullet.gameObject.activeInHierarchy == false )
			return;

		m_ContinueBullet.StartCoroutine("BulletDestroy");

		m_bContinueAttack = false;
	}

	/// <summary>
	/// The player manager for this object's side.
	/// </summary>
	protected PcBaseMgr CurrentPc
	{
		get
		{
			if( m_Own )
				return GameMgr.PcOwn;

			return GameMgr.PcOther;
		}
	}

	// func ---------------
  	public bool IsDie()					{ return m_nHP <= 0; }
	/// <summary>
	/// True at or above max HP.
	/// </summary>
	public bool IsMaxHP()				{ return m_nHP >= m_StatPoint.GetMaxHP(); }
	public bool IsStructure()			{ return (byte)ObjectType.Structure == m_Table.Type; }
	/// <summary>
	/// True when the next level exceeds the table's MaxLv or no next-level stat row was found by
	/// InitBaseInfo.
	/// </summary>
	public bool IsUserMaxLv()			{ return m_Info._Lv+1 > m_Table.MaxLv || null == m_TableNextLvStat; }
	public bool IsHallStructure()		{ return IsStructure() && (byte)StructureKind.Main == m_Table.Kind; }
	public bool IsGatherStructure()		{ return IsStructure() && (byte)StructureKind.ResourceGather == m_Table.Kind; }
	public bool IsBuilderStructure()	{ return IsStructure() && (byte)StructureKind.Build == m_Table.Kind; }
	public bool IsDefenceStructure()	{ return IsStructure() && (byte)StructureKind.Defence == m_Table.Kind; }
	public bool IsMineStructure()		{ return IsStructure() && (byte)StructureKind.Mine == m_Table.Kind; }
	/// <summary>
	/// A mine whose Property matches MineType.Air.
	/// </summary>
	public bool IsAirMineStructure()	{ return IsMineStructure() && (uint)MineType.Air == m_Table.Property; }
	public bool IsProduceStructure()	{ return IsStructure() && (byte)StructureKind.Produce == m_Table.Kind; }
	public bool IsCampStructure()		{ return IsStructure() && (byte)StructureKind.UnitProduction == m_Table.Kind; }
	public bool IsAncientTower()		{	return IsStructure() && (byte)StructureKind.AncientTower == m_Table.Kind;	}
	/// <summary>
	/// Structures of any of the seven listed job-work kinds.
	/// </summary>
	public bool IsJobWorkStructure()	{ return IsStructure() &&
			((byte)StructureKind.Smelt == m_Table.Kind ||
			 (byte)StructureKind.Roaster == m_Table.Kind ||
			 (byte)StructureKind.FurContainer == m_Table.Kind ||
			 (byte)StructureKind.Sugar == m_Table.Kind ||
			 (byte)StructureKind.AltarOfDarkness == m_Table.Kind ||
			 (byte)StructureKind.RancidPotion == m_Table.Kind ||
			 (byte)StructureKind.AncientArmor == m_Table.Kind); }

    #region func.Structure.option
    /// <summary>
    /// Each option check requires a structure and the matching bit in m_Table.Option.
    /// </summary>
    public bool IsUnmoveableStructure() { return IsStructure() && BitMask.IsSet(m_Table.Option, (uint)STRUCTURE_OPTION.OPTION_UNMOVEABLE); }
    public bool IsFixedGridStructure()	{ return IsStructure() && BitMask.IsSet(m_Table.Option, (uint)STRUCTURE_OPTION.OPTION_FIXED_GRID); }
    public bool IsNoneTargetingStructure() { return IsStructure() && BitMask.IsSet(m_Table.Option, (uint)STRUCTURE_OPTION.OPTION_NONETARGETING); }
    public bool IsUnbeatableStructure() { return IsStructure() && BitMask.IsSet(m_Table.Option, (uint)STRUCTURE_OPTION.OPTION_UNBEATABLE); }
	public bool IsHideOnBattleStructure(){ return IsStructure() && BitMask.IsSet(m_Table.Option, (uint)STRUCTURE_OPTION.OPTION_HIDE_ON_BATTLE); }
	public bool IsWalkableStructure() { return IsStructure() && BitMask.IsSet(m_Table.Option, (uint)STRUCTURE_OPTION.OPTION_WALKABLE); }
    #endregion

    public bool IsCreature()			{ return (byte)ObjectType.Creature == m_Table.Type; }
	public bool IsHeroCreature()		{ return IsCreature() && (byte)CreatureKind.Hero == m_Table.Kind; }
	public bool IsAttackerCreature()	{ return IsCreature() && (byte)CreatureKind.Attacker == m_Table.Kind; }
	public bool IsNpcCreature()			{ return IsCreature() && (byte)CreatureKind.NpcCreature == m_Table.Kind; }
	public bool IsWorkerCreature()		{ return IsCreature() && (byte)CreatureKind.Worker == m_Table.Kind; }
	public bool IsMonsterCreature()		{ return IsCreature() && (byte)CreatureKind.Monster == m_Table.Kind; }
	public bool IsUniqueCreature()		{ return IsCreature() && (byte)CreatureKind.Unique == m_Table.Kind; }
	public bool IsBattleAlarmCreature()	{ return IsCreature() && (byte)CreatureKind.BattleAlarm == m_Table.Kind; }
	public bool IsBossCreature()		{ return IsCreature() && (byte)CreatureKind.Boss == m_Table.Kind; }
	/// <summary>
	/// Ranged creatures have max range above 3; ranged structures need above 5.
	/// </summary>
	public bool IsRangeCreature()		{ return IsCreature() && m_StatPoint.GetMaxRange() > 3f; }
	public bool IsRangeStructure()		{ return IsStructure() && m_StatPoint.GetMaxRange() > 5f; }

	// Base Function ///////////////////////////////////////////
	public virtual void Awake()
	{
	}
	
	/// <summary>
	/// Destroys owned HUD, effect and nav mesh components, then recycles effects and stops
	/// coroutines, which ends any DieCast coroutine.
	/// </summary>
	public virtual void OnDestroy()
	{
		if( m_HP_Bar )
			Destroy( m_HP_Bar );

		if (m_EffectObject != null)
			Destroy(m_EffectObject);

		if (m_CompNavMesh)
			Destroy(m_CompNavMesh);

		// reference.object
		RecycleAllEffect();
		StopAllCoroutines();
	}

	/// <summary>
	/// The HUD and FSM update on every frame once a table is set; AI and buffs run only in battle
	/// mode while alive, so buffs stop ticking on death.
	/// </summary>
	public virtual void Update()
	{
		if (m_Table == null)
			return;

		if (GameMgr.IsGameMode() && IsWorkerCreature() == false)
			UpdateHUD();

		UpdateFSM();

		if( Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) == false || IsDie() )
			return;

		// 현재는 HP Update는 없다.
		UpdateAI();

		// skill buff update
		UpdateBuff();
	}

	public virtual void OnEnable()
	{
	}

	/// <summary>
	/// Hides the HP bar, recycles effects and stops coroutines, ending any pending DieCast casts.
	/// </summary>
	public virtual void OnDisable()
	{
		if (m_HP_Bar)
			UtilGameObject.SetActive(m_HP_Bar, false);

		if ( m_EffectObject!= null )
			m_EffectObject.AllRecycle();

		RecycleAllEffect();
		StopAllCoroutines();
	}

	public virtual void RecycleAllEffect()
	{
		EffectMgr.RecycleEffect( ref m_CastEffectLoad );
		EffectMgr.RecycleEffect( ref m_HitEffectLoad );
	}

	/// <summary>
	/// Cancels any cast timer and cast effect, clears buffs (which may arm revival), forgets bullet
	/// hits and recycles effect objects.
	/// </summary>
	public virtual void Reset( ResetKind resetKind )
	{
		if( m_CastSkillTimer != null )
			m_CastSkillTimer.m_fAffectTime = 0.0f;

		EffectMgr.RecycleEffect( ref m_CastEffectLoad );

		m_vSkillMovePos = Vector3.zero;
		ClearBuff();

		m_BulletAttackObjectMap.Clear();

		if( m_EffectObject != null )
			m_EffectObject.AllRecycle();
	}

	/// <summary>
	/// Index into m_SimpleTimer; Max sizes the array.
	/// </summary>
	private enum Timer : int
	{
		AI = 0,
		Max
	}


	// Create, Delete //////////////////////////////////////////
	public virtual bool LoadComplete( ObjectInfo info, TableObjectData table, bool bNew )
	{
		// Fails on missing info, table or local player. Order matters: transform, info and table
		// must be set before InitBaseInfo, which reads m_Table and m_Transform. Shape scale
		// multiplies the current local scale, and edge slots are built only for gridded objects.
		if( null == info || null == table || null == GameMgr.PcOwn )
			return false;

		m_Transform = transform;
		m_Info = info;
		// Compares the master ID with the local player number to set the side.
		m_Own = info._MasterID == GameMgr.PcOwn.PcNo;
		// Outside game mode the FSM starts suspended.
		m_bSuspendedFSMUpdate = !GameMgr.IsGameMode();

		// get table
		m_Table = table;
		// Lv에 따른 Stat처리.
		if( !InitBaseInfo( info._Lv ) )
			return false;

		m_bSendGatherBegin = false;

		// Position
		m_Transform.localPosition = Vector3.zero;
		// Scale, Change
		m_Transform.localScale = new Vector3( m_Transform.localScale.x * m_TableShapeData.Scale,
											  m_Transform.localScale.y * m_TableShapeData.Scale,
											  m_Transform.localScale.z * m_TableShapeData.Scale );

		// Hp Bar, Name
		m_fInverseScale = ( m_TableShapeData.Scale > 0.0f ) ? 1 / m_TableShapeData.Scale : 1.0f;

		// Adds the collider and effect object when missing.
		m_Collider = UtilGameObject.GetComponentForce<BoxCollider>( gameObject );
		m_EffectObject = UtilGameObject.GetComponentForce<EffectObject>( gameObject );

		if ( m_Table.GridX > 0 )
			CalculateEdgePos();

		// Circle slots are built for every object.
		CalculateCirclePos();

		return true;
	}

	/// <summary>
	/// Loads level data and resets combat state. The stat row key is TID + max(Lv, 1), so TID 20000
	/// at level 0 or 1 uses 20001; the next level uses key + 1. Returns false without a stat or
	/// shape row.
	/// </summary>
	public virtual bool InitBaseInfo( byte Lv )
	{
		m_Info._Lv = Lv;
		// Level 0 uses level 1 stats and skills, while m_Info keeps 0.
		byte Lvt = (byte)Mathf.Max( (int)Lv, 1 );
		uint dwKey = m_Table.TID + Lvt;

		// 레벨별 스탯정보
		m_TableLvStat = GameMgr.TableObjectLvStat.Get( dwKey );
		if( null == m_TableLvStat )
			return false;

		// Load Shape
		m_TableShapeData = GameMgr.TableShape.Get( m_TableLvStat.ShapeTID );
		if( null == m_TableShapeData )
			return false;

		// May be null at the top level, which IsUserMaxLv reports.
		m_TableNextLvStat = GameMgr.TableObjectLvStat.Get( dwKey + 1 );
	
		SkillMgr.GetSkillTable( m_Table.AttackSkillTID, Lvt, ref m_TableSkill, ref m_TableSkillValue );
		if( m_TableSkill != null )
		{
			// The bullet fire node is looked up by name under this object's transform.
			m_TableBullet = GameMgr.TableBullet.Get( m_TableSkillValue.BulletTID );
			if( m_TableBullet != null )
			{
				m_BulletFireNode = UtilGameObject.FindChildByName( m_Transform, m_TableBullet.FireNodeName );
			}
		}
		else
		{
			// Without an attack skill an empty skill row is used, so later reads are not null.
			m_TableSkill = new TableSkillData();
		}

		m_StatPoint.Clear();
		m_StatPoint.SetBasePoint( m_TableLvStat );
		// Player, global and guild buffs are added only in battle mode.
		if( Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) )
		{
			m_StatPoint.SetPcBuffPoint( m_Own, IsCreature() );
			m_StatPoint.SetGlobalBuffPoint( m_Own );
			m_StatPoint.SetGuildBuffPoint( m_Own );
		}

		// Objects without an AI row use entry 0 and keep their current rule list.
		m_TableObjectAI = GameMgr.TableObjectAI.Get( m_Table.TID );
		if( m_TableObjectAI == null )
		{
			m_TableObjectAI = GameMgr.TableObjectAI.Get( 0 );
		}
		else
		{
			LoadAIData();
		}

		// Every load starts at full HP with all modifiers cleared below.
		m_nHP = m_StatPoint.GetMaxHP();
		m_fHpPer = 1.0f;
		m_fShowHPTime = 0.0f;
		m_bShowHPBar = false;
		m_UseSkillTID = 0;
		m_bSkillHit = false;

		m_bLoopAnimation = false;
		m_fCurAniLength = 0.0f;
		m_fReflectionPer = 0.0f;
		m_fDamageReductionPer = 0.0f;
		m_fWideDamageReductionPer = 0.0f;
		m_fSingleDamageReductionPer = 0.0f;
		m_fDamageIncreasePer = 0.0f;
		m_fAniDamagePer = 0.0f;
		m_fBulletDamagePer = 0.0f;
		m_nDodgePer = 0;
		m_fBloodSucking = 0.0f;
		m_nProtectionHP = 0;
		m_bReserveProtection = false;
		m_nHpChainGroupIndex = 0;
		m_nSoulAbsorbCount = 0;
		m_fSoulAbsorbDamage = 0.0f;
		m_fBulletAddDamage = 0.0f;
		m_nMissProbabilityPer = 0;
		m_fUndeadSummonHpPer = 0.0f;
		m_bRevival = false;
		m_fRevivalHpPer = 0.0f;
		m_bCalledSetDeadFunc = false;
		m_bContinueAttack = false;
		m_ContinueBullet = null;
		m_bSecondBullet = false;
		m_bUseDiePassive = false;

		m_bSummon = false;
		m_bRevivalObject = false;
		m_bBattleStartSkillUse = false;

		return true;
	}

	public void InitBuffInfo()
	{
	}

	protected virtual void UpdateHUD()
	{
	}

	protected virtual bool IsUpdateHUDPos()
	{
		return m_bNeedHUDUpdate || m_bShowHPBar;
	}

	/// <summary>
	/// Projects the feet and a point m_Table.Height above them to screen space, then scales both by
	/// the UI anchor ratios; skipped when no game procedure exists.
	/// </summary>
	protected void CalculateHUDTransform()
	{
		if (GameMgr.ProcGame == null)
			return;

		float fHUDScale = GameMgr.ProcGame.m_fHUDScale;

		// set target to screen
		m_HUDScale.Set(fHUDScale, fHUDScale, fHUDScale);

		float fHUDMenuScale = GameMgr.ProcGame.m_fHUDMenuScale;
		m_HUDMenuScale.Set(fHUDMenuScale, fHUDMenuScale, fHUDMenuScale);

		Vector3 vWorldPosition = m_Transform.localPosition;
		m_HUDBottom = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(vWorldPosition);

		vWorldPosition.y += m_Table.Height;

		m_HUDTop = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(vWorldPosition);

		float fScreenWidthRatio = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;
		float fScreenHeightRatio = GameMgr.UI.m_AnchorScript.m_fScreenHeightRatio;

		m_HUDTop.x *= fScreenWidthRatio;
		m_HUDTop.y *= fScreenHeightRatio;

		m_HUDBottom.x *= fScreenWidthRatio;
		m_HUDBottom.y *= fScreenHeightRatio;
	}

	public void SetHUDTransform(Transform tr, float position, bool menuStyle = false, bool top = true, float relativePos = 0.0f)

	{
		// Menu-style elements use the menu scale clamped to the positive HUDScaleMin and
		// HUDScaleMax settings; others use the plain HUD scale.
		if (menuStyle == true)
		{
			tr.localScale = m_HUDMenuScale;
			if( GameMgr.GameSetting.HUDScaleMin > tr.localScale.x && GameMgr.GameSetting.HUDScaleMin > 0 )
			{
				tr.localScale = new Vector3(GameMgr.GameSetting.HUDScaleMin, GameMgr.GameSetting.HUDScaleMin, GameMgr.GameSetting.HUDScaleMin);
			}
			else if( GameMgr.GameSetting.HUDScaleMax < tr.localScale.x && GameMgr.GameSetting.HUDScaleMax > 0 )
			{
				tr.localScale = new Vector3(GameMgr.GameSetting.HUDScaleMax, GameMgr.GameSetting.HUDScaleMax, GameMgr.GameSetting.HUDScaleMax);
			}
		}
		else
			tr.localScale = m_HUDScale;

		Vector3 v = new Vector3(
				m_HUDTop.x,
				(top == true) ? m_HUDTop.y : m_HUDBottom.y);
		// The offset is scaled by the menu scale even for non-menu elements.
		v.y += position * m_HUDMenuScale.y + relativePos;
		v.z = 0.0f;

		// Subtracting half the screen moves from screen coordinates to a centre origin.
		tr.localPosition = v - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;
	}

	public virtual void SetPos( Vector3 kPos )
	{
		m_Transform.localPosition	= kPos;
	}

	public Vector3 GetPos()
	{
		return m_Transform.localPosition;
	}

	public void SetActive( bool active )
	{
		UtilGameObject.SetActive( gameObject, active );
	}

	/// <summary>
	/// Half the object's height above its base.
	/// </summary>
	public Vector3 GetTargetPos()
	{
		return m_Transform.localPosition + new Vector3( 0.0f, m_Table.Height*0.5f, 0.0f );
	}

	public float GetWidth()
	{
		return m_Table.Width;	
	}

	public virtual void Select()
	{
		m_bSelected = true;
	}

	public virtual void UnSelect()
	{
		m_bSelected = false;
	}

	// Sound Helper
	public virtual void GetSoundName( string type, ref string soundName, ref float volume, ref float delay )
	{
	}

	/// <summary>
	/// Plays only when GetSoundName yields a name; the base GetSoundName leaves it empty.
	/// </summary>
	public void PlayObjectSound( string type )
	{
		string soundName = string.Empty;
		float fVolume = 1f;
		float fDelay = 0f;
		GetSoundName( type, ref soundName, ref fVolume, ref fDelay );
		if( string.IsNullOrEmpty(soundName) == false )
		{
			SoundMgr.Type soundType = (m_Table.Type == (byte)ObjectType.Creature) ? SoundMgr.Type.Creature : SoundMgr.Type.Structure;
			GameMgr.Sound.PlaySound2D( soundType, soundName, fVolume );
		}
	}

	/// <summary>
	/// Empty when no table row is found for this object.
	/// </summary>
	public string GetUIName()
	{
		TableObjectData tableObjectData = GameMgr.Table.GetObjectData( m_Info );
		if( null == tableObjectData )
			return string.Empty;

		return UIMgr.GetString( tableObjectData.Name );
	}

	// Edge
	protected void CalculateEdgePos()
	{
		// Builds edge slots in four runs of GridX: top left to right, right top to bottom, bottom
		// right to left, left bottom to top. m_vBigPos sits one cell further out, and m_nDegree is
		// the slot's bearing from +Z, turned into 0–360 by side.
		float fGridCellSize = GameMgr.GameSetting.GridCellSize;
		m_fScaledGridX = (float)(m_Table.GridX) * fGridCellSize;
		m_fScaledGridZ = (float)(m_Table.GridZ) * fGridCellSize;
		float fHalfX = m_fScaledGridX * 0.5f;
		float fHalfZ = m_fScaledGridZ * 0.5f;

		// 윗면. +Z
		for ( int i = 0; i < m_Table.GridX; ++i )
		{
			ObjectEdgePosInfo info = new ObjectEdgePosInfo();
			info.m_vPos = new Vector3( -fHalfX + i * fGridCellSize, 0.0f, fHalfZ );
			info.m_vBigPos = info.m_vPos + new Vector3( 0.0f, 0.0f, fGridCellSize );
			// 각도 구하기
			info.m_nDegree = (int)(MathUtility.Safe_Acos( Vector3.Dot( info.m_vPos.normalized, Vector3.forward ) ) * MathUtility.Rad2Deg );
			// With GridX 2 and cell 1, slot 0 at (−1, 0, 1) has acos 45°, stored as 315.
			if( i <= m_Table.GridX / 2 )
				info.m_nDegree = 360 - info.m_nDegree;

			m_kEdgeInfoList.Add( info );
		}

		// 오른쪽. +X
		for ( int i = 0; i < m_Table.GridX; ++i )
		{
			ObjectEdgePosInfo info = new ObjectEdgePosInfo();
			info.m_vPos = new Vector3( fHalfX, 0.0f, fHalfZ - i * fGridCellSize );
			info.m_vBigPos = info.m_vPos + new Vector3( fGridCellSize, 0.0f, 0.0f );
			info.m_nDegree = (int)(MathUtility.Safe_Acos( Vector3.Dot( info.m_vPos.normalized, Vector3.forward ) ) * MathUtility.Rad2Deg );
			m_kEdgeInfoList.Add( info );
		}

		// 아랫면 -Z
		for ( int i = 0; i < m_Table.GridX; ++i )
		{
			ObjectEdgePosInfo info = new ObjectEdgePosInfo();
			info.m_vPos = new Vector3( fHalfX - i * fGridCellSize, 0.0f, -fHalfZ );
			info.m_vBigPos = info.m_vPos + new Vector3( 0.0f, 0.0f, -fGridCellSize );
			info.m_nDegree = (int)(MathUtility.Safe_Acos( Vector3.Dot( info.m_vPos.normalized, Vector3.forward ) ) * MathUtility.Rad2Deg );
			if( i > m_Table.GridX / 2 )
				info.m_nDegree = 360 - info.m_nDegree;

			m_kEdgeInfoList.Add( info );
		}

		// 왼쪽 -X
		for ( int i = 0; i < m_Table.GridX; ++i )
		{
			ObjectEdgePosInfo info = new ObjectEdgePosInfo();
			info.m_vPos = new Vector3( -fHalfX, 0.0f, -fHalfZ + i * fGridCellSize );
			info.m_vBigPos = info.m_vPos + new Vector3( -fGridCellSize, 0.0f, 0.0f );
			info.m_nDegree = 360 - (int)(MathUtility.Safe_Acos( Vector3.Dot( info.m_vPos.normalized, Vector3.forward ) ) * MathUtility.Rad2Deg );
			m_kEdgeInfoList.Add( info );
		}

		for( int i = 0; i < m_kEdgeInfoList.Count; ++i )
		{
			// Big objects may use only every other slot, starting with index 0.
			m_kEdgeInfoList[i].m_bEnableEdge[(int)EnablePosCheckType.BigObject] = ( i % 2 == 0 );
		}
	}

	// Circle
	protected void CalculateCirclePos()
	{
		// 71 directions at 5° steps from 0° to 350°, rotated about Y from forward.
		int nCount = 71;
		for( int i = 0; i < nCount; ++i )
		{
			ObjectCirclePosInfo info = new ObjectCirclePosInfo();
			info.m_nDegree = 5 * i;
			info.m_vDir = Quaternion.AngleAxis( (float)info.m_nDegree, Vector3.up ) * Vector3.forward;
			info.m_vDir.Normalize();
			m_kCircleInfoList.Add( info );
		}
	}

	/// <summary>
	/// Corners are the first slot of each side, at indices 0, GridX, 2·GridX and 3·GridX, as world
	/// x and z. An empty edge list shows an error box and returns four zero points.
	/// </summary>
	public Vector2[] GetRectanglePos()
	{
		Vector2[] vRectanglePos = new Vector2[4];

		if( m_kEdgeInfoList.Count == 0 )
		{
			GameMgr.Message.SimpleMsgBox("Error", "m_kEdgeInfoList.Count == 0 in ObjectBase.GetRectanglePos()");
			return vRectanglePos;
		}

		for( int i = 0; i < 4; ++i )
		{
			vRectanglePos[i].x = m_Transform.localPosition.x + m_kEdgeInfoList[i*m_Table.GridX].m_vPos.x;
			vRectanglePos[i].y = m_Transform.localPosition.z + m_kEdgeInfoList[i*m_Table.GridX].m_vPos.z; 
		}

		return vRectanglePos;
	}

	/// <summary>
	/// Battle mode draws from the battle random source; otherwise Unity's int Random.Range, whose
	/// upper bound is excluded, picks one of the 4·GridX slots. An empty list returns the object's
	/// position.
	/// </summary>
	public Vector3 GetRandEdgePos( bool onlyEdgePos = false )
	{
		if( m_kEdgeInfoList.Count == 0 )
		{
			return m_Transform.localPosition;
		}

		int nIdx = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) ? GameMgr.Battle.m_BattleRandom.GetRangeRand(m_Table.GridX*4) : UnityEngine.Random.Range( 0, m_Table.GridX*4 );
		if( onlyEdgePos )
			return m_kEdgeInfoList[nIdx].m_vPos;

		return m_kEdgeInfoList[nIdx].m_vPos + m_Transform.localPosition;
	}

	/// <summary>
	/// Out-of-range indices return Vector3.zero, not the object's position.
	/// </summary>
	public Vector3 GetEdgePos( int edgeIdx, bool onlyEdgePos = false )
	{
		if( m_kEdgeInfoList.Count == 0 )
			return m_Transform.localPosition;

		if( m_Table.GridX*4 <= edgeIdx )
			return Vector3.zero;

		if( onlyEdgePos )
			return m_kEdgeInfoList[edgeIdx].m_vPos;

		return m_kEdgeInfoList[edgeIdx].m_vPos + m_Transform.localPosition;
	}

	/// <summary>
	/// Finds a free spot for an attacker near this object. Ranged attackers, or any attacker of a
	/// creature, get a circle slot at a capped distance; others claim an edge slot on this
	/// structure. The same attacker instance gets its slot back on later calls until
	/// ResetEnableEdgeInfo.
	/// </summary>
	public Vector3 GetNearEmptyPos(ObjectBase kObjectBase)
	{
		Vector3 vDiffPos = kObjectBase.m_Transform.localPosition - m_Transform.localPosition;
		Vector3 vDirection = vDiffPos;
		vDirection.Normalize();
		// Bearing of the attacker clockwise from +Z: an attacker at +X gives 90°, one at −X has a
		// positive cross y and gives 270°.
		float fDegree = (float)(MathUtility.Safe_Acos( Vector3.Dot( vDirection, Vector3.forward ) ) * MathUtility.Rad2Deg );
		if( Vector3.Cross(vDirection, Vector3.forward).y > 0.0f )
			fDegree = 360.0f - fDegree;

		float fAttackerWidth = kObjectBase.GetWidth();
		if( kObjectBase.IsRangeCreature() || IsCreature() )
		{
			Vector3 vCenterDis = Vector3.zero;
			// Half the scaled grid width minus 1, added to max range when the attacker is out of
			// range: range 5 and grid width 4 give distance 6.
			float fLimitValue = (m_fScaledGridX*0.5f) - 1;
			float fDis = vDiffPos.magnitude;
			if( fDis > kObjectBase.m_StatPoint.GetMaxRange() )
				fDis = kObjectBase.m_StatPoint.GetMaxRange() + fLimitValue;

			int nFinalSize = 1;
			// Size class by attacker width: up to 1 is 1, under 2 is 2, otherwise 3.
			if( fAttackerWidth > 1f )
				nFinalSize = (fAttackerWidth < 2f) ? 2 : 3;

			int nDegreeCountPerLoop = 18;
			// 18 candidates per ring for size 1, 9 for size 2, 6 for size 3.
			nDegreeCountPerLoop = nDegreeCountPerLoop / nFinalSize;

			// Bearing 93° gives index 19; size 2 snaps it down to 18 so larger attackers use
			// aligned slots.
			int nArrayDegreeIdx = (int)Mathf.Round(fDegree / 5.0f);
			if( nFinalSize > 1 )
			{
				int nMod = nArrayDegreeIdx % nFinalSize;
				nArrayDegreeIdx -= nMod;
			}

			// Up to five rings; on ring n a slot accepts another attacker of the same TID only if
			// fewer than n+1 have used it.
			for( int nLoopCount = 0; nLoopCount < 5; ++nLoopCount )
			{
				for( int nIdx = 0; nIdx < nDegreeCountPerLoop; ++nIdx )
				{
					// Offsets go 0, +1, −1, +2, −2 …, scanning alternately either side of the
					// bearing, scaled by the size class.
					int nDir = ((nIdx+1) / 2);
					if( nIdx % 2 == 0 )
						nDir = -nDir;

					int nChecKDegreeIdx = nArrayDegreeIdx + (nDir*nFinalSize);
					// Wraps around the 71 slots.
					if( nChecKDegreeIdx >= m_kCircleInfoList.Count )
						nChecKDegreeIdx = nChecKDegreeIdx%m_kCircleInfoList.Count;
					else if( nChecKDegreeIdx < 0 )
						nChecKDegreeIdx = m_kCircleInfoList.Count + nChecKDegreeIdx;

					if( m_kCircleInfoList[nChecKDegreeIdx].m_ObjectIDMap.ContainsKey(kObjectBase.m_Table.TID) )
					{
						// The same attacker instance gets its earlier slot back.
						if( m_kCircleInfoList[nChecKDegreeIdx].m_ObjectIDMap[kObjectBase.m_Table.TID] == kObjectBase.m_Info._ID )
						{
							return m_kCircleInfoList[nChecKDegreeIdx].m_vDir*fDis + m_Transform.localPosition;
						}
						else
						{
							// Past the first ring a shared slot is offset by s_LinePosDelta
							// rotated to the slot's angle and scaled by ring and size class.
							if( m_kCircleInfoList[nChecKDegreeIdx].m_CountMap[kObjectBase.m_Table.TID] > nLoopCount )
								continue;
							else
							{
								m_kCircleInfoList[nChecKDegreeIdx].m_CountMap[kObjectBase.m_Table.TID]++;
								if( nLoopCount > 0 )
								{
									vCenterDis = Quaternion.AngleAxis( m_kCircleInfoList[nChecKDegreeIdx].m_nDegree, Vector3.up ) * GlobalValue.s_LinePosDelta * (float)nLoopCount * (float)nFinalSize;
								}

								m_kCircleInfoList[nChecKDegreeIdx].m_ObjectIDMap[kObjectBase.m_Table.TID] = kObjectBase.m_Info._ID;
								return m_kCircleInfoList[nChecKDegreeIdx].m_vDir*fDis + m_Transform.localPosition + vCenterDis;
							}
						}
					}
					else
					{
						// The first attacker of a TID at a slot takes it with a count of 1.
						m_kCircleInfoList[nChecKDegreeIdx].m_ObjectIDMap.Add( kObjectBase.m_Table.TID, kObjectBase.m_Info._ID );
						m_kCircleInfoList[nChecKDegreeIdx].m_CountMap.Add( kObjectBase.m_Table.TID, 1 );
						return m_kCircleInfoList[nChecKDegreeIdx].m_vDir*fDis + m_Transform.localPosition;
					}
				}
			}

			// After all rings the bearing slot is returned without being claimed.
			if( nArrayDegreeIdx >= m_kCircleInfoList.Count )
				nArrayDegreeIdx = nArrayDegreeIdx%m_kCircleInfoList.Count;
			else if( nArrayDegreeIdx < 0 )
				nArrayDegreeIdx = m_kCircleInfoList.Count + nArrayDegreeIdx;

			return m_kCircleInfoList[nArrayDegreeIdx].m_vDir*fDis + m_Transform.localPosition;
		}
		else
		{
			// Degrees per slot: GridX 3 gives 12 slots of 30°. The start index adds round(GridX /
			// 2), so bearing 90° gives 3 + 2 = 5.
			float fTerm = 360.0f / m_kEdgeInfoList.Count;
			int nDegreeadFirstIdx = (int)Mathf.Round(fDegree / fTerm) + (int)Mathf.Round(m_Table.GridX*0.5f);

			int nArrayPosType = 1;
			// Heroes always use the big-slot array; others use the small one when narrower than 2.
			if( kObjectBase.IsHeroCreature() == false )
				nArrayPosType = (fAttackerWidth < 2f) ? 0 : 1;

			for( int i = 0; i < m_kEdgeInfoList.Count; ++i )
			{
				int nDir = ((i+1) / 2);
				if( i % 2 == 0 )
					nDir = -nDir;
				int nChecKDegreeIdx = nDegreeadFirstIdx + nDir;
				if( nChecKDegreeIdx >= m_kEdgeInfoList.Count )
					nChecKDegreeIdx = nChecKDegreeIdx % m_kEdgeInfoList.Count;
				else if( nChecKDegreeIdx < 0 )
					nChecKDegreeIdx = m_kEdgeInfoList.Count + nChecKDegreeIdx;

				// The position depends only on width: under 2 uses the edge point, otherwise the
				// point one cell out.
				Vector3 vPos = (fAttackerWidth < 2) ? m_kEdgeInfoList[nChecKDegreeIdx].m_vPos : m_kEdgeInfoList[nChecKDegreeIdx].m_vBigPos;
				if( m_kEdgeInfoList[nChecKDegreeIdx].m_ObjectID[nArrayPosType] == kObjectBase.m_Info._ID )
				{
					return vPos + m_Transform.localPosition;
				}
				else
				{
					// A taken or big-disabled slot is skipped; a free one is claimed for this
					// attacker.
					if( m_kEdgeInfoList[nChecKDegreeIdx].m_bEnableEdge[nArrayPosType] == false )
						continue;

					m_kEdgeInfoList[nChecKDegreeIdx].m_bEnableEdge[nArrayPosType] = false;
					m_kEdgeInfoList[nChecKDegreeIdx].m_ObjectID[nArrayPosType] = kObjectBase.m_Info._ID;
					return vPos + m_Transform.localPosition;
				}
			}
		}

		// Reached when no edge slot is free; a random edge point is returned without a claim.
		return GetRandEdgePos(false);
	}

	/// <summary>
	/// Frees every edge and circle claim and restores the alternating big-object pattern.
	/// </summary>
	public void ResetEnableEdgeInfo()
	{
		for( int i = 0; i < m_kEdgeInfoList.Count; ++i )
		{
			for( int j = 0; j < (int)EnablePosCheckType.Max; ++j )
			{
				m_kEdgeInfoList[i].m_ObjectID[j] = 0;
				m_kEdgeInfoList[i].m_bEnableEdge[j] = true;
			}
		}

		for( int i = 0; i < m_kEdgeInfoList.Count; ++i )
		{
			m_kEdgeInfoList[i].m_bEnableEdge[(int)EnablePosCheckType.BigObject] = ( i % 2 == 0 );
		}

		for( int i = 0; i < m_kCircleInfoList.Count; ++i )
		{
			m_kCircleInfoList[i].m_ObjectIDMap.Clear();
			m_kCircleInfoList[i].m_CountMap.Clear();
		}
	}

	/// <summary>
	/// Takes the x and z that MathUtil.ClosestIntersection gives for the line from this object's
	/// centre to targetPos with m_fScaledGridX, keeping targetPos.y.
	/// </summary>
	public Vector3 GetNearPos( Vector3 targetPos )
	{
		Vector2 p0 = new Vector2( m_Transform.localPosition.x, m_Transform.localPosition.z );
		Vector2 p1 = new Vector2( targetPos.x, targetPos.z );
		Vector2 v = MathUtil.ClosestIntersection( m_Transform.localPosition.x,
												  m_Transform.localPosition.z,
												  m_fScaledGridX, 
												  p0,
												  p1 );

		return new Vector3( v.x,
							targetPos.y,
							v.y);
	}

	/// <summary>
	/// One edge slot; both arrays are indexed by EnablePosCheckType, and an ObjectID of 0 means
	/// unclaimed.
	/// </summary>
	public class ObjectEdgePosInfo
	{
		/// <summary>
		/// Bearing of the slot from +Z, 0–360.
		/// </summary>
		public int m_nDegree;
		public Vector3 m_vPos;
		/// <summary>
		/// The slot point moved one grid cell outward, used for attackers of width 2 or more.
		/// </summary>
		public Vector3 m_vBigPos;
		public ushort[] m_ObjectID = new ushort[(int)ObjectBase.EnablePosCheckType.Max];
		public bool[] m_bEnableEdge = new bool[(int)ObjectBase.EnablePosCheckType.Max];

		public ObjectEdgePosInfo()
		{
			for( int i = 0; i < (int)ObjectBase.EnablePosCheckType.Max; ++i )
			{
				m_ObjectID[i] = 0;
				m_bEnableEdge[i] = true;
			}

			m_nDegree = 0;
			m_vPos = Vector3.zero;
			m_vBigPos = Vector3.zero;
		}
	}

	/// <summary>
	/// Selects the small or big slot array on an edge slot.
	/// </summary>
	public enum EnablePosCheckType
	{
		SmallObject = 0,
		BigObject,
		Max
	}

	/// <summary>
	/// One circle direction, with per-TID claim records used by GetNearEmptyPos.
	/// </summary>
	public class ObjectCirclePosInfo
	{
		public int m_nDegree;
		public Vector3 m_vDir;
		public Dictionary<uint, ushort> m_ObjectIDMap = new Dictionary<uint, ushort>();	// targetTID, lastUsedInstID
		public Dictionary<uint, byte> m_CountMap = new Dictionary<uint, byte>();		// targetTID, useCount

		public ObjectCirclePosInfo()
		{
			m_nDegree = 0;
			m_vDir = Vector3.zero;
		}
	}

	/// <summary>
	/// Does nothing when no ObjectColor component is set.
	/// </summary>
	public virtual void SetAlpha( float alpha )
	{
		if( !m_ObjectColor )
			return;
		m_ObjectColor.SetAlpha( alpha, false );
	}

	/// <summary>
	/// Passed to Reset; SetDead uses Dead.
	/// </summary>
	public enum ResetKind
	{
		Dead = 0,
		BattleStart,
		BattleEnd,
		Max
	}

	/// <summary>
	/// Structures keep their HP bar colour.
	/// </summary>
	public void SetHPBarColor( Color color )
	{
		if( IsStructure() )
			return;

		if( m_Sprite_HP_Bar )
			m_Sprite_HP_Bar.color = color;
	}

	/// <summary>
	/// No-op here; derived types can adjust vPos in place.
	/// </summary>
	public virtual void DecideTargetPosition( ref Vector3 vPos )
	{
	}

	/// <summary>
	/// No-op here; derived types can adjust the look-at point in place.
	/// </summary>
	public virtual void DecideLookAt( ref Vector3 vPos )
	{
	}

	/// <summary>
	/// No-op here; derived types can react to shield hits.
	/// </summary>
	public virtual void AddShieldHitInfo( Vector3 impactPosition, float maxIntensity, float radius, float maxLifeTime, float speed )
	{
	}
}
