/*
 * Shows guild raid attendance per member for one day at a time, where the day is
 * GameMgr.Guild.CurGuildRaidStatsType. Open fills a pooled grid with one Statistics row per entry
 * stored for that type in m_MemberStatsDic, then updates the day label and the arrow buttons. The
 * arrow callback only sends a stats request for the neighbouring type. It calls neither
 * RefreshGuildRaidStatistics nor RefreshLeftRightBtn, and those are the only methods here that
 * redraw the rows and the label.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildRaidStatisticsUI : WrapUIBase
{
    public class Statistics : GridFrameBase
    {
        public Statistics(GameObject root, Transform parent) : base(root, parent)
        {
            m_PcNameLabel           = root.transform.Find("PcNameLabel").GetComponent<UILabel>() ;
            m_AttendanceLabel       = root.transform.Find("AttendanceLabel").GetComponent<UILabel>() ;
            m_NonattendanceLabel    = root.transform.Find("NonattendanceLabel").GetComponent<UILabel>() ;
            m_AttendanceRateLabel   = root.transform.Find("AttendanceRateLabel").GetComponent<UILabel>() ;
        }

        /// <summary>
        /// Fills one row. The rate is attended divided by attended plus missed, scaled to percent
        /// and truncated by the int cast. For example, 2 attended and 1 missed gives 2/3 = 0.667,
        /// so 66 is shown.
        /// </summary>
        public void Init (GuildRaidMemberStats guildRaidMemberStats)
        {
            m_PcNameLabel.text          = guildRaidMemberStats._PcNm ;
            m_AttendanceLabel.text      = UIMgr.MakeCommaNum(guildRaidMemberStats._AttendanceCnt) ;
            m_NonattendanceLabel.text   = UIMgr.MakeCommaNum(guildRaidMemberStats._NonattendanceCnt) ;

            // The divisor is the sum of both counts. It is 0 when a member has no records, and it
            // goes to MathUtility.SafeDevide instead of a plain division.
            int attendanceRatePercentage = (int)(100f * MathUtility.SafeDevide((float)guildRaidMemberStats._AttendanceCnt, (float)(guildRaidMemberStats._AttendanceCnt + guildRaidMemberStats._NonattendanceCnt)));
            m_AttendanceRateLabel.text  = UIMgr.GetString("MSGV_COMMON_RATIO", UIMgr.MakeCommaNum(attendanceRatePercentage)) ;
        }

        UILabel m_PcNameLabel ;
        UILabel m_AttendanceLabel ;
        UILabel m_NonattendanceLabel ;
        UILabel m_AttendanceRateLabel ;
    }

    Transform m_ScreenArea;
    Transform m_LeftBtn ;
    Transform m_RightBtn ;
    UILabel   m_DayLabel ;
    
    GridPool<Statistics> m_GridPoolMember ;

    void Awake()
    {
        Init("UIGuildRaidStatistics", false) ;
        m_ScreenArea = m_Transform.Find("ScreenArea");
        Transform frame = m_ScreenArea.Find("Frame");

        // Info
        Transform tr_Info = frame.Find("Info");
        m_LeftBtn  = tr_Info.Find("LeftBtn") ;
        m_RightBtn     = tr_Info.Find("RightBtn") ;
        m_DayLabel      = tr_Info.Find("DayLabel").GetComponent<UILabel>() ;

        // Member
        Transform tr_MemberList = frame.Find("Contents/ListArea");
        // Member rows come from a pool that clones CloneMemberFrame under ScrollView/Grid.
        m_GridPoolMember = GridPool<Statistics>.CreateInstance(tr_MemberList, "Pool", "CloneMemberFrame", "ScrollView/Grid", "ScrollView");
    }

	public override void InitData ()
	{
		base.InitData();
		Close() ;
	}

    public override bool Open(params object[] param)
	{
		if (false == base.Open(param))
		{
			return false;
		}

        RefreshGuildRaidStatistics();
        RefreshLeftRightBtn();

        return true;
	}
    
    public override bool Close()
    {
        if (false == base.Close())
        {
            return false;
        }

        // The grid is cleared only once the window is initialised, and the scroll lock is released
        // whenever the pool exists.
        if(m_bInit)
        {
            m_GridPoolMember.ClearGrid(true);
        }

        if(m_GridPoolMember != null)
        {
            m_GridPoolMember.SetLockScroll(false);
        }

        return true ;
    }

    public void RefreshGuildRaidStatistics ()
	{
        m_GridPoolMember.ClearGrid(true);
        // When the current type has no stored list, memberStatsList stays null and only the
        // emptied grid is refreshed.
        GameMgr.Guild.m_MemberStatsDic.TryGetValue(GameMgr.Guild.CurGuildRaidStatsType, out List<GuildRaidMemberStats> memberStatsList);
        if (memberStatsList != null)
        {
            for (int i = 0; i < memberStatsList.Count; ++i)
            {
                Statistics memberFrame = m_GridPoolMember.GetFrameInstance() ;
                memberFrame.Init(memberStatsList[i]);
                m_GridPoolMember.AddToGrid(memberFrame);
            }
        }

        m_GridPoolMember.RefreshGrid();
	}
	
    /// <summary>
    /// The label key is built from the uppercased enum name. The left arrow is hidden on Today and
    /// the right arrow is hidden on Yesterday.
    /// </summary>
    void RefreshLeftRightBtn ()
    {
        GuildRaidStatsType curStatsType = GameMgr.Guild.CurGuildRaidStatsType ;
        m_DayLabel.text = UIMgr.GetString($"&(UI_GUILDRAID_STATS_{curStatsType.ToString().ToUpper()})") ;

        StartTweenAlpha(m_LeftBtn.gameObject, curStatsType != GuildRaidStatsType.Today) ;
        StartTweenAlpha(m_RightBtn.gameObject, curStatsType != GuildRaidStatsType.Yesterday) ;
    }

    public void Callback_ClickLeftRightBtn(Transform left)
    {
        if(left == m_LeftBtn)
        {
            if(GameMgr.Guild.CurGuildRaidStatsType == GuildRaidStatsType.Today)
            {
                return ;
            }

            // Left moves the type one step down by its byte value and stops at Today. For example,
            // a current value of 2 requests 1.
            GuildRaidStatsType lastDayStatsType = (GuildRaidStatsType)((byte)GameMgr.Guild.CurGuildRaidStatsType - 1) ;
            GameMgr.Guild.SendGuildRaidStatsPkt(lastDayStatsType, false) ;
        }
        else
        {
            GuildRaidStatsType nextDayStatsType = (GuildRaidStatsType)((byte)GameMgr.Guild.CurGuildRaidStatsType + 1) ;
            // Right moves one step up and sends nothing once the next value would reach Max. For
            // example, a current value of 1 requests 2.
            if(nextDayStatsType == GuildRaidStatsType.Max)
            {
                return ;
            }

            GameMgr.Guild.SendGuildRaidStatsPkt(nextDayStatsType, false) ;
        }
    }

    public void Callback_Close()
    {
        Close() ;
    }
}
