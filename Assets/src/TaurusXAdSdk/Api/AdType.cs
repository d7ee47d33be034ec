/*
 * Ad formats with explicit values from 0 to 8. Unknown is 0, so it is the default.
 */
namespace TaurusXAdSdk.Api {
    public enum AdType {
        Unknown = 0,
        Banner = 1,
        Interstitial = 2,
        Native = 3,
        RewardedVideo = 4,
        MixView = 5,
        MixFullScreen = 6,
        Splash = 7,
        FeedList = 8,
    }
}
