/*
 * Drives one on-screen notice. SetMessage attaches it under the current scene's UI root, fills its
 * label and starts a coroutine that fades in, holds, fades out, optionally hands a follow-up text
 * to a callback, and finally asks the message manager to remove and destroy it. Meanwhile the
 * manager may call SetMovePos to slide the notice up as newer ones arrive.
 */
using UnityEngine;
using System.Collections;
using System;

public class NoticeMessageUI : MonoBehaviour
{
    private UILabel m_Text;
    private Action<string> m_ActionUrgentNextString;
    private string m_NextMessage;

    void Awake()
    {
        GameMgr.UI.UpdateLocalization(Localization.language, gameObject);

    }

    public void SetMessage(string _Message, Color _color, Action<string> actionNextMessage = null , string nextMassage = null)
    {
        switch (GameMgr.Proc.CurrentProcType)
        {
            case ProcBase.Type.Login:
                transform.parent = GameMgr.ProcLogin.m_MainUIRoot.transform;
                break;
            case ProcBase.Type.RaceCreate:
                transform.parent = GameMgr.ProcRaceCreate.m_MainUIRoot.transform;
                break;
            case ProcBase.Type.Game:
                transform.parent = GameMgr.ProcGame.m_MainUIRoot.transform;
                break;
            default:
                // For any other scene type nothing is set up and no fade starts.
                return;
        }
        transform.localPosition = new Vector3(0, GlobalValue.s_BaseScreenHeight / 4, 0);
        transform.localScale = Vector3.one;
        
        // The label starts fully transparent so the fade-in begins from invisible.
        _color.a = 0;
        m_Text = transform.Find("Label").GetComponent<UILabel>();
        m_Text.text = _Message;
        m_Text.color = _color;

        m_ActionUrgentNextString = actionNextMessage;
        m_NextMessage = nextMassage;
        StartCoroutine(FadeStart());
    }

    public float GetHeight()
    {
        return m_Text.localSize.y;
    }

    public void SetMovePos(int nIndex)
    {
        // StopCoroutine by name only stops coroutines that were started by name, which is why
        // MoveUp is started with the string overload; a newer move cancels one still running.
        StopCoroutine("MoveUp");
        StartCoroutine("MoveUp", nIndex * GetHeight());
    }

    IEnumerator MoveUp(float fHeight)
    {
        float fTime = 0.0f;
        Vector3 fromPos = transform.localPosition;
        // The target is measured from the base position, not the current one, so repeated calls
        // with the same index settle at the same height.
        Vector3 toPos = new Vector3(fromPos.x, GlobalValue.s_BaseScreenHeight / 4 + fHeight, fromPos.z);
        while (fTime < 0.2f )
        {
            fTime += Time.deltaTime;
            this.transform.localPosition = Vector3.Lerp(fromPos, toPos , (fTime / 0.2f));
            yield return null;
        }
        // Snaps to the exact target after the last frame of the 0.2 s lerp.
        this.transform.localPosition = toPos;
    }

    IEnumerator FadeStart()
    {
        // Fade In
        float fTime = 0.0f;
        while (fTime < 0.5f)
        {
            fTime += Time.deltaTime;
            m_Text.alpha = Mathf.Lerp(0.0f, 1.0f, (fTime / 0.5f));
            yield return null;
        }

        float waitTime = 5f;
        if (m_ActionUrgentNextString != null)
        {
            // A notice with a follow-up callback stays fully visible for 10 s instead of 5.
            waitTime += 5f;
        }
        yield return new WaitForSeconds(waitTime);
        // Fade Out
        fTime = 0.0f;
        while (fTime < 0.5f)
        {
            fTime += Time.deltaTime;
            m_Text.alpha = Mathf.Lerp(1.0f, 0.0f, (fTime / 0.5f));
            yield return null;
        }

        if (m_ActionUrgentNextString != null && string.IsNullOrEmpty(m_NextMessage) == false)
        {
            m_ActionUrgentNextString(m_NextMessage);
        }

        GameMgr.Message.RemoveNoticeMessage(this);
    }
}
