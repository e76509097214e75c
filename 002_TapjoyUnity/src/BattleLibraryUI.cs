/*
 * Shows the detail popup for one recorded battle: the attacker and defender cards, a result
 * message, the resources won or lost, the army units used, a guild buff line, and the Replay,
 * Share, Scout and Attack buttons. Awake binds every widget once by fixed child paths. Open takes
 * five parameters, reads the rest of the battle from GameMgr.PcOwn's attacker, defender and result
 * info, and then the Refresh methods redraw each section. The nested classes each wrap one prefab
 * and fill it from one record. The button callbacks close the popup and send a replay, scouting or
 * attack request keyed by InfoKey, and onBattleEnd reopens the popup with the stored parameters.
 */
using System.Collections.Generic;

using UnityEngine;

public class BattleLibraryUI : WrapUIBase
{
	UILabel	m_BattleLogLabel;
	UILabel	m_BattleResourceLabel;
	GridPool<ResourceFrame>			m_GridPoolResource;
	GridPool<BattleArmyFrame>		m_GridPoolArmy;
	GameObject m_BuffArea = null;
	UILabel m_BuffLabel = null;


	/// <summary>
	/// Indexed by BattleUserType, so slot 0 is the attacker card and slot 1 the defender card, as
	/// RefreshUserInfo assumes.
	/// </summary>
	BattleUserInfo[]				m_UserInfo		= new BattleUserInfo[(int)BattleUserType.Max];
	/// <summary>
	/// Indexed in CommandType order (Replay, Share, Scout, Attack); RefreshCommandBtn uses the raw
	/// indices 1 to 3, which depend on this order.
	/// </summary>
	UIButton[]						m_CommandBtnGo	= new UIButton[(int)CommandType.Max];

	/// <summary>
	/// Set by Open: the sharer's number when the battle was shared, otherwise the local player's
	/// number.
	/// </summary>
	public long	ReplayTargetNo	{ get; private set; }
	/// <summary>
	/// Set by Open: -1 when shared, otherwise the number of whichever side is not the local player;
	/// Scout and Attack send nothing while it is -1.
	/// </summary>
	public long	RevengeTargetNo	{ get; private set; }
	public ulong InfoKey		{ get; private set; }

	BattleType	m_BattleType;
	BattleTarget	m_Attacker;
	BattleTarget	m_Defender;
	BattleResultInfo	m_ResultInfo;
	/// <summary>
	/// -1 marks a battle that nobody shared.
	/// </summary>
	long	m_SharerNo				= 0L;
	bool	m_Shared				= false;
	bool	m_ExistReplay			= false;
	public bool m_Reported			= false;
	
	Dictionary<PcBuffType, PcBuffSmallInfo> m_TargetPcBuff = new Dictionary<PcBuffType, PcBuffSmallInfo>();
	/// <summary>
	/// The raw array from Open, kept so onBattleEnd can pass the same buffs back to Open.
	/// </summary>
	PcBuffSmallInfo[] m_TargetPcBuffInfo = null;

	UILabel							m_AttackCost;

	/// <summary>
	/// Recomputed on every Open from whether the battle history window is currently open; it gates
	/// the Share, Scout and Attack buttons.
	/// </summary>
	bool m_FromHistory = false;
	bool m_FromGuild = false;
	#region MonoBehaviour
	/// <summary>
	/// Child paths are built from enum member names via ToString, so renaming an enum member needs
	/// the matching child object renamed too, or Find returns null and the next call throws.
	/// </summary>
	void Awake()
	{
		Init("UIBattleLibrary", false);

		Transform contents = m_Transform.Find("ScreenArea/Frame/Contents");
		m_BattleLogLabel = contents.Find("SimpleInfo/BattleLog").GetComponent<UILabel>();

		for (int i = 0; i < (int)BattleUserType.Max; ++i)
			m_UserInfo[i] = new BattleUserInfo(contents.Find(string.Format("SimpleInfo/{0}", ((BattleUserType)i).ToString())).gameObject);

		m_BattleResourceLabel	= contents.Find("DetailInfo/Label").GetComponent<UILabel>();
		m_GridPoolResource		= GridPool<ResourceFrame>.CreateInstance(contents.Find("DetailInfo/ResourceArea"), "Pool", "ResourceFrame", "Grid", string.Empty);
		m_GridPoolArmy			= GridPool<BattleArmyFrame>.CreateInstance(contents.Find("DetailInfo/ArmyArea"), "Pool", "ArmyFrame", "Scroll View/Grid", "Scroll View");
		m_BuffArea				= contents.Find("DetailInfo/ArmyArea/BuffArea").gameObject;
		m_BuffLabel				= m_BuffArea.transform.Find("BuffInfo").GetComponent<UILabel>();

		for (int i = 0; i < (int)CommandType.Max; ++i)
			m_CommandBtnGo[i] = contents.Find(string.Format("DetailInfo/Btn{0}", ((CommandType)i).ToString())).GetComponent<UIButton>();

		m_AttackCost = contents.Find("DetailInfo/BtnAttack/Cost").GetComponent<UILabel>();
		UISprite costIcon = contents.Find("DetailInfo/BtnAttack/Cost/Icon").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(costIcon, IconResourceKind.Gold, 0);
	}
	#endregion

