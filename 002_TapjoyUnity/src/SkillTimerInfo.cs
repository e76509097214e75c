/*
 * Holds per-skill timer display state: the timer object, sprite, position, durations and target.
 */
using UnityEngine;
using UnityEngine.UI;



public class SkillTimerInfo
{
	public uint m_uSkillTID;
	public GameObject m_TimerObject;
	public UISprite m_TimerSprite;
	public Vector3 m_vPos;
	public float m_fMaxAffectTime;
	public float m_fAffectTime;
	public ObjectBase m_TargetBase;
}
