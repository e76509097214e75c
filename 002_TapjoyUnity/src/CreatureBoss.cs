/*
 * Implements the boss creature. On load it sets up an FSM of idle, attack and die states. In game
 * mode it also builds a structure-flag HUD frame, which Update keeps positioned while it is
 * active. Selecting the boss flickers and scales it, shows the shared selection marker and, when
 * guild raid marking is enabled, removes or changes the marking for this object's ID. UseSkill
 * takes the skill from the current AI data and enters the Skill state; ProcessSkill then plays the
 * cast effect and fires bullets or applies a direct hit.
 */
using UnityEngine;
using System;

public class CreatureBoss : CreatureBase
{
	/// <summary>
	/// Flag HUD frame built in LoadComplete and destroyed by hand in OnDestroy.
	/// </summary>
	public GameObject	m_StructureFlagObject		= null;
	public UISprite		m_StructureFlagMark			= null;
	public UILabel		m_StructureFlagLabel		= null;

	//------------------------------
	// Scaling
	//------------------------------
	protected Scaling	m_Scaling;

	//====================================================================================
	// Update
	//====================================================================================
	public override void Update()
	{
		base.Update();

		// Only an active flag is repositioned each frame.
		if( m_StructureFlagObject && m_StructureFlagObject.activeSelf )
		{
			SetHUDTransform( m_StructureFlagObject.transform, GameMgr.GameSetting.HUDActionIconPos, false, true );
		}
	}
	
	//====================================================================================

	public override bool LoadComplete( ObjectInfo info, TableObjectData table, bool bNew )
	{
		// A failed base load stops here, before the FSM and HUD are built.
		if( !base.LoadComplete( info, table, bNew ) ) return false;

		InitFSM();

		if( GameMgr.IsGameMode() )
		{
			GameMgr.UI.InitFrames( ref m_StructureFlagObject, GameMgr.ProcGame.m_StructureFlagUI, GameMgr.ProcGame.m_HUDRoot, false, true );
			m_StructureFlagMark = m_StructureFlagObject.transform.Find( "FlagMark" ).GetComponent<UISprite>();
			m_StructureFlagLabel = m_StructureFlagObject.transform.Find( "FlagMark/FlagLabel" ).GetComponent<UILabel>();
		}

		return true;
	}

	public override void Select()
	{
		base.Select();

		m_ObjectColor.StartFlicker( Color.gray, 0, 0.5f );
		m_Scaling.enabled = true;

		GameMgr.Object.ShowSelectObject();

		//-----------------------------
		// Guild
		//-----------------------------
		if( GameMgr.Guild.m_GuildRaidMarkable )
		{
			// Selected index 0 removes this boss's marking; any other index calls
			// ChangeGuildRaidMarking with this ID.
			if( GameMgr.Guild.m_GuildRaidMarkingIndexSelected == 0 )
			{
				GameMgr.Guild.RemoveGuildRaidMarking( m_Info._ID );
			}
			else
			{
				GameMgr.Guild.ChangeGuildRaidMarking( m_Info._ID );
			}
		}
	}

	public override void UnSelect()
	{
		// Guard so a repeated UnSelect does not end the flicker or hide the marker a second time.
		if( m_bSelected == false ) return;

		//----------------------
		// super
		//----------------------
		base.UnSelect();

		//----------------------
		// create, object
		//----------------------

		m_ObjectColor.EndFlicker();
		m_Scaling.enabled = false;

		GameMgr.Object.HideSelectObject();
	}

	//====================================================================================
	// FSMSystem
	//====================================================================================
	void InitFSM()
	{
		// Registers Idle, Attack and Die. Attack loops back to itself on ATTACK, and Die has no
		// exits.
		FSMBossIdle idle = new FSMBossIdle(this);
		idle.AddTransition( (int)FSMInput.FOLLOW, (int)StateID.Follow );
		idle.AddTransition( (int)FSMInput.USE_SKILL, (int)StateID.Skill );
		idle.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
		m_FSMSystem.AddState(idle);

		FSMBossAttack attack = new FSMBossAttack(this);
		attack.AddTransition( (int)FSMInput.STOP, (int)StateID.Idle );
		attack.AddTransition( (int)FSMInput.USE_SKILL, (int)StateID.Skill );
		attack.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
		m_FSMSystem.AddState( attack );

		FSMBossDie die = new FSMBossDie(this);
		m_FSMSystem.AddState( die );
	}
	//====================================================================================

	//====================================================================================
	// Skill
	//====================================================================================
	public override void UseSkill( SkillParam param )
	{
		// A skill already playing blocks a new one, so requests during the Skill state are
		// dropped.
		if( m_FSMSystem.CurrentStateID == (int)StateID.Skill ) return;

		//-----------------------
		// super
		//-----------------------
		base.UseSkill( param );
		
		PlayObjectSound( "Skill" );

		//-----------------------
		// data
		//-----------------------
		m_UseSkillTID = m_CurAIData.SkillTID;

		// The skill TID comes from the current AI entry, not from param; param supplies only the
		// target and position.
		TableSkillData tblSkill = GameMgr.TableSkill.Get( m_UseSkillTID );
		// An unknown TID stops here after base.UseSkill and the sound, without storing the target
		// or changing state.
		if( tblSkill == null ) return;

		m_SkillUseTarget = param.m_Target;
		m_SkillUsePos = param.m_UsePos;

		//----------------------
		// state
		//----------------------
		m_FSMSystem.PerformTransition( (int)FSMInput.USE_SKILL );
		
		UsedAISkill();
	}

