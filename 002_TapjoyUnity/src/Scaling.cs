/*
 * Pulses the transform's scale from its Awake-time value up to m_Scale times that value and back
 * within m_ScalingDuration, restarting on each enable. Without m_Loop it then restores the base
 * scale, disables itself and calls m_NotifyEndScaling.
 */
using UnityEngine;

public class Scaling : MonoBehaviour 
{
	public delegate void OnScalingCompleted();

	public float m_ScalingDuration = 0.2f;
	public float m_Scale = 1.1f;
	public bool	m_Loop = false;
	public OnScalingCompleted m_NotifyEndScaling;

	private float m_ScalingTime;
	private Vector3 m_From = Vector3.one;
	private Vector3 m_To = Vector3.one;
	
	private Transform m_Transform;

	void Awake()
	{
		m_Transform = gameObject.GetComponent<Transform>();

		m_From = m_Transform.localScale;
	}

	void OnEnable () 
	{
		m_Transform.localScale = m_From;
		m_To = m_From * m_Scale;
		m_ScalingTime = 0;
	}

	void OnDisable()
	{
		m_Transform.localScale = m_From;
	}
		
	void Update () 
	{
		if(m_ScalingTime < m_ScalingDuration)
		{
			// With duration 0.2, at 0.05 seconds lerp is 0.5 on the way up; at 0.15 seconds it is
			// 1.5, so lerp - 1 gives 0.5 on the way down.
			float lerp = m_ScalingTime / m_ScalingDuration * 2f;

			if(m_ScalingTime < m_ScalingDuration * 0.5f)
				m_Transform.localScale = Vector3.Lerp(m_From,m_To,lerp);
			else
				m_Transform.localScale = Vector3.Lerp(m_To,m_From,lerp -1);

			m_ScalingTime += Time.smoothDeltaTime;
			if(m_ScalingTime >= m_ScalingDuration && m_Loop)
				m_ScalingTime = 0;
		}
		else
		{
			m_Transform.localScale = m_From;
			this.enabled = false;

			if(m_NotifyEndScaling != null)
				m_NotifyEndScaling();
		}
	}
}
