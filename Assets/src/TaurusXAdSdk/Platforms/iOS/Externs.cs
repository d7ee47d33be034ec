/*
 * Declares the C entry points of the native ad library that the iOS platform clients call. Every
 * method is an extern bound through DllImport("__Internal"), which on iOS resolves the symbol
 * inside the app's own statically linked binary rather than a separate library. Native objects
 * travel as opaque IntPtr values: creator functions return them, the per-object functions take
 * them as their first argument, and TXADRelease gives one up. Callback-registration functions take
 * the nested delegate types of the client classes, which the marshaller turns into function
 * pointers for native code to call.
 */
using System;
using System.Runtime.InteropServices;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    /// <summary>
    /// Holds only static extern declarations grouped by region, with no state, so every call goes
    /// straight to native code.
    /// </summary>
    class Externs
    {
        #region Global

            /// <summary>
            /// Gives up a native object obtained from this library; the client classes call it from
            /// their pointer setters whenever they replace or clear a stored ad pointer.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADRelease(IntPtr obj);

            /// <summary>
            /// The application id is marshalled as a C string.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADInit(string appId);

            /// <summary>
            /// Switches in this region take plain booleans or strings and name no ad object, so
            /// they act on the library as a whole.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetGdprConsent(bool consent);
       
            [DllImport("__Internal")]
            internal static extern void TXADSetLogEnable(bool enable);

            [DllImport("__Internal")]
            internal static extern void TXADSetTestMode(bool testMode);

            [DllImport("__Internal")]
            internal static extern void TXADSetTestServer(string testServer);

            [DllImport("__Internal")]
            internal static extern void TXADSetGlobalNetworkDebugMode(bool debugMode);

            /// <summary>
            /// The per-network variants take the network as a plain int, while the global variants
            /// above set the same flag without naming a network.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetNetworkDebugMode(int network, bool debugMode);

            [DllImport("__Internal")]
            internal static extern void TXADSetGlobalNetworkTestMode(bool testMode);

            [DllImport("__Internal")]
            internal static extern void TXADSetNetworkTestMode(int network, bool testMode);

            [DllImport("__Internal")]
            internal static extern void TXADSetiOSAppPauseOnBackground(bool pause);

            /// <summary>
            /// Takes a native configs object rather than managed data; TXADCreateNetworkConfigs and
            /// TXADAddNetworkConfig below build such pointers.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetGlobalNetworkConfigs(IntPtr networkConfigs);
			
			/// <summary>
			/// Takes a native segment object of the kind built by TXADCreateSegment and
			/// TXADSetSegmentChannel.
			/// </summary>
			[DllImport("__Internal")]
            internal static extern void TXADSetSegment(IntPtr segment);

        /// <summary>
        /// Takes no object, so the id it returns comes from the library as a whole.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern string TXADGetUid();
        #endregion

        #region Tracker
        /// <summary>
        /// Creates the native tracker bound to a client handle, in the same way the ad objects are
        /// created with their client's handle.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateTracker(IntPtr trackerClient);

            /// <summary>
            /// Registers the tracker callbacks in two groups, per line item and then per ad unit.
            /// The delegates are passed by position, so this parameter order must match the native
            /// function's.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetTrackerCallbacks(IntPtr tracker,
                    TaurusXTrackerClient.TXADTrackAdRequestCallback adRequestCallback,
                    TaurusXTrackerClient.TXADTrackAdLoadedCallback adLoadedCallback,
                    TaurusXTrackerClient.TXADTrackAdFailedToLoadCallback adFailedToLoadCallback,
                    TaurusXTrackerClient.TXADTrackAdCallShowCallback adCallShowCallback,
                    TaurusXTrackerClient.TXADTrackAdShownCallback adShownCallback,
                    TaurusXTrackerClient.TXADTrackAdClickedCallback adClickedCallback,
                    TaurusXTrackerClient.TXADTrackAdClosedCallback adClosedCallback,
                    TaurusXTrackerClient.TXADTrackVideoStartedCallback videoStartedCallback,
                    TaurusXTrackerClient.TXADTrackVideoCompletedCallback videoCompletedCallback,
                    TaurusXTrackerClient.TXADTrackRewardedCallback rewardedCallback,
                    TaurusXTrackerClient.TXADTrackRewardFailedCallback rewardFailedCallback,

                    TaurusXTrackerClient.TXADTrackAdUnitRequestCallback adUnitRequestCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitLoadedCallback adUnitLoadedCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitFailedToLoadCallback adUnitFailedToLoadCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitCallShowCallback adUnitCallShowCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitShownCallback adUnitShownCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitClickedCallback adUnitClickedCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitClosedCallback adUnitClosedCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitVideoStartedCallback adUnitVideoStartedCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitVideoCompletedCallback adUnitVideoCompletedCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitRewardedCallback adUnitRewardedCallback,
                    TaurusXTrackerClient.TXADTrackAdUnitRewardFailedCallback adUnitRewardFailedCallback
                );

            /// <summary>
            /// Each accessor reads one field of a native tracker-info object; strings come back as
            /// managed strings and numbers as int or float.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern string TXADGetTrackerInfoAdUnitId(IntPtr trackerInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetTrackerInfoAdUnitName(IntPtr trackerInfo);
            [DllImport("__Internal")]
            internal static extern int TXADGetTrackerInfoAdType(IntPtr trackerInfo);
            [DllImport("__Internal")]
            internal static extern int TXADGetTrackerInfoNetworkId(IntPtr trackerInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetTrackerInfoNetworkAdUnitId(IntPtr trackerInfo);
            /// <summary>
            /// ECPM is returned as a float.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern float TXADGetTrackerInfoECPM(IntPtr trackerInfo);
            /// <summary>
            /// Returns a further native object, which the content accessors below read.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetTrackerInfoAdContentInfo(IntPtr trackerInfo);

            /// <summary>
            /// The ad-unit info accessors mirror the tracker-info ones, but without the network
            /// fields and ECPM.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern string TXADGetAdUnitInfoAdUnitId(IntPtr adUnitInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdUnitInfoAdUnitName(IntPtr adUnitInfo);
            [DllImport("__Internal")]
            internal static extern int TXADGetAdUnitInfoAdType(IntPtr adUnitInfo);
            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetAdUnitInfoAdContentInfo(IntPtr adUnitInfo);

            /// <summary>
            /// Content accessors read descriptive fields from the pointer returned by
            /// TXADGetTrackerInfoAdContentInfo or TXADGetAdUnitInfoAdContentInfo.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoTitle(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoSubTitle(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoBody(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoAdvertiser(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoCallToAction(IntPtr adContentInfo);
            /// <summary>
            /// IsApp comes back as an int rather than a bool.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern int TXADGetAdContentInfoIsApp(IntPtr adContentInfo);
            /// <summary>
            /// Content type, render type and ad mode are returned as raw ints and left to callers
            /// to interpret.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern int TXADGetAdContentInfoContentType(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern int TXADGetAdContentInfoRenderType(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern int TXADGetAdContentInfoAdMode(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoIconUrl(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoImageUrl(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoVideoUrl(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoClickUrl(IntPtr adContentInfo);
            /// <summary>
            /// Rating, store and price are returned as strings, not numbers.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoRating(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoStore(IntPtr adContentInfo);
            [DllImport("__Internal")]
            internal static extern string TXADGetAdContentInfoPrice(IntPtr adContentInfo);
            #endregion

        #region BannerAd
        /// <summary>
        /// Creates the native banner with the client's GCHandle as its context; the same value
        /// arrives as the first argument of every banner callback.
        /// </summary>
        [DllImport("__Internal")]
        internal static extern IntPtr TXADCreateBannerAd(IntPtr bannerClient, string adUnitId);

            /// <summary>
            /// The five banner delegates are taken in the order received, failed, will present, did
            /// dismiss, will leave, and BannerClient passes its static callbacks in that order.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetBannerAdCallbacks(IntPtr bannerAd,
                    BannerClient.TXADBannerAdDidReceiveAdCallback adReceivedCallback,
                    BannerClient.TXADBannerAdDidFailToReceiveAdWithErrorCallback adFailedCallback,
                    BannerClient.TXADBannerAdWillPresentScreenCallback willPresentCallback,
                    BannerClient.TXADBannerAdDidDismissScreenCallback didDismissCallback,
                    BannerClient.TXADBannerAdWillLeaveApplicationCallback willLeaveCallback);

            /// <summary>
            /// BannerClient passes size and position as enum values cast to int.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetBannerAdSize(IntPtr bannerAd, int adSize);

            [DllImport("__Internal")]
            internal static extern void TXADSetBannerAdNetworkConfigs(IntPtr bannerAd, IntPtr networkConfigs);

            [DllImport("__Internal")]
            internal static extern void TXADLoadBannerAd(IntPtr bannerAd);

            /// <summary>
            /// Backs BannerClient.IsReady.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern bool TXADIsBannerAdReady(IntPtr bannerAd);

            /// <summary>
            /// Returns a line-item pointer, which BannerClient wraps in a LineItemClient.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetBannerAdReadyLineItem(IntPtr bannerAd);

            /// <summary>
            /// Show and hide take only the ad pointer, so position and size travel through their
            /// own calls.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADShowBanner(IntPtr bannerAd);

            [DllImport("__Internal")]
            internal static extern void TXADHideBannerAd(IntPtr bannerAd);

            [DllImport("__Internal")]
            internal static extern void TXADSetBannerAdPosition(IntPtr bannerAd, int position);

            /// <summary>
            /// Takes explicit coordinates in place of a preset position value.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetBannerAdPositionWithPos(IntPtr bannerAd, int x, int y);

            /// <summary>
            /// Tears down the banner view; BannerClient then releases its pointer and sets it to
            /// zero.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADDestroyBannerView(IntPtr bannerAd);
            #endregion

        #region InterstitialAd
        /// <summary>
        /// Creates the native interstitial bound to the InterstitialClient handle.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateInterstitialAd(IntPtr interstitialClient, string adUnitId);

            /// <summary>
            /// Same callback order as the banner registration: received, failed, will present, did
            /// dismiss, will leave.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetInterstitialAdCallbacks(IntPtr interstitialAd,
                    InterstitialClient.TXADInterstitialDidReceiveAdCallback adReceivedCallback,
                    InterstitialClient.TXADInterstitialDidFailToReceiveAdWithErrorCallback adFailedCallback,
                    InterstitialClient.TXADInterstitialWillPresentScreenCallback willPresentCallback,
                    InterstitialClient.TXADInterstitialDidDismissScreenCallback didDismissCallback,
                    InterstitialClient.TXADInterstitialWillLeaveApplicationCallback willLeaveCallback);

            /// <summary>
            /// There are two forms of the CL setting: a bare cache count, or a native config object
            /// built with the TXADCLConfig functions below.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetInterstitialAdCL(IntPtr interstitialAd, int cacheCount);

            [DllImport("__Internal")]
            internal static extern void TXADSetInterstitialAdCLConfig(IntPtr interstitialAd, IntPtr config);

            [DllImport("__Internal")]
            internal static extern void TXADSetInterstitialAdNetworkConfigs(IntPtr interstitialAd, IntPtr networkConfigs);

            /// <summary>
            /// Returns nothing; the outcome of a load is not a return value of this call.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADLoadInterstitialAd(IntPtr interstitialAd);

            [DllImport("__Internal")]
            internal static extern bool TXADIsInterstitialAdReady(IntPtr interstitialAd);

            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetInterstitialAdReadyLineItem(IntPtr interstitialAd);

            [DllImport("__Internal")]
            internal static extern void TXADShowInterstitialAd(IntPtr interstitialAd);

            /// <summary>
            /// The params array is marshalled as a pointer to its first element, and no length
            /// travels with it.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADShowInterstitialAdInNetworks(IntPtr interstitialAd,
                params int[] networks);

            /// <summary>
            /// Destroys the native interstitial; InterstitialClient then releases its pointer and
            /// sets it to zero.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADDestroyInterstitialAd(IntPtr interstitialAd);
            #endregion

        #region RewardedVideoAd
        /// <summary>
        /// Rewarded video follows the same pattern: create with a client handle, register
        /// callbacks, set CL and configs, load, check readiness, show, destroy.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateRewardedVideoAd(IntPtr rewardedVideoClient, string adUnitId);

            /// <summary>
            /// Takes nine callbacks with failure in fifth place, an order that differs from the
            /// banner and interstitial registrations.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetRewardedVideoAdCallbacks(IntPtr rewardedVideoAd,
                    RewardedVideoClient.TXADRewardVideoDidReceiveAdCallback adReceivedCallback,
                    RewardedVideoClient.TXADRewardVideoDidOpenCallback didOpenCallback,
                    RewardedVideoClient.TXADRewardVideoWillLeaveApplicationCallback willLeaveAppCallback,
                    RewardedVideoClient.TXADRewardVideoDidCloseCallback didCloseCallback,
                    RewardedVideoClient.TXADRewardVideoDidFailToReceiveAdWithErrorCallback adFailToReeciveCallback,
                    RewardedVideoClient.TXADRewardVideoDidStartCallback didStartCallback,
                    RewardedVideoClient.TXADRewardVideoDidCompleteCallback didCompleteCallback,
                    RewardedVideoClient.TXADRewardVideoDidRewardCallback didRewardCallback,
                    RewardedVideoClient.TXADRewardVideoDidFailedToRewardCallback didFailedToRewardCallback);

            [DllImport("__Internal")]
            internal static extern void TXADSetRewardedVideoAdCL(IntPtr rewardedVideoAd, int cacheCount);

            [DllImport("__Internal")]
            internal static extern void TXADSetRewardedVideoAdCLConfig(IntPtr rewardedVideoAd, IntPtr config);

            [DllImport("__Internal")]
            internal static extern void TXADSetRewardedVideoAdNetworkConfigs(IntPtr rewardedVideoAd, IntPtr networkConfigs);

            [DllImport("__Internal")]
            internal static extern void TXADLoadRewardedVideoAd(IntPtr rewardedVideoAd);

            [DllImport("__Internal")]
            internal static extern bool TXADIsRewardedVideoAdReady(IntPtr rewardedVideoAd);

            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetRewardedVideoAdReadyLineItem(IntPtr rewardedVideoAd);

            /// <summary>
            /// Returns a native reward-item pointer, which is read with TXADGetRewardItemType and
            /// TXADGetRewardItemAmount.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetRewardedVideoAdRewardItem(IntPtr rewardedVideoAd);

            [DllImport("__Internal")]
            internal static extern void TXADShowRewardedVideoAd(IntPtr rewardedVideoAd);

            /// <summary>
            /// As with the interstitial form, only the array pointer is passed.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADShowRewardedVideoAdInNetworks(IntPtr rewardedVideoAd,
                params int[] networks);

            [DllImport("__Internal")]
            internal static extern void TXADDestroyRewardedVideoAd(IntPtr rewardedVideoAd);

            [DllImport("__Internal")]
            internal static extern string TXADGetRewardItemType(IntPtr rewardItem);
            /// <summary>
            /// The reward amount is an int, while its type is a string.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern int TXADGetRewardItemAmount(IntPtr rewardItem);
            #endregion

        #region MixViewAd
        /// <summary>
        /// Mix view ads are created with a MixViewClient handle and take the same five-callback
        /// order as banners.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateMixViewAd(IntPtr mixViewClient, string adUnitId);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdCallbacks(IntPtr mixViewAd,
                    MixViewClient.TXADMixViewAdDidReceiveAdCallback adReceivedCallback,
                    MixViewClient.TXADMixViewAdDidFailToReceiveAdWithErrorCallback adFailedCallback,
                    MixViewClient.TXADMixViewAdWillPresentScreenCallback willPresentCallback,
                    MixViewClient.TXADMixViewAdDidDismissScreenCallback didDismissCallback,
                    MixViewClient.TXADMixViewAdWillLeaveApplicationCallback willLeaveCallback);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdSize(IntPtr mixViewAd, int adSize);

            /// <summary>
            /// Takes a native layout pointer of the kind returned by TXADCreateNativeAdLayout.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdLayout(IntPtr mixViewAd, IntPtr layout);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdNetworkConfigs(IntPtr mixViewAd, IntPtr networkConfigs);

            [DllImport("__Internal")]
            internal static extern void TXADLoadMixViewAd(IntPtr mixViewAd);

            [DllImport("__Internal")]
            internal static extern bool TXADIsMixViewAdReady(IntPtr mixViewAd);

            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetMixViewAdReadyLineItem(IntPtr mixViewAd);

            [DllImport("__Internal")]
            internal static extern void TXADShowMixView(IntPtr mixViewAd);

            [DllImport("__Internal")]
            internal static extern void TXADHideMixViewAd(IntPtr mixViewAd);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdPosition(IntPtr mixViewAd, int position);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdPositionWithPos(IntPtr mixViewAd, int x, int y);

            /// <summary>
            /// Takes a preset position value and x and y coordinates in one call.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetMixViewAdPositionRelative(IntPtr mixViewAd, int position, int x, int y);

            [DllImport("__Internal")]
            internal static extern void TXADDestroyMixViewAd(IntPtr mixViewAd);
            #endregion

        #region MixFullScreenAd
        /// <summary>
        /// Full-screen mix ads combine the size and layout setters of mix views with the CL setters
        /// of interstitials.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateMixFullScreenAd(IntPtr mixFullScreenClient, string adUnitId);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixFullScreenAdCallbacks(IntPtr mixFullScreenAd,
                    MixFullScreenClient.TXADMixFullScreenAdDidReceiveAdCallback adReceivedCallback,
                    MixFullScreenClient.TXADMixFullScreenAdDidFailToReceiveAdWithErrorCallback adFailedCallback,
                    MixFullScreenClient.TXADMixFullScreenAdWillPresentScreenCallback willPresentCallback,
                    MixFullScreenClient.TXADMixFullScreenAdDidDismissScreenCallback didDismissCallback,
                    MixFullScreenClient.TXADMixFullScreenAdWillLeaveApplicationCallback willLeaveCallback);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixFullScreenAdSize(IntPtr mixFullScreenAd, int adSize);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixFullScreenAdLayout(IntPtr mixFullScreenAd, IntPtr layout);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixFullScreenAdCL(IntPtr mixFullScreenAd, int cacheCount);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixFullScreenAdCLConfig(IntPtr mixFullScreenAd, IntPtr config);

            [DllImport("__Internal")]
            internal static extern void TXADSetMixFullScreenAdNetworkConfigs(IntPtr mixFullScreenAd, IntPtr networkConfigs);

            [DllImport("__Internal")]
            internal static extern void TXADLoadMixFullScreenAd(IntPtr mixFullScreenAd);

            [DllImport("__Internal")]
            internal static extern bool TXADIsMixFullScreenAdReady(IntPtr mixFullScreenAd);

            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetMixFullScreenAdReadyLineItem(IntPtr mixFullScreenAd);

            [DllImport("__Internal")]
            internal static extern void TXADShowMixFullScreenAd(IntPtr mixFullScreenAd);

            [DllImport("__Internal")]
            internal static extern void TXADDestroyMixFullScreenAd(IntPtr mixFullScreenAd);
            #endregion

        #region NativeAd
        /// <summary>
        /// Builds a native layout from a string; the returned pointer is what the mix ad layout
        /// setters take.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateNativeAdLayout(string layout);

            /// <summary>
            /// Each AddInteractiveArea call takes a layout pointer and adds one named part to it.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaTitle(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaSubTitle(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaBody(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaAdvertiser(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaCallToAction(IntPtr layout);
        [DllImport("__Internal")]
        internal static extern void TXADAddInteractiveAreaIcon(IntPtr layout);
        [DllImport("__Internal")]
        internal static extern void TXADAddInteractiveAreaMediaView(IntPtr layout);
		[DllImport("__Internal")]
        internal static extern void TXADAddInteractiveAreaAdChoices(IntPtr layout);
        [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaRatingView(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaRatingLabel(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaPrice(IntPtr layout);
            [DllImport("__Internal")]
            internal static extern void TXADAddInteractiveAreaStore(IntPtr layout);
        [DllImport("__Internal")]
        internal static extern void TXADAddInteractiveAreaRootView(IntPtr layout);
        #endregion

        #region TXADCLConfig

        /// <summary>
        /// Creates an empty native CL config; the setters below fill it before it is passed to a
        /// SetInterstitialAdCLConfig-style function.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateCLConfig();

            /// <summary>
            /// Error and freeze times are passed as min and max pairs of ints.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetCLConfigMinErrorTime(IntPtr config, int time);
            [DllImport("__Internal")]
            internal static extern void TXADSetCLConfigMaxErrorTime(IntPtr config, int time);
            [DllImport("__Internal")]
            internal static extern void TXADSetCLConfigMinFreezeTime(IntPtr config, int time);
            [DllImport("__Internal")]
            internal static extern void TXADSetCLConfigMaxFreezeTime(IntPtr config, int time);
            /// <summary>
            /// The delay factor is the only float setting in this group.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetCLConfigDelayFactor(IntPtr config, float factor);
            /// <summary>
            /// The cache count can be set here or directly through the SetInterstitialAdCL-style
            /// functions that take an int.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern void TXADSetCLConfigCacheCount(IntPtr config, int cacheCount);

            #endregion
        #region TXADNetworkConfigs

        /// <summary>
        /// Creates an empty native configs container; TXADAddNetworkConfig appends one native
        /// config pointer to it per call.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern IntPtr TXADCreateNetworkConfigs();

            [DllImport("__Internal")]
            internal static extern void TXADAddNetworkConfig(IntPtr networkConfigs, IntPtr networkConfig);

            #endregion
		#region TXADSegment

			/// <summary>
			/// Creates a native segment; its channel is set with TXADSetSegmentChannel before it is
			/// passed to TXADSetSegment.
			/// </summary>
			[DllImport("__Internal")]
            internal static extern IntPtr TXADCreateSegment();

            [DllImport("__Internal")]
            internal static extern void TXADSetSegmentChannel(IntPtr networkConfigs, string channel);
            #endregion
        #region TXLineItem

        /// <summary>
        /// Line-item accessors read the fields of the pointer returned by the GetReadyLineItem
        /// functions.
        /// </summary>
        [DllImport("__Internal")]
            internal static extern string TXADGetLineItemName(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern int TXADGetLineItemNetwork(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern int TXADGetLineItemPriority(IntPtr lineItem);

            /// <summary>
            /// Ecpm is returned as a float, like the tracker-info value.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern float TXADGetLineItemEcpm(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern int TXADGetLineItemBannerAdSize(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern int TXADGetLineItemBannerRefreshInterval(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern int TXADGetLineItemRequestTimeOut(IntPtr lineItem);

            /// <summary>
            /// The header-bidding flag and its timeout are read through separate calls.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern bool TXADGetLineItemIsHeaderBidding(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern int TXADGetLineItemHeaderBiddingTimeOut(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern string TXADGetLineItemServerExtras(IntPtr lineItem);

            /// <summary>
            /// Returns the line item's ad-unit pointer, which TXADGetAdUnitName and TXADGetAdUnitId
            /// read.
            /// </summary>
            [DllImport("__Internal")]
            internal static extern IntPtr TXADGetLineItemAdUnit(IntPtr lineItem);

            [DllImport("__Internal")]
            internal static extern string TXADGetAdUnitName(IntPtr adUnit);

            [DllImport("__Internal")]
            internal static extern string TXADGetAdUnitId(IntPtr adUnit);
        #endregion

        #region Screen

		/// <summary>
		/// These screen queries take no object and return booleans.
		/// </summary>
		[DllImport("__Internal")]
            internal static extern bool TXADScreen_IsPortrait();

            [DllImport("__Internal")]
            internal static extern bool TXADScreen_IsTablet();
        #endregion
    }

}
