// Stand-in for the TaurusX ad SDK's C# API (TaurusXAdSdk.Api): the SDK set-up (TaurusXAds, Segment) and the
// rewarded and interstitial ads. There is no ad network here: an ad loads on the next frame, and Show raises
// on the next frame what a finished ad raises (shown, video started and completed, rewarded, closed).
using System;
using System.Collections.Generic;
using TaurusXAdSdk.Common;
using UnityEngine;

namespace TaurusXAdSdk.Api
{
    public static class TaurusXAds
    {
        public static string AppId;
        public static bool GdprConsent, LogEnabled;
        public static Segment Segment;

        public static void Init(string appId) { AppId = appId; Debug.Log("[TaurusX] Init " + appId); }
        public static void SetGdprConsent(bool consent) { GdprConsent = consent; }
        public static void SetLogEnable(bool enable) { LogEnabled = enable; }
        public static void SetSegment(Segment segment) { Segment = segment; }
    }

    public class Segment
    {
        private string mChannel;
        public void SetChannel(string channel) { mChannel = channel; }
        public string GetChannel() { return mChannel; }
    }

    public class RewardedEventArgs : EventArgs
    {
        public RewardItem RewardItem { get; set; }
    }

    /// <summary>What the interstitial and the rewarded ad share (the stand-in's base, not an SDK type).</summary>
    public abstract class FullScreenAd
    {
        public readonly string AdUnitId;
        protected bool mLoaded, mDestroyed;

        public event EventHandler<EventArgs> OnAdLoaded, OnAdShown, OnAdClicked, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        protected FullScreenAd(string adUnitId) { AdUnitId = adUnitId; }

        /// <summary>The ad is there at once; OnAdLoaded comes on the next frame, as the SDK answers.</summary>
        public void LoadAd()
        {
            TaurusXFrames.Next(() => { if (mDestroyed) return; mLoaded = true; Raise(OnAdLoaded); });
        }

        /// <summary>Shows a loaded ad once; the player watches it to the end and closes it.</summary>
        public void Show()
        {
            if (mDestroyed || !mLoaded) { Debug.Log("[TaurusX] " + AdUnitId + " is not ready"); return; }
            mLoaded = false;
            Debug.Log("[TaurusX] show " + AdUnitId);
            TaurusXFrames.Next(() => { Raise(OnAdShown); Played(); Raise(OnAdClosed); });
        }

        public void Destroy() { mDestroyed = true; mLoaded = false; }

        protected virtual void Played() { }

        protected void Raise(EventHandler<EventArgs> handler) { if (handler != null) handler(this, EventArgs.Empty); }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) : base(adUnitId) { }
    }

    public class RewardedVideoAd : FullScreenAd
    {
        public event EventHandler<EventArgs> OnVideoStarted, OnVideoCompleted, OnRewardFailed;
        public event EventHandler<RewardedEventArgs> OnRewarded;

        public RewardedVideoAd(string adUnitId) : base(adUnitId) { }

        protected override void Played()
        {
            Raise(OnVideoStarted);
            Raise(OnVideoCompleted);
            // The reward's type and amount are set for the unit on the TaurusX server; none is set here.
            if (OnRewarded != null) OnRewarded(this, new RewardedEventArgs { RewardItem = new RewardItem(new Reward()) });
        }

        private class Reward : IRewardItemClient
        {
            public string GetRewardType() { return ""; }
            public int GetAmount() { return 0; }
        }
    }

    /// <summary>Runs the SDK's answers on the next frame, on the main thread, as the SDK's dispatcher does
    /// (the Hippo stand-in's answers too).</summary>
    internal class TaurusXFrames : MonoBehaviour
    {
        private static TaurusXFrames sInstance;
        private readonly List<Action> mQueue = new List<Action>();

        public static void Next(Action action)
        {
            if (sInstance == null)
            {
                var go = new GameObject("TaurusXFrames");
                DontDestroyOnLoad(go);
                sInstance = go.AddComponent<TaurusXFrames>();
            }
            sInstance.mQueue.Add(action);
        }

        private void Update()
        {
            var now = mQueue.ToArray();
            mQueue.Clear();
            foreach (var action in now) action();
        }
    }
}
