/*
 * Read-only accessors for one ad's creative content: text fields, asset URLs, store details and
 * type enums from the Api namespace. There are no setters, so implementations supply the values.
 */
using TaurusXAdSdk.Api;

namespace TaurusXAdSdk.Common {
    public interface IAdContentInfoClient {
        string GetTitle();

        string GetSubTitle();

        string GetBody();

        string GetAdvertiser();

        string GetCallToAction();

        string GetPkgName();

        AdContentInfo.IsApp GetIsApp();

        AdContentInfo.ContentType GetContentType();

        AdContentInfo.RenderType GetRenderType();

        /// <summary>
        /// Unlike the enum-typed getters above, the ad mode comes back as a plain int.
        /// </summary>
        int GetAdMode();

        string GetIconUrl();

        string GetImageUrl();

        string GetVideoUrl();

        string GetClickUrl();

        string GetRatinig();

        string GetPrice();

        string GetStore();
    }
}
