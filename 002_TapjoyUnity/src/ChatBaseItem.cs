/*
 * A chat row whose SetData stores the data and its index, then branches on the type field to one
 * of four virtual hooks (local, system notice, normal, guild) that subclasses override to fill and
 * size the row. A type outside those four runs no hook, so the labels keep their previous content.
 * Awake caches two message-label positions that the hooks switch between. UpdateTime writes a
 * minutes-based remaining-time text into the time label. A support counter allows supports while
 * it stays below 5. The rename callbacks update the cached ChatData and the matching label
 * together.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 채팅 아이템 기본.
/// </summary>
public class ChatBaseItem : UIDragScrollView
{
    public UISprite m_Background;
    public UILabel m_NickName;
    public UISprite m_RankImage;    //계급
    public UISprite m_RankStep;     //계급 단계
    public UILabel m_Message;
    public UILabel m_TimeLabel; //후원 제한시간

    protected int m_Height;
    protected int m_AvailSupportCount;  //후원가능횟수

    protected long m_PcNo = long.MaxValue;

    protected Vector3 m_MessageLabelPos = Vector3.zero;
    protected Vector3 m_MessageLabelPosNotice = Vector3.zero;

    public GameObject This { get { return m_Background.gameObject; } }
    public uint DataIndex { get; protected set; }
    public ChatData m_ChatData { get; protected set;}

    public void Awake()
    {
        // Rows without a name line use this y; the notice position keeps the original x and z.
        float y = -10f;

        // Awake must run before any SetDataBy hook, because the hooks move the message label to
        // one of these cached positions.
        m_MessageLabelPos = m_Message.transform.localPosition;
        m_MessageLabelPosNotice = new Vector3(m_MessageLabelPos.x, y, m_MessageLabelPos.z);
    }

    public void SetData( ChatData data, uint dataIndex)
    {
        DataIndex = dataIndex;
        m_ChatData = data;

        // The raw type byte is cast to ChatType, and only the four handled values trigger a layout
        // hook.
        ChatType type = (ChatType)data._Type;

        if( type == ChatType.Local)  //로컬 메시지.
        {
            SetDataByTypeLocal(data);
        }
        else if(type == ChatType.SystemNotice)  //시스템 공지.
        {
            SetDataByTypeNotice(data);
        }
        else if( type == ChatType.Normal)   //일반 메시지.
        {
            SetDataByTypeNormal(data);
        }
        else if(type == ChatType.Guild) //길드 메시지. 
        {
            SetDataByTypeGuild(data);
        }
    }

    #region Virtual Functions

    public virtual void SetDataByTypeLocal(ChatData data) { }
    public virtual void SetDataByTypeNotice(ChatData data) { }
    public virtual void SetDataByTypeNormal(ChatData data) { }
    public virtual void SetDataByTypeGuild( ChatData data ) { }

    /// <summary>
    /// The time value is compared with the minute field of the clock, not a full timestamp. For
    /// example, at 12:40 a value of 35 gives a 5 minute result, while a value of 50 is greater, so
    /// it is from the hour before and gives 50 minutes.
    /// </summary>
    public void UpdateTime( int time)
    {
        // diffMin always falls in -59..59 because both operands are minute values.
        float diffMin = DateTime.Now.Minute - time;
        if (diffMin < 0)
        {
            TimeSpan ts = TimeSpan.FromMinutes(diffMin + 60);
            // A negative difference is wrapped by adding 60 before being formatted as days, hours
            // and minutes.
            string timeString = UIMgr.MakeTimeString(new int[] { ts.Days, ts.Hours, ts.Minutes }, 2, false);
            m_TimeLabel.text = UIMgr.GetString("MSG_COMMON_TIMEEND", timeString);
        }
        else if (diffMin > 0)
        {
            TimeSpan ts = TimeSpan.FromMinutes(diffMin);
            string timeString = UIMgr.MakeTimeString(new int[] { ts.Days, ts.Hours, ts.Minutes }, 2, false);
            m_TimeLabel.text = UIMgr.GetString("MSG_COMMON_TIMEEND", timeString);
        }
        else
        {
            // When the value equals the current minute, the label is cleared rather than showing
            // zero.
            m_TimeLabel.text = string.Empty;
        }
    }

    public float GetBackSpriteHeight() { return (float)m_Background.height; }

    /// <summary>
    /// True for counts 0 through 4. After five IncreaseSupportCount calls from zero it returns
    /// false.
    /// </summary>
    public bool CanSupport() { return m_AvailSupportCount < 5; }

    public void IncreaseSupportCount() { m_AvailSupportCount++; }

    public int GetSupportCount() { return m_AvailSupportCount; }

    public void SetSupportCount(int cnt) { m_AvailSupportCount = cnt; }

    /// <summary>
    /// Writes the new name into the cached ChatData first and then shows it, so later refreshes
    /// from that data keep the new name.
    /// </summary>
    public void CallbackChagePcName(string name)
    {
        m_ChatData._Name = name;
        m_NickName.text = m_ChatData._Name;
    }

    public virtual void CallbackChageGuildName(string name) { }


    #endregion
}
