/*
 * Drives a two-tab chat panel for public channel chat and guild chat, plus the guild notice board,
 * a dialog for donating camp units to a guild member's request, and a language filter dialog.
 * Messages enter through AddChatData, which applies the show and language options, a one-day block
 * list and banned-word masking, then hands them to MakeGuildChatData or MakeWholeChatData. These
 * clone a hidden prefab under a UITable, key the ChatData by a per-tab running index that is also
 * the item's DataIndex, and drop the oldest item past 200. A finished slide-in tween marks the
 * panel active and starts a minute timer. Context menus hook UICamera events and unhook them when
 * hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every UI reference below is found by child path in Awake, so the callbacks rely on Awake having
/// run; m_SelectedUserDataIndex links an open context menu to an entry in the tab's data
/// dictionary.
/// </summary>
public class ChatUI : WrapUIBase
{
    // Total chat Content Type
    //		0. Whole
    //		1. Guild
    private enum ContentType
    {
        /// <summary>
        /// The values index m_Contents and m_ScrollViewResetPosition, and their names form the
        /// toggle names "Tab Whole" and "Tab Guild"; Max bounds the tab loop in Awake.
        /// </summary>
        Whole,
        Guild,
        Max
    }
    // Option Type
    // Filter : Language Filter Option
    private enum ChatOptionType
    {
        /// <summary>
        /// Filter is 0 and indexes m_OptionContents, m_OptionScrollView and m_OptionToggles; Max
        /// bounds the loops over those arrays.
        /// </summary>
        Filter,

        Max
    }
    // Guild Chat Message Area
    private UITable m_TableGuild;
	/// <summary>
	/// The scroll view's transform is the parent of the guild table; its local y is one of the
	/// terms added when placing the guild context menu.
	/// </summary>
	private UIScrollView m_GuildChatDraggablePanel;				private Transform m_GuildChatScrollPanelTransform;
    /// <summary>
    /// Index 0 is the Whole tab and 1 the Guild tab; a flag set to true means that tab's scroll
    /// view was already reset since the chat button was last pressed.
    /// </summary>
    private bool[] m_ScrollViewResetPosition = new bool[2];
	
	/// <summary>
	/// Before is shown to players with no guild and no guild tower, and its sprite gets the
	/// race-specific tower icon; After is shown to non-members who have a tower.
	/// </summary>
	private GameObject m_GuildBuildingBefore;					private UISprite m_GuildBuildingSprite;
	private GameObject m_GuildBuildingAfter;
	/// <summary>
	/// Root of the guild input, notice and chat frames, shown only to guild members who also have a
	/// guild tower.
	/// </summary>
	private GameObject m_Frames;
	
	/// <summary>
	/// Badge on the chat button, raised when a guild message arrives while the panel is inactive
	/// and cleared when the chat button opens the panel.
	/// </summary>
	private GameObject m_GuildChatAlarmMark;
	private UIInput m_GuildChatInput;
	private UILabel m_GuildChatGuildName;
	/// <summary>
	/// Indexed by the GuildEmblemType value; InitGuildChatUIFrames fills one sprite for each enum
	/// value below the array length.
	/// </summary>
	private UISprite[] m_GuildEmblemSprites = new UISprite[3];
	private UILabel m_GuildChatNoticeTextAreaLabel;
    // Context Menu
    private GameObject m_GuildContextMenu;
    /// <summary>
    /// Slot 0 is the visit button and slot 1 the block button; clicks on these objects leave the
    /// menu open.
    /// </summary>
    private GameObject[] m_GuildContextMenuBtns = new GameObject[2];
    private Transform m_GuildContextMenuTransform;
	private UILabel m_GuildContextMenuNickNameLabel;
    // Message Area Item
    private GameObject m_MsgAreaGuild;
	// Data Dictionary
    private Dictionary<uint, ChatData> m_GuildChatDataDic = new Dictionary<uint, ChatData>();

	// Guild Chat Item UIList
	private List<ChatGuildItem> m_GuildChatItemUIList = new List<ChatGuildItem>();

    // Guild Request Notice Item
    private Dictionary<long, List<ChatGuildItem>> m_JoinReqChatItemList = new Dictionary<long, List<ChatGuildItem>>();
    /// <summary>
    /// Holds one unit-support request item per requesting player number; MakeGuildChatData removes
    /// the old item before adding, which keeps Dictionary.Add from throwing on a repeat request.
    /// </summary>
    private Dictionary<long, ChatGuildItem> m_UnitReqChatItemList = new Dictionary<long, ChatGuildItem>();
    /// <summary>
    /// Same one-per-player rule for friendly battle requests; an entry for the local player also
    /// sets GameMgr.Guild.HaveBattleFriendly.
    /// </summary>
    private Dictionary<long, ChatGuildItem> m_BattleFriendlyChatItemList = new Dictionary<long, ChatGuildItem>();

    // Index
    private uint m_GuildDataIndex; // DataIndex

    // Guild Notice Board
    private GameObject m_GuildNoticeBoard;
	private GameObject m_GuildNoticeBoardInputBtn;
	private GameObject m_GuildNoticeBoardTextArea;
	private UILabel m_GuildNoticeBoardInputBtnLabel;
	private UIInput m_GuildNoticeBoardTextAreaInput;
	private UILabel m_GuildNoticeBoardTextAreaLabel;
    /// <summary>
    /// Text that CloseNoticeBoard(false) writes back into the board; OpenNoticeBoard copies it from
    /// the label unless the label holds the placeholder start message.
    /// </summary>
    private string m_GuildNoticeBoardText; // Saved Guild Msg
    /// <summary>
    /// Set when the board is opened from the notice frame; it decides whether closing sends an edit
    /// cancel to the server or closes the board locally.
    /// </summary>
    private bool m_GuildNoticeBoardAdmin;

    // Support 
    private GameObject m_SupportDialogObject;
    private UIScrollView m_PossessionUnitScrollView;
    private UIGrid m_PosessionUnitGrid;
    private GameObject m_PossessionUnitItem;
    private UIScrollView m_SupportUnitScrollView;
    private UIGrid m_SupportUnitGrid;
    private GameObject m_SupportUnitItem;
    /// <summary>
    /// Shows the selected item's support count out of 5.
    /// </summary>
    private UILabel m_PossibleUnitCountLabel;
    /// <summary>
    /// The guild chat item whose support button opened the dialog; its DataIndex finds the
    /// request's donate info, and CloseGuildSupoortDlg clears it.
    /// </summary>
    private ChatGuildItem m_SupportChatItemUI;

    /// <summary>
    /// One row of the lower list: a unit type and level being donated, the running count in
    /// info._Cnt, and the table cost of one unit.
    /// </summary>
    private class SupportUnitInfo
    {
        public GuildTowerUnit info;
        public UILabel amountLabel;
        public int amount;
        public byte cost; // service value
        public SupportUnitInfo(GuildTowerUnit unit)
        {
            info = unit;
        }
        /// <summary>
        /// The label does not follow the field by itself, so this is called after every count
        /// change to copy info._Cnt into the row.
        /// </summary>
        public void UpdateSupportUnitLabel()
        {
            if (amountLabel != null && info != null)
            {
                amountLabel.text = info._Cnt.ToString();
            }
        }
    }

    /// <summary>
    /// Keyed by camp structure ID, which is also the row GameObject's name, so a click on a row can
    /// parse its own name back into this key.
    /// </summary>
    private Dictionary<ushort, PossesionUnitInfo> m_PossessionUnitInfoList = new Dictionary<ushort, PossesionUnitInfo>();
    private List<SupportUnitInfo> m_SupportedUnitInfoList = new List<SupportUnitInfo>();

    /// <summary>
    /// One row of the upper list: a camp's stored units, with possesionCnt left and supportCnt
    /// given during this dialog session, shown in amount1 and amount2.
    /// </summary>
    private class PossesionUnitInfo
    {
        public GameObject item; // item's parent index(camp id)       
        public uint possesionCnt;
        public uint supportCnt;
        public uint tid;
        public byte lv;
        public UILabel amount1;
        public UILabel amount2;
        public PossesionUnitInfo() { }
    }
	
    // Option
    [SerializeField] private GameObject m_OptionDialog;
    [SerializeField] private Transform[] m_OptionContents;
    [SerializeField] private UIScrollView[] m_OptionScrollView;
    [SerializeField] private GameObject m_LanguageItemBase;
    /// <summary>
    /// One list per option type, filled in InitOptionDlg in the same language order that
    /// LoadOptions and SaveOptions walk, so toggle positions line up with languages.
    /// </summary>
    private List<UIToggle>[] m_OptionToggles = new List<UIToggle>[(int)ChatOptionType.Max];

    // Whole Chat Message Area
    private GameObject m_MsgArea;
    // Context Menu
    private GameObject m_WholeChatContextMenu;
    /// <summary>
    /// Visit, Block and GotoGuild buttons, in that order; clicks on these objects leave the menu
    /// open.
    /// </summary>
    private GameObject[] m_WholeChatContextMenuBtns = new GameObject[3];
    private Transform m_WholeChatContextMenuTransform;
	private UILabel m_WholeChatContextMenuNickNameLabel;
    // Input Area
    private UIInput m_ChatInput;
    private UIInput m_ChannelInput;

    // Ui Table
    private UITable m_TableWhole;
    // Scroll view
    private UIScrollView m_WholeChatDraggablePanel;
    private Transform m_ScrollPanelTransform;

    // Message Data Dictionary
    private Dictionary<uint, ChatData> m_WholeChatDataDic = new Dictionary<uint, ChatData>();

    // ChatItem UI List
	private List<ChatWhloeItem> m_WholeChatItemUIList = new List<ChatWhloeItem>();

    // Data Index
    private uint m_WholeDataIndex; // DataIndex
    /// <summary>
    /// uint.MaxValue means no selection; a menu open sets it and a confirmed block resets it.
    /// </summary>
    private uint m_SelectedUserDataIndex = uint.MaxValue; // For right click menu
    /// <summary>
    /// Maps a blocked player name to the minute count (minutes since 0001-01-01) at which the block began.
    /// </summary>
    private Dictionary<string, uint> m_BlockedList = new Dictionary<string, uint>(); // BlockedList

    // Inspector Parameters
    [SerializeField] private GameObject m_ScreenArea;
    [SerializeField] private TweenColor m_ScreenTweenColor;
    [SerializeField] private TweenPosition m_ScreenTweenPosition;
    [SerializeField] private GameObject[] m_Contents;
    [SerializeField] private GameObject m_ChatBtn;
    [SerializeField] private UIPlayTween m_ChatBtnTweener;
    [SerializeField] private GameObject m_FriendlyBattleBtn;
    /// <summary>
    /// True from the end of the forward tween to the end of the reverse tween; while false, new
    /// items skip table layout and guild messages raise the alarm mark.
    /// </summary>
    bool m_Active;
    /// <summary>
    /// Battle screen to reopen after a visit battle, recorded by onBattleStart and read by
    /// onBattleEnd.
    /// </summary>
    private string m_BattleEndOpenUIName;

    /// <summary>
    /// Remembers which battle screen is open and closes it. If several are open, the last match
    /// checked wins, and with none open none is remembered. onBattleEnd reopens this UI and that screen.
    /// </summary>
    public override void onBattleStart()
    {
        // Cleared first so a name left from an earlier battle is not reopened.
        m_BattleEndOpenUIName = null;
        WrapUIBase ui = GameMgr.UI.Get("UIBattleOccupation");
        if (ui.IsOpen())
        {
            m_BattleEndOpenUIName = "UIBattleOccupation";
        }
        ui = GameMgr.UI.Get("UIBattleVersus");
        if (ui.IsOpen())
        {
            m_BattleEndOpenUIName = "UIBattleVersus";
        }
        ui = GameMgr.UI.Get("UIBattleGuildWar");
        if (ui.IsOpen())
        {
            m_BattleEndOpenUIName = "UIBattleGuildWar";
        }
        GameMgr.UI.Close(m_BattleEndOpenUIName);
    }

    /// <summary>
    /// Reopens this panel first, then the recorded battle screen; both hooks are subscribed by the
    /// Visit context buttons.
    /// </summary>
    public override void onBattleEnd()
    {
        GameMgr.UI.Open(m_Name);
        GameMgr.UI.Open(m_BattleEndOpenUIName);
    }

    /// <summary>
    /// Back closes the innermost dialog first, in the order options, notice board, support; only
    /// with none of them open is the panel removed from the UI list. The notice board is closed
    /// with save false, so unsent edits are reverted.
    /// </summary>
    public override void Callback_Back()
    {
        if (m_OptionDialog.activeSelf)
        {
            CloseOptionDlg();
        }
        else if (m_GuildNoticeBoard.activeSelf)
        {
            CloseNoticeBoard(false);
        }
        else if (m_SupportDialogObject.activeSelf)
        {
            CloseGuildSupoortDlg();
        }
        else
        {
            GameMgr.UI.RemoveList("UIChat");
        }
    }

	public void Callback_ChatBtnClicked()
	{
		Debug.Log("Callback_ChatBtnClicked()");
        // While a tutorial is playing the button is ignored and the current tutorial step is
        // logged.
        if (GameMgr.Tutorial.IsPlayTutorial()) // When Play Tutorial, do nothing. 
        {
            Debug.Log("ChatBtn could do nothing.");
            Debug.LogFormat("Tutorial TID : {0}, Step : {1}",
                GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.TID,
                GameMgr.Tutorial.m_CurTutorialInfo.m_TutorialData.Step);
            return;
        }

        MainUI main = GameMgr.UI.Get("UIMain") as MainUI;
        if (main != null)
        {
            main.UnselectObject(MainUI.Event.Chatting);
        }

        // Both tabs may reset their scroll position once again after this press; the tables stay
        // hidden until the forward tween finishes so they are not laid out mid-slide.
        m_ScrollViewResetPosition[0] = m_ScrollViewResetPosition[1] = false;
        m_TableGuild.gameObject.SetActive(false);
        m_TableWhole.gameObject.SetActive(false);

        UtilGameObject.SetActive(m_ScreenArea, true);
        // Guild state is refreshed only when the panel is not already shown; while it is active,
        // the press only re-enables the screen area.
        if (m_Active == false)
        {
            // Asks both tables to lay out again, since items added while the panel was inactive
            // skipped repositioning.
            m_TableWhole.repositionNow = true;
            m_TableGuild.repositionNow = true;

            BeginGuildChat();

            // Check Guild Msg
            ToggleTab((int)ContentType.Guild);

            // Hide GuildAlarmMark
            SetActiveGuildAlarmMark(false);
        }
    }

	public void Callback_TweenFinished()
	{
		// The tween's direction at the time it finishes tells which way the screen moved: Forward
		// means it has slid in, Reverse that it has slid out.
		AnimationOrTween.Direction curTween = m_ScreenTweenColor.direction;
		if (curTween == AnimationOrTween.Direction.Forward)
		{
            m_Active = true;
            // Refreshes item times right away and then every 60 seconds while shown; the Reverse
            // branch and OnDestroy cancel it.
            InvokeRepeating("UpdateChatMsgTime", 0, 60);
            m_TableGuild.gameObject.SetActive(true);
            m_TableWhole.gameObject.SetActive(true);
            // The reset waits one frame in DelayedScrollViewResetPosition so the re-enabled tables
            // can lay out first.
            StartCoroutine(DelayedScrollViewResetPosition(ContentType.Whole));
        }
        else if (curTween == AnimationOrTween.Direction.Reverse)
        {
            m_Active = false;
            CancelInvoke("UpdateChatMsgTime");
        }
    }

	public void Callback_TabControlOnChangeValue(UIToggle toggle) 
    {
        string preName = "Tab ";

        bool activcated = toggle.value;
        ContentType contentType = ContentType.Max;
        // Resets a tab at most once per press of the chat button, and strictly in order: flag 0 is
        // set by the first activation of the Whole tab while it has data, and only after that can
        // the Guild tab with items set flag 1. For example, if Guild is activated first, flag 0 is
        // still false, so the Whole name check fails and nothing happens.
        if (m_ScrollViewResetPosition[0] == false)
        {
            if (preName + ContentType.Whole.ToString() == toggle.name)
            {
                if (activcated && m_WholeChatDataDic.Count > 0)
                {
                    contentType = ContentType.Whole;
                    m_ScrollViewResetPosition[0] = true;
                }
            }
        }
        else if (m_ScrollViewResetPosition[1] == false)
        {
            if (preName + ContentType.Guild.ToString() == toggle.name)
            {
                if (activcated && m_GuildChatItemUIList.Count > 0)
                {
                    contentType = ContentType.Guild;
                    m_ScrollViewResetPosition[1] = true;
                }
            }
        }

        // Max means no tab qualified, so no reset is scheduled.
        if (contentType != ContentType.Max)
        {
            StartCoroutine(DelayedScrollViewResetPosition(contentType));
        }
    }

	////// Whole Chat //////////////////////
    #region Whole Chat
    public void Callback_WholeChatEnterBtnClicked()
    {
        string text = m_ChatInput.value;
        // Empty input sends nothing; the device's system language goes with the message, and
        // CheckOptions later filters incoming messages by that language.
        if (string.IsNullOrEmpty(text)) return;

        GameMgr.Network.SendChat((int)ServerType.ZONE_SVR, (ushort)Application.systemLanguage, text);
        m_ChatInput.value = string.Empty;
    }

    public void Callback_WholeChatChannelMoveBtnClicked()
    {
        // Clears the channel field so the player can type a number; the submit handler writes the
        // label back in.
        m_ChannelInput.value = string.Empty;
    }

    public void Callback_WholeChatChannelInputSubmit(string channel)
    {
        if (m_ChannelInput == null) return;

        // The field is set back to the current channel label before validation, so a rejected or
        // same-channel entry still leaves the right text.
        m_ChannelInput.value = UIMgr.GetString("MSG_UI_CHAT_CHANNEL", UIMgr.MakeCommaNum(Channel));
        uint input = 0;
        // Players enter channels 1 to 1000; for example "abc", "0" and "1001" all show the
        // can't-move notice and send nothing.
        if (!uint.TryParse(channel, out input) || input <= 0 || input > 1000)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_CHAT_CANTMOVE", 1, 1000)); // MsgBox Cant Move Channel
            return;
        }

        // if entered same ch, change not come in.
        if (Channel == input)
            return;

        // The server takes a zero-based index, so channel 7 is sent as 6; Channel adds the 1 back
        // when reading.
        GameMgr.Network.SendChatChannelMove((int)ServerType.ZONE_SVR, input - 1); // Send Server Index
    }

    public void Callback_WholeChatOptionBtnClicked()
    {
        OpenOptionDlg();
    }

    public void Callckback_WholeChatOptionCloseBtnClicked()
    {
        CloseOptionDlg();
    }

    public void Callback_WholeChatMsgAreaClicked(ChatBaseItem itemUI)
    {
        // The item's DataIndex is the key into m_WholeChatDataDic; own messages and notices hide
        // any open menu instead of opening one.
        uint dataIndex = itemUI.DataIndex;
        ChatData data = m_WholeChatDataDic[dataIndex];
        if (data._Name == GameMgr.PcOwn.PcName || 
            data._Type == (int)ChatType.NOTICE_CHAT || 
            data._Type == (int)ChatType.GUILD_NOTICE_CHAT)
        {
            HideWholeChatContextMenu();
            return;
        }

        m_SelectedUserDataIndex = dataIndex;

        // The menu's y is the scroll panel's local y plus the item's y, minus half the item's
        // background height; for example panel y 40, item y -120 and height 60 give 40 - 120 - 30
        // = -110.
        float chatContentLocalPosY = m_ScrollPanelTransform.localPosition.y;
        Vector3 contextMenuPos = m_WholeChatContextMenuTransform.localPosition;
        contextMenuPos.y = chatContentLocalPosY + itemUI.transform.localPosition.y;
        contextMenuPos.y -= itemUI.GetBackSpriteHeight() * 0.5f;
        m_WholeChatContextMenuTransform.localPosition = contextMenuPos;
        m_WholeChatContextMenu.SetActive(true);
        m_WholeChatContextMenuNickNameLabel.text = data._Name;

        // These handlers close the menu on a drag or an outside click; HideWholeChatContextMenu
        // removes them again.
        UICamera.onDragStart += Callback_WholeChatUICameraOnDragStart;
        UICamera.onClick += Callback_WholeChatUICameraOnClick;
    }

    public void Callback_WholeChatUICameraOnDragStart(UnityEngine.GameObject go)
    {
        HideWholeChatContextMenu();
    }

    public void Callback_WholeChatUICameraOnClick(UnityEngine.GameObject go)
    {
        // A click on one of the menu's own buttons is left to that button's handler; any other
        // click hides the menu.
        for (int i = 0; i < m_WholeChatContextMenuBtns.Length; i++)
        {
            var btnObj = m_WholeChatContextMenuBtns[i];
            if (object.ReferenceEquals(btnObj, go))
            {
                // Click Context Menu Item
                return;
            }
        }

        HideWholeChatContextMenu();
    }

    public void Callback_WholeChatContextVisit()
    {
        // Subscribes the battle hooks, so onBattleStart closes the open battle screen and
        // onBattleEnd reopens it together with this panel.
        GameMgr.ProcGame.m_OnBattleStart += onBattleStart;
        GameMgr.ProcGame.m_OnBattleEnd += onBattleEnd;
        HideWholeChatContextMenu();
        ChatData data = m_WholeChatDataDic[m_SelectedUserDataIndex];
        // Requests a visit battle to the selected sender's player number, then plays the chat
        // button tween backward through ReturnToBelong.
        GameMgr.ProcGame.SendBattleScouting(BattleType.VISIT, data._PcNo, bVisit: true);
        ReturnToBelong();
    }

	/// <summary>
	/// Runs only from the block button of the confirmation box; the close button carries no
	/// callback.
	/// </summary>
	private void MsgCB_WholeChatContextBlockConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
        ChatData data = m_WholeChatDataDic[m_SelectedUserDataIndex];
        // A name already in the list is left with its original start minute, and the selection
        // stays set.
        if (m_BlockedList.ContainsKey(data._Name)) return;

        // Blocks are keyed by name. The current minute count is stored as the start, and
        // ProcessBlockList compares against it. A name already blocked is left unchanged.
        m_BlockedList.Add(data._Name, (uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMinute));
        m_SelectedUserDataIndex = uint.MaxValue;
	}

    /// <summary>
    /// The selection stays set while the box is open, and the confirm callback reads it again at
    /// that point.
    /// </summary>
    public void Callback_WholeChatContextBlock()
    {
        ChatData data = m_WholeChatDataDic[m_SelectedUserDataIndex];
        string blockConfirmContent = UIMgr.GetString("MSG_UI_CHAT_BLOCKMSGBOX_CONTENT", data._Name);
        MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_UI_CHAT_BLOCKMSGBOX_TITLE"),
                                                      blockConfirmContent);
        param += new MessageBox.ButtonInfo(null, UIMgr.GetString("&(COMMON_CLOSE)"));
        param += new MessageBox.ButtonInfo(
            new MessageBox.CBFunc(MsgCB_WholeChatContextBlockConfirm),
            UIMgr.GetString("&(UI_CHAT_BLOCK)"));
        GameMgr.Message.MessageBoxUI(param);
    }

    public void Callback_WholeChatContextGotoGuild()
    {
        // The panel is put away and any pending build is cancelled before the guild info of the
        // sender's guild is requested.
        ReturnToBelong();
        GameMgr.Build.CancelBuild();

        ChatData data = m_WholeChatDataDic[m_SelectedUserDataIndex];
        if (data != null)
        {
            GameMgr.Network.SendGuildInfo((int)ServerType.ZONE_SVR, data._GuildInfo._GuildNo);
        }
    }
    #endregion
    //////////////////////////////////////////
    /// <summary>
    /// Guild Chat Tab 
    /// </summary>
    #region Guild Chat
    public void Callback_GuildChatJoinNowBtnClicked()
    {
        // Plays the chat button tween backward and cancels building before the guild screen opens.
        ReturnToBelong();
        GameMgr.Build.CancelBuild();
        GameMgr.UI.Open("UIGuild");
    }

    public void Callback_GuildChatEnterBtnClicked()
    {
        string text = m_GuildChatInput.value;
        if (string.IsNullOrEmpty(text)) return;

        // Same flow as the public enter button, but the message goes to the guild channel.
        GameMgr.Network.SendChatGuild((int)ServerType.ZONE_SVR, (ushort)Application.systemLanguage, text);
        m_GuildChatInput.value = string.Empty;
    }

    /// <summary>
    /// Each press flips the DEFAULT_2 items: a visible one is moved under the scroll view and
    /// hidden, and a hidden one is moved back under the table and shown, so the table lays out only
    /// the children it holds. Only DEFAULT_2 items are ever hidden here.
    /// </summary>
    public void Callback_GuildChatSystemMsgBtnClicked()
    {
        AnimationOrTween.Direction curTween = m_ScreenTweenColor.direction;
        // Ignored while the screen is sliding out or hidden.
        if (curTween == AnimationOrTween.Direction.Reverse)
        {
            return;
        }

        /// Show system message
        int chatCount = m_GuildChatItemUIList.Count;
        for (int i = 0; i < chatCount; i++)
        {
            var itemUI = m_GuildChatItemUIList[i];

            if (!itemUI.This.activeSelf) // Not Active only
            {
                itemUI.transform.SetParent(m_TableGuild.transform);
                itemUI.This.SetActive(true);
            }
            else // Active Inactive
            {
                ChatData data = m_GuildChatDataDic[itemUI.DataIndex];
                if (data._Kind == (int)ChatGuildKind.DEFAULT_2)
                {
                    itemUI.transform.SetParent(m_GuildChatDraggablePanel.transform);
                    itemUI.gameObject.SetActive(false);
                }
            }
        }

        // Both the scroll position and the table layout are refreshed because the set of children
        // under the table has changed.
        m_GuildChatDraggablePanel.ResetPosition();
        m_TableGuild.Reposition();
    }

    /// <summary>
    /// Go to Guild Page
    /// </summary>
    public void Callback_GuildChatGoToGuildPageBtnClicked()
    {
        // The guild page is refused in battle mode or while the occupation or versus battle screen
        // is open; each later check runs only when the earlier ones found no battle.
        bool isBattle = GameMgr.Instance.IsGameProcMode(ProcGame.Step.BattleMode);
        if (isBattle == false)
        {
            WrapUIBase ui = GameMgr.UI.Get("UIBattleOccupation");
            if (null != ui && ui.IsOpen() == true)
            {
                isBattle = true;
            }
        }
        if (isBattle == false)
        {
            WrapUIBase ui = GameMgr.UI.Get("UIBattleVersus");
            if (null != ui && ui.IsOpen() == true)
            {
                isBattle = true;
            }
        }

        if (isBattle)
        {
            MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_BOX_TITLE_CAUTION"),
                UIMgr.GetString("MSG_BOX_LIMIT_OPERATION"));
            param += new MessageBox.ButtonInfo(null, UIMgr.GetString("&(COMMON_CLOSE)"));
            GameMgr.Message.MessageBoxUI(param);
            return;
        }
        ReturnToBelong();
        GameMgr.Build.CancelBuild();
        GameMgr.UI.Open("UIGuild");
    }

    public void Callback_GuildChatNoticeFrameClicked()
    {
        // Masters and elders send an edit-start request instead of opening the board here; other
        // members open it read-only straight away.
        m_GuildNoticeBoardAdmin = GameMgr.Guild.IsGuildMaster() || GameMgr.Guild.IsGuildElder();
        if (m_GuildNoticeBoardAdmin == true)
        {
            GameMgr.Network.SendGuildNoticeEditStart((int)ServerType.ZONE_SVR);
        }
        else
        {
            OpenNoticeBoard(m_GuildNoticeBoardAdmin);
        }        
    }

    /// <summary>
    /// Admins cancel the edit on the server instead of closing locally; members close the board and
    /// revert its text.
    /// </summary>
    public void Callback_GuildChatNoticeBoardClose()
    {
        if (m_GuildNoticeBoardAdmin == true)
        {
            GameMgr.Network.SendGuildNoticeEditCancel((int)ServerType.ZONE_SVR);
        }
        else
        {
            CloseNoticeBoard(false);
        }       
    }
    
    public void Callback_GuildChatNoticeBoardInputOrEditBtnClicked()
    {
        // Both the flag set when the board opened and the current rank must grant admin rights;
        // otherwise the button cancels the edit instead of sending the label text as the new
        // notice.
        bool guildAdmin = GameMgr.Guild.IsGuildMaster() || GameMgr.Guild.IsGuildElder();
        if (m_GuildNoticeBoardAdmin == true && guildAdmin == true)
        {
            GameMgr.Network.SendGuildNoticeSet((int)ServerType.ZONE_SVR,m_GuildNoticeBoardTextAreaLabel.text);
        }
        else
        {
            GameMgr.Network.SendGuildNoticeEditCancel((int)ServerType.ZONE_SVR);
        }
    }

    public void Callback_GuildChatNoticeBoardTextAreaClicked()
    {
        // If the input button is already showing, the click is ignored.
        if (m_GuildNoticeBoardInputBtn.activeSelf == true)
        {
            return;
        }

        bool guildAdmin = GameMgr.Guild.IsGuildMaster() || GameMgr.Guild.IsGuildElder();

        m_GuildNoticeBoardInputBtn.SetActive(guildAdmin);
        // The handler hides the button again on the next click outside the board and the button,
        // then unsubscribes itself.
        UICamera.onClick += Callback_GuildChatNoticeBoardUICameraOnClick;
    }

    public void Callback_GuildChatNoticeBoardUICameraOnClick(UnityEngine.GameObject go)
    {
        if (object.ReferenceEquals(go, m_GuildNoticeBoard) == true || 
            object.ReferenceEquals(go, m_GuildNoticeBoardInputBtn) == true)
        {
            return;
        }

        m_GuildNoticeBoardInputBtn.SetActive(false);
        UICamera.onClick -= Callback_GuildChatNoticeBoardUICameraOnClick;
    }

    public void Callback_GuildChatMsgAreaClicked(ChatBaseItem itemUI)
    {
        uint dataIndex = itemUI.DataIndex;
        ChatData data = m_GuildChatDataDic[dataIndex];

        if (data._Kind == (int)ChatGuildKind.BATTLE_START_SHARE)
        {
            // A shared battle message starts with the history key before the first '|'; for
            // example "12345|..." requests battle history 12345 for the sender, while a key of 0
            // or a non-number is only logged.
            string[] splits = data._Message.Split(new char[] { '|' });
            ulong infoKey = 0;
            if (ulong.TryParse(splits[0], out infoKey) == true && infoKey > 0)
            {
                GameMgr.Network.SendBattleHistory((int)ServerType.ZONE_SVR, data._PcNo, infoKey);
            }
            else
            {
                LogMgr.Message("BattleShare", "InfoKey is zero");
            }
            return;
        }

        // Join and friendly-battle kinds, like the player's own messages, get no context menu.
        Predicate<ChatGuildKind> is_valid_kind = (kind) =>
		{
		    switch (kind)
			{
				case ChatGuildKind.GUILD_JOIN_REFUSE:
				case ChatGuildKind.GUILD_JOIN_PERMISSION:
				case ChatGuildKind.GUILD_JOIN_INVITATION:
				case ChatGuildKind.GUILD_JOIN_INVITATION_RESULT:
				case ChatGuildKind.GUILD_JOIN_INVITATION_SEND:
				case ChatGuildKind.BATTLE_FRIENDLY_FALSE:
				case ChatGuildKind.BATTLE_FRIENDLY_TRUE:
					return true;
			}
			return false;
		};
        if (data._Name == GameMgr.PcOwn.PcName ||
            is_valid_kind((ChatGuildKind)data._Kind))
        {
            HideGuildChatContextMenu();
            return;
        }

        m_SelectedUserDataIndex = dataIndex;

        // Unlike the public tab, the guild menu also adds the table's own local y and does not
        // subtract half the item height; for example table y 10, panel y 40 and item y -120 give
        // -70.
        float chatContentLocalPosY = m_GuildChatScrollPanelTransform.localPosition.y;
        float tableLocalPosY = m_TableGuild.transform.localPosition.y;
        float itemUiLocalPosY = itemUI.transform.localPosition.y;
        Vector3 contextMenuPos = m_GuildContextMenuTransform.localPosition;
        contextMenuPos.y = tableLocalPosY + chatContentLocalPosY + itemUiLocalPosY;
        m_GuildContextMenuTransform.localPosition = contextMenuPos;
        m_GuildContextMenu.SetActive(true);
        m_GuildContextMenuNickNameLabel.text = data._Name;

        UICamera.onDragStart += Callback_GuildChatUICameraOnDragStart;
        UICamera.onClick += Callback_GuildChatUICameraOnClick;
    }

    public void Callback_GuildChatUICameraOnDragStart(UnityEngine.GameObject go)
    {
        HideGuildChatContextMenu();
    }

    public void Callback_GuildChatUICameraOnClick(UnityEngine.GameObject go)
    {
        for (int i = 0; i < m_GuildContextMenuBtns.Length; i++)
        {
            if (object.ReferenceEquals(m_GuildContextMenuBtns[i], go) == true)
            {
                // Click Context Menu Item
                return;
            }
        }

        HideGuildChatContextMenu();
    }

    public void Callback_GuildChatContextVisit()
    {
        // Same visit flow as the public tab, reading the selection from the guild dictionary
        // instead.
        GameMgr.ProcGame.m_OnBattleStart += onBattleStart;
        GameMgr.ProcGame.m_OnBattleEnd += onBattleEnd;
        HideGuildChatContextMenu();
        ChatData data = m_GuildChatDataDic[m_SelectedUserDataIndex];
        GameMgr.ProcGame.SendBattleScouting(BattleType.VISIT, data._PcNo, bVisit:true);
        ReturnToBelong();
    }

	private void MsgCB_GuildChatContextBlockConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
        // Shares m_BlockedList with the public tab, so a name blocked here is also hidden there,
        // and a name already present keeps its first start minute.
        ChatData data = m_GuildChatDataDic[m_SelectedUserDataIndex];
        if (m_BlockedList.ContainsKey(data._Name) == true) return;

        m_BlockedList.Add(data._Name, (uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMinute));
        m_SelectedUserDataIndex = uint.MaxValue;
    }

    public void Callback_GuildChatContextBlock()
    {
        ChatData data = m_GuildChatDataDic[m_SelectedUserDataIndex];
        string blockConfirmContent = UIMgr.GetString("MSG_UI_CHAT_BLOCKMSGBOX_CONTENT", data._Name);
        MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_UI_CHAT_BLOCKMSGBOX_TITLE"),
                                                      blockConfirmContent);
        param += new MessageBox.ButtonInfo(null, UIMgr.GetString("&(COMMON_CLOSE)"));
        param += new MessageBox.ButtonInfo(
            new MessageBox.CBFunc(MsgCB_GuildChatContextBlockConfirm),
            UIMgr.GetString("&(UI_CHAT_BLOCK)"));
        GameMgr.UI.m_MessageMgr.MessageBoxUI(param);
    }

    public void MsgCB_GuildChatWorkerSupportConfirm(params object[] param)
    {
        // A null param sends nothing; otherwise param[0] must be a boxed long player number, or
        // the unboxing cast throws.
        if (param == null) return;
        long reqPcNo = (long)param[0];
        GameMgr.Network.SendWorkerDonate((int)ServerType.ZONE_SVR, reqPcNo);
    }

    public void Callback_GuildChatSupportDlgBtnClicked(ChatGuildItem itemUI)
    {
        ChatData data = m_GuildChatDataDic[itemUI.DataIndex]; // Get Data from dictionary

        // Only unit-support items react; when the time check passes, the item is remembered and
        // all of the requester's guild tower units are requested, and OpenGuildSupportDlg later
        // works from that item.
        if (data._Kind == (int)ChatGuildKind.SUPPORT_UNIT) // Request Unit Support
        {
            int diffSeconds = DateTime.Now.Second - (int)data._ElaspedTime;
            int suppoortExpireTimeSeconds = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildKind.TowerUnitRequestCoolTimeSec);

            // Once the difference passes the cool-time option, the item shows the thank-you text
            // and nothing is requested.
            if (diffSeconds > suppoortExpireTimeSeconds)
            {
                itemUI.UpdateSupportAreaMessage(UIMgr.GetString("MSG_GUILDSUPPORT_POPUP_THANKYOU"));
                return;
            }
            m_SupportChatItemUI = itemUI;
            GameMgr.Network.SendStructureGuildUnitInfoAll((int)ServerType.ZONE_SVR, data._PcNo);
        }
    }

    public void Callback_GuildChatSupportDlgCloseBtnClicked()
    {
        CloseGuildSupoortDlg();
    }

    public void Callback_GuildChatSupportDlgPossessionUnitClicked(GameObject go)
    {
        ushort id = 0;
        // Possession rows are named after their camp ID; a name that does not parse as a ushort is
        // ignored.
        if (ushort.TryParse(go.name, out id) == false)
        {
            return;
        }
        SupportUnit(id);
    }

    public void Callback_GuildFriendlyBattleBtnClicked()
    {
        // Ignored while the screen is sliding out or when the friendly-battle switch is off. With
        // a request already pending, the wait indicator opens and that request's info is fetched,
        // with the popup targeting the player; otherwise the popup opens to make a new request.
        AnimationOrTween.Direction curTween = m_ScreenTweenColor.direction;
        if (curTween == AnimationOrTween.Direction.Reverse)
        {
            return;
        }
        
        if (GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.FriendlyBattleRequest) == false)
        {
            return;
        }

        FriendlyBattlePopupUI ui = GameMgr.UI.Get("UIFriendlyBattlePopup") as FriendlyBattlePopupUI;
        if (GameMgr.Guild.HaveBattleFriendly == true)
        {
            long pcNo = GameMgr.PcOwn.PcNo;
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
            GameMgr.Network.SendGuildBattleFriendlyChatInfo(ServerType.ZONE_SVR, pcNo);
            if (ui != null)
            {
                ui.SetTargetID(pcNo);
            }
        }
        else
        {  
            if (ui != null)
            {
                ui.Open(FriendlyBattlePopupUI.State.BattleRequest);
            }
        }
    }

    /// <summary>
    /// Registered on GameMgr.PcOwn.m_ChangePcName in Start; renames the sender in both data
    /// dictionaries and tells each matching item to refresh its label. Only a field of a stored
    /// value is changed while enumerating, which Dictionary allows because no key is added or
    /// removed.
    /// </summary>
    private void CallbackChagePcName(long pcNo, string name)
    {
        var wholeDataIt = m_WholeChatDataDic.GetEnumerator();
        while (wholeDataIt.MoveNext())
        {
            if (wholeDataIt.Current.Value._PcNo == pcNo)
            {
                wholeDataIt.Current.Value._Name = name;
            }
        }

        // Whole Data Change
        int wholeChatItemUICount = m_WholeChatItemUIList.Count;
        for (int index = 0; index < wholeChatItemUICount; ++index)
        {
            if (m_WholeChatItemUIList[index].m_ChatData._PcNo == pcNo)
            {
                m_WholeChatItemUIList[index].CallbackChagePcName(name);
            }
        }

        var guildDataIt = m_GuildChatDataDic.GetEnumerator();
        while (guildDataIt.MoveNext())
        {
            if (guildDataIt.Current.Value._PcNo == pcNo)
            {
                guildDataIt.Current.Value._Name = name;
            }
        }

        // Guild Data Change
        int guildChatItemUICount = m_GuildChatItemUIList.Count;
        for (int index = 0; index < guildChatItemUICount; ++index)
        {
            if (m_GuildChatItemUIList[index].m_ChatData._PcNo == pcNo)
            {
                m_GuildChatItemUIList[index].CallbackChagePcName(name);
            }
        }
    }

    /// <summary>
    /// Same pattern as the rename handler, for guild names; the guild tab header also changes when
    /// the renamed guild is the player's own.
    /// </summary>
    private void CallbackChageGuildName(uint guildNo, string name)
    {
        System.Collections.Generic.Dictionary<uint, ChatData>.Enumerator wholeDataIt = m_WholeChatDataDic.GetEnumerator();
        while (wholeDataIt.MoveNext())
        {
            if (wholeDataIt.Current.Value._GuildInfo._GuildNo == guildNo)
            {
                wholeDataIt.Current.Value._GuildInfo._GuildNm = name;
            }
        }
        
        // Whole Data Change
        int wholeChatItemUICount = m_WholeChatItemUIList.Count;
        for (int index = 0; index < wholeChatItemUICount; ++index)
        {
            if (m_WholeChatItemUIList[index].m_ChatData._GuildInfo._GuildNo == guildNo)
            {
                m_WholeChatItemUIList[index].CallbackChageGuildName(name);
            }
        }

        if (GameMgr.Guild.IsMyGuild(guildNo))
        {
            m_GuildChatGuildName.text = name;
        }

        var guildDataIt = m_GuildChatDataDic.GetEnumerator();
        while (guildDataIt.MoveNext())
        {
            if (guildDataIt.Current.Value._GuildInfo._GuildNo == guildNo)
            {
                guildDataIt.Current.Value._GuildInfo._GuildNm = name;
            }
        }

        // Guild Data Change
        int guildChatItemUICount = m_GuildChatItemUIList.Count;
        for (int index = 0; index < guildChatItemUICount; ++index)
        {
            if (m_GuildChatItemUIList[index].m_ChatData._GuildInfo._GuildNo == guildNo)
            {
                m_GuildChatItemUIList[index].CallbackChageGuildName(name);
            }
        }

    }
    #endregion
    ////////////////////////////////////

    ///// Guild Chat Logic //////////////////////////////////////////////////////////////////////////////////
    #region Guild Chat Logic

    private void InitGuildChatUIFrames(Transform content)
    {
		// Every lookup here follows fixed child paths of the prefab; if a child is renamed, Find
		// returns null and the chained call throws.
		m_GuildChatAlarmMark = m_ChatBtn.transform.Find("GuildMsgMark").gameObject;
		m_GuildChatAlarmMark.SetActive(false);

		Transform tr = content.transform.Find("GuildBuildingBefore");
		m_GuildBuildingBefore = tr.gameObject;
		m_GuildBuildingSprite = tr.Find("GuildBuilding").GetComponent<UISprite>();
		m_GuildBuildingBefore.SetActive(false);

		tr = content.transform.Find("GuildBuildingAfter");
		m_GuildBuildingAfter = tr.gameObject;
		m_GuildBuildingAfter.SetActive(false);

		// Init Save Notice Board
		tr = this.transform.Find("GuildNoticeBoard");
		// The notice board, like the support dialog, sits directly under this panel rather than
		// under the guild content.
		m_GuildNoticeBoard = tr.gameObject;
		m_GuildNoticeBoardInputBtn = tr.Find("InputBtn").gameObject;
		m_GuildNoticeBoardInputBtnLabel = tr.Find("InputBtn/Label").GetComponent<UILabel>();
		m_GuildNoticeBoardTextArea = tr.Find("TextArea").gameObject;
		m_GuildNoticeBoardTextAreaInput = tr.Find("TextArea").GetComponent<UIInput>();
		m_GuildNoticeBoardTextAreaLabel = tr.Find("TextArea/Label").GetComponent<UILabel>();
		m_GuildNoticeBoard.SetActive(false);

		tr = content.transform.Find("Frames");
        m_Frames = tr.gameObject;

        // Input Frame
        Transform frameInfo = tr.Find("InputFrame");

        m_GuildChatInput = frameInfo.Find("Chat Input").GetComponent<UIInput>();
		Transform t = frameInfo.transform.Find("GuildName");
		m_GuildChatGuildName = t.GetComponent<UILabel>();
		// Walks the enum from Border while its value stays below the array length, and each value
		// is the array slot; each sprite is found under "Emblem/" plus the enum name.
		for (GlobalType.GuildEmblemType type = GlobalType.GuildEmblemType.Border; (int)type < m_GuildEmblemSprites.Length; ++type)
		{
			GameObject newEmblem = t.Find("Emblem/" + type.ToString()).gameObject;
			newEmblem.SetActive(true);
            m_GuildEmblemSprites[(int)type] = newEmblem.GetComponent<UISprite>();
		}

		// Notice Frame
		frameInfo = tr.Find("NoticeFrame");

		Transform tableFrame = frameInfo;
		m_GuildChatNoticeTextAreaLabel = tableFrame.Find("NoticeTextArea").GetComponent<UILabel>();
		// Starts as just the bracketed notice title; AddGuildNoticeMessage appends the notice text
		// later.
		m_GuildChatNoticeTextAreaLabel.text = "[" + UIMgr.GetString("&(UI_GUILDCHAT_NOTICE)") + "]";
		
		// Chat Frame //
		frameInfo = tr.Find("ChatFrame");
		
		m_GuildChatScrollPanelTransform = frameInfo.Find("ScrollView");
		m_GuildChatDraggablePanel = m_GuildChatScrollPanelTransform.GetComponent<UIScrollView>();
		m_TableGuild = m_GuildChatScrollPanelTransform.Find("Grid").GetComponent<UITable>();
		Transform msgArea = frameInfo.transform.Find("MsgArea");
		m_MsgAreaGuild = msgArea.gameObject;
		m_MsgAreaGuild.SetActive(false);
		
		// The frames stay hidden until BeginGuildChat finds membership and a tower.
		m_Frames.SetActive(false);
		
		// ContextMenu
		Transform contextMenu = content.transform.Find("ContextMenu");
		m_GuildContextMenu = contextMenu.gameObject;
		m_GuildContextMenuBtns[0] = contextMenu.transform.Find("VisitBtn").gameObject;
		m_GuildContextMenuBtns[1] = contextMenu.transform.Find("BlockBtn").gameObject;
        
		m_GuildContextMenuTransform = m_GuildContextMenu.transform;
        m_GuildContextMenuNickNameLabel = this.m_GuildContextMenuTransform.Find("NickName").GetComponent<UILabel>();
		m_GuildContextMenuNickNameLabel.color = GlobalValue.s_NickNameColor_You;

        // Both tables use ChatItemCustomSort, which lays out the highest DataIndex first.
        m_TableGuild.sorting = UITable.Sorting.Custom;
        m_TableGuild.onCustomSort = ChatItemCustomSort;

        InitGuildSupportDlg();
    }
	public void SetActiveGuildAlarmMark(bool active)
	{
		if (m_GuildChatAlarmMark)
		{
			m_GuildChatAlarmMark.SetActive(active);
		}
	}

	/// <summary>
	/// ELF and UNEAD get a prefix on the icon name; every other race uses the plain name.
	/// </summary>
	private string GetGuildTowerNameByRace(byte race)
	{
        string strTower = "GuildTower";
		if (race == (byte)Race.ELF)
		{
			return "E_"+strTower;
		}
		else if (race == (byte)Race.UNEAD)
		{
			return "U_"+strTower;
		}
		return strTower;
	}

    /// <summary>
    /// Shows no guild and no tower as Before, a non-member with a tower as After, and a member with
    /// a tower as the chat frames; a member without a tower sees none of the three, only the
    /// friendly battle button.
    /// </summary>
    private void BeginGuildChat()
    {
        bool guildTower = GameMgr.Guild.IsHavingGuildTower();
        bool guildMemaber = GameMgr.Guild.IsGuildMember();

        m_GuildBuildingBefore.SetActive(guildMemaber == false && guildTower == false);
        m_GuildBuildingAfter.SetActive(guildMemaber == false && guildTower == true);

        m_Frames.SetActive(guildMemaber == true && guildTower);
        m_FriendlyBattleBtn.SetActive(guildMemaber);
        // Without a tower the race icon is set and the guild header is left untouched.
        if (guildTower == false)
        {
			GameMgr.Icon.SetIcon(m_GuildBuildingSprite, IconMgr.Type.Structure, GetGuildTowerNameByRace((byte)GameMgr.PcOwn.Race));
            return;
        }

        if (guildMemaber == true)
        {
            GuildInfoEx guildInfo = GameMgr.Guild.MyGuildInfoEx;
			m_GuildChatGuildName.text = guildInfo._GuildNm;
			GameMgr.Guild.SetGuildEmblem(guildInfo._Emblem, this.m_GuildEmblemSprites);
            // Re-anchors only when the scroll view has a panel component.
            if (m_GuildChatDraggablePanel.panel)
            {
                m_GuildChatDraggablePanel.panel.ResetAndUpdateAnchors();
            }
        }
    }

    /// <summary>
    /// Writable mode binds the input to the label and seeds it with the current text; read-only
    /// mode disables the input and detaches the label from it.
    /// </summary>
    public void OpenNoticeBoard(bool writable)
    {
        GameMgr.UI.AddList(m_Name);

        if (writable == true)
        {
            m_GuildNoticeBoardTextAreaInput.enabled = true;
            m_GuildNoticeBoardTextAreaInput.label = m_GuildNoticeBoardTextAreaLabel;
            m_GuildNoticeBoardTextAreaInput.value = m_GuildNoticeBoardTextAreaLabel.text;
        }
        else
        {
            m_GuildNoticeBoardTextAreaInput.enabled = false;
            m_GuildNoticeBoardTextAreaInput.label = null;
        }
        m_GuildNoticeBoardInputBtn.SetActive(writable);

        string startMsg = writable ? UIMgr.GetString("MSG_GUILDCHAT_NOTICEBOARD_STARTMSG_ADMIN")
                                   : UIMgr.GetString("MSG_GUILDCHAT_NOTICEBOARD_STARTMSG_NORMAL");

        string saveMessage = m_GuildNoticeBoardTextAreaLabel.text;

        /// The start message itself is not saved.
        if (saveMessage.Equals(startMsg) == false)
        {
            m_GuildNoticeBoardText = saveMessage; ///Saved Guild Msg
        }
        
        /// if Requested Data who message is empty
        if (string.IsNullOrEmpty(saveMessage) == true)
        {
            m_GuildNoticeBoardTextAreaLabel.text = startMsg;
        }

        // The button reads Input while the placeholder shows and Edit when a notice exists.
        if (writable == true)
        {
            if (m_GuildNoticeBoardTextAreaLabel.text.Equals(startMsg))
            {
                m_GuildNoticeBoardInputBtnLabel.text = UIMgr.GetString("MSG_GUILDCHAT_NOTICEBOARD_INPUT");
            }
            else
            {
                m_GuildNoticeBoardInputBtnLabel.text = UIMgr.GetString("MSG_GUILDCHAT_NOTICEBOARD_EDIT");
            }
        }

        m_GuildNoticeBoard.SetActive(true);
    }

    /// <summary>
    /// With save false, unsent edits are dropped by writing the saved text back into both the label
    /// and the input.
    /// </summary>
    public void CloseNoticeBoard(bool save)
    {
        GameMgr.UI.RemoveList(m_Name);
        if (save == false)
        {
            m_GuildNoticeBoardTextAreaLabel.text = m_GuildNoticeBoardText;
            m_GuildNoticeBoardTextAreaInput.value = m_GuildNoticeBoardText;
        }

        m_GuildNoticeBoard.SetActive(false);
    }

    private void MakeGuildChatData(ChatData data)
    {
		bool isMaster = GameMgr.Guild.IsGuildMaster();
		bool isElder = GameMgr.Guild.IsGuildElder();
		// isMember here means neither master nor elder, not whether the player is in the guild.
		bool isMember = !isMaster && !isElder;
		ChatGuildKind kind = (ChatGuildKind)data._Kind;
		if (IsDisplayChatItem(kind, isMember, data) == false)
			return;
		
		GameObject newChatItem = GameObject.Instantiate(m_MsgAreaGuild);
		newChatItem.SetActive(true);
		// For example, index 12 of kind GUILD_JOIN is named "12/GUILD_JOIN".
		newChatItem.name = string.Format("{0}/{1}", m_GuildDataIndex.ToString(), kind.ToString());
		newChatItem.transform.parent = m_TableGuild.transform;
		newChatItem.transform.localPosition = Vector3.zero;
		newChatItem.transform.localScale = Vector3.one;


		ChatGuildItem component = newChatItem.GetComponent<ChatGuildItem>();
		// Set Data
		component.SetData(data, m_GuildDataIndex);
        
        // The dictionary key equals the item's DataIndex, which is how click, time and support
        // handlers reach the data from an item.
        m_GuildChatDataDic.Add(m_GuildDataIndex, data);
        
        m_GuildChatItemUIList.Add(component);

		long pcNo = data._PcNo;
		switch (kind)
		{
		case ChatGuildKind.GUILD_JOIN: // Handle Guild Join Request
            {
                // Earlier join items from the same player are destroyed and their list dropped
                // first, so the key is then absent and a fresh one-item list is created.
                RemoveChatItemJoinReqTypeUIByPcNo(pcNo);
                if (m_JoinReqChatItemList.ContainsKey(pcNo) == false)
                {
                    List<ChatGuildItem> itemList = new List<ChatGuildItem>();
                    itemList.Add(component);
                    m_JoinReqChatItemList.Add(pcNo, itemList);
                }
                else
                {
                    m_JoinReqChatItemList[pcNo].Add(component);
                }
            }       
			break;
		case ChatGuildKind.SUPPORT_UNIT: // Request Unit Support
		{
			// Removing first keeps one support request per player and keeps Add from throwing on a
			// duplicate key.
			RemoveGuildChatUnitReqItem(pcNo);
			m_UnitReqChatItemList.Add(pcNo, component);
		}
		break;

		case ChatGuildKind.BATTLE_FRIENDLY_REQUEST: // Request Guild Friendly Battle
		{
			RemoveGuildChatBattleFriendlyItem(pcNo);
			m_BattleFriendlyChatItemList.Add(pcNo, component);

            // A request from the local player marks that one is pending, which changes what the
            // friendly battle button does.
            if (GameMgr.PcOwn.IsMe(pcNo) == true)
            {
                GameMgr.Guild.HaveBattleFriendly = true;
            }
        }
			break;
		}

        // At 201 items, the oldest item, at list position 0, is removed along with its data and
        // GameObject.
        if (m_GuildChatItemUIList.Count > 200)
		{
		    var removeDataIndex = m_GuildChatItemUIList[0].DataIndex;
		    RemoveGuildChatDataByDataIndex(removeDataIndex);
        }

		// The index only grows, so it stays unique within the tab until ResetGuildChat sets it
		// back to 0.
		m_GuildDataIndex++;

		// After the first item since a reset, the scroll view is reset once.
		if (m_GuildDataIndex == 1)
        {
            m_GuildChatDraggablePanel.ResetPosition();
        }

        // While the panel is hidden, layout waits for the next open and the chat button shows the
        // alarm mark.
        if (m_Active == true)
        {
            m_TableGuild.repositionNow = true;
        }
        else
        {
            SetActiveGuildAlarmMark(true);
        }
    }

	public void RemoveGuildChatUnitReqItem(long pcNo)
	{
		// Does nothing when the player has no support request item; otherwise destroys it and asks
		// for a new layout.
		if (m_UnitReqChatItemList.ContainsKey(pcNo) == false)
		{
			return;
		}

		RemoveGuildChatDataByDataIndex(m_UnitReqChatItemList[pcNo].DataIndex);
		m_UnitReqChatItemList.Remove(pcNo);
		m_TableGuild.repositionNow = true;
	}

	public void RemoveGuildChatBattleFriendlyItem(long pcNo)
	{
		if (m_BattleFriendlyChatItemList.ContainsKey(pcNo) == false)
		{
			return;
		}

		RemoveGuildChatDataByDataIndex(m_BattleFriendlyChatItemList[pcNo].DataIndex);
		m_BattleFriendlyChatItemList.Remove(pcNo);
		m_TableGuild.repositionNow = true;

        // Clears the pending flag when the removed request was the local player's.
        if (GameMgr.PcOwn.IsMe(pcNo) == true)
        {
            GameMgr.Guild.HaveBattleFriendly = false;
        }
    }

    public void HideGuildChatContextMenu()
    {
        if (m_GuildContextMenu == null) return;
        // Returns early when already hidden, so the UICamera handlers are removed once per
        // opening; y is put back to 0 while hidden.
        if (m_GuildContextMenu.activeSelf == false) return;

        Vector3 pos = m_GuildContextMenuTransform.localPosition;
        pos.y = 0;
        m_GuildContextMenuTransform.localPosition = pos;
        m_GuildContextMenu.SetActive(false);
        UICamera.onDragStart -= Callback_GuildChatUICameraOnDragStart;
        UICamera.onClick -= Callback_GuildChatUICameraOnClick;
    }

    public void AddGuildNoticeMessage(string msg)
    {
        // Puts the notice after the bracketed title in the frame, and the bare text into the board
        // label that OpenNoticeBoard reads.
        m_GuildChatNoticeTextAreaLabel.text = "[" + UIMgr.GetString("&(UI_GUILDCHAT_NOTICE)") + "]" + msg;
        m_GuildNoticeBoardTextAreaLabel.text = msg;
    }

    public bool HaveNoticeMsg()
    {
        return string.IsNullOrEmpty(m_GuildNoticeBoardTextAreaLabel.text);
    }

    public void RemoveChatItemJoinReqTypeUIByPcNo(long pcNo)
    {
        if (m_JoinReqChatItemList.ContainsKey(pcNo) == false)
            return;

        // Destroys every join item of the player, drops the list and asks for a new layout.
        var removeItems = m_JoinReqChatItemList[pcNo];
        for (int i = 0; i < removeItems.Count; ++i)
        {
            RemoveGuildChatDataByDataIndex(removeItems[i].DataIndex);
        }
        m_JoinReqChatItemList.Remove(pcNo);
        m_TableGuild.repositionNow = true;
    }

    /// <summary>
    /// Destroys all guild items and clears their data, the request maps, the notice text and the
    /// index; the panel and table are only touched when Unity's null check says they still exist.
    /// </summary>
    public void ResetGuildChat()
    {
        int deleteChatItemCount = m_GuildChatItemUIList.Count;
        for (int i = 0; i < deleteChatItemCount; i++)
        {
            ChatGuildItem ui = m_GuildChatItemUIList[i];
            if (ui != null && ui.gameObject != null)
            {
                Destroy(ui.gameObject);
            }
        }
        m_GuildChatItemUIList.Clear();
        m_GuildChatDataDic.Clear();
        m_GuildNoticeBoardText = string.Empty;
        m_GuildNoticeBoardTextAreaLabel.text = string.Empty;
        m_JoinReqChatItemList.Clear();
        m_UnitReqChatItemList.Clear();
        m_BattleFriendlyChatItemList.Clear();
        m_GuildDataIndex = 0;

        if (m_GuildChatDraggablePanel)
        {
            m_GuildChatDraggablePanel.ResetPosition();
        }

        if (m_TableGuild)
        {
            m_TableGuild.repositionNow = true;
        }
    }

    public void ChangeSubLabelText(long pcNo, string accept)
    {
        // Passes the text to every join item of the player without removing any.
        if (m_JoinReqChatItemList.ContainsKey(pcNo) == false)
            return;

        var removeItems = m_JoinReqChatItemList[pcNo];
        for (int i = 0; i < removeItems.Count; ++i)
        {
            var itemUI = removeItems[i];
            itemUI.ChangeSubLabelText(accept);
        }
    }

    public void RemoveAllReqChatItemUI(long pcNo)
    {
        RemoveGuildChatUnitReqItem(pcNo);
        RemoveGuildChatBattleFriendlyItem(pcNo);
        m_TableGuild.repositionNow = true;
    }

    private void RemoveGuildChatDataByDataIndex(uint dataIndex)
    {
        // Looks the item up by DataIndex; an index already removed is ignored, so a second removal
        // of the same index does nothing.
        var itemUI = m_GuildChatItemUIList.Find(element => element.DataIndex == dataIndex);
        
        if (itemUI == null) return;
        m_GuildChatItemUIList.Remove(itemUI);
        m_GuildChatDataDic.Remove(dataIndex);
        Destroy(itemUI.gameObject);
    }

    // Only for test ui
    public void TestUnitReq()
    {
        // Builds a local support request under the player's own name and feeds it through
        // AddChatData like any other message.
        ChatData data = new ChatData();
        data._Name = GameMgr.PcOwn.PcName;
        data._Message = string.Empty;
        data._Type = (int)ChatType.GUILD;
        data._Kind = (int)ChatGuildKind.SUPPORT_UNIT;
        data._ElaspedTime = 0;
        data._Grade = 1;

        AddChatData(data);
    }

    public void TestJoinReq()
    {
        ChatData data = new ChatData();
        data._Name = GameMgr.PcOwn.PcName;
        data._Message = string.Empty;
        data._Type = (int)ChatType.GUILD;
        data._Kind = (int)ChatGuildKind.GUILD_JOIN;
        data._ElaspedTime = 0;
        data._Grade = 1;
        AddChatData(data);
    }

    private bool IsDisplayChatItem(ChatGuildKind kind, bool isMember, ChatData data)
    {
        // GUILD_CREATE_5 and GUILD_LEAVE are never shown, GUILD_JOIN is hidden from those below
        // elder, kind value 200 is hidden, and every other kind shows; data is not read.
        if (kind == ChatGuildKind.GUILD_CREATE_5 || kind == ChatGuildKind.GUILD_LEAVE) // Withdraw
        {
            return false;
        }
        else if (kind == ChatGuildKind.GUILD_JOIN && isMember == true) // Only handle request when not member
        {
            return false;
        }
        else if ((int)kind == 200)
        {
            return false;
        }
        return true;
    }
    #endregion

    ///// Guild Support Logic //////////////////////////////////////////////////////////////
    #region Guild Support Logic 
    private void InitGuildSupportDlg()
	{
	    // Caches the dialog's count label, both grids and both row templates; the upper template
	    // is hidden so that only its clones appear.
	    Transform t = this.transform.Find("SupportDialog");
		m_SupportDialogObject = t.gameObject;

        m_PossibleUnitCountLabel = t.Find("PossibleUnitCount").GetComponent<UILabel>();
        
        //사용 가능한 용병 리스트
        Transform globalList = t.Find("Upper");
        m_PossessionUnitScrollView = globalList.Find("ScrollView").GetComponent<UIScrollView>();
        m_PosessionUnitGrid = globalList.Find("ScrollView/Grid").GetComponent<UIGrid>();
        m_PossessionUnitItem = globalList.Find("PossesionUnitItem").gameObject;
        m_PossessionUnitItem.SetActive(false);

        //선택된 용병 리스트
        Transform unitTower = t.Find("Lower");
        m_SupportUnitScrollView = unitTower.Find("ScrollView").GetComponent<UIScrollView>();
        m_SupportUnitGrid = unitTower.Find("ScrollView/Grid").GetComponent<UIGrid>();
        m_SupportUnitItem = unitTower.Find("SupportUnitItem").gameObject;

        m_SupportDialogObject.SetActive(false);
	}

    public void OpenGuildSupportDlg(byte myDonateCnt, byte donateCnt, GuildTowerUnit[] units)
    {
        GameMgr.UI.AddList(m_Name);

        // Needs the item stored by Callback_GuildChatSupportDlgBtnClicked; a player who has
        // already given 5 times, a request whose data is gone, or a remaining need the guild rules
        // refuse ends before the dialog shows.
        if (m_SupportChatItemUI == null) return;

        /// Support Not Available
        if (myDonateCnt >= 5)
        {
            return;
        }

        ChatData data;
        if (false == m_GuildChatDataDic.TryGetValue(m_SupportChatItemUI.DataIndex, out data))
        {
            return;
        }

        // The remaining need is max minus the cost already given; for example max 30 with 18 given
        // leaves 12 to check.
        int totalDonate = data._DonateInfo._Max - data._DonateInfo._Curr;
        /// Support Value Cannot
        bool canSuppoort = GameMgr.Guild.CanUnitSupport((uint)totalDonate);
        if (canSuppoort == false)
        {
            //MessageBox :: GUILDSUPPORT_POPUP_CANNOT;
            MessageBox.Param param = new MessageBox.Param(
                "MSG_GUILDSUPPORT_POPUP_TITLE",
                "MSG_GUILDSUPPORT_POPUP_CANNOT");

            param += new MessageBox.ButtonInfo(null, UIMgr.GetString("&(Common_Confirm)"));
            GameMgr.Message.MessageBoxUI(param);
            return;
        }
        
        // The item's count is set to the player's count from the server, which
        // UpdatePossibleUnitCount shows as n/5.
        m_SupportChatItemUI.SetSupportCount(myDonateCnt);
        m_SupportDialogObject.SetActive(true);
        // Builds the upper list first, then the lower list from the first donateCnt entries of
        // units.
        InitPossesionUnitList();
        InitSupportedUnitList(donateCnt, units);
        UpdatePossibleUnitCount();
    }

    private void CloseGuildSupoortDlg()
    {
        // Clears the rows and the remembered item, so a later SupportUnit call no longer has a
        // request to read.
        GameMgr.UI.RemoveList(m_Name);
        ResetSupportProcess();
        m_SupportDialogObject.SetActive(false);
        m_SupportChatItemUI = null;
    }

    private void InitPossesionUnitList()
    {
        // Makes one row per camp that holds units and skips empty camps. An entry already keyed by
        // the camp ID is reused; otherwise the template is cloned and named with the camp ID.
        var campList = GameMgr.PcOwn.GetStructuresByKind((byte)GlobalType.STRUCTURE.CAMP, false);
        int cnt = campList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            var cBase = campList[i];
            var cCamp = cBase as StructureCamp;
            var campId = cBase.m_StructureInfo._ID;
            var buildInfoCamp = GameMgr.PcOwn.GetStructureStorage(campId);
            var campStorage = buildInfoCamp.m_Storage;
            var possessionCount = campStorage._Cnt;
            if (possessionCount == 0) continue;

            var tableInfo = GameMgr.TableObject.Get(campStorage._Tid);

            PossesionUnitInfo puInfo = null;
            Transform itemTr = null;
            GameObject newItem = null;
            if (m_PossessionUnitInfoList.TryGetValue(campId, out puInfo) == false)
            {
                newItem = GameObject.Instantiate(this.m_PossessionUnitItem);
                newItem.SetActive(true);

                newItem.name = campId.ToString(); // Store Camp Id
                itemTr = newItem.GetComponent<Transform>();
                
                itemTr.SetParent(m_PosessionUnitGrid.transform);
                itemTr.localPosition = Vector3.zero;
                itemTr.localRotation = Quaternion.identity;
                itemTr.localScale = Vector3.one;

                puInfo = new PossesionUnitInfo();
                puInfo.item = newItem;
                puInfo.possesionCnt = possessionCount;
                m_PossessionUnitInfoList.Add(campId, puInfo);
            }

			// For a reused entry, the row object and its transform come from that entry.
			if (!newItem)
			{
				newItem = puInfo.item;
			}
			if (itemTr == null)
			{
				itemTr = newItem.transform;
			}


			UISprite newItemSprite = itemTr.Find("Sprite").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(newItemSprite, IconMgr.Type.Creature, tableInfo.Icon);

            // Level and type come from the camp's first creature; if it is not found, tid and lv
            // keep whatever values the entry already had.
            ushort id = cCamp.GetCreatureID(0);
            CreatureBase creature;
            if (GameMgr.PcOwn.GetCreature(id, out creature) == true)
            {
                byte level = creature.m_CreatureInfo._Lv;
                UILabel levelLabel = itemTr.Find("Level/Label").GetComponent<UILabel>();
                levelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", level);
                puInfo.tid = creature.m_Info._TID;
                puInfo.lv = creature.m_Info._Lv;
            }

            UILabel amountPossessionLabel = itemTr.Find("Amount ( Possesion )/Label").GetComponent<UILabel>();
            amountPossessionLabel.text = possessionCount.ToString();
            puInfo.amount1 = amountPossessionLabel;

            // The donated count starts at 0 every time the list is built.
            UILabel amountSupport = itemTr.Find("Amount ( Support )").GetComponent<UILabel>();
            amountSupport.text = "0";
            puInfo.amount2 = amountSupport;
        }

        m_PossessionUnitScrollView.ResetPosition();
        m_PosessionUnitGrid.repositionNow = true;
    }

    // Find In Support Unit List
    private bool FindSupportUnitInfo(uint tid, byte lv, out SupportUnitInfo sui)
    {
        // Rows match on both type ID and level, so the same unit type at two levels gets two rows.
        sui = m_SupportedUnitInfoList.Find(o => o.info._Tid == tid && o.info._Lv == lv);
        if (sui == null)
        {
            return false;
        }
        else return true;            
    }

    /// <summary>
    /// Wraps one donated unit as an entry with a count of 1.
    /// </summary>
    private SupportUnitInfo MakeSupportUnitItem (uint tid, byte lv)
    {
        GuildTowerUnit unit = new GuildTowerUnit();
        unit._Tid = tid;
        unit._Lv = lv;
        unit._Cnt = 1;
        return MakeSupportUnitItem(unit);
    }

    private SupportUnitInfo MakeSupportUnitItem(GuildTowerUnit unit) // to service Unit item data structure.
    {       
        uint unitTid = unit._Tid;
        byte unitLv = unit._Lv;
        int count = unit._Cnt;

        // Returns null when the type is missing from the object table. A new type and level pair
        // gets a cloned row, while an existing pair only has its count raised; for example a row
        // at 3 receiving a count-1 entry goes to 4.
        TableObjectData tableInfo = GameMgr.TableObject.Get(unitTid);
        if (tableInfo == null)
        {
            return null;
        }

        SupportUnitInfo sui = null;
        if (FindSupportUnitInfo(unitTid, unitLv, out sui) == false)
        {
            var newItem = GameObject.Instantiate(this.m_SupportUnitItem);
            newItem.SetActive(true);
            newItem.name = unitTid.ToString();
            var itemTr = newItem.GetComponent<Transform>();
            itemTr.SetParent(m_SupportUnitGrid.transform);
            itemTr.localPosition = Vector3.zero;
            itemTr.localRotation = Quaternion.identity;
            itemTr.localScale = Vector3.one;

            var newItemSprite = itemTr.Find("Sprite").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(newItemSprite, IconMgr.Type.Creature, tableInfo.Icon);

            sui = new SupportUnitInfo(unit);
            sui.cost = tableInfo.Cost;
            UILabel amountLabel = itemTr.Find("Amount").GetComponent<UILabel>();
            sui.amountLabel = amountLabel;
            m_SupportedUnitInfoList.Add(sui);

        }
        else
        {
            sui.info._Cnt += count;
        }
        return sui;
    }

    private void InitSupportedUnitList(byte donateCnt, GuildTowerUnit[] units)
    {
        // Expects units to hold at least donateCnt entries; each one goes through
        // MakeSupportUnitItem, which merges entries with the same type and level.
        for (byte i = 0; i < donateCnt; i++)
        {
            var unitInfoItem = MakeSupportUnitItem(units[i]);
            unitInfoItem.UpdateSupportUnitLabel();
        }

        m_SupportUnitScrollView.ResetPosition();
        m_SupportUnitGrid.repositionNow = true;
    }

    private void SupportUnit(ushort id) 
    {
        // Sends one unit from a camp to the request. The checks run in order: known camp row,
        // units left, camp structure present, request data present, table entry present, cost
        // fits.
        PossesionUnitInfo info = null;
        if (m_PossessionUnitInfoList.TryGetValue(id, out info) == false)
        {
            return;
        }

        if (info.possesionCnt <= 0)
        {
            return;
        }
        StructureCamp cBase = GameMgr.PcOwn.GetStructure<StructureCamp>(id);
        if (cBase == null)
        {
            return;
        }

        ChatData data;
        if (false == m_GuildChatDataDic.TryGetValue(m_SupportChatItemUI.DataIndex, out data))
        {
            return;
        }

        TableObjectData tableInfo = GameMgr.TableObject.Get(info.tid);
        if (tableInfo == null)
        {
            return;
        }

        /// Cannot support, if required service is more than stuff service.
        byte maxService = data._DonateInfo._Max;
        byte currentService = data._DonateInfo._Curr;
        // A unit fits only if the new total stays within max; for example max 30 with 26 given
        // refuses cost 5 (31), while cost 4 lands exactly on 30 and is allowed.
        if (maxService < currentService + tableInfo.Cost) // OVER!
        {
            return;
        }

        // The lower row is added or raised before the send; the request's current total is not
        // changed here, since UpdateGuildSupportUnit is where the cost is added.
        SupportUnitInfo sui = MakeSupportUnitItem(info.tid, info.lv);

        // 야전 부대 후원 
        GameMgr.Network.SendStructureGuildUnitDonate((int)ServerType.ZONE_SVR, data._PcNo, id, info.tid, info.lv, 1);
        
        m_SupportChatItemUI.IncreaseSupportCount(); // Update Item's supportCount

        // Client Data Update
        UpdatePossesionUnitInfo(info, sui);

        /// donate msg box contents
        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILDARMY_OUT", UIMgr.GetString(tableInfo.Name)));
    }

    private void UpdatePossesionUnitInfo(PossesionUnitInfo pui, SupportUnitInfo sui)
    {
        // Moves one unit from possession to donated in both counts and labels, then refreshes the
        // n/5 label and the lower list.
        pui.amount1.text = (--pui.possesionCnt).ToString();
        pui.amount2.text = (++pui.supportCnt).ToString();
        sui.UpdateSupportUnitLabel();

        UpdatePossibleUnitCount();
        m_SupportUnitScrollView.ResetPosition();
        m_SupportUnitGrid.repositionNow = true;
    }

    private void UpdatePossibleUnitCount()
    {
        if (m_PossibleUnitCountLabel != null && m_SupportChatItemUI != null)
        {
            // For example, a count of 3 shows "3/5"; 5 is also the limit OpenGuildSupportDlg
            // checks.
            m_PossibleUnitCountLabel.text = m_SupportChatItemUI.GetSupportCount().ToString() + "/" + 5.ToString();
        }
    }

    private void ResetSupportProcess()
    {
        // Empties both maps and destroys every row under both grids; the templates sit outside the
        // grids, so they survive.
        m_PossessionUnitInfoList.Clear();

        var potionUnitChildList = m_PosessionUnitGrid.GetChildList();
        for (int i = 0; i < potionUnitChildList.Count; ++i)
        {
            Destroy(potionUnitChildList[i].gameObject);
        }

        m_SupportedUnitInfoList.Clear();

        var supportUnitChildList = m_SupportUnitGrid.GetChildList();
        for (int i = 0; i < supportUnitChildList.Count; ++i)
        {
            Destroy(supportUnitChildList[i].gameObject);
        }
        
    }

    public void UpdateGuildSupportUnit( long reqPcNo, long donatePcNo, GuildTowerUnit unit )
    {
        // Applies one donation to every SUPPORT_UNIT item: items requested by reqPcNo gain the
        // unit's cost and redraw their bar, other players' items with nothing left show the
        // thank-you text, and each is checked against the open dialog.
        var tableInfo = GameMgr.TableObject.Get(unit._Tid);
        if (tableInfo == null)
        {
            return;
        }

        byte cost = tableInfo.Cost;
        long myPcNo = GameMgr.PcOwn.PcNo;

        int chatItemCount = m_GuildChatItemUIList.Count;
        for (int i = 0; i < chatItemCount; i++)
        {
            var itemUI = m_GuildChatItemUIList[i];

			ChatData data = m_GuildChatDataDic[itemUI.DataIndex];
            if (data._Kind != (int)ChatGuildKind.SUPPORT_UNIT) continue;
            
            var donateInfo = data._DonateInfo;
            long chatReqPcNo = data._PcNo;
            if (chatReqPcNo == reqPcNo)
            {
                // For example, a request at 12 of 30 receiving a unit of cost 5 moves to 17.
                donateInfo._Curr += cost;
                itemUI.UpdateSupportProgressBar(donateInfo._Curr, donateInfo._Max);
            }

            if (chatReqPcNo != myPcNo)
            {
                int amount = donateInfo._Max - donateInfo._Curr;
                if (amount <= 0)
                {
                    itemUI.UpdateSupportAreaMessage(UIMgr.GetString("MSG_GUILDSUPPORT_POPUP_THANKYOU"));
                }
            }

            CheckCloseGuildSupportDlg(itemUI, donateInfo);
        }
    }

    private void CheckCloseGuildSupportDlg(ChatGuildItem itemUI, UnitDonateInfo udi)
    {
        // Closes the dialog only for the item it was opened with, and only while it shows, when
        // the guild rules refuse the remaining need, the item reports it cannot be supported, or
        // nothing remains.
        if (m_SupportChatItemUI != null && object.ReferenceEquals(itemUI, m_SupportChatItemUI) && m_SupportDialogObject.activeSelf)
        {
            int amount = (udi._Max - udi._Curr);
            if (GameMgr.Guild.CanUnitSupport((uint)amount) == false || m_SupportChatItemUI.CanSupport() == false || amount <= 0)
            {
                CloseGuildSupoortDlg();
            }
        }
    }

    #endregion

	////// Option ////////////
	#region Option
	private void InitOptionDlg()
	{
        // The filter list is built once, in SystemLanguage order, with one toggle per supported
        // language, named by its enum value.
        Transform scrollArea=m_OptionContents[(int)ChatOptionType.Filter].Find("ScrollView/Grid");
        UIGrid grid = scrollArea.GetComponent<UIGrid>();
        
        // Create Language Filltering List
        for (SystemLanguage lang = 0; lang < SystemLanguage.Unknown; ++lang)
        {
            if (GameMgr.GameOption.IsSupportLanguage(lang))
            {
                string langAlias = GameMgr.GameOption.GetSupportLanguage(lang);

                GameObject newLangaugeItem = GameObject.Instantiate(m_LanguageItemBase);
				newLangaugeItem.name = ((int)lang).ToString();
                newLangaugeItem.SetActive(true);
				newLangaugeItem.transform.parent = grid.transform;
                newLangaugeItem.transform.localPosition = Vector3.zero;
                newLangaugeItem.transform.localScale = Vector3.one;

				UILabel langNameLabel = newLangaugeItem.transform.Find("Label").GetComponent<UILabel>();
				langNameLabel.text = langAlias;

                if (m_OptionToggles[(int)ChatOptionType.Filter] == null)
                {
                    m_OptionToggles[(int)ChatOptionType.Filter] = new List<UIToggle>();
                }
                UIToggle toggle = newLangaugeItem.GetComponent<UIToggle>();
                m_OptionToggles[(int)ChatOptionType.Filter].Add(toggle);
            }

        }

		// Hides the template and the dialog once the clones exist.
		m_LanguageItemBase.SetActive(false);
        m_OptionDialog.SetActive(false);
    }

    private void LoadOptions()
    {
        // Walks the languages in the same order as InitOptionDlg, so the nth supported language
        // maps to the nth toggle, while m_LangFilter is indexed by the SystemLanguage value; for
        // example, if only English and Korean were supported, toggle 0 is English and toggle 1
        // Korean.
        List<UIToggle> langFilterToggles = m_OptionToggles[(int)ChatOptionType.Filter];
        int optionIndex = 0;
        for (SystemLanguage lang = 0; lang < SystemLanguage.Unknown; ++lang)
        {
            if (GameMgr.GameOption.IsSupportLanguage(lang) == true)
            {
				langFilterToggles[optionIndex++].value = GameMgr.InGameOption.m_LangFilter[(int)lang];
            }   
        }
    }

    private void SaveOptions()
    {
        // Writes the toggles back in the same order; runs when the dialog closes.
        List<UIToggle> langFilterToggles = m_OptionToggles[(int)ChatOptionType.Filter];
        int optionIndex = 0;
        for (SystemLanguage lang = 0; lang < SystemLanguage.Unknown; ++lang)
        {
            if (GameMgr.GameOption.IsSupportLanguage(lang) == true)
            {
				GameMgr.InGameOption.m_LangFilter[(int)lang] = langFilterToggles[optionIndex++].value;
            }
        }
    }

    private void OpenOptionDlg()
    {
        GameMgr.UI.AddList(m_Name);

        // Filter values are loaded into the toggles before the dialog shows.
        LoadOptions();
        m_OptionDialog.SetActive(true);
        for (int i = 0; i < (int)ChatOptionType.Max; ++i)
        {
            m_OptionScrollView[i].ResetPosition();
        }
    }

    private void CloseOptionDlg()
    {
        GameMgr.UI.RemoveList(m_Name);
        SaveOptions();
        m_OptionDialog.SetActive(false);
    }

    private bool CheckOptions(ChatData data)
    {
        // Menu, global and guild notices always pass. Public chat follows the show-whole option
        // and guild chat the show-guild option. Guild messages of any kind other than DEFAULT_2
        // count as system messages and skip the language checks; everything else must be in a
        // supported language that the filter has enabled.
        if (data._Type == (int)ChatType.MENU_CHAT ||
            data._Type == (int)ChatType.NOTICE_CHAT ||
            data._Type == (int)ChatType.GUILD_NOTICE_CHAT)
            return true;

        if (data._Type == (int)ChatType.PUBLIC && GameMgr.InGameOption.m_ShowWholeChat == false)
            return false;

        bool isGuildChat = (data._Type == (int)ChatType.GUILD);
        if (isGuildChat == true && GameMgr.InGameOption.m_ShowGuildChat == false)
            return false;

        bool isSystemMsg = (isGuildChat == true && data._Kind != (int)ChatGuildKind.DEFAULT_2);
        if (isSystemMsg == false)
        {
            if (GameMgr.GameOption.IsSupportLanguage((SystemLanguage)data._Language) == false)
                return false;

            if (GameMgr.InGameOption.m_LangFilter[(int)data._Language] == false)
                return false;
        }
        return true;
    }

    /// <summary>
    /// change string
    /// </summary>
    private string CheckBenString(string message)
	{
        // Matching runs on a lowercased copy, so banned words match in any letter case.
        string targetString = message.ToLower();
		bool isRemaked = false;

        List<string> BanList; List<string> patternList;
        UIMgr.GetBenWords(StringBan.CHAT_ALL, out BanList, out patternList);

		// Each banned word found becomes stars of its own length; for example "abc" becomes "***".
		for (int i = 0; i < BanList.Count; ++i)
		{
			if (targetString.Contains(BanList[i]) == true)
			{
				int howManyTimes = BanList[i].Length;
                string temp = new string('*', howManyTimes);
                targetString = targetString.Replace(BanList[i], temp);
				isRemaked = true;
			}
		}

        // Patterns are tried only when no ban-list word matched.
        if (!isRemaked)
        {
            for (int i = 0; i < patternList.Count; ++i)
            {
                if (targetString.Contains(patternList[i]) == true)
                {
                    int howManyTimes = patternList[i].Length;
                    string temp = new string('*', howManyTimes);
                    targetString = targetString.Replace(patternList[i], temp);
                    isRemaked = true;
                }
            }
        }

        string output = string.Empty;
        if (isRemaked == true)
        {
            // Rebuilds the output from the original message: starred positions take '*' and other
            // positions keep the original character, so its case survives; for example "Hello ABC"
            // with "abc" banned becomes "Hello ***".
            for (int i = 0; i < message.Length; ++i)
            {
                char srcChar = message[i];
                char dstChar = targetString[i];

                if (object.Equals(srcChar, dstChar) == false && dstChar != '*')
                {
                    output += srcChar;
                }
                else
                {
                    output += dstChar;
                }
            }
        }
        return isRemaked ? output : message;
	}
	#endregion

    /// <summary>
    /// The stored server channel is zero-based and is shown one-based, so a stored 0 reads as
    /// channel 1.
    /// </summary>
    uint Channel { get { return GameMgr.Proc.m_TempProcInfo.m_ChatServerChannel + 1; } }
    ///// Whole Logic //////////////////////////////////////////////////////////////////////////////////
    #region Whole Logic
	private void InitWholeChatUIFrames(Transform content)
    {
        // ScrollString
        m_WholeChatDraggablePanel = content.transform.Find("ScrollView").GetComponent<UIScrollView>();

        // Get Table
        m_TableWhole = content.transform.Find("ScrollView/Grid").GetComponent<UITable>();

        // Get Msg Area Prefeb
        m_MsgArea = m_WholeChatDraggablePanel.transform.Find("MsgArea").gameObject;
        // The message prefab sits under the scroll view and is hidden; MakeWholeChatData clones
        // it.
        m_MsgArea.SetActive(false);

        // Context Menu
        Transform contextMenu = content.transform.Find("ContextMenu");
        m_WholeChatContextMenu = contextMenu.gameObject;
        m_WholeChatContextMenuBtns[0] = contextMenu.transform.Find("VisitBtn").gameObject;
        m_WholeChatContextMenuBtns[1] = contextMenu.transform.Find("BlockBtn").gameObject;
        m_WholeChatContextMenuBtns[2] = contextMenu.transform.Find("GotoGuildBtn").gameObject;
        m_WholeChatContextMenuTransform = m_WholeChatContextMenu.transform;
        m_WholeChatContextMenuNickNameLabel = m_WholeChatContextMenuTransform.Find("NickName").GetComponent<UILabel>();
        m_WholeChatContextMenuNickNameLabel.color = GlobalValue.s_NickNameColor_You;

        // Channel Input
        m_ChannelInput = content.transform.Find("ChannelButton").GetComponent<UIInput>();

        // ContentPanel
        m_ScrollPanelTransform = m_WholeChatDraggablePanel.transform;

        // Input
        m_ChatInput = content.transform.Find("Chat Input").GetComponent<UIInput>();

        // Option Parameters
        InitOptionDlg();

        // Shares the guild table's sort, with the highest DataIndex first.
        m_TableWhole.sorting = UITable.Sorting.Custom;
        m_TableWhole.onCustomSort = ChatItemCustomSort;
	}

    private void BeginWholeChat()
    {
        // Get Text Value
        string channel = UIMgr.GetString("MSG_UI_CHAT_CHANNEL", UIMgr.MakeCommaNum(Channel));
        // Called on every Open: writes the channel label into the field and adds the default
        // notices unless one is already listed.
        m_ChannelInput.defaultText = channel;
        m_ChannelInput.value = channel;
        InitBaseInfoWholeChatDatas();
    }

    private void ResetWholeChat()
    {
        // Destroys all public items and clears their data; unlike ResetGuildChat, the index keeps
        // counting.
        int deleteChatItemCount = m_WholeChatItemUIList.Count;
        for (int i = 0; i < deleteChatItemCount; i++)
        {
            ChatWhloeItem ui = m_WholeChatItemUIList[i];
            if (ui != null && ui.gameObject != null)
            {
                Destroy(ui.gameObject);
            }
        }
        m_WholeChatItemUIList.Clear();
        m_WholeChatDataDic.Clear();

        if (m_WholeChatDraggablePanel)
        {
            m_WholeChatDraggablePanel.ResetPosition();
        }

        if (m_TableWhole)
        {
            m_TableWhole.repositionNow = true;
        }
    }

    private void InitBaseInfoWholeChatDatas()
    {
        // The Server already has a notice.
        foreach (var value in m_WholeChatDataDic.Values)
        {
            if (value._Type == (int)ChatType.GUILD_NOTICE_CHAT)
                return;
        }

        ChatData data1 = new ChatData();
        data1._Type = (int)ChatType.GUILD_NOTICE_CHAT;
        data1._Message = UIMgr.GetString("MSG_UI_CHAT_NOTIFY_DEFAULT");
        // These notices go through AddChatData, whose option check always lets notice types
        // through.
        AddChatData(data1);

        ChatData data2 = new ChatData();
        data2._Type = (int)ChatType.GUILD_NOTICE_CHAT;
        data2._Message = UIMgr.GetString("MSG_UI_CHAT_NOTIFY_CHANNEL", UIMgr.MakeCommaNum(Channel));
        AddChatData(data2);

        if (m_WholeChatDraggablePanel.panel)
        {
            m_WholeChatDraggablePanel.panel.ResetAndUpdateAnchors();
        }
        m_WholeChatDraggablePanel.ResetPosition();
    }

    public void HideWholeChatContextMenu()
    {
        if (m_WholeChatContextMenu == null) return;
        // Returns early when already hidden, so the UICamera handlers are removed once per
        // opening; y is put back to 0 while hidden.
        if (!m_WholeChatContextMenu.activeSelf) return;

        Vector3 pos = m_WholeChatContextMenuTransform.localPosition;
        pos.y = 0;
        m_WholeChatContextMenuTransform.localPosition = pos;
        m_WholeChatContextMenu.SetActive(false);
        UICamera.onDragStart -= Callback_WholeChatUICameraOnDragStart;
        UICamera.onClick -= Callback_WholeChatUICameraOnClick;
    }
    
    public void UpdateChannelText()
    {
        if (!m_ChannelInput)
            return;
        
        // Refreshes the channel field, and each call also posts a channel notice into the public
        // tab.
        string channel = UIMgr.GetString("MSG_UI_CHAT_CHANNEL", UIMgr.MakeCommaNum(Channel));
        m_ChannelInput.value = channel;
        m_ChannelInput.defaultText = channel;

        // create channel notice
        ChatData data = new ChatData();
        data._Type = (int)ChatType.GUILD_NOTICE_CHAT;
        data._Message = UIMgr.GetString("MSG_UI_CHAT_NOTIFY_CHANNEL", UIMgr.MakeCommaNum(Channel));
        AddChatData(data);
    }
           
	private void MakeWholeChatData(ChatData data)
	{
		// Unlike the guild path, every item is shown, and the item's name is just its index.
		GameObject newChatItem = GameObject.Instantiate(m_MsgArea);
		newChatItem.SetActive(true);
		newChatItem.name = m_WholeDataIndex.ToString();
		newChatItem.transform.parent = m_TableWhole.transform;
		newChatItem.transform.localPosition = Vector3.zero;
		newChatItem.transform.localScale = Vector3.one;
		
		ChatWhloeItem component = newChatItem.GetComponent<ChatWhloeItem>();
		// Set Data
		component.SetData(data, m_WholeDataIndex);

		m_WholeChatDataDic.Add(m_WholeDataIndex, data);
		m_WholeChatItemUIList.Add(component);
        // Once the list holds more than 200 items, each new item also evicts the oldest one at list
        // position 0. Its dictionary entry and GameObject go with it, so the list and the
        // dictionary stay in step.
        if (m_WholeChatItemUIList.Count > 200)
        {
            var removeItem = m_WholeChatItemUIList[0];
            m_WholeChatDataDic.Remove(removeItem.DataIndex);
            Destroy(removeItem.gameObject);
            m_WholeChatItemUIList.RemoveAt(0);
        }

        m_WholeDataIndex++;

        // While hidden, layout waits for the reposition flags set in Callback_ChatBtnClicked.
        if (m_Active == true)
        {
            m_TableWhole.repositionNow = true;
        }
    }

    public static int ChatItemCustomSort(Transform a, Transform b)
    {
        ChatBaseItem itemA = a.GetComponent<ChatBaseItem>();
        ChatBaseItem itemB = b.GetComponent<ChatBaseItem>();
        // Negating CompareTo lays out the higher DataIndex first, so with indexes 5 and 9 the 9
        // item comes before 5; both transforms must carry a ChatBaseItem.
        return -itemA.DataIndex.CompareTo(itemB.DataIndex);
    }
    #endregion

	private void Awake()
	{
		this.Init("UIChat", false);

        for (ContentType contentType = ContentType.Whole; contentType < ContentType.Max; ++contentType)
        {
            // Puts both tab toggles into toggle group 6 so that selecting one deselects the other.
            UIToggle toggle = m_ScreenArea.transform.Find("Tab/Tab " + contentType.ToString()).GetComponent<UIToggle>();
            toggle.group = 6;
        }

		InitWholeChatUIFrames(m_Contents[(int)ContentType.Whole].transform);
		InitGuildChatUIFrames(m_Contents[(int)ContentType.Guild].transform);
	}

    public override void InitData()
    {
        base.InitData();
        // Turns off the alpha tween for this panel.
        m_UseAlphaTween = false;
    }

    public override bool Open(params object[] param)
	{
		if ( false == base.Open(param) )
		{
			return false;
		}

		// After a successful base open, public chat is prepared, the panel is taken off the UI
		// list and the screen area is hidden until the chat button shows it.
		BeginWholeChat();
        GameMgr.UI.RemoveList(m_Name);
        m_ScreenArea.SetActive(false);
        return true;
	}

	public override bool Close()
	{
		if ( false == base.Close() )
		{
			return false;
		}

		return true;
	}

	public void Update()
	{
	}

	private void Start()
    {
       // Rename callbacks are registered here and removed in OnDestroy.
       RegisterCallback();
    }

	private void OnDestroy()
	{
		// Stops the minute timer, drops the rename callbacks and destroys every item in both tabs.
		if (IsInvoking("UpdateChatMsgTime") == true)
		{
			CancelInvoke("UpdateChatMsgTime");
		}
		UnregisterCallback();
        ResetWholeChat();
        ResetGuildChat();
    }

    public void OnDisconnected()
    {
        // Plays the chat button tween backward and clears both tabs; the guild index restarts at 0
        // while the public one keeps counting.
        ReturnToBelong();
        ResetWholeChat();
        ResetGuildChat();
    }

    /// <summary>
    /// Add Chat data, if it passes the options and the block list
    /// </summary>
    public void AddChatData(ChatData data)
    {
        // A global notice opens the notice banner before any filtering, then goes through the
        // option check like any other type.
        ChatType type = (ChatType)data._Type;

        /// global notice
        bool isNotcie = type == ChatType.NOTICE_CHAT;
        if (isNotcie == true)
        {
            ProcessNoticeMsg(data);     /// global notice
        }

        if (CheckOptions(data) == false)
             return;

        // When the message arrives with _ElaspedTime 0, it is filled with the current minute of
        // the hour, 0 to 59.
        uint currentMinute = (uint)DateTime.Now.Minute;
        // The block check uses the full minute count since 0001-01-01, the same scale that
        // m_BlockedList stores.
        if (ProcessBlockList((uint)(DateTime.Now.Ticks / TimeSpan.TicksPerMinute), data) == false)
            return;
        
        bool isGameNotice = type == ChatType.GUILD_NOTICE_CHAT;
        if (data._ElaspedTime == 0)
            data._ElaspedTime = (uint)currentMinute;

        bool isGuildChat = type == ChatType.GUILD;
        
        /// Public, Guild chat, apply benstring!
        if( type == ChatType.PUBLIC || type == ChatType.GUILD )
        {
            string output = CheckBenString(data._Message);
            data._Message = output;
        }
        
		// GUILD goes to the guild tab; every other type, notices included, goes to the public tab.
		if (isGuildChat == true)
		{
			MakeGuildChatData(data);
		}
		else
		{
			MakeWholeChatData(data);
		}

		bool bBattle = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode);
        BattleMgr.BattleKind kind = GameMgr.Battle.m_eKind;
		if (bBattle == true)
		{
			if (kind == BattleMgr.BattleKind.Visit || kind == BattleMgr.BattleKind.Scout)
			{
				bBattle = false;
			}
		}
	}
     
    public void UpdateChatMsgTime()
	{
		// Runs every 60 seconds while shown and passes each item its stored _ElaspedTime; items
		// whose data is gone are skipped, and public notices get no time.
		int wholeChatItemUICount = m_WholeChatItemUIList.Count;
		for (int i = 0; i < wholeChatItemUICount; i++)
		{
            var itemUI = m_WholeChatItemUIList[i];
			
            ChatData data;
            if (false == m_WholeChatDataDic.TryGetValue(itemUI.DataIndex, out data))
			{
			    continue;
			}
            
			// Notice
			if (data._Type == (int)ChatType.GUILD_NOTICE_CHAT) continue;

			// Update Time
			itemUI.UpdateTime((int)data._ElaspedTime);
		}

		int guildChatItemUICount = m_GuildChatItemUIList.Count;
		for (int i = 0; i < guildChatItemUICount; i++)
		{
            var itemUI = m_GuildChatItemUIList[i];

		    ChatData data;
		    if (false == m_GuildChatDataDic.TryGetValue(itemUI.DataIndex, out data))
		    {
		        continue;
		    }
			itemUI.UpdateTime((int)data._ElaspedTime);
		}
	}

    public void ReturnToBelong()
    {
        // Does nothing when the component is inactive or the screen is not fully slid in, judged
        // by the position tween's value equalling its to value; otherwise the chat button tween
        // plays backward.
        if(!isActiveAndEnabled)
        { return; }
        bool active = m_ScreenTweenPosition.value == m_ScreenTweenPosition.to;
        if (active == false)
        {
            return;
        }
        if (m_ChatBtnTweener)
        {
            m_ChatBtnTweener.Play(false);
        }
    }

    // 공지는 게임 전체 공지. 길드 공지와는 다름.
    private void ProcessNoticeMsg(ChatData data)
    {
        // The sender name is itself a string key resolved through UIMgr; the banner shows "name :
        // message" only when parsing succeeds, that is, when the message is not empty.
        data._Name = UIMgr.GetString(data._Name);
        if (ParseNoticeMsg(ref data._Message) == true)
        {
            string newMessage = data._Name + " : " + data._Message;
            GameMgr.ProcGame.OpenNoticeMsgAreaUI(newMessage);
        }
    }

    private bool ProcessBlockList(uint currentMinute, ChatData data)
    {
        // not block alert message
        ChatType type = (ChatType)data._Type;
        // Only public and guild chat can be blocked.
        if (type != ChatType.PUBLIC && type != ChatType.GUILD)
        {
            return true;
        }

        // check block list
        if (m_BlockedList.ContainsKey(data._Name) == false)
        {
            return true;
        }

        // For example, a block set at minute 1,000,000 hides messages until minute 1,001,440, when
        // 1440 minutes have passed; the entry is not removed, and the check simply repeats for
        // each message.
        uint blockStartTime = m_BlockedList[data._Name];
        float elapseMinute = (uint)(currentMinute - blockStartTime);
        TimeSpan timeSpan = System.TimeSpan.FromMinutes(elapseMinute);
        if (timeSpan.TotalMinutes >= 1440f) // block item's time is over, return.
        {
            return true;
        }

        return false;
    }

    public static bool ParseNoticeMsg(ref string msg)
    {
        // A null or empty message returns false and leaves msg unchanged.
        if (string.IsNullOrEmpty(msg))
		{
            return false;
		}
        // The message is a string key, optionally followed by space-separated integers. The key is
        // resolved, and each integer, read as seconds, replaces placeholder {i} with time text;
        // for example "KEY 120 30" fills {0} from 2 minutes and {1} from 0.5 minutes. A token that
        // does not parse leaves its placeholder in place.
        string[] splits = msg.Split(new char[]{' '});
        int splitCount = splits.Length;
        if (splitCount > 1) // 파서 입장에서 1 이라는 값이 일반 공지. 
		{
            string startString = UIMgr.GetString(splits[0]);
			
			// 문구에 들어갈 변수는 숫자만 지금 받고 있음. 
			int numberCount = splitCount - 1;
			int[] numbers = new int[numberCount];
			
			for (int numberIndex = 0; numberIndex < numberCount; numberIndex++)
			{
                if (int.TryParse(splits[numberIndex + 1], out numbers[numberIndex]))
				{
                    TimeSpan span = new TimeSpan(0, 0, numbers[numberIndex]);
					string val =  UIMgr.MinToTimeText(span.TotalMinutes);
                    startString = startString.Replace("{" + numberIndex + "}", val);
                }
			} 
            msg = startString;
	    }
        else
		{
           msg = UIMgr.GetString(splits[0]);
		}

        return true;
    }
	
	private ContentType GetActiveContentType()
	{
		// Reports Whole only while the Whole content object is active; anything else counts as
		// Guild.
		if (m_Contents[(int)ContentType.Whole].activeSelf)
			return ContentType.Whole;
		return ContentType.Guild;
	}

	public void ToggleTab(int tabIndex)
	{
	}
	
	private IEnumerator DelayedScrollViewResetPosition(ContentType type)
	{
		// Waiting one frame lets the table finish its reposition before the chosen tab's scroll
		// view is reset.
		if (type == ContentType.Whole)
		{
			yield return null;
			
			m_WholeChatDraggablePanel.ResetPosition();
		}
		else
		{
			yield return null;

            m_GuildChatDraggablePanel.ResetPosition();
        }
    }

    void RegisterCallback()
    {
        GameMgr.PcOwn.m_ChangePcName += CallbackChagePcName;
        GameMgr.Guild.m_ChangeGuildName += CallbackChageGuildName;
    }

    void UnregisterCallback()
    {
        GameMgr.PcOwn.m_ChangePcName -= CallbackChagePcName;
        GameMgr.Guild.m_ChangeGuildName -= CallbackChageGuildName;

    }
}
