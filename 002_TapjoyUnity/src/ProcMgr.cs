/*
 * Manages the game's screen-level processes. One ProcBase component at a time is current on this
 * GameObject. Start picks it from the game mode, and ReserveNextProc later replaces it. That call
 * records the target type and runs SetNextProc, which shows the loading screen, loads the scene,
 * destroys the old component, adds the new one and waits for resources. While a switch is
 * reserved, IsAllowPacket checks packet ids against the target type's blocked ranges rather than
 * the current one's. The class also owns TempProcInfo, the character data shared across processes,
 * and runs three once-per-second countdown message boxes (battle wait, account deletion, account
 * block) through InvokeRepeating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;

public class ProcMgr : MonoBehaviour
{
    public LoadingMgr _LoadingMgr;

    /// <summary>
    /// Stays Max when no switch is pending. SetNextProc resets it to Max only as its very last
    /// step, so IsAllowPacket follows the target type for the whole loading sequence.
    /// </summary>
    private ProcBase.Type m_ReserveProc = ProcBase.Type.Max;	// 예약되어있을 경우 현재 로딩 프로세스로 이어지는 스텝을 검사하기 위해

    private ProcBase m_CurrentProc = null;	// 현재 진행중인 프로세스
    public  ProcBase CurrentProc { get { return m_CurrentProc; } }
    /// <summary>
    /// Max doubles as "no process", which IsAllowPacket treats as allowing every packet.
    /// </summary>
    public ProcBase.Type CurrentProcType { get { return (null == m_CurrentProc) ? ProcBase.Type.Max : m_CurrentProc.m_Type; } }
    public ProcLogin LoginProc { get { return m_CurrentProc as ProcLogin; } }
	public ProcRaceCreate RaceCreateProc { get { return m_CurrentProc as ProcRaceCreate; } }
    public ProcGame m_GameProc;
    /// <summary>
    /// Lazily caches the cast. While the current process is not a ProcGame the cast gives null, so
    /// the next read tries again. FlushGameResources reads the field directly, so it only sees a
    /// game process if this getter or other code filled the field earlier.
    /// </summary>
    public ProcGame GameProc {
        get { if (null == m_GameProc) m_GameProc = m_CurrentProc as ProcGame; return m_GameProc; }
    }
	public ProcToolCharacter ToolCharacterProc { get { return m_CurrentProc as ProcToolCharacter; } }

    public TempProcInfo m_TempProcInfo = new TempProcInfo();

    /// <summary>
    /// One list per process type, indexed by the enum's integer value; IsAllowPacket indexes it
    /// without a null check, so MakeAvailRangePacket must have filled it first.
    /// </summary>
    private List<Range>[] m_UnavailRanges = new List<Range>[(int)ProcBase.Type.Max];  //사용불가능한 패킷 Range Index는 ProcType

    public bool m_UseCashBtn = true;
    public bool m_UseCheckClientSide = true;

    void Awake()
    {
        LogMgr.Message("ProcMgr::Awake", "Awake");
        _LoadingMgr = UtilGameObject.GetComponentForce<LoadingMgr>(gameObject);
        // Has to run before any packet check, since the per-type lists are created here.
        MakeAvailRangePacket();

        RegisterCallback();
    }

    private void Start()
    {
        // Any game mode other than these three leaves m_CurrentProc null, so CurrentProcType
        // reports Max until a process is reserved.
        switch (GameMgr._GameMode)
        {
            case GameMode.Game:
                m_CurrentProc = gameObject.AddComponent<ProcLogin>();	// 게임 타이틀로 시작
                break;
            case GameMode.Sample:
                m_CurrentProc = gameObject.AddComponent<ProcGame>();  //샘플맵 바로시작
                break;
			case GameMode.ToolCharacter:
				m_CurrentProc = gameObject.AddComponent<ProcToolCharacter>();
				break;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler added in Awake, so the connection's disconnect event stops calling
        // into this destroyed component.
        UnregisterCallback();

        m_CurrentProc = null;
    }

	// 다음 프로세스 예약
    public void ReserveNextProc<T>(ProcBase.Type eType) where T : ProcBase
    {
		// Asking for the type that is already running does nothing. A request while another switch
		// is pending is not rejected: it overwrites m_ReserveProc and starts another SetNextProc.
		if(m_CurrentProc != null && m_CurrentProc.m_Type == eType)
			return;
		
        m_ReserveProc = eType;

        StartCoroutine(SetNextProc<T>(eType));
    }

	// 다음 프로세스 시작
	public IEnumerator SetNextProc<T>(ProcBase.Type eType) where T : ProcBase
	{
		// Notice Message 도 화면에 보이지 않도록 제거
		GameMgr.Message.RemoveAllNoticeMessages();

		// 로딩 씬 시작 (로딩 통합 관련 수정됨)
		yield return StartCoroutine(GameMgr.Loading.StartLoadScene(eType));

		// Must run before the old process is destroyed and before m_GameProc is cleared below,
		// because it reaches player units through m_GameProc; it only acts for Login or RaceCreate
		// targets.
		FlushGameResources(eType);

		// 1 프레임 대기 : UI의 Close 로직 처리
		yield return new WaitForEndOfFrame();

        // Stays null unless GetAddAssetBundle finds an extra bundle for the target type;
        // CoLoadScene receives it as is.
        List<int> listAddAssetBundle = null;
        GetAddAssetBundle(eType, ref listAddAssetBundle);

		// 로딩 씬 로드
        yield return StartCoroutine(GameMgr.Loading.CoLoadScene(eType.ToString(), listAddAssetBundle));

		// 현재 프로세스 제거
		if (eType != ProcBase.Type.Game)
		{
			// Game으로 바꿀 때는 Destory 되지 않도록 한다.
			m_GameProc = null;
		}
		// Destroying the old process runs its OnDestroy, which for ProcRaceCreate fades the intro
		// music and destroys that screen's UI.
		Destroy(m_CurrentProc);

		// 다음 프로세스 추가
		m_CurrentProc = (ProcBase)gameObject.AddComponent<T>();

		// 1 프레임 대기 : AddComponent 로 추가된 프로세스 쪽에서 Awake 실행되도록 한다.
		yield return new WaitForEndOfFrame();

		// 프로세스 로딩
        m_CurrentProc.Load();

		// 리소스 로딩이 모두 끝날 때까지 대기
        while (!GameMgr.Resource.IsLoadComplete())
			yield return null;
		
		// 로딩 완료 메소드
        m_CurrentProc.LoadComplete();
		
		// 로딩 씬 완료
		yield return StartCoroutine(GameMgr.Loading.CompleteLoadScene(eType));

		// 작업 완료되었으니 초기화
		m_ReserveProc = ProcBase.Type.Max;
	}

    /// <summary>
    /// Reloads the world without swapping the process. After the loading screen starts, it leaves
    /// battle mode if that mode is active and removes the player's own units. It then finds the
    /// base map for the selected race, reloads the terrain, and reruns Load and LoadComplete on the
    /// current process. If the race or its map is missing from the tables, it exits before
    /// CompleteLoadScene is called.
    /// </summary>
    public IEnumerator ReconnectLoading(ProcBase.Type eType)
    {
        GameMgr.UI.CloseOpenedUI(false, true);

        // 로딩 씬 로드
        yield return StartCoroutine(GameMgr.Loading.StartLoadScene(eType));

        // Unwinds battle first: closes its UI, ends the mode, sets the step back to NormalMode,
        // reactivates the player's resource root and resets other players.
        if (GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode))
        {
            GameMgr.ProcGame.CloseBattleUI();
            GameMgr.ProcGame.EndBattleMode();
			GameMgr.ProcGame.SetCurStep(ProcGame.Step.NormalMode);

            GameMgr.Pc.SetActiveResourceRoot(true);
            GameMgr.ProcGame.ResetPcOther();
        }
		
        GameMgr.PcOwn.RemoveAll();

        // Reads the selected character stored by SetPcBaseInfo; if none is selected, reading _Race
        // throws.
        TableRaceData raceData = GameMgr.TableRace.Get(GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._Race);
        if (raceData == null)
            yield break;

        TableMapData mapData = GameMgr.TableMap.Get(raceData.BaseMapTID);
        if (mapData == null)
            yield break;


        // The terrain coroutine runs on the ProcGame component; this coroutine only polls
        // m_LoadedMap once per frame until the flag is set.
        GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(mapData));

        while (!GameMgr.Terrain.m_LoadedMap)
            yield return null;

        m_CurrentProc.Load();

        // 리소스 로딩이 모두 끝날 때까지 대기
        while (!GameMgr.Resource.IsLoadComplete())
            yield return null;
        
        m_CurrentProc.LoadComplete();

        yield return StartCoroutine(GameMgr.Loading.CompleteLoadScene(eType));
    }

    /// <summary>
    /// Follows the same reload path as ReconnectLoading but without leaving battle or clearing own
    /// units. It does nothing when a process of a different type is current.
    /// </summary>
    public IEnumerator LoadFromOtherDevice(ProcBase.Type eType)
    {
        GameMgr.UI.CloseOpenedUI(false, true);

        if (m_CurrentProc != null && m_CurrentProc.m_Type != eType)
            yield break;

        // 로딩 씬 시작
        yield return StartCoroutine(GameMgr.Loading.StartLoadScene(eType));

        TableRaceData raceData = GameMgr.TableRace.Get(GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._Race);
        if (raceData == null)
            yield break;

        TableMapData mapData = GameMgr.TableMap.Get(raceData.BaseMapTID);
        if (mapData == null)
            yield break;

        GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(mapData));

        while (!GameMgr.Terrain.m_LoadedMap)
            yield return null;

        m_CurrentProc.Load();

        // 리소스 로딩이 모두 끝날 때까지 대기
        while (!GameMgr.Resource.IsLoadComplete())
            yield return null;
        
        m_CurrentProc.LoadComplete();

        yield return StartCoroutine(GameMgr.Loading.CompleteLoadScene(eType));
    }

    /// <summary>
    /// Only Game adds a bundle: the map comes from the selected character's race, and an
    /// int.MaxValue result from Terrain.LoadProc is treated as no bundle, leaving the list null.
    /// </summary>
    private void GetAddAssetBundle(ProcBase.Type eType, ref List<int> listAddAssetBundle)
    {
        switch (eType)
        {
            case ProcBase.Type.Login:
                break;
            case ProcBase.Type.RaceCreate:
                break;
            case ProcBase.Type.Game:
                TableMapData mapData = GameMgr.TableMap.Get(MapBase.GetRaceMapDataID((RaceType)m_TempProcInfo.m_PcBaseInfo._Race));
                int nBundleIndex = GameMgr.Terrain.LoadProc(mapData);
                if (nBundleIndex != int.MaxValue)
                {
                    listAddAssetBundle = new List<int>();
                    listAddAssetBundle.Add(nBundleIndex);
                }
                break;
        }
    }
    /// <summary>
    /// Upserts by race, so the list holds at most one PcBaseInfo per race and a later one replaces
    /// an earlier one.
    /// </summary>
    public void AddPcBaseInfo(PcBaseInfo pcInfo)
    {
        RaceType type = (RaceType)pcInfo._Race;
        if (!m_TempProcInfo.m_PcBaseInfoList.ContainsKey(type))
            m_TempProcInfo.m_PcBaseInfoList.Add(type, pcInfo);
        else
            m_TempProcInfo.m_PcBaseInfoList[type] = pcInfo;
    }

    /// <summary>
    /// Same upsert as AddPcBaseInfo, but it also makes this character the selected one whose race
    /// the Game switch and the reload paths read.
    /// </summary>
    public void SetPcBaseInfo(PcBaseInfo pcInfo)
    {
        m_TempProcInfo.m_PcBaseInfo = pcInfo;

        RaceType type = (RaceType)pcInfo._Race;
        if (!m_TempProcInfo.m_PcBaseInfoList.ContainsKey(type))
            m_TempProcInfo.m_PcBaseInfoList.Add(type, pcInfo);
        else
            m_TempProcInfo.m_PcBaseInfoList[type] = pcInfo;
    }

    /// <summary>
    /// Returns null for a race with no stored info.
    /// </summary>
    public PcBaseInfo GetPcBaseInfo(RaceType type)
    {
        PcBaseInfo pcInfo;
        if (!m_TempProcInfo.m_PcBaseInfoList.TryGetValue(type, out pcInfo))
            return null;

        return pcInfo;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made by the caller change TempProcInfo.
    /// </summary>
    public Dictionary<RaceType, PcBaseInfo> GetPcBaseInfos()
    {
        return m_TempProcInfo.m_PcBaseInfoList;
    }

    public int GetPcBaseInfoCount()
    {
        return m_TempProcInfo.m_PcBaseInfoList.Count;
    }

    public bool EnableEnterGameProc()
    {
        if (IsGoingOnBattle())
            return false;

        return true;
    }

    /// <summary>
    /// Not a pure check: when no wait time is left it also stops BattleTimer and closes any message
    /// box before returning false.
    /// </summary>
    bool IsGoingOnBattle()
    {
        if (GameMgr.Proc.m_TempProcInfo.m_BattleLeftTime > 0)
            return true;
        
        GameMgr.Proc.KillBattleTimer();

        GameMgr.Message.CloseMessageBoxUI();

        return false;
    }

    /// <summary>
    /// Works whether or not BattleTimer is running; zeroing the time also makes IsGoingOnBattle
    /// report false.
    /// </summary>
    public void KillBattleTimer()
    {
        if (IsInvoking("BattleTimer"))
            CancelInvoke("BattleTimer");

        m_TempProcInfo.m_BattleLeftTime = 0;
    }

    /// <summary>
    /// Retry button: requests the cached race again with battle-mode reconnect off, then resets the
    /// cached race to RACE_NONE. On the race-create screen it first stops the countdown and closes
    /// the box.
    /// </summary>
    void MsgCB_ReconnectBtn(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        if (m_CurrentProc.m_Type == ProcBase.Type.RaceCreate)
        {
            KillBattleTimer();

            GameMgr.Message.CloseMessageBoxUI();
        }

        GameMgr.Network.SendAccountPlayRaceSelect(2, m_TempProcInfo.m_CachedRaceType, false);
        m_TempProcInfo.m_CachedRaceType = (byte) RaceType.RACE_NONE;
    }

    /// <summary>
    /// Race-select button: on the race-create screen it only closes the box; elsewhere it requests
    /// the character list.
    /// </summary>
    void MsgCB_RaceSelectBtn(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        KillBattleTimer();

        if (m_CurrentProc.m_Type == ProcBase.Type.RaceCreate)
        {
            GameMgr.Message.CloseMessageBoxUI();
            return;
        }

        GameMgr.Network.SendPcList(2);
    }


    void MsgCB_ExitBtn(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        Application.Quit();
    }

    /// <summary>
    /// Without agreement, the race is cached and the login flow moves to its Agreement step. With
    /// agreement, a value of RACE_ALL or higher requests the character list instead of selecting
    /// that race. The reconnect-battle flag is used once and then cleared.
    /// </summary>
    public void AccountLogin(bool bAgreement, byte lastPlayRace)
    {
        if (bAgreement)
		{
			if (lastPlayRace >= (byte)RaceType.RACE_ALL)
                GameMgr.Network.SendPcList(2);
			else
				GameMgr.Network.SendAccountPlayRaceSelect(2, lastPlayRace, GameMgr.Proc.m_TempProcInfo.m_ReconnectBattleMode);

            GameMgr.Proc.m_TempProcInfo.m_ReconnectBattleMode = false;

            GameMgr.UI.CloseWaitIndicator();
		}
		else
		{
			GameMgr.Proc.m_TempProcInfo.m_CachedRaceType = lastPlayRace;
			GameMgr.ProcLogin.SetNextStep(ProcLogin.Step.Agreement, false);
		}
    }

    /// <summary>
    /// Caches the race for MsgCB_Recover. The box cannot be closed by a background click or a close
    /// button, so one of its two buttons must be pressed.
    /// </summary>
    public void ShowReadyForDeleteMsgBox(byte lastPlayRace)
    {
		m_TempProcInfo.m_CachedRaceType = lastPlayRace;

        string strEnterTitle = UIMgr.GetString("&(UI_GAMEOPTION_LEAVEGAME)");
        MessageBox.Param messageBoxParam = new MessageBox.Param(strEnterTitle, string.Empty, null, MessageBox.MsgBoxStyle.Default);
        messageBoxParam += new MessageBox.ButtonInfo(MsgCB_Recover, UIMgr.GetString("&(UI_GAMEOPTION_RETURNBUT)"), null);
        messageBoxParam += new MessageBox.ButtonInfo(MsgCB_RecoverCancel, string.Empty, null);
        messageBoxParam.DontCloseByBGClick = true;
        messageBoxParam.HideCloseButton = true;

        GameMgr.Message.MessageBoxUI(messageBoxParam);

        // DeleteTimer counts down GameMgr's m_AccountRemainTime, which has to be set before this
        // call; if it is already zero, the first tick restarts the game.
        InvokeRepeating("DeleteTimer", 0f, 1f);
    }

    void MsgCB_RecoverCancel(Dictionary<MessageMgr.ParamType, object[]> _param)
    {
        GameMgr.Auth.Logout(true);
        KillDeleteTimer();
    }

    /// <summary>
    /// Cancels the pending deletion, then continues login as if agreement had been given, using the
    /// race cached when the box opened.
    /// </summary>
    void MsgCB_Recover(Dictionary<MessageMgr.ParamType, object[]> _param)
    {
        GameMgr.Network.SendAccountDeleteCancel(2);

        AccountLogin(true, m_TempProcInfo.m_CachedRaceType);

        KillDeleteTimer();
    }

    public void KillDeleteTimer()
    {
        if (IsInvoking("DeleteTimer"))
            CancelInvoke("DeleteTimer");

        Singleton<GameMgr>.Instance.m_AccountRemainTime = 0;
    }

    /// <summary>
    /// Runs once a second. It shows the remaining time and then decrements it, so a value of 60 is
    /// displayed as 60 and leaves 59. At zero it stops itself and restarts the game.
    /// </summary>
    public void DeleteTimer()
    {
        if (Singleton<GameMgr>.Instance.m_AccountRemainTime <= 0)
        {
            KillDeleteTimer();

            Singleton<GameMgr>.Instance.RestartGame();
        }
        else
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(UIMgr.GetString("&(UI_GAMEOPTION_LEAVENOTICE)"));
            text.AppendLine(UIMgr.GetString("MSG_GAMEOPTION_LEAVENOTICE", UIMgr.SecToTimeText(Singleton<GameMgr>.Instance.m_AccountRemainTime--)));

            GameMgr.Message.SetNoticeMessageText(text.ToString());
        }
    }

    /// <summary>
    /// The race and wait time are stored first. Outside race-create, an already running BattleTimer
    /// makes the call return with only those values updated, and closing the box runs
    /// MsgCB_ExitBtn.
    /// </summary>
    public void ShowWaitBattleMsgBox(byte race, uint leftTime)
    {
        m_TempProcInfo.m_CachedRaceType = race;
        m_TempProcInfo.m_BattleLeftTime = (int)leftTime;

        MessageBox.CBFunc closeCB = null;
        if (m_CurrentProc.m_Type != ProcBase.Type.RaceCreate)
        {
            if (IsInvoking("BattleTimer"))
                return;

            closeCB = MsgCB_ExitBtn;
        }
            
        // 전투 대기 메시지
        string strEnterTitle = UIMgr.GetString("MSG_BATTLE_WAIT_TITLE");
        MessageBox.Param messageBoxParam = new MessageBox.Param(strEnterTitle, string.Empty, closeCB, MessageBox.MsgBoxStyle.Default);
        messageBoxParam += new MessageBox.ButtonInfo(MsgCB_ReconnectBtn, UIMgr.GetString("MSG_BATTLE_WAIT_RETRY"), null, false); // 다시시도 
        messageBoxParam += new MessageBox.ButtonInfo(MsgCB_RaceSelectBtn, UIMgr.GetString("MSG_BATTLE_WAIT_RACESELECT")); // 종족선택
        messageBoxParam += new MessageBox.ButtonInfo(MsgCB_ExitBtn, UIMgr.GetString("MSG_BATTLE_WAIT_QUIT")); // 나가기 
        GameMgr.Message.MessageBoxUI(messageBoxParam);
        
        InvokeRepeating("BattleTimer", 0f, 1f);
    }

    /// <summary>
    /// Each tick shows the time, then decrements it. With leftTime 3 the ticks show 3, 2 and 1; the
    /// fourth tick finds 0, stops the timer and sends the race select for the cached race.
    /// </summary>
    public void BattleTimer()
    {
        string strTime;
        if (m_TempProcInfo.m_BattleLeftTime <= 0)
        {
            KillBattleTimer();
            GameMgr.Network.SendAccountPlayRaceSelect(2, m_TempProcInfo.m_CachedRaceType, false);
            return;
        }
        else
        {
            strTime = UIMgr.GetString("MSGV_BATTLE_WAIT", UIMgr.SecToTimeText(m_TempProcInfo.m_BattleLeftTime));

            --m_TempProcInfo.m_BattleLeftTime;
        }

        GameMgr.Message.SetNoticeMessageText(strTime);
    }

    /// <summary>
    /// Shows the block box, whose only way out is its one button, which quits. BlockTimer then
    /// refreshes the reason, notice and remaining time every second.
    /// </summary>
    public void ShowBlockedMsgBox(byte lastPlayRace)
    {
        m_TempProcInfo.m_CachedRaceType = lastPlayRace;

        string strEnterTitle = UIMgr.GetString("&(UI_GAMEOPTION_BLOCK_TITLE)");
        MessageBox.Param messageBoxParam = new MessageBox.Param(strEnterTitle, string.Empty, null, MessageBox.MsgBoxStyle.Default);
        messageBoxParam += new MessageBox.ButtonInfo(MsgCB_BlockOk, string.Empty, null);
        messageBoxParam.DontCloseByBGClick = true;
        messageBoxParam.HideCloseButton = true;

        GameMgr.Message.MessageBoxUI(messageBoxParam);

        InvokeRepeating("BlockTimer", 0f, 1f);
    }

    void MsgCB_BlockOk(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        KillBlockTimer();

        Application.Quit();
    }

    public void KillBlockTimer()
    {
        if (IsInvoking("BlockTimer"))
            CancelInvoke("BlockTimer");

        Singleton<GameMgr>.Instance.m_AccountRemainTime = 0;
    }

    public void BlockTimer()
    {
        // Reaching zero quits the application through the same path as the button.
        if (Singleton<GameMgr>.Instance.m_AccountRemainTime <= 0)
            MsgCB_BlockOk();
        else
        {
            StringBuilder text = new StringBuilder();
            // The stored reason is itself a string key, looked up before being inserted into the
            // cause message.
            if (!string.IsNullOrEmpty(Singleton<GameMgr>.Instance.AccountReason))
                text.AppendLine(UIMgr.GetString("MSG_GAMEOPTION_BLOCKCAUSE", UIMgr.GetString(Singleton<GameMgr>.Instance.AccountReason)));
            text.AppendLine(UIMgr.GetString("&(UI_GAMEOPTION_BLOCK)"));
            text.AppendLine(UIMgr.GetString("MSG_GAMEOPTION_BLOCKTIME", UIMgr.SecToTimeText(Singleton<GameMgr>.Instance.m_AccountRemainTime--)));

            GameMgr.Message.SetNoticeMessageText(text.ToString());
        }
    }

    //케릭터 선택화면 초기화
    private void FlushGameResources(ProcBase.Type eType)
    {
        // Only a return to Login or RaceCreate clears player units; other targets keep them.
        if (eType != ProcBase.Type.Login && eType != ProcBase.Type.RaceCreate)
            return;

        if (m_GameProc == null)
            return;

        PcMgr pcMgr = m_GameProc._PcMgr;
        if (pcMgr != null)
        {
            if (pcMgr._PcOwnMgr != null)
                pcMgr._PcOwnMgr.RemoveAll();

            if (pcMgr._PcOtherMgr != null)
                pcMgr._PcOtherMgr.RemoveAll();
        }
    }

    /// <summary>
    /// Before clearing, keeps the selected character's race in m_CachedRaceType (RACE_NONE if none
    /// is selected), which ProcRaceCreate.Start reads to preselect a race.
    /// </summary>
    public void InitTempProcInfo()
    {
        m_TempProcInfo.m_PacketPcDetailInfo = null;
        m_TempProcInfo.m_CachedRaceType = m_TempProcInfo.m_PcBaseInfo == null ? (byte)RaceType.RACE_NONE : m_TempProcInfo.m_PcBaseInfo._Race;
        m_TempProcInfo.m_PcBaseInfo = null;
        m_TempProcInfo.m_PcBaseInfoList.Clear();

        m_TempProcInfo.m_RequestPcInfoList = false;
        m_TempProcInfo.m_LoginComplete = false;
        m_TempProcInfo.m_FirstCreatePc = false;

        m_TempProcInfo.m_ReconnectBattleMode = false;
		m_TempProcInfo.m_BattleLeftTime = 0;

        m_TempProcInfo.m_ChatServerChannel = 0;
    }

    /// <summary>
    /// A pending switch takes precedence over the current process, so filtering already follows the
    /// target type during loading. An id is refused if Range.IsUnion reports it inside any range
    /// listed for that type.
    /// </summary>
    public bool IsAllowPacket(ushort id)
    {
        ProcBase.Type type = (m_ReserveProc != ProcBase.Type.Max) ? m_ReserveProc : CurrentProcType;
        if (type == ProcBase.Type.Max)
            return true;

        for (int i = 0; i < m_UnavailRanges[(int)type].Count; ++i)
        {
            if (m_UnavailRanges[(int)type][i].IsUnion(id))
                return false;
        }

        return true;
    }

    #region Packet distributed processing callback	- 설정
    /// <summary>
    /// Registered on the connection's disconnect event; its body is empty, so a disconnect causes
    /// no change here.
    /// </summary>
    void CallbackDisconnect(object[] _param = null)
    {
    }
    #endregion

    /// <summary>
    /// Creates an empty list for every type, then adds one blocked id range to the list at index 1.
    /// </summary>
    private void MakeAvailRangePacket() //현재 Proc정보와 다음 프로세스정보를 체크해서 사용불가능한 패킷 Range를 Index로 보관
    {
        for (int i = 0; i < (int)ProcBase.Type.Max; ++i)
            m_UnavailRanges[i] = new List<Range>();

        m_UnavailRanges[1].Add(new Range(6510f, 8609f));
    }

    #region Register/Unregister callback
    private void RegisterCallback()
    {
        GameMgr.Connection.m_DisconnectCBs += CallbackDisconnect;
    }

    private void UnregisterCallback()
    {
        GameMgr.Connection.m_DisconnectCBs -= CallbackDisconnect;
    }
    #endregion
}
