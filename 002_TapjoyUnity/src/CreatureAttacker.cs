/*
 * A battle creature that builds its state machine, moves to its spawn point and loads a passive
 * skill when it is loaded. It then turns skill use into bullets or direct hits. UseSkill stores
 * the target and position, then either enters the FSM skill state or processes the skill at once.
 * ProcessBasicSkill and ProcessSkill choose between spawning bullets through GameMgr.Effect and
 * applying a hit through GameMgr.Skill, depending on whether a bullet table exists and on the
 * skill Kind. Kind 1301 fires a fan of piercing bullets through ProcessPierceArrowBullet. The soul
 * absorb count picks stronger bullet entries from the passive skill's bullet TID.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureAttacker : CreatureBase
{
	public TableSkillData m_AttackerPassive;

	public TableSkillValueData m_AttackerPassiveValue;

	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		base.LoadComplete(info, table, bNew);
		// Battle states are built only for objects that are not 3D UI objects and that have an
		// animator.
		if (!m_b3DUIObject && (bool)m_Animator)
		{
			FSMBattleIdle fSMBattleIdle = new FSMBattleIdle(this);
			fSMBattleIdle.AddTransition(3, 3);
			fSMBattleIdle.AddTransition(6, 8);
			fSMBattleIdle.AddTransition(4, 4);
			fSMBattleIdle.AddTransition(5, 5);
			fSMBattleIdle.AddTransition(2, 2);
			m_FSMSystem.AddState(fSMBattleIdle);
			FSMBattleFollow fSMBattleFollow = new FSMBattleFollow(this);
			fSMBattleFollow.AddTransition(1, 1);
			fSMBattleFollow.AddTransition(4, 4);
			fSMBattleFollow.AddTransition(6, 8);
			fSMBattleFollow.AddTransition(5, 5);
			m_FSMSystem.AddState(fSMBattleFollow);
			FSMBattleAttack fSMBattleAttack = new FSMBattleAttack(this);
			fSMBattleAttack.AddTransition(1, 1);
			fSMBattleAttack.AddTransition(6, 8);
			fSMBattleAttack.AddTransition(3, 3);
			fSMBattleAttack.AddTransition(5, 5);
			m_FSMSystem.AddState(fSMBattleAttack);
			FSMBattleSkill fSMBattleSkill = new FSMBattleSkill(this);
			fSMBattleSkill.AddTransition(1, 1);
			fSMBattleSkill.AddTransition(3, 3);
			fSMBattleSkill.AddTransition(6, 8);
			fSMBattleSkill.AddTransition(4, 4);
			m_FSMSystem.AddState(fSMBattleSkill);
			// The die state accepts only transitions 1 and 3, and guild army movement accepts only
			// 1.
			FSMBattleDie fSMBattleDie = new FSMBattleDie(this);
			fSMBattleDie.AddTransition(1, 1);
			fSMBattleDie.AddTransition(3, 3);
			m_FSMSystem.AddState(fSMBattleDie);
			FSMGuildArmyMove fSMGuildArmyMove = new FSMGuildArmyMove(this);
			fSMGuildArmyMove.AddTransition(1, 1);
			m_FSMSystem.AddState(fSMGuildArmyMove);
		}
		// SetPos runs for every object, including UI ones without states.
		SetPos(m_vMovePos);
		// The passive comes from the first listed skill at the creature's level; with no skills,
		// both passive fields stay as they were.
		if (m_Table.SkillTID.Count > 0)
		{
			SkillMgr.GetSkillTable(m_Table.SkillTID[0], m_CreatureInfo._Lv, ref m_AttackerPassive, ref m_AttackerPassiveValue);
		}
		return true;
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		if ((bool)m_HP_Bar)
		{
			m_HP_Bar.SetActive(false);
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void Update()
	{
		base.Update();
	}

	public override void UseSkill(SkillParam param)
	{
		// Requests are ignored while the FSM is in state 5, the state requested below for skills
		// that have an animation.
		if (m_FSMSystem.CurrentStateID == 5)
		{
			return;
		}
		base.UseSkill(param);
		PlayObjectSound("Skill");
		// Stored so ProcessSkill can read the target and position later when the animated skill
		// state fires.
		m_UseSkillTID = param.m_SkillData.TID;
		m_SkillUseTarget = param.m_Target;
		m_SkillUsePos = param.m_UsePos;
		if (param.m_SkillData.AniID != 0)
		{
			m_FSMSystem.PerformTransition(5);
		}
		else
		{
			ProcessSkill(param.m_SkillData, param.m_SkillValueData);
		}
		UsedAISkill();
	}

	public override void ProcessBasicSkill()
	{
		base.ProcessBasicSkill();
		PlayObjectSound("Fire");
		TableBulletData tableBulletData = m_TableBullet;
		if (tableBulletData != null)
		{
			// The level is the offset between the value TID and the skill TID, e.g. 1005 - 1000
			// gives 5, used for the child skill lookup.
			byte b = (byte)(m_TableSkillValue.TID - m_TableSkill.TID);
			// 1–4 souls use the passive BulletTID, 5–9 use +1, and 10 or more use +2.
			if (m_nSoulAbsorbCount > 0)
			{
				int num = 0;
				if (m_nSoulAbsorbCount >= 10)
				{
					num = 2;
				}
				else if (m_nSoulAbsorbCount >= 5)
				{
					num = 1;
				}
				tableBulletData = GameMgr.TableBullet.Get((uint)((long)m_AttackerPassiveValue.BulletTID + num));
			}
			Vector3 vector = ((!(m_AttackGoTarget != null)) ? Vector3.zero : m_AttackGoTarget.GetTargetPos());
			if (m_TableSkill.Kind == 1301)
			{
				// The direction runs from this creature's target point to the enemy, flattened and
				// normalized, and true makes each bullet update m_SkillUsePos.
				Vector3 vector2 = vector - GetTargetPos();
				vector2.y = 0f;
				vector2.Normalize();
				ProcessPierceArrowBullet(tableBulletData, vector2, m_TableSkill, m_TableSkillValue, true);
			}
			else if (m_TableSkill.Kind == 1302)
			{
				// The aim point lies half the distance beyond the target, e.g. self at origin and
				// target at (10,0,0) gives (15,0,0), plus a random polar offset scaled to that
				// half distance.
				Vector3 vector3 = (vector - m_Transform.localPosition) * 0.5f;
				vector3.y = 0f;
				float degreeRand = GameMgr.Battle.m_BattleRandom.GetDegreeRand() * Mathf.Deg2Rad;
				float hitRangeRand = GameMgr.Battle.m_BattleRandom.GetHitRangeRand(vector3.magnitude);
				vector.x += vector3.x + Mathf.Cos(degreeRand) * hitRangeRand;
				vector.z += vector3.z + Mathf.Sin(degreeRand) * hitRangeRand;
				StartCoroutine(GameMgr.Effect.AddSkillBullet(tableBulletData, this, vector, m_TableSkill, m_TableSkillValue));
			}
			else if (m_TableSkill.Kind == 1307)
			{
				// Targets come from a cone of 1.2 × max range and the hit angle, capped at
				// MaxCount; each gets a bullet carrying only the child skill, not the main one.
				List<ObjectBase> objectList = GameMgr.Pc.FindObjectCone(this, m_Transform.localPosition, m_StatPoint.GetMaxRange() * 1.2f, m_TableSkillValue.HitAngle, 0f, m_TableSkill, m_TableSkillValue.MaxCount);
				TableSkillData tblSkillData = null;
				TableSkillValueData tblSkillValueData = null;
				if (m_TableSkill.ChildSkillTID != 0)
				{
					SkillMgr.GetSkillTable(m_TableSkill.ChildSkillTID, b, ref tblSkillData, ref tblSkillValueData);
				}
				for (int i = 0; i < objectList.Count; i++)
				{
					StartCoroutine(GameMgr.Effect.AddBullet(tableBulletData, this, objectList[i], tblSkillData, tblSkillValueData));
				}
			}
			else
			{
				TableSkillData tblSkillData2 = null;
				TableSkillValueData tblSkillValueData2 = null;
				if (m_TableSkill.ChildSkillTID != 0)
				{
					SkillMgr.GetSkillTable(m_TableSkill.ChildSkillTID, b, ref tblSkillData2, ref tblSkillValueData2);
				}
				TableSkillData tableSkillData = null;
				TableSkillValueData tableSkillValueData = null;
				// A child skill is forwarded with the bullet only when its Kind is 900 or 901.
				if (tblSkillData2 != null && tblSkillValueData2 != null && (tblSkillData2.Kind == 900 || tblSkillData2.Kind == 901))
				{
					tableSkillData = tblSkillData2;
					tableSkillValueData = tblSkillValueData2;
				}
				if ((bool)m_AttackGoTarget)
				{
					StartCoroutine(GameMgr.Effect.AddBullet(tableBulletData, this, m_AttackGoTarget, m_TableSkill, m_TableSkillValue, tableSkillData, tableSkillValueData));
				}
			}
		}
		else if ((bool)m_AttackGoTarget && m_AttackGoTarget.gameObject.activeInHierarchy)
		{
			// Creatures are hit at their target point, while other objects are hit 0.8 × table
			// height ahead of the attacker along m_vDirection.
			if (m_AttackGoTarget.IsCreature())
			{
				m_AttackGoTarget.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_HitEffect, m_AttackGoTarget.GetTargetPos(), m_AttackGoTarget, m_TableSkillValue.HitRange));
			}
			else
			{
				Vector3 pos = GetTargetPos() + m_vDirection * m_Table.Height * 0.8f;
				m_AttackGoTarget.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_HitEffect, pos, m_AttackGoTarget, m_TableSkillValue.HitRange));
			}
			GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_TableSkill, m_TableSkillValue, m_AttackGoTarget.m_Transform.localPosition, this, m_AttackGoTarget));
		}
		else
		{
			// Without a live target the hit is resolved at the attacker's own position.
			GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_TableSkill, m_TableSkillValue, m_Transform.localPosition, this));
		}
	}

	public override void ProcessSkill(TableSkillData tblSkillData, TableSkillValueData tblSkillValueData)
	{
		base.ProcessSkill(tblSkillData, tblSkillValueData);
		PlayObjectSound("Fire");
		// Unlike basic attacks, the bullet comes from the skill value's BulletTID.
		TableBulletData tableBulletData = GameMgr.TableBullet.Get(tblSkillValueData.BulletTID);
		if (tableBulletData != null)
		{
			if (tblSkillData.Kind == 1301)
			{
				Vector3 vector = m_SkillUsePos - m_Transform.localPosition;
				vector.y = 0f;
				vector.Normalize();
				ProcessPierceArrowBullet(tableBulletData, vector, tblSkillData, tblSkillValueData, false);
			}
			else
			{
				// An explicit skill target wins over the current m_GoTarget.
				ObjectBase target = ((!(m_SkillUseTarget != null)) ? m_GoTarget : m_SkillUseTarget);
				StartCoroutine(GameMgr.Effect.AddBullet(tableBulletData, this, target, tblSkillData, tblSkillValueData));
			}
		}
		else if (!m_bSkillHit)
		{
			StartCoroutine(GameMgr.Skill.SkillHit(tblSkillData, tblSkillValueData, m_SkillUsePos, this, m_SkillUseTarget));
			// With a looping animation the flag stays true, so later calls skip the hit; otherwise
			// every call hits.
			m_bSkillHit = m_bLoopAnimation;
		}
	}

	private void ProcessPierceArrowBullet(TableBulletData bulletData, Vector3 vDir, TableSkillData tblSkillData, TableSkillValueData tblSkillValueData, bool basicSkill)
	{
		for (int i = 0; i < bulletData.BulletCount; i++)
		{
			Vector3 endPos;
			if (bulletData.BulletCount > 1)
			{
				// Bullets fan out around the Y axis at (i - count/2) × DistanceAngle, e.g. 3
				// bullets at 15° give -15°, 0° and 15°.
				int num = bulletData.BulletCount / 2;
				Quaternion quaternion = Quaternion.AngleAxis((i - num) * bulletData.DistanceAngle, Vector3.up);
				Vector3 vector = quaternion * (vDir * m_TableSkillValue.Range);
				endPos = GetTargetPos() + vector;
			}
			else
			{
				endPos = GetTargetPos() + vDir * m_TableSkillValue.Range;
			}
			// Each bullet gets its own BuffInfo with this creature as user and the affect count
			// and time from the value data.
			BuffInfo buffInfo = new BuffInfo();
			buffInfo.m_SkillData = tblSkillData;
			buffInfo.m_SkillValueData = tblSkillValueData;
			buffInfo.m_Count = tblSkillValueData.AffectCount;
			buffInfo.m_fTime = tblSkillValueData.AffectTime;
			buffInfo.m_UserBase = this;
			StartCoroutine(GameMgr.Effect.AddSkillBullet(bulletData, this, endPos, tblSkillData, tblSkillValueData, buffInfo));
			if (basicSkill)
			{
				// Overwritten each pass, so it ends at the last bullet's end point.
				m_SkillUsePos = endPos;
			}
		}
	}
}
