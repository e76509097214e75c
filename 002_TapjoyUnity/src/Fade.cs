/*
 * Fades a UITexture on the same GameObject by counting m_Time down from m_FadeTime each frame and
 * turning the remaining fraction into alpha. When the countdown ends and m_EndActive is set, it
 * deactivates the parent GameObject. A fade is started through SetFadeIn, SetFadeOut or
 * SetFadeOutIn, which reset the timer and reactivate the parent; these write m_Texture, so Awake
 * must have run first.
 */
using U = UnityEngine;

public class Fade : U.MonoBehaviour
{	
	public enum FADE_TYPE
	{
		FADE_IN,
		FADE_OUT,
		FADE_OUT_IN,
	}
	public FADE_TYPE m_FadeType = FADE_TYPE.FADE_OUT;
	public float m_FadeTime = 1.0f;
	public bool m_EndActive = true;

	public float m_Time;
	private UITexture m_Texture;
	
	void Awake()
	{
		m_Texture = GetComponent<UITexture>();
	}
	
	void Update() 
	{	
		m_Time -= U.Time.smoothDeltaTime;
		m_Time = U.Mathf.Max(0,m_Time);
		
		switch(m_FadeType)
		{
		// Alpha falls from 1 to 0 as time runs out: with m_FadeTime 1 and 0.25 seconds left, alpha
		// is 0.25.
		case FADE_TYPE.FADE_IN:
			m_Texture.alpha = m_Time/m_FadeTime;
		    break;
		case FADE_TYPE.FADE_OUT:
			m_Texture.alpha = 1.0f - m_Time / m_FadeTime;
		    break;
		case FADE_TYPE.FADE_OUT_IN:
			m_Texture.alpha = 1.0f - m_Time / m_FadeTime;
			// Switching to FADE_IN and refilling m_Time here keeps the end check below from
			// deactivating the parent between the two halves.
			if (m_Time <= 0)
			{
				m_FadeType = FADE_TYPE.FADE_IN;
				m_Time = m_FadeTime;
			}
		    break;
		}
		
		if (m_EndActive && m_Time <= 0)
			SetActive(false);
	}
	
	public bool IsActive()
	{
		return transform.parent.gameObject.activeSelf;
	}
	
	public void SetActive(bool active)
	{
		transform.parent.gameObject.SetActive(active);
	}
	
	public bool IsFadeing()
	{
		return m_Time > 0 ? true : false;
	}
	
	public bool IsFadeIn()
	{
		return m_FadeType == FADE_TYPE.FADE_IN ? true : false;
	}
	
	public bool IsFadeOut()
	{
		return m_FadeType == FADE_TYPE.FADE_OUT ? true : false;
	}
	
	public bool IsFadeOutIn()
	{
		return m_FadeType == FADE_TYPE.FADE_OUT_IN ? true : false;
	}
	
	public void SetFadeIn(float fFadeTime = 1f, bool bEndActive = true)
	{
		m_FadeType = FADE_TYPE.FADE_IN;
		m_FadeTime = fFadeTime;
		m_Time = fFadeTime;
		m_EndActive = bEndActive;
		m_Texture.alpha = 1;
		
		SetActive(true);
	}
	
	public void SetFadeOut(float fFadeTime = 1f, bool bEndActive = true)
	{
		m_FadeType = FADE_TYPE.FADE_OUT;
		m_FadeTime = fFadeTime;
		m_Time = fFadeTime;
		m_EndActive = bEndActive;
		m_Texture.alpha = 0;
		
		SetActive(true);
	}
	
	public void SetFadeOutIn(float fFadeTime = 1f, bool bEndActive = true)
	{
		m_FadeType = FADE_TYPE.FADE_OUT_IN;
		m_FadeTime = fFadeTime;
		m_Time = fFadeTime;
		m_EndActive = bEndActive;
		m_Texture.alpha = 0;
		
		SetActive(true);
	}
}
