/*
 * Implements the hero creature. LoadComplete builds its FSM, using a defence-mode idle when the
 * hero is registered as a defence hero. It also positions own heroes and loads up to three skills
 * through InitSkill: slot 0 is the active skill, slots 1 and 2 are passives. Update runs two
 * countdown timers: one is the active-skill cooldown read by IsUseableActiveSkill, the other
 * triggers the aura passive when it expires. UseSkill counts and cools down active uses, then
 * enters the Skill state or calls ProcessSkill at once. ProcessBasicSkill and ProcessSkill fire
 * bullets, trap spreads or direct hits, and further passives trigger on death, on structure
 * destruction and on allied creature death.
 */
using UnityEngine;
using System;

public class CreatureHero : CreatureBase
{
	//====================================================================================
	// Enum
	//====================================================================================
	enum Timer
	{
		/// <summary>
		/// Indexes into m_SimpleTimer; Max gives the array size.
		/// </summary>
		ActiveSkill = 0,
		AuraSkill,
		Max,
	}

	//====================================================================================
	public byte				m_ActiveSkillUseCount			= 0;
	/// <summary>
	/// Charges left for a Passive_CreatureDie skill. InitSkill sets them in battle mode, and
	/// UseCreatureDiePassive spends them.
	/// </summary>
	public byte				m_CreatureDiePassiveCount		= 0;
	public Vector3			m_vDefenceStructurePos			= new Vector3();	// Defence Mode
	public float			m_fDefenceStructureRange		= 0.0f;

	private MathUtil.SimpleTimer[]		m_SimpleTimer		= new MathUtil.SimpleTimer[(int)Timer.Max];

	//====================================================================================
	//	Init
	//====================================================================================
	public TableSkillData[]				m_HeroSkillData				= new TableSkillData[3];		// Active, Passive_1, Passive_2
	/// <summary>
	/// InitSkill fills these in SkillTID order. IsHavePassiveSkill searches only slots 1 and 2, so
	/// slot 0 is never treated as a passive.
	/// </summary>
	public	TableSkillValueData[]		m_HeroSkillValueData		= new TableSkillValueData[3];	// Active, Passive_1, Passive_2

	public MathUtil.SimpleTimer ActiveSkillTimer
	{
		get
		{
			return m_SimpleTimer[(int)Timer.ActiveSkill];
		}
	}

