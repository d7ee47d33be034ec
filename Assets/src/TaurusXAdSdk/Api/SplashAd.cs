/*
 * Wraps a platform splash client that is built once per ad unit id, and passes network settings
 * and show requests straight through to it.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;
using UnityEngine;

namespace TaurusXAdSdk.Api
{
    public class SplashAd
    {
        ISplashClient mClient;

        public SplashAd(string adUnitId)
        {
            // Every other method calls through mClient, which is only assigned here.
            mClient = ClientFactory.BuildSplashClient(adUnitId);
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            mClient.SetNetworkConfigs(networkConfigs);
        }

        public void Show(SplashOrientation orientation)
        {
            mClient.Show(orientation);
        }


    }
}
