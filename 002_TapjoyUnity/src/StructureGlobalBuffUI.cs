/*
 * Drives a building screen where the player browses global buffs, grouped into tabs, and upgrades
 * them. InitData sorts every global-buff structure entry into a Produce, Battle or Reward list.
 * Open then shows the list view, where each row is a BuffSlot whose look depends on its upgrade
 * state. Picking a row switches to the select view with costs and a level comparison.
 * UpgradeGlobalBuff either sends the upgrade request or first asks the player to spend cash to
 * clear a running build or job. The cash paths end in coroutines that poll player state each frame
 * and then refresh the view or call UpgradeGlobalBuff again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//-- Class
public class StructureGlobalBuffUI : WrapUIBase
{
	//---------------------------------------------------------------------
	// Inner Class
	//---------------------------------------------------------------------
	public class BuffSlot : GridFrameBase
	{
		/// <summary>
		/// Points at the "UpgradeBG" child, the same object Init later toggles as upgradeObj.
		/// GetGlobalBuffSlotByTID returns this object for the slot whose stored TID matches.
		/// </summary>
		public GameObject m_UpgradeFrame;

		/// <summary>
		/// Init picks exactly one of these per slot, in the order MaxLevel, then NeedUpgradeTemple,
		/// then Upgrading, and otherwise AvailableUpgrade.
		/// </summary>
		private enum BuffState
		{
			NeedUpgradeTemple,
			Upgrading,
			AvailableUpgrade,
			MaxLevel
		}

		public BuffSlot(GameObject root, Transform parent) : base(root, parent)
		{

		}

		/// <summary>
		/// Fills one list row for a buff TID. The icon and description come from the level
		/// currently held (the "prev" lookup). The state and costs come from the next level (the
		/// non-prev lookup). structureLevel and structureID are the owning building's level and id,
		/// which the outer UI passes in from its cached fields.
		/// </summary>
		public void Init(uint globalBuffStructureTID, byte structureLevel, ushort structureID)
		{
			// Stores the buff TID on the row's UI_Data component. GetGlobalBuffSlotByTID uses it
			// to find this row again.
			m_Data = m_tr.gameObject.GetComponent<UI_Data>();
			m_Data.m_UInt32 = globalBuffStructureTID;

			byte tempLv;
			TableGlobalBuffData tableGlobalBuffData;
			// true asks for the level already reached. This data supplies the icon and the percent
			// shown when the upgrade is active.
			GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(globalBuffStructureTID, true /* prev */, out tempLv, out tableGlobalBuffData);

			UISprite buffIcon = m_tr.Find("BuffIcon").GetComponent<UISprite>();
			buffIcon.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Creature);
			buffIcon.spriteName = GameMgr.Icon.GetGlobalBuffSpriteName((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind);
			// The icon starts grayed. Only the AvailableUpgrade branch below clears it, so every
			// other state keeps it gray.
			buffIcon.GrayScale(true);

			UILabel buffDesc = m_tr.Find("BuffDescLabel").GetComponent<UILabel>();
			// prev skill이 activate되어 있는 상황
			if (GameMgr.PcOwn.IsActiveUpgrade(UpgradeType.GlobalBuff, globalBuffStructureTID))
			{
				buffDesc.text = GetBuffDesc((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind, tableGlobalBuffData.Percent.ToString());
			}
			// global buff가 activate되어 있지 않아서 + 0%로 통일
			else
			{
				buffDesc.text = GetBuffDesc((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind, "0");
			}

			m_UpgradeFrame = m_tr.Find("UpgradeBG").gameObject;
			UISprite battleStoneIcon = m_tr.Find("UpgradeBG/ReqBattleStone/Icon").GetComponent<UISprite>();
			GameMgr.Icon.SetIcon(battleStoneIcon, IconResourceKind.BattleStone, (ushort)0);

			GameObject upgradeTimeObj = m_tr.Find("UpgradeBG/UpgradeTime").gameObject;
			GameObject reqBattleStoneObj = m_tr.Find("UpgradeBG/ReqBattleStone").gameObject;
			GameObject statevalueObj = m_tr.Find("StateLabel").gameObject;
			GameObject upgradeObj = m_tr.Find("UpgradeBG").gameObject;

			// Every optional widget is hidden first. A pooled row reused from an earlier fill then
			// shows only what the chosen state turns back on.
			upgradeTimeObj.SetActive(false);
			reqBattleStoneObj.SetActive(false);
			statevalueObj.SetActive(false);
			upgradeObj.SetActive(false);

			byte skillLv;
			TableGlobalBuffData nextGlobalBuffData;
			// false asks for the next level. A null result means there is no further level, and
			// that selects MaxLevel.
			GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(globalBuffStructureTID, false, out skillLv, out nextGlobalBuffData);

			// Example: with a temple at level 4 and a next entry needing LimitLevel 5, the state
			// becomes NeedUpgradeTemple. At level 5 it stays AvailableUpgrade unless a job is
			// running, as checked below.
			BuffState buffstate = BuffState.AvailableUpgrade;
			if (nextGlobalBuffData == null)
			{
				buffstate = BuffState.MaxLevel;
			}
			else if (structureLevel < nextGlobalBuffData.LimitLevel)
			{
				buffstate = BuffState.NeedUpgradeTemple;
			}
			else
			{
				JobInfo globalBuffJobInfo = null;
				// A row counts as Upgrading only if the building's current job targets this same
				// TID and IsDone reports false. A job for a different buff leaves this row
				// upgradable. IsUpgradable applies the same three checks, so the row state and the
				// click handling agree.
				if (GameMgr.PcOwn.GetStructureJobInfo(structureID, out globalBuffJobInfo) && globalBuffJobInfo != null &&
					globalBuffJobInfo.m_StructureJob._Tid == globalBuffStructureTID && !globalBuffJobInfo.IsDone())
				{
					buffstate = BuffState.Upgrading;
				}
			}

			switch (buffstate)
			{
				case BuffState.MaxLevel:
					{
						statevalueObj.SetActive(true);
						statevalueObj.GetComponent<UILabel>().color = Color.red;
						statevalueObj.GetComponent<UILabel>().text = UIMgr.GetString("&(UI_BTN_LABEL_MAXLEVEL)");
						break;
					}
				case BuffState.NeedUpgradeTemple:
					{
						statevalueObj.SetActive(true);
						statevalueObj.GetComponent<UILabel>().text = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_LEVEL_LIMIT", nextGlobalBuffData.LimitLevel,
							UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANTEMPLE)"));
						break;
					}
				case BuffState.AvailableUpgrade:
					{
						// Only this state removes the gray and shows the cost panel with the time
						// and the battle-stone amount.
						buffIcon.GrayScale(false);
						upgradeObj.SetActive(true);

						upgradeTimeObj.SetActive(true);
						reqBattleStoneObj.SetActive(true);

						UILabel reqTimeobj = upgradeTimeObj.GetComponent<UILabel>();
						// ReqTime is treated as seconds and cast to int for SecToTimeText.
						reqTimeobj.text = UIMgr.SecToTimeText((int)nextGlobalBuffData.ReqTime);
						UILabel batllestoneObj = reqBattleStoneObj.GetComponent<UILabel>();
						if (null != batllestoneObj)
						{
							// The cost is formatted with thousands separators and turns red when
							// the player lacks that many battle stones, the same check
							// RefreshSelectTab uses.
							batllestoneObj.text = UIMgr.MakeColorString(UIMgr.MakeCommaNum((int)nextGlobalBuffData.ReqBattleStone),
								GameMgr.Money.IsHavingEnoughBattleStone(nextGlobalBuffData.ReqBattleStone) ? Color.white : Color.red);
						}
						break;
					}
				case BuffState.Upgrading:
					{
						statevalueObj.SetActive(true);
						statevalueObj.GetComponent<UILabel>().text = UIMgr.GetString("MSG_GB_UPGRADE_DESC");
						break;
					}
			}
		}

		/// <summary>
		/// Builds the list-row sentence from the "_FRONT" localization keys. For the Gold, Wood and
		/// Stone produce kinds, the format gets the producing building's name, the money name and
		/// the percent, in that order. The reward kinds pass the money name and percent. Rune and
		/// the battle kinds pass only the percent. If the type or kind is unknown, an error is
		/// logged and an empty string is returned.
		/// </summary>
		private string GetBuffDesc(GlobalBuffType type, byte kind, string percent)
		{
			string buffName = string.Empty;
			if (type == GlobalBuffType.ResourceProduction)
			{
				string resourceString = UIMgr.GetString("MSG_GB_PRODUCE_RESOURCE_FRONT");
				switch ((GlobalBuffProduceKind)kind)
				{
					case GlobalBuffProduceKind.Gold:
						buffName = string.Format(resourceString, UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANGOLDEXT)"), UIMgr.GetString("&(UI_MONEYNAME_GOLD)"), percent);
						break;
					case GlobalBuffProduceKind.Wood:
						buffName = string.Format(resourceString, UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANSAWMILL)"), UIMgr.GetString("&(UI_MONEYNAME_WOOD)"), percent);
						break;
					case GlobalBuffProduceKind.Stone:
						buffName = string.Format(resourceString, UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANSTONEPIT)"), UIMgr.GetString("&(UI_MONEYNAME_STONE)"), percent);
						break;
					case GlobalBuffProduceKind.Rune:
						buffName = UIMgr.GetString("MSG_GB_PRODUCE_RUNE_FRONT", percent);
						break;
					default:
						// The byte kind is cast to a different enum per buff type, so the same
						// kind value means different resources under different types.
						Debug.LogError("Invalid global buff produce kind : " + kind);
						break;
				}
			}
			else if (type == GlobalBuffType.ResourceReward)
			{
				string resourceString = UIMgr.GetString("MSG_GB_REWARD_RESOURCE_FRONT");
				switch ((GlobalBuffRewardKind)kind)
				{
					case GlobalBuffRewardKind.Gold:
						buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_GOLD)"), percent);
						break;
					case GlobalBuffRewardKind.Wood:
						buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_WOOD)"), percent);
						break;
					case GlobalBuffRewardKind.Stone:
						buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_STONE)"), percent);
						break;
					case GlobalBuffRewardKind.Rune:
						buffName = UIMgr.GetString("MSG_GB_REWARD_RUNE_FRONT", percent);
						break;
					default:
						Debug.LogError("Invalid global buff reward kind : " + kind);
						break;
				}
			}
			else if (type == GlobalBuffType.Offence)
			{
				switch ((GlobalBuffOffenceKind)kind)
				{
					case GlobalBuffOffenceKind.Hp:
						buffName = UIMgr.GetString("MSG_GB_OFF_HP_FRONT", percent);
						break;
					case GlobalBuffOffenceKind.Damage:
						buffName = UIMgr.GetString("MSG_GB_OFF_DAMAGE_FRONT", percent);
						break;
					case GlobalBuffOffenceKind.SkillMana:
						buffName = UIMgr.GetString("MSG_GB_OFF_SKILLMANA_FRONT", percent);
						break;
					default:
						Debug.LogError("Invalid global buff offence kind : " + kind);
						break;
				}
			}
			else if (type == GlobalBuffType.Defence)
			{
				switch ((GlobalBuffDeffenceKind)kind)
				{
					case GlobalBuffDeffenceKind.Hp:
						buffName = UIMgr.GetString("MSG_GB_DEF_HP_FRONT", percent);
						break;
					case GlobalBuffDeffenceKind.Damage:
						buffName = UIMgr.GetString("MSG_GB_DEF_DAMAGE_FRONT", percent);
						break;
					default:
						Debug.LogError("Invalid global buff defence kind : " + kind);
						break;
				}
			}
			else
			{
				Debug.LogError("Invalid global buff type : " + type);
			}

			return buffName;
		}
	}

	/// <summary>
	/// Row for the Applied tab. It shows an active buff's icon and its name followed by its percent
	/// as a colored bonus. Unlike BuffSlot, it keeps no state and has no upgrade widgets.
	/// </summary>
	public class AppliedBuffSlot : GridFrameBase
	{
		public AppliedBuffSlot(GameObject root, Transform parent) : base(root, parent)
		{
		}

		public void Init(TableGlobalBuffData tableGlobalBuffData)
		{
			UISprite buffIcon = m_tr.Find("BuffIcon").GetComponent<UISprite>();
			buffIcon.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Creature);
			buffIcon.spriteName = GameMgr.Icon.GetGlobalBuffSpriteName((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind);

			UILabel buffName = m_tr.Find("BuffNameLabel").GetComponent<UILabel>();
			// Example: Percent 10 gives the name, a space, then "+10%" in the EfficientNumber
			// color.
			buffName.text = string.Format("{0} {1}",
				StructureGlobalBuffUI.GetBuffNameFromTypeAndKind((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind),
				ColorTableUI.MakeColorString(ColorTableUI.ColorType.EfficientNumber, string.Format("+{0}%", tableGlobalBuffData.Percent.ToString())));
		}
	}

	//---------------------------------------------------------------------
	// Enum
	//---------------------------------------------------------------------
	private enum TabType
	{
		/// <summary>
		/// The ordinals matter. Callback_TabControlOnChangeValue turns a toggle's numeric name
		/// straight into this enum. InitBuffSlotList uses Applied (3) as the size of its array of
		/// per-tab lists, so only Produce, Battle and Reward (0 to 2) hold table lists. Max marks a
		/// buff type that fits no tab.
		/// </summary>
		Produce,
		Battle,
		Reward,
		Applied,
		Max
	}

	private enum UIState
	{
		/// <summary>
		/// Upgrade is the list view and Select is the single-buff detail view. RefreshTabState
		/// switches between them.
		/// </summary>
		Select,
		Upgrade
	}

	//---------------------------------------------------------------------
	// Member Variables
	//---------------------------------------------------------------------
	private GameObject			m_ScreenArea;				// UI 들어갈 부분
	private GameObject			m_TotalBattleStone;
	private UILabel				m_TotalBattleStoneAmountLabel;
	private GameObject			m_UpgradeFrame;
	private GameObject			m_BuffListArea;
	private GameObject			m_AppliedBuffListArea;
	private GameObject			m_ExistLabel;
	/// <summary>
	/// Pools that reuse row objects across refreshes. ClearGrid returns the rows, and
	/// GetFrameInstance and AddToGrid rebuild them.
	/// </summary>
	private GridPool<BuffSlot>	m_GridPoolBuffSlot;
	private GridPool<AppliedBuffSlot>	m_GridPoolAppliedBuffSlot;

	private GameObject			m_SelectFrame;			// 선택한 스킬 정보 보여주는 UI
	private UISprite			m_SelectBuffSprite;
	private UILabel				m_ExpStatLabel;
	private UILabel				m_SelectBuffDesc;
	private UILabel				m_UpgradeBattleStoneLabel;
	public GameObject			m_UpgradeButton;
	private GameObject			m_CashPosition;
	private UILabel				m_UpgradeTimeLabel;
	private GameObject			m_BackButton;

	private UILabel				m_TitleLabel;

	/// <summary>
	/// Set by Open and replaced with a fresh lookup while CoUpgradeClickConstructOK polls. Its
	/// IsUpgrading state decides whether an upgrade click first offers to finish the building's
	/// construction.
	/// </summary>
	private StructureBase		m_StructureGlobalBuff;
	private ushort				m_StructureID;
	/// <summary>
	/// Refreshed from the structure's _Lv in RefreshUpgradeTab. IsUpgradable and BuffSlot.Init
	/// compare it with each next level's LimitLevel, so it reflects the level at the last list
	/// refresh.
	/// </summary>
	private byte				m_StructureLevel;

	/// <summary>
	/// The tab shown by the list view. It persists while the window is open, so returning from the
	/// select view reopens the same tab.
	/// </summary>
	private TabType				m_CurrentTabType = TabType.Produce;

	// 버프 탭마다 해당하는 버프 리스트(temple 레벨 아직 낮을때 gray처리나 안보이게 하기 위해)
	private Dictionary<TabType, List<uint>> m_BuffDic = new Dictionary<TabType, List<uint>>();
	
	/// <summary>
	/// Holds the buff picked in the select view (_TID). The job-upgrade path also borrows its _Lv
	/// to carry a level into the cash callback.
	/// </summary>
	private ObjectHeader m_SelectedGlobalBuff = new ObjectHeader();

	/// <summary>
	/// m_ePreveState is assigned Upgrade on every path in this class, so Callback_BackButton always
	/// returns to the list.
	/// </summary>
	private UIState m_eState = UIState.Upgrade;			// select, upgrade 선택
	private UIState m_ePreveState = UIState.Upgrade;	// select, upgrade 백을 위해 prev state 저장

	/// <summary>
	/// Chooses the cash branch in UpgradeGlobalBuff. It stays set across the coroutine re-entries
	/// into UpgradeGlobalBuff, so a cash click that first has to clear a build still ends in the
	/// cash confirmation.
	/// </summary>
	private bool m_UseCash = false;						// upgrade 시 캐시 버튼 클릭

	/// <summary>
	/// Registers the UI prefab through the base Init and caches every child the refresh methods
	/// use. The paths are resolved once here, so a renamed child in the prefab fails at load rather
	/// than at refresh time.
	/// </summary>
	private void Awake()
	{
		Init("UIStructureGlobalBuff", false);

		m_ScreenArea = m_Transform.Find("ScreenArea").gameObject;
		m_TotalBattleStone = m_ScreenArea.transform.Find("TotalBattleStone").gameObject;
		m_TotalBattleStoneAmountLabel = m_TotalBattleStone.transform.Find("TextBox/Amount").GetComponent<UILabel>();
		m_UpgradeFrame = m_ScreenArea.transform.Find("UpgradeFrame").gameObject;
		m_BuffListArea = m_UpgradeFrame.transform.Find("BuffListArea").gameObject;
		m_GridPoolBuffSlot = GridPool<BuffSlot>.CreateInstance(m_BuffListArea.transform, "BuffSlotPool", "CloneBuffSlot",
			"BuffScrollView/BuffListGrid", "BuffScrollView");

		m_AppliedBuffListArea = m_UpgradeFrame.transform.Find("AppliedBuffListArea").gameObject;
		m_GridPoolAppliedBuffSlot = GridPool<AppliedBuffSlot>.CreateInstance(m_AppliedBuffListArea.transform, "AppliedBuffSlotPool", "CloneAppliedBuffSlot",
			"AppliedBuffScrollView/AppliedBuffListGrid", "AppliedBuffScrollView");

		m_ExistLabel = m_AppliedBuffListArea.transform.Find("ExistLabel").gameObject;

		m_SelectFrame = m_ScreenArea.transform.Find("SelectFrame").gameObject;
		m_SelectBuffSprite = m_SelectFrame.transform.Find("BuffIcon").GetComponent<UISprite>();
		m_ExpStatLabel = m_SelectFrame.transform.Find("Exp").GetComponent<UILabel>();
		m_SelectBuffDesc = m_SelectFrame.transform.Find("BuffFrame/Desc").GetComponent<UILabel>();

		Transform tfChargeButton = m_SelectFrame.transform.Find("CashButton");
		// The cash button is shown or hidden once, from a global setting.
		UtilGameObject.SetActive(tfChargeButton.gameObject, GameMgr.Proc.m_UseCashBtn);

		m_CashPosition = tfChargeButton.transform.Find("CashPosition").gameObject;
		m_UpgradeButton = m_SelectFrame.transform.Find("UpgradeButton").gameObject;
		m_UpgradeTimeLabel = m_SelectFrame.transform.Find("UpgradeButton/Time").GetComponent<UILabel>();
		m_UpgradeBattleStoneLabel = m_SelectFrame.transform.Find("BattleStone/Text").GetComponent<UILabel>();

		m_BackButton = m_ScreenArea.transform.Find("Title/BackButton").gameObject;
		m_TitleLabel = m_ScreenArea.transform.Find("Title/Text").GetComponent<UILabel>();

	}
	/// <summary>
	/// Sets the fixed battle-stone and exp icons and starts with the detail view hidden until a
	/// buff is chosen.
	/// </summary>
	void Start()
	{
		InitSpriteIcon();
		m_SelectFrame.SetActive(false);
	}

	void InitSpriteIcon()
	{
		UISprite iconSprite = null;

		iconSprite = m_TotalBattleStone.transform.Find("BattleStoneIcon").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(iconSprite, IconResourceKind.BattleStone, (ushort)0);

		iconSprite = m_SelectFrame.transform.Find("BattleStone/Icon").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(iconSprite, IconResourceKind.BattleStone, (ushort)0);

		iconSprite = m_ExpStatLabel.transform.Find("Icon").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(iconSprite, IconResourceKind.Exp, (ushort)0);
	}

	/// <summary>
	/// Stores the building id, then looks up the building. If the lookup fails it logs the error
	/// and returns before base.Open, so the window stays closed. Otherwise it shows the list view
	/// for the current tab and advances the structure-info tutorial if that tutorial is running.
	/// </summary>
	public void Open(ushort structureID)
	{
		m_StructureID = structureID;

		if (false == GameMgr.PcOwn.GetStructure(structureID, out m_StructureGlobalBuff))
		{
			LogMgr.Error("CreatureUpgradeUI+Open()", "Fail : " + structureID);
			return;
		}

		base.Open();

		// The list view also refreshes m_StructureLevel, which the upgrade checks read.
		RefreshTabState(UIState.Upgrade);

		// tutorial
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Structure_INFO))
		{
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.GloballBuffSelectSkill);
		}
	}
 
	/// <summary>
	/// If the base refuses to close, this returns false and nothing else happens. Otherwise it
	/// restores the previous object selection, empties both grids when m_bInit is set, and unlocks
	/// their scrolling.
	/// </summary>
	public override bool Close()
	{
		if (!base.Close())
			return false;

		GameMgr.ObjectSelector.LastSelect();

		// clear로 값을 초기화 시키면 드래그 할 때 멈춤.
		if (m_bInit)
		{
			m_GridPoolBuffSlot.ClearGrid();
			m_GridPoolAppliedBuffSlot.ClearGrid();
		}

		if (m_GridPoolBuffSlot != null)
		{
			m_GridPoolBuffSlot.SetLockScroll(false);
		}
		if (m_GridPoolAppliedBuffSlot != null)
		{
			m_GridPoolAppliedBuffSlot.SetLockScroll(false);
		}
		return true;
	}


	/// <summary>
	/// Runs the base setup and then builds the per-tab buff TID lists from the tables.
	/// </summary>
	public override void InitData()
	{
		base.InitData();
		InitBuffSlotList();
	}

	/// <summary>
	/// Walks every global-buff structure entry, looks up its first global-buff table entry to read
	/// the buff type, and appends the structure TID to the matching tab's list. Produce holds
	/// production buffs, Battle holds offence and defence buffs, and Reward holds reward buffs.
	/// Types outside these are dropped.
	/// </summary>
	private void InitBuffSlotList()
	{
		// key는 buff type, value는 현재 buff table tid들.
		// 초기화 한번.
		List<uint>[] tempList = new List<uint>[(byte)TabType.Applied];
		
		// The key passed to Get is the entry's GlobalBuff value plus one. Example: GlobalBuff 100
		// reads entry 101. Only Type is read from it, so any level of the same buff would give the
		// same tab.
		TableGlobalBuff tableGlobalBuff = GameMgr.TableGlobalBuff;
		foreach (var eachData in GameMgr.TableGBStructure)
		{
			// 하나씩 뜯어서 buff list를 초기화
			TableGlobalBuffData data = tableGlobalBuff.Get(eachData.Value.GlobalBuff + 1);
			TabType tabType = TabType.Max;
			switch ((GlobalBuffType)data.Type)
			{
				case GlobalBuffType.ResourceProduction:
					{
						tabType = TabType.Produce;
						break;
					}
				case GlobalBuffType.Offence:
				case GlobalBuffType.Defence:
					{
						tabType = TabType.Battle;
						break;
					}
				case GlobalBuffType.ResourceReward:
					{
						tabType = TabType.Reward;
						break;
					}
			}

			// The switch has no default, so an unlisted type leaves tabType at Max and is skipped
			// here.
			if (tabType != TabType.Max)
			{
				// 생성
				if (tempList[(byte)tabType] == null)
				{
					tempList[(byte)tabType] = new List<uint>();
				}
				// 추가
				tempList[(byte)tabType].Add(eachData.Value.TID);
			}
		}

		// 초기화된 버프들을 저장
		for (byte i = 0; i < (byte)TabType.Applied; ++i)
		{
			// A tab that received no TIDs gets no dictionary key. RefreshBuffList then finds
			// nothing for it and shows an empty grid.
			if (tempList[i] == null)
				continue;

			// Plain assignment, so calling InitData again replaces each tab's list instead of
			// appending duplicates.
			m_BuffDic[(TabType)i] = tempList[i];
		}
	}

	/// <summary>
	/// Shows exactly one of the two list areas for m_CurrentTabType and rebuilds its grid from
	/// scratch. For Produce, Battle and Reward it builds one BuffSlot per stored TID. For Applied
	/// it uses the player's currently applied buffs.
	/// </summary>
	private void RefreshBuffList()
	{
		// Both areas are hidden first so that switching tabs never leaves the other area visible.
		m_BuffListArea.SetActive(false);
		m_AppliedBuffListArea.SetActive(false);

		switch (m_CurrentTabType)
		{
			case TabType.Produce:
			case TabType.Battle:
			case TabType.Reward:
				{
					m_BuffListArea.SetActive(true);
					// grid 영역
					m_GridPoolBuffSlot.ClearGrid();

					List<uint> tempBuffList;
					// The dictionary keeps the table order of GameMgr.TableGBStructure, so rows
					// appear in that order.
					if (m_BuffDic.TryGetValue(m_CurrentTabType, out tempBuffList))
					{
						for (int i = 0; i < tempBuffList.Count; ++i)
						{
							// TID로부터 현재 레벨과 table global buff data를 얻는다.
							BuffSlot buffSlot = m_GridPoolBuffSlot.GetFrameInstance();
							buffSlot.Init(tempBuffList[i], m_StructureLevel, m_StructureID);
							m_GridPoolBuffSlot.AddToGrid(buffSlot);
						}
						
					}
					m_GridPoolBuffSlot.RefreshGrid();

					break;
				}
			case TabType.Applied:
				{
					m_AppliedBuffListArea.SetActive(true);
					// grid 영역
					m_GridPoolAppliedBuffSlot.ClearGrid();
					// Applied rows come from live player state, not from m_BuffDic, so this tab
					// always reflects the buffs active right now.
					List<TableGlobalBuffData> list = GameMgr.PcOwn.CollectAppliedBuffs();

					// An empty result shows the placeholder label, and the grid stays cleared.
					if (list.Count == 0)
					{
						m_ExistLabel.SetActive(true);
					}
					else
					{
						m_ExistLabel.SetActive(false);

						for (int i = 0; i < list.Count; ++i)
						{
							AppliedBuffSlot appliedBuffSlot = m_GridPoolAppliedBuffSlot.GetFrameInstance();
							appliedBuffSlot.Init(list[i]);
							m_GridPoolAppliedBuffSlot.AddToGrid(appliedBuffSlot);
						}
						m_GridPoolAppliedBuffSlot.RefreshGrid();
					}
					break;
				}
		}
	}

	/// <summary>
	/// Writes the first entry of the player's battle-stone array with thousands separators. Both
	/// views call it on each refresh.
	/// </summary>
	public void RefreshBattleStone()
	{
		m_TotalBattleStoneAmountLabel.text = UIMgr.MakeCommaNum((int)GameMgr.PcOwn.CurrentBattleStone[0]);
	}

	// 업그레이드 리스트 보여줌
	private void RefreshUpgradeTab(TabType tabType = TabType.Produce, bool reposition = true)
	{
		// 제목 갱신
		RefreshBattleStone();

		StructureBase structureBase;
		// Reloads the building level before building rows, so level gates use the current level.
		// If the lookup fails, the previous m_StructureLevel is kept.
		if (GameMgr.PcOwn.GetStructure(m_StructureID, out structureBase))
		{
			m_StructureLevel = structureBase.m_Info._Lv;
		}

		// 목록 갱신		
		RefreshBuffList();
		// RefreshBuffList has already refreshed the buff grid for list tabs. This extra call only
		// runs when reposition is true.
		if (reposition)
		{
			m_GridPoolBuffSlot.RefreshGrid();
		}

		m_TitleLabel.text = UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANTEMPLE)");
	}


	// 스킬 선택 화면에서 스킬의 정보를 보여줌
	private void RefreshSelectTab(uint globalBuffStructureTID)
	{
		// 제목 갱신
		RefreshBattleStone();
		// Remembers the chosen TID for UpgradeGlobalBuff and the cash callbacks.
		m_SelectedGlobalBuff._TID = globalBuffStructureTID;

		byte tempLv;
		TableGlobalBuffData tableGlobalBuffData;
		// false gives the next level's data. Its costs, exp and time fill the detail view, and
		// tempLv from this call goes into the title.
		GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(globalBuffStructureTID, false /* current */, out tempLv, out tableGlobalBuffData);

		m_SelectBuffSprite.atlas = GameMgr.Icon.GetAtlas(IconMgr.Type.Creature);
		m_SelectBuffSprite.spriteName = GameMgr.Icon.GetGlobalBuffSpriteName((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind);

		m_ExpStatLabel.text = UIMgr.MakeCommaNum((int)tableGlobalBuffData.Exp);
		m_UpgradeBattleStoneLabel.text = UIMgr.MakeColorString(UIMgr.MakeCommaNum((int)tableGlobalBuffData.ReqBattleStone),
			GameMgr.Money.IsHavingEnoughBattleStone(tableGlobalBuffData.ReqBattleStone) ? Color.white : Color.red);

		// upgrade 시간
		int updateTime = (int)tableGlobalBuffData.ReqTime;
		m_UpgradeTimeLabel.text = UIMgr.SecToTimeText(updateTime);
		m_UpgradeTimeLabel.color = GlobalValue.LABEL_WHITE;
		uint tempCash = 0;
		uint tempSec = 0;
		// 캐시 비용을 구하고 캐시 버튼 설정
		GameMgr.Money.GetNeedCashAmountTime((uint)updateTime, (uint)updateTime, out tempCash, out tempSec, 1);
		// The full ReqTime is passed as both the remaining and the total time, so the cash label
		// shows the price to finish a brand-new upgrade instantly.
		UIMgr.SetCashLabel(m_CashPosition, tempCash, tempSec, GlobalValue.LABEL_WHITE);

		string buffName = GetBuffNameFromTypeAndKind((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind);
		// The title template switches on m_eState. RefreshTabState sets that to Select before
		// calling here.
		string templateString = (m_eState == UIState.Upgrade) ? "MSGV_SELECTUI_LVNAME_UPGRADE" :"MSGV_COMMON_LVNAME";
		m_TitleLabel.text = string.Format(UIMgr.GetString(templateString), tempLv, buffName);

		// prev skill이 activate되어 있는 상황
		if (GameMgr.PcOwn.IsActiveUpgrade(UpgradeType.GlobalBuff, globalBuffStructureTID))
		{
			TableGlobalBuffData prevGlobalBuffData;
			GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(globalBuffStructureTID, true /* prev */, out tempLv, out prevGlobalBuffData);

			// Shows how much the next level adds. Example: prev 10 and next 15 give "(+5%)", so
			// the text reads as 10 plus 5.
			string nextLvPercent = string.Format("(+{0}%)", tableGlobalBuffData.Percent - prevGlobalBuffData.Percent);  // prev와 현재의 차

			m_SelectBuffDesc.text = GetBuffDescFromTypeAndKind(
				(GlobalBuffType)prevGlobalBuffData.Type,
				prevGlobalBuffData.Kind,
				prevGlobalBuffData.Percent.ToString(),
				nextLvPercent);
		}
		// global buff가 activate되어 있지 않아서 + 0%로 통일
		else
		{
			// With nothing active yet, the current value is written as "0" and the whole
			// next-level percent appears as the gain, for example "(+15%)".
			string nextLvPercent = string.Format("(+{0}%)", tableGlobalBuffData.Percent.ToString());
			m_SelectBuffDesc.text = GetBuffDescFromTypeAndKind((GlobalBuffType)tableGlobalBuffData.Type, tableGlobalBuffData.Kind, "0", nextLvPercent);
		}
	}

	//---------------------------------------------------------------------
	// Callbacks
	//---------------------------------------------------------------------
	/// <summary>
	/// Occurs when clicked back button.
	/// </summary>
	public override void Callback_Back()
	{
		// In the list view, Back goes to the base handler. In the detail view, it only returns to
		// the list.
		if (m_eState == UIState.Upgrade)
		{
			base.Callback_Back();
		}
		else
		{
			// select에서 back
			RefreshTabState(UIState.Upgrade);
		}
	}

	/// <summary>
	/// Occurs when clicked skill upgrade.
	/// </summary>
	public void Callback_BuffUpgrade(uint globalBuffStructureTID)
	{
		Debug.Log("BuffUpgrade::Selected buff TID : " + globalBuffStructureTID);
		// Clicks on rows that are at max level, blocked by the temple level, or already upgrading
		// are ignored here, so the detail view opens only for a buff that can be upgraded.
		if (IsUpgradable(globalBuffStructureTID) == false)
		{
			return;
		}

		m_ePreveState = UIState.Upgrade;
		RefreshTabState(UIState.Select, globalBuffStructureTID);

		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Structure_INFO))
		{
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.GloballBuffSelectUpgrade);
		}
	}

	/// <summary>
	/// Occurs when upgrade button is clicked.
	/// </summary>
	public void Callback_UpgradeClick()
	{
		// Clears the cash flag so UpgradeGlobalBuff takes the normal paths.
		m_UseCash = false;
		UpgradeGlobalBuff();
	}

	/// <summary>
	/// Central upgrade step, reached from the buttons and re-entered by coroutines. If the player
	/// lacks battle stones, it only shows a message. If the building itself is upgrading, it offers
	/// a cash finish. If the cash flag is set, it offers an instant cash upgrade. If a buff job is
	/// still counting down, it offers to finish that job. Otherwise it sends the upgrade request
	/// and closes. Each offer returns early, and its OK callback continues the flow.
	/// </summary>
	public void UpgradeGlobalBuff()
	{
		// Closes any wait indicator first, because the cash callbacks open one and then come back
		// here through their coroutines.
		GameMgr.UI.CloseWaitIndicator();
		// select에서 upgrade 버튼 통신
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Structure_INFO))
		{
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.StructureInfoEnd);
		}
		
		byte prevLv;
		TableGlobalBuffData prevTableGlobalBuffData;
		// Fetches the next level of the selected buff. Its ReqBattleStone is the cost, and prevLv
		// is the level sent with the request.
		GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(m_SelectedGlobalBuff._TID, false /* current */, out prevLv, out prevTableGlobalBuffData);

		// 배틀코인 유무 확인
		if (GameMgr.Money.IsHavingEnoughBattleStone(prevTableGlobalBuffData.ReqBattleStone))
		{
			uint cashNeeded = 0;
			uint timeNeeded = 0;

			// 현재 업그레이드 중인 무언가 있다면 그쪽에서 처리
			if (m_StructureGlobalBuff.IsUpgrading() == true)
			{
				// 즉시 건설 메시지 박스 출력
				GameMgr.Money.GetNeedCashAmountTime(m_StructureGlobalBuff.m_StructureInfo._BuildRemainSec, m_StructureGlobalBuff.m_TableNextLvStat.BuildTime, out cashNeeded, out timeNeeded, 1);

				// Finishing the building costs cash based on the remaining build seconds against
				// the next level's build time. On OK, MsgCB_UpgradeClickConstructOK finishes the
				// build and then calls back into this method.
				MessageBox.Param msgParam = new MessageBox.CashParam("MSG_BOX_TITLE_BUILDING", UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_UPGRADE"),
					cashNeeded, timeNeeded, MsgCB_UpgradeClickConstructOK);
				GameMgr.Message.MessageBoxUI(msgParam, false, true);
				return;
			}
			else if (m_UseCash == true)
			{
				// 캐시로 즉시 업그레이드 확인 메시지 박스 출력
				byte boostLv;
				TableGlobalBuffData boostGlobalBuffData;
				// The same next-level lookup as above, repeated for the boost message. Its full
				// ReqTime is priced as an instant finish.
				GameMgr.PcOwn.m_GlobalBuffMgr.GetLevelAndGlobalBuffData(m_SelectedGlobalBuff._TID, false, out boostLv, out boostGlobalBuffData);

				string boostBuffName = GetBuffNameFromTypeAndKind((GlobalBuffType)boostGlobalBuffData.Type, boostGlobalBuffData.Kind);
				GameMgr.Money.GetNeedCashAmountTime(boostGlobalBuffData.ReqTime, boostGlobalBuffData.ReqTime, out cashNeeded, out timeNeeded, 1);

				string boostContents = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum((int)timeNeeded), boostBuffName);
				MessageBox.Param msgParam = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", boostContents,
					cashNeeded, timeNeeded, MsgCB_CashUpgradeClickOK);
				GameMgr.Message.MessageBoxUI(msgParam, false, true);
				return;
			}
			else if (m_UseCash == false)
			{
				// Any buff job on this building with seconds remaining blocks a normal upgrade,
				// even if it targets a different buff. The player is offered a cash finish for
				// that job first.
				JobInfo globalBuffJobInfo = null;
				if (GameMgr.PcOwn.GetStructureJobInfo(m_StructureGlobalBuff.m_Info._ID, out globalBuffJobInfo) && globalBuffJobInfo != null &&
					globalBuffJobInfo.m_StructureJob._RemainSec > 0)
				{
					// upgrade(지금은 temple에서만)중일시 개방됨
					byte upgradingLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GlobalBuff, globalBuffJobInfo.m_StructureJob._Tid);
					// Stores the running job's current level, not the selected buff's.
					// MsgCB_UpgradeClickUpgradeOK waits until that level changes.
					m_SelectedGlobalBuff._Lv = upgradingLv;
					++upgradingLv;
					// The running job's next-level entry is its TID plus the level after the
					// current one. Example: level 2 reads _Tid + 3. Its ReqTime is the total time
					// used to price the remaining seconds.
					TableGlobalBuffData upgradingTableGlobalBuffData = GameMgr.TableGlobalBuff.Get(globalBuffJobInfo.m_StructureJob._Tid + upgradingLv);
					GameMgr.Money.GetNeedCashAmountTime(globalBuffJobInfo.m_StructureJob._RemainSec, upgradingTableGlobalBuffData.ReqTime, out cashNeeded, out timeNeeded, 1);

					// 즉시 건설 메시지 박스 출력
					MessageBox.Param msgParam = new MessageBox.CashParam("MSG_BOX_TITLE_UPGRADING", UIMgr.GetString("MSG_BOX_CONTENTS_UPGRADING_AND_UPGRADE"),
						cashNeeded, timeNeeded, MsgCB_UpgradeClickUpgradeOK);
					GameMgr.Message.MessageBoxUI(msgParam, false, true);
					return;
				}
			}


			// send upgrade 정보.
			byte type = 2; // GlobalBuff

			// Registers a wait for the STRUCTURE_JOB_INFO reply before sending, so the reply is
			// expected when it arrives.
			GameMgr.Connection.AddWaitPacketAck((int)PacketID.G2C.STRUCTURE_JOB_INFO);
			// Sends the current level and zero for the cash flag. The cash path in
			// MsgCB_CashUpgradeClickOK instead sends prevLv + 1 and a 1.
			GameMgr.Network.SendStructureJobUpdate(type, m_StructureID, (byte)StructureJobType.BuffUpgrade, (byte)1, m_SelectedGlobalBuff._TID, prevLv, 0, 0);

			// 버프 업그레이드 사운드(건설 완료)
			GameMgr.Sound.PlaySoundUI(global::SoundMgr.SoundUIKind.UpgradeBuff, 0.1f);

			// 배틀코인 indicator 출력
			long value = prevTableGlobalBuffData.ReqBattleStone;
			// The cost is negated so the indicator shows battle stones being spent.
			GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.BattleStone, -value, IMoneyGetUseReasonString.SkillUpgrade);
			
			// UI 전환 후 폐장.
			Close();
		}
		else
		{
			// Not enough battle stones: only an informational box with a single button appears,
			// and nothing is sent.
			MessageBox.Param msgParam = new MessageBox.Param("MSG_BOX_TITLE_NEEDBATTLECOIN", "MSG_BOX_CONTENTS_NEEDBATTLECOIN", null);
			msgParam += new MessageBox.ButtonInfo(null, string.Empty);
			GameMgr.Message.MessageBoxUI(msgParam, false, true);
		}
	}

	/// <summary>
	/// Occurs when cash upgrade button is clicked.
	/// </summary>
	public void Callback_CashUpgradeClick()
	{
		// Sets the flag first, because UpgradeGlobalBuff reads it to choose the instant-cash
		// confirmation.
		m_UseCash = true;
		UpgradeGlobalBuff();
	}

	public void Callback_BackButton()
	{
		// Returns to the list view. RefreshTabState rebuilds it with current data.
		if (m_ePreveState == UIState.Upgrade)
		{
			RefreshTabState(UIState.Upgrade);
		}
	}

	public void Callback_Close()
	{
		Close();
	}

	public void Callback_TabControlOnChangeValue(UIToggle toggle)
	{
		bool bActive = toggle.value;

		// 이름 바뀔 돌 때 마다 탭이 바뀜
		int tabNumber;
		// Toggle objects are named by tab ordinal. Example: a toggle named "3" selects Applied. A
		// non-numeric name is ignored.
		if (int.TryParse(toggle.name, out tabNumber) == false)
		{
			return;
		}

		// Toggles also report when they turn off. Only the one turning on changes the tab, so each
		// switch refreshes once.
		if (bActive == true)
		{
			m_CurrentTabType = (TabType)tabNumber;
			RefreshUpgradeTab(m_CurrentTabType);
		}
	}

	#region Messageborx CallBack
	/// <summary>
	/// OK handler for the instant-cash upgrade. Entry 0 of the button parameters is the cash cost
	/// and entry 1 is the time. Either stays 0 when missing. With enough cash it sends the upgrade
	/// with the cash flag and waits for the level to rise. Otherwise it opens the cash shop and
	/// closes this window.
	/// </summary>
	public void MsgCB_CashUpgradeClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// 캐시 비용과 소요시간
		uint cashNeeded = 0;
		uint timeNeeded = 0;
		object[] _objList = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out _objList) == true)
		{
			if (_objList[0] != null)
			{
				cashNeeded = Convert.ToUInt32(_objList[0]);
			}
			if (_objList[1] != null)
			{
				timeNeeded = Convert.ToUInt32(_objList[1]);
			}
		}

		// 캐시가 부족하면 캐시 상점 이동
		if (GameMgr.Money.IsHavingEnoughCash(cashNeeded) == true)
		{
			// 전송. Cash, 캐시 업글 효과는 나중에 body ack에서 넘어옴.
			byte prevLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GlobalBuff, m_SelectedGlobalBuff._TID);
			// Reads the level again at confirm time and sends it plus one. The coroutine below
			// compares against the unincremented value to detect the server's level change.
			GameMgr.Network.SendStructureJobUpdate(2, m_StructureID, (byte)StructureJobType.BuffUpgrade, 1, m_SelectedGlobalBuff._TID, (byte)(prevLv + 1), 1, 0);

			// 버프 업그레이드 사운드(건설 완료)
			GameMgr.Sound.PlaySoundUI(global::SoundMgr.SoundUIKind.UpgradeBuff, 0.1f);

			// 스킬 레벨이 오를 때 까지 대기한다. 네트워크 타이밍 문제로. 혹은 코루틴으로 대기하거나.
			StartCoroutine(CoRefreshNewLvSkill(m_SelectedGlobalBuff._TID, prevLv));
		}
		else
		{
			// 캐시 충전 페이지
			GameMgr.ProcGame.OpenCashshopUI(true, true);
			// 폐장
			Close();
		}
	}

	/// <summary>
	/// OK handler for finishing a running buff job with cash. It zeroes the job's remaining seconds
	/// locally, applies the job update marked as cash, and waits until the job's buff level changes
	/// before retrying UpgradeGlobalBuff. Without enough cash it goes to the cash shop and closes.
	/// </summary>
	public void MsgCB_UpgradeClickUpgradeOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// 캐시 비용과 소요시간
		uint cashNeeded = 0;
		uint timeNeeded = 0;
		object[] _objList = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out _objList) == true)
		{
			if (_objList[0] != null)
			{
				cashNeeded = Convert.ToUInt32(_objList[0]);
			}
			if (_objList[1] != null)
			{
				timeNeeded = Convert.ToUInt32(_objList[1]);
			}
		}

		// 캐시가 부족하면 캐시 상점 이동
		if (GameMgr.Money.IsHavingEnoughCash(cashNeeded) == true)
		{
			JobInfo globalBuffJobInfo;
		
			// If the building has no job info, nothing happens here. No coroutine starts, and the
			// wait indicator is not opened.
			if (GameMgr.PcOwn.GetStructureJobInfo(m_StructureGlobalBuff.m_Info._ID, out globalBuffJobInfo))
			{
				GameMgr.UI.OpenWaitIndicator();
				// 즉시 upgrade
				globalBuffJobInfo.m_StructureJob._RemainSec = 0;
				// The coroutine waits on the job's own TID and on the level stored in
				// m_SelectedGlobalBuff._Lv by UpgradeGlobalBuff, so it resumes when that job
				// completes.
				m_StructureGlobalBuff.SetStructureJobUpdateTime(globalBuffJobInfo.m_StructureJob, CashUseFlag.CASH);
				StartCoroutine(CoUpgradeClickUpgradeOK(globalBuffJobInfo.m_StructureJob._Tid, m_SelectedGlobalBuff._Lv));
			}
		}
		else
		{
			// 캐시 충전 페이지
			GameMgr.ProcGame.OpenCashshopUI(true, true);
			// 폐장
			Close();
		}
	}

	/// <summary>
	/// OK handler for finishing the building's own construction with cash. With enough cash it
	/// starts the coroutine that zeroes the build time, waits for construction to end, and retries
	/// the upgrade. Otherwise it opens the cash shop and closes.
	/// </summary>
	public void MsgCB_UpgradeClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint cashNeeded = 0;
		uint timeNeeded = 0;
		object[] _objList = null;

		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out _objList) == true)
		{
			// 소요 cash
			if (_objList[0] != null)
			{
				cashNeeded = Convert.ToUInt32(_objList[0]);
			}
			// 소요 시간
			if (_objList[1] != null)
			{
				timeNeeded = Convert.ToUInt32(_objList[1]);
			}
		}

		// 캐시가 부족하면 캐시 상점 이동
		if (GameMgr.Money.IsHavingEnoughCash(cashNeeded) == true)
		{
			// 코루틴으로 즉시 건설 후 callback하자.
			StartCoroutine(CoUpgradeClickConstructOK());
			GameMgr.UI.OpenWaitIndicator();
		}
		else
		{
			// 캐시 충전 페이지
			GameMgr.ProcGame.OpenCashshopUI(true, true);
			// 폐장
			Close();
		}
	}
	#endregion

	/// <summary>
	/// Returns false when there is no next level, when the next level needs a higher building level
	/// than m_StructureLevel, or when the building's unfinished job targets this TID. These are the
	/// same rules BuffSlot.Init uses to choose a row's state.
	/// </summary>
	private bool IsUpgradable(uint globalBuffStructureTID)
	{
		TableGlobalBuffData nextGlobalBuffData = GameMgr.PcOwn.m_GlobalBuffMgr.GetNextGlobalBuffData(globalBuffStructureTID);
		if (nextGlobalBuffData == null)
		{
			return false;
		}

		// 업그레이드에 필요한 레벨 체크
		if (nextGlobalBuffData.LimitLevel > m_StructureLevel)
		{
			return false;
		}

		// 업그레이드 중인 건물이 있다면, 그것이 global buff 건물이라면 업그레이드 중 출력. temple은 즉시 건설
		JobInfo globalBuffJobInfo = null;
		// Only a job for this same TID blocks here. A job for another buff passes, and
		// UpgradeGlobalBuff handles it with the finish-with-cash prompt.
		if (GameMgr.PcOwn.GetStructureJobInfo(m_StructureID, out globalBuffJobInfo) && globalBuffJobInfo != null &&
			globalBuffJobInfo.m_StructureJob._Tid == globalBuffStructureTID && !globalBuffJobInfo.IsDone())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Switches between the list and detail views. All four toggled parts are hidden, then the ones
	/// the state needs are shown, and the view is refreshed. tid is only read in Select.
	/// </summary>
	private void RefreshTabState(UIState eState, uint tid = 0)
	{
		m_eState = eState;

		// Hiding first means no part from the previous state stays visible. Both states turn the
		// battle-stone total back on.
		m_TotalBattleStone.SetActive(false);
		m_UpgradeFrame.SetActive(false);
		m_SelectFrame.SetActive(false);
		m_BackButton.SetActive(false);
		
		switch (m_eState)
		{
			case UIState.Upgrade:
				m_TotalBattleStone.SetActive(true);
				m_UpgradeFrame.SetActive(true);
				RefreshUpgradeTab(m_CurrentTabType);
				break;
			case UIState.Select:
				m_TotalBattleStone.SetActive(true);
				m_SelectFrame.SetActive(true);
				m_BackButton.SetActive(true);
				RefreshSelectTab(tid);
				break;
		}
	}

	#region Buff value from skill table
	/// <summary>
	/// Returns the localized buff name for a type and kind pair. Resource buffs use one format
	/// filled with the resource or rune name, and battle buffs use a fixed key per kind. An unknown
	/// type or kind logs a warning and returns an empty string. It is public and static, and
	/// AppliedBuffSlot calls it too.
	/// </summary>
	public static string GetBuffNameFromTypeAndKind(GlobalBuffType globalBuffType, byte kind)
	{
		string buffName = string.Empty;
		if (globalBuffType == GlobalBuffType.ResourceProduction)
		{
			string resourceString = UIMgr.GetString("MSG_GB_PRODUCE_RESOURCE");
			switch ((GlobalBuffProduceKind)kind)
			{
				case GlobalBuffProduceKind.Gold:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_GOLD)"));
					break;
				case GlobalBuffProduceKind.Wood:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_WOOD)"));
					break;
				case GlobalBuffProduceKind.Stone:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_STONE)"));
					break;
				case GlobalBuffProduceKind.Rune:
					buffName = string.Format(resourceString, UIMgr.GetString("MSG_GB_PRODUCE_RUNE"));
					break;
				default:
					LogMgr.Warning("Invalid global buff produce kind : " + kind);
					break;
			}
		}
		else if (globalBuffType == GlobalBuffType.ResourceReward)
		{
			string rewardString = UIMgr.GetString("MSG_GB_REWARD_RESOURCE");
			switch ((GlobalBuffRewardKind)kind)
			{
				case GlobalBuffRewardKind.Gold:
					buffName = string.Format(rewardString, UIMgr.GetString("&(UI_MONEYNAME_GOLD)"));
					break;
				case GlobalBuffRewardKind.Wood:
					buffName = string.Format(rewardString, UIMgr.GetString("&(UI_MONEYNAME_WOOD)"));
					break;
				case GlobalBuffRewardKind.Stone:
					buffName = string.Format(rewardString, UIMgr.GetString("&(UI_MONEYNAME_STONE)"));
					break;
				case GlobalBuffRewardKind.Rune:
					buffName = string.Format(rewardString, UIMgr.GetString("MSG_GB_REWARD_RUNE"));
					break;
				default:
					LogMgr.Warning("Invalid global buff reward kind : " + kind);
					break;
			}
		}
		else if (globalBuffType == GlobalBuffType.Offence)
		{
			switch ((GlobalBuffOffenceKind)kind)
			{
				case GlobalBuffOffenceKind.Hp:
					buffName = UIMgr.GetString("MSG_GB_OFF_HP");
					break;
				case GlobalBuffOffenceKind.Damage:
					buffName = UIMgr.GetString("MSG_GB_OFF_DAMAGE");
					break;
				case GlobalBuffOffenceKind.SkillMana:
					buffName = UIMgr.GetString("MSG_GB_OFF_SKILLMANA");
					break;
				default:
					LogMgr.Warning("Invalid global buff offence kind : " + kind);
					break;
			}
		}
		else if (globalBuffType == GlobalBuffType.Defence)
		{
			switch ((GlobalBuffDeffenceKind)kind)
			{
				case GlobalBuffDeffenceKind.Hp:
					buffName = UIMgr.GetString("MSG_GB_DEF_HP");
					break;
				case GlobalBuffDeffenceKind.Damage:
					buffName = UIMgr.GetString("MSG_GB_DEF_DAMAGE");
					break;
				default:
					LogMgr.Warning("Invalid global buff defence kind : " + kind);
					break;
			}
		}
		else
		{
			LogMgr.Warning("Invalid global buff type : " + globalBuffType);
		}

		return buffName;
	}

	/// <summary>
	/// Builds the detail-view text from the "_DESC" keys. The current percent and the "(+N%)" gain
	/// text are passed through, with a money name in front for the Gold, Wood and Stone kinds. Any
	/// unmatched type or kind yields an empty string and a warning.
	/// </summary>
	private static string GetBuffDescFromTypeAndKind(GlobalBuffType type, byte kind, string percent, string nextLvPercent = "")
	{
		string buffName = string.Empty;
		if (type == GlobalBuffType.ResourceProduction)
		{
			string resourceString = UIMgr.GetString("MSG_GB_PRODUCE_RESOURCE_DESC");
			switch ((GlobalBuffProduceKind)kind)
			{
				case GlobalBuffProduceKind.Gold:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_GOLD)"), percent, nextLvPercent);
					break;
				case GlobalBuffProduceKind.Wood:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_WOOD)"), percent, nextLvPercent);
					break;
				case GlobalBuffProduceKind.Stone:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_STONE)"), percent, nextLvPercent);
					break;
				case GlobalBuffProduceKind.Rune:
					buffName = UIMgr.GetString("MSG_GB_PRODUCE_RUNE_DESC", percent, nextLvPercent);
					break;
				default:
					LogMgr.Warning("Invalid global buff produce kind : " + kind);
					break;
			}
		}
		else if (type == GlobalBuffType.ResourceReward)
		{
			string resourceString = UIMgr.GetString("MSG_GB_REWARD_RESOURCE_DESC");
			switch ((GlobalBuffRewardKind)kind)
			{
				case GlobalBuffRewardKind.Gold:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_GOLD)"), percent, nextLvPercent);
					break;
				case GlobalBuffRewardKind.Wood:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_WOOD)"), percent, nextLvPercent);
					break;
				case GlobalBuffRewardKind.Stone:
					buffName = string.Format(resourceString, UIMgr.GetString("&(UI_MONEYNAME_STONE)"), percent, nextLvPercent);
					break;
				case GlobalBuffRewardKind.Rune:
					buffName = UIMgr.GetString("MSG_GB_REWARD_RUNE_DESC", percent, nextLvPercent);
					break;
				default:
					LogMgr.Warning("Invalid global buff reward kind : " + kind);
					break;
			}
		}
		else if (type == GlobalBuffType.Offence)
		{
			switch ((GlobalBuffOffenceKind)kind)
			{
				case GlobalBuffOffenceKind.Hp:
					buffName = UIMgr.GetString("MSG_GB_OFF_HP_DESC", percent, nextLvPercent);
					break;
				case GlobalBuffOffenceKind.Damage:
					buffName = UIMgr.GetString("MSG_GB_OFF_DAMAGE_DESC", percent, nextLvPercent);
					break;
				case GlobalBuffOffenceKind.SkillMana:
					buffName = UIMgr.GetString("MSG_GB_OFF_SKILLMANA_DESC", percent, nextLvPercent);
					break;
				default:
					LogMgr.Warning("Invalid global buff offence kind : " + kind);
					break;
			}
		}
		else if (type == GlobalBuffType.Defence)
		{
			switch ((GlobalBuffDeffenceKind)kind)
			{
				case GlobalBuffDeffenceKind.Hp:
					buffName = UIMgr.GetString("MSG_GB_DEF_HP_DESC", percent, nextLvPercent);
					break;
				case GlobalBuffDeffenceKind.Damage:
					buffName = UIMgr.GetString("MSG_GB_DEF_DAMAGE_DESC", percent, nextLvPercent);
					break;
				default:
					LogMgr.Warning("Invalid global buff defence kind : " + kind);
					break;
			}
		}
		else
		{
			LogMgr.Warning("Invalid global buff type : " + type);
		}
		
		return buffName;
	}
	#endregion

	#region Coroutine
	/// <summary>
	/// Polls once per frame until the buff's stored level differs from prevLv, which happens once
	/// the player state reflects the cash upgrade. If the buff can still be upgraded, it reopens
	/// the detail view for the next level. Otherwise it falls back to the list.
	/// </summary>
	IEnumerator CoRefreshNewLvSkill(uint skillTID, ushort prevLv)
	{
		UIState refreshState = UIState.Select;
		// 해당 skill의 레벨이 오를 때 까지 대기.
		while (prevLv == GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GlobalBuff, skillTID))
		{
			yield return null;
		}

		// Example: after reaching the last level, the next data is null, so the list view is shown
		// instead of a detail view with no data.
		if (IsUpgradable(skillTID) == false)
			refreshState = UIState.Upgrade;

		m_ePreveState = UIState.Upgrade;
		RefreshTabState(refreshState, skillTID);
	}

	/// <summary>
	/// Waits each frame for the running job's buff level to leave prevLv, then calls
	/// UpgradeGlobalBuff again. On that call the blocking job should be gone, so the selected
	/// upgrade can go ahead or hit the next check.
	/// </summary>
	IEnumerator CoUpgradeClickUpgradeOK(uint skillTID, ushort prevLv)
	{
		// 해당 skill의 레벨이 오를 때 까지 대기.
		while (prevLv == GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GlobalBuff, skillTID))
		{
			yield return null;
		}
		// 다음 skill이 있는지 확인 후 확인
		UpgradeGlobalBuff();
	}

	/// <summary>
	/// Sets the build time to zero, then polls each frame, re-fetching the building into
	/// m_StructureGlobalBuff until the lookup succeeds and IsUpgrading is false. After that it
	/// calls UpgradeGlobalBuff again, so the later checks run against the refreshed building.
	/// </summary>
	IEnumerator CoUpgradeClickConstructOK()
	{
		// 즉시 건설
		m_StructureGlobalBuff.SetBuildTime(0);
		// 현재 건설 중인 업그레이드가 없을 때 까지 대기
		while (GameMgr.PcOwn.GetStructure(m_StructureID, out m_StructureGlobalBuff) == false ||
			m_StructureGlobalBuff.IsUpgrading() == true)
		{
			yield return null;
		}

		UpgradeGlobalBuff();
	}
	#endregion

	/// <param name="uTID"></param>
	/// <returns>global buff slot game object pointer. null인 경우 표시되지 않음.</returns>
	public GameObject GetGlobalBuffSlotByTID(uint uTID)
	{
		// Linear search over the rows in the pool's grid, matching the TID each BuffSlot stored in
		// m_Data. It returns that row's upgrade frame, or null when no row for the TID is in the
		// current grid, for example on another tab.
		for (int i = 0; i < m_GridPoolBuffSlot.GridCount; ++i)
		{
			BuffSlot buffSlot = m_GridPoolBuffSlot.GetFrameByIndex(i);

			if (buffSlot.m_Data.m_UInt32 == uTID)
			{
				return buffSlot.m_UpgradeFrame;
			}
		}

		return null;
	}
}
