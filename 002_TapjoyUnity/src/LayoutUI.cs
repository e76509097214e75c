/*
 * Drives the three-slot structure layout screen. Awake caches every slot widget once, and Open
 * rebuilds the slot visuals from the owner's layout data. The button callbacks then change that
 * data through GameMgr.PcOwn and refresh only the affected slots. A small Normal/Copy state
 * decides whether clicking a slot selects it or picks it as the copy target, and
 * SetActiveFunctionButtonGroup reads that state. Copy is entered from the copy button and left
 * through the confirm callback, the cancel button or Close.
 */
using System.Collections.Generic;
using UnityEngine;

public class LayoutUI : WrapUIBase
{
    #region MEMBER

    enum State
    {
        /// <summary>
        /// Default value of m_State, so a freshly created UI starts outside copy mode.
        /// </summary>
        Normal,
        /// <summary>
        /// While in Copy, slot clicks pick a copy target instead of selecting the slot.
        /// </summary>
        Copy,
    }

    enum GroupBtnType
    {
        Edit,
        Copy,
        Active,
        Cancel,
    }

    enum StateWarning
    {
        /// <summary>
        /// Shown when a slot index is at or beyond the owner's usable layout count.
        /// </summary>
        LimitHallLevel,
        /// <summary>
        /// Shown when a copy is aimed at the active slot while the editable layout is not
        /// completely placed.
        /// </summary>
        InvalidCopyState,
    }

    /// <summary>
    /// Root of the screen, used to locate the function button group.
    /// </summary>
    GameObject m_ScreenArea;

    /// <summary>
    ///  슬롯에 구조물 배치를 표시할 때 사용하는
    ///  구조물 배치용 템플릿.
    /// </summary>
    GameObject m_LayoutItemTemplate;

    /// <summary>
    /// Each per-slot array has one entry per slot (0 to 2), and Awake fills them in the order of
    /// the Slot1 to Slot3 children.
    /// </summary>
    GameObject[] m_SlotBtn = new GameObject[3];       // 배치 버튼
    GameObject[] m_SlotBtnSelected = new GameObject[3];    // 배치중
    GameObject[] m_SlotStateLabel = new GameObject[3];     // 현재 적용 배치
    GameObject[] m_SlotBtnCopy = new GameObject[3];        // 배치 이동 버튼
    GameObject[] m_SlotCopyLabel = new GameObject[3];      // 배치 이동시 표시되는 단어
    UISprite[] m_SlotBGSprite = new UISprite[3];           // 슬롯 BG
    UIButton[] m_AttackOnBaseBtn = new UIButton[3];         // 기지 공격 버튼
    GameObject[] m_StateErrorMark = new GameObject[3];     // 배치 상태 표시 느낌표
    GameObject[] m_CopyIndicator = new GameObject[3];      // 이동 표시 렉트

    /// <summary>
    /// Sized by the value of Cancel (3), so it holds only Edit, Copy and Active; the cancel button
    /// is kept separately in m_CancelBtn.
    /// </summary>
    GameObject[] m_FuncBtns = new GameObject[(int)GroupBtnType.Cancel];           // 기능 버튼들
    GameObject m_StateWarningMSG;     // 건물 레벨에 따른 슬롯 활성화 표시 메세지 창
    UILabel m_StateWarningLabel;            // 활성화 조건을 표시
    GameObject m_CopyStateNotice;     // 이동 상태일 때 안내 문구
    GameObject m_CancelBtn;

    /// <summary>
    /// Read only through IsState and written only through SetState.
    /// </summary>
    State m_State;
    #endregion
    #region RESPONSE_UI

