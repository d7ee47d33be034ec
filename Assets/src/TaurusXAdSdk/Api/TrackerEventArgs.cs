/*
 * Event argument that carries one settable TrackerInfo value to handlers.
 */
using System;
using UnityEngine;

namespace TaurusXAdSdk.Api
{
    public class TrackerEventArgs : EventArgs
    {
        public TrackerInfo TrackerInfo { get; set; }
    }
}
