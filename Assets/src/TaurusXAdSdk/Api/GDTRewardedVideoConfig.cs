/*
 * Sets the sound option for rewarded video on this network by forwarding the flag to a client
 * built in the constructor.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTRewardedVideoConfig : NetworkConfig
    {
        private IGDTRewardedVideoConfigClient mClient;

        public GDTRewardedVideoConfig()
        {
            mClient = GDTClientFactory.BuildGDTRewardedVideoConfigClient();
            mBaseClient = this.mClient;
        }

        public void SetVolumeOn(bool volumeOn)
        {
            this.mClient.SetVolumeOn(volumeOn);
        }
    }
}
