/*
 * Reads config strings: the app id, the channel, ad unit ids by name and any named string.
 */
namespace TaurusXAdSdk.Common {
    public interface ITaurusXConfigUtilClient {
        string GetAppId();

        string GetAdUnitId(string name);

        string GetChannel();

        string GetString (string name);
    }
}
