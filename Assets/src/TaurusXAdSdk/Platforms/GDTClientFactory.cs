#if UNITY_ANDROID
using TaurusXAdSdk.Platforms.Android;
#elif UNITY_IOS
using TaurusXAdSdk.Platforms.iOS;
#endif
using TaurusXAdSdk.Common;
using UnityEngine;

namespace TaurusXAdSdk.Platforms
{
    public static class GDTClientFactory
    {
        #region Configs

        public static IGDTBanner2_0ConfigClient BuildGDTBanner2_0ConfigClient()
        {
#if UNITY_ANDROID
            return new GDTBanner2_0ConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTCustom2_0FeedListConfigClient BuildGDTCustom2_0FeedListConfigClient()
        {
#if UNITY_ANDROID
            return new GDTCustom2_0FeedListConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTCustom2_0NativeConfigClient BuildGDTCustom2_0NativeConfigClient()
        {
#if UNITY_ANDROID
            return new GDTCustom2_0NativeConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTExpressFeedListConfigClient BuildGDTExpressFeedListConfigClient()
        {
#if UNITY_ANDROID
            return new GDTExpressFeedListConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTExpressNativeConfigClient BuildGDTExpressNativeConfigClient()
        {
#if UNITY_ANDROID
            return new GDTExpressNativeConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTInterstitial2_0ConfigClient BuildGDTInterstitial2_0ConfigClient()
        {
#if UNITY_ANDROID
            return new GDTInterstitial2_0ConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTRewardedVideoConfigClient BuildGDTRewardedVideoConfigClient()
        {
#if UNITY_ANDROID
            return new GDTRewardedVideoConfigClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }

        public static IGDTVideoOptionClient BuildGDTVideoOptionClient()
        {
#if UNITY_ANDROID
            return new GDTVideoOptionClient();
#elif UNITY_IOS
            return null;
#else
            return null;
#endif
        }



        #endregion
    }
}
