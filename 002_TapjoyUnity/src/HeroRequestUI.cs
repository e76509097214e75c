/*
 * Runs the hero request window. A caller opens it with a HeroRequest, its HeroRequestReward, a
 * can-start flag and a remaining-seconds count; Open checks the contents switches and stores
 * these, then OpenUI builds the panels, the reward slots and a pooled hero list. The request's
 * _State byte decides the flow. In TryRequest the player picks a hero and starts after a position
 * check and a gold check. In Processing a once-per-second InvokeRepeating timer counts down until
 * Callback_EndTime marks the request as Result. In Result the RewardItemSlot animations reveal
 * rewards before the receive request is sent. Each server call first opens a wait indicator.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

#region 의뢰 영웅 UI

/*==========================================================
==============================
파 일 명 : 영웅 의뢰 UI
설    명 : 영웅 의뢰 UI를 띄워주며 서버 통신을 합니다.

코드 구조 (함수 위계 순서):

Awake (Init)
Invoke_Update -> Invoke_UpdateTimer
Open
Close
OpenUI -> SetStateUI, SetTextUI, SetRewardUI, AddHeroListUI, RefreshHeroList, RefreshSelectUI
Callback_Close, Callback_Back
Callback_HeroListClick -> RefreshSelectUI, RefreshHeroList
Callback_Start -> CheckingHeroPosition
Callback_Dialog
Callback_EndDialog
Callback_Type -> Callback_Cancle, CoPlayRewardAnimation
Callback_Cancle
Callback_SelectAttackHero
Callback_SelectDefenceHero
Callback_EndTime
Callback_PlayRewardAnimation
Callback_EndRewardAnimation
SettingInfo
CheckPlayRewardCount
RefreshHeroList
RefreshSelectUI -> SetHeroDisplay
SetStateUI
SetTextUI
SetRewardUI
CoPlayRewardAnimation
AddHeroListUI
SetHeroDisplay

===========================================================*/

/// <summary>
/// 영웅 의뢰 UI
/// 긴급 의뢰 UI에서 보내준 의뢰 정보와 보상정보, 의뢰 종료 시간을 받아서 의뢰를 진행합니다.
/// </summary>
public class HeroRequestUI : WrapUIBase {
    #region 상수

    /// <summary>
    /// Percent ceiling and multiplier: ratios are multiplied by 100 to make percentages, and both
    /// success rate and bonus are capped at 100.
    /// </summary>
    const int s_MaxPercent = 100;

    /// <summary>
    /// Subtracted before formatting with "N1" so the single decimal roughly truncates instead of
    /// rounding up; for example 66.666 becomes 66.616 and shows "66.6" rather than "66.7".
    /// </summary>
    const double s_HundredthsPlaceValue = 0.05;
    
    #endregion

    #region UI 변수

    /// <summary>
    /// 의뢰 제목 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_RequestTitle;

    /// <summary>
    /// 의뢰자 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_RequestSubTitle;
    
    /// <summary>
    /// Scroll view around m_RequestBody; OpenUI hooks label dragging to it and resets its position
    /// on each open.
    /// </summary>
    [SerializeField]
    UIScrollView m_RequestBodyScroll;

    /// <summary>
    /// 의료 내용 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_RequestBody;

    /// <summary>
    /// 권장 레벨 정보 (이미지와 텍스트가 합쳐진 텍스트 사용)
    /// </summary>
    [SerializeField]
    UILabel m_LevelInfo;

    /// <summary>
    /// 상태에 따른 소요시간/잔여시간 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_TimeTitle;

    /// <summary>
    /// 소요시간/잔여시간 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_TimeInfo;

    /// <summary>
    /// 성공률 정보 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_PercentInfo;

    /// <summary>
    /// 골드 아이콘 정보
    /// </summary>
    [SerializeField]
    UISprite m_GoldIcon;

    /// <summary>
    /// 골드 필요량
    /// </summary>
    [SerializeField]
    UILabel m_GoldValue;

    /// <summary>
    /// 의뢰 시작 버튼
    /// </summary>
    [SerializeField]
    UIButton m_StartButton;

    /// <summary>
    /// 재신청 or 재의뢰 버튼
    /// </summary>
    [SerializeField]
    GameObject m_TypeButton;

    /// <summary>
    /// 재신청 or 재의뢰 버튼 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_TypeButtonLabel;

    /// <summary>
    /// 이미지와 텍스트가 [A,B][C,D] 형식으로 있는 보상 배열
    /// </summary>
    [SerializeField]
    UI_Data[] m_ItemList;

    /// <summary>
    /// Enabled only in the TryRequest state and only when m_bCanStart is set; SetStateUI disables
    /// it in every other state.
    /// </summary>
    [SerializeField]
    UIButton m_HeroSelectButton;

    /// <summary>
    /// 영웅 리스트 윈도우
    /// </summary>
    [SerializeField]
    GameObject m_HeroGroup;

    /// <summary>
    /// 영웅 리스트 스크롤
    /// </summary>
    [SerializeField]
    UIScrollView m_ScrollView;

    /// <summary>
    /// 영웅 리스트 그리드
    /// </summary>
    [SerializeField]
    UIGrid m_Grid;

    /// <summary>
    /// 생성되어 있는 영웅 UI를 보관하는 풀
    /// </summary>
    [SerializeField]
    Transform m_PoolTr;

    /// <summary>
    /// 영웅 UI 프리팹
    /// </summary>
    [SerializeField]
    GameObject m_SlotItem;

    /// <summary>
    /// 영웅 표시창 포지션
    /// </summary>
    [SerializeField]
    GameObject m_HeroPosition;

    /// <summary>
    /// 영웅이 없을 때 표시할 게임오브젝트
    /// </summary>
    [SerializeField]
    GameObject m_HeroEmpty;

    /// <summary>
    /// 의뢰 다시받기 다이얼로그 버튼
    /// </summary>
    [SerializeField]
    GameObject m_DialogAgain;

    /// <summary>
    /// Result panel, shown only when the request state is Result and reset to unit scale there.
    /// </summary>
    [SerializeField]
    GameObject m_ResultGroup;
    
    /// <summary>
    /// 의뢰 결과 텍스트
    /// </summary>
    [SerializeField]
    UILabel m_ResultLabel;

    #endregion

    #region 변수

    /// <summary>
    /// 선택된 영웅을 표시하는 슬롯 오브젝트
    /// </summary>
    GameObject m_SelectHero;

    /// <summary>
    /// 영웅 UI를 그리드에 추가하거나 그리드의 프레임을 풀에 넣을 때 사용하는 풀
    /// </summary>
    GridPool<HeroRequestSlotUI> m_GridPool;

    /// <summary>
    /// 풀에 보관된 슬롯의 영웅 UI 인스턴스 선택되어있을 때 표시되는 프레임을 표시하는 용도의 풀
    /// </summary>
    GridPool<HeroRequestSlotUI> m_SelectPool;

    /// <summary>
    /// 선택된 영웅 TID
    /// </summary>
    uint m_SelectHeroTid;

    /// <summary>
    /// 의뢰 데이터 정보
    /// </summary>
    HeroRequest m_RequestInfo;
    
    /// <summary>
    /// 보상 데이터 정보
    /// </summary>
    HeroRequestReward m_RewardInfo;
    
