/*
 * Value type carrying one skill use's type, table rows, target and position; the constructor sets
 * only the type.
 */
using UnityEngine;

public struct SkillParam
{
	public SkillType m_Type;
	public TableSkillData m_SkillData;
	public TableSkillValueData m_SkillValueData;
	public ObjectBase m_Target;
	public Vector3 m_UsePos;
	
	public SkillParam(SkillType Type)
	{
		m_Type = Type;
		m_SkillData = null;
		m_SkillValueData = null;
		m_Target = null;
		m_UsePos = Vector3.zero;
	}
}
