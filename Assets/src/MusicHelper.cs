/*
 * Keeps one persistent component that signs requests to the music service, turns song ids into
 * playable audio and sends listening reports. Every service call builds a token from the app id, a
 * fixed nonce and the current time, wraps a UnityWebRequest coroutine in a Task, and hands the
 * response text to a callback. A clip is loaded from the local cache file when one exists.
 * Otherwise its stream URL is requested first, and the audio is then downloaded, saved and handed
 * to the resource manager. Play and stop events measure listening time and post a compressed
 * report, and Initialize sends any report stored in PlayerPrefs on the next start.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System;
using UnityEngine.Networking;
using System.IO;
using System.Threading.Tasks;
using LitJson;
using System.Collections.Generic;
using System.Text;



public class MusicHelper : MonoBehaviour
{
    /// <summary>
    /// When true, Initialize stops after resending any saved report and never fetches stations or
    /// category items. Set it false to fill mItemIds.
    /// </summary>
    public bool mInitialize = true;
    /// <summary>
    /// When false, downloaded clips are still written to disk but are not added to the resource
    /// manager.
    /// </summary>
    public bool isSave = true;
    /// <summary>
    /// Turns on the debug buttons drawn in OnGUI.
    /// </summary>
    public bool showDebug;
    /// <summary>
    /// Sent as the appid header and inside every token. ReportDataAsync also takes its first two
    /// characters, so it must be at least two characters long.
    /// </summary>
    private string appid = "YOUR_APP_ID";
    /// <summary>
    /// Base64 text whose decoded bytes become the AES key in AesEncryptor_Base64. It must decode to
    /// a valid AES key length, or every token comes back null.
    /// </summary>
    private string secret = "YOUR_SECRET_KEY";
    /// <summary>
    /// Fixed nonce placed unchanged in the plain text of every token.
    /// </summary>
    private string nonce = "P0g?9lS???"+"\u0005"+"D*#?S";
    /// <summary>
    /// Base for catalogue calls. Paths such as Streaming/MusicURL and Category/Stations are
    /// appended to it with a query string.
    /// </summary>
    private string serviceUrl = "https://sapi.tingmall.com/SkymanWS/";
    /// <summary>
    /// Base for listening reports, which go to report/wmReportSongs.
    /// </summary>
    private string reportUrl = "https://statist.tingmall.com/tango-statist/";
    /// <summary>
    /// Category code sent by RequestStationInfo.
    /// </summary>
    private string categorycode = "JZ_GN_SL";
    /// <summary>
    /// Used only by the debug ListMusic button, together with categoryCodeItem. Both are empty
    /// unless set elsewhere.
    /// </summary>
    private string categoryID = "";
    private string categoryCodeItem = "";

    /// <summary>
    /// 歌曲信息
    /// </summary>
    List<MusicData> mMusicList = new List<MusicData>();
    /// <summary>
    /// Entries queued by RequestAndLoadSong and ticked every frame in Update.
    /// </summary>
    List<MusicData> mDownList = new List<MusicData>();
    /// <summary>
    /// Holds the latest MusicData per itemId. AddData overwrites it on duplicates, while mMusicList
    /// keeps every entry.
    /// </summary>
    Dictionary<string,MusicData> mMusicMapList = new Dictionary<string, MusicData>();

    /// <summary>
    /// Stations fetched by Initialize, whose category ids and codes drive the item requests.
    /// </summary>
    List<StationData> mStationList = new List<StationData>();
    /// <summary>
    /// Item ids collected from category pages. The debug MusicUrl button loads each one.
    /// </summary>
    List<string> mItemIds = new List<string>();

    /// <summary>
    /// Returns the instance set in Awake. It is null until some MusicHelper has woken, and a later
    /// Awake replaces it.
    /// </summary>
    public static MusicHelper Instance
    {
        get{
            return mInstance;
        }
    }

    static MusicHelper mInstance;

    /// <summary>
    /// Status of the last music URL response. It starts as "00" and is sent with every listening
    /// report.
    /// </summary>
    string error_code = "00";
    /// <summary>
    /// Stage id of the track being timed; 0 means nothing is being timed.
    /// </summary>
    private int lastPlayId = 0;
    /// <summary>
    /// Wall-clock moment the current track started, used to compute the seconds listened.
    /// </summary>
    private DateTime playStartTime;
    private void Awake()
    {
        mInstance = this;
        // Keeps the object alive across scene loads, so timing state and queued downloads survive.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Both handlers are registered before Initialize starts, so play events can arrive while
        // the saved report and station lists are still being sent.
        EventHandler.RegisterEvent<int, bool>("OnSwitchOrStopTryPlayMusic", OnSwithTryPlay);
        EventHandler.RegisterEvent<int, int, int>("OnReportPlayMusic", OnReportPlayMusic);
        StartCoroutine(Initialize());
    }

    // Update is called once per frame
    void Update()
    {
        // Each queued download entry gets its own per-frame tick. Nothing in this class removes
        // entries from the list.
        lock (mDownList)
        {
            for(int i =0;i< mDownList.Count; i++)
            {
                mDownList[i].Update();
            }
        }
    }

    public AudioClip GetClip(string id)
    {
        return null;
    }



    /// <summary>
    /// Picks the source. A cached file at FileUtile.LocalPath gives a file URI, and no file passes
    /// a null URL, so _LoadClipAsyn asks the service for a stream URL first. Only the first five
    /// arguments are used.
    /// </summary>
    public void LoadClipResAsyn(string id, Action<float> progress,Action finish,Action<string> failedAction, LoadActionMode mode = LoadActionMode.None, string clipRequsetTrigger = "", bool diy = false)
    {
        {
            string uri = "";
            string localPath = FileUtile.LocalPath(id);

            if (File.Exists(localPath))
            {
                uri = "file://" + localPath;
                StartCoroutine(_LoadClipAsyn(id, uri, progress, finish, failedAction));
            }
            else
            {
                StartCoroutine(_LoadClipAsyn(id, null, progress, finish, failedAction));
            }
        }
    }

    /// <summary>
    /// Works in two phases. When url is null or empty, it first requests a stream URL and waits on
    /// flags set by the callback. It then downloads the clip as MPEG, saves the raw bytes under
    /// assetName and calls finish. Failures show a toast and pass the localized text to
    /// failedAction.
    /// </summary>
    public IEnumerator _LoadClipAsyn(string assetName, string url, Action<float> progress, Action finish,Action<string> failedAction)
    {
        string uri = url;
        if (string.IsNullOrEmpty(url))
        {
            bool wait = true;
            bool error = false;
            // Replies without "response", including the "error" text that SendAsync gives on
            // failure, set error so the coroutine stops after a toast.
            RequestMusicUrl(assetName, SystemInfo.deviceUniqueIdentifier, (t) =>
            {
                try
                {
                    Debug.Log("t " + t+" state ");
                    if (t.Contains("response"))
                    {
                        JsonData jsonData = JsonMapper.ToObject(t);
                        String musicUrl = jsonData["response"]["docs"]["url"].ToString();
                        Debug.Log("get url " + musicUrl);
                        // The status is stored in error_code even on success, so later reports carry
                        // the latest value.
                        error_code = jsonData["responseHeader"]["status"].ToString();
                        if (!error_code.Equals("00"))
                        {
                            Debug.LogError(" request url error " + assetName);
                            error = true;
                        }
                        else
                        {
                            uri = musicUrl;
                        }
                    }
                    else
                    {
                        error = true;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    error = true;
                }
                finally
                {
                    wait = false;
                }
            });
            // Polls once per frame until the callback clears wait. The result travels through
            // shared flags and uri because the callback runs from a task continuation, not from
            // this coroutine.
            while (wait)
            {
                yield return null;
            }
            if (error)
            {
                string errorInfo = SimpleLocalization.Instance.GetTextFixArabic("tmeerror");
                Facade.Instance.ShowMessageIconToastPanel(errorInfo, Facade.Instance.GetSprite("spr_no_network"), 5f);
                if (failedAction != null)
                {
                    failedAction.Invoke(errorInfo);
                }
                yield break;
            }
        }
        {
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(uri, AudioType.MPEG))
            {
                www.SendWebRequest();
                // Progress is forwarded only once it rises above zero, so the first progress calls
                // may come a few frames after the request starts.
                while (!www.isDone)
                {
                    if (www.downloadProgress > 0)
                    {
                        if (progress != null)
                        {
                            progress(www.downloadProgress);
                        }
                    }
                    yield return null;
                }
                // A network or HTTP error shows the toast and reports failure. Any other outcome
                // takes the clip from the download handler.
                if (www.isNetworkError || www.isHttpError)
                {
                    string errorInfo = SimpleLocalization.Instance.GetTextFixArabic("tmeerror");
                    Facade.Instance.ShowMessageIconToastPanel(errorInfo, Facade.Instance.GetSprite("spr_no_network"), 5f);
                    Debug.LogError(" request url error " + uri);
                    if (failedAction != null)
                    {
                        failedAction.Invoke(errorInfo);
                    }
                }
                else
                {
                    DownloadHandler downHandler = www.downloadHandler;

                    AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                    // The bytes are saved even when the source was the cached file.
                    // LoadClipResAsyn later looks up the same id through FileUtile.LocalPath.
                    FileUtile.SaveFileBinary(downHandler.data, assetName);
                    if (isSave) 
                    {
                        // The clip is registered only when isSave is on, a Facade exists and
                        // IsOnlyDown does not flag the asset.
                        if (Facade.Instance != null && !Facade.Instance.IsOnlyDown(assetName))
                        {
                            Facade.Instance.resourceManager.AddClipToAssets(assetName, clip,false);
                        }
                    }
                    if (finish != null)
                    {
                        finish();
                    }
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// Runs once from Start. It loads saved MusicData and resends any report stored at the previous
    /// quit. Only when mInitialize is false does it then fetch up to 30 stations and ten 30-item
    /// pages per station.
    /// </summary>
    public IEnumerator Initialize()
    {
        LoadLocalData();


        string value = "";
        if (PlayerPrefs.HasKey("report_tme_data"))
        {
            value = PlayerPrefs.GetString("report_tme_data");
        }
        Debug.Log("json Data Save = "+value);
        if (!string.IsNullOrEmpty(value))
        {
            // A stored report is already JSON text, so ReportData2 inserts it as is instead of
            // serializing it again.
            ReportData2("800100", value, null);
            // Cleared as soon as the send starts, without waiting for its result, so a stored
            // report is sent at most once.
            PlayerPrefs.SetString("report_tme_data", "");
        }

        if (mInitialize == true)
        {
            yield break;
        }
        mStationList.Clear();
        bool wait = true;
        // Offset 0 and length 30 ask for the first 30 stations. wait is cleared only when the
        // callback runs, which a reply whose response node is null never triggers.
        RequestStationInfo(0, 30, (t) =>
        {
            Debug.Log("Request Stations Finish ");
            mStationList.AddRange(t);
            wait = false;
        });
        while (wait)
        {
            yield return null;
        }
        mItemIds.Clear();
        foreach(StationData data in mStationList)
        {
            // Pages use offsets 0, 30 … 270 with length 30, covering at most 300 items per
            // station. The requests are not awaited, so mItemIds fills in whatever order the
            // replies arrive.
            for(int i = 0; i <10; i++)
            {
                RequestCategoryInfo(data.categoryID, data.categoryCode, 30 * i, 30, (t) => {
                    lock (mItemIds)
                    {
                        mItemIds.AddRange(t);
                    }
                });
            }
            
            // One frame is yielded per station, so all ten requests for a station start in the
            // same frame.
            yield return null;
        }
        
    }


    /// <summary>
    /// Stores the full mMusicList, duplicates included, as JSON under "MusicItems", the key
    /// LoadLocalData reads.
    /// </summary>
    public void SaveData()
    {
        string text =  JsonMapper.ToJson(mMusicList);
        PlayerPrefs.SetString("MusicItems", text);
    }

    /// <summary>
    /// Rebuilds the list and map from "MusicItems". An empty value, or JSON that fails to parse,
    /// adds nothing.
    /// </summary>
    public void LoadLocalData()
    {
        string music = PlayerPrefs.GetString("MusicItems", "");
        List<MusicData> data = null;
        if (!string.IsNullOrEmpty(music))
        {
            try
            {
                data = JsonMapper.ToObject<List<MusicData>>(music);
            }
            catch
            {
            }
        }
        if (data != null)
        {
            foreach(MusicData tdata in data)
            {
                AddData(tdata);
            }
        }
    }

    /// <summary>
    /// Appends to mMusicList on every call, while mMusicMapList keeps only the newest entry per
    /// itemId.
    /// </summary>
    public void AddData(MusicData data)
    {
        mMusicList.Add(data);

        if (!mMusicMapList.ContainsKey(data.itemId))
        {
            mMusicMapList.Add(data.itemId, data);
        }
        else{
            mMusicMapList[data.itemId] = data;
        }
    }

    /// <summary>
    /// Returns milliseconds since the Unix epoch in UTC, rounded to a whole number. The logged
    /// local time is for debugging only.
    /// </summary>
    public double GetCurrentMilli()
    {
        DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        TimeSpan span = (DateTime.UtcNow - Jan1st1970);
        Debug.Log("Time Current"+ DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss"));
        return Math.Round(span.TotalMilliseconds);
    }


    public string GetRandom()
    {
        return DateTime.UtcNow.ToLongDateString();
    }

    /// <summary>
    /// Returns the UTF-8 bytes of data as Base64. Any exception, such as one from a null data, is
    /// rethrown with a prefixed message.
    /// </summary>
    public string base64Encode(string data)
    {
        try
        {
            byte[] encData_byte = new byte[data.Length];
            string encodedData = Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
            return encodedData;
        }
        catch (Exception e)
        {
            throw new Exception("Error in base64Encode" + e.Message);
        }
    }

    /// <summary>
    /// Base64-decodes Key into the AES key, encrypts the UTF-8 text in ECB mode with PKCS7 padding
    /// and returns the result as Base64. Any failure, such as a key that does not decode to 16, 24
    /// or 32 bytes, returns null instead.
    /// </summary>
    public string AesEncryptor_Base64(string EncryptStr, string Key)
    {
        try
        {
            byte[] _Key = Convert.FromBase64String(Key);
            string keyStr = Encoding.ASCII.GetString(_Key);
            byte[] encryptedBytes =Encoding.UTF8.GetBytes(EncryptStr);

            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            rijndaelManaged.Key = _Key;
            rijndaelManaged.Mode = CipherMode.ECB;
            rijndaelManaged.Padding = PaddingMode.PKCS7;
            ICryptoTransform cTransform = rijndaelManaged.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        catch (Exception e)
        {
            return null;
        }
    }



    public string GetOauthToken()
    {
        // The plain text has the form appid=…&nonce=…&ts=…, with ts taken from GetCurrentMilli, so
        // calls made in different milliseconds yield different tokens.
        string textToEncrypt = string.Format("appid={0}&nonce={1}&ts={2}",  appid, nonce, GetCurrentMilli());

        string encoded = AesEncryptor_Base64(textToEncrypt, secret);

        return encoded;

    }


    /// <summary>
    /// POST and PUT get a raw upload of body and a buffered download, DELETE uses Unity's Delete
    /// helper, and any other method becomes a GET. Content-Type is set to JSON before the extra
    /// headers are applied. A timeout of 0 leaves the request without a time limit.
    /// </summary>
    private UnityWebRequest BuildRequest(String method, Uri uri, IDictionary<String, String> headers, byte[] body, int timeout)
    {
        UnityWebRequest www;
        if (String.Equals(method, "POST", StringComparison.OrdinalIgnoreCase) ||
            String.Equals(method, "PUT", StringComparison.OrdinalIgnoreCase))
        {
            www = new UnityWebRequest(uri, method)
            {
                uploadHandler = new UploadHandlerRaw(body),
                downloadHandler = new DownloadHandlerBuffer(),
            };
        }
        else if (String.Equals(method, "DELETE", StringComparison.OrdinalIgnoreCase))
        {
            www = UnityWebRequest.Delete(uri);
        }
        else
        {
            www = UnityWebRequest.Get(uri);
        }
        www.SetRequestHeader("Content-Type", "application/json");

        foreach (var entry in headers)
        {
            www.SetRequestHeader(entry.Key,entry.Value);
        }
        www.timeout = timeout;
        return www;
    }

    /// <summary>
    /// Signs a POST with a fresh token and the appid header. When the task ends, callback receives
    /// either the response text or "error".
    /// </summary>
    public void RequestDataAsync(string url, Action<string> callback)
    {
        string token = GetOauthToken();
        string method = "POST";
        Uri uri = new Uri(url);
        IDictionary<string, string> extraHeaders = new Dictionary<string, string>();
        extraHeaders.Add("oauth_token", token);
        extraHeaders.Add("appid", appid);
        
        SendAsync(method, uri, extraHeaders, null, 0).ContinueWith(t =>
                {
            if (t.IsCompleted)
            {
                if (callback != null)
                {
                    callback(t.Result);
                }
            }
        });
    }

    public void ReportDataAsync(string url, Action<string> callback)
    {
        string token = GetOauthToken();
        string method = "POST";
        Uri uri = new Uri(url);
        IDictionary<string, string> extraHeaders = new Dictionary<string, string>();
        // Reports carry the token prefixed with the first two characters of appid and send no
        // appid header.
        extraHeaders.Add("oauth_token", appid.Substring(0,2)+token);

        SendAsync(method, uri, extraHeaders, null, 0).ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                if (callback != null)
                {
                    callback(t.Result);
                }
            }
        });
    }

    /// <summary>
    /// Bridges the coroutine to a Task. Success resolves with the response body, and any error
    /// resolves with the literal "error" instead of faulting, so callers must test the text.
    /// StartCoroutine runs on this component, so it must be active.
    /// </summary>
    public Task<string> SendAsync(String method, Uri uri, IDictionary<String, String> headers, byte[] body, int timeout)
    {
        UnityWebRequest www = BuildRequest(method, uri, headers, body, timeout);
        var tcs = new TaskCompletionSource<string>();
        StartCoroutine(SendRequest(www, (resp) =>
        {
            tcs.SetResult(resp);
        }, (err) =>
        {
            tcs.SetResult("error");
        }));
        return tcs.Task;
    }

    private IEnumerator SendRequest(UnityWebRequest www, Action<string> callback, Action<string> errback)
    {
        yield return www.SendWebRequest();

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Send Request Error " + www.error);
            errback?.Invoke(www.error);
        }
        else
        {
            callback?.Invoke(www.downloadHandler.text);
        }
        www.Dispose();
    }

    public void RequestMusicUrl(string id, string identity, Action<string> callback)
    {
        // Asks for the stream URL of one item in a fixed MP3-128K format with ssl=Y, identified by
        // the given identity, which callers pass as the device id.
        string param = string.Format("itemid={0}&subitemtype={1}&identityid={2}&ssl={3}", id, "MP3-128K-FTD", identity, "Y");
        string url = serviceUrl + "Streaming/MusicURL" +"?"+ param;
        Debug.Log(url);
        RequestDataAsync(url, (result) =>
        {
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    /// <summary>
    /// 获取分类信息
    /// </summary>
    public void RequestCategoryInfo(string ctagoryid, string categoryCode,int offset,int length, Action< List<string>> callback)
    {
        // Reads the stationItems array of one category page and passes its itemID values to
        // callback. The callback runs only when the reply parses and holds that array, so an
        // "error" reply never reaches it.
        string param = string.Format("categoryid={0}&categorycode={1}&offset={2}&length={3}",ctagoryid,categoryCode,offset,length);
        String newToken = GetOauthToken();
        string url = serviceUrl + "Category/Items"+"?" + param; ;
        Debug.Log("url == " + url);
        string method = "POST";
        Uri uri = new Uri(url);
        IDictionary<string, string> extraHeaders = new Dictionary<string, string>();
        extraHeaders.Add("oauth_token", newToken);
        extraHeaders.Add("appid", appid);
        
        SendAsync(method, uri, extraHeaders, null, 0).ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                Debug.Log("item list "+t.Result);
                JsonData jsonData = JsonMapper.ToObject(t.Result);
                JsonData datas = jsonData["response"]["docs"]["stationItems"];
                if (datas != null)
                {
                    List<string> ids = new List<string>();
                    foreach (JsonData a in datas)
                    {
                        Debug.Log(string.Format("itemID = {0} datainfo.name = {1}",a["itemID"].ToString(), a["datainfo"]["name"].ToString()));
                        ids.Add(a["itemID"].ToString());
                    }
                    if (callback != null)
                    {
                        callback(ids);
                    }
                }
            }
        });
    }

    /// <summary>
    /// 获取分类信息
    /// </summary>
    public void RequestStationInfo(int offset, int length, Action<List<StationData>> callback)
    {
        // Builds a StationData with categoryCode and categoryID for each entry under
        // docs.stations. A reply that cannot be read, or has no response node, passes an empty list
        // to the callback; one whose response node is null never reaches it.
        string param = string.Format("categorycode={0}&offset={1}&length={2}", categorycode, offset, length);
        String newToken = GetOauthToken();
        string url = serviceUrl + "Category/Stations" +"?" + param; ;
        Debug.Log("url == " + url);
        string method = "POST";
        Uri uri = new Uri(url);
        IDictionary<string, string> extraHeaders = new Dictionary<string, string>();
        extraHeaders.Add("oauth_token", newToken);
        extraHeaders.Add("appid", appid);
        SendAsync(method, uri, extraHeaders, null, 0).ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                Debug.Log(t.Result);
                List<StationData> stationList = null;
                try
                {
                    JsonData jsonData = JsonMapper.ToObject(t.Result);
                    if (jsonData["response"] != null)
                    {
                        JsonData stations = jsonData["response"];

                        stationList = new List<StationData>();
                        foreach (var sta in stations["docs"]["stations"])
                        {
                            Debug.Log(sta);
                            JsonData data = sta as JsonData;
                            StationData stationData = new StationData();
                            stationData.categoryCode = data["categoryCode"].ToString();
                            stationData.categoryID = data["categoryID"].ToString();
                            stationList.Add(stationData);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    stationList = new List<StationData>();
                }
                if (stationList != null && callback != null)
                {
                    callback(stationList);
                }
            }
        });
    }

    /// <summary>
    /// Calls ReadFile on an entry already known by id, yet always requests a fresh URL. A
    /// successful reply queues a new MusicData marked for download, which Update then ticks. An
    /// "error" reply is dropped without notice.
    /// </summary>
    public void RequestAndLoadSong(string songId, Action<float> process, Action<string> finish)
    {
        if (mMusicMapList.ContainsKey(songId))
        {
            mMusicMapList[songId].ReadFile();
        }
        RequestMusicUrl(songId, SystemInfo.deviceUniqueIdentifier, (t) =>
        {
            Debug.Log("t " + t);
            if (!t.Equals("error"))
            {
                JsonData jsonData = JsonMapper.ToObject(t);
                String url = jsonData["response"]["docs"]["url"].ToString();
                Debug.Log("get url " + url);
                MusicData data = new MusicData();
                data.url = url;
                data.itemId = songId;
                data.soundFile = songId;
                data.needDown = true;
                lock (mDownList)
                {
                    mDownList.Add(data);
                }
            }
        });
    }

    public void ReportData(string type,object param,Action<string> callback)
    {
        // Wraps param as {"report_type":type,"data":json}. type goes in unquoted, so "800100" is
        // sent as a number. The text is passed through FileUtile.Zip and appended as the
        // reportData query value.
        string jsonData = "{\"report_type\":"+type+",\"data\":"+JsonMapper.ToJson(param)+"}";
        Debug.Log("jsondata = "+jsonData);
        string zipData = FileUtile.Zip(jsonData);
        Debug.Log("zipdata = "+zipData);
        string url = reportUrl + "report/wmReportSongs" + "?reportData=" + zipData;

        Debug.Log(jsonData+ "  "+ url);
        ReportDataAsync(url, (result) =>
        {
            Debug.Log(result);
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    /// <summary>
    /// Works like ReportData, but param must already be JSON text, such as the report stored by
    /// OnReportApplicationQuit.
    /// </summary>
    public void ReportData2(string type, string param, Action<string> callback)
    {
        string jsonData = "{\"report_type\":" + type + ",\"data\":" + param + "}";
        Debug.Log("jsondata = " + jsonData);
        string zipData = FileUtile.Zip(jsonData);
        Debug.Log("zipdata = " + zipData);
        string url = reportUrl + "report/wmReportSongs" + "?reportData=" + zipData;

        Debug.Log(jsonData + "  " + url);
        ReportDataAsync(url, (result) =>
        {
            Debug.Log(result);
            if (callback != null)
            {
                callback(result);
            }
        });
    }

    /// <summary>
    /// Shows the debug panel only when showDebug is set. Its five buttons are stacked 100 pixels
    /// apart, starting at 30% of the screen, and trigger the category, station, clip-load and
    /// report paths by hand.
    /// </summary>
    private void OnGUI()
    {
        if (showDebug == false)
        {
            return;
        }
        Rect button1 = new Rect(Screen.width * 0.3f, Screen.height * 0.3f, 200, 80);
        if (GUI.Button(button1, "ListMusic"))
        {
            Debug.Log("Category  ...........");
            RequestCategoryInfo(categoryID,categoryCodeItem, 0, 30, null);
        }

        button1 = new Rect(Screen.width * 0.3f, Screen.height * 0.3f +100 , 200, 80);
        if (GUI.Button(button1, "MusicItem"))
        {
            Debug.Log("Stations  ...........");
            RequestStationInfo(0, 30, null);
        }
        button1 = new Rect(Screen.width * 0.3f, Screen.height * 0.3f + 200, 200, 80);
        if (GUI.Button(button1, "MusicUrl"))
        {
            Debug.Log("MusicUrl  ........... "+Application.identifier);
            foreach (string id in mItemIds)
            {
                // Loads every collected item id, so the list is filled only after Initialize has
                // run with mInitialize false.
                LoadClipResAsyn(id,null,null,null,LoadActionMode.None,"",false);
            }
        }
        button1 = new Rect(Screen.width * 0.3f, Screen.height * 0.3f + 300, 200, 80);
        if (GUI.Button(button1, "DownLoadImage"))
        {
            Debug.Log("MusicUrl  ........... " + Application.identifier);

        }
        button1 = new Rect(Screen.width * 0.3f, Screen.height * 0.3f + 400, 200, 80);
        if (GUI.Button(button1, "ReportData"))
        {
            Debug.Log("MusicUrl  ........... " + SystemInfo.deviceUniqueIdentifier);
            // Sends a report built from fixed values and the current error_code.
            ReportData("800100",new Report("ssss","sss",100,10,1,error_code),null);
        }
    }


    /// <summary>
    /// Play with a new id closes out the previous track. When IsTmeMusic accepts that track, it
    /// reports the whole seconds since playStartTime, then restarts the clock. Play with the same
    /// id is ignored, and stop acts only when id is 0.
    /// </summary>
    private void OnSwithTryPlay(int id, bool play)
    {
        if (play)
        {
            //play id 
            if (lastPlayId == id)
            {
                return;
            }

            if (lastPlayId > 0)
            {
                if (Facade.Instance.IsTmeMusic(lastPlayId))
                {
                    Stage lastStage = Facade.Instance.stageConfig[lastPlayId];
                    int duration = (int)(lastStage.EndListenTime - lastStage.StartListenTime);
                    int total = lastStage.playTotalTime;

                    // Seconds are truncated, so 95.7 s becomes 95, and a track left within its
                    // first second is not reported.
                    int okSecond = (int)(DateTime.Now - playStartTime).TotalSeconds;
                    // Listened seconds divided by the stage's listen window, rounded up. For
                    // example, 20 s against a 30 s window gives ceil(0.67) = 1.
                    int percent = Mathf.CeilToInt((float)okSecond / (float)duration);

                    if (okSecond > 0)
                    {
                        // The report carries playTotalTime as the total and the truncated
                        // listening seconds as the time played.
                        ReportData("800100",
                            new Report(lastStage.clipName, "9EEB80AFA18EC442",
                            total, okSecond, percent, error_code),
                            null);
                    }
                }
            }

            lastPlayId = id;
            playStartTime = DateTime.Now;
        }
        else
        {
            //stop play
            if (id == 0)
            {
                // Stop with id 0 reports the running track the same way a switch does, then clears
                // lastPlayId.
                if (lastPlayId > 0 )
                {
                    if (Facade.Instance.IsTmeMusic(lastPlayId))
                    {
                        Stage lastStage = Facade.Instance.stageConfig[lastPlayId];
                        int duration = (int)(lastStage.EndListenTime - lastStage.StartListenTime);
                        int total = lastStage.playTotalTime;

                        int okSecond = (int)(DateTime.Now - playStartTime).TotalSeconds;
                        int percent = Mathf.CeilToInt((float)okSecond / (float)duration);
                        
                        if (okSecond > 0)
                        {
                            ReportData("800100",
                                new Report(lastStage.clipName, "9EEB80AFA18EC442",
                                total, okSecond, percent, error_code),
                                null);
                        }
                    }
                }
                lastPlayId = 0;
            }

        }
    }

    /// <summary>
    /// Reports times the caller measured itself, without touching lastPlayId or playStartTime.
    /// Nothing is sent when duration_play is 0 or less.
    /// </summary>
    private void OnReportPlayMusic(int id,int duration,int duration_play)
    {
        Debug.Log("OnReportPlayMusic  "+id+" duration "+duration+" total "+duration_play);
        if (Facade.Instance.IsTmeMusic(id))
        {
            Stage lastStage = Facade.Instance.stageConfig[id];
            int percent = Mathf.CeilToInt((float)duration_play/(float)duration);
            if (duration_play > 0)
            {
                ReportData("800100", new Report(lastStage.clipName, "9EEB80AFA18EC442", duration, duration_play, percent, error_code), null);
            }
        }
    }

    /// <summary>
    /// Builds the same report as a stop but saves it as JSON under report_tme_data instead of
    /// sending it. Only one entry is kept, so a new save overwrites any report still pending.
    /// </summary>
    public void OnReportApplicationQuit()
    {
        Debug.Log("Music Helper OnApplicationQuit");
        if (lastPlayId > 0)
        {
            if (Facade.Instance.IsTmeMusic(lastPlayId))
            {
                Stage lastStage = Facade.Instance.stageConfig[lastPlayId];
                int duration = (int)(lastStage.EndListenTime - lastStage.StartListenTime);
                int total = lastStage.playTotalTime;

                int okSecond = (int)(DateTime.Now - playStartTime).TotalSeconds;
                int percent = Mathf.CeilToInt((float)okSecond / (float)duration);
                
                if (okSecond > 0)
                {
                    Report report = new Report(lastStage.clipName, "9EEB80AFA18EC442",
                                total, okSecond, percent, error_code);
                    string jsonReport = JsonMapper.ToJson(report);
                    Debug.Log("json Data Save Data = "+ jsonReport);
                    PlayerPrefs.SetString("report_tme_data", jsonReport);
                    // Flushes PlayerPrefs to disk at once, so the entry is kept even if the
                    // process ends before Unity's own save.
                    PlayerPrefs.Save();
                    Debug.Log("json Data Save Data = 2 " + PlayerPrefs.GetString("report_tme_data"));
                }
            }
        }
    }
}
