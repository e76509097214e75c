/*
 * Bobs the model object of the parent StructureBase 1 unit up and back down in local space, taking
 * 0.75 seconds each way, and puts it back at its start position on disable.
 */
using U = UnityEngine;

public class UpDownAnimation : U.MonoBehaviour 
{
	float m_Time = 0f;
	float m_AniTime;
	float m_TimeRate;
	
	U.Transform m_Transform;
	U.Vector3 m_StartDown = U.Vector3.zero;
	U.Vector3 m_ToUp = U.Vector3.zero;
	
	bool m_MoveUp = true;

	void OnEnable()
	{
		StructureBase kStructureBase = transform.GetComponentInParent<StructureBase>();

		if (kStructureBase != null)
		{
			m_Transform = kStructureBase.m_ModelObject.transform;
			m_StartDown = m_Transform.localPosition;
		}

		m_Time = 0f;
		m_ToUp = m_StartDown + new U.Vector3(0f, 1f, 0f);
		m_AniTime = 0.75f;
		// Turns elapsed time into a 0 to 1 blend: 0.375 seconds gives 0.5, which is halfway up.
		m_TimeRate = 1.0f / m_AniTime;
	}

	void OnDisable()
	{
		if (m_Transform)
			m_Transform.localPosition = m_StartDown;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// m_MoveUp is not reset on enable, so a re-enabled bob continues in its last direction.
		if(m_MoveUp)
		{
			m_Time += U.Time.smoothDeltaTime;
			if(m_Time > m_AniTime)
			{
				m_Time = m_AniTime;
				m_MoveUp = false;
			}
		}
		else
		{
			m_Time -= U.Time.smoothDeltaTime;
			if(m_Time < 0f)
			{
				m_Time = 0f;
				m_MoveUp = true;
			}
		}

		float fLerpValue = m_Time * m_TimeRate;
		m_Transform.localPosition = U.Vector3.Lerp(m_StartDown,m_ToUp,fLerpValue);
	}
}
