/*
 * Runs a multi-step panel for the ancient tower lab. It lists the tower kinds the player's race
 * can build, then the levels of a chosen kind, then one level's stats and 3D model; it can also
 * show a finished tower that is ready to place. Open takes two parameters, a tower TID and an ID.
 * If they are ushort.MaxValue and 0 it starts at the kind list, otherwise at the completed view.
 * SetDisplayType stores the step and calls RefreshUI, which toggles the views and calls the
 * Setting method for that step; the back and close buttons walk the steps in reverse through
 * Callback_PreStep. The detail and completed views fill shared fields (structure info, level-stat
 * row, shape TID, remaining seconds) that SettingObjectInfo and the LoadObject3DUI coroutine then
 * read, and Close resets them and releases the loaded model.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AncientTowerLabUI : WrapUIBase
{
	[SerializeField] private UILabel m_TitleText = null;
	[SerializeField] private GameObject m_CloseButton = null;
	[SerializeField] private GameObject m_BackButton = null;
	[SerializeField] private GameObject m_PreviewGroup = null;
	[SerializeField] private UILabel m_InfoLabel = null;
	[SerializeField] private UILabel m_CanMakeCount = null;
	[SerializeField] private UIScrollView m_HaveItemScrollView = null;
	[SerializeField] private UIGrid m_HaveItemGrid = null;
	[SerializeField] private GameObject m_EmptyLabel = null;
	[SerializeField] private GameObject m_CompleteView = null;
	[SerializeField] private UIButton m_SetButton = null;
	[SerializeField] private GameObject m_KindView = null;
	[SerializeField] private UIScrollView m_KindScrollView = null;
	[SerializeField] private UIGrid m_KindlGrid = null;
	[SerializeField] private GameObject m_DetailListView = null;
	[SerializeField] private UIScrollView m_DetailScrollView = null;
	[SerializeField] private Transform m_DetailGridTr = null;
	[SerializeField] private GameObject m_DetailView = null;
	[SerializeField] private GameObject m_ObjectView = null;
	[SerializeField] private Transform m_ObjectViewTransfrom = null;
	[SerializeField] private UISprite m_ObjectViewBGSprite = null;
	[SerializeField] private UIGrid m_ObjectStatGrid = null;
	[SerializeField] private UILabel m_ToolTip = null;

	[SerializeField] private AncientTowerKindSlot m_KindSlot = null;
	[SerializeField] private GameObject m_DetailSlot = null;
	[SerializeField] private AncientPartsSlot m_AncientPartsSlot = null;
	[SerializeField] private GameObject m_StatFrame = null;

	/// <summary>
	/// Used as the slot cap passed to the detail pool and as the threshold below which detail
	/// scrolling is turned off.
	/// </summary>
	private const int s_DetaileSlotMaxCount = 6;
	/// <summary>
	/// The kind scroll view is enabled only when there are more than this many kinds, so exactly 12
	/// kinds stay static.
	/// </summary>
	private const int s_KindGridScrollMin = 12;
	/// <summary>
	/// Number of part slots in the owned-items grid; SettingDefaultUI reads this many entries of
	/// CurrentAncientItem.
	/// </summary>
	private const int s_AncientItemSlotCount = 5;
	private enum DisplayType
	{
		None = 0,
		CompleteView,
		KindView,
		DetailListView,
		DetailView
	}
	/// <summary>
	/// None marks a closed panel. SetDisplayType ignores a repeated type, so resetting to None in
	/// ClearData makes the next Open refresh even when it opens the same view again.
	/// </summary>
	private DisplayType m_DisplayType = DisplayType.None;
	private TableObjectData m_SelectKindData = null;
	private TableObjectLvStatData m_SelectDetailData = null;
	private List<TableObjectData> m_KindDatas = null;
	private WrapContentPool<AncientTowerDetailSlot> m_DetailWrapPool = null;

	/// <summary>
	/// Filled in Awake from the button. When the tower limit is reached, only the sprite is swapped
	/// and the button stays clickable, so Callback_ClickedTowerSet can show the limit notice.
	/// </summary>
	private string m_SetButtonNormalSprite = string.Empty;
	private string m_SetButtonDisableSprite = string.Empty;
	
	private uint m_CompleteStructureID = 0;
	
	private ResourceMgr.LoadedObjectStructure m_ObjectView3DUI = null;
	private StructureInfo m_ObjectViewInfo = null;
	private TableObjectLvStatData m_ObjectLvStatTbl = null;
	private uint m_ObjectShapeTID = 0;
	private int m_ObjectRemindTime = 0;
	/// <summary>
	/// Set in SettingCompleteView from the remaining seconds; Callback_ClickedTowerSet enters build
	/// mode only while this time is still in the future.
	/// </summary>
	private DateTime m_CompleteStructureDestroyTime = DateTime.MinValue;

	/// <summary>
	/// Holds the lab structure's _ID, not a table TID; it is narrowed to ushort when sent in the
	/// job update.
	/// </summary>
	private uint m_AncientTowerLabTID = 0;
	private uint m_LimitTowerCount = 0;
	/// <summary>
	/// ushort.MaxValue together with an ID of 0 means no finished tower was passed to Open.
	/// </summary>
	private ushort m_CompleteStructureTID = ushort.MaxValue;

	public override void Callback_Back()
	{
		Callback_PreStep();
	}

	public void Callback_Close()
	{
		Callback_PreStep();
	}

	/// <summary>
	/// Steps back one level: DetailView goes to DetailListView, which goes to KindView. From
	/// KindView or CompleteView the panel closes, and those are the only views where the close
	/// button is shown.
	/// </summary>
	private void Callback_PreStep()
	{
		if (m_DisplayType == DisplayType.DetailView)
		{
			SetDisplayType(DisplayType.DetailListView);
		}
		else if (m_DisplayType == DisplayType.DetailListView)
		{
			SetDisplayType(DisplayType.KindView);
		}
		else
		{
			Close();
		}
	}

	public void Callback_ClickedKindSlot(TableObjectData selectData)
	{
		if (selectData == null)
			return;

		m_SelectKindData = selectData;
		SetDisplayType(DisplayType.DetailListView);
	}

	public void Callback_ClickedDetailSlot(TableObjectLvStatData tblLvStatData)
	{
		if (tblLvStatData == null)
			return;

		// The build request is sent only if the player holds every required part; otherwise a
		// one-button message box explains what is missing.
		if (GameMgr.Money.IsHavingEnoughAncientItem(tblLvStatData.ReqAncientItem.ToArray()))
		{
			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			// Level-stat rows are keyed by object TID plus level (see SettingCompleteView), so
			// subtracting the level gives the base TID. For example, row TID 10003 at level 3
			// gives tid 10000 and id 3.
			uint id = tblLvStatData.LEVEL_STAT;
			uint tid = tblLvStatData.TID - id;
			
			// Sends an arrange-structure job for the lab and closes the panel at once. The wait
			// indicator opened above is left open here.
			GameMgr.Network.SendStructureJobUpdate(
				(byte)2, (ushort)m_AncientTowerLabTID, (byte)JobType.ArrangeStructure, (byte)1, tid, id, (byte)0, 0);
			Close();
		}
		else
		{
			string title = "&(UI_ANCIENTLAB_BUILDTITLE)";
			string message = "&(UI_ANCIENTLAB_NEEDPARTS_DESC)";
			MessageBox.Param param = new MessageBox.Param(title, message);
			param += new MessageBox.ButtonInfo(null, string.Empty, null, true);
			GameMgr.Message.MessageBoxUI(param, false, true);
		}
	}

	public void Callback_ClickedDetailInfo(TableObjectLvStatData tblLvStatData)
	{
		if (tblLvStatData == null)
			return;

		m_SelectDetailData = tblLvStatData;

		SetDisplayType(DisplayType.DetailView);
	}
	
	public void Callback_ClickedTowerSet()
	{
		// Looks up the finished tower again by the stored TID and ID; if it can no longer be
		// arranged the click does nothing.
		StructureInfo info = GameMgr.PcOwn.GetCanArrangeAncientTowerInfo(m_CompleteStructureTID, m_CompleteStructureID);
		if (info == null)
			return;

		if (IsLimitBuild)
		{
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_ANCIENTLAB_NEEDLEVEL"));
		}
		else
		{
			Close();
			// The panel closes first. Build mode starts only if the tower's lifetime has not yet
			// run out, so an expired tower just closes the panel.
			double sec = (m_CompleteStructureDestroyTime - DateTime.UtcNow).TotalSeconds;
			if (sec > 0.0)
			{
				GameMgr.ProcGame.SetCurStep(ProcGame.Step.BuildMode);
				GameMgr.Build.BuildReadyStructure(info._TID,info._ID);
			}
		}
	}
	
	/// <summary>
	/// Public entry that refreshes only the tower count label and the set-button sprite, without
	/// rebuilding the current view.
	/// </summary>
	public void Callback_RefreshUI()
	{
		m_CanMakeCount.text = string.Format(UIMgr.GetString("&(UI_ANCIENTLAB_MYTOWERS)"), NowArrangeTowerCount, m_LimitTowerCount);
		if (IsLimitBuild)
			m_SetButton.normalSprite = m_SetButtonDisableSprite;
		else
			m_SetButton.normalSprite = m_SetButtonNormalSprite;
	}
	
	private bool IsLimitBuild
	{
		// Limited when the arranged count reaches the lab capacity. m_LimitTowerCount is set only
		// when a lab is found in Open and is never cleared, so it keeps its last value, which is 0
		// before any lab has been read, and 0 makes every count limited.
		get { return NowArrangeTowerCount >= m_LimitTowerCount; }
	}
	
	private uint NowArrangeTowerCount
	{
		get { return GameMgr.PcOwn.GetArrangeAncientTowerCount(); }
	}

	public void Awake ()
	{
		Init("UIAncientTowerLab", false);
		// The pool calls DetailOnInitializeItem whenever a wrapped slot needs content while the
		// detail list scrolls.
		m_DetailWrapPool = new WrapContentPool<AncientTowerDetailSlot>(m_DetailSlot, m_DetailScrollView, m_DetailGridTr, DetailOnInitializeItem);
		m_SetButtonNormalSprite = m_SetButton.normalSprite;
		m_SetButtonDisableSprite = m_SetButton.disabledSprite;
	}

	/// <summary>
	/// Builds the kind list from the object table. It skips rows whose CompleteData is 0 and keeps
	/// only Build-type AncientTowerLab rows of the player's current race.
	/// </summary>
	public override void InitData()
	{
		base.InitData();
		m_KindDatas = new List<TableObjectData>();

		var it = GameMgr.TableObject.GetEnumerator();
		while (it.MoveNext())
		{
			if (it.Current.Value.CompleteData == 0)
				continue;

			TableObjectData table = it.Current.Value;
			if (table.Type.Equals((byte)ObjectType.Build) && table.Kind.Equals((byte)ObjectKind.AncientTowerLab) && table.Race.Equals((byte)GameMgr.PcOwn.Race))
				m_KindDatas.Add(it.Current.Value);
		}
	}
	
	public override bool Open(params object[] param)
	{
		// The panel refuses to open when the server has the ancient tower lab content switched
		// off.
		if (Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ServerContents.ANCIENT_TOWER_LAB)) == false)
			return false;
		
		// Exactly two parameters are required even when both are null; null leaves the defaults
		// set by ClearData in place.
		if (param.Length != 2)
		{
			return false;
		}
		if (base.Open(param) == false)
			return false;

		if (param[0] != null)
			m_CompleteStructureTID = Convert.ToUInt16(param[0]);
		if (param[1] != null)
			m_CompleteStructureID = Convert.ToUInt32(param[1]);

		StructureAncientTowerLab labData = GameMgr.PcOwn.GetAncientTowerLabStructure();
		if (labData != null) {
			m_AncientTowerLabTID = labData.m_Info._ID;
			m_LimitTowerCount = labData.m_TableLvStat.Capacity;
		}

		// Both values at their defaults means no finished tower was given, so the panel starts at
		// the kind list.
		if (m_CompleteStructureTID == ushort.MaxValue && m_CompleteStructureID == 0)
			SetDisplayType(DisplayType.KindView);
		else
			SetDisplayType(DisplayType.CompleteView);
		return true;
	}

	public override bool Close ()
	{
		ClearData();
		return base.Close ();
	}

	private void ClearUI()
	{
		// Releases the loaded 3D model, if there is one, so a later load or close does not leave
		// it behind.
		if(m_ObjectView3DUI!=null)
		{
			GameMgr.Resource.Remove(m_ObjectView3DUI, false);
			m_ObjectView3DUI = null;
		}
	}

	private void ClearData()
	{
		ClearUI();
		m_DisplayType = DisplayType.None;
		m_ObjectViewInfo = null;
		m_ObjectLvStatTbl = null;
		m_ObjectShapeTID = 0;
		// The TID is reset to ushort.MaxValue and the ID to 0 so the next Open starts without a
		// finished tower unless its parameters give one.
		m_CompleteStructureTID = ushort.MaxValue;
		m_CompleteStructureID = 0;
		m_SelectKindData = null;
		m_SelectDetailData = null;
	}

	private void SetDisplayType(DisplayType type)
	{
		if (m_DisplayType == type)
			return;

		m_DisplayType = type;
		RefreshUI();
	}

	/// <summary>
	/// Toggles the views for the current step, then fills the one that is shown.
	/// </summary>
	public void RefreshUI()
	{
		// The preview group (parts owned, tower count) is hidden only in the single-level detail
		// view.
		m_PreviewGroup.SetActive(m_DisplayType != DisplayType.DetailView);

		m_CompleteView.SetActive(m_DisplayType == DisplayType.CompleteView);
		m_KindView.SetActive(m_DisplayType == DisplayType.KindView);
		m_DetailListView.SetActive(m_DisplayType == DisplayType.DetailListView);
		m_DetailView.SetActive(m_DisplayType == DisplayType.DetailView);
		m_ObjectView.SetActive(m_DisplayType == DisplayType.DetailView || m_DisplayType == DisplayType.CompleteView);

		// Back is shown in the two nested steps and close in the two top-level steps, matching
		// what Callback_PreStep does from each.
		m_BackButton.SetActive(m_DisplayType != DisplayType.CompleteView && m_DisplayType != DisplayType.KindView);
		m_CloseButton.SetActive(m_DisplayType == DisplayType.CompleteView || m_DisplayType == DisplayType.KindView);

		// Sets the default title, description, count and owned parts. CompleteView then overwrites
		// the title and description, while DetailView skips this step so its kind name and tooltip
		// are kept.
		if (!m_DisplayType.Equals(DisplayType.DetailView))
			SettingDefaultUI();

		if(m_DisplayType == DisplayType.CompleteView)
		{
			SettingCompleteView();
		}
		else if(m_DisplayType == DisplayType.KindView)
		{
			SettingKindView();
		}
		else if(m_DisplayType == DisplayType.DetailListView)
		{
			SettingDetailListView();
		}
		else // DisplayType.DetailView
		{
			SettingDetailView();
		}
	}
	
	private void SettingCompleteView()
	{
		// If the finished tower cannot be found the error is logged and the panel closes, which
		// also resets the display state.
		StructureInfo info = GameMgr.PcOwn.GetCanArrangeAncientTowerInfo(m_CompleteStructureTID, m_CompleteStructureID);
		if (info == null)
		{
			UnityEngine.Debug.LogErrorFormat("m_CompleteStructureTID ERROR {0}", m_CompleteStructureTID );
			Close();
			return;
		}
		TableObjectData objectTable = GameMgr.TableObject.Get(info._TID);
		if (objectTable == null)
			return;

		// The level-stat key is the object TID plus the structure's level, the same convention
		// used to split it apart when a build is requested.
		TableObjectLvStatData objectLvStatTable = GameMgr.TableObjectLvStat.Get(objectTable.TID + info._Lv);
		if (objectLvStatTable == null)
			return;

		if(IsLimitBuild)
			m_SetButton.normalSprite = m_SetButtonDisableSprite;
		else
			m_SetButton.normalSprite = m_SetButtonNormalSprite;

		m_TitleText.text = UIMgr.GetString("&(UI_ANCIENTLAB_COMPLETETITLE)");
		string objectName = UIMgr.MakeLvName(objectLvStatTable.LEVEL_STAT,  UIMgr.GetString(objectTable.Name), false);
		m_InfoLabel.text = string.Format(UIMgr.GetString("&(UI_ANCIENTLAB_COMPLETE_DESC)"), objectName);
		m_ToolTip.text = string.Empty;

		if (m_ObjectViewInfo != null)
		{
			m_ObjectViewInfo = null;
		}
		m_ObjectViewInfo = new StructureInfo();
		m_ObjectViewInfo._TID = info._TID;
		m_ObjectShapeTID = objectLvStatTable.ShapeTID;
		m_ObjectLvStatTbl = objectLvStatTable;
		// A tower with a parent (ParentID not ushort.MaxValue) shows its remaining deletion
		// seconds; otherwise the row's full Output value is used as its lifetime.
		if (!info._ParentID.Equals(ushort.MaxValue))
			m_ObjectRemindTime = (int)info._DeletedRemainSec;
		else
			m_ObjectRemindTime = (int)objectLvStatTable.Output;
		m_CompleteStructureDestroyTime = DateTime.UtcNow.AddSeconds(m_ObjectRemindTime);
		SettingObjectInfo();
	}
	
	private void SettingKindView()
	{
		// With no kinds the grid is left untouched.
		if (m_KindDatas.Count > 0)
		{
			CheckList();
			List<Transform> childList = m_KindlGrid.GetChildList();
			for (int i = 0; i < childList.Count; i++)
			{
				AncientTowerKindSlot slot = childList[i].GetComponent<AncientTowerKindSlot>();
				if (slot != null && i < m_KindDatas.Count)
				{
					slot.Init(m_KindDatas[i], Callback_ClickedKindSlot);
				}
			}
			if (s_KindGridScrollMin < m_KindDatas.Count)
			{
				m_KindlGrid.Reposition();
				m_KindScrollView.enabled = true;
				m_KindScrollView.ResetPosition();
			}
			else
			{
				m_KindlGrid.Reposition();
				m_KindScrollView.enabled = false;
			}
		}
	}
	
	private void SettingDetailListView()
	{
		if (m_SelectKindData == null)
			return;

		// Sizes the pool from the kind's max level, capped at six slots; m_SlotCount is read back
		// afterwards.
		m_DetailWrapPool.AddSlot(m_SelectKindData.MaxLv, s_DetaileSlotMaxCount);

		for (int i = 0; i < m_DetailWrapPool.m_SlotCount; ++i)
		{
			// Levels are 1-based, so slot 0 shows level 1.
			uint id = (uint)i + 1;

			AncientTowerDetailSlot slot = m_DetailWrapPool.GetSlot(i);
			// Pool slots beyond the kind's max level are hidden, for example slots 3 to 5 when
			// MaxLv is 3.
			if (i < m_SelectKindData.MaxLv)
				slot.Init(m_SelectKindData, id, m_AncientPartsSlot, Callback_ClickedDetailSlot, Callback_ClickedDetailInfo);
			else
				slot.SetActive(false);
		}

		m_DetailWrapPool.Reposition();
		// Fewer than six slots means every level fits, so scrolling is turned off; otherwise the
		// scroll view is enabled and its position updated.
		if (m_DetailWrapPool.m_SlotCount < s_DetaileSlotMaxCount)
		{
			m_DetailWrapPool.ScrollView.enabled = false;
		}
		else
		{
			m_DetailWrapPool.ScrollView.enabled = true;
			m_DetailWrapPool.ScrollView.UpdatePosition();
		}
	}
	
	private void SettingDetailView()
	{
		if (m_SelectKindData == null)
			return;

		if (m_SelectDetailData == null)
			return;

		if (m_ObjectViewInfo != null)
		{
			m_ObjectViewInfo = null;
		}
		m_ObjectViewInfo = new StructureInfo();
		// Same base-TID derivation as in Callback_ClickedDetailSlot: row TID minus level.
		m_ObjectViewInfo._TID = m_SelectDetailData.TID - m_SelectDetailData.LEVEL_STAT;
		m_ObjectShapeTID = m_SelectDetailData.ShapeTID;
		m_ObjectLvStatTbl = m_SelectDetailData;
		// The detail view always shows the row's full Output as the retention time, unlike the
		// completed view.
		m_ObjectRemindTime = (int)m_SelectDetailData.Output;

		m_TitleText.text = UIMgr.GetString(m_SelectKindData.Name);
		m_ToolTip.text = UIMgr.GetString(m_SelectKindData.Tooltip);

		SettingObjectInfo();
	}

	private void SettingDefaultUI()
	{
		m_TitleText.text = UIMgr.GetString("&(UI_ANCIENTLAB_BUILDTITLE)");
		m_InfoLabel.text = UIMgr.GetString("&(UI_ANCIENTLAB_BUILD_DESC)");
		m_CanMakeCount.text = string.Format(UIMgr.GetString("&(UI_ANCIENTLAB_MYTOWERS)"), NowArrangeTowerCount, m_LimitTowerCount);
		
		bool haveAncientItems = false;
		// Entry i is the owned count of AncientItemType i; the loop stops at the first nonzero
		// count.
		uint[] currentAncientItems = GameMgr.PcOwn.CurrentAncientItem;
	
		for (int i = 0; i < s_AncientItemSlotCount; i++)
		{
			if (currentAncientItems[i] > 0)
			{
				haveAncientItems = true;
				break;
			}
		}

		// Makes sure exactly five part slots and one kind slot per kind exist before they are
		// filled.
		CheckList();

		m_HaveItemScrollView.gameObject.SetActive(haveAncientItems);
		m_EmptyLabel.SetActive(!haveAncientItems);
		if (haveAncientItems)
		{
			List<Transform> childList = m_HaveItemGrid.GetChildList();
			for (int i = 0; i< childList.Count; i++)
			{
				AncientPartsSlot slot = childList[i].GetComponent<AncientPartsSlot>();
				if (slot != null)
				{
					slot.Init((AncientItemType)i, currentAncientItems[i]);
				}
			}
			m_HaveItemGrid.Reposition();
			m_HaveItemScrollView.ResetPosition();
		}
	}

	private void CheckList()
	{
		List<Transform> parentList = m_HaveItemGrid.GetChildList();
		// Rebuilds the part grid whenever its child count is not exactly five, which includes an
		// empty grid.
		if ((parentList.Count == 0)||(parentList.Count != s_AncientItemSlotCount))
		{			
			ClearGrid(m_HaveItemGrid);

			for (int i = 0; i < s_AncientItemSlotCount; ++i)
			{
				AncientPartsSlot parentSlot = Instantiate(m_AncientPartsSlot);
				if( parentSlot != null)
				{
					parentSlot.transform.parent = m_HaveItemGrid.transform;
					parentSlot.transform.localPosition = Vector3.zero;
					parentSlot.transform.localScale = Vector3.one;
				}
			}
		}

		List<Transform> slotList = m_KindlGrid.GetChildList();
		// The kind grid is rebuilt whenever its child count differs from the number of kinds.
		if (slotList.Count != m_KindDatas.Count)
		{
			ClearGrid(m_KindlGrid);

			for (int i = 0; i < m_KindDatas.Count; ++i)
			{
				AncientTowerKindSlot slot = Instantiate(m_KindSlot);
				if (slot != null)
				{
					slot.transform.parent = m_KindlGrid.transform;
					slot.transform.localPosition = Vector3.zero;
					slot.transform.localScale = Vector3.one;
				}
			}
		}
	}
	/// <summary>
	/// Each child is removed from the grid and destroyed immediately, so a GetChildList call right
	/// afterwards sees none of them.
	/// </summary>
	private void ClearGrid(UIGrid grid)
	{
		List<Transform> childList = grid.GetChildList();
		for (int i = 0; i < childList.Count; i++)
		{
			grid.RemoveChild(childList[i]);
			GameObject.DestroyImmediate(childList[i].gameObject);
		}
	}

	/// <summary>
	/// wrapIndex chooses the pooled slot and realIndex the level row. A negative realIndex is
	/// turned positive, so -7 becomes 7, which shows level 8 if MaxLv is above 7 and hides the slot
	/// otherwise.
	/// </summary>
	public void DetailOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		int index = realIndex;
		int slotIndex = wrapIndex;
		if (index < 0)
			index *= -1;

		if (slotIndex < m_DetailWrapPool.m_SlotCount)
		{
			AncientTowerDetailSlot slot = m_DetailWrapPool.GetSlot(slotIndex);
			if (index < m_SelectKindData.MaxLv)
				slot.Init(m_SelectKindData, (uint)(index + 1), m_AncientPartsSlot, Callback_ClickedDetailSlot, Callback_ClickedDetailInfo);
			else
				slot.SetActive(false);
		}
	}

	void SettingObjectInfo()
	{
		if (m_ObjectLvStatTbl == null)
			return;

		ClearGrid(m_ObjectStatGrid);
		// Marks which stat kinds are drawn as buffs. None of the four kinds listed below are in
		// this set, so every stat here is added with IsBuff false.
		Func<IconStatKind, bool> actionIsbuff = (kind) =>
		{
			if (kind == IconStatKind.DamageReduction ||
				kind == IconStatKind.AS_Buff ||
				kind == IconStatKind.HPDecrease_Second ||
				kind == IconStatKind.BloodSucking ||
				kind == IconStatKind.Attack_Buff ||
				kind == IconStatKind.Speed_DeBuff ||
				kind == IconStatKind.DamageIncrease ||
				kind == IconStatKind.Range_Buff ||
				kind == IconStatKind.Attack_DeBuff ||
				kind == IconStatKind.AS_DeBuff)
			{
				return true;
			}
			return false;
		};
		
		// Shows HP, attack as damage per second, attack interval, and retention time, in that
		// order.
		List<IconStatKind> iconKindList = new List<IconStatKind>();
		iconKindList.Add(IconStatKind.HP);
		iconKindList.Add(IconStatKind.Attack);
		iconKindList.Add(IconStatKind.AS);
		iconKindList.Add(IconStatKind.AncientTowerRetentionTime);
		for (int i = 0; i < iconKindList.Count; i++)
		{
			bool IsBuff = actionIsbuff(iconKindList[i]);

			string curValue = string.Empty;
			GetObjectTypeString(iconKindList[i], out curValue);
			UIMgr.AddStatSlot(m_StatFrame, iconKindList[i], m_ObjectStatGrid.transform, curValue, string.Empty, IsBuff);
		}

		m_ObjectStatGrid.Reposition();
		StartCoroutine(LoadObject3DUI());
	}
	
	private void GetObjectTypeString(IconStatKind iconKind, out string curValue)
	{
		switch (iconKind)
		{
		case IconStatKind.HP:
			curValue = UIMgr.GetStatString(m_ObjectLvStatTbl.HP);
			break;
		case IconStatKind.Attack:
			// Attack is shown as Atk × AS / 120. For example, Atk 50 and AS 60 give 25.
			float dps = m_ObjectLvStatTbl.Atk * (m_ObjectLvStatTbl.AS / 120f);
			curValue = UIMgr.GetDPSString(dps);
			break;
		case IconStatKind.AS:
			// The interval is 120 / AS, so AS 60 gives 2; an AS of 0 would divide by zero.
			float sec = 120f / m_ObjectLvStatTbl.AS;
			curValue = UIMgr.GetStatString(sec);
			break;
		case IconStatKind.Speed:
			curValue = UIMgr.GetMoveSpeedString(m_ObjectLvStatTbl.Speed);
			break;
		case IconStatKind.Range:
			curValue = UIMgr.GetRangeString(m_ObjectLvStatTbl.MaxRange);
			break;
		case IconStatKind.DPS:
			float DPS = m_ObjectLvStatTbl.Atk*(m_ObjectLvStatTbl.AS/120f);
			curValue = UIMgr.GetDPSString(DPS);
			break;
		// Reached by AncientTowerRetentionTime; it formats m_ObjectRemindTime as time text.
		default:
			curValue = string.Format(UIMgr.SecToTimeText(m_ObjectRemindTime));
			break;
		}
	}
	
	private IEnumerator LoadObject3DUI()
	{
		// Releases any earlier model first, so switching between detail rows does not stack models
		// in the view.
		ClearUI();
		
		GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Structure);
		TableShapeData tblShape = GameMgr.TableShape.Get(m_ObjectShapeTID);
		if (tblShape == null)
			yield break;

		m_ObjectView3DUI = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Structure, tblShape.Body, tblShape.AssetBundle, m_ObjectViewInfo) as ResourceMgr.LoadedObjectStructure;
		// Yields one frame at a time until the resource manager reports the model loaded.
		while (m_ObjectView3DUI.m_bLoad == false)
			yield return null;

		UtilGameUI.GetViewTransfromPosition(m_ObjectViewTransfrom, UtilGameUI.PosType.XOnly);
		m_ObjectView3DUI.m_GameObject.transform.parent = m_ObjectViewTransfrom;
		Vector3 pos = Vector3.zero;
		pos.y += tblShape.UIHeight;
		m_ObjectView3DUI.m_GameObject.transform.localPosition = pos;
		m_ObjectView3DUI.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Structure_Rot);
		// The table race indexes s_Prefix_Race to pick the race-specific background icon.
		byte race = m_ObjectView3DUI.m_ObjectBase.m_Table.Race;
		
		string iconName = string.Format("Structure_BG_{0}", GlobalValue.s_Prefix_Race[race]);
		GameMgr.Icon.SetIcon(m_ObjectViewBGSprite, IconMgr.Type.Structure, iconName);
		
		float fUIScale = m_ObjectView3DUI.m_ObjectBase.m_TableShapeData.UIScale;
		Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);
		// The shape's UI scale is adjusted for the screen ratio, and each effect below is scaled
		// to the resulting x scale on the 3D UI layer.
		m_ObjectView3DUI.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);
		m_ObjectView3DUI.m_ObjectBase.ResetRotate();
		
		//3dui는 layermask로 rendering합니다
		if (null != m_ObjectView3DUI.m_ObjectBase.m_StructureEffect)
		{
			for (int i = 0; i < m_ObjectView3DUI.m_ObjectBase.m_StructureEffect.m_SetEffectLoadList.Count; i++)
			{
				EffectMgr.EffectLoad els = m_ObjectView3DUI.m_ObjectBase.m_StructureEffect.m_SetEffectLoadList[i];
				ParticleScaler ps = UtilGameObject.GetComponentForce<ParticleScaler>(els.m_GameObject);
				
				ps.SetEffectScale(m_ObjectView3DUI.m_GameObject.transform.localScale.x, InputMgr.s_Layer3DUI);
			}
		}
		
		// Waits one frame before looking up the Product and Model children of the loaded object.
		yield return null;
		
		// The Product child is hidden, and the Model child is shown on the 3D_UI layer so the UI
		// camera draws it.
		Transform tr = m_ObjectView3DUI.m_GameObject.transform.Find("Product");
		if (tr)
			tr.gameObject.SetActive(false);
		
		// ui model active
		tr = m_ObjectView3DUI.m_GameObject.transform.Find("Model");
		if (tr)
		{
			tr.gameObject.SetActive(true);
			UtilGameObject.SetLayer(tr.gameObject, "3D_UI", true);
		}
		
		m_ObjectView3DUI.m_ObjectBase.ResetRotate();

		//UI에 스킬 타워 표시시 조금 회전 시켜 보여줌.
		if (m_ObjectView3DUI.m_ObjectBase.m_Table.Kind == (byte)ObjectKind.SkillTower)
		{
			float angle = 0;
			Vector3 axis = Vector3.zero;
			// Converts the terrain's skill-tower rotation to angle and axis and applies it to the
			// object's transform.
			GameMgr.Terrain.m_qSkillTowerRot.ToAngleAxis(out angle, out axis);
			m_ObjectView3DUI.m_ObjectBase.m_Transform.Rotate(axis, angle);
		}
	}
}
