// Stand-in for the AppsFlyer attribution plug-in (global AppsFlyer). There is no AppsFlyer server: it records
// the dev key, app id and each rich event with its values, and logs them.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static string DevKey, AppId, CallbackObject;
    public static bool Started;
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void setAppsFlyerKey(string key) { DevKey = key; }
    public static void setAppID(string appId) { AppId = appId; }

    public static void init(string devKey, string callbackObject)
    {
        DevKey = devKey;
        CallbackObject = callbackObject;
        Started = true;
        Debug.Log("[AppsFlyer] init " + AppId);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
        Debug.Log("[AppsFlyer] event " + eventName);
    }
}
