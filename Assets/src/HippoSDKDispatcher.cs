/*
 * Keeps one persistent object that starts the ad service and passes its events to the game. Awake
 * stores the object as the static instance, enables logging, starts the service, wires four
 * handlers into HippoSDKBase, registers them with the native side and loads rewarded videos. The
 * placement ID lists belong to the instance and other scripts read them through Instance. The
 * rewarded and closed callbacks are static and are set by whichever code shows an ad. AdRewarded
 * and AdClosed call those callbacks and then sort the placement ID into its list through empty
 * branches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class HippoSDKDispatcher : MonoBehaviour
{
    /// <summary>
    /// This is set only in Awake and is null until then.
    /// </summary>
    private static HippoSDKDispatcher m_instance;
    /// <summary>
    /// It is static so a caller can assign it without a reference, and it holds one handler at a
    /// time until it is reassigned.
    /// </summary>
    public static HippoRewardedCallback rewardedCallback;
    public static HippoAdClosedCallback closedCallback;
    public static HippoAdOpenCallback openCallback;
    public delegate void HippoRewardedCallback();
    public delegate void HippoAdClosedCallback();
    public delegate void HippoAdOpenCallback();
    /// <summary>
    /// Unity serializes public lists, so these can be filled per instance before Awake runs.
    /// </summary>
    public List<string> hippoRewardVideoIds = new List<string>();
    public List<string> hippoFullScreenVideoIds = new List<string>();
    public List<string> hippoInterstitialIds = new List<string>();
    public List<string> hippoBannerIds = new List<string>();
    //对象实例
    public static HippoSDKDispatcher Instance
    {
        get
        {
            return m_instance;
        }
    }

    void Awake()
    {
        // The placeholder is added only when no ID is configured, so configured IDs are kept.
        if (hippoRewardVideoIds.Count == 0)
            hippoRewardVideoIds.Add("YOUR_REWARDED_VIDEO_PLACEMENT_ID");
        Debug.Log("欢迎使用HippoAdSDK");
        m_instance = this;
		HippoSDKAndroid.logMode();


		// The callback loads rewarded videos again after init reports, whether or not isSuccess is
		// true.
		HippoSDKAndroid.init((isSuccess, message) => {
            Debug.Log("HippoSdk init callback isSuccess:" + isSuccess + ", message:" + message);
            HippoSDKAndroid.initRewardedVideoAd(hippoRewardVideoIds.ToArray());
        });
        //广告基础回调
        HippoSDKBase.onAdload = AdLoaded;
        // The handlers are assigned before registCallBack, so events that arrive after
        // registration find them set.
        HippoSDKBase.onReward = AdRewarded;
        HippoSDKBase.onError = AdError;
        HippoSDKBase.onClosed = AdClosed;
        //注册SDK
        HippoSDKAndroid.registCallBack();
        // Rewarded videos also load here without waiting for init's callback.
        HippoSDKAndroid.initRewardedVideoAd(hippoRewardVideoIds.ToArray());



        // Keeps the object, and with it the instance and its lists, alive across scene loads.
        DontDestroyOnLoad(gameObject); 
    }
    void sendCustomEvent()
    {
        Debug.Log("hippo_sdk HippoSDKDispatcher sendCustomEvent");
        // Dictionary.Add throws on a repeated key, so each key here must stay distinct.
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("test", "test");
        eventData.Add("test1", "test1");
        eventData.Add("test2", "test2");
        eventData.Add("test3", "test3");
        HippoSDKAndroid.sendEvent("testEvent",eventData);
    }

    private void AdLoaded(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk : adloaded|" + adType + "|" + hippoPlacementId);
        // The lists are checked in a fixed order, so an ID in two lists matches only the first,
        // and a banner ID matches none.
        if(hippoRewardVideoIds.Contains(hippoPlacementId))
        {
        }else if (hippoInterstitialIds.Contains(hippoPlacementId))
        {
        }else if (hippoFullScreenVideoIds.Contains(hippoPlacementId))
        {
        }
    }

    private void AdRewarded(string hippoPlacementId)
    {
        Debug.Log("hippo_sdk : adRewarded|"+hippoPlacementId);
        // The null check is needed because the callback stays unset until a show method assigns
        // one, and it fires for any placement.
        if(rewardedCallback != null)
        {
            rewardedCallback();
        }
        if (hippoRewardVideoIds.Contains(hippoPlacementId))
        {
        }
        else if (hippoInterstitialIds.Contains(hippoPlacementId))
        {
        }
        else if (hippoFullScreenVideoIds.Contains(hippoPlacementId))
        {
        }
    }

    private void AdError(string adType, string errorMessage)
    {
        Debug.Log("hippo_sdk : AdError|" + errorMessage);
        // Errors are sorted by the adType string, because this event carries a message instead of
        // a placement ID.
        if (adType == "rewardVideo")
        {
        }else if (adType == "interstitial")
        {
        }else if (adType == "fullScreenVideo")
        {
        }
    }

    private void AdClosed(string adType, string hippoPlacementId)
    {
        Debug.Log("hippo_sdk : AdClosed|" + hippoPlacementId);
        // As in AdRewarded, this fires the last assigned handler whatever the closed placement.
        if (closedCallback != null)
        {
            closedCallback();
        }
            if (hippoRewardVideoIds.Contains(hippoPlacementId))
        {
        }
        else if (hippoInterstitialIds.Contains(hippoPlacementId))
        {
        }
        else if (hippoFullScreenVideoIds.Contains(hippoPlacementId))
        {
        }
    }

}
