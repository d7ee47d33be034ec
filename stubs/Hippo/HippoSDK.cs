// Stand-in for the Hippo ad SDK's Unity plug-in (global HippoSDKAndroid, HippoSDKBase, BannerPosition). There
// is no ad network: init succeeds, each placement given to an init*Ad call loads, and showing a loaded ad plays
// it to the end. The SDK answers on the next frame through HippoSDKBase's callbacks, once registCallBack has
// been called, with the ad types "rewardVideo", "fullScreenVideo", "interstitial" and "banner".
using System;
using System.Collections.Generic;
using TaurusXAdSdk.Api;
using UnityEngine;

public enum BannerPosition { TOP, BOTTOM }

public class HippoSDKBase
{
    public static Action<string, string> onAdload;   // (adType, placementId)
    public static Action<string> onReward;           // (placementId)
    public static Action<string, string> onClosed;   // (adType, placementId)
    public static Action<string, string> onError;    // (adType, message)
}

public static class HippoSDKAndroid
{
    public static bool LogEnabled, Paused, CallbacksRegistered;
    /// <summary>Placement id to ad type, for the placements that are loaded now.</summary>
    public static readonly Dictionary<string, string> Loaded = new Dictionary<string, string>();

    public static void logMode() { LogEnabled = true; }
    public static void registCallBack() { CallbacksRegistered = true; }
    public static void onAppPause() { Paused = true; }
    public static void onAppResume() { Paused = false; }

    public static void init(Action<bool, string> callback)
    {
        TaurusXFrames.Next(() => { if (callback != null) callback(true, "success"); });
    }

    public static void initRewardedVideoAd(string[] ids) { Load("rewardVideo", ids); }
    public static void initFullScreenVideoAd(string[] ids) { Load("fullScreenVideo", ids); }
    public static void initInterstitialAd(string[] ids) { Load("interstitial", ids); }
    public static void initBannerAd(string[] ids) { Load("banner", ids); }

    public static bool IsLoadedAd(string placementId) { return placementId != null && Loaded.ContainsKey(placementId); }

    public static void showVideoAd(string placementId) { Show("rewardVideo", placementId, true); }
    public static void showFullScreenVideoAd(string placementId) { Show("fullScreenVideo", placementId, true); }
    public static void showInterstitialAd(string placementId) { Show("interstitial", placementId, false); }

    public static void showBannerAd(string placementId, BannerPosition position)
    {
        if (!IsLoadedAd(placementId)) { Answer(() => HippoSDKBase.onError, "banner", "not loaded: " + placementId); return; }
        Log("show banner " + placementId + " at " + position);
    }

    public static void hideBannerAd(string placementId) { Log("hide banner " + placementId); }

    public static void sendEvent(string name, Dictionary<string, string> data) { Log("event " + name); }

    private static void Load(string adType, string[] ids)
    {
        foreach (var id in ids)
        {
            Loaded[id] = adType;
            Answer(() => HippoSDKBase.onAdload, adType, id);
        }
    }

    /// <summary>A loaded full-screen ad is shown once and watched to the end; a video also rewards.</summary>
    private static void Show(string adType, string placementId, bool rewards)
    {
        if (!IsLoadedAd(placementId)) { Answer(() => HippoSDKBase.onError, adType, "not loaded: " + placementId); return; }
        Loaded.Remove(placementId);
        Log("show " + adType + " " + placementId);
        TaurusXFrames.Next(() =>
        {
            if (!CallbacksRegistered) return;
            if (rewards && HippoSDKBase.onReward != null) HippoSDKBase.onReward(placementId);
            if (HippoSDKBase.onClosed != null) HippoSDKBase.onClosed(adType, placementId);
        });
    }

    /// <summary>Raises a two-argument callback next frame, read then (the game may set it meanwhile).</summary>
    private static void Answer(Func<Action<string, string>> callback, string a, string b)
    {
        TaurusXFrames.Next(() => { var cb = callback(); if (CallbacksRegistered && cb != null) cb(a, b); });
    }

    private static void Log(string message) { if (LogEnabled) Debug.Log("[Hippo] " + message); }
}
