// Stand-in for the Kochava SDK (Kochava component, KochavaUnity.Tracker): accepts its settings and tracking calls and does nothing else.
using System.Collections.Generic;
using UnityEngine;

public class Kochava : MonoBehaviour
{
    public string kochavaAppGUID_iOS = "";
    public string kochavaAppGUID_Android = "";
}

namespace KochavaUnity
{
    public static class Tracker
    {
        public static void SendIdentityLink(Dictionary<string, string> identityLink) { }

        public static void SendEvent(string eventName, string eventData) { }
    }
}
