/*
 * Login-screen button handlers that pick a server (Dev, Release or Live) and connect, send the
 * account agreement and device info, and override the game ID used for login and crash reports.
 */
using UnityEngine;

public class UIEventLogin : MonoBehaviour
{
    public UIEventLogin()
    {
    }

    private void Awake()
    {
        Debug.Log("UIEventLogin");
        // Only logs when the game manager singleton already exists; nothing else depends on this
        // check.
        if (null != Singleton<GameMgr>.Instance)
        {
            Debug.Log("Game Start");
        }
    }

    private void Start()
    {
    }

    public void Callback_Connect()
    {
        GameMgr.Connection.Connect(BuildSetting.BuildServerType.Dev);
        // Hides the server-kind buttons once a connection is started, so a second server can't be
        // picked.
        GameMgr.ProcLogin.SetActiveServerKindButton(false);
    }

    public void Callback_ConnectRelease()
    {
        GameMgr.Connection.Connect(BuildSetting.BuildServerType.Release);
        GameMgr.ProcLogin.SetActiveServerKindButton(false);
    }

    public void Callback_ConnectLive()
    {
        GameMgr.Connection.Connect(BuildSetting.BuildServerType.Live);
        GameMgr.ProcLogin.SetActiveServerKindButton(false);
    }

    public void Callback_Agreement()
    {
        // Both messages are sent only when DoYouAgree returns true; otherwise nothing is sent.
        if (GameMgr.ProcLogin.DoYouAgree())
        {
            GameMgr.Network.SendAccountAgreement(2);
            GameMgr.Network.SendAccountClientSystemInfo(2, SystemInfo.deviceModel, SystemInfo.deviceName, SystemInfo.graphicsDeviceVendor, SystemInfo.operatingSystem, SystemInfo.processorType);
        }
    }

    public void Callback_DebugChangeID(string strID)
    {
        // A null or empty argument falls back to the device's unique identifier, so the connection
        // and the crash reporter always get the same non-empty ID.
        string id = string.IsNullOrEmpty(strID) ? SystemInfo.deviceUniqueIdentifier : strID;
        GameMgr.Connection.m_GameID = id;
        GameMgr.Unity._ReportCrash.ID = id;
    }
}
