/*
 * Takes network configs and shows a splash in a chosen SplashOrientation.
 */
using TaurusXAdSdk.Api;

namespace TaurusXAdSdk.Common {
    public interface ISplashClient {
        void SetNetworkConfigs(NetworkConfigs networkConfigs);

        void Show(SplashOrientation orientation);
    }
}