    /// <summary>
    /// 닫기 버튼을 눌렀을 때 .
    /// </summary>
    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// 배치 복사 수행 Yes 버튼 콜백 .
    /// </summary>
    void MsgCB_CopyMapYes(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Falls back to slot 0 if the message box did not pass the clicked slot index.
        int fromPos = 0;
        object[] obj = null;
        if (_param != null)
        {
            // The index was packed by Callback_SelectLayout as the first element of this button's
            // parameter array.
            if (_param.TryGetValue(MessageMgr.ParamType.Btn, out obj) && obj[0] != null)
            {
                fromPos = (int)obj[0];
            }
        }

        int toPos = GameMgr.PcOwn.m_EditableLayoutIndex;

        // Called with the editable index and the clicked index; the clicked slot is the one
        // redrawn and rechecked below.
        GameMgr.PcOwn.CopyLayout(toPos, fromPos);

        // Only the clicked slot's thumbnail is redrawn, because the editable slot's own layout is
        // passed in but not redrawn here.
        DrawLayoutOnSlot(fromPos);

        m_SlotBtnCopy[toPos].SetActive(false);
        m_SlotCopyLabel[toPos].SetActive(false);

        // Runs while the state is still Copy, so the copy indicators and copy notice get hidden;
        // switching to Normal first would leave them visible.
        SetActiveFunctionButtonGroup(true);

        // Selection returns to the activated slot, which also makes it the editable index again.
        SelectSlot(GameMgr.PcOwn.m_ActivatedLayoutIndex);

        SetActiveStateWarning(false, StateWarning.InvalidCopyState);

        bool isCompleteDisposition = GameMgr.PcOwn.IsCompleteDisposition(fromPos);
        SetActiveErrorState(fromPos, !isCompleteDisposition);

        SetState(State.Normal);

        // The attack button follows completeness, for example an incomplete layout leaves it
        // Disabled and unclickable.
        UIButtonColor.State attackOnBaseBtnState = UIButtonColor.State.Normal;
        if (!isCompleteDisposition)
        {
            attackOnBaseBtnState = UIButtonColor.State.Disabled;
        }
        SwitchAttackOnBaseButtonState(fromPos, attackOnBaseBtnState);
    }

    /// <summary>
    /// 배치 선택 버튼을 눌렀을 때 .
    /// </summary>
    public void Callback_SelectLayout(int nIndex)
    {
        // In Normal state a click simply selects the slot.
        if (IsState(State.Normal))
        {
            SelectSlot(nIndex);
        }
        else
        {
            int toPos = GameMgr.PcOwn.m_EditableLayoutIndex;

            // Clicking the editable slot itself during copy does nothing.
            if (toPos == nIndex)
            {
                return;
            }

            // Slots locked by the usable count cannot be copy targets, for example with a count of
            // 2, slot 2 is ignored.
            if (GameMgr.PcOwn.m_UsableStructureLayoutCnt <= nIndex)
            {
                return;
            }

            // 활성화 되어 있는 슬롯이고,
            if (GameMgr.PcOwn.IsActiveLayoutIndex(nIndex) && GameMgr.PcOwn.IsCompleteDisposition(toPos) == false)
            {
                SetActiveStateWarning(true, StateWarning.InvalidCopyState);
                return;
            }

            MessageBox.Param messageBoxOKCancel = new MessageBox.Param(UIMgr.GetString("&(UI_LAYOUT_BTN_COPY)"),
                               UIMgr.GetString("MGS_UILAYOUT_COPYMSG")
                                     , null, MessageBox.MsgBoxStyle.Default);
            // The clicked index rides along as the Yes button's parameter and comes back through
            // MsgCB_CopyMapYes; the second button has no callback and only closes the box.
            messageBoxOKCancel += new MessageBox.ButtonInfo(MsgCB_CopyMapYes, string.Empty, new object[]{nIndex}, true);
            messageBoxOKCancel += new MessageBox.ButtonInfo(null, string.Empty, null, true);

            GameMgr.Message.MessageBoxUI(messageBoxOKCancel);
        }
    }


    /// <summary>
    /// 배치 활성화 확인 Yes 버튼 콜백 .
    /// </summary>
    void MsgCB_LayoutActiveYes(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        int editableLayoutIndex = GameMgr.PcOwn.m_EditableLayoutIndex;

        // The editable layout is applied before it is marked active, and SelectSlot then refreshes
        // labels and buttons from the new active index.
        GameMgr.PcOwn.ApplyStructureLayout(editableLayoutIndex);
        GameMgr.PcOwn.SetActiveIndex(editableLayoutIndex);

        SelectSlot(editableLayoutIndex);
    }

