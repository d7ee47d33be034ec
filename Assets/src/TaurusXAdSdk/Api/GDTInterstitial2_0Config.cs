/*
 * Sets options for interstitial ads. Video settings and duration bounds are forwarded to a client
 * that the constructor obtains from the factory.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTInterstitial2_0Config : NetworkConfig
    {
        private IGDTInterstitial2_0ConfigClient mClient;

        public GDTInterstitial2_0Config()
        {
            mClient = GDTClientFactory.BuildGDTInterstitial2_0ConfigClient();
            mBaseClient = this.mClient;
        }

        /// <summary>
        /// The argument is a GDTVideoOption, which is itself a NetworkConfig wrapping its own
        /// client.
        /// </summary>
        public void SetVideoOption(GDTVideoOption videoOption)
        {
            this.mClient.SetVideoOption(videoOption);
        }

        public void SetMinVideoDuration(int minVideoDuration)
        {
            this.mClient.SetMinVideoDuration(minVideoDuration);
        }

        public void SetMaxVideoDuration(int maxVideoDuration)
        {
            this.mClient.SetMaxVideoDuration(maxVideoDuration);
        }
    }
}