	//====================================================================================
	//	Unity Methods
	//====================================================================================
	public override bool LoadComplete( ObjectInfo info, TableObjectData table, bool bNew )
	{
		if( !base.LoadComplete( info, table, bNew ) ) return false;

		// Objects without an animator, and 3D UI objects, get no FSM but still run the position,
		// tag and skill setup below.
		if( m_b3DUIObject == false && m_Animator )
		{
			// Defence status is looked up on the owning side's player data.
			bool isDefenceHero = ( m_Own ? GameMgr.PcOwn.IsDefenceHero( table.TID ) : GameMgr.PcOther.IsDefenceHero( table.TID ) );

			if( isDefenceHero )
			{
				FSMDefenceHeroIdle  idle = new FSMDefenceHeroIdle( this );
				idle.AddTransition( (int)FSMInput.MOVE, (int)StateID.Move );
				idle.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
				idle.AddTransition( (int)FSMInput.FOLLOW, (int)StateID.Follow );
				idle.AddTransition( (int)FSMInput.USE_SKILL, (int)StateID.Skill );
				m_FSMSystem.AddState( idle );
			}
			else
			{
				FSMBattleIdle  idle = new FSMBattleIdle( this );
				idle.AddTransition( (int)FSMInput.MOVE, (int)StateID.Move );
				idle.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
				idle.AddTransition( (int)FSMInput.FOLLOW, (int)StateID.Follow );
				idle.AddTransition( (int)FSMInput.USE_SKILL, (int)StateID.Skill );
				m_FSMSystem.AddState( idle );
			}

			FSMBattleFollow follow = new FSMBattleFollow( this );
			follow.AddTransition( (int)FSMInput.STOP, (int)StateID.Idle );
			follow.AddTransition( (int)FSMInput.FOLLOW, (int)StateID.Follow );
			follow.AddTransition( (int)FSMInput.USE_SKILL, (int)StateID.Skill );
			follow.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
			m_FSMSystem.AddState( follow );

			//-----------------------------
			// Attack
			//-----------------------------
			FSMBattleAttack attack = new FSMBattleAttack( this );
			attack.AddTransition( (int)FSMInput.STOP, (int)StateID.Idle );
			attack.AddTransition( (int)FSMInput.USE_SKILL, (int)StateID.Skill );
			attack.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
			attack.AddTransition( (int)FSMInput.MOVE, (int)StateID.Move );
			m_FSMSystem.AddState( attack );

			//-----------------------------
			// Skill
			//-----------------------------
			FSMBattleSkill skill = new FSMBattleSkill( this );
			skill.AddTransition( (int)FSMInput.STOP, (int)StateID.Idle );
			skill.AddTransition( (int)FSMInput.MOVE, (int)StateID.Move );
			skill.AddTransition( (int)FSMInput.ATTACK, (int)StateID.Attack );
			skill.AddTransition( (int)FSMInput.FOLLOW, (int)StateID.Follow );
			m_FSMSystem.AddState( skill );

			//-----------------------------
			// Die
			//-----------------------------
			FSMBattleDie die = new FSMBattleDie( this );
			// Die can return to Idle or Move on STOP or MOVE.
			die.AddTransition( (int)FSMInput.STOP, (int)StateID.Idle );            
			die.AddTransition( (int)FSMInput.MOVE, (int)StateID.Move );            
			m_FSMSystem.AddState( die );
		}

		//--------------------
		// init pos
		//--------------------
		if( m_Own )
		{
			// Only own heroes are moved to m_vMovePos here.
			SetPos( m_vMovePos );
		}

		//--------------------------
		// HeroStat Add
		//--------------------------
		base.tag = "Tag_CreatureHero";
		
		// Battle mode decides whether creature-die charges are loaded.
		InitSkill( Singleton<GameMgr>.Instance.IsGameProcMode( ProcGame.Step.BattleMode ) );

		return true;
	}

