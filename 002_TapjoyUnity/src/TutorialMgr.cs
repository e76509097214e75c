/*
 * Runs the in-game tutorials as a state machine that advances once per frame. A map of completed
 * tutorials and one pending list per tutorial type decide which table tutorial may start. The
 * running tutorial moves through start dialog, action, event dialog and end dialog states. While
 * nothing runs, Update feeds queued start checks to CheckTutorialStart; while a tutorial runs, it
 * opens a dialog or calls the Process method for the tutorial's kind. The shared m_bTutorialUpdate
 * flag keeps that work from repeating until a dialog callback, ChangeTutorialState or a Set...Step
 * method clears it. Process methods lift one widget onto the tutorial overlay and place a guide
 * over it, and finished steps lead to CheckTutorialEnd, which reports completion and either chains
 * the next Step of the same type or tears everything down.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour so that Awake allocates the pending lists and hooks the disconnect callback,
/// Update drives the state machine, and StartCoroutine/StopAllCoroutines run and cancel the timed
/// steps (dialog delays, the defence direction and unit drops).
/// </summary>
public class TutorialMgr : MonoBehaviour
{
    // Step
    public enum TutorialState : byte
    {
        /// <summary>
        /// Update acts only on StartDialog, Action, EventDialog and EndDialog. Init is the idle
        /// value that CheckTutorialEnd and ResetTutorial set, and Update does nothing for it.
        /// </summary>
        Init,         // 초기
        StartDialog,  // 시작 대화
        Action,       // 액션
        EventDialog,  // 이벤트 대화
        EndDialog,    // 끝 대화
    };

    // Step
    public enum TutorialKind : byte
    {
        /// <summary>
        /// Values match the byte Kind column of the tutorial table and are cast directly in Update,
        /// SetCurStep, IsStartableTutorial and ResetTutorial. None is what GetTutorialKind returns
        /// when no tutorial runs. Kinds without a Process case in Update, such as BattleEmpty or
        /// EndBattle, go straight to the end dialog state.
        /// </summary>
        None,                // 왠지 들어올일 없으면 좋겠다.
        BuildStructure,      // 건설
        UnitTraining,        // 훈련
        DefenceDirect,       // 방어연출
        BattleOccupation,    // 전투연출
        HeroSummon,          // 출전
        AttackHeroSet,       // 출격영웅
        BattleVersus,        // 대전
        BattleEmpty,         // 기타
        StructureInfo,       // 건물정보
        UseCashBuildStructure,  // 캐쉬로 건물 건설 2016.12.21

        ShowDialog,   // 다이얼로그의 형태를 가진 튜토리얼        

        EndBattle,        // 연출이랑 일반의 의미가 다르다.

        /// <summary>
        /// The two event kinds start at 100, so their byte values do not continue from EndBattle;
        /// table rows must use 100 and 101 for them.
        /// </summary>
        EventBattleDefence = 100,   // 방어 전투 이벤트
        EventBattleMode,            // 전투 이벤트
        // Names the callers use for the kinds above.
        Default = BuildStructure, Main = BuildStructure, _TUTO_BUILD_STRUCTURE = BuildStructure, CREATEBARRAKS_EXCEPT_SELECT = BuildStructure,
        UNIT_TRAINING = UnitTraining, Troop = UnitTraining, STAGE_1 = UnitTraining,
        Defence = DefenceDirect, BattleRegen = DefenceDirect, BattleNew = DefenceDirect,
        Occupation = BattleOccupation, OccupationGrowth = BattleOccupation, HowToPlayCombat = BattleOccupation,
        RequestReward = HeroSummon,
        SetAttackHero = AttackHeroSet, TUTORIAL_ATTACKHERO = AttackHeroSet, AttackHero = AttackHeroSet,
        Versus = BattleVersus, VERSUS = BattleVersus,
        Structure_INFO = StructureInfo, BUILD_STRUCTURE_INFO = StructureInfo, StructureInfoHeroDefence = StructureInfo, Barrack = StructureInfo,
        UseCash = UseCashBuildStructure, BUILD_STRUCTURE = UseCashBuildStructure,
        EventDefenceMode = EventBattleDefence, HowToPlayDefenceStructure = EventBattleDefence,
        SelectedEvent = EventBattleMode, EVENT_BATTLE = EventBattleMode,
    };

    // Step
    public enum TutorialType : byte
    {
        /// <summary>
        /// Each value indexes m_NonCompleteTutorial and is the eType given to CheckTutorialStart
        /// and ReserveTutorialCheck. Max is the array size, nine lists for None through
        /// EventStairMode, and CheckTutorialStart rejects any type at or above it.
        /// </summary>
        None,               // 없다.
        CreateCharacter,    // 캐릭터 생성
        PcLevel,            // 유저레벨        
        HallLevel,          // 홀 레벨
        StructureBuildEnd,  // 건물건설완료시
        EventDefenceMode,   // 방어전 성공시
        EventRelayMode,     // 이어하기 방어전 성공시
        EventSingleRaidMode,// 단기 침공전 성공시
        EventStairMode,     // 계단식 방어전 성공시
        Max,
    };

    // enum
    public enum DefenceDirectStep
    {
        /// <summary>
        /// SetCurStep enters at DefenceDirectReady. DefenceDirectStart is the one step polled every
        /// frame, until every dropped creature is dead, and EndDefenceDirect puts the step back to
        /// None.
        /// </summary>
        None,                    // 초기값
        DefenceDirectReady,      // 방어연출 전 처리
        DefenceDirectStart,      // 방어연출중
        DefenceDirectEnd,        // 방어연출 끝
    }

    // enum
    public enum BattleOccupationStep
    {
        /// <summary>
        /// SetCurStep enters at SelectBattleBtn. SetBattleOccupationStep accepts any different
        /// value, so steps can be skipped, e.g. from SelectAttackPlace straight to EndOccupation
        /// when MoveEventPos fails, or from an event dialog to DropHero or SelectReturn.
        /// </summary>
        None,                    // 초기값
        SelectBattleBtn,         // 전투 버튼을 눌러라
        WaitEndAniBattleBtn,     // 오픈 모션끝날 때까지 기다려라
        SelectOccupation,        // 출격 버튼을 눌러라
        SelectedOccupation,      // 버튼이 눌릴때까지 기다려라
        SelectHelpBtn,           // 도움말을 읽어라
        ReadHelpDesc,            // 도움말 읽기 끝날 때까지 기다려라
        SelectAttackPlace,       // 공격 위치를 선택해라
        SelectAttack,            // 정찰 버튼을 눌러라
        WaitLoading,             // 전투씬 로딩 기다려라
        BattleBriefing,          // 전투 브리핑
        DropHero,                // 용사 투하
        DropUnit1,               // 병력 투하1
        DropUnit2,               // 병력 투하2
        WaitEvent,               // 이벤트 기다림
        SelectRaceSkill,         // 종족 기술을 선택해라
        UseRaceSkill,            // 종족 기술 사용
        SelectHeroSkill,         // 영웅 기술을 선택해라
        WaitHeroSkill,           // 영웅 기술 사용중        
        UseHeroSkill,            // 영웅 기술 사용
        SelectEndBattle,         // 전투 종료 Skip
        SelectReturn,            // 기지로 귀환
        EndOccupation,           // 끝났당         
    }

    // enum
    public enum BattleDefenceStep
    {
        /// <summary>
        /// SetCurStep enters at WaitAlarmCreature, and after the event dialog closes
        /// Callback_EventDialog moves the chain to SelectAlarmCreature.
        /// </summary>
        None,                    // 초기값
        WaitAlarmCreature,       // 우측에 있는 유닛 표시를 기다려라
        SelectAlarmCreature,     // 우측 유닛 버튼을 눌러라
        SelectHelpBtn,           // 전투 도움말 보기
        ReadHelpDesc,            // 전투 도움말 내용을 확인해라
        DefenceEnd,              // 끝났당
    }

    // enum
    public enum BattleVersusStep
    {
        /// <summary>
        /// SetCurStep enters at SelectBattleBtn. VersusEnd hands the tutorial to its end dialog or
        /// to CheckTutorialEnd and sends the versus funnel indicator.
        /// </summary>
        None,                    // 초기값
        SelectBattleBtn,         // 전투 버튼을 눌러라
        WaitEndAniBattleBtn,     // 오픈 모션끝날 때까지 기다려라
        SelectVersusBtn,         // 대전 버튼을 눌러라
        SelectedVersusBtn,       // 버튼이 눌릴때까지 기다려라
        SelectHelpBtn,           // 도움말을 읽어라
        ReadHelpDesc,            // 도움말 읽기 끝날 때까지 기다려라
        SelectEnemyBtn,          // 대전 상대 선택
        SelectScoutBtn,          // 정찰 버튼을 눌러라
        WaitLoading,             // 전투씬 로딩 기다려라
        VersusEnd,               // 끝났당       
    }

    // enum
    public enum BuildStructureStep
    {
        /// <summary>
        /// SetBuildStructureStep only accepts a member declared later than the current one, so this
        /// order is the allowed progression. Inserting a member in the middle changes which jumps
        /// are refused.
        /// </summary>
        None,                    // 초기값
        SelectBuildBtn,          // 건설 버튼을 눌러라
        SelectBuildStructure,    // 선택.했는지?
        SelectdBuildStructure,   // 선택. 눌러라     
        DoBuild,                 // 건설을 눌러라
        BuildStart,              // 건설 시작
        BuildEnd,                // 건설 끝
    }

    // enum
    public enum UnitTrainingStep
    {
        /// <summary>
        /// Same forward-only rule through SetUnitTrainingStep. ProcessUnitTraining may jump from
        /// SelectStructure to EventTraining or TrainingEnd because both are declared later.
        /// </summary>
        None,              // 초기값
        SelectStructure,   // 막사를 선택해라
        SelectActionBtn,   // 버튼을 선택해봐
        DoTraining,        // 훈련 버튼을 눌러라
        EventTraining,     // 강제로 이벤트 타기
        SelectCashTrain,   // 캐쉬로 유닛훈련 부스터 버튼 누르기
        SelectMsgBoxCash,  // 캐쉬로 유닛훈련 메세지 확인
        TrainingEnd,       // 끝났다아아아아
    }

    // enum
    public enum UseCashBuildStructureStep
    {
        /// <summary>
        /// SetCurStep enters at SelectStructure. ProcessUseCashBuildStructure jumps straight to
        /// UseCashEnd when the structure found there is not under construction.
        /// </summary>
        None,              // 초기값
        SelectStructure,   // 막사를 선택해라
        SelectBoostBtn,    // 훈련 버튼을 누르고
        SelectMsgBoxCash,  // 캐쉬로 건물헌설 메세지 확인
        WaitBuildEnd,      // 건설 끝날때까지 기다려라
        UseCashEnd,        // 캐쉬 이용 건설 완료 다음에 튜토리얼은 이어나가자
    }

    // enum
    public enum StructureInfoStep
    {
        /// <summary>
        /// SetCurStep enters at SelectStructure. ProcessStructureInfo treats BarrackSelectUnit and
        /// the two GloballBuff steps as separate focus targets, and SetStructureInfoStep only needs
        /// teardown at StructureInfoEnd.
        /// </summary>
        None,                         // 초기값
        SelectStructure,              // 건물을 선택해라.
        SelectActionBtn,              // 버튼(정보) 선택해봐
        BarrackSelectUnit,            // 병영 눌러봐.
        GloballBuffSelectSkill,       // 길드 버프 스킬 눌러봐.
        GloballBuffSelectUpgrade,     // 길드 버프 업그레이드 눌러봐.
        StructureInfoEnd,             // 보기 끝
    }

    // enum
    public enum AttackHeroSetStep
    {
        /// <summary>
        /// SetCurStep enters at SelectStructure. CoTutorialSelectActionBtn moves the chain to
        /// SelectActionBtn one frame after TutorialSelectActionBtn.
        /// </summary>
        None,              // 초기값
        SelectStructure,   // 건물을 선택해라
        SelectActionBtn,   // 출격 설정 버튼을 눌러라
        SelectHero,        // 용사를 선택해라
        DoAttackHeroSet,   // 출격을 눌러라
        AttackHeroSetEnd,  // 끝났당
    }

    // enum
    public enum HeroSummonStep
    {
        /// <summary>
        /// SetCurStep enters at SelectStructure. DoSummon is the step that ResetHeroSummon handles
        /// by closing the hero list window.
        /// </summary>
        None,              // 초기값
        SelectStructure,   // 건물을 선택해라
        SelectActionBtn,   // 출격 설정 버튼을 눌러라
        DoSummon,          // 출전을 눌러라
        SummonDirect,      // 출전 연출
        SummonEnd,         // 끝났당
    }

    // enum
    public enum ShowDialogStep
    {
        /// <summary>
        /// ShowDialog is the only working step. ProcessShowDialog ends the tutorial as soon as the
        /// Action state is reached, so this kind consists only of its start and end dialogs.
        /// </summary>
        None,             // 초기값
        ShowDialog,       // 다이얼로그 출력
    }

    // enum
    public enum EventBattleModeStep
    {
        /// <summary>
        /// SetCurStep enters at SelectAttackPlace. After BattleBriefing the event dialog's callback
        /// jumps the chain to EndEventBattle.
        /// </summary>
        None,             // 초기값
        SelectAttackPlace,// 공격 위치를 선택해라.        
        SelectScoutBtn,   // 정찰 버튼을 눌러라
        WaitLoading,      // 전투씬 로딩 기다려라
        BattleBriefing,   // 전투 설명
        EndEventBattle,   // 이벤트 전투 종료
    }


    /// <summary>
    /// A queued request for CheckTutorialStart. It holds the tutorial type to search and the
    /// condition value that must equal a tutorial's TypeCondition; a value of 0 matches any.
    /// </summary>
    struct CheckInfo
    {
        public TutorialType m_eType;
        public uint         m_ConditionValue;
    }

    // 튜토리얼 종류별 진행 스텝
    public TutorialMgr.AttackHeroSetStep   m_eAttackHeroSetStep;
    public TutorialMgr.BattleDefenceStep   m_eBattleDefenceStep;
    public TutorialMgr.BattleOccupationStep m_eBattleOccupationStep;
    public TutorialMgr.BattleVersusStep    m_eBattleVersusStep;
    public TutorialMgr.BuildStructureStep  m_eBuildStructureStep;
    /// <summary>
    /// The portal effect that DropDefenceDirectCreature loads when no dropship exists.
    /// EndDefenceDirect recycles it if it is set.
    /// </summary>
    EffectMgr.EffectLoad m_ePortalEffect;
    public TutorialMgr.DefenceDirectStep   m_eDefenceDirectStep;
    public TutorialMgr.EventBattleModeStep m_eEventBattleModeStep;
    public TutorialMgr.HeroSummonStep      m_eHeroSummonStep;
    public TutorialMgr.ShowDialogStep      m_eShowDialogStep;
    public TutorialMgr.StructureInfoStep   m_eStructureInfoStep;
    public TutorialMgr.UnitTrainingStep    m_eUnitTrainingStep;
    /// <summary>
    /// ProcessUnitTraining resets this to false on each SelectStructure pass and sets it to true
    /// when the tutorial's TutorialValue is non-zero.
    /// </summary>
    public bool m_bUseCashTrain;    // 유닛훈련 튜토리얼에서 캐쉬로 교육시키기 쓸라면 
    public TutorialMgr.UseCashBuildStructureStep m_eUseCashBuildStructureStep;

    // 공통
    private const int m_nAllUnselectableID = -1;

    // 서버에서 보낸값
    public bool m_bReceiveTutorialList;
    /// <summary>
    /// Nothing starts until m_bReceiveTutorialList is true; both Update and CheckTutorialStart
    /// check it. This map holds completed tutorials keyed by TID, filled by AddTutorialList and
    /// cleared only by RestartTutorial. A key here stops CompleteTutorial from sending again and
    /// makes IsStartableTutorial refuse that TID.
    /// </summary>
    public Dictionary<uint, TableTutorialData> m_TutorialMap = new Dictionary<uint, TableTutorialData>();
    /// <summary>
    /// One list of not-yet-completed TIDs per TutorialType. Awake allocates the lists,
    /// RestartTutorial fills them for the player's race, and AddTutorialList removes TIDs as they
    /// complete.
    /// </summary>
    public List<uint>[] m_NonCompleteTutorial = new List<uint>[(int)TutorialType.Max];

    // 현재 진행중인 튜토리얼 종류
    public TutorialState      m_eTutorialState;
    /// <summary>
    /// Pause flag for Update. True means the current state's work has already been issued and
    /// Update must wait. Dialog callbacks, ChangeTutorialState and every Set...Step method clear
    /// it, so the next frame performs the new state or step once.
    /// </summary>
    public bool               m_bTutorialUpdate;

    // 현재 튜토리얼 정보
    public TutorialInfo      m_CurTutorialInfo;
    /// <summary>
    /// Set when the StructureInfo action step focuses the info button of the two-button selection
    /// UI. It is cleared whenever a tutorial starts or ends.
    /// </summary>
    public bool              m_bFocusInfoBtn;
    /// <summary>
    /// PcLogOut and RestartTutorial clear these two flags. CheckPcAttendance sets
    /// m_SendSevenAttendance after sending its request, so that request goes out once until the
    /// flag is cleared.
    /// </summary>
    public bool              m_SendPcAttendance;
    public bool              m_SendSevenAttendance;
    /// <summary>
    /// TutorialSelectActionBtn sets this, and MakeEnableUnselect (at an action-button step) or
    /// ResetTutorial clears it. IsUnselectable returns its negation.
    /// </summary>
    public bool              m_IsAvaiableUnselect;

    // Tutorial UI
    private GameObject       m_Tutorial;
    private GameObject       m_TutorialBG;
    private GameObject       m_TutorialGuide;        // 가이드 루트
    /// <summary>
    /// Half the height of the guide's Icon sprite, measured when the overlay is built. Each
    /// placement adds it so the guide sits above its target instead of on top of it.
    /// </summary>
    private float            m_fGuideHeight;         // 파란 가이드 높이 
    private UILabel          m_TutorialGuideText;    // 가이드 텍스트
    /// <summary>
    /// Index of the next entry in the running tutorial's GuideMessage list. StartTutorial and
    /// ResetTutorial reset it to 0, and RefreshGuideMessage advances it.
    /// </summary>
    private int              m_nTutorialGuideTextIndex;
    /// <summary>
    /// Parent and parent grid that the focused widget came from, saved by SetTutorialFocusUI so
    /// ReturnCurFocusUI can restore them. A null parent means no widget is borrowed.
    /// </summary>
    private Transform        m_PrevParent;
    private UIGrid           m_PrevGrid;
    /// <summary>
    /// The widget currently lifted onto the overlay. Process cases read its sprite size and
    /// position right after calling SetTutorialFocusUI.
    /// </summary>
    private GameObject       m_FocusUI;

    // Interesting Info
    public int               m_nEnableSelectID = 65535;
    /// <summary>
    /// Step number of the running tutorial. StartTutorial copies it from the table, and
    /// CheckTutorialEnd increments it to pick the next tutorial of the same type.
    /// </summary>
    private byte             m_Step;
    /// <summary>
    /// Index of the next event dialog to open. Update increments it right after opening a dialog,
    /// so Callback_EventDialog sees how many have been shown.
    /// </summary>
    private byte             m_EventIndex;              
    /// <summary>
    /// TID of the occupation target that a tutorial forces. It is set at the attack-place steps and
    /// cleared to 0 at the attack or scout step and by ResetTutorial.
    /// </summary>
    public uint              m_uTutorialEventOccSelectTID;
    /// <summary>
    /// Units spawned for the defence direction, not including the dropship. IsEndDefenceDirect
    /// waits until all of them are dead.
    /// </summary>
    private List<CreatureBase> m_DefenceDirectCreature = new List<CreatureBase>();
    /// <summary>
    /// First-in, first-out queue of pending start checks. While no tutorial runs, Update passes the
    /// front entry to CheckTutorialStart, one per frame.
    /// </summary>
    private List<CheckInfo>  m_ReserveCheck = new List<CheckInfo>();

    // ============================================================
    // attack hero set step
    // ============================================================
    public void ProcessAttackHeroSet()
    {
        // Called once per step from Update's Action case. It only sets up visuals and the
        // selection limit; the chain advances when SetAttackHeroSetStep is called. Steps without a
        // case here, such as AttackHeroSetEnd, need no setup.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessAttackHeroSet()", m_eAttackHeroSetStep.ToString());

        switch (m_eAttackHeroSetStep)
        {
            case TutorialMgr.AttackHeroSetStep.SelectStructure:
                {
                    // Structure step: overlay and guide on, the BG child off, and the first guide
                    // message shown.
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();

                    // 영웅 정보가 있는 건물을 찾는다.
                    StructureBase kStructureBase = GameMgr.PcOwn.GetHeroCampStructure();
                    if (kStructureBase != null)
                    {
                        float fHeihgt = kStructureBase.m_Table.Height;
                        // Offsets the camera target by the structure's table height on x and z.
                        // For example, height 4 moves the camera to position minus (4, 0, -4). A
                        // height of 0 or less uses the shared default delta, and the move time of
                        // 0 makes the move instant.
                        Vector3 vFocusPos = fHeihgt > 0.0f ? new Vector3(fHeihgt, 0.0f, -fHeihgt) : GlobalValue.s_MoveCameraDelta;
                        GameMgr.ProcGame.MoveCameraToPos(kStructureBase.GetPos() - vFocusPos, 0.0f);
                        // From here IsSelectable accepts only this structure, until another step
                        // changes m_nEnableSelectID.
                        m_nEnableSelectID = kStructureBase.m_Info._ID;

                        float fGuideHeight = m_fGuideHeight;                        
                        // The guide is placed at the overlay origin, raised by half its icon
                        // height.
                        m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.AttackHeroSetStep.SelectActionBtn:
                {
                    // Action-button step: BG on and guide text hidden, then the structure's
                    // selection HUD is lifted onto the overlay.
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuideText.gameObject.SetActive(false);

                    // 영웅 정보가 있는 건물을 찾는다.
                    StructureBase kStructureBase = GameMgr.PcOwn.GetHeroCampStructure();
                    if (kStructureBase != null)
                    {
                        SetTutorialFocusUI(kStructureBase.m_StructureHUD.m_refStructureSelect_Normal);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.transform.Find("ActionBtn").GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            // HUD children are drawn at the HUD's x scale, so half the ActionBtn
                            // height is scaled too. For example, height 80 at scale 0.5 adds 20 on
                            // top of m_fGuideHeight.
                            fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                        }                        
                        // The button's offset inside the HUD is scaled the same way and added to
                        // the HUD position, so the guide lands over ActionBtn rather than over the
                        // HUD origin.
                        Vector3 vButtonOffsetPos = m_FocusUI.transform.Find("ActionBtn").transform.localPosition * m_FocusUI.transform.localScale.x;
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + vButtonOffsetPos + new Vector3(0, fGuideHeight, 0);
                    } 
                }
                break;

            case TutorialMgr.AttackHeroSetStep.SelectHero:
                {
                    // Returns the HUD before lifting the hero slot, because SetTutorialFocusUI
                    // keeps only one saved parent.
                    ReturnCurFocusUI();

                    // 영웅 출격 다이얼로그 박스 가져온다.
                    HeroCampUI refUI = GameMgr.UI.Get("UIHeroCamp") as HeroCampUI;
                    if (refUI != null)
                    {
                        // Focuses the hero camp slot for the hero that the table row names in
                        // TutorialTID.
                        SetTutorialFocusUI(refUI.GetHeroUIObject(m_CurTutorialInfo.m_TutorialData.TutorialTID));

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            // Guide height is half the icon height plus half the button height.
                            // For example, 40 + 30 places the guide 70 units above the slot's
                            // local position.
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }                        
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.AttackHeroSetStep.DoAttackHeroSet:
                {
                    ReturnCurFocusUI();

                    // 영웅 출격 다이얼로그 박스 가져온다.
                    HeroCampUI refUI = GameMgr.UI.Get("UIHeroCamp") as HeroCampUI;
                    if (refUI != null)
                    {
                        // Same placement as the slot, but on the hero camp window's select button.
                        SetTutorialFocusUI(refUI.m_HeroSelectButton);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;
        }
    }

    // ============================================================
    // attack hero set step
    // ============================================================
    public void SetAttackHeroSetStep(TutorialMgr.AttackHeroSetStep eAttackHeroSetStep)
    {
        // 같은 스텝인지 확인
        if (this.m_eAttackHeroSetStep == eAttackHeroSetStep)
        {
            return;
        }

        // A repeat of the current step is ignored. Otherwise the step is stored and
        // m_bTutorialUpdate is cleared, so the next Update runs ProcessAttackHeroSet for the new
        // step.
        this.m_eAttackHeroSetStep = eAttackHeroSetStep;
        this.m_bTutorialUpdate    = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetAttackHeroSetStep()", m_eAttackHeroSetStep.ToString());

        switch (m_eAttackHeroSetStep)
        {
            case TutorialMgr.AttackHeroSetStep.AttackHeroSetEnd:
                {
                    // End step: the overlay is hidden and the borrowed widget returned before the
                    // hand-off, because CheckTutorialEnd may start the next tutorial immediately.
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        // A non-zero EndDialog id switches straight to the end dialog state,
                        // bypassing ChangeTutorialState. m_bTutorialUpdate is already false, so
                        // Update opens the dialog on the next frame, and its callback then calls
                        // CheckTutorialEnd.
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }


    // ============================================================
    // 방어 전투 이벤트 튜토리얼
    // ============================================================
    public void ProcessBattleDefence()
    {
        // Per-step setup for the defence event tutorial. The alarm step only moves the camera; the
        // later steps show the overlay or focus the help button.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessBattleDefence()", m_eBattleDefenceStep.ToString());

        switch (m_eBattleDefenceStep)
        {
            case TutorialMgr.BattleDefenceStep.WaitAlarmCreature:
                {
                    // Any object becomes selectable again while the camera moves to the battle
                    // alarm's end position.
                    m_nEnableSelectID = 65535;
                    Vector3    vCameraPos;
                    Quaternion qCameraRot;
                    GameMgr.Terrain.GetBattleAlarmPos(TerrainMgr.BattleAlarmType.EndPos, out vCameraPos, out qCameraRot);
                    // Unlike the structure steps, which pass 0, this move takes
                    // s_TutorialCameraMoveTime.
                    GameMgr.ProcGame.MoveCameraToPos(vCameraPos - GlobalValue.s_MoveCameraDelta, GlobalValue.s_TutorialCameraMoveTime);
                }
                break;

            case TutorialMgr.BattleDefenceStep.SelectAlarmCreature:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.SetActive(false);
                    m_TutorialGuide.SetActive(true);

                    // 툴팁 아이콘과 맞는 비율로 맞춰줬다.
                    float fGuideHeight = m_fGuideHeight + 30.0f;
                    m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                }
                break;

            case TutorialMgr.BattleDefenceStep.SelectHelpBtn:
                {
                    BattleDefenceUI refUI = GameMgr.UI.Get("UIBattleDefence") as BattleDefenceUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.TutorialHelpBtn);
                        m_FocusUI.transform.parent = m_Tutorial.transform;

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;
        }
    }

    // ============================================================
    // 방어 전투 이벤트 튜토리얼 스텝 변경
    // ============================================================
    public void SetBattleDefenceStep(TutorialMgr.BattleDefenceStep eBattleDefenceStep)
    {
        // 같은 스텝인지 확인
        if (this.m_eBattleDefenceStep == eBattleDefenceStep)
        {
            return;
        }

        // Same repeat guard and flag reset as the other step setters. The cases below only tidy
        // up; setup for a new step runs in ProcessBattleDefence on the next frame.
        this.m_eBattleDefenceStep = eBattleDefenceStep;
        this.m_bTutorialUpdate    = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetBattleDefenceStep()", m_eBattleDefenceStep.ToString());

        switch (m_eBattleDefenceStep)
        {
            case TutorialMgr.BattleDefenceStep.ReadHelpDesc:
                // While the help text is read, the help button goes back to its window and the
                // overlay is hidden.
                ReturnCurFocusUI();
                m_Tutorial.SetActive(false);
                break;

            case TutorialMgr.BattleDefenceStep.DefenceEnd:
                {
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                    // The funnel indicator is sent after the end has been dispatched, whether or
                    // not an end dialog follows.
                    GameMgr.Indicator.SendIndicator(IndicatorType.Funnel,(byte)EventMap.EFunnel.EVENT_DEFENCE_WIN__TUTORIAL_OK);
                }
                break;
        }
    }

    // ============================================================
    // Coroutine, 이벤트 다이얼로그 출력
    // ============================================================
    public System.Collections.IEnumerator EventBattleDefence()
    {
        // Waits one frame, clears the pause flag, then enters the event dialog state. If no event
        // dialog is left, ChangeTutorialState ends the tutorial instead.
        yield return null;

        m_bTutorialUpdate = false;
        ChangeTutorialState(TutorialState.EventDialog);
    }

    // ============================================================
    // 전투 연출 튜토리얼 초기화
    // ============================================================
    void ResetBattleOccupation()
    {
        // ResetTutorial calls this for a CreateCharacter-type occupation tutorial. It issues
        // StopBattle(false) only for BattleBriefing, SelectRaceSkill and SelectHeroSkill, three of
        // the steps whose Process case called StopBattle(true).
        switch (m_eBattleOccupationStep)
        {
            case TutorialMgr.BattleOccupationStep.BattleBriefing:
            case TutorialMgr.BattleOccupationStep.SelectRaceSkill:
            case TutorialMgr.BattleOccupationStep.SelectHeroSkill:
                GameMgr.Battle.StopBattle(false);
                break;
        }
    }

    // ============================================================
    // 전투 연출 튜토리얼 시작 가능 여부
    // ============================================================
    bool IsStartableBattleOccupation(TableTutorialData tblTutorial)
    {
        // 튜토리얼 TID를 통해서 BattleOccupation 정보 리스트를 찾아봐서 가능한지 확인 할 수 있지 않을까?
        BattleOccupation battleOccupation;
        // The tutorial's TutorialTID is the key into the player's occupation info. With no entry
        // the tutorial simply cannot start yet and is not completed.
        if (!GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(tblTutorial.TutorialTID, out battleOccupation))
        {
            return false;
        }

        // 0. 점령지 상태 체크
        if (battleOccupation._State != (byte)BattleOccupationState.Occupation)
        {
            // 완료처리를 해야 튜토리얼이 안걸릴테니
            CompleteTutorial(tblTutorial.TID);
            // Returning false after completion lets CheckTutorialStart go on to later candidates,
            // and the completed TID is never offered again.
            return false;
        }

        // 1. 비용 체크
        if (GameMgr.Money.IsHavingEnoughMoney(GameMgr.PcOwn.BattleCost) != MoneyMgr.FailedReasonFlag.OK)
        {
            // Cost, a missing or dead attack hero and too few stocked unit types all return false
            // without completing, so the tutorial is checked again next time.
            return false;
        }

        // 2. 용사 체크
        if (GameMgr.PcOwn.m_AtkHeroInfo == null)
        {
            return false;
        }
        else
        {
            // 용사가 죽어버려서 튜토리얼 가능 조건에 맞지 않음. 이거 채크 누락으로 인한 튜토리얼 강요 버그,원인?
            if (GameMgr.PcOwn.m_AtkHeroInfo._IsDead)
            {
                return false;
            }
        }

        // 3. 유닛이 없다면? 
        int nCount = 0;
        // Counts storage entries with a non-zero count, not units: two slots holding 1 each pass,
        // while a single slot holding 30 fails the check of two.
        for (int i = 0; i < GameMgr.PcOwn.m_StorageList.Count; i++)
        {
            if (GameMgr.PcOwn.m_StorageList[i].m_Storage._Cnt == 0)
            {
                continue;
            }
            ++nCount;
        }
        // .두개 이상이어야함
        if (nCount < 2)
        {
            return false;
        }

        return true;
    }

    // ============================================================
    // 전투 연출 튜토리얼
    // ============================================================
    public void ProcessBattleOccupation()
    {
        // Per-step setup for the first battle tutorial, which spans the main screen, the
        // occupation map, the battle scene and the result window. BattleBriefing, DropHero,
        // WaitEvent and the skill steps call StopBattle around the event dialogs and skill use.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessBattleOccupation()", m_eBattleOccupationStep.ToString());

        switch (m_eBattleOccupationStep)
        {
            case TutorialMgr.BattleOccupationStep.SelectBattleBtn:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(true);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();
                    ReturnCurFocusUI();

                    // 전투 버튼을 가져온다.
                    MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
                    if (refUI != null)
                    {
                        // Sets up the main UI's tween buttons and toggle state before the battle
                        // checkbox is lifted.
                        refUI.SetActivePlayTweenBtn(true);
                        refUI.ResetToggleBtn();
                        SetTutorialFocusUI(refUI.BattleCheckBox);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.WaitEndAniBattleBtn:
                // The checkbox is returned while its open animation plays; nothing is focused
                // again until SelectOccupation.
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleOccupationStep.SelectOccupation:
                {
                    RefreshGuideMessage();
                    ReturnCurFocusUI();

                    // 출격버튼
                    MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.BattleOccupationBtn);
                        m_FocusUI.transform.parent = m_Tutorial.transform;

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectHelpBtn:
                {
                    // 도움말 버튼
                    BattleOccupationUI refUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.TutorialHelpBtn);
                        m_FocusUI.transform.parent = m_Tutorial.transform;

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectAttackPlace:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.SetActive(false);
                    ReturnCurFocusUI();

                    // 튜토리얼에서 강제 공략지를 잡아주는 부분
                    BattleOccupationUI refUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
                    // Stores the tutorial's TutorialTID as the forced target, then asks the
                    // occupation UI to move there. If MoveEventPos fails, the chain jumps to
                    // EndOccupation, and the guide placement below still runs.
                    m_uTutorialEventOccSelectTID = m_CurTutorialInfo.m_TutorialData.TutorialTID;
                    if (!refUI.MoveEventPos(m_CurTutorialInfo.m_TutorialData.TutorialTID))
                    {
                        SetBattleOccupationStep(BattleOccupationStep.EndOccupation);
                    }

                    // 툴팁 아이콘과 맞는 비율로 맞춰줬다.
                    float fGuideHeight = m_fGuideHeight + 30.0f;
                    m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectAttack:
                {
                    m_TutorialBG.SetActive(true);
                    BattleOccupationUI refUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.BattleBtn.gameObject);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.WaitLoading:
                m_Tutorial.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleOccupationStep.BattleBriefing:
                {
                    // Calls StopBattle(true), places the guide over the enemy hall, and starts the
                    // coroutine that opens the event dialog one frame later.
                    GameMgr.Battle.StopBattle(true);
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(true);

                    // 홀의 머리 위
                    StructureBase kHall = GameMgr.PcOther.GetHallStructure();
                    // The world point above the hall is its local position raised by its table
                    // height.
                    Vector3 vPos = kHall.m_Transform.localPosition;
                    vPos.y += kHall.m_Table.Height;

                    // Converts to UI space: screen pixels times the anchor's width and height
                    // ratios, then shifted by half the screen so the centre becomes (0, 0). For
                    // example, (540, 960) with ratios 1 and half vector (540, 960) gives (0, 0).
                    vPos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(vPos);
                    float fScreenWidthRatio  = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;
                    float fScreenHeightRatio = GameMgr.UI.m_AnchorScript.m_fScreenHeightRatio;
                    vPos.x *= fScreenWidthRatio;
                    vPos.y *= fScreenHeightRatio;
                    vPos -= GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;

                    float fGuideHeight = m_fGuideHeight;
                    m_TutorialGuide.transform.localPosition = new Vector3(vPos.x, vPos.y + fGuideHeight, 0.0f);

                    StartCoroutine(EventBattleOccupation());
                }
                break;

            case TutorialMgr.BattleOccupationStep.DropHero:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(false);
                    RefreshGuideMessage();

                    // 지역으로 알아서 이동시킴
                    Vector3 vPos = GameMgr.Terrain.GetDropAreaPosition();
                    // DropHeroCameraMoveFinished shows the guide and calls StopBattle(true) once
                    // the camera arrives, so the guide stays hidden during the move.
                    GameMgr.ProcGame.MoveCameraToPos(vPos - GlobalValue.s_MoveCameraDelta, GlobalValue.s_TutorialCameraMoveTime, DropHeroCameraMoveFinished);
                }
                break;

            case TutorialMgr.BattleOccupationStep.DropUnit1:
                // Both unit-drop steps only advance the guide text; the overlay stays as DropHero
                // left it.
                RefreshGuideMessage();
                break;

            case TutorialMgr.BattleOccupationStep.DropUnit2:
                RefreshGuideMessage();
                break;

            case TutorialMgr.BattleOccupationStep.WaitEvent:
                {
                    // Hides the text and overlay, makes the battle hero the camera target when
                    // there is one, and calls StopBattle(true).
                    m_TutorialGuideText.gameObject.SetActive(false);

                    BattleUI refUI = GameMgr.UI.Get("UIBattle") as BattleUI;
                    m_Tutorial.SetActive(false);
                    m_TutorialBG.gameObject.SetActive(true);
                    ReturnCurFocusUI();

                    // 일단 전투 멈추고...
                    if (GameMgr.Battle.m_BattleHero)
                    {
                        GameMgr.ProcGame.m_CameraTargetBase = GameMgr.Battle.m_BattleHero;
                    }
                    GameMgr.Battle.StopBattle(true);
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectRaceSkill:
                {
                    m_Tutorial.SetActive(true);
                    RefreshGuideMessage();
                    ReturnCurFocusUI();

                    // 전투 UI
                    BattleUI refUI = GameMgr.UI.Get("UIBattle") as BattleUI;
                    if (refUI != null)
                    {
                        // Focuses the first race skill slot of the battle UI and calls
                        // StopBattle(true) after the guide is placed.
                        SetTutorialFocusUI(refUI.NormalUI.m_Skill[0]);

                        // 가이드 박스위치 조절
                        float fGuideHeight = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0.0f, fGuideHeight, 0.0f);
                    }
                    GameMgr.Battle.StopBattle(true);
                }
                break;

            case BattleOccupationStep.UseRaceSkill:
                {
                    m_TutorialBG.gameObject.SetActive(false);
                    // Clears the camera target set at WaitEvent. When the enemy has a structure of
                    // kind 8, the guide is placed above the first one using the same screen
                    // conversion as BattleBriefing.
                    GameMgr.ProcGame.m_CameraTargetBase = null;
                    RefreshGuideMessage();
                    ReturnCurFocusUI();

                    // 홀의 머리 위
                    List<StructureBase> lstHall = GameMgr.PcOther.GetStructuresByKind(8, false);
                    if (lstHall.Count != 0)
                    {
                        Vector3 vPos = lstHall[0].m_Transform.localPosition;
                        vPos.y += lstHall[0].m_Table.Height;

                        vPos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(vPos);
                        float fScreenWidthRatio  = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;
                        float fScreenHeightRatio = GameMgr.UI.m_AnchorScript.m_fScreenHeightRatio;
                        vPos.x *= fScreenWidthRatio;
                        vPos.y *= fScreenHeightRatio;
                        vPos -= GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;

                        float fGuideHeight = m_fGuideHeight;
                        m_TutorialGuide.transform.localPosition = new Vector3(vPos.x, vPos.y + fGuideHeight, 0.0f);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectHeroSkill:
                {
                    m_Tutorial.SetActive(true);
                    RefreshGuideMessage();
                    ReturnCurFocusUI();

                    // 전투 UI
                    BattleUI refUI = GameMgr.UI.Get("UIBattle") as BattleUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.NormalUI.m_HeroActive);

                        // 가이드 박스위치 조절
                        float fGuideHeight = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0.0f, fGuideHeight, 0.0f);
                    }
                    GameMgr.Battle.StopBattle(true);
                }
                break;

            case TutorialMgr.BattleOccupationStep.WaitHeroSkill:
                {
                    m_TutorialBG.gameObject.SetActive(false);
                    RefreshGuideMessage();
                    ReturnCurFocusUI();

                    // 홀의 머리 위
                    List<StructureBase> lstHall = GameMgr.PcOther.GetStructuresByKind(8, false);
                    if (lstHall.Count != 0)
                    {
                        Vector3 vPos = lstHall[0].m_Transform.localPosition;
                        vPos.y += lstHall[0].m_Table.Height;

                        vPos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(vPos);
                        float fScreenWidthRatio  = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;
                        float fScreenHeightRatio = GameMgr.UI.m_AnchorScript.m_fScreenHeightRatio;
                        vPos.x *= fScreenWidthRatio;
                        vPos.y *= fScreenHeightRatio;
                        vPos -= GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;

                        float fGuideHeight = m_fGuideHeight;
                        m_TutorialGuide.transform.localPosition = new Vector3(vPos.x, vPos.y + fGuideHeight, 0.0f);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.UseHeroSkill:
                {
                    // Hides the overlay and text, returns the skill button, and calls
                    // StopBattle(false) once the hero skill has been used.
                    m_Tutorial.SetActive(false);
                    m_TutorialGuideText.gameObject.SetActive(false);
                    ReturnCurFocusUI();

                    GameMgr.Battle.StopBattle(false);
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectEndBattle:
                {                    
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    ReturnCurFocusUI();

                    // 전투 결과창에 있는 확인 버튼
                    BattleResultUI refUI = GameMgr.UI.Get("UIBattleResult") as BattleResultUI;
                    if (refUI != null)
                    {
                        // Focuses the battle result window's back button with BG off.
                        SetTutorialFocusUI(refUI.m_BackBtn);

                        // 가이드 박스위치 조절
                        float fGuideHeight = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0.0f, fGuideHeight, 0.0f);
                    }
                }
                break;

            case TutorialMgr.BattleOccupationStep.SelectReturn:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(true);
                    ReturnCurFocusUI();

                    // 전투 결과창에 있는 기지로 귀환
                    BattleOccupationUI refUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
                    if (refUI != null)
                    {
                        // Focuses the occupation UI's back button with BG on.
                        SetTutorialFocusUI(refUI.BackButton);

                        // 가이드 박스위치 조절
                        float fGuideHeight = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0.0f, fGuideHeight, 0.0f);
                    }
                }
                break;
        }
    }

    // ============================================================
    // 전투 연출 튜토리얼 스텝 변경
    // ============================================================
    public void SetBattleOccupationStep(TutorialMgr.BattleOccupationStep eBattleOccupationStep)
    {
        // 같은 스텝인지 확인
        if (this.m_eBattleOccupationStep == eBattleOccupationStep)
        {
            return;
        }

        // Same guard and flag reset as elsewhere. The cases below only tidy up the overlay;
        // ProcessBattleOccupation does the setup on the next frame.
        this.m_eBattleOccupationStep = eBattleOccupationStep;
        this.m_bTutorialUpdate       = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetBattleOccupationStep()", m_eBattleOccupationStep.ToString());

        // 상세 처리
        switch (eBattleOccupationStep)
        {
            case TutorialMgr.BattleOccupationStep.SelectedOccupation:
                m_TutorialGuideText.gameObject.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleOccupationStep.SelectHelpBtn:
                m_TutorialGuideText.gameObject.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleOccupationStep.ReadHelpDesc:
                {
                    ReturnCurFocusUI();
                    m_Tutorial.SetActive(false);

                    m_TutorialGuideText.gameObject.SetActive(false);
                }
                break;              

            case TutorialMgr.BattleOccupationStep.SelectAttack:
                {
                    // The forced target TID is cleared once the attack button step is reached.
                    m_uTutorialEventOccSelectTID = 0;
                }
                break;

            case TutorialMgr.BattleOccupationStep.WaitLoading:
                break;

            case TutorialMgr.BattleOccupationStep.EndOccupation:
                {
                    // Clears the camera target and overlay, dispatches the end, then sends the
                    // first-battle funnel indicator.
                    GameMgr.ProcGame.m_CameraTargetBase = null;
                    ReturnCurFocusUI();
                    m_Tutorial.SetActive(false);

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                    GameMgr.Indicator.SendIndicator(IndicatorType.Funnel,(byte)EventMap.EFunnel.FIRST_BATTLE_END__DROP_30_Unit);
                }
                break;
        }
    }

    // ============================================================
    // Coroutine, 이벤트 다이얼로그 출력
    // ============================================================
    public System.Collections.IEnumerator EventBattleOccupation()
    {
        // Waits a frame, then enters the event dialog state. Callback_EventDialog moves to
        // DropHero after the first event dialog and to SelectReturn after the second.
        yield return null;

        // 이벤트 다이얼로그 출력해라
        ChangeTutorialState(TutorialState.EventDialog);
    }

    /// 카메라 이동 완료시 호출되는 함수
    void DropHeroCameraMoveFinished()
    {
        // Completion callback given to MoveCameraToPos at DropHero.
        m_TutorialGuide.SetActive(true);
        float fGuideHeight = m_fGuideHeight;
        m_TutorialGuide.transform.localPosition = new Vector3(0.0f, fGuideHeight, 0.0f);
        GameMgr.Battle.StopBattle(true);
    }

    // ============================================================
    // 대전 튜토리얼 시작 가능 여부
    // ============================================================
    bool IsStartableBattleVersus(TableTutorialData tblTutorial)
    {
        // 대전 상대를 못찾으면 튜토리얼을 시작하지 말자
        if (GameMgr.PcOwn.m_BattlePVPInfoDic.Count == 0)
        {
            // Without PVP opponent info the versus tutorial waits; unlike the other failed checks
            // nearby, it is not completed.
            return false;
        }

        return true;
    }

    // ============================================================
    // 대전 튜토리얼
    // ============================================================
    public void ProcessBattleVersus()
    {
        // Per-step setup for the versus tutorial, following the same overlay and guide-placement
        // pattern as the occupation tutorial.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessBattleVersus()", m_eBattleVersusStep.ToString());

        switch (m_eBattleVersusStep)
        {
            case TutorialMgr.BattleVersusStep.SelectBattleBtn:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();

                    // 전투 버튼을 가져온다.
                    MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
                    if (refUI != null)
                    {
                        refUI.SetActivePlayTweenBtn(true);
                        refUI.ResetToggleBtn();
                        SetTutorialFocusUI(refUI.BattleCheckBox);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleVersusStep.WaitEndAniBattleBtn:
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleVersusStep.SelectVersusBtn:
                {
                    m_TutorialGuideText.gameObject.SetActive(false);
                    ReturnCurFocusUI();

                    // 대전버튼
                    MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
                    if (refUI != null)
                    {
                        // Lifts the versus button through ProcGame's main UI reference; refUI only
                        // confirms that the main UI is available.
                        SetTutorialFocusUI(GameMgr.ProcGame.m_MainUI.BattleVersusBtn);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleVersusStep.SelectHelpBtn:
                {
                    m_TutorialGuideText.gameObject.SetActive(false);
                    ReturnCurFocusUI();

                    // 도움말 버튼
                    BattleVersusUI refUI = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.TutorialHelpBtn);
                        m_FocusUI.transform.parent = m_Tutorial.transform;

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleVersusStep.SelectEnemyBtn:
                {
                    m_Tutorial.SetActive(true);
                    ReturnCurFocusUI();

                    // 상대선택 버튼 선택
                    BattleVersusUI refUI = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
                    // The opponent slot comes from GetVersusSlot. A null slot leaves nothing
                    // focused for this step.
                    GameObject vsPanelUI = refUI.GetVersusSlot();
                    if (null != vsPanelUI)
                    {
                        SetTutorialFocusUI(vsPanelUI);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        // Reads UIWidget rather than UISprite, so any widget type adds half its
                        // height.
                        UIWidget kUIButton = m_FocusUI.GetComponent<UIWidget>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BattleVersusStep.SelectScoutBtn:
                {
                    ReturnCurFocusUI();

                    // 정찰버튼
                    BattleVersusUI refUI = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
                    if (null != refUI)
                    {
                        SetTutorialFocusUI(refUI.m_SubScoutBtn);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UIWidget kUIButton = m_FocusUI.GetComponent<UIWidget>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;
        }
    }

    // ============================================================
    // 상태가 변했을때 호출 해주는 함수
    // ============================================================
    public void SetBattleVersusStep(TutorialMgr.BattleVersusStep eBattleVersusStep)
    {
        // 같은 스텝인지 확인
        if (this.m_eBattleVersusStep == eBattleVersusStep)
        {
            return;
        }
           
        // Same guard and flag reset as the other setters.
        this.m_eBattleVersusStep = eBattleVersusStep;
        this.m_bTutorialUpdate   = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetBattleVersusStep()", m_eBattleVersusStep.ToString());

        switch (m_eBattleVersusStep)
        {
            case TutorialMgr.BattleVersusStep.SelectedVersusBtn:
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleVersusStep.SelectHelpBtn:
                m_TutorialGuideText.gameObject.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleVersusStep.ReadHelpDesc:
                m_Tutorial.SetActive(false);
                m_TutorialGuideText.gameObject.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.BattleVersusStep.WaitLoading:
                m_Tutorial.SetActive(false);
                ReturnCurFocusUI();
                break;

            // Dispatches the end and then sends the versus funnel indicator.
            case TutorialMgr.BattleVersusStep.VersusEnd:
                {

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                    GameMgr.Indicator.SendIndicator(IndicatorType.Funnel,(byte)EventMap.EFunnel.VS_FIRST_WIN__TUTORIAL_OK);
                }
                break;
        }
    }

    // ============================================================
    // 건설 튜토리얼 시작 가능 여부
    // ============================================================
    bool IsStartableBuildStructure(TableTutorialData tblTutorial)
    {
        // TutorialTID names the object to build. A missing table row blocks the start without
        // completing the tutorial.
        TableObjectData kTable = GameMgr.TableObject.Get(tblTutorial.TutorialTID);
        if (null == kTable)
        {
            return false;
        }

        // 필요 자원이 부족하면 튜토리얼 시작하지 말기
        TableObjectLvStatData kLvStat = GameMgr.TableObjectLvStat.Get(kTable.TID + 1); // 두번째 레벨데이터가 1레벨임 건설하는 시점에는
        if (null == kLvStat)
        {
            return false;
        }
        // Builds the level-1 cost (row TID + 1) from cash, the three money values and the worker
        // count with build time. CheckForPurchase must report OK for the tutorial to start.
        MoneyMgr.ResourceParam CompareParam = new MoneyMgr.ResourceParam
        {
            Cash   = kLvStat.ReqCash,
            Money  = new MoneyMgr.MoneyParam(kLvStat.ReqMoney.ToArray()),
            Worker = new MoneyMgr.WorkerParam(kLvStat.ReqWorker, kLvStat.BuildTime),
        };

        MessageBox.Param kMessageBox;
        if (GameMgr.Money.CheckForPurchase(CompareParam, out kMessageBox) != MoneyMgr.FailedReasonFlag.OK)            
        {
            return false;
        }

        // 건설 포인트가 0일때 건물은 지은가 취급하여 튜토리얼 진행을 하지 않음.
        // 건설 포인트를 다 사용하였나?
        bool bIsAableBuild = true;
        PcOwnMgr.StructureCountInfo info;
        // If the count limit for this object cannot be read, or CurrentCount has reached
        // CurrentMax (e.g. 3 of 3), the tutorial is completed so it is not offered again.
        if (GameMgr.PcOwn.GetStructureCountLimit(tblTutorial.TutorialTID, out info))
        {
            if (info.CurrentCount == info.CurrentMax)
            {
                bIsAableBuild = false;
            }
        }
        else
        {
            bIsAableBuild = false;
        }

        if (bIsAableBuild == false)
        {
            CompleteTutorial(tblTutorial.TID);
            return false;
        }

        return true;
    }

    // ============================================================
    // 건설 튜토리얼
    // ============================================================
    public void ProcessBuildStructure()
    {
        // Per-step setup for the build tutorial: build button, shop entry, then the confirm menu.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessBuildStructure()", m_eBuildStructureStep.ToString());

        switch (m_eBuildStructureStep)
        {
            case TutorialMgr.BuildStructureStep.SelectBuildBtn:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();
                    // 가이드 박스위치 조절
                    float fGuideHeight = 0.0f;

                    // 건설 버튼 선택
                    ReturnCurFocusUI();
                    MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
                    if (refUI != null)
                    {
                        // Hides the buildable-count badge while the build button is lifted; the
                        // next step shows it again.
                        refUI.BuildableCount.SetActive(false);
                        SetTutorialFocusUI(refUI.BuildBtn);

                        // 가이드 박스위치 조절
                        fGuideHeight += m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }

                    // 건물 타입을 보여주도록 한다.
                    ShopUI refShopUI = GameMgr.UI.Get("UIShop") as ShopUI;
                    if (refShopUI != null)
                    {
                        TableObjectData kTable = GameMgr.TableObject.Get(m_CurTutorialInfo.m_TutorialData.TutorialTID);
                        // Opens the shop on the object's category minus one; for example, table
                        // Category 3 selects shop category 2.
                        refShopUI.m_eBuildCategory = (GlobalType.ShopCategory)((int)kTable.Category - 1);
                    }
                }
                break;

            case TutorialMgr.BuildStructureStep.SelectBuildStructure:
                {
                    m_TutorialGuideText.gameObject.SetActive(false);
                    GameMgr.ProcGame.m_MainUI.BuildableCount.SetActive(true);

                    ReturnCurFocusUI();
                    // 튜토리얼 교육 CB_Event 먼저 타도록 수정
                    ShopUI refUI = GameMgr.UI.Get("UIShop") as ShopUI;
                    if (refUI != null)
                    {
                        // Looks up the shop button for the tutorial's TutorialTID.
                        ShopUI.StructureBtn kScript = refUI.GetShopUIObject(m_CurTutorialInfo.m_TutorialData.TutorialTID);

                        // 쇼핑가게에 버튼이 아직 만들어 지지 않았다.
                        if (kScript == null || kScript.m_SelectBtn.isEnabled == false)
                        {
                           // If the shop button is missing or disabled, the whole tutorial is torn
                           // down rather than left waiting.
                           ResetTutorial();
                           return;
                        }
                        SetTutorialFocusUI(kScript.m_tr.gameObject);
                        m_FocusUI.transform.parent = m_Tutorial.transform;

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.BuildStructureStep.DoBuild:
                {
                    // Returns the shop button before lifting the build confirm menu.
                    ReturnCurFocusUI();

                    // 건설 버튼
                    SetTutorialFocusUI(GameMgr.ProcGame.m_BuildConfirmMenuUI);
                    // UIPanel 삭제해주어야 대화창이 탭 가능해진다.
                    if (GameMgr.ProcGame.m_BuildConfirmMenuUI.GetComponent<UIPanel>())
                    {
                        GameObject.Destroy(GameMgr.ProcGame.m_BuildConfirmMenuUI.GetComponent<UIPanel>());
                    }

                    // 가이드 박스위치 조절 (무조건 OK)
                    float fGuideHeight  = m_fGuideHeight;
                    // The guide goes over the Structure_Build_Confirm_OK child, with height and
                    // offset scaled by the menu's x scale, as with the structure HUDs.
                    UISprite kUIButton = m_FocusUI.transform.Find("Structure_Build_Confirm_OK").GetComponent<UISprite>();
                    if (kUIButton)
                    {
                        fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                    }
                    
                    Vector3 vButtonOffsetPos = m_FocusUI.transform.Find("Structure_Build_Confirm_OK").transform.localPosition * m_FocusUI.transform.localScale.x;
                    m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + vButtonOffsetPos + new Vector3(0, fGuideHeight, 0);
                }
                break;
        }
    }

    // ============================================================
    // 스텝 초기화 함수
    // ============================================================
    public void SetBuildStructureStep(TutorialMgr.BuildStructureStep eBuildStructureStep)
    {
        // 갈비 방지 1.
        if(m_eBuildStructureStep >= eBuildStructureStep)
        {
            return; 
        }

        // Forward-only: for example, after BuildStart a late SelectBuildStructure, or a repeat of
        // BuildStart, is ignored.
        this.m_eBuildStructureStep = eBuildStructureStep;
        this.m_bTutorialUpdate     = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetBuildStructureStep()", m_eBuildStructureStep.ToString());

        switch (m_eBuildStructureStep)
        {
            case TutorialMgr.BuildStructureStep.BuildStart:
                {
                    // Hides the overlay and reports completion as soon as building starts, so the
                    // tutorial counts as done before the build finishes.
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();

                    // 건설을 시작했다면 받은 순간 끄리행
                    CompleteTutorial(m_CurTutorialInfo.m_TutorialData.TID);

                    // 갈비 방지 2.
                    if (m_CurTutorialInfo.m_TutorialData.TutorialValue != 0)
                    {
                        // A non-zero TutorialValue skips waiting for the build to end. The nested
                        // call is accepted because BuildEnd is declared after BuildStart.
                        SetBuildStructureStep(BuildStructureStep.BuildEnd);
                    }
                }
                break;

            case TutorialMgr.BuildStructureStep.BuildEnd:
                {
                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }

    // ============================================================
    // Defence Direct 튜토리얼
    // ============================================================
    void ResetDefenceDirect()
    {
        // Runs EndDefenceDirect only if creatures were spawned, so a reset in the middle of the
        // direction restores the main UI, battle state and structures.
        if (m_DefenceDirectCreature.Count != 0)
        {
            EndDefenceDirect();
        }
    }

    // ============================================================
    // Defence Direct 튜토리얼
    // ============================================================
    public void ProcessDefenceDirect()
    {
        // For DefenceDirect, Update clears m_bTutorialUpdate before calling this, so it runs every
        // frame. Each case sets the flag only when it starts a coroutine.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessDefenceDirect()", m_eDefenceDirectStep.ToString());

        switch (m_eDefenceDirectStep)
        {
            case TutorialMgr.DefenceDirectStep.DefenceDirectReady:
                // Set before starting the coroutine so Update stops calling in while resources
                // load; the coroutine clears it again when the drop begins.
                m_bTutorialUpdate = true;
                StartCoroutine(CoStartDefenceDirect());
                break;

            case TutorialMgr.DefenceDirectStep.DefenceDirectStart:
                // 모든 크립쳐가 정지할때까지 기다린다.
                if (IsEndDefenceDirect())
                {
                    // Polling stops when IsEndDefenceDirect reports all creatures dead; an empty
                    // list counts as ended.
                    m_bTutorialUpdate = true;
                    StartCoroutine(CoEndDefenceDirect());
                }
                break;
        }
    }

    // ============================================================
    // Defence Direct 튜토리얼
    // Coroutine, 방어연출 시작
    // ============================================================
    public System.Collections.IEnumerator CoStartDefenceDirect()
    {
        // Queues the creature loads, hides the main UI, and puts the battle state and game step
        // into fight mode before waiting for resources.
        LoadDefenceDirectCreature();
        GameMgr.ProcGame.m_MainUI.gameObject.SetActive(false);
        GameMgr.Battle.m_eState = BattleMgr.BattleState.Fight;
        GameMgr.ProcGame.SetCurStep(ProcGame.Step.BattleMode);

        // Yields every frame until the resource manager reports all loads complete, so the
        // creatures exist before they are dropped.
        while (!GameMgr.Resource.IsLoadComplete())
        {
            yield return null;
        }

        // 전투 대기하고 있는.. 시간...
        Vector3 vPos = Vector3.zero;
        // The target is the origin with z set to the negated centre y of the left drop-area
        // collider.
        vPos.z = -GameMgr.Terrain.m_DropAreaLeftCollider.center.y;
        StartCoroutine(DropDefenceDirectCreature(vPos));
        GameMgr.ProcGame.MoveCameraToPos(vPos - GlobalValue.s_MoveCameraDelta, GlobalValue.s_TutorialCameraMoveTime);

        // Moving to DefenceDirectStart with the flag cleared makes Update poll
        // ProcessDefenceDirect every frame from now on.
        m_eDefenceDirectStep = TutorialMgr.DefenceDirectStep.DefenceDirectStart;
        m_bTutorialUpdate    = false;

        // 타워 방어건물을 공격상태로 바꿔준다.
        Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator dicEnumerator = GameMgr.PcOwn.DicStructure.GetEnumerator();
        Dictionary<ushort, ResourceMgr.LoadedObjectStructure> StructureMap = GameMgr.PcOwn.DicStructure;
        // Walks the structure dictionary through its enumerator Count times. Each loaded, active
        // defence structure gets an FSMTower state, and Build_Completed is deleted first when it
        // has an animator.
        for (int i = 0; i < StructureMap.Count; ++i)
        {
            dicEnumerator.MoveNext();
            ResourceMgr.LoadedObjectStructure LoadedStructure = dicEnumerator.Current.Value;

            if (LoadedStructure.m_bLoad == false)
            {
                continue;
            }

            if (LoadedStructure.m_GameObject.activeInHierarchy == false)
            {
                continue;
            }

            if (LoadedStructure.m_ObjectBase.IsDefenceStructure() == false)
            {
                continue;
            }

            if (LoadedStructure.m_ObjectBase.m_Animator)
            {
                LoadedStructure.m_ObjectBase.m_FSMSystem.DeleteState((int)FSMState.eID.Build_Completed);
            }
            LoadedStructure.m_ObjectBase.m_FSMSystem.AddState(new FSMTower(LoadedStructure.m_ObjectBase));
        }
    }

    // ============================================================
    // Defence Direct 튜토리얼
    // ============================================================
    void EndDefenceDirect()
    {
        // Undoes CoStartDefenceDirect: main UI back on, portal effect recycled, camera target
        // cleared, battle state Init and normal mode.
        GameMgr.ProcGame.m_MainUI.gameObject.SetActive(true);

        if(m_ePortalEffect != null)
        {
            m_ePortalEffect.RecycleEffect();
        }

        GameMgr.ProcGame.m_CameraTargetBase = null;
        GameMgr.Battle.m_eState = BattleMgr.BattleState.Init;
        GameMgr.ProcGame.SetCurStep(ProcGame.Step.NormalMode);

        // Resets the step and dispatches the end before the structures are restored.
        m_eDefenceDirectStep = TutorialMgr.DefenceDirectStep.None;
        m_bTutorialUpdate    = false;

        // 튜토리얼 끝나는 대화가 있는지 확인        
        if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
        {
            m_eTutorialState = TutorialState.EndDialog;
        }
        else
        {
            CheckTutorialEnd();
        }


        // 타워 방어건물을 건설완료 상태로 바꿔준다.
        Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator dicEnumerator = GameMgr.PcOwn.DicStructure.GetEnumerator();
        Dictionary<ushort, ResourceMgr.LoadedObjectStructure> StructureMap = GameMgr.PcOwn.DicStructure;
        for (int i = 0; i < StructureMap.Count; ++i)
        {
            dicEnumerator.MoveNext();
            ResourceMgr.LoadedObjectStructure LoadedStructure = dicEnumerator.Current.Value;

            if (LoadedStructure.m_bLoad == false)
            {
                continue;
            }

            if (LoadedStructure.m_GameObject.activeInHierarchy == false)
            {
                continue;
            }

            // 체력 강제 풀피 만들기
            LoadedStructure.m_ObjectBase.m_nHP = LoadedStructure.m_ObjectBase.m_StatPoint.GetMaxHP();

            if (LoadedStructure.m_ObjectBase.IsDefenceStructure() == false)
            {
                continue;
            }

            // Defence structures lose the Defence state and get FSMTower back when they have an
            // animator.
            LoadedStructure.m_ObjectBase.m_FSMSystem.DeleteState((int)FSMState.eID.Defence);
            if (LoadedStructure.m_ObjectBase.m_Animator)
            {
                LoadedStructure.m_ObjectBase.m_FSMSystem.AddState(new FSMTower(LoadedStructure.m_ObjectBase));
            }
        }
        // 임시 갈비처리
        GameMgr.Worker.LoadWorkerUnit(true);
        GameMgr.ProcGame.ResetPcOther();

        GameMgr.Indicator.SendIndicator(IndicatorType.Funnel,(byte)EventMap.EFunnel.FIRST_BATTLE_DEFENCE_END__TUTORIAL_OK);
    }

    // Coroutine, 잠시 기다린 뒤 방어연출 종료
    public System.Collections.IEnumerator CoEndDefenceDirect()
    {
        // Waits one second after the last creature dies before tearing down.
        yield return new WaitForSeconds(1.0f);

        // 방어연출 끝
        EndDefenceDirect();
    }

    // ============================================================
    // Defence 튜토리얼
    // ============================================================
    bool IsEndDefenceDirect()
    {
        // 모든 크립쳐가 정지할때까지 기다린다.
        for (int i = 0; i < m_DefenceDirectCreature.Count; ++i)
        {
            // Any creature not yet dead keeps the direction running.
            if (m_DefenceDirectCreature[i].IsDie() == false)
            {
                return false;
            }
        }

        return true;
    }

    // ============================================================
    // Defence Direct 튜토리얼
    // ============================================================
    void LoadDefenceDirectCreature()
    {
        // 튜토리얼 정보 읽기 
        // 가상의 크립쳐 테이블 찾아서 만들기
        TableObjectData kTable = GameMgr.TableObject.Get(m_CurTutorialInfo.m_TutorialData.TutorialTID);
        // TutorialTID names the creature type. Without its table row nothing spawns, the list
        // stays empty, and the first poll ends the direction.
        if (null == kTable)
        {
            return;
        }

        // 가상유저 정보를 생성해서 유닛을 만들어준다
        PcBaseInfo kCreTempPc = new PcBaseInfo();
        // Creates an other-player record with PcNo long.MaxValue and the creature's race; the
        // spawned creatures point to it through _MasterID.
        kCreTempPc._PcNo = long.MaxValue;
        kCreTempPc._Race = kTable.Race;
        GameMgr.Pc.CreatePcOther(kCreTempPc, null, null);

        // 공중유닛일 경우에 모선을 만들어 줌
        if ((int)ObjectTable.ERace.Air != kTable.Race)
        {
            // For every race except Air, a dropship with ID 50000 is created from the race's entry
            // in s_DropshipTID.
            CreatureInfo kCreInfo = new CreatureInfo();
            kCreInfo._ID = 50000;
            kCreInfo._TID = GlobalValue.s_DropshipTID[kTable.Race];
            kCreInfo._MasterID = long.MaxValue;
            GameMgr.PcOther.CreateCreature(kCreInfo, OnDirectCreatureLoadComplete);
        }

        // 유닛을 만들어 줌
        for (uint i = 0; i < m_CurTutorialInfo.m_TutorialData.TutorialValue; ++i)
        {
            CreatureInfo kProcCreInfo = new CreatureInfo();
            // Units get IDs 50001, 50002 and so on up to 50000 + TutorialValue, level 1 and parent
            // 50000. DropDefenceDirectCreature looks them up by these same IDs.
            kProcCreInfo._ID = (ushort)(50000 + i + 1);
            kProcCreInfo._TID = kTable.TID;
            kProcCreInfo._ParentID = 50000;
            kProcCreInfo._Lv = 1;
            kProcCreInfo._MasterID = long.MaxValue;
            GameMgr.PcOther.CreateCreature(kProcCreInfo, OnDirectCreatureLoadComplete);
        }
    }

    // ============================================================
    // 로드 콜백 함수, 전투모드의 주인인 캐릭터
    // ============================================================
    public void OnDirectCreatureLoadComplete(GameObject gameObject)
    {
        // 전투모드의 주인 캐릭터에게 준다.
        CreatureBase creatureBase = gameObject.GetComponent<CreatureBase>();
        // Each loaded creature is deactivated until it is dropped. ID 50000, the dropship, is not
        // tracked, so IsEndDefenceDirect waits only on units.
        creatureBase.SetActive(false);

        // 메모리에서 참조용으로 들고있음, 모선은 그냥 지나간다.
        if (50000 != creatureBase.m_Info._ID)
        {
            m_DefenceDirectCreature.Add(creatureBase);
        }
    }

    // ============================================================
    // 크립쳐를 투하하기
    // ============================================================
    System.Collections.IEnumerator DropDefenceDirectCreature(Vector3 vPos)
    {
        // 기지 중앙에서 지점 위치 지정해줌        
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Touch_Target_01", vPos, 1.0f, 0.5f);
        // Marks the target point with two effects, the second lasting 15 seconds.
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Unit_StartMove", vPos, 1.0f, 15.0f);

        // 최종 투하지점
        Vector3 kDropPoint = (vPos + new Vector3(0, 0, -5));

        // 공중유닛이면 모선투하, 아니면 포탈개방모션
        CreatureBase dropShip;

        // The drop point is 5 units toward negative z from vPos. If dropship 50000 exists it plays
        // its drop animation; otherwise a portal effect is kept in m_ePortalEffect for
        // EndDefenceDirect to recycle. Either way the drop waits 1.5 seconds.
        if (GameMgr.PcOther.GetCreature(50000, out dropShip))
        {
            dropShip.InitBattleModeSettings(kDropPoint, 255, false);
            dropShip.PlayObjectSound("Fire");
            dropShip.SetShadowAlphaEaseIn(1.5f);
            dropShip.m_Animator.Play("DROP");
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            m_ePortalEffect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_U_Potal", kDropPoint, 1.0f, 9999.0f);
            yield return new WaitForSeconds(1.5f);
        }

        // 유닛을 지정한 횟수만큼 투하
        TableObjectData tblObject = GameMgr.TableObject.Get(m_CurTutorialInfo.m_TutorialData.TutorialTID);
        if (tblObject == null)
        {
            yield break;
        }

        // The spawn interval is a tenth of the creature's Cost in seconds; for example, Cost 3
        // drops a unit every 0.3 s.
        float fSpawnTime = tblObject.Cost * 0.1f;
        for (uint i = 0; i < m_CurTutorialInfo.m_TutorialData.TutorialValue; ++i)
        {
            BattleCreature kBattleCreature = new BattleCreature();
            kBattleCreature.m_DropIndex  = (byte)i;
            kBattleCreature.m_GroupIndex = 0;

            ushort creatureID = (ushort)(50000 + i + 1);
            CreatureBase creature;
            if (GameMgr.PcOther.GetCreature(creatureID, out creature))
            {
                // 행동반경을 벗어나면 유닛이 돌아오기 때문에 윈도우사이즈와 동일하게 2로 처리해준다.
                creature.InitBattleModeSettings(new Vector3(kDropPoint.x + (i % 2), 0f, kDropPoint.z), 1, false);
                GameMgr.Battle.AddBattleCreature(creature, kBattleCreature);
                GameMgr.Battle.StartMoveCreature(kBattleCreature, vPos);
                if (0 == i)
                {
                    // The first unit becomes the camera target.
                    GameMgr.ProcGame.m_CameraTargetBase = creature;
                }
            }
            // The wait follows every index, even when a creature was not found.
            yield return new WaitForSeconds(fSpawnTime);
        }
    }

    // ============================================================
    // 이벤트 전투 튜토리얼
    // ============================================================
    public void ProcessEventBattleMode()
    {
        // Per-step setup for the event battle tutorial: attack place, scout button, loading, then
        // the briefing dialog.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessEventBattleMode()", m_eEventBattleModeStep.ToString());

        switch (m_eEventBattleModeStep)
        {
            case TutorialMgr.EventBattleModeStep.SelectAttackPlace:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.SetActive(false);
                    m_TutorialGuide.SetActive(true);

                    // 튜토리얼에서 강제 공략지를 잡아주는 부분
                    BattleOccupationUI refUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
                    // Relay is the fallback for any tutorial type other than the three matched
                    // below.
                    BattleType eBattleType = BattleType.EventMode_Relay;

                    // 튜토리얼 종류에 맞춰야함
                    switch ((TutorialMgr.TutorialType)m_CurTutorialInfo.m_TutorialData.Type)
                    {
                        case TutorialMgr.TutorialType.EventRelayMode:
                            eBattleType = BattleType.EventMode_Relay;
                            break;

                        case TutorialMgr.TutorialType.EventSingleRaidMode:
                            eBattleType = BattleType.EventMode_SingleRaid;
                            break;

                        case TutorialMgr.TutorialType.EventStairMode:
                            eBattleType = BattleType.EventMode_Stair;
                            break;
                    }

                    BattleIntrusionEvent PcBattleOccupationEvent = GameMgr.PcOwn.GetBattleOccupationEvent(eBattleType);
                    if (PcBattleOccupationEvent != null)
                    {
                        // The player's event for that battle type supplies the forced occupation
                        // TID; without one, the previous value is kept.
                        m_uTutorialEventOccSelectTID = PcBattleOccupationEvent._OccupationTid;
                    }

                    // If the map cannot move to the tutorial's target, the chain jumps to
                    // EndEventBattle, and the guide is still positioned afterwards.
                    if (!refUI.MoveEventPos(m_CurTutorialInfo.m_TutorialData.TutorialTID))
                    {
                        SetEventBattleModeStep(EventBattleModeStep.EndEventBattle);
                    }
                    // 툴팁 아이콘과 맞는 비율로 맞춰줬다.
                    float fGuideHeight = m_fGuideHeight + 30.0f;
                    m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                }; break;

            case TutorialMgr.EventBattleModeStep.SelectScoutBtn:
                {
                    m_TutorialBG.SetActive(true);
                    ReturnCurFocusUI();

                    // 정찰버튼
                    BattleEventUI refUI = GameMgr.UI.Get("UIBattleEvent") as BattleEventUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.m_ScoutBtn.gameObject);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }

                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.EventBattleModeStep.WaitLoading:
                m_Tutorial.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.EventBattleModeStep.BattleBriefing:
                {
                    // Uses the same hall-relative guide placement as the occupation briefing; this
                    // case does not call SetActive on the guide itself.
                    GameMgr.Battle.StopBattle(true);
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);

                    // 홀의 머리 위
                    StructureBase kHall = GameMgr.PcOther.GetHallStructure();
                    Vector3 vPos = kHall.m_Transform.localPosition;
                    vPos.y += kHall.m_Table.Height;

                    vPos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(vPos);
                    float fScreenWidthRatio  = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;
                    float fScreenHeightRatio = GameMgr.UI.m_AnchorScript.m_fScreenHeightRatio;
                    vPos.x *= fScreenWidthRatio;
                    vPos.y *= fScreenHeightRatio;
                    vPos -= GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;

                    float fGuideHeight =  m_fGuideHeight;
                    m_TutorialGuide.transform.localPosition = new Vector3(vPos.x, vPos.y + fGuideHeight, 0.0f);

                    StartCoroutine(EventEventBattleMode());
                }
                break;
        }
    }

    // ============================================================
    // 이벤트 전투 튜토리얼 스텝 변경
    // ============================================================
    public void SetEventBattleModeStep(TutorialMgr.EventBattleModeStep eEventBattleModeStep)
    {
        // 같은 스텝인지 확인
        if (this.m_eEventBattleModeStep == eEventBattleModeStep)
        {
            return;
        }

        // Same guard and flag reset as the other setters.
        this.m_eEventBattleModeStep = eEventBattleModeStep;
        this.m_bTutorialUpdate    = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetEventBattleModeStep()", m_eEventBattleModeStep.ToString());

        switch (m_eEventBattleModeStep)
        {
            case EventBattleModeStep.SelectScoutBtn:
                // The forced occupation TID is cleared at the scout step.
                m_uTutorialEventOccSelectTID = 0;
                break;

            case TutorialMgr.EventBattleModeStep.EndEventBattle:
                {
                    // Calls StopBattle(true), hides the overlay and dispatches the end.
                    GameMgr.Battle.StopBattle(true);
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }

    // ============================================================
    // Coroutine, 이벤트 다이얼로그 출력
    // ============================================================
    public System.Collections.IEnumerator EventEventBattleMode()
    {
        // After one frame, enters the event dialog state; its callback moves the chain to
        // EndEventBattle.
        yield return null;

        // 이벤트 다이얼로그 출력해라
        ChangeTutorialState(TutorialState.EventDialog);
    }

    // ============================================================
    // 영웅 출전 튜토리얼 시작 가능 여부
    // ============================================================
    bool IsStartableHeroSummon(TableTutorialData tblTutorial)
    {
        // TutorialTID names both the hero object and the key into the player's hero map; if either
        // is missing, the tutorial cannot start.
        TableObjectData kTable = GameMgr.TableObject.Get(tblTutorial.TutorialTID);
        if (null == kTable)
        {
            return false;
        }

        // 영웅 체크
        HeroInfo kHero;
        if (!GameMgr.PcOwn.m_HeroMap.TryGetValue(tblTutorial.TutorialTID, out kHero))
        {
            return false;
        }

        // 튜토리얼 강제 재제시로 인해 영웅이 소환된 상태라면,
        // 튜토리얼 스킵으로 인식하고 튜토리얼 완료처리,
        // 다음 TID 튜토리얼 진행!!
        if (kHero._Lv != 0)
        {
            // A hero whose level is already non-zero counts as summoned, so the tutorial is
            // completed and skipped.
            CompleteTutorial(tblTutorial.TID);
            return false;
        }

        // 건물 레벨 체크
        ushort nHallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);
        // The hall level must be at least the object's OpenLv; for example, OpenLv 3 needs hall
        // level 3 or higher.
        bool bIsOpenHeroStructure = nHallLevel >= kTable.OpenLv;
        if (!bIsOpenHeroStructure)
        {
            return false;
        }

        // PC 업그레이드 정보 체크
        byte bUpgrade = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, kTable.TID);
        // Requires creature upgrade level exactly 1, an existing level-1 stat row, and enough
        // money for OpenPriceValue.
        if (bUpgrade != 1)
        {
            return false;
        }

        TableObjectLvStatData kLvStat = GameMgr.TableObjectLvStat.Get(kTable.TID + 1); // 두번째 레벨데이터가 1레벨임
        if (null == kLvStat)
        {
            return false;
        }

        // 비용 체크
        if (GameMgr.Money.IsHavingEnoughMoney(kTable.OpenPriceValue) != MoneyMgr.FailedReasonFlag.OK)
        {
            return false;
        }

        return true;
    }

    // ============================================================
    // 영웅 출전 튜토리얼
    // ============================================================
    public void ProcessHeroSummon()
    {
        // Per-step setup for the hero summon tutorial: hero structure, its action button, then the
        // list entry.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessHeroSummon()", m_eHeroSummonStep.ToString());

        switch (m_eHeroSummonStep)
        {
            case TutorialMgr.HeroSummonStep.SelectStructure:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();

                    // 영웅 소환대를 찾는다.
                    StructureBase kStructureBase = GameMgr.PcOwn.GetHeroStructure();
                    {
                        float fHeihgt = kStructureBase.m_Table.Height;
                        Vector3 vFocusPos = fHeihgt > 0.0f ? new Vector3(fHeihgt, 0.0f, -fHeihgt) : GlobalValue.s_MoveCameraDelta;
                        GameMgr.ProcGame.MoveCameraToPos(kStructureBase.GetPos() - vFocusPos, 0.0f);
                        // Uses the same camera offset and selection limit as the hero camp step,
                        // applied here to the hero structure.
                        m_nEnableSelectID = kStructureBase.m_Info._ID;

                        float fGuideHeight = m_fGuideHeight;
                        m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.HeroSummonStep.SelectActionBtn:
                {
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuideText.gameObject.SetActive(false);

                    // 영웅 소환대를 찾는다.
                    StructureBase kStructureBase = GameMgr.PcOwn.GetHeroStructure();
                    if (kStructureBase != null)
                    {
                        SetTutorialFocusUI(kStructureBase.m_StructureHUD.m_refStructureSelect_Normal);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.transform.Find("ActionBtn").GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                        }                        
                        Vector3 vButtonOffsetPos = m_FocusUI.transform.Find("ActionBtn").transform.localPosition * m_FocusUI.transform.localScale.x;
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + vButtonOffsetPos + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.HeroSummonStep.DoSummon:
                {
                    ReturnCurFocusUI();

                    // 영웅 출전 버튼을 찾는다.
                    HeroListUI refUI = GameMgr.UI.Get("UIHeroList") as HeroListUI;
                    if (refUI != null)
                    {
                        // Focuses the hero list entry for TutorialTID.
                        SetTutorialFocusUI(refUI.GetHeroUIObject(m_CurTutorialInfo.m_TutorialData.TutorialTID));

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }                        
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;
        }
    }

    // ============================================================
    // 영웅 출전 튜토리얼 스텝 변경
    // ============================================================
    public void SetHeroSummonStep(TutorialMgr.HeroSummonStep eHeroSummonStep)
    {
        // 같은 스텝인지 확인
        if (m_eHeroSummonStep == eHeroSummonStep)
        {
            return;
        }

        // Same guard and flag reset as the other setters.
        this.m_eHeroSummonStep = eHeroSummonStep;
        this.m_bTutorialUpdate    = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetHeroSummonStep()", m_eHeroSummonStep.ToString());

        switch (m_eHeroSummonStep)
        {
            case TutorialMgr.HeroSummonStep.SummonDirect:
                // While the summon plays, the overlay is hidden and the widget returned.
                m_Tutorial.SetActive(false);
                ReturnCurFocusUI();
                break;

            case TutorialMgr.HeroSummonStep.SummonEnd:
                {
                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }

    // ============================================================
    // 영웅 출전 튜토리얼 초기화
    // ============================================================
    public void ResetHeroSummon()
    {
        // 튜토리얼을 실행해서 다이얼로그를 열었는데, 취소버튼을 누르지 않고
        // 다이얼로그가 연석에서 여는 버튼을 다시 눌러 재실행시키면
        // 실행중이던 강제 출격 다이얼로그를 강제로 닫아준다.
        switch (m_eHeroSummonStep)
        {
            case TutorialMgr.HeroSummonStep.DoSummon:
                GameMgr.UI.Close("UIHeroList");
                break;
        }
    }

    // ============================================================
    // 다이얼로그 튜토리얼
    // ============================================================
    public void ProcessShowDialog()
    {
        Debug.LogFormat("case {0} on TutorialMgr.ProcessShowDialog()", m_eShowDialogStep.ToString());

        switch (m_eShowDialogStep)
        {
            case TutorialMgr.ShowDialogStep.ShowDialog:
                {
                    // 액션단계  -> 끝 대화 순서이므로 다이얼로그 대사가 끝난 시점에 호출된다.
                    if (m_eTutorialState == TutorialState.Action)
                    {
                        // Reached when Action begins after the start dialog, so this kind ends as
                        // soon as the start dialog closes, or immediately when it has none.
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }

    // ============================================================
    // 상태가 변했을때 호출 해주는 함수
    // ============================================================
    public void SetShowDialogStep(TutorialMgr.ShowDialogStep eShowDialogStep)
    {
        // 같은 스텝인지 확인
        if (m_eShowDialogStep == eShowDialogStep)
        {
            return;
        }

        // Only stores the step; this kind has no per-step teardown.
        this.m_eShowDialogStep = eShowDialogStep;
        this.m_bTutorialUpdate    = false;
    }

    // ============================================================
    // 건물 정보 튜토리얼
    // ============================================================
    public void ProcessStructureInfo()
    {
        // Per-step setup for the structure info tutorial, including barrack units and global buff
        // slots.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessStructureInfo()", m_eStructureInfoStep.ToString());

        switch (m_eStructureInfoStep)
        {
            case TutorialMgr.StructureInfoStep.SelectStructure:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();

                    // 건물을 찾는다.
                    List<StructureBase> pList = GameMgr.PcOwn.GetStructuresByTID(m_CurTutorialInfo.m_TutorialData.TypeCondition);

                    // TypeCondition serves as the structure TID to look up. With no such structure
                    // the step sets nothing, and Update stays paused until a setter is called.
                    if (pList.Count == 0)
                    {
                        return;
                    }

                    // 캐를 방지하기위해 [0]번째 카메라 이동만 해둔다.
                    {
                        float fHeihgt = pList[0].m_Table.Height;
                        Vector3 vFocusPos = fHeihgt > 0.0f ? new Vector3(fHeihgt, 0.0f, -fHeihgt) : GlobalValue.s_MoveCameraDelta;
                        GameMgr.ProcGame.MoveCameraToPos(pList[0].GetPos() - vFocusPos, 0.0f);
                        // Only the first structure with that TID becomes selectable.
                        m_nEnableSelectID = pList[0].m_Info._ID;

                        float fGuideHeight = m_fGuideHeight;
                        m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.StructureInfoStep.SelectActionBtn:
                {
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuideText.gameObject.SetActive(false);

                    // 건물을 찾는다.
                    List<StructureBase> pList = GameMgr.PcOwn.GetStructuresByTID(m_CurTutorialInfo.m_TutorialData.TypeCondition);

                    if (pList.Count == 0)
                    {
                        return;
                    }

                    {
                        SetTutorialFocusUI(pList[0].m_StructureHUD.m_refStructureSelect_Normal);

                        {
                            // 가이드 박스위치 조절 정보  
                            float fGuideHeight  = m_fGuideHeight;
                            Vector3 vButtonOffsetPos = Vector3.zero;

                            // When the lifted HUD is ProcGame's two-button selection UI, the guide
                            // targets InfoBtn and m_bFocusInfoBtn is set; otherwise it targets
                            // ActionBtn.
                            if (GameMgr.ProcGame.m_StructureSelectUI_TwoBtn == m_FocusUI)
                            {
                                m_bFocusInfoBtn = true;
                                UISprite kUIButton = m_FocusUI.transform.Find("InfoBtn").GetComponent<UISprite>();
                                if (kUIButton)
                                {
                                    fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                                }
                                vButtonOffsetPos = m_FocusUI.transform.Find("InfoBtn").transform.localPosition * m_FocusUI.transform.localScale.x;
                            }
                            else
                            {
                                UISprite kUIButton = m_FocusUI.transform.Find("ActionBtn").GetComponent<UISprite>();
                                if (kUIButton)
                                {
                                    fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                                }
                                vButtonOffsetPos = m_FocusUI.transform.Find("ActionBtn").transform.localPosition * m_FocusUI.transform.localScale.x;
                            }

                            m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + vButtonOffsetPos + new Vector3(0, fGuideHeight, 0);
                        }
                    }
                }
                break;

            case TutorialMgr.StructureInfoStep.BarrackSelectUnit:
                {
                    ReturnCurFocusUI();

                    // 병사를 선택해주세요.
                    CreatureUpgradeUI refUI = GameMgr.UI.Get("UICreatureUpgrade") as CreatureUpgradeUI;
                    if (refUI != null)
                    {
                        // Focuses the creature entry for TutorialTID in the upgrade window.
                        SetTutorialFocusUI(refUI.GetCreatureGameObjectByTID(m_CurTutorialInfo.m_TutorialData.TutorialTID));

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UIWidget kUIButton = m_FocusUI.GetComponent<UIWidget>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.StructureInfoStep.GloballBuffSelectSkill:
                {
                    ReturnCurFocusUI();

                    // 스킬보기.
                    StructureGlobalBuffUI refUI = GameMgr.UI.Get("UIStructureGlobalBuff") as StructureGlobalBuffUI;
                    if (refUI != null)
                    {
                        // Focuses the global buff slot for TutorialTID.
                        SetTutorialFocusUI(refUI.GetGlobalBuffSlotByTID(m_CurTutorialInfo.m_TutorialData.TutorialTID));

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UIWidget kUIButton = m_FocusUI.GetComponent<UIWidget>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.StructureInfoStep.GloballBuffSelectUpgrade:
                {
                    ReturnCurFocusUI();

                    // 스킬업그레이드.
                    StructureGlobalBuffUI refUI = GameMgr.UI.Get("UIStructureGlobalBuff") as StructureGlobalBuffUI;
                    if (refUI != null)
                    {
                        SetTutorialFocusUI(refUI.m_UpgradeButton);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UIWidget kUIButton = m_FocusUI.GetComponent<UIWidget>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;
        }
    }

    // ============================================================
    // 상태가 변했을때 호출 해주는 함수
    // ============================================================
    public void SetStructureInfoStep(TutorialMgr.StructureInfoStep eStructureInfoStep)
    {
        // 같은 스텝인지 확인
        if (this.m_eStructureInfoStep == eStructureInfoStep)
        {
            return;
        }

        // Same guard and flag reset as the other setters.
        this.m_eStructureInfoStep = eStructureInfoStep;
        this.m_bTutorialUpdate    = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetStructureInfoStep()", m_eStructureInfoStep.ToString());

        switch (m_eStructureInfoStep)
        {
            case TutorialMgr.StructureInfoStep.StructureInfoEnd:
                // 그림자 제거 함수
                m_Tutorial.SetActive(false);
                ReturnCurFocusUI();

                // 튜토리얼 끝나는 대화가 있는지 확인
                if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                {
                    m_eTutorialState = TutorialState.EndDialog;
                }
                else
                {
                    CheckTutorialEnd();
                }
                break;
        }
    }

    // ============================================================
    // 유닛 훈련 튜토리얼
    // ============================================================
    bool IsStartableUnitTraining(TableTutorialData tblTutorial)
    {
        // 훈련가능한 막사 찾기
        List<StructureBase> kStructureList = GameMgr.PcOwn.GetStructuresByKind(5, true);
        // TutorialValue is an index into the list of kind-5 structures (passing true). The list
        // must be longer than that index; for example, value 1 needs two structures.
        if (kStructureList.Count <= tblTutorial.TutorialValue)
        {
            return false;
        }

        // 막사 훈련정보
        StructureBase kStructure = kStructureList[(int)tblTutorial.TutorialValue];
        // The chosen structure's storage must exist for the training check.
        StorageInfo kStorage = GameMgr.PcOwn.GetStructureStorage(kStructure.m_Info._ID);
        if (kStorage == null)
        {
            return false;
        }

        // 크립쳐 테이블
        TableObjectData kTable = GameMgr.TableObject.Get(tblTutorial.TutorialTID);
        if (null == kTable)
        {
            return false;
        }

        // PC 업그레이드 정보 체크
        byte bUpgrade = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Creature, kTable.TID);
        // A creature upgrade level other than 1 completes the tutorial so it stops being offered.
        if (bUpgrade != 1)
        {
            // 완료처리를 해야 튜토리얼이 안걸릴테니
            CompleteTutorial(tblTutorial.TID);
            return false;
        }

        // 레벨 체크
        TableObjectLvStatData kLvStat = GameMgr.TableObjectLvStat.Get(kTable.TID + 1); // 두번째 레벨데이터가 1레벨임 1부터 훈련 시키는거니까..!
        if (null == kLvStat)
        {
            return false;
        }
        // The hall level must reach the level-1 stat row's LimitLevel.
        if (GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall) < kLvStat.LimitLevel)
        {
            return false;
        }

        // 생성할수 있는 크리쳐 유닛수, 이걸 넘어가면 튜토리얼 제시하지 마
        uint uCreateCount = kStructure.m_TableLvStat.Capacity / kTable.Cost;
        if (kStorage.m_Storage._Tid == tblTutorial.TutorialTID)
        {
            uCreateCount = (uCreateCount > kStorage.m_Storage._Cnt) ? uCreateCount - kStorage.m_Storage._Cnt : 0;
        }

        // 유닛 생성 갯수가 더이상 생성하지 못하는 유닛이면 튜토리얼 제시하지 마
        if (uCreateCount == 0.0f)
        {
            // 밸런싱측 피드백은, 유닛 생성도중 레벨이 낮아지는 감소로직이 들어가므로 이부분이 잦을 것이다라고 판단
            // 유닛 튜토리얼 완료처리를 해주라는 의견
            CompleteTutorial(tblTutorial.TID);
            // No room, as with 6 of 6 stored, completes and skips the tutorial.
            return false;
        }

        // 한개 훈련에 필요한 비용 자원
        ulong[] arrReqMoney = new ulong[3];
        // Per-resource cost times the stored count, for three resource slots.
        for (int i = 0; i < 3; ++i)
        {
            arrReqMoney[i] = kLvStat.ReqMoney[i] * kStorage.m_Storage._Cnt;
        }

        // 최대로 가능한 비용 자원과 비교하여 돈이 충분한지 확인
        ulong[] arrCanGetMoney = new ulong[3];
        ulong[] arrCompareMoney = new ulong[3];
        // arrCompareMoney starts as the cost of the remaining room and is reduced by arrReqMoney,
        // floored at 0. For example, cost 5, room 2 and 1 stored give 10 - 5 = 5, which
        // IsHavingEnoughMoney must accept.
        for (int i = 0; i < 3; ++i)
        {
            arrCompareMoney[i] = kLvStat.ReqMoney[i] * uCreateCount; // 훈련가능한 비용 자원
            arrCanGetMoney[i] = kStorage.m_Storage._Tid != tblTutorial.TutorialTID && arrReqMoney[i] > arrCompareMoney[i] ? arrReqMoney[i] - arrCompareMoney[i] : 0;
            arrCompareMoney[i] = arrCompareMoney[i] > arrReqMoney[i] ? arrCompareMoney[i] - arrReqMoney[i] : 0;
        }
        // 훈련가능한 비용 정보
        if (GameMgr.Money.IsHavingEnoughMoney(arrCompareMoney) != MoneyMgr.FailedReasonFlag.OK)
        {
            return false;
        }

        return true;
    }

    // ============================================================
    // 유닛 훈련 튜토리얼
    // ============================================================
    public void ProcessUnitTraining()
    {
        // Per-step setup for the unit training tutorial, including the forced event and cash-boost
        // steps.
        Debug.LogFormat("case {0} on TutorialMgr.ProcessUnitTraining()", m_eUnitTrainingStep.ToString());

        switch (m_eUnitTrainingStep)
        {
            case TutorialMgr.UnitTrainingStep.SelectStructure:
                {
                    // 유닛 훈련 막사로 이동
                    List<StructureBase> kStructureList = GameMgr.PcOwn.GetStructuresByKind(5, true);
                    // Uses the same TutorialValue index into the kind-5 list as
                    // IsStartableUnitTraining, cast to StructureCamp.
                    StructureCamp kStructure = kStructureList[(int)m_CurTutorialInfo.m_TutorialData.TutorialValue] as StructureCamp;
                    float fHeihgt = kStructure.m_Table.Height;
                    Vector3 vFocusPos = fHeihgt > 0.0f ? new Vector3(fHeihgt, 0.0f, -fHeihgt) : GlobalValue.s_MoveCameraDelta;
                    GameMgr.ProcGame.MoveCameraToPos(kStructure.GetPos() - vFocusPos, 0.0f);

                    // 막사가 훈련중이면 튜토리얼진행을 하지 않는다.
                    m_bUseCashTrain = false;                    
                    // For a non-zero TutorialValue, a structure that is already working jumps to
                    // EventTraining and a full one to TrainingEnd. Both are later steps, so the
                    // forward-only setter accepts them.
                    if (m_CurTutorialInfo.m_TutorialData.TutorialValue != 0)
                    {
                        // 기존결정사항이 변경됬습니다.
                        // 원래 튜토리얼을 끄면 서버쪽에 도달하지 않아 호출되는 튜토리얼인데
                        // 훈련 유닛을 주문한 후 튜토리얼을 껐다 켜게 되면 cash를 사용하는 튜토리얼을 클라이언트에서 스스로 제시한다.
                        // 튜토리얼을 껏다켜도 유닛 훈련이 끝나버릴경우에는 클라이언트에서 일반적인 튜토리얼이 제시되도록 한다.
                        m_bUseCashTrain = true; 

                        if (kStructure.IsWorking())
                        {
                            // 강제 제시
                            SetUnitTrainingStep(TutorialMgr.UnitTrainingStep.EventTraining);
                            return;
                        }
                        else if (kStructure.IsFullCreateCreature())
                        {
                            // 완료
                            SetUnitTrainingStep(TutorialMgr.UnitTrainingStep.TrainingEnd);
                            return;
                        }
                    }


                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();

                    // Only this structure is selectable until the next step.
                    m_nEnableSelectID = kStructure.m_Info._ID;

                    float fGuideHeight  = m_fGuideHeight;
                    m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                }
                break;

            case TutorialMgr.UnitTrainingStep.SelectActionBtn:
                {
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuideText.gameObject.SetActive(false);

                    // 막사 선택
                    List<StructureBase> kStructureList = GameMgr.PcOwn.GetStructuresByKind(5, true);
                    // Returns without focusing anything if the structure list no longer reaches
                    // the index.
                    if (kStructureList.Count <= (int)m_CurTutorialInfo.m_TutorialData.TutorialValue)
                    {
                        return;
                    }

                    SetTutorialFocusUI(kStructureList[(int)m_CurTutorialInfo.m_TutorialData.TutorialValue].m_StructureHUD.m_refStructureSelect_Normal);

                    // 가이드 박스위치 조절
                    float fGuideHeight  = m_fGuideHeight;
                    UISprite kUIButton = m_FocusUI.transform.Find("ActionBtn").GetComponent<UISprite>();
                    if (kUIButton)
                    {
                        fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                    }                    
                    Vector3 vButtonOffsetPos = m_FocusUI.transform.Find("ActionBtn").transform.localPosition * m_FocusUI.transform.localScale.x;
                    m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + vButtonOffsetPos + new Vector3(0, fGuideHeight, 0);
                }
                break;

            case TutorialMgr.UnitTrainingStep.DoTraining:
                {
                    ReturnCurFocusUI();

                    // 유닛 목록 다이얼로그 박스 가져온다.
                    CreatureListUI refUI = GameMgr.UI.Get("UICreatureList") as CreatureListUI;
                    if (refUI != null)
                    {
                        // Focuses the creature list entry for TutorialTID.
                        SetTutorialFocusUI(refUI.GetCreatureUIObject(m_CurTutorialInfo.m_TutorialData.TutorialTID));

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.UnitTrainingStep.EventTraining:
                {

                    // Hides the overlay, then a frame later the event dialog opens; its callback
                    // moves the chain to SelectCashTrain.
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();
                    StartCoroutine(EventUnitTraining());
                }
                break;

            case TutorialMgr.UnitTrainingStep.SelectCashTrain:
                {
                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(true);
                    m_TutorialGuide.SetActive(true);
                    ReturnCurFocusUI();

                    MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
                    if (refUI != null)
                    {
                        // Focuses the main UI's train boost button.
                        SetTutorialFocusUI(refUI.m_TrainBoostBtn);

                        // 가이드 박스위치 조절
                        float fGuideHeight  = m_fGuideHeight;
                        UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                        if (kUIButton)
                        {
                            fGuideHeight += kUIButton.localSize.y * 0.5f;
                        }
                        m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                    }
                }
                break;

            case TutorialMgr.UnitTrainingStep.SelectMsgBoxCash:
                {
                    ReturnCurFocusUI();

                    // Takes the current message box, raises its panel depth to 999 so it draws
                    // above other panels, and lifts its first button.
                    GameObject msgBox = GameMgr.Message.GetMessgeBox();

                    UIPanel panel = msgBox.GetComponent<UIPanel>(); 
                    panel.depth  = 999;

                    SetTutorialFocusUI(msgBox.transform.Find("Frame/Buttons/Btn1").gameObject);

                    // 가이드 박스위치 조절
                    float fGuideHeight  = m_fGuideHeight;
                    UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                    if (kUIButton)
                    {
                        fGuideHeight += kUIButton.localSize.y * 0.5f;
                    }
                    m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                }
                break;
        }
    }

    // ============================================================
    // 상태가 변했을때 호출 해주는 함수
    // ============================================================
    public void SetUnitTrainingStep(TutorialMgr.UnitTrainingStep eUnitTrainingStep)
    {
        // 갈비 방지 1.
        if(m_eUnitTrainingStep >= eUnitTrainingStep)
        {
            return;
        }

        // Forward-only like SetBuildStructureStep; for example, from EventTraining a late
        // SelectActionBtn is ignored.
        this.m_eUnitTrainingStep = eUnitTrainingStep;
        this.m_bTutorialUpdate   = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetUnitTrainingStep()", m_eUnitTrainingStep.ToString());

        switch (m_eUnitTrainingStep)
        {
            case TutorialMgr.UnitTrainingStep.TrainingEnd:
                {
                    // 그림자 제거 함수
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }

    // ============================================================
    // Coroutine, 이벤트 다이얼로그 출력
    // ============================================================
    public System.Collections.IEnumerator EventUnitTraining()
    {
        // One frame later, enters the event dialog state.
        yield return null;

        // 이벤트 다이얼로그 출력해라
        ChangeTutorialState(TutorialState.EventDialog);
    }

    // ============================================================
    // 캐쉬로 건물건설 튜토리얼 2016.12.21
    // ============================================================
    public void ProcessUseCashBuildStructure()
    {
        Debug.LogFormat("case {0} on TutorialMgr.ProcessUseCashBuildStructure()", m_eUseCashBuildStructureStep.ToString());

        switch (m_eUseCashBuildStructureStep)
        {
            case TutorialMgr.UseCashBuildStructureStep.SelectStructure:
                {
                    // 건물찾기
                    List<StructureBase> kStructureList = GameMgr.PcOwn.GetStructuresByTID(m_CurTutorialInfo.m_TutorialData.TutorialTID);                    
                    // The camera offset uses the structure's height minus 5, so heights up to 5
                    // fall back to the default delta. For example, height 9 gives an offset of (4,
                    // 0, -4).
                    float fHeihgt = kStructureList[0].m_Table.Height - 5.0f;
                    Vector3 vFocusPos = fHeihgt > 0.0f ? new Vector3(fHeihgt, 0.0f, -fHeihgt) : GlobalValue.s_MoveCameraDelta;
                    GameMgr.ProcGame.MoveCameraToPos(kStructureList[0].GetPos() - vFocusPos, 0.0f);

                    // 건물이 튜토리얼 시작이 가능한 조건에 들어오지 않으면
                    if (!kStructureList[0].IsBuilding())
                    {
                        // A structure that is not under construction ends this tutorial through
                        // GameMgr.Tutorial's setter.
                        GameMgr.Tutorial.SetUseCashBuildStructureStep(TutorialMgr.UseCashBuildStructureStep.UseCashEnd);
                        return;
                    }

                    m_Tutorial.SetActive(true);
                    m_TutorialBG.gameObject.SetActive(false);
                    m_TutorialGuide.SetActive(true);
                    RefreshGuideMessage();

                    m_nEnableSelectID = kStructureList[0].m_Info._ID;

                    float fGuideHeight  = m_fGuideHeight;
                    m_TutorialGuide.transform.localPosition = new Vector3(0, fGuideHeight, 0);
                }
                break;

            case TutorialMgr.UseCashBuildStructureStep.SelectBoostBtn:
                {
                    m_TutorialBG.SetActive(true);
                    m_TutorialGuideText.gameObject.SetActive(false);

                    SetTutorialFocusUI(GameMgr.ProcGame.m_StructureSelectUI_Boost);

                    // 가이드 박스위치 조절
                    float fGuideHeight  = m_fGuideHeight;
                    // Guide height comes from the BoostIcon sprite under TwoBtn/BoostBtn/Count,
                    // and its offset from TwoBtn/BoostBtn, both scaled by the HUD's x scale.
                    UISprite kUIButton = m_FocusUI.transform.Find("TwoBtn/BoostBtn/Count/BoostIcon").GetComponent<UISprite>();
                    if (kUIButton)
                    {
                        fGuideHeight += kUIButton.localSize.y * m_FocusUI.transform.localScale.x * 0.5f;
                    }
                    Vector3 vButtonOffsetPos = m_FocusUI.transform.Find("TwoBtn/BoostBtn").transform.localPosition * m_FocusUI.transform.localScale.x;
                    m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + vButtonOffsetPos + new Vector3(0, fGuideHeight, 0);
                }
                break;

            case TutorialMgr.UseCashBuildStructureStep.SelectMsgBoxCash:
                {
                    ReturnCurFocusUI();

                    GameObject msgBox = GameMgr.Message.GetMessgeBox();
                    UIPanel panel = msgBox.GetComponent<UIPanel>();
                    panel.depth = 999;

                    SetTutorialFocusUI(msgBox.transform.Find("Frame/Buttons/Btn1").gameObject);

                    // 가이드 박스위치 조절
                    float fGuideHeight = m_fGuideHeight;
                    UISprite kUIButton = m_FocusUI.GetComponent<UISprite>();
                    if (kUIButton)
                    {
                        fGuideHeight += kUIButton.localSize.y * 0.5f;
                    }
                    m_TutorialGuide.transform.localPosition = m_FocusUI.transform.localPosition + new Vector3(0, fGuideHeight, 0);
                }
                break;
        }
    }

    // ============================================================
    // 상태가 변했을때 호출 해주는 함수
    // ============================================================
    public void SetUseCashBuildStructureStep(TutorialMgr.UseCashBuildStructureStep eUseCashBuildStructureStep)
    {
        // 같은 스텝인지 확인
        if (m_eUseCashBuildStructureStep == eUseCashBuildStructureStep)
        {
            return;
        }

        // Same guard and flag reset as the other setters.
        this.m_eUseCashBuildStructureStep = eUseCashBuildStructureStep;
        this.m_bTutorialUpdate            = false;

        Debug.LogFormat("case {0} on TutorialMgr.SetUseCashBuildStructureStep()", m_eUseCashBuildStructureStep.ToString());

        switch (m_eUseCashBuildStructureStep)
        {
            // While waiting for the build, the overlay is hidden but the tutorial does not end
            // yet.
            case TutorialMgr.UseCashBuildStructureStep.WaitBuildEnd:
                {
                    // 그림자 제거 함수
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();                    
                }
                break;

            case TutorialMgr.UseCashBuildStructureStep.UseCashEnd:
                {
                    // 그림자 제거 함수
                    m_Tutorial.SetActive(false);
                    ReturnCurFocusUI();

                    // 튜토리얼 끝나는 대화가 있는지 확인
                    if (0 != m_CurTutorialInfo.m_TutorialData.EndDialog)
                    {
                        m_eTutorialState = TutorialState.EndDialog;
                    }
                    else
                    {
                        CheckTutorialEnd();
                    }
                }
                break;
        }
    }


    //
    public void Awake()
    {
        // 초기 데이터를 할당 해놓자
        for (int i = 0; i < (int)TutorialType.Max; ++i)
        {
            // Allocates one list per TutorialType so RestartTutorial and AddTutorialList can index
            // them directly; the disconnect callback resets any running tutorial.
            m_NonCompleteTutorial[i] = new List<uint>();
        }
        RegisterCallback();
    }

    // ============================================================
    // 현재 진행중인 튜토리얼 상태 얻어오기
    // ============================================================    
    public TutorialKind GetTutorialKind()
    {
        // Returns None when there is no current info or no table row, otherwise the row's Kind
        // cast to TutorialKind.
        if (null == m_CurTutorialInfo || null == m_CurTutorialInfo.m_TutorialData)
        {
            return TutorialMgr.TutorialKind.None;
        }

        return (TutorialKind)m_CurTutorialInfo.m_TutorialData.Kind;
    }

    /// 현재 진행중인 튜토리얼 상태 확인
    public bool IsPlayTutorial()
    {
        // A tutorial counts as running exactly when the current info and its table row are both
        // set.
        return (null != m_CurTutorialInfo && null != m_CurTutorialInfo.m_TutorialData) ? true : false;
    }

    /// 특정 튜토리얼 진행중인지 확인
    public bool IsPlayTutorial(TutorialKind eKind)
    {
        if (false == IsPlayTutorial())
        {
            return false;
        }

        // Compares the requested kind's byte with the row's Kind.
        if ((byte)eKind != m_CurTutorialInfo.m_TutorialData.Kind)
        {
            return false;
        }

        return true;
    }

    // ============================================================
    // Unity 순환 함수
    // ============================================================    
    void Update()
    {
        // 초기 진행중인 튜토리얼이 없으면 현재 튜토리얼 완료 상태인지 확인
        if (false == IsPlayTutorial() && true == m_bReceiveTutorialList)
        {
            // With the list received and nothing running, the front queued check is tried and the
            // frame ends there; with an empty queue, the attendance request is considered instead.
            if(m_ReserveCheck.Count > 0)
            {
                CheckTutorialStart(m_ReserveCheck[0].m_eType, m_ReserveCheck[0].m_ConditionValue);
                return;
            }
            CheckPcAttendance();
        }

        if (null == m_CurTutorialInfo)
        {
            return;
        }

        // 튜토리얼 진행을 멈춰야할지 확인
        if (true == m_bTutorialUpdate)
        {
            // While paused, the state's work was already issued this step.
            return;
        }

        switch (this.m_eTutorialState)
        {
            case TutorialState.StartDialog:
                {
                    // Opens the start dialog once; Callback_StartDialog moves the tutorial to
                    // Action.
                    GameMgr.UI.Open("UIDialog", m_CurTutorialInfo.m_TutorialData.StartDialog,
                                                new DialogUI.CB_DialogEnd(Callback_StartDialog),
                                                string.Empty,
                                                true);
                    m_bTutorialUpdate = true;
                }
                break;

            case TutorialState.Action:
                {
                    // Set before dispatch so each Process method runs once per step. DefenceDirect
                    // clears it again so that it is polled every frame.
                    m_bTutorialUpdate = true;
                    switch ((TutorialMgr.TutorialKind)m_CurTutorialInfo.m_TutorialData.Kind)
                    {
                        case TutorialMgr.TutorialKind.BuildStructure:
                            ProcessBuildStructure();
                            break;

                        case TutorialMgr.TutorialKind.UnitTraining:
                            ProcessUnitTraining();
                            break;

                        case TutorialMgr.TutorialKind.DefenceDirect:
                            m_bTutorialUpdate = false;
                            ProcessDefenceDirect();
                            break;

                        case TutorialMgr.TutorialKind.BattleOccupation:
                            ProcessBattleOccupation();
                            break;

                        case TutorialMgr.TutorialKind.HeroSummon:
                            ProcessHeroSummon();
                            break;

                        case TutorialMgr.TutorialKind.AttackHeroSet:
                            ProcessAttackHeroSet();
                            break;

                        case TutorialMgr.TutorialKind.StructureInfo:
                            ProcessStructureInfo();
                            break;

                        case TutorialMgr.TutorialKind.UseCashBuildStructure:
                            ProcessUseCashBuildStructure();
                            break;

                        case TutorialMgr.TutorialKind.ShowDialog:
                            ProcessShowDialog();
                            break;

                        case TutorialMgr.TutorialKind.BattleVersus:
                            ProcessBattleVersus();
                            break;

                        case TutorialMgr.TutorialKind.EventBattleDefence:
                            ProcessBattleDefence();
                            break;

                        case TutorialMgr.TutorialKind.EventBattleMode:
                            ProcessEventBattleMode();
                            break;

                        default:
                            // Kinds without a Process method go straight to the end dialog state.
                            ChangeTutorialState(TutorialState.EndDialog);
                            break;
                    }
                }
                break;

            case TutorialState.EventDialog:
                {
                    // Opens the event dialog at m_EventIndex, then advances the index.
                    // ChangeTutorialState has already ended the tutorial when the index was past
                    // the list.
                    GameMgr.UI.Open(  "UIDialog"
                                    , m_CurTutorialInfo.m_TutorialData.EventDialog[(int)m_EventIndex]
                                    , new DialogUI.CB_DialogEnd(Callback_EventDialog)
                                    , string.Empty
                                    , true
                                    );

                    // 튜토리얼의 진행 상태를 지연시키고 다이얼로그에 이벤트 콜백 넘겨주기
                    m_bTutorialUpdate = true;
                    ++m_EventIndex;
                }
                break;

            case TutorialState.EndDialog:
                {
                    // Opens the end dialog once; Callback_EndDialog calls CheckTutorialEnd.
                    GameMgr.UI.Open( "UIDialog"
                                   , m_CurTutorialInfo.m_TutorialData.EndDialog
                                   , new DialogUI.CB_DialogEnd(Callback_EndDialog)
                                   , string.Empty
                                   , true
                                   );
                    m_bTutorialUpdate = true;

                    // CheckTutorialEnd() is called by the dialog callback.
                }
                break;
        }
    }

    // ============================================================
    // 리스트에 튜토리얼 추가
    // ============================================================
    public void AddTutorialList(uint uTID)
    {
        // Duplicates are logged and ignored; unknown TIDs are ignored without a log.
        if (true == m_TutorialMap.ContainsKey(uTID))
        {
            LogMgr.Message("TutorialMgr::AddTutorialList", "Add Fail ContainsKey!");
            return;
        }

        // Once the row is found, the TID is recorded as completed and removed from its type's
        // pending list.
        TableTutorialData tblTutorial = GameMgr.TableTutorial.Get(uTID);
        if (null == tblTutorial)
        {
            return;
        }

        // 완료한 튜토리얼 정보
        m_TutorialMap.Add(uTID, tblTutorial);

        // 현재 튜토리얼 정보에 등록된 튜토리얼이면 제외시키기
        m_NonCompleteTutorial[tblTutorial.Type].Remove(uTID);
    }

    // ============================================================
    // 튜토리얼의 단계를 변경해주는 함수
    // ============================================================
    void ChangeTutorialState(TutorialState eTutorialState)
    {
        // Calls with the current state do nothing, so a second event dialog can only be entered
        // after Callback_EventDialog has switched to Action.
        if (m_eTutorialState == eTutorialState)
        {
            return;
        }

        m_eTutorialState = eTutorialState;
        switch (m_eTutorialState)
        {
            case TutorialState.StartDialog:
            break;

            case TutorialState.Action:
            {
                m_bTutorialUpdate = false;
            }
            break;

            case TutorialState.EventDialog:
            {
                m_bTutorialUpdate = false;

                // With an empty event list, or an index past its end, the tutorial finishes
                // instead of opening a dialog. For example, with two event dialogs a third request
                // ends it.
                if (0 == m_CurTutorialInfo.m_TutorialData.EventDialog.Count || m_EventIndex >= m_CurTutorialInfo.m_TutorialData.EventDialog.Count)
                {
                    // 간혹 EventDialog 데이터가 없어 게임이 멈추는 것에 대한 대응
                    Debug.LogWarningFormat("m_CurTutorialInfo.m_TutorialData.EventDialog.Count == 0 TableTutorial.TID({0})", m_CurTutorialInfo.m_TutorialData.TID);
                    CheckTutorialEnd();
                }
            }
            break;

            case TutorialState.EndDialog:
            {
                m_bTutorialUpdate = false;
            }
            break;
        }
    }

    public void ReserveTutorialCheck(TutorialType eType, uint conditionValue = 0)
    {
        // Appends to the queue; Update consumes it once the list has been received and no tutorial
        // runs.
        CheckInfo info;
        info.m_eType          = eType;        
        info.m_ConditionValue = conditionValue;       
        m_ReserveCheck.Add(info);
    }

    // ============================================================
    // 튜토리얼의 시작점이 되는 함수
    // ============================================================
    bool CheckTutorialStart(TutorialType eType, uint uConditionValue = 0)
    {
        // Needs the received tutorial list and a valid type before searching.
        if (false == m_bReceiveTutorialList)
        {
            return false;
        }
        
        // 유효 확인
        if ((byte)eType >= (byte)TutorialType.Max)
        {
            return false;
        }

        // 완료할 튜토리얼 목록이 없거나, 
        if (0 == m_NonCompleteTutorial[(int)eType].Count)
        {
            // 예약된 확인 요청 제거
            if(m_ReserveCheck.Count > 0)
            {
                // An empty pending list for the type consumes the front queued check.
                m_ReserveCheck.RemoveAt(0);
            }
            return false;
        }

        // 재사용이 가능한지 확인
        bool bResult = false;
        // bIsAllTutorial stays true unless a candidate waits for the main UI; in that case the
        // queued check is kept and retried on a later frame.
        bool bIsAllTutorial = true;

        // 진행중인 튜토리얼 종류에 따라 미리
        m_bTutorialUpdate = false;
        m_bFocusInfoBtn   = false;
        // Clears per-tutorial flags and the event index before any candidate starts.
        m_EventIndex      = 0;

        // 한번도 완료하지 못한 튜토리얼 찾기
        for (int i = 0; i < m_NonCompleteTutorial[(int)eType].Count; ++i)
        {
            TableTutorialData tblTutorial = GameMgr.TableTutorial.Get(m_NonCompleteTutorial[(int)eType][i]);

            // uConditionValue 값으로 일치하는 튜토리얼을 찾기 위해 사용하자
            // uConditionValue 가 0 이면 쿼리메시지, 1레벨건물완료 조건으로 발생
            // uConditionValue 가 0 이면 아무 의미가 없는 값이다.
            bool bValue = uConditionValue == 0 || tblTutorial.TypeCondition == uConditionValue;
            if (!bValue)
            {
                continue;
            }

            // Step에 맞게 지난 튜토리얼 완료처리하고, 7스텝 튜토리얼을 묻히게 하지않음 skip
            if (false == IsStartableTutorial(tblTutorial, eType))
            {
                continue;
            }

            // 건물 튜토리얼을 시작하는 도중에 최초 튜토리얼로 이전하지 못하도록 block(튜토리얼 스킵으로 인식)
            // 건물을 짓는 시점에 튜토리얼 스킵시로 인식가능한 문제 block
            if (IsTutorialStartException(tblTutorial))
            {
                continue;
            }

            // ui 가 메인에 있지 않으면 시작하지 말자.
            if (tblTutorial.StartUI == 1 && false == GameMgr.UI.IsMainUI())
            {
                // Stops the whole search, not just this candidate, and keeps the queued check.
                bIsAllTutorial = false;
                break;
            }

            // 튜토리얼 UI 생성
            m_Tutorial = GameMgr.Resource.LoadPrefab("Prefab/UI/", "UITutorial", ResourceMgr.Type.Max);
            m_Tutorial.transform.parent = GameMgr.ProcGame.m_MainUIRoot.transform;
            m_Tutorial.transform.localScale = Vector3.one;
            m_TutorialBG = m_Tutorial.transform.Find("BG").gameObject;
            m_TutorialGuide = m_Tutorial.transform.Find("Guide").gameObject;
            m_fGuideHeight = m_TutorialGuide.transform.Find("Icon").GetComponent<UISprite>().localSize.y * 0.5f;
            m_TutorialGuideText = m_Tutorial.transform.Find("GuideLabel").GetComponent<UILabel>();

            // 현재 활성화 되어있는 언어로 업데이트
            GameMgr.UI.UpdateLocalization(Localization.language, m_Tutorial, true);

            GameObject anchor = GameMgr.ProcGame.m_MainUIRoot.transform.Find("Manager").gameObject;
            UIWidget widget =  m_TutorialBG.GetComponent<UIWidget>();
            if(widget != null && anchor != null)
            {
                // Anchors BG to the root's Manager object with zero offsets.
                widget.SetAnchor(anchor, 0, 0, 0, 0);
            }

            // 튜토리얼 시작
            StartTutorial(tblTutorial);

            // 건물 완료처럼 주시하는 클라이언트 측 로직이 있으면 발동 조건 중지
            if(eType == TutorialType.CreateCharacter)
            {
                // For character creation tutorials, upgrade hints and the buildable badge are
                // hidden and the camera FOV direction starts.
                GameMgr.PcOwn.HideStructureUpgradeable();

                // 건설가능 표기가 나오므로 중단
                GameMgr.ProcGame.m_MainUI.BuildableCount.SetActive(false);

                // 튜토리얼 연출 강조 2016.12.12
                GameMgr.ProcGame.StartCameraFOVDirecting(false, GlobalValue.s_TutorialCameraFOV, 1.0f);
            }

            // 튜토리얼 작동
            bResult = true;
            break;
        }
        // Consumes the front queued check after a start or after a search in which every candidate
        // failed its start checks.
        if(bIsAllTutorial && m_ReserveCheck.Count > 0)
        {
            m_ReserveCheck.RemoveAt(0);
        }
        return bResult;
    }

    // ============================================================
    // 건물 완료 튜토리얼(내부적으로 다수 튜토리얼이 설정되어있는 상태)
    // 진행중에 튜토리얼 스킵을 반복하다 보면, 중간에 납치 튜토리얼이 이전으로 돌아가 버릴수가 있는 경우가 발생함을 확인,
    // 이 문제 수정을 위해 이전 튜토리얼로 회귀하지 못하도록 초기화 진입단계에서 Block 해둠.
    // ============================================================    
    bool IsTutorialStartException(TableTutorialData kTutorialData)
    {
        // Scans the completed tutorials. Any with the same Type and Race but a higher Step
        // completes this candidate and skips it; for example, with Step 4 done, a pending Step 2
        // of the same type is completed and never started.
        var dicEnumerator = m_TutorialMap.GetEnumerator();
        for (int i = 0; i < m_TutorialMap.Count; ++i)
        {
            dicEnumerator.MoveNext();
            TableTutorialData tblTutorialData = dicEnumerator.Current.Value;

            if (tblTutorialData.Type == kTutorialData.Type &&
                tblTutorialData.Race == kTutorialData.Race &&
                kTutorialData.Step   <  tblTutorialData.Step)
            {
                LogMgr.Warning("TutorialMgr::IsTutorialStartException", "Add Tutorial Exception TID = " + kTutorialData.TID);
                CompleteTutorial(kTutorialData.TID);
                return true;
            }
        }

        return false;
    }

    // ============================================================
    // 진행중인 튜토리얼이 완료 했는지 확인
    // ============================================================
    public void CheckTutorialEnd()
    {
        // Resets the per-tutorial flags and advances m_Step, so a finished Step 1 makes Step 2 the
        // next candidate.
        m_bTutorialUpdate = false;
        m_bFocusInfoBtn   = false;
        m_eTutorialState  = TutorialState.Init;
        ++m_Step;
        m_EventIndex      = 0;

        // 직접 종료시키는 튜토리얼이 있으므로 로직으로 튜토리얼을 끝냈을때 만 서버에 알려준다.
        if (!m_CurTutorialInfo.m_bSendComplete)
        {
            // Reports completion only if nothing has reported it yet, since some steps complete
            // early.
            CompleteTutorial(m_CurTutorialInfo.m_TutorialData.TID);
        }

        // The type is read before the info is cleared, because it selects the pending list to
        // search.
        byte eKind = m_CurTutorialInfo.m_TutorialData.Type;

        // 같은 종류의 다음 단계 튜토리얼이 있는지, 게임 하는 조건에 맞는 종류인지 확인
        m_CurTutorialInfo = null;
        // The overlay is hidden rather than destroyed so StartTutorial can reuse its BG and guide.
        m_Tutorial.SetActive(false);

        bool bResult = false;
        for (int i = 0; i < m_NonCompleteTutorial[eKind].Count; ++i)
        {
              
            TableTutorialData tblTutorialData = GameMgr.TableTutorial.Get(m_NonCompleteTutorial[eKind][i]);

            // A candidate must pass the full start check and have a Step equal to the advanced
            // m_Step.
            if (false == IsStartableTutorial(tblTutorialData, (TutorialType)eKind))
            {
                continue;
            }

            // 다음 단계 튜토리얼 진행
            if (m_Step != tblTutorialData.Step)
            {
                continue;
            }

            StartTutorial(tblTutorialData);
            bResult = true;
        }

        // 반복 가능한 튜토리얼 상태로 변환
        if(false == bResult)
        {
            // With no follow-up, ResetTutorial destroys the overlay and clears state, and Update
            // goes back to queued checks.
            ResetTutorial();
        }
    }

    // ============================================================
    // 현재 스텝 설정하기
    // ============================================================
    void SetCurStep()
    {
        // Puts the step field for the new tutorial's kind at its first step; the step fields of
        // other kinds keep their old values.
        switch ((TutorialMgr.TutorialKind)m_CurTutorialInfo.m_TutorialData.Kind)
        {
            // 건설 시작
            case TutorialMgr.TutorialKind.BuildStructure:
                m_eBuildStructureStep = BuildStructureStep.SelectBuildBtn;
                break;

            // 유닛 훈련
            case TutorialMgr.TutorialKind.UnitTraining:
                m_eUnitTrainingStep = UnitTrainingStep.SelectStructure;
                break;
           
            // 방어 연출
            case TutorialMgr.TutorialKind.DefenceDirect:
                m_eDefenceDirectStep = DefenceDirectStep.DefenceDirectReady;
                break;

            // 전투 연출
            case TutorialMgr.TutorialKind.BattleOccupation:
                m_eBattleOccupationStep = BattleOccupationStep.SelectBattleBtn;
                break;

            // 영웅 출전
            case TutorialMgr.TutorialKind.HeroSummon:
                m_eHeroSummonStep = HeroSummonStep.SelectStructure;
                break;

            // 출격 영웅지정
            case TutorialMgr.TutorialKind.AttackHeroSet:
                m_eAttackHeroSetStep = AttackHeroSetStep.SelectStructure;
                break;

            case TutorialMgr.TutorialKind.BattleVersus:
                m_eBattleVersusStep = BattleVersusStep.SelectBattleBtn;
                break;

            // 건물 정보 튜토리얼
            case TutorialMgr.TutorialKind.StructureInfo:
                m_eStructureInfoStep = StructureInfoStep.SelectStructure;
                break;

            // 캐쉬로 건물 건설 2016.12.21
            case TutorialMgr.TutorialKind.UseCashBuildStructure:
                m_eUseCashBuildStructureStep = UseCashBuildStructureStep.SelectStructure;
                break;

            // 대사 출력
            case TutorialMgr.TutorialKind.ShowDialog:
                m_eShowDialogStep = ShowDialogStep.ShowDialog;
                break;

            case TutorialMgr.TutorialKind.EventBattleDefence:
                m_eBattleDefenceStep = BattleDefenceStep.WaitAlarmCreature;
                break;

            case TutorialMgr.TutorialKind.EventBattleMode:
                m_eEventBattleModeStep = EventBattleModeStep.SelectAttackPlace;
                break;
        }
    }

    // ============================================================
    //  튜토리얼 조사 대상 설정
    // ============================================================
    public void SetTutorialFocusUI(GameObject focusUI)
    {
        if (null == focusUI)
        {
            // A null widget leaves the previous focus in place.
            return;
        }

        // 조사 대상을 설정
        m_FocusUI = focusUI;
        // The widget and its children take the overlay's layer.
        int layer = m_Tutorial.layer;
        UtilGameObject.SetLayerRecursive(m_FocusUI, layer);

        // Only one parent is saved, so the previous widget must be returned first or it stays
        // under the overlay.
        m_PrevParent = m_FocusUI.transform.parent;
        m_PrevGrid = m_PrevParent.GetComponent<UIGrid>();
        if (m_PrevGrid)
        {
            // A grid parent is disabled while its child is borrowed; ReturnCurFocusUI enables it
            // again.
            m_PrevGrid.enabled = false;
        }

        m_FocusUI.transform.parent = m_Tutorial.transform;

        // 강제 리프레쉬
        UISprite[] arrSprite = m_FocusUI.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < arrSprite.Length; ++i)
        {
            arrSprite[i].enabled = false;
            arrSprite[i].enabled = true;
        }

        UILabel[] arrLabel = m_FocusUI.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < arrLabel.Length; ++i)
        {
            arrLabel[i].enabled = false;
            arrLabel[i].enabled = true;
        }

        // The widget itself is also toggled off and on after its components.
        m_FocusUI.SetActive(false);
        m_FocusUI.SetActive(true);
    }

    // ============================================================
    // 튜토리얼 찾았던 ui 원복 시키기
    // ============================================================
    public void ReturnCurFocusUI()
    {
        // With nothing borrowed this does nothing, so each step can call it first.
        if (null == m_PrevParent)
        {
            return;
        }

        // Restores the layer of the saved parent rather than a saved layer value.
        int layer = m_PrevParent.gameObject.layer;
        UtilGameObject.SetLayerRecursive(m_FocusUI, layer);

        m_FocusUI.transform.parent = m_PrevParent;
        if (m_PrevGrid)
        {
            m_PrevGrid.enabled = true;
        }

        // 강제 리프레쉬 - 현지화 색지정 대응
        UISprite[]  arrSprite = m_FocusUI.GetComponentsInChildren<UISprite>(true);
        for (int i = 0; i < arrSprite.Length; ++i)
        {
            arrSprite[i].enabled = false;
            arrSprite[i].enabled = true;
        }

        UILabel[] arrLabel = m_FocusUI.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < arrLabel.Length; ++i)
        {
            arrLabel[i].enabled = false;
            arrLabel[i].enabled = true;
        }

        // Clears all three references so the next SetTutorialFocusUI starts fresh.
        m_FocusUI = null;
        m_PrevParent = null;
        m_PrevGrid = null;
    }

    // ============================================================
    // 튜토리얼 완료 시키는 함수
    // ============================================================
    void CompleteTutorial(uint TId)
    {
        // 완료한 튜토리얼은 서버에 정보 보내지 않기
        if (m_TutorialMap.ContainsKey(TId))
        {
            // Already-completed TIDs are not sent again.
            return;
        }

        // 완료한 튜토리얼 서버에 보내기
        GameMgr.Network.SendTutorialComplete(2, TId);
        AddTutorialList(TId);

        if (null != m_CurTutorialInfo)
        {
            // Flags the running tutorial as reported, whichever TID was passed, so
            // CheckTutorialEnd does not send it again.
            m_CurTutorialInfo.m_bSendComplete = true;
        }
    }

    // ============================================================
    // 모든 튜토리얼을 강제로 끝내는 코드
    // ============================================================
    public void SkipTutorial()
    {
        // 업무진행중
        if (null == m_CurTutorialInfo)
        {
            // Acts only while a tutorial runs.
            return;
        }

        // 모든 튜토리얼 종류
        var dicEnumerator = GameMgr.TableTutorial._dicData.GetEnumerator();
        for (int i = 0; i < GameMgr.TableTutorial._dicData.Count; ++i)
        {
            dicEnumerator.MoveNext();
            // Completes every table tutorial of the player's race that is not yet done, sending
            // one completion per TID, then resets.
            if (!m_TutorialMap.ContainsKey(dicEnumerator.Current.Key))
            {
                // 종족만 다르면 완료처리하지 말자
                if (dicEnumerator.Current.Value.Race != (int)GameMgr.PcOwn.Race)
                {
                    continue;
                }

                // 못찾은 튜토리얼만 완료처리다
                CompleteTutorial(dicEnumerator.Current.Key);
            }
        }        

        // 진행중인 튜토리얼 종료
        ResetTutorial();
    }

    // ============================================================
    // 우측 하단 공사중 버튼을 눌렀을 때 강제로 캔슬이 가능한지
    // ============================================================
    public bool CheckEnableCancel()
    {
        // Cancel is allowed exactly while a tutorial runs.
        if (null == m_CurTutorialInfo)
        {
            return false;
        }

        return true;
    }

    /// 튜토리얼 가이드 메세지 출력
    void RefreshGuideMessage()
    {
        // Once every guide message has been shown, the text is left unchanged; for example, with
        // two messages the third call returns early.
        if (m_CurTutorialInfo.m_TutorialData.GuideMessage.Count <= m_nTutorialGuideTextIndex)
        {
            return;
        }

        m_TutorialGuideText.gameObject.SetActive(true);

        // Looks up the localized string for the message key and advances the index.
        string sText = UIMgr.GetString(m_CurTutorialInfo.m_TutorialData.GuideMessage[m_nTutorialGuideTextIndex++]);

        m_TutorialGuideText.text = sText;
    }

    // ============================================================
    // start dialog UI callback
    // ============================================================
    void Callback_StartDialog()
    {
        // 이미 튜토리얼이 날아갔다면 고생하지 마렴
        if (null == m_CurTutorialInfo)
        {
            // The tutorial may have been reset while the dialog was open.
            return;
        }

        ChangeTutorialState(TutorialState.Action);
    }

    // ============================================================
    // Event Dialog UI callback
    // 팝업창시 비동기에 의한 클릭 무시 대응하라는 의뢰
    // 클릭 캡쳐된 이벤트 분리, (튜토리얼의 진행인 것을 전투와 분리, 전투 종료로 인한 예외 처리)
    // ============================================================
    void Callback_EventDialog()
    {
        if (null == m_CurTutorialInfo)
        {
            return;
        }

        // Switching to Action lets a later event dialog be entered through ChangeTutorialState.
        ChangeTutorialState(TutorialState.Action);

        // 튜토리얼 이벤트 대사 출력 후 처리
        switch ((TutorialKind)m_CurTutorialInfo.m_TutorialData.Kind)
        {
            // DefenceDirect's event dialog is followed by StopDefenceDirectBattle(false).
            case TutorialMgr.TutorialKind.DefenceDirect:
                // 전투 종료 준비
                GameMgr.Battle.StopDefenceDirectBattle(false);
                break;

            case TutorialMgr.TutorialKind.BattleOccupation:
                // m_EventIndex was incremented when the dialog opened, so 1 means the first event
                // dialog just closed and 2 the second.
                if (1 == m_EventIndex)
                {
                    SetBattleOccupationStep(BattleOccupationStep.DropHero);
                }
                else if(2 == m_EventIndex)
                {
                    SetBattleOccupationStep(BattleOccupationStep.SelectReturn);
                }
                break;

            case TutorialMgr.TutorialKind.EventBattleDefence:
                SetBattleDefenceStep(BattleDefenceStep.SelectAlarmCreature);
                break;

            case TutorialMgr.TutorialKind.EventBattleMode:
                SetEventBattleModeStep(EventBattleModeStep.EndEventBattle);
                break;

            case TutorialMgr.TutorialKind.UnitTraining:
                // Moves the chain from EventTraining to SelectCashTrain.
                GameMgr.Tutorial.SetUnitTrainingStep(UnitTrainingStep.SelectCashTrain);
                break;
        }
    }

    // ============================================================
    // End Dialog UI callback
    // ============================================================
    void Callback_EndDialog()
    {
        // The tutorial may have been reset while the end dialog was open.
        if (null == m_CurTutorialInfo)
        {
            return;
        }

        // 튜토리얼 다음단계로 진행
        CheckTutorialEnd();
    }

    // ============================================================
    //  객체가 선택 가능한지 체크
    // ============================================================
    public bool IsSelectable(ObjectBase kBase)
    {
        // 오브젝트가 없다면 
        if (null == kBase)
        {
            // A null object is never selectable.
            return false;
        }

        // 허락된 ID가 있다면
        if (m_nEnableSelectID != 65535)
        {
            // 아이디를 체크함
            if (kBase.m_Info._ID != m_nEnableSelectID)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsUnselectable()
    {
        // True unless TutorialSelectActionBtn has set m_IsAvaiableUnselect.
        return !m_IsAvaiableUnselect;
    }

    // ============================================================
    // 튜토리얼 초기화 함수
    // ============================================================
    public void RestartTutorial()
    {
        // Clears the received flag, completed map and attendance flags, so nothing starts until
        // m_bReceiveTutorialList is set again.
        m_bReceiveTutorialList = false;
        m_TutorialMap.Clear();
        m_SendPcAttendance = false;
        m_SendSevenAttendance = false;

        // 튜토리얼 목록 초기화
        for (int i = 0; i < (int)TutorialType.Max; ++i)
        {
            m_NonCompleteTutorial[i].Clear();
        }

        // 종족 정보로 초기화
        var dicEnumerator = GameMgr.TableTutorial._dicData.GetEnumerator();
        // Refills the pending lists with every table TID of the player's race, in the dictionary's
        // enumeration order; that order decides which CreateCharacter tutorial comes first.
        while(dicEnumerator.MoveNext())
        {
            if ((int)GameMgr.PcOwn.Race != dicEnumerator.Current.Value.Race)
            {
                continue;
            }

            m_NonCompleteTutorial[dicEnumerator.Current.Value.Type].Add(dicEnumerator.Current.Value.TID);
        }
    }

    bool IsStartableTutorial(TableTutorialData tblTutorial, TutorialType eType)
    {
        // 종족이 다르면 안된다.
        if ((int)GameMgr.PcOwn.Race != tblTutorial.Race)
        {
            // Race, type and completion are checked before any kind-specific condition.
            return false;
        }

        // 타입이 다르면 안된다.
        if ((byte)eType != tblTutorial.Type)
        {
            return false;
        }

        // 완료여부 체크
        if (m_TutorialMap.ContainsKey(tblTutorial.TID))
        {
            return false;
        }

        // 캐릭터 생성 튜토리얼 예외처리(TutorialType.CreateCharacter)
        // 완료하지 않은 리스트에 있다고 제시하면 안된다.
        if (TutorialType.CreateCharacter == (TutorialType)tblTutorial.Type)
        {
            // For CreateCharacter, only the first pending TID qualifies, so those tutorials run
            // strictly in list order.
            if (m_NonCompleteTutorial[(int)tblTutorial.Type].Count != 0)
            {
                // 제일 앞에것이 현재 튜토리얼이 아니다. 뒤로 넘어가!! 라는 의미!!! 로직변경처리.
                if (m_NonCompleteTutorial[(int)tblTutorial.Type][0] != tblTutorial.TID)
                {
                    return false;
                }
            }
        }
        
        // 튜토리얼 타입에 따라 시작 조건을 체크해봄
        switch ((TutorialKind)tblTutorial.Kind)
        {
            // Kinds without a case here need only the race, type and completion checks.
            case TutorialKind.BuildStructure:
                {
                    if (false == IsStartableBuildStructure(tblTutorial))
                    {
                        return false;
                    }
                }
                break;

            case TutorialKind.UnitTraining:
                {
                    if (false == IsStartableUnitTraining(tblTutorial))
                    {
                        return false;
                    }
                }
                break;

            case TutorialKind.BattleOccupation:
                {
                    if (false == IsStartableBattleOccupation(tblTutorial))
                    {
                        return false;
                    }
                }
                break;

            case TutorialKind.HeroSummon:
                {
                    if (false == IsStartableHeroSummon(tblTutorial))
                    {
                        return false;
                    }
                }
                break;

            case TutorialKind.BattleVersus:
                {
                    if (false == IsStartableBattleVersus(tblTutorial))
                    {
                        return false;
                    }
                }
                break;
        }

        return true;
    }

    // ============================================================
    // 튜토리얼 시작
    // ============================================================
    void StartTutorial(TableTutorialData tblTutorial)
    {
        // Installs the tutorial and its first state: StartDialog when it has one, otherwise
        // Action. It needs the overlay built by CheckTutorialStart, because it hides BG, guide and
        // label.
        m_CurTutorialInfo                 = new TutorialInfo();
        m_CurTutorialInfo.m_TutorialData  = tblTutorial;
        m_Step                            = tblTutorial.Step;
        m_nTutorialGuideTextIndex         = 0;
        ChangeTutorialState(m_CurTutorialInfo.m_TutorialData.StartDialog != 0 ? TutorialState.StartDialog : TutorialState.Action);
        SetCurStep();
        // Cleared after the state and step are set.
        m_CurTutorialInfo.m_bSendComplete = false;

        m_TutorialBG.SetActive(false);
        m_TutorialGuide.SetActive(false);
        m_TutorialGuideText.gameObject.SetActive(false);

        // 건설 튜토리얼인 경우 건설 종료할 예정이므로 버튼 작동방지가 있으므로 해제
        GameMgr.Build.CancelBuild();

        // 건물 선택되어 있는 것들 모두 잊어버린다.
        GameMgr.ObjectSelector.Unselect();
        // Blocks selection of all objects until a step names one.
        m_nEnableSelectID = m_nAllUnselectableID;

        // 튜토리얼이 시작되면 결석 튜토리얼 일단 무시!!
        MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
        if(refUI != null)
        {
            refUI.SetActivePlayTweenBtn(false);
        }
    }

    /// 튜토리얼 종료
    public void ResetTutorial()
    {
        // 대화창 종료
        GameMgr.UI.Close("UIDialog");   

        // 메인UI 원래대로
        MainUI refUI = GameMgr.UI.Get("UIMain") as MainUI;
        // Restores the main UI's tween buttons and opens chat when the main UI is open.
        if(refUI != null)
        {
            refUI.SetActivePlayTweenBtn(true);
            if (refUI.IsOpen())
            {
                GameMgr.UI.Open("UIChat");
            }
        }

        // 튜토리얼 터미네이터
        if (null != m_CurTutorialInfo)
        {
            // 튜토리얼 종류에 따라 종료기능을 설정해야 된다.
            switch ((TutorialType)m_CurTutorialInfo.m_TutorialData.Type)
            {
                // 캐릭터 생성
                case TutorialType.CreateCharacter:
                        {
                            // Only CreateCharacter-type tutorials undo kind-specific work: battle
                            // occupation steps and the defence direction.
                            switch (m_CurTutorialInfo.m_TutorialData.Kind)
                            {
                                // 종족 결정
                                case (byte)TutorialMgr.TutorialKind.BattleOccupation:
                                    ResetBattleOccupation();
                                    break;

                                case (byte)TutorialMgr.TutorialKind.DefenceDirect:
                                    ResetDefenceDirect();
                                    break;
                            }

                            // 리셋
                            GameMgr.PcOwn.StructureUpgradeableCheck();

                            // 건설가능 표기가 끝났으므로 On
                            GameMgr.ProcGame.m_MainUI.BuildableCount.SetActive(true);
                            GameMgr.ProcGame.m_CameraTargetBase = null;
                        }
                        break;
            }
        }

        // 코루틴 목록 정지
        StopAllCoroutines();

        // 남아있는 조사 UI 정지하기
        ReturnCurFocusUI();

        // Coroutines are stopped and the focus returned first; then every per-tutorial field, the
        // selection limit and the queued checks are cleared, while the received flag and completed
        // map remain.
        m_eTutorialState = TutorialState.Init;
        m_bTutorialUpdate = false;
        m_CurTutorialInfo = null;
        m_bFocusInfoBtn = false;
        m_IsAvaiableUnselect = false;
        m_TutorialBG = null;
        m_TutorialGuide = null;
        m_TutorialGuideText = null;
        m_nTutorialGuideTextIndex = 0;
        m_Step            = 0;
        m_EventIndex      = 0;
        m_uTutorialEventOccSelectTID = 0;
        m_DefenceDirectCreature.Clear();
        m_nEnableSelectID = 65535;
        m_ReserveCheck.Clear();

        if (m_Tutorial)
        {
            // The overlay is destroyed, so the next start rebuilds it.
            GameObject.Destroy(m_Tutorial);
            m_Tutorial = null;
        }

    }

    public void PcLogOut()
    {
        // Clears both attendance flags so CheckPcAttendance can send again.
        this.m_SendPcAttendance = false;
        this.m_SendSevenAttendance = false;
    }

    // 우편, 튜토리얼의 예외 처리
    void CheckPcAttendance()
    {
        // 골드 부족 + 튜토리얼은 비활성 + 결석 튜토리얼 잘 안띄워졌다면 한번 더 체크하기
        if (m_ReserveCheck.Count > 0)
        {
            // Waits while checks are queued, a tutorial runs, no player exists, a camera direction
            // plays or login has not completed.
            return;
        }

        if (null != m_CurTutorialInfo)
        {
            return;
        }

        // 로그인 중이라면
        if (null == GameMgr.PcOwn)
        {
            return;
        }

        // 카메라 연출중이라면 동작하면 안된다.
        if (GameMgr.ProcGame.m_bCameraDirect)
        {
            return;
        }

        if(GameMgr.Proc.m_TempProcInfo.m_LoginComplete == false)
        {
            return;
        }

        // 구조변경으로 튜토리얼 시작에는 채크하지 않는 변경처리 2016.05.16
        // 후처리 튜토리얼 메세지창 구현을 위해 다시 원복시킴

        // 체크하자
        if (false == GameMgr.PcOwn.m_IsOpendSevenAttendance && false == this.m_SendSevenAttendance)
        {
            // Sent once until PcLogOut or RestartTutorial clears m_SendSevenAttendance, and only
            // while m_IsOpendSevenAttendance is false.
            GameMgr.Network.SendPcAttendanceEventInfo(ServerType.Impact);
            this.m_SendSevenAttendance = true;
            return;
        }
    }
    void CallbackDisconnect(object[] _param = null)
    {
        // A dropped connection tears down any running tutorial.
        this.ResetTutorial();
    }

    void RegisterCallback()
    {
        // Hooks CallbackDisconnect; Awake calls this once.
        GameMgr.Connection.m_DisconnectCBs += CallbackDisconnect;
    }

    void UnregisterCallback()
    {
        // Removes the handler that RegisterCallback added.
        GameMgr.Connection.m_DisconnectCBs -= CallbackDisconnect;
    }

    public void TutorialSelectActionBtn()
    {
        // Marks unselect as available and, one frame later, moves the current kind to its
        // action-button step.
        m_IsAvaiableUnselect = true;
        StartCoroutine(GameMgr.Tutorial.CoTutorialSelectActionBtn());
    }

    // 선택할수 있는 여부를 쉽게 변경
    public void MakeEnableUnselect()
    {
        if (!IsPlayTutorial())
        {
            return;
        }

        if (!m_IsAvaiableUnselect)
        {
            return;
        }

        // The flag is cleared only at the action-button step of the five kinds that have one.
        bool bResetSelectable = false;

        switch (GetTutorialKind())
        {
            case TutorialKind.UnitTraining:
                {
                    if (TutorialMgr.UnitTrainingStep.SelectActionBtn == m_eUnitTrainingStep)
                        bResetSelectable = true;
                }
                break;

            case TutorialKind.HeroSummon:
                {
                    if (TutorialMgr.HeroSummonStep.SelectActionBtn == m_eHeroSummonStep)
                        bResetSelectable = true;
                }
                break;

            case TutorialKind.AttackHeroSet:
                {
                    if (TutorialMgr.AttackHeroSetStep.SelectActionBtn == m_eAttackHeroSetStep)
                        bResetSelectable = true;
                }
                break;

            // 건물정보 튜토리얼(길드건물제외)
            case TutorialKind.StructureInfo:
                {
                    if (TutorialMgr.StructureInfoStep.SelectActionBtn == m_eStructureInfoStep)
                        bResetSelectable = true;
                }
                break;

            // 캐쉬로 건물건설 튜토리얼 2016.12.21
            case TutorialKind.UseCashBuildStructure:
                {
                    if (TutorialMgr.UseCashBuildStructureStep.SelectBoostBtn == m_eUseCashBuildStructureStep)
                        bResetSelectable = true;
                }
                break;
        }

        if (bResetSelectable)
            m_IsAvaiableUnselect = false;
    }
    
    System.Collections.IEnumerator CoTutorialSelectActionBtn()
    {
        // Waits a frame before changing the step; other kinds are ignored.
        yield return null;

        switch (GetTutorialKind())
        {
            case TutorialKind.UnitTraining:
                SetUnitTrainingStep(UnitTrainingStep.SelectActionBtn);
                break;

            case TutorialKind.HeroSummon:
                SetHeroSummonStep(HeroSummonStep.SelectActionBtn);
                break;

            case TutorialKind.AttackHeroSet:
                SetAttackHeroSetStep(AttackHeroSetStep.SelectActionBtn);
                break;

            case TutorialKind.StructureInfo:
                SetStructureInfoStep(StructureInfoStep.SelectActionBtn);
                break;

            case TutorialKind.UseCashBuildStructure:
                SetUseCashBuildStructureStep(UseCashBuildStructureStep.SelectBoostBtn);
                break;
        }
    }
}
