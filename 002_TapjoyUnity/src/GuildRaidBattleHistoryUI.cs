/*
 * Shows the attack history of one guild raid. Open(raidKey) stores the key, hides the back button
 * while the guild raid battle UI is open, and fills a pooled grid with one BattleHistory row per
 * entry in GameMgr.Guild's history dictionary for that key. Each row keeps its battle key and
 * player number on its UI_Data, and Callback_ClickReplayRaid reads them to request a replay. When
 * a battle ends, onBattleEnd reopens with the last key so the list is rebuilt from current data,
 * and Close empties the pool.
 */
using UnityEngine;

public class GuildRaidBattleHistoryUI : WrapUIBase
{
    public class BattleHistory : GridFrameBase
    {
        /// <summary>
        /// Binds the row's labels and sprites by child name under the cloned root, so the row
        /// prefab must contain every one of these children or GetComponent is called on a null Find
        /// result.
        /// </summary>
        public BattleHistory(GameObject root, Transform parent) : base(root, parent)
        {
            m_HeroIcon      = root.transform.Find("HeroIcon").GetComponent<UISprite>() ;
			m_RaceMark      = root.transform.Find("RaceMark").GetComponent<UISprite>() ;
            m_LevelLabel    = root.transform.Find("LevelLabel").GetComponent<UILabel>() ;
            m_PcNameLabel   = root.transform.Find("PcNameLabel").GetComponent<UILabel>() ;
            m_GuildGradeLabel = root.transform.Find("GuildGradeLabel").GetComponent<UILabel>() ;
            m_PointLabel    = root.transform.Find("PointLabel").GetComponent<UILabel>() ;
            m_EndTimeLabel  = root.transform.Find("EndTimeLabel").GetComponent<UILabel>() ;
        }

        /// <summary>
        /// Fills one row from a history entry. The battle key and player number go onto the row's
        /// UI_Data so that clicking the row passes them to Callback_ClickReplayRaid. The hero icon
        /// is set only when the main hero id is found in the object table; otherwise the icon is
        /// left as it was.
        /// </summary>
        public void Init (GuildRaidBattleHistory guildRaidBattleHistory)
        {
            UI_Data uiData      = m_tr.gameObject.GetComponent<UI_Data>() ;
			uiData.m_UInt64     = guildRaidBattleHistory._BattleInfoKey;
			uiData.m_Int64		= guildRaidBattleHistory._PcNo;

            TableObjectData obj_Data = GameMgr.TableObject.Get(guildRaidBattleHistory._MainHeroTid) ;
            if (obj_Data != null)
            {
                GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, obj_Data.Icon);
            }

            // The race value is used as an index into GlobalValue.s_Prefix_Race, so it must fall
            // within that array.
            m_RaceMark.spriteName = "RaceMark_" + GlobalValue.s_Prefix_Race[guildRaidBattleHistory._Race];
            m_LevelLabel.text           = UIMgr.GetString("MSGV_COMMON_LV", guildRaidBattleHistory._Lv) ;
            m_PcNameLabel.text          = guildRaidBattleHistory._PcNm ;
            // The grade number is cast to GuildMemberGrade, and the enum name is uppercased to
            // build the string key MSG_GUILD_GRADE_<NAME>.
            m_GuildGradeLabel.text      = UIMgr.GetString("MSG_GUILD_GRADE_" + ((GuildMemberGrade)guildRaidBattleHistory._Grade).ToString().ToUpper()) ;
            m_PointLabel.text           = UIMgr.MakeCommaNum(guildRaidBattleHistory._Point) ;
            // The end time arrives as a file time and is converted with TimeUtil.FileTimeToLong
            // before it is formatted for display.
            m_EndTimeLabel.text         = UIMgr.GetString("MSG_COMMON_TIMEEND", UIMgr.DisplayLogoutTime(TimeUtil.FileTimeToLong(guildRaidBattleHistory._EndTime)));
        }

