/*
 * Extends EventArgs with a settable AdError, which failure handlers then read.
 */
using System;

namespace TaurusXAdSdk.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdError AdError { get; set; }
    }
}