	#region Base
	/// <summary>
	/// Requires exactly five parameters in this order: BattleType, replay-exists flag, reported
	/// flag, sharer number as long, PcBuffSmallInfo array. A wrong count returns false before
	/// base.Open runs, and a wrong type throws at its cast.
	/// </summary>
	public override bool Open(params object[] param)
	{
		if (5 != param.Length)
			return false;

		if (!base.Open())
			return false;

		BattleHistoryUI battleHistoryUI = GameMgr.UI.Get("UIBattleHistory") as BattleHistoryUI;
		m_FromHistory = ( null != battleHistoryUI && battleHistoryUI.IsOpen() );

		GuildUI guildUI = GameMgr.UI.Get("UIGuild") as GuildUI;
		m_FromGuild = ( null != guildUI && guildUI.IsOpen() );

		m_BattleType		= (BattleType)param[0];
		m_ExistReplay		= (bool)param[1];
		m_Reported			= (bool)param[2];
		m_SharerNo			= (long)param[3];
		m_TargetPcBuff.Clear();
		PcBuffSmallInfo[] info = (PcBuffSmallInfo[])param[4];
		m_TargetPcBuffInfo	= info;

		// Every entry of the buff array is read. WarLvl entries are skipped, and a repeated buff type
		// keeps the first entry seen.
		for(int i =0; i<info.Length;i++)
		{
			if(info[i]._Type == (byte)PcBuffType.WarLvl)
				continue;
			if (!m_TargetPcBuff.ContainsKey((PcBuffType)info[i]._Type))
			{
				m_TargetPcBuff.Add((PcBuffType)info[i]._Type, info[i]);
			}
		}

		// Shared only when a sharer number is present and is not the local player; for example,
		// sharer -1 gives false, so ReplayTargetNo becomes the local player's number.
		m_Shared			= !m_SharerNo.Equals(-1L) && !GameMgr.PcOwn.IsMe(m_SharerNo) && !GameMgr.PcOwn.IsMe(m_SharerNo);
		m_Attacker			= GameMgr.PcOwn.m_Attacker;
		m_Defender			= GameMgr.PcOwn.m_Defender;
		m_ResultInfo		= GameMgr.PcOwn.m_BattleResultInfo;
		
		ReplayTargetNo		= m_Shared ? m_SharerNo : GameMgr.PcOwn.GetMyNo();
		// For an unshared battle the revenge target is the opponent: if the local player was the
		// attacker it is the defender's number, otherwise the attacker's.
		RevengeTargetNo		= m_Shared ? -1L :
								GameMgr.PcOwn.IsMe(m_Attacker) ?
									m_Defender._TargetNo
									:
									m_Attacker._TargetNo;

		InfoKey				= m_ResultInfo._InfoKey;

		// The refreshes run only after every field above is set; RefreshCommandBtn in particular
		// reads m_Shared, m_FromHistory and m_TargetPcBuff.
		RefreshUserInfo();
		RefreshBattleLogMsg();
		RefreshBattleResource();
		RefreshBattleArmy();
		RefreshCommandBtn();

		return true;
	}

	public override bool Close()
	{
		if (!base.Close())
			return false;

		// Race frames are switched off so that the next Init shows only the frame for the new
		// target's race.
		for (int i = 0; i < (int)BattleUserType.Max; ++i)
		{
			if (null != m_UserInfo[i])
				m_UserInfo[i].Clear();
		}
 
		return true;
	}

