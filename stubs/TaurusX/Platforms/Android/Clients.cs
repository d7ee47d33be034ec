// Stand-in for the TaurusX SDK's Android platform clients (TaurusXAdSdk.Platforms.Android) that the Android
// build names: the GDT config clients keep the settings they are given (the SDK hands them to the GDT network,
// which is not here), and the splash client logs what it is asked to show.
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;
using UnityEngine;

namespace TaurusXAdSdk.Platforms.Android
{
    public class GDTBanner2_0ConfigClient : IGDTBanner2_0ConfigClient
    {
        public bool Animated;
        public void SetAnimated(bool animated) { Animated = animated; }
    }

    public class GDTRewardedVideoConfigClient : IGDTRewardedVideoConfigClient
    {
        public bool VolumeOn;
        public void SetVolumeOn(bool volumeOn) { VolumeOn = volumeOn; }
    }

    /// <summary>The video settings that the feed-list, native and interstitial config clients share.</summary>
    public abstract class GDTVideoConfigClient
    {
        public GDTVideoOption VideoOption;
        public int MinVideoDuration, MaxVideoDuration, Width, Height;
        public void SetVideoOption(GDTVideoOption videoOption) { VideoOption = videoOption; }
        public void SetMinVideoDuration(int minVideoDuration) { MinVideoDuration = minVideoDuration; }
        public void SetMaxVideoDuration(int maxVideoDuration) { MaxVideoDuration = maxVideoDuration; }
    }

    public class GDTCustom2_0FeedListConfigClient : GDTVideoConfigClient, IGDTCustom2_0FeedListConfigClient { }
    public class GDTCustom2_0NativeConfigClient : GDTVideoConfigClient, IGDTCustom2_0NativeConfigClient { }
    public class GDTInterstitial2_0ConfigClient : GDTVideoConfigClient, IGDTInterstitial2_0ConfigClient { }

    public class GDTExpressFeedListConfigClient : GDTVideoConfigClient, IGDTExpressFeedListConfigClient
    {
        public void SetAdSize(int width, int height) { Width = width; Height = height; }
    }

    public class GDTExpressNativeConfigClient : GDTVideoConfigClient, IGDTExpressNativeConfigClient
    {
        public void SetAdSize(int width, int height) { Width = width; Height = height; }
    }

    public class GDTVideoOptionClient : IGDTVideoOptionClient
    {
        public bool AutoPlayMuted, NeedProgressBar, NeedCoverImage, EnableDetailPage, EnableUserControl,
            DetailPageMuted, AutoResumeEnable;
        public GDTVideoOption.AutoPlayPolicy AutoPlayPolicy;
        public void SetAutoPlayMuted(bool v) { AutoPlayMuted = v; }
        public void SetAutoPlayPolicy(GDTVideoOption.AutoPlayPolicy v) { AutoPlayPolicy = v; }
        public void SetNeedProgressBar(bool v) { NeedProgressBar = v; }
        public void SetNeedCoverImage(bool v) { NeedCoverImage = v; }
        public void SetEnableDetailPage(bool v) { EnableDetailPage = v; }
        public void SetEnableUserControl(bool v) { EnableUserControl = v; }
        public void SetDetailPageMuted(bool v) { DetailPageMuted = v; }
        public void SetAutoResumeEnable(bool v) { AutoResumeEnable = v; }
    }

    public class SplashClient : ISplashClient
    {
        private readonly string mAdUnitId;
        private NetworkConfigs mNetworkConfigs;
        public SplashClient(string adUnitId) { mAdUnitId = adUnitId; }
        public void SetNetworkConfigs(NetworkConfigs networkConfigs) { mNetworkConfigs = networkConfigs; }
        /// <summary>
        /// Show only logs the unit id and orientation, and the configs given to SetNetworkConfigs
        /// go nowhere. The SDK's own client has the native SDK show the splash ad.
        /// </summary>
        public void Show(SplashOrientation orientation) { Debug.Log("[TaurusX] splash " + mAdUnitId + " " + orientation); }
    }
}
