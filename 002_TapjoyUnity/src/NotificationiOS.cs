/*
 * iOS implementation of NotificationBase whose methods do nothing; both LocalNotification
 * overloads return false, so callers see scheduling fail.
 */
using UnityEngine;

/// <summary>
/// iOS 버전
/// </summary>
public class NotificationiOS : NotificationBase
{
    public NotificationiOS()
    {
    }

    /// <summary>
    /// Reports success although nothing is prepared.
    /// </summary>
    override public bool Init()
    {
        return true;
    }

    override public void Destroy()
    {
    }

    override public void Update()
    {
    }

    override public bool LocalNotification(int id, string title, string body, string slider, int seconds)
    {
        return false;
    }

    override public bool LocalNotification(int id, string title, string body, string slider, System.DateTime dateTime)
    {
        return false;
    }

    override public void CancelNotification(int id)
    {
    }

    override public void CancelAllNotification()
    {
    }
}
