// Stand-in for the parts of the TaurusX SDK's iOS platform (TaurusXAdSdk.Platforms.iOS) that the commit lacks:
// AdErrorClient, which holds the code and message that the native side reports. The commit holds
// AdContentInfoClient and AdUnitClient only inside #if UNITY_IOS, yet its LineItemClient and tracker clients
// (compiled on every target) build them; outside iOS they get blank stand-ins here, as there is no native ad.
using System;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class AdErrorClient : IAdErrorClient
    {
        private readonly int mCode;
        private readonly string mMessage;
        public AdErrorClient(int code, string message) { mCode = code; mMessage = message; }
        public int GetCode() { return mCode; }
        public string GetMessage() { return mMessage; }
    }

#if !UNITY_IOS
    public class AdUnitClient : IAdUnitClient
    {
        public AdUnitClient(IntPtr adUnit) { }
        public string GetName() { return ""; }
        public string GetId() { return ""; }
    }

    public class AdContentInfoClient : IAdContentInfoClient
    {
        public AdContentInfoClient(IntPtr contentInfo) { }
        public string GetTitle() { return ""; }
        public string GetSubTitle() { return ""; }
        public string GetBody() { return ""; }
        public string GetAdvertiser() { return ""; }
        public string GetCallToAction() { return ""; }
        public string GetPkgName() { return ""; }
        public AdContentInfo.IsApp GetIsApp() { return AdContentInfo.IsApp.Unknown; }
        public AdContentInfo.ContentType GetContentType() { return AdContentInfo.ContentType.Unknown; }
        public AdContentInfo.RenderType GetRenderType() { return AdContentInfo.RenderType.Unknown; }
        public int GetAdMode() { return 0; }
        public string GetIconUrl() { return ""; }
        public string GetImageUrl() { return ""; }
        public string GetVideoUrl() { return ""; }
        public string GetClickUrl() { return ""; }
        public string GetRatinig() { return ""; }
        public string GetPrice() { return ""; }
        public string GetStore() { return ""; }
    }
#endif
}
