using System;
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using System.Linq;

//------------------------------------------------------------------------

public class PcOwnMgr : PcBaseMgr
{
    /// <summary>
    /// Build-count snapshot for one structure TID, filled by GetStructureCountLimit: CurrentMax is
    /// the UnlockCount entry for the current Hall level, EndMax the last UnlockCount entry,
    /// CurrentCount the number owned, and NextUnlockLevel the 1-based index of the first later
    /// entry that raises the max, or 0 when no later entry does.
    /// </summary>
    public class StructureCountInfo
    {
        public uint NextUnlockLevel;
        public uint CurrentCount;
        public uint CurrentMax;
        public uint EndMax;
    }

    /// <summary>
    /// Signature of m_ChangePcName, which RecvPcUpdateName calls for every name change it receives,
    /// the player's own or another player's.
    /// </summary>
    public delegate void CallbackChangeName(long id, string name);

    /// <summary>
    /// One refresh flag per BattleType value, indexed by (int)BattleType; ENUM_NUM sizes the array.
    /// </summary>
    public bool[] m_bRefreshBattle = new bool[(int)BattleType.ENUM_NUM];
    /// <summary>
    /// ENUM_NUM stands here for "no battle type", the same value GetBattleTypeFromHistory returns
    /// when no history entry matches.
    /// </summary>
    public BattleType m_EventBattleType = BattleType.ENUM_NUM;

    /// <summary>
    /// Occupation state keyed by occupation TID; created in InitContentsData, rebuilt in full by
    /// RecvBattleOccupationInfoAll and patched one entry at a time by RecvBattleOccupationInfo and
    /// RecvBattleOccupationInvasion.
    /// </summary>
    public Dictionary<uint, BattleOccupation> m_BattleOccupationInfoDic;
    /// <summary>
    /// Occupation TIDs grouped by the table's OpenHallLv, built once from the whole occupation
    /// table in InitContentsData; RecvBattleOccupationInfoAll uses it to add placeholder entries
    /// for occupations the server did not send.
    /// </summary>
    public Dictionary<byte, List<uint>> m_BattleOccupationOpenInfoDic;
    /// <summary>
    /// Active intrusion events keyed by the occupation TID they sit on, not by the event's own
    /// _Tid, so one occupation holds at most one event at a time.
    /// </summary>
    public Dictionary<uint, BattleIntrusionEvent> m_BattleOccupationEventDic;

    /// <summary>
    /// Hero requests keyed by request TID; SetHeroRequestListItem adds, UpdateRequestState copies
    /// new values into the stored object, RemoveRequest deletes.
    /// </summary>
    public Dictionary<uint, HeroRequest> m_BattleOccupationHeroReqDic;
    /// <summary>
    /// Created empty in InitContentsData together with the other occupation containers.
    /// </summary>
    public HashSet<uint> m_BattleOccupationClose;

    /// <summary>
    /// Keeps the order in which PvP target numbers were first added, while m_BattlePVPInfoDic holds
    /// their data; SetBattleTargetInfo adds to both at the same time so the two stay in step.
    /// </summary>
    public List<long> m_BattlePVPInfoID;
    /// <summary>
    /// PvP targets keyed by _TargetNo; buff timers inside each target are counted down by
    /// UpdateBattleVersusTimer on every refresh tick.
    /// </summary>
    public Dictionary<long, BattleTarget> m_BattlePVPInfoDic;

    /// <summary>
    /// Damaged objects keyed by their _ID cast to uint; SetDamagedTargetObjectList replaces the
    /// whole contents.
    /// </summary>
    public Dictionary<uint, BattleDamageObject> m_DamagedTargetObjects = new Dictionary<uint, BattleDamageObject>();

    /// <summary>
    /// Set to true by SetBattleHistoryInfo after the attack history has been replaced; the defence
    /// flag below is set the same way for defence history.
    /// </summary>
    public bool m_bRefreshHistoryAtk;
    public bool m_bRefreshHistoryDef;

    /// <summary>
    /// History per battle type for attacks and for defences; SetBattleHistoryInfo rebuilds one side
    /// at a time and sorts each list newest first.
    /// </summary>
    public Dictionary<BattleType, List<BattleHistoryInfo>> m_BattleHistoryInfoAtk   = new Dictionary<BattleType, List<BattleHistoryInfo>>();
    public Dictionary<BattleType, List<BattleHistoryInfo>> m_BattleHistoryInfoDef   = new Dictionary<BattleType, List<BattleHistoryInfo>>();

    public BattleResultInfo m_BattleResultInfo   = new BattleResultInfo();

    public BattleRelay BattleRelayInfo { get; set; }

    public BattleSingleRaid BattleSingleRaidInfo { get; set; }

    public BattleStair BattleStairInfo { get; set; }

    /// <summary>
    /// Current defence event, or null when the server sent an event with _Tid 0; only this class
    /// can assign it, through SetDefenceInfo and InitContentsData.
    /// </summary>
    public BattleIntrusionEvent BattleDefenceInfo { get; private set; }

    public BattleAncient BattleAncientInfo { get; set; }

    public BattleTarget m_SubjectUser;

    public BattleTarget m_ObjectUser;

    public BattleTarget m_Attacker = new BattleTarget();

    public BattleTarget m_Defender = new BattleTarget();

    public List<BattleTarget> m_RankUserInfoList = new List<BattleTarget>();

    /// <summary>
    /// Battle search timer values; HideInInspector keeps these public fields out of the Unity
    /// inspector.
    /// </summary>
    [HideInInspector] public uint m_uBattleSearchRemainTime;
    [HideInInspector] public float m_fBattleSearchRecvTime;
    [HideInInspector] public uint m_uBattleCashSearchPrice;

    /// <summary>
    /// Seconds left before the win reward count resets; UpdateBattleVersusTimer decrements it each
    /// tick and zeroes m_uBattleWinRewardCount on the tick it reaches 0.
    /// </summary>
    [HideInInspector] public uint m_uBattleWinRewardRemainTime;
    [HideInInspector] public uint m_uBattleWinRewardCount;

    // 드랍쉽 연출을 위한 오브젝트를 갖고 있는 딕셔너리 - Key는 오브젝트 아이디
    public Dictionary<int, CreatureBase> m_DropShipList = new Dictionary<int, CreatureBase>();

    /// <summary>
    /// Read from ContentsOption.OcdBattleRewardMax in InitContentsData and truncated to a byte.
    /// </summary>
    public byte BattleRewardCountMax { get; private set; }

    /// <summary>
    /// One reward state per BattleType, indexed by (int)BattleType; the Occupy slot's timer limits
    /// are set in InitContentsData and its elapsed time is advanced in UpdateBattleOccupation.
    /// </summary>
    public BattleReward[] m_BattleReward = new BattleReward[(int)BattleType.ENUM_NUM];

    /// <summary>
    /// Occupation TID used for the StairVictory effect in RecvBattleOccupationEventList; 0 there
    /// stops the stair-victory scan.
    /// </summary>
    public uint OccupationTid { get; set; }

    // Structure Layout
    private EventDelegate m_OnInitializeMapEditMode;
    /// <summary>
    /// Both map-edit callbacks are created once in InitStructureLayout so that the very same
    /// EventDelegate instance can be added to the loading door and later released from it.
    /// </summary>
    private EventDelegate m_OnTerminateMapEditMode;

    /// <summary>
    /// Layout slot currently applied to the map, or -1 until SetActiveIndex, CopyLayout or
    /// UsableLayoutCount reaching slot 0 sets it.
    /// </summary>
    public int m_ActivatedLayoutIndex = -1;
    /// <summary>
    /// Layout slot opened for editing in map-edit mode, or -1 until SetEditableLayoutIndex sets it.
    /// </summary>
    public int m_EditableLayoutIndex = -1;
    /// <summary>
    /// Number of layout slots the current Hall level allows, computed by UsableLayoutCount;
    /// UpdateStructureLayout syncs slots 0 to this count minus one.
    /// </summary>
    public int m_UsableStructureLayoutCnt;

    /// <summary>
    /// One dictionary per layout slot, mapping structure ID to its saved position in that slot;
    /// slots start null and are created on demand by SetStructureLayout or UpdateStructureLayout.
    /// </summary>
    private Dictionary<ushort, StructureLayoutObject>[] m_StructureLayouts = new Dictionary<ushort, StructureLayoutObject>[(int)eStructureLayout.MAX];
    /// <summary>
    /// Per-slot value carried over together with the layout entries when CopyLayout copies one slot
    /// onto another.
    /// </summary>
    private int[] m_Disposition = new int[(int)eStructureLayout.MAX];
    /// <summary>
    /// IDs of the loaded structures at the last UpdateStructureLayout; the map-edit enter and leave
    /// callbacks and SaveStructureLayout walk this snapshot instead of the live structure map.
    /// </summary>
    private List<ushort> m_CachedStructures = new List<ushort>();
    /// <summary>
    /// Whether the last LeaveMapEdit call saved the edited slot; OnTerminateLayoutMode reads it
    /// after the loading door has closed.
    /// </summary>
    private bool m_SavedLayout;
    public bool m_IsOnLayoutUI;

    /// <summary>
    /// Structures kept off the map; SetInvisibleStructureList appends to it,
    /// DeleteInvisibleStructure takes one entry out when it is placed, and the ancient tower
    /// lookups search it.
    /// </summary>
    public List<StructureInfo> m_InvisibleStructureList = new List<StructureInfo>();
    /// <summary>
    /// Layout keys removed by DestroyAncientTower, each stored once.
    /// </summary>
    public List<ushort> m_CachedDestroyStructures = new List<ushort>();

    /// <summary>
    /// Called by RecvPcUpdateName with the player number and new name after the guild member list
    /// is updated.
    /// </summary>
    public CallbackChangeName m_ChangePcName;

    /// <summary>
    /// Seconds CoPlayDestroyedStructuresUI waits before it shows the destroyed-structure notices.
    /// </summary>
    private const float m_DistroyUIDelayTime = 0.5f;
    public const int cst_nAchieveStepMax = GlobalValue.s_Max_Achieve_step;   // steps of an achievement

    /// <summary>
    /// Build counts grouped by shop category and then by structure TID; filled by
    /// InitStructureCount and RefreshStructureCount, read by the GetBuildable methods.
    /// </summary>
    public Dictionary<GlobalType.ShopCategory, Dictionary<uint, StructureCountInfo>> m_StructureCountDic = new Dictionary<GlobalType.ShopCategory, Dictionary<uint, StructureCountInfo>>();

    /// <summary>
    /// Running structure jobs keyed by structure ID; AddStructureJob inserts or replaces, UpdateJob
    /// counts them down and removes finished ones.
    /// </summary>
    public Dictionary<ushort, JobInfo> m_StructureJobMap = new Dictionary<ushort, JobInfo>();
    /// <summary>
    /// One entry per structure with storage, in the order first added; an entry's m_GroupIndex is
    /// its list position plus one, which matches the group indexes used by TrainAll, where group 0
    /// is the attack hero.
    /// </summary>
    public List<StorageInfo> m_StorageList = new List<StorageInfo>();

    /// <summary>
    /// Stable slot number per battle-reward ID, handed out in first-request order by
    /// GetBattleRewardPos.
    /// </summary>
    protected Dictionary<ushort, int> m_BattleRewardPosMap = new Dictionary<ushort, int>();
    public HashSet<ushort> m_BattleRewardIDList = new HashSet<ushort>();
    public HashSet<ushort> m_StructureCampIDList = new HashSet<ushort>();

    /// <summary>
    /// Structures queued by LevelupStructure; PostUpdate rebuilds each one at the next level and
    /// then clears the list.
    /// </summary>
    public List<StructureInfo> m_listLeveledupStructure = new List<StructureInfo>();
    /// <summary>
    /// Three slots indexed by (int)MoneyType; a slot stays null until RegisterStructureBankSingle
    /// adds the first bank for that money type.
    /// </summary>
    public List<StructureBankSingle>[] m_listStructureBank = new List<StructureBankSingle>[3];

    /// <summary>
    /// The m_HeroMap entry whose TID equals m_PcBaseInfo._AttackHeroTID, kept in step by
    /// UpdateHeroInfo and ChangeAtkHeroInfo; null when no attack hero is set or found.
    /// </summary>
    public HeroInfo m_AtkHeroInfo;
    /// <summary>
    /// Heroes keyed by TID; UpdateHeroInfo inserts or replaces and ignores TID 0.
    /// </summary>
    public Dictionary<uint, HeroInfo> m_HeroMap = new Dictionary<uint, HeroInfo>();
    /// <summary>
    /// Hero TIDs whose revival-end request has already been sent, so UpdateHeroRevival sends it
    /// once per revival; UpdateHeroInfo with bRevive takes the TID out again.
    /// </summary>
    public List<uint> m_SendRevivalEndList = new List<uint>();

    public UpgradeInfo m_UpgradeInfo;
    /// <summary>
    /// Level-up table row for the player's current level, set in Init and PcLevelup; BattleCost and
    /// BattleDefenceCost read from it.
    /// </summary>
    public TablePcLvUpData m_PcLvUpTable;

    public uint m_uDailyResetRemainTime;

    /// <summary>
    /// Achievements and daily quests keyed by table ID; the receive and complete counts below are
    /// recomputed from them by RefreshAchieveComplete and RefreshDailyComplete.
    /// </summary>
    public Dictionary<uint, AchieveInfo> m_AchieveMap = new Dictionary<uint, AchieveInfo>();
    public Dictionary<uint, DailyQuestInfo> m_DailyQuestMap = new Dictionary<uint, DailyQuestInfo>();
    public int m_nAchieveRecieveCount;
    public int m_nAchieveCompleteCount;
    public int m_nDailyRecieveCount;
    public int m_nDailyCompleteCount;

    /// <summary>
    /// Mail keyed by _MailNo; AddMailInfo adds and throws on a mail number already present.
    /// </summary>
    public Dictionary<uint, MailInfoClient> m_MailInfoMap = new Dictionary<uint, MailInfoClient>();

    public uint m_AttendanceCnt;
    public bool m_IsCheckedAttendance;
    public bool m_IsOpendSevenAttendance;

    public List<RankingPcInfo> m_MyRankingPcInfos = new List<RankingPcInfo>();
    public List<RankingPcInfo> m_RankingPcInfos = new List<RankingPcInfo>();
    /// <summary>
    /// Three lists indexed by RankingGuildType; SetRankingGuildInfoList rejects any type at or
    /// above RankingGuildType.SIZE.
    /// </summary>
    public List<RankingGuildInfo>[] m_RankingGuildInfos = new List<RankingGuildInfo>[3];
    public uint m_RankingSeasonTime;

    /// <summary>
    /// Read once from ContentsOption.AncientRemainsOpen in InitContentsData; Update calls
    /// UpdateAncientTowerTime only while it is true.
    /// </summary>
    private bool m_bActiveAncient;

    // Battle - UI Control
    public void RecvBattleOccupationInvasion(uint tid, BattleOccupationInvadeResult result)
    {
        // Only a successful invasion of an occupation already in the map changes anything: the
        // local entry is marked Loss at once, without waiting for a full refresh, and the
        // occupation panel redraws that single occupation if the panel exists.
        if (result != BattleOccupationInvadeResult.Success)
            return;

        BattleOccupation occupationLocal = null;
        if (!this.m_BattleOccupationInfoDic.TryGetValue(tid, out occupationLocal))
            return;

        occupationLocal._State = (byte)BattleOccupationState.Loss;

        BattleOccupationUI uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        // The implicit bool test on the panel is false when no panel is found, so the state change
        // above still happens with no UI open.
        if (uiOccupation)
        {
            uiOccupation.RefreshBattleOccupation(occupationLocal._Tid);
        }
    }

