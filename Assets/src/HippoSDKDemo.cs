/*
 * Drives the ad service from a sample screen through public, parameterless methods. Each load
 * method sends every placement ID in one of the dispatcher's lists, while show, hide and check use
 * only the first ID of a list. Start and OnDestroy report resume and pause to the native side.
 * Before a rewarded or full-screen video is shown, this object's handlers are stored in the
 * dispatcher's static callbacks so that reward and close events come back here. The dispatcher's
 * Awake must run first, because every method reads HippoSDKDispatcher.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HippoSDKDemo : MonoBehaviour
{
    void Start()
    {
        // This is paired with onAppPause in OnDestroy, so the native side sees this object's
        // lifetime as one resume-to-pause span.
        HippoSDKAndroid.onAppResume();
    }
    void Update()
    {

    }
    void OnDestroy()
    {
        HippoSDKAndroid.onAppPause();
    }
#region interstitial
    public void LoadBannerAds()
    {
        // All banner placements load in one call, and ToArray hands the native side a copy of the
        // list.
        HippoSDKAndroid.initBannerAd(HippoSDKDispatcher.Instance.hippoBannerIds.ToArray());
    }
    public void LoadInterstitialAds()
    {
        HippoSDKAndroid.initInterstitialAd(HippoSDKDispatcher.Instance.hippoInterstitialIds.ToArray());
    }
    public void LoadFullScreenAds()
    {
        HippoSDKAndroid.initFullScreenVideoAd(HippoSDKDispatcher.Instance.hippoFullScreenVideoIds.ToArray());
    }
    public void LoadRewardVideoAds()
    {
        HippoSDKAndroid.initRewardedVideoAd(HippoSDKDispatcher.Instance.hippoRewardVideoIds.ToArray());
    }
    public void ShowBannerAds()
    {
        // Only the first banner ID is used, and an empty list throws ArgumentOutOfRangeException
        // here.
        var placeMentId = HippoSDKDispatcher.Instance.hippoBannerIds[0];
        // The ad is not shown until its placement reports loaded, so LoadBannerAds has to run
        // first; otherwise only a log line is written.
        if (HippoSDKAndroid.IsLoadedAd(placeMentId))
        {
            HippoSDKAndroid.showBannerAd(
                placeMentId,
                BannerPosition.BOTTOM);
        }
        else
        {
            Debug.Log("hippo_sdk ShowBannerAds is loaded : false");
        }
    }
    public void HideBannerAds()
    {
        // Unlike showing, hiding runs without a load check.
        HippoSDKAndroid.hideBannerAd(HippoSDKDispatcher.Instance.hippoBannerIds[0]);
    }
    public void ShowInterstitialAds()
    {
        // No load check or callback setup happens here, so the dispatcher's static callbacks keep
        // the handlers from the last rewarded or full-screen show.
        HippoSDKAndroid.showInterstitialAd(HippoSDKDispatcher.Instance.hippoInterstitialIds[0]);
    }
    public void ShowRewardVideoAds()
    {
        var placeMentId = HippoSDKDispatcher.Instance.hippoRewardVideoIds[0];
        Debug.Log("HippoSDKDemo check ad loaded:" + placeMentId);
        if (HippoSDKAndroid.IsLoadedAd(placeMentId))
        {
            // Assignment replaces any earlier handlers, so only the latest show's handlers fire,
            // and the dispatcher calls them for whatever placement rewards or closes.
            HippoSDKDispatcher.rewardedCallback = RewardVideoRewardedCallback;
            HippoSDKDispatcher.closedCallback = RewardVideoClosedCallback;
            Debug.Log("HippoSDKDemo try to show:" + placeMentId);
            HippoSDKAndroid.showVideoAd(placeMentId);
        }
    }
    public void ShowFullScreenVideoAds()
    {
        var placeMentId = HippoSDKDispatcher.Instance.hippoFullScreenVideoIds[0];
        if (HippoSDKAndroid.IsLoadedAd(placeMentId))
        {
            // These replace the rewarded-video handlers, so events after this show log as
            // full-screen ones.
            HippoSDKDispatcher.rewardedCallback = FullScreenVideoRewardedCallback;
            HippoSDKDispatcher.closedCallback = FullScreenVideoClosedCallback;
            HippoSDKAndroid.showFullScreenVideoAd(placeMentId);
        }
    }
    public void CheckAdLoaded()
    {
        var placeMentId = HippoSDKDispatcher.Instance.hippoRewardVideoIds[0];
        // The result is only logged; nothing is stored or returned.
        var isLoaded = HippoSDKAndroid.IsLoadedAd(placeMentId);
        Debug.Log("HippoSDKDemo check rewarded loaded, id:"+placeMentId+", isLoaded:"+isLoaded);
    }
    public void RewardVideoRewardedCallback()
    {
        Debug.Log("HippoSDKDemo RewardVideoRewardedCallback");
    }
    public void RewardVideoClosedCallback()
    {
        Debug.Log("HippoSDKDemo RewardVideoClosedCallback");
    }
    public void FullScreenVideoRewardedCallback()
    {
        Debug.Log("HippoSDKDemo FullScreenVideoRewardedCallback");
    }
    public void FullScreenVideoClosedCallback()
    {
        Debug.Log("HippoSDKDemo FullScreenVideoClosedCallback");
    }
    #endregion
}
