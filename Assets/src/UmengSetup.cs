/*
 * Starts Umeng analytics with the channel from Facade, replays events queued in the static lists
 * before start-up, then waits for Facade to finish initialising before reporting a first launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UmengSetup : MonoBehaviour
{
    /// <summary>
    /// Static, so it reads the same from every instance; set true only after the SDK start call.
    /// </summary>
    public static bool init = false;

	// Use this for initialization
	public void Start()
    {
        Init();
	}

    /// <summary>
    /// eventNameList and parList are parallel: entry i of each forms one event, and a null
    /// dictionary sends the event without parameters.
    /// </summary>
    public static List<string> eventNameList = new List<string>();
    public static List<Dictionary<string, string>> parList = new List<Dictionary<string, string>>();

    public void Init()
    {
        string channel = Facade.Instance.Channel();
        Debug.Log("上传渠道" + channel);
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", channel);
        DontDestroyOnLoad(gameObject);
        init = true;
        Umeng.Analytics.SetLogEnabled(true);
        for (int i = 0; i != eventNameList.Count; ++i)
        {
            if (parList[i] != null)
            {
                Umeng.Analytics.Event(eventNameList[i], parList[i]);
            }
            else
            {
                Umeng.Analytics.Event(eventNameList[i]);
            }
        }
        eventNameList.Clear();
        parList.Clear();
        StartCoroutine(PushLevel());

    }
    IEnumerator PushLevel()
    {
        // WaitUntil polls once per frame, so CallPushLevel runs on the first frame Facade.inited
        // is true.
        yield return new WaitUntil(() => Facade.Instance.inited);
        CallPushLevel();
    }
    public void CallPushLevel()
    {
        // Only a first launch reports user level 0 with the total crown count, plus a levelup
        // event with l set to 1.
        if (Facade.Instance.IsFirstOpenGame)
        {
            PushEventButton.PushUserLevel(0, Facade.Instance.GetAllCrown());
            string eventType = "levelup";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("u", Facade.Instance.GetUserInfo);
            dic.Add("l", "1");
            PushEventButton.PushEvent(eventType, dic);
        }
    }
}
