/*
 * Android implementation of NotificationBase that forwards scheduling and cancelling to a Java
 * plugin class through AndroidJavaClass static calls. Init reads the device API level and picks a
 * scheduling mode. LocalNotification passes that mode on every call, so Init has to run first.
 */
using UnityEngine;

/// <summary>
/// 안드로이드 버전
/// </summary>
public class NotificationAndroid : NotificationBase
{
    /// <summary>
    /// Chosen once in Init and sent as an int with each scheduled notification.
    /// </summary>
    private NotificationExecuteMode m_NotiType;

    /// <summary>
    /// Java class that receives every static call; the second name is passed to it along with each
    /// notification.
    /// </summary>
    private readonly string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
    private readonly string mainActivityClassName = "com.stove.stovesdk.plugin.StoveSDKPluginActivity";

    public enum NotificationExecuteMode
    {
        Inexact = 0,
        Exact = 1,
        ExactAndAllowWhileIdle = 2
    }

    public override bool Init()
    {
        // Takes the three characters after the first hyphen in the OS string as the API level,
        // e.g. "-23 (" gives "23 ", which parses as 23. The thresholds 23 and 19 then choose the
        // mode.
        int apiLevel = int.Parse(SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.IndexOf("-") + 1, 3));

        if (apiLevel >= 23)
        {
            m_NotiType = NotificationExecuteMode.ExactAndAllowWhileIdle;
        }
        else if (apiLevel >= 19)
        {
            m_NotiType = NotificationExecuteMode.Exact;
        }
        else
        {
            m_NotiType = NotificationExecuteMode.Inexact;
        }

        Debug.LogFormat("NotificationType : {0}", m_NotiType);

        return true;
    }

    public override void Destroy()
    {

    }

    public override void Update()
    {

    }

    public override bool LocalNotification(int id, string title, string body, string slider, int seconds)
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);

        if (null != pluginClass)
        {            
            System.DateTime pushSendDate = System.DateTime.Now + System.TimeSpan.FromSeconds(seconds);
            // The delay goes over in milliseconds as a long, e.g. 90 s becomes 90000. The ID is
            // the same one later passed to CancelNotification.
            pluginClass.CallStatic("SetNotification", (int)id, (long)seconds * 1000L, title, body, slider, 1, 1, 1, "ic_large", "ic_small", 0xFFFFFF, (int)m_NotiType, mainActivityClassName);
            Debug.LogFormat("Push has been reserved : {0}", pushSendDate);
            return true;
        }

        Debug.LogFormat( "pluginClass({0}) is null!!!!", fullClassName );

        return false;
    }

    public override bool LocalNotification(int id, string title, string body, string slider, System.DateTime dateTime)
    {
        // Turns the absolute time into whole seconds from now, truncated toward zero; a time
        // already past gives a negative delay.
        System.TimeSpan term = dateTime - System.DateTime.Now;
        return LocalNotification(id, title, body, slider, (int)term.TotalSeconds);
    }

    public override void CancelNotification(int id)
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
        if (null != pluginClass)
        {
            pluginClass.CallStatic("CancelNotification", (int)id);
        }
    }

    public override void CancelAllNotification()
    {
        AndroidJavaClass pluginClass = new AndroidJavaClass(fullClassName);
        if (null != pluginClass)
        {
            pluginClass.CallStatic("CancelAll");
        }
    }
}