	public override void Awake()
	{
		base.Awake();

		// Both timers count backward. Update stops the cooldown on expiry, and Reset arms the aura
		// timer at battle start.
		m_SimpleTimer[(int)Timer.ActiveSkill] = new MathUtil.SimpleTimer( 0.9f );
		m_SimpleTimer[(int)Timer.ActiveSkill].SetType( MathUtil.SimpleTimer.Type.Backward );

		m_SimpleTimer[(int)Timer.AuraSkill] = new MathUtil.SimpleTimer( 0.9f );
		m_SimpleTimer[(int)Timer.AuraSkill].SetType( MathUtil.SimpleTimer.Type.Backward );
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public override void OnEnable()
	{
		base.OnEnable();

	}

	public override void OnDisable()
	{
		base.OnDisable();

		if( m_HP_Bar ) m_HP_Bar.SetActive( false );

	}

	public override void Update()
	{
		base.Update();
		
		// hero
		m_SimpleTimer[(int)Timer.ActiveSkill].Update();
		// Stopping on expiry makes IsStart false, which IsUseableActiveSkill reads as cooldown
		// over.
		if( m_SimpleTimer[(int)Timer.ActiveSkill].CheckTimer() )
		{
			m_SimpleTimer[(int)Timer.ActiveSkill].Stop();
		}
		
		// aura
		m_SimpleTimer[(int)Timer.AuraSkill].Update();
		// On expiry, the first aura passive found is cast at the hero's position; this code does
		// not restart the timer.
		if( m_SimpleTimer[(int)Timer.AuraSkill].CheckTimer() )
		{
			byte passiveIndex = 0;
			if( IsHavePassiveSkill( SkillType.AuraPassive, out passiveIndex ) )
			{
				SkillParam param = new SkillParam();
				param.m_SkillData = m_HeroSkillData[passiveIndex];
				param.m_SkillValueData = m_HeroSkillValueData[passiveIndex];
				param.m_UsePos = m_Transform.localPosition;
				
				UsePassiveSkill( param );
			}
		}
	}
	//====================================================================================

	//====================================================================================
	// Skill
	//====================================================================================
	/// <summary>
	/// 평타를 제외한 Skill 초기화
	/// </summary>
	public void InitSkill( bool bBattleMode )
	{
		m_bSkillHit = false;
		m_CreatureDiePassiveCount = 0;
		m_ActiveSkillUseCount = 0;

		// Each table TID fills the array slot with the same index, so the table must list no more
		// than three skills.
		for( int i = 0; i < m_Table.SkillTID.Count; i++ )
		{
			SkillMgr.GetSkillTable( m_Table.SkillTID[i], GetSkillLv( m_Table.SkillTID[i] ), ref m_HeroSkillData[i], ref m_HeroSkillValueData[i] );
		}

		if( bBattleMode )
		{
			byte passiveIndex = 0;
			// Only the Passive_CreatureDie kind gets a limited count. Other creature-die passives
			// keep a count of 0, which UseCreatureDiePassive does not check for them.
			if( IsHavePassiveSkill( SkillType.CreatureDiePassive, out passiveIndex ) )
			{
				if( m_HeroSkillData[passiveIndex].Kind == (int)SkillKind.Passive_CreatureDie )
				{
					m_CreatureDiePassiveCount = m_HeroSkillValueData[passiveIndex].MaxCount;
				}
			}
		}
	}
	//====================================================================================

	//====================================================================================
	// Busy Logic
	//====================================================================================
	public override void Reset( ObjectBase.ResetKind resetKind )
	{
		base.Reset( resetKind );

		switch( resetKind )
		{
		// BattleStart arms the aura timer with Start(0) when an aura passive exists. Every other
		// reset stops both timers, so no cooldown or aura carries over.
		case ResetKind.BattleStart:
			byte passiveIndex = 0;
			if( IsHavePassiveSkill( SkillType.AuraPassive, out passiveIndex ) )
			{
				m_SimpleTimer[(int)Timer.AuraSkill].Start( 0 );
			}
			break;

		default:
			m_SimpleTimer[(int)Timer.AuraSkill].Stop();
			m_SimpleTimer[(int)Timer.ActiveSkill].Stop();
			break;
		}
	}
	//====================================================================================

	/// <summary>
	/// Hero Die Skill
	/// </summary>
	/// <param name="alreadyCorpse">Already corpse.</param>
	public override void SetDead( bool alreadyCorpse = false )
	{
		byte passiveIndex = 0;
		// m_bUseDiePassive limits the hero-die passive to one use, and the skill is cast before
		// base.SetDead runs.
		if( !m_bUseDiePassive && IsHavePassiveSkill( SkillType.HeroDiePassive, out passiveIndex ) )
		{
			SkillParam param = new SkillParam( SkillType.CreatureDiePassive );
			param.m_SkillData       = m_HeroSkillData[passiveIndex];
			param.m_SkillValueData  = m_HeroSkillValueData[passiveIndex];
			param.m_UsePos          = m_Transform.localPosition;
			param.m_Target			= this;

			UsePassiveSkill( param );

			m_bUseDiePassive = true;
		}

		//--------------------      
		// super
		//--------------------      
		base.SetDead( alreadyCorpse );

		// Only own heroes release their battle-start passive after death.
		if( m_Own )
		{
			if( IsHavePassiveSkill( SkillType.BattleStartPassive, out passiveIndex ) )
			{
				SkillParam param = new SkillParam( SkillType.BattleStartPassive );
				param.m_SkillData       = m_HeroSkillData[passiveIndex];
				param.m_SkillValueData  = m_HeroSkillValueData[passiveIndex];
				
				ReleasePassiveSkill( param );
			}
		}
	}

	public bool IsUseableActiveSkill()
	{
		if( IsAttackDebuffState() || IsDie() )
		{
			return false;
		}

		// In the tool's hero-skill mode, cooldown and use limits are ignored; debuffs and death
		// still block.
		if( GameMgr.ProcGame.m_ToolHeroSkillMode == false )
		{
			// Skill 쿨 타임 확인
			if( ActiveSkillTimer.IsStart() )
			{
				return false;
			}
			
			// Skill 사용횟수 확인
			if( m_HeroSkillValueData[0].UseCount > 0 )
			{
				// A UseCount of 0 means unlimited. With UseCount 2, a third use is refused because
				// the count has already reached 2.
				if( m_ActiveSkillUseCount >= m_HeroSkillValueData[0].UseCount )
				{
					return false;
				}
			}
		}

		
		return true;
	}

	//--------------------------------
	// UseSkill
	//--------------------------------
	public override void UseSkill( SkillParam param )
	{
		// A skill already in progress blocks new ones, including active skills.
		if( m_FSMSystem.CurrentStateID == (int)StateID.Skill )
		{
			return;
		}

		//----------------------
		// Skill, Sound
		//----------------------
		base.UseSkill( param );

		//-----------------------------
		// Active(영웅스킬)
		//-----------------------------
		if( param.m_SkillData.Type == (byte)SkillType.HeroActive )
		{
			// Only HeroActive skills count uses, start the CoolTime cooldown, update the battle UI
			// and log a USE_ACTIVE_SKILL event at the level from GetSkillLv.
			m_ActiveSkillUseCount ++;

			m_SimpleTimer[(int)Timer.ActiveSkill].Start( param.m_SkillValueData.CoolTime );

			BattleUI battleUI = GameMgr.UI.Get( "UIBattle" ) as BattleUI;
			if( battleUI )
			{
				battleUI.SetHeroState( BattleUI.BattleHeroState.SkillUsed );
			}

			PlayObjectSound( "Skill" );

			//------------
			// Graph
			//------------
			BattleObject battleObject	= new BattleObject();
			battleObject._Tid			= param.m_SkillData.TID;
			battleObject._Lv			= GetSkillLv( param.m_SkillData.TID );
			battleObject._Cnt			= 1;

			GameMgr.Battle.AddBattleEvent( battleObject, param.m_UsePos, BattleEventType.USE_ACTIVE_SKILL );
			
			//----------------------
			// Tutorial
			//----------------------
			if( GameMgr.Tutorial.IsPlayTutorial() )
			{
				if( GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.SelectHeroSkill || 
					GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.WaitHeroSkill )
				{
					GameMgr.Tutorial.SetBattleOccupationStep( TutorialMgr.BattleOccupationStep.UseHeroSkill );
				}
			}
		}
		
		//-----------------------
		// Data
		//-----------------------
		m_UseSkillTID = param.m_SkillData.TID;
		// Target and position are stored before ProcessSkill below, which reads them.
		m_SkillUseTarget = param.m_Target;
		m_SkillUsePos = param.m_UsePos;
		
		//----------------------
		// State
		//----------------------
		if( param.m_SkillData.AniID != 0 )
		{
			// Skills with an animation go through the Skill state; AniID 0 applies the skill at
			// once.
			m_FSMSystem.PerformTransition( (int)FSMInput.USE_SKILL );
		}
		else
		{
			ProcessSkill( param.m_SkillData, param.m_SkillValueData );
		}

		//--------------------
		// Effect
		//--------------------
		if( param.m_SkillData.CastEffect.Length > 1 )
		{
			// HitRange 9999 gives scale 1; any other value gives HitRange/5.
			float scale = ( param.m_SkillValueData.HitRange != 9999f ? param.m_SkillValueData.HitRange / 5f : 1f );
			GameMgr.Effect.LoadEffect( EffectMgr.Type.Skill, param.m_SkillData.CastEffect, m_SkillUsePos, scale, SkillMgr.GetTotalEffectTime( param.m_SkillData, param.m_SkillValueData ) );
		}

		UsedAISkill();
	}

	public override void ProcessBasicSkill()
	{
		//-----------------------
		// super
		//-----------------------
		base.ProcessBasicSkill();

		PlayObjectSound( "Fire" );

		// Bullet skills branch here. Without an attack target, the aim position is the world
		// origin, so a trap spread then points toward it.
		if( m_TableBullet != null )
		{
			// Target
			Vector3 targetPosition = ( m_AttackGoTarget != null ? m_AttackGoTarget.GetTargetPos() : Vector3.zero );

			//--------------------------
			// 병사 Skill(덫)
			//--------------------------
			if( m_TableSkill.Kind == (int)SkillKind.Passive_Trap || m_TableSkill.Kind == (int)SkillKind.Passive_SetUpTrap )
			{
				// Trap kinds place each bullet at Range along a direction rotated by (i −
				// BulletCount/2) × DistanceAngle. With 3 bullets and 30°, the offsets are −30°, 0°
				// and 30°; with 4 bullets they are −60°, −30°, 0° and 30°.
				Vector3 direction = targetPosition - GetTargetPos();
				direction.y = 0;
				// Flattened so the spread stays horizontal; a zero vector stays zero after
				// Normalize.
				direction.Normalize();
				
				for( int i = 0; i < m_TableBullet.BulletCount; i++ )
				{
					if( m_TableBullet.BulletCount > 1 )
					{
						// (값 - (중간값)) * 각도
						int index = (m_TableBullet.BulletCount / 2);
							
						Quaternion quaternion = Quaternion.AngleAxis( ( i - index ) * m_TableBullet.DistanceAngle, Vector3.up );
						Vector3 vRotateVector = quaternion * ( direction * m_TableSkillValue.Range );

						targetPosition = GetTargetPos() + vRotateVector;
					}
					else
					{
						targetPosition = GetTargetPos() + ( direction * m_TableSkillValue.Range );
					}
				
					//-----------------------------
					// parameter
					//-----------------------------
					BuffInfo buff = new BuffInfo
					{
						m_SkillData       = m_TableSkill,
						m_SkillValueData  = m_TableSkillValue,
						m_Count           = m_TableSkillValue.AffectCount,
						m_fTime           = m_TableSkillValue.AffectTime,
						m_UserBase        = this,
					};

					StartCoroutine( GameMgr.Effect.AddSkillBullet( m_TableBullet, this, targetPosition, m_TableSkill, m_TableSkillValue, buff ));
				}

			}
			//--------------------------
			// 공격 일반
			//--------------------------
			else
			{
				//-----------------------
				// Bullet Skill
				//-----------------------
				TableSkillData tblChildSkill = null;
				TableSkillValueData tblChildSkillValue = null;

				// A table child skill takes priority at level 1. Failing that, a Passive_DmgBullet
				// in slot 1 is used at its own level.
				if( m_TableSkill.ChildSkillTID != 0 )
				{
					SkillMgr.GetSkillTable( m_TableSkill.ChildSkillTID, 1, ref tblChildSkill, ref tblChildSkillValue );
				}
				else if( m_HeroSkillData[1] != null && m_HeroSkillData[1].Kind == (int)SkillKind.Passive_DmgBullet )
				{
					uint skillTID = m_HeroSkillData[1].TID;
					SkillMgr.GetSkillTable( skillTID, GetSkillLv( skillTID ), ref tblChildSkill, ref tblChildSkillValue );
				}
				
				TableSkillData tblPassiveSkill = null;
				TableSkillValueData tblPassiveSkillValue = null;
				
				// 지속 버프 Skill, 데미지 Skill
				if( tblChildSkill != null && tblChildSkillValue != null )
				{
					if( tblChildSkill.Kind == (int)SkillKind.Passive_DmgBullet || tblChildSkill.Kind == (int)SkillKind.Passive_BuffBullet )
					{
						tblPassiveSkill = tblChildSkill;
						tblPassiveSkillValue = tblChildSkillValue;
					}
				}

				// Ranged bullets need a target; without one, nothing is fired.
				if( m_AttackGoTarget )
				{
					StartCoroutine( GameMgr.Effect.AddBullet(
						m_TableBullet,
						this,
						m_AttackGoTarget,
						m_TableSkill,
						m_TableSkillValue,
						tblPassiveSkill,
						tblPassiveSkillValue ));
				}
			}
		}
		//--------------------------
		// Melee
		//--------------------------
		else if( m_AttackGoTarget != null && m_AttackGoTarget.gameObject.activeInHierarchy )
		{
			//--------------------------
			// Effect
			//--------------------------
			if( m_AttackGoTarget.IsCreature() )
			{
				// Melee requires a target still active in the hierarchy. Creatures show the hit at
				// their target point; other objects show it Height ahead of this hero along
				// m_vDirection.
				m_AttackGoTarget.StartCoroutine( GameMgr.Effect.LoadObjectHitEffect( m_HitEffect, m_AttackGoTarget.GetTargetPos(), m_AttackGoTarget, m_TableSkillValue.HitRange ) );
			}
			else
			{
				Vector3 position = GetTargetPos() + ( m_vDirection * m_Table.Height );
				m_AttackGoTarget.StartCoroutine( GameMgr.Effect.LoadObjectHitEffect( m_HitEffect, position, m_AttackGoTarget, m_TableSkillValue.HitRange ) );
			}
			
			//--------------------------
			// Hit
			//--------------------------
			GameMgr.Skill.StartCoroutine( GameMgr.Skill.SkillHit(
				m_TableSkill,
				m_TableSkillValue,
				m_AttackGoTarget.m_Transform.localPosition,
				this,
				m_AttackGoTarget ));
		}
	}

	public override void ProcessSkill( TableSkillData tblSkillData, TableSkillValueData tblSkillValueData )
	{
		base.ProcessSkill( tblSkillData, tblSkillValueData );

		PlayObjectSound( "Fire" );
		
		TableBulletData tblBullet = GameMgr.TableBullet.Get( tblSkillValueData.BulletTID );

		if( tblBullet != null )
		{
			// Each trap bullet overwrites m_SkillUsePos, which ends as the last bullet's point.
			if( tblSkillData.Kind == (int)SkillKind.Passive_Trap )
			{
				Vector3 direction = m_SkillUsePos - m_Transform.localPosition;
				direction.y = 0;
				direction.Normalize();
				
				for( int i = 0; i < tblBullet.BulletCount; i++ )
				{
					// (값 - (중간값)) * 각도
					int index = (tblBullet.BulletCount / 2);

					Quaternion quaternion = Quaternion.AngleAxis( ( i - index ) * tblBullet.DistanceAngle, Vector3.up );
					Vector3 vRotateVector = quaternion * ( direction * tblSkillValueData.Range );

					m_SkillUsePos = m_Transform.localPosition + vRotateVector;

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

					StartCoroutine( GameMgr.Effect.AddSkillBullet( tblBullet, this, m_SkillUsePos, tblSkillData, tblSkillValueData, buff ));
				}
			}
			else
			{
				// Falls back to the general target when no skill target was given.
				ObjectBase objectbase = ( m_SkillUseTarget != null ? m_SkillUseTarget : m_GoTarget );
				StartCoroutine( GameMgr.Effect.AddBullet( tblBullet, this, objectbase, tblSkillData, tblSkillValueData ) );
			}
		}
		else
		{
			// m_bSkillHit takes the value of m_bLoopAnimation, so a looping animation applies the
			// hit only once. In this class, only InitSkill clears the flag.
			if( m_bSkillHit == false )
			{
				StartCoroutine( GameMgr.Skill.SkillHit(
					tblSkillData,
					tblSkillValueData,
					m_SkillUsePos,
					this,
					m_SkillUseTarget ));

				m_bSkillHit = m_bLoopAnimation;
			}
		}
	}

	//====================================================================================
	// Busy Logic
	//====================================================================================
	public void UseStructureDestroyPassive( ObjectBase kDieObjectBase )
	{
		// Dead heroes skip the passive. It aims at m_GoTarget, not at the destroyed object.
		if( IsDie() )
		{
			return;
		}

		byte index = 0;
		if( !IsHavePassiveSkill( SkillType.StructureDestroyPassive, out index ) )
		{
			return;
		}

		SkillParam param		= new SkillParam( SkillType.StructureDestroyPassive );
		param.m_SkillData		= m_HeroSkillData[ index ];
		param.m_SkillValueData	= m_HeroSkillValueData[ index ];
		param.m_UsePos			= m_Transform.localPosition;
		param.m_Target			= m_GoTarget;

		UsePassiveSkill( param );
	}

	public bool UseCreatureDiePassive( ObjectBase kTargetBase )
	{
		// Only same-side non-hero creatures trigger it; the return value tells whether the passive
		// was cast.
		if( IsDie() || kTargetBase.m_Own != m_Own || kTargetBase.IsHeroCreature() )
		{
			return false;
		}

		byte index = 0;
		if( !IsHavePassiveSkill( SkillType.CreatureDiePassive, out index ) )
		{
			return false;
		}

		if( m_HeroSkillData[index].Kind == (int)SkillKind.Passive_CreatureDie )
		{
			// Charges run out at zero, e.g. MaxCount 3 allows three triggers per InitSkill.
			if( m_CreatureDiePassiveCount <= 0 )
			{
				return false;
			}

			m_CreatureDiePassiveCount --;
		}
		
		SkillParam param		= new SkillParam( SkillType.CreatureDiePassive );
		param.m_SkillData		= m_HeroSkillData[ index ];
		param.m_SkillValueData	= m_HeroSkillValueData[ index ];
		param.m_UsePos			= m_Transform.localPosition;
		param.m_Target			= kTargetBase;

		UsePassiveSkill( param );

		return true;
	}

	//====================================================================================
	// Busy Logic
	//====================================================================================
	public override bool IsHavePassiveSkill( SkillType type, out byte Index )
	{
		//-------------------
		//	for
		//-------------------
		for( byte i = 1; i < 3; i ++ )
		{
			// Scans slots 1 and 2 only and returns the first match. On failure Index is 0, which
			// callers must not use as a passive slot.
			if( m_HeroSkillData[i] == null )
			{
				continue;
			}

			if( m_HeroSkillData[i].Type == (byte)type )
			{
				Index = i;
				return true;
			}
		}
		
		Index = 0;
		return false;
	}

	public override byte GetSkillLv( uint skillTId )
	{
		// Levels come from the own player's HeroInfo for this TID. The skill's position in the
		// object's SkillTID list selects the _SkillLvs entry, e.g. the second TID reads
		// _SkillLvs[1]. Any missing piece gives level 1.
		HeroInfo heroInfo	= GameMgr.PcOwn.GetHeroInfo( m_Info._TID );
		if( heroInfo == null )
		{
			return 1;
		}

		TableObjectData tblObject = GameMgr.TableObject.Get( heroInfo._TID );

		if( tblObject == null )
		{
			return 1;
		}

		for( int i = 0; i < tblObject.SkillTID.Count; i++ )
		{
			if( tblObject.SkillTID[i] == skillTId )
			{
				return heroInfo._SkillLvs[i];
			}
		}

		return 1;
	}

	public void ShowSkillUseRangeEffect( bool bShow )
	{
		if( bShow == true )
		{
			TableSkillValueData skillValue = m_HeroSkillValueData[0];
			
			// Uses the active skill's range; with no active skill loaded, nothing is shown.
			if( skillValue == null ) return;
			
			// Created only once; hiding recycles it.
			if( !m_EffectObject.IsEffect( FxType.SkillUseRange ) )
			{
				// The scale grows with Range and is divided by the hero's own x scale, e.g. Range
				// 10 at scale 2 gives 0.2×10/2 = 1.0.
				float scale = 0.2f * skillValue.Range / m_Transform.localScale.x;
				
				m_EffectObject.Make( FxType.SkillUseRange, EffectMgr.Type.Common, "FX_Range_01", m_Transform.localPosition, scale, 9999f , this );
			}
		}
		else
		{
			m_EffectObject.Recycle( FxType.SkillUseRange );
		}
	}
}
