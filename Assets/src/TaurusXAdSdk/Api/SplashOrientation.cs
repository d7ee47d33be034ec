/*
 * Splash orientations with explicit values. Unspecified is 0, so it is the default.
 */
namespace TaurusXAdSdk.Api {
    public enum SplashOrientation {
        Unspecified = 0,
        Portrait = 1,
        Landscape = 2,
    }
}
