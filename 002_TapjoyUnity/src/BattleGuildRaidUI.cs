/*
 * Runs the guild raid map screen. On Open it takes the map atlas from an optional asset bundle,
 * clears the cached field info, asks the server for it and polls in a coroutine until it arrives,
 * then fills the labels, the army panel and the base slots. Each base, the HQ or a camp, is a
 * RaidBase wrapper over a prefab subtree; camp wrappers are pooled and reparented under the slot
 * transforms of the layout that matches the camp count. Later per-base server updates come through
 * RefreshRaidFieldInfo(uint), which redraws one slot and can fill the road to a destroyed base
 * over about a second. The two sub-windows share open and close logic, and ActiveSubWindow closes
 * the other before opening one. On an entry where every base is still Normal, an intro reveals
 * bases, roads, info and controls in turn and blocks base selection until it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BattleGuildRaidUI : WrapUIBase
{
	#region UIObject

	/// <summary>
	/// Root of the screen; "RaidObject", "RaidStageWindow" and "HelpWindow" are looked up under it,
	/// so those children must exist before Awake runs.
	/// </summary>
	[SerializeField] Transform m_ScreenArea;
	[SerializeField] UISprite m_WorldMapImage;
	[SerializeField] Transform m_BG;
	[SerializeField] Transform m_ControlRoot;

	#region RaidObject

	/// <summary>
	/// Number of layout roots, Raid01 to Raid05; layout n (1-based) holds exactly n camp slots.
	/// </summary>
	private const int MAX_CAMP_COUNT = 5;
	Transform[] m_RaidPosRoots = new Transform[MAX_CAMP_COUNT];
	/// <summary>
	/// These three maps are keyed by camp level, which equals the camp count. Each list holds that
	/// layout's slots or road sprites in slot order, so a table Slot value s maps to index s-1; key
	/// 3 holds Slot01 to Slot03 of Raid03.
	/// </summary>
	Dictionary<int, List<Transform>> m_RaidCampSlot = new Dictionary<int, List<Transform>>();
	Dictionary<int, List<UISprite>> m_RaidRoadOn = new Dictionary<int, List<UISprite>>();
	Dictionary<int, List<UISprite>> m_RaidRoadOff = new Dictionary<int, List<UISprite>>();

	private GameObject m_CampBase;
	/// <summary>
	/// Camp wrappers created on demand, indexed by slot-1 and reused across refreshes by
	/// reparenting rather than rebuilding.
	/// </summary>
	private List<RaidBase> m_PoolRaidCampSlotList = new List<RaidBase>();

	/// <summary>
	/// The HQ wrapper is built once over the fixed Position/HQ node and never pooled.
	/// </summary>
	private RaidBase m_HQInfo;

	private Transform m_PoolRaidCampSlot;
	/// <summary>
	/// Wrappers for the current field in field-info base order; rebuilt by SetRaidSlot and searched
	/// by TID in RefreshRaidSlot.
	/// </summary>
	private List<RaidBase> m_ActivatedRaidSlot;

	/// <summary>
	/// Decides whether the intro plays when field data next arrives; set back to true only when the
	/// raid is seen to have ended.
	/// </summary>
	private bool m_PlayFirstEffect = true;
	/// <summary>
	/// Blocks Callback_SelectObject while the intro is running; cleared at the end of
	/// PlayFirstEffect.
	/// </summary>
	private bool m_IsPlayingFirstEffect = true;

	/// <summary>
	/// Must run before SetRaidSlot, which indexes the maps filled here. The pool subtree is hidden,
	/// so the Camp template and any idle instances stay invisible, and every layout root starts
	/// inactive. The loop is triangular: camp index c gets c+1 slots, 15 in all.
	/// </summary>
	private void InitRaidObject()
	{
		Transform raidRoot = m_ScreenArea.Find("RaidObject");
		m_PoolRaidCampSlot = raidRoot.Find("Pool");
		m_CampBase = m_PoolRaidCampSlot.Find("Camp").gameObject;
		m_PoolRaidCampSlot.gameObject.SetActive(false);

		m_HQInfo = new RaidBase(raidRoot.Find("Position/HQ"));

		for (int camp = 0; camp < MAX_CAMP_COUNT; camp++)
		{
			// ToString("0#") pads to two digits, so camp index 2 resolves "Position/Raid03".
			m_RaidPosRoots[camp] = raidRoot.Find(string.Format("Position/Raid{0}", (camp + 1).ToString("0#")));
			m_RaidPosRoots[camp].gameObject.SetActive(false);

			for (int slot = 0; slot <= camp; slot++)
			{
				string slotName = string.Format("Slot{0}", (slot + 1).ToString("0#"));
				Transform slotRoot = m_RaidPosRoots[camp].Find(slotName);

				UISprite road = slotRoot.Find("RoadOn").GetComponent<UISprite>();
				UISprite roadOff = slotRoot.Find("RoadOff").GetComponent<UISprite>();

				int camplevel = camp + 1;
				// The camp level is fixed for one outer pass, so the first slot creates the three
				// lists and later slots append to them.
				if (m_RaidCampSlot.ContainsKey(camplevel))
				{
					m_RaidCampSlot[camplevel].Add(slotRoot);
					m_RaidRoadOn[camplevel].Add(road);
					m_RaidRoadOff[camplevel].Add(roadOff);
				}
				else
				{
					List<Transform> slots = new List<Transform>();
					List<UISprite> roadOns = new List<UISprite>();
					List<UISprite> roadOffs = new List<UISprite>();
					slots.Add(slotRoot);
					roadOns.Add(road);
					roadOffs.Add(roadOff);

					m_RaidCampSlot.Add(camplevel, slots);
					m_RaidRoadOn.Add(camplevel, roadOns);
					m_RaidRoadOff.Add(camplevel, roadOffs);
				}
			}
		}
	}

	/// <summary>
	/// Wraps the visuals of one base. Both the HQ node and the Camp prefab must provide BaseImg,
	/// Info/Point, Info/Name, Info/Level and the Status children; only Highlight/Door is optional.
	/// </summary>
	private class RaidBase
	{
		private const string HQSpriteName = "GuildRaid_HQ{0}";
		
		private enum RoadType
		{
			On, Off, Max,
		}

		private Transform m_Root;
		private UISprite m_BaseImg;
		private UI_Data m_Data;

		private Transform m_InfoRoot;
		private UILabel m_RemainPoint;
		private UILabel m_Name;
		private UILabel m_Level;

		private Transform m_StatusRoot;
		private GameObject m_Normal;
		private UISprite m_NormalImg;
		private GameObject m_Highlight;
		private UISprite m_DoorImg;
		private GameObject m_Cleared;
		private GameObject m_UnderAttack;
		private UILabel m_Attacker;

		/// <summary>
		/// Road sprites indexed by RoadType; they stay null for the HQ, which turns both road
		/// methods into no-ops.
		/// </summary>
		private UISprite[] m_Road = new UISprite[(int)RoadType.Max];
		public GuildRaidBase m_BaseInfo;

		/// <summary>
		/// SetState(Normal) runs on every refresh, so this flag makes the highlight tween start
		/// only once per wrapper.
		/// </summary>
		private bool m_HighlightAni;

		public RaidBase(Transform root, Transform parent = null)
		{
			m_Root = root;
			// Reparenting happens before the child lookups, which use paths relative to m_Root, so
			// the order does not affect them.
			SetParent(parent);

			m_BaseImg = m_Root.Find("BaseImg").GetComponent<UISprite>();
			m_Data = m_Root.GetComponent<UI_Data>();

			m_InfoRoot = m_Root.Find("Info");
			m_RemainPoint = m_InfoRoot.Find("Point").GetComponent<UILabel>();
			m_Name = m_InfoRoot.Find("Name").GetComponent<UILabel>();
			m_Level = m_InfoRoot.Find("Level").GetComponent<UILabel>();

			m_StatusRoot = m_Root.Find("Status");
			m_Normal = m_StatusRoot.Find("Normal").gameObject;
			m_NormalImg = m_Normal.GetComponent<UISprite>();
			m_Highlight = m_StatusRoot.Find("Highlight").gameObject;
			Transform door = m_StatusRoot.transform.Find("Highlight/Door");
			if (door)
				m_DoorImg = door.GetComponent<UISprite>();
			m_Cleared = m_StatusRoot.Find("Cleared").gameObject;
			m_UnderAttack = m_StatusRoot.Find("UnderAttack").gameObject;
			m_Attacker = m_StatusRoot.Find("UnderAttack/Label").GetComponent<UILabel>();
		}

		public uint TID
		{
			get
			{
				// The id is stored on a UI_Data component of the node itself; with no such
				// component the getter returns 0.
				return (null == m_Data) ? 0 : m_Data.m_UInt32;
			}

			private set
			{
				// The setter also resolves Table, so Table matches the TID only when the TID is
				// set through here, as Init does.
				Table = GameMgr.TableGuildRaidBase.Get(value);
				m_Data.m_UInt32 = value;
			}
		}

		public TableGuildRaidBaseData Table { get; private set; }

		public bool IsHQ
		{
			get
			{
				// Both type checks report false before Init, while Table is still null.
				return null == Table ? false : Table.Type == (sbyte)GuildRaidBaseType.HQ;
			}
		}

		public bool IsCamp
		{
			get
			{
				return null == Table ? false : Table.Type == (sbyte)GuildRaidBaseType.Camp;
			}
		}

		public int ShowingRoadIdx
		{
			get
			{
				// A destroyed base shows its On road, the lit path to it; any other state shows
				// Off. HidingRoadIdx is always the other of the pair.
				return IsDestroyed ? (int)RoadType.On : (int)RoadType.Off;
			}
		}

		public int HidingRoadIdx
		{
			get
			{
				return IsDestroyed ? (int)RoadType.Off : (int)RoadType.On;
			}
		}

		/// <summary>
		/// These read the server record, so they are valid only after Init has set m_BaseInfo.
		/// </summary>
		public bool IsNormal { get { return m_BaseInfo._State == (byte)GuildRaidBaseState.Normal; } }
		public bool IsUnderAttack { get { return m_BaseInfo._State == (byte)GuildRaidBaseState.UnderAttack; } }
		public bool IsDestroyed { get { return m_BaseInfo._State == (byte)GuildRaidBaseState.Destroyed; } }

		public void SetParent(Transform parent)
		{
			// A null parent leaves the node where it is; otherwise it moves under the slot anchor
			// with a zeroed local position.
			if (null != parent)
			{
				m_Root.parent = parent;
				m_Root.localPosition = Vector3.zero;
			}
		}

		public void SetRoad(UISprite roadOn, UISprite roadOff)
		{
			m_Road[(int)RoadType.On] = roadOn;
			m_Road[(int)RoadType.Off] = roadOff;
		}

		/// <summary>
		/// Binds the server record and resolves the table row through the TID setter. The HQ passes
		/// no roads. If the screen is not found under its registered name, the method returns
		/// before sprites and labels are set.
		/// </summary>
		public void Init(GuildRaidBase baseInfo, UISprite roadOn = null, UISprite roadOff = null)
		{
			m_BaseInfo = baseInfo;
			TID = m_BaseInfo._Tid;

			TableObjectData bossData = GameMgr.TableObject.Get(Table.BossTID);

			SetRoad(roadOn, roadOff);

			BattleGuildRaidUI guildRaid = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
			if (!guildRaid)
				return;

			switch ((GuildRaidBaseType)Table.Type)
			{
				case GuildRaidBaseType.HQ:
				{
					// HQ sprites come from the bundle atlas through SetIcon, with the suffix
					// spliced into the constant name ("GuildRaid_HQ01"); camps use the shared icon
					// manager instead.
					guildRaid.SetIcon(m_NormalImg, string.Format(HQSpriteName, "_Door"));
					guildRaid.SetIcon(m_BaseImg, string.Format(HQSpriteName, "01"));
					if (m_DoorImg)
						guildRaid.SetIcon(m_DoorImg, string.Format(HQSpriteName, "_Door"));
				} break;

				case GuildRaidBaseType.Camp:
				{
					// Camp nodes are renamed "Camp_" plus their TID, since pooled instances are
					// reused for different bases.
					m_Root.name = string.Format("Camp_{0}", TID);

					GameMgr.Icon.SetIcon(m_BaseImg, IconMgr.Type.Structure, Table.Icon);
				} break;
			}

			m_Name.text = UIMgr.GetString(Table.Name);
			// The difficulty enum member's name, upper-cased, is spliced into the localization
			// key.
			m_Level.text = UIMgr.GetString(string.Format("&(UI_GUILDRAID_LEVEL_{0})", ((GuildRaidDifficulty)Table.Difficulty).ToString().ToUpper()));
		}

		public void SetRemainPoint(ushort remainPoint)
		{
			m_RemainPoint.text = remainPoint.ToString();
		}

		/// <summary>
		/// Every case sets all status objects, so the result does not depend on the previous state.
		/// In Normal, the HQ shows its closed door until every camp is cleared and then shows the
		/// highlight; camps always show the highlight.
		/// </summary>
		public void SetState(GuildRaidBaseState state)
		{
			switch (state)
			{
				case GuildRaidBaseState.Normal:
				{
					UtilGameObject.SetActive(m_BaseImg.gameObject, true);
					UtilGameObject.SetActive(m_Normal, IsHQ && !GameMgr.Guild.GuildRaidCampAllClear);
					UtilGameObject.SetActive(m_Highlight, !IsHQ || GameMgr.Guild.GuildRaidCampAllClear);
					if (!m_HighlightAni)
					{
						UIMgr.PlayTweenAnimation(m_Highlight, true);
						m_HighlightAni = true;
					}
					UtilGameObject.SetActive(m_Cleared, false);
					UtilGameObject.SetActive(m_UnderAttack, false);
				} break;

				case GuildRaidBaseState.UnderAttack:
				{
					UtilGameObject.SetActive(m_Normal, false);
					UtilGameObject.SetActive(m_BaseImg.gameObject, true);
					UtilGameObject.SetActive(m_Highlight, false);
					UtilGameObject.SetActive(m_Cleared, false);
					UtilGameObject.SetActive(m_UnderAttack, true);
					UIMgr.PlayTweenAnimation(m_UnderAttack, true);

					// The attacker's name comes from the bound server record, not from the state
					// argument.
					m_Attacker.text = m_BaseInfo._AtkPcNm;
				} break;

				case GuildRaidBaseState.Destroyed:
				{
					UtilGameObject.SetActive(m_Normal, false);
					UtilGameObject.SetActive(m_BaseImg.gameObject, false);
					UtilGameObject.SetActive(m_Highlight, false);
					UtilGameObject.SetActive(m_Cleared, true);
					UtilGameObject.SetActive(m_UnderAttack, false);
				} break;
			}
		}

		/// <summary>
		/// Toggles the whole base node; the tween plays only when it is being shown.
		/// </summary>
		public void SetShowBase(bool bShow, bool bPlayAnimation = false)
		{
			UtilGameObject.SetActive(m_Root.gameObject, bShow);
			if (bShow && bPlayAnimation)
				UIMgr.PlayTweenAnimation(m_Root.gameObject, true);
		}

		public void SetShowInfo(bool bShow, bool bPlayAnimation = false)
		{
			UtilGameObject.SetActive(m_StatusRoot.gameObject, bShow);
			UtilGameObject.SetActive(m_InfoRoot.gameObject, bShow);
			// Visibility applies to every base, but the HQ never tweens its info or status.
			if (!IsHQ && bShow && bPlayAnimation)
			{
				UIMgr.PlayTweenAnimation(m_StatusRoot.gameObject, true);
				UIMgr.PlayTweenAnimation(m_InfoRoot.gameObject, true);
			}
		}

		/// <summary>
		/// Only the road matching the current state can be shown; the other is always hidden, so
		/// bShow false hides both.
		/// </summary>
		public void SetShowRoad(bool bShow, bool bPlayAnimation = false)
		{
			if (null == m_Road[(int)RoadType.On])
				return;

			UtilGameObject.SetActive(m_Road[ShowingRoadIdx].gameObject, bShow);
			UtilGameObject.SetActive(m_Road[HidingRoadIdx].gameObject, false);
			if (bShow && bPlayAnimation)
				UIMgr.PlayTweenAnimation(m_Road[ShowingRoadIdx].gameObject, true);
		}

		/// <summary>
		/// Only the On sprite is filled; the value is clamped, so an overshoot of 1.02 becomes 1.
		/// </summary>
		public void SetRoadFill(float fillAmount)
		{
			if (null == m_Road[(int)RoadType.On])
				return;

			fillAmount = Mathf.Clamp(fillAmount, 0.0f, 1.0f);
			m_Road[(int)RoadType.On].fillAmount = fillAmount;
		}
	}

	/// <summary>
	/// Grows the pool until index idx exists, instantiating the Camp template under the pool node.
	/// Every instance made in one call is reparented to the same parent; a lower index moves to its
	/// own slot when it is requested. With an empty pool and idx 3, four instances are created.
	/// </summary>
	private RaidBase GetSlotInstance(int idx, Transform parent)
	{
		while (m_PoolRaidCampSlotList.Count <= idx)
		{
			GameObject obj = NGUITools.AddChild(m_PoolRaidCampSlot.gameObject, m_CampBase);
			RaidBase newSlot = new RaidBase(obj.transform, parent);
			m_PoolRaidCampSlotList.Add(newSlot);
		}

		m_PoolRaidCampSlotList[idx].SetParent(parent);

		return m_PoolRaidCampSlotList[idx];
	}

	#endregion	// RaidObject

	#region Controll

	[SerializeField] UnityEngine.GameObject m_TrainBtn;
	[SerializeField] UnityEngine.GameObject m_TrainBoostBtn;
	[SerializeField] UISprite m_TrainBoostIcon;
	[SerializeField] UILabel m_TrainBoostCost;

	#endregion	// Controll

	#region DispArmy

	[SerializeField] UnityEngine.GameObject m_HeroUnit;
	[SerializeField] UnityEngine.GameObject m_NoHero;
	[SerializeField] UISprite m_HeroIcon;
	/// <summary>
	/// Seven unit slots; RefreshArmyInfo fills them from the front and hides the rest.
	/// </summary>
	[SerializeField] UnityEngine.GameObject[] m_Units = new GameObject[7];
	[SerializeField] UISprite[] m_UnitIcon = new UISprite[7];
	[SerializeField] UILabel[] m_UnitCount = new UILabel[7];
	[SerializeField] UnityEngine.GameObject m_ImpossibleBattle;

	#endregion	// DispArmy

	#region Label

	[SerializeField] Transform m_LabelRoot;
	[SerializeField] UILabel m_CurrentRaid;
	[SerializeField] UILabel m_RemainChance;
	[SerializeField] UILabel m_GuildAttackCount;
	[SerializeField] UILabel m_GuideText;
	[SerializeField] UILabel m_RemainTime;
	[SerializeField] UILabel m_Contribution;

	#endregion	// Label

	#region Background

	[SerializeField] Transform m_EffectRoot;
	[SerializeField] GameObject m_FirstEffect;

	#endregion Background

	#endregion	// UIObject

	#region UI Callback

	public override void Callback_Back()
	{
		base.Callback_Back();
	}

	public void Callback_Close()
	{
		Close();
	}
	
	/// <summary>
	/// Closes both sub-windows without going through ActiveSubWindow, so OpenedSubWindowType keeps
	/// its last value.
	/// </summary>
	public void Callback_ClosePopup()
	{
		for (int i = 0; i < (int)SubWindowType.Max; i++)
		{
			m_SubWindows[i].Close();
		}
	}

	/// <summary>
	/// Ignored unless the raid is in the Raiding state and the intro has finished. The TID is
	/// matched against the field-info bases, and only a Normal base leads anywhere; a tap on a base
	/// under attack or destroyed does nothing.
	/// </summary>
	public void Callback_SelectObject(uint tid)
	{
		// 레이드 중이 아닐 때
		if (GameMgr.Guild.CurGuildRaidState != GuildRaidState.Raiding)
			return;

		if (m_IsPlayingFirstEffect)
			return;

		bool isCamp = false;

		GuildRaidBase target = null;
		// 해당 TID를 가지고 있냐 없냐
		for (int i = 0; i < GameMgr.Guild.GuildRaidFieldInfo._Base.Length; i++)
		{
			if (tid != GameMgr.Guild.GuildRaidFieldInfo._Base[i]._Tid)
				continue;

			TableGuildRaidBaseData baseTable = GameMgr.TableGuildRaidBase.Get(GameMgr.Guild.GuildRaidFieldInfo._Base[i]._Tid);

			target = GameMgr.Guild.GuildRaidFieldInfo._Base[i];
			isCamp = (baseTable.Type == (sbyte)GuildRaidBaseType.Camp);
			break;
		}

		if (target == null)
			return;

		switch ((GuildRaidBaseState)target._State)
		{
			case GuildRaidBaseState.Normal:
			{
				// The HQ in Normal state is refused until all camps are cleared (its door stays
				// locked).
				if (!isCamp && !GameMgr.Guild.GuildRaidCampAllClear)
				{
					// 칠 수 없다고 메시지박스 띄울거야~~
					MessageBox.Param param = new MessageBox.Param("&(UI_BATTLE_TITLE_TYPE9)", "&(UI_GUILDRAID_NEEDCLEAR)", null);
					GameMgr.Message.MessageBoxUI(param);
					break;
				}

				OpenRaidStagePopup(target);
			}
			break;

			case GuildRaidBaseState.UnderAttack:
			break;

			case GuildRaidBaseState.Destroyed:
			break;
		}
	}

	#endregion	/// UI Callback

	#region SubWindowBase

	/// <summary>
	/// Shared behaviour of a sub-window. Open runs the virtual Init and fades in only if Init
	/// returns true, and it closes the wait indicator whether or not Init succeeds. Close fades
	/// out, and IsOpen reads activeInHierarchy.
	/// </summary>
	private class SubWindowBase
	{
		protected Transform m_Root;
		/// <summary>
		/// Number of Open arguments a subclass expects; only RaidStagePopup sets and checks it.
		/// </summary>
		protected int m_InitParamCount;

		public SubWindowBase(Transform root)
		{
			m_Root = root;
		}

		public virtual bool IsOpen()
		{
			return m_Root.gameObject.activeInHierarchy;
		}

		protected virtual bool Init(params object[] _param)
		{
			GameMgr.UI.CloseWaitIndicator();
			return true;
		}

		public virtual void Open(params object[] _param)
		{
			if (Init(_param))
			{
				BattleGuildRaidUI guildRaid = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
				if (guildRaid != null)
					guildRaid.StartTweenAlpha(m_Root.gameObject, true);
			}
			GameMgr.UI.CloseWaitIndicator();
		}

		public virtual void Close()
		{
			BattleGuildRaidUI guildRaid = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
			if (guildRaid != null)
				guildRaid.StartTweenAlpha(m_Root.gameObject, false);
		}
	}

	#endregion	/// SubWindowBase

	#region RaidStagePopup

	/// <summary>
	/// Popup for a single base. Init stores the TID that the Scout, Attack and memo callbacks use
	/// and asks the server for that base's memo; RefreshMemo later copies the memo from the guild
	/// manager into the input, author and memo labels.
	/// </summary>
	private class RaidStagePopup : SubWindowBase
	{
		public UILabel m_Title;
		public UIInput m_Input;
		public UILabel m_Memo;
		public UILabel m_Author;
		public UIGrid m_Grid;
		public UnityEngine.GameObject m_ScoutBtn;
		public UnityEngine.GameObject m_AttackBtn;

		public RaidStagePopup(Transform root)
			: base(root)
		{
			Transform popup = root.Find("RaidStagePopup");
			m_Title = popup.Find("Title").GetComponent<UILabel>();
			m_Input = popup.Find("Content/MemoInput").GetComponent<UIInput>();
			m_Memo = popup.Find("Content/MemoInputLabel").GetComponent<UILabel>();
			m_Author = popup.Find("Content/LastAuthor").GetComponent<UILabel>();
			m_Grid = popup.Find("Content/BtnGrid").GetComponent<UIGrid>();
			m_ScoutBtn = popup.Find("Content/BtnGrid/BtnScout").gameObject;
			m_AttackBtn = popup.Find("Content/BtnGrid/BtnAttack").gameObject;

			m_InitParamCount = 1;
			// Memo input is limited to 100 characters.
			m_Input.characterLimit = 100;
		}

		public uint TID
		{
			get;
			private set;
		}

		protected override bool Init(params object[] _param)
		{
			// Anything but exactly one GuildRaidBase argument makes Init fail, so the popup is not
			// faded in.
			if (_param.Length != m_InitParamCount)
				return false;

			if(!(_param[0] is GuildRaidBase))
				return false;

			GuildRaidBase data = _param[0] as GuildRaidBase;
			TID = data._Tid;
			TableGuildRaidBaseData table = GameMgr.TableGuildRaidBase.Get(TID);
			m_Title.text = UIMgr.GetString(table.Name);
			GameMgr.Network.SendGuildRaidMemoInfo(ServerType.GameServer, TID);

			// The Attack button is shown only while the player has personal attacks left;
			// Reposition re-lays the grid so the visible buttons close up.
			UtilGameObject.SetActive(m_AttackBtn, (GameMgr.Guild.GuildRaidFieldInfo._RemainAttackCnt > 0));
			m_Grid.Reposition();

			return base.Init(_param);
		}

		public void RefreshMemo()
		{
			GameMgr.Guild.GetMemo(TID, m_Input, m_Author, m_Memo);
		}
	}

	public void Callback_RSP_ChangeMemo()
	{

	}
	public void Callback_RSP_SubmitMemoByBtn(UIInput input)
	{
		input.Submit();
	}
	public void Callback_RSP_SubmitMemo(UIInput input)
	{
		// Text still equal to the placeholder is not sent. The wait indicator opened here is not
		// closed in this method.
		if (input.defaultText.Equals(input.value))
			return;

		GameMgr.Guild.SetMemo(m_RaidStagePopup.TID, input.value);
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
	}
	public void Callback_RSP_Scout()
	{
		// A TID of 0 means the popup has never been set up with a base.
		if (m_RaidStagePopup.TID == 0)
			return;

		// 콜백 플래그값 세팅
		UtilGameUI.AddBattleStartEndEvent();
		GameMgr.ProcGame.SendBattleScouting(BattleType.GUILD_RAID, m_RaidStagePopup.TID);

		m_RaidStagePopup.Close();
	}

	/// <summary>
	/// Attack first asks for confirmation. The OK button runs MsgCB_AttackClickOK, which reads the
	/// popup's TID again; the second button has no callback.
	/// </summary>
	public void Callback_RSP_Attack()
	{
		if (m_RaidStagePopup.TID == 0)
			return;

		m_RaidStagePopup.Close();
		MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_ATTACKCHECK", "&(UI_GUILDRAID_ATTACKCHECK)", null);
		param += new MessageBox.ButtonInfo(MsgCB_AttackClickOK, string.Empty);
		param += new MessageBox.ButtonInfo(null, string.Empty);
		GameMgr.Message.MessageBoxUI(param);
	}

	public void MsgCB_AttackClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// 콜백 플래그값 세팅
		UtilGameUI.AddBattleStartEndEvent();
		GameMgr.ProcGame.SendBattleReady(BattleType.GUILD_RAID, m_RaidStagePopup.TID);
	}

	public uint RaidStagePopupTID
	{
		get
		{
			return m_RaidStagePopup.TID;
		}
	}


	#endregion	/// RaidStagePopup

	#region HelpPopup

	/// <summary>
	/// HelpTabMax sets the tab count; tabs are TabBtn1 to TabBtn4 and descriptions DescFrame1 to
	/// DescFrame4.
	/// </summary>
	private enum Property
	{
		HelpTabMax = 4,
	}

	private class HelpPopup : SubWindowBase
	{
		private UILabel m_Title;
		private bool m_bInitHelpWindow = false;
		private UIToggle[] m_HelpToggle = new UIToggle[(int)Property.HelpTabMax];

		public HelpPopup(Transform root)
			: base(root)
		{
			Transform titleTran = root.Find("WindowBG/TitleFrame");
			m_Title = titleTran.Find("Label").GetComponent<UILabel>();

			Transform tabFrameTran = root.Find("WindowBG/TabFrame");
			for (int i = 0; i < (int)Property.HelpTabMax; i++)
			{
				m_HelpToggle[i] = tabFrameTran.Find(string.Format("TabBtn{0}", i + 1)).GetComponent<UIToggle>();
			}
		}

		protected override bool Init(params object[] _param)
		{
			m_Title.text = UIMgr.GetString("MSG_BOX_TITLE_GUILDRAID");

			return base.Init(_param);
		}

		public override void Open(params object[] _param)
		{
			base.Open(_param);

			// Label dragging is set up once, on the first open, after the base Open has run.
			if (!m_bInitHelpWindow)
			{
				for (int i = 0; i < (int)Property.HelpTabMax; i++)
				{
					UIScrollView scrollView = m_Root.Find("WindowBG/" + string.Format("DescFrame{0}", i + 1) + "/ScrollView").GetComponent<UIScrollView>();
					if (scrollView != null)
					{
						UIMgr.SetLabelDrag(scrollView, scrollView.transform.Find("DescLabel").GetComponent<UILabel>());
					}
				}
				m_bInitHelpWindow = true;
			}
		}
	}

	/// <summary>
	/// All three training and history buttons do nothing while a tutorial is playing.
	/// </summary>
	public void Callback_ClickTrainBtn()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;
		GameMgr.PcOwn.TrainAll();
	}
	
	public void Callback_ClickTrainBoostBtn()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;
		GameMgr.PcOwn.TrainByCash();
	}
	
	public void Callback_ClickHistory()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;
		// Requests the battle history for the current raid key and shows the wait indicator while
		// the reply is pending.
		GameMgr.Network.SendGuildRaidBattleHistory(ServerType.GameServer, GameMgr.Guild.GuildRaidFieldInfo._RaidKey);
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
	}

	public void Callback_ClickHelpBtn()
	{
		OpenHelpWindow();
	}

	#endregion	/// HelpPopup

	#region Event Method

	private enum SubWindowType
	{
		RaidStagePopup,
		HelpPopup,
		Max,
	}

	private RaidStagePopup m_RaidStagePopup;
	private HelpPopup m_HelpPopup;
	/// <summary>
	/// Indexed by SubWindowType; Max is used as "no window open".
	/// </summary>
	private SubWindowBase[] m_SubWindows = new SubWindowBase[(int)SubWindowType.Max];

	private SubWindowType OpenedSubWindowType { get; set; }

	/// <summary>
	/// Builds both sub-windows and sends each a Close, so they start hidden.
	/// </summary>
	private void InitSubWindow()
	{
		m_SubWindows[(int)SubWindowType.RaidStagePopup] = m_RaidStagePopup = new RaidStagePopup(m_ScreenArea.Find("RaidStageWindow"));
		m_SubWindows[(int)SubWindowType.HelpPopup] = m_HelpPopup = new HelpPopup(m_ScreenArea.Find("HelpWindow"));

		for (int i = 0; i < (int)SubWindowType.Max; i++)
		{
			m_SubWindows[i].Close();
		}
	}

	public void RefreshMemo()
	{
		m_RaidStagePopup.RefreshMemo();
	}

	public void OpenRaidStagePopup(params object[] param)
	{
		ActiveSubWindow(SubWindowType.RaidStagePopup, true, param);
	}

	public void OpenHelpWindow()
	{
		ActiveSubWindow(SubWindowType.HelpPopup, true);
	}

	/// <summary>
	/// Opening closes any other open window first and records the type; the inactive branch closes
	/// the recorded window and resets it to Max.
	/// </summary>
	void ActiveSubWindow(SubWindowType subWindowType, bool active, params object[] param)
	{
		if (active)
		{
			for (int i = 0; i < (int)SubWindowType.Max; i++)
			{
				if (i != (int)subWindowType && m_SubWindows[i].IsOpen())
				{
					m_SubWindows[i].Close();
				}
			}
			OpenedSubWindowType = subWindowType;
			m_SubWindows[(int)OpenedSubWindowType].Open(param);
		}
		else
		{
			m_SubWindows[(int)OpenedSubWindowType].Close();
			OpenedSubWindowType = SubWindowType.Max;
		}
	}

	/// <summary>
	/// Init registers the screen name before the icon and object setup. The effect root is forced
	/// active while the line effect itself starts hidden. InitRaidObject and InitSubWindow need the
	/// children of m_ScreenArea.
	/// </summary>
	void Awake()
	{
		Init("UIBattleGuildRaid");

		GameMgr.Icon.SetIcon(m_TrainBoostIcon, IconResourceKind.GemPC);

		UtilGameObject.SetActive(m_ImpossibleBattle, false);

		if(!m_EffectRoot.gameObject.activeSelf)
			m_EffectRoot.gameObject.SetActive(true);
		if(m_FirstEffect.activeSelf)
			m_FirstEffect.SetActive(false);
		UtilGameObject.SetActive(m_FirstEffect, false);

		InitRaidObject();
		InitSubWindow();
	}

	public override void InitData()
	{
		base.InitData();

		SetFullscreenUI(true);
	}

	void OnDestroy()
	{
		Unload();
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
	}

	/// <summary>
	/// Fails when the guild raid content switch is off. A single argument must be an AssetBundle,
	/// and the atlas is taken from its "GuildRaidUI1" prefab; with no arguments the atlas from the
	/// previous open is kept. The base Open is called without arguments, then the map sprite is set
	/// and the field request starts.
	/// </summary>
	public override bool Open(params object[] param)
	{
		if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.GuildLaid))
		{
			return false;
		}
		if (param.Length == 1)
		{
			// bundle
			AssetBundle bundle = param[0] as AssetBundle;
			if(bundle == null)
				return false;
			GameObject uiPrefab = bundle.LoadAsset<UnityEngine.GameObject>("GuildRaidUI1"); 
			m_UIAtlas = uiPrefab.GetComponent<UIAtlas>();
		}

		if (!base.Open())
			return false;

		m_WorldMapImage.atlas = m_UIAtlas;
		m_WorldMapImage.spriteName = "GuildRaidMap";

		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
		StartCoroutine(WaitForRecvPacket());

		return true;
	}

	/// <summary>
	/// The alpha tween is turned off only for this close and turned back on whether base.Close
	/// fails or succeeds. A successful close leaves guild raid mode on the main UI, sends the chat
	/// UI back and releases the atlas.
	/// </summary>
	public override bool Close()
	{
		m_UseAlphaTween = false;

		if (!base.Close())
		{
			m_UseAlphaTween = true;
			return false;
		}

		if (GameMgr.ProcGame)
		{
			if (GameMgr.ProcGame.m_MainUI)
				GameMgr.ProcGame.m_MainUI.SetGuildRaidMode(false);

			if (GameMgr.ProcGame.m_ChatUI)
				GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
		}

		Unload();

		m_UseAlphaTween = true;

		return true;
	}

	#endregion	/// Event Method

	#region Refresh

	/// <summary>
	/// Entry point for one base's update: labels first, then that base's slot, then the guide text.
	/// </summary>
	public void RefreshRaidFieldInfo(uint baseTID)
	{
		RefreshRaidFieldInfo();
		RefreshRaidSlot(baseTID);
		RefreshGuideMsg();
	}

	public void RefreshRaidFieldInfo()
	{
		// An ended raid re-arms both intro flags, so the next entry plays the intro, and closes
		// the screen.
		if (GameMgr.Guild.CurGuildRaidState == GuildRaidState.End)
		{
			m_IsPlayingFirstEffect = m_PlayFirstEffect = true;
			Close();
			return;
		}

		TableGuildRaidData table = GameMgr.TableGuildRaid.Get(GameMgr.Guild.GuildRaidFieldInfo._Tid);
		string step = "MSG_BATTLE_GUILDRAID_STEP_RAIDING";

		// Running out of guild attacks takes priority, so a raid with zero guild attacks left
		// shows END even if everything is cleared.
		if (GameMgr.Guild.GuildRaidFieldInfo._RemainGuildAttackCnt == 0)
			step = "MSG_BATTLE_GUILDRAID_STEP_END";
		else if (GameMgr.Guild.GuildRaidCampAllClear && GameMgr.Guild.GuildRaidHQAllClear)
			step = "MSG_BATTLE_GUILDRAID_STEP_CLEAR";
		m_CurrentRaid.text = UIMgr.GetString(step, UIMgr.GetString(table.Name));


		// The personal total comes from a contents option, so the label reads remaining attacks
		// out of that limit.
		int totalAttackCnt = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildRaidKind.LimitMemberAttackCnt);
		m_RemainChance.text = UIMgr.GetString("MSG_BATTLE_GUILDRAID_ATTACKCOUNT", GameMgr.Guild.GuildRaidFieldInfo._RemainAttackCnt, totalAttackCnt);
		m_GuildAttackCount.text = UIMgr.GetString("MSG_BATTLE_GUILDRAID_GUILDATTACKCOUNT", GameMgr.Guild.GuildRaidFieldInfo._RemainGuildAttackCnt);

		m_Contribution.text = UIMgr.MakeCommaNum(GameMgr.Guild.GuildRaidFieldInfo._MyPoint);

		RefreshGuideMsg();
	}
	
	/// <summary>
	/// Messages in priority order: a non-participant note, then the no-end message once the time is
	/// up or the state is ExtendedOff, then guidance based on whether the camps and the HQ are
	/// cleared.
	/// </summary>
	void RefreshGuideMsg()
	{
		// null일리는 없지만 null체크와 참여 멤버인지 확인
		if(GameMgr.Guild.GuildRaidFieldInfo != null && !GameMgr.Guild.GuildRaidFieldInfo._Participation)
		{
			m_GuideText.text = UIMgr.GetString("&(UI_GUILDRAID_OUTMEMBER)");
		}
		else if(GameMgr.Guild.GuildRaidRemainTime == 0 || GameMgr.Guild.CurGuildRaidState == GuildRaidState.ExtendedOff)
			m_GuideText.text = UIMgr.GetString("&(UI_GUILDRAID_NOEND)");
		else
		{
			if (GameMgr.Guild.GuildRaidCampAllClear)
				m_GuideText.text = GameMgr.Guild.GuildRaidHQAllClear? UIMgr.GetString("&(UI_GUILDRAID_CLEAR)"): UIMgr.GetString("&(UI_GUILDRAID_ATTACKGUIDE2)");
			else
				m_GuideText.text = UIMgr.GetString("&(UI_GUILDRAID_ATTACKGUIDE1)");
		}
	}

	/// <summary>
	/// Finds the server record and the active wrapper with the same TID, then applies the new state
	/// and remaining count. A destroyed base gets the animated road fill; any other state just
	/// shows its road.
	/// </summary>
	void RefreshRaidSlot(uint baseTID)
	{
		GuildRaidBase target = null;
		// 해당 TID를 가지고 있냐 없냐
		for (int i = 0; i < GameMgr.Guild.GuildRaidFieldInfo._Base.Length; i++)
		{
			if(baseTID != GameMgr.Guild.GuildRaidFieldInfo._Base[i]._Tid)
			continue;

			target = GameMgr.Guild.GuildRaidFieldInfo._Base[i];
			break;
		}

		if(target == null)
			return;


		bool isHQ = false;
		for(int i = 0; i < m_ActivatedRaidSlot.Count; ++i)
		{
			if(m_ActivatedRaidSlot[i].TID != baseTID)
				continue;

			m_ActivatedRaidSlot[i].SetState((GuildRaidBaseState)target._State);
			m_ActivatedRaidSlot[i].SetRemainPoint(target._RemainStructureCnt);
			isHQ = m_ActivatedRaidSlot[i].IsHQ;

			if(target._State == (byte)GuildRaidBaseState.Destroyed)
				StartCoroutine(LinkRoad(i));
			else
				m_ActivatedRaidSlot[i].SetShowRoad(true);

			break;
		}

		// When the last camp falls, the HQ wrapper is set to Normal again so the closed door gives
		// way to the highlight; this is skipped when the updated base was the HQ itself.
		if(GameMgr.Guild.GuildRaidCampAllClear && !m_HQInfo.IsDestroyed && !isHQ)
		{
			m_HQInfo.SetState(GuildRaidBaseState.Normal);
		}
	}

	/// <summary>
	/// Fill rises from 0 by the frame delta until it passes 1, about one second whatever the frame
	/// rate; at 60 fps that is around 60 steps. The final line sets exactly 1.
	/// </summary>
	IEnumerator LinkRoad(int idx)
	{
		if(idx < 0 || idx > GameMgr.Guild.GuildRaidCampDic.Count)
			yield break;

		m_ActivatedRaidSlot[idx].SetShowRoad(true);

		float time = 0.0f;
		while(time <= 1.0f)
		{
			m_ActivatedRaidSlot[idx].SetRoadFill(time);
			time += Time.deltaTime;
			yield return null;
		}

		m_ActivatedRaidSlot[idx].SetRoadFill(1.0f);
	}

	/// <summary>
	/// Activates only the layout whose size equals the camp count; with 3 camps only Raid03 (index
	/// 2) is active. The HQ uses m_HQInfo, and each camp uses the pooled wrapper at Slot-1, placed
	/// under that layout's slot; with 3 camps, Slot 2 lands on Slot02 of Raid03.
	/// </summary>
	void SetRaidSlot()
	{
		for(int i = 0; i < m_RaidPosRoots.Length; ++i)
		{
			bool show = (i + 1 == GameMgr.Guild.GuildRaidCampDic.Count);
			UtilGameObject.SetActive(m_RaidPosRoots[i].gameObject, show);
		}

		m_ActivatedRaidSlot = new List<RaidBase>();
		for(int i = 0; i < GameMgr.Guild.GuildRaidFieldBaseCount; ++i)
		{
			TableGuildRaidBaseData baseTable = GameMgr.TableGuildRaidBase.Get(GameMgr.Guild.GuildRaidFieldInfo._Base[i]._Tid);

			// Camp에 소속되어 있는 슬롯 종류 개수와 Slot 값이 안맞으면 뒤질 수가
			UISprite cmapRoadOn = null;
			UISprite campRoadOff = null;
			if (baseTable.Type != (sbyte)GuildRaidBaseType.HQ)
			{
				// A Slot of 0 or above the layout size shows an error box and returns, leaving the
				// remaining bases out of m_ActivatedRaidSlot.
				if(m_RaidRoadOn[GameMgr.Guild.GuildRaidCampDic.Count].Count < baseTable.Slot || baseTable.Slot == 0)
				{
					GameMgr.Message.SimpleMsgBox("오류", "슬롯 번호가 이상합니다.\nTableGuildRaidBase TID : {0}", baseTable.TID);
					return;
				}
				cmapRoadOn = m_RaidRoadOn[GameMgr.Guild.GuildRaidCampDic.Count][baseTable.Slot - 1];
				campRoadOff = m_RaidRoadOff[GameMgr.Guild.GuildRaidCampDic.Count][baseTable.Slot - 1];
			}

			RaidBase info = (baseTable.Type == (sbyte)GuildRaidBaseType.HQ)?
							m_HQInfo:
							GetSlotInstance(baseTable.Slot - 1, m_RaidCampSlot[GameMgr.Guild.GuildRaidCampDic.Count][baseTable.Slot - 1]);
			info.Init(GameMgr.Guild.GuildRaidFieldInfo._Base[i], cmapRoadOn, campRoadOff);
			info.SetRemainPoint(GameMgr.Guild.GuildRaidFieldInfo._Base[i]._RemainStructureCnt);
			info.SetState((GuildRaidBaseState)GameMgr.Guild.GuildRaidFieldInfo._Base[i]._State);
			m_ActivatedRaidSlot.Add(info);
		}

		// The intro stays on only if no base has left the Normal state; once false it stays false
		// until the raid end re-arms it.
		if(m_PlayFirstEffect)
			m_PlayFirstEffect = (0 == m_ActivatedRaidSlot.Count(x => x.m_BaseInfo._State != (byte)GuildRaidBaseState.Normal));

		// During the intro all bases start hidden so that PlayFirstEffect can reveal them in
		// stages.
		for(int i = 0; i < m_ActivatedRaidSlot.Count; ++i)
		{
			m_ActivatedRaidSlot[i].SetShowInfo(!m_PlayFirstEffect, false);
			m_ActivatedRaidSlot[i].SetShowBase(!m_PlayFirstEffect, false);
			m_ActivatedRaidSlot[i].SetShowRoad(!m_PlayFirstEffect, false);
		}
	}

	/// <summary>
	/// The hero icon is greyed when the hero is dead, and only a living hero counts toward battle
	/// readiness. Stacks with a zero count or no table row take no slot. The count text is not
	/// updated while m_BattleStart is set. Slots past the last filled one are hidden.
	/// </summary>
	public void RefreshArmyInfo()
	{
		bool isHero = false;
		if (null == GameMgr.PcOwn.m_AtkHeroInfo)
		{
			UtilGameObject.SetActive(m_HeroIcon.gameObject, false);
			UtilGameObject.SetActive(m_NoHero, true);
			m_HeroIcon.GrayScale(false);
		}
		else
		{
			UtilGameObject.SetActive(m_HeroIcon.gameObject, true);
			UtilGameObject.SetActive(m_NoHero, false);
			m_HeroIcon.GrayScale(GameMgr.PcOwn.m_AtkHeroInfo._IsDead);
			TableObjectData heroTable = GameMgr.TableObject.Get(GameMgr.PcOwn.m_AtkHeroInfo._TID);
			if (heroTable != null)
			{
				GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, heroTable.Icon);
			}
			isHero = !GameMgr.PcOwn.m_AtkHeroInfo._IsDead;
		}

		int slot = 0;
		for (int i = 0; i < GameMgr.PcOwn.m_StorageList.Count; i++)
		{
			if (0 == GameMgr.PcOwn.m_StorageList[i].m_Storage._Cnt)
				continue;
			if (null != GameMgr.PcOwn.m_StorageList[i])
			{
				TableObjectData TableData = GameMgr.TableObject.Get(GameMgr.PcOwn.m_StorageList[i].m_Storage._Tid);
				if (TableData == null)
				{
					continue;
				}

				UtilGameObject.SetActive(m_Units[slot], true);
				if(!GameMgr.PcOwn.m_StorageList[i].m_BattleStart)
					m_UnitCount[slot].text = UIMgr.MakeCommaNum(GameMgr.PcOwn.m_StorageList[i].m_Storage._Cnt);
				GameMgr.Icon.SetIcon(m_UnitIcon[slot], IconMgr.Type.Creature, TableData.Icon);
			}
			else
			{
				UtilGameObject.SetActive(m_Units[slot], false);
			}

			slot++;
		}


		// The army row shows when there is a living hero or at least one unit; otherwise the
		// cannot-battle marker shows instead.
		UtilGameObject.SetActive(m_HeroUnit, (isHero || 0 < slot));
		UtilGameObject.SetActive(m_ImpossibleBattle, (!isHero && 0 == slot));

		for (int i = slot; i < 7; i++)
		{
			UtilGameObject.SetActive(m_Units[i], false);
		}
	}

	/// <summary>
	/// After a battle the screen reopens by name, which runs Open and requests the field info
	/// again.
	/// </summary>
	public override void onBattleEnd()
	{
		GameMgr.UI.Open(m_Name);
	}

	/// <summary>
	/// The cost label is updated only when the boost button is shown.
	/// </summary>
	public void SetShowTrainBtn(bool trainBtn, bool boostBtn, uint needCash, uint needCashDiscount)
	{
		UtilGameObject.SetActive(m_TrainBtn, trainBtn);
		UtilGameObject.SetActive(m_TrainBoostBtn, boostBtn);
		if (boostBtn)
		{
			UIMgr.SetCashLabel(m_TrainBoostCost, needCash, needCashDiscount, GlobalValue.LABEL_WHITE);
		}
	}
	#endregion	/// Refresh

	#region Invoke

	/// <summary>
	/// Called every second through the InvokeRepeating started in WaitForRecvPacket.
	/// </summary>
	void Invoke_Update()
	{
		Invoke_UpdateTimer();
	}

	void Invoke_UpdateTimer()
	{
		if(0 < GameMgr.Guild.GuildRaidRemainTime)
		{
			// The leftover seconds are subtracted, so the shown time changes per minute: 3725
			// seconds left passes 3720 to MakeTimeString.
			uint second = GameMgr.Guild.GuildRaidRemainTime % 60;
			UtilGameObject.SetActive(m_RemainTime.gameObject, true);
			m_RemainTime.text = UIMgr.GetString("MSG_BATTLE_GUILDRAID_LIMITTIME", UIMgr.MakeTimeString((int)(GameMgr.Guild.GuildRaidRemainTime - second), 2));
		}
		else
		{
			// At zero the timer hides and the guide text is refreshed, which then picks the no-end
			// message.
			UtilGameObject.SetActive(m_RemainTime.gameObject, false);
			RefreshGuideMsg();
		}
	}

	#endregion	/// Invoke

	/// <summary>
	/// Atlas from the bundle; SetIcon and the world map read it, and it is null after Unload.
	/// </summary>
	private UIAtlas m_UIAtlas;

	public void SetIcon(UISprite sprite, string spriteName)
	{
		sprite.atlas = m_UIAtlas;
		sprite.spriteName = spriteName;
	}

	/// <summary>
	/// The null check makes the unload run once, even though Close and OnDestroy both call it.
	/// </summary>
	public void Unload()
	{
		if (m_UIAtlas == null)
			return;

		m_UIAtlas = null;
		m_WorldMapImage.atlas = null;
		GameMgr.UI.UnloadFromUI(m_Name);
	}

	/// <summary>
	/// If the raid has already ended, the screen is shown and closed. Otherwise the cached field
	/// info is cleared so the loop waits for a fresh reply rather than stale data. There is no
	/// timeout; the loop ends only when the response handler sets the field.
	/// </summary>
	IEnumerator WaitForRecvPacket()
	{
		if (GameMgr.Guild.CurGuildRaidState == GuildRaidState.End)
		{
			m_ScreenArea.gameObject.SetActive(true);
			m_BG.gameObject.SetActive(true);
			GameMgr.UI.CloseWaitIndicator();
			Close();
			yield break;
		}

		GameMgr.Guild.GuildRaidFieldInfo = null;
		GameMgr.Network.SendGuildRaidField(ServerType.GameServer);

		while (GameMgr.Guild.GuildRaidFieldInfo == null)
		{
			yield return null;
		}

		SetShowTrainBtn(false, false, 0, 0);
		RefreshArmyInfo();
		GameMgr.ProcGame.m_MainUI.SetGuildRaidMode(true);

		m_ScreenArea.gameObject.SetActive(true);
		m_BG.gameObject.SetActive(true);

		// RefreshRaidFieldInfo runs before SetRaidSlot, and SetRaidSlot decides m_PlayFirstEffect
		// before the controls and labels are shown or hidden below.
		RefreshRaidFieldInfo();
		SetRaidSlot();

		// The check avoids stacking a second repeating timer when the screen is reopened.
		if (!IsInvoking("Invoke_Update"))
		{
			InvokeRepeating("Invoke_Update", 0.0f, 1.0f);
		}

		GameMgr.UI.CloseWaitIndicator();

		UtilGameObject.SetActive(m_FirstEffect, false);
		UtilGameObject.SetActive(m_ControlRoot.gameObject, !m_PlayFirstEffect);
		UtilGameObject.SetActive(m_LabelRoot.gameObject, !m_PlayFirstEffect);
		// Selection stays blocked for as long as the intro runs; the flag is cleared so reopening
		// without a raid end skips the intro.
		m_IsPlayingFirstEffect = m_PlayFirstEffect;

		if (m_PlayFirstEffect)
		{
			UIMgr.StopTweenAnimation(m_FirstEffect);
			StartCoroutine(PlayFirstEffect());
			GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.GuildRaidEnter);
			m_PlayFirstEffect = false;
		}
	}

	/// <summary>
	/// Stages are spaced by 1/count seconds: with 5 bases, 0.2 s. The bases appear one by one over
	/// about a second, then all roads, then all info, then the controls and labels tween in, and
	/// last the line effect.
	/// </summary>
	IEnumerator PlayFirstEffect()
	{
		if(null == m_ActivatedRaidSlot || m_ActivatedRaidSlot.Count == 0)
			yield break;

		float waitTime = 1.0f / m_ActivatedRaidSlot.Count;

		for(int i = 0; i < m_ActivatedRaidSlot.Count; ++i)
		{
			m_ActivatedRaidSlot[i].SetShowBase(true, true);
			yield return new WaitForSeconds(waitTime);
		}

		yield return new WaitForSeconds(waitTime);
		for(int i = 0; i < m_ActivatedRaidSlot.Count; ++i)
		{
			m_ActivatedRaidSlot[i].SetShowRoad(true, true);
		}

		yield return new WaitForSeconds(waitTime);

		for(int i = 0; i < m_ActivatedRaidSlot.Count; ++i)
		{
			m_ActivatedRaidSlot[i].SetShowInfo(true, true);
		}

		yield return new WaitForSeconds(waitTime);
		
		// Control, Label Start
		UtilGameObject.SetActive(m_ControlRoot.gameObject, true);
		UtilGameObject.SetActive(m_LabelRoot.gameObject, true);
		UIMgr.PlayTweenAnimation(m_ControlRoot.gameObject, true);
		UIMgr.PlayTweenAnimation(m_LabelRoot.gameObject, true);

		// Waits for the longest tween on the control and label roots before starting the line
		// effect.
		waitTime = UIMgr.GetLongestTweenTime(m_ControlRoot.gameObject, m_LabelRoot.gameObject);
		yield return new WaitForSeconds(waitTime);

		// Line Effect
		UtilGameObject.SetActive(m_FirstEffect, true);
		UIMgr.PlayTweenAnimation(m_FirstEffect, true);
		waitTime = UIMgr.GetLongestTweenTime(m_FirstEffect);
		// The line effect is hidden one second before its longest tween would end; then selection
		// is unlocked.
		yield return new WaitForSeconds(waitTime - 1.0f);

		UtilGameObject.SetActive(m_FirstEffect, false);
		m_IsPlayingFirstEffect = false;
		yield break;
	}
}
