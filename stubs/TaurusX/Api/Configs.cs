// Stand-in for the TaurusX SDK's configuration types (TaurusXAdSdk.Api) that the commit's GDT configs and iOS
// clients use: the NetworkConfig base and its list, CLConfig, the native-ad layout and the position enums.
using System;
using System.Collections;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Api
{
    public abstract class NetworkConfig
    {
        protected INetworkConfigClient mBaseClient;

        /// <summary>The native object of this config on iOS. The iOS factory builds no GDT config client
        /// (GDTClientFactory gives null there), so there is none to pass.</summary>
        public IntPtr ToiOSIntPrt() { return IntPtr.Zero; }
    }

    public class NetworkConfigs
    {
        private readonly ArrayList mConfigs = new ArrayList();
        public ArrayList GetConfigList() { return mConfigs; }
    }

    /// <summary>Cache-loading timings; the SDK's defaults (0) apply, as nothing here sets them.</summary>
    public class CLConfig
    {
        private int mMinErrorTime, mMaxErrorTime, mMinFreezeTime, mMaxFreezeTime, mCacheCount;
        private float mDelayFactor;
        public int GetMinErrorTime() { return mMinErrorTime; }
        public int GetMaxErrorTime() { return mMaxErrorTime; }
        public int GetMinFreezeTime() { return mMinFreezeTime; }
        public int GetMaxFreezeTime() { return mMaxFreezeTime; }
        public int GetCacheCount() { return mCacheCount; }
        public float GetDelayFactor() { return mDelayFactor; }
    }

    public class NativeAdLayout
    {
        private string mLayout;
        private InteractiveArea mInteractiveArea;
        public string GetLayout() { return mLayout; }
        public InteractiveArea GetInteractiveArea() { return mInteractiveArea; }
    }

    /// <summary>Which parts of a native ad react to a tap.</summary>
    public class InteractiveArea
    {
        private bool mTitle, mSubTitle, mBody, mAdvertiser, mCallToAction, mIconLayout, mMediaViewLayout,
            mAdChoicesLayout, mRatingView, mRatingTextView, mPrice, mStore, mRootLayout;
        public bool HasTitle() { return mTitle; }
        public bool HasSubTitle() { return mSubTitle; }
        public bool HasBody() { return mBody; }
        public bool HasAdvertiser() { return mAdvertiser; }
        public bool HasCallToAction() { return mCallToAction; }
        public bool HasIconLayout() { return mIconLayout; }
        public bool HasMediaViewLayout() { return mMediaViewLayout; }
        public bool HasAdChoicesLayout() { return mAdChoicesLayout; }
        public bool HasRatingView() { return mRatingView; }
        public bool HasRatingTextView() { return mRatingTextView; }
        public bool HasPrice() { return mPrice; }
        public bool HasStore() { return mStore; }
        public bool HasRootLayout() { return mRootLayout; }
    }

    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public enum BannerAdPosition { Top, Bottom }
}
