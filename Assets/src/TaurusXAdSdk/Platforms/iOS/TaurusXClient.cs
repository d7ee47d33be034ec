/*
 * Process-wide singleton that forwards the app id and SDK-wide settings to native code on iOS
 * through Externs and keeps no state of its own. Enums such as Network pass as integers, and
 * configuration objects are converted by Utils before the call.
 */
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class TaurusXClient : ITaurusXClient
    {
        /// <summary>
        /// Created when the class is first used; the private constructor keeps it the only
        /// instance.
        /// </summary>
        private static TaurusXClient sInstance = new TaurusXClient();

        public static TaurusXClient Instance
        {
            get { return sInstance; }
        }

        private TaurusXClient()
        {
        }

        public void Init(string appId)
        {
            Externs.TXADInit(appId);
        }

        public void SetGdprConsent(bool consent)
        {
            Externs.TXADSetGdprConsent(consent);
        }

        public void SetLogEnable(bool enable)
        {
            Externs.TXADSetLogEnable(enable);
        }

        public void SetTestMode(bool testMode)
        {
            Externs.TXADSetTestMode(testMode);
        }

        public void SetTestServer(string testServer)
        {
            Externs.TXADSetTestServer(testServer);
        }

        public void SetNetworkDebugMode(bool debugMode)
        {
            Externs.TXADSetGlobalNetworkDebugMode(debugMode);
        }

        /// <summary>
        /// The overload without a network sets the global flag; this one targets one network by its
        /// enum's integer value.
        /// </summary>
        public void SetNetworkDebugMode(Network network, bool debugMode)
        {
            Externs.TXADSetNetworkDebugMode((int)network, debugMode);
        }

        public void SetNetworkTestMode(bool testMode)
        {
            Externs.TXADSetGlobalNetworkTestMode(testMode);
        }

        /// <summary>
        /// Same split as debug mode: this overload applies test mode to the given network only.
        /// </summary>
        public void SetNetworkTestMode(Network network, bool testMode)
        {
            Externs.TXADSetNetworkTestMode((int)network, testMode);
        }

        public void SetiOSAppPauseOnBackground(bool pause)
        {
            Externs.TXADSetiOSAppPauseOnBackground(pause);
        }

        public void SetGlobalNetworkConfigs(NetworkConfigs networkConfigs)
        {
            Externs.TXADSetGlobalNetworkConfigs(Utils.ToNetworkConfigs(networkConfigs));
        }

        public void SetSegment(Segment segment)
        {
            Externs.TXADSetSegment(Utils.ToSegment(segment));
        }

        /// <summary>
        /// Returns the native uid string on each call without caching it.
        /// </summary>
        public string GetUid()
        {
            return Externs.TXADGetUid();
        }
    }
}
