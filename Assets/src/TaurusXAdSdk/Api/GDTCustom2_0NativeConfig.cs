/*
 * Sets options for custom native ads. Video options and duration limits go directly to one client
 * that the factory builds in the constructor.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTCustom2_0NativeConfig : NetworkConfig
    {
        private IGDTCustom2_0NativeConfigClient mClient;

        public GDTCustom2_0NativeConfig()
        {
            mClient = GDTClientFactory.BuildGDTCustom2_0NativeConfigClient();
            // Storing the client in the inherited field too means both fields share a single
            // client instance.
            mBaseClient = this.mClient;
        }

        public void SetVideoOption(GDTVideoOption videoOption)
        {
            this.mClient.SetVideoOption(videoOption);
        }

        public void SetMinVideoDuration(int minVideoDuration)
        {
            this.mClient.SetMinVideoDuration(minVideoDuration);
        }

        /// <summary>
        /// The value is passed through as given, with no range check in this class.
        /// </summary>
        public void SetMaxVideoDuration(int maxVideoDuration)
        {
            this.mClient.SetMaxVideoDuration(maxVideoDuration);
        }
    }
}
