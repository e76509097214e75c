/*
 * Runs the guild war application screen. Awake caches every widget, and Open picks one of three
 * views: the no-access message, the member request list while the war is at rest, or the
 * matchmaking popup while it is seeking. RecvGuildWarMember seeds m_GuildWarRequestMemberList with
 * members already marked as participating. Toggling a row adds or removes that member, and
 * UpdateGuildWarMember recounts the list. It enables the start button only when the count reaches
 * the minimum and is a multiple of the step size. The apply request sends that count and list.
 * OpenedSubWindowType tracks the help window, with Max meaning none is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildWarRequestUI : WrapUIBase
{
    public enum State
    {
        Ready,
        Battle,
        Max,
    }

    /// <summary>
    /// Max doubles as the "no sub-window open" value for OpenedSubWindowType.
    /// </summary>
    private enum SubWindowType
    {
        HelpPopup, 
        Max,
    }

    private UnityEngine.GameObject              m_Request;
    GridPool<GuildMemberFrame>                  m_GridPoolGuildMember;
    private UnityEngine.GameObject              m_BattleScaleEnable;
    private UILabel                             m_ScaleNumLeft;
    private UILabel                             m_ScaleNumRight;
    private UnityEngine.GameObject              m_BattleScaleDisable;
    private UILabel                             m_DisableLabel;
    private UILabel                             m_RequestCount;
    private UIButton                            m_RequsetBtn;
    private UISprite                            m_NeedMedalIcon;
    private UILabel                             m_NeedMedalLabel;
    private UISprite                            m_HaveMedalIcon;
    private UILabel                             m_HaveMedalLabel;
    private UnityEngine.GameObject              m_SearchPopup;
    private UnityEngine.GameObject              m_Searching;
    private UnityEngine.GameObject              m_SearchEnd;
    private UISprite[]                          m_GuildEmblem                           = new UISprite[3];
    private UILabel                             m_SearchTimeLabel;
    private UILabel                             m_SearchLeftCount;
    private UILabel                             m_SearchRightCount;
    private UnityEngine.GameObject              m_NoAccessScreen;
    private UILabel                             m_MessageLabel;
    private UnityEngine.Transform[]             m_SubWindows                            = new UnityEngine.Transform[(int)SubWindowType.Max];

    private SubWindowType                       OpenedSubWindowType { get; set; }
    /// <summary>
    /// Player numbers (_PcNo) of the members marked to take part; this list is sent with the apply
    /// request.
    /// </summary>
    private List<long>                          m_GuildWarRequestMemberList             = new List<long>();
    /// <summary>
    /// Cached count of m_GuildWarRequestMemberList, held as a byte; it is assigned only in
    /// UpdateGuildWarMember.
    /// </summary>
    private byte                                m_TotalRequestCount;
    /// <summary>
    /// Set after the first Open wires the help pages for drag scrolling, so later opens skip that
    /// step.
    /// </summary>
    private bool                                m_bInitHelpWindow;

    private void Awake()
    {
        Init("UIGuildWarRequest");
        m_Request                   = m_Transform.Find("ScreenArea/Request").gameObject;
        UnityEngine.Transform memberArea = m_Request.transform.Find("Frame/MemberArea");
        m_GridPoolGuildMember = GridPool<GuildMemberFrame>.CreateInstance(memberArea, "GuildMemberPool", "GuildMemberFrame", "Scroll View/Grid", "Scroll View");

        UnityEngine.Transform info = m_Request.transform.Find("Frame/InfoArea");
        m_BattleScaleEnable = info.Find("BattleScale/Enable").gameObject;
        m_ScaleNumLeft              = m_BattleScaleEnable.transform.Find("LeftNumber").GetComponent<UILabel>();
        m_ScaleNumRight             = m_BattleScaleEnable.transform.Find("RightNumber").GetComponent<UILabel>();
        m_BattleScaleDisable = info.Find("BattleScale/Disable").gameObject;
        m_DisableLabel              = m_BattleScaleDisable.transform.Find("Text").GetComponent<UILabel>();
        m_RequestCount              = info.Find("RequestCount").GetComponent<UILabel>();
        m_RequsetBtn                = info.Find("BtnStart").GetComponent<UIButton>();
        m_NeedMedalIcon             = info.Find("BtnStart/NeedMedal/Icon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(m_NeedMedalIcon, IconMgr.Type.Common, "Icon_Medal");
        m_NeedMedalLabel            = info.Find("BtnStart/NeedMedal/Text").GetComponent<UILabel>();
        m_HaveMedalIcon             = info.Find("HaveMedal/Icon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(m_HaveMedalIcon, IconMgr.Type.Common, "Icon_Medal");
        m_HaveMedalLabel            = info.Find("HaveMedal/Text").GetComponent<UILabel>();
        // Child names come from IconGuildEmblemKind values 0 to 2, matching the three slots of
        // m_GuildEmblem.
        for(int i = 0; i < 3; ++i)
        {
            m_GuildEmblem[i]          = info.Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)i).ToString())).GetComponent<UISprite>();
        }
        m_SearchPopup               = m_Transform.Find("ScreenArea/SearchPopup").gameObject;
        m_SearchPopup.SetActive(false);
        m_Searching                 = m_SearchPopup.transform.Find("Frame/Seraching").gameObject;
        m_SearchEnd                 = m_SearchPopup.transform.Find("Frame/SerachEnd").gameObject;
        m_SearchTimeLabel           = m_Searching.transform.Find("RemainTime").GetComponent<UILabel>();
        m_SearchLeftCount           = m_SearchPopup.transform.Find("Frame/Icon/LeftNum").GetComponent<UILabel>();
        m_SearchRightCount          = m_SearchPopup.transform.Find("Frame/Icon/RightNum").GetComponent<UILabel>();
        m_NoAccessScreen            = m_Transform.Find("ScreenArea/NoAccessScreen").gameObject;
        m_MessageLabel              = m_NoAccessScreen.transform.Find("Frame/MessageLabel").GetComponent<UILabel>();
        // The help window is the only sub-window; ActiveSubWindow indexes this array by
        // SubWindowType.
        m_SubWindows[(int)SubWindowType.HelpPopup] = m_Transform.Find("ScreenArea/HelpWindow");
    }

    public override void InitData()
    {
        base.InitData();
    }

    public override bool Open(params object[] param)
    {
        // Expects one or two arguments. param[0] is the access flag; param[1] is read only when
        // access is false and holds the string key of the refusal text. For example, Open(false,
        // key) shows the no-access screen with that text.
        if (param.Length == 0 || 2 < param.Length) return false;

        // Without the player's guild info, the screen refuses to open before base.Open runs.
        if (null == GameMgr.Guild.MyGuildInfoEx)
        {
            return false;
        }

        if (false == base.Open(param))
            return false;

        bool bAccess                        = (bool)param[0];
        // The request panel and the no-access screen are mutually exclusive, and the search popup
        // always starts hidden.
        UtilGameObject.SetActive(m_Request, bAccess);
        UtilGameObject.SetActive(m_NoAccessScreen, !bAccess);
        UtilGameObject.SetActive(m_SearchPopup, false);

        if (bAccess)
        {
            UtilGameObject.SetActive(m_Request, true);
            
            // States other than Rest and Seek leave the request panel shown without requesting
            // members.
            switch(GameMgr.Guild.GuildWarState)
            {
                case GuildWarStateType.Rest:
                {
                    // Only asks for the member list here; the grid itself is filled in
                    // RecvGuildWarMember.
                    GameMgr.Network.SendGuildMemberList(GuildWarMemberListType.Request, GameMgr.Guild.MyGuildInfoEx._GuildNo);
                    GameMgr.Guild.SetGuildEmblem(GameMgr.Guild.MyGuildInfoEx._Emblem, m_GuildEmblem);
                    // The required medal count comes from content options and is shown,
                    // comma-formatted, beside the guild's own medals.
                    int needMedal = (int)GameMgr.GameOption.GetContentsOption(ContentsOptKind.GuildWarNeedMedal);
                    m_HaveMedalLabel.text       = UIMgr.MakeCommaNum(GameMgr.Guild.MyGuildInfoEx._Medal);
                    m_NeedMedalLabel.text       = UIMgr.MakeCommaNum(needMedal);
                    break;
                }
                case GuildWarStateType.Seek:
                {
                    // While seeking, the screen goes straight to the search popup, the same way
                    // RecvGuildWarRequest does.
                    UtilGameObject.SetActive(m_Request, false);
                    StartTweenAlpha(m_SearchPopup, true);
                    m_Searching.SetActive(true);
                    m_SearchEnd.SetActive(false);
                    m_SearchTimeLabel.text      = UIMgr.SecToTimeText(GameMgr.Guild.GuildWarRemainTime);
                    // Shows the cached request count when it is non-zero, otherwise the guild's
                    // GuildWarMemberCnt. For example, a fresh open with m_TotalRequestCount still
                    // 0 shows GuildWarMemberCnt on both sides.
                    m_SearchLeftCount.text      = m_SearchRightCount.text = UIMgr.MakeCommaNum(0 < m_TotalRequestCount ? m_TotalRequestCount : GameMgr.Guild.GuildWarMemberCnt);
                    break;
                }
            }
        }
        else
        {
            // Casts param[1] to string, so a non-string second argument throws
            // InvalidCastException.
            m_MessageLabel.text         = UIMgr.GetString((string)param[1]);
        }

        // Init Help Window
        if (!m_bInitHelpWindow)
        {
            // Wires the four help pages, DescFrame1 to DescFrame4, so each description label drags
            // its scroll view.
            for (int i = 0; i < 4; i++)
            {
                UIScrollView SV = m_SubWindows[(int)SubWindowType.HelpPopup].Find("WindowBG/" + string.Format("DescFrame{0}", i + 1) + "/ScrollView").GetComponent<UIScrollView>();
                // A page without a UIScrollView component is skipped.
                if (SV != null)
                    UIMgr.SetLabelDrag(SV, SV.transform.Find("DescLabel").GetComponent<UILabel>());
            }

            m_bInitHelpWindow = true;
        }

        return true;
    }

    public override bool Close()
    {
        if (false == base.Close())
            return false;

        // Closes any open sub-window; when OpenedSubWindowType is Max, this only resets the state.
        ActiveSubWindow(OpenedSubWindowType, false);

        return true;
    }

    public override void Callback_Back()
    {
		// Back first closes an open sub-window; a second Back closes the screen.
		if (OpenedSubWindowType != SubWindowType.Max)
			ActiveSubWindow(OpenedSubWindowType, false);
		else
			Close();
    }

    private void UpdateGuildWarMember()
    {
        // Recounts from the list, so the button state always follows the current selection.
        m_TotalRequestCount = (byte)m_GuildWarRequestMemberList.Count;
        int minMemberCount = (int)GameMgr.GameOption.GetContentsOption(ContentsOptKind.GuildWarMinSize);
        int perRequestCount = (int)GameMgr.GameOption.GetContentsOption(ContentsOptKind.GuildWarMinSizeEx);
        
        bool bEnable = false;
        // Below the minimum, the disabled scale panel shows the minimum, the count turns red and
        // the start button stays disabled.
        if (m_TotalRequestCount < minMemberCount)
        {
            m_BattleScaleDisable.SetActive(true);
            m_BattleScaleEnable.SetActive(false);
            m_DisableLabel.text = UIMgr.GetString("&(UI_GUILDWAR_MINSIZE_DESC)", minMemberCount);
            m_RequestCount.text         = m_TotalRequestCount.ToString();
            m_RequestCount.color        = UnityEngine.Color.red;
        }
        else
        {
            // At or above the minimum, the button enables only on exact multiples of the step, and
            // the scale shows the count rounded down to a multiple. For example, with minimum 10,
            // step 5 and 13 members: 13 % 5 = 3, so the count is red, both scale numbers read 10
            // and the button stays off. At 15 they read 15 and the count turns green. The step
            // option must be non-zero.
            if ((m_TotalRequestCount % perRequestCount) == 0)
            {
                bEnable = true;
            }
            m_BattleScaleDisable.SetActive(false);
            m_BattleScaleEnable.SetActive(true);
            m_RequestCount.text = m_TotalRequestCount.ToString();
            m_RequestCount.color = bEnable ? UnityEngine.Color.green : UnityEngine.Color.red;
            m_ScaleNumLeft.text = m_ScaleNumRight.text = ((byte)(m_TotalRequestCount - (m_TotalRequestCount % perRequestCount))).ToString();
        }

        if (bEnable)
        {
            // Both enabled and the visual state are set, so the button's clickability and its look
            // agree.
            m_RequsetBtn.enabled = true;
            m_RequsetBtn.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            m_RequsetBtn.enabled = false;
            m_RequsetBtn.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    public void RecvGuildWarMember()
    {
        // Clears both the grid and the list before rebuilding them from ShowingGuildMembers; each
        // frame stores its index i so clicks can find it again.
        m_GridPoolGuildMember.ClearGrid(true);
        m_GuildWarRequestMemberList.Clear();
        for (int i = 0; i < GameMgr.Guild.ShowingGuildMembers.Count; i++)
        {
            GuildMemberFrame Frame = m_GridPoolGuildMember.GetFrameInstance();
            Frame.Init(GameMgr.Guild.ShowingGuildMembers[i], i);
            m_GridPoolGuildMember.AddToGrid(Frame);
            // Members already flagged as participating start out in the request list.
            if (GameMgr.Guild.ShowingGuildMembers[i]._GuildWarParticipate)
            {
                m_GuildWarRequestMemberList.Add(GameMgr.Guild.ShowingGuildMembers[i]._PcNo);
            }
        }
        m_GridPoolGuildMember.RefreshGrid();

        // UpdateGuildWarMember below recounts the list and rewrites these labels.
        m_RequestCount.text         = m_TotalRequestCount.ToString();
        int perRequestCount = (int)GameMgr.GameOption.GetContentsOption(ContentsOptKind.GuildWarMinSizeEx);
        m_ScaleNumLeft.text = m_ScaleNumRight.text = ((byte)(m_TotalRequestCount - (m_TotalRequestCount % perRequestCount))).ToString();

        UpdateGuildWarMember();
    }

    public void RecvGuildWarRequest()
    {
        // Swaps the request panel for the searching view; both side counts show the count that was
        // just applied with.
        UtilGameObject.SetActive(m_Request, false);
        StartTweenAlpha(m_SearchPopup, true);
        m_Searching.SetActive(true);
        m_SearchEnd.SetActive(false);
        m_SearchTimeLabel.text      = UIMgr.SecToTimeText(GameMgr.Guild.GuildWarRemainTime);
        m_SearchLeftCount.text      = m_SearchRightCount.text = UIMgr.MakeCommaNum(m_TotalRequestCount);
        // Posts a guild chat notice to the zone server, tagged with the device's system language
        // value.
        GameMgr.Network.SendChatGuild((int)ServerType.ZONE_SVR, (UInt16)Application.systemLanguage, UIMgr.GetString("&(UI_GUILDWAR_SEARCHGUILD)"));
    }

    public void RecvGuildWarMatch()
    {
        // The match is found, so the searching view gives way to the search-end view.
        m_Searching.SetActive(false);
        m_SearchEnd.SetActive(true);
    }

    public void RecvGuildWarCancel()
    {
        Close();
    }

    public void Callback_Close()
    {
        Close();
    }

    public void Callback_GuildWarRequest()
    {
        // Only the guild master or an elder may apply; anyone else gets no response.
        if (!GameMgr.Guild.IsGuildMaster() && !GameMgr.Guild.IsGuildElder())
        {
            return;
        }

        // Sends the cached count together with the player numbers of the selected members.
        GameMgr.Network.SendGuildWarApply(GuildWarMemberListType.Request, m_TotalRequestCount, m_GuildWarRequestMemberList.ToArray());
    }

    /// <summary>
    /// Clicking the disabled start button shows a red notice when the count is below the minimum or
    /// not a multiple of the step; otherwise nothing happens.
    /// </summary>
    public void Callback_GuildWarDisableClick()
    {
        int minMemberCount = (int)GameMgr.GameOption.GetContentsOption(ContentsOptKind.GuildWarMinSize);
        int perRequestCount = (int)GameMgr.GameOption.GetContentsOption(ContentsOptKind.GuildWarMinSizeEx);
        if (minMemberCount > m_TotalRequestCount || m_TotalRequestCount % perRequestCount != 0)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_GUILDWAR_NOSTART)"), UnityEngine.Color.red);
            return;
        }
    }

    public void Callback_MemberRequestChange(UnityEngine.GameObject kGameObject)
    {
        // The clicked button's UI_Data carries the row index (m_Int32), the player number
        // (m_Int64) and the current participation (m_Bool). GuildMemberFrame.Init and
        // UpdatePaticipate set these values.
        UI_Data data                = kGameObject.GetComponent<UI_Data>();
        if (null == data)
            return;

        GuildMemberFrame Frame      = m_GridPoolGuildMember.GetFrameByIndex(data.m_Int32);
        if (null == Frame)
            return;

        // 클릭전에 해당 멤버의 Participate를 가져온다.
        if (data.m_Bool)
        {
            // A participating member is removed and a non-participating one is added; the Contains
            // checks keep the list free of duplicates.
            if (m_GuildWarRequestMemberList.Contains(data.m_Int64))
            {
                m_GuildWarRequestMemberList.Remove(data.m_Int64);
            }
        }
        else
        {
            if (false == m_GuildWarRequestMemberList.Contains(data.m_Int64))
            {
                m_GuildWarRequestMemberList.Add(data.m_Int64);
            }
        }
        // Flips the row display, which also writes the new flag back into m_Bool so the next click
        // toggles back. Then the count and button are refreshed.
        Frame.UpdatePaticipate(!data.m_Bool);
        UpdateGuildWarMember();
    }
    
    public void Callback_SerachPopupClose()
    {
        Close();
    }

    public void Callback_RequestCancel()
    {
        // Cancelling also needs master or elder rights, and works only while the guild is seeking
        // a match.
        if (false == GameMgr.Guild.IsGuildMaster() && false == GameMgr.Guild.IsGuildElder())
        {
            return;
        }
        if (GuildWarStateType.Seek != GameMgr.Guild.GuildWarState)
        {
            return;
        }

        // Opens a confirm box: the first button runs Callback_RequestCancelOK, and the second has
        // no callback and only dismisses the box.
        MessageBox.Param Param      = new MessageBox.Param(UIMgr.GetString("&(UI_BATTLE_TITLE_TYPE5)"), UIMgr.GetString("&(UI_GUILDWAR_REQUESTCANCEL)"));
        Param                      += new MessageBox.ButtonInfo(Callback_RequestCancelOK, string.Empty);
        Param                      += new MessageBox.ButtonInfo(null, string.Empty);
        GameMgr.Message.MessageBoxUI(Param);
    }

    void Callback_RequestCancelOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Sends the cancel for the Request member list type.
        GameMgr.Network.SendGuildWarApplyCancel(GuildWarMemberListType.Request);
    }

    public void Callback_ClickBtnHelp()
    {
        ActiveSubWindow(SubWindowType.HelpPopup, true);
    }

    public void Callback_ClickExitBtnHelp()
    {
        ActiveSubWindow(SubWindowType.HelpPopup, false);
    }

    void ActiveSubWindow(SubWindowType subWindowType, bool active)
    {
        // Opening a window first closes whichever one is open, so at most one is open at a time;
        // closing resets the tracker to Max.
        if (active)
        {
            if (OpenedSubWindowType != SubWindowType.Max)
                ActiveSubWindow(OpenedSubWindowType, false);

            OpenedSubWindowType = subWindowType;
        }
        else
        {
            OpenedSubWindowType = SubWindowType.Max;
        }

        // Skips Max and missing transforms, since Unity's bool conversion of a Transform is false
        // for null or destroyed objects.
        if (subWindowType != SubWindowType.Max && m_SubWindows[(int)subWindowType])
            StartTweenAlpha(m_SubWindows[(int)subWindowType].gameObject, active);
    }

    /// <summary>
    /// One row of the member grid, showing a member's hero icon, race frame, number, name with
    /// level, grade and participation.
    /// </summary>
    public class GuildMemberFrame : GridFrameBase
    {
        private UISprite m_HeroIcon;
        /// <summary>
        /// Indexed by race value minus one.
        /// </summary>
        private UnityEngine.GameObject[] m_RaceFrame = new UnityEngine.GameObject[3];
        private UILabel m_UserNumber;
        private UILabel m_UserName;
        private UILabel m_UserGrade;
        private UnityEngine.GameObject m_NoImg;
        private UILabel m_ParticipateLabel;

        public GuildMemberFrame(UnityEngine.GameObject root, UnityEngine.Transform parent) : base(root, parent)
        {
            m_HeroIcon = m_tr.Find("HeroFrame/Icon").GetComponent<UISprite>();
            // Race values 1 to 3 map to children named Frame plus the RaceType name; all of them
            // stay hidden until Init shows one.
            for (int i = 1; i < 4; ++i)
            {
                m_RaceFrame[i - 1] = m_tr.Find(string.Format("HeroFrame/Frame{0}", ((RaceType)(byte)i).ToString())).gameObject;
                m_RaceFrame[i - 1].SetActive(false);
            }

            m_UserNumber = m_tr.Find("Number").GetComponent<UILabel>();
            m_UserName = m_tr.Find("UserName").GetComponent<UILabel>();
            m_UserGrade = m_tr.Find("UserGrade").GetComponent<UILabel>();
            m_NoImg = m_tr.Find("Btn/No").gameObject;
            m_ParticipateLabel = m_tr.Find("Btn/Label").GetComponent<UILabel>();
            m_Data = m_tr.Find("Btn").GetComponent<UI_Data>();
        }

        public void Init(GuildMemberInfo info, int idx)
        {
            // Stores the index and player number in UI_Data for Callback_MemberRequestChange to
            // read.
            m_Data.m_Int32 = idx;
            m_Data.m_Int64 = info._PcNo;

            TableObjectData hero = GameMgr.TableObject.Get(info._MainHeroTid);
            // An unknown main hero id shows a message box and returns, leaving the rest of the
            // row, participation included, unset.
            if (hero == null)
            {
                GameMgr.Message.SimpleMsgBox("오류", "서버의 영웅 정보가 잘못되어있습니다.");
                return;
            }

            GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, hero.Icon);

            // _Race must be 1 to 3; for example, race 2 shows m_RaceFrame[1].
            m_RaceFrame[info._Race - 1].SetActive(true);
            // Numbering is 1-based, so idx 0 shows "1.".
            m_UserNumber.text = (idx + 1).ToString() + ".";
            m_UserName.text = UIMgr.MakeLvName(info._Lv, info._Name, false);
            // The string key is MSG_GUILD_GRADE_ followed by the upper-cased GuildMemberGrade
            // name.
            m_UserGrade.text = UIMgr.GetString(string.Format("MSG_GUILD_GRADE_{0}", ((GuildMemberGrade)info._Grade).ToString().ToUpper()));
            UpdatePaticipate(info._GuildWarParticipate);
        }

        public override void Clear()
        {
            // Only the race frames are reset; the labels and icon are overwritten by the next
            // Init.
            for (int i = 0; i < 3; i++)
            {
                UtilGameObject.SetActive(m_RaceFrame[i], false);
            }
        }

        public void UpdatePaticipate(bool bParticipate)
        {
            // The "No" image shows when the member is not participating. The flag is stored in
            // m_Bool so the next click knows the state before it.
            m_NoImg.SetActive(!bParticipate);
            m_ParticipateLabel.text = bParticipate ? UIMgr.GetString("&(UI_GUILDRAID_STATS_JOIN)") : UIMgr.GetString("&(UI_GUILDRAID_STATS_NOATTACK)");
            m_Data.m_Bool = bParticipate;
        }
    }
}
