/*
 * Runs a barracks that opens the creature upgrade UI and shows an "upgrade" prompt when some troop
 * can be upgraded. InitHUD creates the prompt for the owner and runs CheckUpgradable, which scans
 * the object table for eligible troops. UpdateHUD hides the prompt while busy and otherwise
 * repositions it; Select hides it and UnSelect reshows it. DoBoost offers cash to finish the
 * current upgrade, and the confirm callback zeroes the job's remaining time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class StructureBarrack : StructureBase
{
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		if( m_ExecHUD )
		{
			m_ExecHUD.SetActive( false );
			m_ExecHUD = null;
		}
	}
	
	public override void Update()
	{
		base.Update();
	}
	
	public override bool LoadComplete( ObjectInfo info, TableObjectData table, bool bNew )
	{
		if( !base.LoadComplete( info, table, bNew ) )
			return false;
		
		m_eSelectMenuType = SelectMenuType.ThreeBtn;
		m_eActionType = ActionType.BasicAction;
		
		return true;
	}
	
	public override void UnSelect()
	{
		base.UnSelect();

		if( GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode) )
			return;
		
		if( m_bUpgradableHUD && m_ExecHUD )
		{
			m_ExecHUD.SetActive( true );
		}
	}
	
	public override void Select()
	{
		base.Select();
		
		if( m_ExecHUD )
		{
			m_ExecHUD.SetActive( false );
		}
	}
	
	protected override void InitHUD()
	{
		base.InitHUD();
		
		if( true == m_Own )
		{
			// The prompt text is the fixed upgrade word; visibility is then set by
			// CheckUpgradable.
			m_ExecHUD = new StructureExecStateHUD( UIMgr.GetString("&(UI_WORD_UPGRADE)") );
			CheckUpgradable();
		}
	}
	
	protected override bool IsUpdateHUDPos()
	{
		if( base.IsUpdateHUDPos() )
		{
			return true;
		}
		
		return (m_bUpgradableHUD && m_ExecHUD)? m_ExecHUD.IsActive() : false;
	}
	
	protected override void UpdateHUD()
	{
		base.UpdateHUD();
		
		if( false == m_Own )
			return;
		
		if( GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode) )
			return;
		
		if( m_ExecHUD && m_bUpgradableHUD )
		{
			if( IsWorking() || IsUpgrading() || IsBuilding() )
			{
				if( true == m_ExecHUD.IsActive() )
				{
					m_ExecHUD.SetActive( false );
				}
				
				return;
			}
			else if( false == m_ExecHUD.IsActive() && false == m_bSelected )
			{
				m_ExecHUD.SetActive( true );
			}
			
			if( m_ExecHUD.IsActive() )
			{
				m_ExecHUD.UpdateTransform( this, GameMgr.GameSetting.HUDUpgradePos );
			}
		}
	}
	
	protected override void InitSelectMenuEvent()
	{
		base.InitSelectMenuEvent();
		
		UIMgr.RegisterBtnEvent( this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true );
		// The ActionBtn in both menus routes to DoAction.
		UIMgr.RegisterBtnEvent( this, "DoAction", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "ActionBtn", true );
		UIMgr.RegisterBtnEvent( this, "DoCancel", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "CancelBtn", true );
	}
	
	public override void DoAction()
	{
		base.DoAction();

		GameMgr.UI.Open( "UICreatureUpgrade", m_Info._ID );
	}
	
	public override void DoBoost()
	{
		base.DoBoost();
		
		JobInfo jobInfo;
		if( m_eStatus == StructureStatus.Working && GameMgr.PcOwn.GetStructureJobInfo( m_Info._ID, out jobInfo ) )
		{
			TableObjectData objectInfo = GameMgr.TableObject.Get((uint)jobInfo.m_StructureJob._Tid);
			if( null == objectInfo )
				return;

			// The stat key is the job Tid plus the next troop level: Tid 2000 at level 4 looks up
			// 2005.
			int nextLevel = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Troop, jobInfo.m_StructureJob._Tid) + 1;
			TableObjectLvStatData nextUpgradeLevelData = GameMgr.TableObjectLvStat.Get( (uint)(jobInfo.m_StructureJob._Tid + nextLevel) );
			
			uint needCash;
			uint boostTime;
			
			GameMgr.Money.GetNeedCashAmountTime(
				jobInfo.m_StructureJob._RemainSec,
				nextUpgradeLevelData.UpgradeTime,
				out needCash, out boostTime,
				1);
			
			string buildCompleteMsg = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE",
				UIMgr.MakeCommaNum(boostTime), UIMgr.GetString(objectInfo.Name) );

			MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST",
				buildCompleteMsg, needCash, boostTime, MsgCB_ConfirmBoostConstruction );

			GameMgr.Message.MessageBoxUI( param );
		}
	}

	void MsgCB_ConfirmBoostConstruction( Dictionary<MessageMgr.ParamType, object[]> _param = null )
	{
		uint _resType = 0;
		uint _needValue = 0;
		object[] _temp = null;
		if (_param != null)
		{
			if (_param.TryGetValue(MessageMgr.ParamType.Btn, out _temp))
			{
				if (_temp[0] != null)
				{
					_resType = Convert.ToUInt32(_temp[0]);
				}
				if (_temp[1] != null)
				{
					_needValue = Convert.ToUInt32(_temp[1]);
				}
			}
		}
		
		// Reads the cash amount from index 1 of the Btn parameters; with enough cash the remaining
		// time is zeroed and pushed, otherwise the cash shop opens.
		if( true == GameMgr.Money.IsHavingEnoughCash( _needValue ) )
		{
			JobInfo jobInfo;
			if( true == GameMgr.PcOwn.GetStructureJobInfo( m_Info._ID, out jobInfo ) )
			{
				jobInfo.m_StructureJob._RemainSec = 0;
				SetStructureJobUpdateTime( jobInfo.m_StructureJob, CashUseFlag.EnableUseCash );
			}
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI();
		}
	}
	
	public override bool CheckUpgradable()
	{
		if( false == base.CheckUpgradable() )
			return false;
		
		ushort nInstituteLevel = GameMgr.PcOwn.GetStructureLevel( StructureKind.BasicStructure );
		ushort nBarrackLevel = m_Info._Lv;
		byte nRace = (byte)GameMgr.PcOwn.Race;
		TableObjectData nextLevelTableData = null;
		TableObjectLvStatData nextLevelData = null;
		byte nextUpgradeLevel = 0;
		
		// Scans every table entry and sets m_bUpgradableHUD on the first troop that passes every
		// check, then stops.
		foreach( KeyValuePair<uint, TableObjectData> data in GameMgr.TableObject._dicData )
		{
			// Entries with CompleteData 0 or another race are skipped.
			if( data.Value.CompleteData == 0 )
				continue;
			if( data.Value.Race != nRace )
				continue;
			
			// && binds tighter than ||, so a candidate is either Type 0, Kind 1 and Property 0, or
			// Type 1 and Kind 14.
			if( data.Value.Type == 0 && data.Value.Kind == 1 && data.Value.Property == 0 ||
			    data.Value.Type == 1 && data.Value.Kind == 14 )
			{
				nextLevelTableData = data.Value;
			}
			
			// The troop must be unlocked: its OpenLv may not exceed the basic structure's level.
			if( nextLevelTableData != null && nextLevelTableData.OpenLv <= nInstituteLevel )
			{
				nextUpgradeLevel = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Troop, nextLevelTableData.TID);

				// Troops already at MaxLv are skipped.
				if( nextLevelTableData.MaxLv <= nextUpgradeLevel )
					continue;

				nextUpgradeLevel += 1;
				nextLevelData = GameMgr.TableObjectLvStat.Get((uint)(nextLevelTableData.TID + (uint)nextUpgradeLevel));
				
				// The next level's LimitLevel must not exceed the barracks level, and the first
				// UnitUpgradeMoney cost must be affordable.
				if( nextLevelData.LimitLevel <= nBarrackLevel &&
				    GameMgr.Money.IsHavingEnoughMoney( (ulong)nextLevelData.UnitUpgradeMoney[0] ) == MoneyMgr.FailedReasonFlag.Success)

				{
					m_bUpgradableHUD = true;
					break;

    			}
			}
			
			// Cleared before the next entry is examined.
			nextLevelTableData = null;
			nextLevelData = null;
			nextUpgradeLevel = 0;
		}

		// The prompt's visibility follows the flag after the scan.
		if( m_ExecHUD )
		{
			m_ExecHUD.SetActive( m_bUpgradableHUD );
		}
		
		return true;
	}
}
