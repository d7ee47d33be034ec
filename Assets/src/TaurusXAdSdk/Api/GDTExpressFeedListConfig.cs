/*
 * Sets options for express feed-list ads: ad size, video behaviour and duration limits. Every call
 * is passed to a client created once in the constructor.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTExpressFeedListConfig : NetworkConfig
    {
        private IGDTExpressFeedListConfigClient mClient;

        public GDTExpressFeedListConfig()
        {
            mClient = GDTClientFactory.BuildGDTExpressFeedListConfigClient();
            mBaseClient = this.mClient;
        }

        /// <summary>
        /// Width and height reach the client unchanged, and GDTADSize.FULL_WIDTH (-1) or
        /// AUTO_HEIGHT (-2) can be passed as either int.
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
