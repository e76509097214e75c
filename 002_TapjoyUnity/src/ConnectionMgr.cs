/*
 * Keeps one game-server TCP session alive and restarts the game when it is lost. Connect picks a
 * server slot, tears down any existing session through CoDisconnect, and then CoConnect opens a
 * new one and attaches the socket handlers. Those handlers only raise flags (closed, error) or
 * send the account login. Update polls the flags every frame in a fixed priority, times out
 * alive-packet probes and stalled sessions, and shows notices or restarts through GameMgr.
 * OnApplicationPause measures time spent in the background and either restarts or probes the
 * server, while a set of awaited packet ids drives the wait indicator.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SuperSocket.ClientEngine;


public class ConnectionMgr : MonoBehaviour
{
    private const string SSID = "JALDAVEX";

    /// <summary>
    /// Only logged by ProcessForDisconnected; every reason leads to the same restart.
    /// </summary>
    public enum ReconnectReason
    {
        Ping,
        Disconnected,
        Pause
    }

    /// <summary>
    /// realtimeSinceStartup recorded when the app went to background; OnApplicationPause subtracts
    /// it on resume.
    /// </summary>
    float m_SuspendedTime;
    /// <summary>
    /// realtimeSinceStartup when the last alive packet was sent; Update measures the probe timeout
    /// from it.
    /// </summary>
    float m_WaitingTime;

    /// <summary>
    /// Current game-server session; null before the first connect and again after CoDisconnect
    /// finishes.
    /// </summary>
    TcpSession m_kSession;
    public delegate void DisconnectCB( object[] _param = null );
    /// <summary>
    /// Invoked by CoDisconnect with its parameter array before sockets are closed; it is called
    /// without a null check, so something must be subscribed before StartDisconnect runs.
    /// </summary>
    public DisconnectCB m_DisconnectCBs;

    /// <summary>
    /// Indexed by BuildServerType, so each of these arrays holds one slot per server type below
    /// MAX.
    /// </summary>
    string[] m_PatchPath = new string[(int)BuildSetting.BuildServerType.MAX];
    public string[] PatchPath { get { return m_PatchPath; } }

    string[] m_ServerURL = new string[(int)BuildSetting.BuildServerType.MAX];

    string[] m_ServerPort = new string[(int)BuildSetting.BuildServerType.MAX];

    /// <summary>
    /// MAX means no target is chosen; Connect does nothing further while it stays MAX.
    /// </summary>
    BuildSetting.BuildServerType m_ConntectType = BuildSetting.BuildServerType.MAX;

    public string AppstoreURL { get; private set; }

    /// <summary>
    /// True while the slow-network indicator and notice from Update are on screen, so they are
    /// shown once per stall.
    /// </summary>
    bool IsDelay { get; set; }
    /// <summary>
    /// Set by CoConnect before the socket opens and cleared by the first fpGameServerConnected
    /// under m_ConnectLock; while it is set, a close starts another connect attempt.
    /// </summary>
    bool IsTryingToConnect { get; set; }
    readonly object m_ConnectLock = new object();


    public bool IsReconnect { get; set; }
    public bool IsMultipleLogin { get; set; }
    public bool IsNetworkClosed { get; private set; }
    public bool IsNetworkError { get; private set; }

    // 코루틴에서 연결 체크 중 다시 Wifi 나 LTE에 접속 됬을 때 체크 하지 않게 해주는 변수
    public bool NoCheckPause { get; set; }

    public bool IsWaitingForAliveAck { get; private set; }
    public bool IsDisconnecting { get; set; }

    string[] m_PublisherCDN = new string[(int)BuildSetting.BuildServerType.MAX];

    /// <summary>
    /// Device unique identifier, sent as the account id in every login request.
    /// </summary>
    public string m_GameID;

    bool        m_bPaused;
    /// <summary>
    /// Starts at float.MaxValue and only holds a real duration after the first resume inside a game
    /// process.
    /// </summary>
    float       m_fPausedTime = float.MaxValue;

    /// <summary>
    /// Packet ids whose acknowledgement is awaited; each id added opens the wait indicator once.
    /// </summary>
    HashSet<ushort> m_WaitPackets = new HashSet<ushort>();
    /// <summary>
    /// Packet id to enum name, filled once by InitPacketLog and used only to log packets.
    /// </summary>
    Dictionary<ushort, string> m_PacketNames = new Dictionary<ushort, string>();

    void Awake()
    {
        // Default endpoints; SetServerInfo can overwrite any slot later.
        m_ServerURL[(int)BuildSetting.BuildServerType.LIVE]               = "office-test.example";
        m_ServerPort[(int)BuildSetting.BuildServerType.LIVE]              = "8887";

        m_ServerURL[(int)BuildSetting.BuildServerType.INNERTEST_1]        = "office-test.example";
        m_ServerPort[(int)BuildSetting.BuildServerType.INNERTEST_1]       = "8888";

        m_ServerURL[(int)BuildSetting.BuildServerType.INNERTEST_0]        = "gs-test.example";
        m_ServerPort[(int)BuildSetting.BuildServerType.INNERTEST_0]       = "8888";

        m_PublisherCDN[(int)BuildSetting.BuildServerType.LIVE]        = "https://cdn-storage.example/projs/";
        m_PublisherCDN[(int)BuildSetting.BuildServerType.INNERTEST_1] = "https://cdn-storage.example/projs/";
        m_PublisherCDN[(int)BuildSetting.BuildServerType.INNERTEST_0] = "";

        // Builds the patch paths from the LIVE CDN base; this reads GameMgr's build settings, so
        // the GameMgr singleton must exist by Awake.
        SetPatchPath(m_PublisherCDN[(int)BuildSetting.BuildServerType.LIVE]);

        m_GameID = SystemInfo.deviceUniqueIdentifier;
        
        IsDisconnecting = false;
    }

    void Start()
    {
        InitValue();
    }

    void Update()
    {
        // Checks run in priority order and each handled state returns, so an error masks a close,
        // and both mask the alive-ack and delay checks for that frame.
        if (IsNetworkError)
        {
            LogMgr.Message(this.GetType().Name, "Network Error occurs on {0} state.", m_bPaused ? "Paused" : "Running");

            // The coroutine reference keeps a second wait from starting while the first is
            // pending; the coroutine clears it once the device is online.
            if (null == m_coWaitForInternetConnection)
            {
                GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BOX_CONTENTS_NETWORK_DELAY"));
                m_coWaitForInternetConnection = StartCoroutine(CoWaitForInternetConnection());
            }

            // Resetting every flag means the error is handled once; the restart itself comes later
            // from CoWaitForInternetConnection.
            InitValue();
            return;
        }

        if (IsNetworkClosed)
        {
            // Until loading finishes, the flag stays set and this branch returns early every
            // frame, so the close is handled after loading instead of being dropped.
            if (GameMgr.Loading.IsDone())
            {
                LogMgr.Message(this.GetType().Name, "Network Closed on {0} state.", m_bPaused ? "Paused" : "Running");

                if (GameMgr.Proc.CurrentProcType == ProcBase.Type.Login)
                {
                    GameMgr.Auth.LoggedIn = false;
                    MsgCB_Restart();

                    // Restart will do. Nothing more.
                    UnityEngine.Debug.Log("ProcLogin 수동으로 재시작합시다.");
                }
                else if (!IsMultipleLogin)
                {
                    // With multiple login flagged no box is shown, but InitValue below still
                    // clears the state.
                    if (null != GameMgr.ProcGame || null != GameMgr.ProcRaceCreate)
                    {
                        if (null != GameMgr.UI)
                        {
                            GameMgr.UI.CloseOpenedUI();
                        }

                        // The box can only be dismissed through its restart button: the close
                        // button is hidden and background clicks are ignored.
                        MessageBox.Param kParam  = new MessageBox.Param("MSG_BOX_TITLE_DISCONNECTED", "MSG_BOX_CONTENTS_RECONNECT", null);
                        kParam += new MessageBox.ButtonInfo(MsgCB_Restart, string.Empty);
                        kParam.HideCloseButton = true;
                        kParam.DontCloseByBGClick = true;

                        // [막는다]
                        GameMgr.Message.MessageBoxUI(kParam, false, true);

                        if (Singleton<GameMgr>.Instance.OnDisconnected != null)
                            Singleton<GameMgr>.Instance.OnDisconnected();
                    }
                }

                InitValue();
            }
            return;
        }

        if (IsWaitingForAliveAck)
        {
            // Example: NoResponseTime 10 and probe sent at 100 s; at 110.5 s the probe is overdue
            // and the game restarts, which also clears IsWaitingForAliveAck so this fires once.
            if (UnityEngine.Time.realtimeSinceStartup - m_WaitingTime > NoResponseTime)
            {
                MsgCB_Restart();
            }
        }
        else if (null != m_kSession)
        {
            // Thresholds are converted to milliseconds: with WaitingMessageTime 3 the notice
            // appears after a 3000 ms stall; once IsDelay is set this branch is skipped and only
            // the longer NoResponseTime check can follow.
            if (!IsDelay && m_kSession.IsDelay((int)(WaitingMessageTime * 1000f), false))
            {
                GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
                GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BOX_CONTENTS_NETWORK_DELAY"));
                IsDelay = true;
            }
            else if (m_kSession.IsDelay((int)(NoResponseTime * 1000f), true))
            {
                IsDelay = false;
                ProcessForDisconnected(ReconnectReason.Ping);
            }
        }
    }

    /// <summary>
    /// Resets every connection flag and timer; the packet-name table is filled only on the first
    /// call.
    /// </summary>
    void InitValue()
    {
        m_SuspendedTime = 0.0f;
        m_WaitingTime = 0.0f;

        IsDelay = false;
        IsReconnect = false;
        IsTryingToConnect = false;

        IsMultipleLogin = false;
        IsNetworkClosed = false;
        IsNetworkError = false;
        IsWaitingForAliveAck = false;
        NoCheckPause = false;

        InitPacketLog();
    }

    public void Init()
    {
        InitValue();
    }

    /// <summary>
    /// Timeouts in seconds, read from the game settings each time they are used.
    /// </summary>
    public float WaitingMessageTime { get { return GameMgr.GameSetting.TimeWaitMessage; } }
    public float NoResponseTime { get { return GameMgr.GameSetting.TimeNoResponse; } }
    public float BattleGiveupTime { get { return GameMgr.GameSetting.TimeBattleGiveup; } }
    
    void OnApplicationPause(bool status)
    {
        m_bPaused = status;

        // The pause state is recorded even when the rest is skipped: outside game or race-create
        // processes, and during an in-app purchase, no reconnect handling runs.
        if (null == GameMgr.Proc || (null == GameMgr.ProcGame && null == GameMgr.ProcRaceCreate)) return;

		if (null != GameMgr.IAP && GameMgr.IAP.Purchasing) return;

        if (!m_bPaused)
        {
            // 1. 포즈가 풀렸음이 곧 복귀를 의미하며
            // 이때는 포즈해제 후의 시간과 멈춘 시간을 체크해 처리를 하면 된다.
            // 대기 시간이 몇초 이상이면 끊고,
            // 이하라면 서버에게 확인 신호를 보내도 된다
            m_fPausedTime = UnityEngine.Time.realtimeSinceStartup - m_SuspendedTime;

            LogMgr.Message("Reconnection", "Suspended for {0} second(s)", m_fPausedTime);
            UnityEngine.Debug.LogFormat("NoCheckPause = {0};", NoCheckPause.ToString());

            if (m_fPausedTime > NoResponseTime && !NoCheckPause)
            {
                ProcessForDisconnected(ReconnectReason.Pause);
            }
            else
            {
                // 문제가 없는 타이밍이라면 
                // 서버와 연결 상태를 체크해 본다.
                SendWaitAlivePacket(true, true);
            }
        }
        else
        {
            // 2. 포즈가 걸렸음이 곧 중단, 백그라운드 상태를 의미한다.
            LogMgr.Message("Reconnection", "App has been paused. {0}", DateTime.Now.ToString());
            m_SuspendedTime = UnityEngine.Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Used both as a message-box button callback and directly; clears the close and alive-ack
    /// flags after requesting the restart so Update does not trigger it again.
    /// </summary>
    void MsgCB_Restart(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        Singleton<GameMgr>.Instance.RestartGame();

        IsNetworkClosed = false;
        IsWaitingForAliveAck = false;
    }

    void fnQuit(object[] _param = null)
    {
        Application.Quit();
    }

    void OnDestroy()
    {
        Clear();
    }

    public void Clear()
    {
        UnregisterFunc();
    }

    public void Connect(BuildSetting.BuildServerType type)
    {
        // INNERTEST_0 is routed through CheckInnerNetworkService, which returns INNERTEST_0
        // itself.
        if (BuildSetting.BuildServerType.INNERTEST_0 == type)
        {
            // Check Local Server network
            m_ConntectType = CheckInnerNetworkService();
        }
        else
        {
            m_ConntectType = type;
        }
        
        LogMgr.Message(this.GetType().Name + "::ConnectToServer", "DeviceUniqueId - {0}", m_GameID);

        if (BuildSetting.BuildServerType.MAX != m_ConntectType)
        {
            // The array passed on is {server id, connect delay}; CoDisconnect reads index 0 and
            // DisconnectCallBack reads index 1 as a float, so the order must stay.
            if (null != m_kSession)
            {
				// [Disconnect]
                StartDisconnect(DisconnectCallBack, new object[] { ServerType.SERVER_GAME, 1f });
            }
            else
            {
                StartCoroutine(CoConnect(1f));

            }
        }
    }

    /// <summary>
    /// Expects the array built in Connect; index 1 must be a boxed float.
    /// </summary>
    public void DisconnectCallBack(object[] _param = null)
    {
        StartCoroutine(CoConnect((float)_param[1]));
    }

    public void StartDisconnect(DisconnectCB cb, object[] _param)
    {
        // Raised before the coroutine starts and cleared only at the end of CoConnect.
        IsDisconnecting = true;
        StartCoroutine(CoDisconnect(cb, _param));
    }

    /// <summary>
    /// Waits fDelay seconds, then opens the session; IsTryingToConnect is raised before ConnectURL
    /// so a Connected event fired during the call is accepted by fpGameServerConnected.
    /// </summary>
    IEnumerator CoConnect(float fDelay)
    {
        yield return new WaitForSeconds(fDelay);

        IsTryingToConnect = true;
        LogMgr.Message(this.GetType().Name, "Target : {0}:{1}", m_ServerURL[(int)m_ConntectType], m_ServerPort[(int)m_ConntectType]);
        m_kSession = GameMgr.Network.ConnectURL((int)ServerType.SERVER_GAME, m_ServerURL[(int)m_ConntectType], m_ServerPort[(int)m_ConntectType], Singleton<GameMgr>.Instance.CreateReceive(), null);

        // Acks awaited on the old session can no longer arrive, so the set starts empty.
        m_WaitPackets.Clear();
        RegisterFunc();
        // A connect can complete inside ConnectURL, before the handlers above are attached.
        if (m_kSession.IsConnected) fpGameServerConnected(m_kSession, EventArgs.Empty);

        IsDisconnecting = false;

    }

    public IEnumerator CoDisconnect(DisconnectCB cb, object[] _param)
    {
        // An empty array ends the coroutine before anything is closed.
        if (_param.Length < 1) yield break;

        int id = (int)_param[0];

        // Subscribers receive the same parameters before any socket is closed.
        m_DisconnectCBs(_param);

        LogMgr.Message(this.GetType().Name, "CoDisconnect");

        // Handlers come off first so the close raised by DisconnectAll does not reach
        // fpGameServerClosed and set IsNetworkClosed.
        UnregisterFunc();

        // 모든 소켓 연결을 종료
        GameMgr.Network.DisconnectAll();

        // 소켓 연결이 걱정 없어질떄까지 대기
        yield return new WaitWhile(() => { return GameMgr.Network.IsConnected(id); });

        while (GameMgr.Network.IsConnected(id))
            yield return null;

        // The callback runs last, after the session is cleared, so a connect it starts finds no
        // old session.
        m_kSession = null;
        m_WaitPackets.Clear();

        // 연결 끊어질경우 다음 동작을 실행
        cb(_param);
    }

    Coroutine m_coWaitForInternetConnection;
    /// <summary>
    /// Waits for any network reachability and then restarts; if the login process is current at
    /// that moment, the login state is cleared first.
    /// </summary>
    IEnumerator CoWaitForInternetConnection()
    {
        yield return new WaitUntil(() => { return IsOnline(); });

        m_coWaitForInternetConnection = null;

        if (GameMgr.Proc.CurrentProcType == ProcBase.Type.Login)
        {
            GameMgr.Auth.LoggedIn = false;
        }

        MsgCB_Restart();

        UnityEngine.Debug.Log("Connection lost. Restart game.");
    }

    public bool IsOnline()
    {
        // Reachability only says a network route exists; it does not prove the game server
        // answers.
        return NetworkReachability.NotReachable != Application.internetReachability;
    }

    /// <summary>
    /// bWait true sends a probe and arms Update's NoResponseTime timeout; false is the ack path
    /// that logs the round trip and closes the indicator.
    /// </summary>
    public void SendWaitAlivePacket(bool bWait, bool bShowWaitUI = false)
    {
        LogMgr.Message("Reconnection", "SetWaitAlivePacket({0}, {1})", bWait, bShowWaitUI);

        if (bWait)
        {
            LogMgr.Message("Reconnection", "Send for checking connection. ({0})", System.DateTime.Now.ToString());
            GameMgr.Network.SendServiceAlive((int)ServerType.SERVER_GAME);

            if (bShowWaitUI)
                GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, true);

            m_WaitingTime = UnityEngine.Time.realtimeSinceStartup;
        }
        else
        {
            LogMgr.Message("Reconnection", "Received, Ping : {0}. ({1})", UnityEngine.Time.realtimeSinceStartup - m_WaitingTime, System.DateTime.Now.ToString());
            GameMgr.UI.CloseWaitIndicator();
        }

        IsWaitingForAliveAck = bWait;
    }

    /// <summary>
    /// Every reason takes the same path: stop waiting for an ack and restart the game.
    /// </summary>
    void ProcessForDisconnected(ReconnectReason reason)
    {
        LogMgr.Message("Reconnection", "ProcessForDisconnected() Reason : {0}", reason.ToString());

        IsWaitingForAliveAck = false;
        
        Singleton<GameMgr>.Instance.RestartGame();
    }

    /// <summary>
    /// Removing first keeps repeated calls from attaching each handler twice.
    /// </summary>
    void RegisterFunc()
    {
        if (null != m_kSession)
        {
            UnregisterFunc();

            m_kSession.Connected    += fpGameServerConnected;
            m_kSession.Closed       += fpGameServerClosed;
            m_kSession.Error        += fpGameServerError;

            m_kSession.m_Log        += fpGameServerPacketLog;
        }
    }

    public void UnregisterFunc()
    {
        if (null != m_kSession)
        {
            m_kSession.Connected    -= fpGameServerConnected;
            m_kSession.Closed       -= fpGameServerClosed;
            m_kSession.Error        -= fpGameServerError;

            m_kSession.m_Log        -= fpGameServerPacketLog;
        }
    }

    /// <summary>
    /// Raises the same flag as a server-side close, so Update handles it the same way.
    /// </summary>
    void OnDisconnected()
    {
        UnityEngine.Debug.Log("OnDisconnected");

        IsNetworkClosed = true;
    }

    void fpGameServerConnected(object sender, EventArgs e)
    {
        UnityEngine.Debug.Log("fpGameServerConnected");

        // The socket's Connected event and CoConnect's check may both come for one connect: the first logs in.
        lock (m_ConnectLock) { if (!IsTryingToConnect) return; IsTryingToConnect = false; }

        // Only the two publisher types below send a login; any other auth type leaves the
        // connection open without logging in.
        switch (GameMgr.Auth.ActivatedAuthType)
        {
            case PublisherType.GUEST:
                {
                    // Guest login carries an empty token and user number 0, so the device id is
                    // the account key.
                    GameMgr.Network.SendAccountLogin( (int)ServerType.SERVER_GAME, (byte)Singleton<GameMgr>.Instance._BuildSetting.m_PublisherType, m_GameID, Localization.language, "", 0 );
                }
                break;
            case PublisherType.KAKAO:
                {
                    Debug.LogFormat("fpGameServerConnected : GameMgr.Auth.GetUserNo() : {0}", GameMgr.Auth.GetUserNo());
                    GameMgr.Network.SendAccountLogin( (int)ServerType.SERVER_GAME, (byte)Singleton<GameMgr>.Instance._BuildSetting.m_PublisherType, m_GameID, Localization.language, GameMgr.Auth.GetToken(), GameMgr.Auth.GetUserNo() );

                }
                break;
        }
    }

    void fpGameServerClosed(object sender, EventArgs e)
    {
        // A close while paused is only logged, so no disconnect box appears in the background;
        // OnApplicationPause decides what happens on resume.
        if (m_bPaused)
            UnityEngine.Debug.Log("fpGameServerClosed : App is being paused");
        else
        {
            IsNetworkClosed = true;
            UnityEngine.Debug.LogFormat("fpGameServerClosed : App is Focused, IsDisconnectedByServer : {0}", IsNetworkClosed);
        }

        // Still trying means the connect handler never ran, so this close ends a failed attempt
        // and is retried after one second.
        if (IsTryingToConnect)
            StartCoroutine(CoConnect(1f));
    }

    void fpGameServerError(object sender, ErrorEventArgs e)
    {
        UnityEngine.Debug.Log("fpGameServerError");

        // Update reacts on its next frame.
        IsNetworkError = true;
    }

    void fpGameServerPacketLog( ushort id)
    {
        // Any logged packet ends a slow-network stall, so the indicator opened by Update closes
        // here.
        if (IsDelay)
        {
            GameMgr.UI.CloseWaitIndicator();
            IsDelay = false;
        }

        string strPacketName = string.Empty;

        // Ids outside the enum ranges are skipped without logging.
        if (m_PacketNames.TryGetValue(id, out strPacketName))
        {
            LogMgr.Message(this.GetType().Name + "::" + "fpGameServerPacketLog", "Received - {0} (Time : {1})", strPacketName, System.DateTime.Now.ToString());
        }
    }

    void InitPacketLog()
    {
        // The guard keeps repeated InitValue calls from re-adding keys, which Dictionary.Add would
        // reject.
        if (m_PacketNames.Count > 0) return;

        // Each loop adds the ids strictly between a group's BEGIN and END markers; groups must not
        // share an id, since a repeated key throws.
        for (SgTrDice i = SgTrDice.SG_TR_DICE_BEGIN + 1; i < SgTrDice.SG_TR_DICE_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameCommon i = SgTrGameCommon.SG_TR_GAME_COMMON_BEGIN + 1; i < SgTrGameCommon.SG_TR_GAME_COMMON_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameAccount i = SgTrGameAccount.SG_TR_GAME_ACCOUNT_BEGIN + 1; i < SgTrGameAccount.SG_TR_GAME_ACCOUNT_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameCash i = SgTrGameCash.SG_TR_GAME_CASH_BEGIN + 1; i < SgTrGameCash.SG_TR_GAME_CASH_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGamePc i = SgTrGamePc.SG_TR_GAME_PC_BEGIN + 1; i < SgTrGamePc.SG_TR_GAME_PC_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameStructure i = SgTrGameStructure.SG_TR_GAME_STRUCTURE_BEGIN + 1; i < SgTrGameStructure.SG_TR_GAME_STRUCTURE_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameItem i = SgTrGameItem.SG_TR_GAME_ITEM_BEGIN + 1; i < SgTrGameItem.SG_TR_GAME_ITEM_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameShop i = SgTrGameShop.SG_TR_GAME_SHOP_BEGIN + 1; i < SgTrGameShop.SG_TR_GAME_SHOP_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameAchieve i = SgTrGameAchieve.SG_TR_GAME_ACHIEVE_BEGIN + 1; i < SgTrGameAchieve.SG_TR_GAME_ACHIEVE_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameMail i = SgTrGameMail.SG_TR_GAME_MAIL_BEGIN + 1; i < SgTrGameMail.SG_TR_GAME_MAIL_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameGuild i = SgTrGameGuild.SG_TR_GAME_GUILD_BEGIN + 1; i < SgTrGameGuild.SG_TR_GAME_GUILD_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameEvent i = SgTrGameEvent.SG_TR_GAME_EVENT_BEGIN + 1; i < SgTrGameEvent.SG_TR_GAME_EVENT_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameBattle i = SgTrGameBattle.SG_TR_GAME_BATTLE_BEGIN + 1; i < SgTrGameBattle.SG_TR_GAME_BATTLE_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameHero i = SgTrGameHero.SG_TR_GAME_HERO_BEGIN + 1; i < SgTrGameHero.SG_TR_GAME_HERO_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameChat i = SgTrGameChat.SG_TR_GAME_CHAT_BEGIN + 1; i < SgTrGameChat.SG_TR_GAME_CHAT_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameGather i = SgTrGameGather.SG_TR_GAME_GATHER_BEGIN + 1; i < SgTrGameGather.SG_TR_GAME_GATHER_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameRanking i = SgTrGameRanking.SG_TR_GAME_RANKING_BEGIN + 1; i < SgTrGameRanking.SG_TR_GAME_RANKING_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameTutorial i = SgTrGameTutorial.SG_TR_GAME_TUTORIAL_BEGIN + 1; i < SgTrGameTutorial.SG_TR_GAME_TUTORIAL_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());

        for (SgTrGameService i = SgTrGameService.SG_TR_GAME_SERVICE_BEGIN + 1; i < SgTrGameService.SG_TR_GAME_SERVICE_END; ++i)
            m_PacketNames.Add((ushort)i, i.ToString());
    }

    /// <summary>
    /// Returns INNERTEST_0 without probing the network.
    /// </summary>
    public BuildSetting.BuildServerType CheckInnerNetworkService()
    {
        // 자동으로 테스트 서버로 연결
        return BuildSetting.BuildServerType.INNERTEST_0;
    }

    // Use only Android.

    static public string GetSSID()
    {
        // Reaches the current activity's Wi-Fi manager through JNI and returns the SSID string
        // Android reports for the current connection.
        string strSSID = string.Empty;

        using (AndroidJavaObject objActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        {
            using (AndroidJavaObject objWifiManager = objActivity.Call<AndroidJavaObject>("getSystemService", "wifi"))
            {
                AndroidJavaObject objWifiInfo = objWifiManager.Call<AndroidJavaObject>("getConnectionInfo");
                strSSID = objWifiInfo.Call<string>("getSSID");
            }
        }

        return strSSID;
    }
    static public string GetBSSID()
    {
        // Same JNI path as GetSSID, but returns the access point's BSSID.
        string strSSID = string.Empty;

        using (AndroidJavaObject objActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity"))
        {
            using (AndroidJavaObject objWifiManager = objActivity.Call<AndroidJavaObject>("getSystemService", "wifi"))
            {
                AndroidJavaObject objWifiInfo = objWifiManager.Call<AndroidJavaObject>("getConnectionInfo");
                strSSID = objWifiInfo.Call<string>("getBSSID");
            }
        }

        return strSSID;
    }

    public void SetServerInfo(BuildSetting.BuildServerType type, string url, string port)
    {
        // An out-of-range type, including MAX itself, falls back to the LIVE slot.
        if ((int)type >= m_ServerURL.Length)
            type = BuildSetting.BuildServerType.LIVE;

        m_ServerURL[(int)type] = url;
        m_ServerPort[(int)type] = port;
    }

    public void SetAppStoreInfo(string appStoreURL)
    {
        AppstoreURL = appStoreURL;
    }

    public void SetPatchPath(string baseURL)
    {
        // Every slot is filled the same way for a given publisher type; types other than the two
        // handled leave the entries untouched.
        for (int i = 0; i < (int)BuildSetting.BuildServerType.MAX; ++i)
        {
            switch (Singleton<GameMgr>.Instance._BuildSetting.m_PublisherType)
            {
                case PublisherType.KAKAO:
                    {
                        // A LIVE build ignores baseURL and uses the INNERTEST_1 CDN plus the
                        // publisher name.
                        if ( Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType == BuildSetting.BuildServerType.LIVE )
                        {
                            m_PatchPath[i] = string.Format("{0}{1}/", m_PublisherCDN[(int)BuildSetting.BuildServerType.INNERTEST_1], PublisherType.KAKAO.ToString());
                        }
                        else
                        {
                            // Example: "cdn/base" becomes "cdn/base/", while "cdn/base/" is kept
                            // as is.
                            if (baseURL.EndsWith("/"))
                                m_PatchPath[i] = baseURL;
                            else
                                m_PatchPath[i] = string.Format("{0}/", baseURL);
                        }
                    }
                    break;
                case PublisherType.GUEST:
                    {
                        // Appends the server type name per slot: base "B/" gives "B/LIVE/" for the
                        // LIVE slot.
                        m_PatchPath[i] = string.Format("{0}{1}/", baseURL, (BuildSetting.BuildServerType)i);
                    }
                    break;
            }
        }
    }

    public BuildSetting.BuildServerType GetBuildServerType()
    {
        return Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType;
    }
    /*
     * Wait Packet Process
     * 
     * Add more not duplicated packet no
     * 
     */
    public bool IsWaitPacketAck(ushort packetNo)
    {
        return m_WaitPackets.Contains(packetNo);
    }

    public void AddWaitPacketAck(ushort packetNo)
    {
        // Duplicates are ignored so the indicator opens once per id.
        if (m_WaitPackets.Contains(packetNo))
            return;

        m_WaitPackets.Add(packetNo);

        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
    }

    public void RemoveWaitPacketAck(ushort packetNo)
    {
        // Unknown ids return early so the indicator is not closed for a packet never registered.
        if (!m_WaitPackets.Contains(packetNo))
            return;

        m_WaitPackets.Remove(packetNo);

        GameMgr.UI.CloseWaitIndicator();
    }
}
