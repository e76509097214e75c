/*
 * Authentication backend for the Stove SDK, which answers asynchronously. The constructor
 * registers a StoveSDKListener with the SDK. Init, Login, Logout, Unregister, push settings, race
 * selection and pause/resume each send a request through StoveSDK.invoke, mostly with a JSON
 * string built by StoveMiniJSON. Replies come back through the listener, which calls SetProfile
 * and SetAccessToken. Login state is the account type of the last profile, kept in a set. User
 * number, ID and token come from the stored Profile and fall back to -1 or an empty string while
 * none exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// publiser 가 Stove 인 경우 authGame 클래스입니다. 유저의 정보를 세팅합니다.
public class AuthStove : AuthBase
{
    private Profile m_Profile = null;
    /// <summary>
    /// Built at field initialization so the constructor can register it; the properties below
    /// expose the same instances.
    /// </summary>
    StoveCustomListener.StoveSDKListener m_StoveListener = new StoveCustomListener.StoveSDKListener();
    StoveCustomListener.StoveSDKMessageListener m_StoveMessageListener = new StoveCustomListener.StoveSDKMessageListener();
    /// <summary>
    /// Holds the account type of the current profile and is empty when logged out. SetProfile
    /// clears it before adding, so it never holds more than one entry.
    /// </summary>
    HashSet<long> m_IsLogin = new HashSet<long>();

    // Constructors
    public AuthStove(PublisherType type)
        : base(type)
    {
        StoveSDK.addListener(m_StoveListener);
    }

    public StoveCustomListener.StoveSDKListener StoveListener
    {
        get { return m_StoveListener; }
    }

    public StoveCustomListener.StoveSDKMessageListener StoveMessageListener
    {
        get { return m_StoveMessageListener; }
    }

    // 스토브 초기화 설정(임의 설정 방법)
    void InitStove()
    {
        // start_type에 guest, member중에 하나를 입력해 주세요.
        Dictionary<string, object> initParam = new Dictionary<string, object>();
        // The start type is fixed to guest, so INITIALIZE is sent as {"start_type":"guest"}.
        initParam.Add("start_type", "guest");
        string jsonStr = StoveMiniJSON.Json.Serialize(initParam);
        StoveSDK.invoke(StoveSDK.StoveAPI.INITIALIZE, jsonStr);
    }

    // From StartScene.ParseCSV - notifyOK 부분
    public override bool Init()
    {
        if (false == base.Init())
        {
            return false;
        }

        // Clears any earlier session so a repeated Init starts logged out with no profile.
        m_IsLogin.Clear();
        m_Profile = null;

        InitStove();
        return true;
    }

    // From GameMgr.OnDestroy
    public override void Destroy()
    {
        base.Destroy();

        // The SDK is finalized only after the base class has torn down its own state.
        StoveSDK.invoke(StoveSDK.StoveAPI.FINALIZE);
    }

    // From GameMgr.Proc - CheckVersionDone
    public override bool IsLoggedIn()
    {
        if (0 == m_IsLogin.Count)
        {
            return false;
        }
        return true;
    }

    // From Scene_Login - MsgCB_GuestLogin
    public override bool IsGuest()
    {
        // An account type of 0 counts as a guest login.
        return (m_IsLogin.Contains(0));
    }

    // From StoveSDKListener.StovSDKManager.OnStoveSDKListener
    public override List<System.Object> GetLoggedInList()
    { 
        List<System.Object> list = new List<System.Object>();

        // Copies each stored account type into the list as a boxed long; returns an empty list
        // when logged out.
        HashSet<long>.Enumerator ator = m_IsLogin.GetEnumerator();
        while (ator.MoveNext())
        {
            list.Add(ator.Current);
        }

        return list;
    }

    // From NetWorkMgr.Login
    public override bool Login(bool guest = false)
    {
        // A true result only means the AUTO_GUEST_LOGIN request was sent. The login itself
        // completes later, when the listener calls SetProfile.
        if (false == base.Login(guest))
        {
			return false;
		}
		Debug.LogFormat("AuthStove::Try to invoke \"AUTO_GUEST_LOGIN\"");
		StoveSDK.invoke(StoveSDK.StoveAPI.AUTO_GUEST_LOGIN);
        return true;
	}

    // From StartScene.Logout
    public override void Logout(bool byUser=false)
    {
        base.Logout(byUser);
        LogMgr.Message("AuthStove", "StoveSDK.invoke(StoveSDK.StoveAPI.LOGOUT)");
        // Local state is always cleared, but the SDK is told to log out only when the user started
        // the logout.
        m_IsLogin.Clear();
        if (byUser == true)
        {
            StoveSDK.invoke(StoveSDK.StoveAPI.LOGOUT);
        }
    }

    // From Scene_Login - MsgCB_Unregister
    public override void Unregister()
    {
        LogMgr.Message("AuthStove", "Unregister()");
        base.Unregister();

        if (false == IsLoggedIn())
        {
            return;
        }

        MessageBox.Param param = new MessageBox.Param("&(UI_GAMEOPTION_LEAVEGAME)", "&(UI_GAMEOPTION_LEAVEGAMEINFO)", null, MessageBox.MsgBoxStyle.Default, false);
        param += new MessageBox.ButtonInfo(MsgCB_UnregisterOK, string.Empty);
        GameMgr.Message.MessageBoxUI(param, true);
    }

    private void MsgCB_UnregisterOK(Dictionary<MessageMgr.ParamType, object[]> _param)
    {
        LogMgr.Message("AuthStove", "MsgCB_UnregisterOK");
        // The SDK account is unregistered before the game server delete is sent. The SDK's
        // UNREGISTER success reply is handled in the listener by logging out and restarting.
        StoveSDK.invoke(StoveSDK.StoveAPI.UNREGISTER);
        GameMgr.Network.SendAccountDelete((int)ServerType.Game);
    }

    // From CustomListener.StoveSDKManger.StoveRecvLogin
    public override void SetProfile(System.Object profile)
    {
        LogMgr.Message("AuthStove", "SetProfile()");
        // Each call replaces the profile, so a token stored earlier by SetAccessToken is replaced
        // by the one in the dictionary. Init's result is ignored: if a key is missing, that field
        // and every later one keep their defaults. An AccountType left at 0 then counts as a
        // guest.
        m_Profile = new Profile();
        m_Profile.Init(profile as Dictionary<string, object>);

        m_IsLogin.Clear();
		if ( !m_IsLogin.Contains( m_Profile.AccountType ) )
		{
			m_IsLogin.Add( m_Profile.AccountType );
		}

        // After a user-initiated logout, the next profile restarts the game once and clears the
        // flag so later profiles don't restart again.
        if (GameMgr.Auth.LogoutByUser == true)
        {
            Debug.LogFormat("QualaVan Login : UserNo : {0}", GameMgr.Auth.GetUserNo());
            GameMgr.Auth.LogoutByUser = false;
            Singleton<GameMgr>.Instance.RestartGame();
        }
    }

    public override void SetAccessToken(string token)
    {
        // A token can arrive before any profile; a blank profile then holds only the token until
        // SetProfile replaces it.
        if (null == m_Profile)
		{
			m_Profile = new Profile();
		}
        m_Profile.SetGameAccessToken(token);
    }

    public override bool FriendList()
    {
        if (false == base.FriendList())
        {
            return false;
        }

        // The friend methods add nothing here; each returns whatever the base class decides.
        return true;
    }

    public override bool FriendInvite(string url)
    {
        if (false == base.FriendInvite(url))
        {
            return false;
        }

        return true;
    }

    public override bool FriendMessage(int index = -1)
    {
        if (false == base.FriendMessage(index))
        {
            return false;
        }

        return true;
    }

    // From gameMgr.PauseBroadcastProc
    public override void onPause()
    {
        base.onPause();
        StoveSDK.invoke(StoveSDK.StoveAPI.ON_PAUSE);
    }

    // From GameMgr.ResumBroadcastProc
    public override void onResume()
    {
        base.onResume();
        StoveSDK.invoke(StoveSDK.StoveAPI.ON_RESUME);
        // After resuming, REGISTER is sent again only when auth is initialized, logged in and the
        // connection is not suppressing pause checks. The listener resets NoCheckPause on every
        // reply.
        if (GameMgr.Auth.Initialized && GameMgr.Auth.LoggedIn && !GameMgr.Connection.NoCheckPause)
        {
            StoveSDK.invoke(StoveSDK.StoveAPI.REGISTER);
        }
    }
    public override void SetPushNotification(bool set)
    {
        base.SetPushNotification(set);
        Dictionary<string, object> options = new Dictionary<string, object>();
        // Sent as the JSON object {"is_active": set}.
        options.Add("is_active", set);
        string jsonStr = StoveMiniJSON.Json.Serialize(options);
        StoveSDK.invoke(StoveSDK.StoveAPI.SET_PUSH_NOTIFICATION, jsonStr);
    }

    //From OptionUI.OnStovePushSettingDone
    public override void SetPushNotification(PushType pushType)
    {
        base.SetPushNotification(pushType);

        Dictionary<string, object> options1 = new Dictionary<string, object>();
        Dictionary<string, object> options2 = new Dictionary<string, object>();

        // Type 1 carries the general push flag and type 2 the second flag. For example,
        // JustDaytime sends {"type":1,"value":"Y"} and then {"type":2,"value":"N"}. Off sends only
        // type 1 with "N", leaving type 2 unchanged.
        switch( pushType )
        {
        case PushType.On:
            options1.Add("type", 1);
			options1.Add("value", "Y");
			options2.Add("type", 2);
			options2.Add("value", "Y");
            break;
        case PushType.JustDaytime:
            options1.Add("type", 1);
			options1.Add("value", "Y");
			options2.Add("type", 2);
			options2.Add("value", "N");
            break;
        case PushType.Off:
            options1.Add("type", 1);
			options1.Add("value", "N");
            break;
        default:
            {
                // 예상하지 못한 타입이 들어왔으니 리턴
                return;
            }            
        }

        // Each non-empty set of options is its own SET_MEMBER_PUSH_AGREEMENT request, with type 1
        // always sent first.
        if( 0 < options1.Count )
        {
			string jsonStr = StoveMiniJSON.Json.Serialize(options1);
			StoveSDK.invoke(StoveSDK.StoveAPI.SET_MEMBER_PUSH_AGREEMENT, jsonStr);
        }

        if( 0 < options2.Count )
        {
			string jsonStr = StoveMiniJSON.Json.Serialize(options2);
			StoveSDK.invoke(StoveSDK.StoveAPI.SET_MEMBER_PUSH_AGREEMENT, jsonStr);
        }
    }

    // From SelectRace.ReloadCharacter
    public override void SelectRace(long characterNo)
    {
        base.SelectRace(characterNo);

        Dictionary<string, object> initParam = new Dictionary<string, object>();
        // Sent as {"character_no": characterNo}. The listener's CHARACTER success handler then
        // sends REGISTER and the market and push queries.
        initParam.Add("character_no", characterNo);
        string jsonStr = StoveMiniJSON.Json.Serialize(initParam);
        StoveSDK.invoke(StoveSDK.StoveAPI.CHARACTER, jsonStr);
    }

    // From ClearMgr.IngameClass - OnClickSetText
    public override long UserNo()
    {
        if (null == m_Profile)
		{
			// -1 means no profile has been received yet.
			return -1;
		}
		return m_Profile.MemberNo;
    }

    public override string UserID()
    {
		if (null == m_Profile)
		{
			return string.Empty;
		}
		return m_Profile.MemberID;
    }

    public override string Token()
    {
        if (null == m_Profile)
		{
			return string.Empty;
		}
		return m_Profile.GameAccessToken;
    }

    // Internal Type
    class Profile
    {
        public long MemberNo { get; private set; }
        public string MemberID { get; private set; }
        public string ProfileImgURL { get; private set; }
        public string Nickname { get; private set; }
        public long AccountType { get; private set; }
        public string GameAccessToken { get; private set; }

        public Profile()
        {
        }

        /// <summary>
        /// Reads six keys in a fixed order and returns false at the first missing one; properties
        /// read before that point keep their new values. member_no and account_type are unboxed
        /// with (long), so a value boxed as any other type throws InvalidCastException. The string
        /// fields use "as", so a non-string value becomes null.
        /// </summary>
        public bool Init(Dictionary<string, object> dicProfile)
        {
            if (null == dicProfile)
            {
                return false;
            }

            System.Object oResult = null;

			if (false == dicProfile.TryGetValue("member_no", out oResult))
			{
				return false;
			}
			MemberNo = (long)oResult;
			LogMgr.Message("AuthStove", "MemberNo : {0}", MemberNo);

			if (false == dicProfile.TryGetValue("member_id", out oResult))
			{
				return false;
			}
            MemberID = (oResult as string);
            LogMgr.Message("AuthStove","MemberID : {0}", MemberID);

			if (false == dicProfile.TryGetValue("profile_img_url", out oResult))
			{
				return false;
			}
            ProfileImgURL = oResult as string;
            LogMgr.Message("AuthStove", "ProfileImgURL : {0}", ProfileImgURL);

			if (false == dicProfile.TryGetValue("nickname", out oResult))
			{
				return false;
			}
            Nickname = oResult as string;
            LogMgr.Message("AuthStove", "Nickname : {0}", Nickname);

			if (false == dicProfile.TryGetValue("account_type", out oResult))
			{
				return false;
			}
            AccountType = (long)oResult;
            LogMgr.Message("AuthStove", "AccountType : {0}", AccountType);

			if (false == dicProfile.TryGetValue("game_access_token", out oResult))
			{
				return false;
			}
            GameAccessToken = oResult as string;
            // Only the token's arrival is logged, never its value.
            LogMgr.Message("AuthStove", "GameAccessToken received");
            return true;
        }

        public void SetGameAccessToken(string token)
        {
            // Changes only the token; every other field keeps its value.
            GameAccessToken = token;
        }
    }
}
