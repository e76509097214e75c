/*
 * Drives the main game screen HUD: player name, level, experience, trophies, rank, counters for
 * money, cash and runes, notice badges, the battle and menu pop-out panels, guild war and raid
 * status, and a strip of icons for the player's active buffs. Awake lays out the widgets, Start
 * subscribes to buff, player-name and guild-name events, and OnEnable starts per-currency
 * coroutines that animate each displayed number toward the live value, plus a 0.5 second
 * Invoke_Update tick that refreshes timers and any open buff tooltip. Opening a pop-out subscribes
 * to UICamera click and drag events, so a later click outside that panel closes it. UnselectObject
 * is the shared reset that most button callbacks run first: it clears world selection and closes
 * every pop-out except the one named by its Event argument. The nested CashBuffInfo keeps buff ids
 * grouped by icon category, one pooled slot per category, and rebuilds the tooltip text and
 * background width whenever a buff is added or removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class MainUI : WrapUIBase
{
	/// <summary>
	/// Passed to UnselectObject to name the one panel it should leave alone. Chatting skips sending
	/// the chat UI back, the other values skip closing the matching toggle, and Max (the default)
	/// resets everything.
	/// </summary>
	public enum Event : int
	{
		Chatting = 0,
		BattleBtn,
		MenuBtn,
		PcBuff,

		Max,
	}

	/// <summary>
	/// The three pop-out states that ChangeToggle sets and CloseToggleBtn closes; CloseToggleBtn
	/// ignores Max.
	/// </summary>
	public enum Toggle : int
	{
		BattleBtn = 0,
		MenuBtn,
		PcBuff,

		Max,
	}

	/// <summary>
	/// Shows active player buffs as one icon slot per category, with a tooltip per category listing
	/// each distinct buff and its remaining time. The collapsed strip shows up to ShowCnt slots
	/// plus an expand button, and the expanded strip shows every category.
	/// </summary>
	private class CashBuffInfo
	{
		/// <summary>
		/// GetIcon casts a buff's _Type straight to this enum, and each value is also the pool
		/// index of its slot, so the order here has to follow the buff type numbering. Max means
		/// "no category" and marks an empty slot in SetIcon.
		/// </summary>
		public enum Icon : int
		{
			TimeReduce = 0,
			CostReduce,
			StructureStat,
			UnitStat,
			ResourceProduct,
			Reward,
			NoScout,
			Shield,
			Event,

			Max
		}

		/// <summary>
		/// One pooled slot. Its UI_Data.m_Int32 holds the Icon value it shows, or -1 while empty,
		/// and the sort, the tooltip click and RefreshBg all read that value.
		/// </summary>
		public class BuffSlotBase : GridFrameBase
		{
			private UISprite m_Icon = null;
			private UIButton m_Button = null;

			public BuffSlotBase(GameObject root, Transform parent) : base(root, parent)
			{
				m_Icon = root.GetComponent<UISprite>();
				m_Button = root.GetComponent<UIButton>();
				m_Data = root.GetComponent<UI_Data>();
				// Starts at -1 so the slot counts as empty until SetIcon gives it a category.
				m_Data.m_Int32 = -1;
			}

			/// <summary>
			/// Icon.Max clears and hides the slot. Any other value sets the sprite "PcBuff" plus
			/// the enum name, for example Icon.Shield gives "PcBuffShield", and stores the value
			/// for sorting and tooltip lookup.
			/// </summary>
			public void SetIcon(Icon icon)
			{
				if (icon == Icon.Max)
				{
					m_Data.m_Int32 = -1;
				}
				else
				{
					string iconName = string.Format("PcBuff{0}", icon.ToString());
					m_Button.normalSprite = iconName;
					GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, iconName);
					m_Data.m_Int32 = (int)icon;
				}

				UtilGameObject.SetActive(m_tr.gameObject, !(Icon.Max == icon));
			}
		}

		/// <summary>
		/// Number of slots shown while collapsed. It is also the grid child index that RefreshBg
		/// shows or hides.
		/// </summary>
		private const int ShowCnt = 3;
		private const int EndOffset = 14;

		/// <summary>
		/// m_Expanded follows StartAni. m_Tweening stops RefreshBg from resizing the background
		/// while the expand or collapse tween runs, until FinishPcBuffTween clears it.
		/// </summary>
		private bool m_Expanded = false;
		private bool m_Tweening = false;

		private Transform m_Root = null;
		private Transform m_ExpandBtn = null;
		private Transform m_CloneBuffSlot = null;

		/// <summary>
		/// Pool of slot frames. Init fills it with one frame per category, and RefreshIcons and
		/// RefreshBg fetch a frame by category value through GetFrameByIndex.
		/// </summary>
		private GridPool<BuffSlotBase> m_GridPoolBuffSlot = null;

		/// <summary>
		/// Buff tids per category. A null entry means the category has no buff, and RefreshBg
		/// counts only the non-null entries as visible slots.
		/// </summary>
		private List<uint>[] m_Icons = new List<uint>[(int)Icon.Max];
		/// <summary>
		/// Per category, groups of tids that IsSame judges identical. Each group becomes one
		/// tooltip line and one format placeholder, and RefreshTooltipTime adds up the remaining
		/// time of every tid in a group.
		/// </summary>
		private List<List<uint>>[] m_Tooltips = new List<List<uint>>[(int)Icon.Max];

		/// <summary>
		/// Title and composite format string per category. MakeTootip builds the contents with {0},
		/// {1}... placeholders, and RefreshTooltipTime fills them with times.
		/// </summary>
		private string[] m_TooltipTitles = new string[(int)Icon.Max];
		private string[] m_TooltipContents = new string[(int)Icon.Max];

		/// <summary>
		/// Category whose tooltip is open, or Max when none. Update uses it to refresh the
		/// countdown, and TooltipCBClose or removal of the last buff resets it.
		/// </summary>
		private Icon m_Tooltip = Icon.Max;

		public Transform Root { get { return m_Root; } }

		public CashBuffInfo()
		{
		}

		/// <summary>
		/// The comparison is negated, so a higher m_Int32 sorts first. For example, Event (8) comes
		/// before TimeReduce (0), and empty slots (-1) go last.
		/// </summary>
		public static int PcBuffCustomSort(Transform a, Transform b)
		{
			UI_Data aData = a.GetComponent<UI_Data>();
			UI_Data bData = b.GetComponent<UI_Data>();

			return -(aData.m_Int32.CompareTo(bData.m_Int32));
		}

		/// <summary>
		/// Must run before any AddBuff or RemoveBuff, because it creates the pool, one hidden frame
		/// per category, and the tooltip group lists.
		/// </summary>
		public void Init(Transform root)
		{
			m_Root = root;
			m_CloneBuffSlot = m_Root.Find("CloneBuffSlot");
			m_ExpandBtn = m_Root.Find("ExpandBtn");

			m_GridPoolBuffSlot = new GridPool<BuffSlotBase>(m_Root.Find("SlotPool"), m_CloneBuffSlot, m_Root.Find("ScrollView/ListGrid"));

			// Every category gets its frame up front, hidden, so a category's slot exists before
			// its first buff arrives.
			for (int i = 0; i < (int)Icon.Max; ++i)
			{
				BuffSlotBase bsb = m_GridPoolBuffSlot.GetFrameInstance();
				UtilGameObject.SetActive(bsb.m_tr.gameObject, false);

				m_GridPoolBuffSlot.AddToGrid(bsb);
			}
			m_GridPoolBuffSlot.RefreshGrid();

			// The group lists are created here and never set to null, so MakeTootip and
			// RefreshTooltipTime can use them without null checks. m_Icons, in contrast, stays
			// null until a buff arrives.
			for (int i = 0; i < (int)Icon.Max; ++i)
			{
				m_Tooltips[i] = new List<List<uint>>();
			}

			m_GridPoolBuffSlot.Grid.onCustomSort = PcBuffCustomSort;
			m_GridPoolBuffSlot.Grid.sorting = UIGrid.Sorting.Custom;

			// With no buffs yet, RefreshBg counts zero frames and hides the whole root.
			RefreshBg();
		}

		/// <summary>
		/// Tids the buff manager can't resolve are ignored. Otherwise the buff is filed under its
		/// category by RefreshIcons.
		/// </summary>
		public void AddBuff(uint tid)
		{
			PcBuffInfo pcBuffInfo = GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffInfo(tid);
			if (null == pcBuffInfo)
				return;

			RefreshIcons(pcBuffInfo, true);
		}

		/// <summary>
		/// The buff info is looked up again to find the category. If the manager no longer returns
		/// it, the tid stays in m_Icons.
		/// </summary>
		public void RemoveBuff(uint tid)
		{
			PcBuffInfo pcBuffInfo = GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffInfo(tid);
			if (null == pcBuffInfo)
				return;

			RefreshIcons(pcBuffInfo, false);
		}

		/// <summary>
		/// uiData is the clicked slot. Its m_Int32 picks the text. Empty slots hold -1, not Max, so
		/// this early return checks for both.
		/// </summary>
		public void ShowTootip(UI_Data uiData)
		{
			if (uiData.m_Int32 == (int)Icon.Max || uiData.m_Int32 < 0)
				return;

			Icon icon = (Icon)uiData.m_Int32;

			// The tooltip is anchored at the clicked slot. Its contents are the category's format
			// string filled with current remaining times, and CloseEvent lets the tooltip reset
			// m_Tooltip when it closes.
			TooltipUI.ParamSimpleString param = new TooltipUI.ParamSimpleString(uiData.transform.position.x, uiData.transform.position.y);
			param.m_strTitle = m_TooltipTitles[(int)icon];
			param.m_strContents = RefreshTooltipTime((int)icon);
			param.CloseEvent = TooltipCBClose;

			GameMgr.ProcGame.m_TooltipUI.OpenSimpleStringTooltip(param);

			// Remembered so that Update, run every 0.5 seconds from Invoke_Update, can rewrite the
			// countdown while this tooltip stays open.
			m_Tooltip = icon;
		}

		/// <summary>
		/// Does nothing unless a buff tooltip was opened by ShowTootip and the tooltip UI still
		/// reports itself open. Then it replaces only the contents label, so the title and position
		/// stay as they were.
		/// </summary>
		public void Update()
		{
			if (m_Tooltip == Icon.Max)
				return;

			if (!GameMgr.ProcGame.m_TooltipUI.IsOpen())
				return;

			TooltipUI tooltipUI = GameMgr.UI.Get("UITooltip") as TooltipUI;
			if (tooltipUI != null)
				tooltipUI.ChangeTooltipContentLabel(RefreshTooltipTime((int)m_Tooltip));
		}

		/// <summary>
		/// Adds or removes one tid under its category, then repositions the grid, resizes the
		/// background and rebuilds that category's tooltip text. Buffs whose category is Max are
		/// skipped entirely.
		/// </summary>
		private void RefreshIcons(PcBuffInfo pcBuffInfo, bool add)
		{
			Icon icon = GetIcon(pcBuffInfo);
			if (icon == Icon.Max)
				return;

			if (add)
			{
				// The first buff of a category creates its list and turns on its slot. Later buffs
				// with the same tid are not added twice.
				if (null == m_Icons[(int)icon])
				{
					m_Icons[(int)icon] = new List<uint>();
					m_Icons[(int)icon].Add(pcBuffInfo._Tid);

					BuffSlotBase bsb = m_GridPoolBuffSlot.GetFrameByIndex((int)icon);
					bsb.SetIcon(icon);
				}
				else if (!m_Icons[(int)icon].Exists((uint tid) => tid == pcBuffInfo._Tid))
				{
					m_Icons[(int)icon].Add(pcBuffInfo._Tid);
				}
			}
			else
			{
				m_Icons[(int)icon].Remove(pcBuffInfo._Tid);
				// When the last buff of a category goes, the slot is cleared and the list set to
				// null, so RefreshBg stops counting it. An open tooltip for that category is
				// closed because its groups no longer apply.
				if (0 == m_Icons[(int)icon].Count)
				{
					BuffSlotBase bsb = m_GridPoolBuffSlot.GetFrameByIndex((int)icon);
					bsb.SetIcon(Icon.Max);

					m_Icons[(int)icon] = null;

					if (m_Tooltip == icon)
					{
						GameMgr.ProcGame.m_TooltipUI.Close();
						m_Tooltip = Icon.Max;
					}
				}
			}

			m_GridPoolBuffSlot.Grid.Reposition();
			RefreshBg();
			// For a category emptied just above, the list is now null, so MakeTootip returns early
			// and leaves the old groups and text in place.
			MakeTootip((int)icon);
		}

		/// <summary>
		/// Produces the tooltip contents for one category. For each group it adds up _RemainTimeSec
		/// over the tids the manager still knows, skipping unknown ones, formats that as a time
		/// string and passes the strings as format arguments in group order. For example, a group
		/// of two identical buffs with 600 and 300 seconds left shows 900 seconds.
		/// </summary>
		private string RefreshTooltipTime(int index)
		{
			object[] param = new object[m_Tooltips[index].Count];

			for (int i = 0; i < m_Tooltips[index].Count; ++i)
			{
				uint sec = 0;

				for (int j = 0; j < m_Tooltips[index][i].Count; ++j)
				{
					PcBuffInfo info = GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffInfo(m_Tooltips[index][i][j]);
					if (null == info)
						continue;

					sec += info._RemainTimeSec;
				}

				// Adding the seconds to now and subtracting now again turns the total into a
				// TimeSpan for MakeTimeString.
				DateTime dt = DateTime.UtcNow.AddSeconds(sec);

				param[i] = UIMgr.MakeTimeString(dt - DateTime.UtcNow, 2, false, false);
			}

			// The argument count equals the number of groups, which matches the placeholders {0}
			// to {n-1} that MakeTootip wrote, one per group.
			return string.Format(m_TooltipContents[index], param);
		}

		/// <summary>
		/// Recomputes which slots show, whether the expand button shows, and the background width.
		/// It returns at once during a tween, and FinishPcBuffTween calls it again afterwards.
		/// </summary>
		private void RefreshBg()
		{
			if (m_Tweening)
				return;

			int frameCnt = 0;

			// A frame counts when its category has a list, and it is shown only when its stored
			// icon is not -1.
			for (int i = 0; i < (int)Icon.Max; ++i)
			{
				if (null == m_Icons[i])
					continue;

				BuffSlotBase bsb = m_GridPoolBuffSlot.GetFrameByIndex(i);
				UtilGameObject.SetActive(bsb.m_tr.gameObject, -1 != bsb.m_Data.m_Int32);
				++frameCnt;
			}

			if (0 == frameCnt)
			{
				UtilGameObject.SetActive(m_Root.gameObject, false);
				return;
			}

			// When collapsed, at most ShowCnt slots are measured. The expand button shows only
			// when there are more categories than that, and it is always hidden when expanded.
			int newWidgetBgCnt = m_Expanded ? frameCnt : Mathf.Min(frameCnt, ShowCnt);

			bool enableExpandBtn = true;
			if (m_Expanded)
			{
				UtilGameObject.SetActive(m_ExpandBtn.gameObject, false);
			}
			else
			{
				enableExpandBtn = (ShowCnt < frameCnt) ? true : false;
				UtilGameObject.SetActive(m_ExpandBtn.gameObject, enableExpandBtn);
				enableExpandBtn = !enableExpandBtn;
			}

			// The grid child at position ShowCnt is shown only while the expand button is hidden.
			Transform endOffset = m_GridPoolBuffSlot.Grid.GetChild(ShowCnt);
			if (endOffset)
			{
				UtilGameObject.SetActive(endOffset.gameObject, !m_ExpandBtn.gameObject.activeSelf);
			}

			UIWidget cloneBuffSlotWidget = m_CloneBuffSlot.GetComponent<UIWidget>();
			if (cloneBuffSlotWidget)
			{
				// When collapsed with overflow, one extra cell width is reserved for the expand
				// button.
				if (false == m_Expanded && ShowCnt < frameCnt)
				{
					++newWidgetBgCnt;
				}

				// Width is all cells plus the gaps between them (cellWidth minus the cell width)
				// plus 28 of outer margin. For example, with cell width 60, grid cellWidth 70 and
				// five categories collapsed: 4 cells gives 240 + 10*3 + 28 = 298. Expanded: 300 +
				// 40 + 28 = 368.
				int newWidth = (cloneBuffSlotWidget.width * newWidgetBgCnt) + ((int)m_GridPoolBuffSlot.Grid.cellWidth - cloneBuffSlotWidget.width) * (newWidgetBgCnt - 1) + 28/*외각 여백*/;

				UIWidget widget = m_Root.GetComponent<UIWidget>();
				if (null != widget)
				{
					widget.width = newWidth;

					TweenWidth tWidth = m_Root.GetComponent<TweenWidth>();
					if (tWidth)
					{
						// The width tween's target is kept equal to the computed width, so the
						// next expand or collapse animates to the current size.
						tWidth.to = newWidth;
					}
				}
			}

			UtilGameObject.SetActive(m_Root.gameObject, true);
		}

		/// <summary>
		/// Calls that ask for the state already set are ignored. Otherwise it flags the tween and
		/// plays the root's tween forward to expand or backward to collapse. m_Tweening stays set
		/// until the tween's end callback reaches FinishPcBuffTween through
		/// MainUI.Callback_FinishPcBuffTween.
		/// </summary>
		public void StartAni(bool expand)
		{
			if (m_Expanded == expand)
				return;

			m_Expanded = expand;
			m_Tweening = true;

			if (m_Expanded)
			{
				UIMgr.PlayTweenAnimation(m_Root.gameObject, true);
			}
			else
			{
				UIMgr.PlayTweenAnimation(m_Root.gameObject, false);
			}
		}

		public void FinishPcBuffTween()
		{
			m_Tweening = false;

			RefreshBg();
		}

		private void TooltipCBClose(params object[] _param)
		{
			m_Tooltip = Icon.Max;
		}

		/// <summary>
		/// Two buffs are treated as the same line when every descriptive field matches. Tid and
		/// remaining time are not compared, and the percent value uses an approximate float
		/// compare.
		/// </summary>
		private bool IsSame(PcBuffInfo lhs, PcBuffInfo rhs)
		{
			if (lhs._AffectTid != rhs._AffectTid)
				return false;

			if (lhs._ConstantValue != rhs._ConstantValue)
				return false;

			if (lhs._FromType != rhs._FromType)
				return false;

			if (lhs._Kind != rhs._Kind)
				return false;

			if (!Mathf.Approximately(lhs._PercentValue, rhs._PercentValue))
				return false;

			if (lhs._Property != rhs._Property)
				return false;

			if (lhs._Race != rhs._Race)
				return false;

			if (lhs._Type != rhs._Type)
				return false;

			return true;
		}

		/// <summary>
		/// Rebuilds one category's groups and format string from its current tids. Each tid either
		/// joins an existing group whose first buff IsSame to it, or starts a new group that adds a
		/// description line ending in " : {n}". Buffs that join a group add no text, which is how
		/// identical buffs end up sharing one line and one summed time.
		/// </summary>
		private void MakeTootip(int index)
		{
			if (index >= (int)Icon.Max)
				return;

			if (null == m_Icons[index])
				return;

			m_Tooltips[index].Clear();

			// The Event category gets its own title key, and every other category shares one title
			// key.
			m_TooltipTitles[index] = index == (int)Icon.Event ? UIMgr.GetString("&(PCBUFF_EVENTTILE)") : UIMgr.GetString("&(PCBUFF_CASHTILE)");
			m_TooltipContents[index] = string.Empty;

			int paramCnt = 0;

			for (int i = 0; i < m_Icons[index].Count; ++i)
			{
				PcBuffInfo pcBuffInfo = GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffInfo(m_Icons[index][i]);
				if (null == pcBuffInfo)
				{
					UnityEngine.Debug.LogFormat("{0}TID is invalid(pcBuffInfo) on CashBuffInfo.MakeTootip()", m_Icons[index][i]);
					continue;
				}

				bool sameTooltip = false;
				for (int j = 0; j < m_Tooltips[index].Count; ++j)
				{
					// Only the first tid of each group is compared, since all members of a group
					// match it by IsSame.
					PcBuffInfo otherPcBuffInfo = GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffInfo(m_Tooltips[index][j][0]);
					if (null == otherPcBuffInfo)
					{
						UnityEngine.Debug.LogFormat("{0}TID is invalid(otherPcBufffInfo) on CashBuffInfo.MakeTootip()", m_Tooltips[index][j][0]);
						continue;
					}

					if (false == IsSame(otherPcBuffInfo, pcBuffInfo))
						continue;

					m_Tooltips[index][j].Add(pcBuffInfo._Tid);
					sameTooltip = true;
					break;
				}

				if (sameTooltip)
					continue;

				List<uint> newEntry = new List<uint>();
				newEntry.Add(pcBuffInfo._Tid);

				m_Tooltips[index].Add(newEntry);

				// A non-zero percent is shown as a rounded percentage, for example 0.15 gives
				// "15%". Otherwise the constant value is shown as is, for example 500 gives "500".
				int valueInt = (0 != pcBuffInfo._PercentValue) ? Mathf.RoundToInt(pcBuffInfo._PercentValue * 100f) : pcBuffInfo._ConstantValue;
				string valueString = string.Concat(valueInt.ToString(), (0 != pcBuffInfo._PercentValue) ? "%" : string.Empty);

				// String keys are built from upper-cased enum names. For example,
				// PcBuffType.SHIELD looks up "&(PCBUFFTYPE_SHIELD)".
				string type = UIMgr.GetString(string.Format("&(PCBUFFTYPE_{0})", ((PcBuffType)pcBuffInfo._Type).ToString().ToUpper()));
				string kind = string.Empty;


				switch ((PcBuffType)pcBuffInfo._Type)
				{
					case PcBuffType.TIMEREDUCE:
						{
							kind = UIMgr.GetString(string.Format("&(PCBUFFTIMEREDUCEKIND_{0})", ((PcBuffTimeReduceKind)pcBuffInfo._Kind).ToString().ToUpper()));
							string property = UIMgr.GetString(string.Format("&(PCBUFFCOSTREDUCEPROPERTY_{0})", ((PcBuffCostReduceProperty)pcBuffInfo._Property).ToString().ToUpper()));
							m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_TIMEREDUCE)", type, kind, property, valueString);
						}
						break;

					case PcBuffType.COSTREDUCE:
						{
							kind = UIMgr.GetString(string.Format("&(PCBUFFCOSTREDUCEKIND_{0})", ((PcBuffCostReduceKind)pcBuffInfo._Kind).ToString().ToUpper()));
							string property = UIMgr.GetString(string.Format("&(PCBUFFCOSTREDUCEPROPERTY_{0})", ((PcBuffCostReduceProperty)pcBuffInfo._Property).ToString().ToUpper()));
							m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_COSTREDUCE)", type, kind, property, valueString);
						}
						break;

					case PcBuffType.STRUCTURESTAT:
						{
							long nKind = pcBuffInfo._Kind;
							// Kinds at or above VIDEODROP are clamped to VIDEODROP, so all of them
							// use that one text key.
							if (pcBuffInfo._Kind >= (int)PcBuffStructureStatKind.VIDEODROP)
								nKind = (int)PcBuffStructureStatKind.VIDEODROP;

							kind = UIMgr.GetString(string.Format("&(PCBUFFSTRUCTURESTATKIND_{0})", ((PcBuffStructureStatKind)nKind).ToString().ToUpper()));
							m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_STRUCTURESTAT)", type, kind, valueString);
						}
						break;

					case PcBuffType.OBJECTSTAT:
						{
							long nKind = pcBuffInfo._Kind;
							// Kinds at or above REMOTE_TROOP_PABBLE_CAPACITY are clamped the same
							// way and share that kind's text.
							if (pcBuffInfo._Kind >= (int)PcBuffObjectStatKind.REMOTE_TROOP_PABBLE_CAPACITY)
								nKind = (int)PcBuffObjectStatKind.REMOTE_TROOP_PABBLE_CAPACITY;

							kind = UIMgr.GetString(string.Format("&(PCBUFFOBJECTSTATKIND_{0})", ((PcBuffObjectStatKind)nKind).ToString().ToUpper()));
							m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_UNITSTAT)", type, kind, valueString);
						}
						break;

					case PcBuffType.RESOURCEPRODUCT:
						kind = UIMgr.GetString(string.Format("&(PCBUFFRESOURCEPRODUCTKIND_{0})", ((PcBuffResourceProductKind)pcBuffInfo._Kind).ToString().ToUpper()));
						m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_RESOURCEPRODUCT)", type, kind, valueString);
						break;

					case PcBuffType.REWARD:
						kind = UIMgr.GetString(string.Format("&(PCBUFFREWARDKIND_{0})", ((PcBuffRewardKind)pcBuffInfo._Kind).ToString().ToUpper()));
						// Battle rewards name the battle type through a key made of
						// "UI_BATTLE_TITLE_TYPE" and the numeric _Property. Other reward kinds use
						// the shorter format without it.
						if (pcBuffInfo._Kind == (int)PcBuffRewardKind.BATTLE)
						{
							string battleType = UIMgr.GetString(string.Format("&(UI_BATTLE_TITLE_TYPE{0})", pcBuffInfo._Property.ToString()));
							m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_REWARD1)", kind, type, battleType, valueString);
						}
						else
						{
							m_TooltipContents[index] += UIMgr.GetString("&(PCBUFFDESC_REWARD2)", kind, type, valueString);
						}
						break;

					// These buff types have no value or kind text; the line is just the type name
					// and its time placeholder.
					case PcBuffType.NOSCOUT:
						m_TooltipContents[index] += type;
						break;

					case PcBuffType.SHIELD:
						m_TooltipContents[index] += type;
						break;
				}

				// paramCnt only advances for new groups, so the placeholders run 0, 1, 2... with
				// no gaps, matching RefreshTooltipTime.
				m_TooltipContents[index] += " : {" + paramCnt + "}";
				++paramCnt;

				// A line break is added unless this tid is the last one in the category's list.
				if (m_Icons[index].Count - 1 != i)
					m_TooltipContents[index] += "\n";
			}
		}

		/// <summary>
		/// Buffs with _FromType 0 map by type value, for example type 7 gives Shield. Any other
		/// source groups the buff under Event, whatever its type.
		/// </summary>
		private Icon GetIcon(PcBuffInfo pcBuffInfo)
		{
			Icon icon = Icon.Max;

			if (0 == pcBuffInfo._FromType)
			{
				icon = (Icon)pcBuffInfo._Type;
			}
			else
			{
				icon = Icon.Event;
			}

			return icon;
		}
	}

	// 이니셜 값들
	// -----------------------------
	[SerializeField]
	private GameObject      m_BaseInfo             = null;
	[SerializeField]
	private GameObject      m_NaviBar              = null;
	[SerializeField]
	private GameObject      m_PcInfo               = null;    // PC 정보의 부모 오브젝트
	[SerializeField]
	private UIPanel         m_HeroIconMask         = null;
	[SerializeField]
	private UISprite        m_HeroIcon             = null;

	[SerializeField]
	private UILabel			m_PcLevelLabel         = null;

	[SerializeField]
	private UISprite		m_PcExpProgressBar     = null;

	[SerializeField]
	private UILabel			m_PcNameLabel          = null;

	[SerializeField]
	private UILabel			m_GuildNameLabel       = null;

	/// <summary>
	/// These four arrays are indexed by MoneyType, one entry per money kind.
	/// </summary>
	[SerializeField]
	private UISprite[]		m_MoneyIcon            = new UISprite[(int)MoneyType.MAX]; 
	[SerializeField]
	private GameObject[]	m_MoneyUI		       = new GameObject[(int)MoneyType.MAX];

	[SerializeField]
	private UILabel[]		m_MoneyLabel           = new UILabel[(int)MoneyType.MAX];

	[SerializeField]
	private UISprite[]		m_MoneyGraph           = new UISprite[(int)MoneyType.MAX];
	
	[SerializeField]
	private UISprite		m_CashIcon             = null;

	[SerializeField]
	private UILabel			m_CashLabel            = null;

	[SerializeField]
	private UISprite		m_RuneIcon             = null;

	[SerializeField]
	private UILabel			m_RuneLabel            = null;

	[SerializeField]
	private GameObject		m_WorkerCountObj       = null;
	[SerializeField]
	private UILabel			m_UsableWorkerCountLabel = null;

	[SerializeField]
	private Transform       m_TrophyBtn            = null;
	[SerializeField]
	private UILabel			m_TrophyPointLabel     = null;

	[SerializeField]
	private GameObject		m_BattleRankingBg      = null;
	[SerializeField]
	private UISprite		m_BattleRankingMarkSprite = null;
	[SerializeField]
	private UISprite		m_BattleRankingStepSprite = null;

	[SerializeField]
	private GameObject		m_GameBtnsCheckBox     = null;
	[SerializeField]
	private Transform		m_NoticeMark		   = null;
	[SerializeField]
	private Transform       m_NoticeAchieve        = null;
	[SerializeField]
	private Transform       m_NoticeNewMail        = null;
	[SerializeField]
	private Transform       m_NoticeTimeShop       = null;

	[SerializeField]
	private GameObject		m_TrainBtn             = null;
	[SerializeField]
	public GameObject		m_TrainBoostBtn        = null;
	[SerializeField]
	private UISprite        m_TrainBoostIcon       = null;
	[SerializeField]
	private UILabel         m_TrainBoostCost       = null;

	[SerializeField]
	private GameObject		m_BuildBtn             = null;
	[SerializeField]
	private GameObject		m_BuildableCount       = null;
	[SerializeField]
	private UILabel			m_BuildableCountLabel  = null;

	[SerializeField]
	private GameObject		m_BattleCheckBox       = null;
	[SerializeField]
	private GameObject		m_BattleOccupationBtn  = null;
	[SerializeField]
	private GameObject		m_BattleVersusBtn      = null;
	[SerializeField]
	private GameObject		m_BattleGuildWarBtn    = null;
	[SerializeField]
	private GameObject		m_BattleGuildRaidBtn   = null;

	[SerializeField]
	private GameObject		m_GuildBuff            = null;
	[SerializeField]
	private UISprite		m_GuildBuffIcon        = null;
	[SerializeField]
	private UILabel			m_GuildBuffTime        = null;
	[SerializeField]
	private UILabel			m_GuildWarStateLabel   = null;
	[SerializeField]
	private UILabel			m_GuildWarTimeLabel    = null;
	[SerializeField]
	private UILabel			m_GuildRaidStateLabel  = null;
	[SerializeField]
	private UILabel			m_GuildRaidTimeLabel   = null;
	[SerializeField]
	private GameObject		m_GuildWarRequestBG	   = null;
	[SerializeField]
	private GameObject		m_GuildWarTimeBG	   = null;
	[SerializeField]
	private GameObject		m_LockOccupation	   = null;
	[SerializeField]
	private GameObject		m_LockVersus		   = null;
	[SerializeField]
	private GameObject		m_LockGuildWar		   = null;
	[SerializeField]
	private GameObject		m_LockGuildRaid		   = null;
	[SerializeField]
	private GameObject		m_SevenAttandenceBtn   = null;

	// 계산한 값
	private bool m_CashDelay = false;
	/// <summary>
	/// Set by SetMoneyDelay, SetRuneDelay and SetCashDelay. The matching coroutine waits 1.3
	/// seconds before animating the next change and then clears the flag.
	/// </summary>
	private bool[] m_MoneyDelay = new bool[(int)MoneyType.MAX];
	private bool[] m_RuneDelay = new bool[(int)RuneType.MAX];
	private uint m_CashDisplay = 0;
	/// <summary>
	/// The value each counter is currently showing. The coroutines move it toward the live PcOwn
	/// value.
	/// </summary>
	private ulong[] m_MoneyDisplay = new ulong[(int)MoneyType.MAX];
	/// <summary>
	/// Last max value drawn for each money type, so a change to the max alone still redraws the
	/// fill graph.
	/// </summary>
	private ulong[] m_MoneyMaxDisplay = new ulong[(int)MoneyType.MAX];
	private uint[] m_RuneDisplay = new uint[(int)RuneType.MAX];
	/// <summary>
	/// Coroutine handles. Null means not running: OnEnable starts only the null ones, and OnDisable
	/// stops them and sets them back to null.
	/// </summary>
	private Coroutine m_CoCashChanger = null;
	private Coroutine[] m_CoMoneyChanger = new Coroutine[(int)MoneyType.MAX];
	private Coroutine[] m_CoRuneChanger = new Coroutine[(int)RuneType.MAX];

	/// <summary>
	/// Layout base for the money row: the CRYSTAL slot's position and the step from CRYSTAL to the
	/// slot before it, both taken in Awake.
	/// </summary>
	private Vector3 m_DefaultMoneyPos = Vector3.zero;
	private Vector3 m_NextDirection = Vector3.zero;

	private int m_MaxExp = 0;
	/// <summary>
	/// While true, money counters hold their displayed value. CoMoneyChanger also skips syncing the
	/// display when it starts, so the change animates after the delay ends.
	/// </summary>
	public bool OccupationDelay { get; set; }

	/// <summary>
	/// Open state of the three pop-outs, written only by ChangeToggle.
	/// </summary>
	private bool m_bShowAllPcBuff = false;
	private CashBuffInfo m_CashBuffInfo = new CashBuffInfo();

	private bool m_bOpenBattleBtn = false;
	private bool m_bOpenMenuBtn = false;
	/// <summary>
	/// Remembered by SetActiveSevenDay so the scout, occupation and guild raid modes can restore
	/// the attendance button when they end.
	/// </summary>
	private bool m_bSevenAttendanceActive = false;

	#region Notice - 공통
	/// <summary>
	/// 우편함 or 업적or 인게임상점팝업 미확인 항목이 남은 경우 표시를 해준다.
	/// </summary>
	public void RefreshNoticeMark()
	{
		// The combined badge is on when any of the three child badges is active. Each
		// Refresh...Popup method calls this after changing its own badge.
		bool bMark
			= m_NoticeNewMail.gameObject.activeSelf
			|| m_NoticeAchieve.gameObject.activeSelf
			|| m_NoticeTimeShop.gameObject.activeSelf
			;

		UtilGameObject.SetActive(m_NoticeMark.gameObject, bMark);
	}
	#endregion

	#region Callback - BuildBtn, BattleBtn
	public void Callback_ClickBuildBtn()
	{
		UnityEngine.Debug.Log("Callback_ClickBuildBtn()");

		// During a tutorial the build button only works at the step that asks for it.
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			if (GameMgr.Tutorial.m_eBuildStructureStep != TutorialMgr.BuildStructureStep.SelectBuildBtn)
			{
				UnityEngine.Debug.Log("BuildBtn could do nothing.");
				UnityEngine.Debug.LogFormat("Tutorial TID : {0}, Step : {1}", GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.TID, GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.Step);
				return;
			}
		}

		UnselectObject();
		GameMgr.UI.Open("UIShop");
	}

	/// <summary>
	/// 전투 - 점령 버튼을 클릭했을 때
	/// </summary>
	public void Callback_ClickBattleOccupation()
	{
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleOccupation))
		{
			GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectedOccupation);
		}

		// With the 4vs4 content option on, the hero list is requested from the center server
		// before the occupation UI checks whether to open.
		bool isUse4vs4 = System.Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)SharedDefine.CONTENTS_KEY_TYPE.USE_4VS4));
		if (isUse4vs4)
		{
			GameMgr.Network.SendHeroRequestList(ServerType.CENTER);
		}

		UnselectObject();

		// 점령전 : 종료된 경우에도 히어로 리스트 요청을 할 수 있습니다.
		//			점령전은 30분 단위로 진행하므로 메인 화면이 진행중인 시간대를 유지중일 수 있습니다.
		BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
		if (null != battleOccupationUI)
			battleOccupationUI.CheckOpen();
	}

	/// <summary>
	/// 전투 - 대항전 버튼을 클릭했을 때
	/// </summary>
	public void Callback_ClickBattleVersus()
	{
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleVersus))
		{
			GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.SelectHelpBtn);
		}

		UnselectObject();

		// The lock shown by RefreshBattleLock (hall missing or below level 2) turns the click into
		// an explanation box instead of opening the versus UI.
		if (m_LockVersus.activeSelf)
		{
			MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(UI_BATTLE_TITLE_TYPE2)"), UIMgr.GetString("&(UI_PVP_NEEDHALLLEVEL)"), null, MessageBox.MsgBoxStyle.Default, true);
			GameMgr.Message.MessageBoxUI(param);
			return;
		}
		
		BattleVersusUI battleVersusUI = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
		if (null != battleVersusUI)
			battleVersusUI.CheckOpen();
	}

	public void Callback_ClickBattleGuildWar()
	{
		UnselectObject();

		string msg = GameMgr.Guild.CheckPlayableGuildContentAndNotice(GuildMgr.ContentType.GuildWar);
		// A non-empty message from the guild check means the content can't be played, and the
		// request UI opens with false and that message.
		bool bStatus = String.IsNullOrEmpty(msg);
		if (!bStatus)
		{
			GameMgr.UI.Open("UIGuildWarRequest", bStatus, msg);
			return;
		}

		// NONE and REQUEST open the request UI. READY and FIGHT ask the server for war field info.
		// Other states, such as END, do nothing.
		switch (GameMgr.Guild.GuildWarState)
		{
			case GuildWarStateType.NONE:
			case GuildWarStateType.REQUEST:
				GameMgr.UI.Open("UIGuildWarRequest", bStatus);
				break;

			case GuildWarStateType.READY:
			case GuildWarStateType.FIGHT:
				GameMgr.Network.SendGuildWarFieldInfo(GuildWarFieldType.WAR, GameMgr.Guild.GuildWarKey);
				break;
		}
	}

	public void Callback_ClickBattleGuildRaid()
	{
		UnselectObject();

		string msg = GameMgr.Guild.CheckPlayableGuildContentAndNotice(GuildMgr.ContentType.GuildRaid);
		bool bStatus = String.IsNullOrEmpty(msg);
		if(!bStatus)
		{
			GameMgr.UI.Open("UIGuildRaidRequest",bStatus, msg);
			return;
		}

		// NONE opens the raid request UI, and READY or FIGHT open the raid battle UI. Other states
		// do nothing.
		switch (GameMgr.Guild.CurGuildRaidState)
		{
			case GuildRaidState.NONE:
				GameMgr.UI.Open("UIGuildRaidRequest", bStatus);
				break;

			case GuildRaidState.READY:
			case GuildRaidState.FIGHT:
				GameMgr.UI.Open("UIBattleGuildRaid");
				break;
		}
	}

	public void Callback_ClickBattleHistory()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIBattleHistory");
	}
	public void Callback_ClickBattleRanking()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIBattleRanking");
	}
	#endregion

	#region Callback - GuildBtn, MailBtn, EventBtn, RaceChangeBtn
	public void Callback_ClickGuild()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIGuild");
	}

	public void Callback_ClickMail()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIMail");
	}

	public void Callback_ClickEvent()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();
	}

	public void Callback_ClickRaceChange()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		// A two-button confirm box: the change button calls MsgCB_RaceChangeConfirm, and the other
		// button has no callback and an empty label.
		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_RACECHANGEDLG_TITLE"), UIMgr.GetString("MSG_RACECHANGEDLG_MESSAGE"), null, MessageBox.MsgBoxStyle.Default, false);
		param += new MessageBox.ButtonInfo(MsgCB_RaceChangeConfirm, UIMgr.GetString("&(COMMON_CHANGE)"), null, true);
		param += new MessageBox.ButtonInfo(null, string.Empty, null, true);

		GameMgr.Message.MessageBoxUI(param);
	}
	#endregion

	#region Callback - Achieve
	public void Callback_ClickAchieve()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIAchieve");
	}

	#endregion

	#region Callback - Option
	public void Callback_ClickOption()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIOption");
	}
	#endregion

	#region Callback - Layout
	public void Callback_ClickLayout()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		Callback_ComingSoon();
	}
	#endregion

	#region Callback - EventAttendance
	public void Callback_ClickEventAttendance()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;
		
		UnselectObject();

		GameMgr.UI.Open("UIEventAttendance");
	}
	#endregion

	#region Callback - SevenAttendance
	public void Callback_ClickSevenAttendance()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();
		
		AttendanceUI attendanceUI = GameMgr.UI.Get("UIAttendance") as AttendanceUI;
		// The attendance UI's step is reset to Normal before the event info request is sent to the
		// center server.
		if (attendanceUI != null)
			attendanceUI.m_NowStep = AttendanceUI.Step.Normal;		
	
		GameMgr.Network.SendPcAttendanceEventInfo(ServerType.CENTER);
	}
	#endregion

	/// <summary> 전투 - 열기 버튼의 버튼 입력시 호출되는 콜백함수 </summary>
	public void Callback_OpenBattleBtnClick()
	{
		UnityEngine.Debug.Log("Callback_OpenBattleBtnClick()");

		// Ignored until login is complete. During a tutorial it only responds while the occupation
		// or versus tutorial is at its SelectBattleBtn step.
		if (false == GameMgr.Proc.m_TempProcInfo.m_LoginComplete)
		{
			UnityEngine.Debug.Log("BattleBtn could do nothing.");
			UnityEngine.Debug.Log("GameMgr.Proc.m_TempProcInfo.m_LoginComplete is False.");
			return;
		}

		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			if (TutorialMgr.BattleOccupationStep.SelectBattleBtn != GameMgr.Tutorial.m_eBattleOccupationStep &&
				TutorialMgr.BattleVersusStep.SelectBattleBtn != GameMgr.Tutorial.m_eBattleVersusStep)
			{
				UnityEngine.Debug.Log("BattleBtn could do nothing.");
				UnityEngine.Debug.LogFormat("Tutorial TID : {0}, Step : {1}", GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.TID, GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.Step);
				return;
			}
		}

		// Opening refreshes the content locks, and moves an active battle tutorial to its
		// wait-for-animation step. Callback_BattleCheckBoxAniEnd then moves it on once the panel
		// animation finishes.
		if (false == m_bOpenBattleBtn)
		{
			RefreshBattleLock();

			if (TutorialMgr.BattleOccupationStep.SelectBattleBtn == GameMgr.Tutorial.m_eBattleOccupationStep)
			{
				GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.WaitEndAniBattleBtn);
			}
			else if (TutorialMgr.BattleVersusStep.SelectBattleBtn == GameMgr.Tutorial.m_eBattleVersusStep)
			{
				GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.WaitEndAniBattleBtn);
			}
		}

		
		ChangeToggle(Toggle.BattleBtn, !m_bOpenBattleBtn);
	}

	/// <summary> 전투 - 체크박스 애니메이션이 끝났을 때 호출되는 콜백 함수</summary>
	public void Callback_BattleCheckBoxAniEnd()
	{
		// After the panel animation: if the panel ended open, the tutorial moves to selecting a
		// mode. If it ended closed, the tutorial goes back to selecting the battle button.
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			if (true == m_bOpenBattleBtn)
			{
				if (TutorialMgr.BattleOccupationStep.WaitEndAniBattleBtn == GameMgr.Tutorial.m_eBattleOccupationStep)
				{
					GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectOccupation);
				}
				else if (TutorialMgr.BattleVersusStep.WaitEndAniBattleBtn == GameMgr.Tutorial.m_eBattleVersusStep)
				{
					GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.SelectVersusBtn);
				}
			}
			else
			{
				if (TutorialMgr.BattleOccupationStep.WaitEndAniBattleBtn == GameMgr.Tutorial.m_eBattleOccupationStep)
				{
					GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectBattleBtn);
				}
				else if (TutorialMgr.BattleVersusStep.WaitEndAniBattleBtn == GameMgr.Tutorial.m_eBattleVersusStep)
				{
					GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.SelectBattleBtn);
				}
			}

		}
	}

	/// <summary> 메뉴 - 열기 버튼의 버튼 입력시 호출되는 콜백함수 </summary>
	public void Callback_OpenMenuBtnClick()
	{
		UnityEngine.Debug.Log("Callback_OpenMenuBtnClick");

		if (false == GameMgr.Proc.m_TempProcInfo.m_LoginComplete)
		{
			UnityEngine.Debug.Log("MenuBtn could do nothing.");
			UnityEngine.Debug.Log("GameMgr.Proc.m_TempProcInfo.m_LoginComplete is False.");
			return;
		}
		
		// Unlike the battle button, the menu button is blocked for the whole of any tutorial.
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			UnityEngine.Debug.LogFormat("Tutorial TID : {0}, Step : {1}", GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.TID, GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.Step);
			return;
		}

		ChangeToggle(Toggle.MenuBtn, !m_bOpenMenuBtn);
	}

	/// <summary>
	/// Stores the new state of one pop-out. Opening first calls UnselectObject with the matching
	/// Event, which closes the other pop-outs but not this one, then subscribes to UICamera click
	/// and drag so MakeToggleStateFalse can close it from a click outside. Closing removes those
	/// handlers.
	/// </summary>
	private void ChangeToggle(Toggle toggle, bool toggleState)
	{
		Event eEvent = Event.Max;

		switch (toggle)
		{
			case Toggle.BattleBtn:
				{
					m_bOpenBattleBtn = toggleState;

					eEvent = Event.BattleBtn;
				}
				break;

			case Toggle.MenuBtn:
				{
					m_bOpenMenuBtn = toggleState;

					eEvent = Event.MenuBtn;
				}
				break;

			case Toggle.PcBuff:
				{
					m_bShowAllPcBuff = toggleState;

					eEvent = Event.PcBuff;
				}
				break;
		}
		
		
		if (toggleState)
		{
			UnselectObject(eEvent);
			UICamera.onDragStart += Callback_UICameraOnDragStart;
			UICamera.onClick += Callback_UICameraOnClick;
		}
		else
		{
			UICamera.onDragStart -= Callback_UICameraOnDragStart;
			UICamera.onClick -= Callback_UICameraOnClick;
		}
	}

	// 실버 상점 클릭했을 때
	public void Callback_RuneShopOpen()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		// Does nothing while the RuneStore content switch is off.
		if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.RuneStore))
			return;

		UnselectObject();

		GameMgr.ProcGame.OpenTimeShop(ShopType.LevelUpPackage);
	}

	public void Callback_Train_Click()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.PcOwn.TrainAll();
	}

	public void Callback_TrainBoost_Click()
	{
		// During a tutorial the cash train button only works at the SelectCashTrain step, and the
		// unit training tutorial then advances to the cash message box step.
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			if( GameMgr.Tutorial.m_eUnitTrainingStep != TutorialMgr.UnitTrainingStep.SelectCashTrain)
				return;
		}

		UnselectObject();

		GameMgr.PcOwn.TrainByCash();

		if( GameMgr.Tutorial.IsPlayTutorial( TutorialMgr.TutorialKind.UnitTraining ) )
		{
			GameMgr.Tutorial.SetUnitTrainingStep( TutorialMgr.UnitTrainingStep.SelectMsgBoxCash );
		}
	}

	#region Callback - ShowTooltip
	public void Callback_BuyCash_Click()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.ProcGame.OpenCashshopUI(false, true);
	}

	public void Callback_OpenCashshop()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.ProcGame.OpenCashshopUI(false, false);
	}

	public void Callback_ComingSoon()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.Message.NoticeMessageUI("추후 지원 예정입니다.", Color.red);
	}

	public void Callback_ShowExpTooltip(Transform tr)
	{
		UnselectObject();

		TooltipUI.ParamSimpleString param = new TooltipUI.ParamSimpleString(tr.position.x, tr.position.y);
		// The title gets the player's level, and the contents get current exp and the exp needed
		// from the level-up table.
		param.m_strTitle = UIMgr.GetString("MSG_TOOLTIP_EXP_TITLE", GameMgr.PcOwn.PcLv);
		param.m_strContents = UIMgr.GetString("MSG_TOOLTIP_EXP_DESC", GameMgr.PcOwn.Exp, GameMgr.PcOwn.m_PcLvUpTable.Exp);
		GameMgr.ProcGame.m_TooltipUI.OpenSimpleStringTooltip(param);
	}

	public void Callback_ShowMoneyTooltip(Transform tr, ushort uType)
	{
		UnselectObject();

		TooltipUI.ParamMoney param = new TooltipUI.ParamMoney(tr.position.x, tr.position.y);
		// uType is cast to MoneyType, so it must be a valid MoneyType value.
		param.m_eMoneyType = (MoneyType)uType;
		GameMgr.ProcGame.m_TooltipUI.OpenMoneyTooltip(param);
	}

	public void Callback_ShowCashTooltip(Transform tr)
	{
		UnselectObject();

		TooltipUI.ParamSimpleString param = new TooltipUI.ParamSimpleString(tr.position.x, tr.position.y);
		param.m_eAlign = GlobalType.AlignType.RightTop;
		GameMgr.ProcGame.m_TooltipUI.OpenCashTooltip(param);
	}

	public void Callback_ShowRuneTooltip(Transform tr)
	{
		UnselectObject();

		TooltipUI.ParamSimpleString param = new TooltipUI.ParamSimpleString(tr.position.x, tr.position.y);
		param.m_eAlign = GlobalType.AlignType.RightTop;
		param.m_strTitle = UIMgr.GetString("MSG_TOOLTIP_RUNE");
		param.m_strContents = UIMgr.GetString("MSG_TOOLTIP_RUNE_DESC");
		GameMgr.ProcGame.m_TooltipUI.OpenSimpleStringTooltip(param);
	}

	public void Callback_ShowWorkerTooltip(Transform tr)
	{
		UnselectObject();

		TooltipUI.ParamSimpleString param = new TooltipUI.ParamSimpleString(tr.position.x, tr.position.y);
		param.m_eAlign = GlobalType.AlignType.RightTop;
		GameMgr.ProcGame.m_TooltipUI.OpenWorkerTooltip(param);

	}

	public void Callback_ShowPcBuffTooltip(UI_Data uiData)
	{
		UnselectObject();

		m_CashBuffInfo.ShowTootip(uiData);
	}

	public void Callback_ShowGuildBuffTooltip(Transform tr)
	{
		UnselectObject();

		// Nothing opens when no guild buff table row is set. The value is multiplied by 100 for
		// percentage display.
		if (null != GameMgr.Guild.TblBuff)
		{
			TooltipUI.ParamSimpleString param = new TooltipUI.ParamSimpleString(tr.position.x, tr.position.y);
			param.m_strContents = UIMgr.GetString(GameMgr.Guild.TblBuff.Tooltip, GameMgr.Guild.TblBuff.Value * 100f);
			GameMgr.ProcGame.m_TooltipUI.OpenSimpleStringTooltip(param);
		}
	}
	#endregion

	#region Race Switching
	public void Callback_GoToRaceCreateScene() // 다른 종족 생성으로 화면 전환
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		// Logs out the current character and then requests the character list from the center
		// server.
		GameMgr.ProcGame.PcLogOut();

		GameMgr.Network.SendPcList((int)ServerType.CENTER);
	}
	#endregion

	#region Hero
	public void Callback_HeroIconClicked()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.UI.Open("UIHeroList");
	}

	#endregion

	/// <summary>
	/// Runs on any UICamera click or drag while a pop-out is open, except during a tutorial. Each
	/// open pop-out closes unless the touched object lies under its own panel, so clicks inside a
	/// panel keep it open.
	/// </summary>
	private void MakeToggleStateFalse(GameObject go)
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		if (true == m_bOpenBattleBtn && false == go.transform.IsChildOf(BattleCheckBox.transform))
		{
			CloseToggleBtn(Toggle.BattleBtn);
		}

		if (true == m_bOpenMenuBtn && false == go.transform.IsChildOf(m_GameBtnsCheckBox.transform))
		{
			CloseToggleBtn(Toggle.MenuBtn);
		}

		if (true == m_bShowAllPcBuff && false == go.transform.IsChildOf(m_CashBuffInfo.Root.transform))
		{
			CloseToggleBtn(Toggle.PcBuff);
		}
	}

	public void Callback_UICameraOnClick(GameObject go)
	{
		MakeToggleStateFalse(go);
	}

	public void Callback_UICameraOnDragStart(GameObject go)
	{
		MakeToggleStateFalse(go);
	}

	/// <summary>
	/// Marks the buff strip as open, which closes the other pop-outs and listens for outside
	/// clicks, then plays the expand tween.
	/// </summary>
	public void Callback_ClickExpandBtn()
	{
		ChangeToggle(Toggle.PcBuff, true);

		m_CashBuffInfo.StartAni(true);
	}

	public void Callback_FinishPcBuffTween()
	{
		m_CashBuffInfo.FinishPcBuffTween();
	}

	#region Functions
	/// <summary>
	/// Does nothing if the pop-out is already closed. The buff strip collapses through StartAni,
	/// and the battle and menu panels play their check box tween backward after the state is
	/// cleared.
	/// </summary>
	public void CloseToggleBtn(Toggle toggle)
	{
		if (Toggle.Max == toggle)
			return;

		GameObject toggleCheckBox = null;

		switch (toggle)
		{
			case Toggle.BattleBtn:
				{
					if (false == m_bOpenBattleBtn)
						return;

					toggleCheckBox = BattleCheckBox;
				}
				break;

			case Toggle.MenuBtn:
				{
					if (false == m_bOpenMenuBtn)
						return;

					toggleCheckBox = m_GameBtnsCheckBox;
				}
				break;

			case Toggle.PcBuff:
				{
					if (!m_bShowAllPcBuff)
						return;

					m_CashBuffInfo.StartAni(false);
				}
				break;
		}

		ChangeToggle(toggle, false);


		if (toggleCheckBox)
		{
			UIPlayTween playTween = toggleCheckBox.GetComponent<UIPlayTween>();
			if (null != playTween)
			{
				playTween.Play(false);
			}
		}
	}

	/// <summary>
	/// Closes only the battle and menu pop-outs; the buff strip is left as it is.
	/// </summary>
	public void ResetToggleBtn()
	{
		if (m_bOpenBattleBtn)
		{
			CloseToggleBtn(Toggle.BattleBtn);
		}

		if (m_bOpenMenuBtn)
		{
			CloseToggleBtn(Toggle.MenuBtn);
		}
	}

	/// <summary>
	/// Sends a logout to the center server; nothing happens during a tutorial.
	/// </summary>
	public void MsgCB_RaceChangeConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		UnselectObject();

		GameMgr.Network.SendPcLogOut(ServerType.CENTER);
	}
	
	/// <summary>
	/// Subscribed to the buff manager's add and remove event in RegisterCallback, and forwards to
	/// the buff strip.
	/// </summary>
	private void CallbackLifePcBuff(uint tid, bool add)
	{
		if (add)
		{
			m_CashBuffInfo.AddBuff(tid);
		}
		else
		{
			m_CashBuffInfo.RemoveBuff(tid);
		}
	}

	/// <summary>
	/// Name change events carry a player number and only update the label when it is the local
	/// player. Guild name changes likewise apply only to the player's own guild.
	/// </summary>
	private void CallbackChagePcName(long pcNo, string name)
	{
		if (true == GameMgr.PcOwn.IsMe(pcNo))
		{
			m_PcNameLabel.text = name;
		}
	}
	
	private void CallbackChageGuildName(uint guildNo, string name)
	{
		if(true == GameMgr.Guild.IsMyGuild(guildNo))
		{
			m_GuildNameLabel.text = name;
		}
	}

	public void SetMoneyDelay( int type, bool delay = true )
	{
		m_MoneyDelay[ type ] = delay;
	}

	public void SetRuneDelay(int type, bool delay = true)
	{
		m_RuneDelay[type] = delay;
	}

	public void SetCashDelay(bool delay = true)
	{
		m_CashDelay = delay;
	}

	/// <summary>
	/// A money type is visible when its max is above 0. Passing false skips the layout step.
	/// </summary>
	public void RefreshMoney( bool bChangeLayout = true )
	{
		List<int> listVisible = new List<int>();
		for ( ushort i = 0; i < (int)MoneyType.MAX; ++i )
		{
			if ( 0 < GameMgr.PcOwn.MaxMoney[ i ] )
			{
				listVisible.Add((int)i);
			}
		}

		if ( bChangeLayout )
		{
			//< @ 디자인 : 사용 가능한 자원 타입이 한개라도 줄어들면 상관없이 자동으로 왼쪽으로 땡겨지도록.
			RefreshMoneyUILayout( listVisible );
		}
	}

	/// <summary>
	/// Visible types are laid out from right to left: the last visible type sits at the CRYSTAL
	/// position and each earlier one is one more step along m_NextDirection. For example, visible
	/// [0, 2, 3] puts type 3 at the base, type 2 one step away and type 0 two steps away.
	/// </summary>
	private void RefreshMoneyUILayout( List<int> listVisible)
	{
		for ( int i = 0; i < listVisible.Count; i++ )
		{
			m_MoneyUI[ listVisible[i] ].SetActive( true );
			m_MoneyUI[listVisible[i]].transform.localPosition = ( m_DefaultMoneyPos + ( m_NextDirection * ( listVisible.Count - i - 1 ) ) );
		}
	}

	public void RefeshTrophy()
	{
		// Only the first entry of CurrentTrophy is shown.
		m_TrophyPointLabel.text = UIMgr.MakeCommaNum( GameMgr.PcOwn.CurrentTrophy[0] );
	}

	public void RefeshRank()
	{
		// Sprites are named from the rank row. For example, step 3 gives "RankMedal_03". With no
		// row for the rank, the whole rank badge is hidden.
		TableRankData data = GameMgr.Table._TableRank.Get(GameMgr.PcOwn.Rank);
		if (null != data)
		{
			m_BattleRankingBg.SetActive(true);
			UIMgr.SetMainUISprite(ref m_BattleRankingMarkSprite, string.Format("RankMedal_{0}", data.Icon));
			UIMgr.SetMainUISprite(ref m_BattleRankingStepSprite, string.Format("RankMedal_0{0}", data.Step));
		}
		else
		{
			m_BattleRankingBg.SetActive(false);
		}
	}

	public Transform GetMoneyUITr(MoneyType eMoneyType)
	{
		return m_MoneyIcon[ (int)eMoneyType ].transform;
	}
	public Transform GetCashUITr()
	{
		return m_CashIcon.transform;
	}
	public Transform GetRuneUITr()
	{
		return m_RuneIcon.transform;
	}

	/// <summary>
	/// A max of 0 means "use the player's current max". If that is also 0, the graph is drawn full
	/// instead of dividing. For example, 250 of 1000 gives a fill of 0.25.
	/// </summary>
	private void SetMoney( MoneyType eMoneyType, ulong uCurMoney, ulong uMaxMoney = 0 )
	{
		uMaxMoney = 0 == uMaxMoney ? GameMgr.PcOwn.MaxMoney[ (int)eMoneyType ] : uMaxMoney;

		m_MoneyGraph[ (int)eMoneyType ].fillAmount = 0 == uMaxMoney ? 1 : (float)uCurMoney / uMaxMoney;
		m_MoneyLabel[ (int)eMoneyType ].text		= UIMgr.MakeCommaNum( uCurMoney );
	}

	public void SetRune( RuneType type, uint runeFire )
	{
		m_RuneLabel.text = UIMgr.MakeCommaNum( runeFire );
	}

	public void SetCash( uint cash )
	{
		m_CashLabel.text = UIMgr.MakeCommaNum( cash );
	}
	/// <summary>
	/// Runs for as long as the object is enabled. It first shows the live cash, then each time the
	/// live value differs from the display it optionally waits out the cash delay and counts the
	/// display toward the new value over 0.5 to 2.5 seconds.
	/// </summary>
	IEnumerator CoCashChanger()
	{
		float time = 0;
		float timeMax = 0;
		float delta = 0;
		ulong gap = 0;

		ulong prevDisplay = m_CashDisplay = GameMgr.PcOwn.CurrentCash;
		ulong prevValue = GameMgr.PcOwn.CurrentCash;
		SetCash( m_CashDisplay );

		// Reads the captured prevDisplay and prevValue rather than its arguments; both are
		// assigned just before each call. The gap is capped at 10000.
		Func<ulong, ulong, ulong> calcGap = delegate(ulong displayValue, ulong realValue)
		{
			return (ulong)Mathf.Min(10000f, (prevDisplay > prevValue) ? (prevDisplay - prevValue) : (prevValue - prevDisplay));
		};

		// Duration grows with the gap: gap 2000 gives 0.5 + 2.0 * 0.2 = 0.9 seconds, and a gap of
		// 10000 or more gives 2.5 seconds.
		Func<ulong, float> getTimeMax = delegate(ulong gapValue)
		{
			return Mathf.Lerp(0.5f, 2.5f, gapValue * 0.0001f);
		};

		while(true)
		{
			yield return new WaitWhile( () => { return ( m_CashDisplay == GameMgr.PcOwn.CurrentCash ); } );

			if ( m_CashDelay )
			{
				yield return new WaitForSeconds( 1.3f );
				m_CashDelay = false;
			}

			prevDisplay = m_CashDisplay;
			prevValue = GameMgr.PcOwn.CurrentCash;
			gap = calcGap(prevDisplay, prevValue);

			time = 0;
			timeMax = getTimeMax(gap);

			while( time < timeMax )
			{
				// If cash changes mid-animation, the count restarts from the number currently
				// shown toward the new target, with a fresh duration.
				if( prevValue != GameMgr.PcOwn.CurrentCash )
				{
					prevDisplay = m_CashDisplay;
					prevValue = GameMgr.PcOwn.CurrentCash;
					gap = calcGap(prevDisplay, prevValue);

					time = 0;
					timeMax = getTimeMax(gap);
					yield return null;
					continue;
				}

				time += Time.deltaTime;
				delta = Mathf.Lerp( prevDisplay, prevValue, time / timeMax );
				// When float interpolation rounds to the value already shown, one unit is forced
				// in the right direction so the counter keeps moving.
				if( delta == m_CashDisplay ) { delta += ( prevDisplay < prevValue ) ? 1 : -1; }

				m_CashDisplay = (uint)delta;
				SetCash( m_CashDisplay );

				if(m_CashDisplay == GameMgr.PcOwn.CurrentCash)
					break;

				yield return null;
			}
			// Snaps to the exact live value at the end, covering float rounding of large numbers
			// and loops that end on the time limit.
			m_CashDisplay = GameMgr.PcOwn.CurrentCash;
			SetCash( m_CashDisplay );


			yield return null;
		}
	}
	/// <summary>
	/// Same counting scheme as CoCashChanger, for one money type. It also wakes when only the max
	/// changes, and holds while OccupationDelay is set. If started during OccupationDelay, the
	/// display keeps its old value so the change is animated later.
	/// </summary>
	IEnumerator CoMoneyChanger(int type)
	{
		float time = 0;
		float timeMax = 0;
		float delta = 0;
		ulong gap = 0;

		ulong prevDisplay = GameMgr.PcOwn.CurrentMoney[ type ];
		if( !OccupationDelay ) { m_MoneyDisplay[ type ] = GameMgr.PcOwn.CurrentMoney[ type ]; }
		ulong prevValue = GameMgr.PcOwn.CurrentMoney[ type ];
		SetMoney( (MoneyType)type, m_MoneyDisplay[ type ] );

		Func<ulong, ulong, ulong> calcGap = delegate(ulong displayValue, ulong realValue)
		{
			return (ulong)Mathf.Min(10000f, (prevDisplay > prevValue) ? (prevDisplay - prevValue) : (prevValue - prevDisplay));
		};

		Func<ulong, float> getTimeMax = delegate(ulong gapValue)
		{
			return Mathf.Lerp( 0.5f, 2.5f, gapValue * 0.0001f );
		};

		while(true)
		{
			yield return new WaitWhile( () => { return m_MoneyDisplay[ type ] == GameMgr.PcOwn.CurrentMoney[ type ] && m_MoneyMaxDisplay[ type ] == GameMgr.PcOwn.MaxMoney[ type ]; } );

			while( OccupationDelay )
			{
				yield return null;
			}

			if( m_MoneyDelay[ type ] )
			{
				yield return new WaitForSeconds( 1.3f );
				m_MoneyDelay[ type ] = false;
			}

			// A change to the max alone just records the new max and redraws the fill graph
			// without counting.
			if( m_MoneyDisplay[ type ] != GameMgr.PcOwn.CurrentMoney[ type ] )
			{
				prevDisplay = m_MoneyDisplay[ type ];
				prevValue = GameMgr.PcOwn.CurrentMoney[ type ];
				gap = calcGap( prevDisplay, prevValue );

				time = 0;
				timeMax = getTimeMax( gap );

				while( time < timeMax )
				{
					if( prevValue != GameMgr.PcOwn.CurrentMoney[ type ] )
					{
						prevDisplay = m_MoneyDisplay[ type ];
						prevValue = GameMgr.PcOwn.CurrentMoney[ type ];
						gap = calcGap( prevDisplay, prevValue );

						time = 0;
						timeMax = getTimeMax( gap );
						yield return null;
						continue;
					}

					time += Time.deltaTime;
					delta = Mathf.Lerp( prevDisplay, prevValue, time / timeMax );
					if( delta == m_MoneyDisplay[ type ] ) { delta += ( prevDisplay < prevValue ) ? 1 : -1; }

					m_MoneyDisplay[ type ] = (ulong)delta;
					SetMoney( (MoneyType)type, m_MoneyDisplay[ type ] );

					if( m_MoneyDisplay[ type ] == GameMgr.PcOwn.CurrentMoney[ type ] )
						break;

					yield return null;
				}
				m_MoneyDisplay[ type ] = GameMgr.PcOwn.CurrentMoney[ type ];
				m_MoneyMaxDisplay[ type ] = GameMgr.PcOwn.MaxMoney[ type ];
				SetMoney( (MoneyType)type, m_MoneyDisplay[ type ] );
			}
			else if( m_MoneyMaxDisplay[ type ] != GameMgr.PcOwn.MaxMoney[ type ] )
			{
				m_MoneyMaxDisplay[ type ] = GameMgr.PcOwn.MaxMoney[ type ];
				SetMoney( (MoneyType)type, m_MoneyDisplay[ type ] );
			}
			yield return null;
		}
	}
	/// <summary>
	/// Same counting scheme for one rune type. OnEnable only starts it for index 0, and SetRune
	/// writes that single rune label whatever the type.
	/// </summary>
	IEnumerator CoRuneChanger( int type )
	{
		float time = 0;
		float timeMax = 0;
		float delta = 0;
		uint gap = 0;

		uint prevDisplay =  m_RuneDisplay[ type ] = GameMgr.PcOwn.CurrentRune[ type ];
		uint prevValue = GameMgr.PcOwn.CurrentRune[ type ];
		SetRune( (RuneType)type, m_RuneDisplay[ type ] );

		Func<uint, uint, uint> calcGap = delegate(uint displayValue, uint realValue)
		{
			return (uint)Mathf.Min(10000f, (prevDisplay > prevValue) ? (prevDisplay - prevValue) : (prevValue - prevDisplay));
		};

		Func<uint, float> getTimeMax = delegate(uint gapValue)
		{
			return Mathf.Lerp( 0.5f, 2.5f, gapValue * 0.0001f );
		};

		while(true)
		{
			yield return new WaitWhile( () => { return m_RuneDisplay[ type ] == GameMgr.PcOwn.CurrentRune[ type ]; } );

			if( m_RuneDelay[ type ] )
			{
				yield return new WaitForSeconds( 1.3f );
				m_RuneDelay[ type ] = false;
			}

			prevDisplay = m_RuneDisplay[ type ];
			prevValue = GameMgr.PcOwn.CurrentRune[ type ];
			gap = calcGap( prevDisplay, prevValue );

			time = 0;
			timeMax = getTimeMax( gap );

			while( time < timeMax )
			{
				if( prevValue != GameMgr.PcOwn.CurrentRune[ type ] )
				{
					prevDisplay = m_RuneDisplay[ type ];
					prevValue = GameMgr.PcOwn.CurrentRune[ type ];
					gap = calcGap( prevDisplay, prevValue );

					time = 0;
					timeMax = getTimeMax( gap );
					yield return null;
					continue;
				}

				time += Time.deltaTime;
				delta = Mathf.Lerp( prevDisplay, prevValue, time / timeMax );        
				if( delta == m_RuneDisplay[ type ] ) { delta += ( prevDisplay < prevValue ) ? 1 : -1; }

				m_RuneDisplay[ type ] = (uint)delta;
				SetRune( (RuneType)type, m_RuneDisplay[ type ] );

				if( m_RuneDisplay[ type ] == GameMgr.PcOwn.CurrentRune[ type ] )
					break;

				yield return null;
			}
			m_RuneDisplay[ type ] = GameMgr.PcOwn.CurrentRune[ type ];
			SetRune( (RuneType)type, m_RuneDisplay[ type ] );

			yield return null;
		}
	}
	#endregion
	#region 재화 애니메이션

	public IEnumerator MoneyIconAnimation( MoneyType eType )
	{
		// The sound is picked by offset from GetGold, so sound kinds are expected to follow
		// MoneyType order.
		GameMgr.Sound.PlaySoundUI( (SoundMgr.SoundUIKind)((int)SoundMgr.SoundUIKind.GetGold + (int)eType), 0.1f );

		// Scales up to 1.3 and back, each half lasting 0.02 seconds, which is usually one or two
		// frames. Each half ends by setting the exact target scale.
		yield return StartCoroutine( MoneyScale( eType, 1f, 1.3f ) );
		yield return StartCoroutine( MoneyScale( eType, 1.3f, 1f ) );
	}

	private IEnumerator MoneyScale( MoneyType eType, float from, float to )
	{
		float ScaleTime = 0;

		while( ScaleTime < 0.02f )
		{
			float fLerp = Mathf.Lerp( from, to, ScaleTime / 0.02f );
			m_MoneyIcon[ (int)eType ].transform.localScale = new Vector3( fLerp, fLerp, fLerp );
			ScaleTime += Time.deltaTime;
			yield return null;
		}

		m_MoneyIcon[ (int)eType ].transform.localScale = new Vector3( to, to, to );
	}

	public IEnumerator CashIconAnimation()
	{
		GameMgr.Sound.PlaySoundUI( SoundMgr.SoundUIKind.GetJewel, 0.1f );

		yield return StartCoroutine( CashScale( 1f, 1.3f ) );
		yield return StartCoroutine( CashScale( 1.3f, 1f ) );
	}

	private IEnumerator CashScale( float from, float to )
	{
		float ScaleTime = 0;
		while( ScaleTime < 0.02f )
		{
			float fLerp = Mathf.Lerp( from, to, ScaleTime / 0.02f );
			m_CashIcon.transform.localScale = new Vector3( fLerp, fLerp, fLerp );
			ScaleTime += Time.deltaTime;
			yield return null;
		}

		m_CashIcon.transform.localScale = new Vector3( to, to, to );
	}

	public IEnumerator RuneIconAnimation()
	{
		GameMgr.Sound.PlaySoundUI( SoundMgr.SoundUIKind.GetRune, 0.1f );

		yield return StartCoroutine( RuneScale( 1f, 1.3f ) );
		yield return StartCoroutine( RuneScale( 1.3f, 1f ) );
	}

	private IEnumerator RuneScale( float from, float to )
	{
		float ScaleTime = 0;

		while( ScaleTime < 0.02f )
		{
			float fLerp = Mathf.Lerp( from, to, ScaleTime / 0.02f );
			m_RuneIcon.transform.localScale = new Vector3( fLerp, fLerp, fLerp );
			ScaleTime += Time.deltaTime;
			yield return null;
		}
		m_RuneIcon.transform.localScale = new Vector3( to, to, to );
	}

	#endregion

	public GameObject BuildBtn
	{
		get { return m_BuildBtn; }
	}

	public GameObject BuildableCount
	{
		get { return m_BuildableCount; }
	}

	public GameObject BattleCheckBox
	{
		get { return m_BattleCheckBox; }
	}

	public GameObject BattleOccupationBtn
	{
		get { return m_BattleOccupationBtn; }
	}

	public GameObject BattleVersusBtn
	{
		get { return m_BattleVersusBtn; }
	}

	public GameObject BattleGuildWarBtn
	{
		get { return m_BattleGuildWarBtn; }
	}

	public GameObject BattleGuildRaidBtn
	{
		get { return m_BattleGuildRaidBtn; }
	}

	private void Awake()
	{
		// The money row, buff strip and badges are set up before anything is shown. All money
		// slots start hidden, and RefreshMoneyUILayout turns on the ones with a non-zero max.
		Init("UIMain", false);

		m_CashBuffInfo.Init(m_PcInfo.transform.Find("CashBuffBG"));
        
		for (int i = 0; i < (int)MoneyType.MAX; ++i)
		{
			m_MoneyUI[i].SetActive(false);
		}

		m_DefaultMoneyPos = m_MoneyUI[(int)MoneyType.CRYSTAL].transform.localPosition;
		// Needs CRYSTAL to have index 1 or more, since the step is measured to the slot of the
		// preceding money type.
		m_NextDirection = m_MoneyUI[(int)MoneyType.CRYSTAL - 1].transform.localPosition - m_MoneyUI[(int)MoneyType.CRYSTAL].transform.localPosition;

		m_WorkerCountObj.SetActive(false);
		
		m_BattleRankingBg.SetActive(false);

		m_NoticeAchieve.gameObject.SetActive(false);
		m_NoticeNewMail.gameObject.SetActive(false);
		m_NoticeTimeShop.gameObject.SetActive(false);

		m_GuildBuffIcon.gameObject.SetActive(false);
		m_GuildBuff.SetActive(false);

		GameMgr.Icon.SetIcon(m_TrainBoostIcon, IconResourceKind.GemPC);

		m_TrainBtn.SetActive(false);
		m_TrainBoostBtn.SetActive(false);

		m_GuildWarStateLabel.gameObject.SetActive(false);
	}

	private void Start()
	{
		// Event subscriptions live from Start to OnDestroy, not across enable and disable, so buff
		// and name updates still arrive while the HUD is hidden.
		RegisterCallback();
	}
	
	private void OnDestroy()
	{
		UnregisterCallback();
	}

	public override void InitData()
	{
		base.InitData();

		// Mutes this UI's open and close sounds, then sets money icons by name, "Icon_" plus the
		// MoneyType name, and the cash and rune icons by resource type.
		MuteUIOpenCloseSound(true);
		
		for (int i = 0; i < (int)MoneyType.MAX; ++i)
		{
			UISprite mMoneyIcon = m_MoneyIcon[i].GetComponent<UISprite>();
			GameMgr.Icon.SetIcon(mMoneyIcon, IconMgr.Type.Common, string.Format("Icon_{0}", ((MoneyType)i).ToString()));
		}

		UISprite cashIcon = m_CashIcon.GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(cashIcon, ResourceType.Cash, 0);

		UISprite runeIcon = m_RuneIcon.GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(runeIcon, ResourceType.Rune, 0);

		RefreshGuildRaidInfo();
	}
	
	public override bool Open(params object[] param)
	{
		if (!base.Open(param))
			return false;

		// Each successful open refreshes player info and the battle content locks.
		SetPcInfo();
		RefreshBattleLock();

		return true;
	}

	public override bool Close()
	{
		if (!base.Close())
			return false;
		
		return true;
	}

	private void OnEnable()
	{
        // Coroutines are started only where no handle is stored, and the 0.5 second Invoke_Update
        // tick is started only if it is not already running.
        for ( int i = 0; i < m_CoMoneyChanger.Length; ++i )
		{
			if (  null == m_CoMoneyChanger[i] )
			{
				m_CoMoneyChanger[i] = StartCoroutine( CoMoneyChanger( i ) );
			}
		}

		if ( null == m_CoRuneChanger[ 0 ] )
		{
			m_CoRuneChanger[ 0 ] = StartCoroutine( CoRuneChanger( 0 ) );
		}

		if ( null == m_CoCashChanger )
		{
			m_CoCashChanger = StartCoroutine( CoCashChanger() );
		}

		if( false == IsInvoking("Invoke_Update") )
		{
			InvokeRepeating("Invoke_Update", 0f, 0.5f);
		}
    }

	private void OnDisable()
	{
        // Handles are cleared after stopping, so the next OnEnable starts fresh coroutines that
        // resync with the live values.
        for ( int i = 0; i < m_CoMoneyChanger.Length; ++i )
		{
			if ( null == m_CoMoneyChanger[ i ] )
			{
				continue;
			}
			StopCoroutine( m_CoMoneyChanger[ i ] );
			m_CoMoneyChanger[i] = null;
		}

		if ( null != m_CoRuneChanger[ 0 ] )
		{
			StopCoroutine( m_CoRuneChanger[ 0 ] );
			m_CoRuneChanger[0] = null;

		}

		if ( null != m_CoCashChanger )
		{
			StopCoroutine( m_CoCashChanger );
			m_CoCashChanger = null;
		}

		CancelInvoke("Invoke_Update");
	}

	/// <summary>
	/// Scout mode also hides player info, while occupation mode keeps it. When a mode ends, the
	/// attendance button returns to the state stored by SetActiveSevenDay rather than simply being
	/// turned on.
	/// </summary>
	public void SetScoutMode( bool bSet = true )
	{
		UtilGameObject.SetActive(m_TrophyBtn.gameObject, !bSet);		
		UtilGameObject.SetActive(m_NaviBar, !bSet);
		UtilGameObject.SetActive(m_PcInfo, !bSet);

		if(bSet)
			UtilGameObject.SetActive(m_SevenAttandenceBtn, !bSet );
		else
			UtilGameObject.SetActive(m_SevenAttandenceBtn, m_bSevenAttendanceActive);
	}

	public void SetOccupationMode( bool bSet = true )
	{
		UtilGameObject.SetActive(m_TrophyBtn.gameObject, !bSet);
		UtilGameObject.SetActive(m_NaviBar, !bSet);

		if(bSet)
			UtilGameObject.SetActive(m_SevenAttandenceBtn, !bSet );
		else
			UtilGameObject.SetActive(m_SevenAttandenceBtn, m_bSevenAttendanceActive);
	}

	public void SetGuildRaidMode(bool bSet = true)
	{
		UtilGameObject.SetActive( m_BaseInfo, !bSet );

		UtilGameObject.SetActive(m_NaviBar, !bSet);

		if(bSet)
			UtilGameObject.SetActive(m_SevenAttandenceBtn, !bSet );
		else
			UtilGameObject.SetActive(m_SevenAttandenceBtn, m_bSevenAttendanceActive);
	}

	public void SetGuildWarState(GuildWarStateType eState)
	{
		// The state label is turned on first, then hidden again for NONE and END. REQUEST hides
		// the time label, and READY and FIGHT show it so Invoke_GuildWarTimer can update it.
		m_GuildWarStateLabel.gameObject.SetActive(true);

		switch(eState)
		{
			case GuildWarStateType.NONE:
			case GuildWarStateType.END:
				m_GuildWarStateLabel.gameObject.SetActive(false);
			break;

			case GuildWarStateType.REQUEST:
				m_GuildWarStateLabel.text = UIMgr.GetString("&(UI_GUILDWAR_STEP_REQUEST)");
				m_GuildWarTimeLabel.gameObject.SetActive(false);
				m_GuildWarRequestBG.SetActive(true);
				m_GuildWarTimeBG.SetActive(false);
				break;

			case GuildWarStateType.READY:
				m_GuildWarStateLabel.text = UIMgr.GetString("&(UI_GUILDWAR_STEP_READY)");
				m_GuildWarTimeLabel.gameObject.SetActive(true);
				m_GuildWarRequestBG.SetActive(false);
				m_GuildWarTimeBG.SetActive(true);
				break;

			case GuildWarStateType.FIGHT:
				m_GuildWarStateLabel.text = UIMgr.GetString("&(UI_GUILDWAR_STEP_WAR)");
				m_GuildWarTimeLabel.gameObject.SetActive(true);
				m_GuildWarRequestBG.SetActive(false);
				m_GuildWarTimeBG.SetActive(true);
				break;
		}
	}

	public void RefreshGuildRaidInfo()
	{
		// Starts from a blank, hidden state. The state label stays hidden when the switch leaves
		// its text empty, which is the NONE case.
		UtilGameObject.SetActive(m_GuildRaidTimeLabel.gameObject, false);
		m_GuildRaidStateLabel.text = string.Empty;

		switch (GameMgr.Guild.CurGuildRaidState)
		{
			case GuildRaidState.NONE:
				break;

			case GuildRaidState.READY:
				m_GuildRaidStateLabel.text = UIMgr.GetString("&(UI_REMAIN_TIME)");
				UtilGameObject.SetActive(m_GuildRaidTimeLabel.gameObject, true);
				break;

			case GuildRaidState.FIGHT:
				m_GuildRaidStateLabel.text = UIMgr.GetString("&(UI_GUILDRAID_CLOSING)");
				UtilGameObject.SetActive(m_GuildRaidTimeLabel.gameObject, true);
				break;
		}

		UtilGameObject.SetActive(m_GuildRaidStateLabel.gameObject, m_GuildRaidStateLabel.text != string.Empty);
	}

	public void RefreshBuildableCount()
	{
		// The badge hides at zero, but its label is written either way.
		uint count = GameMgr.PcOwn.GetBuildableCount();

		UtilGameObject.SetActive( BuildableCount, count != 0 );

		m_BuildableCountLabel.text = count.ToString();
	}

	public void RefreshUsableWorkerCount()
	{
		// The worker counter only appears with two or more workers, shown as "available/total".
		if(GameMgr.Worker.m_DicWorkerInfo.Count < 2)
		{
			UtilGameObject.SetActive( m_WorkerCountObj, false );
		}
		else
		{
			UtilGameObject.SetActive( m_WorkerCountObj, true );
			m_UsableWorkerCountLabel.text = UIMgr.MakeFraction(GameMgr.Worker.GetAvailableWorkerCount(0).ToString(), GameMgr.Worker.m_DicWorkerInfo.Count.ToString());
		}
	}
	
	public void RefreshGuildName()
	{
		// A missing guild info or a guild number of 0 both count as "no guild" and blank the
		// label.
		if (null == GameMgr.Guild.MyGuildInfoEx || ((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._GuildNo == 0)
		{
			m_GuildNameLabel.text = string.Empty;
		}
		else
		{
			m_GuildNameLabel.text = ((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._GuildNm;
		}
	}

	/// <summary>
	/// Caches the exp needed for the level, which RefreshExp divides by, so it has to run before
	/// RefreshExp, as SetPcInfo does.
	/// </summary>
	public void RefreshLevel()
	{
		m_MaxExp = GameMgr.PcOwn.m_PcLvUpTable.Exp;
		m_PcLevelLabel.text = GameMgr.PcOwn.PcLv.ToString();
	}

	public void RefreshExp()
	{
		m_PcExpProgressBar.fillAmount = (float)GameMgr.PcOwn.Exp / (float)m_MaxExp;
	}

	public void SetShowTrainBtn(bool trainBtn, bool boostBtn, uint needCash, uint needCashDiscount)
	{		
		UtilGameObject.SetActive(m_TrainBtn, trainBtn);
		UtilGameObject.SetActive(m_TrainBoostBtn, boostBtn);

		// The cost label is only updated when the boost button is shown.
		if (boostBtn)
			UIMgr.SetCashLabel(m_TrainBoostCost, needCash, needCashDiscount, GlobalValue.LABEL_WHITE);
	}
	  	
	private void SetPcInfo()
	{
		m_PcNameLabel.text = GameMgr.PcOwn.PcName;

		RefreshGuildName();

		RefeshTrophy();
		RefreshLevel();
		RefreshExp();
		RefreshUsableWorkerCount();
		RefreshMoney( true );
		RefreshMainHero();
	}

	public void RefreshMainHero()
	{
		TableObjectData main = GameMgr.TableObject.Get(GameMgr.PcOwn.MainHeroTID);
		if (null != main)
		{
			GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, main.Icon);
		}

		// The mask is refreshed even when no table row was found and the icon kept its old sprite.
		m_HeroIconMask.Refresh();
	}

	/// <summary>
	/// Called every 0.5 seconds while enabled, as started in OnEnable.
	/// </summary>
	private void Invoke_Update()
	{
		Invoke_RefreshGuildBuff();
		Invoke_GuildWarTimer();
		Invoke_GuildRaidTimer();
		m_CashBuffInfo.Update();
	}

	private void Invoke_RefreshGuildBuff()
	{
		if (!GameMgr.Proc.CurrentProcType.Equals(ProcBase.Type.Game))
			return;

		if (null == GameMgr.Guild)
			return;

		// Returns early when there is no guild buff and the buff widget is already hidden, so
		// nothing is rewritten in the common case.
		if(GameMgr.Guild.IsHavingBuff == false && m_GuildBuff.activeSelf == false)
			return;

		if(GameMgr.Guild.IsHavingBuff)
		{
			UtilGameObject.SetActive(m_GuildBuff, true);
			UtilGameObject.SetActive(m_GuildBuffIcon.gameObject, true);
			GameMgr.Icon.SetIcon(m_GuildBuffIcon, IconMgr.Type.Creature, GameMgr.Guild.BuffIconName);
			// Shows the time left until the buff's end time.
			m_GuildBuffTime.text = UIMgr.MakeTimeString(GameMgr.Guild.BuffEndTime-DateTime.UtcNow, 2, false, false);
		}
		else
		{
			UtilGameObject.SetActive(m_GuildBuffIcon.gameObject, false);
			UtilGameObject.SetActive(m_GuildBuff, false);
		}
	}
	
	private void Invoke_GuildWarTimer()
	{
		// The timers update only while their labels are active, which SetGuildWarState and
		// RefreshGuildRaidInfo control.
		if(m_GuildWarTimeLabel.gameObject.activeSelf == false)
			return;

		m_GuildWarTimeLabel.text = UIMgr.SecToTimeText(GameMgr.Guild.GuildWarRemainTime);
	}

	private void Invoke_GuildRaidTimer()
	{
		if (m_GuildRaidTimeLabel.gameObject.activeSelf == false)
			return;

		m_GuildRaidTimeLabel.text = UIMgr.SecToTimeText(GameMgr.Guild.GuildRaidRemainTime);
	}

	public Transform GetHeroUITr()
	{
		return m_HeroIcon.transform;
	}

	public IEnumerator HeroIconAnimation()
	{
		GameMgr.Sound.PlaySoundUI( SoundMgr.SoundUIKind.GetExp, 0.1f );

		// Like the currency icons, but scales only to 1.1.
		yield return StartCoroutine( HeroIconScale( 1f, 1.1f ) );
		yield return StartCoroutine( HeroIconScale( 1.1f, 1f ) );
	}

	private IEnumerator HeroIconScale( float from, float to )
	{
		float ScaleTime = 0;

		while( ScaleTime < 0.02f )
		{
			float fLerp = Mathf.Lerp( from, to, ScaleTime / 0.02f );
			m_HeroIcon.transform.localScale = new Vector3( fLerp, fLerp, fLerp );
			ScaleTime += Time.deltaTime;
			yield return null;
		}
		m_HeroIcon.transform.localScale = new Vector3( to, to, to );
	}

	private void RefreshBattleLock()
	{
		StructureHall hall = GameMgr.PcOwn.GetHallStructure();

		// 점령전 버튼 기능이 열렸으므로 잠금 기능이 필요 없습니다.
		UtilGameObject.SetActive(m_LockOccupation, false);

		// Versus stays locked without a hall or with the hall below level 2. Guild war and raid
		// are locked when their content option is 0, or otherwise when the guild has no tower.
		UtilGameObject.SetActive(m_LockVersus, hall == null || hall.m_Info._Lv < 2);

		var offLockGuildWar = GameMgr.GameOption.GetContentsOption((int)CONTENTS_KEY_TYPE.PLAYWAR);
		UtilGameObject.SetActive(m_LockGuildWar, offLockGuildWar == 0 ? true : !GameMgr.Guild.IsHavingGuildTower());

		var offLockGuildRaid = GameMgr.GameOption.GetContentsOption((int)CONTENTS_KEY_TYPE.RAID);
		UtilGameObject.SetActive(m_LockGuildRaid, offLockGuildRaid == 0 ? true : !GameMgr.Guild.IsHavingGuildTower());
	}

	public void RefreshAchievePopup()
	{
		// Achievement and daily reward counts are added together into one badge number.
		int cnt = GameMgr.PcOwn.m_nAchieveRecieveCount + GameMgr.PcOwn.m_nDailyRecieveCount;

		m_NoticeAchieve.gameObject.SetActive(cnt > 0);

		if(cnt > 0)
		{
			UILabel label = m_NoticeAchieve.Find("PopupCount").gameObject.GetComponent<UILabel>();
			if(label != null) label.text = UIMgr.MakeCommaNum(cnt);
		}

		RefreshNoticeMark();
	}

	public void RefreshNewMailPopup()
	{
		int cnt = GameMgr.PcOwn.m_MailInfoMap.Count;

		m_NoticeNewMail.gameObject.SetActive(cnt > 0);

		if(cnt > 0)
		{
			UILabel label = m_NoticeNewMail.Find("PopupCount").gameObject.GetComponent<UILabel>();
			if(label != null) label.text = UIMgr.MakeCommaNum(cnt);
		}

		RefreshNoticeMark();
	}

	public void RefreshFreeOpenEnablePopup()
	{
		TimeShopUI ui = GameMgr.UI.Get("UITimeShop") as TimeShopUI;
		// Returns when the time shop UI is not found.
		if (false == ui)
			return;

		bool bEnble = ui.IsFreeBoxEnable();

		m_NoticeTimeShop.gameObject.SetActive(bEnble);

		RefreshNoticeMark();
	}

	/// <summary>
	/// Turns the open and close tweens of both the battle and menu check boxes on or off together.
	/// </summary>
	public void SetActivePlayTweenBtn(bool bEnable)
	{
		UIPlayTween tween = BattleCheckBox.GetComponent<UIPlayTween>();
		tween.enabled = bEnable;

		tween = m_GameBtnsCheckBox.GetComponent<UIPlayTween>();
		tween.enabled = bEnable;
	}

	private void RegisterCallback()
	{
		GameMgr.PcOwn.m_PcBuffMgr.m_CallbackLifePcBuff += CallbackLifePcBuff;

		GameMgr.PcOwn.m_ChangePcName += CallbackChagePcName;
		
		GameMgr.Guild.m_ChangeGuildName += CallbackChageGuildName;
	}

	private void UnregisterCallback()
	{
		GameMgr.PcOwn.m_PcBuffMgr.m_CallbackLifePcBuff -= CallbackLifePcBuff;

		GameMgr.PcOwn.m_ChangePcName -= CallbackChagePcName;
		
		GameMgr.Guild.m_ChangeGuildName -= CallbackChageGuildName;
	}

	public void SetActiveSevenDay(bool bActive)
	{
		m_SevenAttandenceBtn.SetActive(bActive);
		m_bSevenAttendanceActive = bActive;
	}

	/// <summary>
	/// Clears object selection, gathering and worker selection and any building placement, then
	/// sends the chat UI back and closes each pop-out, skipping only the one named by eEvent. With
	/// the default Max, everything is reset.
	/// </summary>
	public void UnselectObject( Event eEvent = Event.Max )
	{
		GameMgr.ObjectSelector.Unselect();
		GameMgr.Gather.OnSelected( null );
		GameMgr.Worker.OnSelected( null );
		GameMgr.Build.CancelBuild();

		if( Event.Chatting != eEvent )
		{
			ChatUI chatUI = GameMgr.UI.Get("UIChat") as ChatUI;
			if (chatUI != null)
				chatUI.ReturnToBelong();
		}

		if( Event.BattleBtn != eEvent )
		{
			CloseToggleBtn( Toggle.BattleBtn );
		}
		
		if (Event.MenuBtn != eEvent)
		{
			CloseToggleBtn( Toggle.MenuBtn );
		}

		if( Event.PcBuff != eEvent )
		{
			CloseToggleBtn( Toggle.PcBuff );
		}
	}
}
