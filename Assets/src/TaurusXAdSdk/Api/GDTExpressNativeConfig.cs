/*
 * Sets options for express native ads: size, video option and duration limits. Each setter
 * forwards directly to the client built by the factory when the object is constructed.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTExpressNativeConfig : NetworkConfig
    {
        private IGDTExpressNativeConfigClient mClient;

        public GDTExpressNativeConfig()
        {
            mClient = GDTClientFactory.BuildGDTExpressNativeConfigClient();
            mBaseClient = this.mClient;
        }

        /// <summary>
        /// Both values are forwarded as given. GDTADSize supplies the negative FULL_WIDTH and
        /// AUTO_HEIGHT ints for these parameters.
        /// </summary>
        public void SetAdSize(int width, int height)
        {
            this.mClient.SetAdSize(width, height);
        }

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
