/*
 * Lets a guild member pick a guild raid and request its start. InitData clones one RaidFrame per
 * row of the guild raid table into a grid and keys each frame by table id. Open then shows either
 * that list, refreshed with current medal costs, or a message screen, depending on the bool in its
 * first argument. Clicking a frame marks it as selected, and the raid button checks guild medals
 * against that raid's cost before sending the start request to the lobby server. The help window
 * is tracked as the one open sub-window, and the back action closes it before closing the whole
 * screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildRaidRequestUI : WrapUIBase
{
    /// <summary>
    /// HelpPopup is an index into m_SubWindows. Max sizes that array and also marks that no
    /// sub-window is open.
    /// </summary>
    enum SubWindowType
    {
        HelpPopup,

        Max
    };

    /// <summary>
    /// Number of help pages. Their frames are named DescFrame1 to DescFrame4 through
    /// HELP_CONTENTS_FRAME_NAME.
    /// </summary>
    const int    MAX_PAGE = 4 ;
    const string HELP_CONTENTS_FRAME_NAME = "DescFrame{0}" ;

    /// <summary>
    /// Wraps one cloned raid entry. Its UI_Data holds the table id, and Table caches the matching
    /// guild raid row, which supplies the medal cost and member count.
    /// </summary>
    class RaidFrame
    {
		public RaidFrame(Transform root)
		{
            m_tr       	= root ;
            m_Data     	= m_tr.GetComponent<UI_Data>() ;
            m_SelectImg = m_tr.Find("BG/SelectImg").gameObject ;
            m_Name		= m_tr.Find("Name").GetComponent<UILabel>() ;
            m_NeedMedal 		= m_tr.Find("Medal").GetComponent<UILabel>() ;
            m_RecommendMember 	= m_tr.Find("RecommendMember").GetComponent<UILabel>() ;
            
            Select(false) ;
        }
        
        /// <summary>
        /// Reads the id from UI_Data and gives 0 when the frame has no UI_Data. Setting the id also
        /// reloads Table from the guild raid table.
        /// </summary>
        public uint TID { get { return (null == m_Data ? 0 : m_Data.m_UInt32); } private set 
            {
                Table = GameMgr.TableGuildRaid.Get(value);
                if (null != m_Data)
                {
                    m_Data.m_UInt32 = value ;
                }
            }
        }

		public TableGuildRaidData Table { get; private set; }
        
        /// <summary>
        /// Redraws the entry for a raid id. The name key is built from the id, the needed medals
        /// turn red when the player's guild medals fall short, and the recommended member count
        /// comes from the table. Table must resolve for the id, because its fields are read
        /// directly.
        /// </summary>
        public void Init(uint tid)
        {
			TID = tid;
            m_Data.m_UInt32 = tid;
			m_Name.text				= UIMgr.GetString(string.Format("&(UI_GUILDRAID_MAP{0})", tid));
			m_NeedMedal.text		= UIMgr.MakeCommaNum(Table.ReqMedal) ;
			m_NeedMedal.color		= GameMgr.Money.IsHavingEnoughGuildMedal(Table.ReqMedal) ? Color.white : Color.red;
			m_RecommendMember.text	= UIMgr.GetString("&(UI_GUILDRAID_MAP1_NEEDMEMBER)", Table.NeedMember);
        }

        /// <summary>
        /// Returns false when guild medals are below the raid's required amount, and shows a
        /// message box about it only when notice is true.
        /// </summary>
        public bool CheckStartable(bool notice = true)
		{
			if (GameMgr.Money.IsHavingEnoughGuildMedal(Table.ReqMedal) == false)
			{
				if (notice)
				{
					MessageBox.Param _param = new MessageBox.Param ("&(UI_BATTLE_TITLE_TYPE9)", "&(UI_GUILDRAID_NEEDMEDAL)", null, MessageBox.MsgBoxStyle.Default, false);
					GameMgr.Message.MessageBoxUI (_param, false, true);
				}
                return false ;
            }

            return true ;
        }

        public void Select(bool select)
        {
            UtilGameObject.SetActive(m_SelectImg, select) ; 
        }
        Transform m_tr ;
        UI_Data m_Data ;

        GameObject m_SelectImg ;
        UILabel m_Name ;
        UILabel m_NeedMedal ;
        UILabel m_RecommendMember ;
    } ;

	Transform m_ScreenArea;

	GameObject	m_AccessScreen;
	GameObject	m_NoAccessScreen;
	/// <summary>
	/// Raid frames keyed by table id. InitData fills them, and refresh, selection and the start
	/// request all use them.
	/// </summary>
	Dictionary<uint, RaidFrame>	m_RaidFrames = new Dictionary<uint, RaidFrame>();
	UILabel			m_MedalCount;
	UIGrid			m_Grid;
	
	// NoAccess Screen.
	UILabel			m_MessageLabel;

	// RaidFrame.
	GameObject		m_RaidFrameBase;
    /// <summary>
    /// Id of the selected raid; 0 means no raid is selected.
    /// </summary>
    uint            m_SelectedTID;
    Transform[]     m_SubWindows = new Transform[(int)SubWindowType.Max] ;
    /// <summary>
    /// Becomes true once the help pages' labels are wired for drag scrolling, so Open does that
    /// wiring only the first time.
    /// </summary>
    bool            m_bInitHelpWindow = false;
    /// <summary>
    /// The sub-window that is open, or Max when none is. ActiveSubWindow keeps this value in step
    /// with the windows.
    /// </summary>
    SubWindowType   OpenedSubWindowType { get; set; }


    void Awake()
    {
        Init("UIGuildRaidRequest", false) ;
        m_ScreenArea = m_Transform.Find("ScreenArea");

		m_AccessScreen = m_ScreenArea.Find("AccessScreen").gameObject;
		m_NoAccessScreen = m_ScreenArea.Find("NoAccessScreen").gameObject;
		
		// Access Screen.
		m_MedalCount = m_AccessScreen.transform.Find("MedalCount").GetComponent<UILabel>();
		
		// Medal Sprite.
		UISprite icon = m_MedalCount.transform.Find("MedalImg").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(icon, IconMgr.Type.Common, "Icon_Medal");
		
		// Grid.
		m_Grid = m_AccessScreen.transform.Find("Grid").GetComponent<UIGrid>();
		
		// Base.
		m_RaidFrameBase = m_AccessScreen.transform.Find("RaidFrame").gameObject;
		
		// RaidFrame Medal Sprite.
		icon = m_RaidFrameBase.transform.Find("MedalImg").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(icon, IconMgr.Type.Common, "Icon_Medal");
		
		// Set Inactive.
		UtilGameObject.SetActive(m_RaidFrameBase, false);
		
		// NoAccess Screen.
		m_MessageLabel = m_NoAccessScreen.transform.Find("Frame/MessageLabel").GetComponent<UILabel>();

        {
            // The help window is the only sub-window registered, and it is looked up by name under
            // ScreenArea.
            m_SubWindows[(int)SubWindowType.HelpPopup] = m_ScreenArea.Find("HelpWindow");
        }
    }

	/// <summary>
	/// Builds the raid list from the table. Each table key produces a clone of the hidden RaidFrame
	/// template, which is initialised with that key and stored under its TID. Dictionary.Add throws
	/// on a repeated key, so every frame must resolve to a distinct TID. Close at the end clears
	/// any selection and open sub-window.
	/// </summary>
	public override void InitData()
	{
		// Base.
		base.InitData();

		// Clear RaidFrame Dic and Create new.
		m_RaidFrames.Clear();
		List<Transform> childList = m_Grid.GetChildList();
		Dictionary<uint, TableGuildRaidData>.Enumerator itor = GameMgr.TableGuildRaid.GetEnumerator();

		while (itor.MoveNext())
		{
			GameObject	clone = NGUITools.AddChild(m_Grid.gameObject, m_RaidFrameBase);
			UtilGameObject.SetActive(clone, true);
			RaidFrame	FrameData = new RaidFrame(clone.transform);
			FrameData.Init(itor.Current.Key);
			childList.Add(clone.transform);
			m_RaidFrames.Add(FrameData.TID, FrameData);
		}

		// Reposition root grid.
		m_Grid.Reposition();
        Close() ;
	}

	/// <summary>
	/// param[0] must be a bool. When it is false, param[1] must be the string key of the message
	/// shown instead of the raid list.
	/// </summary>
	public override bool Open(params object[] param)
	{
		if (false == base.Open(param))
		{
			return false;
		}
		
		// Valid Check.
        bool isValid = (bool)param[0] ;
        UtilGameObject.SetActive(m_AccessScreen, isValid);
        UtilGameObject.SetActive(m_NoAccessScreen, isValid == false);
        if (isValid)
		{
			RefreshRaid();
		}
		else
		{
			m_MessageLabel.text = UIMgr.GetString((string)param[1]);
		}

        // sub_window 초기화
        if (m_bInitHelpWindow == false)
        {
            // For each help page, the DescLabel is hooked to its scroll view so that dragging the
            // label scrolls the page.
            for (int i = 0; i < MAX_PAGE; ++i)
            {
                UIScrollView uiScrollView = m_SubWindows[((int)(SubWindowType.HelpPopup))].Find("WindowBG/" + string.Format(HELP_CONTENTS_FRAME_NAME, i + 1) + "/ScrollView").GetComponent<UIScrollView>();
                if (null != uiScrollView)
                {
                    UIMgr.SetLabelDrag(uiScrollView, uiScrollView.transform.Find("DescLabel").GetComponent<UILabel>());
                }
            }
            m_bInitHelpWindow = true;
        }



        return true;
	}

	public override bool Close()
	{
		if (false == base.Close())
		{
			return false;
		}

        // Selecting id 0 clears the mark on every frame whose TID is not 0.
        SelectRaid(0);
        ActiveSubWindow(OpenedSubWindowType, false);

        return true;
	}

	public override void Callback_Back()
	{
        // Back closes an open sub-window first and closes the whole screen only when no sub-window
        // is open.
        if (OpenedSubWindowType != SubWindowType.Max)
        {
            ActiveSubWindow(OpenedSubWindowType, false);
        }
        else
        {
            Close();
        }
    }

	// 길드 레이드를 이용할 수 있는가?
	bool IsValidOpenStatus()
	{
		if (null == GameMgr.Guild)
		{
			return false ;
		}

		if (false == GameMgr.Guild.IsGuildMember())
		{
			MessageBox.Param _param = new MessageBox.Param ("&(UI_BATTLE_TITLE_TYPE9)", "&(UI_GUILDRAID_NOGUILD)", null, MessageBox.MsgBoxStyle.Default, false);
			GameMgr.Message.MessageBoxUI (_param, false, true);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Reruns Init on every frame so that medal costs and colours reflect the current medal
	/// balance, then shows the guild's medal count.
	/// </summary>
	void RefreshRaid()
	{
		Dictionary<uint, RaidFrame>.Enumerator frameItor = m_RaidFrames.GetEnumerator();

		while (frameItor.MoveNext())
		{
			frameItor.Current.Value.Init(frameItor.Current.Key);
		}

		m_MedalCount.text = UIMgr.MakeCommaNum(GameMgr.Guild.Medal);
	}

    /// <summary>
    /// Marks only the frame whose TID equals tid and records it as the selection.
    /// </summary>
    void SelectRaid(uint tid)
    {
        Dictionary<uint, RaidFrame>.Enumerator frameItor = m_RaidFrames.GetEnumerator();
        while (frameItor.MoveNext())
        {
            frameItor.Current.Value.Select(frameItor.Current.Value.TID == tid);
        }

        m_SelectedTID = tid;
    }

	public void Callback_ClickRaidFrame(uint tid) 	
	{
        if(tid == 0)
        {
            return;
        }

        SelectRaid(tid);
    }

    public void Callback_ClickBtnCancle()
	{
        Close();
	}

    /// <summary>
    /// Starts the selected raid only if a raid is selected, its frame exists and CheckStartable
    /// passes. Otherwise it returns without sending anything, showing the medal message box only
    /// when medals are short.
    /// </summary>
    public void Callback_ClickBtnRaid()
	{
        if (m_SelectedTID == 0)
        {
            return;
        }

        RaidFrame frame = null;
        if (false == m_RaidFrames.TryGetValue(m_SelectedTID, out frame))
		{
			return;
		}

        if(false == frame.CheckStartable())
        {
            return;
        }

		// The screen closes right after the request is sent, which also clears the selection.
		GameMgr.Network.SendGuildRaidStart(ServerType.Lobby, m_SelectedTID);

		Close();
    }

    public void Callback_ClickBtnHelp()
	{
        ActiveSubWindow(SubWindowType.HelpPopup, true);
    }

	public void Callback_ClickExitBtnHelp()
	{
        ActiveSubWindow(SubWindowType.HelpPopup, false);
    }
    
    /// <summary>
    /// Opening a sub-window first closes the one already open through a recursive call, then
    /// records the new one. Closing resets the record to Max. Unity's implicit object check skips a
    /// missing transform before StartTweenAlpha is called.
    /// </summary>
    void ActiveSubWindow(SubWindowType subWindowType, bool active)
    {
        if (active)
        {
            if(OpenedSubWindowType != SubWindowType.Max)
            {
                ActiveSubWindow(OpenedSubWindowType, false);
            }

            OpenedSubWindowType = subWindowType ;
        }
        else
        {
            OpenedSubWindowType = SubWindowType.Max ;
        }

        if(subWindowType != SubWindowType.Max && m_SubWindows[(int)subWindowType])
        {
            StartTweenAlpha(m_SubWindows[(int)subWindowType].gameObject, active);
        }
    }
}
