/*
 * Runs a lab structure that, for its owner, tracks whether a finished tower is ready to place or a
 * new one can be made, and shows a floating exec prompt when either holds. CheckHUDState is the
 * central refresher, reached from InitHUD, CheckUpgradable and UpdateStatus. It fills the
 * finished-tower fields, sets m_bUpgradableHUD and the select-menu flags, and creates or updates
 * m_ExecHUD. UpdateHUD hides that prompt while the structure is working, upgrading or building,
 * and reshows it when unselected. DoAction opens the lab UI with the finished tower's ids, and
 * DoBoost offers a cash speed-up whose confirm callback zeroes the job's remaining time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class StructureAncientTowerLab : StructureBase
{
	public Vector3 m_GatePos = Vector3.zero;

	/// <summary>
	/// ushort.MaxValue marks "no finished tower"; CheckHUDState restores it when the structure is
	/// building or destroyed.
	/// </summary>
	private ushort m_CompleteAncientTowerID = ushort.MaxValue;
	private uint m_CompleteAncientTowerTid;
	private bool m_CanMakeAncientTower = false;

	/// <summary>
	/// Both parts must hold, so an ID of 3 with a Tid of 0 still counts as no finished tower.
	/// </summary>
	private bool m_IsCompleteAncientTower
	{
		get {
			return m_CompleteAncientTowerID != ushort.MaxValue && m_CompleteAncientTowerTid != 0;
		}
	}

	public override bool LoadComplete( ObjectInfo info, TableObjectData table, bool bNew )
	{
		if( !base.LoadComplete( info, table, bNew ) )
			return false;
		
		m_eSelectMenuType = SelectMenuType.ThreeBtn;
		m_eActionType = ActionType.AncientTowerLab;
		
		if( m_Collider )
		{
			// The gate is the midpoint of the bounds' min corner and the point at max.x with min y
			// and min z: min (0,0,0) and max (4,2,6) give (4,0,0) and a gate at (2,0,0).
			Bounds size = m_Collider.bounds;
			Vector3 min = size.min;
			Vector3 max = new Vector3(size.max.x, min.y, min.z);
			
			m_GatePos = (min + max) * 0.5f;
		}
		
		return true;
	}
	
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		if( m_ExecHUD )
		{
			m_ExecHUD.SetActive( false );
			m_ExecHUD = null;
		}
	}
	
	public override void Select()
	{
		if( GameMgr.Tutorial.IsPlayTutorial( TutorialMgr.TutorialKind._TUTO_BUILD_STRUCTURE ) == true )
			return;
		
		bool bMakeMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);
		// Outside map edit, if the action button is shown and enabled, selecting fires its onClick
		// directly and unselects, so no select menu opens.
		if( false == bMakeMode && null != m_StructureHUD )
		{
			if( m_bShowStructureActionBtn && m_StructureHUD.m_StructureActionBtn &&
				true == m_StructureHUD.m_StructureActionBtn.isEnabled)
			{
				EventDelegate.Execute(m_StructureHUD.m_StructureActionBtn.onClick);
				GameMgr.ObjectSelector.Unselect();
				return;
			}
		}
		
		m_ObjectColor.StartFlicker( Color.gray, 0, 0.5f );
		m_Scaling.enabled = true;
		GameMgr.Object.ShowSelectObject();
		
		if( false == bMakeMode )
		{
			// The boost icon reuses the working-bar sprite and atlas.
			m_StructureHUD.m_refSelectBoostWorkIcon.atlas = m_StructureHUD.m_Icon_WorkingBar.atlas;
			m_StructureHUD.m_refSelectBoostWorkIcon.spriteName = m_StructureHUD.m_Icon_WorkingBar.spriteName;
			
			InitSelectMenu( m_eSelectMenuType, m_eActionType, ActionType.None );
			
			m_bShowSelect_Name = true;
			
			// Outside NormalMode neither menu shows; with the working bar shown the boost menu
			// shows; otherwise the normal menu shows.
			if( false == GameMgr.Instance.IsGameProcMode( ProcGame.Step.NormalMode ) )
			{
				m_bShowSelect_Boost = false;
				m_bShowSelect_Normal = false;
			}
			else if( true == m_bShowWorkingBar )
			{
				m_bShowSelect_Boost = true;
				m_bShowSelect_Normal = false;
			}
			else
			{
				m_bShowSelect_Boost = false;
				m_bShowSelect_Normal = true;
			}
		}
		else
		{
			m_bShowSelect_Name = true;
			
			RefreshHUDStatus();
			
			if( false == GameMgr.Instance.IsGameProcMode( ProcGame.Step.NormalMode ) )
			{
				m_bShowSelect_Boost = false;
				m_bShowSelect_Normal = false;
			}
		}
		
		PlayObjectSound( "Select" );
		
		// 콜라이더 커지기
		ChangeColliderSize( true );
		
		if( null != m_StructureEffect )
		{
			m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.Select, this);
		}
		
		base.Select();
		
		// The prompt stays hidden while selected; UnSelect reshows it when m_bUpgradableHUD is set
		// and the game is not in map edit mode.
		if( m_ExecHUD )
		{
			m_ExecHUD.SetActive( false );
		}
	}
	
	public override void UnSelect()
	{
		base.UnSelect();

		if( GameMgr.ProcGame && GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode) )
			return;
		
		if( m_bUpgradableHUD && m_ExecHUD )
		{
			m_ExecHUD.SetActive( true );
		}
	}
	
	protected override void InitHUD()
	{
		base.InitHUD();
		
		if( true == m_Own )
		{
			CheckHUDState();
		}
	}
	
	protected override bool IsUpdateHUDPos()
	{
		if( base.IsUpdateHUDPos() )
		{
			return true;
		}
		
		// Positions also need updating while the exec prompt is active.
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
			// While busy the prompt is hidden and the method returns before repositioning it.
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
				m_ExecHUD.UpdateTransform( this, GameMgr.GameSetting.HUDSummonPos );
			}
		}
	}
	
	protected override void InitSelectMenuEvent()
	{
		base.InitSelectMenuEvent();
		
		// The normal menu's ActionBtn opens the lab through DoAction, while the three-button
		// menu's ActionBtn shows info through DoAction2.
		UIMgr.RegisterBtnEvent( this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true );
		UIMgr.RegisterBtnEvent( this, "DoAction2", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "ActionBtn", true );
		UIMgr.RegisterBtnEvent( this, "DoCancel", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "CancelBtn", true );
		UIMgr.RegisterBtnEvent( this, "DoBoost", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "BoostBtn", true );
	}
	
	public override void DoAction()
	{
		base.DoAction();
		
		AncientTowerLabUI ancientTowerLabUI = GameMgr.UI.Get( "UIAncientTowerLab" ) as AncientTowerLabUI;
		if( ancientTowerLabUI != null )
		{
			ancientTowerLabUI.Open(m_CompleteAncientTowerID, m_CompleteAncientTowerTid);
		}
	}
	
	public override void DoAction2()
	{
		base.DoAction2();
		
		DoShowInfo();
	}
	
	public override void DoBoost()
	{
		base.DoBoost();
		
		JobInfo jobInfo;
		// Boosting needs Working status and an existing job for this structure.
		if( m_eStatus != StructureStatus.Working || GameMgr.PcOwn.GetStructureJobInfo( m_Info._ID, out jobInfo) != true )
			return;
		
		// The level-stat key is the job Tid plus its count: Tid 5000 with Cnt 3 looks up 5003.
		uint nCurLevel = jobInfo.m_StructureJob._Tid + jobInfo.m_StructureJob._Cnt;
		TableObjectLvStatData nextBuildLevelData = GameMgr.TableObjectLvStat.Get( (uint)nCurLevel);
		if( null == nextBuildLevelData )
			return;

		// Subtracting LEVEL_STAT from the stat TID gives the object table id: 5003 minus 3 gives
		// 5000.
		TableObjectData objectInfo = GameMgr.TableObject.Get((uint)( nextBuildLevelData.TID - nextBuildLevelData.LEVEL_STAT ));
		if( null == objectInfo )
			return;
		
		uint needCash;
		uint boostTime;
		
		// Cash and boost time come from the remaining seconds against the full build time.
		GameMgr.Money.GetNeedCashAmountTime(
			jobInfo.m_StructureJob._RemainSec,
			nextBuildLevelData.BuildTime,
			out needCash, out boostTime,
			1);
		
		string buildCompleteMsg = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_BUILDANCIENTTOWER",
			UIMgr.MakeCommaNum(boostTime), UIMgr.GetString(objectInfo.Name) );

		MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST",
			buildCompleteMsg, needCash, boostTime, MsgCB_ConfirmBoostConstruction, null, null, true );

		GameMgr.Message.MessageBoxUI( param );

		m_bShowWorkingBar = true;
	}
	
	public override bool CheckUpgradable()
	{
		if( false == base.CheckUpgradable() )
			return false;
		
		// The HUD refresh runs only when the base check passes; the result is true regardless of
		// what CheckHUDState finds.
		CheckHUDState();
		return true;
	}
	
	public override void UpdateStatus( StructureStatus _eStatus, bool bForce = false )
	{
		base.UpdateStatus(_eStatus, bForce);
		
		if( false == m_Own ) 
			return;
		
		CheckHUDState();
	}
	
	private void CheckHUDState()
	{
		if( m_eStatus == StructureStatus.Building || m_eStatus == StructureStatus.Destroyed )
		{
			m_CompleteAncientTowerID = ushort.MaxValue;
			m_CompleteAncientTowerTid = 0;
			m_CanMakeAncientTower = false;
			
			m_bUpgradableHUD = false;
		}
		else
		{
			GameMgr.PcOwn.GetCanArrangeAncientTowerID(m_Info._ID, m_Info._TID, out m_CompleteAncientTowerID, out m_CompleteAncientTowerTid);
			
			// A finished tower takes precedence, so making a new one is only checked when none is
			// waiting.
			if( false == m_IsCompleteAncientTower )
			{
				m_CanMakeAncientTower = GameMgr.PcOwn.GetCanMakeAncientTower();
			}
			else
			{
				m_CanMakeAncientTower = false;
			}
			
			m_bUpgradableHUD = m_IsCompleteAncientTower || m_CanMakeAncientTower;
		}

		// If neither case holds, the message stays empty and an existing prompt keeps its old
		// text, while a missing one is not created.
		string strMessage = string.Empty;
		
		if( m_IsCompleteAncientTower )
		{
			strMessage = UIMgr.GetString("&(UI_HEROCAMP_SETHERO)");
		}
		else if( m_CanMakeAncientTower )
		{
			strMessage = UIMgr.GetString("&(UI_ANCIENTLAB_CANMAKE)");
		}
		
		if( false == string.IsNullOrEmpty(strMessage) )
		{
			// The prompt object is created lazily on the first non-empty message.
			if( null != m_ExecHUD )
				m_ExecHUD.RefreshMessage( strMessage );
			else 
				m_ExecHUD = new StructureExecStateHUD( strMessage );
		}
		
		// The boost menu appears only while working with no prompt; the normal menu appears
		// exactly when a prompt is due.
		m_bShowSelect_Boost = !m_bUpgradableHUD && IsWorking();
		m_bShowSelect_Normal = m_bUpgradableHUD;
		
		if( m_ExecHUD )
		{
			m_ExecHUD.SetActive( m_bUpgradableHUD );
		}
	}
	
	void MsgCB_ConfirmBoostConstruction( Dictionary<MessageMgr.ParamType, object[]> _param = null )
	{
		uint _resType = 0;
		uint _needValue = 0;
		object[] _temp = null;
		// Index 1 of the Btn entry carries the cash amount; with no parameters the amount checked
		// stays 0.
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
		
		// With enough cash the job's remaining time is set to 0 and pushed with cash enabled;
		// otherwise the cash shop opens.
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
}