    public void RecvBattleOccupationInfoAll(BattleOccupation[] occInfos, byte prevHallLv)
    {
        // The whole map is replaced: server entries first, then a placeholder for every occupation
        // TID listed in m_BattleOccupationOpenInfoDic that the server did not send, whatever its
        // open hall level.
        this.m_BattleOccupationInfoDic.Clear();

        for (int i = 0; i < occInfos.Length; ++i)
        {
            // IsInvalidBattleOccupation returns true for entries to keep, so only a Loss entry
            // without an invasion table row is skipped here; entries whose TID has no occupation
            // table row are skipped too.
            if (!IsInvalidBattleOccupation(occInfos[i]))
                continue;

            if (null == GameMgr.TableBattleOccupation.Get(occInfos[i]._Tid))
                continue;

            // Add throws if the server array holds the same TID twice.
            this.m_BattleOccupationInfoDic.Add(occInfos[i]._Tid, occInfos[i]);
        }

        var emOccOpen = this.m_BattleOccupationOpenInfoDic.GetEnumerator();
        while (emOccOpen.MoveNext())
        {
            // The index advances in both branches, since the loop header has no increment.
            for (int i = 0; i < emOccOpen.Current.Value.Count;)
            {
                if (m_BattleOccupationInfoDic.ContainsKey(emOccOpen.Current.Value[i]))
                {
                    ++i;
                    continue;
                }

                BattleOccupation newOccupation = new BattleOccupation();
                var battleOccFromTableLocal = GameMgr.TableBattleOccupation.Get(emOccOpen.Current.Value[i]);
                if (null != battleOccFromTableLocal)
                {
                    newOccupation._Tid = emOccOpen.Current.Value[i];
                    // A placeholder for an Event-type occupation starts Opend and any other type
                    // starts NotOccupied; a TID with no table row gets no placeholder at all.
                    newOccupation._State = (battleOccFromTableLocal.Type == (byte)BattleOccupationType.Event)
                                            ? (byte)BattleOccupationState.Opend
                                            : (byte)BattleOccupationState.NotOccupied;

                    this.m_BattleOccupationInfoDic.Add(emOccOpen.Current.Value[i], newOccupation);
                }

                ++i;
            }
        }

        BattleOccupationUI uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        if (uiOccupation)
        {
            uiOccupation.RefreshBattleOccupationInfoAll();
            // The panel records the current Hall level after its full refresh.
            uiOccupation.FirstHallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);
        }
    }


    public void RecvBattleOccupationEventList(List<BattleIntrusionEvent> occEvents, List<uint> firstOpenEventTids)
    {
        // Hall 레벨에 따른 이펙트를 위해 UI에서 갱신을 진행한다.
        var uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        // Without the occupation panel the method returns before touching the event map, so the
        // stored events keep their old contents until a call arrives while the panel exists.
        if (null == uiOccupation)
        {
            return;
        }

        // Effects are collected per effect type and played after the map is rebuilt; the indexer
        // writes in the first pass keep the last event of each type, while the later Add calls
        // throw if that effect type is already present.
        Dictionary<BattleOccupationUI.EffectType, BattleIntrusionEvent> mapLocalEffect = new Dictionary<BattleOccupationUI.EffectType, BattleIntrusionEvent>();
        {
            // First pass over the old events: an event whose occupation is missing from the new
            // list is ending, and queues AncientClose when its table BattleType is Ancient or
            // EventHide otherwise, using the old event's occupation TID.
            var emEvents = m_BattleOccupationEventDic.GetEnumerator();
            while (emEvents.MoveNext())
            {
                var localTableItem = GameMgr.TableBattleIntrusionEvent.Get(emEvents.Current.Value._Tid);
                if (occEvents.Exists((BattleIntrusionEvent element) => (element._OccupationTid == emEvents.Current.Key)))
                    continue;

                BattleIntrusionEvent localEventInfo = new BattleIntrusionEvent();
                localEventInfo._OccupationTid = emEvents.Current.Value._OccupationTid;
                if (localTableItem.BattleType == (byte)BattleType.Ancient)
                    mapLocalEffect[BattleOccupationUI.EffectType.AncientClose] = localEventInfo;
                else
                    mapLocalEffect[BattleOccupationUI.EffectType.EventHide] = localEventInfo;
            }
        }

        // Second pass, done before the map is replaced so old levels can still be read: a Stair
        // event whose new level is higher than the stored one queues StairVictory on
        // OccupationTid; an OccupationTid of 0 ends this scan.
        for (int i = 0; i < occEvents.Count; ++i)
        {
            BattleIntrusionEvent curEventInfo = null;
            if (!m_BattleOccupationEventDic.TryGetValue(occEvents[i]._OccupationTid, out curEventInfo))
                continue;

            var curEventTableData = GameMgr.TableBattleIntrusionEvent.Get(occEvents[i]._Tid);
            if (curEventTableData == null)
                continue;

            if (curEventTableData.BattleType != (byte)BattleType.Stair)
                continue;

            if (curEventInfo._Lv >= occEvents[i]._Lv)
                continue;

            if (GameMgr.PcOwn.OccupationTid == 0)
                break;

            BattleIntrusionEvent localEventInfo = new BattleIntrusionEvent();
            localEventInfo._OccupationTid = GameMgr.PcOwn.OccupationTid;
            mapLocalEffect.Add(BattleOccupationUI.EffectType.StairVictory, localEventInfo);
        }

        // The event map is rebuilt from the new list; Ancient events are dropped while the
        // AncientRemainsOpen contents option is off, and events with no table row are dropped as
        // well.
        this.m_BattleOccupationEventDic.Clear();

        bool bActiveAncient = Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ContentsOption.AncientRemainsOpen));
        for (int i = 0; i < occEvents.Count; ++i)
        {
            var localTableEvent = GameMgr.TableBattleIntrusionEvent.Get(occEvents[i]._Tid);
            if (localTableEvent == null)
                continue;

            bool bAncient = (localTableEvent.BattleType == (byte)BattleType.Ancient);
            if (bAncient && !bActiveAncient)
                continue;

            // A later event for the same occupation TID overwrites an earlier one in the same
            // list.
            if (this.m_BattleOccupationEventDic.ContainsKey(occEvents[i]._OccupationTid))
                this.m_BattleOccupationEventDic[occEvents[i]._OccupationTid] = occEvents[i];
            else
                this.m_BattleOccupationEventDic.Add(occEvents[i]._OccupationTid, occEvents[i]);

            // Only occupations already present in the occupation map are redrawn.
            if (m_BattleOccupationInfoDic.ContainsKey(occEvents[i]._OccupationTid))
            {
                uiOccupation.RefreshBattleOccupation(occEvents[i]._OccupationTid);
            }

            // An event whose TID appears in firstOpenEventTids is opening for the first time and
            // queues AncientOpen or EventShow for its occupation.
            int idxFirst = firstOpenEventTids.FindIndex(delegate (uint element)
            {
                return (element == occEvents[i]._Tid);
            });

            if (idxFirst >= 0)
            {
                BattleIntrusionEvent tableEventInfo = new BattleIntrusionEvent();
                tableEventInfo._OccupationTid = occEvents[i]._OccupationTid;
                if (bAncient)
                    mapLocalEffect.Add(BattleOccupationUI.EffectType.AncientOpen, tableEventInfo);
                else
                    mapLocalEffect.Add(BattleOccupationUI.EffectType.EventShow, tableEventInfo);
            }

            // An Ancient event with a nonzero level asks the server for ancient info while no
            // BattleAncientInfo is held yet.
            if (bAncient)
            {
                if (occEvents[i]._Lv != 0 && GameMgr.PcOwn.BattleAncientInfo == null)
                    GameMgr.Network.SendBattleAncientInfo((byte)eBattleAncientState.eEVENT, occEvents[i]._Tid);
            }
        }

        {
            // Effects are dispatched in dictionary order, each through RefreshOccupationEventList.
            var emMap = mapLocalEffect.GetEnumerator();
            while (emMap.MoveNext())
            {
                RefreshOccupationEventList(emMap.Current.Key, emMap.Current.Value);
            }
        }

        // Finally every hero request in a state other than None redraws its entry on the panel.
        var reqlist = this.GetExceptStateRequest(HeroRequestState.None);
        for (int i = 0; i < reqlist.Count; ++i)
        {
            uiOccupation.RefreshRequestInfo(reqlist[i]);
        }
    }

    private void RefreshOccupationEventList(BattleOccupationUI.EffectType effectType, BattleIntrusionEvent eventInfo)
    {
        // Builds a ChangeInfo for the panel's event animation with state Opend and invasion TID 0;
        // the event object itself is passed on only for EventShow and AncientOpen, and null is
        // passed for hide, close and stair victory.
        var uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        if (null == uiOccupation)
        {
            return;
        }

        bool isEventShow = (effectType == BattleOccupationUI.EffectType.EventShow || effectType == BattleOccupationUI.EffectType.AncientOpen);

        // Animation 전용
        BattleOccupationUI.ChangeInfo occupiedInfot = new BattleOccupationUI.ChangeInfo();
        occupiedInfot.m_CurState = BattleOccupationState.Opend;             // Animation 전용
        occupiedInfot.m_EffectType = effectType;                             // Animation 전용
        occupiedInfot.m_OccupationStageTId = eventInfo._OccupationTid;
        occupiedInfot.m_InvasionTId = 0;

        uiOccupation.Callback_Event(occupiedInfot, isEventShow ? eventInfo : null);
    }


    public void RecvBattleOccupationInfo(BattleOccupation occInfo)
    {
        // IsInvalidBattleOccupation returns true for entries to keep; an occupation TID not
        // already in the map is ignored, so this method never adds occupations.
        if (!IsInvalidBattleOccupation(occInfo))
            return;

        if (!m_BattleOccupationInfoDic.ContainsKey(occInfo._Tid))
            return;

        // The previous state is read before the entry is replaced, so the transition from old to
        // new state can be checked below.
        BattleOccupationState eCurState = (BattleOccupationState)m_BattleOccupationInfoDic[occInfo._Tid]._State;

        m_BattleOccupationInfoDic[occInfo._Tid] = occInfo;

        BattleOccupationUI uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        if (uiOccupation)
        {
            // A change from Loss or from Occupy to Opend reserves the Occupy effect carrying the
            // new state and the server's invasion TID; any other change only redraws that
            // occupation.
            if (((eCurState == BattleOccupationState.Loss) && (occInfo._State == (byte)BattleOccupationState.Opend))
                || ((eCurState == BattleOccupationState.Occupy) && (occInfo._State == (byte)BattleOccupationState.Opend)))
            {
                // 새로 열려서 점렷을 수 있을때 이펙트를 주고 UI 갱신
                BattleOccupationUI.ChangeInfo occupiedInfot = new BattleOccupationUI.ChangeInfo();
                occupiedInfot.m_OccupationStageTId = occInfo._Tid;  // 서버로 부터 받은 점령지 테이블 번호

                occupiedInfot.m_CurState = (BattleOccupationState)occInfo._State;
                occupiedInfot.m_InvasionTId = occInfo._InvasionTid; // 서버로 부터 받은 점령할 수 있는 자원의 테이블 번호
                occupiedInfot.m_EffectType = BattleOccupationUI.EffectType.Occupy;

                uiOccupation.ReserveOccupationEffect(occupiedInfot);
            }
            else
            {
                uiOccupation.RefreshBattleOccupation(occInfo._Tid);
            }
        }
    }

    private bool IsInvalidBattleOccupation(BattleOccupation battleOccupation)
    {
        // Returns false, after showing an error box, only for a Loss entry whose _InvasionTid has
        // no invasion table row; every other entry returns true, which callers treat as "keep this
        // entry".
        if (battleOccupation._State == (byte)BattleOccupationState.Loss && GameMgr.TableBattleOccupationInvasion.Get(battleOccupation._InvasionTid) == null)
        {
            GameMgr.Message.SimpleMsgBox("Error", "_State == BattleOccupationState.Loss but _InvasionTid == 0 in IsInvalidBattleOccupation()");
            return false;
        }

        return true;
    }

    public BattleIntrusionEvent GetBattleOccupationEvent(BattleType eType)
    {
        // Returns the first stored event, in dictionary enumeration order, whose table row has the
        // requested BattleType, or null; events without a table row are skipped.
        var emEvent = m_BattleOccupationEventDic.GetEnumerator();
        while (emEvent.MoveNext())
        {
            var tableItem = GameMgr.TableBattleIntrusionEvent.Get(emEvent.Current.Value._Tid);
            if (tableItem == null) continue;

            if ((int)eType == tableItem.BattleType)
                return emEvent.Current.Value;

        }

        return null;
    }

    public ulong GetOccupationMoney(byte moneyType)
    {
        // Sums the Hall-level bonus once for every Opend occupation that is not a Camp, has
        // ResourceType 0 and has ResourceKind equal to moneyType. Example: two matching Gold
        // occupations with a Hall row whose AddCollectValueGold is 50 return 100; money types
        // other than Gold, Wood and Stone always add nothing.
        ulong ret = 0;

        var emOcc = m_BattleOccupationInfoDic.GetEnumerator();
        while (emOcc.MoveNext())
        {
            if (!emOcc.Current.Value._State.Equals((byte)BattleOccupationState.Opend))
                continue;

            var tableBattleOccupationItem = GameMgr.TableBattleOccupation.Get(emOcc.Current.Key);
            if (null == tableBattleOccupationItem)
                continue;

            if (tableBattleOccupationItem.Type == (byte)BattleOccupationType.Camp)
                continue;

            if (tableBattleOccupationItem.ResourceType != 0)    // 0 : 보상형 자원
                continue;

            if (tableBattleOccupationItem.ResourceKind != moneyType)
                continue;

            // The bonus row comes from the current Hall level, not from the occupation, so every
            // matching occupation adds the same amount.
            var tableBattleHallItem = GameMgr.TableBattleOccupationHall.Get((byte)GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall));
            if (null == tableBattleHallItem)
                continue;

            switch ((MoneyType)moneyType)
            {
                case MoneyType.Gold: ret += tableBattleHallItem.AddCollectValueGold; break;
                case MoneyType.Wood: ret += tableBattleHallItem.AddCollectValueWood; break;
                case MoneyType.Stone: ret += tableBattleHallItem.AddCollectValueStone; break;
            }
        }

        return ret;
    }

    public uint GetOccupationRune(byte runeType)
    {
        // Same scheme as GetOccupationMoney for rune items: each Opend occupation whose
        // ResourceType is Item and ResourceKind equals runeType adds the Hall row's
        // AddCollectValueRune; Camp occupations are not excluded here.
        uint ret = 0;

        var emOcc = m_BattleOccupationInfoDic.GetEnumerator();
        while (emOcc.MoveNext())
        {
            if (!emOcc.Current.Value._State.Equals((byte)BattleOccupationState.Opend))
                continue;

            var tableBattleOccupationItem = GameMgr.TableBattleOccupation.Get(emOcc.Current.Key);
            if (null == tableBattleOccupationItem)
                continue;

            if (tableBattleOccupationItem.ResourceType != (byte)BattleOccupationResource.Item)    // 1 : 보상형 아이템
                continue;

            if (tableBattleOccupationItem.ResourceKind != runeType)
                continue;

            var tableBattleHallItem = GameMgr.TableBattleOccupationHall.Get((byte)GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall));
            if (null == tableBattleHallItem)
                continue;

            ret += tableBattleHallItem.AddCollectValueRune;
        }

        return ret;
    }

    // ------------------------------------------------------
    // HeroRequest
    // ------------------------------------------------------
    public HeroRequest GetHereRequestInfo(uint requestTid)
    {
        // Returns null and writes a log line when the request TID is unknown.
        HeroRequest requestInfo = null;
        if (!this.m_BattleOccupationHeroReqDic.TryGetValue(requestTid, out requestInfo))
        {
            Debug.LogFormat("[ERROR] GetHereInfomation requestTid {0}", requestTid);
        }
        return requestInfo;
    }

    public void SetHeroRequestListItem(HeroRequest heroRequest)
    {
        // Adds only new requests: a null argument is ignored and an existing TID is logged and
        // left unchanged, so state changes go through UpdateRequestState.
        if (null == heroRequest)
            return;

        uint tId = heroRequest._Tid;
        HeroRequest reqeustInfoLocal = null;
        if (!this.m_BattleOccupationHeroReqDic.TryGetValue(tId, out reqeustInfoLocal))
        {
            this.m_BattleOccupationHeroReqDic.Add(tId, heroRequest);
        }
        else
        {
            Debug.LogFormat("[ERROR] tID {0}", tId);
        }
    }

    public void RemoveRequest(uint requestTid)
    {
        // An unknown TID is a no-op.
        HeroRequest reqeustInfoLocal = null;

        if (this.m_BattleOccupationHeroReqDic.TryGetValue(requestTid, out reqeustInfoLocal))
        {
            this.m_BattleOccupationHeroReqDic.Remove(requestTid);
        }
    }

    public void UpdateRequestState(HeroRequest heroRequest)
    {
        HeroRequest reqeustInfoLocal = null;

        // Copies the new values into the stored object with CopyMember rather than swapping it, so
        // references to the stored request held elsewhere see the update; unknown TIDs are logged
        // and ignored.
        if (!this.m_BattleOccupationHeroReqDic.TryGetValue(heroRequest._Tid, out reqeustInfoLocal))
        {
            Debug.LogFormat("[ERROR] UpdateStateRequestList tID {0}", heroRequest._Tid);
            return;
        }

        reqeustInfoLocal.CopyMember(heroRequest);
    }

    public bool IsHeroRequestProcessing(uint heroTid)
    {
        // True when any stored request names this hero, whatever state the request is in.
        if (this.m_BattleOccupationHeroReqDic.Count > 0)
        {
            var emRequest = this.m_BattleOccupationHeroReqDic.GetEnumerator();
            while (emRequest.MoveNext())
            {
                if (emRequest.Current.Value._HeroTid.Equals(heroTid))
                    return true;
            }
        }

        return false;
    }

    public HeroRequest GetRequestInfoFromOccuptionTid(uint occupationTid)
    {
        // Returns the first request for that occupation in enumeration order, or null.
        if (this.m_BattleOccupationHeroReqDic.Count > 0)
        {
            var emRequest = this.m_BattleOccupationHeroReqDic.GetEnumerator();
            while (emRequest.MoveNext())
            {
                if (emRequest.Current.Value._OccupationTid.Equals(occupationTid))
                    return emRequest.Current.Value;
            }
        }

        return null;
    }

    public bool CanIAddRequest()
    {
        // With no stored request this returns false; otherwise it compares the Hall row's
        // HeroRequestCntMax with the number of requests in any state other than None. Example: a
        // max of 3 and two non-None requests give true. The Hall table row is read without a null
        // check.
        if (this.m_BattleOccupationHeroReqDic.Count > 0)
        {
            TablePcHallLvData tablePcHallItem = GameMgr.TablePcHallLv.Get((byte)GetStructureLevel(StructureKind.Hall));
            int reqLimitCount = tablePcHallItem.HeroRequestCntMax;
            int currRequestCount = GetExceptStateRequest(HeroRequestState.None).Count;
            if (reqLimitCount > currRequestCount)
                return true;
        }

        return false;
    }

    public List<HeroRequest> GetExceptStateRequest(HeroRequestState requestState)
    {
        // Walks every state from None up to MAX except the one given, so the result is grouped by
        // state in enum order, and each state costs one full scan of the request map.
        List<HeroRequest> retList = new List<HeroRequest>();

        for (HeroRequestState conv = HeroRequestState.None; conv < HeroRequestState.MAX; ++conv)
        {
            if (conv.Equals(requestState))
                continue;

            var relreqlist = GetStateRequest(conv);
            for (int i = 0; i < relreqlist.Count; ++i)
            {
                retList.Add(relreqlist[i]);
            }
        }

        return retList;
    }

    public List<HeroRequest> GetStateRequest(HeroRequestState state)
    {
        // A request matches when its byte _State equals the state cast to byte.
        List<HeroRequest> retList = new List<HeroRequest>();

        var emReq = this.m_BattleOccupationHeroReqDic.GetEnumerator();
        while (emReq.MoveNext())
        {
            HeroRequest request = emReq.Current.Value;
            if (request._State.Equals((byte)state))
            {
                retList.Add(request);
            }
        }

        return retList;
    }

    public void GetAncientEventState()
    {
    }

    public void SetBattleTargetInfoList(BattleTarget[] kInfos)
    {
        // Both containers are cleared, then each target is added in array order; _TargetNo -1
        // marks an empty slot. A repeated target number replaces the earlier data but keeps its
        // first position in m_BattlePVPInfoID.
        this.m_BattlePVPInfoID.Clear();
        this.m_BattlePVPInfoDic.Clear();

        for (int idx = 0; idx < kInfos.Length; ++idx)
        {
            if (kInfos[idx]._TargetNo == -1)
                continue;

            this.SetBattleTargetInfo(kInfos[idx], true);
        }
    }

    public void SetBattleTargetInfo(BattleTarget kInfo, bool bAdd = false)
    {
        // A known target is replaced in place; an unknown one is added only when bAdd is true, so
        // single updates for targets not already listed are dropped.
        if (this.m_BattlePVPInfoDic.ContainsKey(kInfo._TargetNo))
        {
            this.m_BattlePVPInfoDic[kInfo._TargetNo] = kInfo;
        }

        else if (bAdd == true)
        {
            this.m_BattlePVPInfoID.Add(kInfo._TargetNo);
            this.m_BattlePVPInfoDic.Add(kInfo._TargetNo, kInfo);
        }
    }

    /// <summary>
    /// 다른 길드원이 적을 공격하여 변신했을때 불필요한 동기화 프로토콜을 방지하기 위한 함수
    /// </summary>
    /// <param name="kInfos"></param>
    public void SetBattlePVPBuffList(BattleTagetBuff[] kInfos)
    {
        // Copies buff type and remaining time slot by slot into targets already listed; Surrender
        // buffs are skipped so the local value in that slot stays, and entries with _TargetNo -1
        // or unknown targets are ignored. The versus panel then redraws its buff list.
        foreach (BattleTagetBuff targetBuff in kInfos)
        {
            if (targetBuff._TargetNo == -1)
                continue;

            if (!this.m_BattlePVPInfoDic.ContainsKey(targetBuff._TargetNo))
                continue;

            for (int idxBuff = 0; idxBuff < targetBuff._PcBuffCnt; ++idxBuff)
            {
                if (targetBuff._PcBuffInfo[idxBuff]._Type == (uint)PcBuffType.PcBuffSurrender)
                    continue;

                this.m_BattlePVPInfoDic[targetBuff._TargetNo]._Buff._PcBuffInfo[idxBuff]._Type = targetBuff._PcBuffInfo[idxBuff]._Type;
                this.m_BattlePVPInfoDic[targetBuff._TargetNo]._Buff._PcBuffInfo[idxBuff]._RemainTimeSec = targetBuff._PcBuffInfo[idxBuff]._RemainTimeSec;
            }
        }

        BattleVersusUI uiVersus = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
        if (null != uiVersus)
        {
            uiVersus.SetVersusTargetBuffList();
        }
    }

    /// <summary>
    /// 경험치 건물을 공격했을때 다른 길드원들을 동기화시켜주기 위한 함수(LiveObjectData.ID 다중 매칭)
    /// </summary>
    /// <param name="aInfos"></param>
    public void SetDamagedTargetObjectList(BattleDamageObject[] aInfos)
    {
        // Replaces the contents; two entries with the same _ID make Add throw.
        this.m_DamagedTargetObjects.Clear();

        for (int idx = 0; idx < aInfos.Length; ++idx)
        {
            this.m_DamagedTargetObjects.Add((uint)aInfos[idx]._ID, aInfos[idx]);
        }
    }

    private void UpdateBattleDefence()
    {
        // Runs once per refresh tick: counts _EndRemainSec down to 0 and, on that tick and every
        // tick after while the event is still held, forces the alarm creature hidden.
        if (BattleDefenceInfo == null)
            return;

        if (BattleDefenceInfo._EndRemainSec > 0)
            BattleDefenceInfo._EndRemainSec--;

        if (BattleDefenceInfo._EndRemainSec == 0)
        {
            RefreshDefenceBattleAlarmObject(true);
        }
    }

    // 방어 이벤트값을 변경할 경우
    public void SetDefenceInfo(BattleIntrusionEvent info)
    {
        // An event with _Tid 0 clears the stored event; in both cases the alarm creature is then
        // shown or hidden to match.
        BattleDefenceInfo =
            info._Tid == 0 ? null : info;

        RefreshDefenceBattleAlarmObject();
    }

    private void Invoke_RefreshDefence()
    {
        // Requests defence event info from the server only while no live defence event is held,
        // that is when it is null or has _Tid 0.
        if (BattleDefenceInfo == null || BattleDefenceInfo._Tid == 0)
        {
            GameMgr.Network.SendBattleDefenceEvent((byte)SendBattleDefenceEvent.INFO_REQUEST);
        }
    }

    public BattleType GetBattleTypeFromHistory(ulong infoKey, bool isAtk)
    {
        // Linear search through every type list of the chosen side; the type of the first list
        // holding the key is returned, or ENUM_NUM when none holds it.
        var baseMap = isAtk ? m_BattleHistoryInfoAtk : m_BattleHistoryInfoDef;
        var em = baseMap.GetEnumerator();
        while (em.MoveNext())
        {
            var list = em.Current.Value;
            if (list == null) continue;

            for (int i = 0; i < list.Count; ++i)
                if (list[i]._InfoKey == infoKey)
                    return em.Current.Key;
        }

        return BattleType.ENUM_NUM;
    }

    public BattleHistoryInfo GetAtkResultInfo(BattleType type, ulong uInfoKey)
    {
        // The indexer throws KeyNotFoundException when no history of that type arrived in the last
        // SetBattleHistoryInfo for attacks; the null check only covers a stored null list.
        // GetDefResultInfo below behaves the same for defences.
        var list = m_BattleHistoryInfoAtk[type];
        if (list == null)
            return null;

        for (int i = 0; i < list.Count; ++i)
            if (uInfoKey == list[i]._InfoKey)
                return list[i];

        return null;
    }

    public BattleHistoryInfo GetDefResultInfo(BattleType type, ulong uInfoKey)
    {
        var list = m_BattleHistoryInfoDef[type];
        if (list == null)
            return null;

        for (int i = 0; i < list.Count; ++i)
            if (uInfoKey == list[i]._InfoKey)
                return list[i];

        return null;
    }

    public void SetBattleHistoryInfo(BattleHistoryInfo[] aInfo, bool isAtk)
    {
        // Replaces one side's history: entries are grouped by _Type, each group is sorted newest
        // first, the side's refresh flag is set, an open history panel redraws that side, and the
        // wait indicator is closed.
        Dictionary<BattleType, List<BattleHistoryInfo>> putDic = isAtk ? m_BattleHistoryInfoAtk : m_BattleHistoryInfoDef;

        putDic.Clear();

        // Each distinct type is kept once so each list is sorted exactly once after grouping.
        HashSet<byte> typeList = new HashSet<byte>();

        for (int idx = 0; idx < aInfo.Length; ++idx)
        {
            if (!typeList.Contains(aInfo[idx]._Type))
                typeList.Add(aInfo[idx]._Type);

            if (true == putDic.ContainsKey((BattleType)aInfo[idx]._Type))
            {
                putDic[(BattleType)aInfo[idx]._Type].Add(aInfo[idx]);
            }
            else
            {
                List<BattleHistoryInfo> kList = new List<BattleHistoryInfo>();
                kList.Add(aInfo[idx]);

                putDic.Add((BattleType)aInfo[idx]._Type, kList);
            }
        }

        var em = typeList.GetEnumerator();
        while (em.MoveNext())
        {
            var list = putDic[(BattleType)em.Current];
            // The sort key is the time elapsed since _StartTime, a file time converted to UTC, in
            // ascending order, which puts the most recent battle first. Example: battles started
            // 10 and 40 minutes ago sort with the 10-minute one first.
            list.Sort(delegate (BattleHistoryInfo o1, BattleHistoryInfo o2)
            {
                TimeSpan t1 = DateTime.UtcNow - TimeUtil.FileTimeToDateTimeUtc(o1._StartTime);
                TimeSpan t2 = DateTime.UtcNow - TimeUtil.FileTimeToDateTimeUtc(o2._StartTime);
                return t1.CompareTo(t2);
            });

            putDic[(BattleType)em.Current] = list;
        }

        if (isAtk)
            m_bRefreshHistoryAtk = true;
        else
            m_bRefreshHistoryDef = true;

        {
            var uiHistory = GameMgr.UI.Get("UIBattleHistory") as BattleHistoryUI;
            if (null != uiHistory && uiHistory.IsOpen())
            {
                uiHistory.RefreshHistory(isAtk ? BattleHistoryUI.ContentType.Atk : BattleHistoryUI.ContentType.Def);
            }
        }

        // The wait indicator is closed even when no history panel is open.
        GameMgr.UI.CloseWaitIndicator();
    }

    public void OnCreatedBattleDropShip(GameObject gameObject)
    {
        // Callback for CreateCreature: the drop ship starts hidden and is stored under its
        // creature ID; a second creature with the same ID makes Add throw.
        CreatureBase creatureBase = gameObject.GetComponent<CreatureBase>();
        creatureBase.SetActive(false);
        this.m_DropShipList.Add((int)creatureBase.m_CreatureInfo._ID, creatureBase);
    }

    public ushort CreateBattleDropShip(int nGroupIndex, uint tid)
    {
        // If a drop ship with the generated ID already exists, its ID is returned and nothing is
        // created. Otherwise a creature at the player's Troop upgrade level for that TID is
        // requested; creation finishes in OnCreatedBattleDropShip, so the returned ID may not be
        // in m_DropShipList yet.
        ushort objectID = GenerateDropShipID(nGroupIndex);

        if (true == m_DropShipList.ContainsKey((int)objectID))
        {
            CreatureBase creatureCheck = m_DropShipList[(int)objectID];
            return creatureCheck.m_Info._ID;
        }

        CreatureInfo info = new CreatureInfo();
        info._ID = (ushort)(objectID);
        info._TID = tid;
        info._MasterID = m_PcBaseInfo._PcNo;
        info._Lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Troop, tid);

        CreateCreature(info, this.OnCreatedBattleDropShip);

        return info._ID;
    }

    /// <param name="idx">드랍쉽 인덱스</param>
    /// <returns>드랍쉽 오브젝트 id</returns>
    public ushort GenerateDropShipID(int idx, bool bReplay = false)
    {
        // IDs step by 100 per group index from 10000, or from 11000 for replays: group 3 gives
        // 10300, and 11300 in a replay.
        ushort startID = (bReplay) ? (ushort)11000 : (ushort)10000;
        return (ushort)(startID + (100 * idx));
    }

    public ushort GenerateDefenceCreatureID(int idx, int wave)
    {
        // 21000 plus 100 for every wave after the first plus the index: wave 1 index 4 gives
        // 21004, wave 3 index 7 gives 21207. The ushort cast wraps any result above 65535.
        return (ushort)(21000 + ((wave - 1) * 100) + idx);
    }

    public void ResetBattleReward(BattleType type)
    {
        // Marks the reward of that type as not spawned with zero collect time, then tells the
        // server the content ended.
        this.m_BattleReward[(int)type].IsCreated = false;
        this.m_BattleReward[(int)type].CollectElapsedTime = 0;
        GameMgr.Network.SendPcRewardExist((byte)PcRewardExistReq.ContentsEnd);
    }

    private void UpdateBattleVersusTimer()
    {
        // Win-reward countdown: the reward count is zeroed only on the tick the timer goes from 1
        // to 0.
        if (0 < this.m_uBattleWinRewardRemainTime)
        {
            --this.m_uBattleWinRewardRemainTime;

            if (0 == this.m_uBattleWinRewardRemainTime)
            {
                GameMgr.PcOwn.m_uBattleWinRewardCount = 0;
            }
        }

        // Every PvP target's buff timers count down by one per tick and stop at zero.
        var em = m_BattlePVPInfoDic.GetEnumerator();
        while (em.MoveNext())
        {
            for (int idxBuff = 0; idxBuff < em.Current.Value._Buff._PcBuffCnt; ++idxBuff)
            {
                if (0 < em.Current.Value._Buff._PcBuffInfo[idxBuff]._RemainTimeSec)
                {
                    em.Current.Value._Buff._PcBuffInfo[idxBuff]._RemainTimeSec--;
                }
            }
        }
    }

    private void UpdateBattleOccupation(bool isNormalMode)
    {
        // Sec 단위로 보내기 때문에 재공격시는 시간을 리셋한다.
        var tableHallLvItem = GameMgr.TableBattleOccupationHall.Get((byte)GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall));
        // Invade timers run only when the current Hall row exists and its InvasionCoolTimeSec is
        // nonzero; the occupation table row read below is used without a null check.
        if (tableHallLvItem != null && tableHallLvItem.InvasionCoolTimeSec != 0)
        {
            var emInt = this.m_BattleOccupationInfoDic.GetEnumerator();
            while (emInt.MoveNext())
            {
                // Only Normal-type occupations in the Opend state run invade timers.
                var tableOccItem = GameMgr.TableBattleOccupation.Get(emInt.Current.Value._Tid);
                if (tableOccItem.Type != (byte)BattleOccupationType.Normal)
                    continue;

                if (emInt.Current.Value._State != (byte)BattleOccupationState.Opend)
                    continue;

                // A positive timer counts down; a timer already at 0 on this tick sends
                // LocalTimeOver, so the report goes out one tick after the timer reached zero and
                // is then re-armed to the Hall cooldown.
                if (emInt.Current.Value._InvadeRemainTimeSec > 0)
                {
                    emInt.Current.Value._InvadeRemainTimeSec--;
                }
                else if (emInt.Current.Value._InvadeRemainTimeSec == 0)
                {
                    GameMgr.Network.SendBattleOccupationInvasion((byte)BattleOccupationInvadeReq.LocalTimeOver, emInt.Current.Value._Tid);

                    // 서버로부터도 받지만 패킷 재전송 방지를 위해 한번 체크 후 재전송 하지 않도록 한다.
                    emInt.Current.Value._InvadeRemainTimeSec = tableHallLvItem.InvasionCoolTimeSec;
                }
            }
        }

        {
            // At most one event expires per tick: the loop breaks right after Remove, because the
            // dictionary enumerator cannot continue after the map changes. Events enumerated after
            // the removed one skip their decrement on that tick, so two events reaching 1 together
            // expire on consecutive ticks.
            var emEvent = this.m_BattleOccupationEventDic.GetEnumerator();
            while (emEvent.MoveNext())
            {
                if (emEvent.Current.Value._EndRemainSec <= 0)
                    continue;

                emEvent.Current.Value._EndRemainSec--;
                if (emEvent.Current.Value._EndRemainSec != 0)
                    continue;

                this.m_BattleOccupationEventDic.Remove(emEvent.Current.Key);

                // The panel redraws the expired event's occupation only when that occupation is
                // still in the occupation map.
                BattleOccupation occInfo = null;
                if (this.m_BattleOccupationInfoDic.TryGetValue(emEvent.Current.Value._OccupationTid, out occInfo))
                {
                    BattleOccupationUI uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
                    if (uiOccupation)
                        uiOccupation.RefreshBattleOccupation(emEvent.Current.Value._OccupationTid);
                }

                break;
            }
        }

        // CheckCollectReward
        if (true == m_BattleReward[(int)BattleType.Occupy].IsExist)
        {
            // The collect time grows while it is at or below CollectElapsedTimeMax, so it stops at
            // Max + 1. Outside normal and build mode the method returns right after this step,
            // which also skips the hero request countdown further down.
            if (m_BattleReward[(int)BattleType.Occupy].CollectElapsedTime <= m_BattleReward[(int)BattleType.Occupy].CollectElapsedTimeMax)
                m_BattleReward[(int)BattleType.Occupy].CollectElapsedTime++;

            if (isNormalMode == false)
                return;

            // The reward structure spawns once, when the elapsed time passes
            // CollectableTimeMinimum and no reward structure has been created yet.
            if (false == m_BattleReward[(int)BattleType.Occupy].IsCreated
                && m_BattleReward[(int)BattleType.Occupy].CollectElapsedTime > m_BattleReward[(int)BattleType.Occupy].CollectableTimeMinimum)
            {
                CreateOccupationReward();
            }
        }

        // Requests in the Processing state count their remaining time down to zero; this runs
        // every tick only when no Occupy reward exists or the game is in normal or build mode.
        var emReq = this.m_BattleOccupationHeroReqDic.GetEnumerator();
        while (emReq.MoveNext())
        {
            HeroRequest request = emReq.Current.Value;
            if (!request._State.Equals((byte)HeroRequestState.Processing))
                continue;

            if (request._RemainTimeSec > 0)
            {
                request._RemainTimeSec--;
            }
        }
    }

    private void UpdateBattlePvPReward()
    {

        // Spawns the versus reward structure once a versus reward exists and has not been created
        // yet; Update calls this only in normal or build mode.
        if (m_BattleReward[(int)BattleType.Versus].IsCreated)
            return;

        if (m_BattleReward[(int)BattleType.Versus].IsExist == false)
            return;

        CreateVersusRewardCreature();

    }

    public void InitStorageUnitBattle(bool bBattle)
    {
        // Switches the hero camp and every Camp structure into or out of battle state; each Camp
        // entry is cast to StructureCamp.
        StructureHeroCamp camp = GetHeroCampStructure();
        if (camp)
        {
            camp.InitHeroBattle(bBattle);
        }

        var structureLocal = GetStructuresByKind((int)StructureKind.Camp);
        for (int idx = 0; idx < structureLocal.Count; ++idx)
        {
            StructureCamp childClass = structureLocal[idx] as StructureCamp;
            childClass.InitUnitBattle(bBattle);
        }
    }

    public void UpdateAncientInfo()
    {
        // Only while the current battle is Ancient: asks the server for info on the first stored
        // Ancient event and stops there; in any other battle type nothing is sent.
        var emEvent = m_BattleOccupationEventDic.GetEnumerator();
        while (emEvent.MoveNext())
        {
            uint tid = emEvent.Current.Value._Tid;
            var tableItem = GameMgr.TableBattleIntrusionEvent.Get(tid);
            if (tableItem == null) continue;

            if (tableItem.BattleType != (byte)BattleType.Ancient)
                continue;

            if (GameMgr.ProcGame.m_eBattleType == BattleType.Ancient)
            {
                GameMgr.Network.SendBattleAncientInfo((byte)eBattleAncientState.eEVENT, tid);
                break;
            }
        }
    }

    public void InitStructureLayout()
    {
        // Creates the two loading-door callbacks once, then computes the usable slot count from
        // the starting Hall level, starting at the highest slot index (MAX - 1) and stepping down.
        if (m_OnInitializeMapEditMode == null)
            m_OnInitializeMapEditMode = new EventDelegate(OnInitializeMapEditMode);

        if (m_OnTerminateMapEditMode == null)
            m_OnTerminateMapEditMode = new EventDelegate(OnTerminateLayoutMode);

        LogMgr.Message("PcOwnMgr::InitStructureLayout", "HallLevel : " + m_StartHallLevel);
        this.UsableLayoutCount(m_StartHallLevel, (int)eStructureLayout.MAX - 1);
    }

    public void SetStructureLayout(int id, StructureLayout value)
    {
        // Fills slot id from server data unless it is the active slot, whose positions come from
        // the live map instead; the slot dictionary is created if missing even when the method
        // then returns early.
        if (id < 0 || id >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::SetStructureLayout", "Invalid Index : " + id);
            return;
        }

        if (m_StructureLayouts[id] == null)
        {
            m_StructureLayouts[id] = new Dictionary<ushort, StructureLayoutObject>();
        }

        if (m_ActivatedLayoutIndex == id)
            return;

        BuildMgr buildMgr = GameMgr.Build;

        var targetStructure = m_StructureLayouts[id];
        Dictionary<ushort, StructureLayoutObject> receiveStructure = null;

        // Server entries are indexed by structure number; ToDictionary throws on a repeated
        // number.
        if (value._StructureCnt > 0 && value._Structure != null)
        {
            receiveStructure = value._Structure.ToDictionary(v => v._StructureNo, v => v);
        }

        // Every loaded structure is visited: excluded kinds are marked not placed in this slot and
        // get no entry; a structure absent from the server data takes its current map position;
        // one present takes a copy of the server position and counts as placed only when that spot
        // is buildable on the gathered tile map.
        var emObj = m_StructureMap.GetEnumerator();
        while (emObj.MoveNext())
        {
            var curStr = emObj.Current;
            ushort uID = curStr.Key; ResourceMgr.LoadedObjectStructure loadedStructure = curStr.Value;
            if (!loadedStructure.m_bLoad)
                continue;

            StructureBase structure = loadedStructure.m_ObjectBase;

            TableObjectData tableData = structure.m_Table;
            StructureKind eKind = (StructureKind)tableData.Kind;
            if (IsExcludeKind(eKind))
            {
                structure.SetDisposition(id, false);
                continue;
            }

            StructureInfo structureInfo = loadedStructure.m_StructureInfo;
            bool isBuildable = false;

            StructureLayoutObject info = null;
            bool isExistInfo = (receiveStructure != null && receiveStructure.ContainsKey(uID));

            if (!isExistInfo)
            {
                info = GetLayoutObjectInfo(structureInfo);
            }

            else
            {
                StructureLayoutObject refInfo = receiveStructure[uID];
                info = new StructureLayoutObject();
                info.CopyMember(refInfo);

                isBuildable = buildMgr.IsBuildableGather(refInfo._PosX, refInfo._PosZ, structure.m_Table.GridX, structure.m_Table.GridZ, refInfo._StructureNo);
            }

            structure.SetDisposition(id, isBuildable);

            // Add throws if the slot already holds this ID.
            targetStructure.Add(uID, info);
        }

        if (receiveStructure != null) receiveStructure.Clear();
    }

    public void EnterMapEditMode()
    {
        // Needs a valid editable slot whose dictionary already exists, since its Count is read.
        // The method only closes chat, switches the proc step and closes the loading door; the
        // rest runs in OnInitializeMapEditMode once the door has closed.
        if (m_EditableLayoutIndex < 0 || m_EditableLayoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::SetStructureLayout", "Invalid Index : " + m_EditableLayoutIndex);
            return;
        }

        GameMgr.ProcGame.m_ChatUI.Close();
        GameMgr.ProcGame.SetCurStep(ProcGame.Step.MapEditMode);
        var layout = m_StructureLayouts[m_EditableLayoutIndex];

        int maxCount = (int)layout.Count;

        // The loading total is the number of entries in the editable slot.
        GameMgr.Loading.SetLoadingMaxCount(maxCount);
        GameMgr.Loading.AddCloseDoorOnFinishedEvent(m_OnInitializeMapEditMode);
        GameMgr.Loading.CloseDoor();
    }

    void OnInitializeMapEditMode()
    {
        // Runs after the loading door has closed: hides the main UI, layout UI, gather HUD and
        // resource root, opens the map editor, then prepares each cached structure.
        GameMgr.ProcGame.m_MainUI.Close();
        GameMgr.UI.Close("UILayout");
        GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
        GameMgr.ProcGame.m_GatherHUD.DeactiveAll();
        GameMgr.Pc.SetActiveResourceRoot(false);

        GameMgr.UI.Open("UIMapEdit");

        PcOwnMgr pcMgr = GameMgr.PcOwn;

        for (int count = m_CachedStructures.Count, idx = 0; idx < count; ++idx)
        {
            ushort uID = m_CachedStructures[idx];
            StructureBase structure; if (!pcMgr.GetStructure(uID, out structure)) continue;
            StructureKind eKind = (StructureKind)structure.m_Table.Kind;

            // Camp, RaceCamp, GuildReward and Heal structures are hidden outright; every other
            // structure stays visible with its HUD and upgrade mark off and its name shown, and
            // advances the loading count once. The Hall also loses its action button.
            if (eKind == StructureKind.Camp || eKind == StructureKind.RaceCamp
                || eKind == StructureKind.GuildReward || eKind == StructureKind.Heal)
            {
                structure.SetActive(false);
            }

            else
            {
                structure.SetShowHUD(false);
                structure.SetShowAdditionalObject(StructureBase.AdditionalObjectType.UpgradeableMark, false, false);

                if (eKind == StructureKind.Hall)
                    structure.m_bShowStructureActionBtn = false;

                structure.m_bShowSelect_Name = true;
                GameMgr.Loading.UpdateLoadingCount();
            }
            
        }

        // The callback is released before the door opens so it does not fire again on the next
        // door close.
        GameMgr.Loading.ReleaseCloseDoorOnFinishedEvent(m_OnInitializeMapEditMode);
        GameMgr.Loading.OpenDoor();
    }

    public void LeaveMapEdit(bool save)
    {
        // When saving, the edited slot is sent before leaving, and the saved flag is kept for
        // OnTerminateLayoutMode, which runs after the door closes.
        if (save)
        {
            SaveStructureLayout();
        }

        GameMgr.ProcGame.m_ChatUI.Open();
        m_SavedLayout = save;
        GameMgr.ProcGame.SetCurStep(ProcGame.Step.NormalMode);

        // The loading total is the full structure map count, while OnTerminateLayoutMode advances
        // the count once per cached ID.
        GameMgr.Loading.SetLoadingMaxCount(m_StructureMap.Count);
        GameMgr.Loading.AddCloseDoorOnFinishedEvent(m_OnTerminateMapEditMode);
        GameMgr.Loading.CloseDoor();
    }

    void OnTerminateLayoutMode()
    {
        // Restores the normal UI, rebuilds the tile map from the gather data, then moves every
        // cached structure back to its position in the active slot.
        GameMgr.UI.Close("UIMapEdit");
        GameMgr.ProcGame.m_MainUI.Open();
        GameMgr.UI.Open("UILayout");
        GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
        GameMgr.Pc.SetActiveResourceRoot(true);

        BuildMgr buildMgr = GameMgr.Build;
        buildMgr.TileMapClear();
        buildMgr.TileMapCopyFromGather();

        var layout = GetActivatedStructureLayout();

        bool bSavedFlag = (m_SavedLayout && m_EditableLayoutIndex == m_ActivatedLayoutIndex);

        PcOwnMgr pcMgr = GameMgr.PcOwn;

        for (int count = m_CachedStructures.Count, idx = 0; idx < count; ++idx)
        {
            // The loading count advances for every cached ID, including ones skipped below.
            GameMgr.Loading.UpdateLoadingCount();

            ushort uID = m_CachedStructures[idx];
            StructureBase structure; if (!pcMgr.GetStructure(uID, out structure)) continue;

            structure.SetActive(true);

            var tableData = structure.m_Table;
            var kind = (StructureKind)tableData.Kind;
            // Excluded kinds are only reactivated; they keep their current position.
            if (IsExcludeKind(kind))
                continue;

            // The Hall regains its action button only when it is neither upgrading nor being
            // built.
            if (!structure.IsUpgrading() && !structure.IsBuilding() && kind == StructureKind.Hall)
            {
                structure.m_bShowStructureActionBtn = true;
            }

            structure.SetShowHUD(true);
            structure.SetShowAdditionalObject(StructureBase.AdditionalObjectType.UpgradeableMark, structure.IsUpgradeable(), false);


            // Every non-excluded cached structure must have an entry in the active slot, or the
            // indexer throws.
            var structureLayoutObject = layout[uID];

            // Positions come from the active slot, so edits saved to another slot do not move
            // anything on the map.
            buildMgr.UpdateStructurePos(structure, structureLayoutObject._PosX, structureLayoutObject._PosZ, tableData.GridX, tableData.GridZ, uID, false);
        }

        GameMgr.Loading.ReleaseCloseDoorOnFinishedEvent(m_OnTerminateMapEditMode);
        GameMgr.Loading.OpenDoor();
    }

    public void UpdateStructureLayout()
    {
        // Rebuilds the cached ID list from the loaded structures and then syncs every usable slot
        // per structure: the active slot always takes the live position and counts as placed,
        // while inactive slots keep their saved positions.
        m_CachedStructures.Clear();

        var emObj = m_StructureMap.GetEnumerator();
        while (emObj.MoveNext())
        {
            var curStr = emObj.Current;
            ushort uID = curStr.Key; ResourceMgr.LoadedObjectStructure loaded = curStr.Value;
            if (!loaded.m_bLoad)
                continue;

            m_CachedStructures.Add(uID);

            StructureBase structure = loaded.m_ObjectBase;

            TableObjectData tableData = structure.m_Table;
            StructureKind eKind = (StructureKind)tableData.Kind;
            if (IsExcludeKind(eKind))
                continue;

            // Slots are visited only up to m_UsableStructureLayoutCnt, so locked slots are left
            // untouched.
            for (int i = 0; i < m_UsableStructureLayoutCnt; ++i)
            {
                bool bActive = (i == m_ActivatedLayoutIndex);

                if (m_StructureLayouts[i] == null)
                {
                    m_StructureLayouts[i] = new Dictionary<ushort, StructureLayoutObject>();
                }

                bool isBuildable = structure.IsDisposition(i);

                var targetStruct = m_StructureLayouts[i];
                StructureInfo structureInfo = structure.m_StructureInfo;

                // A new ID is stored with its current position; in an inactive slot it keeps
                // whatever placed flag the structure already had for that slot.
                if (!targetStruct.ContainsKey(uID))
                {
                    if (bActive) isBuildable = true;
                    targetStruct.Add(uID, GetLayoutObjectInfo(structureInfo));
                }

                else
                {
                    // For an inactive slot, an entry that was placed stays placed only while its
                    // saved spot is still buildable on the gathered tile map, and an unplaced
                    // entry stays unplaced.
                    StructureLayoutObject refInfo = targetStruct[uID];

                    if (bActive)
                    {
                        refInfo._PosX = structureInfo._IdxX;
                        refInfo._PosZ = structureInfo._IdxZ;

                        isBuildable = true;
                    }

                    else if (isBuildable)
                        isBuildable = GameMgr.Build.IsBuildableGather(
                            refInfo._PosX, refInfo._PosZ,
                            structure.m_Table.GridX, structure.m_Table.GridZ,
                            uID);

                }

                // The structure's placed flag for this slot is written back on every pass.
                structure.SetDisposition(i, isBuildable);
            }
        }
    }

    public void SaveStructureLayout()
    {
        // Writes each cached non-excluded structure's live position into the editable slot, but
        // sends to the server only those placed in that slot; a structure with no entry in the
        // editable slot makes the indexer throw.
        var layout = GetEditableStructureLayout();

        List<StructureLayoutObject> list = new List<StructureLayoutObject>();

        BuildMgr buildMgr = GameMgr.Build;
        PcOwnMgr pcMgr = GameMgr.PcOwn;

        for (int count = m_CachedStructures.Count, idx = 0; idx < count; ++idx)
        {
            ushort uID = m_CachedStructures[idx];
            StructureBase structure; if (!pcMgr.GetStructure(uID, out structure)) continue;

            if (IsExcludeKind((StructureKind)structure.m_Table.Kind))
                continue;

            StructureInfo structureInfo = structure.m_StructureInfo;

            var targetInfo = layout[uID];
            targetInfo._PosX = structureInfo._IdxX;
            targetInfo._PosZ = structureInfo._IdxZ;

            if (structure.IsDisposition(m_EditableLayoutIndex))
            {
                StructureLayoutObject info = new StructureLayoutObject();

                info._PosX = structureInfo._IdxX;
                info._PosZ = structureInfo._IdxZ;

                info._StructureNo = uID;
                info._StructureTid = structure.m_StructureInfo._TID;
                info._Level = structure.m_StructureInfo._Lv;
                // _Value1 is always sent as 0.
                info._Value1 = 0;

                list.Add(info);
            }
        }

        // The count is cast to ushort and the slot index to byte for the request.
        GameMgr.Network.SendStructureLayoutSave((byte)Network.PacketContentsReq.OnceExec, (byte)m_EditableLayoutIndex, (ushort)list.Count, list.ToArray());
    }

    public void ApplyStructureLayout(int layoutIndex)
    {
        // Rebuilds the tile map from gather data, then moves every structure in the slot to its
        // saved position, skipping IDs no longer loaded; the slot dictionary must exist.
        if (layoutIndex < 0 || layoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::ApplyStructureLayout", "Invalid Index : " + layoutIndex);
            return;
        }

        BuildMgr buildMgr = GameMgr.Build;
        buildMgr.TileMapCopyFromGather();

        var layout = m_StructureLayouts[layoutIndex];

        var em = layout.GetEnumerator();
        while (em.MoveNext())
        {
            var curInfo = em.Current;
            ushort uID = curInfo.Key;
            StructureBase structure; if (!GetStructure(uID, out structure)) continue;

            StructureLayoutObject info = curInfo.Value;
            TableObjectData tableData = structure.m_Table;

            buildMgr.UpdateStructurePos(structure, info._PosX, info._PosZ, tableData.GridX, tableData.GridZ, uID, false);
        }

        // The server is told about the selection only when the slot differs from the active one;
        // m_ActivatedLayoutIndex itself is not changed here.
        if (layoutIndex != m_ActivatedLayoutIndex)
            GameMgr.Network.SendStructureLayoutSelect((byte)Network.PacketContentsReq.OnceExec, (byte)layoutIndex);
    }

    public void CopyLayout(int from, int to)
    {
        if (from < 0 || from >= (int)eStructureLayout.MAX || to < 0 || to >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::CopyLayout", "Invalid Index : " + from + ", " + to);
            return;
        }

        // Both slot dictionaries must already exist, since the source is enumerated and the target
        // is cleared before being replaced.
        var target = m_StructureLayouts[from];

        // The target slot is replaced by a new dictionary holding copies of the source entries, and
        // the disposition flags are copied per structure.
        m_StructureLayouts[to].Clear();
        m_StructureLayouts[to] = target.ToDictionary(e => e.Key, e => { var info = new StructureLayoutObject(); info.CopyMember(e.Value); return info; });
        // The per-slot value travels with the entries.
        m_Disposition[to] = m_Disposition[from];

        var em = target.GetEnumerator();
        while (em.MoveNext())
        {
            var curInfo = em.Current;
            ushort uID = curInfo.Key;
            StructureBase structure; if (!GameMgr.PcOwn.GetStructure(uID, out structure)) continue;
            // Each structure still loaded copies its placed flag from slot `from` to slot `to`.
            structure.CopyDisposition(from, to);
        }

        // Copying onto the active slot re-applies it to the map at once; ApplyStructureLayout
        // sends no select request in that case because `to` already equals the active index.
        if (to == m_ActivatedLayoutIndex)
        {
            ApplyStructureLayout(to);
            m_ActivatedLayoutIndex = to;
        }

        // The server is told about the copy in every case that passes the range check.
        GameMgr.Network.SendStructureLayoutCopy((byte)Network.PacketContentsReq.OnceExec, (byte)from, (byte)to);
    }

    public Dictionary<ushort, StructureLayoutObject> GetEditableStructureLayout()
    {
        // Returns null and logs when the editable index is out of range, including its initial -1;
        // a valid slot can still be null until it is filled.
        if (m_EditableLayoutIndex < 0 || m_EditableLayoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::GetEditableStructureLayout", "Invalid Index : " + m_EditableLayoutIndex);
            return null;
        }

        return m_StructureLayouts[m_EditableLayoutIndex];
    }
    public Dictionary<ushort, StructureLayoutObject> GetActivatedStructureLayout()
    {
        // Same rule for the active index: -1 or an out-of-range value gives null after a log line.
        if (m_ActivatedLayoutIndex < 0 || m_ActivatedLayoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::GetActivatedStructureLayout", "Invalid Index : " + m_ActivatedLayoutIndex);
            return null;
        }

        return m_StructureLayouts[m_ActivatedLayoutIndex];
    }

    public Dictionary<ushort, StructureLayoutObject> GetStructureLayout(int index)
    {
        // Same rule for an explicit index.
        if (index < 0 || index >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::GetStructureLayout", "Invalid Index : " + index);
            return null;
        }

        return m_StructureLayouts[index];
    }

    public bool IsEditingActiveLayout()
    {
        // Also true when both indexes are still -1.
        return (m_ActivatedLayoutIndex == m_EditableLayoutIndex);
    }

    public bool IsActiveLayoutIndex(int nIndex)
    {
        return (m_ActivatedLayoutIndex == nIndex);
    }

    bool IsExcludeKind(StructureKind kind)
    {
        // The five kinds layouts never track; OnInitializeMapEditMode hides four of them, all but
        // ReserveFunc, while editing.
        if (kind == StructureKind.Camp || kind == StructureKind.RaceCamp
                || kind == StructureKind.GuildReward || kind == StructureKind.ReserveFunc || kind == StructureKind.Heal)
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    public void SetActiveIndex(int layoutIndex)
    {
        // Only records the index; ApplyStructureLayout is what moves the structures.
        if (layoutIndex < 0 || layoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::SetActiveIndex", "Invalid Index : " + layoutIndex);
            return;
        }

        m_ActivatedLayoutIndex = layoutIndex;
    }

    public void SetEditableLayoutIndex(int layoutIndex)
    {
        // Only records the index; out-of-range values are logged and ignored.
        if (layoutIndex < 0 || layoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::SetActiveIndex", "Invalid Index : " + layoutIndex);
            return;
        }

        m_EditableLayoutIndex = layoutIndex;
    }

    public bool IsCompleteDisposition(int layoutIndex)
    {
        // The active slot always counts as complete. Another slot is complete only when it has
        // entries and every entry's structure is placed in it; entries whose structure is no
        // longer loaded are never subtracted. Example: three entries, two placed and one whose
        // structure is gone, leave cnt at 1 and return false.
        if (layoutIndex < 0 || layoutIndex >= (int)eStructureLayout.MAX)
        {
            LogMgr.Message("PcOwn::IsCompleteDisposition", "Invalid Index : " + layoutIndex);
            return false;
        }

        if (layoutIndex == m_ActivatedLayoutIndex)
            return true;

        var layout = m_StructureLayouts[layoutIndex];
        if (layout == null)
            return false;

        int cnt = layout.Count;

        if (cnt == 0)
            return false;

        var em = layout.GetEnumerator();
        while (em.MoveNext())
        {
            ushort uID = em.Current.Key;
            StructureBase structure; if (!GameMgr.PcOwn.GetStructure(uID, out structure)) continue;
            if (structure.IsDisposition(layoutIndex))
                --cnt;
        }

        return (cnt == 0);
    }

    public bool UsableLayoutCount(byte hallLevel, int layoutMaxCnt)
    {

        // Steps down from layoutMaxCnt until a slot's table row has HallLevelLimit at or below
        // hallLevel; the usable count is that slot index plus one. Example: limits 1, 5 and 10 for
        // slots 0, 1 and 2 with Hall 6 give count 2. Going below 0 or meeting a slot with no row
        // sets the count to 0 and returns false, and reaching slot 0 also makes it active.
        if (layoutMaxCnt < 0)
        {
            m_UsableStructureLayoutCnt = 0;
            return false;
        }


        TableStructureLayoutData layoutInfo = GameMgr.Table._TableStructureLayout.Get((uint)layoutMaxCnt);
        if (layoutInfo == null)
        {
            m_UsableStructureLayoutCnt = 0;
            return false;
        }

        if (hallLevel >= layoutInfo.HallLevelLimit)
        {
            if (layoutMaxCnt == 0)
                m_ActivatedLayoutIndex = 0;

            m_UsableStructureLayoutCnt = layoutMaxCnt + 1;
            return true;
        }

        return this.UsableLayoutCount(hallLevel, --layoutMaxCnt);
    }

    public StructureLayoutObject GetLayoutObjectInfo(StructureInfo structureinfo)
    {
        // New layout entry from the structure's current grid cell, ID, TID and level; _Value1
        // keeps its default.
        StructureLayoutObject newInfo = new StructureLayoutObject();

        newInfo._PosX = structureinfo._IdxX;
        newInfo._PosZ = structureinfo._IdxZ;
        newInfo._StructureNo = structureinfo._ID;
        newInfo._StructureTid = structureinfo._TID;
        newInfo._Level = structureinfo._Lv;

        return newInfo;
    }


    public void SetDestroyedStructures(List<StructureInfo> distoredStructureInfo)
    {
        // The notice coroutine runs on ProcGame and starts only for a non-empty list.
        if (distoredStructureInfo.Count > 0)
            GameMgr.ProcGame.StartCoroutine(CoPlayDestroyedStructuresUI(distoredStructureInfo));
    }

    public void SetInvisibleStructureList(List<StructureInfo> invisibleStructureInfo)
    {
        // Appends without any duplicate check.
        for (int i = 0; i < invisibleStructureInfo.Count; ++i)
            this.m_InvisibleStructureList.Add(invisibleStructureInfo[i]);
    }

    IEnumerator CoPlayDestroyedStructuresUI(List<StructureInfo> distoredStructureInfo)
    {
        // If loading is not done this waits one frame, not until loading finishes; WaitForSeconds
        // then waits in scaled game time before one notice per structure with an object table row
        // is shown.
        if (!GameMgr.Loading.IsDone())
            yield return null;

        yield return new WaitForSeconds(m_DistroyUIDelayTime);

        for (int i = 0; i < distoredStructureInfo.Count; ++i)
        {
            TableObjectData curTableObjectData = GameMgr.TableObject.Get(distoredStructureInfo[i]._TID);
            if (curTableObjectData == null)
                continue;

            string message = string.Format(UIMgr.GetString("MSG_ANCIENTLAB_TIMEOVER"), UIMgr.GetString(curTableObjectData.Name));
            GameMgr.Message.NoticeMessageUI(message);
        }
    }

    private void DeleteInvisibleStructure(StructureInfo info, uint remainDeletedTimeSec)
    {
        // Takes the first entry with matching ID and TID out of the invisible list and registers
        // it through SetStructureInfo at the placed cell, with state flag 0 and the server's
        // deletion countdown; with no match nothing happens.
        int targetInfoPos = -1;
        StructureInfo targetInfo = null;
        for (int i = 0; i < this.m_InvisibleStructureList.Count; ++i)
        {
            if (this.m_InvisibleStructureList[i]._ID.Equals(info._ID) && this.m_InvisibleStructureList[i]._TID.Equals(info._TID))
            {
                targetInfoPos = i;
                targetInfo = this.m_InvisibleStructureList[i];
                break;
            }
        }

        if (targetInfoPos != -1)
            m_InvisibleStructureList.RemoveAt(targetInfoPos);

        if (null != targetInfo)
        {
            targetInfo._IdxX = info._IdxX;
            targetInfo._IdxZ = info._IdxZ;
            targetInfo._StateFlag = (byte)0;    // 무조건 건축완료가 된다.
            targetInfo._DeletedRemainSec = remainDeletedTimeSec;

            GameMgr.PcOwn.SetStructureInfo(targetInfo);
        }
    }

    private void UpdateAncientTowerTime()
    {
        // Each tick, counts down _DeletedRemainSec for loaded, visible, time-limited ancient
        // towers; towers whose parent ID is 65535 or parent TID is 0, and towers with ID 65535 or
        // 65534, are skipped.
        var emInt = this.m_StructureMap.GetEnumerator();
        while (emInt.MoveNext())
        {
            if (!emInt.Current.Value.m_bLoad)
                continue;

            StructureBase structureBase = emInt.Current.Value.m_ObjectBase;
            if (structureBase == null)
                continue;

            if (structureBase.m_Table.Timelimit == 0)
                continue;

            StructureInfo structureInfo = structureBase.m_StructureInfo;

            if (!structureBase.IsAncientTower())
                continue;

            if (structureInfo._ParentID.Equals((ushort)65535) || structureInfo._ParentTid.Equals(0u))
                continue;

            if (structureInfo._ID.Equals((ushort)65535) || structureInfo._ID.Equals((ushort)65534))
                continue;

            if (structureBase.IsInvisibleState)
                continue;

            if (structureInfo._DeletedRemainSec > 0)
                structureInfo._DeletedRemainSec--;

            // EndTimeLimit is called on every tick that finds the timer at 0, so it repeats until
            // the structure stops passing the checks above.
            if (structureInfo._DeletedRemainSec == 0)
            {
                EndTimeLimit(structureInfo);
            }

        }
    }

    public StructureInfo GetCanArrangeAncientTowerInfo(ushort ID, uint tID)
    {
        // Returns the invisible AncientTower entry whose ID and TID both match, or null.
        if (this.m_InvisibleStructureList.Count == 0)
            return null;

        for (int i = 0; i < this.m_InvisibleStructureList.Count; ++i)
        {
            StructureInfo info = this.m_InvisibleStructureList[i];

            TableObjectData tableData = GameMgr.TableObject.Get(info._TID);
            if (tableData == null)
                continue;

            if (!tableData.Kind.Equals((byte)StructureKind.AncientTower))
                continue;

            if (!info._TID.Equals(tID))
                continue;

            if (!info._ID.Equals(ID))
                continue;

            return info;
        }

        return null;
    }

    public void GetCanArrangeAncientTowerID(ushort parentID, uint parentTID, out ushort ID, out uint tID)
    {
        // Outputs stay 65535 and 0 when no invisible AncientTower has the given parent ID and
        // parent TID; otherwise the first match in list order is returned.
        ID = 65535;
        tID = 0;
        if (this.m_InvisibleStructureList.Count == 0)
            return;

        for (int i = 0; i < this.m_InvisibleStructureList.Count; ++i)
        {
            StructureInfo info = this.m_InvisibleStructureList[i];

            TableObjectData tableData = GameMgr.TableObject.Get(info._TID);
            if (tableData == null)
                continue;

            if (!tableData.Kind.Equals((byte)StructureKind.AncientTower))
                continue;

            if (!info._ParentID.Equals(parentID))
                continue;

           if (!info._ParentTid.Equals(parentTID))
                continue;

            ID = info._ID;
            tID = info._TID;
            break;
        }
    }

    public void DestroyAncientTower(ushort destroyStructurID)
    {
        // Deletes the structure first and stops if either lookup or deletion fails; its info is
        // then read from the object fetched before deletion.
        StructureBase structure = null;
        if (!GetStructure(destroyStructurID, out structure))
            return;
        if (!DeleteStructure(destroyStructurID, false))
            return;

        StructureInfo structureInfo = structure.m_StructureInfo;
        // Up to three slots are scanned, limited by the array length; in each, the entry matching
        // number, TID and level is removed and its key recorded once in m_CachedDestroyStructures.
        for (int i = 0; i < 3; ++i)
        {
            ushort structureLocalID = 65535;
            if (this.m_StructureLayouts.Length <= i)
                continue;

            var em = this.m_StructureLayouts[i].GetEnumerator();
            // When several entries match, the last one enumerated is the one removed.
            while (em.MoveNext())
            {
                if (em.Current.Value._StructureNo != structureInfo._ID)
                    continue;
                if (em.Current.Value._StructureTid != structureInfo._TID)
                    continue;
                if (em.Current.Value._Level != structureInfo._Lv)
                    continue;

                structureLocalID = em.Current.Key;
            }

            if (structureLocalID != 65535)
            {
                this.m_StructureLayouts[i].Remove(structureLocalID);

                int findTest = this.m_CachedDestroyStructures.IndexOf(structureLocalID);
                if(findTest == -1)
                    this.m_CachedDestroyStructures.Add(structureLocalID);
            }
        }
    }

    public void EndTimeLimit(StructureInfo structureInfo)
    {
        // Shows the wait indicator, closes the upgrade panel if it shows this tower, asks the
        // server to destroy the tower for TimeRanOut and records its ID with the build manager.
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
        var uiUpgrade = GameMgr.UI.Get("UIStructureUpgrade") as StructureUpgradeUI;
        if (uiUpgrade != null && uiUpgrade.IsOpen() && uiUpgrade.IsMatchAncientTowerInfo(structureInfo))
            uiUpgrade.Callback_Close();

        GameMgr.Network.SendStructureDestory((byte)StructureDestoryReq.TimeRanOut, structureInfo._ID);

        GameMgr.Build.SetDestroyStructureID(structureInfo._ID);
    }

    // 고대 유적 건설 가능개수 카운팅
    public uint GetArrangeAncientTowerCount()
    {
        // Counts AncientTower structures on the map, minus one for every invisible-list entry
        // sharing a tower's ID and TID; a result of 0 or less returns 0. Example: three towers,
        // one also listed as invisible, give 2.
        int count = 0;
        var AncientTowerlocal = this.GetStructuresByKind((int)StructureKind.AncientTower);
        count = AncientTowerlocal.Count;

        for (int i = 0; i < AncientTowerlocal.Count; ++i)
        {
            for (int j = 0; j < this.m_InvisibleStructureList.Count; ++j)
            {
                if (!AncientTowerlocal[i].m_StructureInfo._ID.Equals(this.m_InvisibleStructureList[j]._ID))
                    continue;

                if (!AncientTowerlocal[i].m_StructureInfo._TID.Equals(this.m_InvisibleStructureList[j]._TID))
                    continue;

                // 보이지 않은 인벤토리에 조건에 맵은 오브젝트 인지 찾아서 발견된다면
                // 바로 차감한다.
                --count;
            }
        }

        if (count > 0)
            return (uint)count;

        return 0;

    }

    // 고대유적을 지을수 있는지 판별
    public bool GetCanMakeAncientTower()
    {
        // Collects complete AncientTower object rows of the player's race in table enumeration
        // order, then checks row i against level i + 1 capped at its MaxLv, and returns true as
        // soon as the player holds all five required ancient item amounts for one of them.
        const int ancientItemCount = 5;

        // 고대 유적 리스트
        List<TableObjectData> ancientTowerLocalList = new List<TableObjectData>();
        var emTable = GameMgr.TableObject.GetEnumerator();
        while (emTable.MoveNext())
        {
            if (emTable.Current.Value.CompleteData == 0)
                continue;

            TableObjectData localTableItem = emTable.Current.Value;

            if (!localTableItem.Type.Equals((byte)StructureType.Object))
                continue;
            if (!localTableItem.Kind.Equals((byte)StructureKind.AncientTower))
                continue;
            if (!localTableItem.Race.Equals((byte)GameMgr.PcOwn.Race))
                continue;

            ancientTowerLocalList.Add(emTable.Current.Value);
        }

        for (uint i = 0; i < (uint)ancientTowerLocalList.Count; ++i)
        {
            uint maxLv = ancientTowerLocalList[(int)i].MaxLv;
            // Example: the third row (i = 2) with MaxLv 2 uses level 2, so its stat row is TID +
            // 2; with MaxLv 5 it would use level 3.
            uint level = ((i + 1) > maxLv) ? maxLv : (i + 1);
            uint localTID = ancientTowerLocalList[(int)i].TID + level;
            var localTableItem = GameMgr.TableObjectLvStat.Get(localTID);
            if (null == localTableItem)
                continue;

            // 고대 조각 정보 담아두기
            ulong[] ancientMoney = new ulong[ancientItemCount];
            Array.Clear(ancientMoney, 0, ancientItemCount);
            for (int j = 0; j < ancientItemCount; ++j)
                ancientMoney[j] = localTableItem.ReqAncientItem[j];

            if (GameMgr.Money.IsHavingEnoughAncientItem(ancientMoney))
                return true;
        }

        return false;
    }

    #region 저장소

    /// <summary>
    /// 번식지 고용 비용 리턴
    /// </summary>
    public ulong BattleCost
    {
        // Reads m_PcLvUpTable, which Init and PcLevelup set; before Init it is unset.
        get { return m_PcLvUpTable.BattleStartReqGold; }
    }

    /// <summary>
    /// 방어지 소환 비용 리턴
    /// </summary>
    public ulong BattleDefenceCost
    {
        get { return m_PcLvUpTable.DefenceStartReqGold; }
    }

    /// <summary>
    /// The cost values formatted through UIMgr.MakeCommaNum for display.
    /// </summary>
    public string BattleCostString { get { return UIMgr.MakeCommaNum(BattleCost); } }

    public string BattleDefenceCostString { get { return UIMgr.MakeCommaNum(BattleDefenceCost); } }

    #endregion

    #region 초기화

    /// <summary>
    /// 내 유저 생성완료 callback
    /// </summary>
    /// <param name="pcBaseInfo">내 유저 정보</param>
    /// <param name="arrCreatureInfo">내 유저 번식지 번식개체 리스트</param>
    /// <param name="arrStructureInfo">내 유저 건물 리스트</param>
    public override bool Init(PcBaseInfo pcBaseInfo, CreatureInfo[] arrCreatureInfo, StructureInfo[] arrStructureInfo)
    {
        // The base setup runs first, then the crash report name, level row and contents data; true
        // is returned whatever the base call returned.
        base.Init(pcBaseInfo, arrCreatureInfo, arrStructureInfo);

        GameMgr.Unity._ReportCrash.PcName = pcBaseInfo._Name;
        m_PcLvUpTable = GameMgr.TablePcLvUp.Get(pcBaseInfo._LV);

        InitContentsData();

        return true;
    }


    private void InitContentsData()
    {
        // game
        if (GameMgr.IsGameMode() == true)
        {
            // Nothing in this method runs outside game mode, so the occupation, request and PvP
            // containers stay null there. The collect maximum is the option value times 3600, so
            // an option of 8 gives 28800; the minimum is used as given, in the same per-tick units
            // CollectElapsedTime advances by.
            m_BattleReward[(int)BattleType.Occupy].CollectElapsedTimeMax = (uint)GameMgr.GameOption.GetContentsOption((int)ContentsOption.OcdBattleRewardTime) * 3600u;
            m_BattleReward[(int)BattleType.Occupy].CollectableTimeMinimum = (uint)GameMgr.GameOption.GetContentsOption((int)ContentsOption.OcdBattleRewardGuarantee);
            BattleRewardCountMax = (byte)GameMgr.GameOption.GetContentsOption((int)ContentsOption.OcdBattleRewardMax);

            this.m_BattleOccupationInfoDic = new Dictionary<uint, BattleOccupation>();
            this.m_BattleOccupationOpenInfoDic = new Dictionary<byte, List<uint>>();
            this.m_BattleOccupationEventDic = new Dictionary<uint, BattleIntrusionEvent>();

            this.m_BattleOccupationHeroReqDic = new Dictionary<uint, HeroRequest>();
            this.m_BattleOccupationClose = new HashSet<uint>();

            // Groups every occupation table TID under its OpenHallLv, creating each level's list
            // on first use.
            var emOcp = GameMgr.TableBattleOccupation.GetEnumerator();
            while (emOcp.MoveNext())
            {
                if (!GameMgr.PcOwn.m_BattleOccupationOpenInfoDic.ContainsKey(emOcp.Current.Value.OpenHallLv))
                    GameMgr.PcOwn.m_BattleOccupationOpenInfoDic.Add(emOcp.Current.Value.OpenHallLv, new List<uint>());

                GameMgr.PcOwn.m_BattleOccupationOpenInfoDic[emOcp.Current.Value.OpenHallLv].Add(emOcp.Current.Key);
            }

            this.m_BattlePVPInfoID = new List<long>();
            this.m_BattlePVPInfoDic = new Dictionary<long, BattleTarget>();

            this.BattleDefenceInfo = null;


            this.m_uBattleWinRewardCount = 0;

            // The 1200-second repeating invoke is registered only when ProcGame is not already
            // invoking it, so repeated initialisation does not stack timers.
            if (!GameMgr.ProcGame.IsInvoking("Invoke_RefreshDefence"))
            {
                GameMgr.ProcGame.InvokeRepeating("Invoke_RefreshDefence",
                    20f * 60f,
                20f * 60f);
            }

            m_bActiveAncient = Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ContentsOption.AncientRemainsOpen));
        }
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void Clear()
    {
        base.Clear();
    }
    #endregion

    #region Update

    void UpdateStorage()
    {
        // Decides the train and boost buttons. The train flag is raised when a non-full camp has
        // no job, when a running job would still leave room, or when the attack hero is Idle; the
        // boost flag when any camp job is running or the hero is reviving, with the cash to finish
        // them summed. Once both flags are set, later storages skip the job scan.
        bool isPossibleProduce = false;
        bool isCampEmpty = false;
        uint needCash = 0u, needCashDiscount = 0;

        for (int idx = 0; idx < m_StorageList.Count; ++idx)
        {
            StructureBase structureBase;
            if (GetStructure(m_StorageList[idx].m_StructureID, out structureBase))
            {
                // 캠프의 수용치 변경
                if (m_StorageList[idx].m_LoadCnt != m_StorageList[idx].m_Storage._Cnt)
                {
                    // A storage whose loaded count differs from its stored count makes the camp
                    // reload its creatures; the structure is cast to StructureCamp here.
                    StructureCamp camp = structureBase as StructureCamp;
                    camp.UpdateStorageCreatures(m_StorageList[idx]);
                }

                if (structureBase.IsConstructing())
                    continue;

                // Storages with zero creature cost or already full at the current capacity are
                // skipped for the button decision.
                if ((isPossibleProduce && isCampEmpty) == false
                    && 0 < m_StorageList[idx].m_CreatureCost
                    && false == m_StorageList[idx].IsFull((int)structureBase.m_TableLvStat.Capacity))
                {
                    JobInfo curJobLocal = null;
                    GetStructureJobInfo(structureBase.m_Info._ID, out curJobLocal);

                    if (curJobLocal == null)
                    {
                        isCampEmpty = true;
                        continue;
                    }

                    else if (!curJobLocal.IsDone())
                    {
                        isPossibleProduce = true;

                        int upgradeLvLocal = GetUpgradeLv(UpgradeType.Troop, curJobLocal.m_StructureJob._Tid);
                        TableObjectLvStatData tObjLvStatLocal = GameMgr.TableObjectLvStat.Get(curJobLocal.m_StructureJob._Tid + (uint)upgradeLvLocal);

                        uint reCash = 0, reCashDiscount = 0;
                        GameMgr.Money.GetNeedCashAmountTime
                            (curJobLocal.m_StructureJob._RemainSec, tObjLvStatLocal.BuildTime * curJobLocal.m_StructureJob._Cnt,
                            out reCash, out reCashDiscount, (int)TimeUnitType.SEC);

                        needCash += reCash;
                        needCashDiscount += reCashDiscount;
                    }

                    // A job leaves room when the camp would still not be full after its units
                    // arrive: capacity minus cost times job count. Example: capacity 40, cost 2
                    // and a job of 5 test fullness against 30.
                    if (false == (isPossibleProduce && isCampEmpty) &&
                        false == m_StorageList[idx].IsFull((int)structureBase.m_TableLvStat.Capacity - ((int)m_StorageList[idx].m_CreatureCost * (int)curJobLocal.m_StructureJob._Cnt)))
                    {
                        isCampEmpty = true;
                    }
                }
            }
        }


        // The attack hero counts as group 0: Idle asks for training, Revival adds its revival cost
        // to the boost total.
        if (m_AtkHeroInfo != null)
        {
            if (m_AtkHeroInfo._State == (byte)HeroState.Idle)
            {
                isCampEmpty = true;
            }

            else if (m_AtkHeroInfo._State == (byte)HeroState.Revival)
            {
                isPossibleProduce = true;

                TableObjectLvStatData tObjLvStatLocal = GameMgr.TableObjectLvStat.Get(m_AtkHeroInfo._TID + m_AtkHeroInfo._Lv);
                // A missing stat row returns before the buttons are updated at all.
                if (tObjLvStatLocal == null)
                    return;

                uint reCash = 0, reCashDiscount = 0;
                GameMgr.Money.GetNeedCashAmountTime
                    (m_AtkHeroInfo._RevivalTime, tObjLvStatLocal.BuildTime,
                    out reCash, out reCashDiscount, (int)TimeUnitType.SEC);

                needCash += reCash;
                needCashDiscount += reCashDiscount;
            }
        }

        SetShowTrainBtn(isCampEmpty, isPossibleProduce, needCash, needCashDiscount); // 메인 UI 버튼 상태
    }

    void UpdateBuilding()
    {
        // Each loaded, non-gather structure gets its remaining build time pushed to it before the
        // one-tick decrement; structures at 0 that already sent completion are skipped.
        var emObj = m_StructureMap.GetEnumerator();
        while (emObj.MoveNext())
        {
            if (!emObj.Current.Value.m_bLoad)
                continue;

            StructureBase structure = emObj.Current.Value.m_ObjectBase;
            if (null == structure)
                continue;

            if (structure.IsGatherStructure())
                continue;

            if (null == structure.m_StructureInfo)
                continue;

            if (structure.m_StructureInfo._BuildRemainSec == 0 && structure.m_bSendBuildComplete)
            {
                continue;
            }

            structure.SetBuildTime(structure.m_StructureInfo._BuildRemainSec, false, false, true);

            if (structure.m_StructureInfo._BuildRemainSec > 0)
            {
                structure.m_StructureInfo._BuildRemainSec--;
            }
        }
    }

    void UpdateJob()
    {
        // A finished job whose completion was sent is removed and the pass ends at once, since the
        // enumerator cannot continue after Remove; jobs later in the map skip their countdown on
        // that tick. Jobs for structures not loaded are neither counted down nor removed.
        var emJob = m_StructureJobMap.GetEnumerator();
        while (emJob.MoveNext())
        {
            StructureBase structure = null;

            if (GetStructure(emJob.Current.Key, out structure))
            {
                JobInfo curInfo = emJob.Current.Value;
                if (curInfo.IsDone() && (structure.m_bSendCreatureBuildComplete || structure.m_bSendGlobalBuffUpgradeComplete))
                {
                    m_StructureJobMap.Remove(emJob.Current.Key);
                    break;
                }

                if (curInfo.m_StructureJob._RemainSec > 0)
                    curInfo.m_StructureJob._RemainSec--;

                structure.SetStructureJobUpdateTime(curInfo.m_StructureJob);
            }
        }


        // An open mail panel refreshes its item-use popup on every refresh tick.
        MailUI mailUI = GameMgr.UI.Get("UIMail") as MailUI;
        if (mailUI && mailUI.IsOpen())
        {
            mailUI.UpdateItemUsePopup();
        }
    }

    void PostUpdate()
    {
        // Each queued structure is deleted, its queued info gets _Lv + 1, and it is created again
        // from that info. This runs every frame in normal or build mode, not only on refresh
        // ticks.
        if (0 < m_listLeveledupStructure.Count)
        {
            for (int idx = 0; idx < m_listLeveledupStructure.Count; ++idx)
            {
                DeleteStructure(m_listLeveledupStructure[idx]._ID, true);
                m_listLeveledupStructure[idx]._Lv++;
                CreateStructure(m_listLeveledupStructure[idx]);
            }

            m_listLeveledupStructure.Clear();
        }
    }

    public override void Update()
    {
        // Outside the Game proc nothing updates, including the base manager.
        if (!GameMgr.Proc.CurrentProcType.Equals(ProcBase.Type.Game))
            return;

        base.Update();

        bool bNormal = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.NormalMode);
        bool bBuild = Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BuildMode);

        bool bTimeRefresh = false;

        // Unscaled time accumulates, and subtracting the period instead of zeroing keeps the
        // remainder: with a period of 1.0, 0.9 stored and a 0.3 frame, one tick fires and 0.2
        // remains. A long frame still fires only one tick.
        m_fLastTime += Time.unscaledDeltaTime;

        if (m_fLastTime >= m_fRefreshTimer)
        {
            bTimeRefresh = true;
            m_fLastTime -= m_fRefreshTimer;
        }

        // Timers run in every game step, including map edit; storage, PvP reward and PostUpdate
        // below run only in normal or build mode.
        if (bTimeRefresh)
        {
            GameMgr.Gather.Gathering(bNormal || bBuild);
            UpdateBuilding();
            UpdateJob();
            UpdateHeroRevival();

            UpdateBattleVersusTimer();
            UpdateBattleOccupation((bNormal || bBuild));
            UpdateBattleDefence();
            UpdateUITimer();

            if (m_bActiveAncient)
                UpdateAncientTowerTime();

            GameMgr.Worker.UpdateTimer();

            m_PcBuffMgr.Update();
        }

        if (!bNormal && !bBuild)
            return;

        if (bTimeRefresh)
        {
            UpdateStorage();
            UpdateBattlePvPReward();
        }

        PostUpdate();
    }
    #endregion

    #region 버프 관련
    public long GetMyNo()
    {
        return m_PcBaseInfo._PcNo;
    }

    public bool IsMe(long pcNo)
    {
        return (m_PcBaseInfo._PcNo == pcNo);
    }

    public bool IsMe(BattleTarget target)
    {
        if (null == target) return false;
        return IsMe(target._TargetNo);
    }

    #endregion

    #region 우주선

    public void LevelupStructure(StructureInfo kInfo)
    {
        // The info is queued for PostUpdate only once; the indicator reports _Lv as it stands when
        // queued, before PostUpdate adds one.
        kInfo._MasterID = m_PcBaseInfo._PcNo;

        if (!m_listLeveledupStructure.Contains(kInfo))
        {
            m_listLeveledupStructure.Add(kInfo);

            TableObjectData objectData = GameMgr.TableObject.Get(kInfo._TID);
            if (objectData != null)
            {
                GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, (byte)IndicatorBase.BuildingLevelUp,
                    IndicatorMgr.s_ParamString[4] + kInfo._Lv,
                    UIMgr.GetString(objectData.Name));
            }
        }
    }

    /// <summary>
    /// PC의 자원 한계 제한
    /// </summary>
    /// <param name="eType">자원타입</param>
    /// <returns>설정된 자원한계치</returns>
    public ulong GetMoneyQuota(MoneyType eType)
    {
        // Splits the held amount evenly across that money type's banks with integer division: 1000
        // over 3 banks gives 333 each. No bank list gives 0.
        if (m_listStructureBank[(int)eType] == null)
            return 0;

        return m_PcBaseInfo._Money[(int)eType] / (ulong)m_listStructureBank[(int)eType].Count;
    }

    public ulong GetMoneyVault(MoneyType eType)
    {
        return 0;
    }

    public void PcLevelup(byte uNewLevel)
    {
        // Updates level and level row, refreshes the main UI level and opens the level-up panel.
        m_PcBaseInfo._LV = uNewLevel;
        m_PcLvUpTable = GameMgr.TablePcLvUp.Get(uNewLevel);

        GameMgr.ProcGame.m_MainUI.RefreshLevel();
        GameMgr.UI.Open("UIUserLevelUp");
    }

    public void RegisterStructureBankSingle(MoneyType eType, StructureBankSingle kStructure)
    {
        // The list for a money type is created on its first bank.
        if (m_listStructureBank[(int)eType] == null)
            m_listStructureBank[(int)eType] = new List<StructureBankSingle>();

        m_listStructureBank[(int)eType].Add(kStructure);
    }

    public void RegisterStructureCamp(ushort uID)
    {
        // Each camp ID is stored once.
        if (!m_StructureCampIDList.Contains(uID))
        {
            m_StructureCampIDList.Add(uID);
        }
    }

    public int GetRegisteredStructureCampCount()
    {
        if (m_StructureCampIDList == null)
            return 0;
        return m_StructureCampIDList.Count;
    }

    public void RegisterBattleReward(ushort uID)
    {
        if (!m_BattleRewardIDList.Contains(uID))
        {
            m_BattleRewardIDList.Add(uID);
        }
    }

    public int GetRegisteredBattleRewardCount()
    {
        if (m_BattleRewardIDList == null)
            return 0;
        return m_BattleRewardIDList.Count;
    }

    public int GetBattleRewardPos(ushort _id)
    {
        // The first call for an ID hands out the next number, the current map size, and later
        // calls return the same number: IDs A, B, A give 0, 1, 0.
        if (m_BattleRewardPosMap.ContainsKey(_id))
        {
            return m_BattleRewardPosMap[_id];
        }

        m_BattleRewardPosMap.Add(_id, m_BattleRewardPosMap.Count);

        return m_BattleRewardPosMap[_id];
    }

    public void DivideMoneyToBank()
    {
        // Every bank of a money type gets the same quota from GetMoneyQuota; banks that test
        // false, such as destroyed objects, are skipped.
        for (int i = 0; i < (int)MoneyType.ENUM_NUM; ++i)
        {
            if (m_listStructureBank[i] == null)
                continue;

            for (int j = 0; j < m_listStructureBank[i].Count; ++j)
            {
                if (m_listStructureBank[i][j])
                {
                    m_listStructureBank[i][j].SetBalance((MoneyType)(byte)i, GetMoneyQuota((MoneyType)(byte)i));
                }
            }
        }
    }
    #endregion

    #region 건설

    public void HideStructureUpgradeable()
    {
        // Turns off the upgradeable mark on every structure object present.
        var em = DicStructure.GetEnumerator();
        while (em.MoveNext())
        {
            if (em.Current.Value.m_ObjectBase)
            {
                em.Current.Value.m_ObjectBase.SetShowAdditionalObject(
                    StructureBase.AdditionalObjectType.UpgradeableMark, false, false);
            }
        }
    }

    public void StructureUpgradeableCheck()
    {
        // Asks every structure object present to re-evaluate its upgradeable mark, which
        // OnChangeMoney triggers on each money change.
        var em = DicStructure.GetEnumerator();
        while (em.MoveNext())
        {
            if (em.Current.Value.m_ObjectBase)
            {
                em.Current.Value.m_ObjectBase.RefreshUpgradeableMark();
            }
        }
    }
    #endregion

    #region HERO
    public void UpdateHeroInfo(HeroInfo kInfo, bool bRevive = false)
    {
        // TID 0 is ignored. The hero is inserted or replaced; on revival its TID leaves the
        // sent-revival list so a later revival can send again. For the attack hero, m_AtkHeroInfo
        // and the hero camp creature are refreshed, and an Idle state cancels the train-unit
        // notification.
        if (kInfo._TID == 0)
        {
            return;
        }

        if (m_HeroMap.ContainsKey((uint)kInfo._TID))
        {
            m_HeroMap[kInfo._TID] = kInfo;
        }
        else
        {
            m_HeroMap.Add(kInfo._TID, kInfo);
        }

        if (bRevive)
        {
            m_SendRevivalEndList.Remove(kInfo._TID);
        }

        if (m_PcBaseInfo._AttackHeroTID == kInfo._TID)
        {
            m_AtkHeroInfo = kInfo;

            StructureHeroCamp camp = GetHeroCampStructure();
            if (camp)
            {
                camp.UpdateAtkHeroCreature(bRevive);
            }

            if (m_AtkHeroInfo._State == (byte)HeroState.Idle)
                GameMgr.Notification.CancleTrainUnit();
        }
    }

    public void ChangeAtkHeroInfo(uint uAtkHeroTID, bool bRecvAttackSet = true)
    {
        // With an unknown TID the attack hero becomes null.
        m_PcBaseInfo._AttackHeroTID = uAtkHeroTID;
        m_AtkHeroInfo = GetHeroInfo(uAtkHeroTID);

        // When the change came as an attack setting, a hero leaving defence duty is removed from
        // its defence structure and its defence number reset to 65535; the structure is cast to
        // StructureHeroDefence.
        if (bRecvAttackSet)
        {

            var em = m_HeroMap.GetEnumerator();
            while (em.MoveNext())
            {
                HeroInfo kInfo = em.Current.Value;
                if (uAtkHeroTID != kInfo._TID)
                    continue;

                if (kInfo._DefenceStructureNo != 65535)
                {
                    StructureBase targetStructure;
                    if (GetStructure(kInfo._DefenceStructureNo, out targetStructure))
                    {
                        StructureHeroDefence childClass = targetStructure as StructureHeroDefence;
                        childClass.DeleteHero();
                    }

                    kInfo._DefenceStructureNo = 65535;
                    break;
                }
            }
        }

        // The hero camp always refreshes its attack hero creature afterwards.
        StructureHeroCamp camp = GetHeroCampStructure();
        if (camp)
        {
            camp.UpdateAtkHeroCreature(true);
        }
    }

    public void ChangeMainHeroInfo(uint uMainHeroTID)
    {
        // Stores the main hero TID and refreshes the main UI hero display.
        m_PcBaseInfo._MainHeroTID = uMainHeroTID;

        // ui
        GameMgr.ProcGame.m_MainUI.RefreshMainHero();
    }

    public HeroInfo GetHeroInfo(uint uTID)
    {
        // Null when the TID is unknown.
        HeroInfo RetInfo = null;
        m_HeroMap.TryGetValue(uTID, out RetInfo);
        return RetInfo;
    }

    // set, clear
    public void SetDefenceHero(ushort usStructureNo, uint uTID)
    {
        // For the chosen hero: it leaves its old defence structure, takes usStructureNo and is
        // summoned there; any other hero already assigned to that structure is unassigned. The
        // assignment is skipped entirely when the TID is not in m_HeroMap.
        var em = m_HeroMap.GetEnumerator();
        while (em.MoveNext())
        {
            HeroInfo kInfo = em.Current.Value;
            if (uTID == kInfo._TID)
            {
                StructureBase targetStructure;

                // 단계2 :
                // 새로세팅되는 영웅과 달리 기존 셋팅되어있던 영웅은 무조건
                // 영웅세팅(DefenceStructureNo)값은 초기화 한다.
                if (kInfo._DefenceStructureNo != 65535 && GetStructure(kInfo._DefenceStructureNo, out targetStructure))
                {
                    StructureHeroDefence childClass = targetStructure as StructureHeroDefence;
                    childClass.DeleteHero();
                }

                // The new number is stored before the summon call so the structure sees the hero
                // already assigned.
                kInfo._DefenceStructureNo = usStructureNo;

                // 단계1 : 새로 셋팅되는 영웅인경우
                //		  영웅의 위치를 변경셋팅 해주도록 한다.
                if (GetStructure(usStructureNo, out targetStructure))
                {
                    StructureHeroDefence childClass = targetStructure as StructureHeroDefence;
                    childClass.SummonDefenseHero();
                }
            }

            // 단계3 : 자신의 영웅이 아닌 타영웅이인 경우
            //		  영웅세팅이 같다면 영웅세팅값을 초기화 한다.
            else if (kInfo._DefenceStructureNo == usStructureNo)
            {
                // 65535 marks a hero with no defence structure throughout this class.
                kInfo._DefenceStructureNo = 65535;
            }

            // 단계4 : 방어세팅된 영웅을 공격영웅으로 설정함에 따라
            //		  타켓팅된 방어영웅이있다면 출전지 제거해준다.
            if (m_AtkHeroInfo != null && uTID == m_AtkHeroInfo._TID)
            {
                // Passing false clears the attack hero without the defence removal pass in
                // ChangeAtkHeroInfo.
                ChangeAtkHeroInfo(0, false);
            }
        }
    }

    public bool IsDefenceHero(uint uTID)
    {
        // Unknown heroes and heroes without a structure (65535) both return false.
        HeroInfo info = null;
        m_HeroMap.TryGetValue(uTID, out info);

        if (info == null)
            return false;

        return (info._DefenceStructureNo != 65535);
    }

    public HeroInfo GetDefenceHero(ushort usStructureNo)
    {
        // Returns the first hero in enumeration order assigned to the structure, or null.
        var em = m_HeroMap.GetEnumerator();
        while (em.MoveNext())
        {
            HeroInfo heroLocal = em.Current.Value;
            if (heroLocal._DefenceStructureNo == usStructureNo)
                return heroLocal;
        }

        return null;
    }

    public bool IsEnableSetDefenceHero()
    {
        // True when some hero above level 0 has no defence structure and is not the attack hero.
        var em = m_HeroMap.GetEnumerator();
        while (em.MoveNext())
        {
            HeroInfo heroLocal = em.Current.Value;
            if (heroLocal == null || heroLocal._Lv <= 0)
                continue;

            if (heroLocal._DefenceStructureNo == 65535)
            {
                if (m_AtkHeroInfo == null || heroLocal._TID != m_AtkHeroInfo._TID)
                    return true;
            }
        }

        return false;
    }

    // util
    public HeroInfo[] GetDefenceHeroArray()
    {
        // Heroes with a defence structure, sorted by level from highest to lowest.
        List<HeroInfo> list = new List<HeroInfo>();

        var em = m_HeroMap.GetEnumerator();
        while (em.MoveNext())
        {
            HeroInfo kInfo = em.Current.Value;
            if (kInfo._DefenceStructureNo != 65535)
                list.Add(kInfo);
        }

        list.Sort(delegate (HeroInfo o1, HeroInfo o2)
        {
            return o2._Lv.CompareTo(o1._Lv);
        });

        return list.ToArray();
    }

    public List<HeroInfo> GetRequestProcessingHeroes()
    {
        // Heroes named by some request in a state other than None, excluding the attack hero and
        // heroes on defence, sorted by level from highest to lowest.
        List<HeroInfo> list = new List<HeroInfo>();
        var requestliset = this.GetExceptStateRequest(HeroRequestState.None);

        var emInfo = m_HeroMap.GetEnumerator();
        while (emInfo.MoveNext())
        {
            HeroInfo localInfo = emInfo.Current.Value;

            if ((m_AtkHeroInfo != null) && (m_AtkHeroInfo._TID == localInfo._TID))
                continue;

            if (localInfo._DefenceStructureNo != 65535)
                continue;

            for (int i = 0; i < requestliset.Count; ++i)
            {
                if (localInfo._TID.Equals(requestliset[i]._HeroTid))
                {
                    list.Add(localInfo);
                    break;
                }
            }
        }

        list.Sort(delegate (HeroInfo o1, HeroInfo o2)
        {
            return o2._Lv.CompareTo(o1._Lv);
        });

        return list;
    }

    public HeroInfo[] GetDayoffHeroArray()
    {
        // Heroes free of every role: complete table data, not the attack hero, not on defence and
        // not in any active request, sorted by level from highest to lowest.
        List<HeroInfo> list = new List<HeroInfo>();

        var defenseHeros = this.GetDefenceHeroArray();
        var requestHeros = GetRequestProcessingHeroes();

        var emInfo = m_HeroMap.GetEnumerator();
        while (emInfo.MoveNext())
        {
            HeroInfo localInfo = emInfo.Current.Value;

            TableObjectData tableInfo = GameMgr.TableObject.Get(localInfo._TID);
            if (tableInfo == null || tableInfo.CompleteData == 0)
                continue;

            if ((m_AtkHeroInfo != null) && (m_AtkHeroInfo._TID == localInfo._TID))
                continue;

            if (localInfo._DefenceStructureNo != 65535)
                continue;

            if (requestHeros.IndexOf(localInfo) != -1)
                continue;

            list.Add(localInfo);
        }

        list.Sort(delegate (HeroInfo o1, HeroInfo o2)
        {
            return o2._Lv.CompareTo(o1._Lv);
        });

        return list.ToArray();
    }

    private void UpdateHeroRevival()
    {
        // Each reviving hero's timer counts down to zero; at zero the revival-end request is sent
        // once per TID, tracked in m_SendRevivalEndList. Open hero camp and hero defence panels
        // redraw on every tick while any hero is reviving.
        bool bReviving = false;
        var em = m_HeroMap.GetEnumerator();
        while (em.MoveNext())
        {
            HeroInfo kInfo = em.Current.Value;
            if (kInfo._State != (int)HeroState.Revival)
                continue;

            bReviving = true;
            if (kInfo._RevivalTime > 0)
            {
                kInfo._RevivalTime--;
            }

            if (kInfo._RevivalTime == 0)
            {
                if (!m_SendRevivalEndList.Contains(em.Current.Key))
                {
                    GameMgr.Network.SendHeroRevivalEnd((byte)HeroRevivalEndReq.TimeEnd, kInfo._TID, false);
                    m_SendRevivalEndList.Add(em.Current.Key);
                }
            }
        }

        if (bReviving)
        {
            HeroCampUI uiHeroCamp = GameMgr.UI.Get("UIHeroCamp") as HeroCampUI;
            if (uiHeroCamp && uiHeroCamp.IsOpen())
            {
                uiHeroCamp.UpdateRevival();
            }

            HeroDefenceUI uiDefenceHero = GameMgr.UI.Get("UIHeroDefence") as HeroDefenceUI;
            if (uiDefenceHero && uiDefenceHero.IsOpen())
            {
                uiDefenceHero.UpdateRevival();
            }
        }
    }

    #endregion

    #region 건물 제작

    public uint GetBuildableCount()
    {
        // Sums the buildable counts of all shop categories.
        uint ret = 0;
        for (int i = 0; i < (int)GlobalType.ShopCategory.MAX; ++i)
            ret += GetBuildableCount((GlobalType.ShopCategory)i);
        return ret;
    }

    public uint GetBuildableCount(GlobalType.ShopCategory eType)
    {
        Dictionary<uint, StructureCountInfo> dicCountInfo;
        // Counts the TIDs in the category whose current max is still above the number owned; an
        // unknown category gives 0.
        if (m_StructureCountDic.TryGetValue(eType, out dicCountInfo))
        {
            return (uint)dicCountInfo.Count(n => n.Value.CurrentMax > n.Value.CurrentCount);
        }

        return 0;
    }

    public void GetBuildableStructureList(out List<uint> list)
    {
        // Lists every TID, across all categories, whose current max is above the number owned.
        list = new List<uint>();

        var em = m_StructureCountDic.GetEnumerator();
        while (em.MoveNext())
        {
            var em2 = em.Current.Value.GetEnumerator();
            while (em2.MoveNext())
            {
                if (em2.Current.Value.CurrentMax <= em2.Current.Value.CurrentCount)
                    continue;

                list.Add(em2.Current.Key);
            }
        }
    }

    public void InitStructureCount()
    {
        // Every object row with a category, the player's race, Object type, complete data and
        // BitMask.IsSet(Option, 16) false refreshes its count; table category n maps to
        // ShopCategory n - 1, so category 1 becomes index 0.
        var em = GameMgr.TableObject.GetEnumerator();
        while (em.MoveNext())
        {
            if (em.Current.Value.Category == 0)
                continue;

            if (em.Current.Value.Race != m_PcBaseInfo._Race)
                continue;

            if (em.Current.Value.Type != (byte)StructureType.Object)
                continue;

            if (em.Current.Value.CompleteData == 0)
                continue;

            if (BitMask.IsSet(em.Current.Value.Option, 16u))
                continue;

            RefreshStructureCount((GlobalType.ShopCategory)(em.Current.Value.Category - 1), em.Current.Key);
        }
    }

    public PcOwnMgr.StructureCountInfo GetStructureCountInfo(GlobalType.ShopCategory eType, uint uTID)
    {
        // Null when the category or TID has no count info yet.
        Dictionary<uint, PcOwnMgr.StructureCountInfo> dicCountInfo;
        StructureCountInfo kInfo;

        if (m_StructureCountDic.TryGetValue(eType, out dicCountInfo) && dicCountInfo.TryGetValue(uTID, out kInfo))
            return kInfo;

        return null;
    }

    public bool GetStructureCountLimit(uint structureTID, out PcOwnMgr.StructureCountInfo kInfo)
    {
        // The UnlockCount index is the Hall level minus one, clamped to the last entry. Example:
        // Hall 4 gives index 3; with UnlockCount 1,1,2,2,3 CurrentMax is 2, EndMax 3, and the scan
        // finds 3 at index 4, so NextUnlockLevel is 5. Fewer entries than the Hall level use the
        // last entry.
        uint curHallLevel = (uint)GetStructureLevel(StructureKind.Hall) - 1;


        TableObjectData table = GameMgr.TableObject.Get(structureTID);
        // Unknown TIDs and rows with option bit 16 set return false with null info.
        if (table == null || BitMask.IsSet((int)table.Option, 16))
        {
            kInfo = null;
            return false;
        }

        int curIndex = ((uint)table.UnlockCount.Count > curHallLevel) ? (int)curHallLevel :
              (table.UnlockCount.Count == 0) ? 0 : table.UnlockCount.Count - 1;

        kInfo = new StructureCountInfo();
        kInfo.CurrentMax = table.UnlockCount[curIndex];
        kInfo.EndMax = table.UnlockCount[table.UnlockCount.Count - 1];
        kInfo.CurrentCount = GetStructureCountByTID((uint)structureTID);
        kInfo.NextUnlockLevel = 0;

        for (int i = curIndex; i < table.UnlockCount.Count; ++i)
        {
            if (kInfo.CurrentMax < table.UnlockCount[i])
            {
                kInfo.NextUnlockLevel = (uint)i + 1;
                break;
            }
        }

        return true;
    }

    public void RefreshStructureCount(GlobalType.ShopCategory eType, uint uTID)
    {
        Dictionary<uint, StructureCountInfo> dicCountInfo;
        if (!m_StructureCountDic.TryGetValue(eType, out dicCountInfo))
        {
            dicCountInfo = new Dictionary<uint, StructureCountInfo>();
            m_StructureCountDic.Add(eType, dicCountInfo);
        }

        StructureCountInfo kInfo;
        // A TID that fails the limit check keeps its old entry, if any; otherwise the fresh info
        // is stored and the main UI count refreshes when ProcGame exists.
        if (!GetStructureCountLimit(uTID, out kInfo))
            return;

        if (dicCountInfo.ContainsKey(uTID))
        {
            dicCountInfo[uTID] = kInfo;
        }

        else
        {
            dicCountInfo.Add(uTID, kInfo);
        }

        dicCountInfo[uTID] = kInfo;
        m_StructureCountDic[eType] = dicCountInfo;

        if (null != GameMgr.ProcGame)
            GameMgr.ProcGame.m_MainUI.RefreshBuildableCount();
    }
    #endregion

    #region 건설 이벤트

    public void ProcessStructureBuildStart(ushort structureNo, byte poolIdx, byte cashFlag, uint remainDeletedTimeSec)
    {
        // The structure was placed under a temporary ID from the build pool; the server's start
        // reply renames it to the real number and frees the pool slot. If the temporary ID is not
        // loaded, nothing happens.
        StructureBase structure = null;

        ushort tempStructureNo = GameMgr.Build.GetTempID(poolIdx);
        LogMgr.Message("tempID:", tempStructureNo.ToString());

        if (GetStructure(tempStructureNo, out structure))
        {
            structure = ChangeStructureID(tempStructureNo, structureNo);

            GameMgr.Build.RemoveTempID(poolIdx);

            // 고대 유적인 경우 보이지 않는 구조체에서 추가후
            // Invisible 상태를 변경하도만 한다.
            if (structure.IsAncientTower())
            {
                // An ancient tower leaves the invisible list with the server's deletion countdown
                // and the ancient lab status returns to Normal.
                DeleteInvisibleStructure(structure.m_StructureInfo, remainDeletedTimeSec);

                var ancientLabLocal = GameMgr.PcOwn.GetAncientTowerLabStructure();
                if (null != ancientLabLocal)
                {
                    ancientLabLocal.UpdateStatus(StructureBase.StructureStatus.Normal);
                }
            }

            // A free build finishes at once: completion is marked sent, build time set to 0 and
            // status Normal.
            if (BitMask.IsSet((int)cashFlag, (uint)CashUseFlag.BuildFree))
            {
                Singleton<GameMgr>.Instance.m_bBuildNext = true;
                structure.m_bSendBuildComplete = true;
                structure.SetBuildTime(0, false, false, true);
                structure.UpdateStatus(StructureBase.StructureStatus.Normal);
            }

            else if (structure.IsMineStructure())
            {
                // A mine, while still under its limit, starts placing another of the same TID
                // straight away; the count info is read without a null check.
                StructureCountInfo kInfo;
                GetStructureCountLimit(structure.m_Info._TID, out kInfo);
                if (kInfo.CurrentMax > kInfo.CurrentCount)
                {
                    GameMgr.ProcGame.SetCurStep(ProcGame.Step.BuildMode);
                    GameMgr.Build.BuildReadyStructure(structure.m_Info._TID, 65535);
                }
            }

            else if (structure.m_TableLvStat.BuildTime > 0 && !structure.IsAncientTower())
            {
                NotificationMgr.NotificationParam push = new NotificationMgr.NotificationParam();
                push.mType = (int)eENUM.NotificationType.STRUCTURE;
                push.mKind = (int)eENUM.NotificationStructureType.BUILD;
                push.mBody = string.Format(UIMgr.GetString("MSG_PUSH_BUILD_END"), UIMgr.GetString(structure.m_Table.Name));
                push.mSlide = string.Format(UIMgr.GetString("MSG_PUSH_BUILD_END"), UIMgr.GetString(structure.m_Table.Name));
                push.mParamKey = structureNo;
                GameMgr.Notification.LocalNotification(push, (int)structure.m_TableLvStat.BuildTime);
                if (structure.m_Table.Kind == (byte)StructureKind.Camp)
                    GameMgr.Notification.CancleTrainUnit();
            }

            // A build with zero build time moves the main tutorial on, or reserves the first-build
            // tutorial check for level-1 structures.
            if (structure.m_TableLvStat.BuildTime == 0)
            {
                if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Main))
                {
                    GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.BuildEnd);
                }

                else if (structure.m_Info._Lv == 1)
                {
                    GameMgr.Tutorial.ReserveTutorialCheck(TutorialMgr.TutorialType.StructureBuildEnd, structure.m_Info._TID);
                }
            }
        }
    }

    public void ProcessStructureBuildEnd(ushort structureNo)
    {
        // Plays the completion effect and sound, picks the push notification kind to cancel,
        // registers camps, sets status Normal and clears leftover build time. When the structure
        // is not loaded yet, CheckBuildEnd retries every frame until it is.
        StructureBase structure = null;
        if (GetStructure(structureNo, out structure))
        {
            string effectString = GlobalValue.s_StructureUpgradeEffect[structure.m_Table.Race];
            // The effect is scaled to the structure width divided by 6.8.
            GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, effectString, structure.m_Transform.localPosition, structure.GetWidth() / 6.8f);
            structure.PlayObjectSound("Complete");
            structure.ShowExpIconEffect(OccupationIconType.Exp);

            NotificationMgr.NotificationCancelParam push = new NotificationMgr.NotificationCancelParam();
            push.mType = (int)eENUM.NotificationType.STRUCTURE;
            push.mParamKey = structureNo;

            bool bFadein = true;
            if (structure.IsBuilding())
            {
                // New builds set level 1 on both info objects, except RaceInside structures.
                if (structure.m_Table.Kind != (byte)StructureKind.RaceInside) // for 레이스 변경시에 바로 copy
                    structure.m_Info._Lv = structure.m_StructureInfo._Lv = 1;

                if (GameMgr.ProcGame.m_bFullScreenUIMode)
                    GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BUILD_COMPLETE", UIMgr.GetString(structure.m_Table.Name)));

                push.mKind = (byte)eENUM.NotificationStructureType.BUILD;     // 건설완료
                bFadein = false;
            }

            else if (structure.IsUpgrading())
            {
                if (GameMgr.ProcGame.m_bFullScreenUIMode)
                    GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_UPGRADE_COMPLETE", structure.m_Info._Lv, UIMgr.GetString(structure.m_Table.Name)));

                // An upgrade of a level-1 structure with no build time left cancels the BUILD
                // push; other upgrades cancel the UPGRADE push.
                if (structure.m_Info._Lv == 1 && structure.m_StructureInfo._BuildRemainSec == 0)
                {
                    push.mKind = (byte)eENUM.NotificationStructureType.BUILD;     // 건설완료
                }
                else
                {
                    // 업그레이드 완료 push 삭제
                    push.mKind = (byte)eENUM.NotificationStructureType.UPGRADE;   // 업그레이드 완료
                }
            }
            else
            {
                LogMgr.Warning("PcOwnMgr::ProcessBuildEnd", "Not Building/Upgrading : " + structureNo);
            }

            // 막사 등록
            if (structure.IsCampStructure())
            {
                GameMgr.PcOwn.RegisterStructureCamp(structureNo);
            }

            structure.UpdateStatus(StructureBase.StructureStatus.Normal);
            // Leftover build time is cleared with no fade-in for new builds and with fade-in for
            // upgrades.
            if (0 < structure.m_StructureInfo._BuildRemainSec)
            {
                structure.m_bSendBuildComplete = true;
                structure.SetBuildTime(0, false, false, bFadein);
            }

            if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Main))
            {
                GameMgr.Tutorial.SetBuildStructureStep(TutorialMgr.BuildStructureStep.BuildEnd);
            }
            else if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.UseCash))
            {
                GameMgr.Tutorial.SetUseCashBuildStructureStep(TutorialMgr.UseCashBuildStructureStep.UseCashEnd);

                if (GameMgr.Message != null && GameMgr.Message.IsMessageBox())
                {
                    GameMgr.Message.CloseMessageBoxUI();
                }
            }

            else if (structure.m_Info._Lv == 1)
            {
                GameMgr.Tutorial.ReserveTutorialCheck(TutorialMgr.TutorialType.StructureBuildEnd, structure.m_Info._TID);
            }


            LogMgr.Message("PcOwnMgr::ProcessBuildEnd", "Build End Structure No : " + structureNo);
            // Ancient towers keep their notification.
            if (!structure.IsAncientTower())
                GameMgr.Notification.CancelNotification(push);
        }

        else
        {
            LogMgr.Warning("PcOwnMgr::ProcessBuildEnd", "Structure Not Load : " + structureNo);
            GameMgr.ProcGame.StartCoroutine(CheckBuildEnd(structureNo));
        }
    }

    System.Collections.IEnumerator CheckBuildEnd(ushort structureNo)
    {
        // Waits one frame at a time with no time limit until the structure is loaded, then runs
        // the normal build-end handling.
        StructureBase structureBase = null;
        while (!GetStructure(structureNo, out structureBase))
        {
            yield return null;    // 생성완료 될때까지 대기
        }

        ProcessStructureBuildEnd(structureNo);
    }

    public void ProcessStructureBuildCancel(ushort structureNo, ulong[] refund)
    {
        // Shows the refund; a structure under construction is deleted and its category count
        // refreshed, an upgrading one reverts its upgrade. The push of the matching kind is then
        // cancelled.
        StructureBase structure;

        if (GetStructure(structureNo, out structure))
        {
            structure.ShowMoneyIconEffectRefund(refund);
            NotificationMgr.NotificationCancelParam push = new NotificationMgr.NotificationCancelParam();
            push.mType = (int)eENUM.NotificationType.STRUCTURE;
            push.mParamKey = structureNo;

            if (structure.IsBuilding())
            {
                DeleteStructure(structureNo, false);
                RefreshStructureCount((GlobalType.ShopCategory)(structure.m_Table.Category - 1), structure.m_Table.TID);
                push.mKind = (byte)eENUM.NotificationStructureType.BUILD;
            }
            else if (structure.IsUpgrading())
            {
                structure.CancelUpgrading();

                push.mKind = (byte)eENUM.NotificationStructureType.UPGRADE;
            }

            GameMgr.Notification.CancelNotification(push);
        }
    }

    public void ProcessStructureUpgrade(ushort structureNo, byte cashflag)
    {
        // A finish-time push is scheduled when no cash flag is set, and also for the UpgradeTime
        // case below; a nonzero flag with neither bit set schedules nothing and changes nothing.
        StructureBase structure;

        if (GameMgr.PcOwn.GetStructure(structureNo, out structure))
        {
            bool bLocalNotifi = true;

            // Cash for the whole upgrade levels up at once; cash for the money or workers lacking starts a timed upgrade.
            if (0 != cashflag)
            {
                bLocalNotifi = false;

                if (BitMask.IsSet(cashflag, (byte)CashUseFlag.UpgradeFee))
                {
                    structure.ShowExpIconEffect(OccupationIconType.Exp);

                    GameMgr.PcOwn.LevelupStructure(structure.m_StructureInfo);

                    string effectString = GlobalValue.s_StructureUpgradeEffect[structure.m_Table.Race];
                    GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, effectString, structure.m_Transform.localPosition, structure.GetWidth() / 6.8f);
                    structure.PlayObjectSound("Complete");
                }

                else if (BitMask.IsSet(cashflag, (byte)CashUseFlag.UpgradeTime))
                {
                    structure.UpdateStatus(StructureBase.StructureStatus.Upgrading);
                    structure.m_StructureInfo._BuildRemainSec = structure.m_TableNextLvStat.BuildTime;
                    structure.m_StructureInfo._StateFlag = (byte)eENUM.StructureStateFlag.UPGRADE;

                    bLocalNotifi = true;
                }
            }

            // The push is due after the next level's BuildTime and names level _Lv + 1.
            if (bLocalNotifi)
            {
                NotificationMgr.NotificationParam push = new NotificationMgr.NotificationParam();
                push.mType = (int)eENUM.NotificationType.STRUCTURE;
                push.mKind = (int)eENUM.NotificationStructureType.UPGRADE;
                push.mBody = string.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(structure.m_Table.Name), structure.m_Info._Lv + 1);
                push.mSlide = string.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(structure.m_Table.Name), structure.m_Info._Lv + 1);
                push.mParamKey = structureNo;
                GameMgr.Notification.LocalNotification(push, (int)structure.m_TableNextLvStat.BuildTime);
            }

            // An owned Hall also starts the worker coroutine.
            if (structure.IsHallStructure() && structure.m_Own)
            {
                GameMgr.Worker.StartCoroutine(GameMgr.Worker.AddWorkerUnit());
            }
        }
    }


    #endregion

    #region 조정실

    /// <summary>
    /// 전체 병력보충
    /// </summary>
    public void TrainAll()
    {
        // Builds a refill plan: group 0 is the attack hero (1 when Idle, 0 otherwise) and group i
        // + 1 the i-th storage. trainRawList holds one cost row per group actually trained, taxMin
        // the totals, and trainDic units per TID; the confirm box hands trainRawList and the group
        // counts to MsgCB_Train_OK.
        ulong[] totalLackMoney = new ulong[(int)MoneyType.MAX];
        List<ulong[]> trainRawList = new List<ulong[]>();
        uint[] needGroupCapaicty = new uint[m_StorageList.Count + 1];
        Dictionary<uint, uint> trainDic = new Dictionary<uint, uint>();
        ulong[] taxMin = new ulong[(int)MoneyType.MAX];
        bool bShortChimera = false;
        byte bGroupIndex = 0;

        // 변신탑 HERO 보충 비용
        if (m_AtkHeroInfo != null)
        {
            // An Idle hero whose stat row is missing aborts the whole plan with no box shown.
            if (m_AtkHeroInfo._State == (byte)HeroState.Idle)
            {
                TableObjectLvStatData tableInfo = GameMgr.TableObjectLvStat.Get(m_AtkHeroInfo._TID + m_AtkHeroInfo._Lv);
                if (tableInfo == null)
                    return;

                needGroupCapaicty[bGroupIndex] = 1;
                trainDic.Add(m_AtkHeroInfo._TID, 1);
                trainRawList.Add(new ulong[(int)MoneyType.MAX]);

                ulong[] curMoney = new ulong[(int)MoneyType.MAX];
                for (int i = 0; i < (int)MoneyType.MAX; ++i)
                {
                    int value = (int)tableInfo.ReqMoney[i];
                    // The buff adjusts each required amount through the ref value; bShortChimera
                    // is overwritten per money type here but OR-ed in the storage loop, and only
                    // picks the label colour.
                    bShortChimera = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.Production, (byte)eENUM.ObjectState.Addon, (byte)eENUM.ObjectState.RequireMoney, ref value);
                    trainRawList[0][i] = (ulong)value;
                    taxMin[i] += trainRawList[0][i];
                }
            }
            else
            {
                needGroupCapaicty[bGroupIndex] = 0;
            }
        }

        for (byte i = 0; i < m_StorageList.Count; ++i)
        {
            bGroupIndex = (byte)(i + 1);
            var localStorageInfo = m_StorageList[i];
            if (localStorageInfo == null)
                continue;

            // 미리 충원될 병력을 생각해 필요병력을 체크해야됨
            uint needCreatures = 0;
            // Units already in training are counted as if present.
            if (IsStructureJobInfo(localStorageInfo.m_StructureID))
            {
                var localJobInfoJobInfo = m_StructureJobMap[localStorageInfo.m_StructureID];
                needCreatures = localJobInfoJobInfo.m_StructureJob._Cnt;
            }

            TableObjectData tableCrtData = GameMgr.TableObject.Get(localStorageInfo.m_Storage._Tid);
            if (tableCrtData == null)
                continue;

            byte bUpgradeStateLocal = GetUpgradeLv(UpgradeType.Troop, tableCrtData.TID);
            TableObjectLvStatData tableLvStatData = GameMgr.TableObjectLvStat.Get(tableCrtData.TID + bUpgradeStateLocal);
            if (tableLvStatData == null)
                continue;


            StructureBase structureBase = null;
            if (!GetStructure(localStorageInfo.m_StructureID, out structureBase))
                continue;
            if (structureBase.IsConstructing())
                continue;

            // 캠프 수용력
            uint remainCapacity = structureBase.m_TableLvStat.Capacity / localStorageInfo.m_CreatureCost;
            // Capacity in units is Capacity divided by creature cost, and the shortfall is that
            // minus units held and in training. Example: capacity 40, cost 2, 12 held and 3 in
            // training give 5 to train.
            uint forceTrainCount = (uint)localStorageInfo.m_Storage._Cnt + needCreatures;
            // Over capacity shows a notice and trains none for this group.
            if (remainCapacity < forceTrainCount)
            {
                string str = string.Format("{0} 보유한도초과 : 보유({1}), 한도({3}), 집결지인구수:{4}",
                    UIMgr.GetString(tableCrtData.Name), localStorageInfo.m_Storage._Cnt, needCreatures, remainCapacity, structureBase.m_TableLvStat.Capacity);
                GameMgr.Message.NoticeMessageUI(str);
                UnityEngine.Debug.LogWarning(str);
                needGroupCapaicty[bGroupIndex] = 0;
            }
            else
            {
                needGroupCapaicty[bGroupIndex] = remainCapacity - forceTrainCount;
            }

            if (needGroupCapaicty[bGroupIndex] == 0)
                continue;

            // The unit count is also stored on the structure.
            structureBase.m_NeedCreatures = needGroupCapaicty[bGroupIndex];

            if (trainDic.ContainsKey(tableCrtData.TID))
            {
                trainDic[tableCrtData.TID] += needGroupCapaicty[bGroupIndex];
            }
            else
            {
                trainDic.Add(tableCrtData.TID, needGroupCapaicty[bGroupIndex]);
            }

            int setIndex = trainRawList.Count;
            trainRawList.Add(new ulong[(int)MoneyType.MAX]);
            for (int j = 0; j < (int)MoneyType.MAX; ++j)
            {
                int value = (int)tableLvStatData.ReqMoney[j];
                bShortChimera |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.Production, (byte)eENUM.ObjectState.Addon, (byte)eENUM.ObjectState.RefreshUnitt, ref value);
                // Each group's cost is the per-unit amount times its unit count.
                trainRawList[setIndex][j] = (ulong)value * needGroupCapaicty[bGroupIndex];
                taxMin[j] += trainRawList[setIndex][j];
            }
        }

        // Money type i maps to icon kind Gold + i.
        IconResourceKind[] resourceKinds = new IconResourceKind[(int)MoneyType.MAX];
        for (int i = 0; i < (int)MoneyType.MAX; ++i)
        {
            resourceKinds[i] = (IconResourceKind)((int)IconResourceKind.Gold + i);
        }

        string strTitle = UIMgr.GetString("MSG_BOX_TITLE_REINFORCEMENT");
        MessageBox.Param param;
        param = new MessageBox.ReinforcementParam(strTitle, string.Empty,
                null,
                resourceKinds, taxMin, trainDic, (bShortChimera ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE));
        param += new MessageBox.ButtonInfo(MsgCB_Train_OK, strTitle, new object[] { trainRawList, needGroupCapaicty }, true);

        GameMgr.Message.MessageBoxUI(param);
    }

    public void MsgCB_Train_OK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Recovers the plan from the button parameters; a missing part logs and returns.
        List<ulong[]> trainRawList = null;
        uint[] needGroubCapaicty = null;
        object[] objValue;
        if (null != _param && _param.TryGetValue(MessageMgr.ParamType.Btn, out objValue))
        {
            if (objValue[0] != null)
                trainRawList = objValue[0] as List<ulong[]>;
            if (objValue[1] != null)
                needGroubCapaicty = objValue[1] as uint[];
        }

        if (trainRawList == null || needGroubCapaicty == null)
        {
            LogMgr.Message("MainUI::Callback_Train_Click_OK", "MainUI::Callback_Train_Click_OK() One of parameters is null");
            return;
        }

        // Total cost of every row in the plan.
        ulong[] taxMoney = new ulong[(int)MoneyType.MAX];
        for (int i = 0; i < trainRawList.Count; ++i)
        {
            for (int j = 0; j < (int)MoneyType.MAX; ++j)
                taxMoney[j] += trainRawList[i][j];
        }

        MoneyMgr.FailedReasonFlag failedFlag = GameMgr.Money.IsHavingEnoughMoney(taxMoney);
        if (failedFlag == MoneyMgr.FailedReasonFlag.Success)
        {
            byte idx = 0;
            // Group 0 is 1 only when an Idle hero was planned, so its revival is requested.
            if (needGroubCapaicty[idx] == 1 && m_AtkHeroInfo != null) // 1은 변신탑
            {
                GameMgr.Network.SendHeroRevivalStart((byte)Network.PacketContentsReq.OnceExec, m_AtkHeroInfo._TID, (byte)eENUM.CashUseType.STRUCTURE_DEFAULT);
            }

            for (byte i = 0; i < m_StorageList.Count; ++i)
            {
                idx = (byte)(i + 1);

                StorageInfo localStorageInfo = m_StorageList[i];
                if (localStorageInfo == null)
                    continue;

                // Storage i maps to group i + 1 as in TrainAll, so the storage list must be
                // unchanged since the plan was built.
                if (needGroubCapaicty[idx] <= 0)
                    continue;

                StructureBase structureBase = null;
                if (!GetStructure(localStorageInfo.m_StructureID, out structureBase))
                    continue;

                structureBase.m_uSendCreatureBuildCount = 0;
                GameMgr.Network.SendStructureJobUpdate((byte)Network.PacketContentsReq.OnceExec,
                    localStorageInfo.m_StructureID, (byte)PacketUnanimous.StructureJobUpdate.Create, 1, localStorageInfo.m_Storage._Tid, needGroubCapaicty[idx], (byte)eENUM.CashUseType.STRUCTURE_DEFAULT, 0);
            }
        }
        else if (BitMask.IsSet(failedFlag, MoneyMgr.FailedReasonFlag.MoneyLimit))
        {
            MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK", null);
            GameMgr.Message.MessageBoxUI(param, true);
        }
        else
        {
            // Not enough money: rows are paid in order from a running copy of the money; an
            // unaffordable row adds the reported LackMoney, uses up what is left, and the rest is
            // priced in cash.
            uint needCash = 0;
            uint needCashDiscount = 0;
            uint curNeedCash = 0;
            uint curNeedCashDiscount = 0;

            ulong[] curResource = new ulong[(int)MoneyType.MAX];
            ulong[] lackResource = new ulong[(int)MoneyType.MAX];
            m_PcBaseInfo._Money.CopyTo(curResource, 0);
            for (int i = 0; i < trainRawList.Count; ++i)
            {
                if (GameMgr.Money.IsHavingEnoughMoney(trainRawList[i], curResource) == MoneyMgr.FailedReasonFlag.Success)
                {
                    for (int j = 0; j < (int)MoneyType.MAX; ++j)
                        curResource[j] -= trainRawList[i][j];
                    continue;
                }
                for (int j = 0; j < (int)MoneyType.MAX; ++j)
                {
                    lackResource[j] += GameMgr.Money.LackMoney[j];

                    // The money left of every kind is used toward this group and counted as spent.
                    ulong used = Math.Min(trainRawList[i][j], curResource[j]);
                    trainRawList[i][j] -= used;
                    curResource[j] -= used;
                }
                GameMgr.Money.GetNeedCashAmountMoney(trainRawList[i], out curNeedCash, out curNeedCashDiscount);
                needCash += curNeedCash;
                needCashDiscount += curNeedCashDiscount;
            }

            int count = (int)MoneyType.MAX;
            IconResourceKind[] resourceKinds = new IconResourceKind[count];
            ulong[] curValue = new ulong[count];
            for (int i = 0; i < count; ++i)
            {
                resourceKinds[i] = (IconResourceKind)((int)IconResourceKind.Gold + i);
                curValue[i] = lackResource[i];
            }

            // The cash box passes needCash, the discounted cash and the group counts on to
            // MsgCB_Train_CashOK.
            MessageBox.Param param = new MessageBox.CashParam("MSG_MSGBOX_BUY_RESOURCE", "MSG_BOX_CONTENTS_BUY_RESOURCE",
                    null, resourceKinds, curValue, needCash, needCashDiscount);
            param += new MessageBox.ButtonInfo(MsgCB_Train_CashOK, string.Empty, new object[] { needCash, needCashDiscount, needGroubCapaicty }, true);
            GameMgr.Message.MessageBoxUI(param, true);
        }
    }

    public void MsgCB_Train_CashOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint needCash = 0;
        uint needCashDiscount = 0;
        uint[] needGroubCapaicty = null;
        object[] objValue;
        if (null != _param && _param.TryGetValue(MessageMgr.ParamType.Btn, out objValue))
        {
            if (objValue[0] != null)
                needCash = Convert.ToUInt32(objValue[0]);
            if (objValue[1] != null)
                needCashDiscount = Convert.ToUInt32(objValue[1]);
            if (objValue[2] != null)
                needGroubCapaicty = objValue[2] as uint[];
        }

        // With enough discounted cash this sends the same requests as the money path but with
        // STRUCTURE_CASH and stores each group count on its structure; otherwise the cash shop
        // opens.
        if (GameMgr.Money.IsHavingEnoughCash(needCashDiscount))
        {
            byte idx = 0;
            if (needGroubCapaicty[idx] == 1 && m_AtkHeroInfo != null) // 1은 변신탑
            {
                GameMgr.Network.SendHeroRevivalStart((byte)Network.PacketContentsReq.OnceExec, m_AtkHeroInfo._TID, (byte)eENUM.CashUseType.STRUCTURE_CASH);
            }

            for (byte i = 0; i < m_StorageList.Count; ++i)
            {
                idx = (byte)(i + 1);
                StorageInfo localStorageInfo = m_StorageList[i];
                if (localStorageInfo == null)
                    continue;

                StructureBase structureBase = null;
                if (!GetStructure(localStorageInfo.m_StructureID, out structureBase))
                    continue;

                if (needGroubCapaicty[idx] == 0)
                    continue;

                structureBase.m_NeedCreatures = needGroubCapaicty[idx];


                structureBase.m_uSendCreatureBuildCount = 0;
                Debug.LogFormat("ID : {0}, TID : {1}, COUNT : {2}", localStorageInfo.m_StructureID, localStorageInfo.m_Storage._Tid, needGroubCapaicty[idx]);
                GameMgr.Network.SendStructureJobUpdate((byte)Network.PacketContentsReq.OnceExec,
                    localStorageInfo.m_StructureID, (byte)PacketUnanimous.StructureJobUpdate.Create, 1, localStorageInfo.m_Storage._Tid, needGroubCapaicty[idx], (byte)eENUM.CashUseType.STRUCTURE_CASH, 0);
            }
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }
    }

    public void TrainByCash()
    {
        // Sums the cash needed to finish every registered camp's running job and a reviving attack
        // hero; nothing is shown when none runs. The job's stat row is read without a null check.
        bool isJobWorking = false;
        uint needCash = 0;
        uint needCashDiscount = 0;

        // 전체 정보
        var emInt = m_StructureCampIDList.GetEnumerator();
        while (emInt.MoveNext())
        {
            JobInfo rowValue;
            if (GetStructureJobInfo(emInt.Current, out rowValue))
            {
                TableObjectData tableObjData = GameMgr.TableObject.Get(rowValue.m_StructureJob._Tid);
                if (tableObjData == null)
                    continue;

                int upgradeLvLocal = GetUpgradeLv(UpgradeType.Troop, rowValue.m_StructureJob._Tid);
                TableObjectLvStatData tableObjLvStat = GameMgr.TableObjectLvStat.Get(rowValue.m_StructureJob._Tid + (uint)upgradeLvLocal);

                uint curCash = 0;
                uint curCashDiscount = 0;
                GameMgr.Money.GetNeedCashAmountTime(rowValue.m_StructureJob._RemainSec, tableObjLvStat.BuildTime * rowValue.m_StructureJob._Cnt, out curCash, out curCashDiscount, (int)TimeUnitType.SEC);
                needCash += curCash;
                needCashDiscount += curCashDiscount;
                isJobWorking = true;
            }
        }

        // 변신탑 정보
        if (m_AtkHeroInfo != null)
        {
            // A reviving attack hero adds its revival cost; a missing stat row returns with no box
            // shown.
            if (m_AtkHeroInfo._State == (byte)HeroState.Revival)
            {
                TableObjectLvStatData tableObjLvStat = GameMgr.TableObjectLvStat.Get(m_AtkHeroInfo._TID + m_AtkHeroInfo._Lv);
                if (tableObjLvStat == null)
                    return;

                uint curCash = 0;
                uint curCashDiscount = 0;
                GameMgr.Money.GetNeedCashAmountTime(m_AtkHeroInfo._RevivalTime, tableObjLvStat.BuildTime, out curCash, out curCashDiscount, (int)TimeUnitType.SEC);
                needCash += curCash;
                needCashDiscount += curCashDiscount;
                isJobWorking = true;
            }
        }

        if (!isJobWorking)
            return;

        string strContents = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_TRAIN",
            UIMgr.MakeCommaNum(needCashDiscount), UIMgr.GetString("MSG_BOX_TITLE_ALLTROOPS"));
        MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST",
            strContents, needCash, needCashDiscount, MsgCB_TrainBoost_ClickOK);
        GameMgr.Message.MessageBoxUI(param);
    }

    void MsgCB_TrainBoost_ClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint needCash = 0;
        uint needCashDiscount = 0;

        object[] objValue;
        if (null != _param && _param.TryGetValue(MessageMgr.ParamType.Btn, out objValue))
        {
            if (objValue[0] != null)
                needCash = Convert.ToUInt32(objValue[0]);
            if (objValue[1] != null)
                needCashDiscount = Convert.ToUInt32(objValue[1]);
        }

        // With enough discounted cash, ends a reviving hero's revival with cash and zeroes each
        // registered camp's job time, applying the BuildTime cash flag; otherwise the cash shop
        // opens.
        if (GameMgr.Money.IsHavingEnoughCash(needCashDiscount))
        {
            // 변신탑 정보
            if (m_AtkHeroInfo != null)
            {
                if (m_AtkHeroInfo._State == (byte)HeroState.Revival)
                {
                    GameMgr.Network.SendHeroRevivalEnd((byte)Network.PacketContentsReq.OnceExec, m_AtkHeroInfo._TID, true);
                }
            }

            var emInt = m_StructureCampIDList.GetEnumerator();
            while (emInt.MoveNext())
            {
                StructureBase structureBase = null;
                if (!GetStructure(emInt.Current, out structureBase))
                    continue;

                JobInfo rowValue;
                if (GetStructureJobInfo(emInt.Current, out rowValue))
                {
                    rowValue.m_StructureJob._RemainSec = 0;
                    structureBase.SetStructureJobUpdateTime(rowValue.m_StructureJob, CashUseFlag.BuildTime);
                }
            }
        }
        else
        {
            // 캐시 샵 창 열기
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }
    }

    #endregion

    #region 잡
    public bool IsStructureJobInfo(ushort id)
    {
        // True when a job is stored for the structure.
        return m_StructureJobMap.ContainsKey(id);
    }

    public bool GetStructureJobInfo(ushort id, out JobInfo Info)
    {
        return m_StructureJobMap.TryGetValue(id, out Info);
    }

    public void AddStructureJob(ushort id, StructureJob value)
    {
        // A finished Expedition or GlobalBuff job removes the entry instead of storing it; other
        // finished jobs are stored and UpdateJob removes them after completion is sent.
        if (value._RemainSec == 0)
        {
            if (value._Type == (byte)JobType.Expedition || value._Type == (byte)JobType.GlobalBuff)
            {
                m_StructureJobMap.Remove(id);
                return;
            }
        }

        // An existing JobInfo keeps its identity and only gets the new StructureJob.
        if (m_StructureJobMap.ContainsKey(id))
        {
            m_StructureJobMap[id].m_StructureJob = value;
        }
        else
        {
            JobInfo info = new JobInfo();
            info.m_StructureJob = value;
            m_StructureJobMap.Add(id, info);
        }
    }
    #endregion

    #region 저장소

    public StorageInfo GetStructureStorage(ushort id)
    {
        // Linear search by structure ID; null when absent.
        for (int idx = 0; idx < m_StorageList.Count; ++idx)
        {
            if (id == m_StorageList[idx].m_StructureID)
            {
                return m_StorageList[idx];
            }
        }

        return null;
    }

    // 보유 class 추가
    public StorageInfo AddStructureStorage(ushort id, StructureStorage value, bool bTutorial = false)
    {
        // An existing storage that switches to another creature TID resets m_LoadCnt so
        // UpdateStorage reloads the camp's creatures.
        StorageInfo info = GetStructureStorage(id);
        if (info != null)
        {
            if (info.m_Storage._Tid != value._Tid)
            {
                info.m_LoadCnt = 0;
            }
        }
        else
        {
            info = new StorageInfo();
            info.m_StructureID = id;
            info.m_LoadCnt = 0;
            // 그룹번호 0은 무조건 전투 유닛
            info.m_GroupIndex = (byte)(m_StorageList.Count + 1);
            // The group index is the list size before adding plus one.
            m_StorageList.Add(info);
        }

        info.m_Storage = value;

        TableObjectData tableData = GameMgr.Table.GetObjectData(value._Tid);
        // Cost comes from the object table row, or 0 without one.
        info.m_CreatureCost = (tableData != null) ? tableData.Cost : (byte)0;

        return info;
    }

    #endregion

    #region 역습 이벤트

    public void CreateVersusRewardCreature()
    {
        // Spawns the versus reward structure unless its fixed ID is already on the map; _IdxX is
        // the number of registered reward IDs, and the reward is then marked created and
        // collectible.
        if (this.m_StructureMap.ContainsKey(GlobalValue.s_BattleRewardID[(int)BattleType.Versus]))
            return;

        StructureInfo info = new StructureInfo();
        info._MasterID = m_PcBaseInfo._PcNo;
        info._ID = GlobalValue.s_BattleRewardID[(int)BattleType.Versus];
        info._TID = GlobalValue.s_VersusRankRewardTID[(int)m_PcBaseInfo._Race];
        info._Lv = 1;
        info._IdxX = (byte)GetRegisteredBattleRewardCount();

        CreateStructure(info);

        this.m_BattleReward[(int)BattleType.Versus].IsCreated = true;
        this.m_BattleReward[(int)BattleType.Versus].Collectible = true;
    }

    public void CreateOccupationReward()
    {
        // Same pattern for the occupation reward, called from UpdateBattleOccupation.
        if (this.m_StructureMap.ContainsKey(GlobalValue.s_BattleRewardID[(int)BattleType.Occupy]))
            return;

        StructureInfo info = new StructureInfo();
        info._MasterID = m_PcBaseInfo._PcNo;
        info._ID = GlobalValue.s_BattleRewardID[(int)BattleType.Occupy];
        info._TID = GlobalValue.s_OccupationRewardTID[(int)m_PcBaseInfo._Race];
        info._Lv = 1;
        info._IdxX = (byte)GetRegisteredBattleRewardCount();

        CreateStructure(info);

        this.m_BattleReward[(int)BattleType.Occupy].IsCreated = true;
        this.m_BattleReward[(int)BattleType.Occupy].Collectible = true;
    }
    #endregion

    #region 길드전 이벤트

    public void CreateGuildWarReward()
    {
        // Same pattern for the guild war reward.
        if (m_StructureMap.ContainsKey(GlobalValue.s_BattleRewardID[(int)BattleType.GuildWar]))
            return;

        StructureInfo info = new StructureInfo();
        info._MasterID = m_PcBaseInfo._PcNo;
        info._ID = GlobalValue.s_BattleRewardID[(int)BattleType.GuildWar];
        info._TID = GlobalValue.s_GuildWarRewardTID[(int)m_PcBaseInfo._Race];
        info._Lv = 1;
        info._IdxX = (byte)GetRegisteredBattleRewardCount();

        CreateStructure(info);

        this.m_BattleReward[(int)BattleType.GuildWar].IsCreated = true;
        this.m_BattleReward[(int)BattleType.GuildWar].Collectible = true;
    }
    #endregion

    #region 길드레이드 이벤트

    public void CreateGuildRaidReward()
    {
        // Same pattern for the guild raid reward.
        if (m_StructureMap.ContainsKey(GlobalValue.s_BattleRewardID[(int)BattleType.GuildRaid]))
            return;

        StructureInfo info = new StructureInfo();
        info._MasterID = m_PcBaseInfo._PcNo;
        info._ID = GlobalValue.s_BattleRewardID[(int)BattleType.GuildRaid];
        info._TID = GlobalValue.s_GuildRaidRewardTID[(int)m_PcBaseInfo._Race];
        info._Lv = 1;
        info._IdxX = (byte)GetRegisteredBattleRewardCount();

        CreateStructure(info);

        this.m_BattleReward[(int)BattleType.GuildRaid].IsCreated = true;
        this.m_BattleReward[(int)BattleType.GuildRaid].Collectible = true;
    }
    #endregion

    #region 방어 이벤트

    public void RefreshDefenceBattleAlarmObject(bool forceHide = false)
    {
        // The alarm shows only with a live defence event and forceHide false; otherwise it is
        // hidden.
        if (forceHide || null == BattleDefenceInfo || BattleDefenceInfo._Tid == 0)
        {
            RemoveDefenceBattleAlarm();
        }
        else
        {
            CreateDefenceBattleAlarm();
        }
    }

    private void CreateDefenceBattleAlarm()
    {
        // Only in normal mode: an existing scout creature is reactivated, otherwise a level-1 one
        // with the race's TID is created.
        if (!GameMgr.ProcGame.IsMode(ProcGame.Step.NormalMode))
            return;

        CreatureBase creatureCheck = null;
        if (GetCreature((ushort)CreatureType.DefenceScout, out creatureCheck))
        {
            creatureCheck.SetActive(true);
            return;
        }

        CreatureInfo info = new CreatureInfo();

        info._MasterID = m_PcBaseInfo._PcNo;
        info._ID = (ushort)CreatureType.DefenceScout;
        info._TID = GlobalValue.s_DefenceScoutTID[(int)m_PcBaseInfo._Race];
        info._Lv = 1;

        CreateCreature(info, OnCreateDefenceBattleAlarm);
    }

    private void OnCreateDefenceBattleAlarm(GameObject gameObject)
    {
        // BattleDefenceInfo must still be set when creation completes; MaxStage comes from the
        // event's ChallengeSlotRange.
        CreatureBattleAlarm battleAlarm = gameObject.GetComponent<CreatureBattleAlarm>();

        battleAlarm.MaxStage = 0;

        var tableIntrusionEvent = GameMgr.TableBattleIntrusionEvent.Get(BattleDefenceInfo._Tid);
        battleAlarm.MaxStage = tableIntrusionEvent.ChallengeSlotRange;
    }

    private void RemoveDefenceBattleAlarm(bool realRemove = false)
    {
        // The creature is deactivated, not destroyed, so CreateDefenceBattleAlarm can reactivate
        // it.
        CreatureBase creatureCheck = null;
        if (GetCreature((ushort)CreatureType.DefenceScout, out creatureCheck))
            creatureCheck.SetActive(false);
    }
    #endregion

    #region 점령 보상 UI Control
    public void SetActiveOccupationReward(bool active)
    {
        // Showing the reward refreshes the alarm normally; hiding it forces the alarm off.
        StructureBase structureBase = null;

        if (m_BattleReward[(int)BattleType.Occupy].IsCreated)
        {
            if (GetStructure(GlobalValue.s_BattleRewardID[(int)BattleType.Occupy], out structureBase)) // default
            {
                structureBase.SetActive(active);
            }
        }

        RefreshDefenceBattleAlarmObject(!active);
    }
    #endregion

    #region UPGRADE

    public bool IsActiveUpgrade(UpgradeType eType, uint uTID)
    {
        // True when the type's object list holds the TID, whatever its level.
        UpgradeBase upgradeType = m_UpgradeInfo._Info[(int)eType];
        for (int i = 0; i < upgradeType._Object.Length; ++i)
        {
            ObjectHeader kHeader = upgradeType._Object[i];
            if (kHeader._TID == uTID)
            {
                return true;
            }
        }

        return false;
    }

    public UpgradeBase GetUpgrade(UpgradeType eType)
    {
        return m_UpgradeInfo._Info[(int)eType];
    }

    public byte GetUpgradeLv(UpgradeType eType, uint uTID)
    {
        // Without upgrade info or an entry, Camp gives 0 and other types 1, so TID + level lookups
        // land on TID + 1 for an unupgraded troop.
        if (null == m_UpgradeInfo)
            return (eType == UpgradeType.Camp) ? (byte)0 : (byte)1;

        for (int i = 0; i < m_UpgradeInfo._Info[(int)eType]._Object.Length; ++i)
        {
            ObjectHeader kHeader = m_UpgradeInfo._Info[(int)eType]._Object[i];
            if (kHeader._TID == uTID)
            {
                return kHeader._Lv;
            }
        }

        return (eType == UpgradeType.Camp) ? (byte)0 : (byte)1;
    }

    public void SetUpgradeInfo(UpgradeType eType, ObjectHeader kUpgradeObj)
    {
        // Updates every header with that TID in place; if none exists, the first empty header (TID
        // 0) takes it, and with no empty header nothing is stored.
        bool bSetting = false;
        UpgradeBase kUpgrade = m_UpgradeInfo._Info[(int)eType];

        for (int i = 0; i < kUpgrade._Object.Length; ++i)
        {
            ObjectHeader header = kUpgrade._Object[i];
            if (header._TID == kUpgradeObj._TID)
            {
                header._Lv = kUpgradeObj._Lv;
                bSetting = true;
            }
        }

        if (!bSetting)
        {
            for (int i = 0; i < kUpgrade._Object.Length; ++i)
            {
                ObjectHeader header = kUpgrade._Object[i];
                if (header._TID == 0)
                {
                    header._TID = kUpgradeObj._TID;
                    header._Lv = kUpgradeObj._Lv;
                    break;
                }
            }
        }

        // indicator
        string strIndi = string.Empty;
        switch (eType)
        {
            case UpgradeType.Troop:
                {
                    // A Troop upgrade re-levels every structure with that TID through
                    // LevelupStructure and sends an indicator.
                    List<StructureBase> structureBaseList = GetStructuresByTID(kUpgradeObj._TID);

                    for (int i = 0; i < structureBaseList.Count; ++i)
                    {
                        LevelupStructure(structureBaseList[i].m_StructureInfo);
                    }

                    TableObjectData objectData = GameMgr.TableObject.Get(kUpgradeObj._TID);
                    if (objectData != null)
                    {
                        strIndi = UIMgr.GetString(objectData.Name);
                    }

                    GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, (byte)IndicatorBase.ImproveTroops,
                        objectData.Desc,
                        IndicatorMgr.s_ParamString[(int)IParamString.UnitUpgradeLv] + kUpgradeObj._Lv);
                    break;
                }

            case UpgradeType.Skill:
                {
                    TableSkillData tableSkill = GameMgr.TableSkill.Get(kUpgradeObj._TID);
                    if (tableSkill != null)
                    {
                        strIndi = UIMgr.GetString(tableSkill.Name);
                    }
                    break;
                }
            case UpgradeType.Camp:
                {
                    TableGBStructureData tableGlobalStructure = GameMgr.TableGBStructure.Get(kUpgradeObj._TID);
                    if (tableGlobalStructure != null)
                    {
                        // The buff row is GlobalBuff plus level: GlobalBuff 500 at level 3 reads
                        // row 503.
                        TableGlobalBuffData tableGlobalBuff = GameMgr.TableGlobalBuff.Get(tableGlobalStructure.GlobalBuff + kUpgradeObj._Lv);
                        if (tableGlobalBuff != null)
                        {
                            strIndi = StructureGlobalBuffUI.GetBuffNameFromTypeAndKind((GlobalBuffType)tableGlobalBuff.Type, tableGlobalBuff.Kind);
                        }

                        GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, (byte)IndicatorBase.ImproveSkill,
                            tableGlobalBuff.Desc,
                            IndicatorMgr.s_ParamString[(int)IParamString.BuffKind] + kUpgradeObj._Lv);
                    }

                    // 전역버프 설정
                    m_GlobalBuffMgr.SetBuffLevel(kUpgradeObj._TID, kUpgradeObj._Lv, true);
                    break;
                }
        }

        // A completion notice shows only in full-screen UI mode.
        if (GameMgr.ProcGame.m_bFullScreenUIMode)
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_UPGRADE_COMPLETE", kUpgradeObj._Lv, strIndi));
    }

    #endregion

    #region 구조물 TID 변경

    public StructureBase ChangeStructureID(ushort prevID, ushort newID)
    {
        // Moves the loaded entry from prevID to newID, overwriting any entry already there, and
        // writes newID into both info objects; null for an unknown prevID.
        ResourceMgr.LoadedObjectStructure curObj = null;
        if (m_StructureMap.TryGetValue(prevID, out curObj))
        {
            curObj.m_StructureInfo._ID = curObj.m_ObjectBase.m_StructureInfo._ID = newID;
            m_StructureMap.Remove(prevID);

            if (m_StructureMap.ContainsKey(newID))
                m_StructureMap[newID] = curObj;
            else
                m_StructureMap.Add(newID, curObj);

            // Grid cells are re-stamped with the new ID unless GridPassThrough is set; Camps also
            // compute their assemble position under it.
            if (!BitMask.IsSet((int)curObj.m_ObjectBase.m_Table.Option, (int)StructureOption.GridPassThrough))
            {
                GameMgr.Build.SetGridSquare(curObj.m_ObjectBase.m_StructureInfo._IdxX, curObj.m_ObjectBase.m_StructureInfo._IdxZ, curObj.m_ObjectBase.m_Table.GridX, curObj.m_ObjectBase.m_Table.GridZ, newID);
            }
            if (curObj.m_ObjectBase.m_Table.Kind == (byte)StructureKind.Camp)
                GetAssembleTroopsPos(newID);
            if (!BitMask.IsSet((int)curObj.m_ObjectBase.m_Table.Option, (int)StructureOption.GridPassThrough))
            {
                GameMgr.Build.SetGridSquare(curObj.m_ObjectBase.m_StructureInfo._IdxX, curObj.m_ObjectBase.m_StructureInfo._IdxZ, curObj.m_ObjectBase.m_Table.GridX, curObj.m_ObjectBase.m_Table.GridZ, newID);
            }
            LogMgr.Message("newID:", newID.ToString());

            return curObj.m_ObjectBase;
        }

        return null;
    }
    #endregion

    #region

    public void DisableExecHUD()
    {
        // Hides the exec HUD of each loaded structure that has one.
        var em = DicStructure.GetEnumerator();
        while (em.MoveNext())
        {
            var loaded = em.Current.Value;
            if (!loaded.m_bLoad)
                continue;

            StructureBase structure = loaded.m_ObjectBase;
            if (structure.m_ExecHUD)
            {
                structure.m_ExecHUD.SetActive(false);
            }
        }
    }
    #endregion

    #region - EVENT -


    protected override void OnChangeMoney()
    {
        base.OnChangeMoney();

        // In game mode every money change re-checks upgrade marks, rebalances banks and re-checks
        // the barrack, race skill and hero structures.
        if (GameMgr.IsGameMode())
        {
            StructureUpgradeableCheck();
            DivideMoneyToBank();

            StructureBarrack barrackStructure = GetBarrackStructure();
            if (barrackStructure)
            {
                barrackStructure.CheckUpgradable();
            }

            StructureRaceSkill raceSkillStructure = GetRaceSkillStructure();
            if (raceSkillStructure)
            {
                raceSkillStructure.CheckUpgradable();
            }

            StructureHero heroStructure = GetHeroStructure();
            if (heroStructure)
            {
                heroStructure.CheckUpgradable();
            }
        }
    }

    protected override void OnChangeBattleStone()
    {
        // In game mode the global-buff structure re-checks and an open guild war request panel
        // refreshes its stone count.
        base.OnChangeBattleStone();

        if (GameMgr.IsGameMode())
        {
            StructureGlobalBuff globalBuffStructure = GetGBStructure();
            if (globalBuffStructure)
            {
                globalBuffStructure.CheckUpgradable();
            }

            var uIGuildWarRequest = GameMgr.UI.Get("UIGuildWarRequest") as StructureGlobalBuffUI;
            if (uIGuildWarRequest && uIGuildWarRequest.IsOpen())
            {
                uIGuildWarRequest.RefreshBattleStone();
            }
        }
    }

    #endregion

    #region 업적,일일 퀘스트 - 보상 개수갱신
    public void RefreshAchieveComplete()
    {
        // An achievement at or past Complete counts as complete; otherwise progress meeting the
        // current step's requirement counts as ready. Example: step 1 needing 10 with progress 12
        // counts as ready. Rows missing from the table count as neither.
        int iRecieve = 0;
        int iComplete = 0;

        var em = m_AchieveMap.GetEnumerator();
        for (int i = 0; i < m_AchieveMap.Count; ++i)
        {
            em.MoveNext();

            var tData = GameMgr.TableAchieve.Get(em.Current.Key);
            if (tData == null)
            {
                continue;
            }

            if (em.Current.Value._Step >= (int)AchieveStep.Complete)
            {
                iComplete++;
            }
            else if (em.Current.Value._Progress >= tData.RequireProgress[em.Current.Value._Step])
            {
                iRecieve++;
            }
        }

        m_nAchieveRecieveCount = iRecieve;
        m_nAchieveCompleteCount = iComplete;
    }


    public void RefreshDailyComplete()
    {
        // Same counting for daily quests, using _IsComplete and RequireProgress[0] from the
        // achieve table.
        int iRecieve = 0;
        int iComplete = 0;

        var em = m_DailyQuestMap.GetEnumerator();
        for (int i = 0; i < m_DailyQuestMap.Count; ++i)
        {
            em.MoveNext();

            var data = GameMgr.TableAchieve.Get(em.Current.Key);
            if (data == null)
            {
                continue;
            }

            if (em.Current.Value._IsComplete)
            {
                iComplete++;
            }
            else if (em.Current.Value._Progress >= data.RequireProgress[0])
            {
                iRecieve++;
            }
        }

        m_nDailyRecieveCount = iRecieve;
        m_nDailyCompleteCount = iComplete;
    }

    #endregion

    #region 우편메일
    /// <summary>
    /// Static, so the counter is shared by every instance and never reset here.
    /// </summary>
    public static int mMailCnt = 0;
    public void AddMailInfo(MailInfo kMailInfo, bool time)
    {
        MailInfoClient kClient = new MailInfoClient();
        kClient.m_MailInfo = kMailInfo;
        // Batch mail (time false) gets now plus the next counter value, so each is later than the
        // last: with the counter at 2, the next two get +3 and +4.
        kClient.m_fReciveTime = time ? Time.unscaledTime : Time.unscaledTime + ++mMailCnt;

        m_MailInfoMap.Add(kMailInfo._MailNo, kClient);
    }
    #endregion

    #region

    public void SetMyRankingPcInfoList(RankingPcInfo[] arr)
    {
        // The old list is cleared before being replaced, so anyone still holding it sees it empty;
        // the copy is sorted by trophies, highest first.
        if (null != m_MyRankingPcInfos)
        {
            m_MyRankingPcInfos.Clear();
        }

        m_MyRankingPcInfos = new List<RankingPcInfo>(arr);
        m_MyRankingPcInfos.Sort(delegate (RankingPcInfo a, RankingPcInfo b)
        {
            return -a._Trophy.CompareTo(b._Trophy);
        });
    }

    public void SetRankingPcInfoList(RankingPcInfo[] arr)
    {
        if (null != m_RankingPcInfos)
        {
            m_RankingPcInfos.Clear();
        }

        m_RankingPcInfos = new List<RankingPcInfo>(arr);
        m_RankingPcInfos.Sort(delegate (RankingPcInfo a, RankingPcInfo b)
        {
            return -a._Trophy.CompareTo(b._Trophy);
        });
    }

    public void SetRankingGuildInfoList(RankingGuildInfo[] arr, RankingGuildType rankingGuildType)
    {
        // Types at or above SIZE show an error box and are ignored; the list stores a copy of the
        // array.
        if ((int)RankingGuildType.SIZE <= (int)rankingGuildType)
        {
            GameMgr.Message.SimpleMsgBox("Error", "rankingGuildType == {0} in SetRankingGuildInfoList()", rankingGuildType.ToString());
            return;
        }

        this.m_RankingGuildInfos[(int)rankingGuildType] = new List<RankingGuildInfo>(arr);
    }
    #endregion

    #region - PRODUCTION CALLBACK -

    void SetShowTrainBtn(bool trainBtn, bool boostBtn, uint needCash, uint needCashDiscount)
    {
        // Forwards button state to the main UI and every open battle panel; does nothing outside
        // the Game proc.
        if (!GameMgr.Proc.CurrentProcType.Equals(ProcBase.Type.Game))
            return;

        if (null != GameMgr.ProcGame.m_MainUI)
        {
            GameMgr.ProcGame.m_MainUI.SetShowTrainBtn(trainBtn, boostBtn, needCash, needCashDiscount);
        }

        var uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        if (null != uiOccupation && uiOccupation.IsOpen())
        {
            uiOccupation.SetShowTrainBtn(trainBtn, boostBtn, needCash, needCashDiscount);
        }

        var uiVersus = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
        if (null != uiVersus && uiVersus.IsOpen())
        {

            uiVersus.SetShowTrainBtn(trainBtn, boostBtn, needCash, needCashDiscount);
        }

        var uiGuildWar = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;
        if (null != uiGuildWar && uiGuildWar.IsOpen())
        {
            uiGuildWar.SetShowTrainBtn(trainBtn, boostBtn, needCash, needCashDiscount);
        }

        var uiGuildRaid = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
        if (null != uiGuildRaid && uiGuildRaid.IsOpen())
        {
            uiGuildRaid.SetShowTrainBtn(trainBtn, boostBtn, needCash, needCashDiscount);
        }
    }

    public void ShowUnitReadyCompleteMsg()
    {
        // Shows the ready notice only when all camps are full and the attack hero exists and is
        // alive.
        if (IsUnitReadyComplete() && m_AtkHeroInfo != null && !m_AtkHeroInfo._IsDead)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_UNIT_REVIVE_COMPLETE"));
            GameMgr.Notification.CancleTrainUnit();
        }
    }

    public bool IsUnitReadyComplete()
    {
        // True when every Camp's storage exists and holds exactly its max count; with no camps it
        // is true.
        List<StructureBase> listStructure = GetStructuresByKind((int)StructureKind.Camp);
        for (int i = 0, count = listStructure.Count; i < count; ++i)
        {
            StructureCamp pCamp = listStructure[i] as StructureCamp;

            uint storageCount = pCamp.GetStorageMaxCount();
            StorageInfo storageInfo = GetStructureStorage(pCamp.m_Info._ID);
            if (storageInfo == null || storageInfo.m_Storage == null
                || storageInfo.m_Storage._Cnt != storageCount)
            {
                return false;
            }
        }

        return true;
    }

    public bool IsLastUnitComplete(uint tID)
    {
        // Like IsUnitReadyComplete, but camps storing creature tID, and camps with a running job
        // when tID > 0, are skipped.
        List<StructureBase> listStructure = GetStructuresByKind((int)StructureKind.Camp);
        for (int i = 0, count = listStructure.Count; i < count; ++i)
        {
            StructureCamp pCamp = listStructure[i] as StructureCamp;

            uint storageCount = pCamp.GetStorageMaxCount();
            StorageInfo storageInfo = GetStructureStorage(pCamp.m_Info._ID);

            JobInfo jobInfo = null;
            GameMgr.PcOwn.GetStructureJobInfo(pCamp.m_Info._ID, out jobInfo);

            if (storageInfo != null && storageInfo.m_Storage != null
                && storageInfo.m_Storage._Tid == tID)
            {
                continue;
            }

            if (jobInfo != null && jobInfo.m_StructureJob._RemainSec > 0 && tID > 0)
            {
                continue;
            }

            if (storageInfo == null || storageInfo.m_Storage == null
                || storageInfo.m_Storage._Cnt != storageCount)
            {
                return false;
            }
        }

        return true;
    }

    public int GetUnitCampJobTime()
    {
        // Longest remaining job time among camps, or 0 when none runs.
        List<StructureBase> listStructure = GetStructuresByKind((int)StructureKind.Camp);
        int listCount = listStructure.Count;

        int maxTime = 0;

        for (int i = 0; i < listCount; ++i)
        {
            StructureCamp pCamp = listStructure[i] as StructureCamp;

            uint storageCount = pCamp.GetStorageMaxCount();

            JobInfo jobInfo = null;
            GameMgr.PcOwn.GetStructureJobInfo(pCamp.m_Info._ID, out jobInfo);

            if (jobInfo != null && jobInfo.m_StructureJob._RemainSec > 0)
            {
                int curTime = (int)jobInfo.m_StructureJob._RemainSec;
                maxTime = (curTime > maxTime) ? curTime : maxTime;
            }
        }

        return maxTime;
    }

    public bool IsAllCampDoingJob()
    {
        // False when a camp with storage is not full and has no running job; camps without storage
        // info are ignored.
        List<StructureBase> listStructure = GetStructuresByKind((int)StructureKind.Camp);
        for (int i = 0, count = listStructure.Count; i < count; ++i)
        {
            StructureCamp pCamp = listStructure[i] as StructureCamp;

            uint storageCount = pCamp.GetStorageMaxCount();

            JobInfo jobInfo = null;
            GameMgr.PcOwn.GetStructureJobInfo(pCamp.m_Info._ID, out jobInfo);

            StorageInfo storageInfo = GetStructureStorage(pCamp.m_Info._ID);
            if (storageInfo != null && storageInfo.m_Storage != null
                && storageInfo.m_Storage._Cnt != storageCount)
            {
                if (jobInfo == null || jobInfo.m_StructureJob == null || jobInfo.m_StructureJob._RemainSec == 0)
                {
                    return false;
                }
            }
        }

        return true;
    }
    #endregion

    #region 글로벌버프 관련

    public List<TableGlobalBuffData> CollectAppliedBuffs()
    {
        // For each global-buff structure TID present in the Camp upgrade list, adds the buff row
        // at GlobalBuff plus its level.
        List<TableGlobalBuffData> outData = new List<TableGlobalBuffData>();

        TableGBStructure tableGbs = GameMgr.TableGBStructure;
        var em = tableGbs.GetEnumerator();
        while (em.MoveNext())
        {
            uint curTid = em.Current.Key;

            if(IsActiveUpgrade(UpgradeType.Camp, curTid))
            {
                byte curLv = GetUpgradeLv(UpgradeType.Camp, curTid);
                TableGlobalBuffData buffInfo = GameMgr.TableGlobalBuff.Get(tableGbs.Get(curTid).GlobalBuff + curLv);
                outData.Add(buffInfo);
            }
        }

        return outData;
    }

    #endregion
    #region TimerUpdate

    void UpdateUITimer()
    {
        // Ticks the time shop panel's timer on each refresh tick when the panel exists.
        TimeShopUI uITimeShop = GameMgr.UI.Get("UITimeShop") as TimeShopUI;
        if (uITimeShop)
        {
            uITimeShop.UpdateTimer();
        }
    }
    #endregion

    #region

    public void RecvPcUpdateName(long pcNo, string name)
    {
        // Only the player's own name updates the base info and shows a box; every change is
        // forwarded to the guild list and m_ChangePcName.
        if (m_PcBaseInfo._PcNo == pcNo)
        {
            m_PcBaseInfo._Name = name;
            MessageBox.Param param = new MessageBox.Param(
             /*     TITLE      */	    UIMgr.GetString("&(UI_MAIL_TITLE_CHAGEPCNAME)"),
             /*     CONTENT    */      UIMgr.GetString("&(UI_MAIL_CHANGEPCNAME_END)"),
            /* CB Result Yes   */       null);
            GameMgr.Message.MessageBoxUI(param, false, true);
        }

        GameMgr.Guild.ChangeGuildMemberName(pcNo, name);

        if (GameMgr.PcOwn.m_ChangePcName != null)
        {
            GameMgr.PcOwn.m_ChangePcName(pcNo, name);
        }
    }
    #endregion

    #region 버튼 활성화 관련

    public bool IsOnlyActiveMainUI()
    {
        //점령지
        var uiOccupation = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        // False when any battle panel or the battle UI is open.
        if (null != uiOccupation && uiOccupation.IsOpen())
        {
            return false;
        }
        //역습
        var uiVersus = GameMgr.UI.Get("UIBattleVersus") as BattleVersusUI;
        if (null != uiVersus && uiVersus.IsOpen())
        {
            return false;
        }
        //길드전
        var uiGuildWar = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;
        if (null != uiGuildWar && uiGuildWar.IsOpen())
        {
            return false;
        }
        //길드 레이드
        var uiGuildRaid = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
        if (null != uiGuildRaid && uiGuildRaid.IsOpen())
        {
            return false;
        }
        //전투중
        var uiBattle = GameMgr.UI.Get("UIBattle") as BattleUI;
        if (null != uiBattle && uiBattle.IsOpen())
        {
            return false;
        }
        return true;
    }

    #endregion
}
