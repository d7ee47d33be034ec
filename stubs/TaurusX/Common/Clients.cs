// Stand-in for the TaurusX SDK's platform-client interfaces (TaurusXAdSdk.Common) that the commit lacks. The
// ones the commit's iOS clients implement stay empty (the API classes here use no platform client); the GDT
// config clients carry the setters that the commit's GDT*Config classes call.
using TaurusXAdSdk.Api;

namespace TaurusXAdSdk.Common
{
    public interface IBannerClient { }
    public interface IInterstitialClient { }
    public interface IMixFullScreenClient { }
    public interface IMixViewClient { }
    public interface IRewardedVideoClient { }
    public interface ITaurusXClient { }
    public interface ITaurusXTrackerClient { }

    /// <summary>What every network config client is, so NetworkConfig can hold any of them.</summary>
    public interface INetworkConfigClient { }

    public interface IGDTBanner2_0ConfigClient : INetworkConfigClient
    {
        void SetAnimated(bool animated);
    }

    public interface IGDTRewardedVideoConfigClient : INetworkConfigClient
    {
        void SetVolumeOn(bool volumeOn);
    }

    /// <summary>The video settings shared by the feed-list, native and interstitial config clients.</summary>
    public interface IGDTVideoConfigClient : INetworkConfigClient
    {
        void SetVideoOption(GDTVideoOption videoOption);
        void SetMinVideoDuration(int minVideoDuration);
        void SetMaxVideoDuration(int maxVideoDuration);
    }

    public interface IGDTCustom2_0FeedListConfigClient : IGDTVideoConfigClient { }
    public interface IGDTCustom2_0NativeConfigClient : IGDTVideoConfigClient { }
    public interface IGDTInterstitial2_0ConfigClient : IGDTVideoConfigClient { }

    public interface IGDTExpressFeedListConfigClient : IGDTVideoConfigClient
    {
        void SetAdSize(int width, int height);
    }

    public interface IGDTExpressNativeConfigClient : IGDTVideoConfigClient
    {
        void SetAdSize(int width, int height);
    }

    public interface IGDTVideoOptionClient : INetworkConfigClient
    {
        void SetAutoPlayMuted(bool autoPlayMuted);
        void SetAutoPlayPolicy(GDTVideoOption.AutoPlayPolicy autoPlayPolicy);
        void SetNeedProgressBar(bool needProgressBar);
        void SetNeedCoverImage(bool needCoverImage);
        void SetEnableDetailPage(bool enableDetailPage);
        void SetEnableUserControl(bool enableUserControl);
        void SetDetailPageMuted(bool detailPageMuted);
        void SetAutoResumeEnable(bool autoResumeEnable);
    }
}