	public override void onBattleStart()
	{
		GameMgr.UI.Close("UIGuild");

		base.onBattleStart();
		ChatUI chatUI = GameMgr.UI.Get("UIChat") as ChatUI;
		chatUI.ReturnToBelong();
	}

	public override void onBattleEnd()
	{
		// Reopens with the stored parameters; attacker, defender and result info are read again
		// from GameMgr.PcOwn at that moment.
		Open(m_BattleType, m_ExistReplay, m_Reported, m_SharerNo, m_TargetPcBuffInfo);
	}
	#endregion

	/// <summary>
	/// One side's card in the SimpleInfo area: level and name, hero icon or placeholder, race
	/// frame, trophy count and guild name with emblem.
	/// </summary>
	public class BattleUserInfo
	{
		public GameObject	m_Root;

		public Transform	m_tr;
		public GameObject	m_NoHero;
		public UISprite		m_HeroIcon;
		public UILabel		m_LvNameLabel;
		public UILabel		m_TrophyLabel;
		public UILabel		m_GuildNameLabel;
		/// <summary>
		/// Slot i-1 holds the frame for race i, with the constructor filling from RaceType.Human up
		/// to Max, which is why the array has Max-1 slots.
		/// </summary>
		public GameObject[]	m_RaceFrame = new GameObject[(int)RaceType.Max - 1];
		public UISprite[]	m_Emblem = new UISprite[(int)IconGuildEmblemKind.Max];

		public BattleUserInfo(GameObject root)
		{
			m_Root			= root;
			m_tr			= root.transform;
			m_NoHero		= m_tr.Find("HeroSlot/NoHero").gameObject;
			m_HeroIcon		= m_tr.Find("HeroSlot/HeroIcon").GetComponent<UISprite>();
			m_LvNameLabel	= m_tr.Find("LvName").GetComponent<UILabel>();
			m_TrophyLabel	= m_tr.Find("Trophy").GetComponent<UILabel>();
			m_GuildNameLabel= m_tr.Find("GuildName").GetComponent<UILabel>();

			for (int i = (int)RaceType.Human; i < (int)RaceType.Max; ++i)
			{
				m_RaceFrame[i - 1]	= m_tr.Find(string.Format("HeroSlot/Frame{0}", ((RaceType)i).ToString())).gameObject;
				m_RaceFrame[i - 1].SetActive(false);
			}

			for (int i = (int)IconGuildEmblemKind.BG; i < (int)IconGuildEmblemKind.Max; i++)
				m_Emblem[i] = m_tr.Find(string.Format("GuildName/Emblem/{0}", ((IconGuildEmblemKind)i).ToString())).GetComponent<UISprite>();
		}

		/// <summary>
		/// Full details are shown for report and trophy battles or when this side is the sharer;
		/// any other target gets only a name, with the hero placeholder and the guild hidden.
		/// </summary>
		public void	Init(BattleType type, BattleTarget target, long sharerNo)
		{
			if (BattleType.ReportBattle == type
			|| BattleType.TrophyBattle == type
			|| target._TargetNo == sharerNo)
			{
				// With no name in the record, the table name is used. GetTargetName hides the
				// trophy, and SetTrophy below shows it again when the count is nonzero, so the two
				// calls must stay in this order.
				if (string.IsNullOrEmpty(target._TargetPcNm) )
				{
					string name = GetTargetName(type, (uint)target._TargetNo);
					m_LvNameLabel.text = UIMgr.MakeLvName(target._Lv, name, false);
				}
				else
				{
					m_LvNameLabel.text = UIMgr.MakeLvName(target._Lv, target._TargetPcNm, false);
				}
				// _Race is used as a 1-based index into m_RaceFrame.
				m_RaceFrame[target._Race - 1].SetActive(true);

				SetHeroIcon((uint)target._MainHero);
				SetTrophy(target._TargetTrophy);
				SetGuildInfo(target._Guild);
			}
			else
			{
				// A rank-1 target in an Occupation battle takes its name from the invasion table;
				// when that table has no row the label keeps its previous text.
				if (BattleType.Occupation == type && 1 == target._Rank)
				{
					TableBattleOccupationInvasionData invasionData = GameMgr.TableBattleOccupationInvasion.Get((uint)target._TargetNo);
					if (null != invasionData)
						m_LvNameLabel.text = UIMgr.GetString(invasionData.Name);
				}
				else
					m_LvNameLabel.text = GetTargetName(type, (uint)target._TargetNo);

				SetHeroIcon(0u);
				SetGuildInfo(null);
			}
		}

