/*
 * Bridges a native mixed full-screen ad on iOS to C# events. The constructor pins this object with
 * a GCHandle, gives the handle's pointer to native code as context, and registers five static
 * callbacks. Each callback turns that pointer back into the client and raises one event.
 * Configuration, load, readiness and show calls forward the stored native ad pointer to Externs,
 * and Dispose runs Destroy before freeing the handle.
 */
using AOT;
using System;
using System.Runtime.InteropServices;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class MixFullScreenClient : IMixFullScreenClient, IDisposable
    {
        /// <summary>
        /// Assigned only through MixFullScreenAdPtr, so the previous native pointer is released
        /// before a new one is stored.
        /// </summary>
        private IntPtr mMixFullScreenAdPtr;
        /// <summary>
        /// Pointer form of the GCHandle to this object; native code passes it back as the first
        /// argument of every callback.
        /// </summary>
        private IntPtr mMixFullScreenClientPtr;

        public MixFullScreenClient(string adUnitId)
        {
            // The handle must exist before the native ad is created because its pointer is the
            // context stored there. It also keeps this object reachable until Dispose frees it.
            mMixFullScreenClientPtr = (IntPtr)GCHandle.Alloc(this);
            MixFullScreenAdPtr = Externs.TXADCreateMixFullScreenAd(mMixFullScreenClientPtr, adUnitId);
            // The callbacks are static and marked MonoPInvokeCallback because ahead-of-time
            // compiled iOS builds can only call back into static methods. The instance is
            // recovered from the context pointer instead.
            Externs.TXADSetMixFullScreenAdCallbacks(MixFullScreenAdPtr,
                new TXADMixFullScreenAdDidReceiveAdCallback(MixFullScreenDidReceiveAdCallback),
                new TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback(
                    MixFullScreenDidFailToReceiveAdWithErrorCallback),
                new TXADMixFullScreenAdWillPresentScreenCallback(MixFullScreenWillPresentScreenCallback),
                new TXADMixFullScreenAdDidDismissScreenCallback(MixFullScreenDidDismissScreenCallback),
                new TXADMixFullScreenAdWillLeaveApplicationCallback(MixFullScreenWillLeaveApplicationCallback));
        }

        private IntPtr MixFullScreenAdPtr
        {
            get { return mMixFullScreenAdPtr; }
            // On the constructor's first assignment the released value is still IntPtr.Zero; in
            // Destroy the new value is IntPtr.Zero.
            set
            {
                Externs.TXADRelease(mMixFullScreenAdPtr);
                mMixFullScreenAdPtr = value;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdDidReceiveAdCallback))]
        private static void MixFullScreenDidReceiveAdCallback(IntPtr mixFullScreenClient)
        {
            var client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            client.OnAdLoaded?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// The error wrapper is built only when a handler is subscribed; otherwise the code and
        /// message are dropped.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback))]
        private static void MixFullScreenDidFailToReceiveAdWithErrorCallback(IntPtr mixFullScreenClient, int errorCode,
            string errorMessage)
        {
            var client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            if (client.OnAdFailedToLoad != null)
            {
                var args = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                client.OnAdFailedToLoad(client, args);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdWillPresentScreenCallback))]
        private static void MixFullScreenWillPresentScreenCallback(IntPtr mixFullScreenClient)
        {
            var client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            client.OnAdShown?.Invoke(client, EventArgs.Empty);
        }

        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdDidDismissScreenCallback))]
        private static void MixFullScreenDidDismissScreenCallback(IntPtr mixFullScreenClient)
        {
            var client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            client.OnAdClosed?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// A native will-leave-application notice is reported as a click through OnAdClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADMixFullScreenAdWillLeaveApplicationCallback))]
        private static void MixFullScreenWillLeaveApplicationCallback(IntPtr mixFullScreenClient)
        {
            var client = IntPtrToMixFullScreenClient(mixFullScreenClient);
            client.OnAdClicked?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// as yields null when the handle's target is not a MixFullScreenClient.
        /// </summary>
        private static MixFullScreenClient IntPtrToMixFullScreenClient(IntPtr mixFullScreenClient)
        {
            return GCHandle.FromIntPtr(mixFullScreenClient).Target as MixFullScreenClient;
        }

        public void SetAdSize(BannerAdSize adSize)
        {
            Externs.TXADSetBannerAdSize(MixFullScreenAdPtr, (int)adSize);
        }

        public void SetNativeAdLayout(NativeAdLayout layout)
        {
            // A null layout is ignored, and the native ad keeps whatever layout it had.
            if (layout != null)
            {
                var ptr = Utils.ToUnityNativeAdLayout(layout);
                Externs.TXADSetMixFullScreenAdLayout(MixFullScreenAdPtr, ptr);
            }
        }

        public void SetCL(int cacheCount)
        {
            Externs.TXADSetMixFullScreenAdCL(MixFullScreenAdPtr, cacheCount);
        }

        /// <summary>
        /// A null config is skipped; otherwise Utils converts it to a native pointer first.
        /// </summary>
        public void SetCL(CLConfig config)
        {
            if (config != null)
            {
                var ptr = Utils.ToCLConfig(config);
                Externs.TXADSetMixFullScreenAdCLConfig(MixFullScreenAdPtr, ptr);
            }
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetMixFullScreenAdNetworkConfigs(MixFullScreenAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        public void LoadAd()
        {
            Externs.TXADLoadMixFullScreenAd(MixFullScreenAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsMixFullScreenAdReady(MixFullScreenAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            // Wraps the returned native pointer in new LineItem and LineItemClient objects on each
            // call.
            return new LineItem(new LineItemClient(Externs.TXADGetMixFullScreenAdReadyLineItem(MixFullScreenAdPtr)));
        }

        public void Show()
        {
            Externs.TXADShowMixFullScreenAd(MixFullScreenAdPtr);
        }

        /// <summary>
        /// Destroys the native ad while the pointer is still valid, then assigns IntPtr.Zero
        /// through the property, which releases the old pointer.
        /// </summary>
        public void Destroy()
        {
            Externs.TXADDestroyMixFullScreenAd(MixFullScreenAdPtr);
            MixFullScreenAdPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Tears down the native ad before freeing the GCHandle, so the context pointer stays
        /// resolvable until the ad is gone. SuppressFinalize stops the finalizer from repeating
        /// this work.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            ((GCHandle)mMixFullScreenClientPtr).Free();
            GC.SuppressFinalize(this);
        }

        ~MixFullScreenClient()
        {
            Dispose();
        }

        /// <summary>
        /// Signatures the native side calls; each receives the constructor's context pointer, and
        /// the failure one adds an error code and message.
        /// </summary>
        internal delegate void TXADMixFullScreenAdDidDismissScreenCallback(IntPtr mixFullScreenClient);

        internal delegate void TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback(IntPtr mixFullScreenClient,
            int errorCode, string errorMessage);

        internal delegate void TXADMixFullScreenAdDidReceiveAdCallback(IntPtr mixFullScreenClient);

        internal delegate void TXADMixFullScreenAdWillLeaveApplicationCallback(IntPtr mixFullScreenClient);

        internal delegate void TXADMixFullScreenAdWillPresentScreenCallback(IntPtr mixFullScreenClient);
    }
}
