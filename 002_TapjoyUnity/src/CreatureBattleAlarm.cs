/*
 * Drives the battle-alarm creature. On load it reads its battle type from the table. In game mode
 * it also places itself at the terrain's alarm start point, builds a two-state FSM and starts
 * walking. A separate HUD frame, built in InitHUD, is positioned on every UpdateHUD. While
 * m_bShowBattleAlarm is set, that frame is refreshed about once per second with the player's
 * defence level, MaxStage and the remaining time. Selecting the creature either requests defence
 * info from the game server or refreshes the alarm object, and moves the defence tutorial forward.
 */
using UnityEngine;
using System.Text;

public class CreatureBattleAlarm : CreatureBase
{
	/// <summary>
	/// Seconds of unscaled time between label refreshes in UpdateHUD.
	/// </summary>
	const float UpdateRate = 1.0f;

	/// <summary>
	/// Accumulates unscaled time and starts at zero, so the first refresh comes only after more
	/// than one second of showing. That refresh is also the first SetActive of the HUD.
	/// </summary>
	private float m_UpdateTimer;

	//-----------------------------
	// UI
	//-----------------------------
	public bool m_bShowBattleAlarm = false;
	public GameObject m_HUDBattleAlarm		= null;
	public UILabel m_BattleAlarmLabel		= null;
	public UISprite m_BattleAlarmSprite		= null;
	public GameObject m_BattleAlarmEffect	= null;

	public BattleType AlarmBattleType { get; private set; }

	/// <summary>
	/// Shown as the second number in the alarm label; this class only reads it.
	/// </summary>
	public int MaxStage { get; set; }

	//====================================================================================
	//	Unity Methods
	//====================================================================================
	public override bool LoadComplete( ObjectInfo info, TableObjectData table, bool bNew )
	{
		base.LoadComplete( info, table, bNew );

		// The table's SpecialValue is read as the BattleType of this alarm.
		AlarmBattleType = (BattleType)table.SpecialValue;

		// Only live game objects with an animator get placement and an FSM; 3D UI objects skip
		// this. The method returns true whatever the base call returned.
		if( m_b3DUIObject == false && GameMgr.IsGameMode() && m_Animator )
		{
			//-----------------------------
			// init
			//-----------------------------
			Vector3 position = Vector3.zero;
			Quaternion rotation = Quaternion.identity;
			
			GameMgr.Terrain.GetBattleAlarmPos( TerrainMgr.BattleAlarmType.StartPos, out position, out rotation );
			
			m_vMovePos = position;
			
			// InitFSM must run before the WALK transition below, which needs the Idle state and
			// its WALK transition registered.
			InitFSM();
			
			// Without a NavMesh component the start position is stored but not applied, and no
			// walk begins.
			if( m_CompNavMesh )
			{
				SetPos( m_vMovePos );
				m_FSMSystem.PerformTransition( (int)FSMInput.WALK );
			}

			GameMgr.Tutorial.ReserveTutorialCheck( TutorialMgr.TutorialType.EventDefenceMode, 0 );
		}

		return true;
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}

	public override void OnDisable()
	{
		base.OnDisable();

		// The HUD frame is built from its own prefab under GameMgr.ProcGame.m_HUDRoot, so it is
		// hidden here and destroyed in OnDestroy by hand.
		UtilGameObject.SetActive( m_HUDBattleAlarm, false );
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		if( m_HUDBattleAlarm )
		{
			GameObject.Destroy( m_HUDBattleAlarm );
		}
	}
	//====================================================================================

	//====================================================================================
	//	HUD
	//====================================================================================
	protected override bool IsUpdateHUDPos()
	{
		// Keeps the HUD anchor tracked while the alarm is shown, even when the base would stop.
		return base.IsUpdateHUDPos() || m_bShowBattleAlarm;
	}

	protected override void InitHUD()
	{
		base.InitHUD();
        
        // The prefab must contain NameText with a Sprite child, and Fx_UI_BattleAlarm/axis. If a
        // child is missing, Find returns null and the chained GetComponent throws.
        GameMgr.UI.InitFrames( ref m_HUDBattleAlarm, GameMgr.ProcGame.m_Creature_Battle_Alarm, GameMgr.ProcGame.m_HUDRoot, false, true );
        m_BattleAlarmLabel = m_HUDBattleAlarm.transform.Find( "NameText" ).GetComponent<UILabel>();
        m_BattleAlarmSprite = m_BattleAlarmLabel.transform.Find( "Sprite" ).GetComponent<UISprite>();
        m_BattleAlarmEffect = m_HUDBattleAlarm.transform.Find( "Fx_UI_BattleAlarm/axis" ).gameObject;
        
	}

