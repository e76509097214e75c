/*
 * Cash shop window that builds category tabs and item frames from the lists held by GameMgr.IAP.
 * Awake creates both grid pools once. Open checks the Cash content switch and then rebuilds both
 * grids. Clicking a tab marks it and asks IAP for that category's items. Selecting an item opens a
 * purchase dialog, and its buy button later sends the item index saved in m_SelectedItemIdx to
 * ReqPurchase. Close resets that index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CashShopUI : WrapUIBase
{
	/// <summary>
	/// Each value indexes ItemFrame.m_SaleFlag and also names a child object: None, Event and Hot
	/// map to "Flag/None", "Flag/Event" and "Flag/Hot". Max is the count, 3, and sizes the array.
	/// </summary>
	public enum SaleFlag : int
	{
		None = 0,
		Event,
		Hot,
		Max,
	}


	/// <summary>
	/// Holds one MainTabFrame per CashCategoryList entry, in list order, so a frame's grid index
	/// equals its category index.
	/// </summary>
	private GridPool<MainTabFrame> m_CategoryPool = null;
	private GridPool<ItemFrame> m_ItemPool = null;
	[SerializeField] private UIProgressBar m_ScrollController = null;

	/// <summary>
	/// Written by Callback_SelectItem and read by MsgCB_Purchase when the buy button is pressed. It
	/// is -1 once the window closes.
	/// </summary>
	private int m_SelectedItemIdx = -1;

	public void Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// data.m_Int32 is the tab index stored by MainTabFrame.Init. Only the matching frame is
	/// highlighted. Clicking the already-current category sends no request.
	/// </summary>
	public void Callback_MainTab(UI_Data data)
	{
		for (int i = 0; i < m_CategoryPool.GridCount; ++i)
		{
			MainTabFrame frame = m_CategoryPool.GetFrameByIndex(i);
			frame.SetSelect(i == data.m_Int32);
		}

		if (data.m_Int32 != GameMgr.IAP.CurrentCategoryIdx)
			GameMgr.IAP.RequestItemInfo(data.m_Int32);
	}

	public void Callback_SelectItem(UI_Data data)
	{
		m_SelectedItemIdx = data.m_Int32;
		// The index comes from ItemFrame.Init and points straight into CashItemList.
		CashShopItem selectedItem = GameMgr.IAP.CashItemList[m_SelectedItemIdx];
		// An item is sold out when it has a limit type and its bought count equals its limit. For
		// example, with limit 1 and 1 bought, a notice is shown and no dialog opens.
		// ItemFrame.Init uses the same test for its sold-out marker.
		if (selectedItem._LimitCntType != (sbyte)CashShopBuyLimitType.None && selectedItem._LimitCnt == selectedItem._BuyCnt)
		{
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_SHOP_SOLDOUTNOTICE)"));
			return;
		}
			

		// The dialog always gets a buy button. A gift button is appended only when the Gift bit is
		// set in _SellFlag.
		MessageBox.Param iapParam = new MessageBox.IAPParam( "&(UI_SHOP_PURCHASETITLE)", selectedItem._Name, null, selectedItem._Icon, selectedItem._Desc);
		iapParam += new MessageBox.ButtonInfo(MsgCB_Purchase, "&(UI_HEROLIST_BUY_BUTTON)");
		if (BitMask.IsSet(selectedItem._SellFlag, (int)MstCashShop.SellFlag.Gift))
			iapParam += new MessageBox.ButtonInfo(MsgCB_Gift, "&(UI_MAIL_TITLE_CASHGIFT)");

		GameMgr.Message.MessageBoxUI(iapParam);
	}

	void MsgCB_Gift(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		GameMgr.Message.NoticeMessageUI("선물하기는 아직 지원하지 않습니다.");
	}

	void MsgCB_GiftNameCheck(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
	}

	void MsgCB_GiftFinalOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
	}

	void MsgCB_Purchase(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// The flag is true for any category type other than Item. It is read from the category
		// that is current when the button is pressed.
		GameMgr.IAP.ReqPurchase(m_SelectedItemIdx, GameMgr.IAP.CashCategoryList[GameMgr.IAP.CurrentCategoryIdx]._Type != (byte)CashCategoryType.Item);
	}

	void Awake()
	{
		Init("UICashShop", false);

		// These paths and names must match the prefab hierarchy. The item pool also receives its
		// scroll view path.
		Transform catTrans = m_Transform.Find("ScreenArea/MainTabArea");
		m_CategoryPool = GridPool<MainTabFrame>.CreateInstance(catTrans, "Pool", "MainTabFrame", "Grid");

		Transform itemTrans = m_Transform.Find("ScreenArea/ItemArea");
		m_ItemPool = GridPool<ItemFrame>.CreateInstance(itemTrans, "Pool", "ItemFrame", "Scroll View/Grid", "Scroll View");
	}

	/// <summary>
	/// Returns false without opening when the Cash switch is off. Both refreshes read the current
	/// IAP lists, so those lists must be filled before Open.
	/// </summary>
	public override bool Open(params object[] param)
	{
		if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Cash))
			return false;

		if (false == base.Open(param))
			return false;

		RefreshCategory();
		RefreshItem();

		return true;
	}

	public override bool Close()
	{
		m_SelectedItemIdx = -1;

		return base.Close();
	}

	/// <summary>
	/// Checks the Shop switch rather than the Cash switch that Open checks. It only sends a
	/// category request, passing categoryIdx through, including the default -1.
	/// </summary>
	public void CheckOpen(int categoryIdx = -1)
	{
		if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Shop))
			return;

		GameMgr.IAP.RequestCategoryInfo(categoryIdx);
	}

	void RefreshCategory()
	{
		m_CategoryPool.ClearGrid(false);

		for (int i = 0; i < GameMgr.IAP.CashCategoryList.Count; i++)
		{
			MainTabFrame frame = m_CategoryPool.GetFrameInstance();

			// Only the tab matching CurrentCategoryIdx starts selected.
			frame.Init(i, GameMgr.IAP.CashCategoryList[i], (GameMgr.IAP.CurrentCategoryIdx == i));

			m_CategoryPool.AddToGrid(frame);
		}
	}

	public void RefreshItem()
	{
		m_ItemPool.ClearGrid(true);

		for (int i = 0; i < GameMgr.IAP.CashItemList.Count; ++i)
		{
			ItemFrame frame = m_ItemPool.GetFrameInstance();

			// True for Crystal and LuckyCrystal categories. Their frames try to show a store price
			// with its currency instead of a crystal price.
			bool iapItem = (GameMgr.IAP.CashCategoryList[GameMgr.IAP.CurrentCategoryIdx]._Type == (byte)CashCategoryType.Crystal ||
							GameMgr.IAP.CashCategoryList[GameMgr.IAP.CurrentCategoryIdx]._Type == (byte)CashCategoryType.LuckyCrystal);

			frame.Init(i, GameMgr.IAP.CashItemList[i], iapItem);

			m_ItemPool.AddToGrid(frame);
		}

		// Resets the scroll bar to value 0 after the grid is rebuilt.
		m_ScrollController.value = 0.0f;
	}

	//------------------------------------------------------------
	class MainTabFrame : GridFrameBase
	{
		UIToggle m_Toggle;
		UILabel m_Name;

		GameObject m_SelectedImg;

		/// <summary>
		/// Caches the toggle, UI_Data and the name and selection-image children. The UI_Data is
		/// where Init stores the values that Callback_MainTab reads back.
		/// </summary>
		public MainTabFrame(GameObject root, Transform parent) : base(root, parent)
		{
			m_Toggle = root.GetComponent<UIToggle>();
			m_Data = root.GetComponent<UI_Data>();

			m_Name = m_tr.Find("Name").GetComponent<UILabel>();

			m_SelectedImg = m_tr.Find("SelectImg").gameObject;
		}

		public void Init(int idx, CashShopCategory category, bool select)
		{
			m_Data.m_UInt32 = category._TID;
			m_Data.m_Int32 = idx;
			m_Name.text = UIMgr.GetString(category._Name);

			this.SetShow(true);

			// NGUI toggles that share a non-zero group act as one radio set. Clear sets group 0 so
			// a pooled frame leaves that set.
			m_Toggle.group = 4;
			m_Toggle.startsActive = select;
			m_Toggle.Set(select);

			SetSelect(select);
		}

		/// <summary>
		/// Selection changes only the name color: white when selected, gray when not.
		/// </summary>
		public void SetSelect(bool select)
		{
			m_Name.color = (select == true) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_GRAY;
		}

		/// <summary>
		/// Unsets the toggle so a reused frame does not carry an old selection.
		/// </summary>
		public override void Clear()
		{
			base.Clear();

			m_Toggle.group = 0;
			m_Toggle.startsActive = false;
			m_Toggle.Set(false);
		}
	};

	//------------------------------------------------------------
	class ItemFrame : GridFrameBase
	{
		GameObject m_Soldout;
		UILabel m_LimitCount;
		UILabel m_LimitTime;
		UISprite m_ItemIcon;
		UILabel m_Discount;
		UILabel m_ItemName;
		UILabel m_CrystalPrice;
		UISprite m_CrystalIcon;
		UILabel m_CashPrice;
		UILabel m_CashCurrency;

		public DateTime SalesStartTime { get; private set; }
		public DateTime SalesEndTime { get; private set; }

		public bool IsLimitTimeItem { get; private set; }
		public bool IsLimitCountItem { get; private set; }


		GameObject[] m_SaleFlag = new GameObject[(int)SaleFlag.Max];

		/// <summary>
		/// For each SaleFlag from None up to, but not including, Max, finds the matching
		/// "Flag/&lt;name&gt;" child and hides it. The crystal icon sprite is set once here.
		/// </summary>
		public ItemFrame(GameObject root, Transform parent) : base(root, parent)
		{
			m_Data = m_tr.GetComponent<UI_Data>();

			for (SaleFlag type = SaleFlag.None; type < SaleFlag.Max; ++type)
			{
				m_SaleFlag[(int)type] = m_tr.Find(String.Format("Flag/{0}", type.ToString())).gameObject;
				UtilGameObject.SetActive(m_SaleFlag[(int)type], false);
			}

			m_LimitCount = m_tr.Find("Limit").GetComponent<UILabel>();
			m_LimitTime = m_tr.Find("Limit2").GetComponent<UILabel>();

			m_ItemIcon = m_tr.Find("Icon").GetComponent<UISprite>();
			m_Discount = m_tr.Find("Discount").GetComponent<UILabel>();
			m_ItemName = m_tr.Find("Name").GetComponent<UILabel>();

			m_CrystalPrice = m_tr.Find("Price/Crystal").GetComponent<UILabel>();
			m_CrystalIcon = m_tr.Find("Price/Crystal/Icon").GetComponent<UISprite>();
			m_CashPrice = m_tr.Find("Price/Cash").GetComponent<UILabel>();
			m_CashCurrency = m_tr.Find("Price/Cash/Currency").GetComponent<UILabel>();
			m_Soldout = m_tr.Find("Soldout").gameObject;

			GameMgr.Icon.SetIcon(m_CrystalIcon, IconResourceKind.GemPC);
		}

		public void Init(int idx, CashShopItem item, bool iapItem)
		{
			this.m_Data.m_Int32 = idx;
			this.m_Data.m_UInt32 = item._TID;

			// Any limit type other than None counts as a purchase limit.
			IsLimitCountItem = !(item._LimitCntType == (byte)CashShopBuyLimitType.None);

			SalesStartTime = TimeUtil.FileTimeToDateTimeUtc(item._SalesStartTime);
			SalesEndTime = TimeUtil.FileTimeToDateTimeUtc(item._SalesEndTime);
			// Equal start and end times mean the item has no sale window, so the time label is
			// hidden.
			IsLimitTimeItem = (SalesStartTime != SalesEndTime);

			UtilGameObject.SetActive(m_LimitCount, IsLimitCountItem);
			UtilGameObject.SetActive(m_LimitTime, IsLimitTimeItem);

			// The discount label is hidden for every item.
			UtilGameObject.SetActive(m_Discount, false);

			UtilGameObject.SetActive(m_CashCurrency, iapItem);
			UtilGameObject.SetActive(m_CrystalIcon, !iapItem);

			if (IsLimitCountItem)
			{
				string limitText = string.Empty;
				// Limit types share format strings in pairs. A type not listed leaves limitText
				// empty, which makes the count label blank. The format receives the bought count
				// as argument 0 and the limit as argument 1.
				switch ((CashShopBuyLimitType)item._LimitCntType)
				{
					case CashShopBuyLimitType.ForeverFirst:
					case CashShopBuyLimitType.JoinDeviceFirst:
						limitText = UIMgr.GetString("MSG_SHOP_LIMITFIRST");
						break;
					case CashShopBuyLimitType.Daily:
					case CashShopBuyLimitType.Ever_Daily:
						limitText = UIMgr.GetString("MSG_SHOP_LIMITDAY");
						break;
					case CashShopBuyLimitType.Weekly:
					case CashShopBuyLimitType.Ever_Weekly:
						limitText = UIMgr.GetString("MSG_SHOP_LIMITWEEK");
						break;
					case CashShopBuyLimitType.Monthly:
					case CashShopBuyLimitType.Ever_Monthly:
						limitText = UIMgr.GetString("MSG_SHOP_LIMITMONTH");
						break;
				}

				m_LimitCount.text = String.Format(limitText, item._BuyCnt, item._LimitCnt);				
				UtilGameObject.SetActive(m_Soldout, item._BuyCnt == item._LimitCnt);
			}
			else
			{
				UtilGameObject.SetActive(m_Soldout, false);
			}
			
			//  남은 한정 시간을 표시합니다.
			if (IsLimitTimeItem)
			{
				// The remaining time is computed once, when Init runs, from the current UTC time
				// to the sale end.
				TimeSpan remainTime = (SalesEndTime - DateTime.UtcNow);
				string limitTimeString = UIMgr.MakeTimeString(remainTime, 2, true, false);
				m_LimitTime.text = UIMgr.GetString("MSG_SHOP_LIMITREMAINING", limitTimeString);
			}

			//  세일 상태 표시
			if (1 < item._SellFlag)
			{
				if (BitMask.IsSet(item._SellFlag, (int)MstCashShop.SellFlag.Event))
					m_SaleFlag[(int)SaleFlag.Event].SetActive(true);

				if (BitMask.IsSet(item._SellFlag, (int)MstCashShop.SellFlag.Hot))
					m_SaleFlag[(int)SaleFlag.Hot].SetActive(true);
			}

			GameMgr.Icon.SetIcon(m_ItemIcon, IconMgr.Type.CashShop, item._Icon);

			m_ItemName.text = UIMgr.GetString(item._Name);

			double price = 0.0f;
			string currencyString = string.Empty;
			// The store price is used only for IAP categories whose price lookup succeeds.
			// Otherwise the crystal price from item._Price is shown.
			if (iapItem && GameMgr.IAP.GetPriceInfo(item._ID, ref price, ref currencyString))
			{
				m_CashCurrency.text = currencyString;
				m_CashPrice.text = UIMgr.MakeCommaNum(price);

				UtilGameObject.SetActive(m_CashPrice, true);
				UtilGameObject.SetActive(m_CrystalPrice, false);
			}
			else
			{
				m_CrystalPrice.text = UIMgr.MakeCommaNum(item._Price);

				UtilGameObject.SetActive(m_CashPrice, false);
				UtilGameObject.SetActive(m_CrystalPrice, true);
			}

			SetShow(true);
		}

		public override void Clear()
		{
			base.Clear();

			for (SaleFlag type = SaleFlag.None; type < SaleFlag.Max; ++type)
				UtilGameObject.SetActive(m_SaleFlag[(int)type], false);
		}
	};
};
