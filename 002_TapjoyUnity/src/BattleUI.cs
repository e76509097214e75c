/*
 * Runs the battle screen. Awake builds three panels from children of ScreenArea: normal attack,
 * defence waves and scouting. Open then reads the battle kind stored by SetBattleUIMode and the
 * battle type from GameMgr.ProcGame, shows one panel and fills the info boxes around it, so the
 * kind must be set before Open. The Callback_ handlers change one shared selection state, made of
 * the storage slot, the race-skill command, the hero flag and the skill TID. Each handler then
 * redraws the unit slots, the skill slots and the terrain drop or skill area, in that order.
 * Update runs every frame and handles the tooltip timers, the easing of the damage percentage, the
 * countdowns, the skill timer HUD and ancient reward steps.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Acts as the screen object for the whole battle HUD. Awake registers it through Init("UIBattle",
/// false). Open and Close run their own work only after the base Open or Close returns true.
/// </summary>
public class BattleUI : WrapUIBase
{
    /// <summary>
    /// Wraps one back button root whose children State_1, State_2 and State_3 stand for
    /// BattleBackState Init, Ready and Action. UpdateBackState shows exactly one of these children
    /// at a time.
    /// </summary>
    public class BattleBackBtn
    {
        private GameObject m_BackButtonRoot;
        /// <summary>
        /// Both arrays are sized by BattleBackState.Max, so an enum value can be used directly as
        /// the array index.
        /// </summary>
        private GameObject[] m_BackButton = new GameObject[(int)BattleBackState.Max];
        private UILabel[] m_BackButtonLabel = new UILabel[(int)BattleBackState.Max];
        /// <summary>
        /// This stored state only changes in UpdateBackState. The constructor does not touch child
        /// visibility, so all states keep their prefab visibility until the first UpdateBackState
        /// call.
        /// </summary>
        private BattleBackState m_eBackState = BattleBackState.Ready;

        /// <summary>
        /// Expects a child State_{n} for each back state, and a Label under each one. A missing
        /// child makes .gameObject or GetComponent run on a null Transform, which throws.
        /// </summary>
        public BattleBackBtn(GameObject root)
        {
            m_BackButtonRoot = root;

            for (int i = 0; i < (int)BattleBackState.Max; i++)
            {
                // The name uses i + 1, so enum value 0 (Init) maps to State_1 and Action (2) maps
                // to State_3.
                m_BackButton[i] = m_BackButtonRoot.transform.Find(string.Format("State_{0}", i + 1)).gameObject;
                m_BackButtonLabel[i] = m_BackButton[i].transform.Find("Label").GetComponent<UILabel>();
            }
        }

        /// <summary>
        /// Toggles the whole root only. The state children keep whatever visibility UpdateBackState
        /// last gave them.
        /// </summary>
        public void SetActive(bool bActive)
        {
            UtilGameObject.SetActive(m_BackButtonRoot, bActive);
        }
        /// <summary>
        /// Shows the child whose index equals eState and hides the rest. For example, Ready (1)
        /// shows State_2. Passing Max matches no index, so every child is hidden.
        /// </summary>
        public void UpdateBackState(BattleBackState eState)
        {
            m_eBackState = eState;
            for (int i = 0; i < (int)BattleBackState.Max; i++)
            {
                if (i == (int)m_eBackState)
                    m_BackButton[i].SetActive(true);
                else
                    m_BackButton[i].SetActive(false);
            }
        }

        /// <summary>
        /// Always activates the root. Panel Init runs later in the same refresh and may hide it
        /// again, for example during a tutorial.
        /// </summary>
        public void SetBattleType(BattleType type)
        {
            UtilGameObject.SetActive(m_BackButtonRoot, true);
            // Only the label of index 1 (the Ready state, State_2) depends on the battle type.
            // Relay battles get their own localized text.
            if (type == BattleType.Relay)
                m_BackButtonLabel[1].text = UIMgr.GetString("&(UI_BattleBack_Ready_Relay)");
            else
                m_BackButtonLabel[1].text = UIMgr.GetString("&(UI_BattleBack_Ready)");
        }
    }
    /// <summary>
    /// Tracks the lifecycle of the hero slot. Ready means not yet deployed, Drop means placed on
    /// the field, SkillSelect means waiting for a skill target, SkillUsed means cooling down after
    /// a cast, and Die means gone. Most transitions go through SetHeroState.
    /// </summary>
    public enum BattleHeroState
    {
        Ready,
        Drop,
        SkillSelect,
        SkillUsed,
        Die
    }
    /// <summary>
    /// Values double as indices into the BattleBackBtn arrays. Max is the count, not a real state.
    /// </summary>
    public enum BattleBackState
    {
        Init = 0,
        Ready,
        Action,
        Max
    };
    /// <summary>
    /// Number of passive skill slots on the hero frame. The passives are read from SkillTID[1] and
    /// SkillTID[2] of the hero's object table row.
    /// </summary>
    private const byte PASSIVE_COUNT = 2;

    /// <summary>
    /// The three panels are created once in Awake and persist for the lifetime of this component.
    /// RefreshBattleUI hides all of them and then shows the one that matches the battle kind and
    /// type.
    /// </summary>
    private BattleNormalUI m_BattleNormalUI;
    private BattleScoutUI m_BattleScoutUI;
    private BattleDefenceUI m_BattleDefenceUI;

    /// <summary>
    /// Only the normal and defence panels are exposed. The scout panel is reached solely through
    /// the methods of this class.
    /// </summary>
    public BattleNormalUI NormalUI { get { return m_BattleNormalUI; } }
    public BattleDefenceUI DefenceUI { get { return m_BattleDefenceUI; } }

    // Skill Tooltip
    [SerializeField]
    private GameObject m_SkillToolTip;
    [SerializeField]
    private UILabel m_TooltipTopLabel;
    [SerializeField]
    private UILabel m_TooltipNameLabel;
    [SerializeField]
    private UILabel m_TooltipInfoLabel;

    // PvE Info
    [SerializeField]
    private UILabel m_PvEInfo;
    [SerializeField]
    private Transform m_SubInfoNonPvPPos;
    [SerializeField]
    private Transform m_SubInfoPvPPos;
    [SerializeField]
    private Transform m_SubInfo;
    [SerializeField]
    private UILabel m_SubInfoLabel;
    [SerializeField]
    private GameObject m_StructureMark;
    [SerializeField]
    private UILabel m_RealtimeDamageLabel;

    /// <summary>
    /// Three star sprites, found as Icon1 to Icon3 under m_StarBG. UpdateRealtimeDamageInfo
    /// switches them on as the shown damage percentage crosses each threshold.
    /// </summary>
    private UISprite[] m_StarIcon = new UISprite[3];
    [SerializeField]
    private Transform m_StarBG;
    /// <summary>
    /// Target destruction percentage, set by RefreshRealtimeDamageUI from
    /// GameMgr.Battle.GetDestroyStructurePercent.
    /// </summary>
    private int m_RealtimeDamage;
    /// <summary>
    /// The percentage currently displayed. Update moves it one unit per frame toward
    /// m_RealtimeDamage, so the label counts up instead of jumping.
    /// </summary>
    private int m_RealtimeDamageProgress;

    // PvP Info
    [SerializeField]
    private GameObject m_PcInfo;
    [SerializeField]
    private UILabel m_PcName;
    [SerializeField]
    private UILabel m_PcGuildName;
    [SerializeField]
    private UILabel m_PcLv;
    [SerializeField]
    private UISprite m_PcHeroIcon;
    [SerializeField]
    private UILabel m_PcTrophyLabel;

    // Reward Info
    [SerializeField]
    private Transform m_RewardNonPvPPos;
    [SerializeField]
    private Transform m_RewardPvPPos;
    [SerializeField]
    private Transform m_RewardInfo;
    [SerializeField]
    private UILabel m_RewardLabel;
    [SerializeField]
    private Transform m_RandReward;
    /// <summary>
    /// Fixed rewards for normal battles. CreateInstance in Awake builds this grid from the Pool,
    /// RewardFrame and Grid children of m_RewardInfo.
    /// </summary>
    private GridPool<GridFrameResource> m_RewardGrid;
    /// <summary>
    /// Holds the guild medal frame that RefreshRewardInfo places directly under the fixed reward
    /// rows.
    /// </summary>
    private GridPool<GridFrameResource> m_RandRewardGrid;

    // Ancient Info
    [SerializeField]
    private GameObject m_AncientInfo;
    [SerializeField]
    private UILabel m_AncientName;
    [SerializeField]
    private UILabel m_AncientRecommendLv;
    [SerializeField]
    private Transform m_AncientReward;
    [SerializeField]
    private UILabel m_AncientStageInfo;
    [SerializeField]
    private UISprite m_AncientStageIcon;
    /// <summary>
    /// One frame per reward item of each ancient destruction step. Each frame remembers its
    /// required tower count, and RefreshAncientStageInfo matches that count against the destroyed
    /// tower count.
    /// </summary>
    private GridPool<GridAncientFrameResource> m_AncientGrid;

    // Selection
    private int m_SelectStorageIndex;
    /// <summary>
    /// Slot index of the selected race skill command. int.MaxValue means none, and none of the
    /// UpdateRaceSkillSlot index checks can match it.
    /// </summary>
    private int m_SelectCommandIndex;
    /// <summary>
    /// True while the hero is the next thing to drop. The callbacks clear it whenever a unit or
    /// command is chosen, so at most one kind of drop target is selected.
    /// </summary>
    private bool m_bSelectHero;
    /// <summary>
    /// The attacking hero taken from GameMgr.PcOwn.m_AtkHeroInfo on Open. It may be null, and Open
    /// treats null like a dead hero.
    /// </summary>
    private HeroInfo m_HeroInfo;
    /// <summary>
    /// Public so other code can read it. In this class it is only written at the end of
    /// SetHeroState.
    /// </summary>
    [HideInInspector]
    public BattleHeroState m_eHeroState;

    // Tooltip Timer
    private const float CHECK_TOOLTIP_TIME = 0.5f;
    private const float SHOW_TOOLTIP_TIME = 2f;
    /// <summary>
    /// Set by the *_Press callbacks and cleared by the *_Release callbacks and HideSkillToolTip.
    /// While it is set and no tooltip is visible, Update adds elapsed time to m_TooltipPressTIme.
    /// </summary>
    private bool m_TooltipPress;
    private float m_TooltipPressTIme;
    /// <summary>
    /// Reset to zero by ShowSkillToolTip and HideSkillToolTip. It only accumulates while the
    /// tooltip is open and the mouse button is up, or while the hero is in SkillSelect.
    /// </summary>
    private float m_TooltipShowTIme;
    /// <summary>
    /// The skill whose tooltip a press will open. Callback_HeroActiveSkillClick reuses it for the
    /// hero skill that SetHeroState(SkillSelect) shows.
    /// </summary>
    private uint m_TooltipSkillTID;

    /// <summary>
    /// Cached tower counts from GetDeadTowerCount. m_AncientMax is the total and m_AncientNow is
    /// the destroyed count.
    /// </summary>
    private uint m_AncientMax;
    private uint m_AncientNow;
    /// <summary>
    /// The last reward step reached, as returned by GetAncientRewardStep. RefreshAncientStageInfo
    /// advances it one step at a time to trigger frame tweens.
    /// </summary>
    private int m_AncientRewardStep;

    /// <summary>
    /// TID of the race skill picked through Callback_Command, with 0 meaning none.
    /// ProcessBattleArea highlights the skill area while the player can afford this skill.
    /// </summary>
    [HideInInspector]
    public uint m_SelectSkillTID;
    /// <summary>
    /// Latched true the first time the hero skill enters SkillSelect during the occupation
    /// tutorial, so that tutorial step is only advanced once.
    /// </summary>
    [HideInInspector]
    public bool m_bTutorialHeroSkillUse;
    /// <summary>
    /// Set only through SetBattleUIMode. Nearly every dispatcher here acts only for the Normal and
    /// Practice kinds.
    /// </summary>
    private BattleMgr.BattleKind m_eBattleKind;

    /// <summary>
    /// Copy of the player's storages whose count is not zero, kept in PcOwn order. List positions
    /// are the slot indices used by the unit slots and by m_SelectStorageIndex.
    /// </summary>
    private List<StorageInfo> m_BattleStorageList = new List<StorageInfo>();
    /// <summary>
    /// HUD countdown sprites for active skill effects. AddSkillTimer appends to this list,
    /// UpdateSkillTimer drains it as timers expire, and ClearSkillTimer empties it on Close.
    /// </summary>
    [HideInInspector]
    public List<SkillTimerInfo> m_SkillTimerList = new List<SkillTimerInfo>();

    /// <summary>
    /// Read from GameMgr.ProcGame on every access, so it always reflects the current battle type
    /// rather than a value cached on Open.
    /// </summary>
    private BattleType m_eBattleType { get { return GameMgr.ProcGame.m_eBattleType; } }

    /// <summary>
    /// Opens the memo popup when Callback_ClickGuildRaidMemoBtn set the flag, otherwise refreshes
    /// the memo text in place. The flag is cleared after one use, so only the reply to a button
    /// click opens the popup.
    /// </summary>
    public void RefreshGuildRaidMemo()
    {
        if (m_BattleScoutUI.SendGuildRaidMemoInfo)
        {
            m_BattleScoutUI.SetActiveGuildRaidMemoPopup(true);
            m_BattleScoutUI.SendGuildRaidMemoInfo = false;
        }
        else
        {
            m_BattleScoutUI.RefreshGuildRaidMemo();
        }
    }

    /// <summary>
    /// Forwards to the scout panel, which reapplies every stored guild raid marking with its flag
    /// color.
    /// </summary>
    public void RefreshGuildRaidMarks()
    {
        m_BattleScoutUI.RefreshGuildRaidMarks();
    }

    /// <summary>
    /// One-time setup. It finds the fixed child objects, creates the three panels, hides the
    /// tooltip and stars, sets the trophy and ancient icons, and builds the three reward grids.
    /// </summary>
    private void Awake()
    {
        Init("UIBattle", false);

        // m_Transform is only read here, after Init has run. All three panels hang under
        // ScreenArea.
        Transform screenArea = m_Transform.Find("ScreenArea");
        m_BattleNormalUI = new BattleNormalUI(gameObject, screenArea.Find("BattleNormal").gameObject);
        m_BattleScoutUI = new BattleScoutUI(gameObject, screenArea.Find("ScoutUI").gameObject);
        m_BattleDefenceUI = new BattleDefenceUI(gameObject, screenArea.Find("BattleDefence").gameObject);

        // Starting hidden keeps Update on its press-timer branch until ShowSkillToolTip opens the
        // tooltip.
        m_SkillToolTip.SetActive(false);

        // Sets the trophy icon in the opponent info box once, because it never changes.
        UISprite trophyIcon = m_PcInfo.transform.Find("LadderScoresbase/Icon").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(trophyIcon, IconResourceKind.Trophy, 0);

        // The three star icons are looked up by name and hidden. InitRealtimeUI hides them again
        // on every Open.
        for (int i = 0; i < 3; i++)
        {
            m_StarIcon[i] = m_StarBG.Find(string.Format("Icon{0}", i + 1)).GetComponent<UISprite>();
            m_StarIcon[i].gameObject.SetActive(false);
        }

        // Sets the common ancient icon once at startup, because it does not depend on the stage.
        GameMgr.Icon.SetIcon(m_AncientStageIcon, IconMgr.Type.Common, "Icon_Ancient");

        // The argument strings are child paths relative to the given root. For the random reward
        // grid they sit one level down, under RandRewardInfo.
        m_RewardGrid = GridPool<GridFrameResource>.CreateInstance(m_RewardInfo, "Pool", "RewardFrame", "Grid", string.Empty);
        m_RandRewardGrid = GridPool<GridFrameResource>.CreateInstance(m_RandReward, "RandRewardInfo/Pool", "RandRewardInfo/RandRewardFrame", "RandRewardInfo/Grid", string.Empty);
        m_AncientGrid = GridPool<GridAncientFrameResource>.CreateInstance(m_AncientReward, "Pool", "AncientRewardFrame", "Grid", string.Empty);
    }

    /// <summary>
    /// Runs the base setup first and then mutes this screen's open and close sounds.
    /// </summary>
    public override void InitData()
    {
        base.InitData();
        MuteUIOpenCloseSound(true);
    }

    /// <summary>
    /// Per-frame driver. The tooltip logic has two states. With the tooltip hidden and a press
    /// held, press time accumulates, and after 0.5 s the tooltip opens. With the tooltip open, show
    /// time accumulates only while the mouse button is up or the hero is selecting a target, and
    /// after 2 s the tooltip hides. For example, pressing at t=0 opens it around 0.5 s, and
    /// releasing at 3 s closes it around 5 s.
    /// </summary>
    private void Update()
    {
        if (m_SkillToolTip.activeInHierarchy)
        {
            // Holding the button keeps the tooltip open indefinitely, except in SkillSelect, where
            // it times out even while pressed.
            if (!Input.GetMouseButton(0) || m_eHeroState == BattleHeroState.SkillSelect)
            {
                // smoothDeltaTime is used, so frame spikes stretch these timers less than raw
                // deltaTime would.
                m_TooltipShowTIme += Time.smoothDeltaTime;
                if (m_TooltipShowTIme >= SHOW_TOOLTIP_TIME)
                    HideSkillToolTip();
            }
        }
        else if (m_TooltipPress)
        {
            // Neither the open timer nor the close timer resets m_TooltipPressTIme. Only
            // HideSkillToolTip and the release callbacks reset it.
            m_TooltipPressTIme += Time.smoothDeltaTime;
            if (m_TooltipPressTIme >= CHECK_TOOLTIP_TIME)
                ShowSkillToolTip(m_TooltipSkillTID);
        }

        // These refreshes run every frame whether or not the screen is in a battle state. Each
        // callee applies its own battle-kind or state checks.
        UpdateRealtimeDamageInfo();
        UpdateTimer();
        UpdateSkillTimer();
        RefreshStructureInfo();

        // Once the destroyed structure count reaches the cached total, stage info is re-read every
        // frame. Otherwise it changes only through CheckAncientUI or Open.
        if (GameMgr.ProcGame.m_eBattleType == BattleType.Ancient && GameMgr.Battle.m_nDestroyedStructureCount >= m_AncientMax)
            RefreshAncientStageInfo();
    }

    /// <summary>
    /// Countdowns exist only for the Normal and Practice kinds. Defence battles tick the defence
    /// panel. Other battles tick the normal panel and its hero cooldown gauge. The Scout, Visit and
    /// Direct kinds do nothing.
    /// </summary>
    private void UpdateTimer()
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                {
                    m_BattleDefenceUI.UpdateTimer();
                }
                else
                {
                    m_BattleNormalUI.UpdateTimer();
                    m_BattleNormalUI.RefreshHeroActiveCoolTime();
                }
                break;
        }
    }

    /// <summary>
    /// Moves each timer to its target's screen position every frame. The world position is
    /// projected to screen pixels, scaled by the anchor ratio, and shifted by half the screen so
    /// that the origin sits at the screen centre, which matches the HUD root. Each timer is then
    /// pushed down by HUDSkillTimerPos times the HUD scale.
    /// </summary>
    public void UpdateSkillTimer()
    {
        // The HUD menu scale applies to both the timer's size and its vertical offset.
        float fScaleMenu = GameMgr.ProcGame.m_fHUDMenuScale;
        Vector3 vecScale = new Vector3(fScaleMenu, fScaleMenu, fScaleMenu);
        float fRatioX = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;
        float fRatioY = GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio;

        for (int i = 0; i < m_SkillTimerList.Count; i++)
        {
            SkillTimerInfo timerInfo = m_SkillTimerList[i];
            // A timer whose object has already been destroyed is skipped here but stays in the
            // list. ClearSkillTimer removes it later.
            if (timerInfo.m_TimerObject == null)
                continue;

            // Remaining time keeps dropping while the object is inactive. Such a timer is only
            // removed on a frame when its object is active.
            timerInfo.m_fAffectTime -= Time.smoothDeltaTime;
            if (timerInfo.m_TimerObject.activeSelf)
            {
                // m_vPos is a fixed world point captured when the timer was added, so the timer
                // does not follow a moving target.
                Vector3 vScreenPos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(timerInfo.m_vPos);
                vScreenPos.x *= fRatioX;
                vScreenPos.y *= fRatioY;
                timerInfo.m_TimerObject.transform.localPosition = new Vector3(vScreenPos.x, vScreenPos.y - GameMgr.GameSetting.HUDSkillTimerPos * vecScale.y, vScreenPos.z) - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;
                timerInfo.m_TimerObject.transform.localScale = vecScale;
                // The fill grows from 0 to 1 as time runs out. With a maximum of 4 s and 1 s left,
                // the fill is 1 - 1/4 = 0.75.
                timerInfo.m_TimerSprite.fillAmount = 1f - timerInfo.m_fAffectTime / timerInfo.m_fMaxAffectTime;

                // The break after Remove stops the loop because the list has just shifted. Any
                // other timer that expired this frame is removed on a later frame.
                if (timerInfo.m_fAffectTime <= 0f)
                {
                    Destroy(timerInfo.m_TimerObject);
                    m_SkillTimerList.Remove(timerInfo);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the screen each time it opens. Panels and info boxes are refreshed first. Then the
    /// drop selection is chosen from the hero: a living hero starts selected with no unit selected,
    /// while a dead or missing hero starts with unit slot 0 selected. Mana, storage list, slots,
    /// realtime UI and back button state are then reset, and layout is recalculated last.
    /// </summary>
    public override bool Open(params object[] param)
    {
        if (!base.Open(param))
            return false;

        // Closes a guild raid flag panel left open by a previous visit before RefreshBattleUI
        // shows the scout panel again.
        m_BattleScoutUI.ResetToggleBtn();
        RefreshBattleUI();

        m_HeroInfo = GameMgr.PcOwn.m_AtkHeroInfo;
        if (m_HeroInfo != null)
        {
            SetHeroState(m_HeroInfo._IsDead ? BattleHeroState.Die : BattleHeroState.Ready);
            // Slot 0 is picked even when the list might be empty. DropBattleUnit checks for an
            // empty list before indexing.
            m_SelectStorageIndex = m_HeroInfo._IsDead ? 0 : int.MaxValue;
            m_bSelectHero = !m_HeroInfo._IsDead;
        }
        else
        {
            SetHeroState(BattleHeroState.Die);
            m_SelectStorageIndex = 0;
            m_bSelectHero = false;
        }

        // Command and skill selection always start cleared, so ProcessBattleArea below shows at
        // most the drop area.
        m_SelectCommandIndex = int.MaxValue;
        m_SelectSkillTID = 0;

        // Runs before the storage list is rebuilt, because it only reads the selection flags set
        // above.
        ProcessBattleArea();
        // Mana is reset before SetRaceSkillSlot, which grays every skill whose cost exceeds
        // GameMgr.Skill.m_nManaPoint.
        GameMgr.Skill.InitSkillMana();
        // The filtered storage list must exist before SetBattleUnitSlot and RefreshScoutUnitSlots,
        // which both index it by slot.
        SetBattleStorageList();
        SetBattleUnitSlot();
        SetRaceSkillSlot();
        // Hides the stars and zeroes both damage counters, so a previous battle's percentage does
        // not carry into this one.
        InitRealtimeUI();
        // The back button starts at Init (State_1). Callback_BattleBackReady later moves it to
        // Ready.
        UpdateBackState(BattleBackState.Init);
        RefreshScoutUnitSlots();
        // Must come last, because it positions the sub info and reward boxes according to the
        // visibility that RefreshBattleUI decided.
        RecalcPosition();
        return true;
    }

    /// <summary>
    /// Tears down per-battle state once the base Close succeeds. It clears each panel, drops the
    /// selection, destroys skill timers, sends the guild raid marking packet and stops the
    /// repeating shield refresh. The defence panel's Clear puts Time.timeScale back to 1, so a 2x
    /// or 3x speed does not outlive the battle.
    /// </summary>
    public override bool Close()
    {
        if (!base.Close())
            return false;

        // The null checks let Close run even if Awake never built the panels.
        if (m_BattleScoutUI != null)
            m_BattleScoutUI.Clear();
        if (m_BattleNormalUI != null)
            m_BattleNormalUI.Clear();
        if (m_BattleDefenceUI != null)
            m_BattleDefenceUI.Clear();

        // Only the unit and command selections are cleared here. m_bSelectHero and
        // m_SelectSkillTID are set again on the next Open.
        m_SelectStorageIndex = int.MaxValue;
        m_SelectCommandIndex = int.MaxValue;
        ClearSkillTimer();

        // Sent on every Close, whatever the battle type was.
        GameMgr.Guild.SendGuildRaidMarkingSetPkt();
        // Pairs with the InvokeRepeating that RefreshBattleUI starts for the Scout kind.
        // Cancelling it in other kinds has no effect.
        CancelInvoke("RefreshShieldTimer");
        return true;
    }

    /// <summary>
    /// Rebuilds the list from scratch. Storages with a zero count are skipped, so the slot indices
    /// are compacted. For example, counts [5, 0, 3] give a list of two storages, in slots 0 and 1.
    /// </summary>
    public void SetBattleStorageList()
    {
        m_BattleStorageList.Clear();
        for (int i = 0; i < GameMgr.PcOwn.m_StorageList.Count; i++)
        {
            StorageInfo info = GameMgr.PcOwn.m_StorageList[i];
            if (info.m_Storage._Cnt == 0)
                continue;
            m_BattleStorageList.Add(info);
        }
    }

    /// <summary>
    /// Only records the kind. The kind takes effect on the next Open and in every dispatcher.
    /// </summary>
    public void SetBattleUIMode(BattleMgr.BattleKind eKind)
    {
        m_eBattleKind = eKind;
    }

    /// <summary>
    /// Chooses visible widgets in a fixed order. It sets the PvE title, hides every panel and info
    /// box, and then shows what the battle kind and type call for. Panel SetShow(true) runs that
    /// panel's Init. The PC and reward boxes are filled only if they end up active.
    /// </summary>
    private void RefreshBattleUI()
    {
        // RefreshPvEInfo also writes the opponent name that RefreshPcInfo reads at the end of this
        // method.
        RefreshPvEInfo();

        // SetShow(false) never calls Init, so hiding a panel leaves its widget contents as they
        // were.
        m_BattleNormalUI.SetShow(false);
        m_BattleDefenceUI.SetShow(false);
        m_BattleScoutUI.SetShow(false, null, false);
        UtilGameObject.SetActive(m_PcInfo, false);
        UtilGameObject.SetActive(m_RewardInfo.gameObject, false);
        UtilGameObject.SetActive(m_AncientReward, false);

        // Runs before the normal panel's Init in the switch below, so Init can still hide the back
        // button during a tutorial.
        m_BattleNormalUI.BackBtn.SetBattleType(m_eBattleType);

        // Battles against another player show the opponent info box. These are Scout, GuildWar and
        // Friendly.
        Func<BattleType, bool> isPvP = (BattleType battleType) =>
        {
            return battleType == BattleType.Scout || battleType == BattleType.GuildWar || battleType == BattleType.Friendly;
        };
        // Rewards are listed for every type except GuildRaid, GuildWar, Friendly and Ancient.
        // Callers always pass m_eBattleType, so mixing the field and the argument gives the same
        // answer.
        Func<BattleType, bool> isShowReward = (BattleType battleType) =>
        {
            return m_eBattleType != BattleType.GuildRaid && m_eBattleType != BattleType.GuildWar && battleType != BattleType.Friendly && battleType != BattleType.Ancient;
        };
        bool isAncient = m_eBattleType == BattleType.Ancient;

        // Normal and Practice are the playable battle screens. Scout previews a target with an
        // attack button, and Visit and Direct show the target without attacking.
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                // A defence battle shows only its own panel. The PC, reward and ancient boxes stay
                // hidden.
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                {
                    m_BattleDefenceUI.SetShow(true);
                }
                else
                {
                    m_BattleNormalUI.SetShow(true);
                    if (isAncient)
                    {
                        // The reward grid is activated before RefreshAncientInfo, which builds
                        // frames only while m_AncientReward is active. Passing true drops rewards
                        // already achieved.
                        UtilGameObject.SetActive(m_AncientInfo, isAncient);
                        UtilGameObject.SetActive(m_AncientReward, isAncient);
                        RefreshAncientInfo(true);
                    }
                    else
                    {
                        UtilGameObject.SetActive(m_PcInfo, isPvP(m_eBattleType));
                        UtilGameObject.SetActive(m_RewardInfo.gameObject, isShowReward(m_eBattleType));
                    }
                }
                break;
            case BattleMgr.BattleKind.Scout:
                // The ScoutInfo travels through SetShow into the scout panel's Init, which stores
                // the type and target on the attack button.
                m_BattleScoutUI.SetShow(true, new ScoutInfo() { battleType = m_eBattleType, battleTargetID = GameMgr.ProcGame.m_uBattleTargetID }, false);
                UtilGameObject.SetActive(m_PcInfo, isPvP(m_eBattleType));
                UtilGameObject.SetActive(m_RewardInfo.gameObject, isShowReward(m_eBattleType));
                UtilGameObject.SetActive(m_AncientInfo, isAncient);
                UtilGameObject.SetActive(m_AncientReward, isAncient);
                // Refreshes the shield countdown and attack button every 0.5 s from now on, until
                // Close cancels it.
                InvokeRepeating("RefreshShieldTimer", 0f, 0.5f);
                break;
            // Visit passes null, so the scout panel's Init returns early. The visit flag hides
            // ScoutMode and the Next button, leaving the opponent box.
            case BattleMgr.BattleKind.Visit:
                m_BattleScoutUI.SetShow(true, null, true);
                UtilGameObject.SetActive(m_PcInfo, true);
                break;
            // Same layout as Visit.
            case BattleMgr.BattleKind.Direct:
                m_BattleScoutUI.SetShow(true, null, true);
                UtilGameObject.SetActive(m_PcInfo, true);
                break;
        }

        // Each box is filled only when it survived the switch, so hidden boxes are never
        // refreshed.
        if (m_PcInfo.activeSelf)
            RefreshPcInfo();
        if (m_RewardInfo.gameObject.activeSelf)
            RefreshRewardInfo();
    }

    /// <summary>
    /// Mirrors the first seven storages into the scout unit slots and clears the rest. The hero
    /// icon is set only when the storage can fight. A missing hero passes TID 0, and SetHeroStatus
    /// falls back to its NoHero image whenever the table lookup returns null.
    /// </summary>
    private void RefreshScoutUnitSlots()
    {
        for (int i = 0; i < 7; i++)
        {
            m_BattleScoutUI.RefreshScoutUnitData(i, i < m_BattleStorageList.Count ? m_BattleStorageList[i] : null);
        }

        bool bPossible = GameMgr.Battle.IsPossibleBattleStorage();
        m_BattleScoutUI.SetStatus(bPossible);
        if (bPossible)
            m_BattleScoutUI.SetHeroStatus(m_eHeroState == BattleHeroState.Die, m_HeroInfo != null ? m_HeroInfo._TID : 0u);
    }

    /// <summary>
    /// Full rebuild of the seven unit slots and the hero slot, including icons and counts. Slots
    /// past the end of the list receive null and are hidden.
    /// </summary>
    public void SetBattleUnitSlot()
    {
        for (int i = 0; i < 7; i++)
        {
            m_BattleNormalUI.SetBattleUnitSlot(i, i < m_BattleStorageList.Count ? m_BattleStorageList[i] : null, m_SelectStorageIndex);
        }
        m_BattleNormalUI.SetBattleHeroSlot(m_HeroInfo, m_eHeroState, m_bSelectHero);
    }

    /// <summary>
    /// Light refresh that only updates gray and selection marks. Slots hidden by SetBattleUnitSlot
    /// return early inside UpdateBattleUnitSlot, so their null entries are never read.
    /// </summary>
    public void UpdateBattleUnitSlot()
    {
        for (int i = 0; i < 7; i++)
        {
            m_BattleNormalUI.UpdateBattleUnitSlot(i, i < m_BattleStorageList.Count ? m_BattleStorageList[i] : null, m_SelectStorageIndex);
        }
        m_BattleNormalUI.RefreshBattleHeroSlot(m_eHeroState, m_bSelectHero);
    }

    /// <summary>
    /// Like the dispatchers below, this acts only for the Normal and Practice kinds, and goes to
    /// the defence panel when the battle type is Defence.
    /// </summary>
    public void SetRaceSkillSlot()
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.SetRaceSkillSlot();
                else
                    m_BattleNormalUI.SetRaceSkillSlot();
                break;
        }
    }

    public void UpdateRaceSkillSlot()
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.UpdateRaceSkillSlot(m_SelectCommandIndex);
                else
                    m_BattleNormalUI.UpdateRaceSkillSlot(m_SelectCommandIndex);
                break;
        }
    }

    /// <summary>
    /// A change in mana can make the selected race skill affordable or not, so the battle area is
    /// recomputed after the label changes.
    /// </summary>
    public void UpdateManaUI()
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.UpdateManaUI();
                else
                    m_BattleNormalUI.UpdateManaUI();
                break;
        }
        ProcessBattleArea();
    }

    /// <summary>
    /// Flashes the mana frame red on the active panel when a skill cannot be paid for.
    /// </summary>
    public void PlayNeedManaDirect()
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.PlayNeedManaDirect();
                else
                    m_BattleNormalUI.PlayNeedManaDirect();
                break;
        }
    }

    /// <summary>
    /// Changes only the back button of the panel that is currently playing. Kinds without a
    /// playable panel ignore the call.
    /// </summary>
    public void UpdateBackState(BattleBackState eState)
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.BackBtn.UpdateBackState(eState);
                else
                    m_BattleNormalUI.BackBtn.UpdateBackState(eState);
                break;
        }
    }

    /// <summary>
    /// Overrides the countdown end time of the active panel. The new time shows on the next
    /// UpdateTimer tick.
    /// </summary>
    public void SetBattleLimitTime(float battleLimitTime)
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.SetBattleLimitTime(battleLimitTime);
                else
                    m_BattleNormalUI.SetBattleLimitTime(battleLimitTime);
                break;
        }
    }

    /// <summary>
    /// Resets the realtime display to zero and hides all three stars.
    /// </summary>
    private void InitRealtimeUI()
    {
        for (int i = 0; i < 3; i++)
        {
            m_StarIcon[i].gameObject.SetActive(false);
        }

        m_RealtimeDamage = 0;
        m_RealtimeDamageProgress = 0;
        m_RealtimeDamageLabel.text = UIMgr.GetString("MSGV_COMMON_RATIO_BRACKET", m_RealtimeDamageProgress.ToString());
    }

    /// <summary>
    /// Moves the displayed percentage one unit toward the target per frame. Going from 40 to 43
    /// takes three frames. Star counts follow the shown value: exactly 100 gives three stars, at
    /// least BattleMgr.StarFactor_High gives two, and at least StarFactor_Low gives one.
    /// </summary>
    private void UpdateRealtimeDamageInfo()
    {
        // Once the value has caught up, the label is not rewritten.
        if (m_RealtimeDamage == m_RealtimeDamageProgress)
            return;

        if (m_RealtimeDamage > m_RealtimeDamageProgress)
            m_RealtimeDamageProgress++;
        else
            m_RealtimeDamageProgress--;

        // Stars are only switched on here, never off. A falling percentage leaves earlier stars
        // lit until InitRealtimeUI runs.
        if (GameMgr.Battle.IsStarContent())
        {
            int starCount = 0;
            if (m_RealtimeDamageProgress == 100)
                starCount = 3;
            else if (m_RealtimeDamageProgress >= BattleMgr.StarFactor_High)
                starCount = 2;
            else if (m_RealtimeDamageProgress >= BattleMgr.StarFactor_Low)
                starCount = 1;

            for (int i = 0; i < starCount; i++)
            {
                if (!m_StarIcon[i].gameObject.activeSelf)
                    m_StarIcon[i].gameObject.SetActive(true);
            }
        }

        m_RealtimeDamageLabel.text = UIMgr.GetString("MSGV_COMMON_RATIO_BRACKET", m_RealtimeDamageProgress.ToString());
    }

    public void BattleFight()
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.BattleFight();
                else
                    m_BattleNormalUI.BattleFight();
                break;
        }

        // The star row appears only when fighting starts, and only for content that awards stars.
        // The pre-battle reward box is hidden for the rest of the fight.
        UtilGameObject.SetActive(m_StarBG.gameObject, GameMgr.Battle.IsStarContent());
        UtilGameObject.SetActive(m_RewardInfo.gameObject, false);
        RecalcPosition();
    }

    /// <summary>
    /// Hands the selected storage to the caller, marks it as started, and moves the selection to
    /// the next storage that can still be dropped. It returns null when no unit is selected, when
    /// the list is empty, or when the selected storage has already been started.
    /// </summary>
    public StorageInfo DropBattleUnit()
    {
        if (m_SelectStorageIndex == int.MaxValue)
            return null;
        if (m_BattleStorageList.Count == 0)
            return null;

        // Elsewhere in this class the index is either int.MaxValue (handled above) or a position
        // set inside the list.
        StorageInfo info = m_BattleStorageList[m_SelectStorageIndex];
        if (info == null || info.m_BattleStart)
            return null;

        info.m_BattleStart = true;
        // Stepping past the dropped slot first makes SetNextDropUnit search forward from the next
        // slot, wrapping around.
        m_SelectStorageIndex++;
        SetNextDropUnit();
        UpdateBattleUnitSlot();
        return info;
    }

    /// <summary>
    /// Searches at most Count positions, starting at m_SelectStorageIndex and wrapping past the
    /// end. When the scan crosses the end and the hero is still Ready and alive, the hero becomes
    /// the selection instead. For example, with three storages and a start of 2 where slot 2 has
    /// already started, position 3 selects the hero. After the hero has dropped, position 3 wraps
    /// to slot 0. If nothing is found, the selection is cleared and the battle area is refreshed.
    /// </summary>
    public void SetNextDropUnit()
    {
        bool bFound = false;
        // With a start of int.MaxValue, the bound Count + int.MaxValue wraps negative in unchecked
        // arithmetic, so the loop never runs.
        for (int i = m_SelectStorageIndex; i < m_BattleStorageList.Count + m_SelectStorageIndex; i++)
        {
            int idx = i;
            if (idx >= m_BattleStorageList.Count)
            {
                // A hero that is not Ready, or is dead, cannot be redeployed, so the scan wraps
                // back into the list.
                if (m_eHeroState != BattleHeroState.Ready || (m_HeroInfo != null && m_HeroInfo._IsDead))
                {
                    idx = i - m_BattleStorageList.Count;
                }
                else
                {
                    // The hero branch leaves bFound false, so the block below still runs and
                    // redraws the battle area for the hero selection.
                    m_bSelectHero = true;
                    m_SelectStorageIndex = int.MaxValue;
                    break;
                }
            }

            StorageInfo info = m_BattleStorageList[idx];
            if (info != null && !info.m_BattleStart)
            {
                m_SelectStorageIndex = idx;
                bFound = true;
                break;
            }
        }

        if (!bFound)
        {
            m_SelectStorageIndex = int.MaxValue;
            ProcessBattleArea();
        }
    }

    /// <summary>
    /// True when something can be dropped next, either a unit slot or the hero.
    /// </summary>
    public bool IsSelectDropUnit()
    {
        return m_SelectStorageIndex != int.MaxValue || m_bSelectHero;
    }

    /// <summary>
    /// Group index 0 is the hero, which switches to Die. Any other group changes a unit count. The
    /// normal panel looks up the slot whose stored group matches, while the defence panel uses the
    /// group index as the slot index directly.
    /// </summary>
    public void RefreshDieUI(byte GroupIndex, bool bDie)
    {
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GroupIndex == 0)
                    SetHeroState(BattleHeroState.Die);
                else if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    m_BattleDefenceUI.SetBattleUnitSlotCount(GroupIndex, bDie);
                else
                    m_BattleNormalUI.SetBattleUnitSlotCount(GroupIndex, bDie);
                break;
        }
    }

    /// <summary>
    /// Works only while the hero is selected. The scan restarts from slot 0 and selects the first
    /// storage not yet started.
    /// </summary>
    public bool DropHero()
    {
        if (!m_bSelectHero)
            return false;

        m_bSelectHero = false;
        m_SelectStorageIndex = 0;
        // Starting at 0 keeps every scanned position inside the list, so the hero branch of
        // SetNextDropUnit cannot reselect the hero being dropped.
        SetNextDropUnit();
        // SetHeroState runs after the scan. It redraws the hero slot with selection already
        // cleared and then stores Drop.
        SetHeroState(BattleHeroState.Drop);
        UpdateBattleUnitSlot();
        return true;
    }

    /// <summary>
    /// Only the Normal and Practice kinds touch the hero slot. In other kinds only the stored state
    /// changes. Entering SkillSelect opens the tooltip for m_TooltipSkillTID at the hero's first
    /// skill level and shows the hero's range effect. Any other state hides that effect. The state
    /// field is written last, so the calls above still see the old m_eHeroState.
    /// </summary>
    public void SetHeroState(BattleHeroState eState)
    {
        if (m_eBattleKind == BattleMgr.BattleKind.Normal || m_eBattleKind == BattleMgr.BattleKind.Practice)
        {
            m_BattleNormalUI.RefreshBattleHeroSlot(eState, m_bSelectHero);
            m_BattleNormalUI.RefreshHeroActiveSkillCount();

            // Reads m_HeroInfo._SkillLvs[0], so a hero must be loaded whenever SkillSelect is
            // requested.
            if (eState == BattleHeroState.SkillSelect)
                ShowSkillToolTip(m_TooltipSkillTID, m_HeroInfo._SkillLvs[0]);

            CreatureHero hero = GameMgr.Battle.m_BattleHero;
            if (hero != null)
                hero.ShowSkillUseRangeEffect(eState == BattleHeroState.SkillSelect);
        }
        m_eHeroState = eState;
    }

    /// <summary>
    /// Chooses what the terrain highlights. The drop area shows while the hero or a unit is
    /// selected. The skill area shows while the hero is selecting a target, or while the selected
    /// race skill is affordable. Other kinds return without touching the terrain.
    /// </summary>
    public void ProcessBattleArea()
    {
        if (m_eBattleKind != BattleMgr.BattleKind.Normal && m_eBattleKind != BattleMgr.BattleKind.Practice)
            return;

        bool bDropArea = m_bSelectHero || m_SelectStorageIndex != int.MaxValue;
        bool bSkillArea = m_eHeroState == BattleHeroState.SkillSelect;
        // The cost is the table MP, unless GameMgr.Skill.m_AddSkillManaMap has an entry, in which
        // case it is that entry plus PlusMP. With MP 5, a map value of 7 and PlusMP 2, the cost is
        // 9 and the area shows at 9 mana or more.
        if (!bSkillArea && m_SelectSkillTID != 0)
        {
            // An unknown TID returns before SetBattleArea, leaving the previous highlight in
            // place.
            TableSkillData tableSkill = GameMgr.TableSkill.Get(m_SelectSkillTID);
            if (tableSkill == null)
                return;

            int mana = tableSkill.MP;
            if (GameMgr.Skill.m_AddSkillManaMap.ContainsKey(tableSkill.TID))
            {
                mana = GameMgr.Skill.m_AddSkillManaMap[tableSkill.TID] + tableSkill.PlusMP;
            }
            if (mana <= GameMgr.Skill.m_nManaPoint)
                bSkillArea = true;
        }

        // Both flags are recomputed from scratch on every call.
        GameMgr.Terrain.SetBattleArea(bDropArea, bSkillArea);
    }

    /// <summary>
    /// Fills the tooltip for a skill at a level. When bCurLv is 0, a skill whose Type is not 1
    /// takes the level from the hero's _SkillLvs entry at the same position as the TID in the
    /// hero's SkillTID list, and stays 0 if the TID is absent. Type 1, or no hero, uses the
    /// player's skill upgrade level. Value rows are keyed by TID plus level, so skill 1000 at level
    /// 3 reads row 1003.
    /// </summary>
    public void ShowSkillToolTip(uint uSkillTID, byte bCurLv = 0)
    {
        TableSkillData tableSkill = GameMgr.TableSkill.Get(uSkillTID);
        if (tableSkill == null)
            return;

        if (bCurLv == 0)
        {
            if (tableSkill.Type != 1 && m_HeroInfo != null)
            {
                TableObjectData tableObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
                if (tableObject != null)
                {
                    for (int i = 0; i < tableObject.SkillTID.Count; i++)
                    {
                        if (uSkillTID == tableObject.SkillTID[i])
                        {
                            bCurLv = m_HeroInfo._SkillLvs[i];
                            break;
                        }
                    }
                }
            }
            else
            {
                bCurLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Skill, uSkillTID);
            }
        }

        // Without the main value row the tooltip is not opened at all. Added-skill and child rows
        // are optional and skipped when missing.
        TableSkillValueData skillValue = GameMgr.TableSkillValue.Get(uSkillTID + bCurLv);
        if (skillValue == null)
            return;

        // UIMgr.GetSkillTooltipString fills the tooltip's Tooltip text from these rows, in list
        // order: main skill, its added skills, the child skill, then the child's added skills.
        List<TableSkillValueData> skillValueList = new List<TableSkillValueData>();
        skillValueList.Add(skillValue);
        for (int i = 0; i < tableSkill.AddSkillTID.Count; i++)
        {
            skillValue = GameMgr.TableSkillValue.Get(tableSkill.AddSkillTID[i] + bCurLv);
            if (skillValue == null)
                continue;
            skillValueList.Add(skillValue);
        }

        if (tableSkill.ChildSkillTID != 0)
        {
            TableSkillData tableChildSkill = GameMgr.TableSkill.Get(tableSkill.ChildSkillTID);
            if (tableChildSkill != null)
            {
                skillValue = GameMgr.TableSkillValue.Get(tableSkill.ChildSkillTID + bCurLv);
                if (skillValue != null)
                    skillValueList.Add(skillValue);

                for (int i = 0; i < tableChildSkill.AddSkillTID.Count; i++)
                {
                    skillValue = GameMgr.TableSkillValue.Get(tableChildSkill.AddSkillTID[i] + bCurLv);
                    if (skillValue == null)
                        continue;
                    skillValueList.Add(skillValue);
                }
            }
        }

        if (tableSkill.ChildSkillTID != 0)
        {
            skillValue = GameMgr.TableSkillValue.Get(tableSkill.ChildSkillTID + bCurLv);
            if (skillValue != null)
                skillValueList.Add(skillValue);
        }

        // Zeroing the show timer restarts the 2 s auto-hide from the moment of each new display.
        m_SkillToolTip.SetActive(true);
        m_TooltipTopLabel.text = UIMgr.GetString(tableSkill.UseTip);
        m_TooltipNameLabel.text = UIMgr.GetString(tableSkill.Name);
        m_TooltipInfoLabel.text = UIMgr.GetSkillTooltipString(skillValueList, tableSkill.Tooltip, string.Empty);
        m_TooltipShowTIme = 0f;
    }

    /// <summary>
    /// Clears all tooltip state, including a pending press, so a press that is still held does not
    /// reopen the tooltip on the next frame.
    /// </summary>
    public void HideSkillToolTip()
    {
        m_SkillToolTip.SetActive(false);
        m_TooltipShowTIme = 0f;
        m_TooltipPressTIme = 0f;
        m_TooltipPress = false;
    }

    /// <summary>
    /// Coroutine that flies a mana particle from a start point to the active panel's mana icon
    /// along a curve through three points, lasting about one second. It then bursts a copy of the
    /// icon effect and credits nMP through GameMgr.Skill.AddSkillMana. Mana is added only at the
    /// end, so a coroutine stopped early never adds it.
    /// </summary>
    public IEnumerator AddManaPoint(int nMP, Vector3 kStartPos)
    {
        float fTime = 0f;
        // If the effect cannot be loaded, the coroutine ends here and no mana is added.
        EffectMgr.EffectLoad kEffect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Mana_01", Vector3.zero, 1f, float.MaxValue, null);
        if (kEffect == null)
            yield break;

        ParticleScaler kScaler = UtilGameObject.GetComponentForce<ParticleScaler>(kEffect.m_GameObject);
        kScaler.SetEffectScale(1f, InputMgr.s_LayerUI, 0f);

        // p1 is the start in UI space. In defence battles it is derived from the timer gauge's
        // world position scaled by ScreenHeight and halved. Otherwise kStartPos is projected from
        // the game camera and shifted by the half-screen vector, as in UpdateSkillTimer.
        Vector3 vPosSrc = Vector3.zero;
        Vector2 p1 = Vector2.zero;
        if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
        {
            vPosSrc = m_BattleDefenceUI.TimerGaugePos;
            p1 = new Vector3(vPosSrc.x * GameMgr.UI.ScreenHeight, vPosSrc.y * GameMgr.UI.ScreenHeight) * 0.5f;
        }
        else
        {
            vPosSrc = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(kStartPos);
            p1 = new Vector3(vPosSrc.x * GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio, vPosSrc.y * GameMgr.UI.m_AnchorScript.m_fScreenWidthRatio) - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;
        }

        GameObject manaIcon = null;
        GameObject manaEffect = null;
        Vector3 vPosDest = Vector3.zero;
        // Only the Normal and Practice kinds name a destination icon. In other kinds vPosDest
        // stays zero and the check below ends the coroutine.
        switch (m_eBattleKind)
        {
            case BattleMgr.BattleKind.Normal:
            case BattleMgr.BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                {
                    vPosDest = m_BattleDefenceUI.ManaIcon.transform.position;
                    manaIcon = m_BattleDefenceUI.ManaIcon;
                    manaEffect = m_BattleDefenceUI.ManaEffect;
                }
                else
                {
                    vPosDest = m_BattleNormalUI.ManaIcon.transform.position;
                    manaIcon = m_BattleNormalUI.ManaIcon;
                    manaEffect = m_BattleNormalUI.ManaEffect;
                }
                break;
        }

        // With no mana icon for the current battle kind, the mana flies nowhere and AddSkillMana
        // is not called.
        if (vPosDest.Equals(Vector3.zero))
            yield break;

        // The destination goes through the same ScreenHeight and half scaling that the defence
        // start point uses.
        Vector2 p3 = new Vector3(vPosDest.x * GameMgr.UI.ScreenHeight, vPosDest.y * GameMgr.UI.ScreenHeight) * 0.5f;

        kEffect.m_GameObject.transform.parent = GameMgr.ProcGame.m_MainUIRoot.transform;
        kEffect.m_GameObject.transform.localPosition = p1;

        float fScaleMenu = GameMgr.ProcGame.m_fHUDMenuScale;
        Vector3 vecScale = new Vector3(fScaleMenu, fScaleMenu, fScaleMenu);

        // The control point p2 is p1 shifted randomly by up to half the flight distance on each
        // axis. With p1 and p3 400 units apart, each offset lies in [-200, 200], which makes each
        // flight bend differently.
        float fRandomRange = (p3 - p1).magnitude * 0.5f;
        float fRandomResultX = UnityEngine.Random.Range(-fRandomRange, fRandomRange);
        float fRandomResultY = UnityEngine.Random.Range(-fRandomRange, fRandomRange);
        Vector2 p2 = new Vector2(p1.x + fRandomResultX, p1.y + fRandomResultY);

        // Waits one frame after reparenting before showing the effect.
        yield return null;

        kEffect.m_GameObject.SetActive(true);
        // fTime grows by deltaTime after each placement, so the last sample lands just below t =
        // 1. z is pinned at 5 on every frame.
        while (fTime < 1f)
        {
            yield return null;
            Vector2 vecCurve = BezierCurve.ComputeBezier3(p1, p2, p3, fTime);
            kEffect.m_GameObject.transform.localPosition = new Vector3(vecCurve.x, vecCurve.y, 5f);
            kEffect.m_GameObject.transform.localScale = vecScale;
            fTime += Time.deltaTime;
        }

        // Clones the panel's hidden mana-icon effect under the icon and destroys the clone after
        // one second. The original stays hidden as a template.
        GameObject kUIEffect = Instantiate<GameObject>(manaEffect);
        kUIEffect.transform.parent = manaIcon.transform;
        kUIEffect.transform.localPosition = Vector3.zero;
        kUIEffect.transform.localScale = Vector3.one;
        kUIEffect.SetActive(true);
        Destroy(kUIEffect, 1f);

        kEffect.RecycleEffect();
        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.GushExp, 0.1f);
        GameMgr.Skill.AddSkillMana(nMP);
    }

    /// <summary>
    /// Non-ancient battles end immediately. Otherwise stage info and reward steps are recalculated
    /// once before yielding.
    /// </summary>
    public IEnumerator CheckAncientUI()
    {
        if (m_eBattleType != BattleType.Ancient)
            yield break;

        RefreshAncientStageInfo();
        yield return null;
    }

    /// <summary>
    /// Starts or restarts an on-screen countdown. A duration of zero or less is ignored and returns
    /// null. With a target, an existing timer for the same skill and target is restarted at full
    /// length instead of being duplicated. Without a target, every call adds a new timer.
    /// </summary>
    public SkillTimerInfo AddSkillTimer(uint uSkillTID, Vector3 vPos, float fAffectTime, ObjectBase kTargetBase = null)
    {
        if (fAffectTime <= 0f)
            return null;

        if (kTargetBase != null)
        {
            for (int i = 0; i < m_SkillTimerList.Count; i++)
            {
                if (m_SkillTimerList[i].m_uSkillTID == uSkillTID && m_SkillTimerList[i].m_TargetBase == kTargetBase)
                {
                    // Setting both fields restarts the fill from empty, because UpdateSkillTimer
                    // divides remaining time by maximum time.
                    m_SkillTimerList[i].m_fMaxAffectTime = m_SkillTimerList[i].m_fAffectTime = fAffectTime;
                    return m_SkillTimerList[i];
                }
            }
        }

        // Creates a new frame from GameMgr.ProcGame.m_SkillTimer under the HUD root. The Timer
        // child supplies the sprite whose fill shows progress.
        SkillTimerInfo timerInfo = new SkillTimerInfo();
        GameMgr.UI.InitFrames(ref timerInfo.m_TimerObject, GameMgr.ProcGame.m_SkillTimer, GameMgr.ProcGame.m_HUDRoot, true, true);
        timerInfo.m_uSkillTID = uSkillTID;
        timerInfo.m_TimerSprite = timerInfo.m_TimerObject.transform.Find("Timer").GetComponent<UISprite>();
        // With a target, its local position at this moment is used, and the timer does not follow
        // the target afterwards.
        timerInfo.m_vPos = kTargetBase == null ? vPos : kTargetBase.m_Transform.localPosition;
        timerInfo.m_fMaxAffectTime = timerInfo.m_fAffectTime = fAffectTime;
        timerInfo.m_TargetBase = kTargetBase;
        m_SkillTimerList.Add(timerInfo);
        return timerInfo;
    }

    /// <summary>
    /// Removes the first timer with this skill TID whose object exists and is active, and returns
    /// whether one was found. Inactive or destroyed entries are passed over even when their TID
    /// matches.
    /// </summary>
    public bool RemoveSkillTimer(uint uSkillTID)
    {
        for (int i = 0; i < m_SkillTimerList.Count; i++)
        {
            if (m_SkillTimerList[i].m_TimerObject == null || !m_SkillTimerList[i].m_TimerObject.activeSelf)
                continue;

            if (m_SkillTimerList[i].m_uSkillTID == uSkillTID)
            {
                Destroy(m_SkillTimerList[i].m_TimerObject);
                m_SkillTimerList.Remove(m_SkillTimerList[i]);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Destroys every timer object and empties the list, including entries that UpdateSkillTimer
    /// had skipped.
    /// </summary>
    public void ClearSkillTimer()
    {
        for (int i = 0; i < m_SkillTimerList.Count; i++)
        {
            Destroy(m_SkillTimerList[i].m_TimerObject);
        }
        m_SkillTimerList.Clear();
    }

    /// <summary>
    /// Flips the back button to its Ready face. It is ignored while GameMgr.Loading.IsClosed() is
    /// true or a tutorial is playing.
    /// </summary>
    public void Callback_BattleBackReady()
    {
        if (GameMgr.Loading.IsClosed() || GameMgr.Tutorial.IsPlayTutorial())
            return;

        UpdateBackState(BattleBackState.Ready);
    }

    /// <summary>
    /// Playable kinds run GameMgr.Battle.BattleBack as a coroutine on this component. Other kinds
    /// end the battle directly through SendBattleEnd.
    /// </summary>
    public void Callback_BattleBackAction()
    {
        HideSkillToolTip();
        UpdateBackState(BattleBackState.Action);

        if (m_eBattleKind == BattleMgr.BattleKind.Normal || m_eBattleKind == BattleMgr.BattleKind.Practice)
            StartCoroutine(GameMgr.Battle.BattleBack());
        else
            GameMgr.Battle.SendBattleEnd();
    }

    /// <summary>
    /// Selects a unit slot for dropping. It is ignored outside battle play, during a tutorial, for
    /// a slot that has already started, and for the slot already selected. Choosing a unit clears
    /// the command, skill and hero selections, and drops a pending hero skill target back to Drop.
    /// </summary>
    public void Callback_Unit(GameObject kGameObject)
    {
        HideSkillToolTip();
        if (!GameMgr.Battle.IsPlayBattleState() || GameMgr.Tutorial.IsPlayTutorial())
            return;

        UI_Data uiData = kGameObject.GetComponent<UI_Data>();
        if (uiData == null)
            return;

        // m_Int32 is the slot index written by SetBattleUnitSlot, and the slot index equals the
        // list index.
        StorageInfo info = m_BattleStorageList[uiData.m_Int32];
        if (info == null || info.m_BattleStart)
            return;

        if (m_SelectStorageIndex == uiData.m_Int32)
            return;

        m_SelectStorageIndex = uiData.m_Int32;
        m_SelectCommandIndex = int.MaxValue;
        m_SelectSkillTID = 0;
        m_bSelectHero = false;

        if (m_eHeroState == BattleHeroState.SkillSelect)
            SetHeroState(BattleHeroState.Drop);

        // Slots are redrawn first, then the skill bar, then the terrain highlight, all from the
        // new selection. The other selection callbacks use the same order.
        UpdateBattleUnitSlot();
        UpdateRaceSkillSlot();
        ProcessBattleArea();
    }

    /// <summary>
    /// Selects a race skill command. During a tutorial, the SelectRaceSkill step advances to
    /// UseRaceSkill and continues, earlier steps block the click, and later steps pass through.
    /// Clicking the selected command again does nothing rather than deselecting it.
    /// </summary>
    public void Callback_Command(GameObject kGameObject)
    {
        if (!GameMgr.Battle.IsPlayBattleState())
            return;

        if (GameMgr.Tutorial.IsPlayTutorial())
        {
            if (GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.SelectRaceSkill)
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.UseRaceSkill);
            else if (GameMgr.Tutorial.m_eBattleOccupationStep < TutorialMgr.BattleOccupationStep.UseRaceSkill)
                return;
        }

        // SetRaceSkillSlot stores the slot index in m_Int32 and the skill TID in m_UInt32.
        UI_Data uiData = kGameObject.GetComponent<UI_Data>();
        if (uiData == null)
            return;

        if (m_SelectCommandIndex == uiData.m_Int32)
            return;

        m_SelectStorageIndex = int.MaxValue;
        m_SelectCommandIndex = uiData.m_Int32;
        m_bSelectHero = false;
        m_SelectSkillTID = uiData.m_UInt32;

        if (m_eHeroState == BattleHeroState.SkillSelect)
            SetHeroState(BattleHeroState.Drop);

        UpdateBattleUnitSlot();
        UpdateRaceSkillSlot();
        ProcessBattleArea();
    }

    /// <summary>
    /// Selects the hero for dropping. The hero becomes the drop target only while it is Ready. In
    /// other states the click just clears the unit, command and skill selections. Clicking an
    /// already selected Ready hero does nothing.
    /// </summary>
    public void Callback_HeroSelect()
    {
        HideSkillToolTip();
        if (!GameMgr.Battle.IsPlayBattleState() || GameMgr.Tutorial.IsPlayTutorial())
            return;

        if (m_bSelectHero && m_eHeroState == BattleHeroState.Ready)
            return;

        if (m_eHeroState == BattleHeroState.Ready)
            m_bSelectHero = true;

        m_SelectSkillTID = 0;
        m_SelectStorageIndex = int.MaxValue;
        m_SelectCommandIndex = int.MaxValue;

        UpdateBattleUnitSlot();
        UpdateRaceSkillSlot();
        ProcessBattleArea();
    }

    /// <summary>
    /// Handles the hero's active skill button. It needs battle play, a hero state of Drop,
    /// SkillSelect or SkillUsed, tutorial progress at UseHeroSkill or later, and a hero that
    /// reports the skill as usable. A skill whose UseType bits are all zero is cast at once on the
    /// hero's own position. Any other skill enters SkillSelect so the player can choose a target.
    /// </summary>
    public void Callback_HeroActiveSkillClick()
    {
        if (!GameMgr.Battle.IsPlayBattleState())
            return;

        if (m_eHeroState == BattleHeroState.Ready || m_eHeroState == BattleHeroState.Die)
            return;

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleOccupation) && GameMgr.Tutorial.m_eBattleOccupationStep < TutorialMgr.BattleOccupationStep.UseHeroSkill)
            return;

        CreatureHero hero = GameMgr.Battle.m_BattleHero;
        if (hero == null)
            return;

        if (!hero.IsUseableActiveSkill())
            return;

        HideSkillToolTip();

        // UtilUnity.GetUIntFromBitArray reads the UseType bit array as one number. Zero means no
        // target has to be picked.
        if (UtilUnity.GetUIntFromBitArray(hero.m_HeroSkillData[0].UseType) == 0)
        {
            SkillParam skillParam = new SkillParam(SkillType.HeroActiveSkill);
            skillParam.m_SkillData = hero.m_HeroSkillData[0];
            skillParam.m_SkillValueData = hero.m_HeroSkillValueData[0];
            skillParam.m_UsePos = hero.m_Transform.localPosition;
            skillParam.m_Target = hero;
            hero.UseSkill(skillParam);
        }
        else
        {
            // SetHeroState(SkillSelect) reads this TID to open the skill tooltip.
            m_TooltipSkillTID = hero.m_HeroSkillData[0].TID;
            SetHeroState(BattleHeroState.SkillSelect);

            // The tutorial step moves to WaitHeroSkill only the first time. The flag keeps later
            // casts in the same session from repeating it.
            if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleOccupation) && !m_bTutorialHeroSkillUse)
            {
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.WaitHeroSkill);
                m_bTutorialHeroSkillUse = true;
            }
        }

        // The hero skill path clears every other selection, whichever branch ran.
        m_SelectSkillTID = 0;
        m_SelectStorageIndex = int.MaxValue;
        m_SelectCommandIndex = int.MaxValue;

        UpdateBattleUnitSlot();
        UpdateRaceSkillSlot();
        ProcessBattleArea();
    }

    /// <summary>
    /// Arms the tooltip for the pressed command. The tooltip is not shown here. Update opens it
    /// after 0.5 s of holding.
    /// </summary>
    public void Callback_Command_Press(GameObject kGameObject)
    {
        HideSkillToolTip();
        UI_Data uiData = kGameObject.GetComponent<UI_Data>();
        if (uiData == null)
            return;

        m_TooltipSkillTID = uiData.m_UInt32;
        m_TooltipPress = true;
    }

    /// <summary>
    /// The release only disarms the press while the battle is in its Ready state. In other states
    /// m_TooltipPress stays set, and Update opens the tooltip once 0.5 s has accumulated.
    /// HideSkillToolTip then clears it.
    /// </summary>
    public void Callback_Command_Release()
    {
        if (GameMgr.Battle.m_eState != BattleMgr.BattleState.Ready)
            return;

        m_TooltipPress = false;
        m_TooltipPressTIme = 0f;
        m_TooltipSkillTID = 0;
    }

    /// <summary>
    /// Starts an attack from the scout screen. Tutorials block it, and so does
    /// UtilGameUI.CheckAttackable. GuildWar and GuildRaid targets first ask for confirmation, and
    /// their OK button calls MsgCB_AttackClickOK. All other types send the ready request at once.
    /// </summary>
    public void Callback_Scout_Attack()
    {
        if (GameMgr.Tutorial.IsPlayTutorial())
            return;

        if (!UtilGameUI.CheckAttackable(m_BattleScoutUI.Type, true))
            return;

        switch (m_BattleScoutUI.Type)
        {
            case BattleType.GuildWar:
                {
                    MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_ATTACKCHECK", "MSG_BOX_CONTENTS_ATTACKCHECK", (MessageBox.CBFunc)null, MessageBox.MsgBoxStyle.Default, false);
                    param += new MessageBox.ButtonInfo(MsgCB_AttackClickOK, string.Empty, null, true);
                    // The second button has no callback.
                    param += new MessageBox.ButtonInfo(null, string.Empty, null, true);
                    GameMgr.Message.MessageBoxUI(param, false, true);
                }
                break;
            case BattleType.GuildRaid:
                {
                    MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_ATTACKCHECK", "&(UI_GUILDRAID_ATTACKCHECK)", (MessageBox.CBFunc)null, MessageBox.MsgBoxStyle.Default, false);
                    param += new MessageBox.ButtonInfo(MsgCB_AttackClickOK, string.Empty, null, true);
                    param += new MessageBox.ButtonInfo(null, string.Empty, null, true);
                    GameMgr.Message.MessageBoxUI(param, false, true);
                }
                break;
            default:
                GameMgr.ProcGame.SendBattleReady(m_BattleScoutUI.Type, m_BattleScoutUI.TargetID, true, 0);
                break;
        }
    }

    /// <summary>
    /// The shield button only shows a notice. It changes nothing.
    /// </summary>
    public void Callback_Scout_Shield()
    {
        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BATTLEVERSUS_CASHITEM_CASHSHILD"));
    }

    /// <summary>
    /// Bound to the memo button. Calling Submit triggers the input's own submit handling, which may
    /// include Callback_Scout_SubmitMemo.
    /// </summary>
    public void Callback_Scout_SubmitMemoByBtn(UIInput input)
    {
        input.Submit();
    }

    /// <summary>
    /// Saves the memo for the scouted target. Text equal to the input's default text is not sent,
    /// so an untouched placeholder never overwrites a stored memo.
    /// </summary>
    public void Callback_Scout_SubmitMemo(UIInput input)
    {
        if (input.defaultText.Equals(input.value))
            return;

        GameMgr.Guild.SetMemo((uint)m_BattleScoutUI.TargetID, input.value, string.Empty);
    }

    /// <summary>
    /// Shared by both confirmation boxes. It reads the type and target from the scout panel at the
    /// time OK is pressed.
    /// </summary>
    public void MsgCB_AttackClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.ProcGame.SendBattleReady(m_BattleScoutUI.Type, m_BattleScoutUI.TargetID, true, 0);
    }

    /// <summary>
    /// The flag is set before the request goes out, so that RefreshGuildRaidMemo opens the popup
    /// when the reply refreshes the memo.
    /// </summary>
    public void Callback_ClickGuildRaidMemoBtn()
    {
        m_BattleScoutUI.SendGuildRaidMemoInfo = true;
        GameMgr.Network.SendGuildRaidMemoInfo(ServerType.Game, (uint)GameMgr.ProcGame.m_uBattleTargetID);
    }

    public void Callback_ClickCloseGuildRaidMemoPopup()
    {
        m_BattleScoutUI.SetActiveGuildRaidMemoPopup(false);
    }

    /// <summary>
    /// Passes the inverse of the global markable flag. SetActiveGuildRaidFlagState writes that
    /// value back, so each click toggles the panel.
    /// </summary>
    public void Callback_ClickGuildRaidFlagPanelBtn()
    {
        m_BattleScoutUI.SetActiveGuildRaidFlagState(!GameMgr.Guild.m_GuildRaidMarkable);
    }

    /// <summary>
    /// Index 0 switches to removal mode, and RefreshGuildRaidFalgHelp changes the help text to
    /// match.
    /// </summary>
    public void Callback_ClickGuildRaidFlagBtn(int flagBtnIndex)
    {
        GameMgr.Guild.m_GuildRaidMarkingIndexSelected = (byte)flagBtnIndex;
        m_BattleScoutUI.RefreshGuildRaidFalgHelp();
    }

    /// <summary>
    /// Stores the memo for the current battle target. The empty third argument matches the other
    /// SetMemo call.
    /// </summary>
    public void Callback_SubmitMemo(string data)
    {
        GameMgr.Guild.SetMemo((uint)GameMgr.ProcGame.m_uBattleTargetID, data, string.Empty);
    }

    /// <summary>
    /// Leaves the scout screen. In a relay beyond its first stage, a confirmation box asks before
    /// giving up. Otherwise the exit runs at once.
    /// </summary>
    public void Callback_Scout_Back()
    {
        if (GameMgr.Tutorial.IsPlayTutorial())
            return;

        // GetRelayStageCount returns 1 for the first stage, so only later stages ask first.
        if (m_eBattleType == BattleType.Relay && GetRelayStageCount() != 1)
        {
            MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_BOX_TITLE_GOTOTOWN"), UIMgr.GetString("MSG_BOX_CONTENTS_RELAY_GIVEUP"), (MessageBox.CBFunc)null, MessageBox.MsgBoxStyle.Default, false);
            param += new MessageBox.ButtonInfo(MsgCB_RelayOut_OK, UIMgr.GetString("&(COMMON_QUIT)"), null, true);
            param += new MessageBox.ButtonInfo(null, string.Empty, null, true);
            GameMgr.Message.MessageBoxUI(param, false, true);
        }
        else
        {
            MsgCB_RelayOut_OK(null);
        }
    }

    /// <summary>
    /// Runs EndScouting as a coroutine on GameMgr.ProcGame, so the exit continues even if this
    /// screen closes.
    /// </summary>
    public void MsgCB_RelayOut_OK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.ProcGame.StartCoroutine(GameMgr.ProcGame.EndScouting());
    }

    /// <summary>
    /// Moves to another scout target. It is ignored during a tutorial or while
    /// GameMgr.Loading.IsClosed() is true. The wait indicator, the ScoutNext flag and the end
    /// request happen only when FindNextTarget returns true.
    /// </summary>
    public void Callback_Scout_Next()
    {
        if (GameMgr.Tutorial.IsPlayTutorial())
            return;

        if (GameMgr.Loading.IsClosed())
            return;

        if (GameMgr.ProcGame.FindNextTarget())
        {
            GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
            GameMgr.ProcGame.ScoutNext = true;
            GameMgr.Network.SendBattleScoutEnd(2);
        }
    }

    /// <summary>
    /// Cycles the defence speed Level1, Level2, Level3, then back to Level1. Only the battle type
    /// is checked, not the battle kind.
    /// </summary>
    public void Callback_ClickMagnification()
    {
        if (m_eBattleType != BattleType.Defence)
            return;

        switch (m_BattleDefenceUI.Timescale)
        {
            case GlobalType.Magnification.Level1:
                m_BattleDefenceUI.ApplyTimeScale(GlobalType.Magnification.Level2);
                break;
            case GlobalType.Magnification.Level2:
                m_BattleDefenceUI.ApplyTimeScale(GlobalType.Magnification.Level3);
                break;
            case GlobalType.Magnification.Level3:
                m_BattleDefenceUI.ApplyTimeScale(GlobalType.Magnification.Level1);
                break;
        }
    }

    /// <summary>
    /// Same press flow as Callback_Command_Press, for the hero's active skill frame.
    /// SetBattleHeroSlot stored the skill TID in its UI_Data.
    /// </summary>
    public void Callback_Active_Press(GameObject kGameObject)
    {
        HideSkillToolTip();
        if (GameMgr.Battle.m_eState == BattleMgr.BattleState.Ready)
            m_TooltipShowTIme = 0.5f;

        UI_Data uiData = kGameObject.GetComponent<UI_Data>();
        if (uiData == null)
            return;

        m_TooltipSkillTID = uiData.m_UInt32;
        m_TooltipPress = true;
    }

    public void Callback_Active_Release()
    {
        if (GameMgr.Battle.m_eState != BattleMgr.BattleState.Ready)
            return;

        m_TooltipPress = false;
        m_TooltipPressTIme = 0f;
        m_TooltipSkillTID = 0;
    }

    /// <summary>
    /// Press on a passive hero skill frame. It arms the tooltip with the TID that SetBattleHeroSlot
    /// stored, whatever the battle state.
    /// </summary>
    public void Callback_Passive_Press(GameObject kGameObject)
    {
        HideSkillToolTip();
        UI_Data uiData = kGameObject.GetComponent<UI_Data>();
        if (uiData == null)
            return;

        m_TooltipPress = true;
        m_TooltipSkillTID = uiData.m_UInt32;
    }

    /// <summary>
    /// Unlike the command and active releases, this always disarms the press, whatever the battle
    /// state.
    /// </summary>
    public void Callback_Passive_Release()
    {
        m_TooltipPress = false;
        m_TooltipPressTIme = 0f;
        m_TooltipSkillTID = 0;
    }

    /// <summary>
    /// Gives the 1-based position of the current target in the relay list. With a list [a, b, c]
    /// and target b, it returns 2. A target missing from the list returns Length + 1.
    /// </summary>
    private int GetRelayStageCount()
    {
        int stage = 0;
        for (; stage < GameMgr.PcOwn.BattleRelayInfo._Tid.Length; stage++)
        {
            if (GameMgr.PcOwn.BattleRelayInfo._Tid[stage] == (uint)GameMgr.ProcGame.m_uBattleTargetID)
                break;
        }
        return stage + 1;
    }

    /// <summary>
    /// Builds the title and sub-info line for the current battle. Everything is reset first. Then,
    /// per battle type, the target name is read from that type's table, written into the label and
    /// copied into GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm, which RefreshPcInfo later
    /// shows. Types with structures also get a destroyed/total counter.
    /// </summary>
    private void RefreshPvEInfo()
    {
        // The title shows for the Normal, Practice and Scout kinds. The sub-info line below omits
        // Practice.
        Func<BattleMgr.BattleKind, bool> isShowPvEInfo = (BattleMgr.BattleKind battleKind) =>
        {
            if (battleKind == BattleMgr.BattleKind.Normal || battleKind == BattleMgr.BattleKind.Practice || battleKind == BattleMgr.BattleKind.Scout)
                return true;
            return false;
        };

        // Everything starts empty or hidden, so a type not handled below leaves the title blank
        // and the extras hidden.
        m_PvEInfo.text = string.Empty;
        UtilGameObject.SetActive(m_PvEInfo.gameObject, isShowPvEInfo(m_eBattleKind));
        UtilGameObject.SetActive(m_SubInfo.gameObject, false);
        m_SubInfoLabel.text = string.Empty;
        UtilGameObject.SetActive(m_StructureMark, false);
        UtilGameObject.SetActive(m_RealtimeDamageLabel.gameObject, GameMgr.Battle.IsStarContent());
        UtilGameObject.SetActive(m_StarBG.gameObject, false);
        UtilGameObject.SetActive(m_AncientInfo, false);

        Func<BattleMgr.BattleKind, bool> isShowSubInfo = (BattleMgr.BattleKind battleKind) =>
        {
            if (battleKind == BattleMgr.BattleKind.Normal || battleKind == BattleMgr.BattleKind.Scout)
                return true;
            return false;
        };

        // Scout, Friendly, GuildWar, SingleRaid and GuildRaid show the structure counter. Relay
        // and Stair show stage progress instead.
        switch (m_eBattleType)
        {
            case BattleType.Scout:
            case BattleType.Friendly:
                RefreshStructureInfo();
                UtilGameObject.SetActive(m_SubInfo.gameObject, isShowSubInfo(m_eBattleKind));
                UtilGameObject.SetActive(m_StructureMark, isShowSubInfo(m_eBattleKind));
                break;
            case BattleType.GuildWar:
                RefreshStructureInfo();
                UtilGameObject.SetActive(m_SubInfo.gameObject, isShowSubInfo(m_eBattleKind));
                UtilGameObject.SetActive(m_StructureMark, isShowSubInfo(m_eBattleKind));
                UtilGameObject.SetActive(m_RealtimeDamageLabel.gameObject, isShowSubInfo(m_eBattleKind));
                break;
            // When the player's occupation info records a nonzero invasion TID, the invasion's
            // name replaces the base name. If that invasion row is missing, the title stays empty.
            case BattleType.Occupation:
                {
                    TableBattleOccupationData tableOccupation = GameMgr.TableBattleOccupation.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                    BattleOccupation occupation;
                    if (GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(tableOccupation.TID, out occupation))
                    {
                        if (occupation._InvasionTid == 0)
                        {
                            m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableOccupation.Name);
                        }
                        else
                        {
                            TableBattleOccupationInvasionData tableInvasion = GameMgr.TableBattleOccupationInvasion.Get(occupation._InvasionTid);
                            if (tableInvasion != null)
                                m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableInvasion.Name);
                        }
                    }
                    else
                    {
                        m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableOccupation.Name);
                    }
                }
                break;
            case BattleType.Rival:
                {
                    TableBattleRivalData tableRival = GameMgr.TableBattleRival.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                    m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableRival.Name);
                }
                break;
            case BattleType.SingleRaid:
                {
                    TableBattleSingleRaidData tableSingleRaid = GameMgr.TableBattleSingleRaid.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                    m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableSingleRaid.Name);
                    RefreshStructureInfo();
                    UtilGameObject.SetActive(m_SubInfo.gameObject, isShowSubInfo(m_eBattleKind));
                    UtilGameObject.SetActive(m_StructureMark, isShowSubInfo(m_eBattleKind));
                }
                break;
            // Relay progress reads as current stage over total stages, for example 2 of 5, built
            // from GetRelayStageCount and the relay TID list length.
            case BattleType.Relay:
                {
                    TableBattleRelayData tableRelay = GameMgr.TableBattleRelay.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                    m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableRelay.Name);
                    m_SubInfoLabel.text = UIMgr.GetString("MSG_BATTLE_RELAY_PROGRESS", GetRelayStageCount(), GameMgr.PcOwn.BattleRelayInfo._Tid.Length);
                    UtilGameObject.SetActive(m_SubInfo.gameObject, isShowSubInfo(m_eBattleKind));
                }
                break;
            // Uses the same progress message as Relay, filled with the current and maximum stair
            // levels.
            case BattleType.Stair:
                {
                    TableBattleStairData tableStair = GameMgr.TableBattleStair.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                    m_PvEInfo.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm = UIMgr.GetString(tableStair.Name);
                    m_SubInfoLabel.text = UIMgr.GetString("MSG_BATTLE_RELAY_PROGRESS", GameMgr.PcOwn.BattleStairInfo._Lv, GameMgr.PcOwn.BattleStairInfo._MaxLv);
                    UtilGameObject.SetActive(m_SubInfo.gameObject, isShowSubInfo(m_eBattleKind));
                }
                break;
            // The guild raid name only fills the label. Unlike the other types it is not copied
            // into the target name.
            case BattleType.GuildRaid:
                {
                    TableGuildRaidBaseData tableGuildRaid = GameMgr.TableGuildRaidBase.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                    if (tableGuildRaid != null)
                        m_PvEInfo.text = UIMgr.GetString(tableGuildRaid.Name);
                    RefreshStructureInfo();
                    UtilGameObject.SetActive(m_SubInfo.gameObject, isShowSubInfo(m_eBattleKind));
                    UtilGameObject.SetActive(m_StructureMark, isShowSubInfo(m_eBattleKind));
                }
                break;
            // Looks up the ancient difficulty row through the base row's Difficulty. If either
            // lookup fails, the method returns with the ancient box hidden.
            case BattleType.Ancient:
                {
                    TableBattleAncientBaseData tableAncientBase = GameMgr.TableBattleAncientBase.Get(GameMgr.PcOwn.BattleAncientInfo._Tid);
                    if (tableAncientBase == null)
                        return;
                    TableBattleAncientData tableAncient = GameMgr.TableBattleAncient.Get(tableAncientBase.Difficulty);
                    if (tableAncient == null)
                        return;

                    UtilGameObject.SetActive(m_AncientInfo, true);
                    m_AncientName.text = UIMgr.GetString(tableAncient.Name);
                    m_AncientRecommendLv.text = tableAncient.RecommendPCLv.ToString();
                    // Passing false keeps achieved rewards in the list. The grid is only rebuilt
                    // if m_AncientReward is already active at this point.
                    RefreshAncientInfo(false);
                }
                break;
        }
    }

    /// <summary>
    /// Fills the opponent box from the current battle target: hero icon, name, guild, level and
    /// trophies with thousands separators.
    /// </summary>
    private void RefreshPcInfo()
    {
        TableObjectData tableObject = GameMgr.TableObject.Get(GameMgr.PcOther.m_BattleTarget._MainHero);
        if (tableObject != null)
            GameMgr.Icon.SetIcon(m_PcHeroIcon, IconMgr.Type.Creature, tableObject.Icon);

        m_PcName.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetPcNm;
        m_PcGuildName.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._Guild._GuildNm;
        m_PcLv.text = GameMgr.Pc._PcOtherMgr.m_BattleTarget._Lv.ToString();
        m_PcTrophyLabel.text = UIMgr.MakeCommaNum(GameMgr.Pc._PcOtherMgr.m_BattleTarget._TargetTrophy);
    }

    /// <summary>
    /// Lists what a win would pay. A trophy row appears when either trophy value is nonzero. All
    /// three gold rows are always added, even at zero. Rune rows appear only when nonzero, and so
    /// does the battle stone row. Guild members also get a medal row, except in Relay, SingleRaid
    /// and Stair. The heading switches to the empty message when nothing nonzero was found.
    /// </summary>
    private void RefreshRewardInfo()
    {
        // Both grids are emptied first, so refreshing twice does not stack duplicate frames.
        m_RewardGrid.ClearGrid(true);
        m_RandRewardGrid.ClearGrid(true);

        bool bEmpty = true;
        // The trophy value is shown as a fraction of the victory and defeat trophy values.
        if (GameMgr.PcOther.m_nVictoryTrophy != 0 || GameMgr.PcOther.m_nDefeatTrophy != 0)
        {
            GridFrameResource trophyFrame = m_RewardGrid.GetFrameInstance();
            trophyFrame.SetIcon(IconResourceKind.Trophy, 0);
            trophyFrame.SetValue(UIMgr.MakeFraction((long)GameMgr.PcOther.m_nVictoryTrophy, (long)GameMgr.PcOther.m_nDefeatTrophy), GlobalValue.LABEL_WHITE);
            m_RewardGrid.AddToGrid(trophyFrame);
            bEmpty = false;
        }

        if (GameMgr.PcOther != null && GameMgr.PcOther.m_BattleRewardInfo != null)
        {
            for (int i = 0; i < 3; i++)
            {
                ulong money = GameMgr.PcOther.m_BattleRewardInfo._Money[i];
                if (money != 0)
                    bEmpty = false;

                GridFrameResource moneyFrame = m_RewardGrid.GetFrameInstance();
                moneyFrame.SetIcon(IconResourceKind.Gold, i);

                // Only Scout battles add the accumulated global money buff, taken from the
                // GlobalBuffType.BattleRewardMoney entry for this gold index.
                float fBonusPercent = 0f;
                if (m_eBattleType == BattleType.Scout)
                    fBonusPercent = GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(GlobalBuffType.BattleRewardMoney, (byte)i);

                // Both personal buff calls add to the same fAddValue through ref. The first
                // applies the general BattleReward buff and the second the buff for this battle
                // type. A positive total shows as the base amount plus a yellow bonus.
                float fAddValue = money * fBonusPercent;
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BattleReward, 0, 0, money, ref fAddValue);
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BattleReward, 0, (byte)GameMgr.ProcGame.m_eBattleType, money, ref fAddValue);
                moneyFrame.SetValue(fAddValue > 0f ? UIMgr.MakeAddStat(money, (ulong)fAddValue, new Color(1f, 1f, 0f)) : UIMgr.MakeCommaNum(money), GlobalValue.LABEL_WHITE);
                m_RewardGrid.AddToGrid(moneyFrame);
            }

            for (int i = 0; i < 5; i++)
            {
                if (GameMgr.PcOther.m_BattleRewardInfo._Rune[i] == 0)
                    continue;

                ulong rune = GameMgr.PcOther.m_BattleRewardInfo._Rune[i];
                GridFrameResource runeFrame = m_RewardGrid.GetFrameInstance();
                runeFrame.SetIcon(IconResourceKind.RuneFire, i);

                float fAddValue = 0f;
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BattleReward, 0, 0, rune, ref fAddValue);
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BattleReward, 0, (byte)GameMgr.ProcGame.m_eBattleType, rune, ref fAddValue);
                runeFrame.SetValue(fAddValue > 0f ? UIMgr.MakeAddStat(rune, (ulong)fAddValue, new Color(1f, 1f, 0f)) : UIMgr.MakeCommaNum(rune), GlobalValue.LABEL_WHITE);
                m_RewardGrid.AddToGrid(runeFrame);
                bEmpty = false;
            }

            if (GameMgr.PcOther.m_BattleRewardInfo._BattleStone > 0)
            {
                GridFrameResource stoneFrame = m_RewardGrid.GetFrameInstance();
                stoneFrame.SetIcon(IconResourceKind.BattleStone, 0);
                stoneFrame.SetValue(UIMgr.MakeCommaNum(GameMgr.PcOther.m_BattleRewardInfo._BattleStone), GlobalValue.LABEL_WHITE);
                m_RewardGrid.AddToGrid(stoneFrame);
                bEmpty = false;
            }

            // The medal row is a separate grid placed just below the fixed rows. Its y offset is
            // the row count times the row height, so four rows of 40 give -160.
            bool bShowMedal = GameMgr.Guild.IsGuildMember() && m_eBattleType != BattleType.Relay && m_eBattleType != BattleType.SingleRaid && m_eBattleType != BattleType.Stair;
            if (bShowMedal)
            {
                m_RandReward.gameObject.SetActive(true);
                GridFrameResource medalFrame = m_RandRewardGrid.GetFrameInstance();
                medalFrame.SetIcon(IconResourceKind.Medal, 0);
                medalFrame.SetValue(string.Empty, GlobalValue.LABEL_WHITE);
                m_RandRewardGrid.AddToGrid(medalFrame);
                m_RandReward.localPosition = new Vector3(0f, -m_RewardGrid.GridCount * m_RewardGrid.GridHeight, 0f);
                bEmpty = false;
            }
            else
            {
                m_RandReward.gameObject.SetActive(false);
            }
        }

        if (bEmpty)
            m_RewardLabel.text = UIMgr.GetString("MSG_BATTLE_EMPTYREWARD");
        else
            m_RewardLabel.text = UIMgr.GetString("&(UI_BATTLE_LOOT_REWARD)");
    }

    /// <summary>
    /// Rebuilds the ancient reward list. Each entry of DestoryPercent is a destruction step. The
    /// step needs ceil(total towers × percent / 100) destroyed towers, so 12 towers at 30% need
    /// ceil(3.6) = 4. Every nonzero item of the step's reward gets its own frame, tagged with that
    /// requirement and whether it is met. In battle (IsBattle) the steps already met are left out.
    /// </summary>
    private void RefreshAncientRewardInfo(bool IsBattle)
    {
        m_AncientGrid.ClearGrid(true);

        TableBattleAncientBaseData tableAncientBase = GameMgr.TableBattleAncientBase.Get(GameMgr.PcOwn.BattleAncientInfo._Tid);
        if (tableAncientBase == null)
            return;

        for (int i = 0; i < tableAncientBase.RewardTid.Count; i++)
        {
            uint rewardTid = tableAncientBase.RewardTid[i];
            uint destroyPercent = tableAncientBase.DestoryPercent[i];
            // Steps with no reward or a zero percent are skipped entirely and produce no frames.
            if (rewardTid == 0 || destroyPercent == 0)
                continue;

            float fStandardCount = (m_AncientMax * destroyPercent) * 0.01f;
            int standardCount = (int)fStandardCount;
            // Rounds up by hand. The truncated value is bumped when the float still has a
            // fractional part.
            if (standardCount < fStandardCount)
                standardCount++;

            TableRewardData tableReward = GameMgr.TableReward.Get(rewardTid);
            if (tableReward == null)
                continue;

            RewardInfo rewardInfo;
            UtilGameUI.TableRewardDataToRewardInfo(tableReward, out rewardInfo);
            if (rewardInfo == null)
                continue;

            // A step counts as achieved once the destroyed count reaches its requirement, so 4
            // destroyed of a required 4 is achieved.
            bool bAchieved = standardCount <= m_AncientNow;
            bool bShow = IsBattle ? !bAchieved : true;
            if (!bShow)
                continue;

            if (rewardInfo._Cash > 0)
            {
                GridAncientFrameResource cashFrame = m_AncientGrid.GetFrameInstance();
                cashFrame.SetIcon(IconResourceKind.GemPC, 0);
                cashFrame.SetValue(UIMgr.MakeCommaNum(rewardInfo._Cash), GlobalValue.LABEL_WHITE);
                cashFrame.SetStepValue((uint)standardCount, GlobalValue.LABEL_WHITE, bAchieved, Callback_RefreshAncientReward);
                m_AncientGrid.AddToGrid(cashFrame);
            }

            for (int j = 0; j < 3; j++)
            {
                ulong money = rewardInfo._Money[j];
                if (money == 0)
                    continue;

                GridAncientFrameResource moneyFrame = m_AncientGrid.GetFrameInstance();
                moneyFrame.SetIcon(IconResourceKind.Gold, j);
                moneyFrame.SetValue(UIMgr.MakeCommaNum(money), GlobalValue.LABEL_WHITE);
                moneyFrame.SetStepValue((uint)standardCount, GlobalValue.LABEL_WHITE, bAchieved, Callback_RefreshAncientReward);
                m_AncientGrid.AddToGrid(moneyFrame);
            }

            for (int j = 0; j < 5; j++)
            {
                uint rune = rewardInfo._Rune[j];
                if (rune == 0)
                    continue;

                GridAncientFrameResource runeFrame = m_AncientGrid.GetFrameInstance();
                runeFrame.SetIcon(IconResourceKind.RuneFire, j);
                runeFrame.SetValue(UIMgr.MakeCommaNum(rune), GlobalValue.LABEL_WHITE);
                runeFrame.SetStepValue((uint)standardCount, GlobalValue.LABEL_WHITE, bAchieved, Callback_RefreshAncientReward);
                m_AncientGrid.AddToGrid(runeFrame);
            }

            for (int j = 0; j < 5; j++)
            {
                uint ancientItem = rewardInfo._AncientItem[j];
                if (ancientItem == 0)
                    continue;

                GridAncientFrameResource itemFrame = m_AncientGrid.GetFrameInstance();
                itemFrame.SetIcon(IconResourceKind.SageStone, j);
                itemFrame.SetValue(UIMgr.MakeCommaNum(ancientItem), GlobalValue.LABEL_WHITE);
                itemFrame.SetStepValue((uint)standardCount, GlobalValue.LABEL_WHITE, bAchieved, Callback_RefreshAncientReward);
                m_AncientGrid.AddToGrid(itemFrame);
            }
        }
    }

    /// <summary>
    /// Re-reads destroyed and total tower counts, stores the current reward step and updates the
    /// fraction label. The reward grid is rebuilt only when it is visible.
    /// </summary>
    private void RefreshAncientInfo(bool IsBattle)
    {
        int deadCount, totalCount;
        GameMgr.Pc._PcOtherMgr.GetDeadTowerCount(out deadCount, out totalCount);
        m_AncientNow = (uint)deadCount;
        m_AncientMax = (uint)totalCount;

        // The percentage is computed in uint arithmetic before conversion, so 5 of 12 gives 500 /
        // 12 = 41, not 41.67. A total of zero makes this division throw.
        float fDestroyedRate = m_AncientNow * 100u / m_AncientMax;
        m_AncientRewardStep = GetAncientRewardStep(fDestroyedRate);
        m_AncientStageInfo.text = UIMgr.MakeFraction((long)m_AncientNow, (long)m_AncientMax);

        if (m_AncientReward.gameObject.activeSelf)
            RefreshAncientRewardInfo(IsBattle);
    }

    /// <summary>
    /// Writes destroyed/total into the sub-info label. It does nothing when there is no
    /// GameMgr.Pc._PcOtherMgr, or when the battle needs no structure info. Update calls it every
    /// frame.
    /// </summary>
    private void RefreshStructureInfo()
    {
        if (GameMgr.Pc._PcOtherMgr == null)
            return;

        if (!GameMgr.Battle.IsNeedStructureInfo())
            return;

        int deadCount, totalCount;
        GameMgr.Pc._PcOtherMgr.GetDeadTowerCount(out deadCount, out totalCount);
        m_SubInfoLabel.text = UIMgr.MakeFraction((long)deadCount, (long)totalCount);
    }

    /// <summary>
    /// Only sets the target percentage. Update then eases the label toward it one unit per frame.
    /// </summary>
    public void RefreshRealtimeDamageUI()
    {
        RefreshStructureInfo();
        m_RealtimeDamage = GameMgr.Battle.GetDestroyStructurePercent();
    }

    /// <summary>
    /// Called by name through InvokeRepeating. The kind check stops it from doing anything if the
    /// kind changes before Close cancels it.
    /// </summary>
    private void RefreshShieldTimer()
    {
        if (m_eBattleKind == BattleMgr.BattleKind.Scout && m_BattleScoutUI != null)
            m_BattleScoutUI.RefreshShieldTimer();
    }

    /// <summary>
    /// Positions the info boxes according to whether the opponent box is visible. The sub-info and
    /// reward boxes are moved under the PvP or non-PvP anchor and zeroed. The structure mark or
    /// sub-info box, and the damage label, are then aligned beside the sub-info label with a
    /// 10-unit gap.
    /// </summary>
    private void RecalcPosition()
    {
        if (m_SubInfo.gameObject.activeSelf)
        {
            if (m_PcInfo.activeSelf)
            {
                m_SubInfo.parent = m_SubInfoPvPPos;
                m_SubInfo.localPosition = Vector3.zero;
            }
            else
            {
                m_SubInfo.parent = m_SubInfoNonPvPPos;
                m_SubInfo.localPosition = Vector3.zero;
            }

            // MakePixelPerfect resizes the label to its current text before the neighbouring
            // widgets are aligned against it.
            m_SubInfoLabel.MakePixelPerfect();
            if (m_StructureMark.gameObject.activeSelf)
                NGUIUtil.MoveWidgetByAlign(m_StructureMark.transform, 4, m_SubInfoLabel.transform, 1, new Vector3(10f, 0f, 0f));
            else
                NGUIUtil.MoveWidgetByAlign(m_SubInfo, 1, m_SubInfoLabel.transform, 1);

            m_RealtimeDamageLabel.MakePixelPerfect();
            if (m_RealtimeDamageLabel.gameObject.activeSelf)
                NGUIUtil.MoveWidgetByAlign(m_SubInfoLabel.transform, 4, m_RealtimeDamageLabel.transform, 1, new Vector3(10f, 0f, 0f));
        }

        if (m_RewardInfo.gameObject.activeSelf)
        {
            if (m_PcInfo.activeSelf)
            {
                m_RewardInfo.parent = m_RewardPvPPos;
                m_RewardInfo.localPosition = Vector3.zero;
            }
            else
            {
                m_RewardInfo.parent = m_RewardNonPvPPos;
                m_RewardInfo.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Re-reads the tower counts and moves the reward step up one step at a time until it matches
    /// the new rate. Each step plays the alpha tween on the first frame whose required count equals
    /// the destroyed count. Going from step 1 to step 3 runs the loop twice. The step only rises
    /// here and never falls.
    /// </summary>
    private void RefreshAncientStageInfo()
    {
        int deadCount, totalCount;
        GameMgr.Pc._PcOtherMgr.GetDeadTowerCount(out deadCount, out totalCount);
        m_AncientNow = (uint)deadCount;
        m_AncientMax = (uint)totalCount;
        m_AncientStageInfo.text = UIMgr.MakeFraction((long)deadCount, (long)totalCount);

        // Uses the same integer percentage as RefreshAncientInfo, so a zero total throws here too.
        float fDestroyedRate = m_AncientNow * 100u / m_AncientMax;
        int rewardStep = GetAncientRewardStep(fDestroyedRate);
        while (m_AncientRewardStep < rewardStep)
        {
            m_AncientRewardStep++;
            if (m_AncientRewardStep > rewardStep)
                m_AncientRewardStep = rewardStep;

            // Only an exact match between a frame's requirement and the destroyed count triggers a
            // tween. A step passed by more than one tower in a single refresh finds no frame.
            for (int i = 0; i < m_AncientGrid.GridCount; i++)
            {
                GridAncientFrameResource frame = m_AncientGrid.GetFrameByIndex(i);
                if (frame != null && frame.m_StandardCount == m_AncientNow)
                {
                    frame.SetTweenAlpha(m_AncientRewardStep);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Counts how many thresholds in DestoryPercent the rate has passed. With [30, 60, 100], a rate
    /// of 20 gives 0, 45 gives 1 (30 ≤ 45 &lt; 60), 75 gives 2 and exactly 100 gives 3. A missing
    /// base row gives 0.
    /// </summary>
    private int GetAncientRewardStep(float nowDestroyedRate)
    {
        TableBattleAncientBaseData tableAncientBase = GameMgr.TableBattleAncientBase.Get(GameMgr.PcOwn.BattleAncientInfo._Tid);
        if (tableAncientBase == null)
            return 0;

        int count = tableAncientBase.DestoryPercent.Count;
        for (int i = 1; i < count; i++)
        {
            // Checked again on each pass. A rate below the first threshold returns 0 on the first
            // pass.
            if (tableAncientBase.DestoryPercent[0] > nowDestroyedRate)
                return 0;

            if (tableAncientBase.DestoryPercent[i - 1] <= nowDestroyedRate && tableAncientBase.DestoryPercent[i] > nowDestroyedRate)
                return i;
        }

        // The last step is reached only when the rate equals the final threshold exactly. The
        // loop's ranges are half-open and never include it.
        if (tableAncientBase.DestoryPercent[count - 1] == nowDestroyedRate)
            return count;

        return 0;
    }

    /// <summary>
    /// Called by a reward frame. It removes the frame at targetIndex, re-lays the grid and shows a
    /// notice with the step number formatted into the localized message.
    /// </summary>
    public void Callback_RefreshAncientReward(int targetIndex, int step)
    {
        GridAncientFrameResource frame = m_AncientGrid.GetFrameByIndex(targetIndex);
        if (frame != null)
            m_AncientGrid.RemoveChild(frame);

        m_AncientGrid.RefreshGrid();
        GameMgr.Message.NoticeMessageUI(string.Format(UIMgr.GetString("MSG_ANCIENT_REWARD_CHECK"), step));
    }

    /// <summary>
    /// Panel for defence battles. It shows up to eight unit slots for the next enemy wave, up to
    /// eight race defence skills, the mana counter, the wave countdown and the speed button. Its
    /// speed control sets the global Time.timeScale.
    /// </summary>
    public class BattleDefenceUI : BattleBaseUI
    {
        /// <summary>
        /// Built from this panel's own BackButton child, separate from the one in the normal panel.
        /// </summary>
        private BattleBackBtn m_BackBtn;

        // Top
        private GameObject m_UnitFrame;
        private GameObject m_ManaFrame;
        private UILabel m_ManaText;
        private UISprite m_ManaIcon;
        private GameObject m_ManaEffect;
        private Scaling m_ManaScaling;
        private UILabel m_TimerText;
        private UILabel m_MagnificationLabel;

        /// <summary>
        /// Eight wave slots named Unit_0 to Unit_7, zero-based, unlike the normal panel's Unit_1 to
        /// Unit_7. Each UI_Data keeps the wave's count in m_Int32 and the kills so far in
        /// m_SubInt32.
        /// </summary>
        private GameObject[] m_Units = new GameObject[8];
        private UISprite[] m_UnitIcons = new UISprite[8];
        private UILabel[] m_UnitCounts = new UILabel[8];
        private UI_Data[] m_UnitData = new UI_Data[8];
        /// <summary>
        /// Two anchors for the mana frame. The first is used with up to four skills and the second
        /// with more.
        /// </summary>
        private Transform[] m_ManaPos = new Transform[2];
        /// <summary>
        /// Current speed level. ApplyTimeScale and Clear reset it, and Callback_ClickMagnification
        /// reads it to pick the next level.
        /// </summary>
        private GlobalType.Magnification m_eTimescaleMag = GlobalType.Magnification.Level1;

        /// <summary>
        /// World position of the timer label. BattleUI.AddManaPoint starts the mana flight from
        /// here in defence battles.
        /// </summary>
        public Vector3 TimerGaugePos { get { return m_TimerText.transform.position; } }
        public Vector3 ManaFramePos { get { return m_ManaFrame.transform.position; } }

        public BattleBackBtn BackBtn { get { return m_BackBtn; } }
        public GameObject ManaIcon { get { return m_ManaIcon.gameObject; } }
        public GameObject ManaEffect { get { return m_ManaEffect; } }
        public GlobalType.Magnification Timescale { get { return m_eTimescaleMag; } }

        // Bottom
        private GameObject m_SkillFrame;
        private GameObject[] m_Skill = new GameObject[8];
        private GameObject[] m_SkillSelect = new GameObject[8];
        private UILabel[] m_SkillManaLabel = new UILabel[8];
        private UISprite[] m_SkillIcon = new UISprite[8];
        private TweenScale[] m_TweenSkillSelect = new TweenScale[8];
        private List<TableSkillData> m_RaceSkillTableList = new List<TableSkillData>();

        /// <summary>
        /// Finds every fixed child once. It hides the icon effect template and disables the Scaling
        /// component until PlayNeedManaDirect turns it on.
        /// </summary>
        public BattleDefenceUI(GameObject parent, GameObject root) : base(parent, root)
        {
            m_BackBtn = new BattleBackBtn(m_Transform.Find("BackButton").gameObject);

            m_UnitFrame = m_Transform.Find("UnitFrame").gameObject;
            for (int i = 0; i < 8; i++)
            {
                m_Units[i] = m_UnitFrame.transform.Find(string.Format("Unit_{0}", i)).gameObject;
                m_UnitIcons[i] = m_Units[i].transform.Find("Icon").GetComponent<UISprite>();
                m_UnitCounts[i] = m_Units[i].transform.Find("Count").GetComponent<UILabel>();
                m_UnitData[i] = m_Units[i].GetComponent<UI_Data>();
            }
            m_SkillFrame = m_Transform.Find("SkillFrame").gameObject;
            for (int i = 0; i < 8; i++)
            {
                m_Skill[i] = m_SkillFrame.transform.Find(string.Format("Skill_{0}", i)).gameObject;
                m_SkillSelect[i] = m_Skill[i].transform.Find("Select").gameObject;
                m_SkillManaLabel[i] = m_Skill[i].transform.Find("Text").GetComponent<UILabel>();
                m_SkillIcon[i] = m_Skill[i].transform.Find("Icon").GetComponent<UISprite>();
                m_TweenSkillSelect[i] = m_Skill[i].GetComponent<TweenScale>();
            }
            m_ManaFrame = m_SkillFrame.transform.Find("ManaFrame").gameObject;

            for (int i = 0; i < 2; i++)
            {
                m_ManaPos[i] = m_SkillFrame.transform.Find(string.Format("ManaPos{0}", i + 1));
            }


            m_ManaScaling = m_ManaFrame.GetComponent<Scaling>();
            m_ManaScaling.enabled = false;

            m_ManaText = m_ManaFrame.transform.Find("Text").GetComponent<UILabel>();
            m_ManaIcon = m_ManaFrame.transform.Find("Icon").GetComponent<UISprite>();
            m_ManaEffect = m_ManaFrame.transform.Find("Icon/FX_Ui_Mana_Icon").gameObject;
            m_ManaEffect.SetActive(false);
            m_TimerText = m_Transform.Find("TimerBG/Label").GetComponent<UILabel>();
            m_MagnificationLabel = m_Transform.Find("FastButton/MagnificationLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Runs on each SetShow(true). It starts the ready countdown from DefReadyTimeLimitSec,
        /// loads the race defence skills, fills the slots for wave 0 and resets the speed to
        /// Level1.
        /// </summary>
        public override void Init(object[] _param = null)
        {
            m_fBattleLimitTime = GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.DefReadyTimeLimitSec);
            SetTimeText((int)m_fBattleLimitTime);

            // Skills are loaded here and the slots are drawn later by SetRaceSkillSlot, which
            // reads this list.
            InitSkillList();

            SetWaveCount(0);

            ApplyTimeScale();
        }

        public void BattleFight()
        {
            // 배틀 시작시에는 다음 웨이브의 끝나는 시간으로 셋팅해준다. 이렇게 하지 않으면 첫 웨이브의 준비시간을 98이 보여진다.(100(시작시간)-정보패킷을 받는시간(2))
            m_fBattleLimitTime = GameMgr.Battle.m_WaveEndTime;
        }

        /// <summary>
        /// Collects the race's defence skills that the main building level has unlocked, keeping
        /// table order without sorting. If the race row is missing, the previous list is kept,
        /// because Clear comes after the lookup.
        /// </summary>
        private void InitSkillList()
        {
            TableRaceData tableRaceData = GameMgr.TableRace.Get((uint)GameMgr.PcOwn.Race);
            if (tableRaceData == null)
                return;
            m_RaceSkillTableList.Clear();
            for (int i = 0; i < tableRaceData.DefenceSkillTID.Count; ++i)
            {
                TableSkillData tableSkill = GameMgr.TableSkill.Get(tableRaceData.DefenceSkillTID[i]);
                if (tableSkill == null)
                    continue;
                // A skill unlocks once the main building level reaches the skill's OpenLv. A level
                // of 5 and an OpenLv of 5 include the skill.
                if(GameMgr.PcOwn.GetStructureLevel(StructureKind.MainBuilding) < tableSkill.OpenLv)
                    continue;
                m_RaceSkillTableList.Add(tableSkill);
            }
        }

        /// <summary>
        /// Restores normal game speed. The 2x or 3x setting changes the global Time.timeScale, so
        /// it has to be undone when the screen closes.
        /// </summary>
        public void Clear()
        {
            Time.timeScale = 1f;
            m_eTimescaleMag = GlobalType.Magnification.Level1;
        }

        /// <summary>
        /// Negative values are clamped to zero. The label is only written in the Init, Ready and
        /// Fight battle states, and keeps its last text otherwise.
        /// </summary>
        protected override void SetTimeText(int nBattleRemainTime)
        {
            if (nBattleRemainTime < 0)
                nBattleRemainTime = 0;

            if (GameMgr.Battle.m_eState == BattleMgr.BattleState.Init ||
                GameMgr.Battle.m_eState == BattleMgr.BattleState.Ready ||
                GameMgr.Battle.m_eState == BattleMgr.BattleState.Fight)
            {
                m_TimerText.text = UIMgr.GetString("MSG_BATTLE_DEFENCE_WAVE_TIMER_READY", UIMgr.MakeTimeString(nBattleRemainTime));
            }
        }

        /// <summary>
        /// Waves up to MaxWaveCount pass through. Exactly MaxWaveCount reaches SetNextWaveUnitSlot,
        /// which hides the unit frame.
        /// </summary>
        public void SetWaveCount(int wave)
        {
            if (wave > GameMgr.Battle.MaxWaveCount)
                return;

            // 한번에 웨이브 유닛슬롯을 갱신해준다
            SetNextWaveUnitSlot(wave);
        }

        /// <summary>
        /// Returns ManaGet from the first wave entry whose Wave equals the argument, or 0 when no
        /// entry matches.
        /// </summary>
        public byte GetRewardMana(int wave)
        {
            for (int i = 0; i < GameMgr.Battle.DefenceWaveList.Count; ++i)
            {
                if (GameMgr.Battle.DefenceWaveList[i].Wave != wave)
                    continue;
 
                return GameMgr.Battle.DefenceWaveList[i].ManaGet;
            }

            return 0;
        }

        // 다음 웨이브의 유닛 슬롯셋팅, 최대 8개까지
        private void SetNextWaveUnitSlot(int wave)
        {
            // Out-of-range waves hide the whole unit frame instead of leaving the previous wave's
            // units on screen.
            if (wave < 0 || wave >= GameMgr.Battle.MaxWaveCount)
            {
                m_UnitFrame.SetActive(false);
                return;
            }

            UtilGameObject.SetActive(m_UnitFrame, true);
            int count = 0;
            for (uint i = 0; i < 8; i++)
            {
                // With a wave TID of 500, the rows read are 501, 502 and so on up to 508. The
                // first missing row ends the loop.
                TableBattleDefenceWaveShipData tableWave = GameMgr.TableBattleDefenceWaveShip.Get(GameMgr.Battle.DefenceWaveList[wave].TID + i + 1);	// 레코드는 1부터 시작
                if (tableWave == null)
                    break;

                TableObjectData tableObj = GameMgr.TableObject.Get(tableWave.UnitTid);
                ShowUnitSlot(count, (int)tableWave.UnitCnt, tableObj.Race, tableObj.Icon);
                ++count;
            }

            // Slots after the last filled one are hidden, so a wave with fewer ships than the
            // previous wave leaves no stale icons.
            for (int i = count; i < 8; i++)
            {
                HideUnitSlot(i);
            }
        }

        /// <summary>
        /// The group index is used as the slot index directly. Each call adds one to the kill
        /// count, whatever bDie is, and the label shows the remainder. A slot of 10 shows 7 after
        /// three calls.
        /// </summary>
        public void SetBattleUnitSlotCount(byte GroupIndex, bool bDie)
        {
            m_UnitData[GroupIndex].m_SubInt32 += 1;
            m_UnitCounts[GroupIndex].text = UIMgr.MakeCommaNum((m_UnitData[GroupIndex].m_Int32 - m_UnitData[GroupIndex].m_SubInt32));
        }

        /// <summary>
        /// Resets the kill count to zero and shows the full count for a fresh wave slot.
        /// </summary>
        private void ShowUnitSlot(int idx, int count, byte race, string iconName)
        {
            UtilGameObject.SetActive(m_Units[idx], true);
            m_UnitData[idx].m_Int32 = count;
            m_UnitData[idx].m_SubInt32 = 0;
            m_UnitCounts[idx].text = UIMgr.MakeCommaNum(count);

            GameMgr.Icon.SetIcon(m_UnitIcons[idx], IconMgr.Type.Creature, iconName);
        }

        private void HideUnitSlot(int idx)
        {
            UtilGameObject.SetActive(m_Units[idx], false);
        }


        /// <summary>
        /// Redraws the skill bar from m_RaceSkillTableList. All eight slots are hidden first, and
        /// then one slot is shown per listed skill. Each shown slot gets its cost label, gray state
        /// and cleared selection. UI_Data stores the slot index and TID that Callback_Command
        /// reads.
        /// </summary>
        public void SetRaceSkillSlot()
        {
            for (int idx = 0; idx < 8; ++idx)
            {
                m_Skill[idx].SetActive(false);
            }

            for (int idx = 0; idx < m_RaceSkillTableList.Count; ++idx)
            {
                TableSkillData tableSkill = m_RaceSkillTableList[idx];
                if (tableSkill == null)
                    continue;

                // The cost rule matches ProcessBattleArea: table MP, unless m_AddSkillManaMap has
                // an entry, in which case that entry plus PlusMP. The icon is grayed while the
                // cost exceeds current mana.
                m_Skill[idx].SetActive(true);

                int mana = tableSkill.MP;
                if (GameMgr.Skill.m_AddSkillManaMap.ContainsKey(tableSkill.TID))
                {
                    mana = GameMgr.Skill.m_AddSkillManaMap[tableSkill.TID] + tableSkill.PlusMP;
                }
                m_SkillManaLabel[idx].text = mana.ToString();
                GameMgr.Icon.SetIcon(m_SkillIcon[idx], IconMgr.Type.Creature, tableSkill.Icon);
                m_SkillIcon[idx].GrayScale(mana > GameMgr.Skill.m_nManaPoint);

                m_Skill[idx].GetComponent<UI_Data>().m_Int32 = idx;
                m_Skill[idx].GetComponent<UI_Data>().m_UInt32 = tableSkill.TID;

                m_SkillSelect[idx].SetActive(false);

                m_TweenSkillSelect[idx].enabled = false;
                m_TweenSkillSelect[idx].transform.localScale = Vector3.one;
            }

            // Four skills or fewer use ManaPos1. Five or more move the mana frame to ManaPos2.
            int iParentIndex = m_RaceSkillTableList.Count <= 4 ? 0 : 1;
            m_ManaFrame.transform.parent = m_ManaPos[iParentIndex];
            m_ManaFrame.transform.localPosition = Vector3.zero;
            m_ManaFrame.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Per-selection refresh of cost, gray state and highlight. Passing int.MaxValue, which
        /// means no command, highlights nothing.
        /// </summary>
        public void UpdateRaceSkillSlot(int nSelectedIdx)
        {
            for (int idx = 0; idx < m_RaceSkillTableList.Count; ++idx)
            {
                TableSkillData tableSkill = m_RaceSkillTableList[idx];
                if (tableSkill == null)
                    continue;

                int mana = tableSkill.MP;
                if (GameMgr.Skill.m_AddSkillManaMap.ContainsKey(tableSkill.TID))
                {
                    mana = GameMgr.Skill.m_AddSkillManaMap[tableSkill.TID] + tableSkill.PlusMP;
                }
                m_SkillManaLabel[idx].text = mana.ToString();
                m_SkillIcon[idx].GrayScale(mana > GameMgr.Skill.m_nManaPoint);

                // Both the Select marker and the scale tween follow the selected index. The scale
                // is reset so that a stopped tween does not leave a slot enlarged.
                m_SkillSelect[idx].SetActive(idx == nSelectedIdx);

                m_TweenSkillSelect[idx].enabled = (idx == nSelectedIdx);
                m_TweenSkillSelect[idx].transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Uses the "N0" format, so 1234 mana displays as 1,234 in a culture that groups digits
        /// with commas.
        /// </summary>
        public void UpdateManaUI()
        {
            m_ManaText.text = GameMgr.Skill.m_nManaPoint.ToString("N0");
        }
        /// <summary>
        /// Starts the mana frame's Scaling effect and tints the icon and text red. When Scaling
        /// reports that it has finished, OnEndScaling turns them white again.
        /// </summary>
        public void PlayNeedManaDirect()
        {
            m_ManaScaling.enabled = true;
            m_ManaScaling.m_NotifyEndScaling = OnEndScaling;
            m_ManaIcon.color = Color.red;
            m_ManaText.color = Color.red;
        }

        private void OnEndScaling()
        {
            m_ManaIcon.color = Color.white;
            m_ManaText.color = Color.white;
        }

        /// <summary>
        /// Sets the level and applies it directly as the global time scale. The enum's integer
        /// value is the speed multiplier. The label is updated only when the FastButton label was
        /// found.
        /// </summary>
        public void ApplyTimeScale(GlobalType.Magnification eTimescaleMag = GlobalType.Magnification.Level1)
        {
            m_eTimescaleMag = eTimescaleMag;
            Time.timeScale = (int)m_eTimescaleMag;

            if (null != m_MagnificationLabel)
            {
                m_MagnificationLabel.text = UIMgr.GetString("MSGV_COMMON_MAGNIFICATION", (int)m_eTimescaleMag);
            }
        }
    }

    /// <summary>
    /// Panel for attack battles. It shows seven unit slots, the hero slot with its active skill and
    /// two passive skills, up to eight race skill slots, the mana counter and the battle countdown.
    /// Before fighting, the countdown shows the time left to start. BattleFight re-anchors it and
    /// switches it to the time left to finish.
    /// </summary>
    public class BattleNormalUI : BattleBaseUI
    {
        private BattleBackBtn m_BackBtn;

        // Top
        public GameObject[] m_Unit = new GameObject[7];
        private GameObject[] m_UnitSelect = new GameObject[7];
        private UILabel[] m_UnitCount = new UILabel[7];
        private UISprite[] m_UnitIcon = new UISprite[7];
        private TweenScale[] m_TweenUnitSelect = new TweenScale[7];

        private GameObject m_HeroUnit;
        private GameObject m_HeroSelect;
        private UISprite m_HeroIcon;
        private TweenScale m_TweenHeroSelect;

        public GameObject m_HeroActive;
        private UISprite m_HeroActiveIcon;
        private GameObject m_HeroSkillEffect;
        private GameObject m_HeroSkillCoolTime;
        private UISprite m_HeroCoolTimeSprite;
        private UILabel m_HeroCoolTimeLabel;
        private UILabel m_HeroActiveCountLabel;
        private GameObject[] m_HeroPassive = new GameObject[PASSIVE_COUNT];
        private UISprite[] m_HeroPassiveIcon = new UISprite[PASSIVE_COUNT];

        /// <summary>
        /// Set once the active skill has no uses left. From then on the cooldown gauge and the
        /// ready effect stay hidden until SetBattleHeroSlot reloads a hero with a use count.
        /// </summary>
        private bool m_bActiveSkillAllUsed;

        private GameObject m_UnitFrame;
        public GameObject m_BattleTimer;
        private UILabel m_TimeLabel;
        private UILabel m_TimeDescLabel;
        /// <summary>
        /// The timer's top anchor offset as laid out in the prefab. BattleFight uses it to
        /// recompute the bottom anchor when the timer changes mode.
        /// </summary>
        public int m_nTimerAnchorHeightDelta;
        private Transform[] m_ManaPos = new Transform[2];

        public Vector3 ManaFramePos { get { return m_ManaFrame.transform.position; } }

        public BattleBackBtn BackBtn { get { return m_BackBtn; } }
        public GameObject ManaIcon { get { return m_ManaIcon.gameObject; } }
        public GameObject ManaEffect { get { return m_ManaEffect; } }

        // Bottom
        private GameObject m_SkillFrame;
        public GameObject[] m_Skill = new GameObject[8];
        private GameObject[] m_SkillSelect = new GameObject[8];
        private UILabel[] m_SkillManaLabel = new UILabel[8];
        private UISprite[] m_SkillIcon = new UISprite[8];
        private TweenScale[] m_TweenSkillSelect = new TweenScale[8];
        private List<TableSkillData> m_RaceSkillTableList = new List<TableSkillData>();

        private GameObject m_ManaFrame;
        private UILabel m_ManaText;
        private UISprite m_ManaIcon;
        private GameObject m_ManaEffect;
        private Scaling m_ManaScaling;


        /// <summary>
        /// Finds every fixed child once. The children are Unit_1 to Unit_7, Skill_1 to Skill_8,
        /// PassiveFrame_1 and PassiveFrame_2, plus the two mana anchors. The skill-ready effect,
        /// the cooldown, the use count and the icon effect template all start hidden.
        /// </summary>
        public BattleNormalUI(GameObject parent, GameObject root) : base(parent, root)
        {
            m_BackBtn = new BattleBackBtn(m_Transform.Find("BackButton").gameObject);

            m_UnitFrame = m_Root.transform.Find("UnitFrame").gameObject;
            m_SkillFrame = m_Root.transform.Find("CommandFrame").gameObject;

            // Hero
            m_HeroUnit = m_UnitFrame.transform.Find("HeroFrame").gameObject;
            m_HeroIcon = m_HeroUnit.transform.Find("Icon").GetComponent<UISprite>();
            m_HeroSelect = m_HeroUnit.transform.Find("Select").gameObject;
            m_TweenHeroSelect = m_HeroUnit.GetComponent<TweenScale>();

            m_HeroActive = m_UnitFrame.transform.Find("ActiveFrame").gameObject;
            m_HeroActiveIcon = m_HeroActive.transform.Find("Icon").GetComponent<UISprite>();
            m_HeroSkillEffect = m_HeroActive.transform.Find("SkillOn").gameObject;
            m_HeroSkillEffect.SetActive(false);
            m_HeroSkillCoolTime = m_HeroActive.transform.Find("CoolTime").gameObject;
            m_HeroCoolTimeSprite = m_HeroSkillCoolTime.transform.Find("Gauge").GetComponent<UISprite>();
            m_HeroCoolTimeLabel = m_HeroSkillCoolTime.transform.Find("Label").GetComponent<UILabel>();
            m_HeroSkillCoolTime.SetActive(false);
            m_HeroActiveCountLabel = m_HeroActive.transform.Find("Count").GetComponent<UILabel>();
            m_HeroActiveCountLabel.gameObject.SetActive(false);

            for (byte i = 0; i < PASSIVE_COUNT; i++)
            {
                m_HeroPassive[i] = m_UnitFrame.transform.Find(string.Format("PassiveFrame_{0}", i + 1)).gameObject;
                m_HeroPassiveIcon[i] = m_HeroPassive[i].transform.Find("Icon").GetComponent<UISprite>();
            }

            for (int i = 0; i < 7; i++)
            {
                m_Unit[i] = m_UnitFrame.transform.Find(string.Format("Unit_{0}", i + 1)).gameObject;
                m_UnitSelect[i] = m_Unit[i].transform.Find("Select").gameObject;
                m_UnitCount[i] = m_Unit[i].transform.Find("Count").GetComponent<UILabel>();
                m_UnitIcon[i] = m_Unit[i].transform.Find("Icon").GetComponent<UISprite>();
                m_TweenUnitSelect[i] = m_Unit[i].GetComponent<TweenScale>();
            }

            for (int i = 0; i < 8; i++)
            {
                m_Skill[i] = m_SkillFrame.transform.Find(string.Format("Skill_{0}", i + 1)).gameObject;
                m_SkillSelect[i] = m_Skill[i].transform.Find("Select").gameObject;
                m_SkillManaLabel[i] = m_Skill[i].transform.Find("Text").GetComponent<UILabel>();
                m_SkillIcon[i] = m_Skill[i].transform.Find("Icon").GetComponent<UISprite>();
                m_TweenSkillSelect[i] = m_Skill[i].GetComponent<TweenScale>();
            }

            m_ManaFrame = m_SkillFrame.transform.Find("ManaFrame").gameObject;

            for (int i = 0; i < 2; i++)
            {
                m_ManaPos[i] = m_SkillFrame.transform.Find(string.Format("ManaPos{0}", i + 1));
            }

            m_ManaScaling = m_ManaFrame.GetComponent<Scaling>();
            m_ManaScaling.enabled = false;
            m_ManaText = m_ManaFrame.transform.Find("Text").GetComponent<UILabel>();
            m_ManaIcon = m_ManaFrame.transform.Find("Icon").GetComponent<UISprite>();
            m_ManaEffect = m_ManaFrame.transform.Find("Icon/FX_Ui_Mana_Icon").gameObject;
            m_ManaEffect.SetActive(false);


            m_BattleTimer = m_Root.transform.Find("Timer").gameObject;
            // Read before any re-anchoring, so it keeps the prefab's original offset.
            m_nTimerAnchorHeightDelta = m_BattleTimer.GetComponent<UIWidget>().topAnchor.absolute;
            m_TimeLabel = m_BattleTimer.transform.Find("Count").GetComponent<UILabel>();
            m_TimeDescLabel = m_BattleTimer.transform.Find("Desc").GetComponent<UILabel>();
        }

        /// <summary>
        /// Runs on each SetShow(true). It starts the pre-battle countdown from AtkReadyTimeLimitSec
        /// and loads the unlocked race skills sorted by OpenLv, then TID. For example, (lv 3, TID
        /// 20), (lv 1, TID 50) and (lv 1, TID 10) become 10, 50, 20. The back button is hidden
        /// during a tutorial.
        /// </summary>
        public override void Init(object[] _param = null)
        {
            m_TimeDescLabel.text = UIMgr.GetString("&(UI_BATTLE_STARTREMAIN_TIME)");
            m_fBattleLimitTime = GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.AtkReadyTimeLimitSec);
            SetTimeText((int)m_fBattleLimitTime);

            TableRaceData tableRaceData = GameMgr.TableRace.Get((uint)GameMgr.PcOwn.Race);
            // A missing race row returns before the back button line, so the button keeps the
            // state that BattleBackBtn.SetBattleType gave it.
            if (tableRaceData == null)
                return;
            m_RaceSkillTableList.Clear();
            for (int i = 0; i < tableRaceData.SkillTID.Count; ++i)
            {
                TableSkillData tableSkill = GameMgr.TableSkill.Get(tableRaceData.SkillTID[i]);
                if (tableSkill == null)
                    continue;
                if(GameMgr.PcOwn.GetStructureLevel(StructureKind.MainBuilding) < tableSkill.OpenLv)
                    continue;
                m_RaceSkillTableList.Add(tableSkill);
            }
            m_RaceSkillTableList.Sort(
                delegate (TableSkillData o1, TableSkillData o2)
                {
                    if (o1.OpenLv.CompareTo(o2.OpenLv) == 0)
                        return o1.TID.CompareTo(o2.TID);
                    return o1.OpenLv.CompareTo(o2.OpenLv);
                }
            );

            m_BackBtn.SetActive(GameMgr.Tutorial.IsPlayTutorial() ? false : true);
        }

        /// <summary>
        /// Hides the skill-ready effect and the cooldown so they do not show at the start of the
        /// next battle.
        /// </summary>
        public void Clear()
        {
            m_HeroSkillEffect.SetActive(false);
            m_HeroSkillCoolTime.SetActive(false);
        }

        /// <summary>
        /// Shows or hides the active frame and both passive frames together.
        /// </summary>
        private void SetShowHeroSkillSlot(bool bShow)
        {
            m_HeroActive.SetActive(bShow);
            for (byte i = 0; i < PASSIVE_COUNT; i++)
            {
                m_HeroPassive[i].SetActive(bShow);
            }
        }

        /// <summary>
        /// Rebuilds the hero slot from the hero's table row. The hero frame and its skills are
        /// hidden first. A hero frame is shown when a hero exists, and its skills only when the
        /// hero is alive. The active skill comes from SkillTID[0], and its use count label appears
        /// when the skill row at the hero's level has UseCount &gt; 0. The passives come from
        /// SkillTID[1] and SkillTID[2].
        /// </summary>
        public void SetBattleHeroSlot(HeroInfo kHeroInfo, BattleHeroState eState, bool bSelect)
        {
            // 우선 Hero를 Hide시켜놓는다.
            m_HeroUnit.SetActive(false);
            SetShowHeroSkillSlot(false);

            if (kHeroInfo != null)
            {
                // 활성화
                m_HeroUnit.SetActive(true);
                TableObjectData tableObject = GameMgr.TableObject.Get(kHeroInfo._TID);
                if (tableObject == null)
                    return;
                GameMgr.Icon.SetIcon(m_HeroIcon, IconMgr.Type.Creature, tableObject.Icon);
                m_TweenHeroSelect.enabled = bSelect;
                m_TweenHeroSelect.transform.localScale = Vector3.one;
                m_HeroSelect.SetActive(bSelect);



                // A dead hero keeps only its icon frame. The active and passive frames stay
                // hidden.
                if (kHeroInfo._IsDead == false)
                {
                    TableSkillData tableSkill = GameMgr.TableSkill.Get(tableObject.SkillTID[0]);
                    if (tableSkill != null)
                    {
                        m_HeroActive.SetActive(true);
                        GameMgr.Icon.SetIcon(m_HeroActiveIcon, IconMgr.Type.Creature, tableSkill.Icon);
                        m_HeroActiveIcon.GrayScale(false);
                        m_HeroActive.GetComponent<UI_Data>().m_UInt32 = tableSkill.TID;
                        bool bUseCount = false;
                        // The value row is keyed by skill TID plus the hero's level of that skill,
                        // as in ShowSkillToolTip.
                        TableSkillValueData skillValue = GameMgr.TableSkillValue.Get(tableSkill.TID + kHeroInfo._SkillLvs[0]);
                        if (skillValue != null)
                        {
                            // A fresh hero starts with all uses available, shown as UseCount over
                            // UseCount, and clears the all-used lock left from a previous battle.
                            bUseCount = skillValue.UseCount > 0;
                            m_HeroActiveCountLabel.gameObject.SetActive(bUseCount);
                            if (bUseCount == true)
                            {
                                m_HeroActiveCountLabel.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", skillValue.UseCount, skillValue.UseCount);
                                m_bActiveSkillAllUsed = false;
                            }
                        }
                    }

                    for (byte i = 0; i < PASSIVE_COUNT; i++)
                    {
                        // Stops at the first missing index. A hero with two skills fills only
                        // PassiveFrame_1.
                        if (tableObject.SkillTID.Count <= i + 1)
                            break;
                        tableSkill = GameMgr.TableSkill.Get(tableObject.SkillTID[i + 1]);
                        if (tableSkill == null)
                            continue;
                        m_HeroPassive[i].SetActive(true);
                        m_HeroPassive[i].GetComponent<UI_Data>().m_UInt32 = tableSkill.TID;
                        GameMgr.Icon.SetIcon(m_HeroPassiveIcon[i], IconMgr.Type.Creature, tableSkill.Icon);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a state change to an already built hero slot. It does nothing when the hero
        /// frame is not visible. Ready removes the gray. Drop grays the icon and shows the
        /// skill-ready effect unless the uses have run out. SkillUsed swaps the effect for the
        /// cooldown. Die grays the icon and hides every skill widget. SkillSelect changes only the
        /// selection highlight.
        /// </summary>
        public void RefreshBattleHeroSlot(BattleHeroState eState, bool bSelect)
        {
            if (m_HeroUnit.activeInHierarchy == false)
                return;

            switch (eState)
            {
                case BattleHeroState.Ready:
                    m_HeroIcon.GrayScale(false);
                    break;
                case BattleHeroState.Drop:
                    m_HeroIcon.GrayScale(true);
                    if (!m_bActiveSkillAllUsed)
                        m_HeroSkillEffect.SetActive(true);
                    break;
                case BattleHeroState.SkillUsed:
                    m_HeroSkillEffect.SetActive(false);
                    if (!m_bActiveSkillAllUsed)
                        m_HeroSkillCoolTime.SetActive(true);
                    break;
                case BattleHeroState.Die:
                    m_HeroIcon.GrayScale(true);

                    m_HeroSkillEffect.SetActive(false);
                    m_HeroSkillCoolTime.SetActive(false);
                    SetShowHeroSkillSlot(false);
                    break;
            }

            m_TweenHeroSelect.enabled = bSelect;
            m_TweenHeroSelect.transform.localScale = Vector3.one;

            m_HeroSelect.SetActive(bSelect);
        }


        /// <summary>
        /// Builds one unit slot. A null storage hides the slot. The count is written only before
        /// the storage has started, and it is also stored in m_SubUInt32 for
        /// SetBattleUnitSlotCount. UI_Data keeps the group index (m_Int16), the slot index
        /// (m_Int32) and the unit TID (m_UInt32).
        /// </summary>
        public void SetBattleUnitSlot(int idx, StorageInfo info, int selectedIdx = 0)
        {
            if (info == null)
            {
                m_Unit[idx].SetActive(false);
                m_UnitSelect[idx].SetActive(false);
                return;
            }

            TableObjectData tableObject = GameMgr.TableObject.Get(info.m_Storage._Tid);
            if (tableObject == null)
                Debug.LogErrorFormat("Invalid storageinfo : {0}", info.m_Storage._Tid);

            m_Unit[idx].SetActive(true);
            // Once the storage has started, the count label keeps whatever SetBattleUnitSlotCount
            // last wrote there, and is not reset to the storage count.
            if (!info.m_BattleStart)
            {
                m_UnitCount[idx].text = info.m_Storage._Cnt.ToString();
                m_Unit[idx].GetComponent<UI_Data>().m_SubUInt32 = info.m_Storage._Cnt;
            }
            GameMgr.Icon.SetIcon(m_UnitIcon[idx], IconMgr.Type.Creature, tableObject.Icon);
            m_UnitIcon[idx].GrayScale(info.m_BattleStart);

            m_Unit[idx].GetComponent<UI_Data>().m_Int16 = info.m_GroupIndex;
            m_Unit[idx].GetComponent<UI_Data>().m_Int32 = idx;
            m_Unit[idx].GetComponent<UI_Data>().m_UInt32 = info.m_Storage._Tid;

            // The slot is marked when the selected index equals this slot. int.MaxValue marks
            // none.
            m_UnitSelect[idx].SetActive(selectedIdx == idx);
            m_TweenUnitSelect[idx].enabled = (selectedIdx == idx);
            m_TweenUnitSelect[idx].transform.localScale = Vector3.one;

        }

        /// <summary>
        /// Refreshes only the gray state and selection of a slot already built. Inactive slots
        /// return first, so a null storage in a hidden slot is never dereferenced.
        /// </summary>
        public void UpdateBattleUnitSlot(int idx, StorageInfo info, int selectedIdx = 0)
        {
            if (m_Unit[idx].activeInHierarchy == false)
                return;

            m_UnitIcon[idx].GrayScale(info.m_BattleStart);

            m_UnitSelect[idx].SetActive(selectedIdx == idx);
            m_TweenUnitSelect[idx].enabled = (selectedIdx == idx);
            m_TweenUnitSelect[idx].transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Finds the first slot whose group matches. A death lowers the count when it is above
        /// zero. Any other call, or a death at zero, raises it. A slot showing 5 shows 4 after one
        /// death.
        /// </summary>
        public void SetBattleUnitSlotCount(byte GroupIndex, bool bDie)
        {
            for (int i = 0; i < 7; i++)
            {
                UI_Data uiData = m_Unit[i].GetComponent<UI_Data>();
                if (uiData.m_Int16 == GroupIndex)
                {
                    uint uCount = uiData.m_SubUInt32;
                    if (uCount > 0 && bDie)
                        uCount--;
                    else
                        uCount++;

                    m_UnitCount[i].text = uCount.ToString();
                    uiData.m_SubUInt32 = uCount;
                    break;
                }
            }
        }

        /// <summary>
        /// Same slot filling as the defence panel. Each button also gets a border sprite:
        /// SelectBorder02 for passive race skills and IconSlot03 for skills that are used.
        /// </summary>
        public void SetRaceSkillSlot()
        {
            for (int idx = 0; idx < 8; ++idx)
            {
                m_Skill[idx].SetActive(false);
            }

            for (int idx = 0; idx < m_RaceSkillTableList.Count; ++idx)
            {
                TableSkillData tableSkill = m_RaceSkillTableList[idx];
                if (tableSkill == null)
                    continue;

                m_Skill[idx].SetActive(true);

                int mana = tableSkill.MP;
                if (GameMgr.Skill.m_AddSkillManaMap.ContainsKey(tableSkill.TID))
                {
                    mana = GameMgr.Skill.m_AddSkillManaMap[tableSkill.TID] + tableSkill.PlusMP;
                }
                m_SkillManaLabel[idx].text = mana.ToString();
                GameMgr.Icon.SetIcon(m_SkillIcon[idx], IconMgr.Type.Creature, tableSkill.Icon);
                m_SkillIcon[idx].GrayScale(mana > GameMgr.Skill.m_nManaPoint);

                m_Skill[idx].GetComponent<UI_Data>().m_Int32 = idx;
                m_Skill[idx].GetComponent<UI_Data>().m_UInt32 = tableSkill.TID;

                m_SkillSelect[idx].SetActive(false);

                m_TweenSkillSelect[idx].enabled = false;
                m_TweenSkillSelect[idx].transform.localScale = Vector3.one;

                // GameMgr.Skill.IsRaceSkillPassive decides the sprite, so the same slot can switch
                // border whenever the skill list is rebuilt.
                if (GameMgr.Skill.IsRaceSkillPassive(tableSkill))
                    m_Skill[idx].GetComponent<UIButton>().normalSprite = "SelectBorder02";
                else
                    m_Skill[idx].GetComponent<UIButton>().normalSprite = "IconSlot03";
            }


            int iParentIndex = m_RaceSkillTableList.Count <= 4 ? 0 : 1;
            m_ManaFrame.transform.parent = m_ManaPos[iParentIndex];
            m_ManaFrame.transform.localPosition = Vector3.zero;
            m_ManaFrame.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Same cost, gray and highlight refresh as the defence panel.
        /// </summary>
        public void UpdateRaceSkillSlot(int nSelectedIdx)
        {
            for (int idx = 0; idx < m_RaceSkillTableList.Count; ++idx)
            {
                TableSkillData tableSkill = m_RaceSkillTableList[idx];
                if (tableSkill == null)
                    continue;

                int mana = tableSkill.MP;
                if (GameMgr.Skill.m_AddSkillManaMap.ContainsKey(tableSkill.TID))
                {
                    mana = GameMgr.Skill.m_AddSkillManaMap[tableSkill.TID] + tableSkill.PlusMP;
                }
                m_SkillManaLabel[idx].text = mana.ToString();
                m_SkillIcon[idx].GrayScale(mana > GameMgr.Skill.m_nManaPoint);

                m_SkillSelect[idx].SetActive(idx == nSelectedIdx);

                m_TweenSkillSelect[idx].enabled = (idx == nSelectedIdx);
                m_TweenSkillSelect[idx].transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Updates the cooldown gauge while it is visible and the hero is alive. The fill is the
        /// timer's normalized value, and the label is its current time truncated to whole seconds,
        /// so 2.7 shows as 2. When the normalized value reaches zero, the gauge is swapped for the
        /// skill-ready effect.
        /// </summary>
        public void RefreshHeroActiveCoolTime()
        {
            if (m_bActiveSkillAllUsed || !m_HeroSkillCoolTime.activeSelf
                || GameMgr.Battle.m_BattleHero == null || GameMgr.Battle.m_BattleHero.IsDie())
                return;

            float fNormalizedTime = GameMgr.Battle.m_BattleHero.ActiveSkillTimer.Normalize();
            m_HeroCoolTimeSprite.fillAmount = fNormalizedTime;
            m_HeroCoolTimeLabel.text = ((int)GameMgr.Battle.m_BattleHero.ActiveSkillTimer.GetCurrentTime()).ToString();
            if (fNormalizedTime <= 0f)
            {
                m_HeroSkillCoolTime.SetActive(false);
                m_HeroSkillEffect.SetActive(true);
            }
        }

        /// <summary>
        /// Shows remaining uses as (total − used) over total, where total is the UseCount of the
        /// hero's first skill value row. At zero it hides the count, grays the icon, hides the
        /// cooldown and ready effect, and sets the all-used lock.
        /// </summary>
        public void RefreshHeroActiveSkillCount()
        {
            if (!m_HeroActiveCountLabel.gameObject.activeSelf || GameMgr.Battle.m_BattleHero == null)
                return;

            var creatureHero = GameMgr.Battle.m_BattleHero;
            byte totalCount = creatureHero.m_HeroSkillValueData[0].UseCount;
            byte useableCount = (byte)(totalCount - creatureHero.m_ActiveSkillUseCount);

            m_HeroActiveCountLabel.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", useableCount, totalCount);
            if (useableCount == 0)
            {
                m_HeroActiveCountLabel.gameObject.SetActive(false);
                m_HeroActiveIcon.GrayScale(true);

                m_bActiveSkillAllUsed = true;
                m_HeroSkillCoolTime.SetActive(false);
                m_HeroSkillEffect.SetActive(false);
            }
        }

        /// <summary>
        /// Uses the same "N0" formatting as the defence panel's mana label.
        /// </summary>
        public void UpdateManaUI()
        {
            m_ManaText.text = GameMgr.Skill.m_nManaPoint.ToString("N0");
        }

        /// <summary>
        /// Same red flash as the defence panel. The Scaling callback restores white.
        /// </summary>
        public void PlayNeedManaDirect()
        {
            m_ManaScaling.enabled = true;
            m_ManaScaling.m_NotifyEndScaling = OnEndScaling;
            m_ManaIcon.color = Color.red;
            m_ManaText.color = Color.red;
        }

        private void OnEndScaling()
        {
            m_ManaIcon.color = Color.white;
            m_ManaText.color = Color.white;
        }

        /// <summary>
        /// Switches the countdown from starting the battle to finishing it. The bottom anchor is
        /// set to the saved top offset minus the widget height, so the timer keeps its height under
        /// the same top edge. With a top offset of 40 and a height of 60, the bottom becomes -20.
        /// The limit becomes RunTimeLimitSec.
        /// </summary>
        public void BattleFight()
        {
            UIWidget widgetTimer = m_BattleTimer.GetComponent<UIWidget>();
            widgetTimer.bottomAnchor.absolute = Mathf.RoundToInt(m_nTimerAnchorHeightDelta - widgetTimer.localSize.y);
            widgetTimer.topAnchor.absolute = m_nTimerAnchorHeightDelta;
            m_TimeDescLabel.text = UIMgr.GetString("&(UI_BATTLE_ENDREMAIN_TIME)");
            m_fBattleLimitTime = GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.RunTimeLimitSec);
        }
        /// <summary>
        /// Formats the remaining seconds with UIMgr.SecToTimeText and applies no clamp, unlike the
        /// defence panel.
        /// </summary>
        protected override void SetTimeText(int nBattleRemainTime)
        {
            m_TimeLabel.text = UIMgr.SecToTimeText(nBattleRemainTime);
        }
    }

    /// <summary>
    /// Target description passed from BattleUI into the scout panel's Init, through SetShow's
    /// object array.
    /// </summary>
    public class ScoutInfo
    {
        public BattleType battleType;
        public long battleTargetID;
    }

    /// <summary>
    /// Panel shown before attacking or while visiting. It holds the target's battle type and ID on
    /// the attack button, the player's own units and hero, the attack cost or free button, the
    /// shield countdown, and the guild raid flag and memo tools.
    /// </summary>
    public class BattleScoutUI : BattleBaseUI
    {
        /// <summary>
        /// GuildRaidFlagColorMax sizes the flag color table. The constructor looks for FlagBtn0 to
        /// FlagBtn7.
        /// </summary>
        public enum Property
        {
            GuildRaidFlagColorMax = 8
        }

        private GameObject[] m_ScoutUnits = new GameObject[7];
        private UISprite[] m_ScoutUnitIcon = new UISprite[7];
        private UILabel[] m_ScoutUnitCount = new UILabel[7];

        /// <summary>
        /// The UI_Data on the attack button doubles as storage: m_UInt16 holds the battle type and
        /// m_Int64 the target ID. Type and TargetID read it back.
        /// </summary>
        private UI_Data m_ScoutData;

        private GameObject m_ScoutMode;

        private GameObject m_ScoutHeroUnit;
        private UISprite m_ScoutHeroIcon;

        private GameObject NoHero;

        /// <summary>
        /// Both are recomputed by RefreshShieldTimer every 0.5 s and decide which of the attack and
        /// shield buttons is visible.
        /// </summary>
        public bool IsShield { get; private set; }
        public bool Attackable { get; private set; }

        private GameObject m_ScoutImpossibleBattle;
        private GameObject m_AttackBtn;
        private GameObject m_CostRoot;
        private GameObject m_FreeRoot;
        private GameObject m_AttackCnt;
        private UILabel m_CostLabel;
        private UILabel m_AttackCntLabel;
        private UILabel m_FreeBtnLabel;

        private GameObject m_ShieldBtn;
        private UILabel m_ShieldRemainTime;

        private GameObject m_NextScoutBtn;

        private Transform m_GuildRaidFlagPanel;
        private Transform m_GuildRaidMemoBtn;
        private Transform m_GuildRaidMemoPopup;

        private UIInput m_Input;
        private UILabel m_GuildRaidFlagHelpLabel;
        private UILabel m_MemoLabel;
        private UILabel m_AuthorLabel;

        /// <summary>
        /// Cost of the last refreshed non-guild target. Zero switches the attack button to its free
        /// face.
        /// </summary>
        private ulong m_BattleCost;

        /// <summary>
        /// Flag colors copied from the FlagBtn sprites. RefreshGuildRaidMarks indexes them by each
        /// mark's _Marking value.
        /// </summary>
        private Color[] m_GuildRaidColors = new Color[(int)Property.GuildRaidFlagColorMax];

        /// <summary>
        /// Both properties read the attack button's UI_Data, so they only hold meaningful values
        /// after RefreshScoutInfo has stored them.
        /// </summary>
        public BattleType Type { get { return (BattleType)m_ScoutData.m_UInt16; } }
        public long TargetID { get { return m_ScoutData.m_Int64; } }
        public bool SendGuildRaidMemoInfo { get; set; }

        /// <summary>
        /// Finds every fixed child once and hides the impossible-battle marker. For each FlagBtn
        /// that exists, it stores the button's index in its UI_Data and copies its sprite color
        /// into the color table. Missing buttons are skipped.
        /// </summary>
        public BattleScoutUI(GameObject parent, GameObject root) : base(parent, root)
        {
            m_ScoutMode = m_Transform.Find("ScoutMode").gameObject;
            m_ScoutHeroUnit = m_Transform.Find("ScoutMode/UnitFrame/HeroFrame").gameObject;
            m_ScoutHeroIcon = m_ScoutHeroUnit.transform.Find("Icon").GetComponent<UISprite>();

            NoHero = m_ScoutHeroUnit.transform.Find("NoHero").gameObject;

            m_ScoutImpossibleBattle = m_Transform.Find("ScoutMode/UnitFrame/Impossible").gameObject;
            m_ScoutImpossibleBattle.SetActive(false);

            for (int i = 0; i < 7; i++)
            {
                m_ScoutUnits[i] = m_Transform.Find(string.Format("ScoutMode/UnitFrame/Unit_{0}", i + 1)).gameObject;
                m_ScoutUnitIcon[i] = m_ScoutUnits[i].transform.Find("Icon").GetComponent<UISprite>();
                m_ScoutUnitCount[i] = m_ScoutUnits[i].transform.Find("Count").GetComponent<UILabel>();
            }

            m_AttackBtn = m_Transform.Find("ScoutMode/AttackBtn").gameObject;
            m_ScoutData = m_AttackBtn.GetComponent<UI_Data>();
            // Cost
            m_CostRoot = m_AttackBtn.transform.Find("Cost").gameObject;
            m_CostLabel = m_CostRoot.transform.Find("CostLabel").GetComponent<UILabel>();
            // Free
            m_FreeRoot = m_AttackBtn.transform.Find("Free").gameObject;
            m_FreeBtnLabel = m_FreeRoot.transform.Find("Label").GetComponent<UILabel>();
            // AttackCnt
            m_AttackCnt = m_AttackBtn.transform.Find("AttackCnt").gameObject;
            m_AttackCntLabel = m_AttackCnt.transform.Find("Count").GetComponent<UILabel>();
            UISprite goldIcon = m_CostRoot.transform.Find("CostLabel/Sprite").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(goldIcon, IconResourceKind.Gold);

            m_ShieldBtn = m_Transform.Find("ScoutMode/ShieldBtn").gameObject;
            m_ShieldRemainTime = m_ShieldBtn.transform.Find("RemainTime").GetComponent<UILabel>();

            m_NextScoutBtn = m_Transform.Find("NextBtn").gameObject;

            // 길드 레이드 정찰 관련 UI
            Transform guildRaidFrame = m_ScoutMode.transform.Find("GuildRaidFrame");
            m_GuildRaidFlagPanel = guildRaidFrame.Find("GuildRaidFlagPanel");
            m_GuildRaidMemoBtn = guildRaidFrame.Find("GuildRaidMemoBtn");
            m_GuildRaidMemoPopup = guildRaidFrame.Find("GuildRaidMemoPopup");
            m_GuildRaidFlagHelpLabel = guildRaidFrame.transform.Find("GuildRaidFlagHelp").GetComponent<UILabel>();

            m_Input = m_GuildRaidMemoPopup.Find("Content/MemoInput").GetComponent<UIInput>();
            m_MemoLabel = m_GuildRaidMemoPopup.Find("Content/MemoInputLabel").GetComponent<UILabel>();
            m_AuthorLabel = m_GuildRaidMemoPopup.Find("Content/LastAuthor").GetComponent<UILabel>();

            // Button i gets m_Int32 = i. The flag callback receives that index as flagBtnIndex.
            for (int i = 0; i < (int)Property.GuildRaidFlagColorMax; i++)
            {
                Transform flagBtn = m_GuildRaidFlagPanel.Find(string.Format("FlagBtn{0}", i));
                if (null == flagBtn)
                    continue;

                UI_Data uiData = flagBtn.GetComponent<UI_Data>();
                if (null != uiData)
                    uiData.m_Int32 = i;

                UISprite btnSprite = flagBtn.GetComponent<UISprite>();
                if (null != btnSprite)
                    m_GuildRaidColors[i] = btnSprite.color;
            }
        }

        /// <summary>
        /// A null parameter array or a null first element skips the refresh, which is the path the
        /// Visit and Direct kinds take.
        /// </summary>
        public override void Init(object[] _param = null)
        {
            if (_param == null || _param[0] == null)
                return;

            RefreshScoutInfo(_param[0] as ScoutInfo);
        }

        public void Clear()
        {
            // 각종 초기화 필요한 부분들..
            ResetToggleBtn();
        }

        /// <summary>
        /// Wraps the ScoutInfo in an array for the base SetShow, which runs Init before showing the
        /// root. ScoutMode is shown only when not visiting. A visit also hides the Next button,
        /// after Init may have shown it.
        /// </summary>
        public void SetShow(bool active, ScoutInfo _param = null, bool visit = false)
        {
            base.SetShow(active, new object[] { _param });

            if (active)
                UtilGameObject.SetActive(m_ScoutMode, !visit);

            // 방문인 경우 다음버튼은 비활성화.
            if (visit)
                UtilGameObject.SetActive(m_NextScoutBtn, false);
        }

        /// <summary>
        /// Loads the panel for one target. It stores the type and target ID first, because the
        /// shield refresh and later reads go through Type and TargetID. It then sets the Next,
        /// cost, free and guild raid widgets by type, closes the memo popup and flag panel, and
        /// fills the attack-count or cost display.
        /// </summary>
        private void RefreshScoutInfo(ScoutInfo kInfo)
        {
            if (kInfo == null)
                return;

            SendGuildRaidMemoInfo = false;

            m_ScoutData.m_UInt16 = (ushort)kInfo.battleType;
            m_ScoutData.m_Int64 = kInfo.battleTargetID;
            RefreshShieldTimer();

            // The Next button exists only for ordinary Scout targets.
            UtilGameObject.SetActive(m_NextScoutBtn, kInfo.battleType == BattleType.Scout);
            UtilGameObject.SetActive(m_CostRoot, false);
            UtilGameObject.SetActive(m_FreeRoot, false);
            UtilGameObject.SetActive(m_GuildRaidFlagPanel.gameObject, kInfo.battleType == BattleType.GuildRaid);
            UtilGameObject.SetActive(m_GuildRaidMemoBtn.gameObject, kInfo.battleType == BattleType.GuildRaid);
            UtilGameObject.SetActive(m_GuildRaidMemoPopup.gameObject, kInfo.battleType == BattleType.GuildRaid);

            SetActiveGuildRaidMemoPopup(false);
            SetActiveGuildRaidFlagState(false);

            // GuildWar and GuildRaid show remaining attacks instead of a cost. Every other type
            // shows a gold cost, or the free face when the cost is zero.
            switch (kInfo.battleType)
            {
                case BattleType.GuildWar:
                    UtilGameObject.SetActive(m_AttackCnt, true);
                    // 우리길드일때만 프로세스 처리
                    if (GameMgr.Guild.IsGuildWarOurGuild(GameMgr.PcOwn.PcNo))
                    {
                        byte attackRemain = GameMgr.Guild.GetGuildWarMember(GameMgr.PcOwn.PcNo)._AttackRemainCnt;
                        // The remaining count is shown over the maximum from the guild war attack
                        // option.
                        int maxCnt = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildWarKind.AttackCnt);
                        m_AttackCntLabel.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", attackRemain, maxCnt);
                    }
                    else
                    {
                        m_AttackCntLabel.text = string.Empty;
                    }


                    break;
                // A guild raid resets marking state: marking off, nothing changed, and flag 1
                // selected. It then asks the server for the target's markings, which
                // RefreshGuildRaidMarks later applies.
                case BattleType.GuildRaid:
                    UtilGameObject.SetActive(m_AttackCnt, true);
                    byte guildRaidAttackRemain = GameMgr.Guild.GuildRaidFieldInfo._RemainAttackCnt;
                    int guildRaidMaxCnt = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildRaidKind.LimitMemberAttackCnt);
                    m_AttackCntLabel.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", guildRaidAttackRemain, guildRaidMaxCnt);

                    RefreshGuildRaidMemo();

                    GameMgr.Guild.m_GuildRaidMarkable = false;
                    GameMgr.Guild.m_GuildRaidMarkChanged = false;
                    GameMgr.Guild.m_GuildRaidMarkingIndexSelected = 1; // 초기값 1번 파랑으로 셋팅해준다.
                    RefreshGuildRaidFalgHelp();

                    GameMgr.Network.SendGuildRaidMarkingGet(ServerType.Game, (uint)GameMgr.ProcGame.m_uBattleTargetID);
                    break;
                // Applies to Scout, Friendly and other non-guild types. Friendly targets get their
                // own text on the free button.
                default:
                    m_BattleCost = GameMgr.ProcGame.GetBattleCost(kInfo.battleType, kInfo.battleTargetID);
                    UtilGameObject.SetActive(m_CostRoot, m_BattleCost != 0);
                    UtilGameObject.SetActive(m_FreeRoot, m_BattleCost == 0);
                    UtilGameObject.SetActive(m_AttackCnt, false);
                    m_FreeBtnLabel.text = kInfo.battleType == BattleType.Friendly ? UIMgr.GetString("&(UI_FRIENDLYBATTLE_BTN_CHALLENGE)") : UIMgr.GetString("&(UI_BATTLEUI_ATTACK)");
                    m_CostLabel.text = UIMgr.MakeCommaNum(m_BattleCost);
                    // A result of 0 from IsHavingEnoughMoney leaves the cost white, and any other
                    // result paints it red.
                    m_CostLabel.color = ((int)GameMgr.Money.IsHavingEnoughMoney(m_BattleCost, MoneyType.Money) == 0) ? Color.white : Color.red;
                    break;
            }
        }

        /// <summary>
        /// Shows one of the player's units in the scout preview, or hides the slot and sets its
        /// index to int.MaxValue when kInfo is null. It returns false on every path, and
        /// RefreshScoutUnitSlots ignores the result.
        /// </summary>
        public bool RefreshScoutUnitData(int idx, StorageInfo kInfo = null)
        {
            // 데이터초기화 혹은 오브젝트 셋팅
            if (kInfo != null)
            {
                TableObjectData tableObject = GameMgr.TableObject.Get(kInfo.m_Storage._Tid);
                if (tableObject == null)
                    return false;

                m_ScoutUnits[idx].SetActive(true);
                // The count is written only for storages not yet started, as in the normal panel's
                // slots.
                if (!kInfo.m_BattleStart)
                {
                    m_ScoutUnitCount[idx].text = kInfo.m_Storage._Cnt.ToString();
                }
                GameMgr.Icon.SetIcon(m_ScoutUnitIcon[idx], IconMgr.Type.Creature, tableObject.Icon);

                m_ScoutUnits[idx].GetComponent<UI_Data>().m_Int32 = idx;
                m_ScoutUnits[idx].GetComponent<UI_Data>().m_UInt32 = kInfo.m_Storage._Tid;
            }
            else
            {
                m_ScoutUnits[idx].SetActive(false);
                m_ScoutUnits[idx].GetComponent<UI_Data>().m_Int32 = int.MaxValue;
            }

            return false;
        }

        // 전투가능여부에 따라서..
        public void SetStatus(bool bBattle)
        {
            // The hero frame and the impossible marker are mutually exclusive.
            m_ScoutImpossibleBattle.SetActive(!bBattle);
            m_ScoutHeroUnit.SetActive(bBattle);
        }

        /// <summary>
        /// Shows the hero icon, grayed when dead, when the TID has a table row. Otherwise it shows
        /// the NoHero image. The activeSelf checks skip redundant SetActive calls.
        /// </summary>
        public void SetHeroStatus(bool bDead, uint tid)
        {
            TableObjectData tableObj = GameMgr.TableObject.Get(tid);
            if (tableObj != null)
            {
                if (NoHero.activeSelf) NoHero.SetActive(false);
                if (!m_ScoutHeroIcon.gameObject.activeSelf) m_ScoutHeroIcon.gameObject.SetActive(true);
                GameMgr.Icon.SetIcon(m_ScoutHeroIcon, IconMgr.Type.Creature, tableObj.Icon);
                m_ScoutHeroIcon.GrayScale(bDead);
            }
            else
            {
                if (!NoHero.activeSelf) NoHero.SetActive(true);
                if (m_ScoutHeroIcon.gameObject.activeSelf) m_ScoutHeroIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Toggles the memo popup and reloads its text whenever the popup opens.
        /// </summary>
        public void SetActiveGuildRaidMemoPopup(bool active)
        {
            // 먼저 팝업을 활성화시킨다.
            UtilGameObject.SetActive(m_GuildRaidMemoPopup.gameObject, active);

            // 팝업 텍스트활성화
            if (active)
            {
                RefreshGuildRaidMemo();
            }
        }

        /// <summary>
        /// Writes the global markable flag that Callback_ClickGuildRaidFlagPanelBtn and
        /// ResetToggleBtn read. It plays the panel tween forward or back and toggles the help
        /// label.
        /// </summary>
        public void SetActiveGuildRaidFlagState(bool active)
        {
            GameMgr.Guild.m_GuildRaidMarkable = active;

            UIMgr.PlayTweenAnimation(m_GuildRaidFlagPanel.gameObject, active);
            UtilGameObject.SetActive(m_GuildRaidFlagHelpLabel.gameObject, active);
        }

        /// <summary>
        /// Decides between the attack and shield buttons. A shield is looked for only on Scout
        /// targets that have stored PvP info, and only while GameMgr.ProcGame.m_uBattleInfoKey is
        /// 0. The first Shield buff with time left sets the countdown text. Attack shows when the
        /// target is attackable and has no shield, and the shield button shows when it has one.
        /// </summary>
        public void RefreshShieldTimer()
        {
            // Both flags are recomputed from scratch, so an expired shield hides the shield button
            // on the next tick.
            IsShield = false;
            Attackable = UtilGameUI.CheckAttackable(Type, false);

            // 스카웃이면서, 현재 전투 중 정보가 없는경우고, 방패 상태 일때는 쉴드 시간을 출력해준다.
            if ((byte)m_ScoutData.m_UInt16 == (byte)BattleType.Scout
                && GameMgr.PcOwn.m_BattlePVPInfoDic.ContainsKey(m_ScoutData.m_Int64)
                && GameMgr.ProcGame.m_uBattleInfoKey == 0)
            {
                BattleBuff buff = GameMgr.PcOwn.m_BattlePVPInfoDic[m_ScoutData.m_Int64]._Buff;
                for (int i = 0; i < buff._PcBuffCnt; ++i)
                {
                    if (buff._PcBuffInfo[i]._Type != (byte)PcBuffType.Shield)
                        continue;

                    // A shield buff with zero seconds left is treated as absent.
                    if (buff._PcBuffInfo[i]._RemainTimeSec == 0)
                        continue;

                    m_ShieldRemainTime.text = UIMgr.MakeTimeString((int)buff._PcBuffInfo[i]._RemainTimeSec, 2, false, true);
                    IsShield = true;
                    break;
                }
            }

            UtilGameObject.SetActive(m_AttackBtn, Attackable && !IsShield);
            UtilGameObject.SetActive(m_ShieldBtn, IsShield);
        }

        /// <summary>
        /// Marking index 0 is removal mode and gets the removal help text. Every other index gets
        /// the marking help.
        /// </summary>
        public void RefreshGuildRaidFalgHelp()
        {
            if (GameMgr.Guild.m_GuildRaidMarkingIndexSelected == 0)
            {
                //제거 모드
                m_GuildRaidFlagHelpLabel.text = UIMgr.GetString("&(UI_GUILDRAID_MARKINGREMOVE)");
            }
            else
            {
                m_GuildRaidFlagHelpLabel.text = UIMgr.GetString("&(UI_GUILDRAID_MARKING)");
            }
        }

        /// <summary>
        /// GameMgr.Guild.GetMemo fills the input, author and memo labels for the target.
        /// </summary>
        public void RefreshGuildRaidMemo()
        {
            GameMgr.Guild.GetMemo((uint)TargetID, m_Input, m_AuthorLabel, m_MemoLabel);
        }

        /// <summary>
        /// Reapplies every marking received from the server. Each mark's _Marking value indexes the
        /// color table, for example a mark of 1 uses the FlagBtn1 color.
        /// </summary>
        public void RefreshGuildRaidMarks()
        {
            // 여기서 마킹 정보를 복원 시켜준다..
            for (int i = 0; i < GameMgr.Guild.m_GuildRaidMarkingList.Count; ++i)
            {
                var mark = GameMgr.Guild.m_GuildRaidMarkingList[i];
                GameMgr.Guild.SetMarking(mark._StructureNo, mark._Marking, m_GuildRaidColors[(int)mark._Marking]);
            }
        }

        /// <summary>
        /// Closes the flag panel only when it is currently open, so closing an already closed panel
        /// does not replay its tween.
        /// </summary>
        public void ResetToggleBtn()
        {
            if (GameMgr.Guild.m_GuildRaidMarkable == true)
                SetActiveGuildRaidFlagState(false);
        }


    }

    /// <summary>
    /// Common base for the three panels. It holds the root objects and drives a countdown: the
    /// remaining time is ceil(limit − GameMgr.Battle.m_fBattleTime), and the label is rewritten
    /// only when that whole number changes. With a limit of 30 and a battle time of 12.4, the label
    /// shows 18.
    /// </summary>
    public class BattleBaseUI
    {
        protected GameObject m_Parent;
        protected GameObject m_Root;
        protected Transform m_Transform;
        /// <summary>
        /// A point in battle time, in seconds, at which the countdown reaches zero. It is not a
        /// duration that shrinks.
        /// </summary>
        protected float m_fBattleLimitTime;
        /// <summary>
        /// The last value passed to SetTimeText. It lets UpdateTimer skip label writes when the
        /// second has not changed.
        /// </summary>
        protected int m_nBattleRemainTime;

        public BattleBaseUI(GameObject parent, GameObject root)
        {
            m_Parent = parent;
            m_Root = root;
            m_Transform = m_Root.transform;
        }

        /// <summary>
        /// Init runs before the root is activated, so the panel fills its widgets while still
        /// hidden. Hiding never calls Init.
        /// </summary>
        public virtual void SetShow(bool active, object[] _param = null)
        {
            // Panels with parameters, such as the scout panel, receive this array in their Init
            // override.
            if (active)
                Init(_param);

            UtilGameObject.SetActive(m_Root, active);
        }

        public virtual void Init(object[] _param = null)
        {
        }

        /// <summary>
        /// Only stores the limit. The label changes on the next UpdateTimer tick whose rounded
        /// value differs from the last one.
        /// </summary>
        public void SetBattleLimitTime(float battleLimitTime)
        {
            m_fBattleLimitTime = battleLimitTime;
        }

        /// <summary>
        /// Does nothing outside battle play, so the label freezes at its last value between states.
        /// </summary>
        public virtual void UpdateTimer()
        {
            if (GameMgr.Battle.IsPlayBattleState())
            {
                // CeilToInt rounds up, so 0.2 s left still shows 1 and the label reaches 0 only
                // when the limit has passed.
                int nRemainTime = Mathf.CeilToInt(m_fBattleLimitTime - GameMgr.Battle.m_fBattleTime);
                if (nRemainTime != m_nBattleRemainTime)
                {
                    m_nBattleRemainTime = nRemainTime;
                    SetTimeText(nRemainTime);
                }
            }
        }

        protected virtual void SetTimeText(int nBattleRemainTime)
        {
        }
    }
}
