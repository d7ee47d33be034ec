/*
 * Starts AppsFlyer tracking, then sends the rich events queued in two static lists before
 * start-up, and keeps this object alive across scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class AppsFlyerSetup : MonoBehaviour {

    public static bool inited = false;
    public static List<Dictionary<string,string>> parList = new List<Dictionary<string, string>>();
    public static List<string> eventNameList = new List<string>();

    public void Init()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("com.example.jrtt");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");

        inited = true;
        // Entries at the same index in eventNameList and parList form one event, so both lists
        // must hold the same count.
        for (int i = 0; i != parList.Count; ++i)
        {
            AppsFlyer.trackRichEvent(eventNameList[i], parList[i]);
        }

        DontDestroyOnLoad(this.gameObject);
    }
}
