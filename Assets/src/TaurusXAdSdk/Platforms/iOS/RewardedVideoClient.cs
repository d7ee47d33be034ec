/*
 * Wraps a native rewarded video ad on iOS and exposes its lifecycle, video progress and reward
 * outcome as C# events. A GCHandle to this object is the context pointer for nine static
 * callbacks, each resolving the client from it and raising one event. Load, readiness, show and
 * cache settings forward the native ad pointer to Externs, and GetRewardItem reads the ad's reward
 * directly. Dispose runs Destroy and then frees the handle.
 */
using AOT;
using System;
using System.Runtime.InteropServices;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class RewardedVideoClient : IRewardedVideoClient, IDisposable
    {
        /// <summary>
        /// Replaced only through RewardedVideoAdPtr, so the previous native ad is released first.
        /// </summary>
        private IntPtr mRewardedVideoAdPtr;
        /// <summary>
        /// Context pointer for native callbacks; it stays valid until Dispose frees the handle.
        /// </summary>
        private IntPtr mRewardedVideoClientPtr;

        public RewardedVideoClient(string placementName)
        {
            // The handle has to exist before creation because the native ad is built with its
            // pointer.
            mRewardedVideoClientPtr = (IntPtr)GCHandle.Alloc(this);
            RewardedVideoAdPtr = Externs.TXADCreateRewardedVideoAd(mRewardedVideoClientPtr, placementName);
            // The callbacks go in positional order: receive, open, leave, close, fail, start,
            // complete, reward, reward failed. Several share one signature, so a swap would still
            // compile and send events to the wrong handlers.
            Externs.TXADSetRewardedVideoAdCallbacks(RewardedVideoAdPtr,
                new TXADRewardVideoDidReceiveAdCallback(RewardedVideoDidReceiveAdCallback),
                new TXADRewardVideoDidOpenCallback(RewardedVideoDidOpenCallback),
                new TXADRewardVideoWillLeaveApplicationCallback(RewardedVideoWillLeaveApplicationCallback),
                new TXADRewardVideoDidCloseCallback(RewardedVideoDidCloseCallback),
                new TXADRewardVideoDidFailToReceiveAdWithErrorCallback(
                    RewardedVideoDidFailToReceiveAdWithErrorCallback),
                new TXADRewardVideoDidStartCallback(RewardedVideoDidStartCallback),
                new TXADRewardVideoDidCompleteCallback(RewardedVideoDidCompleteCallback),
                new TXADRewardVideoDidRewardCallback(RewardedVideoDidRewardCallback),
                new TXADRewardVideoDidFailedToRewardCallback(RewardedVideoDidFailedToRewardCallback));
        }

        private IntPtr RewardedVideoAdPtr
        {
            get { return mRewardedVideoAdPtr; }
            // The first assignment releases the initial IntPtr.Zero; Destroy's assignment releases
            // the live ad.
            set
            {
                Externs.TXADRelease(mRewardedVideoAdPtr);
                mRewardedVideoAdPtr = value;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnVideoStarted;
        public event EventHandler<EventArgs> OnVideoCompleted;
        public event EventHandler<RewardedEventArgs> OnRewarded;
        public event EventHandler<EventArgs> OnRewardFailed;

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidReceiveAdCallback))]
        private static void RewardedVideoDidReceiveAdCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnAdLoaded?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// Opening the video raises OnAdShown.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidOpenCallback))]
        private static void RewardedVideoDidOpenCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnAdShown?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// Leaving the application is reported as OnAdClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoWillLeaveApplicationCallback))]
        private static void RewardedVideoWillLeaveApplicationCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnAdClicked?.Invoke(client, EventArgs.Empty);
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidCloseCallback))]
        private static void RewardedVideoDidCloseCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnAdClosed?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// Error details are wrapped only when someone listens to OnAdFailedToLoad.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidFailToReceiveAdWithErrorCallback))]
        private static void RewardedVideoDidFailToReceiveAdWithErrorCallback(IntPtr rewardedVideoClient,
            int errorCode, string errorMessage)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            if (client.OnAdFailedToLoad != null)
            {
                var args = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                client.OnAdFailedToLoad(client, args);
            }
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidStartCallback))]
        private static void RewardedVideoDidStartCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnVideoStarted?.Invoke(client, EventArgs.Empty);
        }

        [MonoPInvokeCallback(typeof(TXADRewardVideoDidCompleteCallback))]
        private static void RewardedVideoDidCompleteCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnVideoCompleted?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// The reward is wrapped only when OnRewarded has a handler. For a reward of 10 of type
        /// coins, the handler gets a RewardItem whose client returns coins and 10.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidRewardCallback))]
        private static void RewardedVideoDidRewardCallback(IntPtr rewardedVideoClient, string rewardType,
            int rewardAmount)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            if (client.OnRewarded != null)
            {
                var args = new RewardedEventArgs()
                {
                    RewardItem = new RewardItem(new RewardItemClient(rewardType, rewardAmount))
                };
                client.OnRewarded(client, args);
            }
        }

        /// <summary>
        /// Carries no reward details, only EventArgs.Empty.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADRewardVideoDidFailedToRewardCallback))]
        private static void RewardedVideoDidFailedToRewardCallback(IntPtr rewardedVideoClient)
        {
            var client = IntPtrToRewardedVideoClient(rewardedVideoClient);
            client.OnRewardFailed?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null if the handle's target is not a RewardedVideoClient.
        /// </summary>
        private static RewardedVideoClient IntPtrToRewardedVideoClient(IntPtr rewardedVideoClient)
        {
            return GCHandle.FromIntPtr(rewardedVideoClient).Target as RewardedVideoClient;
        }

        /// <summary>
        /// Sets a plain cache count; the overload below takes a full CLConfig.
        /// </summary>
        public void SetCL(int cacheCount)
        {
            Externs.TXADSetRewardedVideoAdCL(RewardedVideoAdPtr, cacheCount);
        }

        /// <summary>
        /// A null config is ignored; otherwise Utils turns it into a native pointer first.
        /// </summary>
        public void SetCL(CLConfig config)
        {
            if (config != null)
            {
                var ptr = Utils.ToCLConfig(config);
                Externs.TXADSetRewardedVideoAdCLConfig(RewardedVideoAdPtr, ptr);
            }
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetRewardedVideoAdNetworkConfigs(RewardedVideoAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        public void LoadAd()
        {
            Externs.TXADLoadRewardedVideoAd(RewardedVideoAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsRewardedVideoAdReady(RewardedVideoAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            // Each call wraps the native ready line item in new LineItem and LineItemClient
            // objects.
            return new LineItem(new LineItemClient(Externs.TXADGetRewardedVideoAdReadyLineItem(RewardedVideoAdPtr)));
        }

        /// <summary>
        /// Reads the native reward item pointer, then its type and amount in separate calls. These
        /// values are copied into a new RewardItemClient, so the returned object does not follow
        /// later native changes.
        /// </summary>
        public RewardItem GetRewardItem()
        {
            var rewardItemPtr = Externs.TXADGetRewardedVideoAdRewardItem(RewardedVideoAdPtr);
            var rewardType = Externs.TXADGetRewardItemType(rewardItemPtr);
            var rewardAmount = Externs.TXADGetRewardItemAmount(rewardItemPtr);

            return new RewardItem(new RewardItemClient(rewardType, rewardAmount));
        }

        public void Show()
        {
            Externs.TXADShowRewardedVideoAd(RewardedVideoAdPtr);
        }

        /// <summary>
        /// Passes the given integers straight to native code; called with no arguments, params
        /// supplies an empty array.
        /// </summary>
        public void Show(params int[] networks)
        {
            Externs.TXADShowRewardedVideoAdInNetworks(RewardedVideoAdPtr, networks);
        }

        /// <summary>
        /// Native destroy runs while the pointer is valid; assigning IntPtr.Zero then releases it.
        /// </summary>
        public void Destroy()
        {
            Externs.TXADDestroyRewardedVideoAd(RewardedVideoAdPtr);
            RewardedVideoAdPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Native teardown comes before the handle is freed, so the context pointer outlives the
        /// ad.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            ((GCHandle)mRewardedVideoClientPtr).Free();
            GC.SuppressFinalize(this);
        }

        ~RewardedVideoClient()
        {
            Dispose();
        }

        /// <summary>
        /// Signatures native code calls back on; the reward callback adds a type and amount, and
        /// the failure one adds a code and message.
        /// </summary>
        internal delegate void TXADRewardVideoDidCloseCallback(IntPtr rewardBasedVideoAdClient);

        internal delegate void TXADRewardVideoDidCompleteCallback(IntPtr rewardBasedVideoAdClient);

        internal delegate void TXADRewardVideoDidFailToReceiveAdWithErrorCallback(IntPtr rewardBasedVideoClient,
            int errorCode, string errorMessage);

        internal delegate void TXADRewardVideoDidFailedToRewardCallback(IntPtr rewardBasedVideoAdClient);

        internal delegate void TXADRewardVideoDidOpenCallback(IntPtr rewardBasedVideoAdClient);

        internal delegate void TXADRewardVideoDidReceiveAdCallback(IntPtr rewardBasedVideoAdClient);

        internal delegate void TXADRewardVideoDidRewardCallback(IntPtr rewardBasedVideoAdClient, string rewardType,
            int rewardAmount);

        internal delegate void TXADRewardVideoDidStartCallback(IntPtr rewardBasedVideoAdClient);

        internal delegate void TXADRewardVideoWillLeaveApplicationCallback(IntPtr rewardBasedVideoAdClient);
    }
}
