/*
 * Drives an NPC creature that stays where it is placed. On load it hides its shadow, disables its
 * nav mesh component and snaps to the saved creature-info coordinates. In game mode, tower NPCs
 * are turned 180°. On death it removes itself from its owner's manager. Its basic attack either
 * fires a bullet that may carry a heal or damage child skill, or applies the hit directly when
 * there is no bullet table.
 */
using UnityEngine;

public class CreatureNpc : CreatureBase
{
	/// <summary>
	/// These values are compared against m_Table.Property.
	/// </summary>
	public enum CreatureNpcProperty
	{
		Transfort = 0,
		Tower = 1,
	};

	//------------------------------------------------------------------------------
	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		if (!base.LoadComplete(info, table, bNew))
			return false;

		m_Shadow.gameObject.SetActive(false);

		if (m_CompNavMesh)
		{
			m_CompNavMesh.NavMeshEnable(false);
			// Placement uses the saved creature-info coordinates, and only when a nav mesh
			// component exists.
			SetPos(new Vector3(m_CreatureInfo._PosX, m_CreatureInfo._PosY, m_CreatureInfo._PosZ));
		}

		if (GameMgr.IsGameMode() && m_Table.Property == (uint)CreatureNpcProperty.Tower)
			m_Transform.localRotation = Quaternion.AngleAxis(180.0f, Vector3.up);

		return true;
	}

	//------------------------------------------------------------------------------
	public override void SetDead(bool alreadyCorpse = false)
	{
		base.SetDead(alreadyCorpse);

		// Removal goes to the other player's or the own player's manager, depending on m_Own.
		if (!m_Own)
			GameMgr.PcOther.DeleteCreature(m_Info._ID);
		else 
			GameMgr.PcOwn.DeleteCreature(m_Info._ID);
	}

	public override void ProcessBasicSkill()
	{
		base.ProcessBasicSkill();

		PlayObjectSound("Fire");


		TableBulletData TableBullet = m_TableBullet;
		if (TableBullet != null)
		{
			TableSkillData AddSkillTableData = null;
			TableSkillValueData AddSkillValueTableData = null;
			if (m_TableSkill.ChildSkillTID != 0)
			{
				// The child skill's value row is looked up at the child TID + 1.
				AddSkillTableData = GameMgr.TableSkill.Get(m_TableSkill.ChildSkillTID);
				if (AddSkillTableData != null)
					AddSkillValueTableData = GameMgr.TableSkillValue.Get(AddSkillTableData.TID + 1);
			}

			TableSkillData GoAddSkillTableData = null;
			TableSkillValueData GoAddSkillValueTableData = null;
			// The child skill is passed to the bullet only when both rows exist and its kind is
			// Heal or Damage. Otherwise nulls are passed.
			if (AddSkillTableData != null && AddSkillValueTableData != null)
			{
				if (AddSkillTableData.Kind == (int)SkillKind.Heal || AddSkillTableData.Kind == (int)SkillKind.Damage)
				{
					GoAddSkillTableData = AddSkillTableData;
					GoAddSkillValueTableData = AddSkillValueTableData;
				}
			}

			if (m_AttackGoTarget)
			{
				// With a bullet table but no target, no shot is fired at all.
				StartCoroutine(GameMgr.Effect.AddBullet(TableBullet, this, m_AttackGoTarget, m_TableSkill, m_TableSkillValue, GoAddSkillTableData, GoAddSkillValueTableData));
			}
		}
		else
		{
			// Direct
			if (m_AttackGoTarget)
			{
				// A direct hit plays the hit effect on the target and applies SkillHit at the
				// target's position. With no target, SkillHit is applied at the NPC's own position
				// instead.
				m_AttackGoTarget.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_HitEffect, m_AttackGoTarget.GetTargetPos(), m_AttackGoTarget, m_TableSkillValue.HitRange));
				GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_TableSkill, m_TableSkillValue, m_AttackGoTarget.m_Transform.localPosition, this, m_AttackGoTarget));
			}
			else
			{
				GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_TableSkill, m_TableSkillValue, m_Transform.localPosition, this));
			}
		}
    }
}
