/*
 * Like the ad-unit tracker info, but it also reports eCPM as a float, the serving Network, and
 * that network's own unit id.
 */
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Common {
    public interface ITrackerInfoClient {
        float GeteCPM ();

        Network GetNetworkId ();

        string GetNetworkAdUnitId ();

        string GetAdUnitId ();

        string GetAdUnitName ();

        AdType GetAdType();

        AdContentInfo GetAdContentInfo();
    }
}
