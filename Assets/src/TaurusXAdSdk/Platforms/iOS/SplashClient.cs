/*
 * Implements the splash client on iOS around a native ad pointer and a GCHandle pointer, both
 * released during Destroy and Dispose.
 */
using System;
using System.Runtime.InteropServices;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class SplashClient : ISplashClient, IDisposable
    {
        private IntPtr mSplashAdPtr;
        private IntPtr mSplashClientPtr;

        public SplashClient(string adUnitId)
        {
        }

        private IntPtr SplashAdPtr
        {
            get { return mSplashAdPtr; }
            // Releases the previous native pointer before storing the new one.
            set
            {
                Externs.TXADRelease(mSplashAdPtr);
                mSplashAdPtr = value;
            }
        }

        public void SetNetworkConfigs(NetworkConfigs networkConfigs)
        {
            
        }

        public void Show(SplashOrientation orientation)
        {
            
        }

        public void Destroy()
        {
            // Assigning IntPtr.Zero releases the current native pointer through the setter.
            SplashAdPtr = IntPtr.Zero;
        }

        /// <summary>
        /// Zeroing the handle pointer after freeing it makes a second Dispose skip the free.
        /// </summary>
        public void Dispose()
        {
            Destroy();
            if (mSplashClientPtr != IntPtr.Zero)
            {
                ((GCHandle)mSplashClientPtr).Free();
                mSplashClientPtr = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~SplashClient()
        {
            Dispose();
        }
    }
}
