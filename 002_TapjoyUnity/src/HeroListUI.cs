/*
 * Drives a three-page hero screen: a scrolling list of every hero, a manage page for levelling one
 * owned hero, and a read-only info page. SetHeroListUIState is the single switch between pages; it
 * toggles the frames and then rebuilds or refreshes the page it opens. Click callbacks read a hero
 * TID from the UI_Data component on the clicked object, store the chosen hero in m_HeroInfo or
 * m_SelectInfoHeroTID, and either change page or send a network request behind a wait indicator.
 * Upgrade and summon requests check rune, gold or cash first; when a confirmation dialog is
 * needed, the dialog's OK callback repeats the checks and sends the request. Hero and skill
 * statistics come from level tables keyed by a TID plus a level. A 3D model of the current hero is
 * loaded under a view transform by a coroutine and removed whenever the list is shown or the
 * screen closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


using Input = UnityEngine.Input;

public class HeroListUI : WrapUIBase
{
    public enum HeroListUIState
    {
        HeroSelect = 0,
        HeroManage = 1,
        HeroInfo = 2,
    }

    /// <summary>
    /// Filled once in InitData with table rows whose CompleteData is non-zero, whose Type is 0 and
    /// whose Kind is 2. The dictionary is not cleared here, so a second InitData on the same
    /// instance would make Dictionary.Add throw for keys already present.
    /// </summary>
    private Dictionary<uint, TableObjectData> m_HeroTableList = new Dictionary<uint, TableObjectData>();

    /// <summary>
    /// Page currently shown; written only by SetHeroListUIState. ShowTooltip also reads it to
    /// choose between the plain and the upgrade tooltip.
    /// </summary>
    private HeroListUIState m_eState;
    /// <summary>
    /// Read by Callback_BackButtonClik to decide where the back button leads; the click handlers
    /// set it to HeroSelect after they change page.
    /// </summary>
    private HeroListUIState m_ePreveState;

    //Herolist Panel 
    [SerializeField] private GameObject m_HeroSelectFrame;
    [SerializeField] private UIScrollView m_HeroSelectScrollView;
    [SerializeField] private UIGrid m_HeroSelectGrid;
    [SerializeField] private GameObject m_HeroSlotItem;

    //HeroManage Panel
    [SerializeField] private GameObject m_ManageFrameRear;
    /// <summary>
    /// Skill icon and level label slots on the manage page; slot n shows the object's n-th
    /// SkillTID, and slots past SkillTID.Count are hidden.
    /// </summary>
    [SerializeField] private UISprite[] m_ManageSkill = new UISprite[3];
    [SerializeField] private UILabel[] m_ManageSkillLv = new UILabel[3];
    [SerializeField] private GameObject m_ManageStatFrame;
    [SerializeField] private UIGrid m_ManageStatGrid;
    [SerializeField] private GameObject m_UpgradeBtn;
    [SerializeField] private UILabel m_UpgradeRuneLabel;
    [SerializeField] private UISprite m_UpgradeRuneIcon;
    [SerializeField] private UILabel m_UpgradeTimeLabel;
    [SerializeField] private UISprite m_UpgradeTimeIcon;
    [SerializeField] private GameObject m_UpgradeCashBtn;
    [SerializeField] private GameObject m_CashPosition;
    [SerializeField] private GameObject m_UpgradeLimit;
    /// <summary>
    /// Set in UpdateManageFrame to the positive colour when a buff lowered the rune cost, otherwise
    /// white.
    /// </summary>
    private Color m_CostBuffLabelColor = GlobalValue.LABEL_WHITE;

    //HeroInfo Dialog
    [SerializeField] private GameObject m_InfoFrameRear;
    [SerializeField] private UIGrid m_InfoGrid;
    /// <summary>
    /// Info-page counterparts of the manage skill slots, filled by UpdateInfoFrame in the same
    /// index order.
    /// </summary>
    [SerializeField] private UILabel[] m_InfoSkillLv = new UILabel[3];
    [SerializeField] private UISprite[] m_InfoSkill = new UISprite[3];
    [SerializeField] private GameObject m_InfoStatFrame;
    [SerializeField] private UILabel m_InfoHeroTooltip;

    //Tooltip
    [SerializeField] private TweenAlpha m_TooltipTween;
    [SerializeField] private UISprite m_TooltipBG;
    [SerializeField] private UILabel m_TooltipName;
    [SerializeField] private UILabel m_ToolTipText;

    [SerializeField] private UILabel m_TitleText;
    [SerializeField] private GameObject m_BackButton;

    [SerializeField] private GameObject m_BuffTextObject;

    //Hero 3D View
    [SerializeField] private Transform m_ViewTransfrom;
    [SerializeField] private UISprite m_ViewBGSprite;
    /// <summary>
    /// Model shown in the 3D view. Set by LoadViewUnit and cleared by RemoveViewUnit; it is null
    /// while nothing is loaded or after a failed load.
    /// </summary>
    private ResourceMgr.LoadedObjectCreature m_ViewUnit;

    //data
    private HeroInfo m_HeroInfo = null;
    /// <summary>
    /// TID of the hero on the info page; UpdateInfoFrame reads this and not m_HeroInfo.
    /// </summary>
    private uint m_SelectInfoHeroTID = 0U;
    /// <summary>
    /// Player's hero structure, fetched on every Open. It is reassigned after a forced build
    /// completion, because the player data may then return a different structure object.
    /// </summary>
    private StructureHero m_StructureHero = null;

    private int m_SelectSkillIndex = 0;

    /// <summary>
    /// Set by InitData and cleared by the first Update, which resets the list grid once.
    /// </summary>
    private bool m_bFristOpen = false;   
	
    /// <summary>
    /// True while the manage page is filled, false after the info page is filled; GetTargetHefoInfo
    /// raises skill levels by one only while it is true.
    /// </summary>
    private bool m_bUpGradeUI = false;

    // Unity func ----------------------------------------------------------
    private void Awake()
    {
        // Registers the panel with its UI name, then hides templates and optional parts so that
        // nothing shows before the first Open.
        Init("UIHeroList", false);

        m_ManageStatFrame.SetActive(false);
        // The slot item is a template that LoadHeroList clones, so the original stays inactive;
        // each clone is activated after it is filled.
        m_HeroSlotItem.SetActive(false);
        m_InfoStatFrame.SetActive(false);
        m_BuffTextObject.SetActive(false);

        m_TooltipTween.gameObject.SetActive(false);

        m_InfoFrameRear.SetActive(false);

        m_ViewBGSprite.gameObject.SetActive(false);
    }

    public override void InitData()
    {
        base.InitData();

        // Walks the whole object table with a manual enumerator, calling MoveNext once per entry
        // up to the dictionary's Count.
        Dictionary<uint, TableObjectData> tblTable = GameMgr.TableObject._dicData;
        Dictionary<uint, TableObjectData>.Enumerator etr = tblTable.GetEnumerator();

        for ( int n = 0; n < tblTable.Count; ++n )
        {
            etr.MoveNext();

            if ( etr.Current.Value.CompleteData == 0 )  { continue; }
            if ( etr.Current.Value.Type != 0 )          { continue; }

            switch ( etr.Current.Value.Kind )
            {
            case 2: m_HeroTableList.Add(etr.Current.Key, etr.Current.Value); break;
            }
        }

        // Sets the tooltip fade: after a 5 second delay the alpha goes from 1 to 0 over 0.5
        // seconds, and on finish HideTooltip deactivates the tooltip. ShowTooltip disables the
        // tween, and Callback_SkillIconRelease restarts it.
        m_TooltipTween.duration = 0.5f;
        m_TooltipTween.delay = 5.0f;
        m_TooltipTween.from = 1.0f;
        m_TooltipTween.to = 0.0f;

        // Checking the callback count means a repeated InitData registers HideTooltip only once,
        // not once per call.
        if ( 0 == m_TooltipTween.onFinished.Count )
        {
            m_TooltipTween.AddOnFinished(new EventDelegate.Callback(HideTooltip));
        }

        m_bFristOpen	= true;
    }

    // UIMgr func ----------------------------------------------------------

    public override bool Open(params object[] param)
    {
        // Stops if the base class refuses to open, before any state is touched.
        if ( false == base.Open(param) ) { return false; }

        // During a tutorial, list slots are placed at once and do not animate; Close turns smooth
        // animation back on.
        if ( GameMgr.Tutorial.IsPlayTutorial() )
        {
            m_HeroSelectGrid.animateSmoothly = false;
        }

        // Fetched before SetHeroListUIState because HeroSlot, LoadHeroList and the upgrade
        // handlers all read m_StructureHero.
        m_StructureHero = GameMgr.PcOwn.GetHeroStructure();

        // Passing true makes the select page rebuild the list from scratch instead of refreshing
        // existing slots.
        SetHeroListUIState(HeroListUIState.HeroSelect, true);

        GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Creature);//! 카메라 셋팅 

        return true;
    }

    public override bool Close()
    {
        // Cleanup runs only when the base class accepted the close.
        if ( false == base.Close() ) { return false; }

        GameMgr.ObjectSelector.LastSelect();

        m_HeroSelectGrid.animateSmoothly = true;

        // The model is removed and the 3D UI camera hidden so that nothing of this screen stays on
        // view after closing.
        RemoveViewUnit();
        HideTooltip();

        GameMgr.ProcGame.Set3DUICameraShow(false, true);

        // GetHeroUIObject turns the scroll view off; turning it back on here means the next Open
        // starts with scrolling allowed.
        if ( m_HeroSelectScrollView )
        {
            m_HeroSelectScrollView.enabled = true;
        }

        return true;
    }

    // 콜백 함수
    public override void Callback_Back()
    {
        //! 3페이지 일때는 상위 페이지 이동으로 셋팅하고 싶었음
        if ( m_eState != HeroListUIState.HeroSelect  ) { Callback_BackButtonClik(); } 
        else                                        { base.Callback_Back(); }
    }

    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// If the previous page was recorded as HeroManage, the record is reset to HeroSelect and the
    /// manage page reopens, so a second press then returns to the list. Otherwise the list is
    /// refreshed in place, since SetHeroListUIState is called without bOpen. The tooltip is hidden
    /// in both cases.
    /// </summary>
    public void Callback_BackButtonClik()
    {
        if ( m_ePreveState == HeroListUIState.HeroManage )
        {
            m_ePreveState       = HeroListUIState.HeroSelect;
            SetHeroListUIState(HeroListUIState.HeroManage);
        }
        else
        {
            SetHeroListUIState(HeroListUIState.HeroSelect);
        }

        HideTooltip();
    }

    #region HeroSelect

    // hero list selct button 
    public void Callback_HeroListClick( GameObject kGameObject )
    {
        // Clicked slots carry the hero TID in UI_Data.m_UInt32, written by HeroSlot; a missing
        // component or an unknown TID ignores the click.
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null) return;

        TableObjectData tblObject = GameMgr.TableObject.Get(kData.m_UInt32);
        if (tblObject == null) return;

        // TryGetValue leaves m_HeroInfo null when the TID is not in the hero map, and
        // UpdateManageFrame then reads that field.
        GameMgr.PcOwn.m_HeroMap.TryGetValue(kData.m_UInt32, out m_HeroInfo);

        // The page is switched first and the previous-state record written afterwards, so the back
        // button from this manage page returns to the list.
        SetHeroListUIState(HeroListUIState.HeroManage);
        m_ePreveState = HeroListUIState.HeroSelect;
    }
    public void Callback_HeroOpenClick(GameObject kGameObject)
    {
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null) return;

        TableObjectData tblObject = GameMgr.TableObject.Get(kData.m_UInt32);
        if (tblObject == null) return;

        //! 조건체크
        ushort uPcHallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.CommandCenter);
        // Summoning needs the command-centre level to be at least the hero's OpenLv; for example,
        // with OpenLv 5 a hall at level 4 gets the error box and nothing is sent.
        bool bReady = (uPcHallLevel >= tblObject.OpenLv);
        if (bReady == false)
        {
            MessageBox.Param kMessageParam = new MessageBox.Param(
                "MSG_BOX_TITLE_HERO_SUMMON",
                "MSG_BOX_CONTENTS_HERO_SUMMON_ERROR");
            kMessageParam += new MessageBox.ButtonInfo(null);
            GameMgr.Message.MessageBoxUI(kMessageParam);
            return;
        }


        GameMgr.PcOwn.m_HeroMap.TryGetValue(kData.m_UInt32, out m_HeroInfo);

        // Level-stat rows are keyed by hero TID plus level, so TID + 1 is the level-1 row; without
        // it the summon is dropped without a message.
        TableObjectLvStatData tblObjectLvSecond = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + 1);
        if (tblObjectLvSecond == null) return;

        // The price is converted to long so that the spending indicator can be sent as a negative
        // amount.
        long nCost = (long)tblObject.OpenPriceValue;
        MoneyMgr.FailedReasonFlag kFlag = GameMgr.Money.IsHavingEnoughMoney(tblObject.OpenPriceValue, MoneyType.Gold);

        // Race 0 heroes are paid in rune, all other races in gold. This matches the icon and
        // colour choice in HeroSlot.
        if (tblObject.Race == 0)//!runefire
        {
            bool bHaveRune = GameMgr.Money.IsHavingEnoughRune((uint)tblObject.OpenPriceValue);
            if (bHaveRune == true)
            {
                GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
                GameMgr.Network.SendHeroBuy(2, kData.m_UInt32, false);

                // The spending indicator is sent as soon as the request goes out, without waiting
                // for the server's answer.
                GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.Rune, -nCost, IMoneyGetUseReasonString.HeroBuy);
            }
            else
            {
                UtilGameUI.OpenMsgBoxDefence();
            }
        }
        else
        {
            if (kFlag == MoneyMgr.FailedReasonFlag.None)
            {
                GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
                GameMgr.Network.SendHeroBuy(2, kData.m_UInt32, false);

                GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.Gold, -nCost, IMoneyGetUseReasonString.HeroBuy);
            }
            else
            {
                // For gold there are two failure kinds: a MoneyLimit flag gives a plain message
                // box, and any other flag offers to buy the missing gold for cash through
                // MsgCB_HeroBuyCashOK.
                if (BitMask.IsSet(kFlag, MoneyMgr.FailedReasonFlag.MoneyLimit))
                {
                    MessageBox.Param kMessageParam = new MessageBox.Param(
                        "MSG_BOX_TITLE_NEEDMOREBANK",
                        "MSG_BOX_CONTENTS_NEEDMOREBANK");
                    GameMgr.Message.MessageBoxUI(kMessageParam);
                }
                else
                {
                    MessageBox.Param kMessageParam = new MessageBox.CashParam(
                        "MSG_MSGBOX_BUY_RESOURCE",
                        "MSG_BOX_CONTENTS_BUY_RESOURCE",
                        IconResourceKind.Gold, MsgCB_HeroBuyCashOK);
                    GameMgr.Message.MessageBoxUI(kMessageParam);
                }
            }
        }

        m_ePreveState = HeroListUIState.HeroSelect;
    }
    /// <summary>
    /// Runs after the cash dialog is confirmed and resends the buy with the last argument true. It
    /// takes the TID from m_HeroInfo, so it depends on Callback_HeroOpenClick having stored that
    /// hero before the dialog opened.
    /// </summary>
    public void MsgCB_HeroBuyCashOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
        GameMgr.Network.SendHeroBuy(2, m_HeroInfo._TID, true);
    }
    /// <summary>
    /// Handles the server's answer to a hero purchase: shows the reward popup, whose OK button
    /// leads to Callback_RecvHeroOK, and keeps the returned HeroInfo as the current hero so that
    /// the manage page shows the new hero.
    /// </summary>
    public void RecvHeroBuy(HeroInfo kInfo)
    {
        TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
        if (tblObject == null) return;

        RewardPopupUI.HeroBuyParam kBuyParam = new RewardPopupUI.HeroBuyParam();
        kBuyParam.m_TblObject = tblObject;
        kBuyParam.m_Callback = Callback_RecvHeroOK;
        GameMgr.UI.Open("UIRewardPopup", kBuyParam);

        m_HeroInfo = kInfo;

        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Reward, 0.1f);

        // Inside the reward-request tutorial, the summon step is moved forward here;
        // Callback_RecvHeroOK ends it later.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.RequestReward))
        {
            GameMgr.Tutorial.SetHeroSummonStep(TutorialMgr.HeroSummonStep.SummonDirect);
        }

        GameMgr.Indicator.SendIndicator(IndicatorType.Hero, 0,
            tblObject.Desc,
            IndicatorMgr.s_ParamString[0] + GameMgr.PcOwn.PcLv);
    }
    public void Callback_RecvHeroOK()
    {
        // Inside the tutorial, confirming the reward ends the summon step and closes the screen;
        // outside it, the manage page opens for the hero stored in RecvHeroBuy.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.RequestReward))
        {
            GameMgr.Tutorial.SetHeroSummonStep(TutorialMgr.HeroSummonStep.SummonEnd);
            Close();
        }
        else
        {
            SetHeroListUIState(HeroListUIState.HeroManage);
        }
    }

    #endregion

    #region HeroManage

    public void Callback_HeroInfoClick( GameObject kGameObject )
    {
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null) return;

        // The TID is stored before the page switch because UpdateInfoFrame, which the switch
        // calls, reads m_SelectInfoHeroTID.
        m_SelectInfoHeroTID = kData.m_UInt32;
        SetHeroListUIState(HeroListUIState.HeroInfo);

        // m_HeroInfo is updated after the page is built, so it only matters for later skill
        // tooltips on the info page.
        GameMgr.PcOwn.m_HeroMap.TryGetValue(m_SelectInfoHeroTID, out m_HeroInfo);
        m_ePreveState = HeroListUIState.HeroSelect;
    }
    public void Callback_MainHeroSelectClick(GameObject kGameObject)
    {
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null) return;

        GameMgr.PcOwn.m_HeroMap.TryGetValue(kData.m_UInt32, out m_HeroInfo);

        // Choosing the hero that is already the main hero shows an error with a single button; any
        // other hero gets a confirm dialog whose first button calls Callback_MainHeroOK and whose
        // second just closes.
        if (GameMgr.PcOwn.MainHeroTID == m_HeroInfo._TID)
        {
            MessageBox.Param kMessageParam = new MessageBox.Param(
                "MSG_BOX_TITLE_LEADERHERO",
                "MSG_BOX_CONTENTS_LEADERHERO_ERROR");
            kMessageParam += new MessageBox.ButtonInfo(null);
            GameMgr.Message.MessageBoxUI(kMessageParam);
        }
        else
        {
            MessageBox.Param kMessageParam = new MessageBox.Param(
                "MSG_BOX_TITLE_LEADERHERO",
                "MSG_BOX_CONTENTS_LEADERHERO");
            kMessageParam += new MessageBox.ButtonInfo(Callback_MainHeroOK);
            kMessageParam += new MessageBox.ButtonInfo(null);//!취소
            GameMgr.Message.MessageBoxUI(kMessageParam);
        }
    }
    /// <summary>
    /// Sends the main-hero change for m_HeroInfo, which Callback_MainHeroSelectClick set before
    /// opening the dialog.
    /// </summary>
    public void Callback_MainHeroOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
        GameMgr.Network.SendHeroMainSet(2, m_HeroInfo._TID);
    }

    /// <summary>
    /// Chooses one of three paths. If the hero structure itself is still building, the player is
    /// offered cash to finish it first. If the structure is already running a job, the player is
    /// offered cash to finish that job. Otherwise the upgrade is sent at once. The rune check for
    /// the next level comes first in all three paths.
    /// </summary>
    public void Callback_HeroLevelUpClick()
    {
        bool bBuild = false;
        bool bUpgrade = false;

        uint uAmt = 0;
        uint uTime = 0;
        JobInfo kJobInfo = null;

        // Cash amount and time for finishing the building are worked out from its remaining
        // seconds and the next level's full build time.
        if (m_StructureHero.IsUpgrading())
        {
            GameMgr.Money.GetNeedCashAmountTime(m_StructureHero.m_StructureInfo._BuildRemainSec,
                m_StructureHero.m_TableNextLvStat.BuildTime, out uAmt, out uTime, 1);
            bBuild = true;
        }
        else if (GameMgr.PcOwn.GetStructureJobInfo(m_StructureHero.m_Info._ID, out kJobInfo))
        {
            // The running job may belong to another hero; its cash cost is based on that hero's
            // next-level upgrade time, not the current hero's.
            HeroInfo kHeroInfo = GameMgr.PcOwn.GetHeroInfo(kJobInfo.m_StructureJob._Tid);
            if (kHeroInfo == null) return;

            TableObjectLvStatData tblObjStatNext = GameMgr.TableObjectLvStat.Get(kHeroInfo._TID + kHeroInfo._Lv + 1);
            GameMgr.Money.GetNeedCashAmountTime(kJobInfo.m_StructureJob._RemainSec,
                tblObjStatNext.UpgradeTime, out uAmt, out uTime, 1);
            bUpgrade = true;
        }

        TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
        if (tblObject == null) return;

        // Next-level row: for example TID 2000 at level 4 looks up 2005. No row, such as at the
        // table's last level, means no upgrade.
        TableObjectLvStatData tblObjLvStatNext = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv + 1);
        if (tblObjLvStatNext == null) return;

        bool bCost = GameMgr.Money.IsHavingEnoughRune(tblObjLvStatNext.ReqRune);
        if (bCost == true)
        {
            if (bBuild == true)
            {
                MessageBox.Param kMessageParam = new MessageBox.CashParam(
                    "MSG_BOX_TITLE_BUILDING",
                    UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_UPGRADE", UIMgr.GetString("&(UI_Building)")),
                    uAmt, uTime,
                    MsgCB_UpgradeClickConstructOK);
                GameMgr.Message.MessageBoxUI(kMessageParam);
            }
            else if ( bUpgrade == true )
            {
                MessageBox.Param kMessageParam = new MessageBox.CashParam(
                    "MSG_BOX_TITLE_UPGRADING",
                    UIMgr.GetString("MSG_BOX_CONTENTS_UPGRADING_AND_UPGRADE", UIMgr.GetString("&(UI_WORD_UPGRADE)")),
                    uAmt, uTime,
                    MsgCB_UpgradeClickUpgradeOK);
                GameMgr.Message.MessageBoxUI(kMessageParam);
            }
            else
            {
                //! 바로 업글 유닛 데이터 
                GameMgr.Network.SendStructureJobUpdate(2, m_StructureHero.m_Info._ID,
                    8, 1,
                    m_HeroInfo._TID, m_HeroInfo._Lv + 1u, 0, 0);//!업글 비주얼 패킷
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroLvUp, 0.1f);

                //! 자원 감소 Indicator
                long useRuneFire = tblObjLvStatNext.ReqRune;
                GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.Rune, -useRuneFire,
                    IMoneyGetUseReasonString.HeroUpgrade);
                Close();
            }
        }
        else
        {
            UtilGameUI.OpenMsgBoxDefence();
        }
    }
    /// <summary>
    /// OK callback of the "finish building first" dialog. The dialog passes its button values under
    /// ParamType.Btn; index 1 is compared with the player's cash. With enough cash the coroutine
    /// finishes the building and then upgrades; without it the cash shop opens and this screen
    /// closes.
    /// </summary>
    public void MsgCB_UpgradeClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint timeOrigin = 0;
        uint timeAmount = 0;

        object[] btnParams = null;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnParams))
        {
            if (btnParams[0] != null)
                timeOrigin = System.Convert.ToUInt32(btnParams[0]);
            if (btnParams[1] != null)
                timeAmount = System.Convert.ToUInt32(btnParams[1]);
        }

        if (GameMgr.Money.IsHavingEnoughCash(timeAmount))
        {
            StartCoroutine(CoUpgradeClickConstructOK());
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI();
            Close(); //!캐시샵 나가기시 플레이어 정보 조회를 해 잘못 들어간 값 정상화 하기
        }
    }
    /// <summary>
    /// Forces the building to finish, then polls once per frame until the player data has a
    /// structure with this ID that is no longer upgrading. Only then does it send the hero upgrade,
    /// so the upgrade cannot meet a structure that is still building.
    /// </summary>
    private IEnumerator CoUpgradeClickConstructOK()
    {
        m_StructureHero.SetBuildTime(0, false, true, true); //!강제 즉시 완료 패킷
        StructureBase kStructureBase = null;
        while (GameMgr.PcOwn.GetStructure(m_StructureHero.m_Info._ID, out kStructureBase) == false
            || kStructureBase.IsUpgrading() == true)
        {
            yield return null;
        }
        // The looked-up structure replaces the cached reference because the player data may now
        // hold a different object.
        m_StructureHero = kStructureBase as StructureHero;

        TableObjectLvStatData tblObjLvStatNext = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv + 1);
        if (tblObjLvStatNext == null) yield break;

        // Rune is checked again because it may have changed while the dialog and the wait were
        // pending.
        bool bCost = GameMgr.Money.IsHavingEnoughRune(tblObjLvStatNext.ReqRune);
        if (bCost == true)
        {
            //! 바로 업글 유닛 데이터 
            GameMgr.Network.SendStructureJobUpdate(2, m_StructureHero.m_Info._ID,
                8, 1,
                m_HeroInfo._TID, m_HeroInfo._Lv + 1u, 0, 0);//!업글 비주얼 패킷
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroLvUp, 0.1f);
        }
        else
        {
            UtilGameUI.OpenMsgBoxDefence();
        }

        // The screen closes whether or not the upgrade was sent.
        Close();
    }
    /// <summary>
    /// OK callback of the "finish the running job first" dialog. With enough cash it sets the job's
    /// remaining time to zero, passes that to the structure, and sends the new upgrade right away;
    /// the screen closes in every case.
    /// </summary>
    public void MsgCB_UpgradeClickUpgradeOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint timeOrigin = 0;
        uint timeAmount = 0;

        object[] btnParams = null;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnParams))
        {
            if (btnParams[0] != null)
                timeOrigin = System.Convert.ToUInt32(btnParams[0]);
            if (btnParams[1] != null)
                timeAmount = System.Convert.ToUInt32(btnParams[1]);
        }

        if (GameMgr.Money.IsHavingEnoughCash(timeAmount))
        {
            JobInfo kJobInfo = null;
            if (GameMgr.PcOwn.GetStructureJobInfo(m_StructureHero.m_Info._ID, out kJobInfo) == true)
            {
                // Only the local job record is set to zero before SetStructureJobUpdateTime, so
                // the following upgrade sees the structure as free.
                kJobInfo.m_StructureJob._RemainSec = 0;
                m_StructureHero.SetStructureJobUpdateTime(kJobInfo.m_StructureJob);
            }

            TableObjectLvStatData tblObjLvStatNext = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv + 1);
            if (tblObjLvStatNext == null) return;

            bool bCost = GameMgr.Money.IsHavingEnoughRune(tblObjLvStatNext.ReqRune);
            if (bCost == true)
            {
                //! 바로 업글 유닛 데이터 
                GameMgr.Network.SendStructureJobUpdate(2, m_StructureHero.m_Info._ID,
                    8, 1,
                    m_HeroInfo._TID, m_HeroInfo._Lv + 1u, 0, 0);//!업글 비주얼 패킷
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroLvUp, 0.1f);
            }
            else
            {
                UtilGameUI.OpenMsgBoxDefence();
            }
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI();
        }

        Close();
    }

    //! 캐쉬 즉시 강화 버튼 [MessageBox]
    public void Callback_HeroLevelUpCashClick()
    {
        bool bBuild = false;

        uint uOrigin = 0;
        uint uAmount = 0;

        if (m_StructureHero.IsUpgrading())
        {
            GameMgr.Money.GetNeedCashAmountTime(m_StructureHero.m_StructureInfo._BuildRemainSec,
                m_StructureHero.m_TableNextLvStat.BuildTime, out uOrigin, out uAmount, 1);
            bBuild = true;
        }

        TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
        if (tblObject == null) return;

        TableObjectLvStatData tblObjLvStatNext = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv + 1);
        if (tblObjLvStatNext == null) return;

        bool bCost = GameMgr.Money.IsHavingEnoughRune(tblObjLvStatNext.ReqRune);
        if (bCost == true)
        {
            //!0Hero Cash 비용
            uint uHeroUpgradeCashOrigin = 0;
            uint uHeroUpgradeCash = 0;
            MoneyMgr.ResourceParam kCost = new MoneyMgr.ResourceParam();
            kCost.Cash = tblObjLvStatNext.ReqCash;
            kCost.Time = new MoneyMgr.TimeParam(tblObjLvStatNext.UpgradeTime, tblObjLvStatNext.UpgradeTime);

            GameMgr.Money.GetNeedCashAmount(kCost, out uHeroUpgradeCashOrigin, out uHeroUpgradeCash);
            uOrigin += uHeroUpgradeCashOrigin;
            uAmount += uHeroUpgradeCash;

            // While building, the dialog offers to finish the building and buy the upgrade
            // together; otherwise a boost dialog names the upgrade's own cash amount and the hero.
            if (bBuild == true)
            {
                MessageBox.Param kMessageParam = new MessageBox.CashParam(
                    "MSG_BOX_TITLE_BUILDING",
                    UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_BUY", UIMgr.GetString("&(UI_Building)")),
                    uOrigin, uAmount,
                    MsgCB_UpgradeCashClickConstructOK);
                GameMgr.Message.MessageBoxUI(kMessageParam);
            }
            else
            {
                MessageBox.Param kMessageParam = new MessageBox.CashParam(
                    "MSG_BOX_TITLE_HEROLEVELUP",
                    UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum(uHeroUpgradeCash), UIMgr.GetString(tblObject.Name)),
                    uOrigin, uAmount,
                    Callback_HeroLevelUpCashClickOK);
                GameMgr.Message.MessageBoxUI(kMessageParam);
            }

        }
        else
        {
            UtilGameUI.OpenMsgBoxDefence();
        }
    }

    /// <summary>
    /// OK callback of the boost dialog: only button value 0 is read and compared with the player's
    /// cash. It sends the same job update as the rune path except for 3 in place of 0 in the
    /// seventh argument, and waits behind the indicator instead of closing.
    /// </summary>
    public void Callback_HeroLevelUpCashClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint uAmount = 0;
        object[] btnParams = null;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnParams))
        {
            if (btnParams[0] != null)
                uAmount = System.Convert.ToUInt32(btnParams[0]);
        }

        if (GameMgr.Money.IsHavingEnoughCash(uAmount))
        {
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

            //! 바로 업글 유닛 데이터 
            GameMgr.Network.SendStructureJobUpdate(2, m_StructureHero.m_Info._ID,
                8, 1,
                m_HeroInfo._TID,
                m_HeroInfo._Lv + 1u,
                3, 0);
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroLvUp, 0.1f);
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI();

            Close();
        }
    }

    /// <summary>
    /// OK callback of the combined building-and-boost dialog; like MsgCB_UpgradeClickConstructOK it
    /// compares button value 1 with the player's cash, but its coroutine sends the cash-paid
    /// upgrade.
    /// </summary>
    public void MsgCB_UpgradeCashClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint timeOrigin = 0;
        uint timeAmount = 0;

        object[] btnParams = null;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnParams))
        {
            if (btnParams[0] != null)
                timeOrigin = System.Convert.ToUInt32(btnParams[0]);
            if (btnParams[1] != null)
                timeAmount = System.Convert.ToUInt32(btnParams[1]);
        }

        if (GameMgr.Money.IsHavingEnoughCash(timeAmount))
        {
            StartCoroutine(UpgradeCashClickConstructOK());
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI();

            Close();
        }
    }
    /// <summary>
    /// Forces the building to finish and waits frame by frame for the structure to leave its
    /// upgrading state, then sends the cash-paid upgrade. Unlike the rune version, it makes no rune
    /// check and does not close the screen.
    /// </summary>
    private IEnumerator UpgradeCashClickConstructOK()
    {
        m_StructureHero.SetBuildTime(0, false, true, true); //!강제 즉시 완료 패킷

        StructureBase kStructureBase = null;
        while (GameMgr.PcOwn.GetStructure(m_StructureHero.m_Info._ID, out kStructureBase) == false
            || kStructureBase.IsUpgrading() == true)
        {
            yield return null;
        }
        m_StructureHero = kStructureBase as StructureHero;


        //! 바로 업글 유닛 데이터 
        GameMgr.Network.SendStructureJobUpdate(2, m_StructureHero.m_Info._ID,
            8, 1,
            m_HeroInfo._TID,
            m_HeroInfo._Lv + 1u,
            3, 0);
        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroLvUp, 0.1f);
    }

    //!hero skill select
    public void Callback_SkillIconPress( GameObject kGameObject )
    {
        // Skill icons carry the skill TID in m_UInt32 and the slot index in m_Int32; both are set
        // when the manage or info page is filled.
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null) return;

        ShowTooltip(kData.m_UInt32, kData.m_Int32);
    }
    /// <summary>
    /// Restarting the tween from alpha 1 keeps the tooltip fully visible for the 5 second delay
    /// after release, then it fades and HideTooltip runs.
    /// </summary>
    public void Callback_SkillIconRelease()
    {
        m_TooltipTween.ResetToBeginning();
        m_TooltipTween.enabled = true;
    }

    #endregion

    // Etc func ------------------------------------------------------------
    public System.Collections.IEnumerator LoadViewUnit(uint uTID, ushort uLv = 1)
    {
        RemoveViewUnit();

        CreatureInfo info = new CreatureInfo();
        info._ID = 55000;
        info._TID = uTID;
        // The owning player's number is used as master of the display creature.
        info._MasterID = GameMgr.PcOwn.PcNo;//! 소환수 우호 판정과 render Material 조정 및 Priority 조정에 대한 

        TableObjectData tblObject = GameMgr.TableObject.Get(uTID);
        if (tblObject == null || tblObject.CompleteData == 0) yield break;

        // Level-stat rows are keyed by TID plus level; the default level 1 gives uTID + 1.
        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + uLv);
        if (tblObjectLv == null) yield break;

        TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
        if (tblShape == null) yield break;

        m_ViewUnit = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.BodyH, tblShape.AssetBundle, info) as ResourceMgr.LoadedObjectCreature;
        {
            while (m_ViewUnit != null && m_ViewUnit.m_bLoad == false) yield return null;
            if (m_ViewUnit == null) yield break;

            GameMgr.Icon.SetIcon(m_ViewBGSprite, IconMgr.Type.Creature, "Creature_BG_Hero");

            Texture texMatCap = GameMgr.Resource.LoadTexture("Texture/Shader/" + tblShape.MatCap);
            UtilGameObject.SetMatCapCharacterShader(m_ViewUnit.m_GameObject, texMatCap);

            CompNavMesh kNavMesh = m_ViewUnit.m_GameObject.GetComponent<CompNavMesh>();

            if (kNavMesh != null)
            {
                kNavMesh.NavMeshStart(false);
            }

            UtilGameUI.GetViewTransfromPosition(m_ViewTransfrom, UtilGameUI.PosType.XY);

            m_ViewUnit.m_GameObject.transform.parent = m_ViewTransfrom;
            // The model is parented under the view transform and lifted by the shape's UIHeight
            // above the shared creature position, so models of different heights sit in the same
            // frame.
            m_ViewUnit.m_GameObject.transform.localPosition = GlobalValue.s_UI_Creature_Pos + new Vector3(0.0f, tblShape.UIHeight, 0.0f);//! 중요...
            m_ViewUnit.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Creature_Rot);

            float fUIScale = m_ViewUnit.m_ObjectBase.m_TableShapeData.UIScale;
            Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);

            // The shape's UIScale is applied evenly on all axes and adjusted to the screen ratio.
            // The same raw scale is passed to each attached effect's ParticleScaler on the 3D UI
            // layer, so effects match the model.
            m_ViewUnit.m_GameObject.transform.localScale = (GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec));
            for (int n = 0; n < m_ViewUnit.m_ObjectBase.m_CreatureEffect.m_SetEffectLoadList.Count; ++n)
            {
                EffectMgr.EffectLoad kEffectLoad = m_ViewUnit.m_ObjectBase.m_CreatureEffect.m_SetEffectLoadList[n];
                ParticleScaler kParticleScaler = UtilGameObject.GetComponentForce<ParticleScaler>(kEffectLoad.m_GameObject);
                if (kParticleScaler != null) { kParticleScaler.SetEffectScale(vScaleVec.x, InputMgr.s_Layer3DUI); }
            }
        }

        // The layer change and idle animation wait one frame, and the layer is only changed while
        // the model is active in the hierarchy.
        yield return null;
        if (m_ViewUnit != null
            && m_ViewUnit.m_GameObject
            && m_ViewUnit.m_GameObject.activeInHierarchy == true)
        {
            UtilGameObject.SetLayer(m_ViewUnit.m_GameObject, "3D_UI");    
        }

        if (m_ViewUnit != null)
        {
            m_ViewUnit.m_ObjectBase.m_Animator.Play(GlobalValue.CREATURE_AS_HASH(GlobalType.CreatureAniType.LOBBY_IDLE_01));
        }
    }
    /// <summary>
    /// Hands the loaded model back to the resource manager and clears the field; calling it with
    /// nothing loaded does nothing.
    /// </summary>
    public void RemoveViewUnit()
    {
        if (m_ViewUnit != null)
        {
            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }
    }

    /// <summary>
    /// Shows exactly one of the three frames for eState and fills it. The back button is hidden on
    /// the list page only, and the model background shows on the other two. For the list page,
    /// bOpen true rebuilds every slot, false refreshes the existing ones.
    /// </summary>
    public void SetHeroListUIState(HeroListUIState eState, bool bOpen = false)
    {
        m_eState = eState;

        switch ( m_eState )
        {
            case HeroListUIState.HeroSelect:
                {
                    m_HeroSelectFrame.SetActive(true);
                    m_ManageFrameRear.SetActive(false);
                    m_InfoFrameRear.SetActive(false);

                    m_BackButton.SetActive(false);

                    m_ViewBGSprite.gameObject.SetActive(false);

                    if ( bOpen == true ) { LoadHeroList(); }
                    else                 { UpdateHeroList(); }
                }
                break;
            case HeroListUIState.HeroManage:
                {
                    m_HeroSelectFrame.SetActive(false);
                    m_ManageFrameRear.SetActive(true);
                    m_InfoFrameRear.SetActive(false);

                    m_BackButton.SetActive(true);

                    m_ViewBGSprite.gameObject.SetActive(true);
                    UpdateManageFrame();
                }
                break;
            case HeroListUIState.HeroInfo:
                {
                    m_HeroSelectFrame.SetActive(false);
                    m_ManageFrameRear.SetActive(false);
                    m_InfoFrameRear.SetActive(true);

                    m_BackButton.SetActive(true);

                    m_ViewBGSprite.gameObject.SetActive(true);
                    UpdateInfoFrame();
                }break;
        }
    }

    //영웅 슬롯 
    private void HeroSlot(Transform kScrollItem, HeroInfo kInfo, TableObjectData tblObject)
    {

        JobInfo kJobInfo = null;
        GameMgr.PcOwn.GetStructureJobInfo(this.m_StructureHero.m_Info._ID, out kJobInfo);


        kScrollItem.Find("NameText").GetComponent<UILabel>().text = UIMgr.GetString(tblObject.Name);

        bool bHaveHero = kInfo._Lv > 0;

        UISprite kHeroImg = kScrollItem.Find("HeroImg").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(kHeroImg, IconMgr.Type.Hero, tblObject.Icon + "_Full");
        kHeroImg.GrayScale(!bHaveHero);

        kHeroImg = kScrollItem.transform.Find("HeroImg/Border").GetComponent<UISprite>();
        // The border sprite name comes from the race prefix table indexed by Race.
        kHeroImg.spriteName = "RaceBorder_" + GlobalValue.s_Prefix_Race[tblObject.Race];

        kScrollItem.Find("Enable").gameObject.SetActive(bHaveHero);
		if(bHaveHero)
		{
            kScrollItem.Find("Enable/LevelText").GetComponent<UILabel>().text =
                (kInfo._Lv >= tblObject.MaxLv)
                ? UIMgr.GetString("&(UI_HERO_MAXLEVEL)")
                    : UIMgr.GetString("MSGV_COMMON_LV", kInfo._Lv);

            // The upgrading check comes before the max-level check, so a hero whose job is running
            // shows "upgrading" even at MaxLv.
            if (kJobInfo != null && kJobInfo.m_StructureJob._Tid == kInfo._TID)
            {
                kScrollItem.Find("Enable/SelectButton").gameObject.SetActive(false);
                kScrollItem.Find("Enable/MaxLevel").gameObject.SetActive(false);
                kScrollItem.Find("Enable/Upgrading").gameObject.SetActive(true);
                kScrollItem.Find("Enable/Upgrading/Label").GetComponent<UILabel>().text =
                    UIMgr.GetString("MSG_BOX_TITLE_HEROLEVELUPING");
            }
            else if (kInfo._Lv >= tblObject.MaxLv)
            {
                kScrollItem.Find("Enable/SelectButton").gameObject.SetActive(false);
                kScrollItem.Find("Enable/MaxLevel").gameObject.SetActive(true);
                kScrollItem.Find("Enable/Upgrading").gameObject.SetActive(false);
            }
            else
            {
                kScrollItem.Find("Enable/SelectButton").gameObject.SetActive(true);
                kScrollItem.Find("Enable/MaxLevel").gameObject.SetActive(false);
                kScrollItem.Find("Enable/Upgrading").gameObject.SetActive(false);
            }
                
        }

        kScrollItem.Find("Disable").gameObject.SetActive(!bHaveHero);
        GameObject kSummonButton    = kScrollItem.Find("Disable/SummonButton").gameObject;
        GameObject kLock            = kScrollItem.Find("Disable/Lock").gameObject;

        //! Lock Level
        ushort uHallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.CommandCenter);
        bool bLock = uHallLevel < tblObject.OpenLv;
        kLock.SetActive(bLock);

        if ( bLock == true )
        {
            kLock.transform.Find("Name").GetComponent<UILabel>().text   = UIMgr.GetString(GameMgr.PcOwn.GetHallStructure().m_Table.Name);
            kLock.transform.Find("Level").GetComponent<UILabel>().text  = UIMgr.GetString("MSGV_COMMON_LV", tblObject.OpenLv);
        }

        UILabel kCost = kSummonButton.transform.Find("Num").GetComponent<UILabel>();
        kCost.text = UIMgr.GetStatString((float)tblObject.OpenPriceValue);

        kHeroImg = kSummonButton.transform.Find("Icon").GetComponent<UISprite>();
        if (tblObject.Race != 0)
        {
            kCost.color = GameMgr.Money.IsHavingEnoughMoney(tblObject.OpenPriceValue, MoneyType.Gold) == MoneyMgr.FailedReasonFlag.None ?
                Color.white : Color.red;
            GameMgr.Icon.SetIcon(kHeroImg, IconResourceKind.Gold);
        }
        else//!runefire
        {
            kCost.color = GameMgr.Money.IsHavingEnoughRune((uint)tblObject.OpenPriceValue) == true ? Color.white : Color.red;
            GameMgr.Icon.SetIcon(kHeroImg, IconResourceKind.RuneFire);
        }

        bool bLeader = (GameMgr.PcOwn.MainHeroTID == kInfo._TID);
        kScrollItem.Find("LeaderHero").gameObject.SetActive(bLeader);
        kScrollItem.Find("LeaderCheckBox").gameObject.SetActive(bHaveHero);

        // The TID stored here is what every click handler, UpdateHeroList and GetHeroUIObject read
        // back from the slot.
        kScrollItem.GetComponent<UI_Data>().m_UInt32 = tblObject.TID;

        kScrollItem.Find("AttackHeroMark").gameObject.SetActive((GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._TID == kInfo._TID) ? true : false);
        // The defence mark shows for any _DefenceStructureNo other than 0xFFFF.
        kScrollItem.Find("DefenceHeroMark").gameObject.SetActive((kInfo._DefenceStructureNo != 0xFFFF) ? true : false);
        kScrollItem.Find("RequestHeroMark").gameObject.SetActive(GameMgr.PcOwn.IsHeroRequestProcessing(kInfo._TID));

    }


    //리스트 상황 Refresh시 
    public void LoadHeroList()
    {
        RemoveViewUnit();//! 해당 보이는 HeroUI의 Model 삭제 용이성...

        if (m_HeroSelectGrid.transform.childCount != 0)
        {
            List<Transform> kGameObject = m_HeroSelectGrid.GetChildList();
            for (int n = 0; n < kGameObject.Count; n++)
            {
                // DestroyImmediate makes the old slots leave the grid at once, so the grid holds
                // only the new slots when they are added below; Destroy would wait until the end
                // of the frame.
                DestroyImmediate(kGameObject[n].gameObject);
            }

            kGameObject.Clear();
        }

        List<HeroInfo> kSortList = new List<HeroInfo>();

        HeroInfo attackHeroInfo = GameMgr.PcOwn.m_AtkHeroInfo;
        if (attackHeroInfo != null)
            kSortList.Add(attackHeroInfo);

        HeroInfo[] defenceHeroInfo = GameMgr.PcOwn.GetDefenceHeroArray();
        for (int i = 0; i < defenceHeroInfo.Length; ++i)
        {
            if (defenceHeroInfo[i] != null)
                kSortList.Add(defenceHeroInfo[i]);
        }

        List<HeroInfo> requestProcessingHeroes = GameMgr.PcOwn.GetRequestProcessingHeroes();
        for (int i = 0; i < requestProcessingHeroes.Count; i++)
        {
            if (requestProcessingHeroes[i] != null)
            {
                kSortList.Add(requestProcessingHeroes[i]);
            }
        }

        // List.Sort is not stable, so owned heroes of equal level may swap places between
        // rebuilds.
        List<HeroInfo> kList = new List<HeroInfo>(GameMgr.PcOwn.m_HeroMap.Values.ToList());
        kList.Sort(delegate(HeroInfo o1, HeroInfo o2)
        {
            return o2._Lv.CompareTo(o1._Lv);
        });

        for (int i = 0; i < kList.Count; ++i)
        {
            HeroInfo kInfo = kList[i];

            // Unowned heroes are skipped here and stay in kList for the second sort.
            if (kInfo._Lv <= 0)
            {
                continue;
            }

            if ( false == kSortList.IndexOf(kInfo).Equals(-1) )
            {
                continue;
            }

            kSortList.Add(kInfo);
        }
        // Removing every listed hero leaves kList holding only the unowned heroes.
        for (int i = 0; i < kSortList.Count; ++i)
        {
            kList.Remove(kSortList[i]);
        }

        // Unowned order: higher Race first, then lower OpenPriceValue, then lower OpenLv; heroes
        // lacking a table row fall back to TID order. For example, a race-2 hero comes before a
        // race-1 hero whatever the prices.
        kList.Sort(delegate(HeroInfo o1, HeroInfo o2)
        {
            TableObjectData obj1 = GameMgr.TableObject.Get(o1._TID);
            TableObjectData obj2 = GameMgr.TableObject.Get(o2._TID);

            if (obj1 != null && obj2 != null)
            {
                if (obj1.Race.Equals(obj2.Race))
                {
                    if(obj1.OpenPriceValue.Equals(obj2.OpenPriceValue))
                    {
                        return obj1.OpenLv.CompareTo(obj2.OpenLv);
                    }

                    return obj1.OpenPriceValue.CompareTo(obj2.OpenPriceValue);
                }

                return obj2.Race.CompareTo(obj1.Race);
            }

            return o1._TID.CompareTo(o2._TID);
        });

        for (int i = 0; i < kList.Count; ++i)
        {
            if ( kSortList.IndexOf(kList[i]).Equals(-1) )
            {
                kSortList.Add(kList[i]);
            }
        }

        for ( int n = 0; n < kSortList.Count; ++n )
        {
            HeroInfo kInfo = kSortList[n];

            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            if (tblObject == null) return;

			// Heroes whose table row has CompleteData 0 get no slot.
			if(tblObject.CompleteData == 0)
			{
				continue;
			}

            GameObject kScrollItem = GameObject.Instantiate(m_HeroSlotItem) as GameObject;
            // Clones are named by their position in the sorted list and reset to zero position and
            // unit scale under the grid before Reposition lays them out.
            kScrollItem.name = string.Format("Scroll Item {0}", n);
            kScrollItem.transform.parent = m_HeroSelectGrid.transform;
            kScrollItem.transform.localPosition = Vector3.zero;
            kScrollItem.transform.localScale = Vector3.one;

            HeroSlot(kScrollItem.transform, kInfo, tblObject);

            kScrollItem.SetActive(true);
        }

        m_HeroSelectGrid.Reposition();
        m_HeroSelectGrid.transform.parent.GetComponent<UIPanel>().Refresh();
        m_HeroSelectGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        JobInfo kJobInfo = null;
        GameMgr.PcOwn.GetStructureJobInfo(m_StructureHero.m_Info._ID, out kJobInfo);

        // Title priority: building in progress, then a running hero job, then the plain list
        // title.
        if (m_StructureHero.IsUpgrading())
        {
            m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_BUILDING");
        }
        else if (kJobInfo != null)
        {
            m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_HEROLEVELUPING");
        }
        else
        {
            m_TitleText.text = UIMgr.GetString("&(UI_HEROLIST_MANAGE)");
        }
    }
    //!해당 영웅 상태 Refresh시
    public void UpdateHeroList()
    {
        RemoveViewUnit();//! 해당 보이는 HeroUI의 Model 삭제 용이성...

        List<Transform> kScrollList = m_HeroSelectGrid.GetChildList();
        foreach ( Transform kScrollItem in kScrollList ) 
        {
            UI_Data kData = kScrollItem.GetComponent<UI_Data>();
            HeroInfo kInfo = GameMgr.PcOwn.GetHeroInfo(kData.m_UInt32);
            if (kInfo == null) continue;

            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            if (tblObject == null) continue;

			if(tblObject.CompleteData == 0)
			{
				continue;
			}

            HeroSlot(kScrollItem, kInfo, tblObject);
        }

        JobInfo kJobInfo = null;
        GameMgr.PcOwn.GetStructureJobInfo(m_StructureHero.m_Info._ID, out kJobInfo);

        if (m_StructureHero.IsUpgrading())
        {
            m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_BUILDING");
        }
        else if (kJobInfo != null)
        {
            m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_HEROLEVELUPING");
        }
        else
        {
            m_TitleText.text = UIMgr.GetString("&(UI_HEROLIST_MANAGE)");
        }
    }

    //! 영웅 상태 [체력 셋팅]
    //! 히어로 매니지 
    public void UpdateManageFrame(bool bReiceive = false)
    {
        TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
        if (tblObject == null) return;

        if ( bReiceive == true )
        {
            GameMgr.PcOwn.m_HeroMap.TryGetValue(m_HeroInfo._TID, out m_HeroInfo);
            if ( m_ViewUnit != null
                    && m_ViewUnit.m_GameObject
                    && m_ViewUnit.m_GameObject.activeInHierarchy == true)
            {
                int nRand = UnityEngine.Random.Range(1, 3);
                m_ViewUnit.m_ObjectBase.m_Animator.SetTrigger(string.Format("Action_0{0}", nRand));
            }
        }
        else if ( gameObject.activeInHierarchy )
        {
            StartCoroutine(LoadViewUnit(m_HeroInfo._TID));
        }

        // Current-level stats: row TID + Lv. Without it nothing below is filled.
        TableObjectLvStatData tblObjStat = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv);
        if (tblObjStat == null) return;

        for (int n = 0; n < m_ManageSkill.Length; ++n)
        {
            if ( tblObject.SkillTID.Count <= n )
            {
                m_ManageSkill[n].gameObject.SetActive(false);
            }
            else
            {
                m_ManageSkill[n].gameObject.SetActive(true);

                TableSkillData tblSkill = GameMgr.TableSkill.Get(tblObject.SkillTID[n]);
                if (tblSkill == null) continue;

                GameMgr.Icon.SetIcon(m_ManageSkill[n], IconMgr.Type.Creature, tblSkill.Icon);

                int nCurLv = m_HeroInfo._SkillLvs[n];
                // Skill labels show the level a skill would reach, capped at MaxLv; for example
                // level 3 with MaxLv 10 shows 4 if row TID + 4 exists in the level-stat table,
                // otherwise 3.
                int nUpgradeLv = (m_HeroInfo._SkillLvs[n] + 1 > tblObject.MaxLv) ? m_HeroInfo._SkillLvs[n] : (int)m_HeroInfo._SkillLvs[n] + 1;

                m_ManageSkillLv[n].text = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + (uint)nUpgradeLv) != null ?
                    UIMgr.GetString("MSGV_COMMON_LV", nUpgradeLv) : UIMgr.GetString("MSGV_COMMON_LV", nCurLv);

                m_ManageSkill[n].GetComponent<UI_Data>().m_Int32  = n;
                m_ManageSkill[n].GetComponent<UI_Data>().m_UInt32 = tblSkill.TID;
            }
        }

        // At max level the title is fixed text; otherwise it shows the next level and the hero
        // name, for example level 4 gives 5.
        m_TitleText.text = (m_HeroInfo._Lv >= tblObject.MaxLv) ? UIMgr.GetString("&(UI_HEROLISTUI_TITLE_HEROLEVELUP)")
            : UIMgr.GetString("MSGV_SELECTUI_LVNAME_UPGRADE", m_HeroInfo._Lv + 1, UIMgr.GetString(tblObject.Name));

        // Old stat rows are destroyed at once so the grid only holds the rows added below.
        if (m_ManageStatGrid.transform.childCount != 0)
        {
            List<Transform> kGameObject = m_ManageStatGrid.GetChildList();
            for (int n = 0; n < kGameObject.Count; n++)
            {
                DestroyImmediate(kGameObject[n].gameObject);
            }
            kGameObject.Clear();
        }

        TableObjectLvStatData tblStatNext = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv + 1);
        // No next row or max level means no upgrade: both buttons and the limit notice are hidden
        // and full current stats are listed.
        if (tblStatNext == null || m_HeroInfo._Lv >= tblObject.MaxLv)
        {
            m_UpgradeBtn.SetActive(false);
            m_UpgradeCashBtn.SetActive(false);

            m_UpgradeLimit.SetActive(false);

            //2. stat
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.HP, m_ManageStatGrid.transform, UIMgr.MakeCommaNum(tblObjStat.HP));
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.Speed, m_ManageStatGrid.transform, UIMgr.GetMoveSpeedString(tblObjStat.Speed));
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.Range, m_ManageStatGrid.transform, UIMgr.GetRangeString(tblObjStat.MaxRange));

            // DPS is Atk * (AS / 120) and the AS slot shows 120 / AS; for example Atk 40 and AS 60
            // give a DPS of 20 and an AS value of 2.
            float fCurrentDPS = tblObjStat.Atk * (tblObjStat.AS / 120f);
            string strDPS = UIMgr.GetDPSString(fCurrentDPS);
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.DPS, m_ManageStatGrid.transform, strDPS);

            float fAS = 120f / tblObjStat.AS;
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.AS, m_ManageStatGrid.transform, UIMgr.GetStatString((float)fAS));

            m_ManageStatGrid.Reposition();

            if (m_UpgradeRuneLabel.gameObject.activeSelf == true)
                m_UpgradeRuneLabel.gameObject.SetActive(false);
        }
        else
        {
            // If the next level needs a higher level of the upgrade building than the player owns,
            // the limit notice replaces both buttons.
            if (tblStatNext.LimitLevel > GameMgr.PcOwn.GetStructureLevel(StructureKind.Hercurie))
            {
                m_UpgradeLimit.SetActive(true);
                m_UpgradeBtn.SetActive(false);
                m_UpgradeCashBtn.SetActive(false);

                if (m_UpgradeRuneLabel.gameObject.activeSelf == true)
                    m_UpgradeRuneLabel.gameObject.SetActive(false);
            }
            else
            {
                m_UpgradeBtn.SetActive(true);
				// The cash button is only turned on when the global cash-button switch is set; it
				// is not turned off in this branch.
				if(GameMgr.Proc.m_UseCashBtn == true)
				{
                	m_UpgradeCashBtn.SetActive(true);
				}
                m_UpgradeLimit.SetActive(false);

                int nRunefireAmt = (int)tblStatNext.ReqRune;
                // The rune amount shown is passed by ref to the buff manager and may be lowered by
                // a hero upgrade rune buff; bAffected says whether it was.
                bool bAffected = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.HeroUpgradeRune, 0, (byte)PcBuffCostReduceProperty.Hero, ref nRunefireAmt);

                Color kColor = GlobalValue.LABEL_WHITE;
                // Affordability is checked against the unbuffed ReqRune; the label is red when
                // short, positive-coloured when a buff applied, else white.
                if (GameMgr.Money.IsHavingEnoughRune(tblStatNext.ReqRune))
                {
                    kColor = bAffected ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
                }
                else
                {
                    kColor = GlobalValue.LABEL_RED;
                }
                m_CostBuffLabelColor = bAffected ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;

				if(m_UpgradeRuneLabel.gameObject.activeSelf == false)
				{
					m_UpgradeRuneLabel.gameObject.SetActive(true);
				}

                m_UpgradeRuneLabel.text = UIMgr.GetStatString(nRunefireAmt);
                m_UpgradeRuneLabel.color = kColor;
                GameMgr.Icon.SetIcon(m_UpgradeRuneIcon, IconResourceKind.RuneFire);

                int nTime = (int)tblStatNext.UpgradeTime;
                m_UpgradeTimeLabel.text = UIMgr.SecToTimeText(nTime);
                m_UpgradeTimeLabel.color = GlobalValue.LABEL_WHITE;
                GameMgr.Icon.SetIcon(m_UpgradeTimeIcon, IconResourceKind.AffectTime);

                uint uAmount = 0;
                uint uOrigin = 0;

                MoneyMgr.ResourceParam kCost = new MoneyMgr.ResourceParam();
                kCost.Cash = tblStatNext.ReqCash;
                // The instant-upgrade cash shown next to the button combines ReqCash, the upgrade
                // money and the full upgrade time.
                kCost.Money = new MoneyMgr.MoneyParam(tblStatNext.UnitUpgradeMoney.ToArray());
                kCost.Time = new MoneyMgr.TimeParam((uint)nTime, (uint)nTime);

                GameMgr.Money.GetNeedCashAmount(kCost, out uOrigin, out uAmount);

                UIMgr.SetCashLabel(m_CashPosition, uOrigin, uAmount, GlobalValue.LABEL_WHITE);
            }
            

            // Each stat row shows the current value and the gain to the next level; for example HP
            // 500 now and 560 next shows 500 with 60.
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.HP, m_ManageStatGrid.transform, UIMgr.MakeCommaNum(tblObjStat.HP), UIMgr.MakeCommaNum((tblStatNext.HP - tblObjStat.HP)));

            float fCurrentDPS = tblObjStat.Atk * (tblObjStat.AS / 120f);
            float fNextDPS = tblStatNext.Atk * (tblStatNext.AS / 120f);

            string strCurrentDPS = UIMgr.GetDPSString(fCurrentDPS);
            float fUpgradeDPS = fNextDPS - fCurrentDPS;
            string strUpDPS = UIMgr.GetDPSString(fUpgradeDPS);

            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.DPS, m_ManageStatGrid.transform, strCurrentDPS, strUpDPS);
            UIMgr.AddStatSlot(m_ManageStatFrame, IconStatKind.Exp, m_ManageStatGrid.transform, UIMgr.GetStatString((float)tblObjStat.Exp));

            m_ManageStatGrid.Reposition();
        }

        // From here on skill tooltips show the raised skill levels from GetTargetHefoInfo.
        m_bUpGradeUI = true;
    }

    //!하단 영웅 단계 셋팅 
    public void UpdateInfoFrame()
    {
        TableObjectData tblObject = GameMgr.TableObject.Get(m_SelectInfoHeroTID);
        if (tblObject == null) return;

        StartCoroutine(LoadViewUnit(m_SelectInfoHeroTID));

        m_BuffTextObject.SetActive(false);

        byte uLv = 1;
        HeroInfo kInfo = GameMgr.PcOwn.GetHeroInfo(m_SelectInfoHeroTID);
        // bHaveHero controls the skill labels and the stat level; unowned heroes show level-1
        // stats.
        bool bHaveHero = kInfo._Lv > 0;
        if (bHaveHero == true)
        {
            uLv = kInfo._Lv;
        }

        //!skill 
        TableObjectLvStatData tblObjStat = GameMgr.TableObjectLvStat.Get(m_SelectInfoHeroTID + uLv);
        if (tblObjStat == null) return;

        for (int n = 0; n < m_InfoSkill.Length; ++n)
        {
            if (tblObject.SkillTID.Count <= n)
            {
                m_InfoSkill[n].gameObject.SetActive(false);
            }
            else
            {
                m_InfoSkill[n].gameObject.SetActive(true);

                TableSkillData TableSkillData = GameMgr.TableSkill.Get(tblObject.SkillTID[n]);
                if (TableSkillData == null) continue;

                GameMgr.Icon.SetIcon(m_InfoSkill[n], IconMgr.Type.Creature, TableSkillData.Icon);

                if (bHaveHero == true)
                {
                    m_InfoSkillLv[n].text = UIMgr.GetString("MSGV_COMMON_LV", kInfo._SkillLvs[n]);
                }
                else
                {
                    m_InfoSkillLv[n].gameObject.SetActive(false);
                }

                m_InfoSkill[n].GetComponent<UI_Data>().m_Int32  = n;
                m_InfoSkill[n].GetComponent<UI_Data>().m_UInt32 = TableSkillData.TID;
            }
        }

        //!stat
        if (m_InfoGrid.transform.childCount != 0)
        {
            List<Transform> kGameObject = m_InfoGrid.GetChildList();
            for (int n = 0; n < kGameObject.Count; n++)
            {
                DestroyImmediate(kGameObject[n].gameObject);
            }
            kGameObject.Clear();
        }

        // Each stat's buff sum starts at zero and is OR-ed across the three sources, so one
        // matching buff is enough to show the extra figure.
        float value = 0;
        bool buff = false;

        buff |= UIMgr.GetGlobalBuffValue(GlobalBuffType.OffenceUnit, GlobalBuffOffenceKind.Hp, tblObjStat.HP, ref value);
        buff |= UIMgr.GetGuildBuffValue(GuildbuffType.BuildingHqTroops, tblObjStat.HP, ref value);
        buff |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.AdvantageOffenceUnitOption, 1, 0, (decimal)tblObjStat.HP, ref value);

        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.HP, m_InfoGrid.transform, UIMgr.GetStatString((float)tblObjStat.HP),
          buff ? UIMgr.MakeCommaNum(value) : string.Empty);

        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.Speed, m_InfoGrid.transform, UIMgr.GetMoveSpeedString(tblObjStat.Speed));
        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.Range, m_InfoGrid.transform, UIMgr.GetRangeString(tblObjStat.MaxRange));

        // Reset so HP buffs do not carry into the DPS figure.
        value = 0f;
        buff = false;

        float fCurrentDPS = tblObjStat.Atk * (tblObjStat.AS / 120f);
        buff |= UIMgr.GetGlobalBuffValue(GlobalBuffType.OffenceUnit, GlobalBuffOffenceKind.Attack, fCurrentDPS, ref value);
        buff |= UIMgr.GetGuildBuffValue(GuildbuffType.BuildingHqTroops, fCurrentDPS, ref value, true);
        buff |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.AdvantageOffenceUnitOption, 0, 0, (decimal)fCurrentDPS, ref value);

        string fCurrentDPSString = UIMgr.GetDPSString(fCurrentDPS);

        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.DPS, m_InfoGrid.transform,
            fCurrentDPSString, buff ? UIMgr.GetStatString(value) : string.Empty);

        float fAS = 120f / tblObjStat.AS;
        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.AS, m_InfoGrid.transform, UIMgr.GetStatString((float)fAS));

        m_InfoGrid.Reposition();

        m_BuffTextObject.SetActive(buff);

        m_TitleText.text = kInfo._Lv > 0 ?
            UIMgr.MakeLvName(kInfo._Lv, tblObject.Name) : UIMgr.GetString(tblObject.Name);

        m_InfoHeroTooltip.text = UIMgr.GetString(tblObject.Tooltip);

        // The buff text is placed 35 units below the last stat row, in the grid's coordinates; for
        // example grid y -100 and last row y -140 give -100 + (-140 - 35) = -275.
        if ( m_BuffTextObject.activeSelf == true )
        {
            float fY = m_InfoGrid.transform.localPosition.y;

            List<Transform> stats = m_InfoGrid.GetChildList();
            int index = stats.Count - 1;
            float resultY = stats[index].localPosition.y;

            Vector3 pos = m_BuffTextObject.transform.localPosition;
            pos.y = fY + (resultY - 35);
            m_BuffTextObject.transform.localPosition = pos;
        }

        // Tooltips opened from the info page use the hero's real skill levels.
        m_bUpGradeUI = false;
    }

    //! Tap skill Tooltip 띄어주기 
    private void ShowTooltip(uint uTID, int nIndex)
    {
        TableSkillData tblSkill = GameMgr.TableSkill.Get(uTID);
        if (tblSkill == null) return;

        // Levels come from GetTargetHefoInfo, so on the manage page they already include the
        // one-level raise shown on the skill labels.
        HeroInfo kInfo = GetTargetHefoInfo();

        uint uSkillTID = (kInfo != null) ? uTID + kInfo._SkillLvs[nIndex] : uTID + 1;
        TableSkillValueData tblSkillVal = GameMgr.TableSkillValue.Get(uSkillTID);
        if (tblSkillVal == null) return;

        List<TableSkillValueData> kList = new List<TableSkillValueData>();
        kList.Add(tblSkillVal);

        for (int n = 0; n < tblSkill.AddSkillTID.Count; ++n)
        {
            uint uAddSkillTID = (kInfo != null) ? tblSkill.AddSkillTID[n] + kInfo._SkillLvs[nIndex] : tblSkill.AddSkillTID[n] + 1;
            tblSkillVal = GameMgr.TableSkillValue.Get(uAddSkillTID);
            if (tblSkillVal == null) continue;

            kList.Add(tblSkillVal);
        }

        if (tblSkill.ChildSkillTID != 0)
        {
            TableSkillData tblChildSkill = GameMgr.TableSkill.Get(tblSkill.ChildSkillTID);
            if (tblChildSkill != null)
            {
                uint uSkillTID2 = (kInfo != null) ? tblSkill.ChildSkillTID + kInfo._SkillLvs[nIndex] : tblSkill.ChildSkillTID + 1;
                tblSkillVal = GameMgr.TableSkillValue.Get(uSkillTID2);
                if (tblSkillVal != null)
                    kList.Add(tblSkillVal);

                for (int n = 0; n < tblChildSkill.AddSkillTID.Count; ++n)
                {
                    uint uAddSkillTID = (kInfo != null) ? tblChildSkill.AddSkillTID[n] + kInfo._SkillLvs[nIndex] : tblChildSkill.AddSkillTID[n] + 1;
                    tblSkillVal = GameMgr.TableSkillValue.Get(uAddSkillTID);
                    if (tblSkillVal == null) continue;

                    kList.Add(tblSkillVal);
                }
            }
        }


        bool bMax = false;
        if (kInfo != null)
        {
            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            if (tblObject != null)
            {


                // bMax compares the skill level with the hero object's MaxLv.
                if (kInfo._SkillLvs[nIndex] >= tblObject.MaxLv)
                {
                    bMax = true;
                }
            }
        }

        TableSkillValueData tblSkillValNext = GameMgr.TableSkillValue.Get(uSkillTID + 1);

        if (m_eState == HeroListUIState.HeroManage && bMax == false && tblSkillValNext != null)
        {
            List<TableSkillValueData> kNextList = new List<TableSkillValueData>();
            kNextList.Add(tblSkillValNext);

            for (int n = 0; n < tblSkill.AddSkillTID.Count; ++n)
            {
                uint uAddSkillTID = tblSkill.AddSkillTID[n] + kInfo._SkillLvs[nIndex] + 1;
                tblSkillValNext = GameMgr.TableSkillValue.Get(uAddSkillTID);
                if (tblSkillValNext == null) continue;

                kNextList.Add(tblSkillValNext);
            }



            if (tblSkill.ChildSkillTID != 0)
            {
                TableSkillData tblChildSkill = GameMgr.TableSkill.Get(tblSkill.ChildSkillTID);
                if (tblChildSkill != null)
                {
                    uint uSkillTID2 = (kInfo != null) ? tblSkill.ChildSkillTID + kInfo._SkillLvs[nIndex] : tblSkill.ChildSkillTID + 1;
                    tblSkillVal = GameMgr.TableSkillValue.Get(uSkillTID2);
                    if (tblSkillVal != null)
                        kNextList.Add(tblSkillVal);

                    for (int n = 0; n < tblChildSkill.AddSkillTID.Count; ++n)
                    {
                        uint uAddSkillTID = (kInfo != null) ? tblChildSkill.AddSkillTID[n] + kInfo._SkillLvs[nIndex] : tblChildSkill.AddSkillTID[n] + 1;
                        tblSkillVal = GameMgr.TableSkillValue.Get(uAddSkillTID);
                        if (tblSkillVal == null) continue;

                        kNextList.Add(tblSkillVal);
                    }
                }
            }

            m_ToolTipText.text = UIMgr.GetUpgradeSkillTooltipString(kList, kNextList, tblSkill.Tooltip);

        }
        else
        {
            m_ToolTipText.text = UIMgr.GetSkillTooltipString(kList, tblSkill.Tooltip);
        }

        m_TooltipTween.gameObject.SetActive(true);
        m_TooltipBG.gameObject.SetActive(false);
        m_TooltipName.text = UIMgr.GetString(tblSkill.Name);
        m_TooltipBG.alpha = 1.0f;
        m_TooltipBG.gameObject.SetActive(true);

        // The background is widened to at least 400; wider backgrounds instead get anchors pushed
        // 30 units out on both sides.
        if ( m_TooltipBG.width < 400 )  { m_TooltipBG.width = 400; }
        else
        {
            m_TooltipBG.leftAnchor.absolute  = -30;
            m_TooltipBG.rightAnchor.absolute = 30;
        }

        // The fade is stopped while the icon is held; Callback_SkillIconRelease starts it again.
        m_TooltipTween.enabled = false;
    }
    /// <summary>
    /// Deactivates the tooltip only if it is shown; used as the tween's finish callback and on back
    /// and close.
    /// </summary>
    private void HideTooltip()
    {
        if (m_TooltipTween.gameObject.activeSelf == true)
            m_TooltipTween.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the summon button of the slot holding hero uTID, or null if no slot has it.
    /// Scrolling is switched off first and stays off until Close turns it on again.
    /// </summary>
    public GameObject GetHeroUIObject(uint uTID)
    {
        m_HeroSelectScrollView.enabled = false;

        List<Transform> kScrollList = m_HeroSelectGrid.GetChildList();
        for (int n = 0; n < kScrollList.Count; ++n)
        {
            Transform kScrollItem = m_HeroSelectGrid.GetChild(n);
            UI_Data kData = kScrollItem.GetComponent<UI_Data>();
            if (null == kData) continue;

            if (uTID == kData.m_UInt32)
            {
                return kScrollItem.Find("Disable/SummonButton").gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns a new HeroInfo filled from m_HeroInfo by CopyMember. While the manage page is shown,
    /// each skill level is raised by one in that instance, under the same MaxLv and level-row rules
    /// as the manage skill labels.
    /// </summary>
    private HeroInfo GetTargetHefoInfo()
    {
        HeroInfo kInfo = new HeroInfo();
        kInfo.CopyMember(m_HeroInfo);

        if (m_bUpGradeUI == true)
        {
            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            for(int n = 0; n < tblObject.SkillTID.Count; ++n)
            {
                int nCurLv = kInfo._SkillLvs[n];
                int nUpgradeLv = (kInfo._SkillLvs[n] + 1 > tblObject.MaxLv) ? kInfo._SkillLvs[n] : (int)kInfo._SkillLvs[n] + 1;

                kInfo._SkillLvs[n] = GameMgr.TableObjectLvStat.Get(kInfo._TID + (uint)nUpgradeLv) != null ?
                    (byte)nUpgradeLv : (byte)nCurLv;
            }
        }


        return kInfo;
    }

    /// <summary>
    /// One-time layout pass on the first frame after InitData: every list child is put back at zero
    /// and the grid repositions them, then the flag is cleared so later frames do nothing.
    /// </summary>
    public void Update()
    {
        if ( m_bFristOpen == true )
        {
            for ( int n = 0; n < m_HeroSelectGrid.GetChildList().Count; ++n )
            {
                Transform kScrollItem = m_HeroSelectGrid.GetChild(n);
                kScrollItem.localPosition = Vector3.zero;
            }
            m_HeroSelectGrid.Reposition();

            m_bFristOpen = false;
        }
    }
}