		/// <summary>
		/// Fills the card from a battle table id alone, with no hero and no guild shown.
		/// </summary>
		public void Init(BattleType type, uint battleTID)
		{
			m_LvNameLabel.text = GetTargetName(type, battleTID);
			SetHeroIcon(0u);
			SetGuildInfo(null);
		}

		public void Clear()
		{
			for (int i = 0; i < (int)RaceType.Max - 1; ++i)
				UtilGameObject.SetActive(m_RaceFrame[i], false);
		}

		/// <summary>
		/// A tid with no row in the object table shows the no-hero placeholder instead of an icon.
		/// </summary>
		private void SetHeroIcon(uint tid)
		{
			TableObjectData objData = GameMgr.TableObject.Get(tid);

			if (null == objData)
			{
				m_NoHero.SetActive(true);
				m_HeroIcon.gameObject.SetActive(false);
			}
			else
			{
				m_NoHero.SetActive(false);
				m_HeroIcon.gameObject.SetActive(true);
				GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, objData.Icon);
			}
		}

		/// <summary>
		/// A count of zero hides the trophy label entirely rather than showing 0.
		/// </summary>
		private void SetTrophy(int trophy)
		{
			if (0 == trophy)
			{
				UtilGameObject.SetActive(m_TrophyLabel.gameObject, false);
				return;
			}
			UtilGameObject.SetActive(m_TrophyLabel.gameObject, true);
			m_TrophyLabel.text = UIMgr.MakeCommaNum(trophy);
		}

		/// <summary>
		/// A null info or guild number 0 hides the guild label; the emblem sprites are only updated
		/// when a guild is shown.
		/// </summary>
		private void SetGuildInfo(GuildInfo info)
		{
			if (null == info || 0 == info._GuildNo)
			{
				UtilGameObject.SetActive(m_GuildNameLabel.gameObject, false);
				return;
			}
			UtilGameObject.SetActive(m_GuildNameLabel.gameObject, true);
			m_GuildNameLabel.text = info._GuildNm;

			GameMgr.Guild.SetGuildEmblem(info._Emblem, m_Emblem);
		}

