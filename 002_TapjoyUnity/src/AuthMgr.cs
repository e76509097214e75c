/*
 * A Unity component that, in Awake, picks one AuthBase backend from the build setting's publisher
 * type and then forwards login, logout, profile, token and push calls to it. When no backend
 * exists, each query falls back to a fixed value: false, an empty list, -1 or an empty string. The
 * component keeps its own LoggedIn and LogoutByUser flags beside the backend. Unity pause and
 * destroy events are relayed to the backend's onPause, onResume and Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class AuthMgr : MonoBehaviour
{
    AuthBase m_AuthBase = null;
    public AuthBase AuthObject { get { return m_AuthBase; } }

    public PublisherType ActivatedAuthType { get; private set; }
    public bool Initialized { get; set; }
    public bool LogoutByUser { get; set; }
    public bool LoggedIn { get; set; }
    public bool m_LoadFromOtherDevice = false;

    void Awake()
    {
        ActivatedAuthType = GameMgr.Instance._BuildSetting.m_PublisherType;
        Debug.LogFormat("Activated auth type : {0}", ActivatedAuthType);

        // Only JALDAVEX and STOVE get a backend. Any other type leaves m_AuthBase null with
        // Initialized true, so every forwarding method becomes a no-op or returns its fallback.
        switch (ActivatedAuthType)
        {
            case PublisherType.PUBLISHER_JALDAVEX:
                m_AuthBase = new AuthJaldavex(ActivatedAuthType); break;
            case PublisherType.PUBLISHER_STOVE:
                // JALDAVEX also starts with Initialized false, the default for the property.
                Initialized = false;
                m_AuthBase = new AuthStove(ActivatedAuthType); break;
            default:
                Initialized = true;
                m_AuthBase = null;
                break;
        }
    }

    void OnApplicationPause(bool pause)
    {
        if (m_AuthBase == null) return;

        if (pause)
            m_AuthBase.onPause();
        else
            m_AuthBase.onResume();
    }
    void OnDestroy()
    {
        if (m_AuthBase != null) m_AuthBase.Destroy();
    }

    public void Clear()
    {
    }
    public void Init()
    {
        if (m_AuthBase == null) return;

        // This class never sets Initialized to true for JALDAVEX or STOVE, so each call reruns the
        // backend Init and resets LoggedIn.
        if (Initialized == false)
        {
            LoggedIn = false;
            m_AuthBase.Init();
        }
    }
    public bool IsGuest()
    {
        if (m_AuthBase == null) return false;

        return m_AuthBase.IsGuest();
    }
    public List<object> GetLoggedInList()
    {
        if (m_AuthBase == null) return new List<object>();

        return m_AuthBase.GetLoggedInList();
    }
    public long GetUserNo()
    {
        if (m_AuthBase == null) return -1;

        return m_AuthBase.UserNo();
    }
    public string GetUserID()
    {
        if (m_AuthBase == null) return string.Empty;

        return m_AuthBase.UserID();
    }
    public void Login(bool guest = false)
    {
        if (m_AuthBase == null) return;

        // The result of Login is ignored, and the Kochava login is reported right away with
        // whatever user ID the backend holds at that moment.
        m_AuthBase.Login(guest);

        GameMgr.Indicator.KochavaLogin(GetUserID());
    }
    public void SetProfile(object profile)
    {
        if (m_AuthBase == null) return;
        m_AuthBase.SetProfile(profile);
    }
    public void SetGameAccessToken(string token)
    {
        if (m_AuthBase == null) return;

        m_AuthBase.SetAccessToken(token);
    }
    public string GetToken()
    {
        if (m_AuthBase == null) return string.Empty;

        return m_AuthBase.Token();
    }
    public void Logout(bool byUser = false)
    {
        // With no backend, Logout only logs a message and leaves both flags unchanged.
        if (m_AuthBase == null)
        {
            LogMgr.Message("AuthMgr::Logout", "m_AuthBase is null.");
        }
        else
        {
            LogMgr.Message("AuthMgr::Logout", "Logged out by {0}.", (byUser ? "user" : "some other reason"));
            // Both flags are updated before the call is passed to the backend.
            LogoutByUser = byUser;
            LoggedIn = false;
            m_AuthBase.Logout(byUser);
        }
    }
    public void Unregister()
    {
        if (m_AuthBase == null) return;

        // Unregister clears LoggedIn but leaves LogoutByUser as it was.
        LogMgr.Message("AuthMgr::Logout", "Logged out by unregister.");
        LoggedIn = false;
        m_AuthBase.Unregister();
    }
    public void SelectRace(long characterNo)
    {
        if (m_AuthBase == null) return;

        m_AuthBase.SelectRace(characterNo);
    }
    public void SetPushNotification(bool set)
    { }
    public void SetPushNotification(PushType pushType)
    {
        // The option is stored before the null check, so it keeps the push type even when there is
        // no backend.
        GameMgr.InGameOption.m_Push = pushType;
        if (m_AuthBase == null) return;

        m_AuthBase.SetPushNotification(pushType);
    }
    public string GetLoginTypeString()
    {
        if (ActivatedAuthType == PublisherType.PUBLISHER_STOVE)
        {
            List<object> loginChannelList = GetLoggedInList();
            // The first entry equal to 0, 1, 2 or 9 decides the result, and other values are
            // skipped. For example, a list of [5, 2] gives "Facebook". An empty list, or one with
            // no match, falls through to "Guest".
            foreach (object channel in loginChannelList)
            {
                // Each entry must be a boxed long; any other boxed type makes this unboxing cast
                // throw InvalidCastException.
                long channelNo = (long)channel;
                switch (channelNo)
                {
                    case 0: return "Guest";
                    case 1: return "Stove";
                    case 2: return "Facebook";
                }

                if (channelNo == 9) return "Google";
            }
            return "Guest";
        }
        else
        {
            // Every publisher other than STOVE, including none, reports "Jaldavex".
            return "Jaldavex";
        }
    }
}
