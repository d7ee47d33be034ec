/*
 * Drives a native mixed ad view on iOS and raises C# events for its lifecycle. A GCHandle to this
 * object is allocated and its pointer given to native code as context. Static callbacks map that
 * pointer back to the client to raise loaded, failed, shown, closed and clicked events. Placement
 * is set by enum position, absolute coordinates, or an anchor with offsets, and Show and Hide
 * toggle the view through the stored native ad pointer.
 */
using AOT;
using System;
using System.Runtime.InteropServices;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class MixViewClient : IMixViewClient, IDisposable
    {
        /// <summary>
        /// Changed only through MixViewAdPtr, which releases the old value before storing the new
        /// one.
        /// </summary>
        private IntPtr mMixViewAdPtr;
        /// <summary>
        /// Pointer form of this object's GCHandle; native code returns it as the callback context.
        /// </summary>
        private IntPtr mMixViewClientPtr;

        public MixViewClient(string adUnitId)
        {
            // Allocated first because the native ad is created with this pointer. It keeps the
            // client alive for callbacks until Dispose frees it.
            mMixViewClientPtr = (IntPtr)GCHandle.Alloc(this);
            MixViewAdPtr = Externs.TXADCreateMixViewAd(mMixViewClientPtr, adUnitId);
            // All five callbacks are static because native code cannot hold a C# instance. Each
            // one finds its client from the context pointer.
            Externs.TXADSetMixViewAdCallbacks(MixViewAdPtr,
                new TXADMixViewAdDidReceiveAdCallback(MixViewAdDidReceiveAdCallback),
                new TXADMixViewAdDidFailToReceiveAdWithErrorCallback(MixViewAdDidFailToReceiveAdWithErrorCallback),
                new TXADMixViewAdWillPresentScreenCallback(MixViewAdWillPresentScreenCallback),
                new TXADMixViewAdDidDismissScreenCallback(MixViewAdDidDismissScreenCallback),
                new TXADMixViewAdWillLeaveApplicationCallback(MixViewAdWillLeaveApplicationCallback));
        }

        private IntPtr MixViewAdPtr
        {
            get { return mMixViewAdPtr; }
            // Releasing the old pointer first means each native view is released once when it is
            // replaced or cleared.
            set
            {
                Externs.TXADRelease(mMixViewAdPtr);
                mMixViewAdPtr = value;
            }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        [MonoPInvokeCallback(typeof(TXADMixViewAdDidReceiveAdCallback))]
        private static void MixViewAdDidReceiveAdCallback(IntPtr mixViewClient)
        {
            var client = IntPtrToMixViewClient(mixViewClient);
            client.OnAdLoaded?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// With no subscriber, the error code and message are not wrapped or delivered.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADMixViewAdDidFailToReceiveAdWithErrorCallback))]
        private static void MixViewAdDidFailToReceiveAdWithErrorCallback(IntPtr mixViewClient, int errorCode,
            string errorMessage)
        {
            var client = IntPtrToMixViewClient(mixViewClient);
            if (client.OnAdFailedToLoad != null)
            {
                var args = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                client.OnAdFailedToLoad(client, args);
            }
        }

        [MonoPInvokeCallback(typeof(TXADMixViewAdWillPresentScreenCallback))]
        private static void MixViewAdWillPresentScreenCallback(IntPtr mixViewClient)
        {
            var client = IntPtrToMixViewClient(mixViewClient);
            client.OnAdShown?.Invoke(client, EventArgs.Empty);
        }

        [MonoPInvokeCallback(typeof(TXADMixViewAdDidDismissScreenCallback))]
        private static void MixViewAdDidDismissScreenCallback(IntPtr mixViewClient)
        {
            var client = IntPtrToMixViewClient(mixViewClient);
            client.OnAdClosed?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// Leaving the application is surfaced as OnAdClicked.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADMixViewAdWillLeaveApplicationCallback))]
        private static void MixViewAdWillLeaveApplicationCallback(IntPtr mixViewClient)
        {
            var client = IntPtrToMixViewClient(mixViewClient);
            client.OnAdClicked?.Invoke(client, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null if the handle's target is some other type.
        /// </summary>
        private static MixViewClient IntPtrToMixViewClient(IntPtr mixViewClient)
        {
            return GCHandle.FromIntPtr(mixViewClient).Target as MixViewClient;
        }

        public void SetAdSize(BannerAdSize adSize)
        {
            Externs.TXADSetBannerAdSize(MixViewAdPtr, (int)adSize);
        }

        public void SetWidth(int width)
        {
        }

        public void SetHeight(int height)
        {
        }

        /// <summary>
        /// Anchors the view at a named position, passed as the enum's integer value.
        /// </summary>
        public void SetPosition(AdPosition position)
        {
            Externs.TXADSetMixViewAdPosition(MixViewAdPtr, (int)position);
        }

        public void SetPosition(int x, int y)
        {
            Externs.TXADSetMixViewAdPositionWithPos(MixViewAdPtr, x, y);
        }

        /// <summary>
        /// Combines an anchor position with x and y offsets from it, in one native call.
        /// </summary>
        public void SetPositionRelative(AdPosition position, int offsetX, int offsetY)
        {
            Externs.TXADSetMixViewAdPositionRelative(MixViewAdPtr, (int)position, offsetX, offsetY);
        }

        /// <summary>
        /// A null layout leaves the native view's layout unchanged.
        /// </summary>
        public void SetNativeAdLayout(NativeAdLayout layout)
        {
            if (layout != null)
            {
                var ptr = Utils.ToUnityNativeAdLayout(layout);
                Externs.TXADSetMixViewAdLayout(MixViewAdPtr, ptr);
            }
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetMixViewAdNetworkConfigs(MixViewAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        public void LoadAd()
        {
            Externs.TXADLoadMixViewAd(MixViewAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsMixViewAdReady(MixViewAdPtr);
        }

        /// <summary>
        /// A new wrapper pair is created around the native ready line item on every call.
        /// </summary>
        public LineItem GetReadyLineItem()
        {
            return new LineItem(new LineItemClient(Externs.TXADGetMixViewAdReadyLineItem(MixViewAdPtr)));
        }

        public void Show()
        {
            Externs.TXADShowMixView(MixViewAdPtr);
        }

        public void Hide()
        {
            Externs.TXADHideMixViewAd(MixViewAdPtr);
        }

        /// <summary>
        /// Destroys the native view before setting IntPtr.Zero, which releases the old pointer
        /// through the property setter.
        /// </summary>
        public void Destroy()
        {
            Externs.TXADDestroyMixViewAd(MixViewAdPtr);
            MixViewAdPtr = IntPtr.Zero;
        }

        /// <summary>
        /// The zero check and reset make the handle free run at most once, while Destroy runs on
        /// every call.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            if (mMixViewClientPtr != IntPtr.Zero)
            {
                ((GCHandle)mMixViewClientPtr).Free();
                mMixViewClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~MixViewClient()
        {
            Dispose();
        }

        /// <summary>
        /// The native side invokes these with the client context pointer; only the failure callback
        /// carries extra data.
        /// </summary>
        internal delegate void TXADMixViewAdDidDismissScreenCallback(IntPtr mixViewAdClient);

        internal delegate void TXADMixViewAdDidFailToReceiveAdWithErrorCallback(IntPtr mixViewAdClient,
            int errorCode, string errorMessage);

        internal delegate void TXADMixViewAdDidReceiveAdCallback(IntPtr mixViewAdClient);

        internal delegate void TXADMixViewAdWillLeaveApplicationCallback(IntPtr mixViewAdClient);

        internal delegate void TXADMixViewAdWillPresentScreenCallback(IntPtr mixViewAdClient);
    }
}
