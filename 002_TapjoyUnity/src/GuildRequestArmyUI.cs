/*
 * A guild panel that lists the guild's army units in a pooled grid, shows how much unit capacity
 * is used, and lets the player request more units or mark units for removal. Opening closes the
 * "UIGuild" screen, picks the normal or cooldown page by whether the request remaining time is
 * zero, fills the grid, and starts a once-per-second cooldown label refresh that Close cancels. A
 * request may first pass through a cash-boost message box, then a text input box whose OK sends
 * the request. Removal lowers frame counts locally and previews the new capacity, and the changes
 * are sent only when confirmed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildRequestArmyUI : WrapUIBase
{
	private Transform			m_ContentsTr;
	
	private UISprite			m_IconCapacity;
	private UISprite			m_ProgressCapacity;
	private UILabel				m_LabelCapacity;
	
	private GameObject			m_NormalArea;

	private GameObject			m_CoolTimeArea;
	private UILabel				m_CoolTimeLabel;
	private UISprite			m_CoolTimeIcon;
	private GameObject			m_CashPosition;

	private GameObject			m_RemoveArea;
	
	private GridPool<UnitFrame>	m_GridPool;

	/// <summary>
	/// Caches child widgets by fixed hierarchy paths, so every path must exist under the loaded
	/// prefab.
	/// </summary>
	private void Awake()
	{
		Init("UIGuildRequestArmy", false);

		m_ContentsTr		= m_Transform.Find("ScreenArea/Contents");

		m_IconCapacity		= m_ContentsTr.Find("CapacityIcon").GetComponent<UISprite>();
		m_ProgressCapacity	= m_ContentsTr.Find("ProgressBG/Progress").GetComponent<UISprite>();
		m_LabelCapacity		= m_ContentsTr.Find("ProgressBG/ProgressLabel").GetComponent<UILabel>();

		m_NormalArea		= m_ContentsTr.Find("Normal").gameObject;

		m_CoolTimeArea		= m_ContentsTr.Find("Cooltime").gameObject;
		m_CoolTimeLabel		= m_ContentsTr.Find("Cooltime/CooltimeArea/TimeLabel").GetComponent<UILabel>();
		m_CoolTimeIcon		= m_ContentsTr.Find("Cooltime/CooltimeArea/Icon").GetComponent<UISprite>();
		m_CashPosition		= m_CoolTimeArea.transform.Find("BoostBtn/CashPosition").gameObject;
		
		m_RemoveArea		= m_ContentsTr.Find("Remove").gameObject;
		
		GameMgr.Icon.SetIcon(m_IconCapacity, IconStatKind.Guild_Capacity);
		GameMgr.Icon.SetIcon(m_CoolTimeIcon, IconStatKind.TrainingTime);
	}

	public override void InitData()
	{
		base.InitData();
		
		// RefreshGuildArmy uses this pool, so it must exist before Open runs.
		m_GridPool = GridPool<UnitFrame>.CreateInstance(m_ContentsTr, "ArmyArea/CreaturePool", "ArmyArea/CreatureFrame", "ArmyArea/Scroll View/Grid");
	}
	
	public override bool Open(params object[] param)
	{
		if (base.Open(param) == false)
			return false;
		
		GameMgr.UI.Close("UIGuild");

		ShowMainPage();
		
		RefreshGuildArmy();
		
		// A first delay of 0 sets the label at once, and it then refreshes every second until
		// Close.
		InvokeRepeating("Invoke_UpdateCoolTime", 0, 1.0f);

		return true;
	}
	
	public override bool Close()
	{
		if (base.Close() == false)
			return false;

		CancelInvoke("Invoke_UpdateCoolTime");
		
		return true;
	}
	
	private void ShowMainPage()
	{
		// Any nonzero remaining time shows the cooldown page instead of the normal page, and the
		// removal page always starts hidden.
		bool bShowNormalPage = (GameMgr.Guild.ReqArmyRemainTime == 0);
		SetShowNormalPage(bShowNormalPage);
		SetShowCoolTimePage(!bShowNormalPage);
		SetShowDecreasePage(false);
	}
	
	private void SetShowNormalPage(bool bShow)
	{
		UtilGameObject.SetActive(m_NormalArea, bShow);
	}
	
	private void SetShowCoolTimePage(bool bShow)
	{
		UtilGameObject.SetActive(m_CoolTimeArea, bShow);
		if (bShow)
		{
			uint cost = 0;
			uint time = 0;
			// Cost and time come from the remaining request time and the full cooldown, and they
			// fill the boost button's cash label.
			GameMgr.Money.GetNeedCashAmountTime((uint)GameMgr.Guild.ReqArmyRemainTime, (uint)GameMgr.Guild.ArmyCoolTime, out cost, out time);
			UIMgr.SetCashLabel(m_CashPosition, cost, time, GlobalValue.LABEL_WHITE, true);
		}
	}
	
	private void SetShowDecreasePage(bool bShow)
	{
		UtilGameObject.SetActive(m_RemoveArea, bShow);
		if (bShow)
		{
			SetShowNormalPage(false);
			SetShowCoolTimePage(false);
		}
	}
	
	/// <summary>
	/// Frames are rebuilt in GuildArmyList order, and each stores its list position, which the
	/// removal callbacks use with GetFrameByIndex.
	/// </summary>
	private void RefreshGuildArmy()
	{
		m_GridPool.ClearGrid();

		for (int i = 0; i < GameMgr.Guild.GuildArmyList.Count; i++)
		{
			UnitFrame frame = m_GridPool.GetFrameInstance();
			frame.Init(GameMgr.Guild.GuildArmyList[i], i);
			m_GridPool.AddToGrid(frame);
		}
		
		RefreshArmyProgress(GameMgr.Guild.UsingSlotCount, GameMgr.Guild.MaxSlotCount);
	}
	
	private void RefreshArmyProgress(int current, uint max, bool temp = false)
	{
		m_LabelCapacity.text	= UIMgr.MakeFraction(current, max);
		// A red label marks a capacity preview that differs from the server's used count.
		m_LabelCapacity.color	= temp ? Color.red : Color.white;
		// For example, 30 used of 40 gives 0.75, and a max of 0 gives 0 so there is no division by
		// zero.
		m_ProgressCapacity.fillAmount = max == 0 ? 0f : current / (float)max;
	}
	
	public void Callback_Close()
	{
		// Any pending removal is discarded and the grid restored before closing.
		Callback_ClickRemoveCancel();
		Close();
	}
	
	public void Callback_ClickReqBtn()
	{
		uint cost = 0;
		uint time = 0;
		GameMgr.Money.GetNeedCashAmountTime((uint)GameMgr.Guild.ReqArmyRemainTime, (uint)GameMgr.Guild.ArmyCoolTime, out cost, out time);
		
		// A nonzero time asks the player to confirm a boost first. Otherwise the input box opens
		// directly.
		if (time != 0)
		{
			MessageBox.Param param = new MessageBox.CashParam(UIMgr.GetString("MSG_GUILD_REQARMY_BOOST_MSG_TITLE"), UIMgr.GetString("MSG_GUILD_REQARMY_BOOST_MSG_MSG"),
															  cost, time, new MessageBox.CBFunc(MsgCB_ReqAgainBoostBtnOK));
			GameMgr.Message.MessageBoxUI(param);
		}
		else
		{
			OpenInputMsgBox();
		}	
	}
	
	void MsgCB_ReqAgainBoostBtnOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint cost = 0;
		uint time = 0;
		object[] paramArrey = null;
		
		// Cost and time are read from the Btn entry and stay 0 if it is missing. The cash check is
		// given the time value and opens the input box if it passes, or the cash shop if it fails.
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out paramArrey))
		{
			if (paramArrey[0] != null)	cost = System.Convert.ToUInt32(paramArrey[0]);
			if (paramArrey[1] != null)	time = System.Convert.ToUInt32(paramArrey[1]);
		}
		
		if (GameMgr.Money.IsHavingEnoughCash(time))
		{
			OpenInputMsgBox();		
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true);
		}
	}
	
	private void OpenInputMsgBox()
	{
		MessageBox.Param param = new MessageBox.InputParam(UIMgr.GetString("MSG_GUILD_REQARMY_MSG_TITLE"), UIMgr.GetString("MSG_GUILD_REQARMY_MSG_TITLE"), null,
														   UIMgr.GetString("MSG_GUILD_REQARMY_MSG_MSG"), 30);

		// The first button runs MsgCB_ReqBtnOK, and the second has no callback.
		param += new MessageBox.ButtonInfo(new MessageBox.CBFunc(MsgCB_ReqBtnOK), string.Empty, null);
		param += new MessageBox.ButtonInfo(null, string.Empty, null);
		
		GameMgr.Message.MessageBoxUI(param, true);
	}
	
	void MsgCB_ReqBtnOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		string inputMsg = string.Empty;
		object[] paramArray;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Override, out paramArray))
		{
			// The message text is taken from the UILabel passed under the Override key, and it
			// stays empty if that entry is missing.
			if (paramArray[0] != null)	inputMsg = (paramArray[0] as UILabel).text;
		}
		
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

		GameMgr.Network.SendStructureGuildUnitRequest(2, inputMsg);
		
		// The panel closes right after sending and does not wait for a reply.
		Close();
	}

	/// <summary>
	/// Recomputes capacity as the sum of table Cost times UnitCnt over all frames. For example,
	/// costs 5 and 3 with counts 2 and 4 give 22. Lowering frame 0 gives 5*1+3*4=17. It returns
	/// early with no preview if a frame is missing or the chosen frame is already at zero.
	/// </summary>
	public void Callback_DecreaseUnit(int index)
	{
		GameMgr.Guild.DecreaseUnit(index);
		
		int tempCost = 0;
		
		for (int i = 0; i < m_GridPool.GridCount; i++)
		{
			UnitFrame frame = m_GridPool.GetFrameByIndex(i);
			if (frame == null)
				return;

			if (i == index)
			{
				if (false == frame.SetDecreaseCount())
					return;
			}

			TableObjectData objData = GameMgr.TableObject.Get(frame.UnitTID);
			tempCost += (objData.Cost * frame.UnitCnt);
		}
		
		RefreshArmyProgress(tempCost, GameMgr.Guild.MaxSlotCount, GameMgr.Guild.UsingSlotCount != tempCost);
		
		SetShowDecreasePage(true);
	}
	
	public void Callback_ClickRemoveCancel()
	{
		ShowMainPage();
		RefreshGuildArmy();
		GameMgr.Guild.ClearDecreaseArmyInfo();
	}
	
	public void Callback_ClickRemoveOK()
	{
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

		// Each key is a grid index and each value is the amount removed, which is sent negated. A
		// missing frame stops the loop after earlier entries have been sent.
		foreach (KeyValuePair<int, int> decreaseItem in GameMgr.Guild.DecreaseArmyInfo)
		{
			UnitFrame frame = m_GridPool.GetFrameByIndex(decreaseItem.Key);
			if (frame == null)
			{
				LogMgr.Error("GuildRequestArmyUI", "There's no index of frame.");
				return;
			}
			GameMgr.Guild.SendDecreaseArmyInfo(frame.UnitTID, (byte)frame.UnitLv, (-decreaseItem.Value));
		}
	}

	private void Invoke_UpdateCoolTime()
	{
		// The label only changes while the cooldown page is visible.
		if (m_CoolTimeArea.activeSelf)
		{
			m_CoolTimeLabel.text = UIMgr.SecToTimeText(GameMgr.Guild.ReqArmyRemainTime);
		}
	}
	
	/// <summary>
	/// Keeps its unit data in the UI_Data component, so the accessors read it back from there.
	/// </summary>
	public class UnitFrame : GridFrameBase
	{
		public int Index
		{
			get { return m_Data.m_SubInt32; }
		}

		public uint UnitTID
		{
			get { return m_Data.m_UInt32; }
		}
		
		public short UnitLv
		{
			get { return m_Data.m_Int16; }
		}
		
		public int UnitCnt
		{
			get { return m_Data.m_Int32; }
		}
		
		private UISprite			m_UnitIcon;
		private UILabel				m_Count;
		private UILabel				m_Level;
		
		public UnitFrame(GameObject root, Transform parent) : base(root, parent)
		{
			m_UnitIcon				= m_tr.Find("Icon").GetComponent<UISprite>();
			m_Count 				= m_tr.Find("CountBG/Count").GetComponent<UILabel>();
			m_Level 				= m_tr.Find("LevelBG/Level").GetComponent<UILabel>();
			
			m_Data					= m_tr.GetComponent<UI_Data>();
		}
		
		public void Init(GuildTowerUnit info, int index)
		{
			TableObjectData objData = GameMgr.TableObject.Get(info._Tid);
			// If there is no table entry, nothing is stored or displayed for this unit.
			if (objData == null)
				return;

			m_Data.m_SubInt32 = index;
			m_Data.m_UInt32 = info._Tid;
			m_Data.m_Int16 = info._Lv;
			m_Data.m_Int32 = info._Cnt;

			GameMgr.Icon.SetIcon(m_UnitIcon, IconMgr.Type.Creature, objData.Icon);
			m_Level.text = UIMgr.GetString("MSGV_COMMON_LV", UnitLv);
			m_Count.text = UIMgr.MakeCommaNum(UnitCnt);
			m_Count.color = Color.white;
		}
		
		/// <summary>
		/// Pre-decrements the stored count, so 3 shows 2 in red. At 0 it returns false and changes
		/// nothing.
		/// </summary>
		public bool SetDecreaseCount()
		{
			if (m_Data.m_Int32 > 0)
			{
				m_Count.text = UIMgr.MakeCommaNum(--m_Data.m_Int32);
				m_Count.color = Color.red;

				return true;
			}
			return false;
		}
	}
}
