/*
 * Eagerly created singleton whose orientation and tablet checks query native screen helpers on
 * every call, with no caching.
 */
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class ScreenUtilClient : IScreenUtilClient
    {
        private static ScreenUtilClient sInstance = new ScreenUtilClient();

        public static ScreenUtilClient Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// Private, so Instance is the only way to reach the object.
        /// </summary>
        private ScreenUtilClient()
        {
        }

        public bool IsPortrait()
        {
            return Externs.TXADScreen_IsPortrait();
        }

        public bool IsTablet()
        {
            return Externs.TXADScreen_IsTablet();
        }
    }
}
