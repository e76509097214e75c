/*
 * Runs one battle at a time as a Unity component. StartBattle sets the kind and clears the drop
 * state. BattleReady moves to Ready, and BattleFight counts the target structures and enters
 * Fight, or Wait for defence battles. Each frame, Update sends the work to UpdateNormal,
 * UpdateDefence or UpdateReplay according to the kind and the battle type. Drop coroutines take a
 * free drop cell from GetDropPoint, play a dropship or portal, and register creatures through
 * AddBattleCreature. In Normal battles, AddBattleEvent sends each event to the server, and
 * SendBattleEnd resends the unacknowledged ones before CloseBattle tears everything down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleMgr : MonoBehaviour
{
    /// <summary>
    /// Selected in StartBattle. Update drives only Normal, Practice and Replay each frame, and only
    /// Normal records events and sends the start and end packets to the network.
    /// </summary>
    public enum BattleKind
    {
        None = 0,
        Normal,      // 일반 공성
        Relay,       // 이어하기 공성
        Scout,       // 정찰
        Replay,      // 리플레이
        Visit,       // 방문
        Practice,    // 연습전
        /// <summary>
        /// BattleReady turns both battle areas off for this kind. It gets no per-frame update in
        /// Update.
        /// </summary>
        Direct,
    }
    public const int STAR_CNT = GlobalValue.s_MaxBattleResultStar;    // stars of a battle result
    /// <summary>
    /// The update handlers move Ready to Fight. Defence battles park in Wait between waves.
    /// BattleBack sets Back, CoBattleEndDirect sets EndDirect and SendBattleEnd sets End.
    /// </summary>
    public enum BattleState
    {
        Init = 0,
        Ready,       // 전투 준비 타임
        Wait,        // 방어를 위한 웨이브 중단된 상태
        Fight,       // 전투 중
        Back,        // 돌아가는 중
        EndDirect,   // 전투 끝남 연출 중
        End,         // 전투 끝남
    }
    /// <summary>
    /// These values are cast straight to BattleEventType when drops are recorded, and back again in
    /// UpdateReplay. They must keep matching DropType_Left, DropType_Right and DropType_Front.
    /// </summary>
    public enum DropAreaType
    {
        Left = 1,
        Right,
        Front
    }

    /// <summary>
    /// Loaded in StartBattle only for a Normal battle of type Defence. While it is null, DefenceTID
    /// and MaxWaveCount both read 0.
    /// </summary>
    private TableBattleDefenceData m_DefenceTable = null;
    /// <summary>
    /// Keys of recorded events that SuccessToSend reported as delivered. SavedBattleEvent leaves
    /// these out when the end packet is built.
    /// </summary>
    private HashSet<ushort> m_CompleteEventIdx = new HashSet<ushort>();
    /// <summary>
    /// Events recorded in this battle. Each event's _Key equals its index here, and AddBattleEvent
    /// stops adding at 512 entries.
    /// </summary>
    private List<BattleEvent> m_ListBattleEvent = new List<BattleEvent>();
    /// <summary>
    /// Number of the current defence wave, counting from 1 and 0 before the first wave. Code reads
    /// wave n from m_DefenceWaveList[n - 1].
    /// </summary>
    private byte m_CurrentWaveCount;
    /// <summary>
    /// Mana granted at the start of the current wave, as read from the defence UI for that wave
    /// number.
    /// </summary>
    private byte m_RewardMana;

    /// <summary>
    /// Time limit of the current wave in seconds. It is compared against m_fBattleTime, which
    /// CoWaveStart resets when the wave starts.
    /// </summary>
    public uint m_WaveEndTime;          // TableBattleDefence RunTimeSec;
    /// <summary>
    /// Total length of a replay. When m_fBattleTime reaches it, UpdateReplay stops and shows the
    /// end-of-replay UI.
    /// </summary>
    public float m_fBattleReplayTime;

    /// <summary>
    /// Buff stored by LoadReplayCreatures. DropReplayBattleCreature applies it to each replay
    /// creature it places.
    /// </summary>
    private BattleBuff m_CreaturePcBuff;
    /// <summary>
    /// Race of the table row of the last drop event seen by LoadReplayCreatures. Insect means
    /// DropReplayBattleCreature shows a portal instead of a dropship.
    /// </summary>
    private byte m_AttackerRace;

    public BattleKind m_eKind;
    public BattleCamera m_BattleCamera;
    /// <summary>
    /// Seconds since the fight began. Event timestamps are this value times 1000, so 2.5 s is
    /// recorded as 2500.
    /// </summary>
    public float m_fBattleTime;
    /// <summary>
    /// Sum of the Weight of non-hall target structures, rescaled by 100/49 in BattleFight.
    /// </summary>
    public int m_nTotalDestroyRate;
    /// <summary>
    /// Reward progress. RefreshRealtimeReward raises it and never lets it exceed
    /// m_nTotalDestroyRateForReward.
    /// </summary>
    public int m_nDestroyedRateForReward;
    public int m_nTotalDestroyRateForReward;
    /// <summary>
    /// Counted against m_nTotalStructureCount by GetDestroyStructurePercent.
    /// </summary>
    public int m_nDestroyedStructureCount;
    public int m_nTotalStructureCount;
    public CreatureHero m_BattleHero;
    /// <summary>
    /// Set by GoIntoBattleHero. IsEndBattle keeps the battle going while a usable hero has not yet
    /// been dropped.
    /// </summary>
    private bool m_bDropHero;
    public TableBattleDefenceData m_kBattleDefenceData;

    /// <summary>
    /// These four are filled from content options in Start and are shared by every instance,
    /// because GetStarCnt is static and reads the star factors.
    /// </summary>
    public static float Except_Hall_Rate = 0;
    public static float Lose_Reward_Rate;
    public static int StarFactor_High;
    public static int StarFactor_Low;

    /// <summary>
    /// Starts at End, so no handler reacts before StartBattle sets Init and BattleReady sets Ready.
    /// </summary>
    public BattleState m_eState = BattleState.End;
    /// <summary>
    /// Creatures on the field, keyed by their creature info _ID. AddBattleCreature replaces an
    /// entry with the same key, and CloseBattle clears the map.
    /// </summary>
    public Dictionary<ushort, BattleCreature> m_BattleCreatureMap = new Dictionary<ushort, BattleCreature>();
    public List<BattleCreature> m_DieBattleCreatureList = new List<BattleCreature>();
    /// <summary>
    /// IDs of own summoned creatures. CloseBattle deletes each one through PcOwn and then clears
    /// the list.
    /// </summary>
    public List<ushort> m_OwnSummonCreatureList = new List<ushort>();
    public Dictionary<ushort, int> m_BattleDamagedInfo = new Dictionary<ushort, int>();

    public List<TableBattleDefenceWaveData> DefenceWaveList
    {
        get { return m_DefenceWaveList; }
    }

    public uint DefenceTID
    {
        get { return (uint)(m_DefenceTable == null ? 0 : m_DefenceTable.TID); }
    }

    public byte MaxWaveCount
    {
        get { return m_DefenceTable == null ? (byte)0 : m_DefenceTable.MaxWave; }
    }

    private List<TableBattleDefenceWaveData> m_DefenceWaveList = new List<TableBattleDefenceWaveData>();

    /// <summary>
    /// Keeps the wave rows whose DefenceTid matches the loaded defence table, in the order the
    /// table enumerates them. That order decides which row is wave 1, wave 2 and so on.
    /// </summary>
    private void InitDefenceList()
    {
        m_DefenceWaveList.Clear();

        var iter = GameMgr.TableBattleDefenceWave.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.DefenceTid != this.DefenceTID)
                continue;

            m_DefenceWaveList.Add(iter.Current.Value);
        }
    }

    /// <summary>
    /// Defence clock. It is held at zero in Wait, and during Ready, Fight and Back it advances by
    /// Time.deltaTime, with no smoothing and no m_bStopBattle pause, unlike UpdateNormal.
    /// </summary>
    private void UpdateDefence()
    {
        if (m_eState == BattleState.Wait)
        {
            m_fBattleTime = 0.0f;
        }
        else if (IsDefencePlayBattleState())
        {
            m_fBattleTime += Time.deltaTime;
        }

        switch (m_eState)
        {
            case BattleState.Ready:
            {
                    // The Ready phase lasts DefReadyTimeLimitSec seconds. BattleFight on a Defence
                    // battle then moves the state to Wait rather than Fight.
                    if (m_fBattleTime >= GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.DefReadyTimeLimitSec))
                    {
                        // 전투 시작 딜레이가 되면 전투 시작
                        BattleFight();
                    }
                }
                break;

            case BattleState.Wait:
                break;

            case BattleState.Fight:
            {
                    // Each frame in Fight, the wave is tested for timeout or for being fully
                    // dropped and defeated.
                    CheckBattleDefenceEnd();
                }
                break;

            case BattleState.Back:
                break;
            case BattleState.EndDirect:
                break;
            case BattleState.End:
                break;
        }
    }

    #region DROP
    /// <summary>
    /// Makes one BattleObject group per wave-ship row whose WaveTid matches the current wave's TID.
    /// m_CurrentWaveCount must be at least 1 here, or the index becomes -1.
    /// </summary>
    private BattleObject[] GetDefenceBattleObject()
    {
        List<BattleObject> lsBattleObject = new List<BattleObject>();

        var enumerator = GameMgr.TableBattleDefenceWaveShip.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.WaveTid != m_DefenceWaveList[m_CurrentWaveCount - 1].TID)
                continue;

            BattleObject kBattleObject = new BattleObject();
            kBattleObject._Cnt = enumerator.Current.Value.UnitCnt;
            kBattleObject._Lv = enumerator.Current.Value.UnitLv;
            kBattleObject._Tid = enumerator.Current.Value.UnitTid;
            lsBattleObject.Add(kBattleObject);
        }

        return lsBattleObject.ToArray();
    }

    /// <summary>
    /// Moves to the next wave. The counter is increased first, so everything after it reads the new
    /// wave. Example: from 0, wave 1 is recorded and its row is m_DefenceWaveList[0]. The wave time
    /// limit and the UI timer are then set, and CoWaveStart does the loading and dropping.
    /// </summary>
    public void DefenceStartWave()
    {
        BattleObject tempObject = new BattleObject();
        tempObject.Clear();
        // The chained assignment increases the counter and stores the new wave number as the
        // event's level in one step.
        tempObject._Lv = m_CurrentWaveCount = (byte)(m_CurrentWaveCount + 1);

        // 이벤트 기록
        AddBattleEvent(tempObject, Vector3.zero, BattleEventType.DefenceStartWave);

        BattleObject[] battleObj = GetDefenceBattleObject();

        // 다음 웨이브 종료 시간
        uint WaveEndTime = m_DefenceWaveList[(int)m_CurrentWaveCount - 1].RunTimeSec;
        m_WaveEndTime = WaveEndTime;

        // 전투 시간 설정
        GameMgr.ProcGame.m_BattleUI.SetBattleLimitTime((float)WaveEndTime);

        StartCoroutine(CoWaveStart(battleObj));
    }

    /// <summary>
    /// Called after CheckBattleDefenceEnd has set Wait. The wave-end event is still recorded,
    /// because AddBattleEvent lets the two wave event types through in Wait.
    /// </summary>
    private void DefenceEndWave()
    {
        BattleObject tempObject = new BattleObject();
        tempObject.Clear();
        tempObject._Lv = m_CurrentWaveCount;

        // 이벤트 기록
        AddBattleEvent(tempObject, Vector3.zero, BattleEventType.DefenceEndWave);

        // Example: if MaxWave is 3, ending wave 1 or 2 starts the next wave, and ending wave 3
        // finishes the battle.
        if (m_CurrentWaveCount < MaxWaveCount)
        {
            DefenceStartWave();
        }
        else
        {
            // The kill coroutine keeps running over several frames while SendBattleEnd sets End at
            // once, so the units die and are deleted after the end packet has gone out.
            StartCoroutine(KillAllDefenceCreature());
            SendBattleEnd();
        }
    }

    /// <summary>
    /// Load callback for wave creatures and dropships. The object is hidden until it is dropped,
    /// and its ID is kept so the kill and remove routines can delete it later.
    /// </summary>
    public void OnDefenceCreatureLoadComplete(GameObject gameObject)
    {
        CreatureBase creatureBase = gameObject.GetComponent<CreatureBase>();
        creatureBase.SetActive(false);
        m_DefenceCreatureIDList.Add(creatureBase.m_Info._ID);
    }

    public List<ushort> m_DefenceCreatureIDList = new List<ushort>();
    /// <summary>
    /// One dropship ID and one finished flag for each group. A wave is limited to eight groups
    /// because both arrays have a fixed length of 8.
    /// </summary>
    private ushort[] m_DropshipID = new ushort[8];
    private bool[] m_EndDrop = new bool[8];

    /// <summary>
    /// Runs synchronously despite its name. For each group it asks for a dropship ID and then one
    /// ID per unit, with tempID going up by one each call. DropDefenceBattleCreature later looks
    /// for unit i at dropship ID + i + 1, so this ordering of ID requests is what links the two.
    /// </summary>
    private void CoWaveLoad(BattleObject[] battleObj)
    {
        ushort tempID = 0;

        int i = 0;
        for (; i < battleObj.Length; ++i)
        {
            // The group's flag is cleared before the table lookup, so DropDefenceBattleCreature
            // must set it back to true.
            m_EndDrop[i] = false;

            TableObjectData table = GameMgr.TableObject.Get(battleObj[i]._Tid);
            if (table == null) continue;

            //===================================
            // 드랍쉽 생성
            //===================================
            m_DropshipID[i] = GameMgr.PcOwn.GenerateDefenceCreatureID(tempID++, m_CurrentWaveCount);

            // Insect groups get no dropship object, but their units still carry the reserved ID as
            // _ParentID. The dropship model is picked by race from s_DropshipTID.
            if (table.Race != (byte)RaceType.pt_insect)
            {
                CreatureInfo dropInfo = new CreatureInfo();
                dropInfo._ID = m_DropshipID[i];
                dropInfo._TID = GlobalValue.s_DropshipTID[table.Race];
                dropInfo._MasterID = GameMgr.PcOwn.PcNo;

                GameMgr.PcOwn.CreateCreature(dropInfo, OnDefenceCreatureLoadComplete);
            }
            //===================================
            // 크리쳐 생성
            //===================================
            for (int unitCnt = 0; unitCnt < battleObj[i]._Cnt; ++unitCnt)
            {

                CreatureInfo creatureInfo = new CreatureInfo();
                creatureInfo._ID = GameMgr.PcOwn.GenerateDefenceCreatureID(tempID++, m_CurrentWaveCount);
                creatureInfo._TID = table.TID;
                creatureInfo._ParentID = m_DropshipID[i];
                creatureInfo._Lv = battleObj[i]._Lv;
                creatureInfo._MasterID = GameMgr.PcOwn.PcNo;

                GameMgr.PcOwn.CreateCreature(creatureInfo, OnDefenceCreatureLoadComplete);
            }
        }

        // Slots beyond the last group are marked done, so that IsAllDropped waits only on real
        // groups. Example: 3 groups leave slots 3 to 7 set to true.
        for (int j = i; j < 8; ++j)
        {
            m_EndDrop[j] = true;
        }
    }

    /// <summary>
    /// Clears the previous wave's dropships (this takes at least 2 seconds), creates the new
    /// creatures, and waits until resources finish loading. Only then does it enter Fight, grant
    /// mana and reset the clock. Groups then drop 0.2 s apart at random points inside the left drop
    /// area.
    /// </summary>
    IEnumerator CoWaveStart(BattleObject[] battleObj)
    {
        yield return StartCoroutine(KillAllDropShip());
        CoWaveLoad(battleObj);
        while (!GameMgr.Resource.IsLoadComplete()) yield return null;

        // Fight is entered only after loading. CheckBattleDefenceEnd therefore cannot end the wave
        // early, and the spawn loops in DropDefenceBattleCreature, which exit when the state is
        // not Fight, can run.
        m_eState = BattleState.Fight;
        GameMgr.ProcGame.m_BattleUI.BattleFight();

        // 웨이브 보상 갱신
        m_RewardMana = GameMgr.ProcGame.m_BattleUI.DefenceUI.GetRewardMana(m_CurrentWaveCount);
        // Mana is added only for a positive reward. AddMana also returns unless the battle is in a
        // play state, and Fight is one.
        if (m_RewardMana > 0)
        {
            GameMgr.Battle.AddMana(m_RewardMana, Vector3.zero);
        }

        // Resets the clock so the wave time limit counts from the end of loading rather than from
        // DefenceStartWave.
        m_fBattleTime = 0;

        Vector3 vPos = Vector3.zero;
        float sizeX = GameMgr.Terrain.m_DropAreaLeftCollider.size.x * 0.5f;
        float sizeZ = GameMgr.Terrain.m_DropAreaLeftCollider.size.y * 0.5f;
        for (int i = 0; i < battleObj.Length; ++i)
        {
            // A random point within half the collider's size on x, and on z using the collider's y
            // size, shifted by the negated y of its center.
            vPos.x = Random.Range(-sizeX, sizeX);
            vPos.z = Random.Range(-sizeZ, sizeZ) - GameMgr.Terrain.m_DropAreaLeftCollider.center.y;
            StartCoroutine(DropDefenceBattleCreature(vPos, battleObj[i], (byte)i));

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Deletes every defence creature at once, without death animations, and empties the ID list.
    /// </summary>
    public void RemoveAllDefenceCreatures()
    {
        for (int i = 0; i < m_DefenceCreatureIDList.Count; ++i)
        {
            GameMgr.PcOwn.DeleteCreature(m_DefenceCreatureIDList[i]);
        }
        m_DefenceCreatureIDList.Clear();
    }

    /// <summary>
    /// Kills each living defence creature, one per frame, and waits 2 seconds for the deaths to
    /// play. It then deletes every listed ID, including those that were already dead.
    /// </summary>
    private IEnumerator KillAllDefenceCreature()
    {
        for (int i = 0; i < m_DefenceCreatureIDList.Count; ++i)
        {
            CreatureBase kCreature = null;
            if (!GameMgr.PcOwn.GetCreature(m_DefenceCreatureIDList[i], out kCreature))
                continue;

            if (kCreature.IsDie()) continue;

            kCreature.SetDead(false);

            yield return null;
        }

        yield return new WaitForSeconds(2.0f);

        for (int i = 0; i < m_DefenceCreatureIDList.Count; ++i)
        {
            GameMgr.PcOwn.DeleteCreature(m_DefenceCreatureIDList[i]);
        }
        m_DefenceCreatureIDList.Clear();
    }

    /// <summary>
    /// Works on a copy of the IDs, so the IDs deleted after the 2-second wait are the same ones
    /// killed, even if m_DropshipID is rewritten during the wait.
    /// </summary>
    private IEnumerator KillAllDropShip()
    {
        ushort[] dropships = new ushort[m_DropshipID.Length];
        m_DropshipID.CopyTo(dropships, 0);

        for (int i = 0; i < dropships.Length; ++i)
        {
            CreatureBase kCreature = null;
            if (!GameMgr.PcOwn.GetCreature(dropships[i], out kCreature))
                continue;

            kCreature.SetDead(false);

            yield return null;
        }

        yield return new WaitForSeconds(2.0f);

        for (int i = 0; i < dropships.Length; ++i)
        {
            GameMgr.PcOwn.DeleteCreature(dropships[i]);
        }
        // Frees every drop cell so the next wave can use the whole area again.
        ResetDropPoint();
    }

    /// <summary>
    /// A wave ends on timeout, or when every group has finished dropping and no own non-NPC
    /// creature is alive. Wait is set first, so this cannot fire again on the next frame and
    /// UpdateDefence holds the clock at zero.
    /// </summary>
    private void CheckBattleDefenceEnd()
    {
        if (IsEndWaveTime() || (IsAllDropped() && IsAllDead()))
        {
            m_eState = BattleState.Wait;
            DefenceEndWave();
        }
    }
    #endregion


    /// <summary>
    /// Tests the same end condition as CheckBattleDefenceEnd, written as separate early returns.
    /// </summary>
    private bool IsEndBattleDefenceWave()
    {
        if (m_fBattleTime >= m_WaveEndTime)
            return true;

        if (!IsAllDropped())
            return false;

        if (!IsAllDead())
            return false;

        return true;
    }

    private bool IsEndWaveTime()
    {
        return m_fBattleTime >= m_WaveEndTime;
    }

    /// <summary>
    /// True only when all eight slots in m_EndDrop are set.
    /// </summary>
    private bool IsAllDropped()
    {
        for (int i = 0; i < 8; ++i)
        {
            if (!m_EndDrop[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Drops one defence group on the left area. It plays the dropship's DROP animation, or a
    /// portal and a fixed sound when the group has no dropship, and records the drop with the
    /// dropship ID. It then places units one at a time until the group is done, and marks the group
    /// as dropped at the end.
    /// </summary>
    private IEnumerator DropDefenceBattleCreature(Vector3 vPos, BattleObject kObject, byte GroupIndex)
    {
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Touch_Target_01", vPos, 1.0f, 0.5f);
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Unit_StartMove", vPos, 1.0f, 15.0f);

        Vector3 kDropPoint = Vector3.zero;
        // Takes a free 4-unit cell next to the touch position and writes its world point into
        // kDropPoint.
        GetDropPoint(vPos, DropAreaType.Left, ref kDropPoint);

        CreatureBase dropShip;
        
        // 드랍쉽 소환
        if (GameMgr.PcOwn.GetCreature(m_DropshipID[(int)GroupIndex], out dropShip))
        {
            dropShip.InitBattleModeSettings(kDropPoint, 255, false);
            dropShip.PlayObjectSound("Fire");
            dropShip.SetShadowAlphaEaseIn(1.5f);
            dropShip.m_Animator.Play("DROP");
            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            // Reached when no creature exists with the group's dropship ID, for example for insect
            // groups, for which CoWaveLoad creates no dropship.
            GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_U_Potal", kDropPoint, 1.0f, 10.0f);

            TableSoundCreatureData tableSoundData = GameMgr.TableSoundCreature.Get(210300);
            if (tableSoundData != null && tableSoundData.Fire.Count > 0)
            {
                GameMgr.Sound.PlaySound2D(SoundMgr.Type.Creature, tableSoundData.Fire[0]);
            }

            yield return new WaitForSeconds(1.5f);
        }

        // The dropship ID goes into the recorded event, so a replay can tie the event to its
        // group.
        kObject._StructureID = m_DropshipID[(int)GroupIndex];

        // 이벤트 기록
        AddBattleEvent(kObject, vPos, BattleEventType.DropType_Left);

        TableObjectData tblObject = GameMgr.TableObject.Get(kObject._Tid);
        if (tblObject == null) yield break;

        // The gap between units is 0.1 s per point of table Cost. Example: Cost 20 gives 2 seconds
        // between units.
        float fSpawnTime = tblObject.Cost * 0.1f;

        for (uint i = 0; i < kObject._Cnt; ++i)
        {
            // Leaving Fight cuts the group short. The yield break then skips the line that marks
            // it as dropped.
            if (m_eState != BattleState.Fight) yield break;

            BattleCreature kBattleCreature = new BattleCreature();
            kBattleCreature.m_DropIndex = (byte)i;
            kBattleCreature.m_GroupIndex = GroupIndex;

            // Uses the ID layout from CoWaveLoad. Example: dropship 500 gives units 501, 502 and
            // so on.
            ushort creatureID = (ushort)(m_DropshipID[ (int)GroupIndex ] + i + 1);

            CreatureBase creature;

            if (GameMgr.PcOwn.GetCreature(creatureID, out creature))
            {
                // i % 2 moves every odd unit one unit along x, so units are placed in two columns.
                Vector3 vPos2 = new Vector3(kDropPoint.x + i % 2, 0.0f, kDropPoint.z);
                creature.InitBattleModeSettings(vPos2, kObject._Lv);

                // Registering first lets StartMoveCreature find the creature's base and lets
                // passive skills start.
                AddBattleCreature(creature, kBattleCreature);

                StartMoveCreature(kBattleCreature, vPos);
            }

            yield return new WaitForSeconds(fSpawnTime);
        }

        m_EndDrop[(int)GroupIndex] = true;
    }
    
    /// <summary>
    /// Attack clock. It uses smoothDeltaTime and stops while StopBattle has paused the battle.
    /// Ready lasts m_fAtkReadyTime, cached in Start. In Fight, SendBattleEnd sets End, so the end
    /// packet is sent only once.
    /// </summary>
    private void UpdateNormal()
    {
        if (IsDefencePlayBattleState() == true &&
            m_bStopBattle == false)
        {
            m_fBattleTime += Time.smoothDeltaTime;
        }

        switch (m_eState)
        {
            case BattleState.Ready:
                {
                    if (m_fBattleTime >= m_fAtkReadyTime)
                    {
                        // 전투 시작 딜레이가 되면 전투 시작
                        BattleFight();
                    }
                }
                break;

            case BattleState.Fight:
                if (IsEndBattle())
                {
                    SendBattleEnd();
                }
                break;

            case BattleState.Back:
                break;
            case BattleState.EndDirect:
                break;
            case BattleState.End:
                break;
        }
    }

    /// <summary>
    /// Interval in seconds for the repeating sync of damaged enemy structures that BattleFight
    /// schedules.
    /// </summary>
    public const float RaidSaveTime = 5.0f;

    /// <summary>
    /// Snapshot of damaged enemy structures, for modes where destroy rate persists. Only loaded,
    /// living, not-destroyed, not-deleted structures below max HP are included, and only the listed
    /// kinds. Their ID, type, kind and current HP are sent. Nothing is sent when none qualify.
    /// </summary>
    private void Invoke_SyncDamagedTargetObject()
    {
        if (GameMgr.PcOther == null)
            return;

        if (IsNonResetDestroyRate() == false)
            return;

        // End and EndDirect are allowed, so the extra call from SendBattleEnd after it sets End
        // still sends the final state.
        if(m_eState != BattleState.Fight && m_eState != BattleState.End && m_eState != BattleState.EndDirect)
            return;

        List<BattleDamageObject> lsDamagedObject = new List<BattleDamageObject>();
        BattleDamageObject battleDamagedObject = null;

        var iter = GameMgr.PcOther.DicStructure.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.IsDestroy() == true)
                continue;
            if (iter.Current.Value.IsDelete() == true)
                continue;
            if (iter.Current.Value.m_bLoad == false)
                continue;
            if (iter.Current.Value.m_ObjectBase.IsMaxHP() == true)
                continue;
            if (iter.Current.Value.m_ObjectBase.IsDie() == true)
                continue;

            switch ((StructureKind)iter.Current.Value.m_ObjectBase.m_Table.Kind)
            {
                case StructureKind.Mine:
                case StructureKind.Gas:
                case StructureKind.Gold:
                case StructureKind.Magic:
                case StructureKind.Lair:
                case StructureKind.Hatch:
                case StructureKind.Keep:
                case StructureKind.Turret:
                case StructureKind.Wall:
                case StructureKind.Castle:
                case StructureKind.HeroDefence:
                    battleDamagedObject = new BattleDamageObject();
                    battleDamagedObject._ID = iter.Current.Value.m_StructureInfo._ID;
                    battleDamagedObject._Type = iter.Current.Value.m_ObjectBase.m_Table.Type;
                    battleDamagedObject._Kind = iter.Current.Value.m_ObjectBase.m_Table.Kind;
                    battleDamagedObject._HP = iter.Current.Value.m_ObjectBase.m_nHP;
                    lsDamagedObject.Add(battleDamagedObject);
                    break;

            }
                
        }

        if (lsDamagedObject.Count > 0)
        {
            GameMgr.Network.SendBattleDamageObjectSave(2, (byte)m_eBattleType, lsDamagedObject.ToArray());
        }
    }

    public void RefreshRealtimeDamage()
    {
        if (null == GameMgr.ProcGame.m_BattleUI || GameMgr.ProcGame.m_BattleUI.IsOpen() == false)
            return;

        GameMgr.ProcGame.m_BattleUI.RefreshRealtimeDamageUI();
    }

    /// <summary>
    /// The reward bar is updated only while the battle UI is open. A hall kill fills it completely.
    /// Otherwise the weight is added with a cap. Example: total 300, current 280, weight 50 gives
    /// 300.
    /// </summary>
    public void RefreshRealtimeReward(int nWeight = 0, bool hallKill = false)
    {
        if (null == GameMgr.ProcGame.m_BattleUI || GameMgr.ProcGame.m_BattleUI.IsOpen() == false)
            return;

        if (hallKill)
        {
            m_nDestroyedRateForReward = m_nTotalDestroyRateForReward;
        }
        else
        {
            m_nDestroyedRateForReward = Mathf.Min(m_nTotalDestroyRateForReward, m_nDestroyedRateForReward + nWeight);
        }
    }

    /// <summary>
    /// The time limit is checked first and ends the battle on its own. Otherwise the battle ends
    /// only when no drop is in progress, no usable hero is left undropped, every own non-NPC
    /// creature is dead, and no storage with units remains undeployed.
    /// </summary>
    public bool IsEndBattle()
    {
        if (m_fBattleTime >= GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.RunTimeLimitSec))
            return true;

        if (m_bUnitDropEnd == false)
            return false;

        // An attack hero whose _State is 0 and that has not been dropped still counts as a pending
        // drop.
        if (!m_bDropHero && GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._State == 0)
            return false;

        if (!IsAllDead())
            return false;

        for (int i = 0; i < GameMgr.PcOwn.m_StorageList.Count; ++i)
        {
            StorageInfo storeInfo = GameMgr.PcOwn.m_StorageList[i];
            // A storage with units whose m_BattleStart is false has not been used yet, so more
            // units can still enter.
            if (storeInfo != null &&
                storeInfo.m_Storage._Cnt > 0 &&
                storeInfo.m_BattleStart == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Records the hero drop with its camp's structure ID and the time of the tap. The hero is
    /// placed, its skills set up and registered, and it moves toward the tap only if the battle is
    /// still in Fight.
    /// </summary>
    private void GoIntoBattleHero(StructureHeroCamp heroCamp, HeroInfo heroInfo, Vector3 vPos, Vector3 dropPoint, uint uEventTime, BattleMgr.DropAreaType eDropType)
    {
        BattleObject kBattleObject = new BattleObject();
        kBattleObject._Tid = heroInfo._TID;
        kBattleObject._StructureID = heroCamp.m_StructureInfo._ID;
        kBattleObject._Lv = heroInfo._Lv;
        kBattleObject._Cnt = 1;

        // 이벤트 기록
        AddBattleEvent(kBattleObject, vPos, (BattleEventType)eDropType, uEventTime);

        if (m_eState != BattleState.Fight)
            return;

        BattleCreature battleCreature = new BattleCreature();
        battleCreature.m_DropIndex = 0;
        battleCreature.m_GroupIndex = 0;

        heroCamp.m_HeroCreature.InitBattleModeSettings(new Vector3(dropPoint.x, 0.0f, dropPoint.z), heroInfo._Lv);
        heroCamp.m_HeroCreature.InitSkill(true);

        AddBattleCreature(heroCamp.m_HeroCreature, battleCreature);

        StartMoveCreature(battleCreature, vPos);

        m_bDropHero = true;

        // 영웅 등장음
        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroStart, 0.1f);
    }

    /// <summary>
    /// Deploys every unit of one storage slot at its upgraded level. Each unit's ID comes from its
    /// camp and index. Units are spaced by Cost × 0.1 s, and deploying stops if the state leaves
    /// Fight.
    /// </summary>
    private IEnumerator GoIntoBattleUnits(StructureCamp camp, StorageInfo storageInfo, Vector3 vPos, Vector3 dropPoint, uint uEventTime, BattleMgr.DropAreaType eDropType)
    {
        byte bCurLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.pt_Unit, storageInfo.m_Storage._Tid);

        BattleObject kBattleObject = new BattleObject();
        kBattleObject._Tid = storageInfo.m_Storage._Tid;
        kBattleObject._StructureID = storageInfo.m_StructureID;
        kBattleObject._Lv = bCurLv;
        kBattleObject._Cnt = (ushort)storageInfo.m_Storage._Cnt;

        // 이벤트 기록
        AddBattleEvent(kBattleObject, vPos, (BattleEventType)eDropType, uEventTime, storageInfo.m_GroupIndex);

        float fSpawnTime = storageInfo.m_CreatureCost * 0.1f;

        for (uint i = 0; i < storageInfo.m_Storage._Cnt; ++i)
        {
            if (m_eState != BattleState.Fight) yield break;

            BattleCreature kBattleCreature = new BattleCreature();
            kBattleCreature.m_DropIndex = (byte)i;
            kBattleCreature.m_GroupIndex = storageInfo.m_GroupIndex;

            ushort id = camp.GetCreatureID(i);

            CreatureBase creature;

            if (GameMgr.PcOwn.GetCreature(id, out creature))
            {
                creature.InitBattleModeSettings(new Vector3(dropPoint.x + i % 2, 0.0f, dropPoint.z), bCurLv);

                AddBattleCreature(creature, kBattleCreature);

                StartMoveCreature(kBattleCreature, vPos);
            }

            yield return new WaitForSeconds(fSpawnTime);

            // The total cost grows only after the wait, so each unit's scatter in
            // StartMoveCreature uses the cost of the units deployed before it.
            m_nTotalUnitCost += storageInfo.m_CreatureCost;
        }

        yield return null;
    }

    /// <summary>
    /// Handles a player tap. It picks the hero or the selected storage from the battle UI; a null
    /// storage ends it before anything changes. The drop plays with a dropship or, for insects, a
    /// portal. The hero or units are then deployed, with m_bUnitDropEnd false for the whole time.
    /// </summary>
    public IEnumerator DropBattleCreature(Vector3 vPos, DropAreaType dropAreaType)
    {
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Touch_Target_01", vPos, 1.0f, 0.5f);

        byte bGroupIndex = 0;
        StorageInfo kStorageInfo = null;
        StructureHeroCamp heroCamp = null;
        StructureCamp camp = null;
        ushort dropShipID = 0;
        bool bDropHero = false;

        if (GameMgr.ProcGame.m_BattleUI.DropHero() == true)
        {
            bDropHero = true;
            heroCamp = GameMgr.PcOwn.GetHeroCampStructure();

            dropShipID = heroCamp.m_DropShipID;
        }
        else
        {
            kStorageInfo = GameMgr.ProcGame.m_BattleUI.DropBattleUnit();
            if (kStorageInfo == null) yield break;

            camp = GameMgr.PcOwn.GetStructure<StructureCamp>(kStorageInfo.m_StructureID);
            dropShipID = camp.m_DropShipID;

            bGroupIndex = kStorageInfo.m_GroupIndex;
        }

        // Cleared before the first yield, so IsEndBattle cannot end the battle while this drop is
        // still playing.
        m_bUnitDropEnd = false;

        // The event time is taken at the tap, not after the 1.5 s drop animation. A first drop
        // during Ready starts the fight and passes 1 ms, because a 0 would make AddBattleEvent
        // read the clock later instead.
        uint uEventTime = 0;
        if (m_eState == BattleState.Ready)
        {
            BattleFight();
            uEventTime = 1;
        }
        else
        {
            uEventTime = (uint)(m_fBattleTime * 1000);
        }

        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Unit_StartMove", vPos, 1.0f, 15.0f);

        Vector3 kDropPoint = Vector3.zero;
        GetDropPoint(vPos, dropAreaType, ref kDropPoint);

        // Remembers the last drop point of each group, with the hero using group 0. BattleBack
        // sends surviving units of that group back to this point.
        if (m_UnitDropPoinMap.ContainsKey(bGroupIndex))
        {
            m_UnitDropPoinMap[bGroupIndex] = kDropPoint;
        }
        else
        {
            m_UnitDropPoinMap.Add(bGroupIndex, kDropPoint);
        }

        // Each drop during the Occupation tutorial moves it one step: DropHero to DropUnit1, to
        // DropUnit2, to WaitEvent.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation))
        {
            // 튜토리얼 중일 때 영웅 배치
            if(GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.DropHero)
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.DropUnit1);
            else if (GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.DropUnit1)
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.DropUnit2);
            else if (GameMgr.Tutorial.m_eBattleOccupationStep == TutorialMgr.BattleOccupationStep.DropUnit2)
                GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.WaitEvent);
        }

        // The insect race uses a portal effect with a 9999 s lifetime, plus a fixed creature
        // sound, instead of a dropship.
        if (GameMgr.PcOwn.Race == RaceType.pt_insect)
        {
            GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_U_Potal", kDropPoint, 1.0f, 9999.0f);

            TableSoundCreatureData tableSoundData = GameMgr.TableSoundCreature.Get(210300);
            if (tableSoundData != null && tableSoundData.Fire.Count > 0)
            {
                GameMgr.Sound.PlaySound2D(SoundMgr.Type.Creature, tableSoundData.Fire[0]);
            }

            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            CreatureBase dropShip;
            if (!GameMgr.PcOwn.GetCreature(dropShipID, out dropShip))
            {
                // 드랍쉽 없을 경우 처리 안함.
                yield break;
            }

            // Left keeps the dropship's current rotation. Right turns it -90° and Front -45° about
            // the up axis.
            dropShip.InitBattleModeSettings(kDropPoint, 255, false);

            switch (dropAreaType)
            {
                case BattleMgr.DropAreaType.Right:
                    dropShip.m_Transform.localRotation = Quaternion.AngleAxis(-90.0f, Vector3.up);
                    break;
                case BattleMgr.DropAreaType.Front:
                    dropShip.m_Transform.localRotation = Quaternion.AngleAxis(-45.0f, Vector3.up);
                    break;
            }

            dropShip.PlayObjectSound("Fire");
            dropShip.SetShadowAlphaEaseIn(1.5f);
            dropShip.m_Animator.Play("DROP");
            yield return new WaitForSeconds(1.5f);
        }

        // During the Occupation tutorial, units are held after the drop animation until the
        // tutorial reaches WaitEvent.
        if(GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation))
        {
            while (GameMgr.Tutorial.m_eBattleOccupationStep != TutorialMgr.BattleOccupationStep.WaitEvent)
            {
                yield return null;
            }
        }

        if (bDropHero)
        {
            GoIntoBattleHero(heroCamp, GameMgr.PcOwn.m_AtkHeroInfo, vPos, kDropPoint, uEventTime, dropAreaType);
        }
        else
        {
            yield return StartCoroutine(GoIntoBattleUnits(camp, kStorageInfo, vPos, kDropPoint, uEventTime, dropAreaType));
        }

        // Set only on the paths that reach this point. The early yield breaks above leave it as it
        // was.
        m_bUnitDropEnd = true;
    }

    /// <summary>
    /// Set by StopBattle. UpdateNormal does not advance the attack clock while it is true.
    /// </summary>
    public bool m_bStopBattle = false;
    /// <summary>
    /// Replays recorded events by time. Ready starts the fight once the camera directing is done.
    /// Fight, Back and EndDirect advance the clock and stop the replay when its length runs out.
    /// The first event whose time has passed is run and removed, and the scan then stops, so at
    /// most one event runs per frame. Example: three events due together play on three frames in a
    /// row.
    /// </summary>
    private void UpdateReplay()
    {
        switch (m_eState)
        {
            case BattleState.Ready:
                {
                    if (GameMgr.ProcGame.m_bCameraDirect == false)
                    {
                        // 전투 시작 딜레이가 되면 전투 시작
                        BattleFight();
                    }
                }
                break;

            case BattleState.Fight:
            case BattleState.Back:
            case BattleState.EndDirect:
                {
                    m_fBattleTime += Time.smoothDeltaTime;

                    float fRemainTime = m_fBattleReplayTime - m_fBattleTime;                    

                    if (fRemainTime <= 0.0f)
                    {
                        // Init falls outside every case of this switch, so the replay stops on the
                        // next frame.
                        m_eState = BattleState.Init;

                        BattleReplayUI replayUI = (BattleReplayUI)GameMgr.UI.Get("UIBattleReplay");
                        if (replayUI != null)
                        {
                            replayUI.ShowEndReplayUI();
                        }
                    }

                    for (int i = 0; i < GameMgr.PcOther.m_BattleEventList.Count; ++i)
                    {
                        BattleEvent battleEvent = GameMgr.PcOther.m_BattleEventList[i];
                        Vector3 vPos = new Vector3(battleEvent._PosX, 0, battleEvent._PosZ);

                        // _TimeGoes is in milliseconds. Example: 2500 fires once the clock reaches
                        // 2.5 s.
                        if (m_fBattleTime >= battleEvent._TimeGoes * 0.001f)
                        {
                            switch (battleEvent._Type)
                            {
                                case BattleEventType.DropType_Left:
                                case BattleEventType.DropType_Right:
                                case BattleEventType.DropType_Front:
                                    {
                                        TableObjectData tblObject = GameMgr.TableObject.Get(battleEvent._ResultObject._Tid);
                                        if (tblObject == null) break;

                                        StartCoroutine(DropReplayBattleCreature(vPos, battleEvent._ResultObject, battleEvent._GroupIndex, (DropAreaType)battleEvent._Type));
                                    }
                                    break;

                                case BattleEventType.DestroyStructure:
                                case BattleEventType.DestroyCreature:
                                    {
                                        TableObjectData tblObject = GameMgr.TableObject.Get(battleEvent._ResultObject._Tid);
                                        if (tblObject == null) break;

                                        // Rows with Type 0 are treated as creatures and found by
                                        // group and drop index. Any other type is treated as an
                                        // enemy structure and found by its structure ID. Either
                                        // one takes damage equal to its max HP and then dies.
                                        if (tblObject.Type == 0)
                                        {
                                            BattleCreature battleCreature = GameMgr.Battle.GetBattleCreatureByDropIndex(
                                                battleEvent._GroupIndex, battleEvent._Index);

                                            if (battleCreature != null && battleCreature.m_CreatureBase)
                                            {
                                                battleCreature.m_CreatureBase.SetDamage(
                                                    battleCreature.m_CreatureBase.m_StatPoint.GetMaxHP());
                                                battleCreature.m_CreatureBase.SetDead();
                                            }
                                        }
                                        else
                                        {
                                            StructureBase structureBase;
                                            if (GameMgr.PcOther.GetStructure(battleEvent._ResultObject._StructureID, out structureBase))
                                            {
                                                structureBase.SetDamage(structureBase.m_StatPoint.GetMaxHP());
                                                structureBase.SetDead();
                                            }
                                        }
                                    }
                                    break;

                                // Uses the hero's first skill. Its value row is the skill TID plus
                                // the recorded level. Example: TID 5000 at level 3 reads row 5003.
                                case BattleEventType.UseHeroActiveSkill:
                                    {
                                        CreatureHero battleHero = GameMgr.Battle.m_BattleHero;

                                        SkillParam kSkill = new SkillParam(SkillType.HeroActiveSkill);
                                        kSkill.m_SkillData = battleHero.m_HeroSkillData[0];
                                        kSkill.m_SkillValueData = GameMgr.TableSkillValue.Get(kSkill.m_SkillData.TID + battleEvent._ResultObject._Lv);
                                        kSkill.m_UsePos = vPos;

                                        ObjectBase targetBase = null;
                                        GameMgr.Skill.CheckSkillUseTarget(vPos, battleHero.m_HeroSkillData[0].UseType, out targetBase, null);

                                        kSkill.m_Target = targetBase;

                                        battleHero.UseSkill(kSkill);
                                    }
                                    break;

                                case BattleEventType.UseHeroRaceSkill:
                                    {
                                        GameMgr.Skill.UseRaceSkill(battleEvent._ResultObject._Tid, vPos, battleEvent._ResultObject._Lv);
                                    }
                                    break;
                                case BattleEventType.BattleBack:
                                    StartCoroutine(GameMgr.Battle.BattleBack());
                                    break;
                            }

                            // Removing from the list inside the loop works only because the break
                            // right after it stops the loop.
                            GameMgr.PcOther.m_BattleEventList.Remove(battleEvent);
                            break;
                        }
                    }
                }
                break;
        }
    }

    public List<ushort> m_ReplayCreatureIDList = new List<ushort>();

    /// <summary>
    /// Load callback for replay creatures. The object is hidden until dropped, and its ID is kept
    /// so RemoveAllReplayCreatures can delete it.
    /// </summary>
    public void OnCreateCreatureLoadComplete(GameObject gameObject)
    {
        CreatureBase creatureBase = gameObject.GetComponent<CreatureBase>();
        creatureBase.SetActive(false);
        m_ReplayCreatureIDList.Add(creatureBase.m_Info._ID);
    }

    /// <summary>
    /// Creates, ahead of time, the dropship and units for each recorded drop event. IDs come from
    /// GenerateDropShipID plus unit index + 1, and Boss kind units take the fixed ID 20100.
    /// DropReplayBattleCreature looks creatures up with the same formula, so the two must stay in
    /// step.
    /// </summary>
    public void LoadReplayCreatures(BattleBuff battleBuff)
    {
        m_CreaturePcBuff = battleBuff;

        for (int i = 0; i < GameMgr.PcOther.m_BattleEventList.Count; ++i)
        {
            BattleEvent battleEvent = GameMgr.PcOther.m_BattleEventList[i];

            if (battleEvent._Type == BattleEventType.DropType_Left ||
                battleEvent._Type == BattleEventType.DropType_Right ||
                battleEvent._Type == BattleEventType.DropType_Front)
            {
                TableObjectData tblObject = GameMgr.TableObject.Get(battleEvent._ResultObject._Tid);
                if (tblObject == null) continue;

                ushort dropShipID = GameMgr.PcOwn.GenerateDropShipID(battleEvent._GroupIndex, true);

                // Overwritten for every drop event, so the last event's race decides portal or
                // dropship for every replay drop.
                m_AttackerRace = tblObject.Race;

                if (m_AttackerRace != (byte)RaceType.pt_insect)
                {
                    CreatureInfo dropInfo = new CreatureInfo();
                    dropInfo._ID = dropShipID;
                    dropInfo._TID = GlobalValue.s_DropshipTID[ m_AttackerRace ];
                    dropInfo._MasterID = GameMgr.PcOwn.PcNo;

                    GameMgr.PcOwn.CreateCreature(dropInfo, OnCreateCreatureLoadComplete);
                }

                for (uint unitCnt = 0; unitCnt < battleEvent._ResultObject._Cnt; ++unitCnt)
                {
                    CreatureInfo creatureInfo = new CreatureInfo();
                    creatureInfo._ID = tblObject.Kind == (byte)CreatureKind.Boss ? (ushort)20100 : (ushort)(dropShipID + unitCnt + 1);
                    creatureInfo._TID = tblObject.TID;
                    creatureInfo._ParentID = dropShipID;
                    creatureInfo._Lv = battleEvent._ResultObject._Lv;
                    creatureInfo._MasterID = GameMgr.PcOwn.PcNo;

                    GameMgr.PcOwn.CreateCreature(creatureInfo, OnCreateCreatureLoadComplete);
                }
            }
        }
    }

    public void RemoveAllReplayCreatures()
    {
        for (int i = 0; i < m_ReplayCreatureIDList.Count; ++i)
        {
            GameMgr.PcOwn.DeleteCreature(m_ReplayCreatureIDList[i]);
        }
        m_ReplayCreatureIDList.Clear();
    }

    /// <summary>
    /// Replays one recorded drop. It reserves the drop cell and group point, plays a portal or the
    /// preloaded dropship, then places units Cost × 0.1 s apart. The same ID formula as
    /// LoadReplayCreatures is used, and the stored buff is applied to each unit.
    /// </summary>
    public IEnumerator DropReplayBattleCreature(Vector3 vPos, BattleObject kObject, byte GroupIndex, BattleMgr.DropAreaType eDropType)
    {
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Touch_Target_01", vPos, 1.0f, 0.5f);
        GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Unit_StartMove", vPos, 1.0f, 15.0f);

        Vector3 kDropPoint = Vector3.zero;
        GetDropPoint(vPos, eDropType, ref kDropPoint);

        if (m_UnitDropPoinMap.ContainsKey(GroupIndex))
        {
            m_UnitDropPoinMap[GroupIndex] = kDropPoint;
        }
        else
        {
            m_UnitDropPoinMap.Add(GroupIndex, kDropPoint);
        }

        // 레이스별 차별화 하기.
        ushort dropShipID = GameMgr.PcOwn.GenerateDropShipID(GroupIndex, true);

        if (m_AttackerRace == (byte)RaceType.pt_insect)
        {
            GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_U_Potal", kDropPoint, 1.0f, 9999.0f);

            TableSoundCreatureData tableSoundData = GameMgr.TableSoundCreature.Get(210300);
            if (tableSoundData != null && tableSoundData.Fire.Count > 0)
            {
                GameMgr.Sound.PlaySound2D(SoundMgr.Type.Creature, tableSoundData.Fire[0]);
            }

            yield return new WaitForSeconds(1.5f);
        }
        else
        {
            // 드랍쉽 생성
            ResourceMgr.LoadedObjectCreature load = null;

            if (!GameMgr.PcOwn.GetCreature(dropShipID, out load))
                yield break;

            // Waits for the dropship to finish loading. The drop is then abandoned if the load
            // reports failure.
            while (load.m_bLoad == false)
                yield return null;

            if (load.m_bOK == false)
            {
                LogMgr.Message("BattleMgr::DropReplayBattleCreature()", "Fail");
                yield break;
            }

            CreatureBase dropShip = load.m_ObjectBase;

            dropShip.InitBattleModeSettings(kDropPoint, 255, false);

            switch (eDropType)
            {
                case BattleMgr.DropAreaType.Right:
                    dropShip.m_Transform.localRotation = Quaternion.AngleAxis(-90.0f, Vector3.up);
                    break;
                case BattleMgr.DropAreaType.Front:
                    dropShip.m_Transform.localRotation = Quaternion.AngleAxis(-45.0f, Vector3.up);
                    break;
            }

            dropShip.PlayObjectSound("Fire");
            dropShip.SetShadowAlphaEaseIn(1.5f);
            dropShip.m_Animator.Play("DROP");
            yield return new WaitForSeconds(1.5f);
        }

        TableObjectData tblObject = GameMgr.TableObject.Get(kObject._Tid);
        if (tblObject == null) yield break;

        float fSpawnTime = tblObject.Cost * 0.1f;

        for (uint i = 0; i < kObject._Cnt; ++i)
        {
            if (m_eState != BattleState.Fight) yield break;

            BattleCreature kBattleCreature = new BattleCreature();
            kBattleCreature.m_DropIndex = (byte)i;
            kBattleCreature.m_GroupIndex = GroupIndex;

            ushort creatureID = tblObject.Kind == (byte)CreatureKind.Boss ? (ushort)20100 : (ushort)(dropShipID + i + 1);

            CreatureBase creature;

            if (GameMgr.PcOwn.GetCreature(creatureID, out creature))
            {
                Vector3 vPos2 = new Vector3(kDropPoint.x + i % 2, 0.0f, kDropPoint.z);
                creature.InitBattleModeSettings(vPos2, kObject._Lv);

                AddBattleCreature(creature, kBattleCreature);

                StartMoveCreature(kBattleCreature, vPos);

                if (m_CreaturePcBuff != null)
                {
                    creature.m_StatPoint.SetReplayCreatureBuff(m_CreaturePcBuff);
                }
            }

            yield return new WaitForSeconds(fSpawnTime);
        }
    }

    private BattleType m_eBattleType { get { return GameMgr.ProcGame.m_eBattleType; } }

    /// <summary>
    /// Sent with the start and end packets. SendBattleEnd skips the end packet while this is null.
    /// </summary>
    public string BattleHashCode { get; set; }
    public BattleResultType LastBattleResult { get; set; }

    /// <summary>
    /// Back is left out here but included in the defence version. AddMana and CheckAncientUI
    /// therefore stop working once units are retreating.
    /// </summary>
    public bool IsPlayBattleState()
    {
        return m_eState == BattleState.Ready ||
            m_eState == BattleState.Wait ||
               m_eState == BattleState.Fight;
    }

    public bool IsDefencePlayBattleState()
    {
        return m_eState == BattleState.Ready ||
            m_eState == BattleState.Wait ||
               m_eState == BattleState.Fight ||
               m_eState == BattleState.Back;
    }

    public bool IsEndBattleState()
    {
        return m_eState == BattleState.End ||
               m_eState == BattleState.EndDirect;
    }
    /// <summary>
    /// 전투 중 파괴율이 리셋되지 않는 종류?
    /// </summary>
    public bool IsNonResetDestroyRate()
    {
        // Decides whether BattleFight starts the repeating damage sync and whether
        // Invoke_SyncDamagedTargetObject sends anything.
        if ((m_eKind != BattleKind.Relay && GameMgr.ProcGame.m_eBattleType == BattleType.DefenceRival) ||
            GameMgr.ProcGame.m_eBattleType == BattleType.DefenceBot ||
            GameMgr.ProcGame.m_eBattleType == BattleType.ExterminationRival)
            return true;

        return false;
    }

    public bool IsStarContent()
    {
        if (GameMgr.ProcGame.m_eBattleType == BattleType.Siege)
            return true;
        return false;
    }

    public bool IsNeedStructureInfo()
    {
        if (GameMgr.ProcGame.m_eBattleType == BattleType.Siege ||
            GameMgr.ProcGame.m_eBattleType == BattleType.ExterminationRival ||
            GameMgr.ProcGame.m_eBattleType == BattleType.ExterminationBot ||
            GameMgr.ProcGame.m_eBattleType == BattleType.DefenceRival ||
            GameMgr.ProcGame.m_eBattleType == BattleType.ResourceRival ||
            GameMgr.ProcGame.m_eBattleType == BattleType.DefenceBot)
        {
            return true;
        }

        return false;
    }

    public BattleCreature GetBattleCreature(ushort uID)
    {
        return m_BattleCreatureMap.ContainsKey(uID) ? m_BattleCreatureMap[uID] : null;
    }

    /// <summary>
    /// Rounds down. Example: 7 of 20 destroyed gives 35. m_nTotalStructureCount must be nonzero for
    /// the result to mean anything.
    /// </summary>
    public int GetDestroyStructurePercent()
    {
        return Mathf.FloorToInt(((float)m_nDestroyedStructureCount / (float)m_nTotalStructureCount) * 100f);
    }

    /// <summary>
    /// Clamps to 0..1 and truncates to a whole percent. Exactly 100 gives 3 stars, StarFactor_High
    /// up to 99 gives 2, StarFactor_Low up to below High gives 1, and anything lower gives 0.
    /// Example: 0.9999 becomes 99, so it cannot reach 3 stars.
    /// </summary>
    public static int GetStarCnt(float destroyNormalize)
    {
        destroyNormalize = Mathf.Clamp(destroyNormalize, 0.0f, 1.0f);
        byte destroyPercent = (byte)(destroyNormalize * 100);

        if (destroyPercent == 100)
        {
            return 3;
        }
        else if (StarFactor_High <= destroyPercent && destroyPercent < 100)
        {
            return 2;
        }
        else if (StarFactor_Low <= destroyPercent && destroyPercent < StarFactor_High)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Adds the battle camera and caches the ready time, reward rates and star thresholds from the
    /// content options once for this component.
    /// </summary>
    void Start()
    {
        m_BattleCamera = gameObject.AddComponent<BattleCamera>();
        m_fAtkReadyTime = GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.AtkReadyTimeLimitSec);

        Except_Hall_Rate = GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.WeightExeptHall);

        Lose_Reward_Rate = GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.DefeatLootRateFactor);

        StarFactor_High = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.StarFactorHigh);

        StarFactor_Low = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionBattleKind.StarFactorLow);

        LastBattleResult = BattleResultType.None;
    }

    void OnDestroy()
    {
        if (m_BattleCamera)
        {
            Destroy(m_BattleCamera);
        }
    }

    /// <summary>
    /// Does nothing outside the Game procedure. Scout, Visit, Direct and None get no per-frame
    /// update.
    /// </summary>
    void Update()
    {
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            return;

        switch (m_eKind)
        {
            case BattleKind.Normal:
            case BattleKind.Practice:
                if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                {
                    UpdateDefence();
                }
                else
                {
                    UpdateNormal();
                }
                break;
            case BattleKind.Replay:
                UpdateReplay();
                break;
        }
    }

    /// <summary>
    /// A one-shot handler. It starts the camera move directing and then removes itself from the
    /// finish event.
    /// </summary>
    public void OnCameraDirectFinished()
    {
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            return;

        GameMgr.ProcGame.StartCameraMoveDirecting();
        GameMgr.ProcGame.m_OnCameraDirectFinished -= OnCameraDirectFinished;
    }

    float StartCameraDirectingDelay = 0.1f;

    /// <summary>
    /// Waits briefly, then starts the field-of-view directing. Scout and Visit use the non-battle
    /// view. Tutorials run the hall directing without the follow-up move, and ordinary
    /// battle-camera battles subscribe OnCameraDirectFinished for it.
    /// </summary>
    IEnumerator StartCameraDirecting()
    {
        yield return new WaitForSeconds(StartCameraDirectingDelay);

        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            yield break;

        bool bBattleCamMode = true;

        switch (m_eKind)
        {
            case BattleKind.Scout:
            case BattleKind.Visit:
                bBattleCamMode = false;
                break;
        }

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation)
            || GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleRegen))
        {
            GameMgr.ProcGame.StartCameraFOVDirectingByHall(bBattleCamMode, true);
        }
        else
        {
            if (bBattleCamMode)
            {
                GameMgr.ProcGame.StartCameraFOVDirectingByHall(bBattleCamMode, true);
                GameMgr.ProcGame.m_OnCameraDirectFinished += OnCameraDirectFinished;
            }
            else
            {
                GameMgr.ProcGame.StartCameraFOVDirecting(bBattleCamMode, true);
            }
        }
    }

    /// <summary>
    /// Loads defence data only for a Normal battle of type Defence, so InitDefenceList has a table
    /// to match. It resets the state, the drop flags, the wave counter, the deployed cost and the
    /// drop cells before BattleReady is called.
    /// </summary>
    public void StartBattle(BattleKind eKind)
    {
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            return;

        m_eKind = eKind;

        switch (eKind)
        {
            case BattleKind.Scout:
            case BattleKind.Visit:
                break;
            case BattleKind.Normal:
                {
                    if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    {
                        m_DefenceTable = GameMgr.TableBattleDefence.Get((uint)GameMgr.ProcGame.m_uBattleTargetID);
                        InitDefenceList();
                    }
                }
                break;
        }

        StartCoroutine(StartCameraDirecting());

        m_eState = BattleState.Init;

        m_bDropHero = false;
        // True means no drop is in progress, so IsEndBattle is not blocked before the first drop.
        m_bUnitDropEnd = true;

        m_CurrentWaveCount = 0;
        m_nTotalUnitCost = 0;
        ResetDropPoint();

        GameMgr.Skill.SetRaceSkillPassive();
    }

    /// <summary>
    /// Ends the battle scene. The camera returns to the normal view, animated except for replays.
    /// Storages are marked unused, creatures are hidden (at once for relay battles) and reset,
    /// dropships are hidden, own summons are deleted, and the per-battle collections are cleared.
    /// Coroutines on this component are then stopped.
    /// </summary>
    public void CloseBattle(bool bRelayBattle = false)
    {
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            return;

        // 전투 끝날땐 항상 카메라 뷰 변경
        GameMgr.ProcGame.StartCameraFOVDirecting(false, (GameMgr.Battle.m_eKind == BattleKind.Replay ? false : true));

        m_eKind = BattleKind.None;
        GameMgr.Terrain.SetBattleArea(false, false);
        GameMgr.Skill.ClearSkill();

        for (int i = 0; i < GameMgr.PcOwn.m_StorageList.Count; ++i)
        {
            StorageInfo storeInfo = GameMgr.PcOwn.m_StorageList[i];
            storeInfo.m_BattleStart = false;
        }

        var iter = m_BattleCreatureMap.GetEnumerator();
        while (iter.MoveNext())
        {
            CreatureBase creature = iter.Current.Value.m_CreatureBase;

            if (bRelayBattle)
            {
                if (creature)
                {
                    creature.SetActive(false);
                }
            }
        }

        // 드랍쉽 제거.
        List<StructureBase> lsCamp = GameMgr.PcOwn.GetStructuresByKind((byte)StructureKind.Camp);

        StructureHeroCamp heroCamp = GameMgr.PcOwn.GetHeroCampStructure();
        CreatureBase dropShip;
        if (GameMgr.PcOwn.GetCreature(heroCamp.m_DropShipID, out dropShip))
        {
            dropShip.SetActive(false);
        }

        for (int i = 0; i < lsCamp.Count; ++i)
        {
            var camp = lsCamp[i] as StructureCamp;
            if (GameMgr.PcOwn.GetCreature(camp.m_DropShipID, out dropShip))
            {
                dropShip.SetActive(false);
            }
        }

        iter = m_BattleCreatureMap.GetEnumerator();
        while (iter.MoveNext())
        {
            iter.Current.Value.m_CreatureBase.Reset(ObjectBase.ResetKind.BattleEnd);
            iter.Current.Value.m_CreatureBase.SetActive(false);     // the battle's units leave the field; the camps show what they still hold
        }

        m_BattleCreatureMap.Clear();

        for (int i = 0; i < m_OwnSummonCreatureList.Count; ++i)
        {
            GameMgr.PcOwn.DeleteCreature(m_OwnSummonCreatureList[i]);
        }
        m_OwnSummonCreatureList.Clear();

        m_DieBattleCreatureList.Clear();
        m_UnitDropPoinMap.Clear();
        m_BattleDamagedInfo.Clear();

        m_BattleHero = null;

        // Stops the drop, kill, back and end-direct coroutines started on this component.
        // Coroutines started on the battle UI are not stopped.
        StopAllCoroutines();
    }

    /// <summary>
    /// Sum of the Cost of deployed units. StartMoveCreature widens each unit's scatter with it, up
    /// to +3 once it reaches 180.
    /// </summary>
    public int m_nTotalUnitCost = 0;
    public BattleRandom m_BattleRandom = new BattleRandom();
    public bool m_bUnitDropEnd = true;
    private float m_fAtkReadyTime = 0.0f;

    /// <summary>
    /// Occupied flags for 4-unit cells along the left area (x), the right area (z) and the front
    /// area (rotated x).
    /// </summary>
    List<bool> m_UnitDropXList = new List<bool>();
    List<bool> m_UnitDropZList = new List<bool>();
    List<bool> m_UnitDropFrontList = new List<bool>();
    Dictionary<byte, Vector3> m_UnitDropPoinMap = new Dictionary<byte, Vector3>();

    /// <summary>
    /// ResetDropPoint overwrites this for each drop area that exists, so it ends up holding the
    /// last one measured. GetDropPoint uses it as the half-width for every area.
    /// </summary>
    float m_fDropAreaSize = 0.0f;

    /// <summary>
    /// Makes ceil(size / 4) free cells for each drop area that exists. Example: a 30-unit-wide left
    /// area gives 8 cells.
    /// </summary>
    private void ResetDropPoint()
    {
        m_UnitDropXList.Clear();
        if (GameMgr.Terrain.m_DropAreaLeft)
        {
            m_fDropAreaSize = GameMgr.Terrain.m_DropAreaLeftCollider.size.x;
            int nCnt = Mathf.CeilToInt(m_fDropAreaSize / 4.0f);
            for (int i = 0; i < nCnt; ++i)
            {
                m_UnitDropXList.Add(false);
            }
        }

        m_UnitDropZList.Clear();
        if (GameMgr.Terrain.m_DropAreaRight)
        {
            m_fDropAreaSize = GameMgr.Terrain.m_DropAreaRightCollider.size.y;
            int nCnt = Mathf.CeilToInt(m_fDropAreaSize / 4.0f);
            for (int i = 0; i < nCnt; ++i)
            {
                m_UnitDropZList.Add(false);
            }
        }

        m_UnitDropFrontList.Clear();
        if (GameMgr.Terrain.m_DropAreaFront)
        {
            m_fDropAreaSize = GameMgr.Terrain.m_DropAreaFrontCollider.size.y;
            int nCnt = Mathf.CeilToInt(m_fDropAreaSize / 4.0f);
            for (int i = 0; i < nCnt; ++i)
            {
                m_UnitDropFrontList.Add(false);
            }
        }
    }

    /// <summary>
    /// Clears the destroy counters before BattleFight recounts them from the enemy structures.
    /// </summary>
    private void InitBattleValue()
    {
        m_nTotalDestroyRate = 0;
        m_nDestroyedStructureCount = 0;
        m_nTotalStructureCount = 0;
        m_nDestroyedRateForReward = 0;
        m_nTotalDestroyRateForReward = 0;
    }

    // 공격 배치, 공성 연습 전투 시작
    public void BattleReady()
    {
        // Timer 초기화
        m_fBattleTime = 0.0f;

        // The clock is reset before this guard and again after it, so it is zero even when the
        // procedure check returns early.
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            return;

        m_fBattleTime = 0.0f;
        m_eState = BattleState.Ready;

        // NavMesh 생성 시작.
        switch (m_eKind)
        {
            case BattleKind.Normal:
            case BattleKind.Practice:
                {
                    // Defence battles and attack battles enable opposite battle areas. Direct
                    // enables neither.
                    if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    {
                        GameMgr.Terrain.SetBattleArea(false, true);
                    }
                    else
                    {
                        GameMgr.Terrain.SetBattleArea(true, false);
                    }
                }
                break;
            case BattleKind.Direct:
                GameMgr.Terrain.SetBattleArea(false, false);
                break;
        }

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation))
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.BattleBriefing);
    }

    // 공격 시작
    public void BattleFight()
    {
        // Starts the fight. Normal battles send the start packet. Defence moves to Wait so the
        // waves can run. Attack and replay battles count the enemy structures and their weights,
        // reset the clock and enter Fight. Modes with persistent destroy rate also start the
        // repeating damage sync.
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            return;

        if (m_eKind == BattleKind.Normal)
        {
            GameMgr.Network.SendBattleStart(2, BattleHashCode);
        }

        InitBattleValue();

        switch (m_eKind)
        {
            case BattleKind.Normal:
            case BattleKind.Practice:
            case BattleKind.Replay:
                {
                    if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence)
                    {
                        m_eState = BattleState.Wait;
                    }
                    else
                    {
                        var iter = GameMgr.Pc._PcOtherMgr.DicStructure;
                        var enumerator = iter.GetEnumerator();

                        for (int i = 0; i < iter.Count; i++)
                        {
                            enumerator.MoveNext();

                            // Gather and mine structures are not counted, mines switch to their
                            // battle collider, and every structure except the hall adds its Weight
                            // to both totals.
                            if (enumerator.Current.Value.m_bLoad == false)
                                continue;

                            if (!enumerator.Current.Value.m_ObjectBase.IsGatherStructure())
                            {
                                if (!enumerator.Current.Value.m_ObjectBase.IsMineStructure())
                                {
                                    ++m_nTotalStructureCount;
                                }
                            }

                            if (enumerator.Current.Value.m_ObjectBase.IsMineStructure())
                            {
                                StructureMine mine = enumerator.Current.Value.m_ObjectBase as StructureMine;
                                mine.ChangeBattleCollider(true);
                            }

                            if (!enumerator.Current.Value.m_ObjectBase.IsHallStructure())
                            {
                                m_nTotalDestroyRateForReward += enumerator.Current.Value.m_ObjectBase.m_TableLvStat.Weight;
                                m_nTotalDestroyRate += enumerator.Current.Value.m_ObjectBase.m_TableLvStat.Weight;
                            }
                        }

                        // Rescales the weight total by 100/49 and rounds. Example: 49 becomes 100,
                        // and 98 becomes 200.
                        m_nTotalDestroyRate = Mathf.RoundToInt((float)m_nTotalDestroyRate * (100.0f / 49.0f));

                        m_fBattleTime = 0;
                        m_eState = BattleState.Fight;

                        if (m_eKind != BattleKind.Replay)
                            GameMgr.ProcGame.m_BattleUI.BattleFight();
                    }
                }
                break;
        }

        if (m_eKind == BattleKind.Normal && m_eBattleType == BattleType.ResourceRival)
        {
            RefreshRealtimeDamage();
        }

        if (IsNonResetDestroyRate() == true)
        {
            // The IsInvoking guard keeps a second BattleFight from starting a second schedule. The
            // first sync runs at once, because the delay is 0.
            if (!IsInvoking("Invoke_SyncDamagedTargetObject"))
            {
                InvokeRepeating("Invoke_SyncDamagedTargetObject", 0.0f, RaidSaveTime);
            }
        }
    }

    /// <summary>
    /// Plays the end of the battle. Living non-NPC creatures are switched to Wait, and every
    /// standing enemy structure other than gather and mine structures dies, 0.2 s apart.
    /// HeroDefence structures also kill their hero. Non-replay battles then send the end packet.
    /// </summary>
    public IEnumerator CoBattleEndDirect()
    {
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            yield break;

        m_eState = BattleState.EndDirect;

        GameMgr.ProcGame.m_BattleUI.NormalUI.BackBtn.SetActive(false);

        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();
            CreatureBase creature = iter.Current.Value.m_CreatureBase;

            if (creature == null)
                continue;

            if (creature.IsDie())
                continue;

            if (creature.IsNpcCreature())
                continue;

            if (creature.m_FSMSystem.CurrentStateID != (int)CreatureState.Wait)
                creature.m_FSMSystem.PerformTransition((int)CreatureState.Wait);
        }

        float fDelay = 0.0f;
        System.Collections.Generic.Dictionary<ushort, ResourceMgr.LoadedObjectStructure> StructureMap = GameMgr.Pc._PcOtherMgr.DicStructure;
        System.Collections.Generic.Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator eStructure = StructureMap.GetEnumerator();
        for (int i = 0; i < StructureMap.Count; ++i)
        {
            eStructure.MoveNext();
            ResourceMgr.LoadedObjectStructure load = eStructure.Current.Value;

            if (load.m_bLoad == false)
                continue;

            if (load.m_ObjectBase.IsDie() == true)
                continue;

            if (load.m_ObjectBase.IsGatherStructure() == true)
                continue;

            if (load.m_ObjectBase.IsMineStructure() == true)
                continue;

            fDelay = 0.2f;
            yield return new WaitForSeconds(fDelay);
            load.m_ObjectBase.SetDead(false);

            if (load.m_ObjectBase.m_Table.Kind == (byte)StructureKind.HeroDefence)
            {
                StructureHeroDefence heroDefence = load.m_ObjectBase as StructureHeroDefence;
                heroDefence.SetDeadHero();
            }
        }

        if (m_eKind != BattleKind.Replay)
        {
            SendBattleEnd();
        }
    }

    /// <summary>
    /// Ends the battle once, with a second call logged and ignored. It fades the battle music and
    /// sets End. Normal battles send a final damage sync and the events not yet acknowledged, then
    /// clear the event records. Practice finishes locally with a null result. The repeating sync is
    /// cancelled.
    /// </summary>
    public void SendBattleEnd()
    {
        if (m_eState == BattleState.End)
        {
            LogMgr.Message("BattleMgr::SendBattleEnd", "Tried to send BattleEndPacket twice.");
            return;
        }
        TableMapData mapTable = GameMgr.PcOther.m_TableMapData;
        GameMgr.Sound.FadeOut(mapTable.BattleBGM.ToLower(), mapTable.BattleBGM_Volume);

        m_eState = BattleState.End;
        switch (m_eKind)
        {
            case BattleKind.Normal:
                {
                    GameMgr.UI.OpenWaitIndicator();

                    // Runs after End is set, which the sync's state check allows, and then clears
                    // the list of damaged target objects.
                    Invoke_SyncDamagedTargetObject();
                    GameMgr.PcOwn.m_DamagedTargetObjects.Clear();

                    if (BattleHashCode != null)
                    {
                        // Only events not confirmed through SuccessToSend are sent again here.
                        GameMgr.Network.SendBattleEnd(2, BattleHashCode, SavedBattleEvent());
                    }
                    m_ListBattleEvent.Clear();
                    m_CompleteEventIdx.Clear();
                }
                break;
            case BattleKind.Practice:
                {
                    StartCoroutine(RecvBattleEnd(null));
                }
                break;
        }

        if (IsInvoking("Invoke_SyncDamagedTargetObject"))
        {
            CancelInvoke("Invoke_SyncDamagedTargetObject");
        }

        if (m_eBattleType == BattleType.ExterminationRival && m_eKind == BattleKind.Normal)
        {
            GameMgr.PcOwn.UpdateAncientInfo();
        }
    }

    /// <summary>
    /// A null result, as sent by Practice, or a result of 0 goes straight to EndBattle. Any other
    /// result waits 2 s and opens the result UI, and a result of 2 first sets the saturation to 0.
    /// A result of 1 in Occupation also sets the main UI's OccupationDelay flag. The battle UI
    /// closes in every case that passes the procedure check.
    /// </summary>
    public IEnumerator RecvBattleEnd(BattleResultInfo stInfo)
    {
        if (null == GameMgr.Proc || GameMgr.Proc.CurrentProcType != ProcBase.Type.Game)
            yield break;

        if (GameMgr.ProcGame.m_eBattleType == BattleType.Occupation
            && stInfo != null
            && stInfo._Target._Result == 1)
        {
            MainUI mainUI = GameMgr.UI.Get("UIMain") as MainUI;
            if(mainUI != null)
                mainUI.OccupationDelay = true;
        }

        if (stInfo == null || stInfo._Target._Result == 0)
        {
            GameMgr.ProcGame.StartCoroutine(GameMgr.ProcGame.EndBattle());
        }
        else
        {
            if (stInfo._Target._Result == 2)
            {
                GameMgr.ProcGame.UpdateSaturation(0.0f);
            }

            yield return new WaitForSeconds(2.0f);
            GameMgr.UI.Open("UIBattleResult", stInfo);
        }

        GameMgr.UI.Get("UIBattle").Close();
    }

    #region private

    /// <summary>
    /// Counts only own, non-NPC creatures. An empty map gives true, which is why IsEndBattle also
    /// checks the drop and storage state.
    /// </summary>
    private bool IsAllDead()
    {
        var enumerator = m_BattleCreatureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CreatureBase creature = enumerator.Current.Value.m_CreatureBase;
            if (!creature.m_Own)
                continue;

            if (creature.IsNpcCreature())
                continue;

            if (false == creature.IsDie())
                return false;
        }

        return true;
    }

    /// <summary>
    /// True when exactly one creature is registered and it is an own creature. Whether it is alive
    /// is not checked.
    /// </summary>
    public bool IsAloneLive()
    {
        if (m_BattleCreatureMap.Count != 1)
            return false;

        var iter = m_BattleCreatureMap.GetEnumerator();
        iter.MoveNext();

        return iter.Current.Value.m_CreatureBase.m_Own;
    }

    /// <summary>
    /// Snaps a touch position to a 4-unit cell of the chosen area. If that cell is taken, it moves
    /// to the nearest free cell, preferring the higher side on a tie, or reuses the cell if the
    /// area is full. It marks the cell and returns a point 5 units beyond the area's outer edge.
    /// The position must fall inside the area so the index is valid.
    /// </summary>
    public void GetDropPoint(Vector3 vPos, DropAreaType eDropType, ref Vector3 vDropPos)
    {
        float fHalfSize = m_fDropAreaSize * 0.5f;
        int idx = 0;
        List<bool> checkList = null;

        switch (eDropType)
        {
            case DropAreaType.Left:
                // Example: with half-size 16, x = 3 gives (3 + 16) / 4 truncated to cell 4, which
                // maps back to x = 4 × 4 − 16 = 0.
                idx = (int)((vPos.x + fHalfSize) / 4.0f);
                checkList = m_UnitDropXList;
                break;
            case DropAreaType.Right:
                idx = (int)((vPos.z + fHalfSize) / 4.0f);
                checkList = m_UnitDropZList;
                break;
            case DropAreaType.Front:
                // The front area is rotated by 45°, so the touch is rotated into its frame here
                // and the result is rotated back by -45° below.
                vPos = Quaternion.Euler(0, 45, 0) * vPos;
                idx = (int)((vPos.x + fHalfSize) / 4.0f);
                checkList = m_UnitDropFrontList;
                break;
        }
        int checkMinus = idx - 1;
        int checkPlus = idx + 1;

        if (checkList[idx])
        {
            // checkMinus must be zero or above before it is read.
            if (checkMinus >= 0)
            {
                while (checkList[checkMinus])
                {
                    --checkMinus;
                    if (checkMinus < 0)
                    {
                        // int.MaxValue marks a side with no free cell. Its distance to idx is then
                        // huge, so the other side wins the comparison.
                        checkMinus = int.MaxValue;
                        break;
                    }
                }
            }
            else
            {
                checkMinus = int.MaxValue;
            }

            // checkPlus must be a valid index before the loop reads it.
            if (checkPlus < checkList.Count)
            {
                while (checkList[checkPlus])
                {
                    ++checkPlus;
                    if (checkPlus >= checkList.Count)
                    {
                        checkPlus = int.MaxValue;
                        break;
                    }
                }
            }
            else
            {
                checkPlus = int.MaxValue;
            }

            if (checkMinus == int.MaxValue && checkPlus == int.MaxValue)
            {
                // Every cell is taken, so the computed cell is used again.
            }
            else if (Mathf.Abs(idx - checkMinus) < Mathf.Abs(idx - checkPlus))
            {
                idx = checkMinus;
            }
            else
            {
                idx = checkPlus;
            }
        }

        checkList[idx] = true;

        switch (eDropType)
        {
            case DropAreaType.Left:
                vDropPos.x = idx * 4.0f - fHalfSize;
                vDropPos.z = -GameMgr.Terrain.m_DropAreaLeftCollider.center.y -
                             GameMgr.Terrain.m_DropAreaLeftCollider.size.y * 0.5f - 5.0f;
                break;
            case DropAreaType.Right:
                vDropPos.x = GameMgr.Terrain.m_DropAreaRightCollider.center.x +
                             GameMgr.Terrain.m_DropAreaRightCollider.size.x * 0.5f + 5.0f;
                vDropPos.z = idx * 4.0f - fHalfSize;
                break;
            case DropAreaType.Front:
                vDropPos.x = idx * 4.0f - fHalfSize;
                vDropPos.z = -GameMgr.Terrain.m_DropAreaFrontCollider.center.x -
                             GameMgr.Terrain.m_DropAreaFrontCollider.size.x * 0.5f - 5.0f;
                vDropPos = Quaternion.Euler(0, -45, 0) * vDropPos;
                break;

        }
    }

    /// <summary>
    /// Starts the nav mesh, then moves the creature. Heroes go straight to the touch point. Other
    /// units go to a random point up to 3 + min(cost / 60, 3) away on each axis. Example: a total
    /// cost of 90 gives ±4.5.
    /// </summary>
    public void StartMoveCreature(BattleCreature battleCreature, Vector3 kPos)
    {
        if (battleCreature == null)
            return;

        if (battleCreature.m_CreatureBase.m_CompNavMesh)
        {
            battleCreature.m_CreatureBase.m_CompNavMesh.NavMeshStart(true);
        }

        if (battleCreature.m_CreatureBase.IsHeroCreature())
        {
            battleCreature.m_CreatureBase.StartSkillMove(kPos);
        }
        else
        {
            float fRandomDamp = Mathf.Min(GameMgr.Battle.m_nTotalUnitCost / 60.0f, 3.0f);
            float fOffsetDist = 3.0f + fRandomDamp;

            float fOffsetX = Random.Range(-fOffsetDist, fOffsetDist);
            float fOffsetZ = Random.Range(-fOffsetDist, fOffsetDist);

            battleCreature.m_CreatureBase.StartSkillMove(kPos + new Vector3(fOffsetX, 0.0f, fOffsetZ));
        }
    }

    /// <summary>
    /// Retreats the army. The event is recorded and the state set to Back. Living own summons and
    /// revived creatures are killed, and the other units are slowed and sent to their group's last
    /// drop point. Units of a group with no recorded point are left where they are. When every
    /// retreating unit has arrived, a non-replay battle sends the end packet.
    /// </summary>
    public IEnumerator BattleBack()
    {
        // 이벤트 기록
        BattleObject kBattleObject = new BattleObject();
        AddBattleEvent(kBattleObject, Vector3.zero, BattleEventType.BattleBack);

        m_eState = BattleState.Back;

        List<CreatureBase> kSummonCreatureList = new List<CreatureBase>();

        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();
            BattleCreature kBattleCreature = iter.Current.Value;

            CreatureBase creature = kBattleCreature.m_CreatureBase;

            if (creature.IsDie())
                continue;

            if (!creature.m_Own)
                continue;

            if (creature.m_bSummon || creature.m_bRevivalObject)
            {
                kSummonCreatureList.Add(creature);
                continue;
            }

            Vector3 kDropPoint;
            if (!m_UnitDropPoinMap.TryGetValue(kBattleCreature.m_GroupIndex, out kDropPoint))
                continue;

            // 이속과 공속을 느리게 한다.
            creature.SetAdditionalSpeedPercent(0.3f);

            // 드랍 지점으로 이동.
            Vector3 vDropPoint = new Vector3(kDropPoint.x, 0.0f, kDropPoint.z);
            creature.StartBackMove(vDropPoint);
        }
    
        for (int i = 0; i < kSummonCreatureList.Count; ++i)
        {
            if (kSummonCreatureList[i].IsDie())
                continue;

            kSummonCreatureList[i].SetDamage(kSummonCreatureList[i].m_StatPoint.GetMaxHP());
            kSummonCreatureList[i].m_bRevival = false;
            kSummonCreatureList[i].m_bRevivalObject = false;
        }

        // Waits one frame so the move orders take effect before arrival is first checked.
        yield return null;

        while (!IsBattleBackEnd()) yield return null;

        if (m_eKind != BattleKind.Replay)
        {
            SendBattleEnd();
        }
    }

    /// <summary>
    /// Also does the arrival work. A retreating creature whose move target has been cleared is
    /// hidden and its back flag dropped. That same pass still returns false, so true comes only on
    /// a later frame when no creature is still retreating.
    /// </summary>
    private bool IsBattleBackEnd()
    {
        bool bBackEnd = true;

        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();

            CreatureBase creature = iter.Current.Value.m_CreatureBase;

            if (creature == null) continue;
            if (creature.IsDie()) continue;

            if (creature.m_bSummon == true)
                continue;

            if (!creature.m_bBackMove)
                continue;

            if (creature.m_vSkillMovePos == Vector3.zero)
            {
                creature.SetActive(false);
                creature.m_bBackMove = false;
            }

            bBackEnd = false;
        }
        return bBackEnd;
    }

    /// <summary>
    /// Registers a creature, clearing any speed change such as the one from BattleBack. An own,
    /// non-summoned hero becomes m_BattleHero. Heroes fire their battle-start passive, or show an
    /// aura cast effect. Other creatures fire their table passive. The living battle hero's
    /// battle-start passive is then given to this creature, so only creatures added after the hero
    /// receive it.
    /// </summary>
    public void AddBattleCreature(CreatureBase creature, BattleCreature kBattleCreature)
    {
        kBattleCreature.m_CreatureBase = creature;
        kBattleCreature.m_CreatureBase.SetAdditionalSpeedPercent(0.0f);

        if (m_BattleCreatureMap.ContainsKey(creature.m_CreatureInfo._ID))
        {
            m_BattleCreatureMap[creature.m_CreatureInfo._ID] = kBattleCreature;
        }
        else
        {
            m_BattleCreatureMap.Add(creature.m_CreatureInfo._ID, kBattleCreature);
        }

        #region START_PASSIVE_SKILL
        byte skillIndex = 0;
        if (kBattleCreature.m_CreatureBase.IsHeroCreature())
        {
            if (kBattleCreature.m_CreatureBase.m_bSummon == false)
            {
                if (kBattleCreature.m_CreatureBase.m_Own)
                {
                    m_BattleHero = kBattleCreature.m_CreatureBase as CreatureHero;
                    if(GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation))
                        GameMgr.ProcGame.m_CameraTargetBase = GameMgr.Battle.m_BattleHero;
                }

                CreatureHero defender = kBattleCreature.m_CreatureBase as CreatureHero;
                if (defender.IsHavePassiveSkill(SkillType.BattleStartPassive, out skillIndex))
                {
                    SkillParam kSkill = new SkillParam(SkillType.BattleStartPassive);
                    kSkill.m_SkillData = defender.m_HeroSkillData[skillIndex];
                    kSkill.m_SkillValueData = defender.m_HeroSkillValueData[skillIndex];
                    kSkill.m_UsePos = defender.m_Transform.localPosition;

                    defender.UsePassiveSkill(kSkill);
                }
                else if (defender.m_Own && defender.IsHavePassiveSkill(SkillType.AuraPassive, out skillIndex))
                {
                    // 오라 시전자(영웅)가 자신을 포함한 오라 범위 내의 아군에게 버프를 적용하기 위한 시전 이펙트.
                    TableSkillData skillTable = defender.m_HeroSkillData[skillIndex];
                    TableSkillValueData valueTable = defender.m_HeroSkillValueData[skillIndex];
                    if (skillTable.CastEffect.Length > 1)
                    {
                        // Scales the effect to the aura range, with 9999 treated as no range and
                        // size 1. Example: HitRange 10 gives size 2.
                        float effectSize = valueTable.HitRange != 9999f ? valueTable.HitRange / 5 : 1f;
                        float lifeTime = 9999f;
                        GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, skillTable.CastEffect, defender.GetPos(), effectSize, lifeTime, defender);
                    }
                }

                // 영웅 등장음
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.HeroStart, 0.1f);
            }
        }
        else
        {
            if (kBattleCreature.m_CreatureBase.IsHavePassiveSkill(SkillType.BattleStartPassive, out skillIndex))
            {
                SkillParam kSkill = new SkillParam(SkillType.BattleStartPassive);
                SkillMgr.GetSkillTable(kBattleCreature.m_CreatureBase.m_Table.SkillTID[skillIndex], kBattleCreature.m_CreatureBase.m_Info._Lv, ref kSkill.m_SkillData, ref kSkill.m_SkillValueData);
                kSkill.m_UsePos = kBattleCreature.m_CreatureBase.m_Transform.localPosition;

                kBattleCreature.m_CreatureBase.UsePassiveSkill(kSkill);
            }
        }

        if (m_BattleHero)
        {
            if (!m_BattleHero.IsDie())
            {
                if (m_BattleHero.IsHavePassiveSkill(SkillType.BattleStartPassive, out skillIndex))
                {
                    kBattleCreature.m_CreatureBase.SetPassiveSkill(m_BattleHero.m_HeroSkillData[skillIndex], m_BattleHero.m_HeroSkillValueData[skillIndex]);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Linear search that returns the first creature matching both group and drop index, or null.
    /// </summary>
    public BattleCreature GetBattleCreatureByDropIndex(byte GroupIndex, byte DropIndex)
    {
        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();
            if (iter.Current.Value.m_GroupIndex == GroupIndex)
            {
                if (iter.Current.Value.m_DropIndex == DropIndex)
                    return iter.Current.Value;
            }
        }

        return null;
    }

    public Dictionary<ushort, BattleCreature> GetBattleCreatureByParentID(ushort uParentID)
    {
        Dictionary<ushort, BattleCreature> dicCreatures = new Dictionary<ushort, BattleCreature>();

        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();
            if (iter.Current.Value.m_CreatureBase.m_CreatureInfo._ParentID == uParentID)
                dicCreatures.Add(iter.Current.Key, iter.Current.Value);
        }

        return dicCreatures;
    }

    /// <summary>
    /// Collects attackers whose passive type matches. For SoulAbsorb with two or more candidates it
    /// keeps one: the active creature with the fewest absorbs, with ties going to the smallest
    /// horizontal squared distance to the target. The target itself is excluded. The result can be
    /// empty.
    /// </summary>
    public Dictionary<ushort, BattleCreature> GetBattleCreatureByPassiveSkill(SkillType eSkillType, SkillKind eSkillKind, ObjectBase kTargetBase)
    {
        Dictionary<ushort, BattleCreature> dicCreatures = new Dictionary<ushort, BattleCreature>();

        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();
            CreatureBase creature = iter.Current.Value.m_CreatureBase;

            if (creature.IsAttackerCreature() == false)
                continue;

            CreatureAttacker attacker = creature as CreatureAttacker;
            if (attacker.m_AttackerPassive != null && attacker.m_AttackerPassive.Type == (byte)eSkillType)
                dicCreatures.Add(iter.Current.Key, iter.Current.Value);
        }

        switch (eSkillKind)
        {
            case SkillKind.SoulAbsorb:
                {
                    if (dicCreatures.Count > 1)
                    {
                        BattleCreature battleCreature = null;
                        int nLowestAbsorbCount = int.MaxValue;
                        float fLowestAbsorbDist = float.MaxValue;

                        var iter2 = dicCreatures.GetEnumerator();
                        for (int i = 0; i < dicCreatures.Count; ++i)
                        {
                            iter2.MoveNext();
                            CreatureAttacker creature = iter2.Current.Value.m_CreatureBase as CreatureAttacker;

                            if (creature == null)
                                continue;
                            if (creature.m_Transform == null || !creature.gameObject.activeInHierarchy)
                                continue;
                            if (creature == kTargetBase)
                                continue;

                            Vector3 distance = kTargetBase.m_Transform.localPosition - creature.m_Transform.localPosition;
                            distance.y = 0;

                            float fSqrMagnitude = distance.sqrMagnitude;

                            if (nLowestAbsorbCount > creature.m_nSoulAbsorbCount)
                            {
                                nLowestAbsorbCount = creature.m_nSoulAbsorbCount;
                                fLowestAbsorbDist = fSqrMagnitude;
                                battleCreature = iter2.Current.Value;
                            }
                            else
                            {
                                if (nLowestAbsorbCount == creature.m_nSoulAbsorbCount &&
                                    fLowestAbsorbDist > fSqrMagnitude)
                                {
                                    nLowestAbsorbCount = creature.m_nSoulAbsorbCount;
                                    fLowestAbsorbDist = fSqrMagnitude;
                                    battleCreature = iter2.Current.Value;
                                }
                            }
                        }

                        dicCreatures.Clear();

                        if (battleCreature != null)
                            dicCreatures.Add(battleCreature.m_CreatureBase.m_CreatureInfo._ID, battleCreature);
                    }
                }
                break;
        }

        return dicCreatures;
    }

    /// <summary>
    /// Works only during Ready, Wait or Fight and while the battle UI is enabled. The mana
    /// animation runs on the UI's coroutine, so CloseBattle's StopAllCoroutines does not stop it.
    /// </summary>
    public void AddMana(int nMP, Vector3 kPos)
    {
        if (false == GameMgr.Battle.IsPlayBattleState())
            return;

        if (GameMgr.ProcGame && GameMgr.ProcGame.m_BattleUI.isActiveAndEnabled)
        {
            GameMgr.ProcGame.m_BattleUI.StartCoroutine(GameMgr.ProcGame.m_BattleUI.AddManaPoint(nMP, kPos));
        }
    }

    public void CheckAncientUI()
    {
        if (false == GameMgr.Battle.IsPlayBattleState())
            return;

        if (GameMgr.ProcGame && GameMgr.ProcGame.m_BattleUI.isActiveAndEnabled)
        {
            GameMgr.ProcGame.m_BattleUI.StartCoroutine(GameMgr.ProcGame.m_BattleUI.CheckAncientUI());
        }
    }

    /// <summary>
    /// True if any storage still holds units, otherwise true only if an attack hero exists and is
    /// not dead.
    /// </summary>
    public bool IsPossibleBattleStorage()
    {
        for (int i = 0; i < GameMgr.PcOwn.m_StorageList.Count; ++i)
        {
            StorageInfo storeInfo = GameMgr.PcOwn.m_StorageList[i];
            if (storeInfo.m_Storage._Cnt > 0)
            {
                return true;
            }
        }

        if (GameMgr.PcOwn.m_AtkHeroInfo != null)
            return !GameMgr.PcOwn.m_AtkHeroInfo._IsDead;

        return false;
    }

    /// <summary>
    /// Pauses or resumes every registered creature and every loaded, active enemy structure. It
    /// suspends the FSM and sets animator speed to 0, or on resume to the move or attack speed for
    /// the current state (1 for other states), and toggles the nav mesh. Defence structures also
    /// set their defender creature's animator.
    /// </summary>
    public void StopBattle(bool bStop)
    {
        m_bStopBattle = bStop;

        var iter = m_BattleCreatureMap.GetEnumerator();
        for (int i = 0; i < m_BattleCreatureMap.Count; ++i)
        {
            iter.MoveNext();
            CreatureBase creature = iter.Current.Value.m_CreatureBase;
            creature.SetSuspendedFSMUpdate(bStop);

            float fSpeed = 0;
            if (!bStop)
            {
                switch (creature.m_FSMSystem.CurrentStateID)
                {
                    case (int)CreatureState.Move:
                        {
                            fSpeed = creature.m_StatPoint.GetMoveAniSpeed(creature.m_Table, creature.m_TableShapeData.Scale);
                        }
                        break;
                    case (int)CreatureState.Attack:
                        {
                            fSpeed = creature.m_StatPoint.GetAttackAniSpeed(creature.m_TableSkill);
                        }
                        break;
                    default:
                        {
                            fSpeed = 1.0f;
                        }
                        break;
                }
            }
            if (creature.m_Animator)
                creature.m_Animator.speed = fSpeed;
            if (creature.m_CompNavMesh != null)
                creature.m_CompNavMesh.NavMeshStart(!bStop);
        }

        System.Collections.Generic.Dictionary<ushort, ResourceMgr.LoadedObjectStructure> StructureMap = GameMgr.PcOther.DicStructure;
        System.Collections.Generic.Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator eStructure = StructureMap.GetEnumerator();
        for (int i = 0; i < StructureMap.Count; ++i)
        {
            eStructure.MoveNext();
            ResourceMgr.LoadedObjectStructure load = eStructure.Current.Value;

            if (load.m_bLoad == false)
                continue;

            if (load.m_GameObject.activeInHierarchy == false)
                continue;

            StructureBase structure = eStructure.Current.Value.m_ObjectBase;
            structure.SetSuspendedFSMUpdate(bStop);

            if (structure.m_Animator)
            {
                float fSpeed = (bStop) ? 0.0f : structure.m_StatPoint.GetAttackAniSpeed(structure.m_TableSkill);

                if (structure.IsDefenceStructure())
                {
                    CreatureBase defender = (structure as StructureDefence).m_Creature;
                    if (null != defender && null != defender.m_Animator)
                    {
                        defender.m_Animator.speed = fSpeed;
                    }
                }

                structure.m_Animator.speed = fSpeed;
            }
        }
    }

    /// <summary>
    /// Applies the same pause or resume as StopBattle, but to the player's own loaded, active
    /// creatures and structures instead of the battle map and the enemy's structures.
    /// </summary>
    public void StopDefenceDirectBattle(bool bStop)
    {
        System.Collections.Generic.Dictionary<ushort, ResourceMgr.LoadedObjectCreature> CreatureMap = GameMgr.PcOwn.DicCreature;
        System.Collections.Generic.Dictionary<ushort, ResourceMgr.LoadedObjectCreature>.Enumerator eCreature = CreatureMap.GetEnumerator();
        for (int i = 0; i < CreatureMap.Count; ++i)
        {
            eCreature.MoveNext();

            if (eCreature.Current.Value.m_bLoad == false)
                continue;

            if (eCreature.Current.Value.m_GameObject.activeInHierarchy == false)
                continue;

            CreatureBase creature = eCreature.Current.Value.m_ObjectBase;
            creature.SetSuspendedFSMUpdate(bStop);

            float fSpeed = 0;
            if (!bStop)
            {
                switch (creature.m_FSMSystem.CurrentStateID)
                {
                    case (int)CreatureState.Move:
                        {
                            fSpeed = creature.m_StatPoint.GetMoveAniSpeed(creature.m_Table, creature.m_TableShapeData.Scale);
                        }
                        break;
                    case (int)CreatureState.Attack:
                        {
                            fSpeed = creature.m_StatPoint.GetAttackAniSpeed(creature.m_TableSkill);
                        }
                        break;
                    default:
                        {
                            fSpeed = 1.0f;
                        }
                        break;
                }
            }
            if (creature.m_Animator)
                creature.m_Animator.speed = fSpeed;
            if (creature.m_CompNavMesh != null)
                creature.m_CompNavMesh.NavMeshStart(!bStop);
        }

        var StructureMap = GameMgr.PcOwn.DicStructure;
        var eStructure = StructureMap.GetEnumerator();
        for (int i = 0; i < StructureMap.Count; ++i)
        {
            eStructure.MoveNext();
            var load = eStructure.Current.Value;

            if (load.m_bLoad == false)
                continue;

            if (load.m_GameObject.activeInHierarchy == false)
                continue;

            var structure = eStructure.Current.Value.m_ObjectBase;
            structure.SetSuspendedFSMUpdate(bStop);

            if (structure.m_Animator)
            {
                float fSpeed = (bStop) ? 0.0f : structure.m_StatPoint.GetAttackAniSpeed(structure.m_TableSkill);

                if (structure.IsDefenceStructure())
                {
                    CreatureBase defender = (structure as StructureDefence).m_Creature;
                    if (null != defender && null != defender.m_Animator)
                    {
                        defender.m_Animator.speed = fSpeed;
                    }
                }

                structure.m_Animator.speed = fSpeed;
            }
        }
    }
    #endregion 

    #region BattleEvent
    /// <summary>
    /// Records and sends one event, for Normal battles only. Apart from the two wave event types,
    /// nothing is recorded in Wait. Non-drop events get a count of 1. After End, an event is
    /// recorded only if some were recorded or confirmed earlier. Recording stops at 512 events. The
    /// time is the given value, or the current clock in milliseconds when 0 is passed.
    /// </summary>
    public void AddBattleEvent(BattleObject kBattleObject, Vector3 kPos, BattleEventType kEventType,
        uint uEventTime = 0, byte bGroupIndex = 0, byte bIndex = 0)
    {
        if (BattleKind.Normal != m_eKind)
            return;

        // Taken together, this returns only when the state is Wait and the event is not a wave
        // start or end.
        if (m_eState != BattleState.Fight &&
            m_eState != BattleState.Back &&
            kEventType != BattleEventType.DefenceStartWave &&
            kEventType != BattleEventType.DefenceEndWave)
        {
            if (m_eState == BattleState.Wait)
                return;
        }

        if (kEventType != BattleEventType.DropType_Left &&
            kEventType != BattleEventType.DropType_Right &&
            kEventType != BattleEventType.DropType_Front)
        {
            kBattleObject._Cnt = 1;
        }

        if (m_eState == BattleState.End && m_ListBattleEvent.Count == 0 && m_CompleteEventIdx.Count == 0)
            return;

        if (m_ListBattleEvent.Count >= 512)
            return;

        BattleEvent kBattleEvent = new BattleEvent();
        // The key is the list index. SuccessToSend and SavedBattleEvent depend on that to match
        // acknowledgements to events.
        kBattleEvent._Key = (ushort)m_ListBattleEvent.Count;
        kBattleEvent._Type = kEventType;
        kBattleEvent._PosX = kPos.x;
        kBattleEvent._PosZ = kPos.z;
        kBattleEvent._ResultObject = kBattleObject;
        kBattleEvent._TimeGoes = uEventTime > 0 ? uEventTime : (uint)(m_fBattleTime * 1000f);
        kBattleEvent._GroupIndex = bGroupIndex;
        kBattleEvent._Index = bIndex;

        LogMgr.Message("BattleEvent", "Recorded event : {0}, Time : {1}", new object[] { kEventType.ToString(), kBattleEvent._TimeGoes });

        m_ListBattleEvent.Add(kBattleEvent);
        GameMgr.Network.SendBattleEvent(2, kBattleEvent);
    }

    /// <summary>
    /// Marks an event key as delivered. A duplicate acknowledgement changes nothing.
    /// </summary>
    public void SuccessToSend(ushort idx)
    {
        if (false == m_CompleteEventIdx.Contains(idx))
        {
            m_CompleteEventIdx.Add(idx);
        }
    }

    /// <summary>
    /// Returns the recorded events whose index was never acknowledged, in recording order. The
    /// ushort index is enough because AddBattleEvent caps the list at 512.
    /// </summary>
    private BattleEvent[] SavedBattleEvent()
    {
        List<BattleEvent> lsEvents = new List<BattleEvent>();
        for (ushort i = 0; i < m_ListBattleEvent.Count; i++)
        {
            if (m_CompleteEventIdx.Contains(i))
                continue;

            lsEvents.Add(m_ListBattleEvent[i]);
        }

        return lsEvents.ToArray();
    }
    #endregion
}
