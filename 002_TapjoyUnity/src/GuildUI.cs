/*
 * Runs the guild screen: one WrapUIBase window that holds nine guild pages, a member pop-up and
 * three pop-up windows (emblem editor, search options, gift box). InitData builds the pages into
 * m_Pages, indexed by Page. ShowPage shows one page and hides the rest; each Show re-runs the
 * page's Init, which draws from cached data in GameMgr.Guild or sends a network request and opens
 * a wait indicator. The public Refresh* methods forward later data to the matching page. Tabs come
 * from RefreshTabName, and Callback_ChangeMainTab maps a tab to a page. Holding a search-option
 * button repeats its step from Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildUI : WrapUIBase
{
    #region - const
    /// <summary>
    /// Seconds a search-option button must be held before it starts repeating. DoPressSearchOption
    /// compares it against a timer that grows by Time.smoothDeltaTime each frame.
    /// </summary>
    private const float         PressTime       = 0.5f;   // 이 시간 이상 누르고 있으면 연속 동작
    /// <summary>
    /// Once a button is repeating, its step fires each time the timer passes this value, and the
    /// timer then goes back to 0. So a held button steps about ten times a second.
    /// </summary>
    private const float         RepeatTime      = 0.1f;   // 연속 동작 간격
    /// <summary>
    /// Size of the three tab arrays. RefreshTabName uses at most four of them, and RefreshTabCount
    /// deactivates every tab at or past the current count.
    /// </summary>
    private const int           MAX_TAB_COUNT   = 5;
    #endregion

    #region - UI field
    /// <summary>
    /// Awake writes each tab's position into the UI_Data.m_Int32 on that tab object.
    /// </summary>
    [SerializeField]
    private GameObject[]        m_MainTab = new GameObject[MAX_TAB_COUNT];        // 메인탭
    /// <summary>
    /// Highlight overlays for the tabs. SelectTabImg keeps exactly one of them active, and
    /// GetSelectedTabIndex finds the selected tab by reading which one is active.
    /// </summary>
    [SerializeField]
    private GameObject[]        m_MainTabSelected = new GameObject[MAX_TAB_COUNT];// 메인탭 선택탭
    /// <summary>
    /// Tab captions. RefreshTabName fills them and SelectTabImg colors them white when selected and
    /// gray otherwise.
    /// </summary>
    [SerializeField]
    private UILabel[]           m_TabName = new UILabel[MAX_TAB_COUNT];           // 메인탭 이름
    /// <summary>
    /// Number of visible tabs, set only by RefreshTabName to 1, 2 or 4. A value above 3 means the
    /// guild-member layout, and Callback_ChangeMainTab and Open(GuildInfoEx) use that test to pick
    /// the page for a tab.
    /// </summary>
    private int                 m_CurrTabCount = 0;
    #endregion

    #region - Field
    /// <summary>
    /// Medal-gift timing. RefreshLastGiftTime sets the last time from MyGuildInfoEx._MedalGiftTime
    /// and the next time as that plus m_GiftCoolTime. InitManageData reads m_GiftCoolTime from a
    /// contents option.
    /// </summary>
    private DateTime            m_LastGiftTime;
    private DateTime            m_NextGiftTime;
    private TimeSpan            m_GiftCoolTime;

    /// <summary>
    /// Page objects that InitData creates. Most of them are the same objects stored in m_Pages.
    /// They are public so nested pages can reach each other through m_GuildUI, as
    /// BattleLibraryPage.Back does with m_VisitPage.
    /// </summary>
    public ManagePage           m_ManagePage;
    public HistoryPage          m_HistoryPage;
    public SearchPage           m_SearchPage;
    public CreatePage           m_CreatePage;
    public VisitPage            m_VisitPage;
    public BattleLibraryPage    m_BattlePage;
    public ReadmePage           m_ReadmePage;
    public GuildBuffPage        m_GuildBuffPage;
    public GuildWarPage         m_GuildWarPage;
    public GuildRaidPage        m_GuildRaidPage;

    /// <summary>
    /// These windows are not in m_Pages, so IsPage is false for them and PageBase.Show/Hide fade
    /// them with StartTweenAlpha rather than switching them instantly. Callback_Back asks the two
    /// edit windows before the current page.
    /// </summary>
    private EmblemEditWnd       m_EmblemEditWnd;
    private SearchOptionWnd     m_SearchOptionWnd;
    private GiftMsgBox          m_GiftMsgBox;

    /// <summary>
    /// Holds the name typed in the rename input box. MsgBoxCallback_ChangeNameOK stores it, and
    /// MsgBoxCallback_ChangeNameUseCashOK sends it after the cash confirmation.
    /// </summary>
    private string              m_TempGuildName;
    #endregion

    #region - 페이지
    /// <summary>
    /// The values index m_Pages, so their order matters. In the four-tab layout
    /// Callback_ChangeMainTab maps tabs 0..3 straight to Visit, GuildWar, History and Search. With
    /// fewer tabs it adds 3, so tabs 0 and 1 become Search and Create. Max sizes m_Pages and also
    /// means "no page".
    /// </summary>
    public enum Page
    {
        Visit,
        GuildWar,
        History,
        Search,
        Create,
        Manage,
        BattleLibrary,
        Readme,
        GuildBuff,

        Max,
    }

    /// <summary>
    /// Gift box grades. A grade's position selects the icon in GiftMsgBox and offsets the
    /// contents-option key that SendGuildGift reads.
    /// </summary>
    public enum GiftType
    {
        Grade1,
        Grade2,
        Grade3,

        Max,
    }

    /// <summary>
    /// InitData fills all nine slots. ShowPage calls SetShow on every slot, so each slot must hold
    /// a page before the first ShowPage.
    /// </summary>
    PageBase[] m_Pages = new PageBase[(int)Page.Max];
    /// <summary>
    /// Starts at Max and Close sets it back to Max. ShowPage sets it, and Callback_Back uses it to
    /// pick which page handles the back press.
    /// </summary>
    Page m_CurrentPage = Page.Max;

    public Page CurrentPage { get { return m_CurrentPage; } }
    #endregion

    #region - PageBase & EditWndBase
    // Base
    public class PageBase
    {
        /// <summary>
        /// Each page resolves its owning GuildUI once, in the constructor, and keeps it for
        /// navigation calls such as ShowPage.
        /// </summary>
        protected GuildUI   m_GuildUI = null;
        protected GameObject m_Root       = null; // Root Object
        protected Transform  m_Tr         = null; // Root Object의 transform

        /// <summary>
        /// Finds the GuildUI through GameMgr.UI by the name "UIGuild", the same name Awake passes
        /// to Init. Then it caches the root and its transform, which every derived constructor uses
        /// for Find.
        /// </summary>
        public PageBase( GameObject root )
        {   m_GuildUI = GameMgr.UI.Get( "UIGuild" ) as GuildUI;
            m_Root = root;
            m_Tr   = root.transform;
        }
        
        // 초기화
        public virtual void Init( object parameter = null ) { }
        // 리소스 전부 날림
        public virtual void Clear() { }
        
        // 보이는지 여부
        public virtual bool IsShow()
        {   return m_Root.activeSelf;
        }
        // 보이게 함
        public virtual void Show( object parameter = null )
        {   GuildUI   instUI = GameMgr.UI.Get( "UIGuild" ) as GuildUI;
            // Members of m_Pages switch instantly through SetActive. Anything outside the array,
            // such as the edit windows and the gift box, fades in through StartTweenAlpha on the
            // owning UI.
            if( instUI )
            {   // 이미 현재 페이지면
                if( instUI.IsPage( this ) )
                {   UtilGameObject.SetActive( m_Root, true );
                }
                else
                {   instUI.StartTweenAlpha( m_Root, true );
                }
            }
            // Init runs after the root is visible and on every Show, including a page that is
            // already visible, so a page reloads its content each time ShowPage or a window's Show
            // targets it.
            Init( parameter );
        }
        // 숨김
        public virtual void Hide( object parameter = null )
        {   Clear();
            // Clear has already run at this point, so a page gives back its pooled grid frames and
            // resets its state before it is hidden or faded out.
            GuildUI instUI = GameMgr.UI.Get( "UIGuild" ) as GuildUI;
            if( instUI )
            {   // 이미 현재 페이지면
                // Same split as in Show: registered pages hide at once and windows fade out.
                if( instUI.IsPage( this ) )
                {   UtilGameObject.SetActive( m_Root, false );
                }
                else
                {   instUI.StartTweenAlpha( m_Root, false );
                }
            }
        }

        // 보였다가 숨김을 한번에
        public virtual void SetShow( bool bShow, object parameter = null )
        {
            // ShowPage calls this for every page. The target gets Show and every other page gets
            // Hide, so Clear also runs on pages that were already hidden. The parameter goes to
            // both branches, but the base Hide ignores it.
            if( bShow )
            {   Show( parameter );
            }
            else
            {   Hide( parameter );
            }
        }
        // 뒤로가기 버튼 처리
        public virtual bool Back()
        {
            // False means "not handled". Callback_Back then tries the next handler and finally
            // falls back to the base window behavior.
            return false;
        }
    }

    // 에디터 창
    public class EditWndBase : PageBase
    {
        /// <summary>
        /// Callback_ClickSaveEmblem reads this to decide whether CreatePage or ManagePage gets the
        /// edited emblem. Other values only close the window.
        /// </summary>
        public Page TargetPage { get; protected set; } // 팔레트를 부를 필요가 있을 경우 해당 페이지로 부르게 됨
        
        /// <summary>
        /// Edit windows share the page show/hide logic but sit outside m_Pages, so they always
        /// fade.
        /// </summary>
        public EditWndBase( GameObject root )
            : base( root )
        { }
        
        // 보이게 함
        public virtual void Show( GuildUI.Page targetPage, object parameter )
        {
            // Show runs Init before TargetPage is set. During Init, TargetPage still holds the
            // value from the previous call.
            Show( parameter );
            TargetPage = targetPage;
        }
        // 뒤로가기 버튼 처리
        public override bool Back()
        {
            // An open edit window takes the back press for itself by hiding. Callback_Back then
            // stops before the underlying page sees the press.
            if( IsShow() )
            {
                Hide( null );
                return true;
            }
            return false;
        }
    }
    #endregion
    #region - 길드원 정보 팝업
    /// <summary>
    /// Member detail pop-up on the visit page. It shows one member's name, online state, donations
    /// and trophies, plus up to two action buttons built by VisitPage.OpenUserMenu.
    /// </summary>
    public class VisitUserPopup
    {
        /// <summary>
        /// Matches the most callbacks OpenUserMenu ever adds for one member, which is two.
        /// </summary>
        private const int   MAX_BTN_COUNT = 2;

        private Transform   m_root;
        private UI_Data     m_Data;
        private UILabel     m_UserName;
        private UILabel     m_ConnectTime;
        private UILabel     m_UserArmySupport;
        private UILabel     m_UserTrophy;
        private UIButton    m_BtnVisit;
        private UIButton[]  m_Btns      = new UIButton[MAX_BTN_COUNT];
        private UILabel[]   m_BtnLabels = new UILabel[MAX_BTN_COUNT];

        /// <summary>
        /// Tracks the pop-up root's own active flag. VisitPage.Back checks it so that back closes
        /// the pop-up first.
        /// </summary>
        public bool IsOpen
        {
            get { return m_root.gameObject.activeSelf; }
        }

        /// <summary>
        /// Finds the labels and buttons by fixed child paths under the given root, then hides the
        /// pop-up so that IsOpen starts false.
        /// </summary>
        public VisitUserPopup( Transform root )
        {
            m_root              = root;
            m_Data              = m_root.GetComponent<UI_Data>();
            m_UserName          = m_root.Find( "PopupBG/TitleBG/UserName" ).GetComponent<UILabel>();
            m_ConnectTime       = m_root.Find( "PopupBG/ConnectTime" ).GetComponent<UILabel>();
            m_UserArmySupport   = m_root.Find( "PopupBG/ContentsBG/Support" ).GetComponent<UILabel>();
            m_UserTrophy        = m_root.Find( "PopupBG/ContentsBG/Trophy" ).GetComponent<UILabel>();
            // Buttons are named from 1, so index 0 finds "PopupBG/Btn1" and index 1 finds
            // "PopupBG/Btn2".
            for( int i = 0; i < MAX_BTN_COUNT; ++i )
            {   m_Btns[i]       = m_root.Find( string.Format( "PopupBG/Btn{0}", i+1 ) ).GetComponent<UIButton>();
                m_BtnLabels[i]  = m_root.Find( string.Format( "PopupBG/Btn{0}/Label", i+1 ) ).GetComponent<UILabel>();
            }
            m_BtnVisit          = m_root.Find( "PopupBG/BtnVisit" ).GetComponent<UIButton>();
            m_root.gameObject.SetActive( false );
        }

        /// <summary>
        /// listDelegate and listStr are parallel: listStr[i] is the text key for the button that
        /// runs listDelegate[i]. With one delegate only Btn1 shows. With an empty list both buttons
        /// hide and only the visit button stays.
        /// </summary>
        public void Open( GuildMemberInfo info, List<EventDelegate> listDelegate, List<string> listStr )
        {
            // Keeps the member's PcNo on the pop-up's UI_Data, next to the widgets that act on
            // this member.
            m_Data.m_Int64          = info._PcNo;
            m_UserName.text         = info._Name;
            m_UserArmySupport.text  = UIMgr.MakeCommaNum( info._DonatedUnit );
            m_UserTrophy.text       = UIMgr.MakeCommaNum( info._Trophy );

            // _State is a bit mask. With the ONLINE bit set the label shows the "connected" text.
            // Otherwise it shows the logout time, converted from a FILETIME value.
            if( BitMask.IsSet( (int)info._State, (int)Protocol.GuildState.ONLINE ) )
            {   m_ConnectTime.text = UIMgr.GetString( "MSG_GUILD_CONNECTED" );
            }
            else
            {   m_ConnectTime.text = UIMgr.GetString( "MSG_COMMON_TIMEEND", UIMgr.DisplayLogoutTime( TimeUtil.FileTimeToLong( info._LogoutTime ) ) );
            }

            // One pass sets both slots, so leftover buttons from an earlier Open are hidden or
            // rebound each time.
            for( int i = 0; i < MAX_BTN_COUNT; ++i )
            {
                // A slot past the end of the delegate list is hidden.
                if( listDelegate.Count <= i )
                {   m_Btns[i].gameObject.SetActive( false );
                }
                else
                {   m_Btns[i].gameObject.SetActive( true );
                    // The old click handlers are removed first. Without this, reopening the pop-up
                    // would stack delegates and one click would run several grade changes.
                    m_Btns[i].onClick.Clear();
                    EventDelegate.Add( m_Btns[i].onClick, listDelegate[i] );
                    m_BtnLabels[i].text = UIMgr.GetString( listStr[i] );
                }
            }

            // 자기 자신은 방문 불가
            if( GameMgr.PcOwn.IsMe( info._PcNo ) )
            {   m_BtnVisit.enabled = false;
                // Both the component and its color state are set. The visit button then neither
                // reacts nor looks clickable when the member shown is the local player.
                m_BtnVisit.SetState( UIButtonColor.State.Disabled, true );
            }
            else
            {   m_BtnVisit.enabled = true;
                m_BtnVisit.SetState( UIButtonColor.State.Normal, true );
            }

            // The pop-up becomes visible only after every label and button is set, so stale
            // content from the previous member never shows.
            m_root.gameObject.SetActive( true );
        }

        /// <summary>
        /// Hides the pop-up without clearing bindings. The next Open rebinds the buttons.
        /// </summary>
        public void Close()
        {
            m_root.gameObject.SetActive( false );
        }
    }
    #endregion
    #region - 길드 정보 확인 페이지
    // 방문 페이지
    public class VisitPage : PageBase
    {
        #region - UI field
        /// <summary>
        /// Visible only when the page was shown with a true parameter. Back then returns to the
        /// search page.
        /// </summary>
        UnityEngine.GameObject      m_BackButton;       // 뒤로가기 버튼
        GuildEmblemFrame            m_GuildEmblem;      // 길드 엠블럼
        UILabel                     m_GuildLv;          // 길드 레벨
        UILabel                     m_GuildName;        // 길드 이름
        UISprite                    m_GuildMedalIcon;   // 길드 메달 Icon
        UILabel                     m_GuildMedal;       // 길드 메달
        UILabel                     m_GuildPoint;       // 길드 포인트
        UILabel                     m_GuildRanking;     // 길드 순위
        UILabel                     m_GuildMemCount;    // 길드원 수
        UILabel                     m_GuildJoinType;    // 자동 승인/수동 승인
        UILabel                     m_GuildLadderLimit; // 최소 가입 래더 점수
        UILabel                     m_GuildDesc;        // 길드 설명
        UIButton                    m_BtnGuildBuff;     // 길드 버프
        /// <summary>
        /// Pool of member rows under GuildMemberArea. RefreshMemberList refills it and Clear
        /// empties it.
        /// </summary>
        GridPool<GuildMemberFrame>  m_GridPool = null;  // 길드원 표시를 위한 그리드
        /// <summary>
        /// Created once in the constructor. UserMenu exposes it so GuildUI can close it after a
        /// grade or kick request.
        /// </summary>
        VisitUserPopup              m_UserPopup = null;
        UnityEngine.GameObject      m_GuildLevelInfoPanel;
        TweenAlpha                  m_Tween;
        UILabel                     m_GuildLevelInfo;
        UIProgressBar               m_ScrollBar;
        UnityEngine.GameObject      m_GuildPointDesc;
        /// <summary>
        /// Indexed by GuildCommand. RefreshCommandBtn shows or hides each entry.
        /// </summary>
        UIButton[]                  m_CommandBtns = new UIButton[(int)GuildCommand.Max];
        #endregion
        #region - 길드원 명령 목록
        /// <summary>
        /// The member names build child paths in the constructor (SignIn finds
        /// "GuildInfoArea/BtnSignIn"), so renaming a member requires renaming the prefab child.
        /// </summary>
        enum GuildCommand
        {
            SignIn,              // 가입
            BattleLibrary,       // 공유 전투 보기
            Leave,               // 탈퇴
            Management,          // 관리

            Max
        }
        #endregion
        #region - public property
        /// <summary>
        /// The guild on display. Init fills it; Callback_Search_ClickVisitGuild and
        /// Open(GuildInfoEx) set it before showing the page. Clear sets it to null whenever the
        /// page is hidden.
        /// </summary>
        public GuildInfoEx VisitGuildInfo
        {
            get; set;
        }
        /// <summary>
        /// Restored by Init when the page returns with a true parameter and VisitGuildInfo is
        /// empty. Clear writes it.
        /// </summary>
        public GuildInfoEx VisitGuildInfo_Backup    // 마지막 방문 길드 정보
        {
            get; set;
        }
        /// <summary>
        /// Lets GuildUI close the pop-up after a member command without reaching into the page's
        /// fields.
        /// </summary>
        public VisitUserPopup UserMenu
        {
            get { return m_UserPopup; }
        }
        #endregion

        #region - constructor

        /// <summary>
        /// Looks up every widget once by path. Missing children make Find return null and the
        /// GetComponent call after it throw.
        /// </summary>
        public VisitPage( GameObject root )
            : base( root )
        {
            m_BackButton        = m_Tr.Find( "BackButton" ).gameObject;
            m_GuildEmblem       = m_Tr.Find( "GuildInfoArea/Emblem/GuildEmblem" ).GetComponent<GuildEmblemFrame>();
            m_GuildLv           = m_Tr.Find("GuildInfoArea/GuildLv").GetComponent<UILabel>();
            m_GuildName         = m_Tr.Find( "GuildInfoArea/GuildName" ).GetComponent<UILabel>();
            m_GuildMedalIcon    = m_Tr.Find("GuildInfoArea/InfoDetail/GuildMedal/Sprite").GetComponent<UISprite>();
            // The medal icon does not depend on the guild, so it is set once here rather than in
            // Init.
            GameMgr.Icon.SetIcon(m_GuildMedalIcon, IconMgr.Type.Common, "Icon_Medal");
            m_GuildMedal        = m_Tr.Find("GuildInfoArea/InfoDetail/GuildMedal").GetComponent<UILabel>();
            m_GuildPoint        = m_Tr.Find( "GuildInfoArea/InfoDetail/GuildPoint" ).GetComponent<UILabel>();
            m_GuildRanking      = m_Tr.Find("GuildInfoArea/InfoDetail/Ranking").GetComponent<UILabel>();
            m_GuildMemCount     = m_Tr.Find("GuildInfoArea/InfoDetail/MemberCount").GetComponent<UILabel>();
            m_GuildJoinType     = m_Tr.Find("GuildInfoArea/InfoDetail/JoinType").GetComponent<UILabel>();
            m_GuildLadderLimit  = m_Tr.Find("GuildInfoArea/InfoDetail/LadderLimit").GetComponent<UILabel>();
            m_GuildDesc         = m_Tr.Find("GuildInfoArea/GuildIntroduce").GetComponent<UILabel>();
            m_BtnGuildBuff      = m_Tr.Find("GuildInfoArea/BtnGuildBuff").GetComponent<UIButton>();
            m_GuildLevelInfoPanel = m_Tr.Find("GuildInfoArea/GuildLv/GuildLevelInfoPanel").gameObject;
            m_Tween             = m_Tr.Find("GuildInfoArea/GuildLv/GuildLevelInfoPanel").GetComponent<TweenAlpha>();
            m_GuildLevelInfo    = m_Tr.Find("GuildInfoArea/GuildLv/GuildLevelInfoPanel/Label").GetComponent<UILabel>();
            m_GuildPointDesc    = m_Tr.Find("GuildPointDesc").gameObject;

            // Builds "GuildInfoArea/Btn" plus each command name, in enum order, so
            // m_CommandBtns[i] matches GuildCommand i.
            for ( int i = 0; i < (int)GuildCommand.Max; ++i )
            {
                string btnName  = string.Format( "GuildInfoArea/Btn{0}", ((GuildCommand)i).ToString() );
                m_CommandBtns[i] = m_Tr.Find( btnName ).GetComponent<UIButton>();
            }
            
            m_ScrollBar  = m_Tr.Find("GuildMemberArea/ScrollBar").GetComponent<UIProgressBar>();
            // Pool for member rows under GuildMemberArea. The string arguments name the pool, the
            // frame template, the grid path and the scroll view path.
            m_GridPool   = GridPool<GuildMemberFrame>.CreateInstance( m_Tr.Find( "GuildMemberArea" ), "GuildMemberPool", "GuildMemberFrame", "Scroll View/Grid", "Scroll View" );
            // The pop-up lives under this page's root, at the child "UserInfoPopup".
            m_UserPopup = new VisitUserPopup( m_Tr.Find( "UserInfoPopup" ) );
        }
        #endregion
        #region - override
        // 초기화
        public override void Init( object parameter = null )
        {   base.Init( parameter );

            // A true parameter means the guild came from elsewhere (search, readme back, or Open
            // with another guild). False or null always shows the player's own guild. Trace:
            // Callback_Search_ClickVisitGuild passes true; BattleLibraryPage.Back passes false.
            bool me = parameter == null ? false : (bool)parameter;

            // 자신의 길드임
            if( me == false )
            {   VisitGuildInfo = GameMgr.Guild.MyGuildInfoEx;
            }
            else if( VisitGuildInfo == null )
            {   // 돌아가기로 온 것이면 마지막 길드 정보로 한다
                // Reached with true but no VisitGuildInfo, which happens because hiding the page
                // cleared it. The guild saved by Clear is used, for example when returning from
                // the readme page to a searched guild. With no saved guild, the page falls back to
                // the player's own.
                if( VisitGuildInfo_Backup != null )
                {   VisitGuildInfo = VisitGuildInfo_Backup;
                }
                else
                {   VisitGuildInfo = GameMgr.Guild.MyGuildInfoEx;
                }
            }
            
            // Every label below reads VisitGuildInfo, so this step needs one of the branches above
            // to leave it non-null.
            m_GuildEmblem.SetGuildEmblem( VisitGuildInfo._Emblem );
            m_GuildLv.text                  = UIMgr.MakeLv( VisitGuildInfo._Lv );
            m_GuildName.text                = VisitGuildInfo._GuildNm;
            m_GuildMedal.text               = UIMgr.MakeCommaNum( VisitGuildInfo._Medal );
            m_GuildPoint.text               = UIMgr.MakeCommaNum( VisitGuildInfo._Point );
            m_GuildRanking.text             = UIMgr.MakeCommaNum( VisitGuildInfo._Ranking );
            // Shown as a fraction of current to maximum members, for example MakeFraction(23, 30).
            m_GuildMemCount.text            = UIMgr.MakeFraction( VisitGuildInfo._MemberCnt, VisitGuildInfo._MemberMaxCnt );
            // Only the Auto value gets the automatic label. Any other byte shows as manual.
            m_GuildJoinType.text            = UIMgr.GetString( ( VisitGuildInfo._JoinType == (byte)GuildJoinType.Auto ) ? "&(UI_GUILD_SEARCH_AUTO)" : "&(UI_GUILD_SEARCH_MANUAL)" );
            m_GuildLadderLimit.text         = UIMgr.MakeCommaNum( VisitGuildInfo._NeedPcTrophy );
            m_GuildDesc.text                = VisitGuildInfo._Intro;
            UtilGameObject.SetActive(m_GuildPointDesc, GameMgr.Guild.IsMyGuild(VisitGuildInfo));   // 길드원일 경우에만 기여도 표시

            // Needs VisitGuildInfo. It decides which command buttons show for this guild and the
            // player's grade.
            RefreshCommandBtn();
            // Only the request goes out here. RefreshMemberList fills the grid once the member
            // data is in GameMgr.Guild.ShowingGuildMembers.
            GameMgr.Network.SendGuildMemberList( (byte)ServerType.Zone, VisitGuildInfo._GuildNo );
            // The indicator opens after the request is sent.
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
        }
        // 보이게 함
        public override void Show( object parameter = null )
        {   bool me = parameter == null ? false : (bool)parameter;

            // base.Show runs Init with the same parameter, so VisitGuildInfo is chosen before the
            // extras below are set.
            base.Show( parameter );
            // A pop-up or level panel left open from the previous guild would show stale data, so
            // both are closed on every show.
            m_UserPopup.Close();
            UtilGameObject.SetActive( m_GuildLevelInfoPanel, false );
            // The same bool that chose the guild in Init here shows the back button that leads to
            // Search.
            UtilGameObject.SetActive( m_BackButton, me );
        }
        // 리소스 전부 날림
        public override void Clear()
        {   base.Clear();

            // The buff button is disabled on every hide. RefreshCommandBtn enables it again only
            // for the player's own guild.
            m_BtnGuildBuff.isEnabled = false;
            // A null guild or another guild's info is saved as the backup; the player's own guild
            // is not saved. Because ShowPage hides this page on every page change, a second Clear
            // with VisitGuildInfo already null also sets the backup to null.
            if( VisitGuildInfo == null || GameMgr.Guild.IsMyGuild( VisitGuildInfo._GuildNo ) == false )
            {   VisitGuildInfo_Backup = VisitGuildInfo;
            }
            // Cleared so the next Init chooses the guild again from its parameter, the backup or
            // the player's own guild.
            VisitGuildInfo = null;
            // Member rows go back to the pool. A later RefreshMemberList rebuilds them.
            m_GridPool.ClearGrid();
        }
        // 뒤로가기 버튼 처리
        public override bool Back()
        {   if( m_UserPopup.IsOpen )
            {   m_UserPopup.Close();
                // An open member pop-up takes the back press before any page navigation.
                return true;
            }

            // The back button is active only for a guild reached with a true parameter, so back
            // returns to Search. For the player's own guild this falls through to false.
            if( m_BackButton.activeSelf )
            {   m_GuildUI.ShowPage( (int)Page.Search );
                return true;
            }

            // Not handled, so GuildUI falls back to the window's default back behavior.
            return false;
        }
        #endregion

        // 길드원 명령 버튼
        public void RefreshCommandBtn()
        {   bool[] show = new bool[(int)GuildCommand.Max];
            // Every command starts hidden. Only the rules below turn entries on.
            for( int i = 0; i < show.Length; ++i )
            {   show[i] = false;
            }

            // Member of the guild shown: Management for master or elder, plus BattleLibrary and
            // Leave for everyone, with the buff button shown and enabled. Member looking at
            // another guild: no commands and no buff button. Non-member: only SignIn.
            if( GameMgr.Guild.IsGuildMember() )
            {   // 자기 길드일 경우
                // Compares by guild number, so a searched copy of the player's own guild counts as
                // their guild too.
                if( GameMgr.Guild.IsMyGuild(VisitGuildInfo._GuildNo) )
                {   // 길드 마스터 or 서브 길드 마스터
                    if( GameMgr.Guild.IsGuildMaster() || GameMgr.Guild.IsGuildElder() )
                    {   show[(int)GuildCommand.Management]   = true;
                    }

                    show[(int)GuildCommand.BattleLibrary]    = true;
                    show[(int)GuildCommand.Leave]            = true;

                    UtilGameObject.SetActive(m_BtnGuildBuff.gameObject,true);
                    m_BtnGuildBuff.isEnabled = true;
                }
                else
                {
                    UtilGameObject.SetActive(m_BtnGuildBuff.gameObject, false);
                }
            }
            else
            {
                show[(int)GuildCommand.SignIn] = true;
                UtilGameObject.SetActive(m_BtnGuildBuff.gameObject, false);
            }

            // Applies the table in GuildCommand order to the buttons found in the constructor.
            for( int i = 0; i < show.Length; ++i )
            {   UtilGameObject.SetActive( m_CommandBtns[i].gameObject, show[i] );
            }
        }

        // 길드원 리스트 갱신
        public void RefreshMemberList()
        {   m_GridPool.ClearGrid();

            // The member count label is refreshed here as well as in Init, since the member-list
            // response can come after the counts changed.
            m_GuildMemCount.text = UIMgr.MakeFraction( VisitGuildInfo._MemberCnt, VisitGuildInfo._MemberMaxCnt );
            // Draws from GameMgr.Guild.ShowingGuildMembers, not from VisitGuildInfo, so the rows
            // match whichever member list was last stored there.
            for( int i = 0; i < GameMgr.Guild.ShowingGuildMembers.Count; ++i )
            {
                GuildMemberFrame frame = m_GridPool.GetFrameInstance() as GuildMemberFrame;
                // Online marks show only for the player's own guild. Members of any other guild
                // always show offline, whatever their state bits.
                bool online = GameMgr.Guild.IsMyGuild(VisitGuildInfo) ? BitMask.IsSet((int)GameMgr.Guild.ShowingGuildMembers[i]._State, (int)Protocol.GuildState.ONLINE) : false;
                // The row index goes into the frame's UI_Data and is the index that
                // Callback_Visit_OpenUserMenu uses into ShowingGuildMembers, so row order must
                // match that list.
                frame.Init( GameMgr.Guild.ShowingGuildMembers[i], i, online );
                m_GridPool.AddToGrid( frame );
            }
            // Scrolls back to the top after the rebuild so a shorter list does not open part-way
            // down.
            m_ScrollBar.value = 0;
            m_GridPool.ScrollView.UpdatePosition();
        }
        // 콜백으로 사용하기 위한 델리게이트 생성
        private EventDelegate MakeCallback( string methodName, long pcNo )
        {
            // Builds an NGUI EventDelegate that calls a GuildUI method by name with one argument,
            // the boxed pcNo. The target methods, such as Callback_Visit_MakeToMaster(object),
            // unbox it as long, so they must keep that name and signature.
            EventDelegate.Parameter param = new EventDelegate.Parameter( pcNo );
            // The method is resolved from the string at runtime, so a renamed callback breaks only
            // when the button is pressed.
            EventDelegate cb = new EventDelegate( m_GuildUI, methodName );
            // Sets the delegate's first parameter to the member's PcNo.
            cb.parameters[0] = param;
            return cb;
        }
        #region - 길드원 관리 콜백
        // 마스터 임명
        private EventDelegate MakeCB_ToMaster( long pcNo, ref List<string> listStr )
        {   listStr.Add( "MSG_GUILD_GRADE_CHANGE_MASTER" );
            // Each MakeCB_ helper appends a text key and returns the matching delegate. This keeps
            // listStr and the callback list parallel for VisitUserPopup.Open.
            return MakeCallback( "Callback_Visit_MakeToMaster", pcNo );
        }
        // 서브 마스터 임명
        private EventDelegate MakeCB_ToElder(long pcNo, ref List<string> listStr)
        {   listStr.Add( "MSG_GUILD_GRADE_CHANGE_ELDER" );
            return MakeCallback( "Callback_Visit_MakeToElder", pcNo );
        }
        // 일반 길드원으로 강등
        private EventDelegate MakeCB_ToMember(long pcNo, ref List<string> listStr)
        {   listStr.Add( "MSG_GUILD_GRADE_CHANGE_MEMBER" );
            return MakeCallback( "Callback_Visit_MakeToMember", pcNo );
        }
        // 강퇴
        private EventDelegate MakeCB_Kick(long pcNo, ref List<string> listStr)
        {   listStr.Add( "MSG_GUILD_GRADE_KICK" );
            return MakeCallback( "Callback_Visit_Kick", pcNo );
        }
        #endregion
        #region - callback

        #region - user popup
        // 유저 정보 패널 열기
        public void OpenUserMenu(GuildMemberInfo info)
        {
            // 자기 길드가 아니면 패스
            if (GameMgr.Guild.IsMyGuild(VisitGuildInfo._GuildNo) == false)
            {   return;
            }

            // Filled by the grade rules below: at most two entries, each with its key in listStr.
            List<EventDelegate> listCB  = new List<EventDelegate>();
            List<string>    listStr = new List<string>();

            // 길드 마스터
            if (GameMgr.Guild.IsGuildMaster())
            {
                // 서브 길드 마스터일 경우
                if ( info._Grade == (byte)Protocol.GuildGrade.GRADE_ELDER )
                {   listCB.Add( MakeCB_ToMaster( info._PcNo, ref listStr ) );
                    // Master acting on an elder: promote to master, or demote to member.
                    listCB.Add( MakeCB_ToMember( info._PcNo, ref listStr ) );
                }
                // 일반 길드원일 경우
                else if ( info._Grade == (byte)Protocol.GuildGrade.GRADE_COMMON )
                {   listCB.Add(MakeCB_ToElder(info._PcNo, ref listStr));
                    listCB.Add(MakeCB_Kick(info._PcNo, ref listStr));
                }
            }
            // 서브 길드 마스터
            else if( GameMgr.Guild.IsGuildElder() )
            {
                // An elder gets master-level options only while GameMgr.Guild.OverWeekMaster is
                // true. Then an elder target offers promote to master, and a common member offers
                // promote to master or kick. Without it, an elder can only kick common members.
                if( GameMgr.Guild.OverWeekMaster )  // 길드 마스터가 지정한 지 7일이 지났음
                {   // 서브 길드 마스터일 경우
                    if (info._Grade == (byte)Protocol.GuildGrade.GRADE_ELDER)
                    {   listCB.Add(MakeCB_ToMaster(info._PcNo, ref listStr));
                    }
                    // 일반 길드원일 경우
                    else if (info._Grade == (byte)Protocol.GuildGrade.GRADE_COMMON)
                    {   listCB.Add(MakeCB_ToMaster(info._PcNo, ref listStr));
                        listCB.Add(MakeCB_Kick(info._PcNo, ref listStr));
                    }
                }
                else    // 서브 마스터가 된 지 7일이 아직 경과하지 않음
                {   // 강퇴만...
                    // Common members are the only target an elder may kick while OverWeekMaster is
                    // false.
                    if (info._Grade == (byte)Protocol.GuildGrade.GRADE_COMMON)
                    {   listCB.Add(MakeCB_Kick(info._PcNo, ref listStr));
                    }
                }
            }
            // 일반 길드원
            else
            {
                // 마스터, 서브 마스터가 오랫동안 활동을 하지 않음
                if( GameMgr.Guild.OverWeekMaster == true && GameMgr.Guild.OverWeekElders == true )
                {
                    // A common member gets one option, promote another common member to master,
                    // and only when both OverWeekMaster and OverWeekElders are true.
                    if (info._Grade == (byte)Protocol.GuildGrade.GRADE_COMMON)
                    {   listCB.Add(MakeCB_ToMaster(info._PcNo, ref listStr));
                    }
                }
            }
            // The pop-up opens for any member of the player's own guild, even with no options.
            // Both action buttons are then hidden and only the visit button stays.
            m_UserPopup.Open( info, listCB, listStr );
        }
        #endregion
        
        /// <summary>
        /// Shows how many guild points the next level needs, for the player's own guild only. The
        /// panel fades in and its fade restarts on every click.
        /// </summary>
        public void OpenGuildLvInfo()
        {
            // Other guilds get no level panel.
            if (GameMgr.Guild.IsMyGuild(VisitGuildInfo) == false)
            {   return;
            }

            // The level table row is looked up by the guild's current level. With no row, nothing
            // is shown.
            TableGuildLvUpData table = GameMgr.TableGuildLvUp.Get(VisitGuildInfo._Lv);
            if (table == null)
            {   return;
            }

            // A PointMax of 0 shows nothing.
            if (table.PointMax == 0)
            {   return;
            }

            // Needed points are PointMax minus current points. For example, PointMax 5000 with
            // 3200 points shows 1800.
            m_GuildLevelInfo.text = UIMgr.GetString( "MSG_GUILD_NEED_POINT", table.PointMax - VisitGuildInfo._Point );

            // Activating the panel before PlayForward makes the tween run on a visible object.
            UtilGameObject.SetActive(m_GuildLevelInfoPanel, true);
            // PlayForward followed by ResetToBeginning restarts the fade from the start, so
            // repeated clicks replay it rather than leaving it mid-way.
            m_Tween.PlayForward();
            m_Tween.ResetToBeginning();
        }

        #endregion

        /// <summary>
        /// Updates only the label. CallbackChageGuildName also writes the new name into the stored
        /// guild info.
        /// </summary>
        public void ChangeGuildName(string name)
        {
            m_GuildName.text = name;
        }

        #region - nested class
        // 길드원 프레임
        public class GuildMemberFrame : GridFrameBase
        {
            /// <summary>
            /// One pooled row in the member grid: hero icon, race frame, name, grade, online mark,
            /// donated points and medals, and guild war participation.
            /// </summary>
            UISprite            m_HeroIcon;
            UILabel             m_UserName;
            UILabel             m_UserGrade;
            UILabel             m_Point;            // 기여 포인트
            UISprite            m_MedalIcon;
            UILabel             m_Medal;            // 기여 메달
            GameObject          m_OnlineMark;
            /// <summary>
            /// One frame per race, indexed by race value minus one. The constructor walks
            /// RACE_HUMAN to RACE_DEVASTATOR into these three slots, so those race values must run
            /// 1 to 3.
            /// </summary>
            GameObject[]        m_RaceFrame = new GameObject[3];
            /// <summary>
            /// Shows whether the member takes part in the guild war.
            /// </summary>
            UILabel             m_NoWar;            // 진영전 참여 여부

            #region - constructor
            /// <summary>
            /// Finds the children once per pooled instance. Race frames start hidden so a fresh
            /// frame shows none.
            /// </summary>
            public GuildMemberFrame(GameObject root, Transform parent)
                : base( root, parent )
            {
                m_Data       = m_tr.GetComponent<UI_Data>();
                m_HeroIcon   = m_tr.Find("HeroFrame/Icon").GetComponent<UISprite>();

                // Child names come from the enum name; RACE_HUMAN finds
                // "HeroFrame/FrameRACE_HUMAN".
                for( int i = (int)RaceType.RACE_HUMAN; i <= (int)RaceType.RACE_DEVASTATOR; ++i )
                {   m_RaceFrame[i-1] = m_tr.Find( string.Format("HeroFrame/Frame{0}", ((RaceType)i).ToString()) ).gameObject;
                    m_RaceFrame[i-1].SetActive( false );
                }
                
                m_UserName      = m_tr.Find("UserName").GetComponent<UILabel>();
                m_UserGrade     = m_tr.Find("UserGrade").GetComponent<UILabel>();
                m_Point         = m_tr.Find("Framebox01/Point").GetComponent<UILabel>();
                m_MedalIcon     = m_tr.Find("Framebox01/MedalIcon").GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(m_MedalIcon, IconMgr.Type.Common, "Icon_Medal");
                m_Medal         = m_tr.Find("Framebox01/Medal").GetComponent<UILabel>();
                m_NoWar         = m_tr.Find("NoWar").GetComponent<UILabel>();
                m_OnlineMark    = m_tr.Find("HeroFrame/OnlineMark").gameObject;
            }
            #endregion
            #region - public
            /// <summary>
            /// Fills a pooled row. idx must be the member's position in ShowingGuildMembers; online
            /// is already filtered by the visit page's own-guild rule.
            /// </summary>
            public void Init(GuildMemberInfo info, int idx, bool online)
            {
                // Row position, read back when the row is tapped to open the member pop-up.
                m_Data.m_Int32 = idx;
                // PcNo of this member, kept on the row next to the index.
                m_Data.m_Int64 = info._PcNo;

                // The hero table row provides the icon name.
                TableObjectData tblObject = GameMgr.TableObject.Get(info._MainHeroTid);
                // With no hero row the frame shows an error box and returns before setting name,
                // grade or counts, so those labels keep whatever the pooled frame held.
                if( tblObject == null )
                {   GameMgr.Message.SimpleMsgBox( "오류", "서버의 영웅 정보가 잘못되어있습니다." );
                    return;
                }
                GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, tblObject.Icon);
                // Turns on one race frame. Clear turns all three off, so a reused frame never
                // shows two races.
                m_RaceFrame[info._Race-1].SetActive( true );

                // Level and name are joined by MakeLvName into one label.
                m_UserName.text         = UIMgr.MakeLvName( info._Lv, info._Name );
                // The text key comes from the grade name in upper case; GRADE_MASTER gives
                // "MSG_GUILD_GRADE_GRADE_MASTER".
                m_UserGrade.text        = UIMgr.GetString( string.Format("MSG_GUILD_GRADE_{0}", ((GuildMemberGrade)info._Grade).ToString().ToUpper()) );
                // SetActive with the caller's online flag, not the member's raw state.
                UtilGameObject.SetActive( m_OnlineMark, online );
                m_Point.text            = UIMgr.MakeCommaNum( info._DonatedPoint );
                m_Medal.text            = UIMgr.MakeCommaNum( info._DonatedMedal );
                // Participating members show the "join" label and all others the "no attack"
                // label.
                m_NoWar.text            = info._GuildWarParticipate ? UIMgr.GetString("&(UI_GUILDRAID_STATS_JOIN)") : UIMgr.GetString("&(UI_GUILDRAID_STATS_NOATTACK)");
            }

            /// <summary>
            /// Called when the frame goes back to the pool. Only the race frames need resetting,
            /// because Init overwrites every label.
            /// </summary>
            public override void Clear()
            {
                // Three slots, matching the size of m_RaceFrame.
                for( int i = 0; i < 3; ++i )
                {   UtilGameObject.SetActive( m_RaceFrame[i], false );
                }
            } 
            #endregion
        }
        #endregion
    }
    #endregion
    #region - 길드 진영전 페이지
    /// <summary>
    /// Guild war page. It shows the guild's war score, rank, wins and rates, a participation
    /// toggle, and a pooled list of past wars, loaded from cache or requested from the server. A
    /// contents switch turns the whole page into a notice with zeroed figures.
    /// </summary>
    public class GuildWarPage : PageBase
    {
        /// <summary>
        /// A guild-war Activate contents option equal to this value means the content is switched
        /// off.
        /// </summary>
        private const int       m_InvalidGuildWarInfo = 0;
        private GuildEmblemFrame m_GuildEmblem;
        /// <summary>
        /// Pool of past-war rows under GuildWarListArea, filled only by RefreshGuildWarList.
        /// </summary>
        private GridPool<GuildWarFrame> m_GridPool;         // 길드 진영전 목록에 표시되는 그리드
        private UIProgressBar   m_ScrollBar;
        private UILabel         m_ScoreLabel;               // 길드 진영전 점수
        private UILabel         m_RankLabel;                // 길드 진영전 순위
        private UILabel         m_WinLabel;                 // 길드 진영전 승
        private UILabel         m_CountLabel;               // 인원 
        private UILabel         m_PaticipateRateLabel;      // 참여율
        private UILabel         m_DestroyRateLabel;         // 파괴율
        private UILabel         m_WinRateLabel;             // 승률
        /// <summary>
        /// Its checked value is the opposite of the player's participation flag. Clicks go through
        /// Callback_GuildWarParticipateClick.
        /// </summary>
        private UIToggle        m_GuildWarToggle;           // 길드 진영전 참여코자
        private GameObject      m_GuildWarLog;              // 길드 진영전 -> 진영전 부재일때 비활성화.
        private UILabel         m_NoticeLabel;              // 진영전 만들어지지 않았음을 알리기위한 Label
        private BoxCollider     m_BtnSignInBox;
        private UISprite        m_BtnSignInSprite;

        // 초기화
        public GuildWarPage(GameObject root)
            : base( root )
        {
            m_GuildEmblem   = m_Tr.Find("GuildWarInfoArea/Emblem/GuildEmblem").GetComponent<GuildEmblemFrame>();
            m_GuildWarToggle= m_Tr.Find("GuildWarInfoArea/BtnSignIn").GetComponent<UIToggle>();
            // Disabling this collider stops clicks on the toggle while the content switch is off;
            // Init enables it again when the switch is on.
            m_BtnSignInBox  = m_GuildWarToggle.GetComponent<BoxCollider>();
            // Kept so Init can tint the button gray when the content is off.
            m_BtnSignInSprite  = m_GuildWarToggle.GetComponent<UISprite>();
            // The war list pool lives under GuildWarListArea, the same object kept below as
            // m_GuildWarLog.
            m_GridPool      = GridPool<GuildWarFrame>.CreateInstance(m_Tr.Find("GuildWarListArea"), "GuildWarPool", "GuildWarFrame", "Scroll View/Grid", "Scroll View");
            m_ScrollBar     = m_Tr.Find("GuildWarListArea/ScrollBar").GetComponent<UIProgressBar>();
            m_GuildWarLog   = m_Tr.Find("GuildWarListArea").gameObject;
            // The list area and the notice both start hidden. Init or RefreshGuildWarList decides
            // which one shows.
            m_GuildWarLog.SetActive(false);
            m_NoticeLabel   = m_Tr.Find("NoticeLabel").GetComponent<UILabel>();
            m_NoticeLabel.gameObject.SetActive(false);

            // Score, rank, win and rate labels all sit under GuildWarInfoArea/Info.
            UnityEngine.Transform trInfo = m_Tr.Find("GuildWarInfoArea/Info");
            m_ScoreLabel    = trInfo.Find("Score").GetComponent<UILabel>();
            m_RankLabel     = trInfo.Find("Rank").GetComponent<UILabel>();
            m_WinLabel      = trInfo.Find("Win").GetComponent<UILabel>();

            m_CountLabel            = trInfo.Find("Count").GetComponent<UILabel>();
            m_PaticipateRateLabel   = trInfo.Find("ParticipateRate").GetComponent<UILabel>();
            m_DestroyRateLabel      = trInfo.Find("DestroyRate").GetComponent<UILabel>();
            m_WinRateLabel          = trInfo.Find("WinRate").GetComponent<UILabel>();
        }

        // 초기화
        public override void Init(object parameter = null)
        {
            // Runs on every show, so the switch check and the cache check below are repeated each
            // time the tab opens.
            base.Init( parameter );

            // The emblem always comes from the player's own guild; this page never shows another
            // guild.
            m_GuildEmblem.SetGuildEmblem( GameMgr.Guild.MyGuildInfoEx._Emblem );
            // Reads the Activate contents option for guild wars and compares it with 0.
            int    contents_switch = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildWarKind.Activate);
            // Switched off: hide the list, show the update notice, zero the figures, and block and
            // gray out the sign-in toggle.
            if (contents_switch == m_InvalidGuildWarInfo)
            {
                m_GuildWarLog.SetActive(false);
                m_NoticeLabel.gameObject.SetActive(true);
                m_NoticeLabel.text = UIMgr.GetString("MSG_CONTENTS_SWITCH_TEXT_UPDATE");
                // The toggle's collider is the input blocker. Its value is left as it was.
                m_BtnSignInBox.enabled = false;

                // Fills every label with zero or empty, so no figures from an earlier load remain.
                DefaultGuildWarInfo();
                m_BtnSignInSprite.color = Color.gray;
            }
            else
            {
                // The local player's member record. It can be null, in which case the toggle keeps
                // its previous value.
                GuildMemberInfo info = GameMgr.Guild.GetGuildMemberInfo(GameMgr.PcOwn.PcNo);
                if (info != null)
                {
                    // Checked means "not participating"; Callback_GuildWarParticipateClick sends
                    // the inverse of the current flag.
                    m_GuildWarToggle.value = !info._GuildWarParticipate;
                }
                
                // Input is re-enabled here because an earlier Init with the switch off may have
                // disabled it.
                m_BtnSignInBox.enabled = true;
                // Cached history is reused only when it was requested before and is non-empty. An
                // empty cached list is requested again on every show.
                if (GameMgr.Guild.m_bSendGuildWarHistory == true && 0 < GameMgr.Guild.m_GuildWarHistoryList.Count)
                {
                    RefreshGuildWarList();
                }
                else
                {
                    // Requests this guild's war history and waits. The page is redrawn by
                    // RefreshGuildWarList when the history is stored.
                    GameMgr.Network.SendGuildWarHistory((byte)ServerType.Zone, GameMgr.Guild.MyGuildInfoEx._GuildNo);
                    GameMgr.UI.OpenWaitIndicator();
                }
            }
        }
        // 클리어
        public override void Clear()
        {
            base.Clear();

            m_GridPool.ClearGrid();
        }

        // 진영전 리스트를 갱신시킴
        public void RefreshGuildWarList()
        {
            // Rebuilds the war rows from GameMgr.Guild.m_GuildWarHistoryList and recomputes the
            // summary labels. The win rate uses at most the first seven entries in the list.
            m_GridPool.ClearGrid();
            
            // 진영 전적이 있으면
            if( GameMgr.Guild.m_GuildWarHistoryList.Count > 0 )
            {   m_GuildWarLog.SetActive(true);
                m_NoticeLabel.gameObject.SetActive(false);
            }   // 진영 전적이 없으면
            else
            {   m_GuildWarLog.SetActive(false);
                m_NoticeLabel.gameObject.SetActive(true);
                m_NoticeLabel.text = UIMgr.GetString("&(UI_GUILD_GUILDWAR_DESC)");
            }
            // Win and loss tallies for the rate. Floats are used so the division below is not an
            // integer division.
            float winCount  = 0.0f;
            float loseCount = 0.0f;
            for (int i = 0; i < GameMgr.Guild.m_GuildWarHistoryList.Count; ++i)
            {
                // Each pooled frame decides win or loss in its own Init, so m_bWin is read only
                // after frame.Init.
                GuildWarFrame frame = m_GridPool.GetFrameInstance() as GuildWarFrame;
                frame.Init( GameMgr.Guild.m_GuildWarHistoryList[i] );
                m_GridPool.AddToGrid( frame );
                // Only list entries 0 to 6 count toward the rate. For example, 10 wars with 5 wins
                // among the first seven give a rate of 5/7.
                if (i < 7)
                {
                    if (frame.m_bWin)
                    {
                        winCount += 1.0f;
                    }
                    else
                    {
                        loseCount += 1.0f;
                    }
                }
            }
            // Puts the scroll bar back at the start after the list is rebuilt.
            m_ScrollBar.value = 0;
            m_GridPool.ScrollView.UpdatePosition();

            // Score, ranking and win count come straight from the guild manager, not from the rows
            // drawn here.
            m_ScoreLabel.text               = UIMgr.MakeCommaNum( GameMgr.Guild.GuildWarScore );
            m_RankLabel.text                = UIMgr.MakeCommaNum( GameMgr.Guild.GuildWarRanking );
            m_WinLabel.text                 = UIMgr.MakeCommaNum( GameMgr.Guild.GuildWarWin );

            // Counts participants in GameMgr.Guild.ShowingGuildMembers and shows them against
            // MyGuildInfoEx._MemberCnt, for example 12 of 20.
            int guildWarParticipateCnt      = 0;
            for( int i = 0; i < GameMgr.Guild.ShowingGuildMembers.Count; ++i )
            {
                if (GameMgr.Guild.ShowingGuildMembers[i]._GuildWarParticipate)
                {
                    ++guildWarParticipateCnt;
                }
            }
            m_CountLabel.text               = UIMgr.GetString( "MSGV_COMMON_NUMBER_SEPARATED", guildWarParticipateCnt, GameMgr.Guild.MyGuildInfoEx._MemberCnt );
            // The averages are fractions, so they are multiplied by 100 and passed to MakeCommaNum
            // with 2 as its second argument.
            m_PaticipateRateLabel.text      = UIMgr.MakeCommaNum(GameMgr.Guild.GuildWarParticipateRateAvg* 100f, 2);
            m_DestroyRateLabel.text         = UIMgr.MakeCommaNum(GameMgr.Guild.GuildWarDestroyRateAvg * 100f, 2);
            // Sum of the counted wars, at most 7.
            float sumCount                  = winCount + loseCount;
            float winRate                   = 0.0f;
            // With no history the sum is 0 and the rate stays 0, which avoids a division by zero.
            if (sumCount > 0.0f)
            {
                // With 5 wins and 2 losses this gives 0.714..., displayed as about 71.43 after the
                // multiplication by 100.
                winRate                     = winCount / (winCount + loseCount);
            }
            // Same formatting as the other two rates.
            m_WinRateLabel.text             = UIMgr.MakeCommaNum(winRate * 100f, 2); 
        }

        /// <summary>
        /// Placeholder figures for the switched-off state: zero in every numeric label and an empty
        /// member count.
        /// </summary>
        private void DefaultGuildWarInfo()
        {
            string defaultValue     = UIMgr.MakeCommaNum(0);
            m_ScoreLabel.text       = defaultValue;
            m_RankLabel.text        = defaultValue;
            m_WinLabel.text         = defaultValue;
            // The count label is normally "participants / members", so it is left empty instead of
            // showing a single zero.
            m_CountLabel.text       = string.Empty;
            m_PaticipateRateLabel.text  = defaultValue;
            m_DestroyRateLabel.text     = defaultValue;
            m_WinRateLabel.text         = defaultValue;
        }

        // 진영전 리스트에 표시되는 요소
        public class GuildWarFrame : GridFrameBase
        {
            private UILabel       m_AllyGuildName;      // Ally 길드 이름
            private UILabel       m_AllyStarNum;        // Ally 스타 점수
            private UILabel       m_AllyMemberCount;    // Ally 멤버 수
            private GuildEmblemFrame m_AllyGuildEmblem;    // Ally 길드 엠블럼

            private UILabel       m_EnemyGuildName;     // Enemy 길드 이름
            private UILabel       m_EnemyStarNum;       // Enemy 스타 점수
            private UILabel       m_EnemyMemberCount;   // Enemy 멤버 수
            private GuildEmblemFrame m_EnemyGuildEmblem;   // Enemy 길드 엠블럼

            private GameObject    m_WinBG;              // Win BG
            private GameObject    m_LoseBG;             // Lose BG
            private UILabel       m_LastTime;           // 마지막 진영전 시간
            /// <summary>
            /// Public so RefreshGuildWarList can tally wins from the frames it has just filled.
            /// </summary>
            public  bool          m_bWin;

            #region - constructor
            /// <summary>
            /// One row of the war list. It shows both guilds' names, stars, member counts and
            /// emblems from the player's side, a win or lose background, and the war time.
            /// </summary>
            public GuildWarFrame(GameObject root, Transform parent)
                : base( root, parent )
            {
                m_Data = m_tr.GetComponent<UI_Data>();

                m_WinBG                 = m_tr.Find("WinBG").gameObject;
                m_LoseBG                = m_tr.Find("LoseBG").gameObject;
                m_LastTime              = m_tr.Find("Time").GetComponent<UILabel>();

                UnityEngine.Transform trAlly = m_tr.Find("Ally");
                m_AllyGuildName         = trAlly.Find("Name").GetComponent<UILabel>();
                m_AllyStarNum           = trAlly.Find("StarNum").GetComponent<UILabel>();
                m_AllyMemberCount       = trAlly.Find("MemberCount").GetComponent<UILabel>();
                m_AllyGuildEmblem       = trAlly.Find("GuildEmblem").GetComponent<GuildEmblemFrame>();

                UnityEngine.Transform trEnemy = m_tr.Find("Enemy");
                m_EnemyGuildName        = trEnemy.Find("Name").GetComponent<UILabel>();
                m_EnemyStarNum          = trEnemy.Find("StarNum").GetComponent<UILabel>();
                m_EnemyMemberCount      = trEnemy.Find("MemberCount").GetComponent<UILabel>();
                m_EnemyGuildEmblem      = trEnemy.Find("GuildEmblem").GetComponent<GuildEmblemFrame>();
            }
            #endregion

            /// <summary>
            /// Orients a war record toward the player's guild and decides whether that side won.
            /// </summary>
            public void Init(GuildWarHistory info)
            {
                // War key for this row, the same ulong type that Callback_GuildWarInfo takes.
                m_Data.m_UInt64 = info._WarKey;
                // Reset first because the frame is pooled and may hold a previous result.
                m_bWin = false;
                // The record stores a left (L) and right (R) guild. When the player's guild is on
                // the left, L fills the ally side; otherwise R does.
                if (GameMgr.Guild.MyGuildInfoEx._GuildNo == info._LGuild._GuildNo)
                {
                    m_AllyGuildName.text    = info._LGuild._GuildNm;
                    m_AllyStarNum.text      = UIMgr.MakeCommaNum(info._LStar);
                    // Both sides show the single _MemberCnt value from the record.
                    m_AllyMemberCount.text  = UIMgr.MakeCommaNum(info._MemberCnt);
                    m_AllyGuildEmblem.SetGuildEmblem(info._LGuild._Emblem);

                    m_EnemyGuildName.text   = info._RGuild._GuildNm;
                    m_EnemyStarNum.text     = UIMgr.MakeCommaNum(info._RStar);
                    m_EnemyMemberCount.text = UIMgr.MakeCommaNum(info._MemberCnt);
                    m_EnemyGuildEmblem.SetGuildEmblem(info._RGuild._Emblem);

                    // Ally is the left guild here: a win is more stars, or equal stars and a higher
                    // average destroy rate.
                    m_bWin                  = (info._LStar > info._RStar || (info._LStar == info._RStar && info._LAvgDestroyRate > info._RAvgDestroyRate)) ? true : false;
                }
                else
                {
                    m_AllyGuildName.text    = info._RGuild._GuildNm;
                    m_AllyStarNum.text      = UIMgr.MakeCommaNum(info._RStar);
                    m_AllyMemberCount.text  = UIMgr.MakeCommaNum(info._MemberCnt);
                    m_AllyGuildEmblem.SetGuildEmblem( info._RGuild._Emblem );

                    m_EnemyGuildName.text   = info._LGuild._GuildNm;
                    m_EnemyStarNum.text     = UIMgr.MakeCommaNum(info._LStar);
                    m_EnemyMemberCount.text = UIMgr.MakeCommaNum(info._MemberCnt);
                    m_EnemyGuildEmblem.SetGuildEmblem( info._LGuild._Emblem );

                    // Mirror of the rule above with the ally on the right: more stars, or equal
                    // stars and a higher right average destroy rate. Example: stars 3 to 3, left
                    // rate 0.6 and right rate 0.8 counts as a win. Equal stars and equal rates
                    // count as a loss on either side.
                    m_bWin                  = (info._LStar < info._RStar || (info._LStar == info._RStar && info._LAvgDestroyRate < info._RAvgDestroyRate)) ? true : false;
                }

                // Exactly one of the two backgrounds is active.
                m_WinBG.SetActive(m_bWin);
                m_LoseBG.SetActive(!m_bWin);
                // The war's state time, a FILETIME value, is shown through the same "time ago"
                // text used for logouts.
                m_LastTime.text         = UIMgr.GetString("MSG_COMMON_TIMEEND", UIMgr.DisplayLogoutTime(TimeUtil.FileTimeToLong(info._StateTime)));
            }

            public override void Clear()
            {
            }
        }
    }
    #endregion
    #region - 전투 보관소 페이지
    /// <summary>
    /// Battle library page. It lists battles shared within the guild from
    /// GameMgr.Guild.GuildSharedBattles, requesting the list when there is none or when
    /// RefreshSharedList is set.
    /// </summary>
    public class BattleLibraryPage : PageBase
    {
        /// <summary>
        /// One shared battle: hero icon, rank badge, race frame, a message naming the player and
        /// battle type, and how long ago it started.
        /// </summary>
        private class BattleLibraryFrame : GridFrameBase
        {
            private UISprite                m_HeroIcon;
            private UISprite                m_LadderBadge;
            private UISprite                m_LadderBadgeStep;
            /// <summary>
            /// Indexed by race value minus one, set up the same way as the member row frames.
            /// </summary>
            private UnityEngine.GameObject[] m_RaceFrame = new UnityEngine.GameObject[3];
            private UILabel                 m_Message;
            private UILabel                 m_Time;

            /// <summary>
            /// Finds children once and hides the race frames.
            /// </summary>
            public BattleLibraryFrame( UnityEngine.GameObject root, UnityEngine.Transform parent )
                : base( root, parent )
            {
                m_HeroIcon          = m_tr.Find("HeroFrame/HeroIcon").GetComponent<UISprite>();
                m_LadderBadge       = m_tr.Find("LadderBadge").GetComponent<UISprite>();
                m_LadderBadgeStep   = m_tr.Find("LadderBadge/Step").GetComponent<UISprite>();

                for( int i = (int)RaceType.RACE_HUMAN; i <= (int)RaceType.RACE_DEVASTATOR; ++i )
                {   m_RaceFrame[i-1] = m_tr.Find( string.Format("HeroFrame/Frame{0}", ((RaceType)i).ToString()) ).gameObject;
                    m_RaceFrame[i-1].SetActive( false );
                }

                m_Message           = m_tr.Find("BattleMessage").GetComponent<UILabel>();
                m_Time              = m_tr.Find("BattleTime").GetComponent<UILabel>();
                m_Data              = m_tr.GetComponent<UI_Data>();
            }

            /// <summary>
            /// Fills a frame from one shared battle.
            /// </summary>
            public void Init( BattleHistoryInfo info )
            {
                // Hero Icon
                TableObjectData objectTable = GameMgr.TableObject.Get(info._HeroTid);
                GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, objectTable.Icon);

                //Class
                TableRankData rankTable = GameMgr.Table._TableRank.Get(info._Rank);
                // Badge names are built from the rank row. For example, Icon 3 and Step 2 give
                // "RankMedal_3" and "RankMedal_02". Without a row, both sprites are left
                // unchanged.
                if ( null != rankTable )
                {   UIMgr.SetMainUISprite( ref m_LadderBadge, string.Format( "RankMedal_{0}", rankTable.Icon ) );
                    UIMgr.SetMainUISprite( ref m_LadderBadgeStep, string.Format( "RankMedal_0{0}", rankTable.Step ) );
                }

                // Race
                m_RaceFrame[info._Race-1].SetActive( true );

                // Message
                m_Message.text = MakeBattleMsg(info._Lv, info._Nm, (BattleType)info._Type);

                // Data
                m_Data.m_Int64      = info._No;
                // PcNo and info key, the long and ulong that Callback_BattleLibrary_ClickView
                // takes.
                m_Data.m_UInt64     = info._InfoKey;
                // Elapsed time is the current UTC time minus the battle start, converted from
                // FILETIME.
                System.TimeSpan currTime = System.DateTime.UtcNow - TimeUtil.FileTimeToDateTimeUtc(info._StartTime);
                // Passes 2 and false to MakeTimeString, then wraps the result in the "ago" text.
                m_Time.text         = UIMgr.GetString( "MSG_COMMON_TIMEEND", UIMgr.MakeTimeString( currTime, 2, false ) );
            }

            /// <summary>
            /// Hides the race frames so a reused frame shows none.
            /// </summary>
            public override void Clear()
            {
                for( int i = 0; i < 3; ++i )
                {   UtilGameObject.SetActive( m_RaceFrame[i], false );
                }
            }

            /// <summary>
            /// Builds the row text from the player's level and name and the battle-type title.
            /// </summary>
            private string MakeBattleMsg( byte lv, string name, BattleType type )
            {
                // The type's number picks the title key; type 5 gives "&(UI_BATTLE_TITLE_TYPE5)".
                return UIMgr.GetString( "MSG_GUILD_SHAREDBATTLE", UIMgr.MakeLvName( lv, name ), UIMgr.GetString( string.Format( "&(UI_BATTLE_TITLE_TYPE{0})", (int)type ) ) );
            }
        }

        /// <summary>
        /// Pool of battle frames under the page's BG.
        /// </summary>
        private GridPool<BattleLibraryFrame>    m_GridPool;
        
        /// <summary>
        /// Shown only when the shared list is empty.
        /// </summary>
        private UnityEngine.GameObject          m_EmptyLabel;

        public BattleLibraryPage( UnityEngine.GameObject root )
            : base(root)
        {
            m_EmptyLabel = m_Tr.Find("BG/EmptyLabel").gameObject;

            // This pool is created with an empty scroll view path, unlike the other pages' pools.
            m_GridPool = GridPool<BattleLibraryFrame>.CreateInstance( m_Tr.Find("BG"), "BattlePool", "BattleFrame", "Scroll View/Grid", string.Empty );
        }

        /// <summary>
        /// Uses the cache unless it is missing or flagged stale. In that case it requests the list
        /// and waits for RefreshSharedBattleList.
        /// </summary>
        public override void Init( object parameter = null )
        {
            base.Init( parameter );

            // RefreshSharedList is a flag on the guild manager; when it is true the cached list is
            // ignored.
            if( GameMgr.Guild.GuildSharedBattles     == null
            ||  GameMgr.Guild.RefreshSharedList      == true )
            {
                GameMgr.UI.OpenWaitIndicator();
                // The reply is drawn through GuildUI.RefreshSharedBattleList, which forwards here.
                GameMgr.Network.SendGuildBattleShareList( (byte)ServerType.Zone );
            }
            else
            {
                // The cached list is drawn at once, with no wait indicator.
                RefreshSharedBattleList();
            }
        }

        public override void Clear()
        {
            base.Clear();
            m_GridPool.ClearGrid();
        }
        #region - callback

        /// <summary>
        /// Back always leads to the player's own guild: VisitGuildInfo is cleared and Visit is
        /// shown with false.
        /// </summary>
        public override bool Back()
        {
            // Clearing the field makes the Visit Init choose the guild from the false parameter
            // instead of reusing a searched guild.
            m_GuildUI.m_VisitPage.VisitGuildInfo = null;
            m_GuildUI.ShowPage( (int)Page.Visit, false );
            return true;
        }

        #endregion

        #region - public method

        /// <summary>
        /// Rebuilds the grid from a snapshot of the shared battles.
        /// </summary>
        public void RefreshSharedBattleList()
        {
            // Old frames go back first, so an empty list leaves an empty grid with only the label.
            m_GridPool.ClearGrid();

            // ToArray copies the list, so later changes to GuildSharedBattles don't affect this
            // pass.
            BattleHistoryInfo[] list = GameMgr.Guild.GuildSharedBattles.ToArray();

            // list is empty
            if( list.Length == 0 )
            {   UtilGameObject.SetActive( m_EmptyLabel, true );
                return;
            }

            // A non-empty list hides the empty-state label before the rows are added.
            UtilGameObject.SetActive( m_EmptyLabel, false );
            for( int i = 0; i < list.Length; ++i )
            {
                BattleLibraryFrame frame = m_GridPool.GetFrameInstance() as BattleLibraryFrame;
                frame.Init( list[i] );
                m_GridPool.AddToGrid( frame );
            }
        }

        #endregion
    }
    #endregion
    #region - 길드 버프 페이지
    /// <summary>
    /// Guild buff page with three slots. Each slot finds the buff table row for its type that
    /// matches the guild level, shows the buff's size, and either the remaining time of the active
    /// buff or a buy button. A one-second timer refreshes the remaining times.
    /// </summary>
    public class GuildBuffPage : PageBase
    {
        /// <summary>
        /// One buff slot: icon, name with percentage, remaining time or buy button, and a tooltip
        /// naming the guild level that unlocks the next tier.
        /// </summary>
        private class GuildBuffSlot
        {
            private GuildbuffType       m_Type;

            /// <summary>
            /// Current tier for the guild level. The next tier is looked up at TID + 1 and is null
            /// when there is no such row.
            /// </summary>
            private TableGuildBuffData  m_BuffTbl;
            private TableGuildBuffData  m_BuffTblNext;

            private UISprite            m_Icon;
            private UILabel             m_Name;
            private GameObject          m_RemainTimeRoot;
            private UILabel             m_RemainTime;
            private UI_Data             m_Data;

            private GameObject          m_Btn;
                                        
            /// <summary>
            /// Upgrade tooltip that fades in through m_Tween; ShowTooltip restarts it.
            /// </summary>
            private GameObject          m_Tooltip;
            private TweenAlpha          m_Tween;
            private UILabel             m_TooltipLabel;

            /// <summary>
            /// Finds the slot's children under the given Buff_n root.
            /// </summary>
            public GuildBuffSlot(UnityEngine.Transform root)
            {
                m_Icon              = root.Find("Icon").GetComponent<UISprite>();
                m_Name              = root.Find("Name").GetComponent<UILabel>();
                m_RemainTimeRoot    = root.Find("RemainTime").gameObject;
                m_RemainTime        = root.Find("RemainTime/Time").GetComponent<UILabel>();
                m_Data              = root.GetComponent<UI_Data>();
                m_Btn               = root.Find("Btn").gameObject;

                m_Tooltip           = root.Find("UpgradeLevelPanel").gameObject;
                m_Tween             = root.Find("UpgradeLevelPanel").GetComponent<TweenAlpha>();
                m_TooltipLabel      = root.Find("UpgradeLevelPanel/Label").GetComponent<UILabel>();
            }
            /// <summary>
            /// type is written to m_Data.m_Int32 before SetTable, because SetTable and
            /// RefreshBuffState read the slot's type back from there.
            /// </summary>
            public void Init(GuildbuffType type)
            {
                // Any tooltip left open from the previous show is hidden.
                m_Tooltip.SetActive(false);

                m_Data.m_Int32      = (int)type;
                // With no table row for the current guild level the slot stops here. Name and
                // remaining-time state keep their earlier values.
                if (SetTable() == false)
                {
                    return;
                }

                // The label key depends on the type. Other types leave the name unchanged.
                switch (type)
                {
                    case GuildbuffType.Resource:
                        // The table value is a fraction; 0.05 is shown as 5.
                        m_Name.text = UIMgr.GetString("MSG_GUILDBUFF_ADDRESOURCE", m_BuffTbl.Value * 100f);
                        break;
                    case GuildbuffType.Creature:
                        m_Name.text = UIMgr.GetString("MSG_GUILDBUFF_ADDCREATURE", m_BuffTbl.Value * 100f);
                        break;
                    case GuildbuffType.Structure:
                        m_Name.text = UIMgr.GetString("MSG_GUILDBUFF_ADDSTRUCTURE", m_BuffTbl.Value * 100f);
                        break;
                    default:
                        break;
                }

                // Shows remaining time or the buy button from the guild's current buff state.
                RefreshBuffState();
            }
            /// <summary>
            /// Walks every row of the buff table and takes the first one whose type matches this
            /// slot and whose GuildLvMin..GuildLvMax range contains the guild level. For example, a
            /// guild at level 7 matches a row covering 5..9, and the row at that TID + 1 becomes
            /// the next tier.
            /// </summary>
            private bool SetTable()
            {
                // Cleared first so a scan that finds nothing returns false.
                m_BuffTbl   = null;
                // Enumerates the table dictionary directly.
                Dictionary<uint, TableGuildBuffData>.Enumerator item = GameMgr.TableGuildBuff.GetEnumerator();
                while (item.MoveNext())
                {
                    // The slot's type is stored as an int and compared as a byte with the row's
                    // type.
                    if (item.Current.Value.Type != (byte)m_Data.m_Int32)
                    {
                        continue;
                    }

                    // Skips rows whose minimum level is above the guild's level.
                    if (item.Current.Value.GuildLvMin > GameMgr.Guild.MyGuildInfoEx._Lv)
                    {
                        continue;
                    }

                    // Skips rows whose maximum level is below it.
                    if (item.Current.Value.GuildLvMax < GameMgr.Guild.MyGuildInfoEx._Lv)
                    {
                        continue;
                    }

                    // The first row that passes all three filters wins and the scan stops.
                    m_BuffTbl       = item.Current.Value;
                    // The next tier is the row with the following TID.
                    m_BuffTblNext   = GameMgr.TableGuildBuff.Get( m_BuffTbl.TID + 1 );
                    break;
                }

                // True means a row was found and the name can be set.
                return m_BuffTbl != null;
            }
            /// <summary>
            /// Called from Init and every second from Invoke_Update through RefreshRemainTime.
            /// </summary>
            public void RefreshBuffState()
            {
                // The guild has one active buff, GameMgr.Guild.TblBuff. Only the slot of that type
                // shows a timer; every other slot shows its buy button.
                if (GameMgr.Guild.IsHavingBuff && GameMgr.Guild.TblBuff.Type == (byte)m_Data.m_Int32)
                {
                    // Remaining time is the buff end minus the current UTC time, formatted with 2,
                    // false, false.
                    m_RemainTime.text = UIMgr.MakeTimeString(GameMgr.Guild.BuffEndTime - DateTime.UtcNow, 2, false, false);
                    UtilGameObject.SetActive(m_RemainTimeRoot, true);
                    UtilGameObject.SetActive(m_Btn, false);
                }
                else
                {
                    // No active buff of this type: hide the timer and offer the buy button.
                    UtilGameObject.SetActive(m_RemainTimeRoot, false);
                    UtilGameObject.SetActive(m_Btn, true);
                }
            }
            /// <summary>
            /// Shows the level at which the next tier unlocks.
            /// </summary>
            public void ShowTooltip()
            {
                // No next tier means nothing to announce, so the tooltip stays hidden.
                if (m_BuffTblNext == null)
                {
                    return;
                }

                // The tooltip quotes the next tier's GuildLvMin.
                m_TooltipLabel.text = UIMgr.GetString("MSG_GUILDBUFF_POPUP", m_BuffTblNext.GuildLvMin);
                UtilGameObject.SetActive(m_Tooltip, true);
                // Same restart pattern as the guild level panel: activate, play, then reset so
                // each open replays the fade.
                m_Tween.PlayForward();
                m_Tween.ResetToBeginning();
            }
            /// <summary>
            /// Hides this slot's tooltip.
            /// </summary>
            public void HideTooltip()
            {
                UtilGameObject.SetActive(m_Tooltip, false);
            }
        }

        public int  ActivatedBuff { get; private set; }

        /// <summary>
        /// Slot i shows buff type i (Init casts the index). The children are named from 1, Buff_1
        /// to Buff_3.
        /// </summary>
        private GuildBuffSlot[] m_BuffSlot = new GuildBuffSlot[3];

        /// <summary>
        /// Builds the three slots from BG/Buff_1 to BG/Buff_3 under the page root.
        /// </summary>
        public GuildBuffPage(GameObject root)
            : base( root )
        {
            // The constructor uses root.transform directly, which is the same transform as m_Tr.
            for( int i = 0; i < m_BuffSlot.Length; ++i )
            {   m_BuffSlot[i] = new GuildBuffSlot( root.transform.Find(string.Format("BG/Buff_{0}", i+1)) );
            }
        }
        /// <summary>
        /// Every show re-reads the buff tables against the current guild level.
        /// </summary>
        public override void Init(object parameter = null)
        {
            base.Init( parameter );

            // Position i is passed as the slot's buff type.
            for( int i = 0; i < m_BuffSlot.Length; ++i )
            {
                // Each slot's Init also refreshes its timer or buy button.
                m_BuffSlot[i].Init((GuildbuffType)i);
            }
        }

        #region Callback
        /// <summary>
        /// Only defers to the base Show, which also runs Init.
        /// </summary>
        public override void Show(object parameter = null)
        {
            base.Show(parameter);
        }
        /// <summary>
        /// Per-second refresh from GuildUI.Invoke_Update. It does nothing while the page is hidden,
        /// so the timer costs nothing on other pages.
        /// </summary>
        public void RefreshRemainTime()
        {
            // The page is skipped unless it is visible.
            if( IsShow() == false )
            {
                return;
            }

            // Every slot re-checks the active buff, so a buff that expired switches back to its
            // buy button.
            for (int i = 0; i < m_BuffSlot.Length; ++i)
            {
                m_BuffSlot[i].RefreshBuffState();
            }
        }       
        /// <summary>
        /// Back always returns to the Visit page with no parameter, which shows the player's own
        /// guild.
        /// </summary>
        public override bool Back()
        {
            // The null parameter makes the Visit Init load GameMgr.Guild.MyGuildInfoEx.
            m_GuildUI.ShowPage((int)GuildUI.Page.Visit);
            return true;
        }
        /// <summary>
        /// Sends the buy request for the buff type. GuildUI decides before this whether to confirm
        /// replacing an active buff.
        /// </summary>
        public void UseBuff(GuildbuffType type)
        {
            // The type is sent as a byte.
            GameMgr.Network.SendStructureGuildBuffBuy((byte)ServerType.Zone, (byte)type);
        }

        /// <summary>
        /// type indexes the slot array, so it must be 0, 1 or 2.
        /// </summary>
        public void ShowTooltip(int type)
        {
            // Hides every tooltip first so at most one is open.
            HideTooltip();
            // The slot shows its tooltip only when it has a next tier.
            m_BuffSlot[type].ShowTooltip();
        }
        /// <summary>
        /// Hides the tooltips of all three slots.
        /// </summary>
        public void HideTooltip()
        {
            for (int i = 0; i < m_BuffSlot.Length; ++i)
            {
                m_BuffSlot[i].HideTooltip();
            }
        }

        #endregion
    }
    #endregion
    #region - 길드 검색 조건
    /// <summary>
    /// Guild search filters kept by SearchPage and edited through SearchOptionWnd, which writes
    /// them back only on save.
    /// </summary>
    public class SearchOption
    {
        /// <summary>
        /// Bounds for the member-count and level filters. SearchOptionWnd clamps its edits to these
        /// ranges: 1..50 members and 1..99 levels.
        /// </summary>
        public const byte DefMinMember  = 1;
        public const byte DefMaxMember  = 50;
        public const byte DefMinLevel   = 1;
        public const byte DefMaxLevel   = 99;

        /// <summary>
        /// Setters are internal so the search option window can write saved values.
        /// </summary>
        public GuildJoinType JoinTypeData { get; internal set; }
        /// <summary>
        /// An index into GlobalValue.s_LadderPoints, not a point value; SendSearchPacket looks up
        /// the points.
        /// </summary>
        public int LadderLimitData { get; internal set; }
        public byte MinMemberData { get; internal set; }
        public byte MaxMemberData { get; internal set; }
        public byte MinLevelData { get; internal set; }
        public byte MaxLevelData { get; internal set; }

        /// <summary>
        /// Resets every filter to its widest value. SearchPage.Init calls it on each show, so saved
        /// filters last only until the search page is shown again.
        /// </summary>
        public void Init()
        {
            JoinTypeData    = GuildJoinType.Any;
            LadderLimitData = 0;
            MinMemberData   = DefMinMember;
            MaxMemberData   = DefMaxMember;
            MinLevelData    = DefMinLevel;
            MaxLevelData    = DefMaxLevel;
        }
    }
    #endregion
    #region - 길드 검색 페이지
    /// <summary>
    /// Guild search page. It shows the recommended guilds on every show, sends searches with the
    /// filters in m_SearchOption, and lists results from GameMgr.Guild.SearchedGuilds. It also owns
    /// the hold-to-repeat state that GuildUI drives for the search option buttons.
    /// </summary>
    public class SearchPage : PageBase
    {
        #region - 검색 조건 창 버튼
        /// <summary>
        /// Indexes the four press arrays below and selects the matching enable check in
        /// GuildUI.IsEnableBtn.
        /// </summary>
        public enum SearchOptionIdx
        {
            LadderLimitPrev,
            LadderLimitNext,
            MinMemberPrev,
            MinMemberNext,
            MaxMemberPrev,
            MaxMemberNext,
            MinLevelPrev,
            MinLevelNext,
            MaxLevelPrev,
            MaxLevelNext,

            Max,
        }
        #endregion
        /// <summary>
        /// The step a held button runs, usually a Prev or Next method of SearchOptionWnd.
        /// </summary>
        public delegate void OnPressDelegate();

        #region - 검색 결과 창 프레임
        /// <summary>
        /// One search result: emblem, level and name, join type, member count and points.
        /// </summary>
        public class ResultFrame : GridFrameBase
        {
            GuildEmblemFrame m_GuildEmblem;
            UILabel m_GuildName;
            UILabel m_JoinType;
            UILabel m_MemberCount;
            UILabel m_GuildPoint;

            #region - constructor
            public ResultFrame(GameObject root, Transform parent)
                : base(root, parent)
            {
                m_GuildEmblem = m_tr.Find("GuildEmblem").GetComponent<GuildEmblemFrame>();
                m_GuildName = m_tr.Find("GuildName").GetComponent<UILabel>();
                m_JoinType = m_tr.Find("JoinType").GetComponent<UILabel>();
                m_MemberCount = m_tr.Find("MemberCount").GetComponent<UILabel>();
                m_GuildPoint = m_tr.Find("LadderPoint").GetComponent<UILabel>();
                m_Data = m_tr.GetComponent<UI_Data>();
            }
            #endregion

            /// <summary>
            /// Fills a result row. The guild number goes into UI_Data.m_UInt32, the value
            /// Callback_Search_ClickVisitGuild takes.
            /// </summary>
            public void Init(GuildInfoEx info)
            {
                m_GuildEmblem.SetGuildEmblem(info._Emblem);
                m_GuildName.text = UIMgr.MakeLvName(info._Lv, info._GuildNm);
                // Auto guilds show the automatic label; any other join type shows manual.
                m_JoinType.text = UIMgr.GetString( ( info._JoinType == (byte)GuildJoinType.Auto ) ? "MSG_GUILD_JOIN_AUTO" : "MSG_GUILD_JOIN_MANUAL" );
                // Current and maximum members go into one formatted string.
                m_MemberCount.text = UIMgr.GetString("MSG_GUILD_MEMBERCOUNT", info._MemberCnt, info._MemberMaxCnt);
                m_GuildPoint.text = UIMgr.MakeCommaNum(info._Point);
                // Looked up against SearchedGuilds when the row is visited.
                m_Data.m_UInt32 = info._GuildNo;
            }
        }
        #endregion

        /// <summary>
        /// True after Init asked for recommendations and false after a real search. It picks which
        /// "no results" message RefreshSearchGuildResult shows.
        /// </summary>
        private bool    m_Recommand     = false;

        /// <summary>
        /// The search box. Its limit is set to 12 characters to match the cut in SendSearchPacket.
        /// </summary>
        private UIInput m_Input         = null;
        private UILabel m_InputLabel    = null;
        /// <summary>
        /// The last word sent. Init clears it.
        /// </summary>
        private string  m_strLastWord   = null;

        /// <summary>
        /// Shown when the result list is empty.
        /// </summary>
        private UILabel         m_NoticeLabel       = null;
        private GridPool<ResultFrame> m_GridPool    = null;

        // 검색 조건 창
        public float[]              m_Timers          = new float[(int)SearchOptionIdx.Max]; // 힌번 누를때 마다 일정 시간 대기
        /// <summary>
        /// These four arrays hold the hold-to-repeat state for each SearchOptionIdx: how long the
        /// button has been held, whether it is held, whether it is repeating, and which step to
        /// run. GuildUI.OnPresseSearchOption and OnReleaseSearchOption write them, and
        /// DoPressSearchOption reads them each frame.
        /// </summary>
        public bool[]               m_Pressed         = new bool[(int)SearchOptionIdx.Max];  // 지금 누르고 있는가?
        public bool[]               m_Repeats         = new bool[(int)SearchOptionIdx.Max];  // 누르고 있어서 연속 동작을 하는가?
        /// <summary>
        /// Set on every press, so the same button can be bound to a different step.
        /// </summary>
        public OnPressDelegate[]    m_onPress         = new OnPressDelegate[(int)SearchOptionIdx.Max]; // 누를때 마다 어떤 콜백 호출할건가

        /// <summary>
        /// Filters used by the next search. SearchOptionWnd reads and writes them through its
        /// pass-through properties.
        /// </summary>
        public SearchOption         m_SearchOption = new SearchOption();

        
        // 초기화
        public SearchPage(GameObject root)
            : base( root )
        {
            // The page's widgets are found once, with the input label found separately from the
            // input.
            m_Input         = m_Tr.Find( "SearchBG/SearchInput" ).GetComponent<UIInput>();
            m_InputLabel    = m_Tr.Find( "SearchBG/SearchInput/Label" ).GetComponent<UILabel>();
            // Keeps typed names within 12 characters, the same length SendSearchPacket cuts to.
            m_Input.characterLimit  = 12;
            m_NoticeLabel   = m_Tr.Find("ResultBG/NoResult").GetComponent<UILabel>();
            // Pool of result rows under ResultBG.
            m_GridPool      = GridPool<ResultFrame>.CreateInstance( m_Tr.Find("ResultBG"), "ResultFramePool", "ResultFrame", "Scroll View/Grid", "Scroll View" );
        }
        // 초기화
        public override void Init(object parameter = null)
        {
            // Runs on every show of the search page.
            base.Init( parameter );

            // One chained assignment empties the input value, its label and the last word.
            m_InputLabel.text   = m_strLastWord = m_Input.value = string.Empty;
            // The placeholder text is also what SendSearchPacket treats as an empty search.
            m_Input.defaultText = UIMgr.GetString( "MSG_GUILD_SEARCH_DEFAULT" );
            // Filters reset to their widest range on every show.
            m_SearchOption.Init();
            
            // Marks the coming result list as recommendations so an empty list shows the "no
            // guild" text.
            m_Recommand = true;
            // Only the request is sent here. GuildUI.RefreshSearchGuildResult redraws the page
            // once the results are stored, and only while the page is visible.
            GameMgr.Network.SendGuildRecommend((byte)ServerType.Zone);
        }
        // 클리어
        public override void Clear()
        {
            // Returns the result rows to the pool when the page hides.
            base.Clear();

            m_GridPool.ClearGrid();
        }
        // 서버에 길드 검색 패킷 보냄
        public void SendSearchPacket( string searchWord )
        {   // 길드명 입력창에 입력된 문구가 디폴트이면 길드명 없는 것으로 서버에 보냄
            // Text equal to the placeholder counts as no name, so the server gets an empty search
            // word.
            if( searchWord.Equals( m_Input.defaultText ) )
            {   searchWord = string.Empty;
            }
            // 12자 넘어가면 짜름
            else if( searchWord.Length > 12 )
            {   searchWord = searchWord.Substring(0, 12);
            }

            // Remembers the word after the placeholder check and the cut.
            m_strLastWord = searchWord;

            // The next result list is a real search, so an empty one shows the "no list" text.
            m_Recommand = false;
            // The ladder filter is sent as the point value at the saved index, and the other
            // filters as their byte values.
            GameMgr.Network.SendGuildSearch((byte)ServerType.Zone, searchWord, (byte)m_SearchOption.JoinTypeData,GlobalValue.s_LadderPoints[m_SearchOption.LadderLimitData], m_SearchOption.MinMemberData, m_SearchOption.MaxMemberData, m_SearchOption.MinLevelData, m_SearchOption.MaxLevelData);
            // Opened after the request goes out.
            GameMgr.UI.OpenWaitIndicator();
        }

        // 검색 리스트 갱신
        public void RefreshSearchGuildResult()
        {
            // Clears the old rows before checking the new count, so an empty result shows only the
            // notice.
            m_GridPool.ClearGrid();
            // Empty results show a notice whose text depends on whether they were recommendations
            // or a search.
            if (GameMgr.Guild.SearchedGuilds.Count == 0)
            {   UtilGameObject.SetActive(m_NoticeLabel.gameObject, true);
                // Recommendations use the "no guild" text and searches the "no list" text.
                m_NoticeLabel.text = UIMgr.GetString( m_Recommand ? "&(UI_GUILD_NONEGUILD_DESC)" : "&(UI_GUILD_NONELIST_DESC)" );
            }
            else
            {   UtilGameObject.SetActive(m_NoticeLabel.gameObject, false);
                // One row per searched guild, in list order.
                for( int i = 0; i < GameMgr.Guild.SearchedGuilds.Count; ++i )
                {
                    ResultFrame frame = m_GridPool.GetFrameInstance() as ResultFrame;
                    frame.Init( GameMgr.Guild.SearchedGuilds[i] );
                    m_GridPool.AddToGrid( frame );
                }

                // Refreshes the grid after the rows are added.
                m_GridPool.RefreshGrid();
            }
        }
    }
    #endregion
    #region - 길드 생성 페이지
    /// <summary>
    /// Guild creation page. It collects a name, description, emblem, join type and ladder limit,
    /// shows the gold cost, and sends the create request when GuildUI has checked the name and the
    /// money.
    /// </summary>
    public class CreatePage : PageBase
    {
        /// <summary>
        /// True means automatic approval. SendGuildCreatePacket turns it into GuildJoinType.Auto or
        /// Manual.
        /// </summary>
        private bool            m_JoinTypeData;
        /// <summary>
        /// Index into GlobalValue.s_LadderPoints. The Prev and Next buttons wrap around the table.
        /// </summary>
        private int             m_LadderLimitData   = 0;
        /// <summary>
        /// The page owns this emblem. SetGuildEmblem copies into it, so edits in the emblem window
        /// reach it only on save.
        /// </summary>
        private GuildEmblem     m_GuildEmblemData   = new GuildEmblem();
        private UIInput         m_GuildNameInput;
        private UILabel         m_GuildName;
        private UILabel         m_GuildDesc;
        private UILabel         m_GuildDescCount;
        private GuildEmblemFrame   m_GuildEmblem;
        private UILabel         m_JoinType;
        private UILabel         m_LadderLimit;
        private UIButton        m_CreateBtn;
        private UILabel         m_CreateCost;
        private UISprite        m_GoldIcon;
        /// <summary>
        /// Passed to the emblem window as its starting emblem.
        /// </summary>
        public GuildEmblem GuildEmblem
        {
            get { return m_GuildEmblemData; }
        }
        /// <summary>
        /// Reads the name straight from the input label; Callback_Create_ClickCreateGuild checks
        /// it.
        /// </summary>
        public string m_InputGuildName
        {
            get
            {
                return m_GuildName.text;

            }
        }
        
        /// <summary>
        /// Finds widgets and sets the cost display once.
        /// </summary>
        public CreatePage( GameObject _root )
            : base( _root )
        {   
            m_GuildNameInput        = m_Tr.Find( "BG/Container/GuildNameInput" ).GetComponent<UIInput>();
            m_GuildName             = m_Tr.Find( "BG/Container/GuildNameInput/Label" ).GetComponent<UILabel>();
            m_GuildDesc             = m_Tr.Find( "BG/Container/GuildDecsInput/Label" ).GetComponent<UILabel>();
            m_GuildDescCount        = m_Tr.Find( "BG/Container/GuildDecsInput/LabelCharCnt" ).GetComponent<UILabel>();
            m_GuildEmblem           = m_Tr.Find("BG/Container/GuildEmblem").GetComponent<GuildEmblemFrame>();
            m_JoinType              = m_Tr.Find("BG/Container/JoinTypeBG/Label").GetComponent<UILabel>();
            m_LadderLimit           = m_Tr.Find("BG/Container/LadderLimitBG/Label").GetComponent<UILabel>();
            m_CreateBtn             = m_Tr.Find("BG/Container/BtnCreate").GetComponent<UIButton>();
            m_CreateCost            = m_Tr.Find("BG/Container/BtnCreate/Cost").GetComponent<UILabel>();
            m_GoldIcon              = m_Tr.Find("BG/Container/BtnCreate/Cost/Icon").GetComponent<UISprite>();
            // The cost icon is the gold resource icon.
            GameMgr.Icon.SetIcon(m_GoldIcon, IconResourceKind.Gold, 0);
            // The create cost comes from a contents option.
            ulong createCost        = (ulong)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildKind.CreateCost);
            m_CreateCost.text       = UIMgr.MakeCommaNum( createCost);
            // The color is decided here, once, from the player's money when the page is built:
            // white if enough, red otherwise. Init does not recompute it.
            m_CreateCost.color      = GameMgr.Money.IsHavingEnoughMoney(createCost) == MoneyMgr.FailedReasonFlag.None ? Color.white : Color.red;

            // Guild names are limited to 12 characters.
            m_GuildNameInput.characterLimit = 12;
        }

        /// <summary>
        /// Every show resets the form to an empty name, empty description, cleared emblem,
        /// automatic joining and the first ladder limit.
        /// </summary>
        public override void Init(object parameter = null)
        {
            base.Init( parameter );
            // Chained assignment clears the input value, the name label and the description label.
            m_GuildNameInput.value = m_GuildName.text = m_GuildDesc.text = string.Empty;
            // With an empty description the counter shows 0 of 99.
            RefreshDescCount();
            // The emblem is cleared, then passed back through SetGuildEmblem so the preview shows
            // the cleared emblem.
            m_GuildEmblemData.Clear();
            // SetGuildEmblem copies the emblem onto itself here, and that call is what refreshes
            // the preview.
            SetGuildEmblem( m_GuildEmblemData );
            // Default join type is automatic.
            SetJoinType( true );
            // Index 0, the first entry of the ladder table.
            SetLadderLimit( 0 );
            // Disabled until Callback_CheckGuildNameLength sees at least one character.
            m_CreateBtn.isEnabled   = false;
        }

        /// <summary>
        /// Defers to the base Clear only.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
        }
        /// <summary>
        /// Called when the description changes.
        /// </summary>
        public void RefreshDescCount()
        {
            // Shows the description length against 99, for example 42 of 99.
            m_GuildDescCount.text = UIMgr.MakeFraction( m_GuildDesc.text.Length, 99 );
        }
        /// <summary>
        /// Copies into the page's own emblem and redraws the preview. Callback_ClickSaveEmblem
        /// calls it with the edit window's emblem.
        /// </summary>
        public void SetGuildEmblem( GuildEmblem emblem )
        {
            // CopyMember fills the page's own instance, so the caller's emblem object is not kept.
            m_GuildEmblemData.CopyMember( emblem );
            m_GuildEmblem.SetGuildEmblem( m_GuildEmblemData );
        }
        /// <summary>
        /// Only two join types exist, so both Prev and Next buttons call this toggle.
        /// </summary>
        public void SwapJoinType()
        {
            // Flips the stored flag and updates the label.
            SetJoinType(!m_JoinTypeData);
        }
        /// <summary>
        /// The label key follows the flag: automatic or manual.
        /// </summary>
        private void SetJoinType( bool autoJoin )
        {
            m_JoinTypeData = autoJoin;
            m_JoinType.text = UIMgr.GetString( m_JoinTypeData ? "&(UI_GUILD_SEARCH_AUTO)" : "&(UI_GUILD_SEARCH_MANUAL)" );
        }
        /// <summary>
        /// Steps back through the ladder table.
        /// </summary>
        public void PrevLadderLimit()
        {
            // Wraps from the first entry to the last. With five entries, index 0 goes to 4.
            SetLadderLimit( ( m_LadderLimitData == 0 ) ? GlobalValue.s_LadderPoints.Length-1 : m_LadderLimitData-1 );
        }
        /// <summary>
        /// Steps forward through the ladder table.
        /// </summary>
        public void NextLadderLimit()
        {
            // Wraps from the last entry back to 0.
            SetLadderLimit( ( m_LadderLimitData == GlobalValue.s_LadderPoints.Length-1 ) ? 0 : m_LadderLimitData+1 );
        }
        /// <summary>
        /// Stores the index and shows its point value.
        /// </summary>
        private void SetLadderLimit( int ladderLimitIdx )
        {
            m_LadderLimitData = ladderLimitIdx;
            // The label shows the points at the index, not the index itself.
            m_LadderLimit.text = UIMgr.MakeCommaNum( GlobalValue.s_LadderPoints[ m_LadderLimitData ] );
        }
        /// <summary>
        /// Sends the create request with the form's current values.
        /// </summary>
        public void SendGuildCreatePacket()
        {
            // The indicator opens before the request is sent.
            GameMgr.UI.OpenWaitIndicator();
            // Join type goes out as Auto or Manual, and the ladder limit as the point value at the
            // chosen index.
            GameMgr.Network.SendGuildCreate((byte)ServerType.Zone, m_GuildName.text, m_GuildDesc.text, m_GuildEmblemData, (m_JoinTypeData) ? (byte)GuildJoinType.Auto : (byte)GuildJoinType.Manual, GlobalValue.s_LadderPoints[m_LadderLimitData]);
        }
    }
    #endregion
    #region - 길드 관리 페이지
    /// <summary>
    /// Guild management page for masters and elders. It loads the player's own guild description,
    /// emblem, join type and ladder limit for editing, sends the changes, and requests the join
    /// queue on each show.
    /// </summary>
    public class ManagePage : PageBase
    {
        #region - variable
        // 길드 수정을 위해 내가 고른 요소들
        private bool            m_AutoJoinData;
        /// <summary>
        /// Index into GlobalValue.s_LadderPoints. Init finds it from the guild's stored trophy
        /// requirement.
        /// </summary>
        private int             m_LadderLimitData   = 0;
        /// <summary>
        /// Editable copy of the guild emblem, filled through SetGuildEmblem.
        /// </summary>
        private GuildEmblem     m_GuildEmblemData   = new GuildEmblem();

        private UILabel         m_GuildName;
        private UILabel         m_GuildDesc;
        private UILabel         m_GuildDescCount;
        private GuildEmblemFrame   m_GuildEmblem;
        private UILabel         m_JoinType;
        private UILabel         m_LadderLimit;
        /// <summary>
        /// Passed to the emblem window as the starting emblem.
        /// </summary>
        public GuildEmblem GuildEmblem
        {
            get { return m_GuildEmblemData; }
        }
        #endregion
        #region - 리스트에 표시되는 요소
        /// <summary>
        /// One row for a member in a list: hero icon, rank badge, race frame, level, name and
        /// trophies.
        /// </summary>
        private class JoinMemberFrame : GridFrameBase
        {
            private UISprite            m_HeroIcon;
            private UISprite            m_LadderBadge;
            private UISprite            m_LadderBadgeStep;
            private UnityEngine.GameObject[] m_RaceFrame = new UnityEngine.GameObject[3];
            private UILabel             m_UserLv;
            private UILabel             m_UserName;
            private UILabel             m_UserTrophy;

            /// <summary>
            /// Finds children and hides race frames, the same layout pattern as the other member
            /// rows.
            /// </summary>
            public JoinMemberFrame( UnityEngine.GameObject root, UnityEngine.Transform parent )
                : base( root, parent )
            {
                m_Data = m_tr.GetComponent<UI_Data>();

                m_HeroIcon          = m_tr.Find("HeroFrame/HeroIcon").GetComponent<UISprite>();
                m_LadderBadge       = m_tr.Find("LadderBadge").GetComponent<UISprite>();
                m_LadderBadgeStep   = m_tr.Find("LadderBadge/Step").GetComponent<UISprite>();

                for( int i = (int)RaceType.RACE_HUMAN; i <= (int)RaceType.RACE_DEVASTATOR; ++i )
                {   m_RaceFrame[i-1] = m_tr.Find( string.Format("HeroFrame/Frame{0}", ((RaceType)i).ToString()) ).gameObject;
                    m_RaceFrame[i-1].SetActive( false );
                }

                m_UserLv            = m_tr.Find("Lv").GetComponent<UILabel>();
                m_UserName          = m_tr.Find("Name").GetComponent<UILabel>();
                m_UserTrophy        = m_tr.Find("Ladder").GetComponent<UILabel>();
            }

            /// <summary>
            /// Fills the row from one member record.
            /// </summary>
            public void Init(GuildMemberInfo info)
            {
                // The hero table row provides the icon.
                TableObjectData objectTable = GameMgr.TableObject.Get(info._MainHeroTid);
                GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, objectTable.Icon);

                //Class
                TableRankData rankTable = GameMgr.Table._TableRank.Get(info._Rank);
                // Badge sprites follow the same "RankMedal_" naming as the battle library rows,
                // and are left unchanged when no rank row exists.
                if ( null != rankTable )
                {   UIMgr.SetMainUISprite( ref m_LadderBadge, string.Format( "RankMedal_{0}", rankTable.Icon ) );
                    UIMgr.SetMainUISprite( ref m_LadderBadgeStep, string.Format( "RankMedal_0{0}", rankTable.Step ) );
                }

                // Race
                m_RaceFrame[info._Race-1].SetActive( true );

                // The level goes through its own text key rather than MakeLvName.
                m_UserLv.text       = UIMgr.GetString( "MSGV_COMMON_LV", info._Lv );
                m_UserName.text     = info._Name;
                m_UserTrophy.text   = UIMgr.MakeCommaNum(info._Trophy);
                // The member's PcNo, the long that Callback_Manage_ClickAcceptMember and
                // RefuseMember take.
                m_Data.m_Int64      = info._PcNo;
            }

            /// <summary>
            /// Hides all race frames for reuse.
            /// </summary>
            public override void Clear()
            {
                for( int i = 0; i < 3; ++i )
                {   UtilGameObject.SetActive( m_RaceFrame[i], false );
                }
            }
        }
        #endregion

        #region - constructor
        /// <summary>
        /// Finds the edit widgets and hides the two optional panels when present.
        /// </summary>
        public ManagePage( GameObject _root )
            : base( _root )
        {
            m_GuildName             = m_Tr.Find("GuildEditBG/GuildNameLabel" ).GetComponent<UILabel>();
            m_GuildDesc             = m_Tr.Find("GuildEditBG/GuildDecsInput/Label").GetComponent<UILabel>();
            m_GuildDescCount        = m_Tr.Find("GuildEditBG/GuildDecsInput/LabelCharCnt").GetComponent<UILabel>();
            // The description input is limited here to 99 characters, matching the counter's
            // maximum.
            UIInput desc            = m_Tr.Find("GuildEditBG/GuildDecsInput").GetComponent<UIInput>();
            // Same limit as in RefreshDescCount.
            desc.characterLimit     = 99;
            
            m_GuildEmblem           = m_Tr.Find("GuildEditBG/Emblem/GuildEmblem").GetComponent<GuildEmblemFrame>();
            m_JoinType              = m_Tr.Find("GuildEditBG/JoinTypeBG/Label").GetComponent<UILabel>();
            m_LadderLimit           = m_Tr.Find("GuildEditBG/LadderLimitBG/Label").GetComponent<UILabel>();
            // Each optional panel is looked up and hidden only if it exists.
            Transform temp          = m_Tr.Find("ReqListBG");
            if( null != temp )      {   temp.gameObject.SetActive( false ); }
            temp                    = m_Tr.Find("GuildRewardBG");
            if( null != temp )      {   temp.gameObject.SetActive( false ); }
        }
        #endregion

        #region - override
        // 초기화
        public override void Init(object parameter = null)
        {
            // Every show reloads the fields from MyGuildInfoEx, discarding edits that were not
            // sent.
            base.Init( parameter );

            // The name is shown but not editable here; renaming goes through
            // Callback_Manage_ClickBtnChangeGuildName.
            m_GuildName.text        = GameMgr.Guild.MyGuildInfoEx._GuildNm;
            m_GuildDesc.text        = GameMgr.Guild.MyGuildInfoEx._Intro;
            // The counter is updated after the description is loaded.
            RefreshDescCount();
            // The stored emblem is copied into the page's own emblem.
            SetGuildEmblem(GameMgr.Guild.MyGuildInfoEx._Emblem);
            // Auto join maps to true; any other stored type maps to false.
            SetJoinType(GameMgr.Guild.MyGuildInfoEx._JoinType == (byte)GuildJoinType.Auto);
            // The stored requirement is a point value, so it is mapped back to a table index. If
            // the table held 0, 500 and 1000, a stored 1000 gives index 2. A value not in the
            // table gives 0.
            SetLadderLimit(FindLadderLimitIndex(GameMgr.Guild.MyGuildInfoEx._NeedPcTrophy));

            // Opened before the join queue request.
            GameMgr.UI.OpenWaitIndicator();
            // Requests pending join requests for the guild.
            GameMgr.Network.SendGuildJoinQList((byte)ServerType.Zone);
        }
        // 클리어
        public override void Clear()
        {
            // Defers to the base Clear only.
            base.Clear();
        }
        // 뒤로가기 버튼 처리
        public override bool Back()
        {
            // Back returns to the player's own guild on the Visit page.
            m_GuildUI.m_VisitPage.VisitGuildInfo = null;
            // False with a cleared VisitGuildInfo loads MyGuildInfoEx.
            m_GuildUI.ShowPage( (int)GuildUI.Page.Visit, false );
            return true;
        }
        #endregion

        // 길드 정보 수정 부분 ==================================================================
        // 길드 설명 카운트 표시
        public void RefreshDescCount()
        {
            // Description length against 99.
            m_GuildDescCount.text = UIMgr.MakeFraction(m_GuildDesc.text.Length, 99);
        }
        // 길드 엠블렘 설정
        public void SetGuildEmblem( GuildEmblem emblem )
        {
            // Copies the given emblem into this page's instance, then redraws.
            m_GuildEmblemData.CopyMember( emblem );
            m_GuildEmblem.SetGuildEmblem( m_GuildEmblemData );
        }
        // 가입 가능 여부 끼적이기 =============================================================
        // 가입 가능 여부 스위칭
        public void SwapJoinType()
        {
            // Both join-type buttons call this toggle.
            SetJoinType( !m_AutoJoinData );
        }
        // 가입 가능 여부 설정
        private void SetJoinType( bool autoJoin )
        {
            // Stores the flag and shows the automatic or manual label.
            m_AutoJoinData = autoJoin;
            m_JoinType.text = UIMgr.GetString( m_AutoJoinData ? "&(UI_GUILD_SEARCH_AUTO)" : "&(UI_GUILD_SEARCH_MANUAL)" );
        }
        // 래더 제한 끼적이기 ================================================================
        // 래더 제한을 이전 값으로 되돌림
        public void PrevLadderLimit()
        {
            // Wraps from index 0 to the last entry.
            SetLadderLimit(( m_LadderLimitData == 0 ) ? GlobalValue.s_LadderPoints.Length-1 : m_LadderLimitData-1);
        }
        // 래더 제한을 다음 값으로 바꿈
        public void NextLadderLimit()
        {
            // Wraps from the last entry to index 0.
            SetLadderLimit((m_LadderLimitData == GlobalValue.s_LadderPoints.Length-1) ? 0 : m_LadderLimitData+1);
        }
        // 래더 제한 설정
        private void SetLadderLimit( int ladderLimitIdx )
        {
            // Stores the index and shows its point value.
            m_LadderLimitData = ladderLimitIdx;
            m_LadderLimit.text = UIMgr.MakeCommaNum(GlobalValue.s_LadderPoints[m_LadderLimitData]);
        }
        // 변한 길드 정보 정보 서버로 보냄
        public void SendModifiedGuildInfo()
        {   GameMgr.UI.OpenWaitIndicator();
            // Sends description, emblem, join type and the point value at the chosen index. The
            // name is not part of this request.
            GameMgr.Network.SendGuildModifyInfo((byte)ServerType.Zone, m_GuildDesc.text, m_GuildEmblemData, (m_AutoJoinData) ? (byte)GuildJoinType.Auto : (byte)GuildJoinType.Manual, GlobalValue.s_LadderPoints[m_LadderLimitData]);
        }
        // 래더 제한 값을 사용해서 래더 제한 인덱스 찾기
        private int FindLadderLimitIndex( int ladderLimitValue )
        {
            // Linear search for the first entry equal to the stored point value.
            for( int i = 0; i < GlobalValue.s_LadderPoints.Length; ++i )
            {
                if( GlobalValue.s_LadderPoints[i] == ladderLimitValue )
                {   return i;
                }
            }

            // No exact match falls back to the first entry.
            return 0;
        }
        
        public void ChangeGuildName(string name)
        {
            // Updates only the label; used by CallbackChageGuildName.
            m_GuildName.text = name;
        }
    }
    #endregion
    #region - 길드 보상 페이지
    /// <summary>
    /// Confirmation box for a medal gift of one grade. It shows the icon for the grade it was
    /// opened with and sends the gift request on confirm.
    /// </summary>
    public class GiftMsgBox : PageBase
    {
        /// <summary>
        /// Set by Init from the show parameter and used by SendGuildGift.
        /// </summary>
        GuildUI.GiftType m_BoxType;
        /// <summary>
        /// One icon per GiftType, named from 0: BoxIcon_0, BoxIcon_1 and BoxIcon_2.
        /// </summary>
        GameObject[] m_BoxIcon = new GameObject[(int)GuildUI.GiftType.Max];
        /// <summary>
        /// Finds the grade icons under BG.
        /// </summary>
        public GiftMsgBox(GameObject root) : base(root)
        {
            for (int i = 0; i < m_BoxIcon.Length; i++)
            {
                // The icon index is the GiftType position.
                m_BoxIcon[i] = m_Tr.Find(string.Format("BG/BoxIcon_{0}", i)).gameObject;
            }
        }

        /// <summary>
        /// The parameter must be a boxed GiftType. The three Callback_Manage_ClickGift handlers
        /// show the box with one.
        /// </summary>
        public override void Init(object parameter = null)
        {
            // The base Init does nothing.
            base.Init(parameter);
            // Unboxes the grade from the show parameter.
            m_BoxType = (GiftType)parameter;
            // Only the icon of the chosen grade stays active.
            for (int i = 0; i < m_BoxIcon.Length; i++)
            {
                // The icon is active exactly when its index matches the grade.
                m_BoxIcon[i].SetActive(i == (int)m_BoxType);
            }
        }
        #region callback
        /// <summary>
        /// Sends the gift request and hides the box.
        /// </summary>
        public void SendGuildGift()
        {
            // The contents-option key is 123 plus the grade's position, so Grade1 to Grade3 read
            // three consecutive options.
            uint contentsOption = (uint)GameMgr.GameOption.GetContentsOption(123 + (int)m_BoxType);
            // The option's value goes into the request as a uint.
            GameMgr.Network.SendGuildMedalGift((byte)ServerType.Zone, contentsOption);
            // The box hides right after sending, without waiting for the server.
            Hide();
        }
        #endregion
    }
    #endregion
    #region - 길드 수정용 창
    // Page Class of GuildEmblem
    public class EmblemEditWnd : EditWndBase
    {
        // base class of every templated selector
        public abstract class TemplateSelectorBase
        {
            /// <summary>
            /// Each selector wraps one child area of the emblem window and owns a grid of frames
            /// for one emblem part.
            /// </summary>
            protected GameObject m_Root;
            protected Transform m_tr;
            /// <summary>
            /// Number of choices. Each subclass sets it in Init and uses it for the "n of max"
            /// label.
            /// </summary>
            protected int m_MaxCount;
            /// <summary>
            /// Optional "Index" label. It stays null when the child is missing.
            /// </summary>
            public UILabel m_SelectedIndex;

            /// <summary>
            /// Keeps the root and looks up the optional index label.
            /// </summary>
            public TemplateSelectorBase( Transform root )
            {
                m_Root      = root.gameObject;
                m_tr        = root;
                // Only roots that have an "Index" child get a counter label.
                Transform temp = m_tr.Find("Index");
                if( null != temp )
                {   m_SelectedIndex   = temp.GetComponent<UILabel>();
                }
            }

            /// <summary>
            /// Builds the selector's frames; each subclass calls it from its constructor.
            /// </summary>
            public abstract void Init();
            /// <summary>
            /// Marks one frame as selected and returns its data, or null when there is no frame at
            /// that index.
            /// </summary>
            public abstract object Select( int index );
        }

        #region Grid Frames
        // Abstract Class for Emblem Frame
        public abstract class EmblemFrameBase : GridFrameBase
        {
            /// <summary>
            /// The frame's choice number, stored in its UI_Data.
            /// </summary>
            public int Index { get { return m_Data.m_Int32; } }
            /// <summary>
            /// Icon that shows this choice. Its sprite or color is the selection data.
            /// </summary>
            protected UISprite   m_Icon;
            /// <summary>
            /// Selection marker, off until SetSelect turns it on.
            /// </summary>
            protected GameObject m_SelectImg;

            /// <summary>
            /// Every emblem frame has Icon and SelectImg children. The marker starts hidden.
            /// </summary>
            public EmblemFrameBase( GameObject root, Transform parent )
                : base( root, parent )
            {
                m_Data      = m_tr.GetComponent<UI_Data>();
                m_Icon      = m_tr.Find( "Icon" ).GetComponent<UISprite>();
                m_SelectImg = m_tr.Find( "SelectImg" ).gameObject;
                // Hidden by default so a fresh frame shows as unselected.
                m_SelectImg.SetActive( false );
            }
            /// <summary>
            /// Stores the choice number. Subclasses then set the icon from it.
            /// </summary>
            public virtual void Init(int index)
            {
                // Index reads this value back.
                m_Data.m_Int32  = index;
            }
            /// <summary>
            /// Selectors call this on every frame with true for only the chosen one.
            /// </summary>
            public void SetSelect( bool select )
            {
                UtilGameObject.SetActive( m_SelectImg, select );
            }
            /// <summary>
            /// By default the sprite itself is the data. EmblemEditWnd.Select uses the returned
            /// object only for the sigil color; the other parts use the index.
            /// </summary>
            public virtual object GetSelectData()
            {
                return m_Icon;
            }
            /// <summary>
            /// Sets the icon sprite for this part kind and choice number.
            /// </summary>
            protected virtual void InitIcon(IconGuildEmblemKind kind)
            {
                // The stored choice number picks the sprite.
                GameMgr.Icon.SetIcon(m_Icon, kind, m_Data.m_Int32);
            }
        }
        // SigilColor Frame
        public class SigilColorFrame : EmblemFrameBase
        {
            /// <summary>
            /// A color choice for the sigil.
            /// </summary>
            public SigilColorFrame( GameObject root, Transform parent )
                : base( root, parent )
            { }

            /// <summary>
            /// Init goes through InitIcon, which this class overrides to tint rather than load a
            /// sprite.
            /// </summary>
            public override void Init( int index )
            {
                base.Init( index );
                InitIcon( IconGuildEmblemKind.Sigil );
            }

            /// <summary>
            /// Ignores the kind passed in.
            /// </summary>
            protected override void InitIcon( IconGuildEmblemKind kind )
            {
                // Tints the icon with palette entry m_Int32, so choice 0 takes
                // GlobalValue.s_GuildEmblemColor[0].
                m_Icon.color = GlobalValue.s_GuildEmblemColor[m_Data.m_Int32];
            }

            /// <summary>
            /// Returns the tint as a boxed Color. EmblemEditWnd.Select casts the result back to
            /// Color for SigilColor.
            /// </summary>
            public override object GetSelectData()
            {
                return m_Icon.color;
            }
        }
        // Sigil Frame
        public class SigilFrame : EmblemFrameBase
        {
            /// <summary>
            /// A sigil shape choice, drawn with the Sigil icon kind.
            /// </summary>
            public SigilFrame( GameObject root, Transform parent )
                : base( root, parent )
            { }

            public override void Init( int index )
            {
                base.Init( index );
                InitIcon( IconGuildEmblemKind.Sigil );
            }
        }
        // Background Frame
        public class BackgroundFrame : EmblemFrameBase
        {
            public BackgroundFrame( GameObject root, Transform parent )
                : base( root, parent )
            { }

            public override void Init( int index )
            {
                base.Init( index );
                InitIcon( IconGuildEmblemKind.Background );
            }
        }
        // Border Frame
        public class BorderFrame : EmblemFrameBase
        {
            /// <summary>
            /// Lock state kept by Lock and Unlock.
            /// </summary>
            protected bool       m_Lock;
            /// <summary>
            /// The lock icon is shown exactly when m_Lock is true.
            /// </summary>
            protected GameObject m_LockedIcon;

            /// <summary>
            /// Every border frame starts unlocked.
            /// </summary>
            public BorderFrame( GameObject root, Transform parent )
                : base( root, parent )
            {
                m_LockedIcon = m_tr.Find( "LockedIcon" ).gameObject;
                // Sets the lock flag to false and hides the lock icon.
                Unlock();
            }
            public override void Init( int index )
            {
                base.Init( index );
                InitIcon( IconGuildEmblemKind.Border );
            }
            /// <summary>
            /// Marks the frame locked and shows the lock icon.
            /// </summary>
            public void Lock()
            {
                m_Lock = true;
                m_LockedIcon.SetActive( m_Lock );
            }
            public void Unlock()
            {
                m_Lock = false;
                m_LockedIcon.SetActive( m_Lock );
            }
        }
        // NationFlag Frame
        public class NationFlagFrame : EmblemFrameBase
        {
            public NationFlagFrame( GameObject root, Transform parent )
                : base( root, parent )
            { }
            
            /// <summary>
            /// A national flag choice, drawn with the NationFlag icon kind.
            /// </summary>
            public override void Init( int index )
            {
                base.Init( index );
                InitIcon( IconGuildEmblemKind.NationFlag );
            }
        }
        #endregion
        #region Template Selectors
        // template class for select emblem's property
        public class SigilColorSelector : TemplateSelectorBase
        {
            /// <summary>
            /// Pool of color frames under this selector's root.
            /// </summary>
            private GridPool<SigilColorFrame> m_GridPool;
            
            /// <summary>
            /// Builds the pool and fills it right away.
            /// </summary>
            public SigilColorSelector( Transform root )
                : base( root )
            {   m_GridPool = GridPool<SigilColorFrame>.CreateInstance( root, "FramePool", "Frame", "Scroll View/Grid", "Scroll View" );
                // The grid is filled during construction.
                Init();
            }
            /// <summary>
            /// Ten fixed colors, frames 0 to 9, each tinted from the palette at its index.
            /// </summary>
            public override void Init()
            {   // Initialize refactoring (Establish Resorces)
                // Each choice is also a palette index, so this count must not exceed
                // GlobalValue.s_GuildEmblemColor.Length.
                m_MaxCount = 10;
                // Each frame's choice number is its position in the grid.
                for( int i = 0; i < m_MaxCount; ++i )
                {   SigilColorFrame frame = m_GridPool.GetFrameInstance() as SigilColorFrame;
                    frame.Init( i );
                    m_GridPool.AddToGrid( frame );
                }
            }
            /// <summary>
            /// Marks only the chosen frame, updates the counter label, and returns that frame's
            /// Color.
            /// </summary>
            public override object Select( int index )
            {   // Toggle effect to change status of Selector
                // Every frame in the grid is updated, so the previous choice is unmarked.
                for( int i = 0; i < m_GridPool.GridCount; ++i )
                {   m_GridPool.GetFrameByIndex( i ).SetSelect( i == index );
                }

                // get data from selector to apply emblem from page class
                SigilColorFrame selected = m_GridPool.GetFrameByIndex( index ) as SigilColorFrame;
                // An index with no matching frame returns null; the counter label is left as it
                // was.
                if( null == selected )
                {   return null;
                }
                
                // Counter is 1-based. Index 2 shows as MakeFraction(3, 10).
                m_SelectedIndex.text = UIMgr.MakeFraction(index+1, m_MaxCount);
                
                // For colors this returns the frame's boxed tint.
                return selected.GetSelectData();
            }
        }
        // template class for select emblem's property
        public class SigilSelector : TemplateSelectorBase
        {
            private GridPool<SigilFrame> m_GridPool;

            public SigilSelector(Transform root)
                : base(root)
            {   m_GridPool = GridPool<SigilFrame>.CreateInstance(root, "FramePool", "Frame", "Scroll View/Grid", "Scroll View");
                Init();
            }
            public override void Init()
            {   // Initialize refactoring (Establish Resorces)
                // Twelve sigil shapes, frames 0 to 11.
                m_MaxCount = 12;
                for (int i = 0; i < m_MaxCount; ++i)
                {   SigilFrame frame = m_GridPool.GetFrameInstance() as SigilFrame;
                    frame.Init(i);
                    m_GridPool.AddToGrid(frame);
                }
            }
            public override object Select(int index)
            {   // Toggle effect to change status of Selector
                for (int i = 0; i < m_GridPool.GridCount; ++i)
                {   m_GridPool.GetFrameByIndex(i).SetSelect(i == index);
                }

                // get data from selector to apply emblem from page class
                SigilFrame selected = m_GridPool.GetFrameByIndex(index) as SigilFrame;
                if (null == selected)
                {   return null;
                }

                m_SelectedIndex.text = UIMgr.MakeFraction(index+1, m_MaxCount);
                return selected.GetSelectData();
            }
        }
        // template class for select emblem's property
        public class BackgroundSelector : TemplateSelectorBase
        {
            private GridPool<BackgroundFrame> m_GridPool;
            
            public BackgroundSelector( Transform root )
                : base( root )
            {   m_GridPool = GridPool<BackgroundFrame>.CreateInstance( root, "FramePool", "Frame", "Scroll View/Grid", "Scroll View" );
                Init();
            }
            public override void Init()
            {   // Initialize refactoring (Establish Resorces)
                // Fourteen backgrounds, frames 0 to 13.
                m_MaxCount = 14;
                for (int i = 0; i < m_MaxCount; ++i)
                {   BackgroundFrame frame = m_GridPool.GetFrameInstance() as BackgroundFrame;
                    frame.Init( i );
                    m_GridPool.AddToGrid( frame );
                }
            }
            public override object Select( int index )
            {   // Toggle effect to change status of Selector
                for( int i = 0; i < m_GridPool.GridCount; ++i )
                {   m_GridPool.GetFrameByIndex( i ).SetSelect( i == index );
                }

                // get data from selector to apply emblem from page class
                BackgroundFrame selected = m_GridPool.GetFrameByIndex(index) as BackgroundFrame;
                if (null == selected)
                {   return null;
                }

                m_SelectedIndex.text = UIMgr.MakeFraction(index+1, m_MaxCount);
                return selected.GetSelectData();
            }
        }
        // template class for select emblem's property
        public class BorderSelector : TemplateSelectorBase
        {
            private GridPool<BorderFrame> m_GridPool;
            
            public BorderSelector( Transform root )
                : base( root )
            {   m_GridPool = GridPool<BorderFrame>.CreateInstance( root, "FramePool", "Frame", "Scroll View/Grid", "Scroll View" );
                Init( );
            }
            public override void Init()
            {   // Initialize refactoring (Establish Resorces)
                // Seventeen borders, frames 0 to 16.
                m_MaxCount = 17;
                for (int i = 0; i < m_MaxCount; ++i)
                {   BorderFrame frame = m_GridPool.GetFrameInstance() as BorderFrame;
                    frame.Init(i);
                    m_GridPool.AddToGrid( frame );
                }
            }
            public override object Select( int index )
            {   // Toggle effect to change status of Selector
                for (int i = 0; i < m_GridPool.GridCount; ++i)
                {   m_GridPool.GetFrameByIndex(i).SetSelect(i == index);
                }

                // get data from selector to apply emblem from page class
                BorderFrame selected = m_GridPool.GetFrameByIndex(index) as BorderFrame;
                if (null == selected)
                {   return null;
                }

                m_SelectedIndex.text = UIMgr.MakeFraction(index+1, m_MaxCount);
                return selected.GetSelectData();
            }
        }
        // template class for select emblem's property
        public class NationFlagSelector : TemplateSelectorBase
        {
            private GridPool<NationFlagFrame> m_GridPool;
            
            public NationFlagSelector( Transform root )
                : base( root )
            {   m_GridPool = GridPool<NationFlagFrame>.CreateInstance( root, "FramePool", "Frame", "Scroll View/Grid", "Scroll View" );
                Init();
            }
            public override void Init()
            {   // Initialize refactoring (Establish Resorces)
                // The flag count comes from game settings instead of a fixed number.
                m_MaxCount = GameMgr.GameSetting.MaxNationEmblem;
                for (int i = 0; i < m_MaxCount; ++i)
                {   NationFlagFrame frame = m_GridPool.GetFrameInstance() as NationFlagFrame;
                    frame.Init( i );
                    m_GridPool.AddToGrid( frame );
                }
            }
            /// <summary>
            /// Marks the chosen flag frame and returns its data. This selector has no counter label
            /// update.
            /// </summary>
            public override object Select( int index )
            {   // Toggle effect to change status of Selector
                for( int i = 0; i < m_GridPool.GridCount; ++i )
                {   m_GridPool.GetFrameByIndex( i ).SetSelect( i == index );
                }

                // get data from selector to apply emblem from page class
                NationFlagFrame selected = m_GridPool.GetFrameByIndex(index) as NationFlagFrame;
                if (null == selected)
                {   return null;
                }
                
                // Returns the flag frame's icon sprite.
                return selected.GetSelectData();
            }
        }
        #endregion

        /// <summary>
        /// Preview of the emblem being edited. Select with refresh and ShowCurrentEmblemType redraw
        /// it.
        /// </summary>
        private GuildEmblemFrame   m_EmblemFrame;               // Widget to display current guild emblem on the window
        /// <summary>
        /// Working copy of the emblem. Show fills it from the caller's emblem, and
        /// Callback_ClickSaveEmblem copies it into the target page.
        /// </summary>
        public  GuildEmblem     m_Emblem = new GuildEmblem();   // Replica of Current Emblem

        /// <summary>
        /// The custom-parts area, shown only for custom emblems.
        /// </summary>
        GameObject m_CustomTypeTab;
        GameObject m_NationFlagTypeTab;
        /// <summary>
        /// Label on the swap button, set by ShowCurrentEmblemType.
        /// </summary>
        UILabel    m_SwapBtnLabel;

        /// <summary>
        /// Select indexes this array with (int)kind, so the slots must line up with the numeric
        /// values of IconGuildEmblemKind's Border, Background, Sigil, SigilColor and NationFlag, as
        /// filled in the constructor.
        /// </summary>
        private TemplateSelectorBase[] m_Selectors = new TemplateSelectorBase[5];
        
        /// <summary>
        /// Builds the five selectors in the order Select expects, plus the preview frame.
        /// </summary>
        public EmblemEditWnd( GameObject root )
            : base( root )
        {
            m_CustomTypeTab      = m_Tr.Find("BG/Content/Custom").gameObject;
            m_NationFlagTypeTab  = m_Tr.Find("BG/Content/NationFlag").gameObject;
            m_SwapBtnLabel       = m_Tr.Find("BG/Content/BtnSwap/Label").GetComponent<UILabel>();

            // Slots 0 to 3 are the custom parts, all under Custom.
            m_Selectors[0]  = new BorderSelector(m_Tr.Find("BG/Content/Custom/BorderBG"));
            m_Selectors[1]  = new BackgroundSelector(m_Tr.Find("BG/Content/Custom/BackgroundBG"));
            m_Selectors[2]  = new SigilSelector(m_Tr.Find("BG/Content/Custom/SigilBG"));
            m_Selectors[3]  = new SigilColorSelector(m_Tr.Find("BG/Content/Custom/SigilColorBG"));
            // The flag selector sits under the NationFlag tab.
            m_Selectors[4]  = new NationFlagSelector(m_Tr.Find("BG/Content/NationFlag"));          
            // Preview widget under BG/Content/Preview.
            m_EmblemFrame = m_Tr.Find("BG/Content/Preview/GuildEmblem").GetComponent<GuildEmblemFrame>();
        }

        // 창을 보이게 함
        // 파라미터로 창을 부른 페이지와 부른 페이지에서 사용하는 파라미터를 넘겨줌
        public override void Show(GuildUI.Page targetPage, object parameter)
        {
            // Runs the base Show, which runs Init, and then records which page opened the window.
            base.Show(targetPage, parameter);
            // Without an emblem parameter the window opens with whatever m_Emblem held before, as
            // Callback_OpenEmblemEditWnd does with null.
            if (parameter != null)
            {   m_Emblem.CopyMember( parameter as GuildEmblem );
                // The first four selections pass refresh false so the preview is not redrawn once
                // per part.
                Select(IconGuildEmblemKind.Border, m_Emblem._Border, false);
                Select(IconGuildEmblemKind.Background, m_Emblem._BackGround, false);
                Select(IconGuildEmblemKind.Sigil, m_Emblem._Sigil, false);
                // The stored sigil RGB bytes are rebuilt as an opaque color and looked up in the
                // palette. With no exact palette match, the index is 0.
                Select(IconGuildEmblemKind.SigilColor, FindColorIndex(new Color32(m_Emblem._SigilColorR, m_Emblem._SigilColorG, m_Emblem._SigilColorB, 255)), false);
                // Only this last selection redraws the preview.
                Select(IconGuildEmblemKind.NationFlag, m_Emblem._Flag, true);
                // Shows the tab of the emblem's current type and redraws the preview again.
                ShowCurrentEmblemType();
            }
        }
        
        // 선택한 요소를 엠블럼에 적용
        public void Select(IconGuildEmblemKind kind, int index, bool refresh = true)
        {   // Select Things
            // The selector highlights the frame and returns its data, which only the sigil color
            // case uses.
            object selected = m_Selectors[(int)kind].Select(index);
            switch(kind)
            {
                case IconGuildEmblemKind.SigilColor:    // Color System,
                    {
                        // The color selector returns a boxed Color, unboxed here.
                        Color color = (Color)selected;
                        // Each channel becomes a byte by truncation, so 0.5 becomes 127.
                        m_Emblem._SigilColorR = (byte)(color.r * 255);
                        m_Emblem._SigilColorG = (byte)(color.g * 255);
                        m_Emblem._SigilColorB = (byte)(color.b * 255);
                    }
                    break;
                case IconGuildEmblemKind.Border:
                    {
                        // Other parts store the index itself as a byte.
                        m_Emblem._Border = (byte)index;
                    }
                    break;
                case IconGuildEmblemKind.Background:
                    {
                        m_Emblem._BackGround = (byte)index;
                    }
                    break;
                case IconGuildEmblemKind.Sigil:
                    {
                        m_Emblem._Sigil = (byte)index;
                    }
                    break;
                case IconGuildEmblemKind.NationFlag:
                    {
                        m_Emblem._Flag = (byte)index;
                    }
                    break;
            }

            // Redraws the preview unless the caller is batching several selections.
            if( refresh == true )
            {   m_EmblemFrame.SetGuildEmblem( m_Emblem );
            }
        }

        /// <summary>
        /// Shows the tab matching the emblem's type and sets the swap label for that type.
        /// </summary>
        private void ShowCurrentEmblemType()
        {
            // Used as the label when the type is neither Nation nor Custom.
            string swapLabel = "Not defined status";
            // The tab that is shown is the one of the current type. The swap label names the
            // type that a press would switch to.
            switch ((GuildEmblemType)m_Emblem._EmblemType)
            {
                case GuildEmblemType.Nation:
                    {
                        UtilGameObject.SetActive(m_CustomTypeTab, false);
                        UtilGameObject.SetActive(m_NationFlagTypeTab, true);

                        swapLabel = UIMgr.GetString("MSG_GUILDEMBLEM_TYPE_NATION");
                    }
                    break;
                case GuildEmblemType.Custom:
                    {
                        UtilGameObject.SetActive(m_CustomTypeTab, true);
                        UtilGameObject.SetActive(m_NationFlagTypeTab, false);

                        swapLabel = UIMgr.GetString("MSG_GUILDEMBLEM_TYPE_CUSTOM");
                    }
                    break;
            }

            // The label is set after the switch, so an unknown type shows the fallback text.
            m_SwapBtnLabel.text = swapLabel;
            // The preview redraws so a type change shows at once.
            m_EmblemFrame.SetGuildEmblem(m_Emblem);
        }

        /// <summary>
        /// Toggles the emblem between the Nation and Custom types, then refreshes the tab and
        /// preview.
        /// </summary>
        public void SwapEmblemType()
        {
            // Any other type is left unchanged, and only the display refreshes.
            switch ((GuildEmblemType)m_Emblem._EmblemType)
            {   case GuildEmblemType.Nation:
                    m_Emblem._EmblemType = (byte)(int)GuildEmblemType.Custom;
                    break;

                case GuildEmblemType.Custom:
                    m_Emblem._EmblemType = (byte)(int)GuildEmblemType.Nation;
                    break;
            }
            // Shows the tab of the new type and redraws.
            ShowCurrentEmblemType();
        }

        /// <summary>
        /// Linear search of the palette for an equal color.
        /// </summary>
        private int FindColorIndex(Color color)
        {
            for (int i = 0; i < GlobalValue.s_GuildEmblemColor.Length; ++i)
            {
                // Color.Equals compares all four channels.
                if (color.Equals(GlobalValue.s_GuildEmblemColor[i]))
                {
                    return i;
                }
            }
            // No match falls back to palette entry 0.
            return 0;
        }
    }
    #endregion
    #region - 길드 검색 창 (검색 상세 조건)
    /// <summary>
    /// Search filter window. It edits temporary copies of SearchPage's filters, with the Prev and
    /// Next buttons enabled only inside the allowed ranges. SaveSearchOption writes the copies back
    /// to the page's filters.
    /// </summary>
    public class SearchOptionWnd : EditWndBase
    {
        private UILabel m_JoinType;
        private UILabel m_LadderLimit;
        private UILabel m_MinMember;
        private UILabel m_MaxMember;
        private UILabel m_MinLevel;
        private UILabel m_MaxLevel;

        /// <summary>
        /// Join type steps by clicks only; it has no press-and-hold entry in SearchOptionIdx.
        /// </summary>
        private UIButton m_JoinTypePrev;
        private UIButton m_JoinTypeNext;
        private UIButton m_LadderLimitPrev;
        private UISprite m_LadderLimitPrevSprite;
        private UIButton m_LadderLimitNext;
        private UISprite m_LadderLimitNextSprite;
        private UIButton m_MinMemberPrev;
        private UISprite m_MinMemberPrevSprite;
        private UIButton m_MinMemberNext;
        private UISprite m_MinMemberNextSprite;
        private UIButton m_MaxMemberPrev;
        private UISprite m_MaxMemberPrevSprite;
        private UIButton m_MaxMemberNext;
        private UISprite m_MaxMemberNextSprite;
        private UIButton m_MinLevelPrev;
        private UISprite m_MinLevelPrevSprite;
        private UIButton m_MinLevelNext;
        private UISprite m_MinLevelNextSprite;
        private UIButton m_MaxLevelPrev;
        private UISprite m_MaxLevelPrevSprite;
        private UIButton m_MaxLevelNext;
        private UISprite m_MaxLevelNextSprite;

        /// <summary>
        /// Set by Init from the show parameter. The pass-through properties below read and write
        /// its filters.
        /// </summary>
        private SearchPage m_SearchPage;

        /// <summary>
        /// The join type shown in the window. It reaches the page's filter only through
        /// SaveSearchOption.
        /// </summary>
        public GuildJoinType JoinTypeData_Temp { get; internal set; }

        /// <summary>
        /// Ladder table index being edited, clamped to the table bounds.
        /// </summary>
        public int LadderLimitData_Temp { get; internal set; }

        /// <summary>
        /// These read the buttons' isEnabled flags. GuildUI.IsEnableBtn uses them to stop a held
        /// button once it reaches a limit.
        /// </summary>
        public bool IsEnablePrevLadderLimit
        { get { return m_LadderLimitPrev.isEnabled; } }
        public bool IsEnableNextLadderLimit
        { get { return m_LadderLimitNext.isEnabled; } }

        /// <summary>
        /// Member bounds being edited. The setters keep the minimum at or below the maximum.
        /// </summary>
        public byte MinMemberData_Temp { get; internal set; }
        public byte MaxMemberData_Temp { get; internal set; }

        public bool IsEnablePrevMinMember
        { get { return m_MinMemberPrev.isEnabled; } }
        public bool IsEnableNextMinMember
        { get { return m_MinMemberNext.isEnabled; } }

        public bool IsEnablePrevMaxMember
        { get { return m_MaxMemberPrev.isEnabled; } }
        public bool IsEnableNextMaxMember
        { get { return m_MaxMemberNext.isEnabled; } }

        public byte MinLevelData_Temp { get; internal set; }
        public byte MaxLevelData_Temp { get; internal set; }

        public bool IsEnablePrevMinLevel
        { get { return m_MinLevelPrev.isEnabled; } }
        public bool IsEnableNextMinLevel
        { get { return m_MinLevelNext.isEnabled; } }

        public bool IsEnablePrevMaxLevel
        { get { return m_MaxLevelPrev.isEnabled; } }
        public bool IsEnableNextMaxLevel
        { get { return m_MaxLevelNext.isEnabled; } }

        /// <summary>
        /// These properties read and write SearchPage.m_SearchOption, so m_SearchPage must be set
        /// by Init before any of them is used.
        /// </summary>
        public GuildJoinType JoinTypeData
        {
            get { return m_SearchPage.m_SearchOption.JoinTypeData; }
            set { m_SearchPage.m_SearchOption.JoinTypeData = value; }
        }
        public int LadderLimitData
        {
            get { return m_SearchPage.m_SearchOption.LadderLimitData; }
            set { m_SearchPage.m_SearchOption.LadderLimitData = value; }
        }
        public byte MinMemberData
        {
            get { return m_SearchPage.m_SearchOption.MinMemberData; }
            set { m_SearchPage.m_SearchOption.MinMemberData = value; }
        }
        public byte MaxMemberData
        {
            get { return m_SearchPage.m_SearchOption.MaxMemberData; }
            set { m_SearchPage.m_SearchOption.MaxMemberData = value; }
        }
        public byte MinLevelData
        {
            get { return m_SearchPage.m_SearchOption.MinLevelData; }
            set { m_SearchPage.m_SearchOption.MinLevelData = value; }
        }
        public byte MaxLevelData
        {
            get { return m_SearchPage.m_SearchOption.MaxLevelData; }
            set { m_SearchPage.m_SearchOption.MaxLevelData = value; }
        }
        /// <summary>
        /// Finds labels, buttons and each button's Sprite child by fixed paths under BG/Content.
        /// </summary>
        public SearchOptionWnd(GameObject root) : base(root)
        {
            m_JoinType = m_Tr.Find( "BG/Content/JoinTypeBG/Label" ).GetComponent<UILabel>();
            m_LadderLimit = m_Tr.Find( "BG/Content/LadderLimitBG/Label" ).GetComponent<UILabel>();
            m_MinMember = m_Tr.Find( "BG/Content/MemCntMinBG/Label" ).GetComponent<UILabel>();
            m_MaxMember = m_Tr.Find( "BG/Content/MemCntMaxBG/Label" ).GetComponent<UILabel>();
            m_MinLevel = m_Tr.Find( "BG/Content/LvMinBG/Label" ).GetComponent<UILabel>();
            m_MaxLevel = m_Tr.Find( "BG/Content/LvMaxBG/Label" ).GetComponent<UILabel>();
            m_JoinTypePrev = m_Tr.Find( "BG/Content/JoinTypeBG/BtnPrev" ).GetComponent<UIButton>();
            m_JoinTypeNext = m_Tr.Find( "BG/Content/JoinTypeBG/BtnNext" ).GetComponent<UIButton>();
            m_LadderLimitPrev = m_Tr.Find( "BG/Content/LadderLimitBG/BtnPrev" ).GetComponent<UIButton>();
            // Each Prev and Next button has a Sprite child, kept next to the button.
            m_LadderLimitPrevSprite = m_LadderLimitPrev.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_LadderLimitNext = m_Tr.Find( "BG/Content/LadderLimitBG/BtnNext" ).GetComponent<UIButton>();
            m_LadderLimitNextSprite = m_LadderLimitNext.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MinMemberPrev = m_Tr.Find( "BG/Content/MemCntMinBG/BtnPrev" ).GetComponent<UIButton>();
            m_MinMemberPrevSprite = m_MinMemberPrev.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MinMemberNext = m_Tr.Find( "BG/Content/MemCntMinBG/BtnNext" ).GetComponent<UIButton>();
            m_MinMemberNextSprite = m_MinMemberNext.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MaxMemberPrev = m_Tr.Find( "BG/Content/MemCntMaxBG/BtnPrev" ).GetComponent<UIButton>();
            m_MaxMemberPrevSprite = m_MaxMemberPrev.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MaxMemberNext = m_Tr.Find( "BG/Content/MemCntMaxBG/BtnNext" ).GetComponent<UIButton>();
            m_MaxMemberNextSprite = m_MaxMemberNext.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MinLevelPrev = m_Tr.Find( "BG/Content/LvMinBG/BtnPrev" ).GetComponent<UIButton>();
            m_MinLevelPrevSprite = m_MinLevelPrev.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MinLevelNext = m_Tr.Find( "BG/Content/LvMinBG/BtnNext" ).GetComponent<UIButton>();
            m_MinLevelNextSprite = m_MinLevelNext.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MaxLevelPrev = m_Tr.Find( "BG/Content/LvMaxBG/BtnPrev" ).GetComponent<UIButton>();
            m_MaxLevelPrevSprite = m_MaxLevelPrev.transform.Find( "Sprite" ).GetComponent<UISprite>();
            m_MaxLevelNext = m_Tr.Find( "BG/Content/LvMaxBG/BtnNext" ).GetComponent<UIButton>();
            m_MaxLevelNextSprite = m_MaxLevelNext.transform.Find( "Sprite" ).GetComponent<UISprite>();
        }

        #region - public method
        /// <summary>
        /// Copies the saved filters into the temporary values and sets the button states.
        /// </summary>
        public override void Init( object parameter = null )
        {
            // The base Init does nothing.
            base.Init( parameter );
            
            // A null parameter, or any other reference type, gives null here, and the window
            // reports an error and hides itself.
            m_SearchPage = (SearchPage)parameter;
            // Without a search page there is nothing to read or save.
            if( m_SearchPage == null )
            {   GameMgr.Message.SimpleMsgBox( "오류", "파라미터 이상" );
                // Hides the window before returning.
                Hide();
                return;
            }

            // Each setter clamps its value and sets its buttons.
            SetJoinType( JoinTypeData );
            SetLadderLimit( LadderLimitData );
            // Min is set before Max. On the first open MaxMemberData_Temp is still 0, so
            // SetMinMember(1) raises max to 1; SetMaxMember(50) then sets the real value.
            SetMinMember( MinMemberData );
            SetMaxMember( MaxMemberData );
            SetMinLevel( MinLevelData );
            SetMaxLevel( MaxLevelData );
        }
        #endregion

        // 길드 검색 조건 부분 ================================================================
        // 가입 가능 여부 끼적이기 =============================================================
        // 가입 가능 여부를 이전 값으로 되돌림
        public void PrevJoinType()
        {
            // Steps back one join type, with Any wrapping to Manual. The ±1 arithmetic treats Any
            // as the first value and Manual as the last, with the types in between contiguous.
            byte jt = (byte)( ( JoinTypeData_Temp == GuildJoinType.Any ) ? GuildJoinType.Manual : JoinTypeData_Temp - 1 );
            SetJoinType( (GuildJoinType)jt );
        }
        // 가입 가능 여부를 다음 값으로 바꿈
        public void NextJoinType()
        {
            // Steps forward, with Manual wrapping to Any.
            byte jt = (byte)( ( JoinTypeData_Temp == GuildJoinType.Manual ) ? GuildJoinType.Any : JoinTypeData_Temp + 1 );
            SetJoinType( (GuildJoinType)jt );
        }
        // 가입 조건 
        private void SetJoinType(GuildJoinType type)
        {
            // Sets the type being edited and its label.
            JoinTypeData_Temp	= type;
            // The label key comes from the type's name in upper case; Auto gives
            // "&(UI_GUILD_SEARCH_AUTO)".
            m_JoinType.text		= UIMgr.GetString( string.Format( "&(UI_GUILD_SEARCH_{0})", type.ToString().ToUpper() ) );
        }
        // 래더 제한 끼적이기 ================================================================
        // 래더 제한을 이전 값으로 되돌림
        public void PrevLadderLimit()
        {
            // Unlike the create and manage pages, this does not wrap. SetLadderLimit clamps the
            // index.
            SetLadderLimit( LadderLimitData_Temp-1 );
        }
        // 래더 제한을 다음 값으로 바꿈
        public void NextLadderLimit()
        {
            // Forward step, also clamped without wrapping.
            SetLadderLimit( LadderLimitData_Temp+1 );
        }
        // 래더 제한 설정
        private void SetLadderLimit( int ladderLimit ) 
        {
            // Keeps the index inside the ladder table. For example, -1 from the first entry stays
            // 0.
            ladderLimit = Mathf.Clamp( ladderLimit, 0, GlobalValue.s_LadderPoints.Length-1 );
            // The clamped index is stored.
            LadderLimitData_Temp = ladderLimit;
            // Shows the point value at that index.
            m_LadderLimit.text = UIMgr.MakeCommaNum( GlobalValue.s_LadderPoints[LadderLimitData_Temp] );

            // Prev is enabled only above the first entry and Next only below the last. Those flags
            // end a held repeat.
            m_LadderLimitPrev.isEnabled = 0 < ladderLimit;
            // Next is enabled below the last entry.
            m_LadderLimitNext.isEnabled = GlobalValue.s_LadderPoints.Length-1 > ladderLimit;
        }
        // 최소 길드원 수 끼적이기 ============================================================
        // 최소 길드원 수를 이전 값으로 되돌림
        public void PrevMinMember()
        {   SetMinMember((byte)(MinMemberData_Temp-1));
        }
        // 최소 길드원 수를 다음 값으로 바꿈
        public void NextMinMember()
        {   SetMinMember((byte)(MinMemberData_Temp+1));
        }
        // 최소 길드원 수 설정
        private void SetMinMember( byte minMember )
        {   MinMemberData_Temp  = (byte)Mathf.Clamp(minMember, SearchOption.DefMinMember, SearchOption.DefMaxMember);
            // The value was clamped to 1..50 just above, so a Prev at 1 sends 0 and clamps back to
            // 1.
            m_MinMember.text    = MinMemberData_Temp.ToString();

            // The enable flags stop a held button at 1 and at 50.
            m_MinMemberPrev.isEnabled = SearchOption.DefMinMember < MinMemberData_Temp;
            m_MinMemberNext.isEnabled = SearchOption.DefMaxMember > MinMemberData_Temp;

            // A minimum above the maximum pushes the maximum up to it. For example, min 30 with
            // max 25 makes max 30. The recursion ends there because the two values are then equal.
            if( MinMemberData_Temp > MaxMemberData_Temp )
            {   SetMaxMember( MinMemberData_Temp );  }
        }
        // 최대 길드원 수 끼적이기 ============================================================
        // 최대 길드원 수를 이전 값으로 되돌림
        public void PrevMaxMember()
        {   SetMaxMember((byte)(MaxMemberData_Temp-1));
        }
        // 최대 길드원 수를 다음 값으로 바꿈
        public void NextMaxMember()
        {   SetMaxMember((byte)(MaxMemberData_Temp+1));
        }
        // 최대 길드원 수 설정
        private void SetMaxMember( byte maxMember )
        {   MaxMemberData_Temp  = (byte)Mathf.Clamp(maxMember, SearchOption.DefMinMember, SearchOption.DefMaxMember);
            // Same clamp to 1..50 for the maximum.
            m_MaxMember.text    = MaxMemberData_Temp.ToString();

            // Buttons disable at the bounds.
            m_MaxMemberPrev.isEnabled = SearchOption.DefMinMember < MaxMemberData_Temp;
            m_MaxMemberNext.isEnabled = SearchOption.DefMaxMember > MaxMemberData_Temp;

            // A maximum below the minimum pulls the minimum down to it, keeping min ≤ max from
            // either side.
            if( MinMemberData_Temp > MaxMemberData_Temp )
            {   SetMinMember( MaxMemberData_Temp );  }
        }
        // 최소 길드 레벨 끼적이기 ============================================================
        // 최소 길드 레벨을 이전 값으로 되돌림
        public void PrevMinLevel()
        {   SetMinLevel((byte)(MinLevelData_Temp-1));
        }
        // 최소 길드 레벨을 다음 값으로 바꿈
        public void NextMinLevel()
        {   SetMinLevel((byte)(MinLevelData_Temp+1));
        }
        // 최소 길드 레벨 설정
        private void SetMinLevel(byte minLevel)
        {
            // Levels clamp to 1..99; NextMaxLevel at 99 gives 100, which clamps back to 99.
            MinLevelData_Temp = (byte)Mathf.Clamp(minLevel, SearchOption.DefMinLevel, SearchOption.DefMaxLevel);
            m_MinLevel.text = MinLevelData_Temp.ToString();

            // Buttons disable at 1 and 99.
            m_MinLevelPrev.isEnabled = SearchOption.DefMinLevel < MinLevelData_Temp;
            m_MinLevelNext.isEnabled = SearchOption.DefMaxLevel > MinLevelData_Temp;

            // The minimum level also pushes the maximum level up.
            if( MinLevelData_Temp > MaxLevelData_Temp )
            { SetMaxLevel( MinLevelData_Temp ); }
        }
        // 최대 길드 레벨 끼적이기 ============================================================
        // 최대 길드 레벨을 이전 값으로 되돌림
        public void PrevMaxLevel()
        {   SetMaxLevel((byte)(MaxLevelData_Temp-1));
        }
        // 최대 길드 레벨을 다음 값으로 바꿈
        public void NextMaxLevel()
        {   SetMaxLevel((byte)(MaxLevelData_Temp+1));
        }
        // 최대 길드 레벨 설정
        private void SetMaxLevel(byte maxLevel)
        {
            // Same clamp for the maximum level.
            MaxLevelData_Temp = (byte)Mathf.Clamp(maxLevel, SearchOption.DefMinLevel, SearchOption.DefMaxLevel);
            m_MaxLevel.text = MaxLevelData_Temp.ToString();

            m_MaxLevelPrev.isEnabled = SearchOption.DefMinLevel < MaxLevelData_Temp;
            m_MaxLevelNext.isEnabled = SearchOption.DefMaxLevel > MaxLevelData_Temp;
            
            // The maximum level also pulls the minimum level down.
            if( MinLevelData_Temp > MaxLevelData_Temp )
            { SetMinLevel( MaxLevelData_Temp ); }
        }
        
        // 길드 검색 창 조건 저장
        public void SaveSearchOption()
        {   JoinTypeData    = JoinTypeData_Temp;
            // Writes the edited values into SearchPage.m_SearchOption. The next SendSearchPacket
            // uses them.
            LadderLimitData = LadderLimitData_Temp;
            MinMemberData   = MinMemberData_Temp;
            MaxMemberData   = MaxMemberData_Temp;
            MinLevelData    = MinLevelData_Temp;
            MaxLevelData    = MaxLevelData_Temp;
        }
    }
    #endregion
    #region - 길드 히스토리 페이지
    /// <summary>
    /// Guild history page. It lists events from GameMgr.Guild.Histories, drawing the last stored
    /// entry first, and requests the full history when none is cached.
    /// </summary>
    public class HistoryPage : PageBase
    {
        /// <summary>
        /// One history entry: a hero-frame version of the message when the hero is known, or a
        /// plain message otherwise, plus the time since the event.
        /// </summary>
        private class HistoryFrame : GridFrameBase
        {
            private GameObject          m_Hero;
            private UISprite            m_HeroIcon;
            private UILabel             m_MessageInHero;
            private UnityEngine.GameObject[] m_RaceFrame = new UnityEngine.GameObject[3];
            private UILabel             m_Message;
            private UILabel             m_Time;

            /// <summary>
            /// Finds children and hides the race frames.
            /// </summary>
            public HistoryFrame( UnityEngine.GameObject root, UnityEngine.Transform parent )
                : base( root, parent )
            {
                // The hero frame holds the icon, race frame and its own message label.
                m_Hero          = m_tr.Find("HeroFrame").gameObject;
                m_HeroIcon      = m_tr.Find("HeroFrame/HeroIcon").GetComponent<UISprite>();
                m_MessageInHero = m_tr.Find("HeroFrame/HistoryMessage").GetComponent<UILabel>();

                // Race frames are indexed by race minus one, like the other rows.
                for( int i = (int)RaceType.RACE_HUMAN; i <= (int)RaceType.RACE_DEVASTATOR; ++i )
                {   m_RaceFrame[i-1] = m_tr.Find( string.Format("HeroFrame/Frame{0}", ((RaceType)i).ToString()) ).gameObject;
                    m_RaceFrame[i-1].SetActive( false );
                }

                m_Message       = m_tr.Find("HistoryMessage").GetComponent<UILabel>();
                m_Time          = m_tr.Find("HistoryTime").GetComponent<UILabel>();
            }

            /// <summary>
            /// Fills a row from one history entry.
            /// </summary>
            public void Init( GuildHistoryInfo info )
            {
                // Hero Icon
                TableObjectData objectTable = GameMgr.TableObject.Get( info._MainHeroTid );
                // With a known hero, the hero frame with its inner message shows and the plain
                // message hides; without one, the reverse.
                if( null!=objectTable )
                {
                    // The hero area shows and gets its icon.
                    UtilGameObject.SetActive(m_Hero, true);
                    GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, objectTable.Icon);
                    // Race
                    UtilGameObject.SetActive( m_RaceFrame[info._Race-1], true );
                    // Message
                    UtilGameObject.SetActive( m_Message.gameObject, false );
                }
                else
                {   UtilGameObject.SetActive( m_Hero, false );
                    // Without a hero row, only the plain message label is visible.
                    UtilGameObject.SetActive( m_Message.gameObject, true );
                }
                // Both labels get the same text, so whichever one is visible shows the message.
                m_MessageInHero.text = m_Message.text = MakeHistoryMsg( info._PcNm, (GuildHistoryType)info._Type, info._BigIntVal );
                
                // Time
                System.TimeSpan timeDiff = System.DateTime.UtcNow - TimeUtil.FileTimeToDateTimeUtc( info._Time );
                // Elapsed time since the event, from its FILETIME, in the "ago" text.
                m_Time.text = UIMgr.GetString( "MSG_COMMON_TIMEEND", UIMgr.MakeTimeString( timeDiff, 2, false ) );
            }

            public override void Clear()
            {
                for( int i = 0; i < 3; ++i )
                {   UtilGameObject.SetActive( m_RaceFrame[i], false );
                }
            }

            /// <summary>
            /// Builds the message for one entry. param means different things per type: a grade, a
            /// medal count, or a raid table id.
            /// </summary>
            private string MakeHistoryMsg( string pcName, GuildHistoryType type, long param )
            {
                // The default text key is the type name in upper case; GUILD_JOIN gives
                // "MSG_GUILD_HISTORY_GUILD_JOIN".
                string baseMsg = UIMgr.GetString( string.Format( "MSG_GUILD_HISTORY_{0}", type.ToString().ToUpper() ) );
                // Stays empty for every type except the grade cases.
                string gradeComplement = string.Empty;

                // Formatting depends on the entry type.
                switch( type )
                {
                // Creation and joining only name the player.
                case GuildHistoryType.GUILD_CREATE:
                case GuildHistoryType.GUILD_JOIN:
                    {   return string.Format( baseMsg, pcName );
                    }

                // For a kick or grade change, the low byte of param is read as a grade and its
                // text fills the second placeholder.
                case GuildHistoryType.GUILD_CHANGE_KICK:
                case GuildHistoryType.GUILD_CHANGE_GRADE:
                    {   gradeComplement = UIMgr.GetString( string.Format( "MSG_GUILD_GRADE_{0}", ((GuildMemberGrade)(byte)param).ToString().ToUpper() ) );
                        // Player name and grade text fill the message.
                        return string.Format( baseMsg, pcName, gradeComplement );
                    }

                // Medal donations show only the amount; the player name is not used.
                case GuildHistoryType.GUILD_DONATION_MEDAL:
                    {   return string.Format( baseMsg, param.ToString() );
                    }
                                                
                // Raid entries look up the raid name by param as a table id, use their own text
                // keys, and fall back to "Unknown".
                case GuildHistoryType.GUILD_RAID_START:
                    {
                        // Used when no raid row exists.
                        string raidName = "Unknown";
                        // param is read as the raid's table id.
                        TableGuildRaidData raidTbl = GameMgr.TableGuildRaid.Get((uint)param);
                        if( null != raidTbl )
                        {
                            raidName = UIMgr.GetString(raidTbl.Name);
                        }
                        // The start message names the player and the raid.
                        return UIMgr.GetString("MSG_GUILD_HISTORY_RAIDSTART", pcName, raidName);
                    }

                // The end message names only the raid.
                case GuildHistoryType.GUILD_RAID_END:
                    {
                        string raidName = "Unknown";
                        TableGuildRaidData raidTbl = GameMgr.TableGuildRaid.Get((uint)param);
                        if (null != raidTbl)
                        {
                            raidName = UIMgr.GetString(raidTbl.Name);
                        }
                        // Uses its own key rather than the base message.
                        return UIMgr.GetString("MSG_GUILD_HISTORY_RAIDEND", raidName);
                    }
                                                
                // Any other type is formatted with the player name alone.
                default:
                    {   return string.Format( baseMsg, pcName );
                    }
                }
            }
        }

        /// <summary>
        /// Pool of history rows under the page's BG.
        /// </summary>
        private GridPool<HistoryFrame>      m_GridPool;

        /// <summary>
        /// Creates the pool only.
        /// </summary>
        public HistoryPage( UnityEngine.GameObject root )
            : base(root)
        {
            // Pool rooted at BG with its scroll view.
            m_GridPool = GridPool<HistoryFrame>.CreateInstance( m_Tr.Find("BG"), "HistoryPool", "HistoryFrame", "Scroll View/Grid", "Scroll View" );
        }

        /// <summary>
        /// Draws from the cache, or requests the full history when the cache is null or empty.
        /// </summary>
        public override void Init( object parameter = null )
        {
            base.Init( parameter );

            // An empty cache counts as missing, so a guild with no history is requested again on
            // each show.
            if( GameMgr.Guild.Histories == null || GameMgr.Guild.Histories.Count == 0 )
            {
                GameMgr.UI.OpenWaitIndicator();
                GameMgr.Network.SendGuildHistoryAll( (byte)ServerType.Zone );
            }
            else
            {
                // The cached list is drawn at once.
                RefreshHistoryList();
            }
        }

        public override void Clear()
        {
            base.Clear();
            m_GridPool.ClearGrid();
        }

        /// <summary>
        /// Rebuilds all rows from a snapshot of Histories.
        /// </summary>
        public void RefreshHistoryList()
        {
            // Old rows return to the pool first.
            m_GridPool.ClearGrid();

            // ToArray snapshot, so changes during the loop don't affect it.
            GuildHistoryInfo[] guildHistoryListArray = GameMgr.Guild.Histories.ToArray();
            for (int i = 0; i < guildHistoryListArray.Length; ++i)
            {
                HistoryFrame frame = m_GridPool.GetFrameInstance() as HistoryFrame;
                // Reads the array from the end, so with three entries the rows are filled from
                // indices 2, 1 and 0.
                frame.Init( guildHistoryListArray[guildHistoryListArray.Length-i-1] );
                m_GridPool.AddToGrid( frame );
            }
            // Refreshes the grid after all rows are added.
            m_GridPool.RefreshGrid();
        }
    }
    #endregion
    #region - 길드 모드 가기 전 인사말 페이지
    /// <summary>
    /// Guild help page. Its only logic is the back button, which returns to the Visit page in the
    /// mode that matches the selected tab.
    /// </summary>
    public class ReadmePage : PageBase
    {
        /// <summary>
        /// No widgets to find.
        /// </summary>
        public ReadmePage( UnityEngine.GameObject root )
            : base(root)
        {   
        }

        /// <summary>
        /// Works out whether the guild was reached from the search tab.
        /// </summary>
        public override bool Back()
        {
            // True means the Visit page should restore the searched guild.
            bool ret = false;
            // The selected tab is read from the active highlight.
            int tabIndex = m_GuildUI.GetSelectedTabIndex();
            // With the tower condition met the member layout has four tabs; otherwise there is a
            // single tab.
            if( GameMgr.Guild.IsHavingGuildTower() && GameMgr.PcOwn.GetStructureLevel( StructureKind.GUILD_TOWER ) >= 2 )
            {
                // Members and non-members have different tab layouts.
                if( GameMgr.Guild.IsGuildMember() == true )
                {
                    // Tab 3 here is the Search slot of the 4 tab member layout. The tower level
                    // of 2 is fixed in code, while RefreshTabName reads the level from contents
                    // option 121.
                    ret = tabIndex == 3;    // 4 tab
                }
                else
                {
                    ret = tabIndex == 0;    // 1 tab
                }
            }
            else
            {
                ret = tabIndex == 0;    // 1 tab
            }

            // The flag goes to the Visit page's Show and Init. True restores the guild saved in
            // VisitGuildInfo_Backup, since Clear emptied VisitGuildInfo when this page was shown,
            // and also shows the back button. False reloads the player's own guild.
            m_GuildUI.ShowPage( (int)Page.Visit, ret );
           
            // Always handled.
            return true;
        }
    }
    #endregion
    #region - 길드 공성전 페이지
    /// <summary>
    /// Guild raid page. With the content switch on, it shows the guild's raid record and a list of
    /// past raids, using cached history when present and requesting the record on every show. With
    /// the switch off it shows a notice and zeroed figures.
    /// </summary>
    public class GuildRaidPage : PageBase
    {
        /// <summary>
        /// A guild-raid Activate contents option equal to this value means the content is off.
        /// </summary>
        private const int               m_InvalidGuildRaidRecord = 0;
        /// <summary>
        /// Pool of past raid rows.
        /// </summary>
        private GridPool<GuildRaidFrame> m_GridPool;
        private UILabel                 m_RaidPointLabel;
        private UILabel                 m_RaidRankingLabel;
        private UILabel                 m_RaidOpenLabel;
        private UILabel                 m_ClearrateLabel;
        private UILabel                 m_OftenRaidLabel;
        private UILabel                 m_LastRaidLabel;
        private UILabel m_NoticeLabel;
        private BoxCollider             m_StatisticsBtnBox;

        /// <summary>
        /// Finds the record labels and the statistics button under GuildRaidInfoArea/Info.
        /// </summary>
        public GuildRaidPage(GameObject root)
            : base(root)
        {
            // 길드 공성전 정보
            Transform trGuildRaidInfo = m_Tr.Find("GuildRaidInfoArea/Info");
            m_RaidPointLabel = trGuildRaidInfo.Find("RaidPoint").GetComponent<UILabel>();
            m_RaidRankingLabel = trGuildRaidInfo.Find("RaidRanking").GetComponent<UILabel>();
            m_RaidOpenLabel = trGuildRaidInfo.Find("RaidOpen").GetComponent<UILabel>();
            m_ClearrateLabel = trGuildRaidInfo.Find("Clearrate").GetComponent<UILabel>();
            m_OftenRaidLabel = trGuildRaidInfo.Find("OftenRaid").GetComponent<UILabel>();
            m_LastRaidLabel = trGuildRaidInfo.Find("LastRaid").GetComponent<UILabel>();
            // Its collider is what Init enables and disables.
            m_StatisticsBtnBox = trGuildRaidInfo.Find("StatisticsBtn").GetComponent<BoxCollider>();
            
            // 길드 공성전 리스트
            Transform trGuildRaidList = m_Tr.Find("GuildRaidListArea");
            // This pool's grid path is "ScrollView/Grid", without the space used elsewhere.
            m_GridPool = GridPool<GuildRaidFrame>.CreateInstance(trGuildRaidList, "Pool", "GuildRaidFrame", "ScrollView/Grid", "ScrollView");

            // Notice used both for the switched-off state and for an empty raid list.
            m_NoticeLabel = m_Tr.Find("NoticeLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Decides the state from the contents switch on every show.
        /// </summary>
        public override void Init(object parameter = null)
        {
            base.Init(parameter);

            // Reads the Activate option and compares it with 0.
            int contents_switch = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildRaidKind.Activate);
            // Switched off: notice text, zero figures, statistics button blocked.
            if(contents_switch == m_InvalidGuildRaidRecord)
            {
                // The notice shows the update text.
                m_NoticeLabel.gameObject.SetActive(true);
                m_NoticeLabel.text = UIMgr.GetString("MSG_CONTENTS_SWITCH_TEXT_UPDATE");
                DefaultGuildRaidRecord();
                // Disabling the collider blocks the statistics button.
                m_StatisticsBtnBox.enabled = false;
            }
            else
            {
                // Switched on: hide the notice, allow statistics, then load list and record.
                m_NoticeLabel.gameObject.SetActive(false);
                // Re-enabled because an earlier show may have disabled it.
                m_StatisticsBtnBox.enabled = true;
                //서버에 길드(공성전)명예의전당 요청
                if (GameMgr.Guild.m_bSendGuildRaidHistory == true
                && GameMgr.Guild.m_GuildRaidHistoryList.Count > 0)
                {
                    // History is reused only when it was requested before and is non-empty;
                    // otherwise it is requested again.
                    RefreshGuildRaidList();
                }
                else
                {
                    // The raid history request takes the server type enum directly, without the
                    // byte cast used by the other requests.
                    GameMgr.Network.SendGuildRaidHistory(ServerType.Zone);
                    GameMgr.UI.OpenWaitIndicator();
                }
                //서버에 길드(공성전)정보 요청
                GameMgr.Network.SendGuildRaidRecord(ServerType.Zone);
                // The record is requested on every show with the switch on, whatever the history
                // cache holds. A second wait indicator request follows it.
                GameMgr.UI.OpenWaitIndicator();
            }
        }

        /// <summary>
        /// Returns the raid rows to the pool.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            m_GridPool.ClearGrid();
        }

        /// <summary>
        /// Fills the record labels from GameMgr.Guild.m_GuildRaidRecord.
        /// </summary>
        public void RefreshGuildRaidRecord()
        {
            // Points, ranking and play count are shown as plain numbers.
            m_RaidPointLabel.text = UIMgr.MakeCommaNum(GameMgr.Guild.m_GuildRaidRecord._Point);
            m_RaidRankingLabel.text = UIMgr.MakeCommaNum(GameMgr.Guild.m_GuildRaidRecord._Ranking);
            m_RaidOpenLabel.text = UIMgr.MakeCommaNum(GameMgr.Guild.m_GuildRaidRecord._PlayCnt);
            // The completion rate is a fraction shown times 100, with 2 as the formatting
            // argument.
            m_ClearrateLabel.text = UIMgr.MakeCommaNum(GameMgr.Guild.m_GuildRaidRecord._CompleteRate * 100f, 2);

            // Most-played raid name, or empty when its table id has no row.
            TableGuildRaidData tableGuildRaidData = GameMgr.TableGuildRaid.Get(GameMgr.Guild.m_GuildRaidRecord._MostPlayTid);
            if (tableGuildRaidData != null)
            {
                m_OftenRaidLabel.text = UIMgr.GetString(tableGuildRaidData.Name);
            }
            else
            {
                m_OftenRaidLabel.text = string.Empty;
            }

            // The same lookup for the last raid played.
            tableGuildRaidData = GameMgr.TableGuildRaid.Get(GameMgr.Guild.m_GuildRaidRecord._LastPlayTid);
            if (tableGuildRaidData != null)
            {
                m_LastRaidLabel.text = UIMgr.GetString(tableGuildRaidData.Name);
            }
            else
            {
                m_LastRaidLabel.text = string.Empty;
            }
        }

        /// <summary>
        /// Placeholder values while the content is off: zeros and empty raid names.
        /// </summary>
        public void DefaultGuildRaidRecord()
        {
            string defaultValue = UIMgr.MakeCommaNum(0);
            m_RaidPointLabel.text = defaultValue;
            m_RaidRankingLabel.text = defaultValue;
            m_RaidOpenLabel.text = defaultValue;
            m_ClearrateLabel.text = defaultValue;
            m_OftenRaidLabel.text = string.Empty;
            m_LastRaidLabel.text = string.Empty;
        }

        /// <summary>
        /// Rebuilds the raid rows and toggles the notice by whether any row was added.
        /// </summary>
        public void RefreshGuildRaidList()
        {
            // Old rows return to the pool first.
            m_GridPool.ClearGrid();

            // One row per stored raid.
            for (int i = 0; i < GameMgr.Guild.m_GuildRaidHistoryList.Count; ++i)
            {
                GuildRaidFrame frame = m_GridPool.GetFrameInstance() as GuildRaidFrame;
                frame.Init(GameMgr.Guild.m_GuildRaidHistoryList[i]);
                m_GridPool.AddToGrid(frame);
            }
            // Refreshes the grid after the rows are added.
            m_GridPool.RefreshGrid();

            // Despite its name, this is true when the grid is empty; the notice then shows.
            bool isData = (m_GridPool.GridCount == 0);
            // The notice is visible exactly when there are no rows.
            m_NoticeLabel.gameObject.SetActive(isData);
            if (isData)
            {
                m_NoticeLabel.text = UIMgr.GetString("&(UI_GUILD_GUILDRAID_DESC)");
            }
        }

        /// <summary>
        /// One past raid: name, points out of maximum, and end time.
        /// </summary>
        public class GuildRaidFrame : GridFrameBase
        {
            private UILabel m_NameLabel;
            private UILabel m_PointLabel;
            private UILabel m_EndTimeLabel;

            /// <summary>
            /// Finds the three labels and the UI_Data.
            /// </summary>
            public GuildRaidFrame(GameObject root, Transform parent) : base(root, parent)
            {
                m_Data = m_tr.GetComponent<UI_Data>();
                m_NameLabel = m_tr.Find("NameLabel").GetComponent<UILabel>();
                m_PointLabel = m_tr.Find("PointLabel").GetComponent<UILabel>();
                m_EndTimeLabel = m_tr.Find("EndTimeLabel").GetComponent<UILabel>();
            }

            /// <summary>
            /// Fills a row from one raid history entry.
            /// </summary>
            public void Init(GuildRaidHistory guildRaidHistory)
            {
                // The table id is stored beside the raid key.
                m_Data.m_UInt32 = guildRaidHistory._Tid;
                // Raid key, the ulong that Callback_GuildRaid_ClickBattleInfoBtn takes.
                m_Data.m_UInt64 = guildRaidHistory._RaidKey;
                // The name is set only when a table row exists, so a reused row can keep an older
                // name.
                TableGuildRaidData tableGuildRaidData = GameMgr.TableGuildRaid.Get(guildRaidHistory._Tid);
                if (tableGuildRaidData != null)
                {
                    m_NameLabel.text = UIMgr.GetString(tableGuildRaidData.Name);
                }
                // Points are shown against the raid's maximum.
                m_PointLabel.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", guildRaidHistory._Point, guildRaidHistory._PointMax);
                // End time from its FILETIME, in the "ago" text.
                m_EndTimeLabel.text = UIMgr.GetString("MSG_COMMON_TIMEEND", UIMgr.DisplayLogoutTime(TimeUtil.FileTimeToLong(guildRaidHistory._EndTime)));
            }

            /// <summary>
            /// Nothing to reset; Init overwrites each field it uses.
            /// </summary>
            public override void Clear()
            {
            }
        }
    }
    #endregion

    #region - Unity & WrapUIBase
    /// <summary>
    /// Registers the window under the name "UIGuild", the name every PageBase looks up, and numbers
    /// the tabs.
    /// </summary>
    private void Awake()
    {
        // The second argument is false.
        Init( "UIGuild", false );
        // Each tab's UI_Data gets its index and every highlight starts off.
        for( int i = 0; i < MAX_TAB_COUNT; ++i )
        {   m_MainTab[i].GetComponent<UI_Data>().m_Int32 = i;
            m_MainTabSelected[i].SetActive( false );
        }
    }

    /// <summary>
    /// Builds the pages and windows from fixed child paths and loads the gift cooldown.
    /// </summary>
    public override void InitData()
    {
        // The base InitData runs first.
        base.InitData();

        // Each line stores one page both in m_Pages and in its named field, so the two references
        // are the same object.
        m_Pages[(int)Page.Visit]         = m_VisitPage      = new VisitPage( m_Transform.Find( "ScreenArea/Contents/ContentArea/VisitGuild" ).gameObject );
        m_Pages[(int)Page.History]       = m_HistoryPage    = new HistoryPage( m_Transform.Find( "ScreenArea/Contents/ContentArea/GuildHistory" ).gameObject );
        m_Pages[(int)Page.Search]        = m_SearchPage     = new SearchPage( m_Transform.Find( "ScreenArea/Contents/ContentArea/SearchGuild" ).gameObject );
        m_Pages[(int)Page.Create]        = m_CreatePage     = new CreatePage( m_Transform.Find( "ScreenArea/Contents/ContentArea/CreateGuild" ).gameObject );
        m_Pages[(int)Page.Manage]        = m_ManagePage     = new ManagePage( m_Transform.Find( "ScreenArea/Contents/ContentArea/ManageGuild" ).gameObject );
        m_Pages[(int)Page.BattleLibrary] = m_BattlePage     = new BattleLibraryPage( m_Transform.Find( "ScreenArea/Contents/ContentArea/BattleLibrary" ).gameObject );
        m_Pages[(int)Page.Readme]        = m_ReadmePage     = new ReadmePage( m_Transform.Find( "ScreenArea/Contents/ContentArea/Readme" ).gameObject );
        m_Pages[(int)Page.GuildBuff]     = m_GuildBuffPage  = new GuildBuffPage( m_Transform.Find( "ScreenArea/Contents/ContentArea/GuildBuff" ).gameObject );
        m_Pages[(int)Page.GuildWar]      = m_GuildWarPage   = new GuildWarPage( m_Transform.Find( "ScreenArea/Contents/ContentArea/GuildWar" ).gameObject );

        // The windows are built here but not added to m_Pages.
        m_EmblemEditWnd     = new EmblemEditWnd( m_Transform.Find( "ScreenArea/GuildEmblemEditWnd" ).gameObject );
        m_SearchOptionWnd   = new SearchOptionWnd( m_Transform.Find( "ScreenArea/GuildSearchOptionWnd" ).gameObject );
        m_GiftMsgBox        = new GiftMsgBox( m_Transform.Find( "ScreenArea/GuildGiftMsgBox" ).gameObject );

        // Reads the gift cooldown once the pages exist.
        InitManageData();
    }

    /// <summary>
    /// Opens on the first tab after the per-open setup.
    /// </summary>
    public override bool Open( params object[] param )
    {
        // If the base window refuses to open, nothing else runs.
        if( !base.Open( param ) )
        {   return false;
        }

        // Hides windows, sets up the tabs and starts the one-second timer before any page is
        // shown.
        OpenInit();
        // Tab 0 is the player's guild in the four-tab layout, and Search otherwise.
        Callback_ChangeMainTab( 0 );

        // During the structure-info tutorial, opening this screen moves the tutorial to its end
        // step.
        if( GameMgr.Tutorial.IsPlayTutorial( TutorialMgr.TutorialKind.StructureInfo ) )
        {   GameMgr.Tutorial.SetStructureInfoStep( TutorialMgr.StructureInfoStep.StructureInfoEnd );
        }
        // Reports that the window opened.
        return true;
    }

    // 특정 길드 정보로 열기
    public void Open( GuildInfoEx info )
    {
        // Opens straight onto a given guild, used for example when a battle ends while a guild was
        // being viewed.
        if( info == null )
        {   GameMgr.Message.SimpleMsgBox( "Error", "param:info == null in GuildUI::Open(GuildInfoEx info)" );
            return;
        }

        // The base Open result is not checked here.
        base.Open();
        // Same per-open setup as the other Open.
        OpenInit();

        // Set before ShowPage so the Visit Init, which runs first in ShowPage's loop, sees it.
        m_VisitPage.VisitGuildInfo = info;
        // Compares by guild number.
        bool myGuild = GameMgr.Guild.IsMyGuild( m_VisitPage.VisitGuildInfo._GuildNo );
        // In the four-tab layout the player's own guild highlights tab 0 and any other guild tab
        // 3, the search tab. With fewer tabs, tab 0 is already the search tab.
        SelectTabImg( m_CurrTabCount > 3 ? ( myGuild ? 0 : 3 ) : 0 );
        // Another guild is shown with true, which keeps VisitGuildInfo and shows the back button
        // to Search.
        ShowPage( (int)Page.Visit, !myGuild );
    }

    /// <summary>
    /// Setup shared by both Open overloads.
    /// </summary>
    private void OpenInit()
    {
        // All three windows start hidden on every open.
        m_EmblemEditWnd.Hide();
        m_SearchOptionWnd.Hide();
        m_GiftMsgBox.Hide();
        // The tab layout can change between opens, for example after joining a guild.
        RefreshTabName();
        // Recomputes the next gift time from the guild's stored last gift time.
        RefreshLastGiftTime();

        // Guild point and medal figures are requested only for members.
        if( GameMgr.Guild.IsGuildMember() )
        {   GameMgr.Network.SendGuildPoint( (byte)ServerType.Zone, GameMgr.Guild.MyGuildInfoEx._GuildNo );
            GameMgr.Network.SendGuildMedal( (byte)ServerType.Zone, GameMgr.Guild.MyGuildInfoEx._GuildNo );
        }

        // Starts the one-second refresh of buff timers. Close cancels it.
        InvokeRepeating( "Invoke_Update", 0f, 1f );
    }

    /// <summary>
    /// Subscribes to guild name changes. OnDestroy removes the handler again.
    /// </summary>
    private void Start()
    {
        // Registers the name-change handler.
        RegisterCallback();
    }

    /// <summary>
    /// Removes the handler added in Start.
    /// </summary>
    private void OnDestroy()
    {
        UnregisterCallback();
    }

    /// <summary>
    /// Stops the timer and clears the current page once the base window has closed.
    /// </summary>
    public override bool Close()
    {
        // If the base refuses to close, the state below is kept.
        if( !base.Close() )
        {   return false;
        }

        // Calls LastSelect on the object selector after the window closes.
        GameMgr.ObjectSelector.LastSelect();
        // Stops the timer started in OpenInit.
        CancelInvoke( "Invoke_Update" );
        // Max marks that no page is showing.
        m_CurrentPage = Page.Max;
        return true;
    }

    /// <summary>
    /// Runs hold-to-repeat for the search option buttons only while the search page is visible.
    /// </summary>
    private void Update()
    {
        // The option window sits over the search page, so this covers its held buttons.
        if( m_SearchPage.IsShow() )
        {   UpdateSearchOptionPress();
        }
    }

    /// <summary>
    /// Only defers to the base.
    /// </summary>
    public override void onBattleStart()
    {
        base.onBattleStart();
    }

    /// <summary>
    /// After a battle, reopens the screen on the guild being viewed if there was one; otherwise
    /// uses the default behavior.
    /// </summary>
    public override void onBattleEnd()
    {
        // VisitGuildInfo still being set means the battle started from the Visit page, such as a
        // member visit.
        if( m_VisitPage.VisitGuildInfo == null )
        {   base.onBattleEnd();
        }
        else
        {   Open( m_VisitPage.VisitGuildInfo );
        }
    }
    #endregion

    #region - page & tab
    /// <summary>
    /// True only for the nine pages in m_Pages. PageBase.Show and Hide use it to tell pages, which
    /// switch instantly, from windows, which fade.
    /// </summary>
    public bool IsPage( PageBase pageBase )
    {
        // A reference comparison against each registered page.
        for( int i = 0; i < (int)Page.Max; ++i )
        {
            if( m_Pages[i] == pageBase )
            {   return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the first count tabs and hides the rest.
    /// </summary>
    private void RefreshTabCount( int count )
    {
        // Tabs at or past the count are hidden.
        for( int i = 0; i < MAX_TAB_COUNT; ++i )
        {   UtilGameObject.SetActive( m_MainTab[i], i < count );
        }
    }

    /// <summary>
    /// Chooses the tab layout. With a guild tower at or above the required level: members get four
    /// tabs (my guild, battle type 5, history, find guild) and non-members two (find guild, create
    /// guild). Otherwise there is one tab, find guild. For example, a required level of 3 with the
    /// tower at level 2 gives one tab, and tab 0 opens Search.
    /// </summary>
    private void RefreshTabName()
    {
        // Reset so every branch sets the count.
        m_CurrTabCount = 0;
        // The required tower level is read from a contents option on every open.
        int needTowerLevel = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildKind.NeedGuildTowerLvForJoin);
        // Both conditions, having a tower and its level, are needed for more than one tab.
        if( GameMgr.Guild.IsHavingGuildTower() && GameMgr.PcOwn.GetStructureLevel( StructureKind.GUILD_TOWER ) >= needTowerLevel )
        {
            // Members get the four-tab layout.
            if( GameMgr.Guild.IsGuildMember() )
            {   m_CurrTabCount = 4;
                m_TabName[0].text = UIMgr.GetString( "&(UI_GUILD_MYGUILD)" );
                m_TabName[1].text = UIMgr.GetString( "&(UI_BATTLE_TITLE_TYPE5)" );
                m_TabName[2].text = UIMgr.GetString( "&(UI_GUILD_HISTORY)" );
                m_TabName[3].text = UIMgr.GetString( "&(UI_GUILD_FINDGUILD)" );
            }
            else
            {   m_CurrTabCount = 2;
                // Non-members who meet the tower condition can search or create a guild.
                m_TabName[0].text = UIMgr.GetString( "&(UI_GUILD_FINDGUILD)" );
                m_TabName[1].text = UIMgr.GetString( "&(UI_GUILD_CREATEGUILD)" );
            }
        }
        else
        {   m_CurrTabCount = 1;
            m_TabName[0].text = UIMgr.GetString( "&(UI_GUILD_FINDGUILD)" );
        }

        // Shows only the tabs of the chosen layout.
        RefreshTabCount( m_CurrTabCount );
    }

    /// <summary>
    /// Returns the first tab whose highlight is active, or 0 when none is.
    /// </summary>
    internal int GetSelectedTabIndex()
    {
        // Scans all five highlights in order.
        for( int i = 0; i < MAX_TAB_COUNT; ++i )
        {
            if( m_MainTabSelected[i].activeSelf )
            {   return i;
            }
        }
        // Falls back to 0.
        return 0;
    }

    /// <summary>
    /// Highlights one tab: white text and an active overlay for the chosen index, gray and inactive
    /// for the rest.
    /// </summary>
    private void SelectTabImg( int index )
    {
        // Every tab is updated, so exactly one is highlighted when index is in range.
        for( int i = 0; i < MAX_TAB_COUNT; ++i )
        {   m_TabName[i].color = ( i == index ) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_GRAY;
            // The overlays are what GetSelectedTabIndex reads.
            UtilGameObject.SetActive( m_MainTabSelected[i], i == index );
        }
    }

    /// <summary>
    /// Shows one page and hides the rest, then records it as current. Pages are visited in index
    /// order, and every non-target page is hidden even if already hidden, so its Clear runs again.
    /// </summary>
    private void ShowPage( int index, object parameter = null )
    {
        // Visit is index 0, so when it is the target it is shown and initialized before any other
        // page's Clear runs.
        for( int i = 0; i < (int)Page.Max; ++i )
        {   m_Pages[i].SetShow( index == i, parameter );
        }
        // The index becomes the current page, which Callback_Back uses.
        m_CurrentPage = (Page)index;
    }

    /// <summary>
    /// Called once a second by InvokeRepeating from OpenInit.
    /// </summary>
    private void Invoke_Update()
    {
        // The buff page skips the refresh while hidden.
        if( m_GuildBuffPage != null )
        {   m_GuildBuffPage.RefreshRemainTime();
        }
    }

    /// <summary>
    /// Subscribes to the guild manager's name-change event.
    /// </summary>
    private void RegisterCallback()
    {
        // Hooks CallbackChageGuildName into the event.
        GameMgr.Guild.m_ChangeGuildName += CallbackChageGuildName;
    }

    /// <summary>
    /// Unsubscribes the same handler.
    /// </summary>
    private void UnregisterCallback()
    {
        GameMgr.Guild.m_ChangeGuildName -= CallbackChageGuildName;
    }
    #endregion
    
    #region - public method    
    /// <summary>
    /// These forwarders hand new data to their page without checking whether it is visible, unlike
    /// RefreshSearchGuildResult and the visit-page forwarders further down.
    /// </summary>
    public void RefreshSharedBattleList()
    {
        m_BattlePage.RefreshSharedBattleList();
    }

    public void RefreshGuildRaidRecord()
    {
        m_GuildRaidPage.RefreshGuildRaidRecord();
    }

    public void RefreshGuildRaidList()
    {
        m_GuildRaidPage.RefreshGuildRaidList();
    }

    public void RefreshGuildWarList()
    {
        m_GuildWarPage.RefreshGuildWarList();
    }

    public void RefreshHistoryList()
    {
        m_HistoryPage.RefreshHistoryList();
    }

    /// <summary>
    /// Converts the gift cooldown contents option from seconds to a TimeSpan.
    /// </summary>
    public void InitManageData()
    {
        // The option value is read as seconds.
        m_GiftCoolTime = TimeSpan.FromSeconds( (double)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildKind.MedalGiftCoolTimeSec) );
    }

    /// <summary>
    /// Recomputes both gift times. For example, a last gift at 12:00 UTC with a 3600-second
    /// cooldown gives a next gift time of 13:00.
    /// </summary>
    public void RefreshLastGiftTime()
    {
        // The stored time is a FILETIME, converted to UTC.
        m_LastGiftTime = TimeUtil.FileTimeToDateTimeUtc( GameMgr.Guild.MyGuildInfoEx._MedalGiftTime );
        // The next time is the last time plus the cooldown.
        m_NextGiftTime = m_LastGiftTime + m_GiftCoolTime;
    }

    /// <summary>
    /// Results are drawn only while the search page is visible.
    /// </summary>
    public void RefreshSearchGuildResult()
    {
        // Results that come in after the user leaves the page are not drawn.
        if( m_SearchPage.IsShow() )
        {   m_SearchPage.RefreshSearchGuildResult();
        }
    }

    /// <summary>
    /// Updates the command buttons only while the Visit page is visible.
    /// </summary>
    public void RefreshCommandBtn()
    {
        if( m_VisitPage.IsShow() )
        {   m_VisitPage.RefreshCommandBtn();
        }
    }

    /// <summary>
    /// Rebuilds the member list only while the Visit page is visible.
    /// </summary>
    public void RefreshMemberList()
    {
        if( m_VisitPage.IsShow() )
        {   m_VisitPage.RefreshMemberList();
        }
    }

    /// <summary>
    /// Closes the member pop-up after a grade or kick request.
    /// </summary>
    private void Visit_CloseUserMenu()
    {
        m_VisitPage.UserMenu.Close();
    }
    #endregion

    #region - 검색 조건 버튼 누르고 있기
    /// <summary>
    /// Called every frame while the search page shows. It advances every button that is held.
    /// </summary>
    private void UpdateSearchOptionPress()
    {
        // One pass per option index.
        for( int i = 0; i < (int)SearchPage.SearchOptionIdx.Max; ++i )
        {
            // Buttons that are not held are skipped.
            if( !m_SearchPage.m_Pressed[i] )
            {   continue;
            }
            // Steps and timers are handled per button.
            DoPressSearchOption( i );
        }
    }

    /// <summary>
    /// Press-and-hold state for one button. Frame 1 of a press (timer 0) runs the step once. After
    /// 0.5 s the button turns into a repeater with the timer set to 0.1, so the next frame steps
    /// again, and afterwards it steps each time the timer passes 0.1 and resets.
    /// </summary>
    private void DoPressSearchOption( int idx )
    {
        // 더 이상 누를 수 없으면 뗀 것으로 처리
        if( !IsEnableBtn( idx ) )
        {   OnReleaseSearchOption( idx );
            // A button that became disabled, for example at the range limit, is released here so
            // it stops repeating.
            return;
        }

        // Repeating buttons step on each 0.1 s interval.
        if( m_SearchPage.m_Repeats[idx] )
        {
            // The step runs only once the timer passes the interval.
            if( m_SearchPage.m_Timers[idx] > RepeatTime )
            {   m_SearchPage.m_onPress[idx]();
                // The timer restarts after each repeat step.
                m_SearchPage.m_Timers[idx] = 0f;
            }
        }
        else if( m_SearchPage.m_Timers[idx] == 0f )
        {   m_SearchPage.m_onPress[idx]();
        }
        else if( m_SearchPage.m_Timers[idx] > PressTime )
        {   m_SearchPage.m_Repeats[idx] = true;
            // Starting the timer at the interval makes the first repeat step happen on the next
            // frame.
            m_SearchPage.m_Timers[idx] = RepeatTime;
        }

        // Added every frame the button is held, including frames that stepped.
        m_SearchPage.m_Timers[idx] += Time.smoothDeltaTime;
    }

    /// <summary>
    /// Maps an option index to the matching button's enabled flag in the option window.
    /// </summary>
    private bool IsEnableBtn( int idx )
    {
        // Switches on the option index.
        switch( (SearchPage.SearchOptionIdx)idx )
        {
        case SearchPage.SearchOptionIdx.LadderLimitPrev:    return m_SearchOptionWnd.IsEnablePrevLadderLimit;
        case SearchPage.SearchOptionIdx.LadderLimitNext:    return m_SearchOptionWnd.IsEnableNextLadderLimit;
        case SearchPage.SearchOptionIdx.MinMemberPrev:      return m_SearchOptionWnd.IsEnablePrevMinMember;
        case SearchPage.SearchOptionIdx.MinMemberNext:      return m_SearchOptionWnd.IsEnableNextMinMember;
        case SearchPage.SearchOptionIdx.MaxMemberPrev:      return m_SearchOptionWnd.IsEnablePrevMaxMember;
        case SearchPage.SearchOptionIdx.MaxMemberNext:      return m_SearchOptionWnd.IsEnableNextMaxMember;
        case SearchPage.SearchOptionIdx.MinLevelPrev:       return m_SearchOptionWnd.IsEnablePrevMinLevel;
        case SearchPage.SearchOptionIdx.MinLevelNext:       return m_SearchOptionWnd.IsEnableNextMinLevel;
        case SearchPage.SearchOptionIdx.MaxLevelPrev:       return m_SearchOptionWnd.IsEnablePrevMaxLevel;
        case SearchPage.SearchOptionIdx.MaxLevelNext:       return m_SearchOptionWnd.IsEnableNextMaxLevel;
        // An unknown index counts as disabled, which releases it on the next frame.
        default:                                            return false;
        }
    }

    /// <summary>
    /// Records a press. The first step happens in the next Update, not here.
    /// </summary>
    private void OnPresseSearchOption( int idx, SearchPage.OnPressDelegate fnPress )
    {
        // The step to run is set on every press.
        m_SearchPage.m_onPress[idx] = fnPress;
        // Update picks the button up from this flag.
        m_SearchPage.m_Pressed[idx] = true;
    }

    /// <summary>
    /// Resets all three values so the next press starts with a single step again.
    /// </summary>
    private void OnReleaseSearchOption( int idx )
    {
        m_SearchPage.m_Pressed[idx] = false;
        m_SearchPage.m_Repeats[idx] = false;
        m_SearchPage.m_Timers[idx]  = 0f;
    }
    #endregion

    #region - callback

    #region - main tab

    /// <summary>
    /// Highlights the tab and shows its page. In the four-tab layout tab n is page n; with fewer
    /// tabs tab n is page n + 3, so tab 0 opens Search and tab 1 opens Create.
    /// </summary>
    public void Callback_ChangeMainTab( int tab )
    {
        // The mapping depends on m_CurrTabCount, so RefreshTabName must run first, as OpenInit
        // does.
        int pageNo = m_CurrTabCount > 3? tab : tab + 3;

        // Highlights the tab before the page switch.
        SelectTabImg(tab);
        // No parameter, so the Visit page shows the player's own guild.
        ShowPage(pageNo);
    }

    /// <summary>
    /// Back goes to the first handler that takes it: emblem window, then search option window, then
    /// the current page, then the base window.
    /// </summary>
    public override void Callback_Back()
    {
        // An open emblem window closes first.
        if( m_EmblemEditWnd.Back() )
        {
            return;
        }

        // Then an open option window.
        if( m_SearchOptionWnd.Back() )
        {
            return;
        }

        // Indexes m_Pages with the current page, so this needs a page to be showing, which is the
        // case while the screen is open.
        if( m_Pages[(int)CurrentPage].Back() )
        {
            return;
        }

        // No handler took the press, so the base behavior runs.
        base.Callback_Back();
    }

    #endregion

    #region - search page

    /// <summary>
    /// Closes the whole screen.
    /// </summary>
    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// Enables the given button when the name has at least one character, as used for the create
    /// button.
    /// </summary>
    public void Callback_CheckGuildNameLength( string guildName, UIButton btn )
    {
        // An empty name leaves the button disabled.
        btn.isEnabled = ( 0 < guildName.Length );
    }

    #endregion

    #region - visit page
    /// <summary>
    /// Asks a non-member to confirm joining the guild shown, then closes the screen while the box
    /// stays up.
    /// </summary>
    public void Callback_Visit_ClickSignIn()
    {
        // 이미 길드 가입자
        if (GameMgr.Guild.IsGuildMember())
        {   return;
        }

        // The title and message name the guild, read after casting to GuildInfo.
        MessageBox.Param param = new MessageBox.Param(
            UIMgr.GetString( "&(UI_GUILD_COMMAND_SIGNIN)" ),
            UIMgr.GetString( "MSG_GUILD_BOX_SIGNIN", ((GuildInfo)m_VisitPage.VisitGuildInfo)._GuildNm ),
            null, MessageBox.MsgBoxStyle.Default, true );

        // The guild number rides in the button's parameters, and MsgCB_Visit_SignIn_OK reads it
        // back.
        param += new MessageBox.ButtonInfo( MsgCB_Visit_SignIn_OK, UIMgr.GetString( "&(UI_GUILD_COMMAND_SIGNIN)" ), new object[] { ((GuildInfo)m_VisitPage.VisitGuildInfo)._GuildNo }, true );
        param += new MessageBox.ButtonInfo();

        // Shows the confirmation box.
        GameMgr.Message.MessageBoxUI( param );

        // The screen closes before the user answers.
        Close();
    }
    /// <summary>
    /// Reads the guild number from the button parameters and sends the join request.
    /// </summary>
    private void MsgCB_Visit_SignIn_OK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {   GameMgr.UI.OpenWaitIndicator();
        // Receives the button parameters.
        object[] k_btn = null;
        // Without parameters only the wait indicator opens and no request goes out.
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out k_btn))
        {   GameMgr.Network.SendGuildJoin((byte)ServerType.Zone, (uint)k_btn[0]);
        }
    }

    /// <summary>
    /// Opens the battle library for the player's own guild only.
    /// </summary>
    public void Callback_Visit_ClickBattleLibrary()
    {
        // A guild other than the player's is ignored.
        if( GameMgr.Guild.IsMyGuild( m_VisitPage.VisitGuildInfo._GuildNo ) == false )
        {
            return;
        }

        // Shows the library page with no parameter.
        ShowPage( (int)Page.BattleLibrary );
    }

    /// <summary>
    /// Asks the member to confirm leaving the guild shown, then closes the screen.
    /// </summary>
    public void Callback_Visit_ClickLeave()
    {
        if( GameMgr.Guild.IsMyGuild( m_VisitPage.VisitGuildInfo._GuildNo ) == false )
        {
            return;
        }

        // Confirmation text names the guild.
        MessageBox.Param param = new MessageBox.Param(
            UIMgr.GetString( "&(UI_GUILD_COMMAND_LEAVE)" ),
            UIMgr.GetString("MSG_GUILD_BOX_LEAVE", ((GuildInfo)m_VisitPage.VisitGuildInfo)._GuildNm),
            null, MessageBox.MsgBoxStyle.Default, true );

        param += new MessageBox.ButtonInfo( MsgCB_Visit_Leave_OK, UIMgr.GetString( "&(UI_GUILD_COMMAND_LEAVE)" ), new object[] { ((GuildInfo)m_VisitPage.VisitGuildInfo)._GuildNo }, true );
        param += new MessageBox.ButtonInfo();

        GameMgr.Message.MessageBoxUI( param );

        // The screen closes before the user answers.
        Close();
    }
    /// <summary>
    /// The last remaining member deletes the guild; anyone else just leaves.
    /// </summary>
    private void MsgCB_Visit_Leave_OK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {   GameMgr.UI.OpenWaitIndicator();
        // A member count of 1 means the player is alone, so the guild is deleted instead.
        if (GameMgr.Guild.MyGuildInfoEx._MemberCnt == 1)
        {   GameMgr.Network.SendGuildDelete( (byte)ServerType.Zone, GameMgr.Guild.MyGuildInfoEx._GuildNo );
        }
        else
        {   GameMgr.Network.SendGuildOut( (byte)ServerType.Zone );
        }
    }

    /// <summary>
    /// Opens management for a master or elder of the guild shown.
    /// </summary>
    public void Callback_Visit_ClickManagement()
    {
        // A guild other than the player's is ignored.
        if( GameMgr.Guild.IsMyGuild( m_VisitPage.VisitGuildInfo._GuildNo ) == false )
        {   return;
        }

        // 길드 마스터 or 서브 길드 마스터
        if( GameMgr.Guild.IsGuildElder() || GameMgr.Guild.IsGuildMaster() )
        {
            // Other grades get nothing.
            ShowPage( (int)Page.Manage );
        }
    }

    // 길드원 영지 방문
    public void Callback_Visit_ClickVisitUser( long userNo )
    {
        // Registers the battle start and end events before the scouting battle starts.
        UtilGameUI.AddBattleStartEndEvent();
        // Starts a scout battle against the member. After it, onBattleEnd reopens this screen on
        // the guild being viewed.
        GameMgr.ProcGame.SendBattleScouting( BattleType.Scout, userNo, true, 0ul );
    }

    /// <summary>
    /// Shows the help page.
    /// </summary>
    public void Callback_Visit_ClickHelp()
    {
        ShowPage( (int)Page.Readme );
    }

    /// <summary>
    /// Shows the guild level panel.
    /// </summary>
    public void Callback_Visit_ClickLv()
    {
        m_VisitPage.OpenGuildLvInfo();
    }

    // 길드원 눌렀을 때 옆에 나오는 패널 보여줌
    public void Callback_Visit_OpenUserMenu( int index )
    {
        // index is the row position stored by RefreshMemberList and must be valid for
        // ShowingGuildMembers.
        m_VisitPage.OpenUserMenu( GameMgr.Guild.ShowingGuildMembers[index] );
    }

    // 마스터 임명
    public void Callback_Visit_MakeToMaster( object pcNo )
    {   GameMgr.UI.OpenWaitIndicator();
        // pcNo arrives boxed from MakeCallback and is unboxed as long. The request asks for master
        // grade.
        GameMgr.Network.SendGuildMemberGrade( (byte)ServerType.Zone, (long)pcNo, (byte)GuildMemberGrade.GRADE_MASTER );
        // The pop-up closes right after the request.
        Visit_CloseUserMenu();
    }
    // 서브 마스터 임명
    public void Callback_Visit_MakeToElder( object pcNo )
    {
        // Requests elder grade for the member.
        GameMgr.UI.OpenWaitIndicator();
        GameMgr.Network.SendGuildMemberGrade( (byte)ServerType.Zone, (long)pcNo, (byte)GuildMemberGrade.GRADE_ELDER );
        Visit_CloseUserMenu();
    }
    // 일반 길드원으로 강등
    public void Callback_Visit_MakeToMember( object pcNo )
    {
        // Requests common grade, a demotion.
        GameMgr.UI.OpenWaitIndicator();
        GameMgr.Network.SendGuildMemberGrade( (byte)ServerType.Zone, (long)pcNo, (byte)GuildMemberGrade.GRADE_COMMON );
        Visit_CloseUserMenu();
    }
    // 강퇴
    public void Callback_Visit_Kick( object pcNo )
    {   GameMgr.UI.OpenWaitIndicator();
        // Requests the member's removal.
        GameMgr.Network.SendGuildKickout( (byte)ServerType.Zone, (long)pcNo );
        Visit_CloseUserMenu();
    }

    /// <summary>
    /// Opens the army request screen by name.
    /// </summary>
    public void Callback_Visit_ClickRequestArmy()
    {
        // The screen is opened by its UI name.
        GameMgr.UI.Open( "UIGuildRequestArmy" );
    }
    
    /// <summary>
    /// Opens the buff page only for the player's own guild and only when the buff content switch is
    /// on.
    /// </summary>
    public void Callback_Visit_ClickGuildBuff()
    {
        // Other guilds are ignored.
        if( GameMgr.Guild.IsMyGuild( m_VisitPage.VisitGuildInfo._GuildNo ) == false )
        {   return;
        }

        // 길드 버프 오픈 여부 체크
        if( !GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.GuildBuff) )
        {
            return;
        }
        // Shows the buff page.
        ShowPage((int)Page.GuildBuff);
    }

    #endregion
    #region - manage page
    
    /// <summary>
    /// Updates the description counter on the manage page.
    /// </summary>
    public void Callback_Manage_ChangeDesc()
    {
        m_ManagePage.RefreshDescCount();
    }

    /// <summary>
    /// Opens the emblem window on the manage page's emblem, so saving writes back to that page.
    /// </summary>
    public void Callback_Manage_ClickEditEmblem()
    {
        // Page.Manage becomes the window's TargetPage.
        m_EmblemEditWnd.Show( Page.Manage, m_ManagePage.GuildEmblem );
    }

    /// <summary>
    /// Both join-type buttons toggle, because there are only two types.
    /// </summary>
    public void Callback_Manage_ClickPrevJointype()
    { 
        // Prev and Next do the same thing.
        m_ManagePage.SwapJoinType();
    }
    public void Callback_Manage_ClickNextJointype()
    {
        m_ManagePage.SwapJoinType();
    }

    /// <summary>
    /// Ladder limit steps wrap around in the manage page.
    /// </summary>
    public void Callback_Manage_ClickPrevLadderLimit()
    {
        m_ManagePage.PrevLadderLimit();
    }
    public void Callback_Manage_ClickNextLadderLimit()
    {
        m_ManagePage.NextLadderLimit();
    }

    /// <summary>
    /// Empty handler.
    /// </summary>
    public void Callback_Manage_ClickChangeRegion()
    {
    }

    /// <summary>
    /// Sends the edited guild info, shows a notice and closes the screen. If the modify switch is
    /// off it only closes.
    /// </summary>
    public void Callback_Manage_ClickChangeGuildInfo()
    {   if(!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.GuildInfoModify))
        {   Close();
            return;
        }
        // Sends the description, emblem, join type and ladder limit.
        m_ManagePage.SendModifiedGuildInfo();
        // The notice shows right away, before any server reply.
        GameMgr.Message.NoticeMessageUI( UIMgr.GetString("MSG_GUILD_MODIFIED", GameMgr.Guild.MyGuildInfoEx._GuildNm) );
        // The screen closes after sending.
        Close();
    }

    /// <summary>
    /// Accepts a join request by PcNo.
    /// </summary>
    public void Callback_Manage_ClickAcceptMember( long pcNo )
    {
        GameMgr.UI.OpenWaitIndicator();
        // true accepts.
        GameMgr.Network.SendGuildJoinQResponse( (byte)ServerType.Zone, pcNo, true );
    }

    /// <summary>
    /// Refuses a join request by PcNo.
    /// </summary>
    public void Callback_Manage_ClickRefuseMember( long pcNo )
    {
        GameMgr.UI.OpenWaitIndicator();
        GameMgr.Network.SendGuildJoinQResponse( (byte)ServerType.Zone, pcNo, false );
    }
    /// <summary>
    /// Only masters and elders can open a gift box; anyone else is ignored.
    /// </summary>
    public void Callback_Manage_ClickGift1()
    {
        // The same grade check is used by all three gift handlers.
        if( false == ( GameMgr.Guild.IsGuildElder() || GameMgr.Guild.IsGuildMaster() ) )
        {   return;
        }

        // The grade is passed boxed as the show parameter, and GiftMsgBox.Init unboxes it.
        m_GiftMsgBox.Show(GiftType.Grade1);
    }
    /// <summary>
    /// Same check, grade 2.
    /// </summary>
    public void Callback_Manage_ClickGift2()
    {
        if (false == (GameMgr.Guild.IsGuildElder() || GameMgr.Guild.IsGuildMaster()))
        {
            return;
        }

        m_GiftMsgBox.Show(GiftType.Grade2);
    }

    /// <summary>
    /// Same check, grade 3.
    /// </summary>
    public void Callback_Manage_ClickGift3()
    {
        if (false == (GameMgr.Guild.IsGuildElder() || GameMgr.Guild.IsGuildMaster()))
        {
            return;
        }

        m_GiftMsgBox.Show(GiftType.Grade3);
    }

    /// <summary>
    /// After the cash confirmation for a rename: sends the stored name if the player has enough
    /// cash, otherwise opens the cash shop.
    /// </summary>
    public void MsgBoxCallback_ChangeNameUseCashOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Read from the first button parameter.
        uint    curCash     = 0;
        uint    needCash    = 0;
        object[] param      = null;

        // Button parameters hold the current and needed cash as objects.
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {
            // Only non-null entries are converted.
            if (param[0] != null)
                curCash = Convert.ToUInt32(param[0]);
            // The needed cash decides the outcome.
            if (param[1] != null)
                needCash = Convert.ToUInt32(param[1]);
        }

        // Without button parameters needCash stays 0.
        if( GameMgr.Money.IsHavingEnoughCash(needCash) )
        {   GameMgr.Network.SendGuildUpdateName( (byte)ServerType.Zone, m_TempGuildName );
        }
        else
        {   GameMgr.ProcGame.OpenCashshopUI( showCashTab:true );
        }
    }
    /// <summary>
    /// Reads the typed name, checks it, and asks for cash confirmation before renaming.
    /// </summary>
    public void MsgBoxCallback_ChangeNameOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {   string      content     = string.Empty;
        // Receives the override parameters of the input box.
        object[]    param       = null;

        // The first override parameter is the input label whose text is the new name.
        if( null != _param && _param.TryGetValue(MessageMgr.ParamType.Override, out param))
        {   if(param[0] != null)                                        // 입력 창에 입력한 문자열
                content = (param[0] as UILabel).text;
        }
        
        // 유효하지 않은 문자열이면 처리 안함
        if( UIMgr.CheckValidName( GlobalType.NameType.Guild, content ) == false )
        {   return;
        }

        // 길드 이름 바꾸는데 캐시를 사용하므로 가진 캐시가 충분하지 않으면 캐시상점으로 보낸다.
        uint needCash = (uint)GameMgr.GameOption.GetContentsOption(132);

        // Kept for MsgBoxCallback_ChangeNameUseCashOK, which sends it.
        m_TempGuildName = content;
        // The cost comes from contents option 132 and is passed as both values of the cash box.
        MessageBox.Param msgParam = new MessageBox.CashParam( UIMgr.GetString( "&(UI_GUILD_CHAGENAME)" ), UIMgr.GetString( "MSG_GUILD_CHANGENAME_CONPIRM", content ), needCash, needCash, MsgBoxCallback_ChangeNameUseCashOK, null, null, true );
        // Shows the cash confirmation with true as the second argument.
        GameMgr.Message.MessageBoxUI( msgParam, true );
    }
    // 길드 이름 바꾸기
    public void Callback_Manage_ClickBtnChangeGuildName()
    {// 마스터가 아니면 메시지 박스 호출
        // Masters and elders pass this check; other grades get an explanation box.
        if( false == (GameMgr.Guild.IsGuildElder() || GameMgr.Guild.IsGuildMaster()))
        {   MessageBox.Param param = new MessageBox.Param( UIMgr.GetString( "&(UI_GUILD_CHAGENAME)" ), UIMgr.GetString( "&(UI_GUILD_CHANGENAME_NOTMASTER)" ), null, MessageBox.MsgBoxStyle.Default, false );
            GameMgr.Message.MessageBoxUI( param );
            return;
        }

        // Input box for the new name, with 16 as its last argument.
        MessageBox.Param inputMsgBoxParam = new MessageBox.InputParam( UIMgr.GetString( "&(UI_GUILD_CHAGENAME)" ), UIMgr.GetString( "&(UI_GUILD_CHANGENAME)" ), null, string.Empty, 16 );
        // A background click does not close it.
        inputMsgBoxParam.DontCloseByBGClick = true;
        // The OK button leads to MsgBoxCallback_ChangeNameOK.
        inputMsgBoxParam += new MessageBox.ButtonInfo( MsgBoxCallback_ChangeNameOK, string.Empty, null, true );
        GameMgr.Message.MessageBoxUI( inputMsgBoxParam );
    }
    #endregion
    #region - battle library page

    /// <summary>
    /// Requests the stored battle for a row of the battle library.
    /// </summary>
    public void Callback_BattleLibrary_ClickView( long pcNo, ulong infoKey )
    {
        // The player number and info key identify the battle.
        GameMgr.Network.SendBattleHistory( (byte)ServerType.Zone, pcNo, infoKey );
    }

    #endregion
    #region - guild search page
    /// <summary>
    /// Forwards the typed word. SendSearchPacket handles the placeholder and the 12-character cut.
    /// </summary>
    public void Callback_Search_ClickSearchBtn( string searchWord )
    {
        m_SearchPage.SendSearchPacket( searchWord );
    }

    /// <summary>
    /// Visits a guild from the search results by its number.
    /// </summary>
    public void Callback_Search_ClickVisitGuild( uint guildNo )
    {
        // Linear search of the current results.
        for( int i=0; i<GameMgr.Guild.SearchedGuilds.Count; ++i )
        {
            // Cast to GuildInfo to read the number.
            if( ((GuildInfo)GameMgr.Guild.SearchedGuilds[i])._GuildNo == guildNo )
            {
                // The first match is kept.
                m_VisitPage.VisitGuildInfo = GameMgr.Guild.SearchedGuilds[i];
                break;
            }
        }

        // With no match VisitGuildInfo keeps its previous value, normally null here because
        // showing the search page ran the Visit page's Clear, so nothing happens.
        if( m_VisitPage.VisitGuildInfo != null )
        {   ShowPage((int)Page.Visit, true);
        }
    }

    #endregion
    #region - guild create page

    /// <summary>
    /// Updates the description counter on the create page.
    /// </summary>
    public void Callback_Create_ChangeDesc()
    {
        m_CreatePage.RefreshDescCount();
    }

    /// <summary>
    /// Opens the emblem window on the create page's emblem, with Create as the target page.
    /// </summary>
    public void Callback_Create_ClickEditEmblem()
    {        
        // Saving then writes into the create page.
        m_EmblemEditWnd.Show( Page.Create, m_CreatePage.GuildEmblem );
    }

    /// <summary>
    /// Both join-type buttons toggle.
    /// </summary>
    public void Callback_Create_ClickPrevJoinType()
    {
        m_CreatePage.SwapJoinType();
    }
    public void Callback_Create_ClickNextJoinType()
    {
        m_CreatePage.SwapJoinType();
    }

    /// <summary>
    /// Ladder limit steps wrap around on the create page.
    /// </summary>
    public void Callback_Create_ClickPrevLadderLimit()
    {
        m_CreatePage.PrevLadderLimit();
    }
    public void Callback_Create_ClickNextLadderLimit()
    {
        m_CreatePage.NextLadderLimit();
    }

    public void Callback_Create_ClickRegionChange()
    {

    }

    /// <summary>
    /// Creates a guild after checking the name and the gold. With enough gold it sends at once. A
    /// money cap problem shows a box. A shortfall offers to pay with cash.
    /// </summary>
    public void Callback_Create_ClickCreateGuild()
    {
        // 유효하지 않은 문자열이면 처리 안함
        if( UIMgr.CheckValidName( GlobalType.NameType.Guild, m_CreatePage.m_InputGuildName ) == false )
        {   return;
        }

        // Same contents option as the cost label on the create page.
        ulong needGold = (ulong)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildKind.CreateCost);
        // The result is a flag set; None means enough money.
        MoneyMgr.FailedReasonFlag validate = GameMgr.Money.IsHavingEnoughMoney(needGold);
        // 돈이 충분하다면
        if( validate == MoneyMgr.FailedReasonFlag.None )
        {   m_CreatePage.SendGuildCreatePacket();
        }
        // 돈은 부족한 게 아니라 돈 상한제가 문제임
        else if( BitMask.IsSet( validate, MoneyMgr.FailedReasonFlag.MoneyLimit ) )
        {   MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK", null, MessageBox.MsgBoxStyle.Default, false);
            // The title and message keys are passed directly.
            GameMgr.Message.MessageBoxUI( param );
        }
        // 돈이 부족하므로 캐시상점으로 보낸다.
        else
        {
            // Filled by GetNeedCashAmountMoney from the current shortfall.
            uint needCash = 0;
            uint newHasCash = 0;
            // The shortfall comes from GameMgr.Money.LackMoney.
            GameMgr.Money.GetNeedCashAmountMoney( GameMgr.Money.LackMoney, out needCash, out newHasCash );
            // The cash box is built for gold, with this screen's callback, and takes 0 and 0 as
            // its last two arguments.
            MessageBox.Param param = new MessageBox.CashParam( UIMgr.GetString( "&(UI_GUILD_CREATEGUILD)" ), "MSG_MSGBOX_BUY_RESOURCE", IconResourceKind.Gold, MsgCB_Create_ClickCreateGuild_CashOK, null, null, 0, 0 );
            GameMgr.Message.MessageBoxUI( param );
        }
    }
    // 만드는 데 돈 모자랄 때 캐시 사용해서 만들 것인지에 대한 콜백
    private void MsgCB_Create_ClickCreateGuild_CashOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Same parameter layout as the rename cash callback: current cash, then needed cash.
        uint    curCash     = 0;
        uint    needCash    = 0;
        object[] param      = null;

        // Values are read only when button parameters exist.
        if(null != _param && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {   if( param[0] != null )
                curCash = Convert.ToUInt32(param[0]);
            if( param[1] != null )
                needCash    = Convert.ToUInt32(param[1]);
        }

        // cash가 충분하면 길드 생성 패킷을 보낸다.
        if( GameMgr.Money.IsHavingEnoughCash( needCash ) )
        {   m_CreatePage.SendGuildCreatePacket();
            // The screen closes only after a successful send; otherwise the cash shop opens.
            Close();
        }   // cash가 충분하지 않으면 캐시상점으로 보낸다.
        else
        {   GameMgr.ProcGame.OpenCashshopUI( showCashTab: true );
        }
    }
    #endregion
    #region - 길드 에디트 콜백

    /// <summary>
    /// Opens the emblem window with no emblem parameter, so it keeps its previous emblem and target
    /// page.
    /// </summary>
    public void Callback_OpenEmblemEditWnd()
    {
        // This single-argument call uses the PageBase Show, not the targeted one.
        m_EmblemEditWnd.Show( null );
    }

    /// <summary>
    /// Hides the emblem window.
    /// </summary>
    public void Callback_CloseEmblemEditWnd()
    {
        m_EmblemEditWnd.Hide( null );
    }

    private void Callback_ChangeEmblemColor(Color color)
    {
    }

    /// <summary>
    /// Each part callback passes the tapped index to the window and redraws the preview.
    /// </summary>
    public void Callback_SelectEmblemSigilColor(int index)
    {
        m_EmblemEditWnd.Select( IconGuildEmblemKind.SigilColor, index );
    }

    public void Callback_SelectEmblemSigil(int index)
    {
        m_EmblemEditWnd.Select( IconGuildEmblemKind.Sigil, index );
    }

    public void Callback_SelectEmblemBackGround(int index)
    {
        m_EmblemEditWnd.Select(IconGuildEmblemKind.Background, index);
    }

    public void Callback_SelectEmblemBorder(int index)
    {
        m_EmblemEditWnd.Select(IconGuildEmblemKind.Border, index);
    }

    /// <summary>
    /// The flag index comes from the frame's UI_Data.
    /// </summary>
    public void Callback_SelectEmblemNationFlag( UI_Data data )
    {
        // m_Int32 holds the flag's choice number.
        m_EmblemEditWnd.Select( IconGuildEmblemKind.NationFlag, data.m_Int32 );
    }
    /// <summary>
    /// Toggles between nation and custom emblem types.
    /// </summary>
    public void Callback_ClickSwapEmblemType()
    {
        m_EmblemEditWnd.SwapEmblemType();
    }
    /// <summary>
    /// Copies the edited emblem into the page that opened the window, then closes it.
    /// </summary>
    public void Callback_ClickSaveEmblem()
    {
        // TargetPage came from the Show call that opened the window.
        switch( m_EmblemEditWnd.TargetPage )
        {
        case Page.Create:
            m_CreatePage.SetGuildEmblem( m_EmblemEditWnd.m_Emblem );
            break;
        case Page.Manage:
            m_ManagePage.SetGuildEmblem( m_EmblemEditWnd.m_Emblem );
            break;
        }
        // The window closes whatever the target was.
        Callback_CloseEmblemEditWnd();
    }
    #endregion
    #region - 길드 지역 설정 창 콜백
    /// <summary>
    /// Only closes the region window, which does nothing itself.
    /// </summary>
    public void Callback_DecideRegion( ushort RegionTID )
    {
        Callback_CloseRegionWnd();
    }
    public void Callback_OpenRegionWnd()
    {
    }
    public void Callback_CloseRegionWnd()
    {
    }
    #endregion
    #region - 길드 검색 조건 창 콜백
    /// <summary>
    /// Join type steps on click, without hold-to-repeat.
    /// </summary>
    public void Callback_SearchOption_PrevJoinType()
    {
        m_SearchOptionWnd.PrevJoinType();
    }
    public void Callback_SearchOption_NextJoinType()
    {
        m_SearchOptionWnd.NextJoinType();
    }

    /// <summary>
    /// Each Press handler registers the window's step for that button so that Update repeats it
    /// while held; the matching Release handler stops it.
    /// </summary>
    public void Callback_SearchOption_PressPrevLadderLimit()
    {
        // The delegate is bound to the window instance.
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.LadderLimitPrev, m_SearchOptionWnd.PrevLadderLimit );
    }
    /// <summary>
    /// Releasing resets the button's timer and repeat flag.
    /// </summary>
    public void Callback_SearchOption_ReleasePrevLadderLimit()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.LadderLimitPrev );
    }
    public void Callback_SearchOption_PressNextLadderLimit()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.LadderLimitNext, m_SearchOptionWnd.NextLadderLimit );
    }
    public void Callback_SearchOption_ReleaseNextLadderLimit()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.LadderLimitNext );
    }

    public void Callback_SearchOption_ChangeRegion()
    {

    }

    public void Callback_SearchOption_PressPrevMinMember()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MinMemberPrev, m_SearchOptionWnd.PrevMinMember );
    }
    public void Callback_SearchOption_ReleasePrevMinMember()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MinMemberPrev );
    }
    public void Callback_SearchOption_PressNextMinMember()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MinMemberNext, m_SearchOptionWnd.NextMinMember );
    }
    public void Callback_SearchOption_ReleaseNextMinMember()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MinMemberNext );
    }

    public void Callback_SearchOption_PressPrevMaxMember()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MaxMemberPrev, m_SearchOptionWnd.PrevMaxMember );
    }
    public void Callback_SearchOption_ReleasePrevMaxMember()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MaxMemberPrev );
    }
    public void Callback_SearchOption_PressNextMaxMember()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MaxMemberNext, m_SearchOptionWnd.NextMaxMember );
    }
    public void Callback_SearchOption_ReleaseNextMaxMember()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MaxMemberNext );
    }

    public void Callback_SearchOption_PressPrevMinLevel()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MinLevelPrev, m_SearchOptionWnd.PrevMinLevel );
    }
    public void Callback_SearchOption_ReleasePrevMinLevel()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MinLevelPrev );
    }
    public void Callback_SearchOption_PressNextMinLevel()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MinLevelNext, m_SearchOptionWnd.NextMinLevel );
    }
    public void Callback_SearchOption_ReleaseNextMinLevel()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MinLevelNext );
    }

    public void Callback_SearchOption_PressPrevMaxLevel()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MaxLevelPrev, m_SearchOptionWnd.PrevMaxLevel );
    }
    public void Callback_SearchOption_ReleasePrevMaxLevel()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MaxLevelPrev );
    }
    public void Callback_SearchOption_PressNextMaxLevel()
    {
        OnPresseSearchOption( (int)SearchPage.SearchOptionIdx.MaxLevelNext, m_SearchOptionWnd.NextMaxLevel );
    }
    public void Callback_SearchOption_ReleaseNextMaxLevel()
    {
        OnReleaseSearchOption( (int)SearchPage.SearchOptionIdx.MaxLevelNext );
    }

    /// <summary>
    /// Opens the option window over the search page, passing the page so the window can read and
    /// save its filters.
    /// </summary>
    public void Callback_OpenSearchOptionWnd()
    {
        // Page.Search becomes the target, and m_SearchPage is the parameter that Init casts.
        m_SearchOptionWnd.Show( Page.Search, m_SearchPage );
    }
    /// <summary>
    /// Closes without saving; the next open reloads the saved filters.
    /// </summary>
    public void Callback_CloseSearchOptionWnd_NoSave()
    {
        // Temporary edits are discarded.
        m_SearchOptionWnd.Hide( );
    }
    /// <summary>
    /// Saves the edited filters into the search page, then closes.
    /// </summary>
    public void Callback_CloseSearchOptionWnd()
    {
        // SaveSearchOption runs before the window hides.
        m_SearchOptionWnd.SaveSearchOption();
        m_SearchOptionWnd.Hide( );
    }
    #endregion

    #region - GiftPage
    /// <summary>
    /// Sends the gift and hides the box.
    /// </summary>
    public void Callback_Gift_ClickSend()
    {
        m_GiftMsgBox.SendGuildGift();
    }
    /// <summary>
    /// Hides the gift box without sending.
    /// </summary>
    public void Callback_Gift_ClickClose()
    {
        m_GiftMsgBox.Hide();
    }
    #endregion

    #region - GuildBuffPage
    /// <summary>
    /// Buys a buff. If one is already active the player confirms first, since only one buff is held
    /// at a time.
    /// </summary>
    public void Callback_Buff_ClickUseBtn(int type)
    {
        // An active buff leads to the overwrite confirmation.
        if (GameMgr.Guild.IsHavingBuff)
        {
            MessageBox.Param param = new MessageBox.Param(
                 UIMgr.GetString("MSG_BOX_TITLE_CAUTION"),
                 UIMgr.GetString("MSG_GUILDBUFF_BUFFCHANGE"),
                 null, MessageBox.MsgBoxStyle.Default, true);

            // The type is boxed as GuildbuffType, which MsgCB_OverwriteBuff unboxes.
            param += new MessageBox.ButtonInfo(MsgCB_OverwriteBuff, string.Empty, new object[] { (GuildbuffType)(byte)type }, true);
            param += new MessageBox.ButtonInfo();

            GameMgr.Message.MessageBoxUI(param);

        }
        else
        {
            // No active buff: buy right away.
            m_GuildBuffPage.UseBuff((GuildbuffType)(byte)type);
            // The screen closes after sending.
            Close();
        }
    }

    /// <summary>
    /// Sends the buy request for the confirmed type, then closes the screen.
    /// </summary>
    private void MsgCB_OverwriteBuff(Dictionary<MessageMgr.ParamType, object[]> param)
    {
        object[]    btnParam      = null;
        // Reads the button parameters.
        if (param != null && param.TryGetValue(MessageMgr.ParamType.Btn, out btnParam))
        {
            // Unboxes the GuildbuffType stored when the box was built.
            m_GuildBuffPage.UseBuff((GuildbuffType)btnParam[0]);
        }

        // Closes even when no parameters were found.
        Close();
    }

    /// <summary>
    /// type is the slot index, 0 to 2.
    /// </summary>
    public void Callback_Buff_ClickOpenUpgradeTooltip(int type)
    {
        m_GuildBuffPage.ShowTooltip(type);
    }
    /// <summary>
    /// Hides all buff tooltips.
    /// </summary>
    public void Callback_Buff_ClickCloseUpgradeTooltip()
    {
        m_GuildBuffPage.HideTooltip();
    }
    #endregion
    #region - 길드 진영전 콜백
    /// <summary>
    /// Requests the field info for one war and closes the screen.
    /// </summary>
    public void Callback_GuildWarInfo(ulong uWarKey)
    {
        // The war key comes from the tapped row.
        GameMgr.Network.SendGuildWarFieldInfo((byte)ServerType.Zone, uWarKey);
        // The screen closes right after the request.
        Close();
    }

    /// <summary>
    /// Flips the player's participation by sending the inverse of the current flag.
    /// </summary>
    public void Callback_GuildWarParticipateClick()
    {
        // The player's own member record.
        GuildMemberInfo memberInfo = GameMgr.Guild.GetGuildMemberInfo(GameMgr.PcOwn.PcNo);
        if (memberInfo != null)
        {
            // Nothing is sent when the record is missing.
            GameMgr.Network.SendGuildWarParticipateChange((byte)ServerType.Zone, !memberInfo._GuildWarParticipate);
        }
    }
    #endregion
    #region - 길드 공성전 페이지 콜백
    /// <summary>
    /// Opens a raid's battle history from cache, or requests it when it is not cached yet.
    /// </summary>
    public void Callback_GuildRaid_ClickBattleInfoBtn(ulong raidKey)
    {
        // The cache is keyed by raid key.
        if (GameMgr.Guild.m_GuildRaidBattleHistoryDic.ContainsKey(raidKey))
        {
            // Opens the history screen only if it resolves.
            GuildRaidBattleHistoryUI followUI = GameMgr.UI.Get("UIGuildRaidBattleHistory") as GuildRaidBattleHistoryUI;
            if (followUI)
            {
                followUI.Open(raidKey);
            }
        }
        else
        {
            // Requests the battle history and waits.
            GameMgr.Network.SendGuildRaidBattleHistory(ServerType.Zone, raidKey);
            GameMgr.UI.OpenWaitIndicator();
        }
    }
    /// <summary>
    /// Opens raid statistics, or requests the recent statistics first when there are none for the
    /// current type.
    /// </summary>
    public void Callback_GuildRaid_ClickStatisticsBtn()
    {
        // The request goes through the guild manager with Recent and false.
        if (!GameMgr.Guild.m_MemberStatsDic.ContainsKey(GameMgr.Guild.CurGuildRaidStatsType))
            GameMgr.Guild.SendGuildRaidStatsPkt(GuildRaidStatsType.Recent, false);
        else
        {
            // Cached statistics open the statistics screen directly.
            GuildRaidStatisticsUI followUI = GameMgr.UI.Get("UIGuildRaidStatistics") as GuildRaidStatisticsUI;
            if (followUI)
            {
                followUI.Open();
            }
        }
    }
    #endregion
    #endregion
    //=================================================================================
    //================================================================================= 

    void CallbackChageGuildName(uint guildNo, string name)
    {
        // Writes the new name into the guild being viewed and its label when the numbers match.
        if (m_VisitPage.VisitGuildInfo != null && m_VisitPage.VisitGuildInfo._GuildNo == guildNo)
        {
            // The shared guild info object itself is changed, not only the label.
            m_VisitPage.VisitGuildInfo._GuildNm = name;
            m_VisitPage.ChangeGuildName(name);
        }
        // The backup guild gets the new name too, so returning to it later shows the new name.
        if (m_VisitPage.VisitGuildInfo_Backup != null && m_VisitPage.VisitGuildInfo_Backup._GuildNo == guildNo)
        {
            m_VisitPage.VisitGuildInfo_Backup._GuildNm = name;
        }
        // A rename of the player's own guild also updates the manage page label.
        if (GameMgr.Guild.MyGuildInfoEx._GuildNo == guildNo)
            m_ManagePage.ChangeGuildName(name);
    }
}
