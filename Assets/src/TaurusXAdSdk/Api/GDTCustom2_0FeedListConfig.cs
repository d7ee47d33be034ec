/*
 * Sets options for custom feed-list ads. Each setter forwards its value at once to a client built
 * in the constructor, so this object keeps no settings of its own.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTCustom2_0FeedListConfig : NetworkConfig
    {
        private IGDTCustom2_0FeedListConfigClient mClient;

        public GDTCustom2_0FeedListConfig()
        {
            mClient = GDTClientFactory.BuildGDTCustom2_0FeedListConfigClient();
            // The same client is also stored in the inherited mBaseClient field, so both fields
            // refer to one object.
            mBaseClient = this.mClient;
        }

        public void SetVideoOption(GDTVideoOption videoOption)
        {
            this.mClient.SetVideoOption(videoOption);
        }

        /// <summary>
        /// The minimum is forwarded unchanged, and this class does not check it against the
        /// maximum.
        /// </summary>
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
