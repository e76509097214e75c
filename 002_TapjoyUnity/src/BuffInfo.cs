/*
 * Plain data holder grouping a buff's source object, skill and skill-value rows, use position,
 * timers, count, effect handle and area info.
 */
using UnityEngine;

public class BuffInfo
{
	public ObjectBase					m_UserBase = null;
	public TableSkillData				m_SkillData = null;
	public TableSkillValueData			m_SkillValueData = null;
	public Vector3						m_SkillUsePos = Vector3.zero;
	
	public float						m_fTime = 0.0f;		//유지시간
	public ushort						m_Count = 0;
	public EffectMgr.EffectLoad			m_BuffEffect = null;	
	
	public float						m_fCurTime = 0.0f;		//주기
	public AreaBuffInfo					m_AreaBuffInfo = null;
}
