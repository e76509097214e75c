/*
 * Sizes the attached UI widget to a fixed design height and stores the factors that map screen
 * pixels into UI space. On Start, ResetAnchor finds the UI root and pins its minimum and maximum
 * height to one base height. It then derives the width from a screen ratio, and stores the
 * inverses, per-axis pixel ratios and the half-size vector for other code to read.
 */
using UnityEngine;

public class AnchorScript : MonoBehaviour
{
    UIWidget m_Widget;

    [HideInInspector]
    public float m_fMinimumHeight; 
    [HideInInspector]
    public float m_fMaximumHeight; 

    [HideInInspector]
    public float m_fScreenHeight;
    [HideInInspector]
    public float m_fScreenWidth;
    [HideInInspector]
    public float m_fScreenHeightInverse;
    [HideInInspector]
    public float m_fScreenWidthInverse;
    [HideInInspector]
    public float m_fScreenHeightRatio;
    [HideInInspector]
    public float m_fScreenWidthRatio;
    [HideInInspector]
    public Vector3 m_Screen_HalfVector;

	void Start()
	{
        ResetAnchor();		
	}

    public void ResetAnchor()
    {
        // The object is found by name. Without it, nothing is computed and every stored value
        // keeps its previous or default value.
        GameObject goUI = GameObject.Find("UI Root");
        if (null == goUI)
        {
            Debug.Log("UI Root is null!!!");
            return;
        }

        UIRoot uiRoot = goUI.GetComponent<UIRoot>();

        m_Widget = gameObject.GetComponent<UIWidget>();

        m_fMinimumHeight = uiRoot.minimumHeight = (int)(GlobalValue.s_BaseScreenHeight);
        m_fMaximumHeight = uiRoot.maximumHeight = (int)(GlobalValue.s_BaseScreenHeight);

        // Minimum and maximum are both the base height, so the clamp always returns the base
        // height whatever the device height. For example, a base of 720 on a 1080-pixel screen
        // gives 720 and a height ratio of 720/1080 ≈ 0.667.
        m_fScreenHeight = Mathf.Clamp(Screen.height, m_fMinimumHeight, m_fMaximumHeight);
        m_fScreenWidth = m_fScreenHeight*GameMgr.Perfomance.ScreenRatio;
        m_fScreenHeightInverse = 1f / m_fScreenHeight;
        m_fScreenWidthInverse = 1f / m_fScreenWidth;

        m_Screen_HalfVector = new Vector3(m_fScreenWidth * 0.5f, m_fScreenHeight * 0.5f, 0);

        m_fScreenWidthRatio = m_fScreenWidth/Screen.width;
        m_fScreenHeightRatio = m_fScreenHeight/Screen.height;

        Debug.LogFormat("Anchored Point Resolution : {0}*{1}", Screen.width.ToString(), Screen.height.ToString());

        if (m_Widget.width != m_fScreenWidth || m_Widget.height != m_fScreenHeight)
        {
            // Negative half extents put the rectangle's centre at the local origin.
            m_Widget.SetRect(m_fScreenWidth * -0.5f, m_fScreenHeight * -0.5f, m_fScreenWidth, m_fScreenHeight);
        }
    }
}
