/*
 * Runs a tabbed ranking window. Awake builds one RankingUIBase subclass for each RankingType tab,
 * and ShowContentsBG opens the chosen tab and closes the others. Each tab's Open checks
 * CheckContents and then calls Refresh. Refresh either sends a server request, which clears
 * m_ReserveRequest, or, once that flag is clear, copies a list from GameMgr.PcOwn into the tab's
 * own m_DataList and fills pooled slot frames. When the UTC hour changes, Update calls
 * ResetRequest on every tab so each asks the server again on its next Open. A separate description
 * window shows the steps of one rank tier in RankDescFrame rows, and its left and right buttons
 * move through m_RankTIDs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BattleRankingUI : WrapUIBase
{
    /// <summary>
    /// Floor passed to each pool's AddSlot together with the data count. The slot loops that follow
    /// hide every slot whose index is at or past the data count, so with 3 entries only slots 0 to
    /// 2 stay filled.
    /// </summary>
    private const int s_RankingSlotMinCount = 7;

	/// <summary>
	/// Shared base for all five tabs. It finds the scroll view, grid and notice label under the
	/// given root and keeps the request-or-redraw choice in m_ReserveRequest. Subclasses override
	/// SendRequest, RefreshData and CheckContents.
	/// </summary>
	public class RankingUIBase
	{
		protected Transform		m_Tr;				//트랜스폼입니다.
		protected GameObject	m_Root				= null;	// 이미지ui의 루트

		protected GameObject	m_BaseFrame			= null; 	//프레임 원판(일부 컨트롤러가 아닌 컨테이너에서 사용되는 경우라면 여기에 보관하지 말고 컨테이너에 보관할 것)
		protected UIScrollView	m_ScrollView		= null;		//스크롤뷰
		protected Transform		m_GridTr			= null;		//그리드
        protected UILabel m_NoticeLabel = null; // 비어있을 때 notice
		/// <summary>
		/// Starts true, so the first Open of a tab sends a request instead of drawing data that has
		/// not arrived. SendRequest clears it, and ResetRequest or an empty RefreshData result sets
		/// it again.
		/// </summary>
		protected bool			m_ReserveRequest	= true;
		protected WrapContentPool<BaseSlotFrame> m_Pool = null;

		public RankingUIBase(GameObject root)
		{
			m_Tr												= root.transform;
			m_Root												= root;

			// Both lookups are optional: without a "Scroll View" child, m_ScrollView and m_GridTr
			// stay null. RankInfo later assigns both from a different child.
			Transform container_tr								= m_Tr.Find("Scroll View");
			if (null != container_tr)
			{
				m_ScrollView									= container_tr.GetComponent<UIScrollView>();
				m_GridTr										= m_ScrollView.transform.Find("Grid");
			}

            Transform noticeLabel = m_Tr.Find("NoticeLabel");
            if (null != noticeLabel)
            {
                m_NoticeLabel                                   = noticeLabel.GetComponent<UILabel>();
            }
		}
		/// <summary>
		/// Shows the root first, then refreshes only when CheckContents allows it. A false result
		/// leaves the tab visible with whatever notice CheckContents set, and sends nothing.
		/// </summary>
		public virtual void Open()
		{
			UtilGameObject.SetActive(m_Root, true);
			
			//컨텐츠가 활성화되어 있다면 갱신한다.
			if (CheckContents() == true)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Only hides the root. Data lists, pools and the request flag are kept, so a later Open
		/// reuses them.
		/// </summary>
		public virtual void Close(object param = null)
		{
			UtilGameObject.SetActive(m_Root, false);
		}
        //---------------------------------------------------------------------------------------------------
	    // 하위 클래스에서 처리해줄 부분에 대해 래핑해줌
	    //---------------------------------------------------------------------------------------------------
		protected virtual void Refresh()
		{
			// While a request is reserved, Refresh only sends it and returns, so one Refresh call
			// never both requests and redraws. Otherwise it redraws from data already stored in
			// GameMgr.PcOwn.
			if (m_ReserveRequest)
			{
				SendRequest();
				return;
			}

			RefreshData();
		}

		/// <summary>
		/// The default lets every tab refresh. GuildWarRanking and GuildRaidRanking override it to
		/// gate on a contents option.
		/// </summary>
		protected virtual bool CheckContents()
		{
			return true;
		}

		protected virtual void SendRequest()
		{

		}

		protected virtual void RefreshData()
		{

		}

		/// <summary>
		/// Makes the tab's next Open send a fresh request. BattleRankingUI.Update calls it on every
		/// tab when the UTC hour changes.
		/// </summary>
		public void ResetRequest()
		{
			m_ReserveRequest									= true;
		}

		/// <summary>
		/// Per-frame hook that is empty by default. Only RankInfo overrides it, and
		/// BattleRankingUI.Update calls it only for the tab at index 0.
		/// </summary>
		public virtual void Update()
		{

		}
	}

	/// <summary>
	/// Player ranking tab that reads GameMgr.PcOwn.m_RankingPcInfos. It gives each entry one
	/// UserRankingFrame, whose rank number is the list position plus one.
	/// </summary>
	public class UserRanking : RankingUIBase
	{
		private WrapContentPool<UserRankingFrame> m_WrapPool;
		/// <summary>
		/// The tab's own list of the entries, taken in RefreshData, which the slots and
		/// OnInitializeItem read from.
		/// </summary>
		private List<RankingPcInfo> m_DataList				= new List<RankingPcInfo>();
		
		public UserRanking(GameObject root, GameObject baseFrame) : base(root)
		{
			m_BaseFrame = baseFrame;
			// The template frame is hidden so that only pool-made slots appear. The pool is built
			// after the base constructor has set m_ScrollView and m_GridTr.
			m_BaseFrame.gameObject.SetActive(false);
			
			// OnInitializeItem is handed to the pool as the callback that fills a slot for a data
			// index.
			m_WrapPool										= new WrapContentPool<UserRankingFrame>(m_BaseFrame, m_ScrollView, m_GridTr, OnInitializeItem);
		}
		
        protected override void SendRequest()
        {
            // Asks the game server for the player ranking and opens the wait indicator with no
            // background.
            GameMgr.Network.SendRankingPc((ushort)ServerType.GAME);
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			
			// Cleared right after sending, so the next Refresh goes to RefreshData instead of
			// requesting again.
			m_ReserveRequest								= false;
        }

        protected override void RefreshData()
        {
            // With no reply stored yet, it returns without touching the slots or the flag. The
            // flag stays clear, so each later Open retries RefreshData rather than sending again.
            if(null == GameMgr.PcOwn.m_RankingPcInfos)
            {
                return;
            }

            // The list is rebuilt each time, so entries from an earlier refresh never stay behind.
            if (0 < m_DataList.Count)
            {
                m_DataList.Clear();
            }
			
            List<RankingPcInfo> list						= GameMgr.PcOwn.m_RankingPcInfos;
            for (int i = 0; i < list.Count; ++i)
            {
                m_DataList.Add(list[i]);
            }

            if (null != m_NoticeLabel)
            {
                // The notice is visible only for an empty list; its text is set on every refresh
                // either way.
                m_NoticeLabel.gameObject.SetActive(0 == m_DataList.Count);
                m_NoticeLabel.text                          = UIMgr.GetString("&(UI_BATTLERANKING_NONUSER)");
            }
			
			// Slots are sized from the data count with s_RankingSlotMinCount as the floor. Each
			// slot i then either shows entry i with rank i + 1 or is hidden; with 10 entries, slot
			// 0 shows rank 1 and slot 9 shows rank 10.
			m_WrapPool.AddSlot(m_DataList.Count, s_RankingSlotMinCount);
            for (int i = 0; i < m_WrapPool.m_SlotCount; ++i)
            {
                UserRankingFrame worldFrame							= m_WrapPool.GetSlot(i);
                if (i < m_DataList.Count)
                {
                    worldFrame.Init(m_DataList[i], i + 1);
                }
                else
                {	
					worldFrame.SetActive(false);
                }
            }
			
			// Runs after the slot loop so that the layout and scroll position are based on the
			// final set of active slots.
			m_WrapPool.Reposition();
			m_WrapPool.ScrollView.UpdatePosition();
			
			// An empty reply re-arms the request so the next Open asks again. A non-empty reply
			// keeps the flag clear until ResetRequest runs.
			m_ReserveRequest								= (0 < m_DataList.Count) ? false : true;
        }

		/// <summary>
		/// Fills a recycled slot: wrapIndex picks the pooled frame and realIndex picks the data
		/// entry. A negative realIndex is made positive, so -4 reads entry 4 and shows rank 5. A
		/// realIndex at or past the data count hides the frame, and a wrapIndex outside the pool
		/// does nothing.
		/// </summary>
		public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			if(0 > realIndex)
			{
				realIndex									= realIndex * -1;
			}
			
			if(wrapIndex < m_WrapPool.m_SlotCount)
			{
				UserRankingFrame frame						= m_WrapPool.GetSlot(wrapIndex);
				
				if (realIndex < m_DataList.Count)
				{
					frame.Init(m_DataList[realIndex], realIndex + 1);
				}
				else
				{
					frame.SetActive(false);
				}
			}
		}
	}

    /// <summary>
    /// Guild ranking tab with the same request and slot cycle as UserRanking. It reads the Guild
    /// entry of GameMgr.PcOwn.m_RankingGuildInfos and passes RankingGuildType.Guild to every
    /// frame's Init.
    /// </summary>
    public class GuildRanking : RankingUIBase
    {
		private WrapContentPool<GuildRankingFrame> m_WrapPool;
        private List<RankingGuildInfo> m_DataList = new List<RankingGuildInfo>();
		
		public GuildRanking(GameObject root, GameObject baseFrame) : base(root)
		{
			m_BaseFrame = baseFrame;
			// Hides the template, which Awake also hands to GuildWarRanking and GuildRaidRanking
			// as their template.
			m_BaseFrame.SetActive(false);
			m_WrapPool										= new WrapContentPool<GuildRankingFrame>(m_BaseFrame, m_ScrollView, m_GridTr, OnInitializeItem);
		}
		
        protected override void SendRequest()
        {
            // The byte value of the Guild type is sent as the ranking kind and is also the array
            // index RefreshData reads.
            GameMgr.Network.SendRankingGuild((ushort)ServerType.GAME, (byte)RankingGuildType.Guild);
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			
			m_ReserveRequest								= false;
        }

        protected override void RefreshData()
        {
            // m_RankingGuildInfos itself must exist here. Only its Guild entry may be null, which
            // leaves the tab untouched until a reply fills it.
            if (null == GameMgr.PcOwn.m_RankingGuildInfos[(byte)RankingGuildType.Guild])
            {
                return;
            }

            if (0 < m_DataList.Count)
            {
                m_DataList.Clear();
            }

            List<RankingGuildInfo> list						= GameMgr.PcOwn.m_RankingGuildInfos[(byte)RankingGuildType.Guild];
            for (int i = 0; i < list.Count; ++i)
            {
                m_DataList.Add(list[i]);
            }

            if (null != m_NoticeLabel)
            {
                m_NoticeLabel.gameObject.SetActive(0 == m_DataList.Count);
                m_NoticeLabel.text                          = UIMgr.GetString("&(UI_BATTLERANKING_NONUSER)");
            }
			
			// Sizes and fills slots exactly as UserRanking does, with rank i + 1 for entry i.
			m_WrapPool.AddSlot(m_DataList.Count, s_RankingSlotMinCount);
            for (int i = 0; i < m_WrapPool.m_SlotCount; ++i)
            {
                GuildRankingFrame worldFrame					= m_WrapPool.GetSlot(i);
                if (i < m_DataList.Count)
                {
                    worldFrame.Init((RankingGuildType)RankingGuildType.Guild, m_DataList[i], i + 1);
                }
                else
                {
                    worldFrame.SetActive(false);
                }
            }
			
			m_WrapPool.Reposition();
			m_WrapPool.ScrollView.UpdatePosition();
			
			// An empty list re-arms the request for the next Open.
			m_ReserveRequest								= (0 < m_DataList.Count) ? false : true;
        }

		/// <summary>
		/// Same index handling as UserRanking.OnInitializeItem, passing the Guild type to each
		/// frame.
		/// </summary>
		public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{		
			if(0 > realIndex)
			{
				realIndex									= realIndex * -1;
			}
			
			if(wrapIndex < m_WrapPool.m_SlotCount)
			{
				GuildRankingFrame frame						= m_WrapPool.GetSlot(wrapIndex);
				
				if (realIndex < m_DataList.Count)
				{
					frame.Init((RankingGuildType)RankingGuildType.Guild, m_DataList[realIndex], realIndex + 1);
				}
				else
				{
					frame.SetActive(false);
				}
			}
		}
    }

    /// <summary>
    /// Guild war tab that runs the GuildRanking cycle over the GuildWar entry and is gated by a
    /// contents option.
    /// </summary>
    public class GuildWarRanking : RankingUIBase
    {
		private WrapContentPool<GuildRankingFrame> m_WrapPool;
        private List<RankingGuildInfo> m_DataList = new List<RankingGuildInfo>();
		
		public GuildWarRanking(GameObject root, GameObject baseFrame) : base(root)
		{
			m_BaseFrame = baseFrame;
			m_BaseFrame.SetActive(false);
			m_WrapPool										= new WrapContentPool<GuildRankingFrame>(m_BaseFrame, m_ScrollView, m_GridTr, OnInitializeItem);
		}
		
		/// <summary>
		/// Gates the tab on the CONSTELLATION_UI_ENABLE contents option. When the option is Off, it
		/// shows the notice with the update message and returns false, so Open neither requests nor
		/// redraws. Any other value hides the notice, though RefreshData shows it again for an
		/// empty list.
		/// </summary>
		protected override bool CheckContents()
		{
            int bConstellationEnable = (int)GameMgr.GameOption.GetContentsOption((ushort)GameOption.Options.CONSTELLATION_UI_ENABLE);
            if ((int)GameOption.ContentsOption.Off == bConstellationEnable)
		    {
                if (null != m_NoticeLabel)
                {
                    m_NoticeLabel.gameObject.SetActive(true);
                    m_NoticeLabel.text                          = UIMgr.GetString("MSG_CONTENTS_SWITCH_TEXT_UPDATE");
                }
                return false;
            }
            else
            {
                if (null != m_NoticeLabel)
                {
                    m_NoticeLabel.gameObject.SetActive(false);
                }
				return true;
            }
		}
		
        protected override void SendRequest()
        {
            // Requests the GuildWar kind; its byte value is also the index RefreshData reads.
            GameMgr.Network.SendRankingGuild((ushort)ServerType.GAME, (byte)RankingGuildType.GuildWar);
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			
			m_ReserveRequest								= false;
        }

        protected override void RefreshData()
        {
            // A null GuildWar entry means no reply yet; the tab keeps its previous slots.
            if (null == GameMgr.PcOwn.m_RankingGuildInfos[(byte)RankingGuildType.GuildWar])
            {
                return;
            }

            if (0 < m_DataList.Count)
            {
                m_DataList.Clear();
            }

            List<RankingGuildInfo> list						= GameMgr.PcOwn.m_RankingGuildInfos[(byte)RankingGuildType.GuildWar];
            for (int i = 0; i < list.Count; ++i)
            {
                m_DataList.Add(list[i]);
            }

            if (null != m_NoticeLabel)
            {
                m_NoticeLabel.gameObject.SetActive(0 == m_DataList.Count);
                m_NoticeLabel.text                          = UIMgr.GetString("&(UI_BATTLERANKING_NONUSER)");
            }
			
			// Slot sizing and filling are the same as in the other list tabs.
			m_WrapPool.AddSlot(m_DataList.Count, s_RankingSlotMinCount);
            for (int i = 0; i < m_WrapPool.m_SlotCount; ++i)
            {
                GuildRankingFrame worldFrame					= m_WrapPool.GetSlot(i);
                if (i < m_DataList.Count)
                {
                    worldFrame.Init((RankingGuildType)RankingGuildType.GuildWar, m_DataList[i], i + 1);
                }
                else
                {
                    worldFrame.SetActive(false);
                }
            }
			
			m_WrapPool.Reposition();
			m_WrapPool.ScrollView.UpdatePosition();
			
			m_ReserveRequest								= (0 < m_DataList.Count) ? false : true;
        }

		/// <summary>
		/// Same index handling as GuildRanking.OnInitializeItem, passing the GuildWar type.
		/// </summary>
		public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{		
			if(0 > realIndex)
			{
				realIndex									= realIndex * -1;
			}
			
			if(wrapIndex < m_WrapPool.m_SlotCount)
			{
				GuildRankingFrame frame						= m_WrapPool.GetSlot(wrapIndex);
				
				if (realIndex < m_DataList.Count)
				{
					frame.Init((RankingGuildType)RankingGuildType.GuildWar, m_DataList[realIndex], realIndex + 1);
				}
				else
				{
					frame.SetActive(false);
				}
			}
		}
    }

    /// <summary>
    /// Guild raid tab that runs the same cycle over the GuildRaid entry, gated by
    /// GUILD_BOSSBATTLE_ENABLE.
    /// </summary>
    public class GuildRaidRanking : RankingUIBase
    {
		private WrapContentPool<GuildRankingFrame>	m_WrapPool;
        private List<RankingGuildInfo>				m_DataList						= new List<RankingGuildInfo>();
		
		public GuildRaidRanking(GameObject root, GameObject baseFrame) : base(root)
		{
			m_BaseFrame										= baseFrame;
			m_BaseFrame.SetActive(false);
			m_WrapPool										= new WrapContentPool<GuildRankingFrame>(m_BaseFrame, m_ScrollView, m_GridTr, OnInitializeItem);
		}
		
		/// <summary>
		/// Same gate as GuildWarRanking.CheckContents, but reading the GUILD_BOSSBATTLE_ENABLE
		/// option.
		/// </summary>
		protected override bool CheckContents()
		{
            int iBossBattleActive                           = (int)GameMgr.GameOption.GetContentsOption((ushort)GameOption.Options.GUILD_BOSSBATTLE_ENABLE);
            if ((int)GameOption.ContentsOption.Off == iBossBattleActive)
		    {
                if (null != m_NoticeLabel)
                {
                    m_NoticeLabel.gameObject.SetActive(true);
                    m_NoticeLabel.text                          = UIMgr.GetString("MSG_CONTENTS_SWITCH_TEXT_UPDATE");
                }
                return false;
            }
            else
            {
                if (null != m_NoticeLabel)
                {
                    m_NoticeLabel.gameObject.SetActive(false);
                }
				return true;
            }
		}
		
        protected override void SendRequest()
        {
            // Requests the GuildRaid kind; its byte value is the index RefreshData reads.
            GameMgr.Network.SendRankingGuild((ushort)ServerType.GAME, (byte)RankingGuildType.GuildRaid);
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			
			m_ReserveRequest								= false;
        }

        protected override void RefreshData()
        {
            // A null GuildRaid entry leaves the tab as it was.
            if (null == GameMgr.PcOwn.m_RankingGuildInfos[(byte)RankingGuildType.GuildRaid])
            {
                return;
            }

            if (0 < m_DataList.Count)
            {
                m_DataList.Clear();
            }

            List<RankingGuildInfo> list						= GameMgr.PcOwn.m_RankingGuildInfos[(byte)RankingGuildType.GuildRaid];
            for (int i = 0; i < list.Count; ++i)
            {
                m_DataList.Add(list[i]);
            }

            if (null != m_NoticeLabel)
            {
                m_NoticeLabel.gameObject.SetActive(0 == m_DataList.Count);
                m_NoticeLabel.text                          = UIMgr.GetString("&(UI_BATTLERANKING_NONUSER)");
            }
			
			m_WrapPool.AddSlot(m_DataList.Count, s_RankingSlotMinCount);
            for (int i = 0; i < m_WrapPool.m_SlotCount; ++i)
            {
                GuildRankingFrame worldFrame					= m_WrapPool.GetSlot(i);
                if (i < m_DataList.Count)
                {
                    worldFrame.Init((RankingGuildType)RankingGuildType.GuildRaid, m_DataList[i], i + 1);
                }
                else
                {
                    worldFrame.SetActive(false);
                }
            }
			
			m_WrapPool.Reposition();
			m_WrapPool.ScrollView.UpdatePosition();
			
			m_ReserveRequest								= (0 < m_DataList.Count) ? false : true;
        }

		/// <summary>
		/// Same index handling as the other guild tabs, passing the GuildRaid type.
		/// </summary>
		public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{		
			if(0 > realIndex)
			{
				realIndex									= realIndex * -1;
			}
			
			if(wrapIndex < m_WrapPool.m_SlotCount)
			{
				GuildRankingFrame frame						= m_WrapPool.GetSlot(wrapIndex);
				
				if (realIndex < m_DataList.Count)
				{
					frame.Init((RankingGuildType)RankingGuildType.GuildRaid, m_DataList[realIndex], realIndex + 1);
				}
				else
				{
					frame.SetActive(false);
				}
			}
		}
    }

    /// <summary>
    /// Personal rank tab with two pages. The default page shows every tier and a daily reward
    /// countdown. The league page shows the player's badge, trophy range, season countdown,
    /// recent-score tier and a list from m_MyRankingPcInfos. RefreshData picks the page from
    /// whether that list has entries.
    /// </summary>
    public class RankInfo : RankingUIBase
    {
        private GameObject		m_RankingInfoDefObject  = null;
        private GameObject		m_DefPageChangeBtnObject  = null;
        private GameObject		m_RankingInfoObject     = null;

        private UILabel         m_LeftDailyTimerLabel   = null;

		private UISprite		m_RankBadgeSprite       = null;
		private UISprite[]		m_RankStepSprites		= new UISprite[2];
		private UILabel         m_RankNameLabel         = null;
		private UILabel         m_RankMyStepLabel       = null;
		private UILabel         m_RankTrophyRangeLabel  = null;
		private UILabel         m_RankLeftSeasonTimeLabel = null;
		private UILabel			m_RankGradeLabel		= null;

		private UISprite        m_RankBadgeRecentlySprite = null;
        private UISprite		m_RankStepRecentlySprite = null;
        private UILabel         m_RankTrophyRecentlyLabel = null;
        private GameObject      m_EmptyRankInfo = null;

        /// <summary>
        /// The player's position in m_MyRankingPcInfos plus one. It keeps its last value when the
        /// player is not in the list.
        /// </summary>
        private int             m_MyGrade               = 0;
        /// <summary>
        /// Collects frame time so that both countdowns tick once per whole second.
        /// </summary>
        private float           m_Timer                 = 0f;
        /// <summary>
        /// Seconds left in the season. UpdateSeasonTimeInfo sets it and Update counts it down; at
        /// zero, Update requests season info.
        /// </summary>
        private ulong			m_LeftSeasonTimer		= 0;
        /// <summary>
        /// Seconds left for the daily league reward. UpdateLeagueTimeInfo sets it, and Update
        /// counts it down and stops at zero.
        /// </summary>
        private int				m_LeftLeagueDailyTimer  = 0;
		
		private List<RankingPcInfo> m_DataList = new List<RankingPcInfo>();
		
        private System.DateTime SeasonEndTimer          = new System.DateTime();

		private WrapContentPool<RankInfoSlotFrame> m_WrapPool;
		
		/// <summary>
		/// Binds both pages through child paths under the root, using the results without null
		/// checks, so each path must exist. Button callbacks are registered by method name on
		/// BattleRankingUI, so the Callback_ names passed here must match its methods.
		/// </summary>
		public RankInfo(GameObject root, GameObject baseFrame) : base(root)
		{
			// Uses the name that Awake passes to Init; Init runs before Awake builds this tab.
			BattleRankingUI battleRankingUI				= GameMgr.UI.Get("UIBattleRanking") as BattleRankingUI;

            // 기본 UI
            Transform defTrRoot                         = m_Tr.Find("Default");

            SetDefaultUI(defTrRoot);

            this.m_RankingInfoDefObject                 = defTrRoot.gameObject;

            UIButton changeUIButton                     = defTrRoot.Find("PageChangeBtn").GetComponent<UIButton>();
            m_DefPageChangeBtnObject = changeUIButton.gameObject;
            // On the default page, this button switches to the league page through the named
            // callback.
            UIMgr.MakeCustomBtnCallback(ref battleRankingUI, ref changeUIButton, "Callback_RankingInfoDefaultPageChangeBtnClicked");

            m_LeftDailyTimerLabel                       = defTrRoot.Find("Timer/TimeLabel").GetComponent<UILabel>();
            // 리그 UI
            Transform trRoot                            = m_Tr.Find("RankingInfo");

            this.m_RankingInfoObject                    = trRoot.gameObject;

            Transform leftInfoArea                      = trRoot.Find("InfoArea");

            changeUIButton                              = leftInfoArea.Find("PageChangeBtn").GetComponent<UIButton>();
            // On the league page, this button goes back to the default page.
            UIMgr.MakeCustomBtnCallback(ref battleRankingUI, ref changeUIButton, "Callback_RankingInfoPageChangeBtnClicked");

            this.m_RankBadgeSprite                      = leftInfoArea.Find("RankBadge").GetComponent<UISprite>();
            // Two step sprites, one on the badge and one next to the rank name; RefreshData sets
            // both from the same table row.
            this.m_RankStepSprites[0]                   = leftInfoArea.Find("RankBadge/RankStep").GetComponent<UISprite>();
			this.m_RankStepSprites[1]					= leftInfoArea.Find("RankLabel/RankStep").GetComponent<UISprite>();
			this.m_RankNameLabel						= leftInfoArea.Find("RankLabel").GetComponent<UILabel>();
            this.m_RankMyStepLabel                      = leftInfoArea.Find("RankLabel/Ranking").GetComponent<UILabel>();
            this.m_RankTrophyRangeLabel                 = leftInfoArea.Find("Trophy").GetComponent<UILabel>();
            this.m_RankLeftSeasonTimeLabel              = leftInfoArea.Find("SeasonTime").GetComponent<UILabel>();

            Transform recentlyScoreGroup                = leftInfoArea.Find("RecentlyScoreGroup");

            this.m_RankBadgeRecentlySprite              = recentlyScoreGroup.Find("RankBadge").GetComponent<UISprite>();
            this.m_RankStepRecentlySprite               = recentlyScoreGroup.Find("RankBadge/RankStep").GetComponent<UISprite>();
            this.m_RankTrophyRecentlyLabel              = recentlyScoreGroup.Find("LadderIcon").GetComponent<UILabel>();
            this.m_EmptyRankInfo                        = recentlyScoreGroup.Find("EmptyRankLabel").gameObject;

            // 리그 도움말
            byte rankTid = 1;
            // Walks RankTIDMax help frames while rankTid goes 1, 2, 5, 8, 11, 14, 17 (plus one
            // after 1, then plus three). These match m_RankTIDs. Each help button's UI_Data
            // receives its tid, which Callback_ClickHelpBtn passes to OpenRankDescWindow.
            for (byte idx = 0; idx < (byte)Property.RankTIDMax; ++idx)
            {
                TableRankData tableData = GameMgr.Table._TableRank.Get(rankTid);

                // Captured before the increment below, so the frame gets the tid its row was read
                // with.
                byte tableId = rankTid;

                if (rankTid == 1)
                {
                    ++rankTid;
                }
                else
                {
                    rankTid += 3;
                }

                // A missing row skips this frame, but rankTid has already moved on, so later
                // frames keep their tids.
                if (tableData == null)
                {
                    continue;
                }

                Transform infoArea = m_Tr.Find(string.Format("Default/RankFrame{0}", (idx + 1)));
                Transform tooltipBtnRoot = infoArea.Find("RankBadge/HelpBtn");
                UILabel label = tooltipBtnRoot.Find("RankName").GetComponent<UILabel>();

                if (null != label)
                {
                    SetRankGradeLabelColor(tableData, ref label);
                }

                UI_Data uiData = tooltipBtnRoot.GetComponent<UI_Data>();
                if (null != uiData)
                {
                    uiData.m_UInt16 = tableId;
                }

                Transform ladderLabel = infoArea.Find("RankLabel");

                if (null == ladderLabel)
                {
                    continue;
                }

                // Shows the tier's TrophyMin, formatted by MakeCommaNum, with a plus sign after
                // it.
                ladderLabel.GetComponent<UILabel>().text = UIMgr.MakeCommaNum(tableData.TrophyMin) + "+";
            }

            // The scroll view and grid come from the league page, replacing what the base
            // constructor looked up. The pool is built only after both are set.
            m_BaseFrame = baseFrame;
            m_BaseFrame.SetActive(false);
            m_ScrollView = trRoot.Find("Scroll View").GetComponent<UIScrollView>();
            m_GridTr = m_ScrollView.transform.Find("Grid");
            m_WrapPool = new WrapContentPool<RankInfoSlotFrame>(m_BaseFrame, m_ScrollView, m_GridTr, OnInitializeItem);
        }
		
        /// <summary>
        /// Sets sprites on RankFrame1 to RankFrame7 of the default page. The tid is idx while idx
        /// is below RankingStepMax, then 5 + RankingStepMax * count: idx 1 and 2 give tids 1 and 2,
        /// and idx 3 to 7 give 5, 8, 11, 14 and 17.
        /// </summary>
        private void SetDefaultUI(Transform root)
        {
            UISprite biSprite									= root.Find("BI").GetComponent<UISprite>();
            UIMgr.SetMainUISprite(ref biSprite, "BI");

            byte rankingStepMax									= (byte)Property.RankingStepMax;
            byte rankingCount									= 0;

            // 이미지 셋팅
            for (int idx = 1; idx <= (int)Property.RankTIDMax; ++idx)
            {
                byte rankTid = (byte)idx;
                if (rankTid >= rankingStepMax)
                {
                    rankTid = (byte)(5 + rankingStepMax * rankingCount);
                    ++rankingCount;
                }

                // Read without a null check, so each of these tids needs a row in the rank table.
                TableRankData tableData							= GameMgr.Table._TableRank.Get(rankTid);
				
                Transform infoArea								= root.Find(string.Format("RankFrame{0}", idx));
				UISprite medalSprite							= infoArea.GetComponent<UISprite>();
                UIMgr.SetMainUISprite(ref medalSprite, "RankMedal_Base");
				UISprite rankBadgeSprite						= infoArea.Find("RankBadge").GetComponent<UISprite>();
                UIMgr.SetMainUISprite(ref rankBadgeSprite, string.Format("RankMedal_{0}", tableData.Icon));

				Transform trRankLabel							= infoArea.Find("RankLabel/Icon");
				// The trophy icon is optional; the frame is skipped when it is absent.
				if( trRankLabel )
				{
					UISprite rankLabel							= trRankLabel.GetComponent<UISprite>();
					if(rankLabel)
						GameMgr.Icon.SetIcon(rankLabel, IconResourceKind.Trophy, 0);
				}

                // 단계 아이콘 셋팅
                for (int stepCnt = 1; stepCnt <= rankingStepMax; ++stepCnt)
                {
					// Sets "RankStep 1" to "RankStep 3" to RankMedal_01 to RankMedal_03 wherever
					// those children exist.
					string stepStr								= stepCnt.ToString();
					trRankLabel									= infoArea.Find("RankStep " + stepStr);
                    if( trRankLabel )
					{
						UISprite rangStepSprite					= infoArea.Find("RankStep " + stepStr).GetComponent<UISprite>();
                        if(rangStepSprite)
							GameMgr.Icon.SetIcon(rangStepSprite, IconMgr.Type.Common, string.Format("RankMedal_0{0}", stepStr));
					}
                }
            }
        }
		
		public override void Open()
		{
			base.Open();
		}

        public override void Update()
        {
            // Subtracting 1 instead of resetting keeps leftover time: after a 1.3 s frame, 0.3 s
            // carries on. Even a long frame advances the countdowns by only one second.
            m_Timer += Time.deltaTime;

            if (m_Timer >= 1f)
            {
                // The label shows the value before the decrement, so it reads 10, 9 and so on down
                // to 1. At zero a season request goes out on every tick until UpdateSeasonTimeInfo
                // sets a new value.
                if (0 < m_LeftSeasonTimer)
                {
                    m_RankLeftSeasonTimeLabel.text = UIMgr.GetString("&(UI_BATTLERANKING_LIMITTIME)") + "  " + UIMgr.SecToTimeText(m_LeftSeasonTimer);
                    --m_LeftSeasonTimer;
                }
                else
                {
                    SendSeasonInfoRequest();
                }

                // 일일 보상
                if (0 < m_LeftLeagueDailyTimer)
                {
                    // The daily label last shows 1, then stops changing without requesting
                    // anything.
                    m_LeftDailyTimerLabel.text = UIMgr.SecToTimeText(m_LeftLeagueDailyTimer);
                    --m_LeftLeagueDailyTimer;
                }

                m_Timer -= 1;
            }
        }

        protected override void SendRequest()
        {
			// The season is requested only when no season time is known. With a positive
			// m_LeftSeasonTimer, expireTime is later than now and the request is skipped. League
			// info is requested every time.
			bool bSendRequestSession							= true;
			if(0 < m_LeftSeasonTimer)
			{
                System.DateTime now = System.DateTime.UtcNow;
                System.DateTime expireTime = now.AddSeconds((long)m_LeftSeasonTimer);
                if(now <= expireTime)
				{
					bSendRequestSession						= false;
				}
			}
			
			if( bSendRequestSession )
			{
                //시즌 정보는 내 정보 사용하자
                GameMgr.Network.SendSeason((ServerType)(ushort)ServerType.GAME);
			}

            // 일일 보상 요청
            GameMgr.Network.SendPcLeagueInfo((ushort)ServerType.GAME);
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);

            m_ReserveRequest                                    = false;
        }
		
		private void SendSeasonInfoRequest()
		{
			// Used by Update when the season countdown reaches zero; it also opens the wait
			// indicator and clears the flag.
			GameMgr.Network.SendSeason((ServerType)(ushort)ServerType.GAME);

            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			
			m_ReserveRequest									= false;
		}

        protected override void RefreshData()
        {
            // Set before anything else, so the next Refresh of this tab requests again and Opens
            // alternate between requesting and redrawing. The list tabs instead keep non-empty
            // data until ResetRequest.
            m_ReserveRequest = true;
            byte rank = GameMgr.PcOwn.Rank;

            // 랭킹 정보가 없다면 기본 페이지를 보여준다.
            bool isEmpty = (null == GameMgr.PcOwn.m_MyRankingPcInfos ||
                0 == GameMgr.PcOwn.m_MyRankingPcInfos.Count);
            // A missing or empty list shows the default page, hides its page button, and returns
            // before any league widget is touched.
            ChangePage(isEmpty);
            SetActivePageChangeBtn(!isEmpty);
            if (isEmpty)
            {
                return;
            }

            // Row for the player's current rank; it is used without a null check.
            TableRankData tableData = GameMgr.Table._TableRank.Get(rank);
			
            SetRankBadgeSprite(tableData, ref m_RankBadgeSprite);
            SetRankStepSprite(tableData, ref m_RankStepSprites[0]);
            SetRankStepSprite(tableData, ref m_RankStepSprites[1]);
            m_RankNameLabel.text = UIMgr.GetString(string.Format("&(UI_BATTLERANKING_INFO_RANKNAME_{0})", tableData.Icon.ToUpper()));
			SetRankGradeLabelColor(tableData, ref m_RankNameLabel);
            m_RankTrophyRangeLabel.text = UIMgr.MakeCommaNum(tableData.TrophyMin) + "~" + UIMgr.MakeCommaNum(tableData.TrophyMax);

            // 주간 최고 점수 기록
            int trophy = GameMgr.PcOwn.CurrentTrophy[3];
            // Searches tids from BegginerTID to 19 inclusive for a row whose trophy range holds
            // CurrentTrophy[3]. On a match, tableData is that row. Without a match it keeps the
            // last row read, for tid 19, and the null checks below act on that.
            for (byte rankTid = (byte)Property.BegginerTID; rankTid <= 19; ++rankTid)
            {
                tableData = GameMgr.Table._TableRank.Get(rankTid);
                if (tableData.TrophyMin <= trophy && tableData.TrophyMax >= trophy)
                {
                    break;
                }
            }

            // The empty label and the three recent-score widgets are switched opposite to each
            // other.
            m_EmptyRankInfo.SetActive(null == tableData);

            m_RankBadgeRecentlySprite.gameObject.SetActive(!(null == tableData));
            m_RankStepRecentlySprite.gameObject.SetActive(!(null == tableData));
            m_RankTrophyRecentlyLabel.gameObject.SetActive(!(null == tableData));

            if (null != tableData)
            {
                SetRankBadgeSprite(tableData, ref m_RankBadgeRecentlySprite);
                SetRankStepSprite(tableData, ref m_RankStepRecentlySprite);

                m_RankTrophyRecentlyLabel.text = UIMgr.MakeCommaNum(trophy);
            }
			
			// 유저 리스트 추가
            MakeRankInfo();

            // m_MyGrade is set by MakeRankInfo, so this line must run after that call.
            m_RankMyStepLabel.text = m_MyGrade + " " + UIMgr.GetString("&(UI_RANK)");
        }

        public void UpdateLeagueTimeInfo(uint dailyTime)
        {
            // The label is set at once and Update counts down from this value. A uint above
            // int.MaxValue turns negative in the cast, and then the countdown does not run.
            m_LeftLeagueDailyTimer = (int)dailyTime;
            m_LeftDailyTimerLabel.text = UIMgr.SecToTimeText(m_LeftLeagueDailyTimer);
        }

        public void UpdateSeasonTimeInfo(ulong seasonTime)
        {
            // A nonzero value stops Update from requesting the season and makes SendRequest skip
            // the season request.
            m_LeftSeasonTimer = (ulong)seasonTime;
            m_RankLeftSeasonTimeLabel.text = UIMgr.GetString("&(UI_BATTLERANKING_LIMITTIME)") + "  " + UIMgr.SecToTimeText(m_LeftSeasonTimer);
        }

        public void SetActivePageChangeBtn(bool active)
        {
            m_DefPageChangeBtnObject.SetActive(active);
        }

        public void ChangePage(bool defaultPage)
        {
            // The two pages are exclusive: true shows the default page and false the league page.
            m_RankingInfoDefObject.SetActive(defaultPage);
            m_RankingInfoObject.SetActive(!defaultPage);
        }
		
		/// <summary>
		/// Copies m_MyRankingPcInfos into m_DataList in order, then fills the pool as the list tabs
		/// do. When an entry's _PcNo matches PcOwn.PcNo, its position is recorded. If the player
		/// appears twice, the later position wins.
		/// </summary>
		private void MakeRankInfo()
		{
            if (null == GameMgr.PcOwn.m_MyRankingPcInfos)
            {
                return;
            }
			
            if (0 < m_DataList.Count)
            {
                m_DataList.Clear();
            }

			List<RankingPcInfo> all							= GameMgr.PcOwn.m_MyRankingPcInfos;
            for (int i = 0; i < all.Count; ++i)
            {
                // 내 PcNo와 같으면 내 순위 이므로 저장
                if (all[i]._PcNo == GameMgr.PcOwn.PcNo)
                {
                    // 순위가 0부터 시작하므로 +1해서 순위대로 넣어줌
                    m_MyGrade = i + 1;
                }
                m_DataList.Add(all[i]);
            }
			
			m_WrapPool.AddSlot(m_DataList.Count, s_RankingSlotMinCount);
			for (int i = 0; i < m_WrapPool.m_SlotCount; ++i)
            {
                RankInfoSlotFrame worldFrame					= m_WrapPool.GetSlot(i);
                if (i < m_DataList.Count)
                {
                    worldFrame.Init(m_DataList[i], i + 1);
                }
                else
                {
                    worldFrame.SetActive(false);
                }
            }
            
			m_WrapPool.Reposition();
			m_WrapPool.ScrollView.UpdatePosition();
		}

		/// <summary>
		/// Same wrap and real index handling as the list tabs, filling RankInfoSlotFrame rows.
		/// </summary>
		public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
		{
			int index										= realIndex;
			int slotIndex									= wrapIndex;
			
            if (0 > index)
            {
                index										= index * -1;
            }
			
            if (slotIndex < m_WrapPool.m_SlotCount)
            {
                RankInfoSlotFrame worldFrame				= m_WrapPool.GetSlot(slotIndex);
                if (index < m_DataList.Count)
                {
                    worldFrame.Init(m_DataList[index], index + 1);
                }
                else
                {
                    worldFrame.SetActive(false);
                }
            }
		}
    }

    /// <summary>
    /// One row of the rank description window for one tid. It shows badge and step sprites,
    /// demotion trophies and the daily reward's cash and resources. A separate background marks the
    /// row when its tid is the player's rank.
    /// </summary>
    private class RankDescFrame
    {
        private Transform                               m_Root = null;

        private Transform Bg                            = null;
        private Transform BgMy                          = null;

        private UISprite                                m_RankMark = null;
        private UISprite                                m_StepMark = null;

        private UIMark                                  m_Trophy = new UIMark();
        private UIMark                                  m_Cash = new UIMark();
        private MoneyMark                               m_MoneyMark = new MoneyMark();

        public RankDescFrame(Transform root)
        {
            m_Root                                      = root;

            Bg                                          = m_Root.Find("Bg");
            BgMy                                        = m_Root.Find("BgMy");

            m_RankMark                                  = m_Root.Find("RankMark").GetComponent<UISprite>();
            m_StepMark                                  = m_Root.Find("StepMark").GetComponent<UISprite>();

            m_Trophy.Init(m_Root, UIMark.Type.Trophy);
            m_Cash.Init(m_Root, UIMark.Type.Cash);
            m_MoneyMark.Init(m_Root);
        }

        /// <summary>
        /// Resets the icons of the three marks; BattleRankingUI.InitData calls it for each row.
        /// </summary>
        public void InitData()
        {
            m_Trophy.InitIcon();
            m_Cash.InitIcon();
            m_MoneyMark.InitIcon();
        }

        public void SetActive(bool active)
        {
            UtilGameObject.SetActive(m_Root.gameObject, active);
        }

        /// <summary>
        /// Returns before any change when the tid has no row. When only the reward row is missing,
        /// it returns after the badge and trophies are set, so the reward texts keep their earlier
        /// values.
        /// </summary>
        public void Refresh(byte rankTID)
        {
            TableRankData tableData = GameMgr.Table._TableRank.Get(rankTID);
            if (tableData == null)
            {
                return;
            }

            // Exact tid equality picks the highlighted background, so only the row for the
            // player's own tier step is marked.
            bool mine                               = (rankTID == GameMgr.PcOwn.Rank);

            UtilGameObject.SetActive(Bg.gameObject, !mine);
            UtilGameObject.SetActive(BgMy.gameObject, mine);

            SetRankBadgeSprite(tableData, ref m_RankMark);
            SetRankStepSprite(tableData, ref m_StepMark);
            // This row shows the demotion threshold, TrophyDemote, rather than TrophyMin.
            m_Trophy.SetText(UIMgr.MakeCommaNum(tableData.TrophyDemote));

            // The reward row is looked up by the rank row's DailyReward id.
            TableRewardData rewardData          = GameMgr.Table._TableReward.Get(tableData.DailyReward);
            if (rewardData == null)
            {
                return;
            }

            m_Cash.SetText(UIMgr.MakeCommaNum(rewardData.Cash));
            m_MoneyMark.SetMoneyValue(MoneyType.Gold, rewardData.Gold);
            m_MoneyMark.SetMoneyValue(MoneyType.Wood, rewardData.Wood);
            m_MoneyMark.SetMoneyValue(MoneyType.Stone, rewardData.Stone);
        }
    }
	
	/// <summary>
	/// Two colours per grade, indexed as [RankGrade, GradientType]. The seven rows follow RankGrade
	/// from BEGINNER to IMMORTAL, so the row count has to match RankGrade.MAX.
	/// </summary>
	private static readonly Color[,]	s_RankGradeGradientColors = new Color[,]
	{
		{ NGUIMath.HexToColor( 0xFFC089FF ), NGUIMath.HexToColor( 0x503526FF ) },
		{ NGUIMath.HexToColor( 0xFFFFCCFF ), NGUIMath.HexToColor( 0x705F52FF ) },
		{ NGUIMath.HexToColor( 0xFFFFFFFF ), NGUIMath.HexToColor( 0x95C5CFFF ) },
		{ NGUIMath.HexToColor( 0xFFE242FF ), NGUIMath.HexToColor( 0x876200FF ) },
		{ NGUIMath.HexToColor( 0xF2FFBFFF ), NGUIMath.HexToColor( 0x00ABFFFF ) },
		{ NGUIMath.HexToColor( 0x6DFFC9FF ), NGUIMath.HexToColor( 0xFF8E00FF ) },
		{ NGUIMath.HexToColor( 0xFFF922FF ), NGUIMath.HexToColor( 0xB00000FF ) }
	};
	
	/// <summary>
	/// Column index into s_RankGradeGradientColors; MAX is the column count.
	/// </summary>
	private enum GradientType
	{
		TOP,
		BOTTOM,

		MAX
	}

	// The tabs under the names the ranking replies open them by.
	public enum BattleRankPage { UserRankingRelated = (int)RankingType.UserRanking, UserRanking = (int)RankingType.UserRanking, GuildRanking = (int)RankingType.GuildRanking, GuildWar = (int)RankingType.GuildWarRanking, GuildRaid = (int)RankingType.GuildRaidRanking }
	/// <summary>
	/// The order of members is the tab index. It indexes m_TabRoot, m_TabSelectedImg and m_SubUI,
	/// and is written into each tab's UI_Data. The member names also build the "{name}ContentsBG"
	/// path in Awake, so renaming or reordering changes which scene object a tab binds to.
	/// </summary>
	public enum RankingType
	{
		RankInfo,
		UserRanking,
        GuildRanking,
        GuildWarRanking,
		GuildRaidRanking,
        Max,
	}

    /// <summary>
    /// RankingStepMax bounds the step icons and the description rows. RankTIDMax is the number of
    /// tier frames on the default page.
    /// </summary>
    public enum Property
    {
        BegginerTID				= 1,
        RankingStepMax			= 3,
        RankTIDMax				= 7,
    }
    /// <summary>
    /// Parsed case-insensitively from a rank row's Icon to pick a gradient row; MAX means no
    /// gradient.
    /// </summary>
    private enum RankGrade : int
    {
        BEGINNER = 0,
        BRONZE,
        SILVER,
        GOLD,
        ANCIENT,
        LEGEND,
        IMMORTAL,

        MAX
    }

    // 화면
    [SerializeField]
    private GameObject		m_ScreenArea            = null;

    [SerializeField]
    private Transform		m_RankDescWindow        = null;

    [SerializeField]
	private Transform		m_LeftBtn               = null;
    [SerializeField]
	private Transform		m_RightBtn              = null;
	[SerializeField]		               
	private UILabel			m_TitleLabel			= null;

    // 랭킹 설명
    [SerializeField]
	private GameObject[]	m_TabRoot				= new GameObject[(int)RankingType.Max];
    [SerializeField]
	private GameObject[]	m_TabSelectedImg		= new GameObject[(int)RankingType.Max];
	
	/// <summary>
	/// Filled in Awake with one tab object per RankingType, at that member's index.
	/// </summary>
	private RankingUIBase[]	m_SubUI					= new RankingUIBase[(int)RankingType.Max];
	
	/// <summary>
	/// Max means no tab has been shown yet, so Open starts on RankInfo. After that, Open returns to
	/// the last tab shown.
	/// </summary>
	private RankingType		m_eLastTab				= RankingType.Max;

    /// <summary>
    /// Three rows, matching RankingStepMax.
    /// </summary>
    private RankDescFrame[] m_RankDescFrames        = new RankDescFrame[3];

    /// <summary>
    /// Tid shown in the description window. It stays 0 until OpenRankDescWindow succeeds, and
    /// Callback_ClickLeftRightBtn ignores clicks while it is 0.
    /// </summary>
    private byte            m_SelectedRankTID       = 0;
	/// <summary>
	/// The tids that the window's arrow buttons step through, in order.
	/// </summary>
	private byte[]			m_RankTIDs				= { 1, 2, 5, 8, 11, 14, 17 };
    /// <summary>
    /// UTC time of the last hourly reset; Update compares only its Hour.
    /// </summary>
    private System.DateTime m_PreResetTime          = new System.DateTime();
    
    [SerializeField]
	private UILabel			m_RankTitleLabel		= null;
    
    [SerializeField] private UserRankingFrame m_UserRaningFrame					= null;
    [SerializeField] private	RankInfoSlotFrame m_RankInfoSlotFrame				= null;
    [SerializeField] private GuildRankingFrame m_GuildRankingFrame					= null;

    private static void SetRankBadgeSprite(TableRankData rankData, ref UISprite sprite)
    {
        // Sprite name is "RankMedal_" followed by the row's Icon.
        UIMgr.SetMainUISprite(ref sprite, string.Format("RankMedal_{0}", rankData.Icon));
    }

    private static void SetRankStepSprite(TableRankData rankData, ref UISprite sprite)
    {
        // Sprite name is "RankMedal_0" followed by Step, so Step 2 gives RankMedal_02.
        UIMgr.SetMainUISprite(ref sprite, string.Format("RankMedal_0{0}", rankData.Step));
    }

	/// <summary>
	/// Maps the row's Icon to a RankGrade and applies that grade's top and bottom colours as the
	/// label's gradient. Text that names no grade turns the gradient off. "gold" gives GOLD and
	/// uses row 3. "9" parses but is not defined, so rankGrade stays MAX.
	/// </summary>
	private static void SetRankGradeLabelColor(TableRankData rankData, ref UILabel label)
	{
		string		rankGradeStr								= rankData.Icon.ToUpper();

		RankGrade	rankGrade									= RankGrade.MAX;
		try
		{
			// 테이블에 입력된 문자열이 enum과 호환되지 않을경우 에러가 발생한다. 
			RankGrade		parseValue							= (RankGrade)Enum.Parse(typeof(RankGrade), rankGradeStr, true);
			// 파싱된 값이 정의된 enum값인지 체크.(string으로 숫자도 변경됨)
			if (true == Enum.IsDefined(typeof(RankGrade), parseValue))
			{
				rankGrade										= parseValue;
			}
		}
		catch (Exception)
		{
			// 여기까지 왔으면 랭크에 대한 데이타 테이블이 이상하게 들어온 것.
			LogMgr.Message("BattleRankingUI", "Need Redefine Grade  UI.");
		}

		// MAX also covers the Icon text "MAX" itself and any caught parse error.
		if (RankGrade.MAX == rankGrade)
		{
			// 설정할 그라디언트 색상 정보가없음. 쓰지말라는 뜻.
			label.applyGradient								= false;
		}
		else
		{
			{
				label.applyGradient							= true;

				label.gradientTop							= s_RankGradeGradientColors[(int)rankGrade, (int)GradientType.TOP];
				label.gradientBottom						= s_RankGradeGradientColors[(int)rankGrade, (int)GradientType.BOTTOM];
			}
		}
	}
	
	/// <summary>
	/// Registers under "UIBattleRanking", tags each tab button with its index, builds the sub-tabs
	/// and description rows, and starts the hourly reset clock. The three guild tabs share
	/// m_GuildRankingFrame as their template.
	/// </summary>
	private void Awake()
	{
		Init("UIBattleRanking", false);
		{
			for (int i = 0; i < (int)RankingType.Max; ++i)
			{
				UI_Data uiData									= m_TabRoot[i].GetComponent<UI_Data>();
				// m_UInt16 holds the tab index for the button; m_SubUInt16 is set to 65535 for
				// every tab.
				uiData.m_UInt16									= (ushort)i;
				uiData.m_SubUInt16								= 65535;
				m_TabSelectedImg[i].SetActive(false);
				
				// 서브UI 생성
				string name										= ((RankingType)i).ToString();
				// Every RankingType member before Max needs this child, because .gameObject is
				// read without a null check.
				GameObject subRoot								= m_ScreenArea.transform.Find(string.Format("BG/ContentArea/{0}ContentsBG", name)).gameObject;
				Type type										= Type.GetType(string.Format("BattleRankingUI+{0}", name));
                
                //---------------------------------------------------------------------------------------------------
				// 순위정보
				if( i == (int)RankingType.UserRanking )
					m_SubUI[i]									= new UserRanking(subRoot, m_UserRaningFrame.gameObject);
                //---------------------------------------------------------------------------------------------------
				else if ( i == (int)RankingType.RankInfo )
					m_SubUI[i]									= new RankInfo(subRoot, m_RankInfoSlotFrame.gameObject);
                //---------------------------------------------------------------------------------------------------
				else if ( i == (int)RankingType.GuildRanking)
					m_SubUI[i]									= new GuildRanking(subRoot, m_GuildRankingFrame.gameObject);
                //---------------------------------------------------------------------------------------------------
				else if ( i == (int)RankingType.GuildRaidRanking)
					m_SubUI[i]									= new GuildRaidRanking(subRoot, m_GuildRankingFrame.gameObject);
                //---------------------------------------------------------------------------------------------------
				else if ( i == (int)RankingType.GuildWarRanking)
					m_SubUI[i]									= new GuildWarRanking(subRoot, m_GuildRankingFrame.gameObject);
                //---------------------------------------------------------------------------------------------------
			}
		}

		// 랭크 안내
		{
			Transform window									= m_RankDescWindow.Find("WindowBG");

			// Rows named RankFrame1 to RankFrame3 under WindowBG.
			for (int i = 0; i < 3; ++i)
            {
                Transform control           = window.Find(string.Format("RankFrame{0}", i + 1));

                m_RankDescFrames[i]         = new RankDescFrame(control);
            }

			// The window starts hidden through the same tween that closes it.
			CloseRankDescWindow();
		}

        // Starts the clock, so the first reset happens at the next change of UTC hour.
        m_PreResetTime                                      = System.DateTime.UtcNow;
	}

	private void Update()
	{
		// 랭크 정보 UI의 시간 갱신
		{
			// Only index 0, RankInfo, gets a per-frame Update. Its countdowns keep running while
			// another tab is shown.
			int index											= 0;
			if (null != m_SubUI)
			{
				if (null != m_SubUI[index])
				{
					m_SubUI[index].Update();
			}
			}
		}

	    // 정해진 시간에 슬롯을 초기화 한다.
        if (System.DateTime.UtcNow.Hour != this.m_PreResetTime.Hour)
        {
		        // When the hour differs from the stored one, every tab is told to request again on
		        // its next Open. Going from 10:59 to 11:00 triggers this once.
		        m_PreResetTime = System.DateTime.UtcNow;
			    for (int i = 0; i < (int)RankingType.Max; ++i)
			    {
                    m_SubUI[i].ResetRequest();
		        }
		    }
	}

    public override void InitData()
    {
        // The three description rows reset their icons after the base class's InitData.
        base.InitData();

        for (int i = 0; i < 3; ++i)
        {
            m_RankDescFrames[i].InitData();
        }
    }

	public override bool Open(params object[] param)
	{
		// Stops when the base Open refuses. Callback_TabChange skips a tab whose selected image is
		// still active, so reopening does not refresh that tab.
		if (false == base.Open(param))
			return false;
		
		Callback_TabChange((ushort)((m_eLastTab == RankingType.Max) ? RankingType.RankInfo : m_eLastTab));
		return true;
	}

	/// <summary>
	/// Switches tabs without the check in Callback_TabChange, so it reopens and refreshes even the
	/// current tab.
	/// </summary>
	public void SetSubUIData(ushort uType)
	{
		ShowContentsBG(uType);
	}
	
	private void ShowContentsBG(ushort uType)
	{
		// prepare
		{
			// uType is used as the RankingType index and must be below Max.
			m_eLastTab											= (RankingType)uType;
		}

		for(int i = 0; i < (int)RankingType.Max; ++i)
		{
			// Marks and opens the chosen tab and closes every other one.
			UtilGameObject.SetActive(m_TabSelectedImg[i], (0 <= uType) && (i == uType));
			if( uType == i )
				m_SubUI[i].Open();
			else
				m_SubUI[i].Close();
		}
	}

    public void SetLeagueInfoTime(uint dailyTime)
    {
        // Passes the daily league time to the RankInfo tab.
        RankInfo rankInfo = m_SubUI[(int)RankingType.RankInfo] as RankInfo;
        rankInfo.UpdateLeagueTimeInfo(dailyTime);
    }

    public void SetSeasonInfoTime(ulong seasonTIme)
    {
        // Passes the season time to the RankInfo tab.
        RankInfo rankInfo = m_SubUI[(int)RankingType.RankInfo] as RankInfo;
        rankInfo.UpdateSeasonTimeInfo(seasonTIme);
    }

    /// <summary>
    /// Position of m_SelectedRankTID in m_RankTIDs: tid 8 gives 3. A tid not in the array gives 7,
    /// the array length.
    /// </summary>
    private int GetCurIndex()
    {
        for (int i = 0; i < m_RankTIDs.Length; ++i)
        {
            if (m_RankTIDs[i] != m_SelectedRankTID)
            {
                continue;
            }

            return i;
        }

        return m_RankTIDs.Length;
    }

    /// <summary>
    /// Fades the window in, shows the arrows that have a neighbour in m_RankTIDs, and sets the
    /// coloured title. It then hides all three rows and fills rows with consecutive tids starting
    /// at rankTID. For tid 5, rows 0 to 2 get 5, 6 and 7; for tid 1, only row 1 is filled, with tid
    /// 1.
    /// </summary>
    public void OpenRankDescWindow(byte rankTID)
    {
        TableRankData rankData = GameMgr.Table._TableRank.Get(rankTID);
        if (rankData == null)
        {
            return;
        }

        this.StartTweenAlpha(this.m_RankDescWindow.gameObject, true);

        m_SelectedRankTID = rankTID;

        int curIdx = GetCurIndex();
        // At index 0 the left arrow hides; at index 6 the right arrow hides.
        UtilGameObject.SetActive(m_LeftBtn.gameObject, (0 <= curIdx - 1));
        UtilGameObject.SetActive(m_RightBtn.gameObject, (curIdx + 1 < m_RankTIDs.Length));
		
        m_RankTitleLabel.text                   = UIMgr.GetString("MSG_BOX_TITLE_RANKINGREWARD", UIMgr.GetString("&(UI_BATTLERANKING_INFO_RANKNAME_" + rankData.Icon.ToUpper() + ")"));
		SetRankGradeLabelColor(rankData, ref m_RankTitleLabel);

        int count                                   = (int)Property.RankingStepMax;
        int idx                                     = 0;

        for (int i = idx; i < count; ++i)
        {
            m_RankDescFrames[i].SetActive(false);
        }

        // 베기너는 0단계 뿐이다.
        if (rankTID == (byte)Property.BegginerTID)
        {
            count                                   = (int)m_RankDescFrames.Length - 1;
            ++idx;
        }

        for (; idx < count; ++idx)
        {
            // A missing row skips that slot without advancing rankTID, so the next slot reads the
            // same tid again.
            rankData                                = GameMgr.Table._TableRank.Get(rankTID);
            if (rankData == null)
            {
                continue;
            }

            m_RankDescFrames[idx].SetActive(true);
            m_RankDescFrames[idx].Refresh(rankTID);
            ++rankTID;
        }
    }

    public void CloseRankDescWindow()
    {
        this.StartTweenAlpha(this.m_RankDescWindow.gameObject, false);
    }
	
	//닫기 버튼 Callback입니다.
	public void Callback_Close()
	{
		// Clearing every selected image lets the next Open's Callback_TabChange pass its check and
		// refresh the last tab.
		for(int i = 0; i < (int)RankingType.Max; ++i)
		{
			m_SubUI[i].Close();
			UtilGameObject.SetActive(m_TabSelectedImg[i], false);
		}

        Close();
    }
	
	public void Callback_TabChange(ushort uType)
    {
        // A click on the tab already marked selected does nothing, so tapping the current tab
        // neither requests nor redraws.
        if (!m_TabSelectedImg[uType].activeSelf)
        {
		    ShowContentsBG(uType);
	    }
    }

    public void Callback_VisitGuild(RankingGuildInfo info)
    {
        // Requests information for the clicked guild by its _GuildNo.
        GameMgr.Network.SendGuildInfo(2, info._Guild._GuildNo);
    }

    public void Callback_RankingInfoDefaultPageChangeBtnClicked()
    {
        // Shows the league page of the RankInfo tab.
        RankInfo rankInfo = m_SubUI[(int)RankingType.RankInfo] as RankInfo;
        rankInfo.ChangePage(false);
    }

    public void Callback_RankingInfoPageChangeBtnClicked()
    {
        // Shows the default page of the RankInfo tab.
        RankInfo rankInfo = m_SubUI[(int)RankingType.RankInfo] as RankInfo;
        rankInfo.ChangePage(true);
    }
	
	public void Callback_RankingInfoPageVisitBtnClicked(UI_Data data)
	{
		// The player number comes from the clicked row's m_Int64. A value of -1 and the player's
		// own PcNo are ignored. Otherwise all tabs and the window close before the battle event
		// hook is added and the scouting request is sent.
		long					PcNo					= data.m_Int64;
		if (-1L == PcNo)
        {
			return;
        }
		
        if (GameMgr.PcOwn.PcNo == PcNo)
        {
			return;
        }
		
		for(int i = 0; i < (int)RankingType.Max; ++i)
		{
			m_SubUI[i].Close();
			UtilGameObject.SetActive(m_TabSelectedImg[i], false);
		}
		
		Close();
		
		UtilGameUI.AddBattleStartEndEvent();
		
		{
			GameMgr.ProcGame.SendBattleScouting(BattleType.Try, PcNo, true);
		}
	}

    public void Callback_ClickHelpBtn(UI_Data data)
    {
        // The help button's UI_Data holds the tid written by RankInfo's constructor.
        OpenRankDescWindow((byte)data.m_UInt16);
    }

    public void Callback_CloseRankDescWindow()
    {
        CloseRankDescWindow();
    }

    public void Callback_ClickLeftRightBtn(Transform next)
    {
        // Ignored until the window has shown a tid.
        if (this.m_SelectedRankTID == 0)
        {
            return;
        }

        // The left button steps back and any other transform steps forward; results outside the
        // array are ignored. From tid 8 (index 3), left opens 5 and right opens 11.
        int curIdx = GetCurIndex();
        if ((this.m_LeftBtn) == next)
        {
            --curIdx;
        }
        else
        {
            ++curIdx;
        }

        if (0 <= curIdx &&
            curIdx < (int)this.m_RankTIDs.Length)
        {
            OpenRankDescWindow(this.m_RankTIDs[curIdx]);
        }
    }
}
