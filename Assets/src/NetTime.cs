/*
 * Gets the current time from up to three web services in turn and hands it to a callback, with a
 * lazily created singleton that persists across scenes running the coroutine. GetTime starts
 * GetServerTime on that instance. The second service is tried only when the first returns a
 * transport error, and the third only when the second does. A parse failure at any step ends the
 * chain and is reported as an event. The two fallback results are shifted by an offset stored in
 * PlayerPrefs, netnowtime holds the latest reading, and jh turns a result into the sync flag,
 * expiration resets and a one-shot onRequestFinish notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;
/// <summary>
/// Shape of the first service's JSON reply for JsonUtility; every field is a string, and
/// GetServerTime reads only datetime and utc_offset.
/// </summary>
[Serializable]
public class WorldTimeApiData
{
    public string week_number;
    public string utc_offset;
    public string unixtime;
    public string timezone;
    public string dst_until;
    public string dst_from;
    public string dst;
    public string day_of_year;
    public string day_of_week;
    public string datetime;
    public string abbreviation;
}
/// <summary>
/// Reply of the second service; only sysTime1 is read, as a digit run laid out yyyyMMddHHmmss.
/// </summary>
[Serializable]
public class SuningData
{
    public string sysTime2;
    public string sysTime1;
}
/// <summary>
/// Reply of the third service; the timestamp is in data.t as milliseconds since the Unix epoch.
/// </summary>
[Serializable]
public class TaoBaoData
{
    public string api;
    public string v;
    public string[] ret;
    public TaoDaoDateTime data;

}
[Serializable]
public class TaoDaoDateTime
{
    public string t;
}
public class NetTime : MonoBehaviour
{
    /// <summary>
    /// jh invokes this once with the request outcome and the sync flag and then clears it, so each
    /// subscriber hears about a single result.
    /// </summary>
    public event Action<bool, bool> onRequestFinish;
    /// <summary>
    /// Clears requesting and sets _sync only when b is true and dateTime is within one hour of the
    /// local clock in either direction: 30 minutes ahead counts as synced, 90 minutes behind does
    /// not. On success it also resets the heart and revive expirations whose stored values, read as
    /// ticks, lie before dateTime.
    /// </summary>
    void jh(bool b, DateTime dateTime)
    {
        requesting = false;
        if (!b)
        {
            _sync = false;
        }
        else if (dateTime > DateTime.Now ? (dateTime - DateTime.Now).TotalHours > 1 : (DateTime.Now - dateTime).TotalHours > 1) 
        {
            _sync = false;
        }
        else
        {
            _sync = true;
        }
        if (b)
        {
            if(dateTime > new DateTime(Facade.Instance.ExpirationTime4Heart))
            {
                Facade.Instance.ResetExpirationTime4Heart();
            }
            if (dateTime > new DateTime(Facade.Instance.ExpirationTime4Revive))
            {
                Facade.Instance.ResetExpirationTime4Revive();
            }
        }
        if (onRequestFinish != null)
        {
            onRequestFinish(b, _sync);
            onRequestFinish = null;
        }
    }
    static NetTime _ins;
    /// <summary>
    /// Adding the component to the new active GameObject runs its Awake immediately, which sets
    /// inited and _ins, so the first call already returns the new instance.
    /// </summary>
    public static NetTime Instance
    {
        get
        {
            if (!inited)
            {
                GameObject timeObj = new GameObject("NetTime");
                timeObj.AddComponent<NetTime>();
            }
            return _ins;
        }
    }
    static bool inited;
    /// <summary>
    /// Static, so the offset is loaded or computed once per process and shared by every request.
    /// </summary>
    static TimeSpan timeOffset;
    static bool timeOffsetInited = false;
    bool requesting = false;
    private bool _sync = false;

    public DateTime netnowtime;
    /// <summary>
    /// Does nothing while logging is enabled; otherwise it drops the sync state, so GetSync reports
    /// false until jh runs again.
    /// </summary>
    public void ClearSyncData()
    {
        if (Facade.LogEnabled)
        {
            return;
        }
        _sync = false;
        requesting = false;
    }

    /// <summary>
    /// Logging forces this to true, so builds with logging on behave as synced.
    /// </summary>
    public bool GetSync 
    {
        get
        {
            if (Facade.LogEnabled)
            {
                return true;
            }
            return _sync;
        }
    }
    /// <summary>
    /// Reading this resets netnowtime to the local clock as a side effect, and it always returns
    /// true.
    /// </summary>
    public bool Sync
    {
        get
        {
            netnowtime = DateTime.Now;
            return true;
        }
    }

    public bool finished
    {
        get { return !requesting; }
    }

    /// <summary>
    /// Registers this object as the singleton and seeds netnowtime through Sync; DontDestroyOnLoad
    /// keeps it through scene loads.
    /// </summary>
    void Awake()
    {
        inited = true;
        _ins = this;
        bool xx = Sync;

        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// A null callback starts nothing. Going through Instance first makes sure _ins exists before
    /// it owns the coroutine.
    /// </summary>
    public static void GetTime(Action<bool, DateTime> afterAction)
    {
        if (afterAction != null)
        {
            Instance.StartCoroutine(_ins.GetServerTime(afterAction));
        }
    }
    /// <summary>
    /// Waits one frame, then reports through afterAction; with no network it reports false along
    /// with the local time read at the start.
    /// </summary>
    IEnumerator GetServerTime(Action<bool, DateTime> afterAction)
    {
        yield return null;
        DateTime NowDate = DateTime.Now;
        
        bool success = false;
        
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            WWW www = new WWW("https://worldtimeapi.org/api/ip");
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                try
                {
                    if (Facade.LogEnabled)
                    {
                        Debug.Log(www.text);
                    }
                    WorldTimeApiData temp = JsonUtility.FromJson<WorldTimeApiData>(www.text);
                    // The offset is stripped before splitting so its own '-' and ':' add no
                    // pieces; a value shaped YYYY-MM-DDThh:mm:ss.ffffff+hh:mm splits into year,
                    // month, day, hour, minute and fractional seconds, and the seconds are parsed
                    // with the invariant culture.
                    string[] str = temp.datetime.Replace(temp.utc_offset, "").Split('-', ':', 'T');
                    NowDate = new DateTime(int.Parse(str[0]), int.Parse(str[1]), int.Parse(str[2]),
                        int.Parse(str[3]), int.Parse(str[4]), 0).AddSeconds(double.Parse(str[5], CultureInfo.InvariantCulture));
                    success = true;
                    Debug.Log(NowDate);
                    netnowtime = NowDate;

                }
                catch (Exception err)
                {
                    Debug.LogWarning(err);
                    // A parse failure here ends the chain, because the fallbacks are tried only on
                    // a transport error.
                    PushEventButton.PushEvent(PushEventButton.PushEventType.NetTimeFailed.ToString(), new Dictionary<string, string> { { "r", "wta+" + www.text } });
                    success = false;
                }

            }
            else
            {
                www = new WWW("https://quan.suning.com/getSysTime.do");
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    try
                    {
                        if (Facade.LogEnabled)
                        {
                            Debug.Log(www.text);
                        }
                        SuningData testData1 = JsonUtility.FromJson<SuningData>(www.text);
                        // sysTime1 is cut at fixed positions: characters 0-3 give the year, 4-5
                        // the month, 6-7 the day, 8-9 the hour, 10-11 the minute and 12-13 the
                        // second.
                        NowDate = new DateTime(int.Parse(testData1.sysTime1.Substring(0, 4)), int.Parse(testData1.sysTime1.Substring(4, 2)), int.Parse(testData1.sysTime1.Substring(6, 2)),
                        int.Parse(testData1.sysTime1.Substring(8, 2)), int.Parse(testData1.sysTime1.Substring(10, 2)), int.Parse(testData1.sysTime1.Substring(12, 2)));
                        success = true;
                        // The first successful fallback in a process loads the stored offset or,
                        // if none is stored, records server minus local time in ticks. Because
                        // that same offset is then subtracted, the very first recording yields the
                        // local clock reading, and later launches yield the server time shifted by
                        // the saved difference.
                        if (!timeOffsetInited)
                        {
                            if (PlayerPrefs.GetString("TimeOffset") == "")
                            {
                                timeOffset = NowDate - DateTime.Now;
                                PlayerPrefs.SetString("TimeOffset", timeOffset.Ticks.ToString());
                            }
                            else
                            {
                                timeOffset = new TimeSpan(long.Parse(PlayerPrefs.GetString("TimeOffset")));
                            }
                            timeOffsetInited = true;
                        }
                        NowDate -= timeOffset;
                        netnowtime = NowDate;
                        if (Facade.LogEnabled)
                        {
                            Debug.Log(NowDate);
                        }

                    }
                    catch
                    {
                        PushEventButton.PushEvent(PushEventButton.PushEventType.NetTimeFailed.ToString(), new Dictionary<string, string> { { "r", "sn+" + www.text } });
                        success = false;
                    }
                }
                else
                {
                    www = new WWW("https://api.m.taobao.com/rest/api3.do?api=mtop.common.getTimestamp");
                    yield return www;
                    Debug.Log(www.text);
                    if (string.IsNullOrEmpty(www.error))
                    {
                        try
                        {
                            TaoBaoData temp = JsonUtility.FromJson<TaoBaoData>(www.text);
                            // success is set before parsing, and the catch resets it if parsing
                            // throws.
                            success = true;
                            // Integer division drops the milliseconds: t = 1500 adds one second.
                            // The epoch is converted to local time first, so the result is local.
                            NowDate = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(long.Parse(temp.data.t) / 1000);
                            // Same offset handling as the second service, with the subtraction
                            // repeated in both branches.
                            if (!timeOffsetInited)
                            {
                                if (PlayerPrefs.GetString("TimeOffset") == "")
                                {
                                    timeOffset = NowDate - DateTime.Now;
                                    PlayerPrefs.SetString("TimeOffset", timeOffset.Ticks.ToString());
                                }
                                else
                                {
                                    timeOffset = new TimeSpan(long.Parse(PlayerPrefs.GetString("TimeOffset")));
                                }
                                timeOffsetInited = true;
                                NowDate -= timeOffset;
                            }
                            else
                            {
                                NowDate -= timeOffset;
                            }
                            netnowtime = NowDate;

                        }
                        catch
                        {
                            PushEventButton.PushEvent(PushEventButton.PushEventType.NetTimeFailed.ToString(), new Dictionary<string, string> { { "r", "tb+" + www.text } });
                            success = false;
                        }
                    }
                }
            }
        }
        // DateTime equality compares ticks only, so this holds when the local zone has no offset
        // and both reads land on the same tick; netnowtime then becomes the UTC time, whatever the
        // requests found.
        if (DateTime.Now == DateTime.UtcNow)
        {
            netnowtime = DateTime.UtcNow;
        }
        // afterAction gets NowDate even on failure, so callers must check success before trusting
        // it.
        afterAction(success, NowDate);

    }
}
