/*
 * Drives the event-battle panel. Open checks a stage against the player's occupation-event entries
 * and the event table, then sends a type-specific info request and shows a wait indicator.
 * OpenAndRefresh takes a battle type, shows the panel and fills it from the player's cached
 * single-raid, relay or stair info. Each refresh resolves the event row and its boss, fills the
 * icon, labels and reward slots, and sets the buttons, closing the panel when a lookup fails. The
 * scout and attack callbacks send requests with the EventBattleTID picked by the last refresh, and
 * Back leaves readme mode before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleEventUI : WrapUIBase
{
    /// <summary>
    /// Table id that scouting, attacking and onBattleEnd send or look up; each refresh sets it, and
    /// for relay it is the first entry of the relay id list, not the current stage.
    /// </summary>
    public uint EventBattleTID { get; private set; }

    private Transform m_ScreenArea;
    private UILabel m_TitleLabel;

    private GameObject m_BattleContentsRoot;
    private UILabel m_LTitleLabel, m_RTitleLabel;
    private GridPool<GridFrameResource> m_GridPoolReward;

    private UISprite m_StageHallIcon;
    private UILabel m_StageSubInfo;

    public UIButton m_ScoutBtn;
    private UIButton m_AttackBtn;
    private UILabel m_BattleCostLabel;
    private GameObject m_MaxChallengePanel;

    private GameObject m_BattleReadmeRoot;
    private UILabel m_ReadmeTitle;
    private UILabel m_ReadmeDesc;
    private UISprite m_ReadmeIcon;

    /// <summary>
    /// Open sets this to BATTLE_OCCUPATION_EVENT, and OpenAndRefresh replaces it with the requested
    /// type; it selects reward scaling, readme text and the win dialog.
    /// </summary>
    public BattleType EventBattleType { get; private set; }

    /// <summary>
    /// Intrusion-event row chosen in Open; give-up sends its TID.
    /// </summary>
    TableBattleIntrusionEventData m_Table;
    /// <summary>
    /// Boss row from the last successful refresh; the readme reuses its icon.
    /// </summary>
    TableObjectData m_TableBoss;
    /// <summary>
    /// Sent as the slot byte with a give-up; nothing here changes it from 0.
    /// </summary>
    int m_SelectedSlotIdx = 0;
    DateTime m_EndTime;
    /// <summary>
    /// When true, single-raid buttons are enabled in any state but MAX instead of only in PENDING;
    /// Open and a confirmed give-up set it.
    /// </summary>
    bool m_bPlayFreely = false;

    /// <summary>
    /// Caches widgets by child path under ScreenArea; if a path is renamed, Find returns null and
    /// the chained GetComponent throws here.
    /// </summary>
    void Awake()
    {
        base.Init("UIBattleEvent");

        m_ScreenArea = m_Transform.Find("ScreenArea");
        m_TitleLabel = m_ScreenArea.Find("TitleBG/TitleText").GetComponent<UILabel>();

        m_BattleContentsRoot = m_ScreenArea.Find("Contents").gameObject;
        m_LTitleLabel = m_ScreenArea.Find("Contents/LeftLabel").GetComponent<UILabel>();
        m_RTitleLabel = m_ScreenArea.Find("Contents/RightLabel").GetComponent<UILabel>();

        // The reward grid pool is parented under the left title label, so reward slots appear
        // beneath it.
        m_GridPoolReward = GridPool<GridFrameResource>.CreateInstance(m_LTitleLabel.transform, "RewardPool", "RewardFrame", "RewardGrid", string.Empty);

        Transform screenCommon = m_ScreenArea.Find("Contents/RightLabel");
        m_StageHallIcon = screenCommon.Find("HallIcon").GetComponent<UISprite>();
        m_StageSubInfo = screenCommon.Find("SubInfo").GetComponent<UILabel>();

        m_ScoutBtn = m_ScreenArea.Find("Contents/ScoutBtn").GetComponent<UIButton>();
        m_AttackBtn = m_ScreenArea.Find("Contents/AttackBtn").GetComponent<UIButton>();
        m_BattleCostLabel = m_AttackBtn.transform.Find("Cost").GetComponent<UILabel>();

        m_MaxChallengePanel = m_ScreenArea.Find("Contents/MaxChallenge").gameObject;

        // The attack cost icon is always gold, whatever the battle type.
        UISprite iconCost = m_AttackBtn.transform.Find("Cost/Icon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(iconCost, IconResourceKind.Gold);

        m_BattleReadmeRoot = m_ScreenArea.Find("Readme").gameObject;
        m_ReadmeTitle = m_BattleReadmeRoot.transform.Find("Title").GetComponent<UILabel>();
        m_ReadmeDesc = m_BattleReadmeRoot.transform.Find("Desc").GetComponent<UILabel>();
        m_ReadmeIcon = m_BattleReadmeRoot.transform.Find("Icon").GetComponent<UISprite>();
    }

    public override void InitData()
    {
        base.InitData();

        // Clear runs after the base reset, so a reused panel starts with no pending invoke and a
        // hidden sub-info label.
        Clear();
    }

    /// <summary>
    /// Returns without showing anything when endTime has passed (compared with UtcNow, so endTime
    /// must be UTC), when the stage has no occupation-event entry, or when the table row is
    /// missing.
    /// </summary>
    public void Open(uint stageTid, DateTime endTime)
    {
        if (endTime < DateTime.UtcNow)
            return;

        if (!GameMgr.PcOwn.m_BattleOccupationEventDic.ContainsKey(stageTid))
            return;

        EventBattleType = BattleType.BATTLE_OCCUPATION_EVENT;
        m_bPlayFreely = true;

        // The entry's _Tid, not stageTid itself, keys the intrusion-event table.
        m_Table = GameMgr.TableBattleIntrusionEvent.Get(GameMgr.PcOwn.m_BattleOccupationEventDic[stageTid]._Tid);

        if (null == m_Table)
            return;

        m_BattleCostLabel.text = GameMgr.PcOwn.BattleCostString;
        m_TitleLabel.text = UIMgr.GetString(m_Table.Name);
        m_EndTime = endTime;

        bool bDataRequested = false;
        // The row's BattleType picks the request; any other type sends nothing and leaves
        // bDataRequested false.
        switch ((BattleType)m_Table.BattleType)
        {
            case BattleType.BATTLE_SINGLE_RAID:
                GameMgr.Network.SendBattleSingleRaidInfo((byte)BattleSingleRaidInfoType.REQUEST, m_Table.TID);
                bDataRequested = true;
                break;
            case BattleType.BATTLE_RELAY:
                GameMgr.Network.SendBattleRelayInfo((byte)BattleRelayInfoType.REQUEST, m_Table.TID);
                bDataRequested = true;
                break;
            case BattleType.BATTLE_STAIR:
                GameMgr.Network.SendBattleStairInfo((byte)BattleStairInfoType.REQUEST, m_Table.TID);
                bDataRequested = true;
                break;
        }

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.SelectedEvent))
            GameMgr.Tutorial.SetEventBattleModeStep(TutorialMgr.EventBattleModeStep.SelectScoutBtn);

        // The wait indicator stays up until OpenAndRefresh closes it; an unsupported type gets a
        // message box naming the TID instead.
        if (bDataRequested)
            GameMgr.UI.OpenWaitIndicator();
        else
            GameMgr.Message.SimpleMsgBox("오류", "지원하지 않는 이벤트 형식이 등록되어있습니다.\nTID : " + m_Table.TID);
    }

    /// <summary>
    /// Shows the panel in contents view and empties the reward grid first, so slots from a previous
    /// refresh do not pile up; a type outside the three cases leaves the grid empty.
    /// </summary>
    public void OpenAndRefresh(BattleType battleType)
    {
        base.Open();

        ShowReadme(false);

        m_GridPoolReward.ClearGrid(true);

        EventBattleType = battleType;
        switch (battleType)
        {
            case BattleType.BATTLE_RELAY:       RefreshRelay();             break;
            case BattleType.BATTLE_SINGLE_RAID: RefreshSingleRaidInfo(); break;
            case BattleType.BATTLE_STAIR: RefreshStair(); break;
        }

        // Runs even when a refresh has already closed the panel, so the indicator never stays
        // stuck.
        GameMgr.UI.CloseWaitIndicator();
    }

    public override bool Close()
    {
        // Clear runs only after the base close succeeds and only once Init has run.
        if (false == base.Close())
            return false;

        if (m_bInit)
            Clear();

        return true;
    }

    public override void onBattleEnd()
    {
        // Only a win opens anything; relay has no dialog, and a DialogTID of 0 means none.
        if (GameMgr.Battle.LastBattleResult == BattleResultType.BATTLE_RESULT_WIN)
        {
            //TID común uint para BattleSingleRaid, BattleRelay, BattleStair
            switch (EventBattleType)
            {
                case BattleType.BATTLE_SINGLE_RAID:
                    {
                        TableBattleSingleRaidData data = GameMgr.TableBattleSingleRaid.Get(EventBattleTID);
                        if (data.DialogTID != 0)
                            GameMgr.UI.Open("UIDialog", data.DialogTID, null, null);
                    }
                    break;
                case BattleType.BATTLE_RELAY:
                    {
                    }
                    break;
                case BattleType.BATTLE_STAIR:
                    {
                        TableBattleStairData data = GameMgr.TableBattleStair.Get(EventBattleTID);
                        if (data.DialogTID != 0)
                            GameMgr.UI.Open("UIDialog", data.DialogTID, null, null);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the cached single-raid info, sets EventBattleTID from it, and closes with a message
    /// box if the raid row or its boss row is missing.
    /// </summary>
    void RefreshSingleRaidInfo()
    {
        BattleSingleRaid Info = GameMgr.PcOwn.BattleSingleRaidInfo;
        EventBattleTID = (uint)Info._Tid;

        TableBattleSingleRaidData data = GameMgr.TableBattleSingleRaid.Get(EventBattleTID);
        if (data == null)
        {
            GameMgr.Message.SimpleMsgBox("싱글레이드 전투 설정 오류", "TID 없음 : {0}", EventBattleTID);
            Close();
            return;
        }
        
        m_TableBoss = GameMgr.TableObject.Get(data.BossTID);
        if (m_TableBoss == null)
        {
            GameMgr.Message.SimpleMsgBox("보스 설정오류", "TableBattleSingleRaid : {0}", EventBattleTID);
            Close();
            return;
        }
        
        // The boss's group type chooses the hall or troop icon set for the same icon id.
        GameMgr.Icon.SetIcon(m_StageHallIcon, m_TableBoss.Type == (byte)GroupType.HALL ? IconMgr.Type.HALL : IconMgr.Type.TROOP, m_TableBoss.Icon);

        m_LTitleLabel.text = UIMgr.GetString("&(UI_Win_Compensation)");
        // SetReward scales these amounts by the raid's remaining share, unlike relay and stair.
        SetReward(data.Reward);

        UtilGameObject.SetActive(m_StageSubInfo.gameObject, true);
        // Shows tries against the row's maximum, for example 2 of 5, and the sub info shows
        // destroyed against placed counts.
        m_RTitleLabel.text = UIMgr.GetString("MSG_BATTLE_EVENT_CHALLENGECOUNT", UIMgr.MakeFraction(Info._TryCnt, data.MaxTryCnt));
        m_StageSubInfo.text = UIMgr.MakeFraction(Info._DestroyedCnt, Info._PlacedCnt);

        // Buttons are enabled when the state is not MAX and either free play is on or the state is
        // PENDING; once _TryCnt reaches MaxTryCnt (5 of 5) the max panel replaces both buttons.
        SetButtonStatus(Info._State != (byte)BattleSingleRaidStateType.MAX && (m_bPlayFreely || Info._State == (byte)BattleSingleRaidStateType.PENDING), Info._TryCnt >= data.MaxTryCnt);
    }

    /// <summary>
    /// _ClearStageCnt indexes the next stage in _Tid: with 3 ids and 2 cleared it loads _Tid[2],
    /// and with 3 cleared it closes the panel.
    /// </summary>
    void RefreshRelay()
    {
        BattleRelay Info = GameMgr.PcOwn.BattleRelayInfo;
        EventBattleTID = Info._Tid[0];

        if (Info._Tid.Length <= Info._ClearStageCnt)
        {
            Close();
            return;
        }

        TableBattleRelayData data = GameMgr.TableBattleRelay.Get(Info._Tid[Info._ClearStageCnt]);
        if (data == null)
        {
            GameMgr.Message.SimpleMsgBox("릴레이 전투 설정 오류", "TID 없음 : {0}", Info._Tid[Info._ClearStageCnt]);
            Close();
            return;
        }

        m_TableBoss = GameMgr.TableObject.Get(data.BossTID);
        if (m_TableBoss == null)
        {
            GameMgr.Message.SimpleMsgBox("보스 설정오류", "TableBattleRelay : {0}", Info._Tid[Info._ClearStageCnt]);
            Close();
            return;
        }
        GameMgr.Icon.SetIcon(m_StageHallIcon, m_TableBoss.Type == (byte)GroupType.HALL ? IconMgr.Type.HALL : IconMgr.Type.TROOP, m_TableBoss.Icon);

        // The reward title shows the stage number one-based, so 0 cleared shows stage 1.
        m_LTitleLabel.text = UIMgr.GetString("MSG_BATTLE_RELAY_REWARD", Info._ClearStageCnt + 1);

        SetReward(data.Reward);

        UtilGameObject.SetActive(m_StageSubInfo.gameObject, false);
        // Progress shows the cleared count beside the literal 3 passed as a second value.
        m_RTitleLabel.text = UIMgr.GetString("MSG_BATTLE_RELAY_MAXPROGRESS", Info._ClearStageCnt, (byte)3);

        // Relay and stair always enable the buttons and never show the max panel.
        SetButtonStatus(true, false);
    }
    /// <summary>
    /// Same flow as the other refreshes, driven by the cached stair info; progress shows _Lv
    /// against _MaxLv.
    /// </summary>
    public void RefreshStair()
    {
        BattleStair Info = GameMgr.PcOwn.BattleStairInfo;
        EventBattleTID = (uint)Info._Tid;

        TableBattleStairData data = GameMgr.TableBattleStair.Get(EventBattleTID);
        if (data == null)
        {
            GameMgr.Message.SimpleMsgBox("BattleEventUI", "BattleStair TID 오류({0})", EventBattleTID);
            Close();
            return;
        }
        m_TableBoss = GameMgr.TableObject.Get(data.BossTID);
        if (m_TableBoss == null)
        {
            GameMgr.Message.SimpleMsgBox("보스 설정오류", "TableBattleRelay : {0}", EventBattleTID);
            Close();
            return;
        }
        GameMgr.Icon.SetIcon(m_StageHallIcon, m_TableBoss.Type == (byte)GroupType.HALL ? IconMgr.Type.HALL : IconMgr.Type.TROOP, m_TableBoss.Icon);

        m_LTitleLabel.text = UIMgr.GetString("&(UI_Win_Compensation)");
        SetReward(data.Reward);

        UtilGameObject.SetActive(m_StageSubInfo.gameObject, false);

        m_RTitleLabel.text = UIMgr.GetString("MSG_BATTLE_STAIR_PROGRESS", Info._Lv, Info._MaxLv);

        SetButtonStatus(true, false);
    }

    /// <summary>
    /// Cancels a pending Invoke_Update and hides the sub-info label; used on init and close.
    /// </summary>
    void Clear()
    {
        if (IsInvoking("Invoke_Update"))
            CancelInvoke("Invoke_Update");

        UtilGameObject.SetActive(m_StageSubInfo.gameObject, false);
    }

    void SetHallHP(float ratio)
    {

    }

    /// <summary>
    /// Shows the challenge count as a fraction in the sub-info label and makes the label visible.
    /// </summary>
    void SetChallengeCount(ushort challengeCnt, ushort maxCnt)
    {
        UtilGameObject.SetActive(m_StageSubInfo.gameObject, true);
        m_StageSubInfo.text = UIMgr.GetString("MSG_BATTLE_EVENT_CHALLENGECOUNT", UIMgr.MakeFraction(challengeCnt, maxCnt));
    }

    void SetReward(uint rewardTID)
    {
        // For single raid the factor is 1 minus _DestroyRate: 1000 gold at rate 0.25 becomes 750,
        // and the cast back to ulong drops any fraction.
        float factor = 1f;
        if (EventBattleType == BattleType.BATTLE_SINGLE_RAID)
            factor = 1f - GameMgr.PcOwn.BattleSingleRaidInfo._DestroyRate;

        System.Func<ulong, float, ulong> calculator = (ulong value, float rate) => { return (ulong)((float)value * rate); };

        Dictionary<ShopProductType, object> rewards = GameMgr.Table.GetRewardUsedItemDatas(GameMgr.Table.GetRewardData(rewardTID));
        // Walks product types in enum order, so slots appear in that order, not in reward-data
        // order.
        for (int i = 0; i < (int)ShopProductType.MAX; ++i)
        {
            ShopProductType type = (ShopProductType)i;
            if (!rewards.ContainsKey(type))
                continue;

            switch (type)
            {
                case ShopProductType.MONEY:
                    Dictionary<MoneyType, ulong> moneys = rewards[type] as Dictionary<MoneyType, ulong>;
                    // Expects the money dictionary to hold an entry for every MoneyType below MAX;
                    // zero amounts add no slot, and j becomes the slot's sub-index.
                    for (int j = 0; j < (int)MoneyType.MAX; j++)
                    {
                        if (moneys[(MoneyType)j] > 0)
                            AddRewardSlot(type, calculator(moneys[(MoneyType)j], factor), (uint)j);
                    }
                    break;
                case ShopProductType.RUNE:
                    // Runes follow the same pattern, with the rune index passed on to the slot.
                    Dictionary<RuneType, uint> vRune = rewards[type] as Dictionary<RuneType, uint>;
                    for (int j = 0; j < (int)RuneType.MAX; ++j)
                    {
                        if (vRune[(RuneType)j] > 0)
                            AddRewardSlot(type, calculator(vRune[(RuneType)j], factor), (uint)j);
                    }
                    break;
                default:
                    // Boxed int, uint and ulong values are accepted; zero or any other boxed type
                    // adds no slot.
                    if(rewards[type] is int && (int)rewards[type] > 0)
                        AddRewardSlot(type, calculator((ulong)(int)rewards[type], factor));
                    else if (rewards[type] is uint && (uint)rewards[type] > 0)
                        AddRewardSlot(type, calculator((ulong)(uint)rewards[type], factor));
                    else if (rewards[type] is ulong && (ulong)rewards[type] > 0)
                        AddRewardSlot(type, calculator((ulong)rewards[type], factor));
                    break;
            }
        }
    }

    /// <summary>
    /// Maps the product type to an icon kind, with Max for unmapped types; rune slots always get
    /// the fire kind and differ only by the index passed to Init.
    /// </summary>
    void AddRewardSlot(ShopProductType type, ulong uAmount, uint index = 0)
    {
        IconResourceKind resKind = IconResourceKind.Max;
        switch (type)
        {
            case ShopProductType.DIA: resKind = IconResourceKind.GemPC; break;
            case ShopProductType.MONEY: resKind = IconResourceKind.Gold; break;
            case ShopProductType.RUNE: resKind = IconResourceKind.RuneFire; break;
            case ShopProductType.STONE: resKind = IconResourceKind.BattleStone; break;
            case ShopProductType.EXP: resKind = IconResourceKind.Exp; break;
            default: resKind = IconResourceKind.Max; break;
        }
        // CARD rewards never get a slot.
        if (!type.Equals(ShopProductType.CARD))
        {
            GridFrameResource slot = m_GridPoolReward.GetFrameInstance();
            slot.Init(resKind, uAmount, GlobalValue.LABEL_WHITE, (int)index);
            m_GridPoolReward.AddToGrid(slot);
        }
    }

    /// <summary>
    /// bEnable sets whether both buttons can be clicked, and bMax hides both and shows the
    /// max-challenge panel.
    /// </summary>
    void SetButtonStatus(bool bEnable, bool bMax)
    {
        m_ScoutBtn.isEnabled = m_AttackBtn.isEnabled = bEnable;

        UtilGameObject.SetActive(m_ScoutBtn.gameObject, !bMax);
        UtilGameObject.SetActive(m_AttackBtn.gameObject, !bMax);

        UtilGameObject.SetActive(m_MaxChallengePanel, bMax);
    }

    void ShowReadme(bool bShow)
    {
        // Exactly one of the contents and readme roots is visible at a time.
        UtilGameObject.SetActive(m_BattleContentsRoot, !bShow);
        UtilGameObject.SetActive(m_BattleReadmeRoot, bShow);
    }

    public override void Callback_Back()
    {
        // Back first leaves readme mode and closes the panel only from contents view.
        if (m_BattleReadmeRoot.activeSelf)
            ShowReadme(false);
        else
            Close();
    }


    public void Callback_ClickClose()
    {
        Close();
    }

    public void Callback_ClickReadme()
    {
        // Relies on m_TableBoss from a refresh for the icon, so it must come after OpenAndRefresh.
        m_ReadmeTitle.text = UIMgr.GetString("&(UI_BATTLE_FLOW)");
        switch (EventBattleType)
        {
            case BattleType.BATTLE_RELAY: m_ReadmeDesc.text = UIMgr.GetString("MSG_BATTLE_RELAY_README"); break;
            case BattleType.BATTLE_SINGLE_RAID: m_ReadmeDesc.text = UIMgr.GetString("MSG_BATTLE_SINGLERAID_README"); break;
            case BattleType.BATTLE_STAIR: m_ReadmeDesc.text = UIMgr.GetString("MSG_BATTLE_STAIR_README"); break;
        }
        GameMgr.Icon.SetIcon(m_ReadmeIcon, m_TableBoss.Type == (byte)GroupType.HALL ? IconMgr.Type.HALL : IconMgr.Type.TROOP, m_TableBoss.Icon);

        ShowReadme(true);
    }

    public void Callback_ClickGiveup()
    {
        // Asks for confirmation; only the first button calls MsgCB_GiveupBtnOK, and the close
        // button has no callback.
        MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_BATTLE_EVENT_BOX_HEAD_GIVEUP"), UIMgr.GetString("MSG_BATTLE_EVENT_BOX_BODY_GIVEUP"));
        param += new MessageBox.ButtonInfo(MsgCB_GiveupBtnOK, UIMgr.GetString("MSG_BATTLE_EVENT_BOX_BTN_GIVEUP"));
        param += new MessageBox.ButtonInfo(null, UIMgr.GetString("&(COMMON_CLOSE)"));

        GameMgr.Message.MessageBoxUI(param, false);
    }

    void MsgCB_GiveupBtnOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Sends the TID of the row Open chose, not EventBattleTID, then turns free play on.
        GameMgr.Network.SendBattleSingleRaidGiveUp((byte)BattleSingleRaidInfoType.GIVEUP, m_Table.TID, (byte)m_SelectedSlotIdx);
        m_bPlayFreely = true;
    }

    public void Callback_ClickScout()
    {
        // Registers the start and end events before sending the scouting request for the current
        // type and TID.
        UtilGameUI.AddBattleStartEndEvent();
        GameMgr.ProcGame.SendBattleScouting(EventBattleType, EventBattleTID, false, 0);

        // During the event tutorial, scouting moves it to the loading-wait step.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.SelectedEvent))
            GameMgr.Tutorial.SetEventBattleModeStep(TutorialMgr.EventBattleModeStep.WaitLoading);
    }

    public void Callback_ClickBattle()
    {
        // CheckAttackable gates the attack; on failure nothing is registered or sent.
        if (!UtilGameUI.CheckAttackable(EventBattleType, true))
            return;

        UtilGameUI.AddBattleStartEndEvent();
        GameMgr.ProcGame.SendBattleReady(EventBattleType, EventBattleTID, false, 0);
    }
}
