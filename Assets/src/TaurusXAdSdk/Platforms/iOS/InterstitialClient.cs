/*
 * Wraps one native interstitial ad behind IInterstitialClient and relays the native library's
 * callbacks as C# events. The constructor allocates a GCHandle to itself, creates the native ad
 * with that handle as context, and registers five static callbacks. Each callback resolves the
 * handle back to its client before raising the event. Every public method forwards to Externs with
 * the stored native pointer. Destroy tears down the native ad and releases the pointer, and
 * Dispose also frees the handle.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using UnityEngine;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class InterstitialClient : IInterstitialClient
    {
        /// <summary>
        /// Every assignment first passes the pointer held until now to TXADRelease and then stores
        /// the new one, so clearing or replacing it gives up the old native reference.
        /// </summary>
        private IntPtr InterstitialAdPtr
        {
            get { return mInterstitialAdPtr; }
            set
            {
                Externs.TXADRelease(mInterstitialAdPtr);
                mInterstitialAdPtr = value;
            }
        }

        /// <summary>
        /// Native interstitial from TXADCreateInterstitialAd; in the shown code it is written only
        /// through the InterstitialAdPtr setter.
        /// </summary>
        private IntPtr mInterstitialAdPtr;
        /// <summary>
        /// GCHandle to this client in IntPtr form, given to native code as the context returned in
        /// every callback; it keeps this object reachable until Dispose frees it.
        /// </summary>
        private IntPtr mInterstitialClientPtr;

        public InterstitialClient(string adUnitId)
        {
            // The handle has to exist before creation, because TXADCreateInterstitialAd takes it
            // as its client argument.
            mInterstitialClientPtr = (IntPtr)GCHandle.Alloc(this);
            InterstitialAdPtr = Externs.TXADCreateInterstitialAd(mInterstitialClientPtr, adUnitId);
            // The static callbacks are registered in the order that TXADSetInterstitialAdCallbacks
            // declares.
            Externs.TXADSetInterstitialAdCallbacks(
                InterstitialAdPtr,
                InterstitialDidReceiveAdCallback,
                InterstitialDidFailToReceiveAdWithErrorCallback,
                InterstitialWillPresentScreenCallback,
                InterstitialDidDismissScreenCallback,
                InterstitialWillLeaveApplicationCallback);
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdShown;
        public event EventHandler<EventArgs> OnAdClicked;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Passes a bare cache count; the overload below takes a full config object instead.
        /// </summary>
        public void SetCL(int cacheCount)
        {
            Externs.TXADSetInterstitialAdCL(InterstitialAdPtr, cacheCount);
        }

        public void SetCL(CLConfig config)
        {
            // A null config sends nothing to native code.
            if (config != null)
            {
                // Converts the managed config into a native pointer before handing it over.
                var configPtr = Utils.ToCLConfig(config);
                Externs.TXADSetInterstitialAdCLConfig(InterstitialAdPtr, configPtr);
            }
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetInterstitialAdNetworkConfigs(InterstitialAdPtr, Utils.ToNetworkConfigs(networkConfigs));
        }

        public void LoadAd()
        {
            Externs.TXADLoadInterstitialAd(InterstitialAdPtr);
        }

        public bool IsReady()
        {
            return Externs.TXADIsInterstitialAdReady(InterstitialAdPtr);
        }

        public LineItem GetReadyLineItem()
        {
            // Wraps the pointer returned by the native call as it is, first in a LineItemClient
            // and then in a LineItem.
            return new LineItem(new LineItemClient(Externs.TXADGetInterstitialAdReadyLineItem(InterstitialAdPtr)));
        }

        public void Show()
        {
            Externs.TXADShowInterstitialAd(InterstitialAdPtr);
        }

        /// <summary>
        /// Network ids go to native code as an int array; calling with no arguments passes an empty
        /// array, not null.
        /// </summary>
        public void Show(params int[] networks)
        {
            Externs.TXADShowInterstitialAdInNetworks(InterstitialAdPtr, networks);
        }

        public void Destroy()
        {
            // The native ad is destroyed first; zeroing the pointer afterwards passes the old
            // object to TXADRelease through the setter.
            Externs.TXADDestroyInterstitialAd(InterstitialAdPtr);
            InterstitialAdPtr = System.IntPtr.Zero;
        }

        public void Dispose()
        {
            // Runs Destroy and then frees the GCHandle, after which the handle value held by
            // native code no longer refers to this client.
            Destroy();
            ((GCHandle)mInterstitialClientPtr).Free();
            GC.SuppressFinalize(this);
        }

        ~InterstitialClient()
        {
            Dispose();
        }

        #region Callbacks

        internal delegate void TXADInterstitialDidReceiveAdCallback(IntPtr interstitialClient);
        /// <summary>
        /// MonoPInvokeCallback lets Unity's ahead-of-time build on iOS expose this static method to
        /// native code.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADInterstitialDidReceiveAdCallback))]
        static void InterstitialDidReceiveAdCallback(IntPtr interstitialClient)
        {
            var client = IntPtrToInterstitialClient(interstitialClient);
            if (client.OnAdLoaded != null)
            {
                client.OnAdLoaded(client, EventArgs.Empty);
            }
        }

        internal delegate void TXADInterstitialDidFailToReceiveAdWithErrorCallback(IntPtr interstitialClient, int errorCode, string errorMessage);
        /// <summary>
        /// Wraps the native error code and message in AdErrorClient and then AdError before raising
        /// OnAdFailedToLoad.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADInterstitialDidFailToReceiveAdWithErrorCallback))]
        static void InterstitialDidFailToReceiveAdWithErrorCallback(IntPtr interstitialClient, int errorCode, string errorMessage)
        {
            var client = IntPtrToInterstitialClient(interstitialClient);
            if (client.OnAdFailedToLoad != null)
            {
                var args = new AdFailedToLoadEventArgs()
                {
                    AdError = new AdError(new AdErrorClient(errorCode, errorMessage))
                };
                client.OnAdFailedToLoad(client, args);
            }
        }

        internal delegate void TXADInterstitialWillPresentScreenCallback(IntPtr interstitialClient);
        /// <summary>
        /// The native "will present screen" notification is reported as OnAdShown.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADInterstitialWillPresentScreenCallback))]
        static void InterstitialWillPresentScreenCallback(IntPtr interstitialClient)
        {
            var client = IntPtrToInterstitialClient(interstitialClient);
            if (client.OnAdShown != null)
            {
                client.OnAdShown(client, EventArgs.Empty);
            }
        }

        internal delegate void TXADInterstitialDidDismissScreenCallback(IntPtr interstitialClient);
        /// <summary>
        /// The native dismiss notification is reported as OnAdClosed.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADInterstitialDidDismissScreenCallback))]
        static void InterstitialDidDismissScreenCallback(IntPtr interstitialClient)
        {
            var client = IntPtrToInterstitialClient(interstitialClient);
            if (client.OnAdClosed != null)
            {
                client.OnAdClosed(client, EventArgs.Empty);
            }
        }

        internal delegate void TXADInterstitialWillLeaveApplicationCallback(IntPtr interstitialClient);
        /// <summary>
        /// Leaving the application is reported as OnAdClicked; no other callback raises it.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADInterstitialWillLeaveApplicationCallback))]
        static void InterstitialWillLeaveApplicationCallback(IntPtr interstitialClient)
        {
            var client = IntPtrToInterstitialClient(interstitialClient);
            if (client.OnAdClicked != null)
            {
                client.OnAdClicked(client, EventArgs.Empty);
            }
        }

        static InterstitialClient IntPtrToInterstitialClient(IntPtr interstitialClient)
        {
            // Casts the value back to a GCHandle and returns its target; the as cast gives null if
            // the target is not an InterstitialClient.
            return ((GCHandle)interstitialClient).Target as InterstitialClient;
        }

        #endregion
    }
}
