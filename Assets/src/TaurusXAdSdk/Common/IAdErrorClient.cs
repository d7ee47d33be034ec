/*
 * Exposes an ad failure as a numeric code and a message string.
 */
namespace TaurusXAdSdk.Common {
    public interface IAdErrorClient {
        int GetCode();
        string GetMessage();
    }
}
