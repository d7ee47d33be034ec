/*
 * Fetches the promo config, downloads two promo videos into an adlink folder under persistent
 * data, and shows the home promo panel at most once per calendar day. InitConfig is the entry
 * coroutine: it parses the config, sets mIsInit, runs _CheckPrepared for the downloads and, in
 * test mode, calls StartShow. ShowAdVideo and _StartShow both need mIsInit and a local video file,
 * spawn AdLinkPanel from the pfb_AdLinkPanel resource, and store today's day of year in
 * PlayerPrefs, which CheckShowAd reads back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

public class AdLinkHelper : MonoBehaviour
{
    /// <summary>
    /// Set by each Awake, so the most recent instance wins; AdLinkVideo reads the config through
    /// it.
    /// </summary>
    public static AdLinkHelper instance;
    public string configUrl = "https://cdn.example/AdLink/AdLink.json?alt=media&token=YOUR_ACCESS_TOKEN";
    public bool IsTestShow; //测试模式
    public AdLinkConfig mConfig;
    private AdLinkPanel mShowPanel;
    private bool mIsInit = false;
    public bool mIsShow;
    /// <summary>
    /// Progress label: InitConfig after parsing, then SaveVideo after a download or SavedVideo when
    /// the file already existed.
    /// </summary>
    public string videoState="";
    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }
    void Start()
    {
        StartCoroutine(InitConfig());
    }
    public void OnClickClose()
    {

    }
    public IEnumerator InitConfig()
    {
        bool resLoaded = false;
        var url = configUrl;
        var www = UnityWebRequest.Get(url);
        var downRequest = www.SendWebRequest();
        while (!downRequest.isDone)
        {
            yield return null;
        }
        Debug.Log(www.downloadHandler.text);
        string configText = www.downloadHandler.text;
        bool requestFailed = www.isNetworkError || www.isHttpError;
        www.Dispose();
        // A network or HTTP error skips parsing; any other response body is passed to
        // JsonUtility.
        if (!requestFailed)
        {
            try
            {
                mConfig = JsonUtility.FromJson<AdLinkConfig>(configText);
                resLoaded = true;
                videoState = "InitConfig";
                Debug.Log("Parse AdLinkConfig Error " + mConfig.sourceUrl);
            }
            catch
            {
                Debug.Log("Parse AdLinkConfig Error ");
                yield break;
            }
            while (!resLoaded && Facade.Instance.inited)
                yield return null;
            // Set before the downloads run, so show calls can pass this check while files are
            // still missing; they also test File.Exists.
            mIsInit = true;
            yield return _CheckPrepared();

            // StartShow goes through ShowAdVideo, which still applies the once-a-day rule and the
            // openInHome switch.
            if (IsTestShow)
            {
                StartShow();
            }
            
        }
    }
    /// <summary>
    /// 开始展示广告
    /// </summary>
    /// <returns></returns>
    public bool StartShow()
    {
        mIsShow = ShowAdVideo();
        return mIsShow;
    }
    /// <summary>
    /// 检查是否下载
    /// </summary>
    /// <returns></returns>
    public IEnumerator _CheckPrepared()
    {
        // Each missing video, the result video first and then the home video, is downloaded in turn.
        if(!File.Exists(Application.persistentDataPath + "/adlink/" + mConfig.sourceName))
        {
            var www = UnityWebRequest.Get(mConfig.sourceUrl);
            var tast = www.SendWebRequest();
            while (!tast.isDone)
            {
                yield return null;
            }

            if (!www.isNetworkError && !www.isHttpError)
            {
                SaveFileBinary(www.downloadHandler.data, mConfig.sourceName);
                videoState = "SaveVideo";
            }
            www.Dispose();
        }
        else
        {
            videoState = "SavedVideo";
        }
        if (!File.Exists(Application.persistentDataPath + "/adlink/" + mConfig.sourceHomeName))
        {
            var www = UnityWebRequest.Get(mConfig.sourceHomeUrl);
            var tast = www.SendWebRequest();
            while (!tast.isDone)
            {
                yield return null;
            }
            if (!www.isNetworkError && !www.isHttpError)
            {
                SaveFileBinary(www.downloadHandler.data, mConfig.sourceHomeName);
                videoState = "SaveVideo";
            }
            www.Dispose();
        }
        else
        {
            videoState = "SavedVideo";
        }
    }

    /// <summary>
    /// Writes data under the adlink folder, creating the folder first; any exception is swallowed.
    /// </summary>
    public void SaveFileBinary(byte[] data, string fileName)
    {
        try
        {
            string path = Application.persistentDataPath + "/adlink/";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string basePath = Path.GetFullPath(path);
            string filePath = Path.GetFullPath(path + fileName);
            // Refuses names that resolve outside the folder or to the folder itself.
            if (!filePath.StartsWith(basePath, StringComparison.Ordinal) || filePath.Length == basePath.Length)
            {
                return;
            }
            BinaryWriter writer = new BinaryWriter(new FileInfo(filePath).OpenWrite());
            writer.Write(data);
            writer.Close();
        }
        catch (System.Exception e)
        {

        }
    }
    /// <summary>
    /// 展示广告视频
    /// </summary>
    /// <returns></returns>
    public bool ShowAdVideo()
    {
        if (!mIsInit)
            return false;
        string localVideoUrl = Application.persistentDataPath + "/adlink/" + mConfig.sourceHomeName;
        // Needs the home video on disk, no showing yet today and openInHome above 0; returns true
        // even when a panel is already open.
        if (File.Exists(localVideoUrl) && CheckShowAd() && mConfig.openInHome > 0)
        {
            if (mShowPanel == null)
            {
                GameObject pfbObj = Resources.Load("pfb_AdLinkPanel") as GameObject;
                mShowPanel = (GameObject.Instantiate(pfbObj)).GetComponent<AdLinkPanel>();
                // The close callback clears mShowPanel so a later call can spawn a new panel, and
                // resets the facade's panel flag.
                mShowPanel.StartShow(mConfig, localVideoUrl, () => {
                    mShowPanel = null;
                    if (Facade.Instance != null)
                    {
                        Facade.Instance.isShowAdPanel = false;
                    }
                });
                int day = DateTime.Now.DayOfYear;
                Debug.Log("day ....................................."+ day);
                // Stores today's day of year, 1 to 366, which CheckShowAd compares on later calls.
                AdLinkHasShow = day;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the result video (sourceName) in the panel; unlike ShowAdVideo, IsTestShow skips the
    /// daily check here. If the file is missing, it downloads it and ends without showing.
    /// </summary>
    public IEnumerator _StartShow()
    {
        while (!mIsInit)
            yield return null;
        string localVideoUrl = Application.persistentDataPath + "/adlink/" + mConfig.sourceName;
        bool isPreper = true;
        if (!File.Exists(localVideoUrl))
        {
            isPreper = false;
            var www = UnityWebRequest.Get(mConfig.sourceUrl);
            var tast = www.SendWebRequest();
            while (!tast.isDone)
            {
                yield return null;
            }
           
            if (!www.isNetworkError && !www.isHttpError)
            {
                SaveFileBinary(www.downloadHandler.data, mConfig.sourceName);
            }
            www.Dispose();
            isPreper = true;
            yield break;
        }
        while (!isPreper)
        {
            yield return null;
        }

        if ((CheckShowAd() && mConfig.openInResult > 0) || IsTestShow)
        {
            if (mShowPanel == null)
            {
                GameObject pfbObj = Resources.Load("pfb_AdLinkPanel") as GameObject;
                mShowPanel = (GameObject.Instantiate(pfbObj)).GetComponent<AdLinkPanel>();
                mShowPanel.StartShow(mConfig, localVideoUrl,()=> {
                    mShowPanel = null;
                    
                });
                int day = DateTime.Now.DayOfYear;
                Debug.Log("day ....................................." + day);
                AdLinkHasShow = day;
            }
        }

    } 

    /// <summary>
    /// Returns false only when the stored day equals today's day of year: stored 45 and today 45
    /// gives false, today 46 gives true; the default of 0 always gives true.
    /// </summary>
    public bool CheckShowAd()
    {
        int day = DateTime.Now.DayOfYear;
        int prad_day = AdLinkHasShow;
        if (prad_day > 0)
        {
            if (prad_day == day)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Persists the last shown day in PlayerPrefs under ad_link_day_show, reading 0 when never set.
    /// </summary>
    public int AdLinkHasShow
    {
        set
        {
            PlayerPrefs.SetInt("ad_link_day_show", value);
        }
        get
        {
            return PlayerPrefs.GetInt("ad_link_day_show",0);
        }
    }
}
