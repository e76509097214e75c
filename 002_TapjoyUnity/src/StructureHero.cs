/*
 * Runs the hero-summon building: a three-button select menu whose action opens the hero list, a
 * cash boost that finishes the current job, and a floating summon HUD. CheckUpgradable sets
 * m_bUpgradableHUD when a level-0 hero can be opened with gold at the current building level.
 * Select, UnSelect and UpdateHUD read that flag to show or hide m_ExecHUD. UpdateHUD hides the HUD
 * while the building is working, upgrading or being built, and also while it is selected. DoBoost
 * prices the remaining job time, and its message-box callback zeroes that time once enough cash is
 * confirmed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 영웅 소환 건물 클래스.
/// </summary>
public class StructureHero : StructureBase
{
	public StructureHero() {}
	
	/// <summary>
	/// Base loading must succeed before the menu layout and action type are set; a false from the
	/// base is passed straight up.
	/// </summary>
	public override bool LoadComplete (ObjectInfo info, TableObjectData table, bool bNew)
	{
		if (!base.LoadComplete(info, table, bNew))
			return false;

		m_eSelectMenuType = SelectMenuType.ThreeBtn;
		m_eActionType = ActionType.BasicAction; 

		return true;
	}

	public override void OnDestroy ()
	{
		base.OnDestroy();

		if (m_ExecHUD)
		{
			m_ExecHUD.SetActive(false);
			m_ExecHUD = null;
		}
	}

	/// <summary>
	/// The summon HUD is hidden while the select menu is open so the two do not overlap.
	/// </summary>
	public override void Select()
	{
		base.Select();

		if (m_ExecHUD)	m_ExecHUD.SetActive(false);
	}
	
	/// <summary>
	/// The summon HUD comes back only outside map edit mode and only when a summonable hero was
	/// found.
	/// </summary>
	public override void UnSelect()
	{
		base.UnSelect();

		if (GameMgr.ProcGame && GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode))
			return;
		
		if (m_bUpgradableHUD && m_ExecHUD)
			m_ExecHUD.SetActive(true);
	}
	
	protected override void InitHUD ()
	{
		base.InitHUD();
		
		if (m_Own)
		{
			m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("MSG_BOX_TITLE_HERO_SUMMON"));
			CheckUpgradable();
		}
	}
	
	/// <summary>
	/// Positions keep updating while the summon HUD is visible, even when the base has nothing to
	/// update.
	/// </summary>
	protected override bool IsUpdateHUDPos()
	{
		if (base.IsUpdateHUDPos())
			return true;

		return (m_bUpgradableHUD && m_ExecHUD) ? m_ExecHUD.IsActive() : false;
	}

	/// <summary>
	/// Only runs for the building's owner and outside map edit mode; m_ExecHUD exists only when
	/// m_Own was set in InitHUD.
	/// </summary>
	protected override void UpdateHUD()
	{
		base.UpdateHUD();
		
		if (!m_Own)			return;
		if (GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode))	return;

		if (m_ExecHUD && m_bUpgradableHUD)
		{
			if (IsWorking() || IsUpgrading() || IsBuilding())
			{
				if (m_ExecHUD.IsActive()) m_ExecHUD.SetActive(false);
			}
			else
			{
				// A selected building keeps the HUD hidden here, matching Select; once it is
				// visible, it is kept at the HUDSummonPos offset.
				if (!m_ExecHUD.IsActive() && !m_bSelected)	m_ExecHUD.SetActive(true);
				if (m_ExecHUD.IsActive())	m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDSummonPos);
			}
		}
	}

	protected override void InitSelectMenuEvent()
	{
		base.InitSelectMenuEvent();

		UIMgr.RegisterBtnEvent(this, "DoAction",	m_StructureHUD.m_refStructureSelect_Normal,		"ActionBtn",	true);
		UIMgr.RegisterBtnEvent(this, "DoAction",	m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"ActionBtn",	true);
		UIMgr.RegisterBtnEvent(this, "DoCancel",	m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"CancelBtn",	true);
	}

	/// <summary>
	/// Opens the hero list and, during the hero-summon tutorial, moves that tutorial on to its
	/// summon step.
	/// </summary>
	public override void DoAction()
	{
		base.DoAction();

		GameMgr.UI.Open("UIHeroList");

		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.HeroSummon))
			GameMgr.Tutorial.SetHeroSummonStep(TutorialMgr.HeroSummonStep.DoSummon);
	}

	public override void DoBoost()
	{
		base.DoBoost();

		JobInfo jobInfo;
		// A boost is offered only while a job is running for this building.
		if (m_eStatus == StructureStatus.Working && GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out jobInfo))
		{
			TableObjectData table = GameMgr.TableObject.Get(jobInfo.m_StructureJob._Tid);
			if (table == null)		return;

			HeroInfo info = GameMgr.PcOwn.GetHeroInfo(jobInfo.m_StructureJob._Tid);
			// Level stats are keyed by tid plus level plus one, so a job tid of 5000 with a hero
			// at level 2 reads key 5003.
			TableObjectLvStatData levelTable = GameMgr.TableObjectLvStat.Get(jobInfo.m_StructureJob._Tid + info._Lv + 1);
			if (levelTable == null)	return;

			uint priceType;
			uint price;
			// The cash price comes from the seconds left against the full upgrade time for that
			// level.
			GameMgr.Money.GetNeedCashAmountTime(jobInfo.m_StructureJob._RemainSec, levelTable.UpgradeTime, out priceType, out price);

			string contents = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum(price), UIMgr.GetString(table.Name) );
			MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", contents, priceType, price, MsgCB_ConfirmBoostConstruction);
			GameMgr.Message.MessageBoxUI(param);
		}
	}

	/// <summary>
	/// Price and price type come back from the message box as its Btn parameter; if they are
	/// absent, both stay 0.
	/// </summary>
	void MsgCB_ConfirmBoostConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint p_type = 0;
		uint price = 0;
		object[] objValue = null;

		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out objValue))
		{
			if (objValue[0] != null){	p_type = Convert.ToUInt32(objValue[0]); }
			if (objValue[1] != null){	price = Convert.ToUInt32(objValue[1]); }
		}

		if (GameMgr.Money.IsHavingEnoughCash(price))
		{
			JobInfo jobInfo;
			if (GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out jobInfo))
			{
				// Zeroing the remaining time and applying it with the cash flag ends the job now;
				// without enough cash the shop opens instead.
				jobInfo.m_StructureJob._RemainSec = 0;
				SetStructureJobUpdateTime(jobInfo.m_StructureJob, CashUseFlag.Apply);
			}
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI();
		}
	}

	/// <summary>
	/// Returns true whenever the base check passes; the flag records whether any hero qualifies.
	/// </summary>
	public override bool CheckUpgradable()
	{
		if (!base.CheckUpgradable())	return false;

		ushort structureLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.StructureHero);
		ulong money = GameMgr.PcOwn.CurrentMoney[(uint)MoneyType.Gold];
		foreach (HeroInfo heroInfo in GameMgr.PcOwn.m_HeroMap.Values)
		{
			// Heroes that are already summoned (level above 0), and table entries whose
			// CompleteData is 0, are skipped.
			if (heroInfo._Lv > 0)	continue;

			TableObjectData table = GameMgr.TableObject.Get(heroInfo._TID);
			if (table.CompleteData == 0)	continue;

			ShopPriceType shopType = (ShopPriceType)table.OpenPriceType;
			// A hero qualifies only when its open price is in gold, the player's gold covers it
			// and the building level reaches its OpenLv.
			if (shopType == ShopPriceType.Gold && (table.OpenPriceValue <= money) && (table.OpenLv <= structureLevel) )
				m_bUpgradableHUD = true;
		}

		if (m_ExecHUD)	m_ExecHUD.SetActive(m_bUpgradableHUD);

		return true;
	}
}
