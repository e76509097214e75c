/*
 * Fills one player row of the ranking list from a RankingPcInfo: rank and flag, main hero icon,
 * race mark, level with name, optional guild, visit button, trophies, and attack and defence win
 * counts.
 */
using UnityEngine;

public class RankInfoSlotFrame : BaseSlotFrame
{
    [SerializeField]
    private UISprite m_HeroIcon;

    [SerializeField]
    private UISprite m_RaceMark;

    [SerializeField]
    private UILabel m_LevelLabel;

    [SerializeField]
    private UILabel m_TrophyLabel;

    [SerializeField]
    private UILabel m_AtkSuccessCountLabel;

    [SerializeField]
    private UILabel m_DefSuccessCountLabel;    
    
    [SerializeField]
    private GameObject m_GuildEmblemObject;

    [SerializeField]
    private GameObject m_BtnVisit;


    public void Init(RankingPcInfo rankingPcInfo, int rank)
    {
        SetActive(true);

        // The trophy icon is found by child name under the trophy label on every Init; if the
        // child is missing, this line throws.
        UISprite trophySprite = m_TrophyLabel.transform.Find("TrophyIcon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(trophySprite, IconResourceKind.Trophy);

        // The player number is stored on the root's UI_Data, so handlers that read that component
        // get this row's player.
        UI_Data dt = m_Root.GetComponent<UI_Data>();

        dt.m_Int64 = rankingPcInfo._PcNo;

        m_RankLabel.text = UIMgr.MakeCommaNum(rank);

        RefreshRankFlagIcon(ref m_RankIcon, rank);

        // 대표 영웅 텍스쳐 세팅
        TableObjectData objectRow = GameMgr.TableObject.Get(rankingPcInfo._MainHeroTid);
        // If no hero row is found, the icon keeps its previous sprite.
        if (objectRow != null)
        {
            GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, objectRow.Icon);
        }

        // 종족 텍스쳐 세팅
        m_RaceMark.spriteName =  "RaceMark_" + GlobalValue.s_Prefix_Race[(int)rankingPcInfo._Race];
        
        m_LevelLabel.text = UIMgr.MakeLvName(rankingPcInfo._Lv, rankingPcInfo._Name);


        // A null or empty guild name hides both the guild name and the emblem, and the emblem is
        // not set.
        bool isEnable = (string.IsNullOrEmpty(rankingPcInfo._Guild._GuildNm)) == false;
        m_GuildNameLabel.gameObject.SetActive(isEnable);
        m_GuildEmblemObject.SetActive(isEnable);

        if (isEnable)
        {
            m_GuildNameLabel.text = rankingPcInfo._Guild._GuildNm;
            GameMgr.Guild.SetGuildEmblem(rankingPcInfo._Guild._Emblem, m_GuildEmblem);
        }

        // The visit button is hidden on the player's own row.
        UtilGameObject.SetActive(m_BtnVisit, GameMgr.PcOwn.IsMe(rankingPcInfo._PcNo) == false);


        m_TrophyLabel.text = UIMgr.MakeCommaNum(rankingPcInfo._Trophy);
        
        //공격승리
        string strColon = UIMgr.GetString("MSGV_COMMON_NUMBER_COLON");
        m_AtkSuccessCountLabel.text = UIMgr.MakeCommaNum(rankingPcInfo._AtkScsCnt);

        //수비승리
        m_DefSuccessCountLabel.text = UIMgr.MakeCommaNum(rankingPcInfo._DefScsCnt);
    }
}
