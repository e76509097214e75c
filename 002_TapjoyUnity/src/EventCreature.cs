/*
 * Receives animation events and forwards them to the linked CreatureBase. AttackEvent needs a move
 * target, stores the event value as the damage percent and runs the basic skill if a skill table
 * is set. SkillEvent is ignored for 3D UI objects. It looks up the tables for the current skill at
 * its level and calls ProcessSkill only when both rows are found.
 */
using UnityEngine;

public class EventCreature : MonoBehaviour
{
    /// <summary>
    /// If this is null, both events do nothing.
    /// </summary>
    public CreatureBase m_CreatureBase;

    //------------------------------------------------------------------------------
    void OnEnable()
    {
    }
    
	// 나이스한 mecanim 의 인터벤션 이벤트가 channel 기능을 제공하지 않기 때문에 부득이하게 이벤트 생성의 파라메터에 국한될 수 밖에 없음
    public void AttackEvent(float fValue)
    {
		if ((m_CreatureBase == null) || (null == m_CreatureBase.m_GoTarget))
			return;

		// The damage percent is stored before any skill call runs.
		m_CreatureBase.m_fAniDamagePer = fValue;
        if (m_CreatureBase.m_TableSkill != null)
            m_CreatureBase.ProcessBasicSkill();
    }

	public void SkillEvent(float fValue)
    {
        if (m_CreatureBase == null || m_CreatureBase.m_b3DUIObject)
            return;

        m_CreatureBase.m_fAniDamagePer = fValue;

		TableSkillData TD = null;
		TableSkillValueData TVD = null;
        SkillMgr.GetSkillTable(m_CreatureBase.m_UseSkillTID, 
            m_CreatureBase.GetSkillLv(m_CreatureBase.m_UseSkillTID), ref TD, ref TVD);

        if (TD == null || TVD == null)
            return;

        m_CreatureBase.ProcessSkill(TD, TVD);
    }
};
