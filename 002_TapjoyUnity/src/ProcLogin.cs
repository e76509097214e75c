/*
 * Runs the startup and login sequence as a per-frame state machine. Awake fills two tables indexed
 * by Step: an entry action (Step_*) that runs once when a step begins, and a logic action
 * (Logic_*) that runs every frame while the step is current. Update calls ProcessStep, which runs
 * the current logic and then switches to the step last requested through SetNextStep. On success
 * the sequence goes publisher init, publisher login, patch readiness, an optional patch download,
 * security check, preload, publisher auth and game server login, and failures lead to the Error
 * step. A coroutine can download a server state file that CheckServerState reads once PatchReady
 * has begun. TempProcInfo is a separate holder of login data with no behaviour of its own.
 */
using UnityEngine;
using System.Collections;
using System.Security.AccessControl;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ProcLogin : ProcBase
{
    /// <summary>
    /// The declaration order matters in three ways: each value indexes m_StepActions and
    /// m_LogicActions, InitSteps fills those arrays in this same order, and CheckServerState
    /// compares steps with &lt;= so that order stands for progress. Max sizes both arrays and also
    /// serves as the "no current step" value.
    /// </summary>
    public enum Step
    {
        PublisherInit,      // Publisher Init (GameMgr - ProcLogin)
        PublisherLogin,     // Publisher Login (GameMgr - ProcLogin)
        PatchReady,
        PatchDownload,
        Security,
        PreLoad,
        Agreement,
        PublisherAuth,      // Publisher Auth (GameMgr - ProcLogin)
        GameServerLogin,
        Error,
        Max
    }

    /// <summary>
    /// Step_Error picks its message and button from this value. Max is the initial value and falls
    /// into that switch's default branch, which shows the unknown error text.
    /// </summary>
    public enum ErrorType
    {
        Network,
        Update,
        LoadData,
        Max
    }

    /// <summary>
    /// Compared against the byte ServerState field read from the JSON. Only Check gets special
    /// handling; every other value continues the login.
    /// </summary>
    public enum ServerState : byte
    {
        Open = 0,
        Check,
    }

    /// <summary>
    /// Cleared when CoCheckServerState starts and set once CheckServerState has acted, so the
    /// server state is handled at most once per download.
    /// </summary>
    bool m_bShowCheckServerStateMB;
    /// <summary>
    /// Stays null until CoCheckServerState parses the file, so CheckServerState does nothing before
    /// then. A Trunk build or a failed download leaves it null.
    /// </summary>
    ServerStateInfo m_ServerStateInfo;

    /// <summary>
    /// Both start at Max, so nothing runs until Start requests PublisherInit. A request stored in
    /// m_StepNext takes effect on the next ProcessStep call.
    /// </summary>
    public Step m_StepCurr = Step.Max;
    public Step m_StepNext = Step.Max;
    /// <summary>
    /// Logic actions run every frame for the current step. Entry actions run once on a change. Both
    /// arrays are filled by InitSteps in Awake.
    /// </summary>
    System.Action[] m_LogicActions = new System.Action[(int)Step.Max];
    System.Action[] m_StepActions = new System.Action[(int)Step.Max];
    public ErrorType m_ErrorType = ErrorType.Max;

    // UI Roots
    [HideInInspector] public GameObject m_MainUIRoot;

    GameObject m_UITexture_Publisher;
    GameObject m_UITexture_Title;
    GameObject m_PatchUIRoot;
    GameObject m_PatchDownloadUI;
    UISprite m_DownloadSpriteBar;
    UILabel m_DownloadCountLabel;
    UILabel m_DownloadFileSizeLabel;
    UILabel m_InitMsgLabel;
    UILabel m_BuildInfoLabel;
    UILabel m_AccountCautionLabel;
    GameObject m_AgreementUIRoot;
    UIButton m_AgreementBtn;
    /// <summary>
    /// Index 0 is the service checkbox and index 1 the privacy checkbox. Logic_Agreement and
    /// DoYouAgree both require both to be on.
    /// </summary>
    UIToggle[] m_AgreementToggles = new UIToggle[2]; 
    public GameObject m_ServerUIRoot;
    public UIButton m_ServerTrunkBtn;
    public UIButton m_ServerReleaseBtn;
    public UIButton m_ServerLiveBtn;

    /// <summary>
    /// The constructor reads the array by position and needs at least eight strings in the order
    /// shown. A shorter array throws IndexOutOfRangeException. InitializeStateMsgs receives just
    /// one entry.
    /// </summary>
    class PatchString
    {
        public string DownloadCnt;
        public string DownloadFileSize;
        public string InitializeMsg;
        public List<string> InitializeStateMsgs = new List<string>();
        public string Title;
        public string Confirm;
        public string WifiNotifyContent;
        public string ServerStateContent;

        public PatchString(string[] s)
        {
            int idx = 0;

            DownloadCnt = s[idx++];
            DownloadFileSize = s[idx++];
            InitializeMsg = s[idx++];
            InitializeStateMsgs.Add(s[idx++]);
            Title = s[idx++];
            Confirm = s[idx++];
            WifiNotifyContent = s[idx++];
            ServerStateContent = s[idx++];
        }
    }
    /// <summary>
    /// Set in Start from m_PatchStringTable. Steps and callbacks that read it assume Start has run.
    /// </summary>
    PatchString m_CurrentPatchString;
    /// <summary>
    /// Holds one entry, keyed by the in-game option's localization name when this field is
    /// initialised. Start looks up Localization.language first and then the English name. The
    /// indexer throws if neither key is present.
    /// </summary>
    Dictionary<string, PatchString> m_PatchStringTable = new Dictionary<string, PatchString>()
    {
        {GameMgr.InGameOption.m_Localization.ToString(), new PatchString(new[]
        {
            UIMgr.GetBuiltInString("PATCHSTRING00"),
      UIMgr.GetBuiltInString("PATCHSTRING01"),
      UIMgr.GetBuiltInString("PATCHSTRING02"),
      UIMgr.GetBuiltInString("PATCHSTRING03"),
      UIMgr.GetBuiltInString("PATCHSTRING04"),
      UIMgr.GetBuiltInString("PATCHSTRING05"),
      UIMgr.GetBuiltInString("PATCHSTRING06"),
      UIMgr.GetBuiltInString("PATCHSTRING07"),
        })},
    };

    /// <summary>
    /// When this is null, Step_Security skips straight to PreLoad and Logic_Security never acts.
    /// </summary>
    SecurityBase m_SecurityBase;

    /// <summary>
    /// Filled by JsonUtility, so each public field name must match a key in the server state JSON.
    /// Keys missing from the file keep the defaults shown here.
    /// </summary>
    class ServerStateInfo
    {
        public byte ServerState = 0;
        public string CheckEndTime = string.Empty;
        public string PasswordForCryption = string.Empty;
        public string GameServerURL = string.Empty;
        public string GameServerPort = string.Empty;
        public string AppStore_iOS = string.Empty;
        public string AppStore_AOS = string.Empty;

        /// <summary>
        /// The null format provider means the current culture is used. When parsing fails,
        /// TryParseExact leaves dt at default(DateTime).
        /// </summary>
        public DateTime UpdateDateTimeFromString()
        {
            string dtFormat = "yyyyMMddHHmmss";
            DateTime dt;
            DateTime.TryParseExact(CheckEndTime, dtFormat, null, System.Globalization.DateTimeStyles.None, out dt);

            return dt;
        }
    }


    /// <summary>
    /// Registers this process with the base class as the Login type.
    /// </summary>
    public ProcLogin()
        : base(Type.Login)
    {

    }

    /// <summary>
    /// Started from Awake. For Trunk builds it ends at once without data. A download error quits
    /// the application. On success it stores the parsed info and passes the server URL, port and
    /// Android store address to GameMgr.Connection before any later step reads them.
    /// </summary>
    IEnumerator CoCheckServerState()
    {
        m_bShowCheckServerStateMB = false;

        BuildSetting.BuildServerType serverType = GameMgr.Connection.GetBuildServerType();

        if (BuildSetting.BuildServerType.Trunk == serverType)
        {
            yield break;
        }

          // The file is expected at the root of the patch path for this build server type, for
          // example the patch path followed by "ServerState.json".
          string filename = string.Format("{0}ServerState.json", GameMgr.Connection.PatchPath[(int)serverType]);

        LogMgr.Message("GameMgr.Connection.PatchPath", "{0}", filename);

		WWW serverStateInfo = new WWW(filename);
        // Yielding the WWW suspends the coroutine until the request finishes or fails.
        yield return serverStateInfo;

        // After Quit the coroutine ends, so m_ServerStateInfo stays null and CheckServerState
        // keeps returning early.
        if (serverStateInfo.error != null)
        {
            Debug.LogErrorFormat("CoCheckServerState - Fail Download : {0}", serverStateInfo.error);
            Application.Quit();
            yield break;
        }
       
        // The text is decoded as UTF-8, so the logged Length counts characters rather than bytes.
        string json = Encoding.UTF8.GetString(serverStateInfo.bytes);
        Debug.LogFormat("ServerStateInfo : {0} bytes", json.Length);

        // CheckEndTime is expected as fourteen digits in yyyyMMddHHmmss form, for example
        // 20240101093000; any other text yields a default time that is only logged.
        m_ServerStateInfo = JsonUtility.FromJson<ServerStateInfo>(json);
        DateTime dt = m_ServerStateInfo.UpdateDateTimeFromString();

        // dt has Unspecified kind, so ToLocalTime treats it as UTC before formatting the time of
        // day.
        Debug.LogFormat("ServerStateInfo : {0} {1}",
            (ServerState)m_ServerStateInfo.ServerState, dt.ToLocalTime().ToLongTimeString());

        // From here on, the game server address for this build type comes from the downloaded
        // file.
        GameMgr.Connection.SetServerInfo(serverType, m_ServerStateInfo.GameServerURL, m_ServerStateInfo.GameServerPort);
        GameMgr.Connection.SetAppStoreInfo(m_ServerStateInfo.AppStore_AOS);   

        Debug.LogFormat("ServerStateInfo : {0} {1}", m_ServerStateInfo.GameServerURL, m_ServerStateInfo.GameServerPort);
    }

    /// <summary>
    /// The only button on the maintenance notice closes the application.
    /// </summary>
    void MsgCB_ServerStateOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        Application.Quit();
    }

    /// <summary>
    /// Called every frame once PatchReady has begun. It waits until the server state has downloaded
    /// and then acts only once, guarded by m_bShowCheckServerStateMB; a Check state shows a notice
    /// whose only button quits the application, and any other state requests PatchReady unless a
    /// later step is already active.
    /// </summary>
    void CheckServerState()
    {
        if (m_bShowCheckServerStateMB || m_ServerStateInfo == null)
        {
            return;
        }

        if ((ServerState)m_ServerStateInfo.ServerState == ServerState.Check)
        {
            // Title and body are passed empty and filled by the two SetNotice calls just after the
            // box opens.
            MessageBox.Param param = new MessageBox.Param(string.Empty, string.Empty);
            param += new MessageBox.ButtonInfo(MsgCB_ServerStateOK, m_CurrentPatchString.Confirm);
            GameMgr.Message.MessageBoxUI(param);
            GameMgr.Message.SetNoticeTitleText(m_CurrentPatchString.Title);
            GameMgr.Message.SetNoticeMessageText(m_CurrentPatchString.ServerStateContent);
        }
        else
        {
            // PatchReady is normally the current step at this point, so this request changes
            // nothing; a later step that is already active is left as it is.
            if (m_StepCurr <= Step.PatchReady)
            {
                SetNextStep(Step.PatchReady);
            }
        }

        // Set after either branch, so the notice is not reopened every frame while the state stays
        // Check.
        m_bShowCheckServerStateMB = true;
    }

    /// <summary>
    /// Each array slot is tied to a Step by position, so the assignment order must match the enum.
    /// Ten assignments fill arrays of length Max. A reordered line would attach an action to the
    /// wrong step.
    /// </summary>
    void InitSteps()
    {
        int idx = 0;
        m_StepActions[idx++] = Step_PublisherInit;
        m_StepActions[idx++] = Step_PublisherLogin;
        m_StepActions[idx++] = Step_PatchReady;
        m_StepActions[idx++] = Step_PatchDownload;
        m_StepActions[idx++] = Step_Security;
        m_StepActions[idx++] = Step_PreLoad;
        m_StepActions[idx++] = Step_Agreement;
        m_StepActions[idx++] = Step_PublisherAuth;
        m_StepActions[idx++] = Step_GameServerLogIn;
        m_StepActions[idx++] = Step_Error;

        idx = 0;
        m_LogicActions[idx++] = Logic_PublisherInit;
        m_LogicActions[idx++] = Logic_PublisherLogin;
        m_LogicActions[idx++] = Logic_PatchReady;
        m_LogicActions[idx++] = Logic_PatchDownload;
        m_LogicActions[idx++] = Logic_Security;
        m_LogicActions[idx++] = Logic_PreLoad;
        m_LogicActions[idx++] = Logic_Agreement;
        m_LogicActions[idx++] = Logic_PublisherAuth;
        m_LogicActions[idx++] = Logic_GameServerLogIn;
        m_LogicActions[idx++] = Logic_Error;
    }

    /// <summary>
    /// Only records the request; the switch happens in the next ProcessStep. With force, the
    /// current step becomes Max, so the entry action runs again even when step equals the current
    /// step. For example, SetNextStep(Step.PatchReady, true) while in PatchReady reruns
    /// Step_PatchReady.
    /// </summary>
    public void SetNextStep(Step step, bool force = false)
    {
        m_StepNext = step;
        if (force)
        {
            m_StepCurr = Step.Max;
        }
    }

    /// <summary>
    /// Logic runs before the transition. A step requested during this frame's logic therefore gets
    /// its entry action in the same frame, and its own logic starts on the next frame. While
    /// m_StepCurr is Max, no logic runs and only the entry action fires.
    /// </summary>
    void ProcessStep()
    {
        if (m_StepCurr != Step.Max && m_LogicActions[(int)m_StepCurr] != null)
        {
            m_LogicActions[(int)m_StepCurr]();
        }

        if (m_StepCurr != m_StepNext)
        {
            Debug.LogFormat("Step_{0}", m_StepNext);
            m_StepCurr = m_StepNext;
            if (m_StepActions[(int)m_StepNext] != null)
            {
                m_StepActions[(int)m_StepNext]();
            }
        }
    }

    // Publisher Init (GameMgr - ProcLogin)
    float m_FadeTime;

    /// <summary>
    /// Fades in over 2 seconds, fills the build label and starts publisher initialisation, which
    /// Logic_PublisherInit then polls.
    /// </summary>
    void Step_PublisherInit()
    {
        GameMgr.Loading.m_Fade.SetFadeIn(2f, true);
        m_FadeTime = 0f;

        // UI
        SetBuildInfoLabel();

        GameMgr.Auth.Init();
    }
    /// <summary>
    /// Waits until more than 3 seconds have passed (about 181 frames at 60 fps) and GameMgr.Auth
    /// reports it is initialised. It then starts a fade out-in if no fade is active, and moves to
    /// PublisherLogin once that fade reaches its fade-in phase.
    /// </summary>
    void Logic_PublisherInit()
    {
        m_FadeTime += Time.deltaTime;

        if (m_FadeTime > 3f)
        {
            if (GameMgr.Auth.Initialized)
            {
                if (!GameMgr.Loading.m_Fade.IsActive())
                {
                    GameMgr.Loading.m_Fade.SetFadeOutIn(1f, true);
                }
                else if (GameMgr.Loading.m_Fade.IsFadeIn())
                {
                    SetNextStep(Step.PublisherLogin);
                }
            }
        }
    }

    // Publisher Login (GameMgr - ProcLogin)
    void Step_PublisherLogin()
    {
        m_FadeTime = 0f;

        switch (GameMgr.Auth.ActivatedAuthType)
        {
            case PublisherType.Google_All:
                SetNextStep(Step.PatchReady);
                GameMgr.Indicator.KochavaLogin(GameMgr.Connection.m_GameID);
                break;

            case PublisherType.STOVE_All:
                if (!GameMgr.Auth.LoggedIn)
                {
                    GameMgr.Auth.Login();
                }
                break;
        }

        
    }
    /// <summary>
    /// For STOVE_All it polls GameMgr.Auth.LoggedIn every frame and requests PatchReady once that
    /// is true.
    /// </summary>
    void Logic_PublisherLogin()
    {
        switch (GameMgr.Auth.ActivatedAuthType)
        {
            case PublisherType.Google_All:
                break;
            case PublisherType.STOVE_All:
                
                if (GameMgr.Auth.LoggedIn) {
                    m_FadeTime += Time.deltaTime;

                    SetNextStep(Step.PatchReady);
                }
                break;
        }
    }

    // PatchReady
    void Step_PatchReady()
    {
        m_FadeTime = 0f;
        m_UITexture_Publisher.SetActive(false);
        m_UITexture_Title.SetActive(true);
        m_PatchUIRoot.SetActive(false);

        m_Patcher.Init();

        // From here on, Update calls CheckServerState every frame.
        m_bCanStartToCheckServerState = true;

        BuildSetting.BuildServerType serverType = GameMgr.Connection.GetBuildServerType();
        if (Singleton<GameMgr>.Instance._BuildSetting.IsStreaming() || BuildSetting.BuildServerType.Trunk == serverType )
        {
            m_Patcher.m_ReadyStep = Patcher.PatchReadyStep.Start_Done;
        }
        else
        {
            m_Patcher.AppStoreURL = GameMgr.Connection.AppstoreURL;
            StartCoroutine(m_Patcher.CoReadyStart(GameMgr.Connection.PatchPath[(int)serverType], "1"));
        }
    }
    /// <summary>
    /// The title BGM is requested on every frame of this step. A finished readiness check leads to
    /// PatchDownload when the patcher reports a patch, and to Security otherwise. Any LastErrorStep
    /// value other than PatchReadyStep.Error leads to the Error step.
    /// </summary>
    void Logic_PatchReady()
    {
        GameMgr.Sound.PlayBGM(GameMgr.Sound.GetBGMName(SoundMgr.BGMName.Title));

        if (m_Patcher.m_ReadyStep == Patcher.PatchReadyStep.Start_Done)
        {
            if (m_Patcher.IsPatch())
            {
                SetNextStep(Step.PatchDownload);
            }
            else
            {
                SetNextStep(Step.Security);
            }
        }
        else if (m_Patcher.LastErrorStep != Patcher.PatchReadyStep.Error)
        {
            Debug.LogFormat("LastErrorStep : {0}", m_Patcher.LastErrorStep);
            switch (m_Patcher.LastErrorStep)
            {
                case Patcher.PatchReadyStep.MakeLocalList:
                    // A MakeLocalList failure while the network is reachable is treated as a
                    // version problem, so Step_Error offers the store. Without network it is a
                    // Network error. Other failure steps keep whatever m_ErrorType already holds.
                    m_ErrorType = (Application.internetReachability > NetworkReachability.NotReachable) ? ErrorType.Update : ErrorType.Network;
                    break;
            }

            SetNextStep(Step.Error);
        }
    }
    /// <summary>
    /// Restarts the whole game through GameMgr.
    /// </summary>
    void MsgCB_Restart(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        Singleton<GameMgr>.Instance.RestartGame();
    }

    // PatchDownload
    void Step_PatchDownload()
    {
        m_PatchUIRoot.SetActive(!Singleton<GameMgr>.Instance._BuildSetting.IsStreaming());

        if (Singleton<GameMgr>.Instance._BuildSetting.IsStreaming())
        {
            m_Patcher.m_DownloadStep = Patcher.PatchDownloadStep.Done;
        }
        else
        {
            MessageBox.Param param = new MessageBox.Param(string.Empty, string.Empty, null, MessageBox.MsgBoxStyle.Default, true);
            param += new MessageBox.ButtonInfo(MsgCB_DownloadConfirm, m_CurrentPatchString.Confirm);
            param.DontCloseByBGClick = true;
            GameMgr.Message.MessageBoxUI(param);
            GameMgr.Message.SetNoticeTitleText(m_CurrentPatchString.Title);
            GameMgr.Message.SetNoticeMessageText(m_CurrentPatchString.WifiNotifyContent);
        }
    }
    /// <summary>
    /// Refreshes the labels and bar every frame and moves to Security once the patcher reports the
    /// download done.
    /// </summary>
    void Logic_PatchDownload()
    {
        UpdateLoadingProgress();

        if (m_Patcher.m_DownloadStep == Patcher.PatchDownloadStep.Done)
        {
            SetNextStep(Step.Security);
        }
    }
    /// <summary>
    /// Starting the download here ties it to the player's confirmation in Step_PatchDownload.
    /// </summary>
    void MsgCB_DownloadConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        StartCoroutine(m_Patcher.CoDownloadStart());
    }

    // Security
    void Step_Security()
    {
        if (m_PatchUIRoot)
        {
            m_PatchUIRoot.SetActive(false);
        }

        if (null != m_SecurityBase)
        {
            BuildSetting.BuildServerType serverType = GameMgr.Connection.CheckInnerNetworkService();
            StartCoroutine(m_SecurityBase.CoCheck(GameMgr.Connection.PatchPath[(int)serverType]));
        }
        else
        {
            SetNextStep(Step.PreLoad);
        }
    }
    /// <summary>
    /// The first condition uses Unity's object-to-bool test. Nothing happens until the check
    /// reports complete; a failed check leads to a LoadData error.
    /// </summary>
    void Logic_Security()
    {
        if (m_SecurityBase && m_SecurityBase.m_CheckComplete)
        {
            if (m_SecurityBase.m_CheckOK)
            {
                SetNextStep(Step.PreLoad);
            }
            else
            {
                m_ErrorType = ErrorType.LoadData;
                SetNextStep(Step.Error);
            }
        }
    }

    // PreLoad
    void Step_PreLoad()
    {
        if (m_InitMsgLabel)
        {
            m_InitMsgLabel.gameObject.SetActive(true);
        }

        StartCoroutine(Singleton<GameMgr>.Instance.CoPreLoad(null));
    }
    /// <summary>
    /// The error flag is tested before the done flag, so an error wins if both are set.
    /// </summary>
    void Logic_PreLoad()
    {
        if (Singleton<GameMgr>.Instance.m_bPreLoadError)
        {
            m_ErrorType = ErrorType.LoadData;
            SetNextStep(Step.Error);
        }
        else if (Singleton<GameMgr>.Instance.m_bPreLoadDone)
        {
            SetNextStep(Step.PublisherAuth);
        }
    }

    /// <summary>
    /// Hides the patch and server panels and shows only the agreement panel.
    /// </summary>
    void Step_Agreement()
    {
        m_PatchUIRoot.SetActive(false);
        m_ServerUIRoot.SetActive(false);

        m_AgreementUIRoot.SetActive(true);
    }
    /// <summary>
    /// Re-evaluates the button state every frame, so turning either checkbox off disables the
    /// button again.
    /// </summary>
    void Logic_Agreement()
    {
        if (m_AgreementToggles[0].value == true && m_AgreementToggles[1].value == true)
        {
            m_AgreementBtn.state = UIButtonColor.State.Normal;
        }
        else
        {
            m_AgreementBtn.state = UIButtonColor.State.Disabled;
        }
    }

    // PublisherAuth
    void Step_PublisherAuth()
    {
        m_FadeTime = 0f;

        switch (GameMgr.Auth.ActivatedAuthType)
        {
            case PublisherType.Google_All:
                SetNextStep(Step.GameServerLogin);
                GameMgr.Indicator.KochavaLogin(GameMgr.Connection.m_GameID);
                break;

            case PublisherType.STOVE_All:
                GameMgr.Auth.LoggedIn = false;
                StoveSDK.invoke(StoveSDK.StoveAPI.LOGIN);
                break;
        }
    }
    /// <summary>
    /// For STOVE_All, m_FadeTime grows only after login. ActiveAccountCaution can therefore hold
    /// guests on the caution text for about 1.5 seconds before GameServerLogin.
    /// </summary>
    void Logic_PublisherAuth()
    {
        switch (GameMgr.Auth.ActivatedAuthType)
        {
            case PublisherType.Google_All:
                break;

            case PublisherType.STOVE_All:
                if (GameMgr.Auth.LoggedIn)
                {
                    m_FadeTime += Time.deltaTime;

                    if (ActiveAccountCaution())
                    {
                        SetNextStep(Step.GameServerLogin);
                    }
                }
                break;
        }
    }

    // GameServerLogin
    void Step_GameServerLogIn()
    {
        m_FadeTime = 0f;

        GameMgr.Loading.AssembleLoadingUI();

        if (m_InitMsgLabel)
        {
            m_InitMsgLabel.gameObject.SetActive(false);
        }

        switch (Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType)
        {
            case BuildSetting.BuildServerType.External:
            case BuildSetting.BuildServerType.Release:
            case BuildSetting.BuildServerType.Live:
                GameMgr.Connection.Connect(Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType);
                break;

            case BuildSetting.BuildServerType.Trunk: // 서버 선택 버튼 표시
                m_ServerUIRoot.SetActive(true);
                break;
        }
    }
    void Logic_GameServerLogIn()
    {
    }

    // Error
    void Step_Error()
    {
        MessageBox.Param param = null;

        switch (m_ErrorType)
        {
            case ErrorType.Network:
                param = new MessageBox.Param(UIMgr.GetBuiltInString("ERROR_TITLE"), UIMgr.GetBuiltInString("ERROR_NETWORK_DESC"));
                param += new MessageBox.ButtonInfo(Singleton<GameMgr>.Instance.MsgCB_RestartGame, UIMgr.GetBuiltInString("PATCHSTRING05"));
                break;
            case ErrorType.Update:
                param = new MessageBox.Param(UIMgr.GetBuiltInString("ERROR_TITLE"), UIMgr.GetBuiltInString("ERROR_VERSION_DESC"));
                param += new MessageBox.ButtonInfo(Singleton<GameMgr>.Instance.MsgCB_GoToAppStore, UIMgr.GetBuiltInString("PATCHSTRING05"));
                break;
            case ErrorType.LoadData:
                param = new MessageBox.Param(UIMgr.GetBuiltInString("ERROR_TITLE"), UIMgr.GetBuiltInString("ERROR_LOADDATA_DESC"));
                param += new MessageBox.ButtonInfo(Singleton<GameMgr>.Instance.MsgCB_RestartGame, UIMgr.GetBuiltInString("PATCHSTRING05"));
                break;
            default:
                param = new MessageBox.Param(UIMgr.GetBuiltInString("ERROR_TITLE"), UIMgr.GetBuiltInString("ERROR_UNKNOWN_DESC"));
                param += new MessageBox.ButtonInfo(Singleton<GameMgr>.Instance.MsgCB_RestartGame, UIMgr.GetBuiltInString("PATCHSTRING05"));
                break;
        }

        param.HideCloseButton = true;
        param.DontCloseByBGClick = true;
        GameMgr.Message.MessageBoxUI(param, false, true);
    }
    void Logic_Error()
    {
    }

    /// <summary>
    /// Every lookup uses a fixed path under "UI Root/Manager". Transform.Find returns null for a
    /// missing path, so the chained gameObject or GetComponent access throws, and Awake stops
    /// there.
    /// </summary>
    void InitUIFrames()
    {
        m_MainUIRoot = GameObject.Find("UI Root");

        var uniTrsIdx = m_MainUIRoot.transform.Find("Manager");

        m_UITexture_Publisher = uniTrsIdx.Find("Textures/Publisher").gameObject;
        m_UITexture_Title = uniTrsIdx.Find("Textures/Title").gameObject;
        m_PatchUIRoot = uniTrsIdx.Find("PatchUI").gameObject;
        m_PatchDownloadUI = m_PatchUIRoot.transform.Find("DownloadProgressBar").gameObject;
        m_DownloadSpriteBar = m_PatchDownloadUI.GetComponent<UISprite>();
        m_DownloadCountLabel = m_PatchUIRoot.transform.Find("DownloadCountLabel").GetComponent<UILabel>();
        m_DownloadFileSizeLabel = m_PatchUIRoot.transform.Find("DownloadFileSizeLabel").GetComponent<UILabel>();
        m_InitMsgLabel = uniTrsIdx.Find("InitMsgUI").GetComponent<UILabel>();
        m_InitMsgLabel.gameObject.SetActive(false);
        m_BuildInfoLabel = uniTrsIdx.Find("ClientBuildInfo").GetComponent<UILabel>();
        m_AccountCautionLabel = uniTrsIdx.Find("AccountCaution").GetComponent<UILabel>();
        m_AccountCautionLabel.gameObject.SetActive(false);

        m_AgreementUIRoot = uniTrsIdx.Find("AgreementUI").gameObject;
        m_AgreementBtn = m_AgreementUIRoot.transform.Find("Button").GetComponent<UIButton>();
        // Starts disabled; Logic_Agreement enables it once both toggles are on.
        m_AgreementBtn.state = UIButtonColor.State.Disabled;
        m_AgreementToggles[0] = m_AgreementUIRoot.transform.Find("CheckBox Service").GetComponent<UIToggle>();
        m_AgreementToggles[1] = m_AgreementUIRoot.transform.Find("CheckBox Private").GetComponent<UIToggle>();

        m_ServerUIRoot = uniTrsIdx.Find("Server").gameObject;
        m_ServerTrunkBtn = m_ServerUIRoot.transform.Find("Trunk").GetComponent<UIButton>();
        m_ServerReleaseBtn = m_ServerUIRoot.transform.Find("Release").GetComponent<UIButton>();
        m_ServerLiveBtn = m_ServerUIRoot.transform.Find("Live").GetComponent<UIButton>();
    }

    /// <summary>
    /// Handheld.PlayFullScreenMovie takes the path relative to StreamingAssets; the clip is shown
    /// aspect-fit on black with its controls hidden.
    /// </summary>
    void PlayCIMovie()
    {
        FullScreenMovieScalingMode scaling = FullScreenMovieScalingMode.AspectFit;
        Handheld.PlayFullScreenMovie("Video/JaldaVexStudio.mp4", Color.black, FullScreenMovieControlMode.Hidden, scaling);
    }

    /// <summary>
    /// idx indexes InitializeStateMsgs, which holds one entry, so only 0 is in range; any other
    /// value throws ArgumentOutOfRangeException.
    /// </summary>
    public void SetInitStateMsg(int idx)
    {
        if (m_InitMsgLabel)
        {
            m_InitMsgLabel.text = string.Format("{0}\n{1}", m_CurrentPatchString.InitializeMsg,
                m_CurrentPatchString.InitializeStateMsgs[idx]);
        }
    }

    /// <summary>
    /// The label reads "&lt;publisher&gt; - &lt;server type&gt; - &lt;application version&gt;".
    /// </summary>
    public void SetBuildInfoLabel()
    {
        string strPublisher = "[Publisher:" + Singleton<GameMgr>.Instance._BuildSetting.m_PublisherType.ToString() + "] - ";
        string strBuildServer = "[Server:" + Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType.ToString() + "] - ";
        string strBuildVersion = "[Version:" + Application.version + "]";

        m_BuildInfoLabel.text = Singleton<GameMgr>.Instance._BuildSetting.m_PublisherType.ToString()
                               + " - " + Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType.ToString()
                               + " - " + Application.version;
    }

    /// <summary>
    /// Returns true at once for non-guests or when the label is missing. For a guest it shows the
    /// caution text and returns true only after m_FadeTime passes 1.5 seconds, about 91 frames at
    /// 60 fps after the login was seen.
    /// </summary>
    public bool ActiveAccountCaution()
    {
        if (GameMgr.Auth.IsGuest() && m_AccountCautionLabel != null)
        {
            m_AccountCautionLabel.text = UIMgr.GetString("&(UI_ACCOUNT_CAUTION)");
            m_AccountCautionLabel.gameObject.SetActive(true);

            if (m_FadeTime > 1.5f)
            {
                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// A sleepTimeout of -1 is Unity's never-sleep value. The patcher component is added to m_GO if
    /// missing, and the step tables are built before any step can run. When online, Google_All
    /// builds always fetch the server state, and STOVE_All builds fetch it only for the External
    /// server.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        Screen.sleepTimeout = -1;

        m_Patcher = UtilGameObject.GetComponentForce<Patcher>(m_GO);

        InitSteps();
        InitUIFrames();

        GameMgr.Perfomance.InitResolution();

        if (GameMgr.Connection.IsOnline())
        {
            switch (Singleton<GameMgr>.Instance._BuildSetting.m_PublisherType)
            {
                case PublisherType.Google_All:
                    StartCoroutine(CoCheckServerState());
                    break;

                case PublisherType.STOVE_All:
                    if (Singleton<GameMgr>.Instance._BuildSetting.m_BuildServerType == BuildSetting.BuildServerType.External)
                    {
                        StartCoroutine(CoCheckServerState());
                    }
                    break;
            }
        }
        else
        {
            m_ErrorType = ErrorType.Network;
            SetNextStep(Step.Error);
        }
    }
    /// <summary>
    /// Quits when GameMgr.Unity.IsAppCheck fails. It picks the patch strings with an English
    /// fallback, hides the patch, agreement and server panels, clears both agreement toggles and
    /// requests PublisherInit, whose entry action runs on the first Update.
    /// </summary>
    public override void Start()
    {
        base.Start();

        if (!GameMgr.Unity.IsAppCheck())
        {
            Application.Quit();
        }

        string language = Localization.language;
        if (!m_PatchStringTable.ContainsKey(language))
        {
            language = SystemLanguage.English.ToString();
        }

        m_CurrentPatchString = m_PatchStringTable[language];
        m_FadeTime = 0f;
        m_PatchUIRoot.SetActive(false);
        m_AgreementUIRoot.SetActive(false);

        if (m_AgreementToggles[0]) m_AgreementToggles[0].value = false;
        if (m_AgreementToggles[1]) m_AgreementToggles[1].value = false;

        m_ServerUIRoot.SetActive(false);

        SetNextStep(Step.PublisherInit);

        GameMgr.Loading.m_Fade.SetFadeIn(2f, true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    /// <summary>
    /// CheckServerState runs before ProcessStep, so a step it requests is applied in the same
    /// frame.
    /// </summary>
    public override void  Update()
    {
        base.Update();

        if (m_bCanStartToCheckServerState)
        {
            CheckServerState();
        }
        
        ProcessStep();
    }

    /// <summary>
    /// Returns the AND of both agreement toggles; it is true only when both are on.
    /// </summary>
    public bool DoYouAgree()
    {
        bool bAgree = true;

        for (int i = 0; i < 2; ++i)
        {
            bAgree &= m_AgreementToggles[i].value;
        }

        return bAgree;
    }

    #region PatchCode
    /// <summary>
    /// Added or fetched in Awake and shared by the patch steps and UpdateLoadingProgress.
    /// </summary>
    Patcher m_Patcher;
    /// <summary>
    /// False until Step_PatchReady runs; after that it is never cleared in this class.
    /// </summary>
    bool m_bCanStartToCheckServerState;
    /// <summary>
    /// DownloadCnt is formatted with the count and the total as {0} and {1}. The bar fill is count
    /// over total, so 30 of 120 files gives 0.25. A total of 0 gives 0/0 in float arithmetic, which
    /// is NaN.
    /// </summary>
    void UpdateLoadingProgress()
    {
        var cnt = m_Patcher.m_DownloadCount;
        var max = m_Patcher.m_DownloadMax;
        var mb = m_Patcher.DownloadCapcityToMB;

        if (m_DownloadCountLabel)
        {
            m_DownloadCountLabel.text = string.Format(m_CurrentPatchString.DownloadCnt, cnt, max);
        }
        if (m_DownloadFileSizeLabel)
        {
            m_DownloadFileSizeLabel.text = string.Format(m_CurrentPatchString.DownloadFileSize, UIMgr.MakeCommaNum(mb, 2));
        }

        if (m_DownloadSpriteBar)
        {
            m_DownloadSpriteBar.fillAmount = (float)cnt / max;
        }
    }

    #endregion

    #region GameCode
    /// <summary>
    /// Enables or disables all three server choice buttons together.
    /// </summary>
    public void SetActiveServerKindButton(bool active)
    {
        m_ServerTrunkBtn.isEnabled = active;
        m_ServerReleaseBtn.isEnabled = active;
        m_ServerLiveBtn.isEnabled = active;
    }
    #endregion
}


/// <summary>
/// Plain data with no logic. m_PcBaseInfoList starts empty, and m_CachedRaceType starts at 4.
/// </summary>
public class TempProcInfo
{
    public PacketReader m_PacketPcDetailInfo;
    public PcBaseInfo m_PcBaseInfo;//서버에서받은 데이터가 들어간곳..
    public Dictionary<RaceType, PcBaseInfo> m_PcBaseInfoList = new Dictionary<RaceType, PcBaseInfo>();
    public bool m_RequestPcInfoList;
    public bool m_LoginComplete;
    public bool m_FirstCreatePc;
    public bool m_ReconnectBattleMode;
    public int m_BattleLeftTime;
    public uint m_ChatServerChannel;
    public byte m_CachedRaceType = 4;    
}
