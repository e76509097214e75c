using UnityEngine;



public class UnityMgr : MonoBehaviour
{
    public enum NetworkState : int
    {
        Wifi = 0,
        LTE = 1,
        Max,
    }

    // player ref
    public ReportCrash              _ReportCrash;

    //
    // Manager (Y)
    //

    public NotificationMgr          _NotificationMgr          = new NotificationMgr();
    public PerformanceMgr           _PerformanceMgr           = new PerformanceMgr();
    public ResourceMgr              _ResourceMgr              = new ResourceMgr();
    public InputMgr                 _InputMgr                 = new InputMgr();
    public WebViewMgr               _WebViewMgr               = new WebViewMgr();

    // Use this for initialization
    void Awake()
    {
        Init();
    }

    void OnApplicationPause(bool pause)
    {
        if (_NotificationMgr != null)
        {
            _NotificationMgr.ApplicationPause(pause);
        }
    }

    void OnDestroy()
    {
        _InputMgr.Destroy();
        _PerformanceMgr.Destroy();
        _NotificationMgr.Destroy();
    }

    public void Clear()
    {
        _InputMgr.Clear();
        _ResourceMgr.Clear();
        _PerformanceMgr.Clear();
        _NotificationMgr.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        _NotificationMgr.Update();
        _PerformanceMgr.Update();
        _ResourceMgr.Update();
        _InputMgr.Update();
    }

    void Init()
    {
        _ReportCrash = UtilGameObject.GetComponentForce<ReportCrash>(gameObject);

        _NotificationMgr.Init();
        _PerformanceMgr.Init();
        _ResourceMgr.Init();
        _InputMgr.Init();
    }

    public void RestartGame()
    {
        Init();
    }

    // func
    public bool IsAppCheck()
    {
        if (Application.genuineCheckAvailable)
            return Application.genuine;
        return true;
    }

    public void StartIndicator()
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
        Handheld.StartActivityIndicator();
    }

    public void StopIndicator()
    {
        Handheld.StopActivityIndicator();
    }

    public void Vibrate()
    {
        Handheld.Vibrate();
    }

    public void SecurityGenerator()
    {
        SecurityBase _SecurityBase = null;

#if UNITY_ANDROID
        _SecurityBase = UtilGameObject.GetComponentForce<SecurityAndroid>(gameObject);
#elif UNITY_IPHONE
        _SecurityBase = UtilGameObject.GetComponentForce<SecurityIOS>(gameObject);
#endif
        if (null != _SecurityBase)
        {
            StartIndicator();
            StartCoroutine(_SecurityBase.CoGenderatorLocalFile());
            StopIndicator();
        }
    }

    public UnityMgr.NetworkState GetNetworkState()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return UnityMgr.NetworkState.LTE;
        }
        else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return UnityMgr.NetworkState.Wifi;
        }

        return UnityMgr.NetworkState.Max;
    }
}