        UILabel m_LevelLabel ;
        UILabel m_PcNameLabel ;
        UILabel m_GuildGradeLabel ;
        UILabel m_PointLabel ;
        UILabel m_EndTimeLabel ;
        UISprite m_HeroIcon ;
        UISprite m_RaceMark ;
    }

    Transform m_ScreenArea;
    GameObject m_BackBtn;
    UILabel   m_NameLabel ;
    UILabel   m_PointLabel ;
    UILabel   m_AttackLabel ;

    GridPool<BattleHistory> m_GridPoolHistorySlot ;

	/// <summary>
	/// Key of the raid shown last. A value of 0 means none has been shown, and onBattleEnd then
	/// reopens the window without a refresh.
	/// </summary>
	ulong m_LastRaidKey = 0;
    void Awake()
    {
        Init("UIGuildRaidBattleHistory", false) ;
        m_ScreenArea = m_Transform.Find("ScreenArea");
        Transform frame = m_ScreenArea.Find("Frame");
        m_BackBtn = frame.Find("Title/BackBtn").gameObject ;

        // Info
        Transform tr_Info = frame.Find("Info");
        m_NameLabel     = tr_Info.Find("NameLabel").GetComponent<UILabel>() ;
        m_PointLabel    = tr_Info.Find("PointLabel").GetComponent<UILabel>() ;
        m_AttackLabel   = tr_Info.Find("AttackLabel").GetComponent<UILabel>() ;

        // History
        Transform tr_HistoryList = frame.Find("Contents/ListArea");
        // Row frames come from a pool that clones CloneHistoryFrame and places the clones under
        // ScrollView/Grid.
        m_GridPoolHistorySlot = GridPool<BattleHistory>.CreateInstance(tr_HistoryList, "Pool", "CloneHistoryFrame", "ScrollView/Grid", "ScrollView");
    }

	public override void InitData ()
	{
		base.InitData();
		// Closing right after base setup runs Close's pool cleanup and scroll unlock.
		Close() ;
	}

	// 외부로 선언하기 위해.
	public void Open(ulong raidKey)
	{
		Open();

		m_LastRaidKey = raidKey;

		BattleGuildRaidUI guildRaidUI = (GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI);
		// The back button is shown only when the guild raid battle UI is absent or not open.
		UtilGameObject.SetActive(m_BackBtn, guildRaidUI == null || !guildRaidUI.IsOpen());

    	RefreshGuildRaidBattleHistory(raidKey);
	}
    
    public override bool Close()
    {
        if (false == base.Close())
        {
            return false;
        }

        // ClearGrid runs only once the window is initialised. SetLockScroll(false) below releases
        // any scroll lock the pool holds.
        if(m_bInit)
        {
            m_GridPoolHistorySlot.ClearGrid(true);
        }

        if(m_GridPoolHistorySlot != null)
        {
            m_GridPoolHistorySlot.SetLockScroll(false);
        }

        return true ;
    }

	public override void onBattleEnd()
	{
		// Reopening with the stored key rebuilds the rows, so the battle that just finished
		// appears in the list.
		if (m_LastRaidKey != 0)
		{
			// 전투가 끝나면 갱신이 되도록 다시 오픈시켜준다.
			Open(m_LastRaidKey);
		}
		else
		{
			Open();
        }
	}

    // 전투 이력
    public void RefreshGuildRaidBattleHistory (ulong raidKey)
	{
        // Clearing first keeps repeated refreshes from stacking rows. If the key has no entry, the
        // grid stays empty and the three info labels keep their previous text.
        m_GridPoolHistorySlot.ClearGrid(true);
        if (GameMgr.Guild.m_GuildRaidBattleHistoryDic.TryGetValue(raidKey, out GuildMgr.GuildRaidBattleInfo guildRaidBattleInfo))
        {
            TableGuildRaidData guildRaidTable = GameMgr.TableGuildRaid.Get(guildRaidBattleInfo.m_TId) ; 
            if (guildRaidTable != null)
            {
                m_NameLabel.text = UIMgr.GetString(guildRaidTable.Name) ;
            }

            m_PointLabel.text = UIMgr.GetString("MSG_BATTLE_GUILDRAID_RAIDPOINT", UIMgr.MakeCommaNum(guildRaidBattleInfo.m_Point), UIMgr.MakeCommaNum(guildRaidBattleInfo.m_PointMax));
            // The attack count is the number of history entries, so it always matches the number
            // of rows built below.
            m_AttackLabel.text = UIMgr.GetString("MSG_BATTLE_GUILDRAID_ATTACKED", UIMgr.MakeCommaNum(guildRaidBattleInfo.m_Histories.Count));

            for (int i = 0; i < guildRaidBattleInfo.m_Histories.Count; ++i)
            {
                BattleHistory history = m_GridPoolHistorySlot.GetFrameInstance() ;
                history.Init(guildRaidBattleInfo.m_Histories[i]);
                m_GridPoolHistorySlot.AddToGrid(history);
            }
        }

        // This runs even when no rows were added, so the grid layout matches the cleared state.
        m_GridPoolHistorySlot.RefreshGrid();
	}

    public void Callback_Close()
    {
        Close() ;
    }

	public void Callback_ClickReplayRaid(UI_Data uiData)
	{
		// No replay is requested when the row's battle key is 0 or its player number is -1.
		if (uiData.m_UInt64 == 0)
		{
			return;
		}

		if (uiData.m_Int64	== -1)
		{
			return;
		}

		// The battle start and end event is registered before the replay request is sent with the
		// player number and battle key.
		UtilGameUI.AddBattleStartEndEvent();
		GameMgr.ProcGame.SendBattleReplay(BattleType.GuildRaidHistory, uiData.m_Int64, uiData.m_UInt64);
	}
};