	protected override void UpdateHUD()
	{
        base.UpdateHUD();

		if( m_HUDBattleAlarm == null ) return;

		// Places the alarm above the HUD top by the game setting's offset, scaled with the menu
		// scale. Subtracting the screen half vector shifts the result to screen-centred
		// coordinates.
		var vector = new Vector3( 
			m_HUDTop.x,
			m_HUDTop.y + (GameMgr.GameSetting.HUDBattleAlarmDefencePos*m_HUDMenuScale.y),
			0f );

		m_HUDBattleAlarm.transform.localPosition = vector - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;
		m_HUDBattleAlarm.transform.localScale = m_HUDScale;

		if( m_bShowBattleAlarm )
		{
			// Unscaled time keeps the countdown refreshing even when the time scale is slowed or
			// zero.
			m_UpdateTimer += Time.unscaledDeltaTime;

			if( m_UpdateTimer > UpdateRate )
			{
				// Subtracting instead of zeroing keeps the leftover fraction, e.g. 1.3 s becomes
				// 0.3 s, so refreshes stay about one second apart.
				m_UpdateTimer -= 1f;

				RefreshBattleAlarm();
			}
		}
	}
	//====================================================================================

	public override void Select()
	{
		GameMgr.Sound.PlaySoundUI( SoundMgr.SoundUIKind.ButtonClick, 0.1f );

		if( GameMgr.Tutorial.IsPlayTutorial() )
		{
			if( GameMgr.Tutorial.m_eBattleDefenceStep != TutorialMgr.BattleDefenceStep.SelectAlarmCreature )
			{
				return;
			}
		}

		if( GameMgr.ProcGame.IsMode( ProcGame.Step.NormalMode ) == false )
		{
			return;
		}

		base.Select();

		if( GameMgr.PcOwn.BattleDefenceInfo == null || GameMgr.PcOwn.BattleDefenceInfo._Tid == 0 )
		{
			GameMgr.PcOwn.RefreshDefenceBattleAlarmObject( false );
		}
		else
		{
			GameMgr.Network.SendBattleDefenceInfo( (byte)ServerType.Game );
			GameMgr.UI.OpenWaitIndicator( WaitIndicatorUI.BGType.None, false );
		}

		if( GameMgr.Tutorial.IsPlayTutorial( TutorialMgr.TutorialKind.EventDefenceMode ) )
		{
			GameMgr.Tutorial.SetBattleDefenceStep( TutorialMgr.BattleDefenceStep.SelectHelpBtn );
		}
	}

	private void RefreshBattleAlarm()
	{
		//-----------------------------
		// show
		//-----------------------------
		UtilGameObject.SetActive( m_HUDBattleAlarm, m_bShowBattleAlarm );

		if( m_bShowBattleAlarm )
		{
			//-----------------------------
			// label
			//-----------------------------
            string format = UIMgr.GetString( "MSG_BATTLE_ALARM_DEFENCE_HUD" );

            BattleIntrusionEvent info   = GameMgr.PcOwn.BattleDefenceInfo;
	
			int level	= info._Lv;
			int max		= MaxStage;

            // The localised format receives the level, the max stage and the remaining seconds
            // converted to a time string.
            m_BattleAlarmLabel.text = string.Format( format, level, max, UIMgr.MakeTimeString( (int)info._EndRemainSec, 2, false, true ) );

			//-----------------------------
			// bg
			//-----------------------------
			const float MARGIN = 20;
			float lineWidth = m_BattleAlarmLabel.lineWidth + MARGIN;

			// The background is resized only when the width exceeds 120 and differs from the
			// current one. For example, a label width of 150 plus the margin gives 170, and the
			// sprite is set to 170 unless it already is.
			if( lineWidth > 120 && m_BattleAlarmSprite.width != lineWidth )
			{
				RefreshBattleAlarmBG( lineWidth );
			}
		}
	}

	private void RefreshBattleAlarmBG( float lineWidth )
	{
		m_BattleAlarmSprite.width = (int)lineWidth;

		const float MARGIN_X = 5;
		const float MARGIN_Y = 36;

		Vector3 scale;

		scale = m_BattleAlarmEffect.transform.localScale;

		// The effect scale follows the label. For a 150-wide label, y becomes 150×0.5−5 = 70; z is
		// twice the sprite height minus 36.
		scale.y = m_BattleAlarmLabel.lineWidth * 0.5f - MARGIN_X;
		scale.z = m_BattleAlarmSprite.height * 2 - MARGIN_Y;

		m_BattleAlarmEffect.transform.localScale = scale;
	}

	//------------------------------
	// FSM
	//------------------------------
	private void InitFSM()
	{
		// Idle answers WALK and Move answers STOP; the WALK transition in LoadComplete relies on
		// this.
		FSMBattleIdle idle = new FSMBattleIdle( this );
		idle.AddTransition( (int)FSMInput.WALK, (int)StateID.Walk );
		m_FSMSystem.AddState( idle );

		FSMBattleAlarmMove move = new FSMBattleAlarmMove( this );
		move.AddTransition( (int)FSMInput.STOP, (int)StateID.Idle );
		m_FSMSystem.AddState( move );
	}
}
