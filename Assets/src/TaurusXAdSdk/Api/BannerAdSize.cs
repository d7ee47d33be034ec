/*
 * Banner sizes numbered 0 to 5 in declared order, so BANNER_320_50 is the default.
 */
namespace TaurusXAdSdk.Api {
    public enum BannerAdSize {
        BANNER_320_50,
        BANNER_300_250,
        BANNER_320_100,
        BANNER_468_60,
        BANNER_728_90,
        SMART_BANNER,
    }
}
