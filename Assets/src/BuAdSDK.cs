/*
 * Keeps lists of loaded rewarded and interstitial TaurusX ads, exposed through a static instance.
 * Start initialises the SDK, then a coroutine waits about five seconds before requesting one ad of
 * each kind. Each request builds a wrapper that subscribes to SDK events and appends itself to its
 * parent's list once loaded. Showing takes the oldest entry, keeps it alive until the next show,
 * and immediately requests a replacement. Wrapper handlers send analytics through PushEventButton
 * and forward show, click, close and reward events to AdsManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaurusXAdSdk.Api;
using System;

public class BuAdSDK : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the most recently awakened instance; the object persists across scene loads.
    /// </summary>
    public static BuAdSDK instance;
    /// <summary>
    /// Ads that finished loading and were not yet shown. Only the wrapper's HandleOnAdLoaded
    /// appends here, and ShowRewardAd consumes index 0, so the oldest loaded ad is shown first.
    /// </summary>
    public List<GameRewardVideoAd> rewardAds = new List<GameRewardVideoAd>();
    /// <summary>
    /// The ad last shown, kept so it is not destroyed while still on screen; it is destroyed at the
    /// next show.
    /// </summary>
    public GameRewardVideoAd disposeRewardAd;
    /// <summary>
    /// Same queue-and-dispose scheme as the rewarded fields, for interstitials.
    /// </summary>
    public List<GameInterstitialAd> interstitialAds=new List<GameInterstitialAd>();
    public GameInterstitialAd disposeInterstitialAd;

    AndroidJavaObject mIntersititialAd;
    AndroidJavaObject mNativeAdManager;

    public bool rewardAdLoading;

    public bool IsInited;
    public bool RewardADReady;


    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }
    void Start()
    {
        // Initialisation runs before the delayed loads; the load methods also call InitADSdk
        // themselves whenever IsInited is false.
        InitADSdk();
        StartCoroutine(StartloadAd());

    }

    public void InitADSdk()
    {
        // Offline: returns before touching the SDK, so IsInited keeps its previous value.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;

        }
        //appID
        string appId = "YOUR_TAURUSX_APP_ID";
        TaurusXAds.SetGdprConsent(true);
        TaurusXAds.SetLogEnable(true);   // 測試版本才打開LOG
        Segment segment = new Segment();
        segment.SetChannel("YOUR_CHANNEL");
        TaurusXAds.SetSegment(segment);
        TaurusXAds.Init(appId);

        IsInited = true;
    }
    IEnumerator StartloadAd()
    {
        // Adds Time.deltaTime every frame, so the wait is five seconds of scaled time, roughly 300
        // frames at 60 fps. At timeScale 0 it never ends.
        for(float time = 0; time < 5; time += Time.deltaTime)
        {
            yield return null;
        }
        LoadRewardAD();
        LoadInterstialAd();
    }

    /// <summary>
    /// True only when at least one ad has finished loading and has not been shown since.
    /// </summary>
    public bool IsRewardReady()
    {
        if (rewardAds.Count > 0)
        {
            return true;
        }
        return false;
    }
    public bool IsIntersitialReady()
    {
        if(interstitialAds.Count >0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The caller must check IsRewardReady first, because an empty list makes rewardAds[0] throw.
    /// The previous disposed ad is destroyed only after the new one is shown, and the shown ad is
    /// then kept, since it may still be on screen.
    /// </summary>
    public void ShowRewardAd()
    {
        string tag = PushEventButton.PushEventType.ADV_shouldshow.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("RewardADID", AdsManager.Instance.nowRewardADID);
        PushEventButton.PushEvent(tag, dict);
        rewardAds[0].Ad.Show();
        if (disposeRewardAd != null)
        {
            disposeRewardAd.Destroy();
            disposeRewardAd = null;
        }
        disposeRewardAd = rewardAds[0];
        rewardAds.RemoveAt(0);
        // Requests a replacement; it enters the list only when its load event fires.
        LoadRewardAD();
    }

    /// <summary>
    /// Each call builds a new wrapper that starts loading itself. The wrapper is not stored here
    /// and reaches rewardAds only through its load handler. The request event is sent before the
    /// load outcome is known.
    /// </summary>
    public void LoadRewardAD()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!IsInited)
            {
                InitADSdk();
            }

        }
        new GameRewardVideoAd("YOUR_TAURUSX_REWARDED_VIDEO_UNIT_ID", this);
        string tag = PushEventButton.PushEventType.ADV_request.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(tag, dict);
    }

    public void ShowInterstialAd()
    {

        // An empty list does not throw here: it requests a load and shows nothing.
        if (interstitialAds.Count == 0)
        {
            LoadInterstialAd();
            return;
        }
        interstitialAds[0].Ad.Show();
        if (disposeInterstitialAd != null)
        {
            disposeInterstitialAd.Destroy();
            disposeInterstitialAd = null;
        }
        disposeInterstitialAd = interstitialAds[0];
        interstitialAds.RemoveAt(0);
        LoadInterstialAd();
    }

    public void LoadInterstialAd()
    {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (!IsInited)
            {

                InitADSdk();
                IsInited = true;

            }

        }
        new GameInterstitialAd("YOUR_TAURUSX_INTERSTITIAL_UNIT_ID", this);
        string tag = PushEventButton.PushEventType.ADI_request.ToString();
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("u", Facade.Instance.GetUserInfo);
        PushEventButton.PushEvent(tag, dict);
    }

    /// <summary>
    /// Wraps one rewarded SDK ad. All handlers are attached before LoadAd, so its load result
    /// reaches this object.
    /// </summary>
    public class GameRewardVideoAd
    {
        private RewardedVideoAd rewardedVideoAd;
        private BuAdSDK m_parent;
        public GameRewardVideoAd(string adUnitId, BuAdSDK parent)
        {
            rewardedVideoAd = new TaurusXAdSdk.Api.RewardedVideoAd(adUnitId);
            //设置监听器用来监听广告事件
            rewardedVideoAd.OnAdLoaded += HandleOnAdLoaded;
            rewardedVideoAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            rewardedVideoAd.OnAdShown += HandleOnAdShown;
            rewardedVideoAd.OnAdClicked += HandleOnAdClicked;
            rewardedVideoAd.OnAdClosed += HandleOnAdClosed;
            rewardedVideoAd.OnVideoStarted += HandleOnVideoStarted;
            rewardedVideoAd.OnVideoCompleted += HandleOnVideoCompleted;
            rewardedVideoAd.OnRewarded += HandleOnRewarded;
            rewardedVideoAd.OnRewardFailed += HandleOnRewardFailed;
            //加载广告
            rewardedVideoAd.LoadAd();
            m_parent = parent;
        }

        public RewardedVideoAd Ad { get { return rewardedVideoAd; } }

        /// <summary>
        /// Destroy this instance.
        /// </summary>
        public void Destroy()
        {
            if (rewardedVideoAd != null)
            {
                rewardedVideoAd.Destroy();
            }
        }


        public void OnError(int code, string message)
        {

            Debug.LogError("OnRewardError: " + code + message);
            string tag = PushEventButton.PushEventType.ADV_load_fail.ToString();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("reason", code.ToString());
            PushEventButton.PushEvent(tag, dict);
        }

        public void HandleOnAdLoaded(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdLoaded");
            // The only place rewarded ads become ready; IsRewardReady ignores this ad until this
            // runs.
            m_parent.rewardAds.Add(this);
            string tag = PushEventButton.PushEventType.ADV_request_success.ToString();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("u", Facade.Instance.GetUserInfo);
            PushEventButton.PushEvent(tag, dict);
            return;
        }

        public void HandleOnAdFailedToLoad(object sender, EventArgs args)
        {

            Debug.Log("HandleOnAdFailedToLoad");
            // A failed ad is destroyed and never listed, and nothing here asks for another one.
            rewardedVideoAd.Destroy();
        }

        public void HandleOnAdShown(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdShown");
            string tag = PushEventButton.PushEventType.ADV_show_success.ToString();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("RewardADID", AdsManager.Instance.nowRewardADID);
            PushEventButton.PushEvent(tag, dict);
            AdsManager.Instance.ActionForSdkRewardDidOpen();
        }

        public void HandleOnAdClicked(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdClicked rewardVideoAd bar click");
            AdsManager.Instance.ActionForSdkRewardDidClick();
        }

        public void HandleOnAdClosed(object sender, EventArgs args)
        {

            Debug.Log("HandleOnAdClosed");
            Debug.Log("rewardVideoAd close");
            AdsManager.Instance.ActionForSdkRewardDidClose();
        }

        public void HandleOnVideoStarted(object sender, EventArgs args)
        {
            Debug.Log("HandleOnVideoStarted");

            AdsManager.Instance.ActionForInterstitialDidShow();
        }

        public void HandleOnVideoCompleted(object sender, EventArgs args)
        {

            Debug.Log("HandleOnVideoCompleted event received");
        }

        public void HandleOnRewarded(object sender, RewardedEventArgs args)
        {

            Debug.Log("HandleOnRewarded event received for:");
            string tag = PushEventButton.PushEventType.ADV_given.ToString();
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("RewardADID", AdsManager.Instance.nowRewardADID);
            PushEventButton.PushEvent(tag, dict);
            Debug.Log("rewardVideoAd complete");
            // Runs after the analytics event. A close without this event grants nothing from this
            // class.
            AdsManager.Instance.ActionForSdkRewardDidGiven();

        }

        public void HandleOnRewardFailed(object sender, EventArgs args)
        {

            Debug.Log("HandleOnRewardFailed event received");
        }

    }


    /// <summary>
    /// Wraps one interstitial SDK ad with the same attach-then-load order as the rewarded wrapper.
    /// </summary>
    public class GameInterstitialAd
    {
        private InterstitialAd interstitialAd;
        private BuAdSDK m_parent;

        public GameInterstitialAd(string adUnitId, BuAdSDK parent)
        {
            interstitialAd = new TaurusXAdSdk.Api.InterstitialAd(adUnitId);
            //设置监听器用来监听广告事件
            interstitialAd.OnAdLoaded += HandleOnAdLoaded;
            interstitialAd.OnAdFailedToLoad += HandleOnAdFailedToLoad;
            interstitialAd.OnAdShown += HandleOnAdShown;
            interstitialAd.OnAdClicked += HandleOnAdClicked;
            interstitialAd.OnAdClosed += HandleOnAdClosed;

            //加载广告
            interstitialAd.LoadAd();
            m_parent = parent;

        }
        public void Destroy()
        {
            if (interstitialAd != null)
            {
                interstitialAd.Destroy();
            }
        }
        public InterstitialAd Ad { get { return interstitialAd; } }

        public void HandleOnAdLoaded(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdLoaded event received");
            m_parent.interstitialAds.Add(this);
        }

        public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {

            // Only logged: this wrapper never enters interstitialAds, and no new load is
            // requested.
            Debug.Log("HandleOnAdFailedToLoad event received with error: " + args.AdError);
        }

        public void HandleOnAdShown(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdShown event received");
            AdsManager.Instance.ActionForInterstitialDidShow();
        }

        public void HandleOnAdClicked(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdClicked event received");
            AdsManager.Instance.ActionForInterstitialDidClick();
        }

        public void HandleOnAdClosed(object sender, EventArgs args)
        {
            Debug.Log("HandleOnAdClosed event received");
            AdsManager.Instance.ActionForInterstitialDidClose();
        }
    }
}
