/*
 * Identifies a tracked ad by unit id and name, along with its AdType and content info.
 */
using TaurusXAdSdk.Api;

namespace TaurusXAdSdk.Common {
    public interface ITrackerAdUnitInfoClient {
        string GetAdUnitId ();

        string GetAdUnitName ();

        AdType GetAdType();

        AdContentInfo GetAdContentInfo();
    }
}
