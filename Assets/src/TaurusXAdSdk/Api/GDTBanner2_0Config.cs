/*
 * Sets options for banner ads on this network. The constructor builds a platform client once
 * through the factory, and SetAnimated passes the flag straight to that client without keeping a
 * copy here.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTBanner2_0Config : NetworkConfig
    {
        private IGDTBanner2_0ConfigClient mClient;

        public GDTBanner2_0Config()
        {
            mClient = GDTClientFactory.BuildGDTBanner2_0ConfigClient();
            mBaseClient = this.mClient;
        }

        public void SetAnimated(bool animated)
        {
            this.mClient.SetAnimated(animated);
        }
    }
}
