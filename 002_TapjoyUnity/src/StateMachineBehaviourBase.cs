/*
 * Animator state hook that, on entering any state, records the clip length and loop flag on the
 * owning object and asks its creature or structure effect component to load the effects tied to
 * that state's hash. For a creature's looping skill state it first sets the skill's effect
 * lifetimes to the skill's AffectTime.
 */
using UnityEngine;

public class StateMachineBehaviourBase : StateMachineBehaviour
{
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// Looks on the animator's own object first, then up the parent chain; with no owner
		// nothing is recorded.
		ObjectBase		kObjectBase			
						= animator.gameObject.GetComponent<ObjectBase>();
		if(kObjectBase == null)
		{
			kObjectBase = animator.transform.gameObject.GetComponentInParent<ObjectBase>();
			if(kObjectBase == null)
			{
				return;
			}
		}
		
		int				iHashCode			= stateInfo.shortNameHash;

		// Only the SKILL_LOOP_01 state keeps its loop flag; every other state records false.
		kObjectBase.m_bLoopAnimation		= (iHashCode == GlobalValue.CREATURE_AS_TYPE[(int)GlobalType.CreatureAniType.SKILL_LOOP_01]) ? stateInfo.loop : false;
		kObjectBase.m_fCurAniLength			= stateInfo.length;

		if(kObjectBase.IsCreature())
		{
			CreatureBase	kCreatureBase		= kObjectBase as CreatureBase;

			if(kCreatureBase == null)
			{
				return;
			}

			if(kCreatureBase.m_CreatureEffect == null)
			{
				return;
			}

			if(iHashCode == GlobalValue.CREATURE_AS_TYPE[(int)GlobalType.CreatureAniType.SKILL_LOOP_01] && kObjectBase.m_bLoopAnimation)
			{
				CheckLoopAniEffect(kCreatureBase);
			}
			kCreatureBase.m_CreatureEffect.LoadAniEffect(kObjectBase, iHashCode);
		}
		else if(kObjectBase.IsStructure())
		{
			StructureBase	kStructureBase		= kObjectBase as StructureBase;

			if(kStructureBase.m_StructureEffect == null)
			{
				return;
			}

			kStructureBase.m_StructureEffect.LoadAniEffect(kObjectBase, iHashCode);
		}
	}

	private void CheckLoopAniEffect(CreatureBase kCreatureBase)
	{
		uint uiTID = kCreatureBase.m_UseSkillTID;

		TableSkillData kTableSkillData = GameMgr.TableSkill.Get(uiTID);
		if(kTableSkillData == null)
		{
			return;
		}

		byte ucLv = kCreatureBase.GetSkillLv(uiTID);

		// Skill values are keyed by skill TID plus level, e.g. TID 1000 at level 3 reads entry
		// 1003.
		TableSkillValueData kSkillValueData = GameMgr.TableSkillValue.Get(uiTID + ucLv);
		if(kSkillValueData == null)
		{
			return;
		}

		// A negative AffectTime leaves lifetimes unchanged; otherwise each effect of the SKILL_01
		// entry lasts exactly AffectTime.
		if(kSkillValueData.AffectTime >= 0.0f)
		{
			CreatureEffectInfo kEffectInfo = kCreatureBase.m_CreatureEffect.GetEffectInfo(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.SKILL_01));
			if(kEffectInfo != null)
			{
				for(int i=0; i<kEffectInfo.m_EffectSettingList.Count; i++)
				{
					kEffectInfo.m_EffectSettingList[i].m_LifeTime = kSkillValueData.AffectTime;
				}
			}
		}
	}
}
