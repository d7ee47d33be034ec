/*
 * Adapts a native tracker-info pointer to ITrackerInfoClient. Every getter makes a fresh Externs
 * call with the stored pointer, so nothing is copied when the object is built.
 */
using System;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    public class TrackerInfoClient: ITrackerInfoClient
    {
        /// <summary>
        /// Native pointer supplied by a tracker callback; this class never releases it.
        /// </summary>
        private readonly nint mTrackerInfo;

        public TrackerInfoClient(nint trackerInfo)
        {
            this.mTrackerInfo = trackerInfo;
        }

        public float GeteCPM()
        {
            // The eCPM value is returned as the float the extern produces, with no conversion or
            // rounding.
            return Externs.TXADGetTrackerInfoECPM(this.mTrackerInfo);
        }

        public Network GetNetworkId()
        {
            // Direct cast, so the native network ids must match the Network enum's values.
            return (Network) Externs.TXADGetTrackerInfoNetworkId(this.mTrackerInfo);
        }

        public string GetNetworkAdUnitId()
        {
            return Externs.TXADGetTrackerInfoNetworkAdUnitId(this.mTrackerInfo);
        }

        public string GetAdUnitId()
        {
            return Externs.TXADGetTrackerInfoAdUnitId(this.mTrackerInfo);
        }

        public string GetAdUnitName()
        {
            return Externs.TXADGetTrackerInfoAdUnitName(this.mTrackerInfo);
        }

        public AdType GetAdType()
        {
            return (AdType) Externs.TXADGetTrackerInfoAdType(this.mTrackerInfo);
        }

        public AdContentInfo GetAdContentInfo()
        {
            // Each call creates a new AdContentInfoClient and AdContentInfo around the native
            // content-info pointer.
            AdContentInfoClient adContentInfoClient = new AdContentInfoClient(Externs.TXADGetTrackerInfoAdContentInfo(this.mTrackerInfo));
            return new AdContentInfo(adContentInfoClient);
        }
    }
}
