/*
 * Shows the player's mailbox as four tabbed scroll grids built from GameMgr.PcOwn.m_MailInfoMap,
 * sends a receipt request when a mail is claimed, and removes the row when RecvMailReceipt handles
 * the reply. Each mail goes into a tab chosen by its gift product type, and m_MailNos records that
 * tab so later lookups reach the right grid directly. Claiming a time-reduction mail opens a
 * second popup that lists structures, jobs or dead heroes as targets. The chosen target's ID
 * travels through a confirm box to SendMailReceipt, and then either the window closes and the
 * camera moves, or an effect plays for two seconds. Grids sort through the static
 * ChatItemCustomSort, which reads per-tab sort flags from the live "UIMail" instance, and Awake
 * must run first because it fills the arrays every other method indexes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MailUI : WrapUIBase
{
	/// <summary>
	/// The tab order gives each tab its index into the per-tab arrays, and Awake builds child
	/// object names from the enum names. Max is both the tab count and the "no tab" value.
	/// </summary>
	private enum Tab : int
	{
		Resource = 0,
		ReduceTime,
		Cash,
		Etc,
		Max,
	}

	[SerializeField] GameObject m_ScreenArea;
	[SerializeField] GameObject m_Contents;
	[SerializeField] GameObject m_SlotItem;
	[SerializeField] GameObject m_ItemUsePopup;
	[SerializeField] GameObject m_ItemUseSlot;
	[SerializeField] UIGrid m_ItemUseGrid;
	[SerializeField] UILabel m_ItemName;
	[SerializeField] GameObject m_ItemUseEffect;
	[SerializeField] GameObject m_EmptyDesc;

	[SerializeField] GameObject m_RecentDownBtn;
	[SerializeField] GameObject m_RecentUpBtn;
	[SerializeField] GameObject m_ExpireDownBtn;
	[SerializeField] GameObject m_ExpireUpBtn;


	/// <summary>
	/// These parallel arrays are indexed by (int)Tab and are filled once in Awake from the prefab
	/// hierarchy.
	/// </summary>
	UIGrid[] m_Grid = new UIGrid[(int)Tab.Max];
	UIToggle[] m_Toggle = new UIToggle[(int)Tab.Max];
	UIScrollView[] m_PopupScrollView = new UIScrollView[(int)Tab.Max];
	Transform[] m_Notice = new Transform[(int)Tab.Max];
	UILabel[] m_TabName = new UILabel[(int)Tab.Max];
	UILabel[] m_NoticeCount = new UILabel[(int)Tab.Max];

	/// <summary>
	/// For each tab, true selects sorting by receive time and false selects sorting by delete
	/// remain time. CallbackClickSortBtn sets it.
	/// </summary>
	bool[] m_SortKindTypes = new bool[(int)Tab.Max]; // 최근순, 만료순
	/// <summary>
	/// Direction flags for each sort kind. CallbackClickSortBtn flips them, and LoadMailList resets
	/// them to R true and E false for every tab.
	/// </summary>
	bool[] m_SortTypeR = new bool[(int)Tab.Max]; // 최근순
	bool[] m_SortTypeE = new bool[(int)Tab.Max]; // 만료순

	/// <summary>
	/// Maps each displayed mail number to its tab. RecvMailReceipt uses it to find the grid, and
	/// AddGridItem uses it to refuse a second row for the same number.
	/// </summary>
	Dictionary<uint, Tab> m_MailNos = new Dictionary<uint, Tab>();
	/// <summary>
	/// Set by Callback_RecieveMail. The item-use popup and the name-change callbacks read it
	/// without a null check, so they rely on a mail having been clicked first.
	/// </summary>
	MailInfoClient m_SelectMailInfo;
	/// <summary>
	/// int.MaxValue means no item-use slot is selected. Slot indices start at 0, so this value
	/// never matches a real slot.
	/// </summary>
	int m_SelectItemUseIndex = int.MaxValue;
	/// <summary>
	/// Filled by UpdateItemUsePopup from the selected slot and read when the use is confirmed.
	/// CloseItemUsePopup resets the time to 0.
	/// </summary>
	float m_SelectRemainTime;
	string m_SelectObjectMessage;

	/// <summary>
	/// Stored in each item-use slot's UI_Data.m_Int16 so UpdateItemUsePopup knows where to re-read
	/// that slot's remaining time.
	/// </summary>
	private enum ItemUseGridType : int
	{
		Structure = 0,
		Job,
		HeroRevive,
	}

	/// <summary>
	/// Starts at Tab.Max so the first ChangeTab call always takes effect.
	/// </summary>
	private Tab m_CurrentTab = Tab.Max;

    public MailUI()
    {
    }

    /// <summary>
    /// While no tab is selected, this getter and the two below return true, so sorting falls back
    /// to ascending receive time.
    /// </summary>
    bool GetCurrentTabSortKind()
	{
		if (m_CurrentTab == Tab.Max)
			return true;

		return m_SortKindTypes[(int)m_CurrentTab];
	}
	
	bool GetCurrentTabSortR()
	{
		if (m_CurrentTab == Tab.Max)
			return true;

		return m_SortTypeR[(int)m_CurrentTab];
	}

	bool GetCurrentTabSortE()
	{
		if (m_CurrentTab == Tab.Max)
			return true;

		return m_SortTypeE[(int)m_CurrentTab];
	}

	// awake is called once before start, as soon as level start (before ui creating, too)
	void Awake()
	{
		// Registers under "UIMail", the same name ChatItemCustomSort passes to GameMgr.UI.Get to
		// reach this instance.
		Init("UIMail");

		Transform mailContent = m_Transform.transform.Find("ScreenArea/Frame");
		Transform contents = mailContent.Find("Contents");
		Transform topSortTab = mailContent.Find("Top");

		// Child objects are found by enum name plus a suffix; for example, Tab.Cash looks up
		// "CashScrollView" and "CashTab".
		for (int i = 0; i < (int)Tab.Max; ++i)
		{
			m_PopupScrollView[i] = contents.Find(((Tab)i).ToString() + "ScrollView").GetComponent<UIScrollView>();
			m_Grid[i] = m_PopupScrollView[i].transform.Find("Grid").GetComponent<UIGrid>();
			// Custom sorting makes every Reposition call order rows through ChatItemCustomSort.
			m_Grid[i].sorting = UIGrid.Sorting.Custom;
			m_Grid[i].onCustomSort = (System.Comparison<Transform>)ChatItemCustomSort;
			UtilGameObject.SetActive(m_PopupScrollView[i].gameObject, false);

			Transform tabTrans = topSortTab.Find(((Tab)i).ToString() + "Tab");
			m_Toggle[i] = tabTrans.GetComponent<UIToggle>();
			UI_Data event_data = tabTrans.GetComponent<UI_Data>();
			// Stores the tab index on the tab button so CallbackClickTabBtn can tell which tab was
			// pressed.
			event_data.m_Int16 = (short)i;
			m_TabName[i] = tabTrans.Find("Label").GetComponent<UILabel>();
			m_Notice[i] = tabTrans.Find("NoticeBG");
			m_NoticeCount[i] = m_Notice[i].Find("PopupCount").GetComponent<UILabel>();
		}

		// On each sort button, m_Int16 picks the sort kind that CallbackClickSortBtn reads: 0 for
		// the recent-order pair and 1 for the expire-order pair.
		UI_Data recentDownSortBtnData = m_RecentDownBtn.GetComponent<UI_Data>();
		if (recentDownSortBtnData != null)
		{
			recentDownSortBtnData.m_Int16 = 0;
			recentDownSortBtnData.m_Int32 = 0;
		}

		UI_Data recentUpSortBtnData = m_RecentUpBtn.GetComponent<UI_Data>();
		if (recentUpSortBtnData != null)
		{
			recentUpSortBtnData.m_Int16 = 0;
			recentUpSortBtnData.m_Int32 = 1;
		}

		UI_Data expireDownSortBtnData = m_ExpireDownBtn.GetComponent<UI_Data>();
		if (expireDownSortBtnData != null)
		{
			expireDownSortBtnData.m_Int16 = 1;
			expireDownSortBtnData.m_Int32 = 0;
		}

		UI_Data expireUpSortBtnData = m_ExpireUpBtn.GetComponent<UI_Data>();
		if (expireUpSortBtnData != null)
		{
			expireUpSortBtnData.m_Int16 = 1;
			expireUpSortBtnData.m_Int32 = 1;
		}

		// These are templates that are cloned with Instantiate, so they are hidden here and each
		// clone is activated after it is filled in.
		m_SlotItem.SetActive(false);
		m_ItemUsePopup.SetActive(false);
		m_ItemUseSlot.SetActive(false);
		m_ItemUseEffect.SetActive(false);
		m_EmptyDesc.SetActive(false);
	}


	public override bool Open(params object[] param)
	{
		// When the mail contents switch is off, Open fails before the base window opens and no
		// list is loaded.
		if (false == GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Mail))
		{
			return false;
		}

		if (false == base.Open(param))
		{
			return false;
		}

		LoadMailList();
		return true;
	}

	/// <summary>
	/// Rebuilds every tab from the current mail map, resets sort directions and badges, and then
	/// selects the Resource tab.
	/// </summary>
	public void LoadMailList()
	{
		m_MailNos.Clear();

		for (int i = 0; i < (int)Tab.Max; ++i)
		{
			if (0 != m_Grid[i].transform.childCount)
			{
				List<Transform> childList = m_Grid[i].GetChildList();
				for (int j = 0; j < childList.Count; ++j)
				{
					// DestroyImmediate removes children at once rather than at the end of the
					// frame. Without it, the old rows would still count toward the new names and
					// the badge totals computed below.
					DestroyImmediate(childList[j].gameObject);
				}

				childList.Clear();
			}
		}
		
		// The enumerator is advanced once per entry, bounded by Count. AddGridItem skips mails
		// that have no tab or that are already shown.
		var mailEnum = GameMgr.PcOwn.m_MailInfoMap.GetEnumerator();
		for (int i = 0; i < GameMgr.PcOwn.m_MailInfoMap.Count; ++i)
		{
			mailEnum.MoveNext();
			AddGridItem(mailEnum.Current.Value);
		}

		for (int i = 0; i < (int)Tab.Max; ++i)
		{
			// Reposition runs after all rows are added so the custom sort sees the full set, and
			// the panel refresh and scroll reset then show the top of each list.
			m_Grid[i].Reposition();
			m_Grid[i].transform.parent.GetComponent<UIPanel>().Refresh();
			m_Grid[i].transform.parent.GetComponent<UIScrollView>().ResetPosition();

			int tabMailCount = m_Grid[i].GetChildList().Count;

			// The badge is hidden when the tab is empty; otherwise it shows the row count.
			UtilGameObject.SetActive(m_Notice[i], 0 != tabMailCount);
			m_NoticeCount[i].text = tabMailCount.ToString();

			m_SortTypeR[i] = true;
			m_SortTypeE[i] = false;
		}

		GameMgr.ProcGame.m_MainUI.RefreshNewMailPopup();

		// Resetting to Tab.Max forces ChangeTab to reapply tab visuals even if Resource was
		// already current.
		m_CurrentTab = Tab.Max;
		ChangeTab(Tab.Resource);
	}

	/// <summary>
	/// Handles the server's reply to a receipt request. It finds the row whose UI_Data.m_UInt32
	/// holds the mail number, removes both the row and the map entry, and updates that tab's badge.
	/// </summary>
	public void RecvMailReceipt(uint uMailNo, bool bError)
	{
		Tab mailTab = Tab.Max;
		// Mail numbers not shown in any grid are ignored. This also keeps mailTab from staying at
		// Tab.Max for the array indexing below.
		if (false == m_MailNos.TryGetValue(uMailNo, out mailTab))
			return;

		List<Transform> childList = m_Grid[(int)mailTab].GetChildList();
		for (int i = 0; i < childList.Count; ++i)
		{
			UI_Data eventData = childList[i].GetComponent<UI_Data>();
			if (null == eventData)
				continue;

			if (eventData.m_UInt32 == uMailNo)
			{
				MailInfoClient mailInfo = null;
				if (false == GameMgr.PcOwn.m_MailInfoMap.TryGetValue(uMailNo, out mailInfo))
					break;

				// A reward popup appears only when there is no error and the gift type is neither
				// 12 nor 9. The row is removed in every case.
				if (false == bError && mailInfo.m_MailInfo._GiftInfo._Type != 12 && mailInfo.m_MailInfo._GiftInfo._Type != 9)
				{
					RewardPopupUI.MailParam param = new RewardPopupUI.MailParam();
					param.m_MailInfoClient = mailInfo;
					GameMgr.UI.Open("UIRewardPopup", param);
				}

				DestroyImmediate(childList[i].gameObject);
				GameMgr.PcOwn.m_MailInfoMap.Remove(uMailNo);

				int tabMailCount = m_Grid[(int)mailTab].GetChildList().Count;
				UtilGameObject.SetActive(m_Notice[(int)mailTab], 0 != tabMailCount);
				m_NoticeCount[(int)mailTab].text = tabMailCount.ToString();

				break;
			}
		}

		// Re-sorts the tab after the removal. It also refreshes the item-use popup's timers, which
		// only has an effect while that popup is open.
		m_Grid[(int)mailTab].Reposition();
		UpdateItemUsePopup();
	}

	/// <summary>
	/// GIFT and any unlisted product type leave the result at Tab.Max, which tells AddGridItem not
	/// to show the mail.
	/// </summary>
	private Tab GetTabByMailInfo(MailInfoClient mailInfo)
	{
		Tab tab = Tab.Max;

		switch ((ShopProductType)mailInfo.m_MailInfo._GiftInfo._Type)
		{
		case ShopProductType.GEM:
			tab = Tab.Cash;
			break;
		case ShopProductType.MONEY:
			tab = Tab.Resource;
			break;
		case ShopProductType.RUNE:
			tab = Tab.Resource;
			break;
		case ShopProductType.BLOB:
			tab = Tab.Resource;
			break;
		case ShopProductType.BATTLESTONE:
			tab = Tab.Resource;
			break;
		case ShopProductType.GIFT:
			break;
		case ShopProductType.REDUCETRAIN:
			tab = Tab.Etc;
			break;
		case ShopProductType.REDUCEUPGRADE:
			tab = Tab.Etc;
			break;
		case ShopProductType.REDUCEBUILDING:
			tab = Tab.Etc;
			break;
		case ShopProductType.CHANGENAME:
			tab = Tab.Etc;
			break;
		case ShopProductType.WORKER:
			tab = Tab.Etc;
			break;
		case ShopProductType.TROPHY:
			tab = Tab.Resource;
			break;
		case ShopProductType.REDUCETIME:
			tab = Tab.ReduceTime;
			break;
		}

		return tab;
	}

	/// <summary>
	/// Builds one mail row under the grid of its tab, fills its sender message, icon, amount and
	/// expiry text, and tags it with the mail number.
	/// </summary>
	private void AddGridItem(MailInfoClient kInfo)
	{
		Tab tab = GetTabByMailInfo(kInfo);
		if (tab == Tab.Max)
			return;

		if (m_MailNos.ContainsKey(kInfo.m_MailInfo._MailNo))
			return;

		GameObject go = GameObject.Instantiate(m_SlotItem) as GameObject;
		// Names use the grid's current child count, so the third row added to a tab becomes
		// "Scroll Item 2".
		go.name = string.Format("Scroll Item {0}", m_Grid[(int)tab].GetChildList().Count);
		go.transform.parent = m_Grid[(int)tab].transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		m_MailNos.Add(kInfo.m_MailInfo._MailNo, tab);

		// Pointing the row's drag component at its tab's scroll view lets dragging on the row
		// scroll the list.
		UIDragScrollView dragScrollView = go.GetComponent<UIDragScrollView>();
		if (dragScrollView)
			dragScrollView.scrollView = m_PopupScrollView[(int)tab];

		if (kInfo.m_MailInfo._Type == (int)MailType.SHOP || kInfo.m_MailInfo._Type == (int)MailType.SHOPPACKAGE)
		{
			UISprite spriteSender = go.transform.Find("Icon").GetComponent<UISprite>();
			UIMgr.SetMainUISprite(ref spriteSender, "Icon_CashMail");
		}

		// System mails show their _Context string through UIMgr.GetString. Other types build a
		// sender prefix plus the gift name and insert both into the UI_MAIL_ITEMARRIVAL format.
		if(kInfo.m_MailInfo._Type == (int)MailType.SYSTEM)
		{
			UILabel labelMessage = go.transform.Find("Message").GetComponent<UILabel>();
			labelMessage.text = UIMgr.GetString(kInfo.m_MailInfo._Context );
		}
		else
		{
			string tempStr = string.Empty;
			switch((MailType)kInfo.m_MailInfo._Type)
			{
			case MailType.GM: tempStr = "&(UI_MAIL_FROMGM)"; break;
			case MailType.SHOP: tempStr = "&(UI_MAIL_FROMSHOP)"; break;
			case MailType.SHOPPACKAGE: tempStr = "&(UI_MAIL_FROMPACKAGE)"; break;
			case MailType.COUPON: tempStr = "&(UI_MAIL_FROMCOUPON)"; break;
			case MailType.EVENT: tempStr = "&(UI_MAIL_FROMEVENT)"; break;
			case MailType.CROSSPROMOTION: tempStr = "&(UI_MAIL_FROMCROSSPROMOTION)"; break;
			case MailType.ATTENDANCE: tempStr = "&(UI_MAIL_FROMROLLBOOK)"; break;
			}

			// CheckSpace flattens a multi-line gift name onto one line so it fits in the sentence.
			string itemStr = CheckSpace(UIMgr.GetString(kInfo.m_MailInfo._GiftInfo._Name));
			tempStr  = string.Format("{0} {1}", UIMgr.GetString(tempStr),itemStr);
			UILabel labelMessage = go.transform.Find("Message").GetComponent<UILabel>();
			labelMessage.text = string.Format(UIMgr.GetString("&(UI_MAIL_ITEMARRIVAL)" ), tempStr);
		}
		
		UISprite spriteItemIcon = go.transform.Find("Item/Icon").GetComponent<UISprite>();
		SetMailItemIcon(ref spriteItemIcon, kInfo.m_MailInfo._GiftInfo);

		UILabel labelItemCount = go.transform.Find("Item/Count").GetComponent<UILabel>();
		labelItemCount.text = GetItemDesc(kInfo.m_MailInfo);
		
		UILabel labelTime = go.transform.Find("TimeLabel/Time").GetComponent<UILabel>();
		// For expiring mails, the time left is _DeleteRemainTime plus the local receive time minus
		// the current time, clamped at 0 and rounded up to whole minutes. For example, 3600 + 100
		// - 1000 gives 2700 seconds, which shows as 45 minutes, while 2701 seconds would show as
		// 46.
		if(kInfo.m_MailInfo._IsExpiredMail != 0)
		{
			float fDate = kInfo.m_MailInfo._DeleteRemainTime + kInfo.m_fReciveTime - Time.unscaledTime;
			fDate = Mathf.Max(0f , fDate);
			float fMin = Mathf.Ceil(fDate / 60f );
			labelTime.text = UIMgr.GetString("MSG_COMMON_TIMEEND", UIMgr.MinToTimeText(fMin ) );
		}
		else
		{
			labelTime.text = UIMgr.GetString("&(UI_MAIL_CASHLIMIT)" );
		}

		UI_Data eventData = go.GetComponent<UI_Data>();
		// The mail number stored here is the key that RecvMailReceipt, Callback_RecieveMail and
		// ChatItemCustomSort all use to find this row's mail.
		eventData.m_UInt32 = kInfo.m_MailInfo._MailNo;
		go.SetActive(true);
	}

	/// <summary>
	/// Splits on newlines, drops empty segments until the first non-empty one, and joins the rest
	/// with spaces; for example, "\nA\nB" becomes "A B". Text without a newline is returned
	/// unchanged.
	/// </summary>
	string CheckSpace(string str)
	{
		if( str.Contains("\n"))
		{
			string[] splited = str.Split(new char[]{'\n'});
			List<string> list = new List<string>();
			for(int i=0;i<splited.Length;++i)
			{
				if(splited[i].Length>0)
					list.Add(splited[i]);
				else if(list.Count>0)
					list.Add(splited[i]);
			}
			
			for (int i = list.Count-1; i >= 0; --i)
			{
				if(string.Join(" ",list.ToArray()).EndsWith("\n") == true)
					list.RemoveAt(i);
			}

			return string.Join(" ", list.ToArray());
		}

		return str;
	}

	/// <summary>
	/// Returns the amount text for a mail row. Resource-like types get a comma-formatted amount and
	/// the reduce types get a duration built from _Value. WORKER, CHANGENAME and any unlisted type
	/// get an empty string.
	/// </summary>
	public static string GetItemDesc(MailInfo mailInfo)
	{
		string itemDesc = string.Empty;

		switch ((ShopProductType)mailInfo._GiftInfo._Type)
		{
			case ShopProductType.GEM:  
			case ShopProductType.MONEY:
			case ShopProductType.RUNE: 
			case ShopProductType.BLOB:
			case ShopProductType.BATTLESTONE: 
			case ShopProductType.GIFT: 
			case ShopProductType.TROPHY: 
				itemDesc = UIMgr.MakeCommaNum(mailInfo._GiftInfo._Value);
				break;
			case ShopProductType.WORKER:
			case ShopProductType.CHANGENAME:
				break;
			case ShopProductType.REDUCETIME: 
			case ShopProductType.REDUCEUPGRADE: 
			case ShopProductType.REDUCEBUILDING: 
			case ShopProductType.REDUCETRAIN:
				itemDesc = UIMgr.MakeTimeString((int)mailInfo._GiftInfo._Value);
				break;
		}

		return itemDesc;
	}

	/// <summary>
	/// Picks a fallback icon kind from the product type; unlisted types keep IconResourceKind.Max.
	/// A named CashShop icon is used instead whenever _Icon is non-empty and IconMgr reports that
	/// it exists.
	/// </summary>
	public static void SetMailItemIcon(ref UISprite sprite, GiftInfo giftInfo)
	{
		IconResourceKind iconKind = IconResourceKind.Max;
		switch ((ShopProductType)giftInfo._Type)
		{
		case ShopProductType.GEM:					iconKind = IconResourceKind.GemPC; break;

		case ShopProductType.MONEY:					iconKind = IconEffectUI.GetIconKindFrom((MoneyType)giftInfo._Kind); break;
		case ShopProductType.RUNE:					iconKind = IconEffectUI.GetIconKindFrom((RuneType)giftInfo._Kind); break;
		case ShopProductType.BATTLESTONE:			iconKind = IconResourceKind.BattleStone; break;
		case ShopProductType.WORKER:				iconKind = IconResourceKind.Exp; break;
		case ShopProductType.GIFT:					iconKind = IconResourceKind.Trophy; break;

		case ShopProductType.REDUCEUPGRADE:			iconKind = IconResourceKind.Worker; break;
		case ShopProductType.TROPHY:				iconKind = IconResourceKind.Medal; break;
		}

		if ( giftInfo._Icon.Length != 0 && GameMgr.Icon.IsExsistIcon(IconMgr.Type.CashShop, giftInfo._Icon))
		{
			GameMgr.Icon.SetIcon(sprite, IconMgr.Type.CashShop, giftInfo._Icon);
		}
		else
		{
			GameMgr.Icon.SetIcon(sprite, iconKind, 0);
		}
	}

	/// <summary>
	/// Rebuilds the target list for a time-reduction item. When bStructureItem is true, it lists
	/// structures being built or upgraded by a worker plus UPGRADE, UPGRADEGBFAC, RESEARCH and
	/// UPGRADEHERO jobs. Otherwise it lists dead heroes and TRAIN jobs.
	/// </summary>
	public void OpenItemUsePopup(bool bStructureItem = true)
	{
		m_ItemUsePopup.SetActive(true);
		// Moves the effect back under the popup in case a previous use left it attached to an old
		// slot that is about to be destroyed.
		m_ItemUseEffect.transform.parent = m_ItemUsePopup.transform;

		if (0 != m_ItemUseGrid.transform.childCount)
		{
			List<Transform> childList = m_ItemUseGrid.GetChildList();
			for (int i = 0; i < childList.Count; ++i)
			{
				DestroyImmediate(childList[i].gameObject);
			}

			childList.Clear();
		}

		int itemUseCount = 0;

		if (bStructureItem)
		{
			foreach (KeyValuePair<uint, global::WorkerObj> kWorkerInfo in GameMgr.Worker.m_DicWorkerInfo)
			{
				WorkerObj workerbj = kWorkerInfo.Value;
				// Workers whose _StructureNo is ushort.MaxValue are skipped because they have no
				// structure to list.
				if (workerbj._StructureNo == ushort.MaxValue)
					continue;

				StructureBase structure = null;
				if (false == GameMgr.PcOwn.GetStructure(workerbj._StructureNo, out structure))
					continue;

				// itemUseCount++ is evaluated before the call, so the index still advances when an
				// overload returns early, and slot indices may then skip numbers. A level-0
				// structure is listed with the build text instead of the upgrade text.
				AddItemUseGridItem(itemUseCount++, structure, structure.m_StructureInfo._Lv == 0);
			}
			
			var enumerator = GameMgr.PcOwn.m_StructureJobMap.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.m_StructureJob._Type != (byte)StructureJobType.UPGRADE &&
					enumerator.Current.Value.m_StructureJob._Type != (byte)StructureJobType.UPGRADEGBFAC &&
					enumerator.Current.Value.m_StructureJob._Type != (byte)StructureJobType.RESEARCH &&
					enumerator.Current.Value.m_StructureJob._Type != (byte)StructureJobType.UPGRADEHERO)
					continue;

				StructureBase structure = null;
				if (false == GameMgr.PcOwn.GetStructure(enumerator.Current.Key, out structure))
					continue;

				JobInfo job = enumerator.Current.Value;
				AddItemUseGridItem(itemUseCount++, structure, job);
			}
		}
		else
		{
			foreach (KeyValuePair<uint, global::HeroInfo> kHeroInfo in GameMgr.PcOwn.m_HeroMap)
			{
				global::HeroInfo heroInfo = kHeroInfo.Value;

				// Every dead hero slot carries the hero camp structure's ID. The hero itself is
				// found again later through its TID.
				StructureHeroCamp heroCampStructure = GameMgr.PcOwn.GetHeroCampStructure();
				if (heroInfo._State == (byte)HeroState.Dead)
				{
					AddItemUseGridItem(itemUseCount++, heroCampStructure, heroInfo);
				}
			}

			var enumerator = GameMgr.PcOwn.m_StructureJobMap.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.m_StructureJob._Type != (byte)StructureJobType.TRAIN)
					continue;

				StructureBase structure = null;
				if (false == GameMgr.PcOwn.GetStructure(enumerator.Current.Key, out structure))
					continue;

				JobInfo job = enumerator.Current.Value;
				AddItemUseGridItem(itemUseCount++, structure, job);
			}
		}

		// With no targets, only the empty description is shown and the grid layout is left as it
		// is.
		if (itemUseCount > 0)
		{
			m_EmptyDesc.SetActive(false);

			m_ItemUseGrid.Reposition();
			m_ItemUseGrid.transform.parent.GetComponent<UIPanel>().Refresh();
			m_ItemUseGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		}
		else
		{
			m_EmptyDesc.SetActive(true);
		}

		// Reads m_SelectMailInfo, so this method must only be called after Callback_RecieveMail
		// has set it.
		m_ItemName.text = UIMgr.GetString(m_SelectMailInfo.m_MailInfo._GiftInfo._Name);
	}

	/// <summary>
	/// Warns that the storage cannot hold the full amount. The OK button carries the mail number so
	/// MsgCB_MoneyLimitPopupOK can still claim it, and the second button has no callback.
	/// </summary>
	private void OpenMoneyLimitPopup(uint mailNo)
	{
		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_BOX_TITLE_NEEDMOREBANK"), UIMgr.GetString("&(UI_FULLSTORAGE_COMFIRM)"), null, MessageBox.MsgBoxStyle.Default, false);
		param += new MessageBox.ButtonInfo(MsgCB_MoneyLimitPopupOK, string.Empty, new object[] { mailNo }, true);
		param += new MessageBox.ButtonInfo(null, string.Empty);
		GameMgr.Message.MessageBoxUI(param);
	}
	
	private void MsgCB_MoneyLimitPopupOK(Dictionary<MessageMgr.ParamType , object[]> _param )
	{
		object[] btnParam = null;
		if( _param             != null &&
			_param.TryGetValue(MessageMgr.ParamType.Btn, out btnParam ) )
		{
			uint mailNo = 0;

			if (btnParam[0] == null)
				return;

			// Unboxes the mail number that OpenMoneyLimitPopup stored as the first button
			// parameter.
			mailNo = (uint)btnParam[0];

			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			SendMailReceipt(mailNo );
		}
	}

	/// <summary>
	/// Stops any running CoItemUseEffect and returns the effect to the popup. It also re-enables
	/// dragging on the current tab and clears the selected slot and its time.
	/// </summary>
	private void CloseItemUsePopup()
	{
		m_ItemUsePopup.SetActive(false);

		StopAllCoroutines();
		m_ItemUseEffect.transform.parent = m_ItemUsePopup.transform;
		m_ItemUseEffect.SetActive(false);
		m_PopupScrollView[(int)m_CurrentTab].enabled = true;
		m_SelectItemUseIndex = int.MaxValue;
		m_SelectRemainTime = 0;
	}

	/// <summary>
	/// Adds a slot for a structure under construction. The level is shown as at least 1, so a
	/// level-0 building reads as level 1, and the remaining time comes from _BuildRemainSec.
	/// </summary>
	private void AddItemUseGridItem(int nIdnex, StructureBase structureBase, bool bBuild)
	{
		GameObject go = GameObject.Instantiate(m_ItemUseSlot) as GameObject;
		go.name = string.Format("Scroll Item {0}", nIdnex);
		go.transform.parent = m_ItemUseGrid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		UISprite structureIcon = go.transform.Find("Icon").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(structureIcon, IconMgr.Type.Structure, structureBase.m_Table.Icon);

		string mesageFormat = bBuild ? UIMgr.GetString("&(UI_CUT_MENU_BUILD)") : UIMgr.GetString("&(UI_CUT_MENU_UPGRADE)");
		string message = string.Format(mesageFormat, UIMgr.GetString(structureBase.m_Table.Name), Mathf.Max(1, structureBase.m_StructureInfo._Lv));

		UILabel labelMessage = go.transform.Find("Message").GetComponent<UILabel>();
		labelMessage.text = message;

		float remainTimeSec = structureBase.m_StructureInfo._BuildRemainSec;
		UILabel labelTime = go.transform.Find("RemainTime").GetComponent<UILabel>();
		labelTime.text = UIMgr.GetString("MSG_CUT_UPGRADETIME", UIMgr.SecToTimeText(remainTimeSec));

		// Every slot tags m_Int32 with its index, m_Int16 with its grid type and m_UInt16 with the
		// structure ID. UpdateItemUsePopup and Callback_UseItemClick read these tags back.
		go.GetComponent<UI_Data>().m_Int32 = nIdnex;
		go.GetComponent<UI_Data>().m_Int16 = (short)ItemUseGridType.Structure;
		go.GetComponent<UI_Data>().m_UInt16 = structureBase.m_StructureInfo._ID;
		go.SetActive(true);
	}

	/// <summary>
	/// Adds a slot for a structure job, choosing the message and icon by job type. TRAIN shows the
	/// current creature upgrade level, while the upgrade and research cases show the next level
	/// (current + 1).
	/// </summary>
	private void AddItemUseGridItem(int nIdnex, StructureBase structureBase, JobInfo jobInfo)
	{
		GameObject go = GameObject.Instantiate(m_ItemUseSlot) as GameObject;
		go.name = string.Format("Scroll Item {0}", nIdnex);
		go.transform.parent = m_ItemUseGrid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
        
		UISprite icon = go.transform.Find("Icon").GetComponent<UISprite>();
		string message = string.Empty;

		switch ((StructureJobType)jobInfo.m_StructureJob._Type)
		{
		case StructureJobType.TRAIN:
			{
				TableObjectData table = GameMgr.TableObject.Get(jobInfo.m_StructureJob._Tid);
				if (null == table)
					return;

				message = UIMgr.GetString("&(UI_CUT_MENU_TRAIN)", UIMgr.GetString(table.Name), GameMgr.PcOwn.GetUpgradeLv(UpgradeType.CREATURE, table.TID));
				GameMgr.Icon.SetIcon(icon, IconMgr.Type.Creature, table.Icon);
			}
			break;
		case StructureJobType.UPGRADE:
			{
				TableObjectData table = GameMgr.TableObject.Get(jobInfo.m_StructureJob._Tid);
				if (null == table)
					return;

				message = UIMgr.GetString("&(UI_CUT_MENU_UPGRADE)", UIMgr.GetString(table.Name), GameMgr.PcOwn.GetUpgradeLv(UpgradeType.CREATURE, table.TID) + 1);
				GameMgr.Icon.SetIcon(icon, (IconMgr.Type)(table.Type == 1 ? 1 : 2), table.Icon);
			}
			break;
		case StructureJobType.UPGRADEGBFAC:
			{
				TableGBStructureData table = GameMgr.TableGBStructure.Get(jobInfo.m_StructureJob._Tid);
				if (null == table)
					return;

				byte lv;
				TableGlobalBuffData data;
				// For global-buff facility upgrades, the level and the icon data come from
				// m_GlobalBuffMgr rather than from an upgrade table.
				GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(table.TID, true, out lv, out data);

				message = UIMgr.GetString("&(UI_CUT_MENU_UPGRADE)", UIMgr.GetString(table.Desc), lv + 1);
				GameMgr.Icon.SetIcon(icon, IconMgr.Type.Creature, GameMgr.Icon.GetGlobalBuffSpriteName((GlobalBuffType)data.Type, data.Kind));
			}
			break;
		case StructureJobType.RESEARCH:
			{
				TableSkillData table = GameMgr.TableSkill.Get(jobInfo.m_StructureJob._Tid);
				if (null == table)
					return;

				message = UIMgr.GetString("&(UI_CUT_MENU_UPGRADE)", UIMgr.GetString(table.Name), GameMgr.PcOwn.GetUpgradeLv(UpgradeType.SKILL, table.TID) + 1);
				GameMgr.Icon.SetIcon(icon, IconMgr.Type.Creature, table.Icon);
			}
			break;
		case StructureJobType.UPGRADEHERO:
			{
				TableObjectData table = GameMgr.TableObject.Get(jobInfo.m_StructureJob._Tid);
				if (null == table)
					return;

				message = UIMgr.GetString("&(UI_CUT_MENU_UPGRADE)", UIMgr.GetString(table.Name), GameMgr.PcOwn.GetUpgradeLv(UpgradeType.CREATURE, table.TID) + 1);
				GameMgr.Icon.SetIcon(icon, IconMgr.Type.Creature, table.Icon);
			}
			break;
		}

		UILabel labelMessage = go.transform.Find("Message").GetComponent<UILabel>();
		labelMessage.text = message;

		float remainTimeSec = jobInfo.m_StructureJob._RemainSec;
		UILabel labelTime = go.transform.Find("RemainTime").GetComponent<UILabel>();
		labelTime.text = UIMgr.GetString("MSG_CUT_UPGRADETIME", UIMgr.SecToTimeText(remainTimeSec));

		go.GetComponent<UI_Data>().m_Int32 = nIdnex;
		go.GetComponent<UI_Data>().m_Int16 = (short)ItemUseGridType.Job;
		go.GetComponent<UI_Data>().m_UInt16 = structureBase.m_StructureInfo._ID;
		go.SetActive(true);
	}

	/// <summary>
	/// Adds a slot for a dead hero, using _RevivalTime as the remaining time. It returns before
	/// creating anything if the hero's table entry is missing.
	/// </summary>
	private void AddItemUseGridItem(int nIdnex, StructureBase structureBase, global::HeroInfo heroInfo)
	{
		TableObjectData table = GameMgr.TableObject.Get(heroInfo._TID);
		if (null == table)
			return;

		GameObject go = GameObject.Instantiate(m_ItemUseSlot) as GameObject;
		go.name = string.Format("Scroll Item {0}", nIdnex);
		go.transform.parent = m_ItemUseGrid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		UISprite icon = go.transform.Find("Icon").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(icon, IconMgr.Type.Creature, table.Icon);

		string message = UIMgr.GetString("&(UI_CUT_MENU_UPGRADE)", UIMgr.GetString(table.Name), heroInfo._Lv);
		UILabel labelMessage = go.transform.Find("Message").GetComponent<UILabel>();
		labelMessage.text = message;

		float remainTimeSec = heroInfo._RevivalTime;
		UILabel labelTime = go.transform.Find("RemainTime").GetComponent<UILabel>();
		labelTime.text = UIMgr.GetString("MSG_CUT_UPGRADETIME", UIMgr.SecToTimeText(remainTimeSec));

		go.GetComponent<UI_Data>().m_Int32 = nIdnex;
		go.GetComponent<UI_Data>().m_Int16 = (short)ItemUseGridType.HeroRevive;
		go.GetComponent<UI_Data>().m_UInt16 = structureBase.m_StructureInfo._ID;
		// The hero TID is kept in m_UInt32 so UpdateItemUsePopup can look the hero up again.
		go.GetComponent<UI_Data>().m_UInt32 = heroInfo._TID;
		go.SetActive(true);
	}

	/// <summary>
	/// Runs only while the item-use popup is active. It re-reads each slot's remaining time from
	/// live game state and rewrites the label, and for the selected slot it also records the
	/// message and time that Callback_UseItemClick needs.
	/// </summary>
	public void UpdateItemUsePopup()
	{
		if (!m_ItemUsePopup.activeInHierarchy) return;

		List<Transform> childList = m_ItemUseGrid.GetChildList();
		for (int i = 0; i < childList.Count; ++i)
		{
			UI_Data eventData = childList[i].GetComponent<UI_Data>();
			if (null == eventData)
				continue;

			float remainTimeSec = 0.0f;

			switch ((ItemUseGridType)eventData.m_Int16)
			{
			case ItemUseGridType.Structure:
				{
					StructureBase structure = null;
					// A slot whose source no longer exists is skipped, so its label keeps the last
					// value written.
					if (false == GameMgr.PcOwn.GetStructure(eventData.m_UInt16, out structure))
						continue;

					remainTimeSec = structure.m_StructureInfo._BuildRemainSec;
				}
				break;
			case ItemUseGridType.Job:
				{
					JobInfo jobInfo = null;
					if (false == GameMgr.PcOwn.GetStructureJobInfo(eventData.m_UInt16, out jobInfo))
						continue;

					remainTimeSec = jobInfo.m_StructureJob._RemainSec;
				}
				break;
			case ItemUseGridType.HeroRevive:
				{
					global::HeroInfo heroInfo = GameMgr.PcOwn.GetHeroInfo(eventData.m_UInt32);
					if (null == heroInfo)
						continue;

					remainTimeSec = heroInfo._RevivalTime;
				}
				break;
			}

			if (eventData.m_Int32 == m_SelectItemUseIndex)
			{
				UILabel labelMessage = childList[i].transform.Find("Message").GetComponent<UILabel>();
				m_SelectObjectMessage = labelMessage.text;
				m_SelectRemainTime = remainTimeSec;
			}

			UILabel labelTime = childList[i].transform.Find("RemainTime").GetComponent<UILabel>();
			labelTime.text = UIMgr.GetString("MSG_CUT_UPGRADETIME", UIMgr.SecToTimeText(remainTimeSec));
		}
	}

	/// <summary>
	/// Does nothing if the tab is already current. Otherwise it updates m_CurrentTab before
	/// RefreshSortBtn reads it, highlights the tab label and shows only that tab's scroll view.
	/// </summary>
	void ChangeTab(Tab tab)
	{
		if (m_CurrentTab == tab)
			return;

		m_CurrentTab = tab;
		RefreshSortBtn();

		for (int i = 0; i < (int)Tab.Max; ++i)
		{
			m_TabName[i].color = (i == (int)tab) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_GRAY;
			UtilGameObject.SetActive(m_PopupScrollView[i], (i == (int)tab) ? true : false);
		}
		m_Toggle[(int)tab].Set(true, true);
	}

	/// <summary>
	/// In each sort pair exactly one button is visible, showing the current direction of that sort
	/// kind for the current tab.
	/// </summary>
	private void RefreshSortBtn()
	{
		if ((int)m_CurrentTab >= (int)Tab.Max)
			return;

		UtilGameObject.SetActive(m_RecentDownBtn, !m_SortTypeR[(int)m_CurrentTab]);
		UtilGameObject.SetActive(m_RecentUpBtn, m_SortTypeR[(int)m_CurrentTab]);

		UtilGameObject.SetActive(m_ExpireDownBtn, !m_SortTypeE[(int)m_CurrentTab]);
		UtilGameObject.SetActive(m_ExpireUpBtn, m_SortTypeE[(int)m_CurrentTab]);
	}


	// ---------------------------------------------------------------------------
	// Callbacks
	// ---------------------------------------------------------------------------

	public void Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// Reads the typed name from the input box's Override parameter and checks it again before
	/// asking for confirmation. It returns silently if the name is invalid.
	/// </summary>
	public void MsgBoxCallback_ChangeNameOK(Dictionary<MessageMgr.ParamType , object[] > _param = null)
	{
		string newName = string.Empty;

		object[] overrideParams;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Override, out overrideParams) && overrideParams[0] != null)
			newName = (overrideParams[0] as UILabel).text;

		// 다시 체크
		if (!UIMgr.CheckValidName(GlobalType.NameType.Pc, newName))
			return;

		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(UI_MAIL_TITLE_CHAGEPCNAME)"), UIMgr.GetString("MSG_MAIL_CHANGEPCNAME_USE", newName), null, MessageBox.MsgBoxStyle.Default, false);
		param.DontCloseByBGClick = true;
		// The confirmed name travels as the button parameter to
		// MsgBoxCallback_ChangeNameConfirmOK.
		param += new MessageBox.ButtonInfo(MsgBoxCallback_ChangeNameConfirmOK, string.Empty, new object[] { newName }, true);

		GameMgr.Message.MessageBoxUI(param);
	}

	public void MsgBoxCallback_ChangeNameConfirmOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		string newName = string.Empty;

		object[] btnParams;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnParams) && btnParams[0] != null)
			newName = (string)btnParams[0];

		// The new name is sent in the receipt's _Text field. The mail is identified through
		// m_SelectMailInfo, which was set when it was clicked.
		SendMailReceipt(m_SelectMailInfo.m_MailInfo._MailNo, new MailExtraInfo{ _Text = newName });
	}

	/// <summary>
	/// Entry point for clicking a mail row. It loads m_SelectMailInfo from the row's mail number
	/// and then branches: name change, time reduction and money each take their own path, and
	/// everything else is claimed directly.
	/// </summary>
	public void Callback_RecieveMail(GameObject kGameObject)
	{
		UI_Data eventData = kGameObject.GetComponent<UI_Data>();
		if (null == eventData)
			return;

		if (false == GameMgr.PcOwn.m_MailInfoMap.TryGetValue(eventData.m_UInt32, out m_SelectMailInfo))
			return;

		switch ((ShopProductType)m_SelectMailInfo.m_MailInfo._GiftInfo._Type)
		{
		case ShopProductType.CHANGENAME:
			{
				MessageBox.Param param = new MessageBox.InputParam(UIMgr.GetString("&(UI_MAIL_TITLE_CHAGEPCNAME)"), UIMgr.GetString("&(UI_MAIL_CHANGEPCNAME)"), null, string.Empty, 16);
				param.DontCloseByBGClick = true;
				param += new MessageBox.ButtonInfo(MsgBoxCallback_ChangeNameOK, string.Empty, null, true);

				GameMgr.Message.MessageBoxUI(param, false);
			}
			break;

		case ShopProductType.REDUCETIME:
			{
				// A _Kind of 0 opens the structure and job target list. Any other kind opens the
				// dead hero and training list.
				OpenItemUsePopup(m_SelectMailInfo.m_MailInfo._GiftInfo._Kind == (uint)0);
			}
			break;

		case ShopProductType.MONEY:
			{
				uint recvMoneyType = m_SelectMailInfo.m_MailInfo._GiftInfo._Kind;
				ulong recvMoneyValue = m_SelectMailInfo.m_MailInfo._GiftInfo._Value;
				// The claim is allowed only if the amount fits in the free space. For example,
				// with a maximum of 10,000 and a current amount of 9,000, a 1,500 mail exceeds the
				// 1,000 free and shows the warning instead.
				if (recvMoneyValue > GameMgr.PcOwn.MaxMoney[recvMoneyType] - GameMgr.PcOwn.CurrentMoney[recvMoneyType]) // 금고 포화
				{
					OpenMoneyLimitPopup(eventData.m_UInt32);
				}
				else
				{
					GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
					SendMailReceipt(eventData.m_UInt32);
				}
			}
			break;

		default:
			{
				GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
				SendMailReceipt(eventData.m_UInt32);
			}
			break;
		}

		// The sound plays for every mail that was found, including the branches that only open a
		// dialog.
		GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.GetPost, 0.1f);
	}

	public void Callback_CloseItemUsePopup()
	{
		CloseItemUsePopup();
	}

	public void CallbackClickTabBtn(UI_Data uiData)
	{
		// Tab indices come from the UI_Data values set in Awake, and any value at or above Tab.Max
		// is ignored.
		if (uiData.m_Int16 >= (short)Tab.Max)
			return;

		ChangeTab((Tab)uiData.m_Int16);
	}

	/// <summary>
	/// m_Int16 0 selects recent order and any other value selects expire order. Each click makes
	/// that kind active for the current tab and flips its direction, then Reposition re-sorts the
	/// grid.
	/// </summary>
	public void CallbackClickSortBtn(UI_Data uiData)
	{
		if (uiData.m_Int16 == 0) // 최근
		{
			m_SortKindTypes[(int)m_CurrentTab] = true;
			m_SortTypeR[(int)m_CurrentTab] = !m_SortTypeR[(int)m_CurrentTab];
		}
		else // 만료
		{
			m_SortKindTypes[(int)m_CurrentTab] = false;
			m_SortTypeE[(int)m_CurrentTab] = !m_SortTypeE[(int)m_CurrentTab];
		}

		RefreshSortBtn();
		m_Grid[(int)m_CurrentTab].Reposition();
	}
    
	/// <summary>
	/// Clicks are ignored while the use effect is playing. The clicked slot is selected and
	/// refreshed so that m_SelectRemainTime reflects the live value.
	/// </summary>
	public void Callback_UseItemClick(GameObject kGameObject)
	{
		if (m_ItemUseEffect.activeInHierarchy) return;

		UI_Data eventData = kGameObject.GetComponent<UI_Data>();
		if (null == eventData)
			return;

		m_SelectItemUseIndex = eventData.m_Int32;
		UpdateItemUsePopup();

		// If the target has already finished, the list is rebuilt instead of asking for
		// confirmation.
		if (m_SelectRemainTime <= 0)
		{
			OpenItemUsePopup(m_SelectMailInfo.m_MailInfo._GiftInfo._Kind == (uint)0);
			return;
		}
		
		// Computes the time left after using the item, clamped at 0. For example, 3600 seconds
		// remaining minus a 1800 value leaves 1800, while a 5000 value leaves 0.
		uint giftInfoValue = (uint)Mathf.Max(0, m_SelectRemainTime - m_SelectMailInfo.m_MailInfo._GiftInfo._Value);
		string message = UIMgr.GetString("MSG_CUT_CHECK", UIMgr.GetString(m_SelectMailInfo.m_MailInfo._GiftInfo._Name), m_SelectObjectMessage);
		string message2 = UIMgr.GetString("MSG_CUT_CHECK_DONETIME", UIMgr.SecToTimeText(giftInfoValue));

		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(UI_MAIL_TITLE_CASHUSE)"), string.Format("{0}\n\n{1}", message, message2), null, MessageBox.MsgBoxStyle.Default, false);
		// The slot transform is passed so the effect can attach to it, along with the structure ID
		// that becomes the receipt's _Value.
		param += new MessageBox.ButtonInfo(MsgBoxCallback_ItemUseOK, string.Empty, new object[] { kGameObject.transform, eventData.m_UInt16 }, true);

		GameMgr.Message.MessageBoxUI(param, false);
	}

	/// <summary>
	/// Sends the receipt with the target structure ID. If the item covers all the remaining time,
	/// it closes the window and moves the camera; otherwise it plays the effect on the slot.
	/// </summary>
	public void MsgBoxCallback_ItemUseOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		Transform itemUseTransform = null;
		ushort uID = 0;

		object[] btnParams;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnParams))
		{
			if (btnParams[0] != null)
				itemUseTransform = btnParams[0] as Transform;

			if (btnParams[1] != null)
				uID = System.Convert.ToUInt16(btnParams[1]);
		}

		SendMailReceipt(m_SelectMailInfo.m_MailInfo._MailNo, new MailExtraInfo { _Value = uID });

		if (m_SelectRemainTime <= m_SelectMailInfo.m_MailInfo._GiftInfo._Value)
		{
			ItemUseDirect(uID);
		}
		else
		{
			StartCoroutine(CoItemUseEffect(itemUseTransform));
		}
	}

	/// <summary>
	/// Closes both the item-use popup and the mailbox. If the structure is found, the camera then
	/// moves to its position offset by s_MoveCameraDelta.
	/// </summary>
	private void ItemUseDirect(ushort uID)
	{
		CloseItemUsePopup();
		Close();

		StructureBase structure = null;
		if (GameMgr.PcOwn.GetStructure(uID, out structure))
		{
			GameMgr.ProcGame.MoveCameraToPos(structure.m_Transform.localPosition - GlobalValue.s_MoveCameraDelta, 0f);
		}
	}

	/// <summary>
	/// A missing extra info becomes an empty MailExtraInfo, so the request always carries one.
	/// Every receipt from this window uses the CLICK receipt type.
	/// </summary>
	private void SendMailReceipt(uint id, MailExtraInfo info = null)
	{
		if (null == info)
		{
			info = new MailExtraInfo();
		}

		GameMgr.Network.SendMailReceiptReq((byte)MessageReceiptType.CLICK, id, info);
	}

	/// <summary>
	/// Attaches the effect to the used slot and disables dragging on the current tab, then closes
	/// the popup after two seconds. CloseItemUsePopup stops this coroutine if the popup is closed
	/// sooner.
	/// </summary>
	private IEnumerator CoItemUseEffect(Transform parent)
	{
		m_ItemUseEffect.SetActive(true);

		m_ItemUseEffect.transform.parent = parent;
		m_ItemUseEffect.transform.localPosition = Vector3.zero;
		m_ItemUseEffect.transform.localScale = Vector3.one;
		m_PopupScrollView[(int)m_CurrentTab].enabled = false;

		yield return new WaitForSeconds(2.0f);

		CloseItemUsePopup();
	}

	/// <summary>
	/// Compares two mail rows by the mail numbers in their UI_Data, returning 0 when the numbers
	/// match or either mail is missing from the map. It uses the sort kind and direction of
	/// m_CurrentTab no matter which grid is being sorted. With recent order ascending, mails
	/// received at 10 and 50 seconds sort 10 first; the else branches negate the comparison to
	/// reverse the order.
	/// </summary>
	public static int ChatItemCustomSort(Transform a, Transform b)
	{
		UI_Data aData = a.GetComponent<UI_Data>();
		UI_Data bData = b.GetComponent<UI_Data>();

		if (aData.m_UInt32 == bData.m_UInt32)
			return 0;

		MailInfoClient minfoA;
		if (!GameMgr.PcOwn.m_MailInfoMap.TryGetValue(aData.m_UInt32 , out minfoA ) )
			return 0;
		MailInfoClient minfoB;
		if (!GameMgr.PcOwn.m_MailInfoMap.TryGetValue(bData.m_UInt32, out minfoB))
			return 0;

		MailUI mailUI = GameMgr.UI.Get("UIMail") as MailUI;
		if (mailUI.GetCurrentTabSortKind())
		{
			if (mailUI.GetCurrentTabSortR())
			{
				return minfoA.m_fReciveTime.CompareTo(minfoB.m_fReciveTime);
			}
			else
			{
				return -minfoA.m_fReciveTime.CompareTo(minfoB.m_fReciveTime);
			}
		}
		else
		{
			if (mailUI.GetCurrentTabSortE())
			{
				return minfoA.m_MailInfo._DeleteRemainTime.CompareTo(minfoB.m_MailInfo._DeleteRemainTime);
			}
			else
			{
				return -minfoA.m_MailInfo._DeleteRemainTime.CompareTo(minfoB.m_MailInfo._DeleteRemainTime);
			}
		}
	}
}
