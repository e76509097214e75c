using UnityEngine;

/// <summary>
/// Describes one area buff placed by a skill at m_UsePos, along with its timing and how many times
/// it has applied.
/// </summary>
public class AreaBuffInfo
{
	public ObjectBase m_UserBase;   //스킬 사용자 오브젝트

	public Vector3 m_UsePos;

	public TableSkillData m_SkillData;
	public TableSkillValueData m_SkillValueData;

	public float m_fTime;   //버프유지 시간
	public ushort m_Count;  //버프횟수

	public byte m_MaxCount;   //최대 버프 횟수
	public bool m_CountCheck; //초기화 되고 있는 중이기때문에 버프 postion 업데이트 안할때 그릴때 사용
	public EffectMgr.EffectLoad m_BuffEffect;

	public float m_fCurTime;  //현재 프레임!! 사용 건물
}
