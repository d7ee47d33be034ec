/*
 * Adapts a native ad-unit-info pointer to ITrackerAdUnitInfoClient, reading each value through
 * Externs on every call rather than caching it.
 */
using System;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class TrackerAdUnitInfoClient: ITrackerAdUnitInfoClient
    {
        /// <summary>
        /// Native pointer taken as given; this class neither creates nor releases it.
        /// </summary>
        private readonly nint mAdUnitInfo;

        public TrackerAdUnitInfoClient(nint adUnitInfo)
        {
            this.mAdUnitInfo = adUnitInfo;
        }

        public string GetAdUnitId()
        {
            return Externs.TXADGetAdUnitInfoAdUnitId(this.mAdUnitInfo);
        }

        public string GetAdUnitName()
        {
            return Externs.TXADGetAdUnitInfoAdUnitName(this.mAdUnitInfo);
        }

        public AdType GetAdType()
        {
            // The native integer is cast directly, so its values must line up with the AdType
            // enum.
            return (AdType) Externs.TXADGetAdUnitInfoAdType(this.mAdUnitInfo);
        }

        public AdContentInfo GetAdContentInfo()
        {
            // Builds a new AdContentInfo wrapper around a freshly fetched native pointer on each
            // call.
            AdContentInfoClient adContentInfoClient = new AdContentInfoClient(Externs.TXADGetAdUnitInfoAdContentInfo(this.mAdUnitInfo));
            return new AdContentInfo(adContentInfoClient);
        }
    }
}
