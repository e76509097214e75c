/*
 * Owns the message box, a stack of fading notices, one urgent notice and one reward popup, each
 * loaded from a UI prefab and tracked so it can be replaced or torn down. Normal notices live in a
 * list that is restacked and capped at five on each add, and each notice removes itself through
 * RemoveNoticeMessage when its fade ends. The urgent path first clears everything else. It then
 * feeds the rest of a long text back into itself, two lines at a time, through the notice's
 * completion callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageMgr
{
    public enum ParamType { Btn = 0, Override, User, Max }
    public const int MAX_RESOURCE = 5;
    public const int MAX_BUTTON = 3;
    public const int MAX_EVENTPARAM = 3;
    public const int MAX_NOTICEMESSAGE = 5;

    //////////////////////////////////////////////////////////////////////////
    private MessageBox m_MessageBox;

    //////////////////////////////////////////////////////////////////////////
    // NoticeMessage.prefab
    private NoticeMessageUI             m_NoticeMessage;
    private List<NoticeMessageUI>       m_NoticeMessageList = new List<NoticeMessageUI>();
    private NoticeMessageUI             m_UrgentNoticeMessage;
    private RewardPopupUI               m_RewardPopup;
    
    public void Clear()
    {
        // RemoveNoticeMessage takes the entry out of the list, so the list shrinks on each pass
        // and the loop ends when it is empty; each removed notice's object is destroyed as well.
        while (m_NoticeMessageList.Count > 0)
        {
            RemoveNoticeMessage(m_NoticeMessageList[0]);
        }
        m_NoticeMessageList.Clear();

        if (m_MessageBox)
            m_MessageBox.CloseMessageBox();
        m_MessageBox = null;

        if (m_RewardPopup)
            Object.Destroy(m_RewardPopup.gameObject);

        if (m_UrgentNoticeMessage)
            RemoveNoticeMessage(m_UrgentNoticeMessage);

        m_RewardPopup = null;
    }

    #region MessageBox
    public bool IsMessageBox()
    {
        return null != m_MessageBox;
    }

    public GameObject GetMessgeBox()
    {
        return null != m_MessageBox ? m_MessageBox.gameObject : null;
    }

    public void MessageBoxUI(MessageBox.Param mbParam, bool bOverlap = false, bool bLocalization = true)
    {
        CreateMessageBox(mbParam, bOverlap, bLocalization);
    }

    public void SimpleMsgBox(string title, string content, params object[] param)
    {
        // A call with no extra arguments passes an empty array, not null, so content still goes
        // through string.Format.
        if (param != null)
            content = string.Format(content, param);

        MessageBox.Param messageBox = new MessageBox.Param(title, content, null);
        messageBox += new MessageBox.ButtonInfo(null, string.Empty);
        GameMgr.Message.MessageBoxUI(messageBox);
    }

    public void CloseMessageBoxUI()
    {
        if (m_MessageBox)
            m_MessageBox.CloseMessageBox();
        m_MessageBox = null;
    }

    public void SetNoticeTitleText(string text)
    {
        if (m_MessageBox)
            m_MessageBox.SetTitle(text);
    }

    public void SetNoticeMessageText(string text)
    {
        if (m_MessageBox)
            m_MessageBox.SetText(text);
    }

    /// <summary>
    /// Without bOverlap an existing box wins and null is returned; with it, the existing box is
    /// closed and replaced.
    /// </summary>
    private GameObject CreateMessageBox(MessageBox.Param mbParam, bool bOverlap = false, bool bLocalization = true)
    {
        // 현재 메시지창이 있다면
        if(null != m_MessageBox && false == bOverlap)
            return null;

        // 메시지 생성
        CloseMessageBoxUI();
        GameObject msgBoxObj = GameMgr.Resource.LoadPrefab("Prefab/UI/", "MessageBox");
        m_MessageBox = msgBoxObj.GetComponent<MessageBox>();
        m_MessageBox.Init(mbParam);
        if (bLocalization)
        {
            m_MessageBox.UpdateLocalization();
        }

        return msgBoxObj;
    }

    public bool IsActivatedMessageBox()
    {
        if (null == m_MessageBox)
            return false;

        // A destroyed game object converts to false, so a stale reference counts as not active.
        if (!m_MessageBox.gameObject)
            return false;

        return m_MessageBox.gameObject.activeSelf;
    }
    #endregion

    #region NoticeMessage


    public void NoticeMessageUI(string strMsg)
    {
        NoticeMessageUI(strMsg, Color.white);
    }

    public void NoticeMessageUI(string strMsg, Color _color)
    {
        LogMgr.Message("Notice", strMsg);

        // An urgent notice blocks normal ones; the text has still been logged above.
        if( m_UrgentNoticeMessage != null)
        {
            return;
        }

        GameObject NoticeMessageObj = GameMgr.Resource.LoadPrefab("Prefab/UI/", "NoticeMessage");
        m_NoticeMessage = NoticeMessageObj.GetComponent<NoticeMessageUI>();
        m_NoticeMessage.transform.localPosition = Vector3.zero;
        m_NoticeMessage.SetMessage(strMsg, _color);
        
        m_NoticeMessageList.Add(m_NoticeMessage);

        // Entries are shifted up by their distance from the newest one, which stays at the base
        // position. For example, with three notices, index 0 moves up two label heights, index 1
        // moves up one, and index 2 does not move.
        for (int i = 0; i < m_NoticeMessageList.Count; ++i)
        {
            int nIndex = m_NoticeMessageList.Count - (i+1);
            if (nIndex > 0)
                m_NoticeMessageList[i].SetMovePos(nIndex);
        }

        // Only one notice is added per call, so removing the oldest once brings the list back to
        // five.
        if (m_NoticeMessageList.Count > MAX_NOTICEMESSAGE)
            RemoveNoticeMessage(m_NoticeMessageList[0]);

        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Message);
    }

    public void RemoveNoticeMessage(NoticeMessageUI message)
    {
        m_NoticeMessageList.Remove(message);
        if (message && message.gameObject)
            Object.Destroy(message.gameObject);
    }

    public void RemoveAllNoticeMessages()
    {
        // Only empties the list; the notice objects stay in the scene and still remove themselves
        // when their fades end.
        m_NoticeMessageList.Clear();
    }
    #endregion


    #region Event Reward
    public void RewardPopupUI(IconResourceKind eKind, uint uCount, RewardPopupUI.OnRewardPopup Callback = null)
    {
        // Only one reward popup is kept, so a previous one is destroyed before the new one is
        // loaded.
        if (m_RewardPopup)
            Object.Destroy(m_RewardPopup.gameObject);

        GameObject rewardObj = GameMgr.Resource.LoadPrefab("Prefab/UI/", "RewardPopup");
        m_RewardPopup = rewardObj.GetComponent<RewardPopupUI>();
        m_RewardPopup.transform.localPosition = Vector3.zero;
        m_RewardPopup.SetResourceReward(eKind, uCount, Callback);
        GameMgr.UI.UpdateLocalization(Localization.language, rewardObj);
        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Reward);
    }

    public void RewardHeroBuyPopupUI(TableObjectData tblObject, RewardPopupUI.OnRewardPopup Callback = null)
    {
        if (m_RewardPopup)
            Object.Destroy(m_RewardPopup.gameObject);

        GameObject rewardObj = GameMgr.Resource.LoadPrefab("Prefab/UI/", "RewardPopup");
        m_RewardPopup = rewardObj.GetComponent<RewardPopupUI>();
        m_RewardPopup.transform.localPosition = Vector3.zero;
        m_RewardPopup.SetHeroBuyReward(tblObject, Callback);
        GameMgr.UI.UpdateLocalization(Localization.language, rewardObj);
    }
    #endregion

    public void UrgentNoticeMessageUI(string strMsg)
    {
        // Clear closes the message box, the reward popup, all normal notices and any previous
        // urgent notice before this one is shown.
        Clear();
        Debug.Log(strMsg);

        string kochavaMessage = string.Empty;
        string kochavaUrl = string.Empty;
        if (strMsg.Contains("\n"))
        {
            string[] split = strMsg.Split('\n');
            List<string> splitList = new List<string>();
            int restStart = 0;
            int pos = 0;

            for (int i = 0; i < split.Length; i++)
            {
                // Only the first two non-empty lines are kept. restStart tracks the index just
                // past the last kept line, and pos tracks the start of the next line (each line
                // plus its newline). For example, for \nA\n\nB the kept lines are A and B,
                // restStart ends at 5, the end of B, and the rest is empty.
                if (string.IsNullOrEmpty(split[i]) == false && split[i].Length > 0 && splitList.Count < 2)
                {
                    splitList.Add(split[i]);
                    restStart = pos + split[i].Length;
                }
                pos += split[i].Length + 1;
            }

            if (splitList.Count > 0)
            {
                if (splitList.Count > 1)
                    kochavaMessage = string.Join("\n", splitList.ToArray());
                else
                    kochavaMessage = splitList[0];
            }

            if(string.IsNullOrEmpty(kochavaMessage) == false)
            {
                // The rest is the part of the whole message after the last shown line. E.g.
                // "A\nB\nC" shows "A\nB" and leaves "\nC".
                kochavaUrl = strMsg.Substring(restStart);
            }
        }
        else
        {
            // Text without a newline is shown whole and leaves no rest, so no follow-up runs.
            kochavaMessage = strMsg;
        }

        if (string.IsNullOrEmpty(kochavaMessage) == false)
        {
            GameObject NoticeMessageObj = GameMgr.Resource.LoadPrefab("Prefab/UI/", "NoticeMessage");
            m_UrgentNoticeMessage = NoticeMessageObj.GetComponent<NoticeMessageUI>();
            m_UrgentNoticeMessage.transform.localPosition = Vector3.zero;
            // Raising the panel depth by one draws the urgent notice above normal notices made
            // from the same prefab.
            m_UrgentNoticeMessage.GetComponent<UIPanel>().depth += 1;
            // Passing this method as the callback makes the notice call it with the rest once it
            // has faded out. A rest of \nC, for example, then shows C and leaves nothing, which
            // ends the chain.
            m_UrgentNoticeMessage.SetMessage(kochavaMessage, Color.white, UrgentNoticeMessageUI, kochavaUrl);

            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Notice);
        }
    }
}