    /// <summary>
    /// 배치 활성화 버튼을 눌렀을 때 .
    /// </summary>
    public void Callback_ActiveLayoutClicked()
    {
        MessageBox.Param messageBoxOKCancel = new MessageBox.Param(
            UIMgr.GetString("&(UI_LAYOUT_BTN_ACTIVE)"),
            UIMgr.GetString("MGS_UILAYOUT_ACTIVEMSG"),
            null,
            MessageBox.MsgBoxStyle.Default);

        messageBoxOKCancel += new MessageBox.ButtonInfo(MsgCB_LayoutActiveYes, string.Empty, null, true);
        messageBoxOKCancel += new MessageBox.ButtonInfo(null, string.Empty, null, true);

        GameMgr.Message.MessageBoxUI(messageBoxOKCancel);
    }

    /// <summary>
    /// 배치 이동 버튼을 눌렀을 때 .
    /// </summary>
    public void Callback_CopyMapClicked()
    {
        // The state is set before the button group is hidden, because SetActiveFunctionButtonGroup
        // shows the copy indicators and notice only in Copy state.
        SetState(State.Copy);

        int editableLayoutIndex = GameMgr.PcOwn.m_EditableLayoutIndex;

        // The editable slot switches from its selected look to its copy-source look.
        m_SlotBtnSelected[editableLayoutIndex].SetActive(false);
        m_SlotStateLabel[editableLayoutIndex].SetActive(false);
        m_SlotBtnCopy[editableLayoutIndex].SetActive(true);
        m_SlotCopyLabel[editableLayoutIndex].SetActive(true);

        SetActiveFunctionButtonGroup(false);
    }

    /// <summary>
    /// 배치 이동 취소 버튼을 눌렀을 때 .
    /// </summary>
    public void Callback_CopyCancelBtnClicked()
    {
        // Also reached from Close, so it bails out when no game process exists.
        if (GameMgr.ProcGame == null)
        {
            return;
        }

        int index = GameMgr.PcOwn.m_EditableLayoutIndex;
        // A negative editable index means no slot is being edited and there is nothing to restore.
        if (index < 0)
        {
            return;
        }

        m_SlotBtnSelected[index].SetActive(true);
        // The "active" label comes back only if the editable slot is the active layout.
        if (GameMgr.PcOwn.IsActiveLayoutIndex(index))
        {
            m_SlotStateLabel[index].SetActive(true);
        }
        m_SlotBtnCopy[index].SetActive(false);
        m_SlotCopyLabel[index].SetActive(false);

        SetActiveStateWarning(false, StateWarning.InvalidCopyState);

        // Like the copy-confirm path, the group is restored before the state returns to Normal, so
        // the indicators and notice are hidden.
        SetActiveFunctionButtonGroup(true);
        SetState(State.Normal);
    }