    /// <summary>
    /// 보상 슬롯 UI 리스트
    /// </summary>
    List<RewardItemSlot> m_RewardSlotList = new List<RewardItemSlot>();

    /// <summary>
    /// Taken from Open's third parameter. It gates the hero select button in TryRequest, and in
    /// Callback_Start it chooses which error notice appears when no hero is selected.
    /// </summary>
    bool m_bCanStart;

    /// <summary>
    /// UTC end of the countdown, set in Open to now plus the given seconds minus one;
    /// DateTime.MinValue makes Invoke_UpdateTimer do nothing.
    /// </summary>
    DateTime m_endDateTime;

    /// <summary>
    /// Child "Select" of the selected-hero display copy; SetHeroDisplay always hides it.
    /// </summary>
    GameObject m_displaySelect;

    /// <summary>
    /// Child "HeroIcon" of the selected-hero display, cached in Awake.
    /// </summary>
    UISprite m_displayHeroIcon;

    /// <summary>
    /// Child "Level" of the selected-hero display, cached in Awake.
    /// </summary>
    UILabel m_displayLevel;

    /// <summary>
    /// Child "Position" sprite of the display; it shows the attack or defence marker or is hidden.
    /// </summary>
    UISprite m_displayPosition;

    /// <summary>
    /// Two sprite names captured in Awake before any swap: index 0 is the button's disabled sprite
    /// and index 1 its normal sprite.
    /// </summary>
    string[] m_StartButtonSpriteName;
    #endregion

    /// <summary>
    /// Button handler that closes the window, which also stops the countdown timer.
    /// </summary>
    public void Callback_Close() {
        Close();
    }
    
    /// <summary>
    /// Forwards straight to the base back handling with no extra work.
    /// </summary>
    public override void Callback_Back() {
        base.Callback_Back();
    }

    /// <summary>
    /// 영웅 그리드 리스트 클릭 시
    /// </summary>
    /// <param name="heroTid">역할 테이블 TID</param>
    public void Callback_HeroListClick(uint heroTid) {
        // Selection can only change while _State is 0, which SetStateUI's summary lists as the
        // request state; in any other state clicks are ignored.
        if (m_RequestInfo._State != 0) {
            return;
        }

        // 동일
        if (m_SelectHeroTid == heroTid) {
            // 선택하제
            m_SelectHeroTid = 0;
        }
        else {
            // 선택 아님
            m_SelectHeroTid = heroTid;
        }

        // 선택 정보 표시 갱신
        RefreshSelectUI();

        // Runs after RefreshSelectUI so every list frame's highlight matches the new
        // m_SelectHeroTid, including clearing all highlights when it was toggled to 0.
        RefreshHeroList();
    }

    /// <summary>
    /// 영웅 선택 버튼 클릭 시
    /// </summary>
    public void Callback_HeroButton()
    {
        // Only opens the hero list; OpenUI hides it again on every open.
        if (!m_HeroGroup.activeSelf)
        {
            m_HeroGroup.SetActive(true);
        }
    }

