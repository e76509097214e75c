/*
 * Runs the hero camp: it shows the player's current attack hero as a creature standing at the
 * building's "Attach" child and tracks that hero's revival. Once a second of unscaled time, Update
 * calls ProcessHeroRevive, which drives the working bar and plays a creation sound once the
 * revival time runs out. UpdateAtkHeroCreature rebuilds the displayed hero whenever the attack
 * hero changes and resets the revive and working-bar flags. InitHeroBattle hides that hero when a
 * battle starts and puts it back when the battle ends. The flags set here decide what UpdateHUD
 * shows and which select menu opens; DoBoost offers a cash revival of the hero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 영웅 캠프 건물 클래스.
/// </summary>
public class StructureHeroCamp : StructureBase
{
	/// <summary>
	/// Set one frame after loading by PostInit; OnEnable uses it to hide that creature.
	/// </summary>
	public ushort m_DropShipID;
	public CreatureHero m_HeroCreature;
	/// <summary>
	/// True while the attack hero is in the Revival state; UpdateHUD and IsUpdateHUDPos read it.
	/// </summary>
	bool m_bShowReviveIcon;

	const float m_fRefreshTimer = 1.0f;
	float m_fLastTime = 0f;
	/// <summary>
	/// Read by OnCreateHeroLoadCompleted to decide whether to play the select effect and voice.
	/// </summary>
	bool m_bChangeEffect;

    public StructureHeroCamp() {}

	public override void Update ()
	{
		base.Update();
		
		// Unscaled time keeps the one-second check going when the game's time scale changes. The
		// leftover is kept: 0.3 s and then 0.8 s gives 1.1, one call, and 0.1 carried over.
		m_fLastTime += Time.unscaledDeltaTime;
		if (m_fLastTime >= m_fRefreshTimer)
		{
			ProcessHeroRevive();
			m_fLastTime -= m_fRefreshTimer;
		}
	}

	public override bool LoadComplete (ObjectInfo info, TableObjectData table, bool bNew)
	{
		if (!base.LoadComplete(info, table, bNew))
			return false;

		m_eActionType = ActionType.HeroSelect;
		m_eSelectMenuType = SelectMenuType.TwoBtn;

		// Positioning, the displayed hero and the drop ship are set up only in game mode and not
		// for the 3D UI copy of the building.
		if (GameMgr.IsGameMode() && !m_b3DUIObject)
		{
			Vector3 pos;
			Quaternion rot;
			GameMgr.Terrain.GetAssembleTroops(0, out pos, out rot);
			m_Transform.localPosition = pos;

			UpdateAtkHeroCreature();

			// A coroutine can only start on an active object, so PostInit is skipped otherwise.
			if (isActiveAndEnabled)
				StartCoroutine(PostInit(m_Table.AddObjectTID));
		}
		
		return true;
	}

	IEnumerator PostInit(uint tid)
	{
		// Waiting one frame delays the drop-ship setup until after loading has finished.
		yield return null;
		
		// Only races other than PlayerDevil get a battle drop ship created; PlayerDevil gets an ID
		// alone.
		if (GameMgr.PcOwn.Race != RaceType.PlayerDevil)
			m_DropShipID = GameMgr.PcOwn.CreateBattleDropShip(0, tid);
		else
			m_DropShipID = GameMgr.PcOwn.GenerateDropShipID(0, false);
	}

	/// <summary>
	/// Whenever the camp is enabled, the creature with m_DropShipID is hidden if it exists.
	/// </summary>
	public override void OnEnable ()
	{
		base.OnEnable ();
		CreatureBase obj;
		if ( GameMgr.PcOwn.GetCreature(m_DropShipID, out obj) )
			obj.SetActive(false);
	}

	public override void OnDisable()
	{
		base.OnDisable();

		if (GameMgr.ProcGame && GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode))
		{
			// 맵 에디터에서 비활성화 되는 경우에만 관련 객체 꺼줌.
			m_ExecHUD.SetActive(false);
			return;
		}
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

	protected override void InitHUD()
	{
		base.InitHUD();		
		// The HUD label is the revive string, so this HUD serves as the revive marker.
		m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("&(UI_BTN_LABEL_REVIVE)"));
	}
	
	protected override bool IsUpdateHUDPos()
	{
		if (base.IsUpdateHUDPos())
			return true;

		return m_bShowReviveIcon;
	}

	protected override void UpdateHUD()
	{
		base.UpdateHUD();
		
		if (!GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode) && m_ExecHUD)
		{
			// The revive HUD shows only when revival is pending and neither the working bar nor
			// the selected-name display is up.
			bool bEnable = m_bShowReviveIcon && !m_bShowWorkingBar && !m_bShowSelect_Name;
			if (m_ExecHUD.IsActive() && !bEnable)	m_ExecHUD.SetActive(bEnable);
			else if (!m_ExecHUD.IsActive() && bEnable)	m_ExecHUD.SetActive(bEnable);

			if (m_ExecHUD.IsActive())	m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDSummonPos);
		}
	}

	/// <summary>
	/// Does nothing during battle; otherwise it deletes any displayed hero first, so at most one
	/// hero creature stands at the camp.
	/// </summary>
	public void UpdateAtkHeroCreature(bool bChangeEffect = false)
	{
		if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
			return;
		
		if (m_HeroCreature != null && m_HeroCreature.gameObject)
			GameMgr.PcOwn.DeleteCreature(m_HeroCreature.m_CreatureInfo._ID);

		// With no attack hero, both HUD flags are cleared and no creature is made.
		if (GameMgr.PcOwn.m_AtkHeroInfo == null)
		{
			m_bShowReviveIcon = false;
			m_bShowWorkingBar = false;
			return;
		}

		m_bShowReviveIcon = ((ushort)HeroInfo.HeroState.Revival == GameMgr.PcOwn.m_AtkHeroInfo._State);
		// Clearing this lets ProcessHeroRevive play the creation sound again for the new hero.
		m_bSendCreatureBuildComplete = false;

		if ( GameMgr.PcOwn.m_AtkHeroInfo._State == (ushort)HeroInfo.HeroState.Battle )
			m_bShowWorkingBar = true;
		else
			m_bShowWorkingBar = false;

		// A dead hero still sets the flags above but gets no creature.
		if ( GameMgr.PcOwn.m_AtkHeroInfo._IsDead )
			return;

		CreatureInfo info = new CreatureInfo();
		info._ID = 20000; //구조물로 연결된 영웅을 만들때는 ID 를 고정시킨다.
		info._TID = GameMgr.PcOwn.m_AtkHeroInfo._TID;
		info._ParentID = m_StructureInfo._ID;

		Vector3 pos = base.transform.Find("Attach").position;
		info._PosX = pos.x;
		info._PosY = pos.y;
		info._PosZ = pos.z;

		info._MasterID = GameMgr.PcOwn.PcNo;
		info._Lv = GameMgr.PcOwn.m_AtkHeroInfo._Lv;

		GameMgr.PcOwn.CreateCreature(info, OnCreateHeroLoadCompleted);

		m_bChangeEffect = bChangeEffect;
	}

	public void OnCreateHeroLoadCompleted(GameObject gameObject)
	{
		// The displayed hero's collider is turned off so it cannot be picked.
		m_HeroCreature = gameObject.GetComponent<CreatureHero>();
		if(m_HeroCreature.m_Collider)
			m_HeroCreature.m_Collider.enabled = false;

		if (m_bChangeEffect)
		{
			GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Select_Hero", m_HeroCreature.m_Transform.localPosition, 1.0f, 3.0f, null);
			m_HeroCreature.PlayObjectSound("Voice");
		}
	}

	protected override void InitSelectMenuEvent()
	{
		base.InitSelectMenuEvent();

		UIMgr.RegisterBtnEvent(this, "DoAction",	m_StructureHUD.m_refStructureSelect_Normal,		"ActionBtn",	true);
		UIMgr.RegisterBtnEvent(this, "DoAction",	m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"ActionBtn",	true);
		UIMgr.RegisterBtnEvent(this, "DoCancel",	m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"CancelBtn",	true);
		UIMgr.RegisterBtnEvent(this, "DoBoost",		m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"BoostBtn",		true);
	}

	public override void Select()
	{
		m_bSelected = true;
		bool bMapEditMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);

		// When the action button is shown and enabled outside map edit mode, selecting the camp
		// presses that button and drops the selection, so the menu below never opens.
		if (!bMapEditMode && m_StructureHUD != null && m_bShowStructureActionBtn && m_StructureHUD.m_StructureActionBtn && m_StructureHUD.m_StructureActionBtn.isEnabled)
		{
			EventDelegate.Execute(m_StructureHUD.m_StructureActionBtn.onClick);
			GameMgr.ObjectSelector.Unselect();
		}
		else
		{
			m_ObjectColor.StartFlicker(Color.gray, 0.0f, 0.5f);
			m_Scaling.enabled = true;

			GameMgr.Object.ShowSelectObject();

			if (!bMapEditMode)
			{
				m_StructureHUD.m_refSelectBoostWorkIcon.atlas = m_StructureHUD.m_Icon_WorkingBar.atlas;
				m_StructureHUD.m_refSelectBoostWorkIcon.spriteName = m_StructureHUD.m_Icon_WorkingBar.spriteName;
				
				InitSelectMenu(m_eSelectMenuType, m_eActionType);
				m_bShowSelect_Name = true;
				
				// Outside normal mode, neither menu is offered; in normal mode, a running working
				// bar (a revival) picks the boost menu, otherwise the normal one.
				if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.NormalMode))
				{
					m_bShowSelect_Boost = false;
					m_bShowSelect_Normal = false;
				}
				else
				{
					if (m_bShowWorkingBar)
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
			}
			else
			{
				m_bShowSelect_Name = true;
				RefreshHUDStatus();
			}
			
			PlayObjectSound("Select");
			ChangeColliderSize(true);
			
			if ( m_StructureEffect )
				m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.Select, this);
		
			if ( GameMgr.Tutorial.IsPlayTutorial() )
				GameMgr.Tutorial.TutorialSelectActionBtn();
		}
	}

	public override void DoAction()
	{
		base.DoAction();

		GameMgr.UI.Open("UIHeroCamp");

		// During the attack-hero tutorial, opening the camp UI moves that tutorial on to hero
		// selection.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.SetAttackHero))
			GameMgr.Tutorial.SetAttackHeroSetStep(TutorialMgr.AttackHeroSetStep.SelectHero);
	}

	public override void DoBoost()
	{
		base.DoBoost();

		HeroInfo heroInfo = GameMgr.PcOwn.m_AtkHeroInfo;

		TableObjectData table = GameMgr.TableObject.Get(heroInfo._TID);
		if (table == null)			return;

		// Unlike the summon building, the stats key here uses the hero's current level: tid 5000
		// at level 2 reads key 5002.
		TableObjectLvStatData levelTable = GameMgr.TableObjectLvStat.Get(heroInfo._TID + heroInfo._Lv);
		if (levelTable == null)	return;

		uint priceType;
		uint price;
		// The price comes from the revival seconds left against that level's full BuildTime.
		GameMgr.Money.GetNeedCashAmountTime(heroInfo._RevivalTime, levelTable.BuildTime, out priceType, out price);

		string contents = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_REVIVE", UIMgr.MakeCommaNum(price), UIMgr.GetString(table.Name));
		MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", contents, priceType, price, MsgCB_HeroReviveCashClickOK);
		GameMgr.Message.MessageBoxUI(param);
	}

	public void MsgCB_HeroReviveCashClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// Asks the server to end the revival for the attack hero's TID, then closes the selection.
		GameMgr.Network.SendHeroRevivalEnd(2, GameMgr.PcOwn.m_AtkHeroInfo._TID, true);
		UnSelect();
	}

	public override void GetSoundName(string type, ref string soundName, ref float volume, ref float delay)
	{
		base.GetSoundName(type, ref soundName, ref volume, ref delay);

		// For the select sound, the voice, volume and delay of the creature in this building's
		// storage take the place of the base values, when a storage entry and sound row exist.
		if(type.Equals("Select"))
		{
			StorageInfo obj = GameMgr.PcOwn.GetStructureStorage(m_StructureInfo._ID);
			if(obj == null)
				return;
			
			TableSoundCreatureData sdata = GameMgr.TableSoundCreature.Get(obj.m_Storage._Tid);
			if(sdata == null)
				return;
			
			soundName = sdata.Voice;
			volume = sdata.VoiceVolume;
			delay = sdata.VoiceDelay;
		}
	}

	public void ProcessHeroRevive()
	{
		HeroInfo info = GameMgr.PcOwn.m_AtkHeroInfo;
		// Only runs while the attack hero is in the Battle state; the working bar shows its
		// revival countdown.
		if (info == null || info._State != (ushort)HeroInfo.HeroState.Battle)
			return;

		TableObjectData table = GameMgr.TableObject.Get(info._TID);
		if (table == null)		return;

		TableObjectLvStatData tableLvStat = GameMgr.TableObjectLvStat.Get(table.TID + info._Lv);
		if (tableLvStat == null)	return;

		m_uWorkingBaseTime = tableLvStat.BuildTime;
		m_uWorkingTime = info._RevivalTime;
		// The flag makes the completion branch run once; every later tick does nothing until
		// UpdateAtkHeroCreature clears it.
		if (m_uWorkingTime <= 0 && !m_bSendCreatureBuildComplete)
		{
			m_bShowWorkingBar = false;
			PlayObjectSound("Create");
			m_bSendCreatureBuildComplete = true;
		}
		else
		{
			m_bShowWorkingBar = true;

			if (null != m_StructureHUD)
			{
				// Table type 1 uses the hero icon set, and any other type uses the ally set.
				if (1 == table.Type)	GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, IconMgr.Type.Unit_Hero, table.Icon);
				else					GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, IconMgr.Type.Unit_Ally,  table.Icon);
			}
		}
	}

	/// <summary>
	/// true hides the camp hero, turns its collider back on and hides the revive HUD; false resets
	/// a living hero to full HP at the Attach point, facing 90 degrees around Y, and in the Idle
	/// state.
	/// </summary>
	public void InitHeroBattle(bool bBattle)
	{
		if (bBattle)
		{
			if (m_HeroCreature != null && m_HeroCreature.gameObject)
			{
				m_HeroCreature.SetActive(false);
				m_HeroCreature.m_Collider.enabled = true;
			}

			m_bShowReviveIcon = false;

            if (m_ExecHUD != null)
                m_ExecHUD.SetActive(false);
		}
		else
		{
			if (m_HeroCreature != null && m_HeroCreature.gameObject)
			{
				if ((null != GameMgr.PcOwn.m_AtkHeroInfo) && !GameMgr.PcOwn.m_AtkHeroInfo._IsDead)
				{
					m_HeroCreature.SetActive(true);
					m_HeroCreature.SetAlpha(1);
					m_HeroCreature.m_nHP = m_HeroCreature.m_StatPoint.GetMaxHP();

					m_HeroCreature.m_Collider.enabled = false;
					m_HeroCreature.SetPos(base.transform.Find("Attach").position);
					m_HeroCreature.m_Transform.localRotation = Quaternion.Euler(0, 90, 0);

					if (m_HeroCreature.m_FSMSystem.CurrentStateID != FSM.StateID.Idle)
						m_HeroCreature.m_FSMSystem.PerformTransition(FSM.TransitionID.ToIdle);
				}
			}

            // The revive flag is worked out again after battle from the hero's current state.
            if (GameMgr.PcOwn != null && GameMgr.PcOwn.m_AtkHeroInfo != null)
                m_bShowReviveIcon = ((ushort)HeroInfo.HeroState.Revival == GameMgr.PcOwn.m_AtkHeroInfo._State);
		}
	}

	protected override void InitAdditionalObjectAttachFn() {}
}
