/*
 * Exposes an ad unit's name and id, both as strings.
 */
namespace TaurusXAdSdk.Common {
    public interface IAdUnitClient {
        string GetName();

        string GetId();
    }
}
