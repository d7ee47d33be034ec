// Stand-in for the TaurusX SDK's ClientFactory (TaurusXAdSdk.Platforms): the splash client of the target, the
// commit's iOS SplashClient on iOS and the stand-in Android one otherwise.
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms
{
    public static class ClientFactory
    {
        public static ISplashClient BuildSplashClient(string adUnitId)
        {
#if UNITY_IOS
            return new iOS.SplashClient(adUnitId);
#else
            return new Android.SplashClient(adUnitId);
#endif
        }
    }
}
