/*
 * Wraps one native banner ad behind IBannerClient. Each public call forwards to Externs with the
 * stored native pointer, and native events come back as C# events. The constructor allocates a
 * GCHandle to this object and hands it to the native ad as its context, then registers five static
 * callbacks. When native code fires one of them, the handle is turned back into the client and the
 * matching event is raised. Destroy tears down the native view and releases the pointer, and
 * Dispose also frees the handle.
 */
using System;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;
using UnityEngine;
using AOT;
using System.Runtime.InteropServices;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class BannerClient : IBannerClient
    {
        /// <summary>
        /// Every assignment first passes the pointer held until now to TXADRelease and only then
        /// stores the new value, so replacing or clearing the pointer always gives up the old
        /// native reference.
        /// </summary>
        private IntPtr BannerAdPtr
        {
            get { return mBannerAdPtr; }
            set
            {
                Externs.TXADRelease(mBannerAdPtr);
                mBannerAdPtr = value;
            }
        }

        /// <summary>
        /// Native banner object from TXADCreateBannerAd; in the shown code it is written only
        /// through the BannerAdPtr setter.
        /// </summary>
        private IntPtr mBannerAdPtr;
        /// <summary>
        /// GCHandle to this client in IntPtr form. Native code receives it as context and returns
        /// it as the first argument of every callback, and it keeps this object reachable until
        /// Dispose frees it.
        /// </summary>
        private IntPtr mBannerClientPtr;

        public BannerClient(string adUnitId)
        {
            // The handle has to exist before the native ad is created, because TXADCreateBannerAd
            // takes it as its client argument.
            mBannerClientPtr = (IntPtr)GCHandle.Alloc(this);
            BannerAdPtr = Externs.TXADCreateBannerAd(mBannerClientPtr, adUnitId);
            // The callbacks are static methods, so they learn which client an event is for only
            // from the handle argument passed at creation.
            Externs.TXADSetBannerAdCallbacks(
                BannerAdPtr,
                BannerAdDidReceiveAdCallback,
                BannerAdDidFailToReceiveAdWithErrorCallback,
                BannerAdWillPresentScreenCallback,
                BannerAdDidDismissScreenCallback,
                BannerAdWillLeaveApplicationCallback);
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The enum is cast to its numeric value, so renumbering BannerAdPosition changes what the
        /// native side receives.
        /// </summary>
        public void SetPosition(BannerAdPosition position)
        {
            Externs.TXADSetBannerAdPosition(BannerAdPtr, (int)position);
        }
        /// <summary>
        /// Passes explicit x and y unchanged instead of a preset position value.
        /// </summary>
        public void SetPosition(int x, int y)
        {
            Externs.TXADSetBannerAdPositionWithPos(BannerAdPtr, x, y);
        }

        /// <summary>
        /// Also an enum cast, with the same dependence on BannerAdSize's numbering.
        /// </summary>
        public void SetAdSize(BannerAdSize adSize)
        {
            Externs.TXADSetBannerAdSize(BannerAdPtr, (int)adSize);
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetBannerAdNetworkConfigs(BannerAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        public void LoadAd()
        {
            Externs.TXADLoadBannerAd(BannerAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsBannerAdReady(BannerAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            // Wraps the pointer returned by the native call as it is, first in a LineItemClient
            // and then in a LineItem.
            return new LineItem(new LineItemClient(Externs.TXADGetBannerAdReadyLineItem(BannerAdPtr)));
        }

        public void Show()
        {
            Externs.TXADShowBanner(BannerAdPtr);
        }

        public void Hide()
        {
            Externs.TXADHideBannerAd(BannerAdPtr);
        }

        public void Destroy()
        {
            // The native view is destroyed first; zeroing the pointer through the setter
            // afterwards passes the old object to TXADRelease.
            Externs.TXADDestroyBannerView(BannerAdPtr);
            BannerAdPtr = System.IntPtr.Zero;
        }

        public void Dispose()
        {
            // Runs Destroy and then frees the GCHandle, after which the handle value held by
            // native code no longer refers to this client.
            Destroy();
            if (mBannerClientPtr != IntPtr.Zero)
            {
                ((GCHandle)mBannerClientPtr).Free();
                mBannerClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~BannerClient()
        {
            Dispose();
        }

        #region Callbacks

        internal delegate void TXADBannerAdDidReceiveAdCallback(IntPtr bannerClient);
        /// <summary>
        /// MonoPInvokeCallback lets Unity's ahead-of-time build on iOS produce an entry point that
        /// native code can call for this static method.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdDidReceiveAdCallback))]
        static void BannerAdDidReceiveAdCallback(IntPtr bannerClient)
        {
            var client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdLoaded != null)
            {
                client.OnAdLoaded(client, EventArgs.Empty);
            }
        }

        internal delegate void TXADBannerAdDidFailToReceiveAdWithErrorCallback(IntPtr bannerClient, int errorCode, string errorMessage);
        /// <summary>
        /// Wraps the native error code and message in AdErrorClient and then AdError before raising
        /// OnAdFailedToLoad.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdDidFailToReceiveAdWithErrorCallback))]
        static void BannerAdDidFailToReceiveAdWithErrorCallback(IntPtr bannerClient, int errorCode, string errorMessage)
        {
            var client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdFailedToLoad != null)
            {
                var args = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                client.OnAdFailedToLoad(client, args);
            }
        }

        internal delegate void TXADBannerAdWillPresentScreenCallback(IntPtr bannerClient);
        /// <summary>
        /// The native "will present screen" notification is reported as OnAdShown.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdWillPresentScreenCallback))]
        static void BannerAdWillPresentScreenCallback(IntPtr bannerClient)
        {
            var client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdShown != null)
            {
                client.OnAdShown(client, EventArgs.Empty);
            }
        }

        internal delegate void TXADBannerAdDidDismissScreenCallback(IntPtr bannerClient);
        /// <summary>
        /// The native dismiss notification is reported as OnAdClosed.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdDidDismissScreenCallback))]
        static void BannerAdDidDismissScreenCallback(IntPtr bannerClient)
        {
            var client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdClosed != null)
            {
                client.OnAdClosed(client, EventArgs.Empty);
            }
        }

        internal delegate void TXADBannerAdWillLeaveApplicationCallback(IntPtr bannerClient);
        /// <summary>
        /// Leaving the application is reported as OnAdClicked; no other callback raises it.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADBannerAdWillLeaveApplicationCallback))]
        static void BannerAdWillLeaveApplicationCallback(IntPtr bannerClient)
        {
            var client = IntPtrToBannerClient(bannerClient);
            if (client.OnAdClicked != null)
            {
                client.OnAdClicked(client, EventArgs.Empty);
            }
        }

        static BannerClient IntPtrToBannerClient(IntPtr bannerClient)
        {
            // Casts the value back to a GCHandle and returns its target; the as cast gives null if
            // the target is not a BannerClient.
            return ((GCHandle)bannerClient).Target as BannerClient;
        }

        #endregion
    }
}
