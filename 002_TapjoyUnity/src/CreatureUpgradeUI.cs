/*
 * Runs a barracks upgrade screen with three panels: a grid of upgradeable units, a selection panel
 * with next-level costs and stat changes, and an info panel with current stats. Open stores the
 * barracks found by the passed structure ID and shows the grid. Slot clicks fill m_SelectObject
 * with a TID and the player's current upgrade level, then switch panels through SetUpgradeUIState,
 * which rebuilds the panel being shown. Level rows are keyed by TID plus level, so TID+Lv is the
 * current row and TID+Lv+1 the next. Upgrade clicks check gold and whether the barracks is busy,
 * confirm through message boxes, and end in SendCreatureUpgrade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreatureUpgradeUI : WrapUIBase
{
	/// <summary>
	/// The three panels. SetUpgradeUIState turns on exactly one of m_UpgradeFrame,
	/// m_SelectFrameRear and m_InfoFrameRear for each value.
	/// </summary>
	public enum UpgradeUIState
	{
		Creature,
		UpgradeSelect,
		UpgradeInfo
	}

	/// <summary>
	/// Panel currently shown. Callback_Back reads it to decide between returning to the grid and
	/// closing the whole window.
	/// </summary>
	public CreatureUpgradeUI.UpgradeUIState m_eState;

	/// <summary>
	/// State the back button returns to. Every assignment in this class sets it to Creature, so
	/// Back from either sub-panel always lands on the grid.
	/// </summary>
	public CreatureUpgradeUI.UpgradeUIState m_ePreveState;

	private GameObject m_ScreenArea;

	private GameObject m_UpgradeFrame;

	private UIGrid m_Grid;

	private GameObject m_CreatureSlotItem;

	private GameObject m_SelectFrameRear;

	private UIGrid m_UpgradeStatGrid;

	/// <summary>
	/// Three cost rows, found in Awake as MoneyBG1 to MoneyBG3. They share indexes with
	/// m_UpgradeMoneyIcon, m_UpgradeMoneyLabel and the three entries of UnitUpgradeMoney.
	/// </summary>
	private GameObject[] m_UpgradeMoney = new GameObject[3];

	/// <summary>
	/// Child of CashButton that receives the two cash values drawn by UIMgr.SetCashLabel in
	/// UpdateSelectFrame.
	/// </summary>
	private GameObject m_CashPosition;

	private UILabel m_UpgradeTimeLabel;

	private GameObject m_InfoFrameRear;

	private UIGrid m_InfoStatGrid;

	private UILabel m_ToolTipText;

	private GameObject m_BackButton;

	private UILabel m_TitleText;

	private GameObject m_StatSlot;

	private Transform m_ViewTransfrom;

	/// <summary>
	/// Local position of ViewTransform, captured once in Awake before any preview model is parented
	/// under it.
	/// </summary>
	private Vector3 m_ViewPos;

	private GameObject m_BuffTextObject;

	public const int LINE_SLOT_COUNT = 5;

	private UISprite m_ViewBGSprite;

	/// <summary>
	/// Filled by InitData. Creature entries come first, sorted by OpenLv, and structure entries are
	/// appended after them. UpdateCreatureUpgrade filters this list by the player's race.
	/// </summary>
	private List<TableObjectData> m_UpgradeTableList = new List<TableObjectData>();

	/// <summary>
	/// Preview creature model. LoadViewUnit calls RemoveViewUnit first, so at most one of this
	/// field and m_ViewStructure refers to a loaded object after each load.
	/// </summary>
	private ResourceMgr.LoadedObjectCreature m_ViewCreature;

	private ResourceMgr.LoadedObjectStructure m_ViewStructure;

	/// <summary>
	/// Barracks ID passed to Open. The wait loops in the construct coroutines use it to fetch
	/// m_StructureBarrack again on every frame.
	/// </summary>
	private ushort m_uStructureBarrackID;

	private StructureBase m_StructureBarrack;

	private UISprite[] m_UpgradeMoneyIcon = new UISprite[3];

	private UILabel[] m_UpgradeMoneyLabel = new UILabel[3];

	/// <summary>
	/// Only _TID and _Lv are used. _Lv holds the current upgrade level, and the next level is
	/// always computed as _Lv + 1.
	/// </summary>
	private ObjectHeader m_SelectObject = new ObjectHeader();

	/// <summary>
	/// True when the selected table entry has Type 1. It picks the structure branch of
	/// LoadViewUnit.
	/// </summary>
	private bool m_bSelectStructure;

	/// <summary>
	/// Set by UpdateCreatureUpgrade for every slot that reaches the enabled branch, so it keeps the
	/// value from the last such slot. Callback_CashUpgradeClick passes it to the boost confirmation
	/// box.
	/// </summary>
	private Color m_CostBuffLabelColor = GlobalValue.LABEL_WHITE;

	public void Callback_Close()
	{
		this.Close();
	}

	/// <summary>
	/// The hardware or global back action leaves a sub-panel first. Only on the grid does it fall
	/// through to the base behaviour.
	/// </summary>
	public override void Callback_Back()
	{
		if (this.m_eState != CreatureUpgradeUI.UpgradeUIState.Creature)
		{
			this.Callback_BackButtonClik();
		}
		else
		{
			base.Callback_Back();
		}
	}

	/// <summary>
	/// Ignores the click unless the remembered previous state is Creature.
	/// </summary>
	public void Callback_BackButtonClik()
	{
		if (this.m_ePreveState != CreatureUpgradeUI.UpgradeUIState.Creature)
		{
			return;
		}
		this.SetUpgradeUIState(CreatureUpgradeUI.UpgradeUIState.Creature);
	}

	/// <summary>
	/// m_Bool is true only for slots that reached the enabled branch in UpdateCreatureUpgrade, so
	/// greyed slots ignore clicks. _TID, _Lv and m_bSelectStructure must be set before
	/// SetUpgradeUIState, because the UpgradeSelect case calls UpdateSelectFrame, which reads them
	/// at once.
	/// </summary>
	public void Callback_CreatureUpgradeClick(GameObject kGameObject)
	{
		UI_Data component = kGameObject.GetComponent<UI_Data>();
		if (component == null || !component.m_Bool)
		{
			return;
		}
		this.m_SelectObject._TID = component.m_UInt32;
		// UpgradeType.Creature is the upgrade category used for every lookup on this screen.
		this.m_SelectObject._Lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, component.m_UInt32);
		TableObjectData tableObjectData = GameMgr.TableObject.Get(this.m_SelectObject._TID);
		if (tableObjectData == null)
		{
			return;
		}
		// Type 1 marks a structure entry, and any other value is handled as a creature.
		this.m_bSelectStructure = (1 == (int)tableObjectData.Type);
		this.m_ePreveState = CreatureUpgradeUI.UpgradeUIState.Creature;
		this.SetUpgradeUIState(CreatureUpgradeUI.UpgradeUIState.UpgradeSelect);
		// During the barracks tutorial, choosing a unit moves the tutorial to its end step.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Barrack))
		{
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.StructureInfoEnd);
		}
	}

	/// <summary>
	/// Disabled during any tutorial. The state switch can come before m_SelectObject is filled
	/// because the UpgradeInfo case only toggles panels. UpdateInfoFrame fills the panel
	/// afterwards, using the TID passed in explicitly.
	/// </summary>
	public void Callback_InfoClick(GameObject kGameObject)
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			return;
		}
		UI_Data component = kGameObject.GetComponent<UI_Data>();
		if (component == null)
		{
			return;
		}
		this.m_ePreveState = CreatureUpgradeUI.UpgradeUIState.Creature;
		this.SetUpgradeUIState(CreatureUpgradeUI.UpgradeUIState.UpgradeInfo);
		this.m_SelectObject._TID = component.m_UInt32;
		this.m_SelectObject._Lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, component.m_UInt32);
		TableObjectData tableObjectData = GameMgr.TableObject.Get(this.m_SelectObject._TID);
		if (tableObjectData == null)
		{
			return;
		}
		this.m_bSelectStructure = (1 == (int)tableObjectData.Type);
		this.UpdateInfoFrame(component.m_UInt32);
	}

	public void Callback_SelectCreatureClick()
	{
	}

	/// <summary>
	/// Handles three situations: the barracks itself is under construction (flag), it is running
	/// another job (flag2), or it is idle. In the two busy cases, uValueA and uValueB receive the
	/// cash needed to finish the remaining time. The gold check uses only UnitUpgradeMoney[0] after
	/// the cost-decrease buff. An idle barracks with enough gold sends the upgrade directly, and
	/// every other outcome opens a confirmation or warning box.
	/// </summary>
	public void Callback_UpgradeClick()
	{
		bool flag = false;
		bool flag2 = false;
		uint uValueA = 0u;
		uint uValueB = 0u;
		JobInfo jobInfo = null;
		if (this.m_StructureBarrack.IsUpgrading())
		{
			GameMgr.Money.GetNeedCashAmountTime(this.m_StructureBarrack.m_StructureInfo._BuildRemainSec, this.m_StructureBarrack.m_TableNextLvStat.BuildTime, out uValueA, out uValueB, 1);
			flag = true;
		}
		else if (GameMgr.PcOwn.GetStructureJobInfo(this.m_StructureBarrack.m_Info._ID, out jobInfo))
		{
			// The job's TID plus its next level selects the row whose UpgradeTime is the full job
			// length. For example, job TID 5000 at upgrade level 2 reads row 5003.
			byte upgradeLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, jobInfo.m_StructureJob._Tid);
			int lv = upgradeLv + 1;
			TableObjectLvStatData tableObjectLvStatData = GameMgr.TableObjectLvStat.Get((uint)(jobInfo.m_StructureJob._Tid + lv));
			GameMgr.Money.GetNeedCashAmountTime(jobInfo.m_StructureJob._RemainSec, tableObjectLvStatData.UpgradeTime, out uValueA, out uValueB, 1);
			flag2 = true;
		}
		TableObjectData tableObjectData = GameMgr.TableObject.Get(this.m_SelectObject._TID);
		if (tableObjectData == null)
		{
			return;
		}
		// Row for the level being bought. A null row means there is no next level, and the click
		// then does nothing.
		TableObjectLvStatData tableObjectLvStatData2 = GameMgr.TableObjectLvStat.Get(this.m_SelectObject._TID + (uint)this.m_SelectObject._Lv + 1u);
		if (tableObjectLvStatData2 == null)
		{
			return;
		}
		ulong[] array = new ulong[3];
		for (int i = 0; i < 3; i++)
		{
			array[i] = tableObjectLvStatData2.UnitUpgradeMoney[i];
		}
		// 1 for creature entries (Type 0) and 0 otherwise. It tells the buff manager which kind of
		// cost is being reduced.
		byte byBuildingType = (tableObjectData.Type == 0) ? (byte)1 : (byte)0;
		ulong uNeedMoney = array[0];
		// The buff may lower uNeedMoney in place, and the check below uses that reduced gold
		// amount.
		GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.CostDecrease, 0, byBuildingType, ref uNeedMoney);
		MoneyMgr.FailedReasonFlag failedReasonFlag = GameMgr.Money.IsHavingEnoughMoney(uNeedMoney, MoneyType.Gold);
		// A result of 0 means no failure bits were set, so the player has enough gold.
		if (failedReasonFlag == 0)
		{
			if (flag)
			{
				MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BUILDING", UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_UPGRADE", new object[]
				{
					UIMgr.GetString("&(UI_Building)", new object[0])
				}), uValueA, uValueB, new MessageBox.CBFunc(this.MsgCB_UpgradeClickConstructOK), null, null, true);
				GameMgr.Message.MessageBoxUI(param, false, true);
			}
			else if (flag2)
			{
				MessageBox.Param param2 = new MessageBox.CashParam("MSG_BOX_TITLE_UPGRADING", UIMgr.GetString("MSG_BOX_CONTENTS_UPGRADING_AND_UPGRADE", new object[]
				{
					UIMgr.GetString("&(UI_WORD_UPGRADE)", new object[0])
				}), uValueA, uValueB, new MessageBox.CBFunc(this.MsgCB_UpgradeClickUpgradeOK), null, null, true);
				GameMgr.Message.MessageBoxUI(param2, false, true);
			}
			else
			{
				this.SendCreatureUpgrade(0);
				// Reports each non-zero cost as spending. Index j is cast to money kind 2 + j, and
				// the amount is negated. The values come from the table before the buff.
				for (int j = 0; j < 3; j++)
				{
					long num = (long)array[j];
					if (num != 0L)
					{
						GameMgr.Indicator.SendMoneyIndicator((IMoneyGetUseKind)(2 + j), -num, IMoneyGetUseReasonString.UnitUpgrade);
					}
				}
				// Closes right after sending, without waiting for the server's reply.
				this.Close();
			}
		}
		else if (BitMask.IsSet<MoneyMgr.FailedReasonFlag>(failedReasonFlag, MoneyMgr.FailedReasonFlag.MoneyLimit))
		{
			MessageBox.Param param3 = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK", null, MessageBox.MsgBoxStyle.Default, false);
			GameMgr.Message.MessageBoxUI(param3, false, true);
		}
		else if (flag)
		{
			MessageBox.Param param4 = new MessageBox.CashParam("MSG_BOX_TITLE_BUILDING", UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_BUY", new object[]
			{
				UIMgr.GetString("&(UI_Building)", new object[0])
			}), IconResourceKind.Gold, new MessageBox.CBFunc(this.MsgCB_UpgradeClickConstructOK), null, null, uValueA, uValueB);
			GameMgr.Message.MessageBoxUI(param4, false, true);
		}
		else if (flag2)
		{
			MessageBox.Param param5 = new MessageBox.CashParam("MSG_BOX_TITLE_UPGRADING", UIMgr.GetString("MSG_BOX_CONTENTS_UPGRADING_AND_BUY", new object[]
			{
				UIMgr.GetString("&(UI_WORD_UPGRADE)", new object[0])
			}), IconResourceKind.Gold, new MessageBox.CBFunc(this.MsgCB_UpgradeClickUpgradeOK), null, null, uValueA, uValueB);
			GameMgr.Message.MessageBoxUI(param5, false, true);
		}
		else
		{
			// Idle barracks but short on gold: offers to buy the resource with cash, passing zeros
			// for the time values. MsgCB_UpgradeClickOK handles the confirmation.
			MessageBox.Param param6 = new MessageBox.CashParam("MSG_MSGBOX_BUY_RESOURCE", "MSG_BOX_CONTENTS_BUY_RESOURCE", IconResourceKind.Gold, new MessageBox.CBFunc(this.MsgCB_UpgradeClickOK), null, null, 0u, 0u);
			GameMgr.Message.MessageBoxUI(param6, false, true);
		}
	}

	/// <summary>
	/// Reads the cash amount from slot 1 of the Btn entry, which stays 0 when no parameters arrive.
	/// With enough cash it finishes the construction in a coroutine. Otherwise it opens the cash
	/// shop and closes this window.
	/// </summary>
	public void MsgCB_UpgradeClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint num = 0u;
		uint uValue = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				uValue = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(uValue))
		{
			base.StartCoroutine(this.CoUpgradeClickConstructOK());
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
			this.Close();
		}
	}

	/// <summary>
	/// Sets the barracks' remaining build time to zero, then waits for the structure to report it
	/// is no longer upgrading before sending the unit upgrade.
	/// </summary>
	private IEnumerator CoUpgradeClickConstructOK()
	{
		this.m_StructureBarrack.SetBuildTime(0u, false, true, true);
		// GetStructure writes m_StructureBarrack through its out parameter on every pass. The loop
		// keeps yielding while the lookup fails or construction is still in progress.
		while (!GameMgr.PcOwn.GetStructure(this.m_uStructureBarrackID, out this.m_StructureBarrack) || this.m_StructureBarrack.IsUpgrading())
		{
			yield return null;
		}
		TableObjectLvStatData tblNextLvStat = GameMgr.TableObjectLvStat.Get(this.m_SelectObject._TID + (uint)this.m_SelectObject._Lv + 1u);
		if (tblNextLvStat == null)
		{
			yield break;
		}
		ulong[] uNeedMoneyArray = new ulong[3];
		for (int i = 0; i < 3; i++)
		{
			uNeedMoneyArray[i] = tblNextLvStat.UnitUpgradeMoney[i];
		}
		int nCashFlag = 0;
		// Checks all three table costs, without the cost-decrease buff. If any currency is short,
		// the request goes out with cash flag 4 instead of 0.
		if (GameMgr.Money.IsHavingEnoughMoney(uNeedMoneyArray) != 0)
		{
			nCashFlag = 4;
		}
		this.SendCreatureUpgrade(nCashFlag);
		this.Close();
		yield break;
	}

	/// <summary>
	/// Ends the barracks' running job by setting its remaining seconds to 0 and forcing a job-time
	/// update. It then sends the new upgrade at once, with no waiting loop. The window closes
	/// whether or not the cash check passed.
	/// </summary>
	public void MsgCB_UpgradeClickUpgradeOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint num = 0u;
		uint uValue = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				uValue = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(uValue))
		{
			JobInfo jobInfo;
			if (GameMgr.PcOwn.GetStructureJobInfo(this.m_StructureBarrack.m_Info._ID, out jobInfo))
			{
				jobInfo.m_StructureJob._RemainSec = 0u;
				// CashUseFlag.Force is passed together with the zeroed _RemainSec.
				this.m_StructureBarrack.SetStructureJobUpdateTime(jobInfo.m_StructureJob, CashUseFlag.Force);
			}
			TableObjectLvStatData tableObjectLvStatData = GameMgr.TableObjectLvStat.Get(this.m_SelectObject._TID + (uint)this.m_SelectObject._Lv + 1u);
			if (tableObjectLvStatData == null)
			{
				return;
			}
			ulong[] array2 = new ulong[3];
			for (int i = 0; i < 3; i++)
			{
				array2[i] = tableObjectLvStatData.UnitUpgradeMoney[i];
			}
			int nCashFlag = 0;
			if (GameMgr.Money.IsHavingEnoughMoney(array2) != 0)
			{
				nCashFlag = 4;
			}
			this.SendCreatureUpgrade(nCashFlag);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
		}
		this.Close();
	}

	/// <summary>
	/// Confirmation for buying missing gold with cash. If the cash check passes, the upgrade goes
	/// out with cash flag 4; otherwise the cash shop opens. The window closes in both cases.
	/// </summary>
	public void MsgCB_UpgradeClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint num = 0u;
		uint uValue = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				uValue = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(uValue))
		{
			this.SendCreatureUpgrade(4);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
		}
		this.Close();
	}

	/// <summary>
	/// Computes a full cash boost for the upgrade. It starts from the cash needed to finish the
	/// barracks' own construction, if any, and adds the cash equivalent of the buffed resource
	/// costs plus upgrade time. A job already running on the barracks is not counted here.
	/// </summary>
	public void Callback_CashUpgradeClick()
	{
		bool flag = false;
		uint num = 0u;
		uint num2 = 0u;
		if (this.m_StructureBarrack.IsUpgrading())
		{
			GameMgr.Money.GetNeedCashAmountTime(this.m_StructureBarrack.m_StructureInfo._BuildRemainSec, this.m_StructureBarrack.m_TableNextLvStat.BuildTime, out num, out num2, 1);
			flag = true;
		}
		TableObjectData tableObjectData = GameMgr.TableObject.Get(this.m_SelectObject._TID);
		if (tableObjectData == null)
		{
			return;
		}
		TableObjectLvStatData tableObjectLvStatData = GameMgr.TableObjectLvStat.Get(this.m_SelectObject._TID + (uint)this.m_SelectObject._Lv + 1u);
		if (tableObjectLvStatData == null)
		{
			return;
		}
		int num3 = 3;
		IconResourceKind[] array = new IconResourceKind[num3];
		ulong[] array2 = new ulong[num3];
		// Copies the three unit-upgrade costs. The next loop reduces each one in place with the
		// cost-decrease buff.
		for (int i = 0; i < num3; i++)
		{
			array[i] = (IconResourceKind)(2 + i);
			array2[i] = tableObjectLvStatData.UnitUpgradeMoney[i];
		}
		byte byBuildingType = (tableObjectData.Type == 0) ? (byte)1 : (byte)0;
		for (int j = 0; j < 3; j++)
		{
			GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.CostDecrease, 0, byBuildingType, ref array2[j]);
		}
		uint num4 = 0u;
		uint num5 = 0u;
		// The time parameter receives UpgradeTime for both arguments. GetNeedCashAmount converts
		// this whole bundle into two cash values.
		MoneyMgr.ResourceParam payAmount = new MoneyMgr.ResourceParam
		{
			Cash = tableObjectLvStatData.ReqCash,
			Money = new MoneyMgr.MoneyParam(array2),
			Time = new MoneyMgr.TimeParam(tableObjectLvStatData.UpgradeTime, tableObjectLvStatData.UpgradeTime)
		};
		MoneyMgr.FailedReasonFlag failedReasonFlag = GameMgr.Money.IsHavingEnoughMoney(payAmount.Money);
		// A money-limit failure stops the boost before any cash is computed.
		if (BitMask.IsSet<MoneyMgr.FailedReasonFlag>(failedReasonFlag, MoneyMgr.FailedReasonFlag.MoneyLimit))
		{
			MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK", null, MessageBox.MsgBoxStyle.Default, false);
			GameMgr.Message.MessageBoxUI(param, false, true);
			return;
		}
		GameMgr.Money.GetNeedCashAmount(payAmount, out num4, out num5);
		// Adds the boost cash to the construction-finish cash. For example, 10 and 12 from
		// construction plus 30 and 40 from the boost give 40 and 52.
		num += num4;
		num2 += num5;
		if (flag)
		{
			MessageBox.Param param2 = new MessageBox.CashParam("MSG_BOX_TITLE_BUILDING", UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_BUY", new object[]
			{
				UIMgr.GetString("&(UI_Building)", new object[0])
			}), num, num2, new MessageBox.CBFunc(this.MsgCB_UpgradeCashClickConstructOK), null, null, true);
			GameMgr.Message.MessageBoxUI(param2, false, true);
		}
		else
		{
			// The message shows the second total with thousands separators, followed by the unit's
			// localized name.
			string contnets = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", new object[]
			{
				UIMgr.MakeCommaNum(num2),
				UIMgr.GetString(tableObjectData.Name, new object[0])
			});
			MessageBox.Param param3 = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", contnets, num, num2, new MessageBox.CBFunc(this.MsgCB_UpgradeCashClickOK), this.m_CostBuffLabelColor, null, null, true);
			GameMgr.Message.MessageBoxUI(param3, false, true);
		}
	}

	/// <summary>
	/// With enough cash it sends flag 3, and SendCreatureUpgrade then starts coRefreshNewLvObject.
	/// The window stays open on success so the refresh can redraw it.
	/// </summary>
	public void MsgCB_UpgradeCashClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint num = 0u;
		uint uValue = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				uValue = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(uValue))
		{
			this.SendCreatureUpgrade(3);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
			this.Close();
		}
	}

	/// <summary>
	/// Same cash check as MsgCB_UpgradeCashClickOK, but on success it first waits out the barracks
	/// construction in a coroutine.
	/// </summary>
	public void MsgCB_UpgradeCashClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint num = 0u;
		uint uValue = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				uValue = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(uValue))
		{
			base.StartCoroutine(this.UpgradeCashClickConstructOK());
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
			this.Close();
		}
	}

	/// <summary>
	/// Zeroes the build time and waits as CoUpgradeClickConstructOK does. It then sends flag 3
	/// without checking gold again and without closing the window.
	/// </summary>
	private IEnumerator UpgradeCashClickConstructOK()
	{
		this.m_StructureBarrack.SetBuildTime(0u, false, true, true);
		while (!GameMgr.PcOwn.GetStructure(this.m_uStructureBarrackID, out this.m_StructureBarrack) || this.m_StructureBarrack.IsUpgrading())
		{
			yield return null;
		}
		this.SendCreatureUpgrade(3);
		yield break;
	}

	/// <summary>
	/// Caches UI parts by hierarchy path, so the prefab's child names must match these strings.
	/// Transform.Find returns null for a missing child, and the following .gameObject or
	/// GetComponent call then throws. The CreatureSlot and StatFrame templates are hidden here and
	/// cloned later.
	/// </summary>
	private void Awake()
	{
		base.Init("UICreatureUpgrade", false);
		this.m_ScreenArea = this.m_Transform.Find("UIRear/ScreenArea").gameObject;
		this.m_UpgradeFrame = this.m_ScreenArea.transform.Find("UpgradeFrame").gameObject;
		this.m_Grid = this.m_UpgradeFrame.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
		this.m_CreatureSlotItem = this.m_UpgradeFrame.transform.Find("Scroll View/CreatureSlot").gameObject;
		this.m_CreatureSlotItem.SetActive(false);
		this.m_SelectFrameRear = this.m_ScreenArea.transform.Find("SelectFrame").gameObject;
		this.m_UpgradeStatGrid = this.m_SelectFrameRear.transform.Find("Stat/Grid").GetComponent<UIGrid>();
		for (int i = 0; i < 3; i++)
		{
			// Child names are built from i + 1, giving MoneyBG1, MoneyBG2 and MoneyBG3.
			this.m_UpgradeMoney[i] = this.m_SelectFrameRear.transform.Find(string.Format("MoneyBG{0}", i + 1)).gameObject;
			this.m_UpgradeMoneyIcon[i] = this.m_UpgradeMoney[i].transform.Find("Icon").GetComponent<UISprite>();
			this.m_UpgradeMoneyLabel[i] = this.m_UpgradeMoney[i].transform.Find("Text").GetComponent<UILabel>();
		}
		Transform transform = this.m_SelectFrameRear.transform.Find("CashButton");
		this.m_CashPosition = transform.Find("CashPosition").gameObject;
		this.m_UpgradeTimeLabel = this.m_SelectFrameRear.transform.Find("UpgradeButton/TimeBG/Time").GetComponent<UILabel>();
		this.m_SelectFrameRear.SetActive(false);
		// The cash upgrade button is shown only when GameMgr.Proc.m_UseCashBtn is set.
		UtilGameObject.SetActive(transform.gameObject, GameMgr.Proc.m_UseCashBtn);
		this.m_InfoFrameRear = this.m_ScreenArea.transform.Find("InfoFrame").gameObject;
		this.m_InfoStatGrid = this.m_InfoFrameRear.transform.Find("Stat/Grid").GetComponent<UIGrid>();
		this.m_BuffTextObject = this.m_InfoFrameRear.transform.Find("BuffText").gameObject;
		this.m_BuffTextObject.SetActive(false);
		this.m_ToolTipText = this.m_InfoFrameRear.transform.Find("Tooltip/Text").GetComponent<UILabel>();
		this.m_InfoFrameRear.SetActive(false);
		this.m_BackButton = this.m_ScreenArea.transform.Find("Title/BackButton").gameObject;
		this.m_TitleText = this.m_ScreenArea.transform.Find("Title/Text").GetComponent<UILabel>();
		this.m_StatSlot = this.m_ScreenArea.transform.Find("StatFrame").gameObject;
		this.m_StatSlot.SetActive(false);
		this.m_ViewTransfrom = this.m_ScreenArea.transform.Find("ViewTransform");
		this.m_ViewPos = this.m_ViewTransfrom.localPosition;
		this.m_ViewBGSprite = this.m_ScreenArea.transform.Find("CreatureBG").GetComponent<UISprite>();
	}

	/// <summary>
	/// Makes two passes over the object table. The first keeps complete entries with Type 0, Kind 1
	/// and Property 0, then sorts them. The second appends complete Type 1, Kind 14 entries in
	/// dictionary order. As a result, structures always follow all creatures in the grid.
	/// </summary>
	public override void InitData()
	{
		base.InitData();
		Dictionary<uint, TableObjectData> dicData = GameMgr.TableObject._dicData;
		Dictionary<uint, TableObjectData>.Enumerator enumerator = dicData.GetEnumerator();
		// MoveNext is called once per entry, with the loop bounded by the dictionary's Count.
		for (int i = 0; i < dicData.Count; i++)
		{
			enumerator.MoveNext();
			if (enumerator.Current.Value.CompleteData != 0)
			{
				if (enumerator.Current.Value.Type == 0)
				{
					if (enumerator.Current.Value.Kind == 1)
					{
						if (enumerator.Current.Value.Property == 0u)
						{
							this.m_UpgradeTableList.Add(enumerator.Current.Value);
						}
					}
				}
			}
		}
		// List.Sort is not stable, so entries with equal OpenLv may come out in any order.
		this.m_UpgradeTableList.Sort((TableObjectData o1, TableObjectData o2) => o1.OpenLv.CompareTo(o2.OpenLv));
		enumerator = dicData.GetEnumerator();
		for (int j = 0; j < dicData.Count; j++)
		{
			enumerator.MoveNext();
			if (enumerator.Current.Value.CompleteData != 0)
			{
				if (enumerator.Current.Value.Type == 1)
				{
					if (enumerator.Current.Value.Kind == 14)
					{
						this.m_UpgradeTableList.Add(enumerator.Current.Value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Expects exactly one parameter, a boxed ushort. Unboxing a value of another type, such as an
	/// int, throws InvalidCastException. The structure lookup runs before base.Open, so an unknown
	/// ID never opens the window.
	/// </summary>
	public override bool Open(params object[] param)
	{
		if (param.Length != 1)
		{
			return false;
		}
		this.m_uStructureBarrackID = (ushort)param[0];
		if (!GameMgr.PcOwn.GetStructure(this.m_uStructureBarrackID, out this.m_StructureBarrack))
		{
			LogMgr.Error("CreatureUpgradeUI+Open()", "Fail : " + this.m_uStructureBarrackID);
			return false;
		}
		if (!base.Open(param))
		{
			return false;
		}
		this.m_BackButton.SetActive(false);
		this.SetUpgradeUIState(CreatureUpgradeUI.UpgradeUIState.Creature);
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Barrack))
		{
			// The barracks tutorial moves to its unit-selection step when this screen opens.
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.BarrackSelectUnit);
		}
		return true;
	}

	/// <summary>
	/// Cleanup runs only when the base close succeeds. It restores the last object selection, frees
	/// the preview model and hides the 3D UI camera.
	/// </summary>
	public override bool Close()
	{
		if (!base.Close())
		{
			return false;
		}
		GameMgr.ObjectSelector.LastSelect();
		this.RemoveViewUnit();
		GameMgr.ProcGame.Set3DUICameraShow(false, true);
		return true;
	}

	/// <summary>
	/// The Creature case rebuilds the grid, and that rebuild also frees the preview. UpgradeSelect
	/// rebuilds the selection panel and starts loading a preview. UpgradeInfo only toggles objects,
	/// so the caller must then call UpdateInfoFrame.
	/// </summary>
	public void SetUpgradeUIState(CreatureUpgradeUI.UpgradeUIState eState)
	{
		this.m_eState = eState;
		switch (this.m_eState)
		{
		case CreatureUpgradeUI.UpgradeUIState.Creature:
			this.m_UpgradeFrame.SetActive(true);
			this.m_SelectFrameRear.SetActive(false);
			this.m_InfoFrameRear.SetActive(false);
			this.m_BackButton.SetActive(false);
			this.m_ViewBGSprite.gameObject.SetActive(false);
			this.UpdateCreatureUpgrade();
			break;
		case CreatureUpgradeUI.UpgradeUIState.UpgradeSelect:
			this.m_SelectFrameRear.SetActive(true);
			this.m_UpgradeFrame.SetActive(false);
			this.m_InfoFrameRear.SetActive(false);
			this.m_BackButton.SetActive(true);
			this.m_ViewBGSprite.gameObject.SetActive(true);
			this.UpdateSelectFrame();
			break;
		case CreatureUpgradeUI.UpgradeUIState.UpgradeInfo:
			this.m_InfoFrameRear.SetActive(true);
			this.m_SelectFrameRear.SetActive(false);
			this.m_UpgradeFrame.SetActive(false);
			this.m_BackButton.SetActive(true);
			this.m_ViewBGSprite.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Coroutine that loads a preview model for uTID and places it under m_ViewTransfrom. The
	/// structure branch adds addLv to m_SelectObject._Lv. The creature branch uses
	/// m_SelectObject._Lv unchanged, so addLv affects only structure previews.
	/// </summary>
	public IEnumerator LoadViewUnit(uint uTID, byte addLv = 0)
	{
		this.RemoveViewUnit();
		if (this.m_bSelectStructure)
		{
			GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Structure);
			ObjectInfo kInfo = new StructureInfo();
			kInfo._ID = 55000;
			kInfo._Lv = (byte)(this.m_SelectObject._Lv + addLv);
			kInfo._TID = uTID;
			kInfo._MasterID = GameMgr.PcOwn.PcNo;
			// The shape comes from the level row at TID + level. If either that row or the shape
			// row is missing, the coroutine ends without a model.
			TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + (uint)kInfo._Lv);
			if (tblObjectLv == null)
			{
				yield break;
			}
			TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
			if (tblShape == null)
			{
				yield break;
			}
			this.m_ViewStructure = (GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Structure, tblShape.BodyH, tblShape.AssetBundle, kInfo, null) as ResourceMgr.LoadedObjectStructure);
			// Yields until the loader sets m_bLoad. If RemoveViewUnit clears the field during
			// loading, for example from Close, the loop exits and the null check below ends the
			// coroutine.
			while (this.m_ViewStructure != null && !this.m_ViewStructure.m_bLoad)
			{
				yield return null;
			}
			if (this.m_ViewStructure == null)
			{
				yield break;
			}
			// Moves the model onto the 3D_UI layer so the 3D UI camera renders it.
			UtilGameObject.SetLayer(this.m_ViewStructure.m_GameObject, "3D_UI", true);
			UtilGameUI.GetViewTransfromPosition(this.m_ViewTransfrom, UtilGameUI.PosType.XOnly);
			this.m_ViewStructure.m_GameObject.transform.parent = this.m_ViewTransfrom;
			Vector3 localPosition = Vector3.zero;
			localPosition.y += tblShape.UIHeight;
			this.m_ViewStructure.m_GameObject.transform.localPosition = localPosition;
			this.m_ViewStructure.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Structure_Rot);
			float fUIScale = this.m_ViewStructure.m_ObjectBase.m_TableShapeData.UIScale;
			Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);
			// Uniform UIScale from the shape table, adjusted by the performance manager for the
			// screen ratio.
			this.m_ViewStructure.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);
			// Particle effects on the structure are rescaled to the model's x scale so they keep
			// matching its size.
			if (null != this.m_ViewStructure.m_ObjectBase.m_StructureEffect)
			{
				for (int i = 0; i < this.m_ViewStructure.m_ObjectBase.m_StructureEffect.m_SetEffectLoadList.Count; i++)
				{
					EffectMgr.EffectLoad effectLoad = this.m_ViewStructure.m_ObjectBase.m_StructureEffect.m_SetEffectLoadList[i];
					ParticleScaler componentForce = UtilGameObject.GetComponentForce<ParticleScaler>(effectLoad.m_GameObject);
					componentForce.SetEffectScale(this.m_ViewStructure.m_GameObject.transform.localScale.x, InputMgr.s_Layer3DUI, 1f);
				}
			}
		}
		else
		{
			GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Creature);
			CreatureInfo info = new CreatureInfo();
			info._ID = 55000;
			info._Lv = this.m_SelectObject._Lv;
			info._TID = uTID;
			info._MasterID = GameMgr.PcOwn.PcNo;
			TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + (uint)info._Lv);
			if (tblObjectLv == null)
			{
				yield break;
			}
			TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
			if (tblShape == null)
			{
				yield break;
			}
			this.m_ViewCreature = (GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.BodyH, tblShape.AssetBundle, info, null) as ResourceMgr.LoadedObjectCreature);
			while (this.m_ViewCreature != null && !this.m_ViewCreature.m_bLoad)
			{
				yield return null;
			}
			if (this.m_ViewCreature == null)
			{
				yield break;
			}
			UtilGameObject.SetLayer(this.m_ViewCreature.m_GameObject, "3D_UI", true);
			// Loads the matcap texture from Texture/Shader/ plus the shape's MatCap name and
			// applies it as the character shader.
			Texture kMatCap = GameMgr.Resource.LoadTexture("Texture/Shader/" + tblShape.MatCap);
			UtilGameObject.SetMatCapCharacterShader(this.m_ViewCreature.m_GameObject, kMatCap);
			CompNavMesh compNavMesh = this.m_ViewCreature.m_GameObject.GetComponent<CompNavMesh>();
			// The preview copy has NavMeshStart(false) called on it when it carries a CompNavMesh.
			if (compNavMesh != null)
			{
				compNavMesh.NavMeshStart(false);
			}
			UtilGameUI.GetViewTransfromPosition(this.m_ViewTransfrom, UtilGameUI.PosType.XY);
			this.m_ViewCreature.m_GameObject.transform.parent = this.m_ViewTransfrom;
			Vector3 localPosition = GlobalValue.s_UI_Creature_Pos;
			localPosition.y += tblShape.UIHeight;
			this.m_ViewCreature.m_GameObject.transform.localPosition = localPosition;
			this.m_ViewCreature.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Creature_Rot);
			float fUIScale = this.m_ViewCreature.m_ObjectBase.m_TableShapeData.UIScale;
			Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);
			this.m_ViewCreature.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);
		}
		yield break;
	}

	/// <summary>
	/// Frees whichever preview is loaded and clears the field, so a second call does nothing.
	/// </summary>
	private void RemoveViewUnit()
	{
		if (this.m_ViewCreature != null)
		{
			GameMgr.Resource.Remove(this.m_ViewCreature, false);
			this.m_ViewCreature = null;
		}
		if (this.m_ViewStructure != null)
		{
			GameMgr.Resource.Remove(this.m_ViewStructure, false);
			this.m_ViewStructure = null;
		}
	}

	/// <summary>
	/// Destroys the old slots, then creates one slot for each table entry of the player's race.
	/// Each slot starts grey and unclickable (m_Bool false), and the first matching case sets its
	/// text: no next row, job running for this TID, level at MaxLv, level requirements met
	/// (enabled), or a level-requirement message. The null-row case must come first because the
	/// enabled branch reads that row.
	/// </summary>
	public void UpdateCreatureUpgrade()
	{
		this.RemoveViewUnit();
		JobInfo jobInfo = null;
		// jobInfo stays null when the barracks runs no job. The later checks test for null and
		// ignore the return value.
		GameMgr.PcOwn.GetStructureJobInfo(this.m_StructureBarrack.m_Info._ID, out jobInfo);
		if (this.m_Grid.transform.childCount != 0)
		{
			List<Transform> childList = this.m_Grid.GetChildList();
			for (int i = 0; i < childList.Count; i++)
			{
				// DestroyImmediate is used so the grid's child list and Reposition see only the
				// slots created below.
				UnityEngine.Object.DestroyImmediate(childList[i].gameObject);
			}
			childList.Clear();
		}
		for (int j = 0; j < this.m_UpgradeTableList.Count; j++)
		{
			TableObjectData tableObjectData = this.m_UpgradeTableList[j];
			if (tableObjectData != null)
			{
				if ((int)tableObjectData.Race == (int)GameMgr.PcOwn.Race)
				{
					byte upgradeLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, tableObjectData.TID);
					TableObjectLvStatData tableObjectLvStatData = GameMgr.TableObjectLvStat.Get(tableObjectData.TID + (uint)upgradeLv + 1u);
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.m_CreatureSlotItem);
					gameObject.name = "Scroll Item " + j;
					gameObject.transform.parent = this.m_Grid.transform;
					gameObject.transform.localPosition = Vector3.zero;
					gameObject.transform.localScale = Vector3.one;
					UISprite component = gameObject.transform.Find("Icon").GetComponent<UISprite>();
					bool flag = 0 != (int)tableObjectData.Type;
					GameMgr.Icon.SetIcon(component, (!flag) ? IconMgr.Type.Creature : IconMgr.Type.Structure, tableObjectData.Icon);
					// Structure icons are raised by a quarter of their height. For example, a
					// height of 80 places the icon at y = 20.
					if (flag)
					{
						float height = (float)component.height;
						Vector3 localPosition = component.transform.localPosition;
						localPosition.y = height / 4f;
						component.transform.localPosition = localPosition;
					}
					// Both the info button and the slot carry the TID, which Callback_InfoClick
					// and Callback_CreatureUpgradeClick read.
					gameObject.transform.Find("InfoButton").GetComponent<UI_Data>().m_UInt32 = tableObjectData.TID;
					gameObject.GetComponent<UI_Data>().m_UInt32 = tableObjectData.TID;
					gameObject.GetComponent<UI_Data>().m_Bool = false;
					component.GrayScale(true);
					gameObject.transform.Find("Enable").gameObject.SetActive(false);
					gameObject.transform.Find("Disable").gameObject.SetActive(true);
					if (tableObjectLvStatData == null)
					{
						gameObject.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("&(UI_BTN_LABEL_MAXLEVEL)", new object[0]);
					}
					else if (jobInfo != null && jobInfo.m_StructureJob._Tid == tableObjectData.TID)
					{
						gameObject.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSG_BOX_TITLE_UPGRADING", new object[0]);
					}
					else if ((int)upgradeLv >= (int)tableObjectData.MaxLv)
					{
						gameObject.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSG_UPGRADE_MAXLEVEL", new object[0]);
					}
					else if (GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall) >= tableObjectData.OpenLv && GameMgr.PcOwn.GetStructureLevel(StructureKind.Barrack) >= (ushort)tableObjectLvStatData.LimitLevel)
					{
						component.GrayScale(false);
						gameObject.transform.Find("Enable").gameObject.SetActive(true);
						gameObject.transform.Find("Disable").gameObject.SetActive(false);
						int sec = (int)tableObjectLvStatData.UpgradeTime;
						byte b = (!flag) ? (byte)1 : (byte)0;
						Color color = GlobalValue.LABEL_WHITE;
						gameObject.transform.Find("Enable/TimeText").GetComponent<UILabel>().text = UIMgr.SecToTimeText(sec);
						gameObject.transform.Find("Enable/TimeText").GetComponent<UILabel>().color = color;
						ulong num = tableObjectLvStatData.UnitUpgradeMoney[0];
						// Returns whether a cost-decrease buff applied, and lowers num in place.
						// The flag then picks the label colour.
						bool flag2 = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.CostDecrease, 0, b, ref num);
						this.m_CostBuffLabelColor = ((!flag2) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_POSITIVE);
						UILabel component2 = gameObject.transform.Find("Enable/GoldText").GetComponent<UILabel>();
						component2.text = UIMgr.MakeCommaNum(num);
						PcBuffMgr.SetLabelColorByMoney(ref component2, flag2, num, MoneyType.Gold);
						UISprite component3 = gameObject.transform.Find("Enable/GoldIcon").GetComponent<UISprite>();
						GameMgr.Icon.SetIcon(component3, IconResourceKind.Gold, 0);
						gameObject.GetComponent<UI_Data>().m_Bool = true;
					}
					else
					{
						// Builds a localization key from the uppercased race name and names
						// whichever building is too low. The town hall check comes first.
						RaceType race = (RaceType)tableObjectData.Race;
						if (GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall) < tableObjectData.OpenLv)
						{
							string arg = UIMgr.GetString(string.Format("&(OBJTBL_NAME_STRUCTURE_{0}TOWNHALL)", race.ToString().ToUpper()), new object[0]);
							gameObject.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_LEVEL_LIMIT", new object[]
							{
								tableObjectData.OpenLv,
								arg
							});
						}
						else
						{
							string arg2 = UIMgr.GetString(string.Format("&(OBJTBL_NAME_STRUCTURE_{0}BARRACKS)", race.ToString().ToUpper()), new object[0]);
							gameObject.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_LEVEL_LIMIT", new object[]
							{
								tableObjectLvStatData.LimitLevel,
								arg2
							});
						}
					}
					gameObject.transform.Find("NameText").GetComponent<UILabel>().text = UIMgr.GetString(tableObjectData.Name, new object[0]);
					gameObject.SetActive(true);
				}
			}
		}
		// Lays out the new slots, refreshes the panel and resets the scroll position, so the
		// rebuilt list is drawn correctly.
		this.m_Grid.Reposition();
		this.m_Grid.transform.parent.GetComponent<UIPanel>().Refresh();
		this.m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		// Title priority: barracks construction first, then a running job, then the default title.
		if (this.m_StructureBarrack.IsUpgrading())
		{
			this.m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_BUILDING", new object[0]);
		}
		else if (jobInfo != null)
		{
			this.m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_UPGRADING", new object[0]);
		}
		else
		{
			this.m_TitleText.text = UIMgr.GetString("MSG_CREATUREUPGRADE_TITLE", new object[0]);
		}
	}

	/// <summary>
	/// Starts the next-level preview (addLv 1) and the background, then needs both the current and
	/// next level rows. If either row is missing, the method returns after the preview has already
	/// started. Costs use only the buffed gold amount. The label turns red when gold is short, the
	/// positive colour when a buff applied, and white otherwise.
	/// </summary>
	public void UpdateSelectFrame()
	{
		base.StartCoroutine(this.LoadViewUnit(this.m_SelectObject._TID, 1));
		this.UpdateBGSprite(this.m_SelectObject._TID);
		TableObjectData tableObjectData = GameMgr.TableObject.Get(this.m_SelectObject._TID);
		if (tableObjectData == null)
		{
			return;
		}
		TableObjectLvStatData tableObjectLvStatData = GameMgr.TableObjectLvStat.Get(this.m_SelectObject._TID + (uint)this.m_SelectObject._Lv);
		if (tableObjectLvStatData == null)
		{
			return;
		}
		TableObjectLvStatData tableObjectLvStatData2 = GameMgr.TableObjectLvStat.Get(this.m_SelectObject._TID + (uint)this.m_SelectObject._Lv + 1u);
		if (tableObjectLvStatData2 == null)
		{
			return;
		}
		// Gold cost is cast to int before the buff lookup reduces it in place.
		int num = (int)tableObjectLvStatData2.UnitUpgradeMoney[0];
		byte byBuildingType = (tableObjectData.Type != 1) ? (byte)1 : (byte)0;
		bool affectPcBuffValue = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.CostDecrease, 0, byBuildingType, ref num);
		Color color = GlobalValue.LABEL_WHITE;
		if (GameMgr.Money.IsHavingEnoughMoney((ulong)num, MoneyType.Gold) == 0)
		{
			color = ((!affectPcBuffValue) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_POSITIVE);
		}
		else
		{
			color = GlobalValue.LABEL_RED;
		}
		// Each of the three rows is visible only when its table cost at that index is non-zero.
		for (int i = 0; i < 3; i++)
		{
			this.m_UpgradeMoney[i].SetActive(tableObjectLvStatData2.UnitUpgradeMoney[i] != 0uL);
			GameMgr.Icon.SetIcon(this.m_UpgradeMoneyIcon[i], IconResourceKind.Gold, i);
			this.m_UpgradeMoneyLabel[i].text = UIMgr.MakeCommaNum(num);
			this.m_UpgradeMoneyLabel[i].color = color;
		}
		int sec = (int)tableObjectLvStatData2.UpgradeTime;
		this.m_UpgradeTimeLabel.text = UIMgr.SecToTimeText(sec);
		this.m_UpgradeTimeLabel.color = GlobalValue.LABEL_WHITE;
		// Only the gold slot is filled. Together with ReqCash, upgrade time and the worker data,
		// this gives the two cash values for the cash button.
		ulong[] array = new ulong[3];
		array[0] = (ulong)num;
		uint num2 = 0u;
		uint num3 = 0u;
		MoneyMgr.ResourceParam payAmount = new MoneyMgr.ResourceParam
		{
			Cash = tableObjectLvStatData2.ReqCash,
			Money = new MoneyMgr.MoneyParam(array),
			Time = new MoneyMgr.TimeParam((uint)sec, (uint)sec),
			Worker = new MoneyMgr.WorkerParam(tableObjectLvStatData2.ReqWorker, tableObjectLvStatData2.BuildTime)
		};
		GameMgr.Money.GetNeedCashAmount(payAmount, out num2, out num3);
		color = ((!affectPcBuffValue) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_POSITIVE);
		UIMgr.SetCashLabel(this.m_CashPosition, num2, num3, color, true);
		if (this.m_UpgradeStatGrid.transform.childCount != 0)
		{
			List<Transform> childList = this.m_UpgradeStatGrid.GetChildList();
			for (int j = 0; j < childList.Count; j++)
			{
				UnityEngine.Object.DestroyImmediate(childList[j].gameObject);
			}
			childList.Clear();
		}
		// Creature entries show HP, training gold and training time as current values with
		// next-minus-current changes, followed by a blank spacer. DPS is Atk × AS / 120: Atk 40
		// with AS 90 gives 30, and Atk 44 with the same AS gives 33, a change of 3.
		if (tableObjectData.Type == 0)
		{
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.HP, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData.HP), UIMgr.MakeCommaNum(tableObjectLvStatData2.HP - tableObjectLvStatData.HP), false, true);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.TrainingGold, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData.ReqMoney[0]), UIMgr.MakeCommaNum(tableObjectLvStatData2.ReqMoney[0] - tableObjectLvStatData.ReqMoney[0]), false, true);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.TrainingTime, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData.BuildTime), UIMgr.MakeCommaNum(tableObjectLvStatData2.BuildTime - tableObjectLvStatData.BuildTime), false, true);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Empty, this.m_UpgradeStatGrid.transform, string.Empty, string.Empty, false, false);
			float num4 = (float)tableObjectLvStatData.Atk * ((float)tableObjectLvStatData.AS / 120f);
			float num5 = (float)tableObjectLvStatData2.Atk * ((float)tableObjectLvStatData2.AS / 120f) - num4;
			string dpsstring = UIMgr.GetDPSString(num4);
			string dpsstring2 = UIMgr.GetDPSString(num5);
			float num6 = 0f;
			float num7 = 0f;
			// Listed TIDs change the DPS row's icon or add one skill row. Skill rows look up
			// SkillTID + level for the current row and + 1 for the next, like the object rows.
			switch (this.m_SelectObject._TID)
			{
			case 20200u:
			case 120200u:
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.HealDPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
				break;
			default:
				if (this.m_SelectObject._TID != 120400u)
				{
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
				}
				else
				{
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
					TableSkillValueData tableSkillValueData = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[1] + (uint)this.m_SelectObject._Lv);
					TableSkillValueData tableSkillValueData2 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[1] + (uint)this.m_SelectObject._Lv + 1u);
					num6 = tableSkillValueData.Value;
					num7 = tableSkillValueData2.Value - tableSkillValueData.Value;
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.ProtectionHP, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(num6), UIMgr.MakeCommaNum(num7), false, true);
				}
				break;
			case 220200u:
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
				TableSkillValueData tableSkillValueData3 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)this.m_SelectObject._Lv);
				TableSkillValueData tableSkillValueData4 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)this.m_SelectObject._Lv + 1u);
				num6 = tableSkillValueData3.Value;
				num7 = tableSkillValueData4.Value - tableSkillValueData3.Value;
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.SummonLevel, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(num6), UIMgr.MakeCommaNum(num7), false, true);
				break;
			case 220300u:
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
				TableSkillValueData tableSkillValueData5 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[1] + (uint)this.m_SelectObject._Lv);
				TableSkillValueData tableSkillValueData6 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[1] + (uint)this.m_SelectObject._Lv + 1u);
				num6 = tableSkillValueData5.Value;
				num7 = tableSkillValueData6.Value - tableSkillValueData5.Value;
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.BloodSucking, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(num6), UIMgr.MakeCommaNum(num7), true, true);
				break;
			case 220400u:
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
				TableSkillValueData tableSkillValueData7 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)this.m_SelectObject._Lv);
				TableSkillValueData tableSkillValueData8 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)this.m_SelectObject._Lv + 1u);
				num6 = tableSkillValueData7.Value;
				num7 = tableSkillValueData8.Value - tableSkillValueData7.Value;
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.SoulAddDamage, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(num6), UIMgr.MakeCommaNum(num7), false, true);
				break;
			case 220500u:
			{
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_UpgradeStatGrid.transform, dpsstring, dpsstring2, false, true);
				// Follows the attack skill to its first added skill. The count row shows the
				// MaxCount change between the two levels.
				TableSkillData tableSkillData = GameMgr.TableSkill.Get(tableObjectData.AttackSkillTID);
				TableSkillData tableSkillData2 = GameMgr.TableSkill.Get(tableSkillData.AddSkillTID[0]);
				TableSkillValueData tableSkillValueData9 = GameMgr.TableSkillValue.Get(tableSkillData2.TID + (uint)this.m_SelectObject._Lv);
				TableSkillValueData tableSkillValueData10 = GameMgr.TableSkillValue.Get(tableSkillData2.TID + (uint)this.m_SelectObject._Lv + 1u);
				num6 = (float)tableSkillValueData9.MaxCount;
				num7 = (float)(tableSkillValueData10.MaxCount - tableSkillValueData9.MaxCount);
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.BugSummonCount, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(num6), UIMgr.MakeCommaNum(num7), false, true);
				break;
			}
			}
		}
		else if ((int)tableObjectData.Race == 1)
		{
			int num8 = (tableObjectLvStatData.Atk != 0) ? tableObjectLvStatData.Atk : tableObjectLvStatData.SAtk;
			int num9 = (tableObjectLvStatData2.Atk != 0) ? tableObjectLvStatData2.Atk : tableObjectLvStatData2.SAtk;
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Attack, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(num8), UIMgr.MakeCommaNum(num9 - num8), false, true);
		}
		else if ((int)tableObjectData.Race == 2)
		{
			TableSkillData tableSkillData3 = GameMgr.TableSkill.Get(tableObjectData.AttackSkillTID);
			TableSkillValueData tableSkillValueData11 = GameMgr.TableSkillValue.Get(tableObjectData.AttackSkillTID + (uint)this.m_SelectObject._Lv);
			TableSkillValueData tableSkillValueData12 = GameMgr.TableSkillValue.Get(tableObjectData.AttackSkillTID + (uint)this.m_SelectObject._Lv + 1u);
			float num9 = tableSkillValueData12.AffectTime - tableSkillValueData11.AffectTime;
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AffectTime, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData11.AffectTime, 2), UIMgr.MakeCommaNum(num9, 2), false, true);
			float num10 = tableSkillValueData12.Value - tableSkillValueData11.Value;
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Speed_DeBuff, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(Mathf.Abs(tableSkillValueData11.Value), 2), UIMgr.MakeCommaNum(Mathf.Abs(num10), 2), true, true);
			// Added skill rows appear only when both level rows exist. The first added skill is
			// cast to stat kind 4, and later ones to kind 3 with the last flag set.
			for (int k = 0; k < tableSkillData3.AddSkillTID.Count; k++)
			{
				TableSkillValueData tableSkillValueData13 = GameMgr.TableSkillValue.Get(tableSkillData3.AddSkillTID[k] + (uint)this.m_SelectObject._Lv);
				TableSkillValueData tableSkillValueData14 = GameMgr.TableSkillValue.Get(tableSkillData3.AddSkillTID[k] + (uint)this.m_SelectObject._Lv + 1u);
				if (tableSkillValueData13 != null)
				{
					if (tableSkillValueData14 != null)
					{
						float num11 = tableSkillValueData14.Value - tableSkillValueData13.Value;
						UIMgr.AddStatSlot(this.m_StatSlot, (IconStatKind)((k != 0) ? 3 : 4), this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(Mathf.Abs(tableSkillValueData13.Value), 2), UIMgr.MakeCommaNum(Mathf.Abs(num11), 2), k != 0, true);
					}
				}
			}
		}
		else
		{
			TableSkillValueData tableSkillValueData15 = GameMgr.TableSkillValue.Get(tableObjectData.AttackSkillTID + (uint)this.m_SelectObject._Lv);
			TableSkillValueData tableSkillValueData16 = GameMgr.TableSkillValue.Get(tableObjectData.AttackSkillTID + (uint)this.m_SelectObject._Lv + 1u);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Attack_Per, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData15.Value, 2), UIMgr.MakeCommaNum(tableSkillValueData16.Value - tableSkillValueData15.Value, 2), true, true);
			TableSkillData tableSkillData4 = GameMgr.TableSkill.Get(tableObjectData.AttackSkillTID);
			for (int l = 0; l < tableSkillData4.AddSkillTID.Count; l++)
			{
				TableSkillValueData tableSkillValueData17 = GameMgr.TableSkillValue.Get(tableSkillData4.AddSkillTID[l] + (uint)this.m_SelectObject._Lv);
				TableSkillValueData tableSkillValueData18 = GameMgr.TableSkillValue.Get(tableSkillData4.AddSkillTID[l] + (uint)this.m_SelectObject._Lv + 1u);
				if (tableSkillValueData17 != null)
				{
					if (tableSkillValueData18 != null)
					{
						UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Attack, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData17.Value, 2), UIMgr.MakeCommaNum(tableSkillValueData18.Value - tableSkillValueData17.Value, 2), false, true);
					}
				}
			}
		}
		// The experience row always comes last and shows the next level's value with no change
		// column.
		UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Exp, this.m_UpgradeStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData2.Exp), string.Empty, false, false);
		this.m_UpgradeStatGrid.Reposition();
		// The title shows the level being bought, _Lv + 1.
		this.m_TitleText.text = UIMgr.GetString("MSGV_SELECTUI_LVNAME_UPGRADE", new object[]
		{
			this.m_SelectObject._Lv + 1,
			UIMgr.GetString(tableObjectData.Name, new object[0])
		});
	}

	/// <summary>
	/// Shows the current level (addLv 0). Creature stats use the upgrade level read here, while the
	/// structure branches use m_SelectObject._Lv. Callback_InfoClick sets both from the same lookup
	/// before calling this method.
	/// </summary>
	public void UpdateInfoFrame(uint uTID)
	{
		base.StartCoroutine(this.LoadViewUnit(uTID, 0));
		this.UpdateBGSprite(uTID);
		this.m_BuffTextObject.SetActive(false);
		TableObjectData tableObjectData = GameMgr.TableObject.Get(uTID);
		if (tableObjectData == null)
		{
			return;
		}
		byte upgradeLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, uTID);
		TableObjectLvStatData tableObjectLvStatData = GameMgr.TableObjectLvStat.Get(uTID + (uint)upgradeLv);
		if (tableObjectLvStatData == null)
		{
			return;
		}
		if (this.m_InfoStatGrid.transform.childCount != 0)
		{
			List<Transform> childList = this.m_InfoStatGrid.GetChildList();
			for (int i = 0; i < childList.Count; i++)
			{
				UnityEngine.Object.DestroyImmediate(childList[i].gameObject);
			}
			childList.Clear();
		}
		if (tableObjectData.Type == 0)
		{
			// HP bonus: the global, guild and personal buffs each add into num. Because |= on bool
			// evaluates every call, all three sources contribute, and the bonus text appears if
			// any applied.
			float num = 0f;
			bool flag = UIMgr.GetGlobalBuffValue(GlobalBuffType.DefensiveUp, GlobalBuffOffenceKind.HP, (float)tableObjectLvStatData.HP, ref num);
			flag |= UIMgr.GetGuildBuffValue(GuildbuffType.KingdomDefenceBuff, (float)tableObjectLvStatData.HP, ref num, false);
			flag |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.AddDefense, 1, 0, (decimal)tableObjectLvStatData.HP, ref num);
			string arg = (!flag) ? string.Empty : UIMgr.MakeCommaNum(num);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.HP, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData.HP), arg, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Capacity, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableObjectData.Cost), string.Empty, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.TrainingGold, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData.ReqMoney[0]), string.Empty, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.TrainingTime, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableObjectLvStatData.BuildTime), string.Empty, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Empty, this.m_InfoStatGrid.transform, string.Empty, string.Empty, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Speed, this.m_InfoStatGrid.transform, UIMgr.GetMoveSpeedString(tableObjectLvStatData.Speed), string.Empty, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Range, this.m_InfoStatGrid.transform, UIMgr.GetRangeString(tableObjectLvStatData.MaxRange), string.Empty, false, false);
			// Resets the accumulator and flag so the DPS bonus below does not include the HP
			// buffs.
			num = 0f;
			flag = false;
			float fBaseDPS = (float)tableObjectLvStatData.Atk * ((float)tableObjectLvStatData.AS / 120f);
			flag |= UIMgr.GetGlobalBuffValue(GlobalBuffType.DefensiveUp, GlobalBuffOffenceKind.Atk, fBaseDPS, ref num);
			flag |= UIMgr.GetGuildBuffValue(GuildbuffType.KingdomDefenceBuff, fBaseDPS, ref num, true);
			flag |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.AddDefense, 0, 0, (decimal)fBaseDPS, ref num);
			string dpsstring = UIMgr.GetDPSString(fBaseDPS);
			arg = ((!flag) ? string.Empty : UIMgr.MakeCommaNum(num));
			// Listed TIDs swap in a heal row or add a skill row. Heal rows show no buff text, and
			// others reuse arg. Skill rows read SkillTID + upgradeLv.
			switch (uTID)
			{
			case 20200u:
			case 120200u:
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.HealDPS, this.m_InfoStatGrid.transform, dpsstring, string.Empty, false, false);
				// Attack-speed rows show 120 / AS to two decimals. For example, AS 60 gives 2.00.
				UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
				break;
			default:
				if (uTID != 120400u)
				{
					if (uTID != 220200u)
					{
						if (uTID != 220300u)
						{
							if (uTID != 220400u)
							{
								if (uTID != 220500u)
								{
									UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_InfoStatGrid.transform, dpsstring, arg, false, false);
									UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
								}
								else
								{
									UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_InfoStatGrid.transform, dpsstring, arg, false, false);
									UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
									TableSkillData tableSkillData = GameMgr.TableSkill.Get(tableObjectData.AttackSkillTID);
									TableSkillData tableSkillData2 = GameMgr.TableSkill.Get(tableSkillData.AddSkillTID[0]);
									TableSkillValueData tableSkillValueData = GameMgr.TableSkillValue.Get(tableSkillData2.TID + (uint)upgradeLv);
									UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.BugSummonCount, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData.MaxCount), string.Empty, false, false);
								}
							}
							else
							{
								UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_InfoStatGrid.transform, dpsstring, arg, false, false);
								UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
								TableSkillValueData tableSkillValueData2 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)upgradeLv);
								UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.SoulAddDamage, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData2.Value), string.Empty, false, false);
							}
						}
						else
						{
							UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_InfoStatGrid.transform, dpsstring, arg, false, false);
							UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
							TableSkillValueData tableSkillValueData3 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[1] + (uint)upgradeLv);
							UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.BloodSucking, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData3.Value), string.Empty, true, false);
						}
					}
					else
					{
						UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.DPS, this.m_InfoStatGrid.transform, dpsstring, arg, false, false);
						UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
						TableSkillValueData tableSkillValueData4 = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)upgradeLv);
						UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.SummonCount, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData4.MaxCount), string.Empty, false, false);
						UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.SummonLevel, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData4.Value), string.Empty, false, false);
					}
				}
				else
				{
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.HealDPS, this.m_InfoStatGrid.transform, dpsstring, string.Empty, false, false);
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AS, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(120f / (float)tableObjectLvStatData.AS, 2), string.Empty, false, false);
					TableSkillValueData tableSkillValueData = GameMgr.TableSkillValue.Get(tableObjectData.SkillTID[0] + (uint)upgradeLv);
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.ProtectionHP, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData.Value), string.Empty, false, false);
				}
				break;
			}
			// At this point flag reflects only the DPS buffs, because it was reset before they
			// ran.
			this.m_BuffTextObject.SetActive(flag);
		}
		else if ((int)tableObjectData.Race == 1)
		{
			int atk = (tableObjectLvStatData.Atk != 0) ? tableObjectLvStatData.Atk : tableObjectLvStatData.SAtk;
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Attack, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(atk), string.Empty, false, false);
		}
		else if ((int)tableObjectData.Race == 2)
		{
			TableSkillData tableSkillData = GameMgr.TableSkill.Get(tableObjectData.AttackSkillTID);
			TableSkillValueData tableSkillValueData3 = GameMgr.TableSkillValue.Get(tableObjectData.AttackSkillTID + (uint)this.m_SelectObject._Lv);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.AffectTime, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData3.AffectTime, 2), string.Empty, false, false);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Speed_DeBuff, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(Mathf.Abs(tableSkillValueData3.Value), 2), string.Empty, true, false);
			for (int j = 0; j < tableSkillData.AddSkillTID.Count; j++)
			{
				TableSkillValueData tableSkillValueData4 = GameMgr.TableSkillValue.Get(tableSkillData.AddSkillTID[j] + (uint)this.m_SelectObject._Lv);
				if (tableSkillValueData4 != null)
				{
					UIMgr.AddStatSlot(this.m_StatSlot, (IconStatKind)((j != 0) ? 3 : 4), this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(Mathf.Abs(tableSkillValueData4.Value), 2), string.Empty, j != 0, false);
				}
			}
		}
		else
		{
			TableSkillData tableSkillData = GameMgr.TableSkill.Get(tableObjectData.AttackSkillTID);
			TableSkillValueData tableSkillValueData5 = GameMgr.TableSkillValue.Get(tableObjectData.AttackSkillTID + (uint)this.m_SelectObject._Lv);
			UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Attack_Per, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tableSkillValueData5.Value, 2), string.Empty, true, false);
			for (int k = 0; k < tableSkillData.AddSkillTID.Count; k++)
			{
				TableSkillValueData tableSkillValueData6 = GameMgr.TableSkillValue.Get(tableSkillData.AddSkillTID[k] + (uint)this.m_SelectObject._Lv);
				if (tableSkillValueData6 != null)
				{
					UIMgr.AddStatSlot(this.m_StatSlot, IconStatKind.Attack, this.m_InfoStatGrid.transform, UIMgr.MakeCommaNum(Mathf.Abs(tableSkillValueData6.Value), 2), string.Empty, false, false);
				}
			}
		}
		this.m_InfoStatGrid.Reposition();
		// Title uses the current upgrade level, not the next one.
		this.m_TitleText.text = UIMgr.MakeLvName((int)upgradeLv, tableObjectData.Name, true);
		this.m_ToolTipText.text = UIMgr.GetString(tableObjectData.Tooltip, new object[0]);
		// Places the buff text beside the last stat row, at grid y plus that row's y. For example,
		// grid y −50 and row y −180 give −230. This relies on Reposition having run just above.
		if (this.m_BuffTextObject.activeSelf)
		{
			float y = this.m_InfoStatGrid.transform.localPosition.y;
			List<Transform> childList = this.m_InfoStatGrid.GetChildList();
			int index = childList.Count - 1;
			float y2 = childList[index].localPosition.y;
			Vector3 localPosition = this.m_BuffTextObject.transform.localPosition;
			localPosition.y = y + y2;
			this.m_BuffTextObject.transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// Picks Creature_BG_ or Structure_BG_ by entry type, then appends the race prefix indexed by
	/// the table's Race value.
	/// </summary>
	private void UpdateBGSprite(uint tid)
	{
		TableObjectData tableObjectData = GameMgr.TableObject.Get(tid);
		byte race = tableObjectData.Race;
		bool flag = 0 == (int)tableObjectData.Type;
		string imageFilename = string.Format("{0}_BG_{1}", (!flag) ? "Structure" : "Creature", GlobalValue.s_Prefix_Race[(int)race]);
		GameMgr.Icon.SetIcon(this.m_ViewBGSprite, (!flag) ? IconMgr.Type.Structure : IconMgr.Type.Creature, imageFilename);
	}

	/// <summary>
	/// Shows a wait indicator and sends the job update with the barracks ID, the selected TID, the
	/// next level and the cash flag. Only flag 3 starts coRefreshNewLvObject, which receives the
	/// level before the upgrade.
	/// </summary>
	private void SendCreatureUpgrade(int nCashFlag = 0)
	{
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
		GameMgr.Network.SendStructureJobUpdate(2, this.m_StructureBarrack.m_Info._ID, 2, 1, this.m_SelectObject._TID, this.m_SelectObject._Lv + 1u, (byte)nCashFlag, 0u);
		GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeUnit, 0.1f);
		if (nCashFlag == 3)
		{
			base.StartCoroutine(this.coRefreshNewLvObject(this.m_SelectObject._TID, (ushort)this.m_SelectObject._Lv));
		}
	}

	/// <summary>
	/// Polls every frame until the owned upgrade level differs from prevLv, then treats the new
	/// level as prevLv + 1. For example, prevLv 2 gives currLv 3 and checks row TID + 4. It stays
	/// on the selection panel only if a further level exists and is reachable, and otherwise
	/// returns to the grid.
	/// </summary>
	private IEnumerator coRefreshNewLvObject(uint objTID, ushort prevLv)
	{
		CreatureUpgradeUI.UpgradeUIState refreshState = CreatureUpgradeUI.UpgradeUIState.UpgradeSelect;
		while (prevLv == (ushort)GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, objTID))
		{
			yield return null;
		}
		byte currLv = (byte)(prevLv + 1);
		TableObjectData tblObj = GameMgr.TableObject.Get(objTID);
		TableObjectLvStatData tblNextLv = GameMgr.TableObjectLvStat.Get(objTID + (uint)currLv + 1u);
		this.m_SelectObject._Lv = currLv;
		if (tblNextLv == null)
		{
			refreshState = CreatureUpgradeUI.UpgradeUIState.Creature;
		}
		else
		{
			ushort structureLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall);
			ushort structureLevel2 = GameMgr.PcOwn.GetStructureLevel(StructureKind.Barrack);
			// Same conditions that gate an enabled slot in UpdateCreatureUpgrade: level below
			// MaxLv, town hall at OpenLv and barracks at LimitLevel.
			if (currLv >= tblObj.MaxLv || structureLevel < tblObj.OpenLv || structureLevel2 < (ushort)tblNextLv.LimitLevel)
			{
				refreshState = CreatureUpgradeUI.UpgradeUIState.Creature;
			}
		}
		// Sets the back target so Back from the refreshed selection panel returns to the grid.
		this.m_ePreveState = CreatureUpgradeUI.UpgradeUIState.Creature;
		this.SetUpgradeUIState(refreshState);
		yield break;
	}

	/// <summary>
	/// Scans the grid slots in order and returns the first one whose UI_Data holds uTID, or null if
	/// none does.
	/// </summary>
	public GameObject GetCreatureGameObjectByTID(uint uTID)
	{
		List<Transform> childList = this.m_Grid.GetChildList();
		for (int i = 0; i < childList.Count; i++)
		{
			if (uTID == childList[i].GetComponent<UI_Data>().m_UInt32)
			{
				return childList[i].gameObject;
			}
		}
		return null;
	}
}
