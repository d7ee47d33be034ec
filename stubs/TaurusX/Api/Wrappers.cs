// Stand-in for the TaurusX SDK's value wrappers (TaurusXAdSdk.Api): each holds the platform client that the
// commit's iOS clients build it from. AdError also prints its code and message.
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Api
{
    public class RewardItem
    {
        private readonly IRewardItemClient mClient;
        public RewardItem(IRewardItemClient client) { mClient = client; }
    }

    public class AdError
    {
        private readonly IAdErrorClient mClient;
        public AdError(IAdErrorClient client) { mClient = client; }
        public override string ToString() { return "AdError(" + mClient.GetCode() + ", " + mClient.GetMessage() + ")"; }
    }

    public class AdUnit
    {
        private readonly IAdUnitClient mClient;
        public AdUnit(IAdUnitClient client) { mClient = client; }
    }

    public class AdContentInfo
    {
        public enum IsApp { Unknown, App, NotApp }
        public enum ContentType { Unknown, Image, Video }
        public enum RenderType { Unknown, Custom, Express }

        private readonly IAdContentInfoClient mClient;
        public AdContentInfo(IAdContentInfoClient client) { mClient = client; }
    }

    public class LineItem
    {
        private readonly ILineItemClient mClient;
        public LineItem(ILineItemClient client) { mClient = client; }
    }

    public class TrackerInfo
    {
        private readonly ITrackerInfoClient mClient;
        public TrackerInfo(ITrackerInfoClient client) { mClient = client; }
    }

    public class TrackerAdUnitInfo
    {
        private readonly ITrackerAdUnitInfoClient mClient;
        public TrackerAdUnitInfo(ITrackerAdUnitInfoClient client) { mClient = client; }
    }
}
