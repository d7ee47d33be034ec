/*
 * Reports whether the screen is portrait and whether the device is a tablet.
 */
namespace TaurusXAdSdk.Common {
    public interface IScreenUtilClient {
        bool IsPortrait();

        bool IsTablet();
    }
}
