/*
 * Fills one guild row of the ranking list from a RankingGuildInfo: name, emblem, rank and flag,
 * member count, ranking value, a scout button that visits the guild through the ranking UI, and an
 * icon for the ranking type.
 */
using UnityEngine;

public class GuildRankingFrame : BaseSlotFrame
{
    [SerializeField]
    private UILabel m_MemberCount;

    [SerializeField]
    private UILabel m_ValueLabel;

    [SerializeField]
    private UIButton m_ScoutBtn;

    [SerializeField]
    private UISprite m_RankTypeIcon;


    private BattleRankingUI m_RankingUI;
    internal void Init(RankingGuildType type, RankingGuildInfo rankingGuildInfo, int rank)
    {
        SetActive(true);

        m_GuildNameLabel.gameObject.SetActive(true);  
        m_GuildNameLabel.text = rankingGuildInfo._Guild._GuildNm;

        GameMgr.Guild.SetGuildEmblem(rankingGuildInfo._Guild._Emblem, m_GuildEmblem);
        
        m_RankLabel.text = UIMgr.MakeCommaNum(rank);

        RefreshRankFlagIcon(ref m_RankIcon, rank);
        m_MemberCount.text = UIMgr.GetString("MSG_BATTLERANKING_GUILD_MEMCOUNT", rankingGuildInfo._MemberCnt, (byte)50);

        m_ValueLabel.text = UIMgr.MakeCommaNum(rankingGuildInfo._Value);


        // The ranking UI is looked up once per frame object and cached for the button callback.
        if (m_RankingUI == null)
        {
            m_RankingUI = GameMgr.UI.Get("UIBattleRanking") as BattleRankingUI;
        }

        // The scout button is hidden only when the guild manager exists and reports this guild as
        // the player's own.
        UtilGameObject.SetActive(m_ScoutBtn.gameObject, (GameMgr.Guild && GameMgr.Guild.IsMyGuild(rankingGuildInfo._Guild._GuildNo)) == false);
        // Binds the button to Callback_VisitGuild on the ranking UI, with this row's info as its
        // data.
        UIMgr.MakeCustomBtnCallback(ref m_RankingUI, ref m_ScoutBtn, "Callback_VisitGuild", false, rankingGuildInfo);

        string strIconSprite = string.Empty;
        
        if (type == RankingGuildType.Trophy)
        {
            strIconSprite = "LibraryPlacedIcon";
        }
        else if (type == RankingGuildType.BattleOccupation)
        {
            strIconSprite = "StructureMark";
        }
        else if (type == RankingGuildType.GuildPoint)
        {
            strIconSprite = "GuildPoint0";
        }

        // Types other than the three listed leave the icon's previous sprite in place.
        if (false == string.IsNullOrEmpty(strIconSprite))
        {
            m_RankTypeIcon.spriteName = strIconSprite;
        }

    }
}
