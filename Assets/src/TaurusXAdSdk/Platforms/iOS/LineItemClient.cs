/*
 * Wraps a native line-item pointer and answers each getter by passing it to the matching Externs
 * function, so values are read from native code on every call rather than cached. Integer results
 * are cast to Network or BannerAdSize, and server extras arrive as a JSON string.
 */
using System.Collections.Generic;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class LineItemClient : ILineItemClient
    {
        /// <summary>
        /// Set once by the constructor and passed unchanged to every Externs call; this class never
        /// releases it.
        /// </summary>
        private System.IntPtr mLineItem;

        public LineItemClient(System.IntPtr lineItem)
        {
            this.mLineItem = lineItem;
        }

        public string GetName()
        {
            return Externs.TXADGetLineItemName(this.mLineItem);
        }

        public Network GetNetwork()
        {
            // A C# enum cast does no range check, so an integer with no matching Network member
            // still comes back as a Network value.
            return (Api.Network)Externs.TXADGetLineItemNetwork(this.mLineItem);
        }

        public int GetPriority()
        {
            return Externs.TXADGetLineItemPriority(this.mLineItem);
        }

        public float GetEcpm()
        {
            return Externs.TXADGetLineItemEcpm(this.mLineItem);
        }

        public BannerAdSize GetBannerAdSize()
        {
            return (BannerAdSize)Externs.TXADGetLineItemBannerAdSize(this.mLineItem);
        }

        public int GetBannerRefreshInterval()
        {
            return Externs.TXADGetLineItemBannerRefreshInterval(this.mLineItem);
        }

        public int GetRequestTimeOut()
        {
            return Externs.TXADGetLineItemRequestTimeOut(this.mLineItem);
        }

        public bool IsHeaderBidding()
        {
            return Externs.TXADGetLineItemIsHeaderBidding(this.mLineItem);
        }

        public int GetHeaderBiddingTimeOut()
        {
            return Externs.TXADGetLineItemHeaderBiddingTimeOut(this.mLineItem);
        }
        
        /// <summary>
        /// Parses the extras JSON and copies each top-level key with its value converted to string;
        /// Dictionary.Add throws if a key is added twice.
        /// </summary>
        public Dictionary<string, string> GetServerExtras()
        {
            var dict = new Dictionary<string, string>();
            var json = JSONNode.Parse(Externs.TXADGetLineItemServerExtras(this.mLineItem));
            var jo = (JSONObject)json;
            foreach (var kv in jo)
            {
                dict.Add(kv.Key, (string)kv.Value);
            }

            return dict;
        }

        public Api.AdUnit GetAdUnit()
        {
            // Each call builds new AdUnit and AdUnitClient wrappers, so two calls give distinct
            // objects.
            return new Api.AdUnit(new AdUnitClient(Externs.TXADGetLineItemAdUnit(this.mLineItem)));
        }
        
    }
}
