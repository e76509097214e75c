/*
 * Lays out rows of the all-channel chat by overriding the local, notice and normal hooks. The
 * guild hook keeps the base no-op. Each override sets the message text, switches the name, guild,
 * rank and time parts on or off, and colours the message. It then sets the background height to
 * the sum of the shown label heights plus 15. The message label goes to the notice position cached
 * by the base Awake only when no name line is shown.
 */
using UnityEngine;

/// <summary>
/// 전체 채팅.
/// </summary>
public class ChatWhloeItem : ChatBaseItem
{
    [SerializeField]
    UILabel m_GuildName;
    [SerializeField]
    UISprite[] m_GuildEmblems = new UISprite[3];

    #region ChatBaseItem

    public override void SetDataByTypeLocal(ChatData data)
    {
        m_Message.text = data._Message;

        m_NickName.gameObject.SetActive(false);
        m_GuildName.gameObject.SetActive(false);
        m_TimeLabel.gameObject.SetActive(false);

        // Only the message is shown, so the height is its height plus 15. For example, a 40-high
        // message gives 55.
        m_Background.height = (int)(m_Message.height + 15);

        m_Message.color = Color.white;
        // There is no name line above, so the message moves up to the notice position.
        m_Message.transform.localPosition = m_MessageLabelPosNotice;
    }

    public override void SetDataByTypeNotice(ChatData data)
    {
        m_Message.text = data._Message;

        m_NickName.gameObject.SetActive(true);
        // Only the rank image is hidden here; the rank step sprite is not touched.
        m_RankImage.gameObject.SetActive(false);
        m_GuildName.gameObject.SetActive(false);
        m_TimeLabel.gameObject.SetActive(true);

        m_NickName.color = Color.yellow;
        m_NickName.text = data._Name;

        // The elapsed-time field is truncated to int and compared against the clock's minute
        // field.
        UpdateTime((int)data._ElaspedTime);

        m_Background.height = (int)(m_NickName.height + m_Message.height + 15);

        m_Message.color = Color.yellow;
        m_Message.transform.localPosition = m_MessageLabelPos;
    }

    public override void SetDataByTypeNormal(ChatData data)
    {
        m_Message.text = data._Message;

        m_NickName.gameObject.SetActive(true);
        m_RankImage.gameObject.SetActive(true);
        m_TimeLabel.gameObject.SetActive(true);


        // The nickname colour depends on whether the sender's name equals the own player's name.
        m_NickName.color = data._Name == GameMgr.PcOwn.PcName ? GlobalValue.s_NickNameColor_Me : GlobalValue.s_NickNameColor_You;
        m_NickName.text = data._Name;

        // The guild label and emblems are refreshed only when a guild name is present.
        bool isGuild = !string.IsNullOrEmpty(data._GuildInfo._GuildNm);
        m_GuildName.gameObject.SetActive(isGuild);
        if (isGuild)
        {
            m_GuildName.text = data._GuildInfo._GuildNm;
            GameMgr.Guild.SetGuildEmblem(data._GuildInfo._Emblem, m_GuildEmblems);
        }

        // Rank sprites change only when the rank table has a row. Otherwise the sprites from
        // earlier data stay.
        TableRankData table = GameMgr.Table._TableRank.Get(data._Rank);
        if (table != null)
        {
            UIMgr.SetMainUISprite(ref m_RankImage, string.Format("RankMedal_{0}", table.Icon));
            // The step is prefixed with a 0, so step 3 becomes "RankMedal_03".
            UIMgr.SetMainUISprite(ref m_RankStep, string.Format("RankMedal_0{0}", table.Step));
        }

        UpdateTime((int)data._ElaspedTime);

        // The guild label's height is added whether or not that label is active.
        int backSpriteHeight = (int)(m_NickName.height + m_GuildName.height + m_Message.height + 15);
        m_Background.height = backSpriteHeight;

        m_Message.color = Color.white;
        m_Message.transform.localPosition = m_MessageLabelPos;
    }

    /// <summary>
    /// 길드이름 변경시 불리는 함수.
    /// </summary>
    /// <param name="name"></param>
    public override void CallbackChageGuildName(string name)
    {
        // Updates the cached guild name and the label but does not change the label's visibility.
        m_ChatData._GuildInfo._GuildNm = name;
        m_GuildName.text = name;
    }

    #endregion
}
