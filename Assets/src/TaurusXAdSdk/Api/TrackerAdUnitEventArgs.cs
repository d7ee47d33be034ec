/*
 * Event argument that carries one settable TrackerAdUnitInfo value to handlers.
 */
using System;

namespace TaurusXAdSdk.Api
{
    public class TrackerAdUnitEventArgs : EventArgs
    {
        public TrackerAdUnitInfo TrackerAdUnitInfo { get; set; }
    }
}
