/*
 * Shows a shop screen that lists buildable structures by category. InitData sets the grid's sort
 * and groups the filtered structure table entries into a dictionary keyed by category. Open
 * refreshes the per-category buildable badges and reselects the stored category, which clears the
 * pooled grid and refills it with one StructureBtn per entry. Each StructureBtn works out its
 * enabled state from the owned-count info and writes a priority and TID into its UI_Data, which
 * SortShop uses to order the rows. A build-structure tutorial gates Open and structure selection
 * by its current step.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopUI : WrapUIBase
{
	/// <summary>
	/// The category shown; Open reselects it, so it persists between openings of the screen.
	/// </summary>
	public GlobalType.ShopCategory m_eBuildCategory;

	/// <summary>
	/// These four arrays are indexed by category index and filled in Awake from the children named
	/// Category1, Category2 and so on.
	/// </summary>
	private GameObject[] m_CategoryBuildableCount = new GameObject[(int)GlobalType.ShopCategory.Count];
	private UILabel[] m_CategoryBuildableCountLabel = new UILabel[(int)GlobalType.ShopCategory.Count];
	private GameObject[] m_SelectImg = new GameObject[(int)GlobalType.ShopCategory.Count];
	private GameObject[] m_UnselectImg = new GameObject[(int)GlobalType.ShopCategory.Count];

	/// <summary>
	/// Maps each category to its shop-eligible table entries; InitStructureList fills it and
	/// RefreshStructureList reads it.
	/// </summary>
	private Dictionary<GlobalType.ShopCategory, List<TableObjectData>> m_ShopDic = new Dictionary<GlobalType.ShopCategory, List<TableObjectData>>();

	private GridPool<StructureBtn> m_GridPool;

	/// <summary>
	/// One pooled row of the structure list; Init fills its labels, sets its lock or count state
	/// and builds its cost frames.
	/// </summary>
	public class StructureBtn : GridFrameBase
	{
		private UILabel m_DescLabel;
		private UILabel m_TimeLabel;
		private UILabel m_StructureCountLabel;
		private Transform m_MoneyIconbox;
		private Transform m_DisableBox;
		private UILabel m_DisableLabel;

		private UISprite m_DecoLine;

		protected UISprite m_Icon;
		protected UILabel m_NameLabel;
		protected UISprite m_BtnBG;
		public UIButton m_SelectBtn;

		private TableObjectData m_Table;
		private TableObjectLvStatData m_TableLvStat;

		GridPool<MoneyFrame> m_GridPool;

		public StructureBtn(GameObject root, Transform parent)
			:
			base(root, parent)
		{
			// Init and SetEnable write m_UInt32 (TID), m_SubUInt32 (level) and m_UInt16 (sort
			// priority) here; SortShop reads m_UInt16 and m_UInt32.
			m_Data = m_tr.GetComponent<UI_Data>();
			m_Icon = m_tr.Find("Icon").GetComponent<UISprite>();
			m_BtnBG = m_tr.Find("BtnBG").GetComponent<UISprite>();
			m_NameLabel = m_tr.Find("BtnBG/NameLabel").GetComponent<UILabel>();
			m_DescLabel = m_tr.Find("BtnBG/DescLabel").GetComponent<UILabel>();
			m_TimeLabel = m_tr.Find("BtnBG/TimeLabel").GetComponent<UILabel>();
			m_StructureCountLabel = m_tr.Find("BtnBG/CountLabel").GetComponent<UILabel>();
			m_DecoLine = m_tr.Find("BtnBG/DecoLine").GetComponent<UISprite>();
			m_MoneyIconbox = m_tr.Find("BtnBG/MoneyIconbox");

			m_GridPool = GridPool<MoneyFrame>.CreateInstance(
				m_MoneyIconbox,
				"MoneyPool",
				"MoneyFrame",
				"Grid",
				string.Empty);

			m_DisableBox = m_tr.Find("BtnBG/DisableBox");
			m_DisableLabel = m_DisableBox.Find("Text").GetComponent<UILabel>();

			m_SelectBtn = m_tr.GetComponent<UIButton>();
		}

		public uint TID { // StructureTable.Tid
			get { return m_Table.TID; }
		}

		public void Init(TableObjectData tbl, uint lv = 1)
		{
			m_Table = tbl; // structure table tbl
			// The level stat key is TID plus level, e.g. TID 1000 at level 1 looks up 1001.
			m_TableLvStat = GameMgr.TableObjectLvStat.Get(m_Table.TID + lv);

			m_Data.m_UInt32 = TID;
			m_Data.m_SubUInt32 = lv;

			GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Structure, m_Table.Icon);

			m_NameLabel.text = UIMgr.GetString(m_Table.Name);
			m_DescLabel.text = UIMgr.GetString(m_Table.SimpleTooltip);
			// A build time of 0 shows the immediate-complete string; any other value is formatted
			// as a time.
			m_TimeLabel.text = m_TableLvStat.BuildTime == 0 ? UIMgr.GetString("&(COMMON_COMPLETE_IMMEDIATELY)") : UIMgr.MakeTimeString((int)m_TableLvStat.BuildTime, 2, false, true);

			// Table Category is 1-based, so Category 1 maps to ShopCategory index 0. If no count
			// info exists yet, it is refreshed once and fetched again.
			PcOwnMgr.StructureCountInfo info = GameMgr.PcOwn.GetStructureCountInfo((GlobalType.ShopCategory)(m_Table.Category - 1), m_Table.TID);
			if (info == null) {
				GameMgr.PcOwn.RefreshStructureCount((GlobalType.ShopCategory)(m_Table.Category - 1), m_Table.TID);
				info = GameMgr.PcOwn.GetStructureCountInfo((GlobalType.ShopCategory)(m_Table.Category - 1), m_Table.TID);
				if (info == null) {
					Debug.Log("ShopUI.StructureBtn.Init()");
				}
			}
			// SetCount runs after SetLock and sets the final enabled state, disable text and
			// priority.
			SetLock(info.CurrentMax == 0);
			SetCount(info);

			SetShow(true);
		}

		/// <summary>
		/// Always hides the count label; SetCount shows it again.
		/// </summary>
		void SetLock(bool bLock)
		{
			if (bLock) {
				SetEnable(false);
			}
			UtilGameObject.SetActive(m_StructureCountLabel.gameObject, false);
		}

		/// <summary>
		/// Switches between the cost box and the disable box, then grays and tints the row. Enabled
		/// stores 1 (Buildable) in m_UInt16 and disabled stores 0; SetCount may replace that value.
		/// </summary>
		void SetEnable(bool bEnable)
		{
			UtilGameObject.SetActive(m_MoneyIconbox.gameObject, bEnable);
			UtilGameObject.SetActive(m_DisableBox.gameObject, !bEnable);
			UtilGameObject.SetActive(m_TimeLabel.gameObject, bEnable);
			UtilGameObject.SetActive(m_StructureCountLabel.gameObject, bEnable);
			m_SelectBtn.isEnabled = bEnable;

			m_Icon.GrayScale(!bEnable);

			m_DecoLine.color = m_BtnBG.color = m_Icon.color = bEnable ? Color.white : Color.gray;

			m_Data.m_UInt16 = (ushort)(bEnable ? 1 : 0);
		}

		/// <summary>
		/// Below the current max, the row is enabled and shows costs. At the max, it is disabled
		/// with priority NotEnoughLevel if more can be unlocked (below EndMax), else MaxBuilt. E.g.
		/// count 2, max 2, EndMax 5 gives the upgrade message with NextUnlockLevel.
		/// </summary>
		void SetCount(PcOwnMgr.StructureCountInfo info)
		{
			UtilGameObject.SetActive(m_StructureCountLabel.gameObject, true);
			m_StructureCountLabel.text = UIMgr.MakeFraction(info.CurrentCount, info.CurrentMax);
			if (info.CurrentCount < info.CurrentMax) {
				SetEnable(true);
				SetCost();
			}
			else {
				SetEnable(false);
				if (info.CurrentCount < info.EndMax) {
					m_DisableLabel.text = UIMgr.GetString("MSG_STRUCTUREBTN_UPGRADE_TO_BUILD_MORE", info.NextUnlockLevel);
					m_Data.m_UInt16 = (ushort)ShopPriority.NotEnoughLevel;
				}
				else {
					m_DisableLabel.text = UIMgr.GetString("MSG_STRUCTUREBTN_CANNOT_BUILD_ANYMORE");
					m_Data.m_UInt16 = (ushort)ShopPriority.MaxBuilt;
				}
			}
		}

		/// <summary>
		/// Clears old cost frames, adds a cash frame if ReqCash is positive, then one frame per
		/// positive ReqMoney entry, using the list index as the MoneyType.
		/// </summary>
		void SetCost()
		{
			m_GridPool.ClearGrid(true);

			if (0 < m_TableLvStat.ReqCash) {
				var frame = m_GridPool.GetFrameInstance();
				var cash = m_TableLvStat.ReqCash;
				// Tent cash cost doubles for each owned tent beyond the first. With ReqCash 10 and
				// 3 tents owned, the exponent is 2, giving 40; with 0 or 1 tent it stays 10.
				if (m_Table.Kind == (byte)DistributedData.StructureKind.Tent) {
					int StructureKindTentCount = GameMgr.PcOwn.GetStructureCountByKind((byte)DistributedData.StructureKind.Tent);
					if (1 < StructureKindTentCount) {
						StructureKindTentCount -= 1;
					}
					else {
						StructureKindTentCount = 0;
					}
					cash *= (uint)Mathf.Pow(2, StructureKindTentCount);
				}
				frame.Init(cash);
				m_GridPool.AddToGrid(frame);
			}

			for (int i = 0; i < m_TableLvStat.ReqMoney.Count; ++i) {
				if (0 < m_TableLvStat.ReqMoney[i]) {
					var frame = m_GridPool.GetFrameInstance();
					frame.Init(m_TableLvStat.ReqMoney[i], (MoneyType)i);
					m_GridPool.AddToGrid(frame);
				}
			}
		}

		private class MoneyFrame : GridFrameBase
		{
			private UISprite m_MoneyIcon;
			private UILabel m_MoneyLabel;

			public MoneyFrame(GameObject root, Transform parent)
				:
				base(root, parent)
			{
				m_MoneyIcon = m_tr.Find("MoneyIcon").GetComponent<UISprite>();
				m_MoneyLabel = m_tr.Find("MoneyLabel").GetComponent<UILabel>();
			}

			public void Init(ulong money, MoneyType type)
			{
				// The shop-cost buff can change money through the ref argument before the amount
				// is checked and shown.
				bool isAffect = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.ChangeShopCost, 0, 0, ref money);

				// An affordable amount is shown in the positive color if the buff applied and
				// white otherwise; an unaffordable amount is shown in red.
				if (GameMgr.Money.IsHavingEnoughMoney(money, type) == MoneyMgr.FailedReasonFlag.Success) {
					m_MoneyLabel.color = isAffect ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
				}
				else {
					m_MoneyLabel.color = GlobalValue.LABEL_RED;
				}
				m_MoneyLabel.text = UIMgr.MakeCommaNum(money);

				GameMgr.Icon.SetIcon(m_MoneyIcon, IconResourceKind.Gold, (int)type);
			}

			/// <summary>
			/// The cash variant applies no buff, colors the label white or red by affordability,
			/// and uses the gem icon.
			/// </summary>
			public void Init(uint cash)
			{
				m_MoneyLabel.text = UIMgr.MakeCommaNum(cash);
				m_MoneyLabel.color = GameMgr.Money.IsHavingEnoughCash(cash) ? Color.white : Color.red;

				GameMgr.Icon.SetIcon(m_MoneyIcon, IconResourceKind.GemPC, 0);
			}
		}
	}

	/// <summary>
	/// Values stored in UI_Data.m_UInt16. SortShop sorts ascending, so buildable rows come first,
	/// then rows needing a level, then maxed rows.
	/// </summary>
	private enum ShopPriority : int
	{
		None = 0,
		Buildable = 1,
		NotEnoughLevel = 2,
		MaxBuilt = 3,
	}

	void Awake()
	{
		// Caches the list pool and category buttons. Every category starts unselected with its
		// badge hidden.
		Init("UIShop", false);

		// GridPool
		Transform scrollView = m_Transform.Find("ScreenArea/StructureListAreaBG/StructureScrollViewBG");
		Transform categoryBtnArea = m_Transform.Find("ScreenArea/CategoryButtonArea");

		m_GridPool = GridPool<StructureBtn>.CreateInstance(
			m_Transform.Find("ScreenArea/StructureListAreaBG"),
			"StructureBtnPool",
			"StructureBtnFrame",
			"StructureScrollViewBG/StructureScrollView/StructureListGrid",
			"StructureScrollViewBG/StructureScrollView");

		for (int i = 0; i < (int)GlobalType.ShopCategory.Count; ++i) {
			m_SelectImg[i] = categoryBtnArea.Find(string.Format("Category{0}/SelectImg", i + 1)).gameObject;
			m_UnselectImg[i] = categoryBtnArea.Find(string.Format("Category{0}/UnselectImg", i + 1)).gameObject;

			// Each unselect image stores its 0-based category index in its UI_Data.
			m_UnselectImg[i].GetComponent<UI_Data>().m_UInt32 = (uint)i;

			m_SelectImg[i].SetActive(false);
			m_UnselectImg[i].SetActive(true);

			if (i >= (int)GlobalType.ShopCategory.Count)
				continue;

			m_CategoryBuildableCount[i] = categoryBtnArea.Find(string.Format("Category{0}/Buildable", i + 1)).gameObject;
			m_CategoryBuildableCountLabel[i] = m_CategoryBuildableCount[i].transform.Find("BuildableCount").gameObject.GetComponent<UILabel>();

			m_CategoryBuildableCount[i].SetActive(false);
		}
	}

	public override void InitData()
	{
		base.InitData();

		// The sort must be set before any rows are added.
		m_GridPool.SetCustomSort(SortShop);
		InitStructureList();
	}

	public override bool Open(params object[] param)
	{
		// During the build-structure tutorial, the screen opens only at the SelectBuildBtn step.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BuildStructure) && GameMgr.Tutorial.m_eBuildStructureStep != TutorialMgr.BuildStructureStep.SelectBuildBtn) {
			Debug.LogFormat("already {0} step on ShopUI.Open()", GameMgr.Tutorial.m_eBuildStructureStep.ToString());
			return false;
		}

		if (false == base.Open(param)) {
			return false;
		}

		// pc tutorial
		if (GameMgr.Tutorial.IsPlayTutorial()) {
			// Smooth grid animation stays off during any tutorial; Close turns it back on.
			m_GridPool.Grid.animateSmoothly = false;
		}
		// pc tutorial end

		GameMgr.Build.CancelBuild();
		GameMgr.ObjectSelector.Unselect();

		RefreshBuildableCount();

		// Reloads the rows for the stored category.
		Callback_SelectCategory((uint)(int)m_eBuildCategory);

		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BuildStructure)) {
			// Moves the tutorial on to choosing a structure.
			GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.SelectBuildStructure);
		}
		return true;
	}

	public override bool Close()
	{
		if (false == base.Close()) {
			return false;
		}
		m_GridPool.Grid.animateSmoothly = true;

		// The grid is only cleared once the UI has been initialized.
		if (m_bInit) {
			ClearGrid();
		}

		if (null != m_GridPool) {
			// Releases the scroll lock set by GetShopUIObject.
			m_GridPool.SetLockScroll(false);
		}
		return true;
	}

	void ClearGrid()
	{
		m_GridPool.ClearGrid(true);
	}

	/// <summary>
	/// Keeps only entries that have a nonzero category, match the player's race, are Static, have
	/// nonzero CompleteData and lack the NotBuy flag, and groups them under Category minus one.
	/// </summary>
	void InitStructureList()
	{
		Dictionary<uint, TableObjectData>.Enumerator iter = GameMgr.TableObject.GetEnumerator();
		while (iter.MoveNext()) {
			if (iter.Current.Value.Category == 0) {
				continue;
			}

			if (iter.Current.Value.Race != (byte)GameMgr.PcOwn.Race) {
				continue;
			}

			if (iter.Current.Value.Type != (byte)DistributedData.StructureType.Static) {
				continue;
			}

			if (iter.Current.Value.CompleteData == 0) {
				continue;
			}

			if (BitMask.IsSet(iter.Current.Value.Option, (uint)BitFlag.NotBuy)) {
				continue;
			}

			List<TableObjectData> temp;

			if (m_ShopDic.TryGetValue((GlobalType.ShopCategory)(iter.Current.Value.Category - 1), out temp) == false) {
				temp = new List<TableObjectData>();
				m_ShopDic.Add((GlobalType.ShopCategory)(iter.Current.Value.Category - 1), temp);
			}

			temp.Add(iter.Current.Value);

			m_ShopDic[(GlobalType.ShopCategory)(iter.Current.Value.Category - 1)] = temp;
		}
	}

	/// <summary>
	/// Adds a row for each entry of the current category, then refreshes the grid once. A category
	/// with no entries leaves the grid empty.
	/// </summary>
	void RefreshStructureList()
	{
		List<TableObjectData> temp;

		if (m_ShopDic.TryGetValue(m_eBuildCategory, out temp)) {
			for (int i = 0; i < temp.Count; ++i) {
				var cell = m_GridPool.GetFrameInstance();
				var tb = temp[i];
				byte lv = 1;

				// Rows use level 1, except the Colosseum, which uses the player's upgrade level.
				if (tb.Type == (byte)DistributedData.StructureType.Static) {
					if (tb.Kind == (byte)DistributedData.StaticStructureKind.Colosseum) {
						lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Colosseum, tb.TID);
					}
				}

				cell.Init(temp[i], lv);
				m_GridPool.AddToGrid(cell);
			}
		}

		m_GridPool.RefreshGrid();
	}

	/// <summary>
	/// Locks scrolling, then scans the rows for the matching TID. Returns null if none matches; the
	/// lock stays until Close.
	/// </summary>
	public StructureBtn GetShopUIObject(uint uTID)
	{
		this.m_GridPool.SetLockScroll(true);

		for (int i = 0; i < this.m_GridPool.GridCount; ++i) {
			StructureBtn cell = this.m_GridPool.GetFrameByIndex(i);
			if (uTID == cell.TID) {
				return cell;
			}
		}
		return null;
	}

	void RefreshBuildableCount()
	{
		for (int i = 0; i < (int)GlobalType.ShopCategory.Count; ++i) {
			// A category's badge is shown only when its buildable count is nonzero.
			uint a = GameMgr.PcOwn.GetBuildableCount((GlobalType.ShopCategory)i);
			m_CategoryBuildableCount[i].SetActive(0 != a);
			m_CategoryBuildableCountLabel[i].text = a.ToString();
		}
	}

	private void SetShowSelectImg(GlobalType.ShopCategory eCategory)
	{
		for (int i = 0; i < (int)GlobalType.ShopCategory.Count; ++i) {
			m_SelectImg[i].SetActive((GlobalType.ShopCategory)i == eCategory);
			m_UnselectImg[i].SetActive(!((GlobalType.ShopCategory)i == eCategory));
		}
	}

	public void Callback_SelectCategory(uint uCategory)
	{
		// Old rows are cleared first so categories never mix.
		ClearGrid();

		// While the stored category is below Count, the new value comes from uCategory; otherwise
		// it falls back to Basement.
		m_eBuildCategory = (int)GlobalType.ShopCategory.Count > (int)m_eBuildCategory ? (GlobalType.ShopCategory)uCategory : GlobalType.ShopCategory.Basement;
		SetShowSelectImg((GlobalType.ShopCategory)uCategory);

		RefreshStructureList();
	}

	public void Callback_SelectStructure(uint StructureTID)
	{
		// During the build-structure tutorial, selection only proceeds at the SelectBuildStructure
		// step and advances the tutorial; at any other step it is ignored.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BuildStructure)) {
			if (GameMgr.Tutorial.m_eBuildStructureStep == TutorialMgr.BuildStructureStep.SelectBuildStructure) {
				GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.SelectdBuildStructure);
			}
			else {
				Debug.LogFormat("already {0} step on ShopUI.Callback_SelectStructure()", GameMgr.Tutorial.m_eBuildStructureStep.ToString());
				return;
			}
		}

		// Enters build mode with the chosen TID, then clears and closes the shop.
		GameMgr.ProcGame.SetCurStep(ProcGame.Step.BuildMode);
		GameMgr.Build.BuildReadyStructure(StructureTID, 65535);
		ClearGrid();
		Close();
	}

	public void Callback_Build_OK()
	{
		GameMgr.Build.CheckBuildStructure(0);
	}

	public void Callback_Build_Cancel()
	{
		// Cancel is ignored during the build-structure tutorial.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BuildStructure))
			return;
		GameMgr.Build.CancelBuild();
	}

	public void Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// Rows without UI_Data sort last. Otherwise rows sort by priority, then by TID. E.g. a
	/// buildable row with TID 300 comes before a NotEnoughLevel row with TID 100.
	/// </summary>
	public int SortShop(Transform x, Transform y)
	{
		UI_Data lhs = x.GetComponent<UI_Data>();
		UI_Data rhs = y.GetComponent<UI_Data>();

		if (lhs == null)
			return rhs == null ? 0 : 1;
		else if (rhs == null)
			return -1;

		int ret = lhs.m_UInt16.CompareTo(rhs.m_UInt16);

		if (ret == 0)
			ret = lhs.m_UInt32.CompareTo(rhs.m_UInt32);

		return ret;
	}
}
