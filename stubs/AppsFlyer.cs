// Stand-in for the AppsFlyer SDK's AppsFlyer class: init completes; each call and event prints.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { Engine.Print("AppsFlyer.setAppsFlyerKey " + key); }

    public static void setAppID(string appId) { Engine.Print("AppsFlyer.setAppID " + appId); }

    public static void init(string devKey, string callbackObject) { Engine.Print("AppsFlyer.init " + devKey); }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Engine.Print("AppsFlyer.trackRichEvent " + eventName + " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)));
    }
}