    public void Callback_AttackOnBaseClicked(int nIndex)
    {
        // Returns without action whenever the loading screen reports IsClosed.
        if (GameMgr.Loading.IsClosed())
            return;

        if (GameMgr.Battle.IsPossibleBattleStorage())
        {
            // The battle start and end handlers are attached right before the practice battle for
            // this slot begins.
            GameMgr.ProcGame.m_OnBattleStart += onBattleStart;
            GameMgr.ProcGame.m_OnBattleEnd += onBattleEnd;

            GameMgr.ProcGame.StartPracticeBattle(nIndex);
        }
        else
        {
            // Shown in red when battle storage does not allow a battle.
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_IMPOSSIBLE_BATTLE)"), Color.red);
        }
    }

    public void Callback_EditMapBtnClicked()
    {
        if (GameMgr.Loading.IsClosed())
            return;

        GameMgr.PcOwn.EnterMapEditMode();
    }
    #endregion

    void Awake()
    {
        // Init must run first because it sets m_Transform, which every lookup below starts from.
        Init("UILayout");

        Transform screenArea = m_Transform.Find("ScreenArea");
        m_ScreenArea = screenArea.gameObject;
        m_LayoutItemTemplate = screenArea.Find("GroupLayout/LayoutItem").gameObject;

        for (int i = 0; i < 3; ++i)
        {
            var slot = screenArea.Find(string.Format("GroupLayout/Slot{0}", i + 1));

            m_SlotBtn[i] = slot.Find("SlotBtn").gameObject;
            // Stores the zero-based slot index on the slot button's UI_Data component.
            m_SlotBtn[i].GetComponent<UI_Data>().m_Int32 = i;

            m_SlotBtnSelected[i] = slot.Find("Selected").gameObject;

            m_SlotStateLabel[i] = slot.Find("StateLabel").gameObject;
            m_AttackOnBaseBtn[i] = slot.Find("AttackOnBase").GetComponent<UIButton>();

            m_StateErrorMark[i] = slot.Find("StateMark").gameObject;

            m_CopyIndicator[i] = slot.Find("CopyIndicator").gameObject;
            m_SlotBtnCopy[i] = slot.Find("Copy").gameObject;
            m_SlotCopyLabel[i] = slot.Find("CopyLabel").gameObject;

            m_SlotBGSprite[i] = m_SlotBtn[i].transform.Find("BG").GetComponent<UISprite>();
        }

        m_StateWarningMSG = screenArea.Find("GroupLayout/StateWarningMSG").gameObject;
        m_StateWarningLabel = m_StateWarningMSG.GetComponent<UILabel>();
        m_CopyStateNotice = screenArea.Find("GroupLayout/CopyStateNoticeMSG").gameObject;

        // Filled by enum value, so index i of m_FuncBtns matches GroupBtnType i.
        m_FuncBtns[(int)GroupBtnType.Edit] = m_ScreenArea.transform.Find("GroupFunctionBtn/EditBtn").gameObject;
        m_FuncBtns[(int)GroupBtnType.Copy] = m_ScreenArea.transform.Find("GroupFunctionBtn/CopyBtn").gameObject;
        m_FuncBtns[(int)GroupBtnType.Active] = m_ScreenArea.transform.Find("GroupFunctionBtn/ActiveBtn").gameObject;
        m_CancelBtn = m_ScreenArea.transform.Find("GroupFunctionBtn/CancelBtn").gameObject;
    }

    public override bool Open(params object[] param)
    {
        if (!base.Open(param))
        {
            return false;
        }

        // The casts mirror the PcOwn fields as read; the three values are logged together for
        // diagnosis.
        int editableIndex = (int)GameMgr.PcOwn.m_EditableLayoutIndex;
        int activatedIndex = (int)GameMgr.PcOwn.m_ActivatedLayoutIndex;
        int usableIndex = (int)GameMgr.PcOwn.m_UsableStructureLayoutCnt;

        LogMgr.Message("LayoutUI::Open", "A : " + activatedIndex + " E : " + editableIndex + " U : " + usableIndex);

        // An activated index outside 0 to 2 closes the screen, but Open still returns true because
        // the base open succeeded.
        if (activatedIndex < 0 || activatedIndex >= 3)
        {
            LogMgr.Message("LayoutUI", "Invalid Index : " + activatedIndex);
            Close();
            return true;
        }

        GameMgr.PcOwn.m_IsOnLayoutUI = true;

        byte race = (byte)GameMgr.PcOwn.Race;
        for (int i = 0; i < 3; ++i)
        {
            // The race-based background icon is set only while the sprite has no atlas, so it is
            // assigned once and reused on later opens.
            if (m_SlotBGSprite[i].atlas == null)
            {
                string iconName = "Layout" + ((RaceType)race).ToString() + "Base";
                GameMgr.Icon.SetIcon(m_SlotBGSprite[i], IconMgr.Type.Structure, iconName);
            }

            m_SlotStateLabel[i].SetActive(i == activatedIndex);
        }

        // Selecting the activated slot also resets the editable index to it.
        SelectSlot(activatedIndex);

        for (int i = 0; i < 3; ++i)
        {
            // Thumbnails are drawn only for unlocked slots, but every slot gets its error mark and
            // attack-button state.
            if (i < usableIndex)
            {
                DrawLayoutOnSlot(i);
            }

            bool isCompleteDisposition = GameMgr.PcOwn.IsCompleteDisposition(i);

            SetActiveErrorState(i, !isCompleteDisposition);
            SwitchAttackOnBaseButtonState(i, isCompleteDisposition ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
        }

        SetActiveFunctionButtonGroup(true);

        // Copying needs at least two usable slots, for example a count of 1 disables the copy
        // button.
        UIButtonColor.State copyButtonState = usableIndex > 1 ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
        SwitchFunctionButtonState(GroupBtnType.Copy, copyButtonState);
        // Forced Disabled after SelectSlot, which matches SelectSlot's own rule because the
        // selected slot is the active one.
        SwitchFunctionButtonState(GroupBtnType.Active, UIButtonColor.State.Disabled);


        return true;
    }

    public override bool Close()
    {
        // Copy mode is cancelled before the base close, so the slot visuals and state are reset
        // even when closing mid-copy.
        Callback_CopyCancelBtnClicked();

        if (!base.Close())
        {
            return false;
        }

        GameMgr.ObjectSelector.LastSelect();

        // The layout-UI flag and chat placement are reset only when not closing into map edit
        // mode, so entering edit mode keeps the flag set.
        if (GameMgr.ProcGame != null && GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode) == false)
        {
            GameMgr.PcOwn.m_IsOnLayoutUI = false;
            GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
        }
        return true;
    }

    /// <summary>
    /// 기능버튼 그룹의 활성화 상태를 설정합니다.
    /// </summary>
    void SetActiveFunctionButtonGroup(bool active)
    {
        bool bCopyState = IsState(State.Copy);

        // Loops over both the three function buttons and the three slots, since each array has
        // three entries.
        for (int i = 0; i < 3; ++i)
        {
            if (bCopyState)
            {
                // A slot shows a copy indicator only in Copy state, when the group is hidden, when
                // it is unlocked and when it is not the source, for example usable 2 and editable
                // 0 marks only slot 1.
                bool bUsable = GameMgr.PcOwn.m_UsableStructureLayoutCnt > i;
                bUsable = bUsable && (i != (int)GameMgr.PcOwn.m_EditableLayoutIndex);

                m_CopyIndicator[i].SetActive(!active && bUsable);
            }

            m_FuncBtns[i].SetActive(active);
        }

        // The cancel button is always the inverse of the function group.
        m_CancelBtn.SetActive(!active);

        if (bCopyState)
        {
            m_CopyStateNotice.SetActive(!active);
        }
    }

    /// <summary>
    /// 기능버튼 활성화 상태를 설정합니다.
    /// </summary>
    void SwitchFunctionButtonState(GroupBtnType type, UIButtonColor.State state)
    {
        GameObject btnObj = m_FuncBtns[(int)type];
        UIButton btn = btnObj.GetComponent<UIButton>();

        // Only Disabled and Normal change the component's enabled flag; any other state leaves it
        // as it was and just sets the visual state.
        if (state == UIButtonColor.State.Disabled)
        {
            btn.enabled = false;
        }
        else if (state == UIButtonColor.State.Normal)
        {
            btn.enabled = true;
        }

        btn.SetState(state, false);
    }

    void SwitchAttackOnBaseButtonState(int layoutIndex, UIButtonColor.State state)
    {
        UIButton btn = m_AttackOnBaseBtn[layoutIndex];

        if (state == UIButtonColor.State.Disabled)
        {
            btn.enabled = false;
        }
        else if (state == UIButtonColor.State.Normal)
        {
            btn.enabled = true;
        }

        btn.SetState(state, false);
    }

    /// <summary>
    /// 슬롯을 선택합니다.
    /// 활성화 상태인 슬롯도 선택할 수 있지만, 기능버튼 그룹 중 활성화 버튼이 비활성화 상태로 설정됩니다.
    /// </summary>
    void SelectSlot(int index)
    {
        // A locked slot only shows its hall-level requirement from the layout table row for that
        // index and leaves the current selection unchanged.
        if (GameMgr.PcOwn.m_UsableStructureLayoutCnt <= index)
        {
            TableStructureLayoutData data = GameMgr.Table._TableStructureLayout.Get((uint)index);
            SetActiveStateWarning(true, StateWarning.LimitHallLevel, data.HallLevelLimit);
            return;
        }

        SetActiveStateWarning(false, StateWarning.LimitHallLevel);

        bool bActiveIndex = GameMgr.PcOwn.IsActiveLayoutIndex(index);
        // Active status is read before the editable index changes, and the labels below then
        // reflect every slot's active status.
        GameMgr.PcOwn.SetEditableLayoutIndex(index);

        for (int i = 0; i < 3; ++i)
        {
            m_SlotStateLabel[i].SetActive(GameMgr.PcOwn.IsActiveLayoutIndex(i));
            m_SlotBtnSelected[i].SetActive(index == i);
        }

        bool isCompleteDisposition = GameMgr.PcOwn.IsCompleteDisposition(index);

        UIButtonColor.State activeBtnState = UIButtonColor.State.Normal;
        // The activate button is disabled when the slot is already active or its layout is
        // incomplete.
        if (bActiveIndex || isCompleteDisposition == false)
        {
            activeBtnState = UIButtonColor.State.Disabled;
        }
        SwitchFunctionButtonState(GroupBtnType.Active, activeBtnState);

        UIButtonColor.State attackOnBaseBtnState = UIButtonColor.State.Normal;
        if (isCompleteDisposition == false)
        {
            attackOnBaseBtnState = UIButtonColor.State.Disabled;
        }
        SwitchAttackOnBaseButtonState(index, attackOnBaseBtnState);

        SetActiveErrorState(index, !isCompleteDisposition);
    }

    void DrawLayoutOnSlot(int index)
    {
        GameObject map = m_SlotBtn[index];
        // Unity's overloaded bool check also treats a destroyed object as missing.
        if (!map)
        {
            return;
        }

        Dictionary<ushort, StructureLayoutObject> layout = GameMgr.PcOwn.GetStructureLayout(index);
        if (layout == null)
        {
            return;
        }

        // 구조물 렌더링을 위한 준비 (위치 계산 등)

        // 스크린 비율 조정
        UISprite sprite = map.GetComponent<UISprite>();
        // Ratios map full-screen pixels onto the thumbnail, for example a 300-wide sprite on a
        // 1200-wide screen gives 0.25.
        float widthRatio = ((float)sprite.width / Screen.width);
        float heightRatio = ((float)sprite.height / Screen.height);

        // 기존 카메라 정보 백업
        Vector3 mainCameraLocalPosition = GameMgr.ProcGame.m_MainCamera.transform.localPosition;
        Quaternion mainCameraLocalRotation = GameMgr.ProcGame.m_MainCamera.transform.localRotation;
        float mainCameraFieldOfView = GameMgr.ProcGame.m_MainCamera.fieldOfView;

        // 임시 카메라 정보로 치환 하여 구조물 렌더링을 위한 준비
        GameMgr.ProcGame.m_MainCamera.fieldOfView = 25f;
        GameMgr.ProcGame.m_MainCamera.transform.localPosition = new Vector3(110f, 150f, -110f);
        BuildMgr build = GameMgr.Build;

        IconMgr icon = GameMgr.Icon;

        var enumerator = layout.GetEnumerator();
        while (enumerator.MoveNext())
        {
            KeyValuePair<ushort, StructureLayoutObject> pair = enumerator.Current;
            ushort uniqueId = pair.Key;
            StructureLayoutObject structureInfo = pair.Value;

            // 구조물 정보 획득
            StructureBase structure = null;
            // Layout entries whose structure the owner no longer has are skipped.
            if (GameMgr.PcOwn.GetStructure(uniqueId, out structure) == false)
                continue;

            TableObjectData tableData = structure.m_Table;

            byte posX = structureInfo._PosX;
            byte posZ = structureInfo._PosZ;

            // 구조물 배치 위치 계산
            Vector3 pos = build.ConvertGridToCoord(posX, posZ, tableData.GridX, tableData.GridZ);
            pos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(pos);
            // Shifts by half the sprite so the thumbnail is centred on its origin, for example
            // screen x 600 becomes 600*0.25-150 = 0.
            pos.x = (pos.x * widthRatio) - (sprite.width * 0.5f);
            pos.y = (pos.y * heightRatio) - (sprite.height * 0.5f);
            pos.z = 0.0f;

            // 기존 오브젝트가 있다면 가져옴
            Transform existObj = map.transform.Find(uniqueId.ToString());

            // 이 배치에 놓이지 않은 구조물인지 판별
            if (structure.IsDisposition(index) == false)
            {
                // A structure not placed in this layout loses any item left from an earlier draw.
                if (existObj != null)
                {
                    // 배치되지 않았는데 오브젝트가 있다면 제거
                    Destroy(existObj.gameObject);
                }
                continue;
            }

            GameObject layoutItem = null;
            if (existObj != null)
            {
                layoutItem = existObj.gameObject;
            }
            else
            {
                // The template is cloned, named by uniqueId and activated before being parented
                // under the slot button.
                layoutItem = GameObject.Instantiate(m_LayoutItemTemplate);
                layoutItem.name = uniqueId.ToString();
                layoutItem.SetActive(true);
                // The local position, rotation and scale are set after parenting, which keeps them
                // in the thumbnail's space.
                layoutItem.transform.parent = map.transform;
            }

            layoutItem.transform.localPosition = pos;
            layoutItem.transform.localRotation = Quaternion.identity;
            layoutItem.transform.localScale = Vector3.one;

            UISprite layoutSprite = layoutItem.GetComponent<UISprite>();
            // Six pixels per grid cell, for example a 3 by 2 structure becomes 18 by 12.
            layoutSprite.width = (6 * tableData.GridX);
            layoutSprite.height = (6 * tableData.GridZ);

            string iconName = structure.m_TableShapeData.Body;
            icon.SetIcon(layoutSprite, IconMgr.Type.Structure, iconName);
        }

        // 파괴된 구조물 오브젝트 제거
        for (int i = 0; i < GameMgr.PcOwn.m_CachedDestroyStructures.Count; ++i)
        {
            // Removes items for structures in the owner's destroyed-structure cache, which the
            // layout loop above may not visit.
            int uniqueId = GameMgr.PcOwn.m_CachedDestroyStructures[i];

            Transform existObj = map.transform.Find(uniqueId.ToString());

            if (existObj != null)
            {
                Destroy(existObj.gameObject);
            }
        }

        // 카메라 원상 복구
        GameMgr.ProcGame.m_MainCamera.transform.localPosition = mainCameraLocalPosition;
        GameMgr.ProcGame.m_MainCamera.transform.localRotation = mainCameraLocalRotation;
        GameMgr.ProcGame.m_MainCamera.fieldOfView = mainCameraFieldOfView;
    }

    void SetState(State state)
    {
        m_State = state;
    }

    bool IsState(State state)
    {
        return m_State == state;
    }

    void SetActiveErrorState(int index, bool active)
    {
        m_StateErrorMark[index].SetActive(active);
    }

    /// <summary>
    /// Hiding returns early and leaves the label text as it was.
    /// </summary>
    void SetActiveStateWarning(bool active, StateWarning state, object param = null)
    {
        m_StateWarningMSG.SetActive(active);

        if (active == false)
        {
            return;
        }

        switch (state)
        {
            case StateWarning.LimitHallLevel:
                // The param is unboxed as byte, so callers must pass a boxed byte, otherwise the
                // cast throws InvalidCastException.
                m_StateWarningLabel.text = UIMgr.GetString("MSG_UILAYOUT_NEEDHALLLEVEL", (byte)param);
                break;
            case StateWarning.InvalidCopyState:
                m_StateWarningLabel.text = UIMgr.GetString("&(UI_LAYOUT_COPY_STATE_WARNING)");
                break;
        }
    }
}