		/// <summary>
		/// Hides the trophy as a side effect, so any caller that wants a trophy shown must call
		/// SetTrophy afterwards.
		/// </summary>
		string GetTargetName(BattleType type, uint tid)
		{
			SetTrophy(0);
			return GameMgr.ProcGame.GetBattleTargetName(type, tid);
		}
	}

	/// <summary>
	/// One reward cell: a resource icon and a comma-formatted amount.
	/// </summary>
	public class ResourceFrame : GridFrameBase
	{
		UISprite m_Icon;
		UILabel	m_Amount;

		public ResourceFrame(GameObject root, Transform parent) : base(root, parent)
		{
			m_Icon = m_tr.Find("Icon").GetComponent<UISprite>();
			m_Amount = m_tr.Find("Amount").GetComponent<UILabel>();
		}

		public void	Init(ulong amount, IconResourceKind icon, int index = 0)
		{
			GameMgr.Icon.SetIcon(m_Icon, icon, index);
			m_Amount.text = UIMgr.MakeCommaNum(amount);
		}
	}

	/// <summary>
	/// One army cell: unit icon, level, and the placed and dead counts.
	/// </summary>
	public class BattleArmyFrame : GridFrameBase
	{
		UISprite	m_Icon;
		UILabel		m_Lv;
		UILabel		m_PlacedCount;
		UILabel		m_DeadCount;

		public BattleArmyFrame(GameObject root, Transform parent)
			: base(root, parent)
		{
			m_Data			= m_tr.GetComponent<UI_Data>();
			m_Icon			= m_tr.Find("Icon").GetComponent<UISprite>();
			m_Lv			= m_tr.Find("LvBG/Lv").GetComponent<UILabel>();
			m_PlacedCount	= m_tr.Find("Placed").GetComponent<UILabel>();
			m_DeadCount		= m_tr.Find("Dead").GetComponent<UILabel>();
		}

		/// <summary>
		/// For an unknown tid an error box is shown and the labels are left as they were; the
		/// caller still adds the frame to the grid.
		/// </summary>
		public void Init(uint tid, byte lv, ushort count, ushort deadCount)
		{
			TableObjectData objData = GameMgr.TableObject.Get(tid);
			
			if (null == objData)
			{
				GameMgr.Message.SimpleMsgBox("오류", "Object TID " + tid.ToString() + "이 없습니다.");
				return;
			}
			GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, objData.Icon);

			m_Lv.text			= UIMgr.GetString("MSGV_COMMON_LV", lv.ToString());
			m_PlacedCount.text	= UIMgr.MakeCommaNum(count);
			m_DeadCount.text	= UIMgr.MakeCommaNum(deadCount);
		}
	}

	#region Master
	void RefreshUserInfo()
	{
		m_UserInfo[0].Init(m_BattleType, m_Attacker, m_SharerNo);
		m_UserInfo[1].Init(m_BattleType, m_Defender, m_SharerNo);
	}

	/// <summary>
	/// The message key is built from the battle type and the subject user's result in upper case,
	/// and trophy battles add a DEF or ATK part. For example, a TrophyBattle where the subject is
	/// the defender with result member R gives MSG_BATTLEHISTORY_TROPHYBATTLE_DEF_R.
	/// </summary>
	void RefreshBattleLogMsg()
	{
		bool isDef = GameMgr.PcOwn.m_SubjectUser._TargetNo.Equals(m_Defender._TargetNo);

		string msgID = BattleType.TrophyBattle == m_BattleType
			? string.Format("MSG_BATTLEHISTORY_{0}_{1}_{2}",
			m_BattleType.ToString().ToUpper(),
			isDef ? "DEF" : "ATK",
			((BattleResultType)GameMgr.PcOwn.m_SubjectUser._Result).ToString().ToUpper())
			: string.Format("MSG_BATTLEHISTORY_{0}_{1}", m_BattleType.ToString().ToUpper(), ((BattleResultType)GameMgr.PcOwn.m_SubjectUser._Result).ToString().ToUpper());
		// This fallback name is kept only when the invasion table has no row for the rank-1
		// target.
		string name = "이름 없음";
		if (m_BattleType == BattleType.Occupation && GameMgr.PcOwn.m_ObjectUser._Rank == 1)
		{
			// 침략
			TableBattleOccupationInvasionData tableInvasion = GameMgr.TableBattleOccupationInvasion.Get((uint)GameMgr.PcOwn.m_ObjectUser._TargetNo);
			if (null != tableInvasion)
				name = UIMgr.GetString(tableInvasion.Name);
		}
		else
			name = GameMgr.ProcGame.GetBattleTargetName(m_BattleType, (uint)GameMgr.PcOwn.m_ObjectUser._TargetNo);

		m_BattleLogLabel.text = UIMgr.GetString(msgID, name);
	}

	/// <summary>
	/// With passZero set, a zero amount adds no cell; every caller here uses the default, so zero
	/// rewards never appear.
	/// </summary>
	void AddResourceToSlot(ulong amount, IconResourceKind icon, int index = 0, bool passZero = true)
	{
		if (passZero && 0 == amount)
			return;

		ResourceFrame resourceFrame = m_GridPoolResource.GetFrameInstance();
		resourceFrame.Init(amount, icon, index);
		m_GridPoolResource.AddToGrid(resourceFrame);
	}

	void RefreshBattleResource()
	{
		// The heading reads as won resources when the subject user is the attacker and as lost
		// resources otherwise.
		m_BattleResourceLabel.text = GameMgr.PcOwn.m_SubjectUser._TargetNo.Equals(m_Attacker._TargetNo)
			? UIMgr.GetString("MSG_BATTLELIBRARY_WIN_RESOURCE")
			: UIMgr.GetString("MSG_BATTLELIBRARY_LOSE_RESOURCE");

		// The grid is cleared before adding, and cells appear in the order of the calls below.
		m_GridPoolResource.ClearGrid(true);

		AddResourceToSlot(m_ResultInfo._RewardInfo._BattleStone,		IconResourceKind.BattleStone);
		AddResourceToSlot(m_ResultInfo._RewardInfo._Cash,				IconResourceKind.GemPC);
		AddResourceToSlot((ulong)m_ResultInfo._RewardInfo._Exp,			IconResourceKind.Exp);
		// Each money type uses the gold icon with its own index i, and each rune color uses the
		// fire rune icon with its color index.
		for (int i = 0; i < (int)BenefitDefine.BENEFIT_MoneyType.Max; ++i)
			AddResourceToSlot(m_ResultInfo._RewardInfo._Money[i],		IconResourceKind.Gold,		i);
		for (int i = 0; i < (int)BenefitDefine.BENEFIT_RuneColorType.Max; ++i)
			AddResourceToSlot(m_ResultInfo._RewardInfo._Rune[i],		IconResourceKind.RuneFire,	i);
	}

	/// <summary>
	/// Units sharing both tid and level are merged into one cell with summed counts; for example,
	/// entries (tid 5, lv 3, 10 placed, 2 dead) and (tid 5, lv 3, 4 placed, 1 dead) give one cell
	/// showing 14 placed and 3 dead.
	/// </summary>
	void RefreshBattleArmy()
	{
		m_GridPoolArmy.ClearGrid(true);

		Dictionary<GlobalType.Tuple<uint, byte>, GlobalType.Tuple<ushort, ushort>> objDic
			= new Dictionary<GlobalType.Tuple<uint, byte>, GlobalType.Tuple<ushort, ushort>>();

		// A null entry ends the scan, so entries after it are ignored; entries with tid 0 are
		// skipped.
		for (int i = 0; i < m_ResultInfo._Object.Length; ++i)
		{
			// 부대 유무 체크.
			if (null == m_ResultInfo._Object[i])
				break;
			if (m_ResultInfo._Object[i]._Tid == 0)
				continue;

			GlobalType.Tuple<uint, byte> key = GlobalType.TupleUtil.New<uint, byte>(m_ResultInfo._Object[i]._Tid, m_ResultInfo._Object[i]._Lv);
			GlobalType.Tuple<ushort, ushort> value = GlobalType.TupleUtil.New<ushort, ushort>(m_ResultInfo._Object[i]._Cnt, m_ResultInfo._Object[i]._DeadCnt);

			if (objDic.ContainsKey(key))
			{
				objDic[key].First += value.First;
				objDic[key].Second += value.Second;
			}
			else
				objDic.Add(key, value);
		}

		// Dictionary enumeration order is unspecified, so the order of army cells is not fixed by
		// the input order.
		Dictionary<GlobalType.Tuple<uint, byte>, GlobalType.Tuple<ushort, ushort>>.Enumerator enume = objDic.GetEnumerator();
		while (enume.MoveNext())
		{
			BattleArmyFrame armyFrame = m_GridPoolArmy.GetFrameInstance();
			armyFrame.Init(enume.Current.Key.First, enume.Current.Key.Second, enume.Current.Value.First, enume.Current.Value.Second);
			m_GridPoolArmy.AddToGrid(armyFrame);
		}

		#region 길드 버프 정보 표시
		// Only the attacker's guild buff is shown; a tid of 0 hides the buff area.
		uint buffTid = m_Attacker._Buff._GuildBuffTid;
		UtilGameObject.SetActive(m_BuffArea, (0 != buffTid));
		if (0 != buffTid)
		{
			TableGuildBuffData tableGuildBuffData = GameMgr.TableGuildBuff.Get(buffTid);
			if (null == tableGuildBuffData)
			{
				GameMgr.Message.SimpleMsgBox("오류", "잘못된 길드버프 TID : " + buffTid);
				// Returning here also skips the RefreshGrid call at the end.
				return;
			}
			// The table value is multiplied by 100 for display, so 0.15 is passed as 15.
			m_BuffLabel.text = UIMgr.GetString(tableGuildBuffData.Tooltip, tableGuildBuffData.Value * 100.0f);
		}
		#endregion

		m_GridPoolArmy.RefreshGrid();
	}

	void RefreshCommandBtn()
	{
		bool isMyInfoLog = GameMgr.PcOwn.IsMe(m_Attacker);
		bool isNotRevenge = ( !m_Shared && m_BattleType.Equals(BattleType.TrophyBattle) && m_FromHistory )
							&& ( !isMyInfoLog && GameMgr.PcOwn.m_BattleResultInfo._RevengeResult != 1 )
							&& ( !m_TargetPcBuff.ContainsKey(PcBuffType.RevengeWinDefender) );

		// Attack additionally requires that the target has no RevengeLoseDefender buff. The Scout
		// button at index 2 uses isNotRevenge and the Attack button at index 3 uses this flag, so
		// such a target can still be scouted but not attacked.
		bool isAttack = isNotRevenge
					 && ( !m_TargetPcBuff.ContainsKey(PcBuffType.RevengeLoseDefender) );

		// Share at index 1 is shown only for an unshared battle opened while the history window
		// was open.
		UtilGameObject.SetActive(m_CommandBtnGo[1].gameObject, !m_Shared && m_FromHistory );

		UtilGameObject.SetActive(m_CommandBtnGo[2].gameObject, isNotRevenge );		
		UtilGameObject.SetActive(m_CommandBtnGo[3].gameObject, isAttack );
		
		
		// Replay is never hidden, only disabled when no replay exists or the battle is an
		// IcebreakAttack; Share is enabled only for guild members.
		m_CommandBtnGo[(int)CommandType.Replay].isEnabled	= ( !m_BattleType.Equals(BattleType.IcebreakAttack )) && m_ExistReplay;
		m_CommandBtnGo[(int)CommandType.Share].isEnabled	= GameMgr.Guild.IsGuildMember();
		m_AttackCost.text									= GameMgr.PcOwn.BattleCostString;
	}
	#endregion

	#region Callback
	public void Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// Replays the battle using ReplayTargetNo, so a shared battle is requested under the sharer's
	/// number.
	/// </summary>
	public void Callback_ClickReplay()
	{
		if (!m_ExistReplay)
			return;

		Close();

		UtilGameUI.AddBattleStartEndEvent();
		GameMgr.ProcGame.SendBattleReplay(m_BattleType, ReplayTargetNo, InfoKey);
	}

	/// <summary>
	/// Shows an input box whose OK button is handled by MsgCB_ShareBtnOK, then closes the history
	/// window and this popup at once; the callback still reads InfoKey and m_BattleType, which stay
	/// set after Close.
	/// </summary>
	public void Callback_ClickShare()
	{
		if (!GameMgr.Guild.IsGuildMember())
			return;

		MessageBox.Param param = new MessageBox.InputParam(
			UIMgr.GetString("MSG_BATTLELIBRARY_SHAREBOX_TITLE"),
			UIMgr.GetString("MSG_BATTLELIBRARY_SHAREBOX_MSG"),
			null,
			UIMgr.GetString("MSG_BATTLELIBRARY_SHAREBOX_DEFAULT"),
			100);
		param += new MessageBox.ButtonInfo(MsgCB_ShareBtnOK, string.Empty, null, true);
		param += new MessageBox.ButtonInfo(null, string.Empty, null, true);

		GameMgr.Message.MessageBoxUI(param, false, true);

		if (m_FromHistory)
			GameMgr.UI.Close("UIBattleHistory");
		Close();
	}
	/// <summary>
	/// The typed text is read from the first Override entry as a UILabel; when it is absent, an
	/// empty description is sent with the guild log type.
	/// </summary>
	void MsgCB_ShareBtnOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		string desc = string.Empty;
		object[] param;
		if (null != _param
		&& _param.TryGetValue(MessageMgr.ParamType.Override, out param)
		&& null != param[0])
		{
			desc = (param[0] as UILabel).text;
		}

		GameMgr.Network.SendBattleHistoryShare(
			(byte)BattleLogType.Guild, InfoKey, (byte)m_BattleType, desc);
	}

	/// <summary>
	/// RevengeTargetNo is -1 for shared battles, so nothing is sent for them.
	/// </summary>
	public void Callback_ClickScout()
	{
		if (-1L == RevengeTargetNo)
			return;

		Close();

		UtilGameUI.AddBattleStartEndEvent();
		GameMgr.ProcGame.SendBattleScouting(m_BattleType, RevengeTargetNo, false, InfoKey);
	}

	public void Callback_ClickAttack()
	{
		if (-1L == RevengeTargetNo)
			return;

		// The attackability check runs before Close, so a refusal leaves the popup open.
		if ( !UtilGameUI.CheckAttackable(m_BattleType, true) )
			return;

		Close();

		UtilGameUI.AddBattleStartEndEvent();
		GameMgr.ProcGame.SendBattleReady(m_BattleType, RevengeTargetNo, false, InfoKey);
	}
	#endregion

	#region Enums
	/// <summary>
	/// Member order fixes the m_UserInfo slots, and the names fix the SimpleInfo child paths.
	/// </summary>
	enum BattleUserType
	{
		Attacker,
		Defender,
		Max
	}

	/// <summary>
	/// Member order fixes the m_CommandBtnGo indices, and the names fix the DetailInfo/Btn child
	/// paths.
	/// </summary>
	enum CommandType
	{
		Replay,
		Share,
		Scout,
		Attack,
		Max
	}
	#endregion
}
