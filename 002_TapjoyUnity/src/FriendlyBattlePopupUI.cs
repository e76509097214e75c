/*
 * Runs the friendly-battle popup. Its small frame holds the request form and the layout-select
 * list, and its big frame shows an existing battle's map, history list and action buttons. Open
 * takes a state plus, for BattleInfo, the battle info. SetState records the state and RefreshUI
 * shows the matching frame and rebuilds its content. Target actions need a target pc number from
 * SetTargetID. Each action callback shows the wait indicator, sends a request and closes. Close
 * resets memo, selection, state, target and info, so each opening starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 친선전 신청서.
/// </summary>
public class FriendlyBattlePopupUI : WrapUIBase
{
    /// <summary>
    /// -1 serves as the "none" value for both the selected layout index and the target pc number.
    /// </summary>
    const int m_InvalidMapTID = -1;
    /// <summary>
    /// When fewer than 3 history rows are created, scrolling is switched off.
    /// </summary>
    const int m_BattleListScrollMin = 3;    //기록이 3개 미만이면 스크롤 막기.

    [SerializeField]
    GameObject m_SmallFrame;    //작은 팝업창
    [SerializeField]
    GameObject m_BigFrame;      //큰 팝업창
    [SerializeField]
    GameObject m_RequestFrame;  //친선전 신청서.
    [SerializeField]
    GameObject m_SelectFrame;   //배치 선택.

    //------------------------------------------
    //배틀정보
    //------------------------------------------
    [SerializeField]
    UIInput m_InputMemo;
    [SerializeField]
    UIScrollView m_MapLayoutScrollView;
    [SerializeField]
    UIGrid m_MapLayoutGrid;
    [SerializeField]
    GameObject m_MapLayoutSlot;
    /// <summary>
    /// Holds the slots built by RefreshMaplayoutList; RefreshMapList walks this list to deselect
    /// the other slots.
    /// </summary>
    List<MapLayoutSlot> m_MapLayoutList;

    //------------------------------------------
    //배틀로그
    //------------------------------------------
    [SerializeField]
    UIScrollView m_BattleInfoScrollView;
    [SerializeField]
    UIGrid m_BattleInfoGrid;
    [SerializeField]
    GameObject m_BattleInfoSlot;

    [SerializeField]
    Transform m_MapPosition;
    /// <summary>
    /// The preview slot is created once in Awake under m_MapPosition and is redrawn for each battle
    /// info.
    /// </summary>
    MapLayoutSlot m_MapDisplay;

    [SerializeField]
    GameObject m_ScoutButton;
    [SerializeField]
    GameObject m_AttackButton;
    [SerializeField]
    GameObject m_CancleButton;

    /// <summary>
    /// Set in Open. While true, scout, attack and replay show the disabled sprite and
    /// CheckBattleScene refuses them.
    /// </summary>
    bool m_IsBattleReadyScene = false;  //주둔지 외 다른 상황(pvp중, 공격전 준비, 감시전 준비 중)일때 정찰.공격 버튼을 막는다.

    //친선전 신청화면에서 받아옴.
    BattleFriendlyChatInfo m_BattleInfo;


    string m_Memo = string.Empty;
    /// <summary>
    /// Stays -1 until chosen; RefreshUI fills it from the player's activated layout index.
    /// </summary>
    int m_SelectMapIndex = m_InvalidMapTID;
    /// <summary>
    /// Set through SetTargetID. Close resets it to -1, which the action callbacks treat as having
    /// no target.
    /// </summary>
    long m_TargetPcNo = m_InvalidMapTID;

    public enum State
    {
        None = 0,
        BattleRequest,  //신청서
        MapSelect,      //배틀선택
        BattleInfo,     //배틀정보
    }

    /// <summary>
    /// Close sets None, so the next Open always passes SetState's same-state check and refreshes.
    /// </summary>
    public State m_PopupState { get; private set; }

    /// <summary>
    /// True when the target is the own player. This swaps scout and attack for the cancel button.
    /// </summary>
    bool m_IsMyBattle { get { return GameMgr.PcOwn.IsMe(m_TargetPcNo); } }

    /// <summary>
    /// Sprite names are captured in Awake so Open can switch between the disabled and normal looks.
    /// </summary>
    string m_DisableButtonSprite = string.Empty;
    string m_ScoutButtonSprite = string.Empty;
    string m_AttacktButtonSprite = string.Empty;

    #region Callback
    /// <summary>
    /// 팝업 닫기.
    /// </summary>
    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// 작은창 닫기.
    /// </summary>
    public void Callback_CloseSmallPopup()
    {
        // In the request state this closes the popup; from map select it goes back to the request
        // form.
        if (m_PopupState == State.BattleRequest)
            Close();
        else
            SetState(State.BattleRequest);
    }

    /// <summary>
    /// 큰창 닫기.
    /// </summary>
    public void Callback_CloseBigPopup()
    {
        Close();
    }

    /// <summary>
    /// 배치 선택.
    /// </summary>
    public void Callback_ClickMapSelect()
    {
        SetState(State.MapSelect);
    }

    /// <summary>
    /// 메모 인풋.
    /// </summary>
    public void Callback_Input()
    {
        m_Memo = m_InputMemo.value;
    }

    /// <summary>
    /// 맵 레이아웃 선택.
    /// </summary>
    /// <param name="selectIndex"></param>
    public void Callback_ActionSelectMap(int selectIndex)
    {
        // The clicked slot has already marked itself. Refreshing only clears the others.
        m_SelectMapIndex = selectIndex;

        RefreshMapList(selectIndex);
    }

    /// <summary>
    /// 신청하기
    /// </summary>
    public void Callback_ClickBattleStart()
    {
        // An empty memo is replaced by the localized default text before sending.
        if (string.IsNullOrEmpty(m_Memo))
            m_Memo = UIMgr.GetString("&(UI_FRIENDLYBATTLE_REQUEST_DEFAULT_DESC)");

        GameMgr.UI.OpenWaitIndicator();

        // The index is the one picked in the list, or the activated layout index that RefreshUI
        // filled in.
        GameMgr.Network.SendGuildBattleFriendlyApply(ServerType.Community, (byte)m_SelectMapIndex, m_Memo);

        Close();
    }

    //Info
    public void Callback_ActionReplay(BattleFriendlyChatHistory history)
    {
        // A blocked scene shows a message box and leaves the popup open.
        if (!CheckBattleScene())
            return;

        // Replay is requested only with a target, battle info and a history entry. Past the scene
        // check, the popup closes either way.
        if (m_TargetPcNo != m_InvalidMapTID && m_BattleInfo != null && history != null)
        {
            GameMgr.UI.OpenWaitIndicator();

            GameMgr.ProcGame.SendBattleReplay(BattleType.Friendly, m_TargetPcNo, history._BattleInfoKey);
        }
        Close();
    }



    /// <summary>
    /// 친선전 신청 취소.
    /// </summary>
    public void Callback_ClickCancleBattle()
    {
        // Cancel needs no target; the server request only names the community server.
        GameMgr.UI.OpenWaitIndicator();

        GameMgr.Network.SendGuildBattleFriendlyCancel(ServerType.Community);

        Close();
    }

    /// <summary>
    /// 공격 요청.
    /// </summary>
    public void Callback_ClickAttack()
    {
        if (!CheckBattleScene())
            return;

        // Without a target, the popup just closes.
        if( m_TargetPcNo != m_InvalidMapTID )
        { 
            GameMgr.UI.OpenWaitIndicator();

            GameMgr.ProcGame.SendBattleReady(BattleType.Friendly, m_TargetPcNo, false, 0);
        }
        Close();
    }

    /// <summary>
    /// 정찰 요청.
    /// </summary>
    public void Callback_ClickScout()
    {
        if (!CheckBattleScene())
            return;

        if (m_TargetPcNo != m_InvalidMapTID)
        {
            GameMgr.UI.OpenWaitIndicator();

            GameMgr.ProcGame.SendBattleScouting(BattleType.Friendly, m_TargetPcNo, false, 0);
        }
        Close();
    }
    #endregion Callback

    /// <summary>
    /// 왼편 팝업과 오른편 팝업에서 배틀 진입 시 체크.
    /// </summary>
    /// <returns></returns>
    bool CheckBattleScene()
    {
        // Blocked whenever the player is anywhere but the base screen with only the main UI
        // active.
        if (m_IsBattleReadyScene)
        {
            MessageBox.Param msg = new MessageBox.Param(UIMgr.GetString("&(UI_FRIENDLYBATTLE_TITLE)"),
                                                        UIMgr.GetString("MSG_FRIENDLY_ERROR"));

            GameMgr.Message.MessageBoxUI(msg, false);
            return false;
        }
        return true;
    }

    #region Shortcut
    BuildMgr m_BuildMgr { get { return GameMgr.Build; } }
    IconMgr m_IconMgr { get { return GameMgr.Icon; } }
    #endregion Shortcut

    #region MonoBehaviour
    public void Awake()
    {
        Init("UIFriendlyBattlePopup");

        m_MapLayoutList = new List<MapLayoutSlot>();

        // Templates are hidden so that only their clones appear in the grids.
        if (m_MapLayoutSlot.activeSelf)
            m_MapLayoutSlot.SetActive(false);

        if(m_BattleInfoSlot.activeSelf)
            m_BattleInfoSlot.SetActive(false);

        // The preview is made from the layout slot template and kept for the popup's lifetime.
        if (m_MapDisplay == null)
        {
            //맵 정보
            GameObject obj = Object.Instantiate(m_MapLayoutSlot) as GameObject;

            MapLayoutSlot slot = obj.GetComponent<MapLayoutSlot>();
            if (slot != null)
            {
                obj.transform.parent = m_MapPosition.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                m_MapDisplay = slot;
            }
        }

        // The scout button's disabled sprite is reused as the disabled look for the attack button
        // too.
        m_DisableButtonSprite = m_ScoutButton.GetComponent<UIButton>().disabledSprite;

        m_ScoutButtonSprite = m_ScoutButton.GetComponent<UIButton>().normalSprite;
        m_AttacktButtonSprite = m_AttackButton.GetComponent<UIButton>().normalSprite;

    }
    #endregion MonoBehaviour

    #region WrapUIBase
    public override bool Open(params object[] param)
    {
        // When the friendly-battle content switch is off, Open refuses before any other check.
        if (!GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.FriendlyBattle))
            return false;

        //param = state, battleInfo(optional)
        if (param.Length == 0 || param.Length > 2)
            return false;

        if (!base.Open(param))
            return false;

        State state = (State)param[0];
        // Opening straight into None or MapSelect is refused. MapSelect is reached only from the
        // request form.
        if (state == State.None || state == State.MapSelect)
            return false;

        //배틀정보일 경우, battleinfo를 파라미터로 받아옴
        if(state == State.BattleInfo)
            m_BattleInfo = (BattleFriendlyChatInfo)param[1];

        SetState(state);

        //주둔지 외 다른 상황이다.
        m_IsBattleReadyScene = !GameMgr.PcOwn.IsOnlyActiveMainUI();
        if (m_IsBattleReadyScene)
        {
            m_ScoutButton.GetComponent<UIButton>().normalSprite = m_DisableButtonSprite;
            m_AttackButton.GetComponent<UIButton>().normalSprite = m_DisableButtonSprite;
        }
        else
        {
            m_ScoutButton.GetComponent<UIButton>().normalSprite = m_ScoutButtonSprite;
            m_AttackButton.GetComponent<UIButton>().normalSprite = m_AttacktButtonSprite;
        }

        return true;
    }

    public override bool Close()
    {
        // Clearing these makes the next opening start from defaults and blocks actions until a new
        // target is set.
        m_SelectMapIndex = -1;
        m_Memo = string.Empty;
        m_PopupState = State.None;
        m_TargetPcNo = m_InvalidMapTID;
        
        m_BattleInfo = null;

        return base.Close();
    }
    #endregion WrapUIBase

    #region Private
    public void SetTargetID(long pcNo)
    {
        m_TargetPcNo = pcNo;
    }

    void SetState(State popupState)
    {
        // Repeating the same state neither rebuilds nor toggles frames.
        if (m_PopupState == popupState)
            return;

        m_PopupState = popupState;
        RefreshUI();
    }

    void RefreshUI()
    {
        // The small frame serves request and map select; the big frame serves only battle info.
        m_SmallFrame.SetActive(m_PopupState != State.BattleInfo);
        m_BigFrame.SetActive(m_PopupState == State.BattleInfo);
        
        //배틀 정보 리스트
        if (m_PopupState == State.BattleInfo)
        {
            if(m_BattleInfo != null)
                RefreshBattleInfoList();

            // Viewing your own battle shows only cancel; anyone else's shows scout and attack.
            m_ScoutButton.SetActive(!m_IsMyBattle);
            m_AttackButton.SetActive(!m_IsMyBattle);
            m_CancleButton.SetActive(m_IsMyBattle);
        }
        //배틀 생성
        else
        {
            m_RequestFrame.SetActive(m_PopupState == State.BattleRequest);
            m_SelectFrame.SetActive(m_PopupState == State.MapSelect);

            // With nothing chosen yet, the player's activated layout is preselected.
            if (m_SelectMapIndex == -1)
                m_SelectMapIndex = GameMgr.PcOwn.m_ActivatedLayoutIndex;

            if (m_PopupState == State.BattleRequest)
                RefreshRequestUI();
            else
                RefreshMaplayoutList();
        }
    }

    void RefreshMaplayoutList()
    {
        // Layout data is updated first so that the usable count below is current.
        GameMgr.PcOwn.UpdateStructureLayout();

        int layoutMax = GameMgr.PcOwn.m_UsableStructureLayoutCnt;

        m_MapLayoutList.Clear();

        ClearGrid(m_MapLayoutGrid);

        // At most 3 slots are built, limited by the usable count. For example, a count of 2 builds
        // slots 0 and 1.
        for (int i = 0; i < 3; ++i)
        {
            //최대치 이내에서만 추가
            if (i >= layoutMax)
                continue;

            GameObject obj = Object.Instantiate(m_MapLayoutSlot) as GameObject;

            MapLayoutSlot slot = obj.GetComponent<MapLayoutSlot>();
            if (slot != null)
            {
                obj.transform.parent = m_MapLayoutGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                // Each slot shows itself selected when its index equals the current selection, and
                // reports clicks to Callback_ActionSelectMap.
                slot.Init(m_SelectMapIndex, i, Callback_ActionSelectMap);

                slot.gameObject.SetActive(true);

                m_MapLayoutList.Add(slot);
            }
        }

        m_MapLayoutGrid.Reposition();
        m_MapLayoutScrollView.ResetPosition();
    }

    void RefreshBattleInfoList()
    {
        //-------------------
        //맵 정보 갱신
        if (m_MapDisplay != null)
        {
            // Old structure sprites are removed before the new battle's structures are drawn.
            m_MapDisplay.ClearMap();
            m_MapDisplay.Init(m_BattleInfo._Race, m_BattleInfo._Structures, m_BattleInfo._StructureCnt);
            m_MapDisplay.gameObject.SetActive(true);
        }

        //-------------------
        //배틀 기록 갱신
        ClearGrid(m_BattleInfoGrid);

        //배틀 기록 없으면 return
        if (m_BattleInfo._Histories == null || m_BattleInfo._Histories.Length == 0)
            return;

        // Counts only rows actually created; this count, not the array length, decides scrolling.
        int historyCount = 0;
        for (int i = 0; i < m_BattleInfo._Histories.Length; ++i)
        {
            BattleFriendlyChatHistory log = m_BattleInfo._Histories[i];
            // Only the first 10 entries are examined. Skipped entries still use up that limit, so
            // one null entry among them leaves at most 9 rows.
            if (i >= 10)
                break;

            //pcNm이 null인 기록 걸러냄.
            if (log == null || string.IsNullOrEmpty(log._PcNm))
                continue;

            GameObject obj = Object.Instantiate(m_BattleInfoSlot) as GameObject;

            BattleInfoSlot slot = obj.GetComponent<BattleInfoSlot>();
            if (slot != null)
            {
                obj.transform.parent = m_BattleInfoGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                //왼편, 오른편 팝업에서 전투입장 시 버튼 비활성화.
                string btnSpriteName = m_IsBattleReadyScene ? m_DisableButtonSprite : string.Empty;

                slot.Init(log, btnSpriteName, Callback_ActionReplay);

                slot.gameObject.SetActive(true);

                ++historyCount;
            }
        }

        //기록 3개 미만일 때 스크롤 막기.
        if (historyCount < m_BattleListScrollMin)
        {
            m_BattleInfoGrid.Reposition();
            m_BattleInfoScrollView.enabled = false;
        }
        else
        {
            m_BattleInfoGrid.Reposition();
            m_BattleInfoScrollView.enabled = true;
            m_BattleInfoScrollView.ResetPosition();
        }
    }

    void RefreshRequestUI()
    {
        // With no memo, a gray hint is shown. Otherwise the saved memo appears as white default
        // text and the input value is cleared.
        if (string.IsNullOrEmpty(m_Memo))
        {
            m_InputMemo.label.multiLine = true;
            m_InputMemo.defaultText = string.Format(UIMgr.GetString("&(UI_FRIENDLYBATTLE_REQUEST_DESC)"));
            m_InputMemo.defaultColor = Color.gray;
            m_InputMemo.value = string.Empty;
        }
        else
        {
            m_InputMemo.defaultText = m_Memo;
            m_InputMemo.defaultColor = Color.white;
            m_InputMemo.value = string.Empty;
        }
    }
    /// <summary>
    /// 그리드 삭제
    /// </summary>
    /// <param name="grid"></param>
    void ClearGrid(UIGrid grid)
    {
        // The child list is taken first, then each child is removed from the grid and destroyed
        // immediately, so the following Reposition no longer sees it.
        List<Transform> childList = grid.GetChildList();

        for (int i = 0; i < childList.Count; ++i)
        {
            grid.RemoveChild(childList[i]);
            Object.DestroyImmediate(childList[i].gameObject);
        }
    }

    /// <summary>
    /// 현재 선택된 배치표 만 체크되어있게 설정.
    /// </summary>
    /// <param name="index"></param>
    void RefreshMapList(int index)
    {
        // Every slot whose index differs is deselected; the matching slot is left as it is.
        for (int i = 0; i < m_MapLayoutList.Count; ++i)
        {
            if (m_MapLayoutList[i].m_Index != index)
                m_MapLayoutList[i].SetActiveSelect(false);
        }

    }
    #endregion Private

}
