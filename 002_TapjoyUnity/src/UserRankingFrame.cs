/*
 * Fills one player row much like the other player slot. Level and name go in separate labels, and
 * the trophy count goes through a UIMark that is set up on this transform on every Init.
 */
using UnityEngine;

public class UserRankingFrame : BaseSlotFrame
{
    [SerializeField]
    private UISprite m_HeroIcon;

    [SerializeField]
    private UISprite m_RaceMark;

    [SerializeField]
    private UILabel m_UserLvLabel;

    [SerializeField]
    private UILabel m_UserNameLabel;

    [SerializeField]
    private UILabel m_AtkSuccessCountLabel;

    [SerializeField]
    private UILabel m_DefSuccessCountLabel;    
    
    [SerializeField]
    private GameObject m_ScoutBtn;
    
    private UIMark m_TrophyMark = new UIMark();


    public void Init(RankingPcInfo rankingPcInfo, int rank)
    {
        SetActive(true);

        // Stores the player number on the root's UI_Data for this row.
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

        m_UserLvLabel.text = UIMgr.GetString("MSGV_COMMON_LV", rankingPcInfo._Lv);

        m_UserNameLabel.text = rankingPcInfo._Name;


        // The field initializer already creates the mark, so this only matters if the field was
        // set to null.
        if (m_TrophyMark == null)
        {
            m_TrophyMark = new UIMark();
        }

        if (m_TrophyMark != null)
        {
            // Init and InitIcon run on every call, before the trophy text is set.
            m_TrophyMark.Init(transform, UIMark.Type.Trophy);
            m_TrophyMark.InitIcon();
            m_TrophyMark.SetText(UIMgr.MakeCommaNum(rankingPcInfo._Trophy));
        }

        // The scout button is hidden on the player's own row.
        UtilGameObject.SetActive(m_ScoutBtn, GameMgr.PcOwn.IsMe(rankingPcInfo._PcNo) == false);

        //공격승리
        m_AtkSuccessCountLabel.text = UIMgr.MakeCommaNum(rankingPcInfo._AtkScsCnt);

        //수비승리
        m_DefSuccessCountLabel.text = UIMgr.MakeCommaNum(rankingPcInfo._DefScsCnt);
    }
}
