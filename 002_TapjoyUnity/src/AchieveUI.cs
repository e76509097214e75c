/*
 * Shows either the daily quest list or the multi-step achievement list in one pooled scrolling
 * grid, and lets the player claim rewards from it. Open picks the mode from the pending reward
 * counts. UpdateDailyQuestList or UpdateAchieveList then clears the grid and refills it in four
 * passes: claimable, in progress, never started (table rows with no player data), and finished.
 * Each row is an AchieveFrame built from a table row plus the player's info, which may be null. A
 * claim is sent over the network; RecvAchieveComplete opens a reward popup whose OK callback
 * advances the row and refreshes the counters. m_bAchieveMode is the shared state that every list,
 * label and tab method checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PcOwn = PcOwnMgr;


public class AchieveUI : WrapUIBase
{
	/// <summary>
	/// One grid row, reused through the pool; the TID is kept in the root's UI_Data component
	/// rather than in a field of its own.
	/// </summary>
	class AchieveFrame : GridFrameBase
	{
		public uint TID
		{
			// Only InitCommon writes the TID, so it always matches Table after either Init
			// overload.
			private set { m_Data.m_UInt32 = value; }
			get { return m_Data.m_UInt32; }
		}

		public string Title
		{
			set { m_Title.text = value; }
		}

		public string Desc
		{
			set { m_Desc.text = value; }
		}

		/// <summary>
		/// Set by InitCommon and nulled by Clear; Callback_RecieveOK skips rows whose Table is
		/// null.
		/// </summary>
		public TableAchieveData Table { get; private set; }


		private UISprite	m_Icon				= null;
		private	UILabel		m_Title				= null;
		private UILabel		m_Desc				= null;

		private GameObject	m_CompleteMark		= null;

		private GameObject	m_RewardInfo		= null;
		private GameObject	m_RewardRecvBtn		= null;
		private UISprite	m_RewardIcon		= null;
		private UILabel		m_RewardCount		= null;
		private	UISprite	m_Process			= null;
		private	UILabel		m_ProcessCount		= null;

		private GameObject	m_StepIconRoot		= null;
		/// <summary>
		/// One marker per achievement step, found by name as Icon_0 up to
		/// Icon_{cst_nAchieveStepMax-1}.
		/// </summary>
		private GameObject[] m_StepIcon = new GameObject[PcOwn.cst_nAchieveStepMax];


		/// <summary>
		/// Every child is looked up by a fixed path; if the slot prefab lacks one, Find returns
		/// null and the chained GetComponent or gameObject call throws NullReferenceException.
		/// </summary>
		public AchieveFrame(GameObject root, Transform parent) : base(root, parent)
		{
			m_Data			= root.GetComponent<UI_Data>();
			m_Icon			= m_tr.Find("Icon").GetComponent<UISprite>();
			m_Title			= m_tr.Find("Title").GetComponent<UILabel>();
			m_Desc			= m_tr.Find("Desc").GetComponent<UILabel>();
			m_CompleteMark	= m_tr.Find("Complete").gameObject;
			m_RewardInfo	= m_tr.Find("Reward").gameObject;
			m_RewardRecvBtn	= m_RewardInfo.transform.Find("Receive").gameObject;
			m_RewardIcon	= m_RewardInfo.transform.Find("Text/Icon").GetComponent<UISprite>();
			m_RewardCount	= m_RewardInfo.transform.Find("Text/Count").GetComponent<UILabel>();
			m_Process		= m_RewardInfo.transform.Find("Process").GetComponent<UISprite>();
			m_ProcessCount	= m_Process.transform.Find("Count").GetComponent<UILabel>();
			m_StepIconRoot	= m_tr.Find("StepIcon").gameObject;

			for (int i = 0; i < PcOwn.cst_nAchieveStepMax; i++) {
				m_StepIcon[i] = m_StepIconRoot.transform.Find(string.Format("Icon_{0}", i)).gameObject;
			}
		}


		/// <summary>
		/// Fills the row for an achievement; null info means not started yet: step 1, requirement
		/// RequireProgress[0], no markers lit. Example: _Step 1 gives requirement
		/// RequireProgress[1], title step 2, and lights Icon_0 only.
		/// </summary>
		public void Init(int index, TableAchieveData tbl, AchieveInfo info)
		{
			// Finished only when _Step has reached the step maximum; that hides the reward panel
			// and shows the complete mark.
			bool complete = (info == null) ? false : info._Step >= PcOwn.cst_nAchieveStepMax;
			InitCommon(index, tbl, complete);

			UtilGameObject.SetActive(m_Icon.gameObject, false);
			UtilGameObject.SetActive(m_StepIconRoot, true);

			
			int step				= 1;
			ulong require_progress	= Table.RequireProgress[0];
			if (info != null) {
				if (info._Step < PcOwn.cst_nAchieveStepMax) {
					require_progress	= Table.RequireProgress[info._Step];
					step = info._Step + 1;
				} else {
					require_progress	= Table.RequireProgress[PcOwn.cst_nAchieveStepMax - 1];
					step = PcOwn.cst_nAchieveStepMax - 1;
				}
			}

			Title	= UIMgr.GetString(Table.Name, step);
			Desc	= UIMgr.GetString(Table.Tooltip, UIMgr.MakeCommaNum(require_progress));

			if (!complete) {

				// Claimable once progress meets the current step's requirement; the receive button
				// and the progress bar are shown exclusively.
				bool recieve = (info == null) ? false : info._Progress >= Table.RequireProgress[info._Step];
				UtilGameObject.SetActive(m_RewardRecvBtn, recieve);
				UtilGameObject.SetActive(m_Process.gameObject, !recieve);

				GameMgr.Icon.SetIcon(m_RewardIcon, IconResourceKind.GemPC);

				// Reward entries are indexed by step, the same index as RequireProgress.
				int n = (info != null) ? info._Step : 0;
				TableRewardData tbl_reward = GameMgr.TableReward.Get(Table.Reward[n]);
				// A missing reward row returns early, which also skips the step-marker loop below.
				if (tbl_reward == null) {
					return;
				}

				m_RewardCount.text	= UIMgr.MakeCommaNum(tbl_reward.Cash);
				// Progress 30 of a 120 requirement gives a fill of 0.25.
				m_Process.fillAmount = (info == null) ? 0.0f : (float)info._Progress / (float)Table.RequireProgress[info._Step];
				m_ProcessCount.text	= UIMgr.MakeFraction((info == null) ? 0 : info._Progress, require_progress);
			}

			// Markers are lit for finished steps: _Step 2 lights Icon_0 and Icon_1.
			for (int i = 0; i < PcOwn.cst_nAchieveStepMax; i++) {
				UtilGameObject.SetActive(m_StepIcon[i], (info == null) ? false : (i < info._Step) );
			}
		}


		/// <summary>
		/// Daily quests have a single step, so index 0 is used throughout; the table icon replaces
		/// the step markers, and completion comes from the _IsComplete flag rather than from
		/// progress.
		/// </summary>
		public void Init(int index, TableAchieveData tbl, DailyQuestInfo info)
		{
			bool complete = (info == null) ? false : info._IsComplete;
			InitCommon(index, tbl, complete);

			UtilGameObject.SetActive(m_Icon.gameObject, true);
			UtilGameObject.SetActive(m_StepIconRoot, false);
			m_Icon.spriteName = tbl.Icon;
			
			Title	= UIMgr.GetString(tbl.Name);
			Desc	= UIMgr.GetString(tbl.Tooltip, UIMgr.MakeCommaNum(tbl.RequireProgress[0]));

			if (!complete) {

				bool recieve = (info == null) ? false : info._Progress >= tbl.RequireProgress[0];
				UtilGameObject.SetActive(m_RewardRecvBtn, recieve);
				UtilGameObject.SetActive(m_Process.gameObject, !recieve);

				GameMgr.Icon.SetIcon(m_RewardIcon, IconResourceKind.GemPC);

				TableRewardData tbl_reward = GameMgr.TableReward.Get(tbl.Reward[0]);
				if (tbl_reward == null) {
					return;
				}

				m_RewardCount.text	= UIMgr.MakeCommaNum(tbl_reward.Cash);
				m_Process.fillAmount = (info == null) ? 0.0f : (float)info._Progress / (float)tbl.RequireProgress[0];
				m_ProcessCount.text	= UIMgr.MakeFraction((info == null) ? 0 : info._Progress, tbl.RequireProgress[0]);
			}
		}


		/// <summary>
		/// Both Init overloads call this first, so TID, Table and the complete/reward toggle are
		/// set before any other widget is filled.
		/// </summary>
		private void InitCommon(int index, TableAchieveData tbl, bool complete)
		{
			TID					= tbl.TID;
			Table				= tbl;

			UtilGameObject.SetActive(m_CompleteMark, complete);
			UtilGameObject.SetActive(m_RewardInfo, !complete);
		}

		/// <summary>
		/// Hides all step markers so a pooled frame reused for a daily quest shows none left over
		/// from an achievement.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			Table = null;
			for (int i = 0; i < PcOwn.cst_nAchieveStepMax; i++) {
				UtilGameObject.SetActive(m_StepIcon[i], false);
			}
		}
	}


	[SerializeField]private	GameObject		m_DailySelect;
	[SerializeField]private UILabel			m_DailyPopupCount;
	[SerializeField]private	GameObject		m_AchieveSelect;
	[SerializeField]private UILabel			m_AchievePopupCount;

	[SerializeField]private	UILabel			m_InitTime;
	[SerializeField]private UILabel			m_CompleteCountLabel;
	[SerializeField]private UILabel			m_CompleteLabel;

	private GridPool<AchieveFrame>	m_GridPool		= null;


	/// <summary>
	/// True while the achievement tab is shown, false for the daily tab.
	/// </summary>
	private bool									m_bAchieveMode					= false;
	/// <summary>
	/// Seconds gathered toward the next once-per-second refresh of the reset countdown.
	/// </summary>
	private float									m_fUpdateInitTime				= 0.0f;

	/// <summary>
	/// Copy of the whole achievement table, filled once in InitData; used for the never-started
	/// pass.
	/// </summary>
	private Dictionary<uint, TableAchieveData>		m_AchieveTableList				= new Dictionary<uint, TableAchieveData>();
	/// <summary>
	/// Set by RecvAchieveComplete and read back in Callback_RecieveOK once the popup is confirmed.
	/// </summary>
	private uint									m_uRecvAchieveTID				= 0;


	/// <summary>
	/// Registers the window under "UIAchieve" and builds the grid pool from fixed child paths
	/// before any Open.
	/// </summary>
	private void Awake()
	{
		Init("UIAchieve");

		m_GridPool						= GridPool<AchieveFrame>.CreateInstance
		(
			m_Transform.Find("ScreenArea/Frame/Contents"),
			"Pool",
			"Slot",
			"Scroll View/Grid",
			"Scroll View"
		);
	}


	/// <summary>
	/// Only the daily tab shows the countdown. Example: 3600 s remaining minus 3000 s since login
	/// gives 600 s, shown as 10 minutes; 59 s gives ceil(0.98) = 1 minute, and the 1 s clamp keeps
	/// it at one minute or more.
	/// </summary>
	public void Update()
	{
		if (m_bAchieveMode == false) {
			m_fUpdateInitTime += Time.smoothDeltaTime;
			if (m_fUpdateInitTime >= 1.0f) {
				float waiting_sec		= Mathf.Max(1.0f, (float)GameMgr.PcOwn.m_uDailyResetRemainTime - GameMgr.ProcGame.AfterLoginTime);
				float waiting_min		= Mathf.Ceil(waiting_sec / 60.0f);
				m_InitTime.text = UIMgr.MinToTimeText(waiting_min);

				// Subtracting one second, rather than zeroing, keeps the leftover fraction so the
				// ticks don't drift.
				m_fUpdateInitTime--;
			}
		}
	}


	/// <summary>
	/// WrapUIBase.Open calls this only while m_bInit is false; a second call would throw on Add,
	/// because the keys would repeat.
	/// </summary>
	public override void InitData()
	{
		base.InitData();

		Dictionary<uint, TableAchieveData> data_list = GameMgr.TableAchieve._dicData;
		var it = data_list.GetEnumerator();
		for (int i = 0; i < data_list.Count; i++) {
			it.MoveNext();
			m_AchieveTableList.Add(it.Current.Key, it.Current.Value);
		}
	}



	/// <summary>
	/// Fails if either content switch is off. The timer is primed to 1 so the first Update draws
	/// the countdown at once. The achievement tab opens only when no daily reward is pending and at
	/// least one achievement reward is: daily 0 and achieve 2 opens achievements, while daily 1
	/// always opens daily.
	/// </summary>
	public override bool Open( params object[] param )
	{
		if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Quest) ||
			!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Achieve))
			return false;

		if (!base.Open( param))
			return false;

		m_fUpdateInitTime					= 1.0f;

		m_bAchieveMode		= false;
		if (GameMgr.PcOwn.m_nDailyRecieveCount == 0) {
			m_bAchieveMode	= (GameMgr.PcOwn.m_nAchieveRecieveCount > 0) ? true : false;
		}

		if (m_bAchieveMode) {
			UpdateAchieveList();
		} else {
			UpdateDailyQuestList();
		}

		return true;
	}

	/// <summary>
	/// Rows are numbered from 1, since the index is raised before each add; any row whose type is
	/// not Achieve counts as daily.
	/// </summary>
	public void UpdateDailyQuestList()
	{
		if (m_bAchieveMode == true)
			return;

		m_DailySelect.SetActive(true);
		m_AchieveSelect.SetActive(false);
		m_GridPool.ClearGrid();

		int grid_idx = 0;

		// 받을 수 있는 퀘스트
		var it = GameMgr.PcOwn.m_DailyQuestMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_DailyQuestMap.Count; i++) {
			it.MoveNext();

			TableAchieveData tbl = GameMgr.TableAchieve.Get(it.Current.Key);
			if (tbl == null) continue;
			if (tbl.QuestType == (byte)QuestType.Achieve) continue;
			if (it.Current.Value._IsComplete) continue;

			// Claimable means the progress meets the requirement but the reward has not yet been
			// flagged complete.
			bool complete = (it.Current.Value._Progress >= tbl.RequireProgress[0]) ? true : false;
			if (!complete) continue;

			grid_idx++;
			AddDailyGridItem(grid_idx, tbl, it.Current.Value);
		}
		
		// 진행중인 퀘스트
		it = GameMgr.PcOwn.m_DailyQuestMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_DailyQuestMap.Count; i++) {
			it.MoveNext();

			TableAchieveData tbl = GameMgr.TableAchieve.Get(it.Current.Key);
			if (tbl == null) continue;
			if (tbl.QuestType == (byte)QuestType.Achieve) continue;
			if (it.Current.Value._IsComplete) continue;

			bool complete = (it.Current.Value._Progress >= tbl.RequireProgress[0]) ? true : false;
			if (complete) continue;

			grid_idx++;
			AddDailyGridItem(grid_idx, tbl, it.Current.Value);
		}

		
		var it_data = m_AchieveTableList.GetEnumerator();
		for (int i = 0; i < m_AchieveTableList.Count; i++) {
			it_data.MoveNext();

			// Table rows with no player entry are shown with null info, as not started.
			if (GameMgr.PcOwn.m_DailyQuestMap.ContainsKey(it_data.Current.Key)) continue;
			if (it_data.Current.Value.QuestType == (byte)QuestType.Achieve) continue;

			grid_idx++;
			AddDailyGridItem(grid_idx, it_data.Current.Value, null);
		}

		// 완료한 퀘스트
		it = GameMgr.PcOwn.m_DailyQuestMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_DailyQuestMap.Count; i++) {
			it.MoveNext();

			TableAchieveData tbl = GameMgr.TableAchieve.Get(it.Current.Key);
			if (tbl == null) continue;
			if (tbl.QuestType == (byte)QuestType.Achieve) continue;
			if (!it.Current.Value._IsComplete) continue;

			grid_idx++;
			AddDailyGridItem(grid_idx, tbl, it.Current.Value);
		}

		// 업적 정렬
		m_GridPool.RefreshGrid();
		m_InitTime.gameObject.SetActive(true);
		UpdateCompleteText();
	}


	/// <summary>
	/// Null kInfo marks a not-started row.
	/// </summary>
	private void AddDailyGridItem(int nIdnex, TableAchieveData tblAchieveData, DailyQuestInfo kInfo)
	{
		AchieveFrame frame = m_GridPool.GetFrameInstance();
		frame.Init(nIdnex, tblAchieveData, kInfo);
		m_GridPool.AddToGrid(frame);
	}


	/// <summary>
	/// Uses the same four passes as the daily list, but judges each row by _Step against the step
	/// maximum, and hides the reset countdown.
	/// </summary>
	public void UpdateAchieveList()
	{
		if (m_bAchieveMode == false)
			return;

		m_DailySelect.SetActive(false);
		m_AchieveSelect.SetActive(true);
		m_GridPool.ClearGrid();

		int grid_index = 0;

		// 받을 수 있는 업적
		var it = GameMgr.PcOwn.m_AchieveMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_AchieveMap.Count; i++) {
			it.MoveNext();

			TableAchieveData tbl = GameMgr.TableAchieve.Get(it.Current.Key);
			if (tbl == null) continue;
			if (tbl.QuestType != (byte)QuestType.Achieve) continue;
			// Also keeps the RequireProgress lookup just below within range, since finished rows
			// have _Step at or past the maximum.
			if (it.Current.Value._Step >= PcOwn.cst_nAchieveStepMax) continue;

			bool complete = (it.Current.Value._Progress >= tbl.RequireProgress[it.Current.Value._Step]) ? true : false;
			if (!complete) continue;

			grid_index++;
			AddAchieveGridItem(grid_index, tbl, it.Current.Value);
		}
		
		// 진행중인 업적
		it = GameMgr.PcOwn.m_AchieveMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_AchieveMap.Count; i++) {
			it.MoveNext();

			TableAchieveData tbl = GameMgr.TableAchieve.Get(it.Current.Key);
			if (tbl == null) continue;
			if (tbl.QuestType != (byte)QuestType.Achieve) continue;
			if (it.Current.Value._Step >= PcOwn.cst_nAchieveStepMax) continue;

			bool complete = (it.Current.Value._Progress >= tbl.RequireProgress[it.Current.Value._Step]) ? true : false;
			if (complete) continue;

			grid_index++;
			AddAchieveGridItem(grid_index, tbl, it.Current.Value);
		}

		
		var it_data = m_AchieveTableList.GetEnumerator();
		for (int i = 0; i < m_AchieveTableList.Count; i++) {
			it_data.MoveNext();

			if (GameMgr.PcOwn.m_AchieveMap.ContainsKey(it_data.Current.Key)) continue;
			if (it_data.Current.Value.QuestType != (byte)QuestType.Achieve) continue;

			grid_index++;
			AddAchieveGridItem(grid_index, it_data.Current.Value, null);
		}

		// 완료한 업적
		it = GameMgr.PcOwn.m_AchieveMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_AchieveMap.Count; i++) {
			it.MoveNext();

			TableAchieveData tbl = GameMgr.TableAchieve.Get(it.Current.Key);
			if (tbl == null) continue;
			if (tbl.QuestType != (byte)QuestType.Achieve) continue;
			// Finished achievements are exactly those the first two passes skipped for their step.
			if (it.Current.Value._Step < PcOwn.cst_nAchieveStepMax) continue;

			grid_index++;
			AddAchieveGridItem(grid_index, tbl, it.Current.Value);
		}

		// 업적 정렬
		m_GridPool.RefreshGrid();
		m_InitTime.gameObject.SetActive(false);
		UpdateCompleteText();
	}

	private void AddAchieveGridItem(int nIndex, TableAchieveData tblAchieveData, AchieveInfo kInfo)
	{
		AchieveFrame frame = m_GridPool.GetFrameInstance();
		frame.Init(nIndex, tblAchieveData, kInfo);
		m_GridPool.AddToGrid(frame);
	}

	/// <summary>
	/// Rebuilds only while the daily tab is active.
	/// </summary>
	public void InitDailyQuestUI()
	{
		if (m_bAchieveMode == true)
			return;

		UpdateDailyQuestList();
	}

	/// <summary>
	/// The badges show pending reward counts and hide at zero. The total counts table rows not of
	/// the other type. Example: 6 Daily and 4 Achieve rows give "n / 4" on the achievement tab and
	/// "n / 6" on the daily tab.
	/// </summary>
	public void UpdateCompleteText()
	{
		if (GameMgr.PcOwn.m_nAchieveRecieveCount > 0) {
			m_AchievePopupCount.gameObject.SetActive(true);
			m_AchievePopupCount.text = UIMgr.MakeCommaNum(GameMgr.PcOwn.m_nAchieveRecieveCount);
		} else {
			m_AchievePopupCount.gameObject.SetActive(false);
		}

		if (GameMgr.PcOwn.m_nDailyRecieveCount > 0) {
			m_DailyPopupCount.gameObject.SetActive(true);
			m_DailyPopupCount.text = UIMgr.MakeCommaNum(GameMgr.PcOwn.m_nDailyRecieveCount);
		} else {
			m_DailyPopupCount.gameObject.SetActive(false);
		}

		int total_count = 0;
		if (m_bAchieveMode) {
			var it = GameMgr.TableAchieve.GetEnumerator();
			for (int i = 0; i < GameMgr.TableAchieve.Count(); i++) {
				it.MoveNext();

				if (it.Current.Value.QuestType == (byte)QuestType.Daily) continue;
				total_count++;
			}

			m_CompleteCountLabel.text = UIMgr.MakeCommaNum(GameMgr.PcOwn.m_nAchieveCompleteCount) + " / " + total_count;
			m_CompleteLabel.text = UIMgr.GetString("&(UI_ACHIEVE_COMPLETE_COUNT)");

		} else {
			var it = GameMgr.TableAchieve.GetEnumerator();
			for (int i = 0; i < GameMgr.TableAchieve.Count(); i++) {
				it.MoveNext();

				if (it.Current.Value.QuestType == (byte)QuestType.Achieve) continue;
				total_count++;
			}
			m_CompleteCountLabel.text = UIMgr.MakeCommaNum(GameMgr.PcOwn.m_nDailyCompleteCount) + " / " + total_count;
			m_CompleteLabel.text = UIMgr.GetString("&(UI_DAILYQUEST_COMPLETE_COUNT)");
		}
	}


	/// <summary>
	/// Opens the reward popup for a claimed TID. For an achievement it reads the current step,
	/// which Callback_RecieveOK raises later; for a daily quest it flags the quest complete
	/// locally. An achievement missing from the map returns with no popup; any other QuestType
	/// skips the switch and uses Reward[0].
	/// </summary>
	public void RecvAchieveComplete(uint uAchieveTID)
	{
		TableAchieveData tbl = GameMgr.TableAchieve.Get(uAchieveTID);
		if (tbl == null) {
			return;
		}

		int select_step = 0;
		switch ((QuestType)tbl.QuestType) {
			case QuestType.Achieve:
				{
					AchieveInfo info = null;
					if (!GameMgr.PcOwn.m_AchieveMap.TryGetValue(uAchieveTID, out info)) {
						return;
					}
					// Read before the increment, so the reward index matches the step just
					// finished.
					select_step = info._Step;
					// 업적 완료 알림.
                    GameMgr.Indicator.SendIndicator(IndicatorType.Mission, (byte)1, tbl.Desc, IndicatorMgr.s_ParamString[0] + GameMgr.PcOwn.PcLv);
                }
				break;

			case QuestType.Daily: {
					DailyQuestInfo info = null;
					if (GameMgr.PcOwn.m_DailyQuestMap.TryGetValue(uAchieveTID, out info)) {
						info._IsComplete = true;
					}

					select_step				= 0;

					// 일일 퀘스트 완료 알림.
                    GameMgr.Indicator.SendIndicator(IndicatorType.Mission, (byte)0, tbl.Desc, IndicatorMgr.s_ParamString[0] + GameMgr.PcOwn.PcLv);
                }
				break;
		}

		TableRewardData tbl_reward = GameMgr.TableReward.Get(tbl.Reward[select_step]);
		if (tbl_reward == null) {
			return;
		}

		RewardPopupUI.ResourceParam param = new RewardPopupUI.ResourceParam(){
			m_Kind		= IconResourceKind.GemPC, 
			m_Count		= tbl_reward.Cash,
			m_Callback	= Callback_RecieveOK
		};
		GameMgr.UI.Open("UIRewardPopup", param);

		// Remembered for the popup's OK callback, which identifies the claimed row by this TID.
		m_uRecvAchieveTID		= uAchieveTID;
	}


	/// <summary>
	/// A TID in the achievement map is treated as an achievement: its frame is found, its step
	/// raised by one and the row re-initialised in place (e.g. step 2 becomes 3, and if 3 is the
	/// maximum the row switches to complete). Otherwise it is treated as daily and the whole list
	/// is rebuilt. The step is raised only if a matching frame is found.
	/// </summary>
	private void Callback_RecieveOK()
	{
		AchieveInfo info = null;
		if (GameMgr.PcOwn.m_AchieveMap.TryGetValue(m_uRecvAchieveTID, out info)) {
			for (int i = 0; i < m_GridPool.GridCount; i++) {
				AchieveFrame frame = m_GridPool.GetFrameByIndex(i);
				if (frame.Table == null) continue;
				if (frame.TID == m_uRecvAchieveTID) {
					info._Step += 1;
					frame.Init(i, frame.Table, info);
					break;
				}
			}
			GameMgr.PcOwn.RefreshAchieveComplete();
		} else {
			GameMgr.PcOwn.RefreshDailyComplete();
			UpdateDailyQuestList();
		}

		UpdateCompleteText();
		GameMgr.ProcGame.m_MainUI.RefreshAchievePopup();
	}


	//
	// Events
	//
	public void Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// Acts only on a real switch, so clicking the tab already shown does not rebuild the list.
	/// </summary>
	public void Callback_DailyQuestTabClick()
	{
		if (m_bAchieveMode == true)
			m_bAchieveMode = false;
		else
			return;
		
		UpdateDailyQuestList();
	}

	public void Callback_AchieveTabClick()
	{
		if (m_bAchieveMode == false)
			m_bAchieveMode = true;
		else
			return;

		UpdateAchieveList();
	}

	/// <summary>
	/// Takes the TID from the clicked object's UI_Data, shows a wait indicator, and sends a
	/// RECV_REWARD request of the kind matching the current tab.
	/// </summary>
	public void Callback_Recive(GameObject kGameObject)
	{
		UI_Data data = kGameObject.GetComponent<UI_Data>();
		if(null == data)
			return;

		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

		if (m_bAchieveMode) {
			GameMgr.Network.SendAchieveComplete((int)ACHIEVETYPE.RECV_REWARD, data.m_UInt32);
		} else {
			GameMgr.Network.SendDailyQuestComplete((int)ACHIEVETYPE.RECV_REWARD, data.m_UInt32);
		}
	}
}
