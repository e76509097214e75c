/*
 * Shows the battle-defence entry screen for one table entry. Open checks the player's defence info
 * and its single TID parameter, opens the base window, starts a one-second timer and fills the
 * screen. RefreshDefenceInfo walks the wave and ship tables to total unit counts per unit TID and
 * level, then fills the unit grid, the reward grid and the remaining-try count.
 * Callback_StartDefence subscribes the battle start and end handlers and sends the ready request,
 * and onBattleEnd reports back to the network. Close stops the timer and is refused while a
 * tutorial plays.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleDefenceUI : WrapUIBase
{
	[SerializeField]private UILabel     m_TitleLabel;     //< 타이틀
    [SerializeField]private UILabel     m_RemainTime;     //< 전투 가능 시간
    [SerializeField]private UILabel     m_ChallangeCount; //< 전투 횟수
	[SerializeField]private GameObject	m_DefBtn;		  //< 전투버튼
	[SerializeField]private GameObject	m_DefBtnDisable;  //< 전투버튼 비활성

	[SerializeField]private GameObject	m_DialogBase;  //< 안내 다이얼로그
    [SerializeField]private UISprite    m_RaceHeroIcon;//< 영웅 아이콘
    [SerializeField]private UILabel     m_DialogLabel; //< 다이얼로그 텍스트
    [SerializeField]private GameObject m_TutorialHelpBtn = null;

    /// <summary>
    /// Pools of reusable frames, bound in Awake to the Invader and Reward subtrees under
    /// ScreenArea/Contents; both are cleared and refilled on each refresh.
    /// </summary>
    private GridPool<UnitFrame> m_GridUnit;   //< 유닛 그리드
	private GridPool<GridFrameResource> m_GridReward; //< 보상 그리드
	
	/// <summary>
	/// Set by Open from its TID parameter; the refresh, reward and start-battle code all read it,
	/// so they rely on Open having succeeded.
	/// </summary>
	private TableBattleDefenceData m_TableDefence;    
	/// <summary>
	/// Tries left. At 0 the enabled battle button is hidden and Callback_StartDefence shows a
	/// message box instead of starting a battle.
	/// </summary>
	private int m_RemainCnt = 0;       //< 남은 전투 횟수

    public UnityEngine.GameObject TutorialHelpBtn { get { return m_TutorialHelpBtn; } }
    
    /// <summary>
    /// 초기화
    /// </summary>
    void Awake()
    {
        Init("UIBattleDefence", false);

        Transform contents = m_Transform.Find("ScreenArea/Contents");
        m_GridUnit   = GridPool< UnitFrame >.CreateInstance( contents, "Invader/Pool", "Invader/InvaderFrame", "Invader/Grid", string.Empty);
		m_GridReward = GridPool< GridFrameResource >.CreateInstance( contents, "Reward/Pool", "Reward/RewardFrame", "Reward/Grid", string.Empty);
    }
    
    /// <summary>
    /// Open
    /// </summary>
    /// <param name="param">파라미터 TableBattleDefenceData.TID</param>
    /// <returns>bool</returns>
    public override bool Open(params object[] param)
    {
        if (null == GameMgr.PcOwn.BattleDefenceInfo)
            return false;

        // Exactly one parameter is accepted, and it is unboxed as uint, so a boxed value of
        // another type throws InvalidCastException rather than returning false.
        if( 1 != param.Length )
            return false;

        //전투침흔 테이블 정보 가져오기 miss: return
        m_TableDefence = GameMgr.TableBattleDefence.Get( (uint)param[0] );
        if( null == m_TableDefence )
            return false;

        //여기서 실패하면 위험...
        if( false == base.Open() ) {
            return false;
        }

        // The IsInvoking check keeps repeated Open calls from stacking timers; the first tick runs
        // at once, then once per second.
        if( !IsInvoking( "Invoke_UpdateTimer" ) )
            InvokeRepeating( "Invoke_UpdateTimer", 0f, 1.0f );

        RefreshDefenceInfo();
        SetDialog();

		return true;
    }

    public override bool Close()
    {
        // While a tutorial plays, closing is refused, so the window and its timer stay active.
        if (GameMgr.Tutorial.IsPlayTutorial() == true)
            return false;

        if( false == base.Close() ) {
            return false;
        }

        // The timer is cancelled only after the base close succeeds.
        if( IsInvoking( "Invoke_UpdateTimer" ) )
            CancelInvoke( "Invoke_UpdateTimer" );

        return true;
    }
    
    private void SetDialog()
    {
        //1라운드시 최초 진입시 다이얼로그 노출
        if (GameMgr.PcOwn.BattleDefenceInfo._Lv == 1)
        {
            UtilGameObject.SetActive( m_DialogBase, true );

            string sMessage = string.Format("MSG_BATTLE_DEFENCE_DIALOG_{0}",GameMgr.PcOwn.Race.ToString().ToUpper());
            m_DialogLabel.text = UIMgr.GetString(sMessage);

            GameMgr.Icon.SetIconByTutorialRace(m_RaceHeroIcon, GameMgr.PcOwn.Race.ToString());
        }
        else
            UtilGameObject.SetActive( m_DialogBase, false );
    }

    private void RefreshDefenceInfo()
    {
        // Refreshes the timer label right away rather than waiting for the next repeating tick.
        Invoke_UpdateTimer();

        m_TitleLabel.text = UIMgr.MakeLvName((byte)m_TableDefence.Round, UIMgr.GetString(m_TableDefence.Name));

        //정보 셋팅 - 유닛 그리드 노출
        Dictionary<GlobalType.Tuple<uint,byte>, ushort> dicData = new Dictionary<GlobalType.Tuple<uint,byte>, ushort>();

        uint invadeWaveTID = 0;

        for (uint i=0; i<m_TableDefence.MaxWave; ++i)
        {
            // Wave TIDs are the defence TID plus 10 per wave, and ship rows follow each wave TID
            // consecutively until a lookup returns null. For example, TID 1000 with MaxWave 2
            // reads waves 1010 and 1020, and ships 1011, 1012 and so on, then 1021 and so on.
            invadeWaveTID = m_TableDefence.TID + ((i+1) * 10);
            TableBattleDefenceWaveData invadeWaveData = GameMgr.TableBattleDefenceWave.Get(invadeWaveTID);

            uint unitTID = invadeWaveTID + 1;
            TableBattleDefenceWaveShipData unitData = GameMgr.TableBattleDefenceWaveShip.Get(unitTID);
            while( null != unitData)
            {
                GlobalType.Tuple<uint, byte> temp = new GlobalType.Tuple<uint, byte>(unitData.UnitTid, unitData.UnitLv);
                // Counts for the same unit TID and level are summed across all waves so each pair
                // gets a single frame; the sum is a ushort.
                if( dicData.ContainsKey(temp) )
                {
                    dicData[temp] += unitData.UnitCnt;
                }
                else
                {
                    dicData.Add(temp, unitData.UnitCnt);
                }

                ++unitTID;
                unitData = GameMgr.TableBattleDefenceWaveShip.Get(unitTID); 
            }
        }

		// Both grids are cleared before refilling, and unit frames are added in dictionary
		// enumeration order.
		m_GridUnit.ClearGrid();
		m_GridReward.ClearGrid();

        Dictionary<GlobalType.Tuple<uint, byte>, ushort>.Enumerator enumer = dicData.GetEnumerator();
        while( enumer.MoveNext() )
        {
            UnitFrame frame = m_GridUnit.GetFrameInstance();
            frame.Init(enumer.Current.Key.First, enumer.Current.Key.Second, enumer.Current.Value);

            m_GridUnit.AddToGrid(frame);
        }

        SetReward(m_TableDefence.Reward);
        SetBattleCount();
    }

	private void SetReward(uint rewardTID)
	{
		Dictionary<ShopProductType, object> dicReward = GameMgr.Table.GetRewardUsedItemDatas(GameMgr.Table.GetRewardData(rewardTID));

		// Product types 0 to 12 are tried by numeric value; only types present in the reward
		// dictionary can add slots.
		for(int i = 0; i < 13; i++)
		{
			ShopProductType eType = (ShopProductType)i;
			if (dicReward.ContainsKey(eType) == false)
				continue;

			switch(eType)
			{
			case ShopProductType.Money:
				// Money and rune entries hold per-kind dictionaries. Money kinds 0 to 2 and rune
				// kinds 0 to 4 are read by direct indexing, so each must be present, and each
				// positive amount gets a slot whose index is its kind.
				Dictionary<MoneyType, ulong> dicMoney = dicReward[eType] as Dictionary<MoneyType, ulong>;
				for(int j = 0; j < 3; j++)
				{
					if (dicMoney[(MoneyType)j] <= 0)
						continue;
					
					AddRewardSlot(eType, dicMoney[(MoneyType)j], (uint)j);
				}
				break;
			case ShopProductType.Rune:
				Dictionary<RuneType, uint> dicRune = dicReward[eType] as Dictionary<RuneType, uint>;
				for(int j = 0; j < 5; j++)
				{
					if (dicRune[(RuneType)j] <= 0)
						continue;

					AddRewardSlot(eType, dicRune[(RuneType)j], (uint)j);
				}
				break;
			default:
				// Other types hold a single boxed number. Only a positive int, uint or ulong adds
				// a slot; zero, negative or other boxed types are skipped.
				if (dicReward[eType] is int && (int)dicReward[eType] > 0)
					AddRewardSlot(eType, (ulong)(int)dicReward[eType]);
				else if (dicReward[eType] is uint && (uint)dicReward[eType] > 0)
					AddRewardSlot(eType, (uint)dicReward[eType]);
				else if (dicReward[eType] is ulong && (ulong)dicReward[eType] > 0)
					AddRewardSlot(eType, (ulong)dicReward[eType]);
				break;
			}            
		}
	}

    private void SetBattleCount()
    {
		// Remaining tries are the event's limit minus tries used. For example, limit 3 with 1 used
		// shows 2/3 in white, while 0 left shows red and swaps in the disabled button.
		TableBattleIntrusionEventData tableBEvent = GameMgr.TableBattleIntrusionEvent.Get(GameMgr.PcOwn.BattleDefenceInfo._Tid);

		m_RemainCnt = (int) (tableBEvent.TryLimitCnt - GameMgr.PcOwn.BattleDefenceInfo._TryCnt);
        string sFraction = string.Format( "[{0}]{1}[-]", ((m_RemainCnt == 0 ) ? "FF0000" : "FFFFFF"), UIMgr.MakeFraction((long)m_RemainCnt, (long)tableBEvent.TryLimitCnt));
        m_ChallangeCount.text = UIMgr.GetString("MSG_BATTLE_EVENT_DEFENCE_COUNT", sFraction);

		UtilGameObject.SetActive( m_DefBtn, !(m_RemainCnt == 0));
		UtilGameObject.SetActive( m_DefBtnDisable, m_RemainCnt == 0 );
    }

	private void AddRewardSlot(ShopProductType type, ulong uAmount, uint index = 0)
	{
		// Money maps to the gold icon and rune to the fire-rune icon whatever the kind; the frame
		// receives the kind through the index argument instead.
		IconResourceKind kind = IconResourceKind.Max;

		switch(type)
		{
		case ShopProductType.Gem:
			kind = IconResourceKind.GemPC;
			break;
		case ShopProductType.Money:
			kind = IconResourceKind.Gold;
			break;
		case ShopProductType.Rune:
			kind = IconResourceKind.RuneFire;
			break;
		case ShopProductType.BattleStone:
			kind = IconResourceKind.BattleStone;
			break;
		case ShopProductType.Exp:
            kind = IconResourceKind.Exp;
			break;
		default:
			kind = IconResourceKind.Max;
			break;
		}

		// Arena coin never gets a frame. This check runs after the switch, which maps it to Max
		// like any other unlisted type.
		if (type.Equals(ShopProductType.ArenaCoin))
			return;

		GridFrameResource frame = m_GridReward.GetFrameInstance();
		frame.Init(kind, uAmount, GlobalValue.LABEL_WHITE, (int)index);

		m_GridReward.AddToGrid(frame);
	}

    public void Callback_Close()
    {
        Close();
    }

    public void Callback_StartDefence()
    {
        // Starting a battle is ignored while a tutorial plays.
        if (GameMgr.Tutorial.IsPlayTutorial() == true)
            return;

        if( 0 == m_RemainCnt )
        {
            MessageBox.Param param = new MessageBox.Param( "MSG_BOX_TITLE_DEFENCE_OVER", "MSG_BOX_CONTENTS_DEFENCE_OVERDESC", null, MessageBox.MsgBoxStyle.Default, false );
            param += new MessageBox.ButtonInfo( null, string.Empty, null, true );
            GameMgr.Message.MessageBoxUI( param );

            return;
        }

        //전투 진행. 전투 시작 전 준비
        GameMgr.ProcGame.m_OnBattleStart += this.onBattleStart;
        GameMgr.ProcGame.m_OnBattleEnd += this.onBattleEnd;
        GameMgr.ProcGame.SendBattleReady( BattleType.BattleDefence, m_TableDefence.TID );
    }

    /**
    @brief 전투 도움말 클릭
    */
    public void Callback_ClickTutorialHelpBtn()
    {
        GameMgr.UI.Open("UITutorialPopup", BattleType.BattleDefence);
    }

    /// <summary>
    /// 전투 종료
    /// </summary>
    public override void onBattleEnd()
    {
        //전투 요청
        GameMgr.Network.SendBattleDefenceEvent(2);
    }
    
    private void Invoke_UpdateTimer()
    {
        if( null == m_RemainTime )
            return;

        // Each tick rebuilds the label from the remaining seconds in the player's defence info,
        // and does nothing if the label is unassigned.
        m_RemainTime.text = UIMgr.GetString( "MSG_BATTLE_DEFENCE_WAVE_TIMER_READY", UIMgr.MakeTimeString( (int)GameMgr.PcOwn.BattleDefenceInfo._EndRemainSec, 2, false, true ) );
    }

    /// <summary>
    /// One pooled frame per unit TID and level pair; the constructor caches its child nodes by
    /// path.
    /// </summary>
    private class UnitFrame : GridFrameBase
    {
        //variables
        private GameObject m_HeroFrame;
        private GameObject m_UnitFrame;
        private UISprite m_Icon;
        private UILabel m_Lv;
        private UILabel m_Count;

        public UnitFrame(GameObject root, Transform parent) : base(root, parent)
        {
            m_tr = root.transform;
            m_HeroFrame = m_tr.Find("HeroFrame").gameObject;
            m_UnitFrame = m_tr.Find("UnitFrame").gameObject;
            m_Icon = m_tr.Find("Icon").GetComponent<UISprite>();
            m_Lv = m_tr.Find("Lv").GetComponent<UILabel>();
            m_Count = m_tr.Find("UnitFrame/Count").GetComponent<UILabel>();
        }

        public void Init(uint tid, byte lv, ushort count)
        {
            TableObjectData objData = GameMgr.TableObject.Get(tid);
            // An unknown TID leaves the frame as it was.
            if (objData == null)
                return;

            // Objects of kind 2 show the hero frame with no count; all others show the unit frame
            // and the comma-formatted count.
            if( 2 == objData.Kind )
            {
                UtilGameObject.SetActive(m_HeroFrame, true);
                UtilGameObject.SetActive(m_UnitFrame, false);
            }
            else
            {
                UtilGameObject.SetActive(m_HeroFrame, false);
                UtilGameObject.SetActive(m_UnitFrame, true);
                m_Count.text = UIMgr.MakeCommaNum( System.Convert.ToUInt64(count) );
            }
            m_Lv.text = UIMgr.MakeLv(lv);
            GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, objData.Icon);
        }
    }
}
