/*
 * Shows a notice message for five seconds: Open arms the countdown, Update subtracts frame time
 * and closes the panel through the UI manager at zero, and UpdateMsg sets the label text.
 */
using UnityEngine;

public class NoticeMsgAreaUI : WrapUIBase
{
    private UILabel m_NoticeMsgLabel;
    private float m_NoticeMsgAreaTimer = 0.0f;


    void Awake()
    {
        Init("UINoticeMsgArea");

        m_NoticeMsgLabel = transform.Find("ScreenArea/Area/Label").GetComponent<UILabel>();
    }

    public override bool Open(params object[] param)
    {
        if (!base.Open(param))
            return false;

        // Reopening restarts the full five seconds.
        m_NoticeMsgAreaTimer = 5.0f;

        return true;
    }

    void Update()
    {
        if (m_NoticeMsgAreaTimer > 0.0f)
        {
            m_NoticeMsgAreaTimer -= Time.deltaTime;

            if (m_NoticeMsgAreaTimer <= 0.0f)
            {
                GameMgr.UI.Close("UINoticeMsgArea");
            }
        }
    }

    public void UpdateMsg(string msg)
    {
        if (m_NoticeMsgLabel)
        {
            m_NoticeMsgLabel.text = msg;
        }
    }
}