	public override void ProcessSkill( TableSkillData tblSkillData, TableSkillValueData tblSkillValueData )
	{
		base.ProcessSkill( tblSkillData, tblSkillValueData );

		PlayObjectSound( "Fire" );

		// A CastEffect of one character or less means no cast effect. HitRange 9999 gets scale 1;
		// any other value gives HitRange/5, e.g. 10 becomes 2.
		if( tblSkillData.CastEffect.Length > 1 )
		{
			float scale = ( tblSkillValueData.HitRange != 9999f ? tblSkillValueData.HitRange / 5f : 1f );
			GameMgr.Effect.LoadEffect( EffectMgr.Type.Skill, tblSkillData.CastEffect, m_SkillUsePos, scale, SkillMgr.GetTotalEffectTime( tblSkillData, tblSkillValueData ) );
		}

		TableBulletData tblBullet = GameMgr.TableBullet.Get( tblSkillValueData.BulletTID );
		if( tblBullet != null )
		{
			TableSkillData tblChildSkill = null;
			TableSkillValueData tblChildSkillValue = null;

			//-----------------------------
			// Thunder
			//-----------------------------
			if( tblSkillData.Kind == (int)SkillKind.Thunder )
			{
				// Thunder flattens the aim direction and moves the use point to exactly Range
				// away, e.g. 8 units for Range 8. A zero direction stays zero after Normalize,
				// which leaves the point on the boss. The child level passed below is the value
				// row's offset from the skill TID, narrowed to byte, e.g. 5003 − 5000 = 3.
				Vector3 direction = m_SkillUsePos - m_Transform.localPosition;
				direction.y = 0;
				direction.Normalize();

				m_SkillUsePos = m_Transform.localPosition + ( direction * tblSkillValueData.Range );

				//-----------------------------
				// child
				//-----------------------------
				SkillMgr.GetSkillTable( tblSkillData.ChildSkillTID, (byte)( tblSkillValueData.TID - tblSkillData.TID ), ref tblChildSkill, ref tblChildSkillValue );

				//-----------------------------
				// parameter
				//-----------------------------
				BuffInfo buff = new BuffInfo
				{
					m_SkillData       = tblSkillData,
					m_SkillValueData  = tblSkillValueData,
					m_Count           = tblSkillValueData.AffectCount,
					m_fTime           = tblSkillValueData.AffectTime,
					m_UserBase        = this,
				};

				// The Thunder bullet is extra: execution falls through, so the ordinary bullet
				// below is fired as well.
				StartCoroutine( GameMgr.Effect.AddSkillBullet( tblBullet, this, m_SkillUsePos, tblSkillData, tblSkillValueData, buff ));
			}

			//-----------------------------
			// get child skill table
			//-----------------------------
			if( tblSkillData.ChildSkillTID != 0 )
			{
				// A nonzero ChildSkillTID replaces any child found above with the value row at
				// TID+1.
				tblChildSkill = GameMgr.TableSkill.Get( tblSkillData.ChildSkillTID );
				if( tblChildSkill != null )
				{
					tblChildSkillValue = GameMgr.TableSkillValue.Get( tblChildSkill.TID+1 );
				}
			}

			TableSkillData tblPassiveSkill = null;
			TableSkillValueData tblPassiveSkillValue = null;

			// 지속 버프 Skill, 데미지 Skill
			if( tblChildSkill != null && tblChildSkillValue != null )
			{
				// Only damage-bullet or buff-bullet children ride on the bullet as its passive;
				// other kinds are dropped.
				if( tblChildSkill.Kind == (int)SkillKind.Passive_DmgBullet || tblChildSkill.Kind == (int)SkillKind.Passive_BuffBullet )
				{
					tblPassiveSkill = tblChildSkill;
					tblPassiveSkillValue = tblChildSkillValue;
				}
			}

			StartCoroutine( GameMgr.Effect.AddBullet( tblBullet, this, m_SkillUseTarget, tblSkillData, tblSkillValueData, tblPassiveSkill, tblPassiveSkillValue ));
		}
		else
		{
			// Without a bullet, the hit is applied directly at the stored use position.
			StartCoroutine( GameMgr.Skill.SkillHit(
				tblSkillData,
				tblSkillValueData,
				m_SkillUsePos,
				this,
				m_SkillUseTarget ));
		}
	}
	//====================================================================================


	//====================================================================================
	// Busy Logic
	//====================================================================================
	public override void OnDestroy()
	{
		base.OnDestroy();
		
		// The flag frame lives outside this object, so it is destroyed separately.
		if( m_StructureFlagObject )
		{
			GameObject.Destroy( m_StructureFlagObject );
		}
	}
	//====================================================================================
}
