/*
 * Collects video playback settings for this network. Each setter forwards its value to a client
 * created in the constructor. The finished object is then given to the feed-list, native and
 * interstitial configs through their SetVideoOption methods.
 */
using TaurusXAdSdk.Common;
using TaurusXAdSdk.Platforms;

namespace TaurusXAdSdk.Api
{
    public class GDTVideoOption : NetworkConfig
    {
        /// <summary>
        /// The enum is nested here, so callers write GDTVideoOption.AutoPlayPolicy.WIFI. Its
        /// members take the default values 0, 1 and 2.
        /// </summary>
        public enum AutoPlayPolicy
        {
            WIFI,
            ALWAYS,
            NEVER
        }

        private IGDTVideoOptionClient mClient;

        public GDTVideoOption()
        {
            // The client exists as soon as construction ends, so any setter can be called right
            // after new.
            mClient = GDTClientFactory.BuildGDTVideoOptionClient();
            mBaseClient = this.mClient;
        }

        public void SetAutoPlayMuted(bool autoPlayMuted)
        {
            this.mClient.SetAutoPlayMuted(autoPlayMuted);
        }

        public void SetAutoPlayPolicy(AutoPlayPolicy autoPlayPolicy)
        {
            this.mClient.SetAutoPlayPolicy(autoPlayPolicy);
        }

        public void SetNeedProgressBar(bool needProgressBar)
        {
            this.mClient.SetNeedProgressBar(needProgressBar);
        }

        public void SetNeedCoverImage(bool needCoverImage)
        {
            this.mClient.SetNeedCoverImage(needCoverImage);
        }

        public void SetEnableDetailPage(bool enableDetailPage)
        {
            this.mClient.SetEnableDetailPage(enableDetailPage);
        }

        public void SetEnableUserControl(bool enableUserControl)
        {
            this.mClient.SetEnableUserControl(enableUserControl);
        }

        public void SetDetailPageMuted(bool detailPageMuted)
        {
            this.mClient.SetDetailPageMuted(detailPageMuted);
        }

        public void SetAutoResumeEnable(bool autoResumeEnable)
        {
            this.mClient.SetAutoResumeEnable(autoResumeEnable);
        }
    }
}
