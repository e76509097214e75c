using UnityEngine;

public class EventStructure : MonoBehaviour
{
	public StructureBase m_StructureBase;

	// 나이스한 mecanim 의 인터벤션 이벤트가 channel 기능을 제공하지 않기 때문에 부득이하게 이벤트 생성의 파라메터에 국한될 수 밖에 없음
	public void AttackEvent(float fValue)
	{
		if ((m_StructureBase == null) || (null == m_StructureBase.m_GoTarget))
			return;
	
		// The event value scales damage; sound plays even when no skill table is set.
		m_StructureBase.m_fAniDamagePer = fValue;
		m_StructureBase.PlayObjectSound("Fire");

		if (m_StructureBase.m_TableSkill != null)
			m_StructureBase.ProcessBasicSkill();
	}
};
