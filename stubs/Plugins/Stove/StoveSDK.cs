// Stand-in for the Stove SDK (StoveSDK, StoveSDKListener, StoveLogger): calls are answered locally through the registered listeners; sign-in gives a local test account, billing answers unpaid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class StoveSDK
{
    /// <summary>Name of the object whose StoveSDKListener receives the SDK's answers.</summary>
    public const string ListenerObjectName = "StoveSDKListener";

    public interface IStoveSDKListener
    {
        void OnStoveSDKListener(string result);
    }

    public interface IStoveSDKMessageListener
    {
        void OnStoveSDKMessageListener(string result);
    }

    public enum StoveAPI
    {
        INITIALIZE = 1,
        FINALIZE,
        LOGIN,
        AUTO_GUEST_LOGIN,
        AUTO_MEMBER_LOGIN,
        LOGOUT,
        RE_LOGIN,
        REGISTER,
        UNREGISTER,
        CHARACTER,
        LAUNCH_UI,
        OPEN_ADDITION_URL,
        MARKET_NATION,
        MARKET_GET_ITEM_LIST,
        PURCHASE,
        SET_PUSH_NOTIFICATION,
        CHECK_MEMBER_PUSH_AGREEMENT,
        SET_MEMBER_PUSH_AGREEMENT,
        GET_MEMBER_PUSH_INFO,
        SET_MEMBER_PUSH_INFO,
        ON_PAUSE,
        ON_RESUME,
        GetPermission,
        LaunchStoreProductPage,
        PurchaseItem = PURCHASE,
        StoveGetPushState = GET_MEMBER_PUSH_INFO,
    }

    public enum StoveLaunchUI
    {
        ACCEPT_AGREEMENT = 1,
        CS_REPORT,
        POPUP_NOTICE,
        Settings,
        Coupon,
        JoinMember,
        UserCenter,
        Help,
        Cs,
        Notice,
        Connect,
        GameGuide,
    }

    /// <summary>Account authority levels the game compares its account level with.</summary>
    public static class StoveAuthPolicyType
    {
        public const byte StartedTest = 1;
    }

    /// <summary>The local test account that sign-in answers with.</summary>
    public static long TestMemberNo = 10001;
    public static string TestMemberId = "local-tester";
    public static string TestNickname = "LocalTester";

    /// <summary>Purchases answer "cancelled" unless a test sets this.</summary>
    public static bool PurchaseApproved = false;

    static readonly List<IStoveSDKListener> s_Listeners = new List<IStoveSDKListener>();
    static readonly Queue<string> s_Pending = new Queue<string>();

    static string s_AccessToken;
    static bool s_PushActive = true;
    static string s_ServicePush = "Y";
    static string s_NightPush = "Y";

    /// <summary>Registers the listener; one of the same class registered before (by an earlier game start) is replaced.</summary>
    public static void addListener(IStoveSDKListener listener)
    {
        if (listener == null) return;
        s_Listeners.RemoveAll(l => l.GetType() == listener.GetType());
        s_Listeners.Add(listener);
    }

    public static void invoke(StoveAPI api)
    {
        invoke(api, null);
    }

    /// <summary>Handles the call; its answer reaches the listeners on a later frame (through StoveSDKListener), as the SDK's would.</summary>
    public static void invoke(StoveAPI api, string json)
    {
        Dictionary<string, object> param = string.IsNullOrEmpty(json) ? null : StoveMiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
        Dictionary<string, object> answer = Answer(api, param ?? new Dictionary<string, object>());
        if (answer == null) return;
        if (!answer.ContainsKey("return_code")) answer["return_code"] = 0L;
        answer["api_id"] = (long)api;
        s_Pending.Enqueue(StoveMiniJSON.Json.Serialize(answer));
    }

    /// <summary>The answer to a call, or null for calls the SDK does not answer.</summary>
    static Dictionary<string, object> Answer(StoveAPI api, Dictionary<string, object> param)
    {
        Dictionary<string, object> r = new Dictionary<string, object>();
        switch (api)
        {
            case StoveAPI.INITIALIZE:
                return r;
            case StoveAPI.FINALIZE:
                return null;
            case StoveAPI.LOGIN:
            case StoveAPI.AUTO_MEMBER_LOGIN:
            case StoveAPI.AUTO_GUEST_LOGIN:
                s_AccessToken = Guid.NewGuid().ToString("N");
                r["login_info"] = Profile(api == StoveAPI.AUTO_GUEST_LOGIN ? 0L : 1L);
                return r;
            case StoveAPI.REGISTER:
                if (s_AccessToken != null) r["game_access_token"] = s_AccessToken;
                return r;
            case StoveAPI.LOGOUT:
                // Signing out is local; the SDK only calls back when the user logs out from its own pages.
                s_AccessToken = null;
                return null;
            case StoveAPI.UNREGISTER:
                s_AccessToken = null;
                TestMemberNo++;
                return r;
            case StoveAPI.MARKET_NATION:
                r["nation"] = Nation();
                return r;
            case StoveAPI.MARKET_GET_ITEM_LIST:
                r["context"] = new Dictionary<string, object> { { "item_info", new List<object>() } };
                return r;
            case StoveAPI.PURCHASE:
                if (!PurchaseApproved)
                {
                    r["return_code"] = 31001L; // cancelled by the user: nothing is paid
                    return r;
                }
                r["order_id"] = Guid.NewGuid().ToString("N");
                r["payload"] = param.ContainsKey("payload") ? param["payload"] : "";
                return r;
            case StoveAPI.SET_PUSH_NOTIFICATION:
                if (param.ContainsKey("is_active")) s_PushActive = Convert.ToBoolean(param["is_active"], CultureInfo.InvariantCulture);
                return r;
            case StoveAPI.CHECK_MEMBER_PUSH_AGREEMENT:
                r["is_active"] = s_PushActive ? "true" : "false";
                return r;
            case StoveAPI.SET_MEMBER_PUSH_AGREEMENT:
                if (param.ContainsKey("type") && param.ContainsKey("value"))
                {
                    long type = Convert.ToInt64(param["type"], CultureInfo.InvariantCulture);
                    string value = param["value"] as string;
                    if (type == 1) s_ServicePush = value;
                    else if (type == 2) s_NightPush = value;
                }
                return r;
            case StoveAPI.GET_MEMBER_PUSH_INFO:
                r["member_push_info"] = new Dictionary<string, object>
                {
                    { "game_service_push_yn", s_ServicePush },
                    { "game_service_push_night_yn", s_NightPush },
                };
                return r;
            case StoveAPI.ON_PAUSE:
            case StoveAPI.ON_RESUME:
                return null;
            default:
                // CHARACTER, OPEN_ADDITION_URL, permissions, store page, ...: accepted.
                return r;
        }
    }

    static Dictionary<string, object> Profile(long accountType)
    {
        return new Dictionary<string, object>
        {
            { "member_no", TestMemberNo },
            { "member_id", TestMemberId },
            { "profile_img_url", "" },
            { "nickname", TestNickname },
            { "account_type", accountType },
            { "game_access_token", s_AccessToken },
        };
    }

    static string Nation()
    {
        try
        {
            string code = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            if (!string.IsNullOrEmpty(code) && code.Length == 2) return code;
        }
        catch (ArgumentException) { }
        return "US";
    }

    /// <summary>Host part (not an SDK API): forgets listeners, waiting answers and the session, as a new process would (between tests).</summary>
    public static void ResetLocalState()
    {
        s_Listeners.Clear();
        s_Pending.Clear();
        s_AccessToken = null;
        s_PushActive = true;
        s_ServicePush = "Y";
        s_NightPush = "Y";
        PurchaseApproved = false;
    }

    /// <summary>Hands the answers waiting at the start of the frame to the listeners (called by StoveSDKListener each frame); calls made by the listeners are answered next frame.</summary>
    internal static void Deliver()
    {
        for (int n = s_Pending.Count; n > 0 && s_Pending.Count > 0; n--)
        {
            string result = s_Pending.Dequeue();
            foreach (IStoveSDKListener l in s_Listeners.ToArray()) l.OnStoveSDKListener(result);
        }
    }
}

/// <summary>Receiver object of the SDK's answers: passes them to the registered listeners on its Update.</summary>
public class StoveSDKListener : MonoBehaviour
{
    // the SDK's receiver lives as long as the app, across scene loads
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        StoveSDK.Deliver();
    }
}

public static class StoveLogger
{
    public static void logStart(string message) { Debug.Log("[Stove] start " + message); }
    public static void logEnd(string message) { Debug.Log("[Stove] end " + message); }
}
