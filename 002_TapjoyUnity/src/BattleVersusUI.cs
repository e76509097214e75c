/*
 * Drives the player-versus-player target screen. Open loads the map atlas from an asset bundle,
 * asks the server for the targets' buff list and builds a pool of seven enemy markers on the map.
 * The SetVersusTargetList coroutine waits until SetVersusTargetBuffList clears the pending flag,
 * then fills and places the markers by race. Clicking a marker opens a detail window that
 * refreshes every 0.5 s and offers attack or scout requests. A separate 0.5 s timer keeps the
 * search button and the perfect-win reward gauge current. CoSetPerfectWinReward shows reward
 * popups one at a time, each gated by a flag that the popup's OK callback clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleVersusUI : WrapUIBase
{
    /// <summary>
    /// Vertical offset for the user name label when the target has no guild; a label placed at y =
    /// 20 in the editor moves to y = 8.
    /// </summary>
    const int s_PaddingY = 12;

    [SerializeField] GameObject m_SubWindow;
    [SerializeField] UILabel m_SubUserNameLabel;
    [SerializeField] UILabel m_SubGuildLabel;
    /// <summary>
    /// Passed as a group to SetGuildEmblem, which fills all three parts of the emblem.
    /// </summary>
    [SerializeField] UISprite[] m_GuildEmblemSprites = new UISprite[3];
    [SerializeField] UIGrid m_SubHeroGrid;
    [SerializeField] GameObject m_SubHeroSlot;
    /// <summary>
    /// Index i pairs with IconResourceKind.Gold + i and with the target's _RewardMoney[i], for i
    /// from 0 to 2.
    /// </summary>
    [SerializeField] UILabel[] m_MoneyLabel = new UILabel[3];
    [SerializeField] UISprite[] m_MoneyIcon = new UISprite[3];
    [SerializeField] UILabel m_SubAttackGoldLabel;
    [SerializeField] UISprite m_SubAttackGoldIcon;
    public GameObject m_SubAttackBtn;
    public GameObject m_SubScoutBtn;
    [SerializeField] GameObject m_SubShieldBtn;
    [SerializeField] UILabel m_ShieldRemainTimeLabel;
    [SerializeField] GameObject m_SubNotScoutBtn;
    [SerializeField] UILabel m_NotScoutRemainTimeLabel;

    Vector3 m_GuildUserNameLocalPosition; // 길드가 있을때 유저명 라벨 포지션
    Vector3 m_NoGuildUserNameLocalPosition; // 길드가 없을때 유저명 라벨 포지션

    /// <summary>
    /// The three unit arrays are parallel, one entry per UI unit slot. SetUnitList fills them from
    /// the start in storage order.
    /// </summary>
    [SerializeField] GameObject[] m_Units = new GameObject[7];
    [SerializeField] UISprite[] m_UnitIcon = new UISprite[7];
    [SerializeField] UILabel[] m_UnitCount = new UILabel[7];
    [SerializeField] UISprite m_WorldMapImg;
    [SerializeField] GameObject m_EnemyObject;
    /// <summary>
    /// Pool of seven marker clones, built once on the first Open and reused afterwards. Entries are
    /// matched by position to the enumeration order of m_BattlePVPInfoDic.
    /// </summary>
    List<VSVersusSlotInfo> m_listVersusSlots = new List<VSVersusSlotInfo>();
    /// <summary>
    /// Indexed by a target's _Race, so races must stay within 0 to 3. Each group is only searched
    /// for child transforms that supply marker positions.
    /// </summary>
    [SerializeField] GameObject[] m_PositionGroup = new GameObject[4];
    [SerializeField] GameObject m_HeroUnit;
    [SerializeField] GameObject m_NoHero;
    [SerializeField] UISprite m_HeroIcon;
    [SerializeField] UILabel m_ImpossibleBattle;

    [SerializeField] UIButton m_SearchBtn;
    [SerializeField] UISprite m_SearchBtnSprite;
    [SerializeField] UILabel m_SearchLabel;
    [SerializeField] UILabel m_SearchRemainTimeLabel;
    [SerializeField] UILabel m_FreeSearchLabel;


    [SerializeField] GameObject m_PerfectWin;
    [SerializeField] GameObject m_FxRewardBox;
    [SerializeField] GameObject m_PerfectRecieve;
    [SerializeField] UISprite m_PerfectRewardGauge;
    [SerializeField] UILabel m_PerfectRewardCount;
    [SerializeField] UILabel m_RewardRemainTime;

    [SerializeField] GameObject m_TrainBtn;
    [SerializeField] GameObject m_TrainBoostBtn;
    [SerializeField] UISprite m_TrainBoostIcon;
    [SerializeField] UILabel m_TrainBoostCost;

    [SerializeField] UILabel m_TrophyLabel;

    [SerializeField] BattleTarget m_SelectTarget;

    [SerializeField] GameObject m_TutorialHelpBtn;

    UIAtlas m_UIAtlas;
    /// <summary>
    /// Number of listed targets already beaten (_Result == 1). When it reaches 7, Invoke_SearchBtn
    /// treats the search as free whatever the timer says.
    /// </summary>
    int m_nWinCount = 0;
    /// <summary>
    /// Gate for the reward sequence. It is set when the box is opened or a reward popup is shown,
    /// and cleared by Callback_PerfectWinClose or Callback_PerfectWinRewardOK;
    /// CoSetPerfectWinReward spins while it is true.
    /// </summary>
    bool m_bWaitPerfectWinReward;
    /// <summary>
    /// True while a buff-list request is outstanding. SendBattleTargetListBuff sets it,
    /// SetVersusTargetBuffList clears it, and SetVersusTargetList waits on it before drawing.
    /// </summary>
    bool m_bWaitPcBuffList;
    /// <summary>
    /// Re-armed on every Open, so the reward-complete sound plays at most once per opening.
    /// </summary>
    bool m_JustOnePlaySound = false;
    
    
    #region ComponentKind
    public override void Callback_Back()
    {
        // Back first dismisses the detail window if it is showing; only a second Back closes the
        // whole screen.
        if (m_SubWindow.activeSelf) {
            CloseSubWindow();
        } else {
            Close();
        }
    }

    public void Callback_Close()
    {
        Close();
    }

    public void Callback_ClickTutorialHelpBtn() 
    { 
        GameMgr.UI.Open("UITutorialPopup", BattleType.Versus); 
    }

    public void Callback_ClickEnemy(long lTargetNo)
    {
        // Already-beaten targets (_Result == 1) do not open the detail window.
        GameMgr.PcOwn.m_BattlePVPInfoDic.TryGetValue(lTargetNo, out m_SelectTarget);
        if (m_SelectTarget._Result == 1) { return; }
        OpenSubWindow();

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Versus))
            GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.SelectScoutBtn);
    }

    public void Callback_SubWIndowClose()
    {
        CloseSubWindow();
    }

    public void Callback_PerfectWinClose()
    {
        m_PerfectWin.SetActive(false);
        m_bWaitPerfectWinReward = false;
    }
    #endregion

    #region button

    public void Callback_ClickAttackBtn()
    {
        // Nothing is closed or sent when the attack check fails, so the detail window stays open.
        if (!UtilGameUI.CheckAttackable(BattleType.Versus)) return;

        CloseSubWindow();

        UtilGameUI.AddBattleStartEndEvent();
        GameMgr.ProcGame.SendBattleReady(BattleType.Versus, m_SelectTarget._TargetNo, false);
    }
    public void Callback_ClickScoutBtn()
    {
        // The battle start/end events are registered before the request, so they are in place when
        // the reply arrives.
        CloseSubWindow();

        UtilGameUI.AddBattleStartEndEvent();
        // Records the target's position in m_BattlePVPInfoID for the scouting step. If the number
        // is not in the list, m_ScoutingIdx keeps its previous value.
        for (byte i = 0; i < GameMgr.PcOwn.m_BattlePVPInfoID.Count; ++i) {
            if (GameMgr.PcOwn.m_BattlePVPInfoID[i] == m_SelectTarget._TargetNo) {
                GameMgr.ProcGame.m_ScoutingIdx = i;
                break;
            }
        }

        GameMgr.ProcGame.SendBattleScouting(BattleType.Versus, m_SelectTarget._TargetNo, false);

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Versus))
            GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.WaitLoading);
    }

    public void Callback_ClickBoxOpen()
    {
        // The open box hides its effect and raises the perfect-win panel. The wait flag holds
        // CoSetPerfectWinReward until Callback_PerfectWinClose runs.
        UtilGameObject.SetActive(m_FxRewardBox, false);

        m_PerfectWin.SetActive(true);
        m_bWaitPerfectWinReward = true;

        PlaySerachAnimation();

        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
        GameMgr.Network.SendBattlePvPReward(2);
    }

    public void Callback_ClickReSearch()
    {
        // The free label is shown by Invoke_SearchBtn when the cooldown has expired or all seven
        // targets are beaten, so its visibility decides whether the search is free or costs cash.
        if (m_FreeSearchLabel.isActiveAndEnabled)
        {
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
            GameMgr.Network.SendBattleSearchTarget(2);
            PlaySerachAnimation();
        }
        else if (!m_FreeSearchLabel.isActiveAndEnabled)
        {
            // The cash price goes both into the message text and into the button parameter that
            // MsgCB_RefreshVersusList_UseCash reads back.
            MessageBox.Param boxParam = new MessageBox.CashParam(UIMgr.GetString("&(UI_BATTLEVERSUS_SEARCHENEMY_GEM)")
                                                                , UIMgr.GetString( "MSGV_BATTLESERACH_ENEMY", GameMgr.PcOwn.m_uBattleCashSearchPrice )
                                                                , GameMgr.PcOwn.m_uBattleCashSearchPrice, GameMgr.PcOwn.m_uBattleCashSearchPrice, MsgCB_RefreshVersusList_UseCash);
            GameMgr.Message.MessageBoxUI(boxParam);
        }
    }

    public void Callback_ClickShieldBtn()
    {
        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BATTLEVERSUS_CASHITEM_CASHSHILD"));
    }

    public void Callback_ClickNoScoutBtn()
    {
        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BATTLEVERSUS_CASHITEM_CASHSCOUT"));
    }

    public void MsgCB_RefreshVersusList_UseCash( Dictionary< MessageMgr.ParamType, object[] > _param = null )
    {
        // If the button parameter is missing, useCash stays 0 and the cash check runs against
        // zero.
        uint useCash = 0;
        object[] btnParam = null;
        if( _param != null && _param.TryGetValue( MessageMgr.ParamType.Btn, out btnParam ) )
            if( btnParam[0] != null )
                useCash = Convert.ToUInt32( btnParam[0] );

        // 캐시 있나 검사
        if( GameMgr.Money.IsHavingEnoughCash( useCash ) ) // 있음
        {
            GameMgr.UI.OpenWaitIndicator( WaitIndicatorUI.BGType.None, false );
            GameMgr.Network.SendBattleSearchTarget( 2 );
            PlaySerachAnimation();
        }
        else // 없음
        {
            // Without enough cash no search is sent; the cash shop opens instead.
            GameMgr.ProcGame.OpenCashshopUI( true, true );
        }
    }
    #endregion

    #region SetValue        
    public void Callback_Train_Click()
    {
        GameMgr.PcOwn.TrainAll();
    }

    public void Callback_TrainBoost_Click()
    {
        GameMgr.PcOwn.TrainByCash();
    }

    public void Callback_ClickBattleRanking()
    {
        // Ranking is blocked during any tutorial. A pending build is cancelled before the ranking
        // UI opens.
        if (GameMgr.Tutorial.IsPlayTutorial()) return;
        GameMgr.Build.CancelBuild();
        GameMgr.UI.Open("UIBattleRanking");
    }
    #endregion

    // Unity Func

    void Awake()
    {
        // The name given here is the m_Name that Unload later passes to UnloadFromUI.
        Init("UIBattleVersus", false);

        Transform screenArea = this.m_Transform.Find("ScreenArea");

        Transform mapImage = screenArea.transform.Find("WorldMapScrollView");
        Transform worldFloatWindow = screenArea.transform.Find("WorldFloatWindow");

        m_EnemyObject.SetActive(false);
        // Race groups 1 to 3 start hidden; only group 0 stays active.
        for (int i = 1; i < 4; ++i)
            m_PositionGroup[i].SetActive(false);

        m_ImpossibleBattle.gameObject.SetActive(false);

        m_SubHeroSlot.SetActive(false);
        m_SubShieldBtn.SetActive(false);
        m_SubNotScoutBtn.SetActive(false);

        m_SubWindow.SetActive(false);
        m_PerfectWin.SetActive(false);
        UtilGameObject.SetActive(m_FxRewardBox, false);
        
        GameMgr.Icon.SetIcon(m_TrainBoostIcon, IconResourceKind.GemPC);

        // The editor position of the label becomes the with-guild position, and the no-guild
        // position is s_PaddingY lower. A label at (0, 20, 0) gives (0, 8, 0).
        m_GuildUserNameLocalPosition = m_SubUserNameLabel.transform.localPosition;
        m_NoGuildUserNameLocalPosition = new Vector3(m_GuildUserNameLocalPosition.x, m_GuildUserNameLocalPosition.y - s_PaddingY, m_GuildUserNameLocalPosition.z);
    }

    #region override_callbacks
    public override void InitData()
    {
        base.InitData();

        this.SetFullscreenUI(true);
        this.MuteUIOpenCloseSound(true);
    }

    public override bool Open(params object[] param)
    {
        // Open(AssetBundle kAB);
        if (param.Length == 1)
        {
            // With a single parameter it must be an AssetBundle. Anything else returns false
            // before base.Open, and the atlas comes from the "VersusUI1" asset. With no parameters
            // the atlas keeps its current value.
            AssetBundle kAB = param[0] as AssetBundle;

            if (kAB == null)
                return false;

            GameObject kVersusUI1 = kAB.LoadAsset<GameObject>("VersusUI1");

            m_UIAtlas = kVersusUI1.GetComponent<UIAtlas>();
        }

        if (!base.Open()) return false;

        // The buff request is sent before the list coroutine starts, so the coroutine waits on
        // m_bWaitPcBuffList instead of drawing stale buffs.
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
        SendBattleTargetListBuff();

        m_WorldMapImg.atlas = m_UIAtlas;
        m_WorldMapImg.spriteName = "VersusMap";

        m_JustOnePlaySound = true;
        // Idle Train
        SetShowTrainBtn(false, false, 0, 0);
        // Mainui에서 이거렇게 보이는 공간 줄이지 말기로함..
        if (GameMgr.ProcGame.m_MainUI)
            GameMgr.ProcGame.m_MainUI.SetOccupationMode(true);

        GameMgr.Pc.SetShowPcOwnCreatureRoot(false);


        // Clones are made from m_EnemyObject, which Awake has hidden. They stay hidden until
        // SetVersusTargetList activates the ones that have a target.
        if (m_listVersusSlots.Count == 0)
        {
            for (int i = 0; i < 7; ++i)
            {
                VSVersusSlotInfo info = new VSVersusSlotInfo(GameObject.Instantiate(m_EnemyObject));
                info.m_Tr.parent = m_WorldMapImg.transform;
                info.m_Tr.localScale = Vector3.one;
                m_listVersusSlots.Add(info);
            }
        }

        // Runs without the 0.3 s delay because this is not a fresh search result.
        StartCoroutine(SetVersusTargetList(false));
        SetUnitList();
        Callback_SubWIndowClose();

        // Starts at once and repeats every 0.5 s; Close cancels it.
        InvokeRepeating("Invoke_Update", 0f, 0.5f);

        if (GameMgr.ProcGame.m_ChatUI) 
            GameMgr.ProcGame.m_ChatUI.ReturnToBelong();

        return true;
    }

    public void CheckOpen()
    {
        if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Versus))
            return;

        GameMgr.UI.Open("UIBattleVersus");
    }

    public override bool Close()
    {
        // The alpha tween is off only while base.Close runs. It is restored both when base.Close
        // refuses and after a successful close.
        m_UseAlphaTween = false;

        if (!base.Close())
        {
            m_UseAlphaTween = true;

            return false;
        }

        if (GameMgr.ProcGame)
        {
            if (GameMgr.ProcGame.m_MainUI)
                GameMgr.ProcGame.m_MainUI.SetOccupationMode(false);

            if (GameMgr.ProcGame.m_ChatUI)
                GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
        }

        // Unload drops the atlas that Open loaded, so the next Open needs the bundle again to show
        // the map.
        Unload();
        UtilGameObject.SetActive(m_FxRewardBox, false);

        GameMgr.ProcGame.SetCurStep(ProcGame.Step.NormalMode);
        GameMgr.Pc.SetShowPcOwnCreatureRoot(true);

        m_UseAlphaTween = true;

        CancelInvoke("Invoke_Update");

        return true;
    }

    public override void onBattleEnd()
    {
        // After a battle the screen reopens only if the versus contents switch is on.
        CheckOpen();
    }
    #endregion

    public IEnumerator SetVersusTargetList(bool bRecvSearchTarget = false)
    {
        // After a search reply the redraw waits 0.3 s.
        if( bRecvSearchTarget )
            yield return new WaitForSeconds(0.3f);

        // Blocks until SetVersusTargetBuffList reports that the buff list has arrived.
        yield return new WaitWhile(delegate (){return m_bWaitPcBuffList; });
        // 트로피
        m_TrophyLabel.text = UIMgr.MakeCommaNum(GameMgr.PcOwn.CurrentTrophy[0]);

        // The first pass fills each marker from the dictionary in enumeration order and hides
        // surplus markers. It also counts targets per race and counts wins.
        m_nWinCount = 0;
        int[] nRaceEnemyCount = new int[4] { 0, 0, 0, 0 };
        var e = GameMgr.PcOwn.m_BattlePVPInfoDic.GetEnumerator();
        for (int i = 0; i < m_listVersusSlots.Count; ++i)
        {
            VSVersusSlotInfo info = m_listVersusSlots[i];
            if (!e.MoveNext())
            {
                info.m_Root.SetActive(false);
                continue;
            }
            info.m_Root.SetActive(true);
            
            bool bShowShield = false;
            // Each Shield entry overwrites bShowShield, so the last Shield entry in the buff list
            // decides whether the shield shows.
            for (int j = 0; j < e.Current.Value._Buff._PcBuffCnt; ++j)
            {
                if (e.Current.Value._Buff._PcBuffInfo[j]._Type != (int)PCBuffInfo.EBuff.Shield) continue;

                bShowShield = (0 != e.Current.Value._Buff._PcBuffInfo[j]._RemainTimeSec);
            }

            info.Init(e.Current.Value, bShowShield);
            nRaceEnemyCount[e.Current.Value._Race]++;

            if (e.Current.Value._Result == 1)
            {
                ++m_nWinCount;
            }
        }
        // Refreshes the search button at once, because m_nWinCount may have just reached 7.
        Invoke_SearchBtn();

        // The second pass places markers. It uses the same enumeration order as the first, so
        // marker i again gets target i.
        int[] nRaceEnemyIndex = new int[4] { 0, 0, 0, 0 };
        e = GameMgr.PcOwn.m_BattlePVPInfoDic.GetEnumerator();
        for (int i = 0; i < m_listVersusSlots.Count; ++i)
        {
            VSVersusSlotInfo info = m_listVersusSlots[i];
            if (!e.MoveNext())
            {
                info.m_Root.SetActive(false);
                continue;
            }
            var local_race = e.Current.Value._Race;
            // The layout group is chosen by how many targets share the race, and the child by the
            // target's index within that race. Two race-1 targets go to children "0" and "1" of
            // "Group_2" under m_PositionGroup[1].
            Transform race_tr = m_PositionGroup[local_race].transform.Find(string.Format("Group_{0}", nRaceEnemyCount[local_race]));
            info.m_Tr.localPosition = race_tr.transform.Find(nRaceEnemyIndex[local_race].ToString()).localPosition;
            info.m_Tr.gameObject.SetActive(true);

            nRaceEnemyIndex[e.Current.Value._Race]++;
        }

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Versus))
            GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.SelectHelpBtn);
    }

    public void SetVersusTargetBuffList()
    {
        m_bWaitPcBuffList = false;
    }

    void PlaySerachAnimation()
    {
        // Restarts the position and alpha tweens on each marker that has a target. The marker
        // count comes from the current dictionary, before any new search result arrives.
        var e = GameMgr.PcOwn.m_BattlePVPInfoDic.GetEnumerator();
        for (int i = 0; i < m_listVersusSlots.Count; ++i)
        {
            VSVersusSlotInfo info = m_listVersusSlots[i];
            if (!e.MoveNext())
            {
                info.m_Root.SetActive(false);
                continue;
            }


            // Passing true includes inactive children, so the tween is found even on a hidden
            // part.
            TweenPosition tps = info.m_Tr.GetComponentInChildren<TweenPosition>(true);
            tps.enabled = true;
            tps.ResetToBeginning();

            TweenAlpha[] tas = info.m_Tr.GetComponentsInChildren<TweenAlpha>(true);
            for (int j = 0; j < tas.Length; ++j)
            {
                tas[j].enabled = true;
                tas[j].ResetToBeginning();
            }
        }
    }

    void Invoke_Update()
    {
        Invoke_SearchBtn();
        Invoke_RefreshRewardBtn();
    }

    void Invoke_SearchBtn()
    {
        // Remaining seconds are the server value minus the time elapsed since it was received;
        // clamped at zero, so a stale value never shows a negative timer.
        int nSearchRemainTime = Math.Max( 0, (int)(GameMgr.PcOwn.m_uBattleSearchRemainTime - GameMgr.ProcGame.AfterLoginTime + GameMgr.PcOwn.m_fBattleSearchRecvTime ));

        // A server value of 600 s, received at login time 100 and read at 250, leaves 600 - 250 +
        // 100 = 450 s and shows the countdown. At 0 or below, or with 7 wins, the free label
        // shows.
        if (nSearchRemainTime <= 0 || m_nWinCount == 7)
        {
            UtilGameObject.SetActive(m_FreeSearchLabel.gameObject, true);
            UtilGameObject.SetActive(m_SearchLabel.gameObject, false);
            UtilGameObject.SetActive(m_SearchRemainTimeLabel.gameObject, false);
        }
        else
        {
            UtilGameObject.SetActive(m_FreeSearchLabel.gameObject, false);
            UtilGameObject.SetActive(m_SearchLabel.gameObject, true);
            UtilGameObject.SetActive(m_SearchRemainTimeLabel.gameObject, true);
            m_SearchRemainTimeLabel.text = UIMgr.SecToTimeText( nSearchRemainTime );
        }
    }

    /// <summary>
    /// Three exclusive states: a cooldown countdown while the remaining time is above zero, then a
    /// received mark with the box effect once the win count reaches the maximum, otherwise a
    /// progress gauge.
    /// </summary>
    void Invoke_RefreshRewardBtn()
    {
        // 카운팅 적용
        if (0 < GameMgr.PcOwn.m_uBattleWinRewardRemainTime)
        {
            UtilGameObject.SetActive(m_RewardRemainTime.gameObject, true);
            UtilGameObject.SetActive(m_PerfectRecieve, false);
            UtilGameObject.SetActive(m_PerfectRewardGauge.gameObject, false);

            m_RewardRemainTime.text = UIMgr.MakeTimeString((int)GameMgr.PcOwn.m_uBattleWinRewardRemainTime, 2, false);

            if( m_FxRewardBox.activeSelf )
                UtilGameObject.SetActive(m_FxRewardBox, false);
        }
        else if (GameMgr.PcOwn.m_uBattleWinRewardCount >= GameMgr.PcOwn.BattleRewardCountMax)
        {
            UtilGameObject.SetActive(m_RewardRemainTime.gameObject, false);
            UtilGameObject.SetActive(m_PerfectRecieve, true);
            UtilGameObject.SetActive(m_PerfectRewardGauge.gameObject, false);

            UtilGameObject.SetActive(m_FxRewardBox, true);

            // 보상완료
            if( m_JustOnePlaySound )
            {
                // The sound plays on the first tick of each opening that finds the reward ready;
                // later ticks skip it.
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.VictoryReward, 0.1f);
                m_JustOnePlaySound = false; // 한번만 실행
            }
        }
        else
        {
            UtilGameObject.SetActive(m_RewardRemainTime.gameObject, false);
            UtilGameObject.SetActive(m_PerfectRecieve, false);
            UtilGameObject.SetActive(m_PerfectRewardGauge.gameObject, true);

            m_PerfectRewardCount.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", UIMgr.MakeCommaNum(GameMgr.PcOwn.m_uBattleWinRewardCount), UIMgr.MakeCommaNum(GameMgr.PcOwn.BattleRewardCountMax));
            // The float cast avoids integer division: 3 wins of 5 fill 0.6 rather than 0.
            m_PerfectRewardGauge.fillAmount = GameMgr.PcOwn.m_uBattleWinRewardCount / (float)GameMgr.PcOwn.BattleRewardCountMax;

            if( m_FxRewardBox.activeSelf )
                UtilGameObject.SetActive(m_FxRewardBox, false);
        }
    }
    
    public void SetUnitList()
    {
        // Every unit slot is cleared first. In UI_Data, int.MaxValue marks a slot as empty and a
        // filled slot holds its own index.
        for (int i = 0; i < 7; ++i)
        {
            m_Units[i].SetActive(false);
            m_Units[i].GetComponent<UI_Data>().m_Int32 = int.MaxValue;
        }

        // When storage cannot battle, only the impossible-battle label shows and no units are
        // listed.
        bool bPossible = GameMgr.Battle.IsPossibleBattleStorage();

        m_ImpossibleBattle.gameObject.SetActive(!bPossible);
        m_HeroUnit.SetActive(bPossible);

        if (bPossible)
        {
            m_ImpossibleBattle.gameObject.SetActive(false);
            m_HeroUnit.SetActive(true);

            if (GameMgr.PcOwn.m_AtkHeroInfo != null)
            {
                m_HeroIcon.gameObject.SetActive(true);
                m_NoHero.SetActive(false);
                // A dead attack hero keeps its icon but is grayed out.
                m_HeroIcon.GrayScale(GameMgr.PcOwn.m_AtkHeroInfo._IsDead);

                TableObjectData tHeroData = GameMgr.TableObject.Get(GameMgr.PcOwn.m_AtkHeroInfo._TID);
                if (tHeroData != null)
                    GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, tHeroData.Icon);
            }
            else
            {
                m_HeroIcon.gameObject.SetActive(false);
                m_NoHero.SetActive(true);
            }

            // i counts filled slots separately from l, so skipped storage entries leave no gaps.
            // Entries with a zero count or no table row are skipped.
            int i = 0;
            for (int l = 0; l < GameMgr.PcOwn.m_StorageList.Count; ++l)
            {
                StorageInfo Storage = GameMgr.PcOwn.m_StorageList[l];

                if (Storage != null && Storage.m_Storage._Cnt > 0)
                {
                    TableObjectData tData = GameMgr.TableObject.Get(Storage.m_Storage._Tid);

                    if (tData == null)
                        continue;

                    m_Units[i].SetActive(true);
                    // The count label changes only for storage not yet committed to a battle;
                    // otherwise it keeps its previous text.
                    if (false == Storage.m_BattleStart)
                        m_UnitCount[i].text = Storage.m_Storage._Cnt.ToString();

                    GameMgr.Icon.SetIcon(m_UnitIcon[i], IconMgr.Type.Creature, tData.Icon);
                    m_UnitIcon[i].GrayScale(Storage.m_Storage._Cnt == 0);
                    m_Units[i].GetComponent<UI_Data>().m_Int32 = i;
                    m_Units[i].GetComponent<UI_Data>().m_UInt32 = Storage.m_Storage._Tid;

                    ++i;
                }
            }
        }
    }

    // 전투 후 반경마다 보여줄 팝업 리스트
    public IEnumerator CoSetPerfectWinReward(RewardBoxInfo kRewardInfo)
    {
        // Waits until the perfect-win panel is closed, then resets the counter and starts the
        // cooldown. It then shows one popup for each nonzero reward in order: cash, battle stone,
        // three money kinds, five runes. Each popup sets the wait flag and its OK callback clears
        // it.
        while (m_bWaitPerfectWinReward)
            yield return null;

        // A zero count with a nonzero remaining time switches Invoke_RefreshRewardBtn to the
        // countdown state.
        GameMgr.PcOwn.m_uBattleWinRewardCount = 0;
        GameMgr.PcOwn.m_uBattleWinRewardRemainTime = (uint)GameMgr.GameOption.GetContentsOption(EOption.GameOption5);

        if (kRewardInfo._Reward._Cash > 0)
        {
            m_bWaitPerfectWinReward = true;

            RewardPopupUI.ResourceParam kParam = new RewardPopupUI.ResourceParam();
            kParam.m_Kind = IconResourceKind.GemPC;
            kParam.m_Count = kRewardInfo._Reward._Cash;
            kParam.m_Callback = Callback_PerfectWinRewardOK;

            GameMgr.UI.Open("UIRewardPopup", kParam);
        }
        while (m_bWaitPerfectWinReward)
            yield return null;
        // Each popup step ends with an extra frame before the next reward is checked.
        yield return null;
        if (kRewardInfo._Reward._BattleStone > 0)
        {
            m_bWaitPerfectWinReward = true;

            RewardPopupUI.ResourceParam kParam = new RewardPopupUI.ResourceParam();
            kParam.m_Kind = IconResourceKind.BattleStone;
            kParam.m_Count = kRewardInfo._Reward._BattleStone;
            kParam.m_Callback = Callback_PerfectWinRewardOK;

            GameMgr.UI.Open("UIRewardPopup", kParam);
            GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.BattleStone, kRewardInfo._Reward._BattleStone, IMoneyGetUseReasonString.PerpectReward );
            yield return null;
        }
        while (m_bWaitPerfectWinReward)
            yield return null;
        yield return null;
        // money
        for (int i = 0; i < 3; ++i)
        {
            if( kRewardInfo._Reward._Money[i] <= 0 )
                continue;

            m_bWaitPerfectWinReward = true;

            RewardPopupUI.ResourceParam kParam = new RewardPopupUI.ResourceParam();
            // Money kinds map by offset: i = 1 gives IconResourceKind.Gold + 1 and
            // IMoneyGetUseKind.Gold + 1. The reward order depends on both enums listing the three
            // kinds consecutively.
            kParam.m_Kind = IconResourceKind.Gold + (i);
            kParam.m_Count = (uint)kRewardInfo._Reward._Money[i];
            kParam.m_Callback = Callback_PerfectWinRewardOK;

            GameMgr.UI.Open("UIRewardPopup", kParam);
            GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.Gold + (i), (long)kRewardInfo._Reward._Money[i], IMoneyGetUseReasonString.PerpectReward );
            yield return null;

            while (m_bWaitPerfectWinReward )
                yield return null;
            yield return null;
        }
        // rune
        for (int i = 0; i < 5; ++i)
        {
            if( kRewardInfo._Reward._Rune[i] <= 0 )
                continue;

            m_bWaitPerfectWinReward = true;

            RewardPopupUI.ResourceParam kParam = new RewardPopupUI.ResourceParam();
            kParam.m_Kind = IconResourceKind.RuneGold + i;
            kParam.m_Count = kRewardInfo._Reward._Rune[i];
            kParam.m_Callback = Callback_PerfectWinRewardOK;

            GameMgr.UI.Open("UIRewardPopup", kParam);
            // Every rune reward reports the single kind Rune, unlike the money loop, which offsets
            // its kind.
            GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.Rune, kRewardInfo._Reward._Rune[i], IMoneyGetUseReasonString.PerpectReward );
            yield return null;
            while (m_bWaitPerfectWinReward)
                yield return null;
            yield return null;
        }

        // The list is redrawn so the markers reflect the state after the rewards.
        StartCoroutine(SetVersusTargetList(false));
    }

    public GameObject GetVersusSlot()
    {
        // Returns the marker of the first target in enumeration order that has no active NoScout
        // buff. Markers without a target are skipped. It returns null and logs an error when
        // nothing qualifies.
        GameObject slotRoot = null;
        var e = GameMgr.PcOwn.m_BattlePVPInfoDic.GetEnumerator();
        for (int i = 0; i < m_listVersusSlots.Count; ++i)
        {
            VSVersusSlotInfo info = m_listVersusSlots[i];
            if (!e.MoveNext())
                continue;

            bool bNoScout = false;
            for (int j = 0; j < e.Current.Value._Buff._PcBuffCnt; ++j)
            {
                if (e.Current.Value._Buff._PcBuffInfo[j]._Type != (int)PCBuffInfo.EBuff.NoScout) continue;

                // As with shields, the last NoScout entry in the buff list decides.
                bNoScout = (0 != e.Current.Value._Buff._PcBuffInfo[j]._RemainTimeSec);
            }

            if (!bNoScout)
            {
                slotRoot = info.m_Root;
                break;
            }
        }

        if (slotRoot == null)
        {
            LogMgr.Error("BattleVersusUI::GetVersusSlot", "Versus List Empty");
            return null;
        }

        return slotRoot;
    }

    // 완벽한 승리 보상 콜백
    void Callback_PerfectWinRewardOK()
    {
        m_bWaitPerfectWinReward = false;
    }

    // 서브 팝업 열기
    void OpenSubWindow()
    {
        // Fills the detail window from m_SelectTarget: name and guild layout, defence heroes,
        // reward money and attack cost. It then starts a 0.5 s refresh that CloseSubWindow
        // cancels.
        StartTweenAlpha(m_SubWindow, true);
        m_SubUserNameLabel.text = UIMgr.MakeLvName(m_SelectTarget._Lv, m_SelectTarget._TargetPcNm);

        // Guild number 0 means no guild, so the guild label hides and the name moves down by
        // s_PaddingY.
        if (m_SelectTarget._Guild._GuildNo == 0)
        {
            m_SubGuildLabel.gameObject.SetActive(false);
            m_SubUserNameLabel.transform.localPosition = m_NoGuildUserNameLocalPosition;
        }
        else
        {
            m_SubGuildLabel.gameObject.SetActive(true);
            m_SubGuildLabel.text = m_SelectTarget._Guild._GuildNm;
            GameMgr.Guild.SetGuildEmblem(m_SelectTarget._Guild._Emblem, m_GuildEmblemSprites);
            m_SubUserNameLabel.transform.localPosition = m_GuildUserNameLocalPosition;
        }

        // Old hero slots are destroyed immediately, so Reposition below lays out only the new
        // ones.
        if (m_SubHeroGrid.transform.childCount != 0)
        {
            List<Transform> childTrans = m_SubHeroGrid.GetChildList();
            for (int j = 0; j < childTrans.Count; ++j)
            {
                DestroyImmediate(childTrans[j].gameObject);
            }
            childTrans.Clear();
        }

        for (int i = 0; i < m_SelectTarget._DefenceHero.Length; ++i)
        {
            TableObjectData tHeroData = GameMgr.TableObject.Get(m_SelectTarget._DefenceHero[i]._TID);

            // The first defence hero always gets a slot and shows NoHero if it has no table row.
            // Later entries without a row are skipped, so [none, A, none] shows NoHero followed by
            // A.
            if (i != 0 && tHeroData == null)
                continue;

            GameObject heroSlot = (GameObject)Instantiate(m_SubHeroSlot);
            heroSlot.transform.parent = m_SubHeroGrid.transform;
            heroSlot.transform.localPosition = Vector3.zero;
            heroSlot.transform.localScale = Vector3.one;


            if (tHeroData == null)
            {
                heroSlot.transform.Find("NoHero").gameObject.SetActive(true);
            }
            else
            {
                heroSlot.transform.Find("NoHero").gameObject.SetActive(false);

                UISprite heroIcon = heroSlot.transform.Find("Icon").GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(heroIcon, IconMgr.Type.Creature, tHeroData.Icon);
            }

            heroSlot.SetActive(true);
        }
        m_SubHeroGrid.Reposition();



        for (int i = 0; i < 3; ++i)
        {
            GameMgr.Icon.SetIcon(m_MoneyIcon[i], IconResourceKind.Gold + i);

            m_MoneyLabel[i].text = UIMgr.MakeCommaNum(m_SelectTarget._RewardMoney[i]);
        }

        GameMgr.Icon.SetIcon(m_SubAttackGoldIcon, IconResourceKind.Gold);

        m_SubAttackGoldLabel.text = GameMgr.PcOwn.BattleCostString;
        // IsHavingEnoughMoney returns 0 when the gold suffices, so the cost shows white; any other
        // result shows red.
        m_SubAttackGoldLabel.color = ( GameMgr.Money.IsHavingEnoughMoney( GameMgr.PcOwn.BattleCost, MoneyType.Gold ) == 0 ) ? Color.white : Color.red;

        // Called once directly so the buttons are right before the first repeat tick.
        RefreshSubWindow();
        InvokeRepeating("RefreshSubWindow", 0f, 0.5f);
    }

    // 서브 팝업 닫기
    void CloseSubWindow()
    {
        // Stopping the refresh keeps hidden buttons from being toggled while the window is closed.
        StartTweenAlpha(m_SubWindow, false);
        CancelInvoke("RefreshSubWindow");
    }

    // 서브 팝업 내부 갱신
    void RefreshSubWindow()
    {
        // An active Shield buff replaces the attack button with a shield button and its remaining
        // time. An active NoScout buff does the same for the scout button; with neither, both
        // action buttons show.
        bool bShowShield = false;
        bool bShowScout = false;
        for (int j = 0; j < m_SelectTarget._Buff._PcBuffCnt; ++j)
        {
            if (m_SelectTarget._Buff._PcBuffInfo[j]._Type == (int)PCBuffInfo.EBuff.Shield)
            {
                bShowShield = (0 != m_SelectTarget._Buff._PcBuffInfo[j]._RemainTimeSec);
                if( bShowShield )
                    m_ShieldRemainTimeLabel.text = UIMgr.MakeTimeString( (int)m_SelectTarget._Buff._PcBuffInfo[j]._RemainTimeSec, 2 );
            }
            if (m_SelectTarget._Buff._PcBuffInfo[j]._Type == (int)PCBuffInfo.EBuff.NoScout)
            {
                bShowScout = (0 != m_SelectTarget._Buff._PcBuffInfo[j]._RemainTimeSec);
                if( bShowScout )
                    m_NotScoutRemainTimeLabel.text = UIMgr.MakeTimeString( (int)m_SelectTarget._Buff._PcBuffInfo[j]._RemainTimeSec, 2 );
            }
        }
        UtilGameObject.SetActive(m_SubAttackBtn,   !bShowShield);
        UtilGameObject.SetActive(m_SubShieldBtn,    bShowShield);
        UtilGameObject.SetActive(m_SubScoutBtn,    !bShowScout );
        UtilGameObject.SetActive(m_SubNotScoutBtn,  bShowScout);
    }

    void SendBattleTargetListBuff()
    {
        // Only one request is allowed in flight; the flag stays set until SetVersusTargetBuffList
        // clears it.
        if (m_bWaitPcBuffList == false)
        {
            m_bWaitPcBuffList = true;
            GameMgr.Network.SendBattleTargetListBuff(2);
        }
    }

    // Click_Train에서 사용중
    public void SetShowTrainBtn( bool trainBtn, bool boostBtn, uint needCash, uint needCashDiscount)
    {
        // The cost label is written only when the boost button is shown.
        UtilGameObject.SetActive(m_TrainBtn, trainBtn);
        
        UtilGameObject.SetActive(m_TrainBoostBtn, boostBtn);

        if (boostBtn)
            UIMgr.SetCashLabel(m_TrainBoostCost, needCash, needCashDiscount, GlobalValue.LABEL_WHITE);
    }

    public GameObject TutorialHelpBtn { get { return this.m_TutorialHelpBtn; } }
    #region II. UnLoad by UI Technician

    public void Unload()
    {
        // Returns early when no atlas is held, so a second call does nothing.
        if (m_UIAtlas == null)
            return;

        m_UIAtlas = null;
        // The map sprite drops its atlas reference before the UI manager unloads assets by this
        // UI's name.
        m_WorldMapImg.atlas = null;

        GameMgr.UI.UnloadFromUI(m_Name);
    }
    #endregion

    /// <summary>
    /// Caches the parts of one marker clone through fixed child paths; Init then fills them from a
    /// BattleTarget. A missing path fails in the constructor.
    /// </summary>
    private class VSVersusSlotInfo
    {

        public GameObject m_Root;
        public Transform m_Tr;

        public GameObject m_Normal;
        public UISprite m_HeroIcon;
        public UISprite m_RankBadge;
        public UISprite m_RankGrade;
        public UILabel m_LvNameLabel;

        public GameObject m_Victory;
        public GameObject m_VictoryMark;
        public GameObject m_VictoryEffect;

        public GameObject m_Shield;

        /// <summary>
        /// Per marker, not per refresh: because markers are reused, the win sound plays only the
        /// first time this marker shows a win.
        /// </summary>
        bool bPlayEffectSound = false;

        public VSVersusSlotInfo(GameObject kRoot)
        {
            m_Root = kRoot;
            m_Tr = kRoot.transform;

            m_Normal = m_Tr.Find("Normal").gameObject;
            m_HeroIcon = m_Normal.transform.Find("Icon").GetComponent<UISprite>();
            m_RankBadge = m_Normal.transform.Find("RankIcon").GetComponent<UISprite>();
            m_RankGrade = m_Normal.transform.Find("RankIcon/RankGrade").GetComponent<UISprite>();
            m_LvNameLabel = m_Normal.transform.Find("Level").GetComponent<UILabel>();
            m_Normal.SetActive(true);

            m_Victory = m_Tr.Find("Victory").gameObject;
            m_Victory.SetActive(false);
            m_VictoryMark = m_Victory.transform.Find("Occupy/AfterEffect/VictoryMark").gameObject;
            m_VictoryEffect = m_Victory.transform.Find("Occupy/AfterEffect/Fx_ClearMission").gameObject;
            m_VictoryEffect.SetActive(false);

            m_Shield = m_Normal.transform.Find("Shield").gameObject;
            m_Shield.SetActive(false);
        }

        public void Init(BattleTarget kTarget, bool bShield)
        {
            // If the main hero has no table row, the icon keeps whatever sprite it had before.
            TableObjectData tData = GameMgr.TableObject.Get(kTarget._MainHero);
            if (tData != null)
                GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, tData.Icon);

            // A won target shows the victory part instead of the normal part, and its shield is
            // hidden regardless of buffs.
            bool bWin = kTarget._Result == 1;

            m_HeroIcon.GrayScale(bWin);
            m_Normal.SetActive(!bWin);
            m_Victory.SetActive(bWin);
            SetShowShield(bShield && !bWin);

            TweenScale tw = m_VictoryMark.GetComponent<TweenScale>();
            if (tw)
            {
                // The clear effect is shown exactly while the victory mark's scale tween is
                // enabled.
                m_VictoryEffect.SetActive(tw.enabled);
            }

            m_LvNameLabel.text = UIMgr.MakeLv(kTarget._Lv);

            TableRankData tRankInfo = GameMgr.Table._TableRank.Get(kTarget._Rank);

            if (tRankInfo != null)
            {
                // Sprite names come from the rank row: Icon 2 and Step 3 give "RankMedal_2" and
                // "RankMedal_03".
                UIMgr.SetMainUISprite(ref m_RankBadge, string.Format("RankMedal_{0}", tRankInfo.Icon));
                UIMgr.SetMainUISprite(ref m_RankGrade, string.Format("RankMedal_0{0}", tRankInfo.Step));
            }

            if (bWin && !bPlayEffectSound)
            {
                bPlayEffectSound = true;
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.PVPWin, 0.1f);
            }

            // The target number and main hero id are stored on the marker's UI_Data.
            m_Root.GetComponent<UI_Data>().m_Int64 = kTarget._TargetNo;
            m_Root.GetComponent<UI_Data>().m_UInt32 = kTarget._MainHero;
        }

        public void SetShowShield(bool show)
        {
            UtilGameObject.SetActive(m_Shield, show);
        }
    }
}
