// Stands in for the local notification plug-in's Java class (net.agasper.unitynotification.UnityNotificationManager),
// which the game reaches through AndroidJavaClass: it keeps the notifications scheduled, as the device would.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UnityNotificationManager
{
    public const string JavaClass = "net.agasper.unitynotification.UnityNotificationManager";

    public class Scheduled
    {
        public int Id;
        public DateTime At;
        public string Title, Body;
    }

    /// <summary>The notifications waiting on the device, by id.</summary>
    public static readonly Dictionary<int, Scheduled> Pending = new Dictionary<int, Scheduled>();

    /// <summary>Host part: answers the game's calls to the Java class from now on, with nothing scheduled.</summary>
    public static void Install()
    {
        Pending.Clear();
        AndroidJavaObject.JavaStandIns[JavaClass] = CallStatic;
    }

    /// <summary>SetNotification(id, delay ms, title, body, ticker, ...), CancelNotification(id), CancelAll().</summary>
    static object CallStatic(string method, object[] args)
    {
        switch (method)
        {
            case "SetNotification":
                int id = (int)args[0];
                Pending[id] = new Scheduled { Id = id, At = DateTime.Now.AddMilliseconds((long)args[1]), Title = (string)args[2], Body = (string)args[3] };
                break;
            case "CancelNotification":
                Pending.Remove((int)args[0]);
                break;
            case "CancelAll":
                Pending.Clear();
                break;
            default:
                throw new NotSupportedException(JavaClass + "." + method);
        }
        return null;
    }
}