    //================================================================================
    // 의뢰 시작 버튼
    //================================================================================
    /// <summary>
    /// 의뢰 시작 버튼 클릭 시
    /// </summary>
    public void Callback_Start() {
        // The start switch is checked again at click time; if it is off, the window closes with no
        // message.
        if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.RequestStart)) {
            Close();
            return;
        }

        // m_IsSelectHero is true for any nonzero m_SelectHeroTid.
        if (m_IsSelectHero)
        {
            // Returns false after showing its own confirm box when the hero is the attack or a
            // defence hero, so the start stops here and must be pressed again.
            if (CheckingHeroPosition())
            {
                // The gold cost comes from the request table row for this request's TID.
                var info = GameMgr.TableHeroRequest.Get(m_RequestInfo._Tid);

                // Any flag other than NoProblem counts as not enough gold and shows the message
                // box below.
                MoneyMgr.FailedReasonFlag Flag = GameMgr.Money.IsHavingEnoughMoney(info.CostGold);
                if (Flag == MoneyMgr.FailedReasonFlag.NoProblem)
                {
                    // Wait indicator first, then the start request, then Close. The reply is
                    // handled outside this window, which is closed by then.
                    GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

                    GameMgr.Network.SendHeroRequestStart(ServerType.Game, m_RequestInfo._Tid, m_SelectHeroTid);

                    Close();
                }
                else
                {
                    // Shown for any money check failure, not only for a specific reason flag.
                    MessageBox.Param Param = new MessageBox.Param("&(UI_Info)", "&(UI_TIMESHOP_NEEDGOLD)");

                    GameMgr.Message.MessageBoxUI(Param);
                }
            }
        }
        else
        {
            // 아직 의뢰 정보를 못 받아왔다.
            if (m_bCanStart)
            {
                // With no hero selected, the notice text depends only on m_bCanStart: ERROR2 when
                // true, ERROR1 when false.
                GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_HEROQUEST_SElECTERROR2)"));
            }
            // 의뢰 정보에 등록된 영웅이 없다.
            else
            { 
                GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_HEROQUEST_SElECTERROR1)"));
            }
        }
    }

    /// <summary>
    /// 의뢰 대화 듣기 클릭 시
    /// </summary>
    public void Callback_Dialog() {
        // Looks up the request row and then its dialog row by the row's DialogTID.
        var info = GameMgr.TableHeroRequest.Get(m_RequestInfo._Tid);
        var dialog = GameMgr.TableDialog.Get(info.DialogTID);

        // Opens only when both rows exist. This window is hidden rather than closed, so its timer
        // and state stay alive until Callback_EndDialog shows it again.
        if (info != null && dialog != null) {
            gameObject.SetActive(false);

            // Callback_EndDialog is handed to the dialog UI as its end callback so this window
            // reappears afterwards.
            GameMgr.UI.Open("UIDialog", info.DialogTID, (DialogUI.CB_DialogEnd)Callback_EndDialog, string.Empty, false, true);
        }
    }

    /// <summary>
    /// 대화가 끝났을 시
    /// </summary>
    public void Callback_EndDialog() {
        // Reactivates only if still hidden, so a repeated end callback does nothing.
        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 타입 버튼 클릭 
    /// 
    /// 상태 1: 의뢰 대기중 >> 의뢰 삭제(재신청)
    /// 상태 2: 결과 받기
    /// </summary>
    public void Callback_Type() {
        // In Processing, a two-button confirm box is shown. The first button runs Callback_Cancle
        // and the second has no handler and just dismisses.
        if (m_RequestInfo._State == (byte)HeroRequestState.Processing) {
            var param = new MessageBox.Param(UIMgr.GetString("&(UI_HEROQUEST_TITLE)"),
                                               UIMgr.GetString("&(UI_HEROQUEST_CANCEL)"));
            param += new MessageBox.ButtonInfo(Callback_Cancle);
            param += new MessageBox.ButtonInfo(null);
            GameMgr.Message.MessageBoxUI(param);
        }
        else if (m_RequestInfo._State == (byte)HeroRequestState.Result) {
            // In Result, the first press plays any remaining reward reveals and sends the receive
            // after the longest wait. Once CheckPlayRewardCount has set m_bPlayResult, a press
            // sends at once.
            if (!m_bPlayResult) {
                StartCoroutine(CoPlayRewardAnimation());
            }
            else {
                sendHeroRequestRewardReceive();
            }
        }
    }

    /// <summary>
    /// Closes before sending, which also cancels the Invoke_Update timer; m_RequestInfo stays set,
    /// so its TID is still readable for the send.
    /// </summary>
    private void sendHeroRequestRewardReceive() {
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

        Close();

        GameMgr.Network.SendHeroRequestRewardReceive(ServerType.Game, m_RequestInfo._Tid);
    }

    /// <summary>
    /// 의뢰 중지, ( 상태 1: 의뢰 중지 (의뢰 대기중 >> 의뢰)
    /// </summary>
    /// <param name="_param"> MessageMgr.ParamType으로 Delegate의 호출 시 인자로 넘겨주려는 데이터를 담고 있음</param>
    public void Callback_Cancle(Dictionary<MessageMgr.ParamType, object[]> _param = null) {
        // Same order as the receive path: indicator, Close, then the cancel request for this
        // request's TID.
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

        // 현재 UI는 닫는다.
        Close();

        GameMgr.Network.SendHeroRequestCancel(ServerType.Game, m_RequestInfo._Tid);
    }

    /// <summary>
    /// Confirm handler from CheckingHeroPosition. It sends an attack-hero change with 0 and does
    /// not retry the start afterwards.
    /// </summary>
    public void Callback_SelectAttackHero(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

        // 공격 대표영웅 변경
        GameMgr.Network.SendHeroAttackSet((int)ServerType.Game, 0);
    }

    /// <summary>
    /// Confirm handler for a defence hero. It sends the hero's current _DefenceStructureNo with 0,
    /// and the start must be pressed again afterwards.
    /// </summary>
    public void Callback_SelectDefenceHero(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

        // 방어 영웅 변경
        HeroInfo info = GameMgr.PcOwn.GetHeroInfo(m_SelectHeroTid);
        GameMgr.Network.SendHeroDefenceSet((int)ServerType.Game, info._DefenceStructureNo, 0);
    }

    /// <summary>
    /// 영웅의 포지션을 체크한다.
    /// </summary>
    /// <returns></returns>
    private bool CheckingHeroPosition()
    {
        // Returns true only when the hero info exists and the hero is neither treated as a defence
        // hero nor the current attack hero. A missing hero returns false with no message.
        HeroInfo info = GameMgr.PcOwn.GetHeroInfo(m_SelectHeroTid);

        if(info != null)
        {
            // Any _DefenceStructureNo other than 65535 is treated as a defence hero here, matching
            // the DefenceModeIcon marker in SetHeroDisplay.
            if (info._DefenceStructureNo != 65535)
            {
                // The message names the defence role and offers Callback_SelectDefenceHero as the
                // confirm action.
                MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(UI_HEROQUEST_SELECTHERO)"), UIMgr.GetString("MSG_HEROQUEST_SELECTHERO", UIMgr.GetString("&(UI_DEFENCEHERO)")));
                param += new MessageBox.ButtonInfo(Callback_SelectDefenceHero);
                param += new MessageBox.ButtonInfo(null);
                GameMgr.Message.MessageBoxUI(param);

                return false;
            }
            else if(GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._TID == info._TID)
            {
                // Same prompt for the current attack hero, wired to Callback_SelectAttackHero.
                MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(UI_HEROQUEST_SELECTHERO)"), UIMgr.GetString("MSG_HEROQUEST_SELECTHERO", UIMgr.GetString("&(UI_ATTACKHERO)")));
                param += new MessageBox.ButtonInfo(Callback_SelectAttackHero);
                param += new MessageBox.ButtonInfo(null);
                GameMgr.Message.MessageBoxUI(param);

                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 의뢰 완료 시간 콜백
    /// 3번째 의뢰 상태로 변경
    /// 긴급의뢰 UI 갱신(카운트 -1)
    /// </summary>
    public void Callback_EndTime() {
        // Called from Invoke_UpdateTimer once UTC time passes m_endDateTime.
        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_HEROQUEST_COMPLETIONNOTICE)"));

        // The Result state is set on a new HeroRequest instance filled by CopyMember, not on
        // m_RequestInfo, and that instance is passed to UpdateRequestState.
        HeroRequest Request = new HeroRequest();
        Request.CopyMember(m_RequestInfo);
        Request._State = (byte)HeroRequestState.Result;

        GameMgr.PcOwn.UpdateRequestState(Request);

        // Refreshes the occupation UI for this request's occupation TID if that UI is loaded;
        // otherwise it only logs an error.
        BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;

        if( battleOccupationUI != null)
        {
            battleOccupationUI.UpdateRequestInfo(Request._OccupationTid);
        }
        else
        {
            Debug.LogError("[ERROR] HeroRequestStart battleOccupationUI NULL");
        }

        // Closing cancels Invoke_Update, so Callback_EndTime is not reached again from this
        // window's timer.
        Close();
    }

    //================================================================================
    // 보상 연출
    //================================================================================
    #region 보상 연출

    public void Callback_PlayRewardAnimation(uint slotID) {
        // Slot clicks only reveal rewards in Result with a non-Fail result.
        if (m_RequestInfo._State != (byte)HeroRequestState.Result ||
            m_RequestInfo._Result == (byte)HeroRequestResult.Fail) {
            return;
        }

        // slotID is the index SetRewardUI stored in each UI_Data's m_UInt32, so it maps straight
        // to m_RewardSlotList; already-played slots are skipped.
        if (!m_RewardSlotList[((int)slotID)].m_bEndAnimation) {
            m_RewardSlotList[((int)slotID)].Play();
        }
    }

    /// <summary>
    /// slotID is ignored; the finished state is recounted across all slots.
    /// </summary>
    public void Callback_EndRewardAnimation(uint slotID) {
        CheckPlayRewardCount();
    }

    /// <summary>
    /// Sets m_bPlayResult only in Result and only when every slot reports m_bEndAnimation. For
    /// example, with 3 slots and 2 finished, it stays as it was. Nothing here sets it back to
    /// false; SettingInfo does that.
    /// </summary>
    private void CheckPlayRewardCount() {
        if (m_RequestInfo._State == (byte)HeroRequestState.Result) {
            int count = 0;
            for (int i = 0; i < m_RewardSlotList.Count; i++) {
                if (m_RewardSlotList[i].m_bEndAnimation) {
                    ++count;
                }
            }

            if (count == m_RewardSlotList.Count) {
                m_bPlayResult = true;
            }
        }
    
    }

    /// <summary>
    /// Starts every slot that has not ended.
    /// </summary>
    private IEnumerator CoPlayRewardAnimation() {
        float waitTime = 0;
        
        for(int i=0;i<m_RewardSlotList.Count;i++) {
            if (!m_RewardSlotList[i].m_bEndAnimation) {
                m_RewardSlotList[i].Play();
                // Holds the play time of the last such slot, or 0 if none, so the send waits that
                // long.
                waitTime = m_RewardSlotList[i].m_playTime;
            }
        }

        // After the wait the receive is sent even if an animation is still running.
        yield return new WaitForSeconds(waitTime);

        sendHeroRequestRewardReceive();
    }

    #endregion

    #region 로컬 노티피케이션

    /// <summary>
    /// Static, so it can run without an open window. It replaces the hero return local
    /// notification.
    /// </summary>
    public static void CheckHeroRequestNotice() {
        // Any reserved notification of this kind is cancelled first. The cancel uses the same
        // type, kind and param key as the one scheduled below, so it matches.
        if(GameMgr.Notification.HaveReservedInfo(NotificationMgr.PushType.Normal, (int)NotificationMgr.Notification_Index.NOTIFICATION_INDEX_HERORETURN)) {
            NotificationMgr.NotificationCancelParam cancelParam = new NotificationMgr.NotificationCancelParam();
            cancelParam.mType = (int)NotificationMgr.PushType.Normal;
            cancelParam.mKind = (int)NotificationMgr.Notification_Index.NOTIFICATION_INDEX_HERORETURN;
            cancelParam.mParamKey = (ulong)NotificationMgr.Notification_Index.NOTIFICATION_INDEX_HERORETURN;

            GameMgr.Notification.CancelNotification(cancelParam);
        }

        // Only Processing requests count. If none exist, the cancelled notification is not
        // rescheduled.
        if(GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Count > 0) {
            List<HeroRequest> requestList = new List<HeroRequest>();

            foreach(KeyValuePair<uint, HeroRequest> iter in GameMgr.PcOwn.m_BattleOccupationHeroReqDic) {
                if(iter.Value._State == (byte)HeroRequestState.Processing) {
                    requestList.Add(iter.Value);
                }
            }

            if(requestList.Count > 0) {
                // Sorted ascending by remaining seconds so the soonest finish is used. For
                // example, with 300 and 120 seconds left, the notification fires in 120 seconds.
                requestList.Sort( (left, right)=>left._RemainTimeSec.CompareTo(right._RemainTimeSec));

                var notifyParam = new NotificationMgr.NotificationParam();
                notifyParam.mType = (int)NotificationMgr.PushType.Normal;
                notifyParam.mKind = (int)NotificationMgr.Notification_Index.NOTIFICATION_INDEX_HERORETURN;
                notifyParam.mBody = UIMgr.GetString("MSG_PUSH_HEROREQUEST_END");
                notifyParam.mSlide = UIMgr.GetString("MSG_PUSH_HEROREQUEST_END");
                notifyParam.mParamKey = (ulong)NotificationMgr.Notification_Index.NOTIFICATION_INDEX_HERORETURN;

                GameMgr.Notification.LocalNotification(notifyParam, (int)requestList[0]._RemainTimeSec);
            }
        }
    }
    #endregion

    #region getter setter

    /// <summary>
    /// 캐릭터를 선택 했는지 체크하는 프로퍼티
    /// </summary>
    bool m_IsSelectHero {
        // A TID of 0 means no hero is selected.
        get { return (m_SelectHeroTid == 0) ? false : true; }
    }

    #endregion
    #region Function

    /// <summary>
    /// Init registers the window under the name "UIHeroRequest".
    /// </summary>
    private void Awake() {
        Init("UIHeroRequest");

        // The pool moves slot frames between m_PoolTr and the grid under the scroll view.
        m_GridPool = new GridPool<HeroRequestSlotUI>(m_PoolTr, m_SlotItem.transform, m_Grid.transform, m_ScrollView.transform);

        // A second instance of the slot prefab, placed at m_HeroPosition, serves as the large
        // selected-hero display; its children are cached below.
        GameObject heroobj = Instantiate(m_SlotItem) as GameObject;
        heroobj.transform.parent = m_HeroPosition.transform;
        heroobj.transform.localPosition = Vector3.zero;
        heroobj.transform.localScale = Vector3.one;

        m_SelectHero = heroobj;
        m_SelectHero.SetActive(true);

        m_displaySelect = m_SelectHero.transform.Find("Select").gameObject;
        m_displayHeroIcon = m_SelectHero.transform.Find("HeroIcon").GetComponent<UISprite>();
        m_displayLevel = m_SelectHero.transform.Find("Level").GetComponent<UILabel>();
        m_displayPosition = m_SelectHero.transform.Find("Position").GetComponent<UISprite>();

        // The display stays hidden until RefreshSelectUI finds a selected hero.
        m_HeroPosition.SetActive(false);

        // Cached before SetStartButtonEnable ever changes normalSprite, so both original names
        // stay available.
        m_StartButtonSpriteName = new string[2];
        m_StartButtonSpriteName[0] = m_StartButton.disabledSprite;
        m_StartButtonSpriteName[1] = m_StartButton.normalSprite;
    }

    /// <summary>
    /// 의뢰 진행시 의뢰 종료 시간 표시 -> 여기서 시간 경과로 인해 성과 요청 3번 의뢰 상태로 변경
    /// </summary>
    public void Invoke_Update() {
        // Called every second by InvokeRepeating from Open; it only counts down while the request
        // is Processing.
        if (!m_RequestInfo._State.Equals((byte)HeroRequestState.Processing)) {
            return;
        }

        Invoke_UpdateTimer();
    }

    private void Invoke_UpdateTimer() {
        // MinValue means no end time was set.
        if (m_endDateTime == DateTime.MinValue) {
            return;
        }

        // The label shows the remaining time until the end passes; the next tick after that
        // finishes the request.
        if (DateTime.UtcNow <= m_endDateTime) {
            m_TimeInfo.text = UIMgr.MakeTimeString(m_endDateTime - DateTime.UtcNow, 2, false, false);
        }
        else {
            Callback_EndTime();
        }
    }
    #endregion

    #region UI Function

    /// <summary>
    /// The Request contents option must be on.
    /// </summary>
    public override bool Open(params object[] param) {
        bool bRequest = Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ContentsSwitchType.Request));

        if(!bRequest) {
            return false;
        }

        // Requires exactly four parameters: [0] HeroRequest, [1] HeroRequestReward, [2] can-start
        // flag, [3] remaining seconds.
        if(param.Length != 4) {
            return false;
        }

        HeroRequest info = param[0] as HeroRequest;
        HeroRequestReward reward = param[1] as HeroRequestReward;
        bool bCanStart = Convert.ToBoolean(param[2]);

        // Equals(0) compares against a boxed int, so only an int zero skips the timer. For
        // example, with 60 seconds the end is now plus 59, and ticks start at once and repeat each
        // second.
        if(!param[3].Equals(0)) {
            m_endDateTime = DateTime.UtcNow.AddSeconds(Convert.ToUInt32(param[3]) - 1);

            // The IsInvoking check stops a second open from stacking another repeating timer.
            if(IsInvoking("Invoke_Update") == false) {
                InvokeRepeating("Invoke_Update", 0, 1);
            }
        }

        // 의뢰 요청 상태인 경우
        if(info._State == (byte)HeroRequestState.TryRequest) {
            // 시작을 못하는 컨텐츠 체크
            if(!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.RequestStart)) {
                return false;
            }
        }

        // The base open must succeed before the state is stored and the UI is built.
        if(!base.Open(param)) {
            return false;
        }

        SettingInfo(info, reward, bCanStart);

        OpenUI();
        
        return true;
    }

    /// <summary>
    /// Stops the countdown before the base close so no tick runs on a closed window.
    /// </summary>
    public override bool Close() {
        if (IsInvoking("Invoke_Update")) {
            CancelInvoke("Invoke_Update");
        }

        return base.Close();
    }

    /// <summary>
    /// UI를 연다.
    /// </summary>
    public void OpenUI() {
        // SetStateUI must run before SetTextUI, because SetTextUI checks whether the start button
        // is active to decide whether to fill the gold label.
        SetStateUI();

        SetTextUI();
        SetRewardUI();

        // Returns all frames from earlier opens before the list is rebuilt.
        m_GridPool.ClearGrid(true);

        // List order is day-off heroes, then the current attack hero, then defence heroes;
        // AddHeroListUI drops nulls, level 0 or lower, and non-Normal heroes.
        HeroInfo[] attackHeroArray = GameMgr.PcOwn.GetDayoffHeroArray();
        HeroInfo[] defenceHeroArray = GameMgr.PcOwn.GetDefenceHeroArray();

        for (int i = 0; i < attackHeroArray.Length; i++)
        {
            AddHeroListUI(attackHeroArray[i]);
        }

        AddHeroListUI(GameMgr.PcOwn.m_AtkHeroInfo);

        for (int j = 0; j < defenceHeroArray.Length; j++)
        {
            AddHeroListUI(defenceHeroArray[j]);
        }

        m_ScrollView.enabled = true;
        m_ScrollView.ResetPosition();
        m_Grid.Reposition();

        // With fewer than 6 frames the scroll view is disabled after its position reset, so a
        // short list cannot be dragged.
        if (m_GridPool.GridCount < 6) {
            m_ScrollView.enabled = false;
        }
        else {
            m_ScrollView.enabled = true;
        }

        // The list starts hidden on every open; Callback_HeroButton shows it.
        m_HeroGroup.SetActive(false);

        // Highlights and the selected display follow the hero preselected in SettingInfo.
        // RefreshSelectUI also resets the start sprite by selection, overriding what SetStateUI
        // set from m_bCanStart.
        RefreshHeroList();
        RefreshSelectUI();

        UIMgr.SetLabelDrag(m_RequestBodyScroll, m_RequestBody);
        m_RequestBodyScroll.ResetPosition();
    }

    /// <summary>
    /// 의뢰 정보 및 보상 정보 세팅
    /// </summary>
    /// <param name="info"></param>
    /// <param name="reward"></param>
    public void SettingInfo(HeroRequest info, HeroRequestReward reward, bool bCanStart) {
        // Must run before OpenUI; every UI method reads these two fields.
        m_RequestInfo = info;
        m_RewardInfo = reward;

        // Preselects the hero stored on the request.
        m_SelectHeroTid = m_RequestInfo._HeroTid;

        m_bCanStart = bCanStart;
        // Reset so each open requires reward reveals again before the immediate receive path in
        // Callback_Type.
        m_bPlayResult = false;
    }

    /// <summary>
    /// 영웅 리스트의 선택 표시를 갱신
    /// </summary>
    private void RefreshHeroList() {
        // Each pooled frame compares its hero TID to the current selection and turns its own
        // highlight on or off.
        for (int i = 0; i < m_GridPool.GridCount; // 슬롯 갯수
                ++i)
        {
            HeroRequestSlotUI frame = m_GridPool.GetFrameByIndex(i);

            frame.CheckSelect(m_SelectHeroTid);
        }

        m_Grid.Reposition();
    }

    /// <summary>
    /// 영웅 선택창 갱신
    /// </summary>
    private void RefreshSelectUI() {
        // With no selection the start sprite is greyed and the success rate is hidden. The button
        // stays clickable so Callback_Start can show a notice.
        if (!m_IsSelectHero) {
            // 시작버튼 회색처리
            SetStartButtonEnable(false);
            m_PercentInfo.gameObject.SetActive(false);
            m_HeroEmpty.SetActive(true);
            m_HeroPosition.SetActive(false);
        }
        else {
            // 시작버튼 원래대로
            SetStartButtonEnable(true);

            m_HeroEmpty.SetActive(false);
            if (!m_HeroPosition.activeSelf) {
                m_HeroPosition.SetActive(true);
            }
            if (!m_PercentInfo.gameObject.activeSelf) {
                m_PercentInfo.gameObject.SetActive(true);
            }
            // The success rate is the hero level divided by the recommended level, raised to at
            // least MinimumHeroLevel, then multiplied by 100.
            var tableRequest = GameMgr.TableHeroRequest.Get(m_RequestInfo._Tid);
            var heroInfo = GameMgr.PcOwn.GetHeroInfo(m_SelectHeroTid);

            if (tableRequest != null && heroInfo != null) {
                double heroLv = heroInfo._Lv;
                double recommentLv = tableRequest.RecommendHeroLv;

                double levelValue = heroLv / recommentLv;
                double bonusPercent = 0;

                float MinimumHeroLevel = GameMgr.GameOption.GetContentsOption((int)GameOptionMgr.ContentsValueType.MinimumHeroLevel);
                // Example: level 8 against recommended 10 gives 0.8, or 80, if the floor option is
                // below 0.8. It stays under 100, so it is drawn in red with a bonus of 0.
                levelValue = ((levelValue < MinimumHeroLevel) ? MinimumHeroLevel : levelValue) * s_MaxPercent;

                // Example: level 12 against 10 gives 120, capped to 100. The bonus is then |10 -
                // 12| times AddHeroLevel, so with 0.05 it is 0.1.
                if (levelValue >= s_MaxPercent) {
                    levelValue = s_MaxPercent;   // 많이 들어온 레벨은 성공률 제한

                    float AddHeroLevel = GameMgr.GameOption.GetContentsOption((int)GameOptionMgr.ContentsValueType.AddHeroLevel);
                    bonusPercent = (recommentLv - heroLv) * AddHeroLevel;

                    if (bonusPercent < 0)
                        bonusPercent *= -1;

                    // 보너스 비율 최저
                    float MaximumRequestBonusRatio = GameMgr.GameOption.GetContentsOption((int)GameOptionMgr.ContentsValueType.MaximumRequestBonusRatio);
                    // The bonus ratio is raised to at least MaximumRequestBonusRatio, then turned
                    // into a percent and capped at 100. The 0.1 above becomes 10 if the option is
                    // lower.
                    bonusPercent = bonusPercent < MaximumRequestBonusRatio ? MaximumRequestBonusRatio : bonusPercent;
                    bonusPercent *= s_MaxPercent;
                    bonusPercent = bonusPercent > s_MaxPercent ? s_MaxPercent : bonusPercent;

                    m_PercentInfo.color = Color.white;
                }
                else {
                    // 기준 미달
                    m_PercentInfo.color = new Color(1f, 0.23529412f, 0.23529412f); // FF3C3C
                }

                // Whole values print as they are; other values have 0.05 subtracted and show one
                // decimal. For example, level 2 against 3 gives 66.67, shown as "66.6".
                m_PercentInfo.text = UIMgr.GetString("MSG_HEROQUEST_SUCCESSRATE",
                    (levelValue == (int)levelValue) ? (levelValue).ToString() : (levelValue - s_HundredthsPlaceValue).ToString("N1"),
                    (bonusPercent == (int)bonusPercent) ? bonusPercent.ToString() : (bonusPercent - s_HundredthsPlaceValue).ToString("N1"));
            }

            // Called even if the table lookups failed; SetHeroDisplay does its own null checks.
            SetHeroDisplay(heroInfo);
        }
    }

    /// <summary>
    /// 의뢰 상태에 따른 UI 설정
    /// 0: 요청 상태
    /// 1: 진행 중
    /// 2: 결과 나옴
    /// 
    /// </summary>
    private void SetStateUI() {
        // TryRequest shows the table's run time as the required time, the start button and the
        // gold icon.
        if (m_RequestInfo._State.Equals((byte)HeroRequestState.TryRequest)) {
            //0: 갈까 말까 고민하는 상태
            m_DialogAgain.SetActive(true);
            m_ResultGroup.SetActive(false);
            m_TimeTitle.text = UIMgr.GetString("&(UI_HEROQUEST_NECESSARYTIME)");

            var info = GameMgr.TableHeroRequest.Get(m_RequestInfo._Tid);

            m_TimeInfo.text = UIMgr.SecToTimeText(info.RunTimeSec);
            m_TypeButton.SetActive(false);
            m_StartButton.gameObject.SetActive(true);

            GameMgr.Icon.SetIcon(m_GoldIcon, IconMgr.Type.Common, "Icon_Gold");

            // The select button and start sprite follow m_bCanStart here, but OpenUI's later
            // RefreshSelectUI sets the sprite again by selection.
            m_HeroSelectButton.isEnabled = m_bCanStart;
            SetStartButtonEnable(m_bCanStart);
        }
        else {
            // In Processing and Result, only the type button is shown and the hero cannot be
            // changed.
            m_StartButton.gameObject.SetActive(false);
            m_TypeButton.SetActive(true);
            m_HeroSelectButton.isEnabled = false;

            // 대기중 이나 결과를 보여줘야 함
            HeroInfo info = GameMgr.PcOwn.GetHeroInfo(m_RequestInfo._HeroTid);

            // Without hero info the method returns early, leaving the time and result labels as
            // earlier opens left them.
            if(info == null) {
                return;
            }

            SetHeroDisplay(info);

            // The result panel shows the outcome. The default branch covers Fail and any other
            // result byte and labels the button as a confirm instead of a receive.
            if (m_RequestInfo._State.Equals((byte)HeroRequestState.Result)) {
                // 결과를 갖고 있을 시 
                m_DialogAgain.SetActive(false);
                m_ResultGroup.SetActive(true);

                m_ResultGroup.transform.localScale = Vector3.one;

                m_TimeTitle.text = UIMgr.GetString("&(UI_HEROQUEST_NECESSARYTIME)");
                var requestTB = GameMgr.TableHeroRequest.Get(m_RequestInfo._Tid);

                if (requestTB != null) {
                    m_TimeInfo.text = UIMgr.SecToTimeText(requestTB.RunTimeSec);
                }

                switch (m_RequestInfo._Result) {
                    case (byte)HeroRequestResult.GreatSuccess:
                        m_ResultLabel.effectColor = NGUIMath.HexToColor(0xdfffff);
                        m_ResultLabel.text = UIMgr.GetString("&(UI_HEROQUEST_GREATESUCCESS)");
                        m_TypeButtonLabel.text = UIMgr.GetString("&(UI_HEROQUEST_RECEIVE)");
                        break;

                    case (byte)HeroRequestResult.Success:
                        m_ResultLabel.effectColor = NGUIMath.HexToColor(0x6bffff);

                        m_ResultLabel.text = UIMgr.GetString("&(UI_HEROQUEST_SUCCESS)");
                        m_TypeButtonLabel.text = UIMgr.GetString("&(UI_HEROQUEST_RECEIVE)");
                        break;

                    default:
                        m_ResultLabel.effectColor = NGUIMath.HexToColor(0xFF0000ff);
                        m_ResultLabel.text = UIMgr.GetString("&(UI_HEROQUEST_FAIL)");
                        m_TypeButtonLabel.text = UIMgr.GetString("&(UI_HEROQUEST_REQUESTCONFIRM)");
                        break;
                }
            }
            else {
                // 결과를 갖고 있지는 않음 - 대기중
                m_TimeTitle.text = UIMgr.GetString("&(UI_HEROQUEST_REMAININGTIME)");
                m_DialogAgain.SetActive(true);
                m_ResultGroup.SetActive(false);
                m_TypeButtonLabel.text = UIMgr.GetString("&(UI_HEROQUEST_REQUESTCANCEL)");
            }
        }
    }

    /// <summary>
    /// Fills title, client, body, recommended level and gold from the request table row.
    /// </summary>
    private void SetTextUI() {
        TableHeroRequestData info = GameMgr.TableHeroRequest.Get(m_RequestInfo._Tid);

        if (info != null) {
            m_RequestTitle.text = UIMgr.GetString(info.Title);
            m_RequestSubTitle.text = UIMgr.GetString(info.Client);

            // In Result the body is the text for the outcome. A result byte that matches none of
            // the three leaves the previous body text.
            if (m_RequestInfo._State == (byte)HeroRequestState.Result) {
                if (m_RequestInfo._Result == (byte)HeroRequestResult.GreatSuccess) {
                    m_RequestBody.text = UIMgr.GetString(info.GreatSuccessDesc);
                }
                else if (m_RequestInfo._Result == (byte)HeroRequestResult.Success) {
                    m_RequestBody.text = UIMgr.GetString(info.SuccessDesc);
                }
                else if (m_RequestInfo._Result == (byte)HeroRequestResult.Fail) {
                    m_RequestBody.text = UIMgr.GetString(info.FailedDesc);
                }
            }
            else {
                m_RequestBody.text = UIMgr.GetString(info.Body);
            }
            m_LevelInfo.text = UIMgr.GetString("MSGV_COMMON_LV", info.RecommendHeroLv);

            // The gold label is only updated while the start button is active, which SetStateUI
            // decides first.
            if (m_StartButton.gameObject.activeSelf) {
                m_GoldValue.text = UIMgr.MakeCommaNum(info.CostGold);
            }
        }
        else {
            // A missing table row is logged and the labels are blanked instead of keeping old
            // text.
            Debug.LogFormat("[ERROR] DATA ERROR TID {0}", m_RequestInfo._Tid);

            m_RequestTitle.text = string.Empty;
            m_RequestSubTitle.text = string.Empty;
            m_RequestBody.text = string.Empty;
            m_LevelInfo.text = string.Empty;

            if (m_StartButton.gameObject.activeSelf) {
                m_GoldValue.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// True once every reward slot has finished. Callback_Type then sends the receive at once
    /// instead of playing the reveals.
    /// </summary>
    public bool m_bPlayResult;

    private void SetRewardUI() {
        // Slot wrappers are built once per component, one for each m_ItemList entry, and reused on
        // later opens.
        if(m_RewardSlotList.Count == 0) {
            for(int i = 0; i < m_ItemList.Length; i++) {
                RewardItemSlot slot = new RewardItemSlot(m_ItemList[i].transform);
                m_RewardSlotList.Add(slot);
            }
        }

        for (int i = 0; i < m_ItemList.Length; i++) {
            // Stores the slot index so a click on the item can be mapped back through
            // Callback_PlayRewardAnimation.
            m_ItemList[i].m_UInt32 = (uint)i;

            bool m_bHideReward = false;
            HeroRequestRewardResource reward = null;
            // 크리티컬 성공
            if (i == (int)Define.RewardIndex.GreatSuccess) {
                reward = m_RewardInfo._Great;
                if (m_RequestInfo._Result != (byte)HeroRequestResult.GreatSuccess &&
                    m_RequestInfo._State == (byte)HeroRequestState.Result) {
                    m_bHideReward = true;
                }
            }
            else {
                // Other slots read _Normal at the same index i, so _Normal must cover those
                // indices. They are hidden only when the result is Fail.
                reward = m_RewardInfo._Normal[i];
                // 실패시 와 크리티컬이 아닌 경우
                if (m_RequestInfo._Result == (byte)HeroRequestResult.Fail &&
                    m_RequestInfo._State == (byte)HeroRequestState.Result) {
                    m_bHideReward = true;
                }
            }

            m_RewardSlotList[i].SettingSlot(m_RequestInfo, reward, m_bHideReward);
        }

        // Recomputes m_bPlayResult, because SettingSlot has just reset each slot's finished flag.
        CheckPlayRewardCount();
    }

    #endregion

    #region AddFunction

    /// <summary>
    /// 영웅 리스트 창에 영웅 UI 추가
    /// </summary>
    /// <param name="info"></param>
    private void AddHeroListUI(HeroInfo info) {
        // Only existing heroes with a positive level in the Normal state get a frame.
        if(info == null) {
            return;
        }

        if(info._Lv <= 0) {
            return;
        }

        if(!info._State.Equals((byte)HeroState.Normal)) {
            return;
        }

        // Takes a pooled frame, fills it and appends it to the grid.
        HeroRequestSlotUI frame = m_GridPool.GetFrameInstance();
        frame.SetData(info);
        m_GridPool.AddToGrid(frame);
    }

    /// <summary>
    /// 영웅 표시창 변경          
    /// </summary>
    /// <param name="info"></param>
    private void SetHeroDisplay(HeroInfo info) {
        // Returns without changes if the hero or its object table row is missing.
        if(info == null) {
            return;
        }

        var tableObject = GameMgr.TableObject.Get(info._TID);
        if(tableObject == null) {
            return;
        }

        // The large display never shows the selection frame.
        m_displaySelect.SetActive(false);

        // The attack check runs first, so the current attack hero gets "Mapflag" even with a
        // structure number set. Otherwise any value other than 65535 gets "DefenceModeIcon", and
        // all others hide the marker.
        if (GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._TID == info._TID)
        {
            if(!m_displayPosition.gameObject.activeSelf) {
                m_displayPosition.gameObject.SetActive(true);
            }

            m_displayPosition.spriteName = "Mapflag";
        }
        else if (info._DefenceStructureNo != 65535)
        {
            if (!m_displayPosition.gameObject.activeSelf)
            {
                m_displayPosition.gameObject.SetActive(true);
            }

            m_displayPosition.spriteName = "DefenceModeIcon";
        }
        else {
            m_displayPosition.gameObject.SetActive(false);
        }

        GameMgr.Icon.SetIcon(m_displayHeroIcon, IconMgr.Type.Creature, tableObject.Icon);

        // Shows the max-level text when the level reaches the table's MaxLv, otherwise the
        // formatted level.
        m_displayLevel.text = (info._Lv >= tableObject.MaxLv) ? UIMgr.GetString("&(UI_HERO_MAXLEVEL)")
                                                            : UIMgr.GetString("MSGV_COMMON_LV", info._Lv);
    }

    /// <summary>
    /// Swaps only normalSprite between the two cached names and leaves the button's enabled state
    /// alone.
    /// </summary>
    private void SetStartButtonEnable(bool bEnable)
    {
        if (bEnable)
        {
            m_StartButton.normalSprite = m_StartButtonSpriteName[1];
        }
        else
        {
            m_StartButton.normalSprite = m_StartButtonSpriteName[0];
        }
    }
    #endregion

    /// <summary>
    /// 의뢰 보상 아이템을 SLOT의 RewardUI로서 사용
    /// </summary>
    public class RewardItemSlot {
        /// <summary>
        /// Wraps one reward item's prefab children, "Icon", "value", "ReseltSprite" and "Disable".
        /// It shows the reward or a question mark and plays the reveal tweens.
        /// </summary>
        private Transform m_Root;

        private UISprite m_IconSprite;
        private TweenAlpha m_IconTweenAlpha;

        private UILabel m_ValueLabel;
        private TweenAlpha m_ValueTweenAlpha;

        private TweenAlpha m_QuestionTweenAlpha;
        private TweenScale m_QuestionTweenScale;

        private GameObject m_Disable;

        /// <summary>
        /// True when the slot has nothing to reveal or Play has been called. It is set when the
        /// tweens start, not when they end.
        /// </summary>
        public bool m_bEndAnimation { get; private set; }
        /// <summary>
        /// Reveal length, taken from the question mark's scale tween duration in setAnimation.
        /// </summary>
        public float m_playTime { get; private set; }
        /// <summary>
        /// Set only in Result for slots that are not hidden.
        /// </summary>
        private bool m_bPlayAnimation;
        
        private HeroRequestRewardResource m_Reward;

        public RewardItemSlot(Transform root) {
            m_Root = root;

            GameObject iconSprite = m_Root.Find("Icon").gameObject;
            if (iconSprite) {
                m_IconSprite = iconSprite.GetComponent<UISprite>();
                m_IconTweenAlpha = iconSprite.GetComponent<TweenAlpha>();
            }
            GameObject valueLabel = m_Root.Find("value").gameObject;
            if (valueLabel) {
                m_ValueLabel = valueLabel.GetComponent<UILabel>();
                m_ValueTweenAlpha = valueLabel.GetComponent<TweenAlpha>();
            }
            GameObject questionLabel = m_Root.Find("ReseltSprite").gameObject;
            if (questionLabel) {
                m_QuestionTweenAlpha = questionLabel.GetComponent<TweenAlpha>();
                m_QuestionTweenScale = questionLabel.GetComponent<TweenScale>();
            }

            m_Disable = m_Root.Find("Disable").gameObject;
        }

        public void SettingSlot(HeroRequest heroRequest, 
                                HeroRequestRewardResource reward, 
                                bool bHideReward = false) {
            // A slot whose icon sprite was not found is never filled.
            if (m_IconSprite == null) {
                return;
            }

            m_Reward = reward;
            // Example: in Result with bHideReward false, the slot animates and is not yet ended.
            // With bHideReward true it does not animate, counts as ended and shows Disable.
            m_bPlayAnimation = (heroRequest._State == (byte)HeroRequestState.Result) ? true : false;

            if (bHideReward) {
                m_bPlayAnimation = !bHideReward;
            }

            // Outside Result the reward's own _Hide flag decides. In Result the slot always starts
            // covered by the question mark until Play reveals it.
            bool m_bHideReward = (heroRequest._State != (byte)HeroRequestState.Result) ? reward._Hide : true;
            
            if (m_bHideReward) {
                m_IconSprite.gameObject.SetActive(false);
                m_QuestionTweenAlpha.gameObject.SetActive(true);

                m_ValueLabel.text = "????";
            }
            else {
                m_IconSprite.gameObject.SetActive(true);
                m_QuestionTweenAlpha.gameObject.SetActive(false);

                m_ValueLabel.text = UIMgr.MakeCommaNum(reward._Value);
                GameMgr.Icon.SetIcon(m_IconSprite, (ResourceType)(int)reward._Type, (int)reward._Kind);
            }

            m_bEndAnimation = !m_bPlayAnimation;

            // Disable is shown only in Result and only for slots that will not animate.
            m_Disable.SetActive((heroRequest._State == (byte)HeroRequestState.Result) ? m_bEndAnimation : false);

            if (heroRequest._State == (byte)HeroRequestState.Result) {
                setAnimation();
            }
        }

        /// <summary>
        /// Prepares the tweens: icon and value fade in, the question mark fades out, and all are
        /// reset and paused until Play.
        /// </summary>
        private void setAnimation() {
            initTweenAlpha(m_IconTweenAlpha, true);
            initTweenAlpha(m_ValueTweenAlpha, true);
            initTweenAlpha(m_QuestionTweenAlpha, false);

            m_IconSprite.color = Color.white;
            m_QuestionTweenAlpha.GetComponent<UISprite>().color = Color.white;
            m_ValueLabel.color = Color.white;

            m_QuestionTweenScale.ResetToBeginning();
            m_QuestionTweenScale.enabled = false;
            // The scale tween duration becomes the wait used by CoPlayRewardAnimation.
            m_playTime = m_QuestionTweenScale.duration;

            m_QuestionTweenAlpha.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// bOpen picks a 0 to 1 fade or a 1 to 0 fade, then rewinds the tween and leaves it
        /// disabled.
        /// </summary>
        private void initTweenAlpha(TweenAlpha tweenAlpha, bool bOpen) {
            // result 1, icon 0
            if (bOpen) {
                tweenAlpha.from = 0;
                tweenAlpha.to = 1;
            }
            else {
                tweenAlpha.from = 1;
                tweenAlpha.to = 0;
            }
            tweenAlpha.ResetToBeginning();
            tweenAlpha.enabled = false;
        }

        /// <summary>
        /// An icon that is already visible means the slot was revealed, so a second click does
        /// nothing.
        /// </summary>
        public void Play() {
            if(!m_bPlayAnimation || m_IconSprite.gameObject.activeSelf) {
                return;
            }

            // Shows the real icon and value, then starts all four tweens.
            m_IconSprite.gameObject.SetActive(true);
            GameMgr.Icon.SetIcon(m_IconSprite, (ResourceType)(int)m_Reward._Type, (int)m_Reward._Kind);
            m_ValueLabel.text = UIMgr.MakeCommaNum(m_Reward._Value);

            m_IconTweenAlpha.enabled = true;
            m_ValueTweenAlpha.enabled = true;
            m_QuestionTweenAlpha.enabled = true;
            m_QuestionTweenScale.enabled = true;
            // Marked ended at once, so CheckPlayRewardCount can count it before the tweens finish.
            m_bEndAnimation = true;
        }

    }

    /// <summary>
    /// 영웅 의뢰 창에서 영웅 리스트 클릭 시 표시될 갱신 가능한 솔롯
    /// </summary>
    public class HeroRequestSlotUI : GridFrameBase
    {
        /// <summary>
        /// Pooled hero list frame. It holds the icon, level, attack or defence marker and selection
        /// highlight for one hero.
        /// </summary>
        UISprite  m_HeroIcon;
        UILabel   m_Level;
        UISprite  m_Poisiton;
        GameObject   m_Select;

        TableObjectData m_tblData;
        HeroInfo m_Info;

        /// <summary>
        /// Mirrors the highlight state so CheckSelect only toggles the object on a change.
        /// </summary>
        bool m_bSlect = false;

        /// <summary>
        /// 영웅 그리드 리스트 UI
        /// </summary>
        /// <param name="root"></param>
        /// <param name="parent"></param>
        public HeroRequestSlotUI(GameObject root, Transform parent) : base(root, parent)
        {
            // Reads the UI_Data component on the frame root, then caches the children by name.
            m_Data = m_tr.GetComponent<UI_Data>();

            m_HeroIcon = m_tr.Find("HeroIcon").GetComponent<UISprite>();
            m_Level = m_tr.Find("Level").GetComponent<UILabel>();
            m_Poisiton = m_tr.Find("Position").GetComponent<UISprite>();
            m_Select = m_tr.Find("Select").gameObject;
        }

        /// <summary>
        /// 영웅 슬롯 UI 셋팅
        /// </summary>
        /// <param name="heroInfo"></param>
        public void SetData(HeroInfo heroInfo)
        {
            // A null hero leaves the frame unchanged.
            if (heroInfo == null)
            {
                return;
            }

            if (heroInfo != null)
            {
                // m_Info and m_tblData are replaced only when the hero's table row exists;
                // otherwise the values from the frame's previous use stay.
                TableObjectData tableObject = GameMgr.TableObject.Get(heroInfo._TID);

                if (tableObject != null)
                {
                    m_Info = heroInfo;
                    m_tblData = tableObject;
                }
            }

            // Stores the hero TID in the frame's UI_Data.
            m_Data.m_UInt32 = m_Info._TID;

            m_Select.SetActive(false);

            // Same marker rule as SetHeroDisplay: the attack hero gets "Mapflag", a
            // _DefenceStructureNo other than 65535 gets "DefenceModeIcon", and any other hero gets
            // no marker.
            if (GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._TID == m_Info._TID)
            {
                if (!m_Poisiton.gameObject.activeSelf)
                {
                    m_Poisiton.gameObject.SetActive(true);
                }

                m_Poisiton.spriteName = "Mapflag";
            }
            else if (m_Info._DefenceStructureNo != 65535)
            {
                if (!m_Poisiton.gameObject.activeSelf)
                {
                    m_Poisiton.gameObject.SetActive(true);
                }

                m_Poisiton.spriteName = "DefenceModeIcon";
            }
            else
            {
                m_Poisiton.gameObject.SetActive(false);
            }

            GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, m_tblData.Icon);

            // Shows the max-level text at or above the table's MaxLv, otherwise the formatted
            // level.
            m_Level.text = (m_Info._Lv >= (m_tblData.MaxLv)) ? UIMgr.GetString("&(UI_HERO_MAXLEVEL)") : UIMgr.GetString("MSGV_COMMON_LV", m_Info._Lv);
        }

        /// <summary>
        /// 선택되어 있는지 확인
        /// </summary>
        /// <param name="heroTid"></param>
        public void CheckSelect(uint heroTid)
        {
            // Highlights only the frame whose hero TID equals the selection; a selection of 0
            // clears every frame's highlight.
            if (m_Info._TID.Equals(heroTid))
            {
                m_bSlect = true;
            }
            else
            {
                m_bSlect = false;
            }

            if (m_Select.activeSelf != m_bSlect)
            {
                m_Select.SetActive(m_bSlect);
            }
        }
    }
}
#endregion
