/*
 * Bridges a native iOS ad-tracking object to C# events. The constructor pins this instance with a
 * GCHandle, creates a native tracker that holds the handle as its context, and registers
 * twenty-two static callbacks, one for each event. When native code fires a callback, the static
 * method turns the context pointer back into this instance, wraps the info pointer in event args,
 * and raises the matching event. Destroy releases the native tracker, and Dispose also frees the
 * handle; the finalizer just calls Dispose.
 */
using System;
using System.Runtime.InteropServices;
using AOT;
using TaurusXAdSdk.Api;
using TaurusXAdSdk.Common;

namespace TaurusXAdSdk.Platforms.iOS
{
    /// <summary>
    /// Owns two native-facing values: the native tracker pointer and the GCHandle pointer that lets
    /// static callbacks find this instance. Both are created in the constructor and torn down in
    /// Destroy or Dispose.
    /// </summary>
    public class TaurusXTrackerClient : ITaurusXTrackerClient, IDisposable
    {
        /// <summary>
        /// Native tracker returned by TXADCreateTracker, or zero after Destroy. Write it only
        /// through TrackerPtr so the previous native object is released.
        /// </summary>
        private nint mTrackerPtr;

        /// <summary>
        /// The setter releases whatever native tracker is currently held before storing the new
        /// value. Assigning zero therefore releases the tracker without creating a new one, which
        /// is how Destroy works.
        /// </summary>
        private nint TrackerPtr
        {
            set
            {
                // Release comes before the overwrite because the old pointer would otherwise be
                // lost and never released.
                Externs.TXADRelease(this.mTrackerPtr);
                this.mTrackerPtr = value;
            }
            get { return this.mTrackerPtr; }
        }

        /// <summary>
        /// GCHandle to this instance, converted to a pointer. Native code gets it as the context
        /// and passes it back as the first argument of every callback; it is zero once Dispose has
        /// freed it.
        /// </summary>
        private nint mTrackerClientPtr;

        /// <summary>
        /// The steps must run in this order. The handle has to exist before TXADCreateTracker,
        /// which receives its value, and callbacks can only be registered on the tracker that call
        /// returns.
        /// </summary>
        public TaurusXTrackerClient()
        {
            // A normal GCHandle keeps this object reachable while native code holds its pointer.
            // The explicit cast gives the handle's pointer form, which GCHandle.FromIntPtr later
            // turns back into the handle.
            this.mTrackerClientPtr = (nint) GCHandle.Alloc(this);
            this.mTrackerPtr = Externs.TXADCreateTracker(this.mTrackerClientPtr);
            // The arguments are positional, so this order (eleven tracker callbacks, then eleven
            // ad-unit callbacks) must match the parameter order of the extern declaration. Each
            // method group is converted to a delegate that native code can call.
            Externs.TXADSetTrackerCallbacks(
                this.mTrackerPtr,
                TrackAdRequestCallback,
                TrackAdLoadedCallback,
                TrackAdFailedToLoadCallback,
                TrackAdCallShowCallback,
                TrackAdShownCallback,
                TrackAdClickedCallback,
                TrackAdClosedCallback,
                TrackVideoStartedCallback,
                TrackVideoCompletedCallback,
                TrackRewardedCallback,
                TrackRewardFailedCallback,
                TrackAdUnitRequestCallback,
                TrackAdUnitLoadedCallback,
                TrackAdUnitFailedToLoadCallback,
                TrackAdUnitCallShowCallback,
                TrackAdUnitShownCallback,
                TrackAdUnitClickedCallback,
                TrackAdUnitClosedCallback,
                TrackAdUnitVideoStartedCallback,
                TrackAdUnitVideoCompletedCallback,
                TrackAdUnitRewardedCallback,
                TrackAdUnitRewardFailedCallback
            );
        }

        #region 事件触发

        /// <summary>
        /// Events fed by tracker-info callbacks. Each handler receives this client as sender and a
        /// TrackerEventArgs wrapping the native info pointer.
        /// </summary>
        public event EventHandler<TrackerEventArgs> OnAdRequest;
        public event EventHandler<TrackerEventArgs> OnAdLoaded;
        public event EventHandler<TrackerEventArgs> OnAdFailedToLoad;
        public event EventHandler<TrackerEventArgs> OnAdCallShow;
        public event EventHandler<TrackerEventArgs> OnAdShown;
        public event EventHandler<TrackerEventArgs> OnAdClicked;
        public event EventHandler<TrackerEventArgs> OnAdClosed;
        public event EventHandler<TrackerEventArgs> OnVideoStarted;
        public event EventHandler<TrackerEventArgs> OnVideoCompleted;
        public event EventHandler<TrackerEventArgs> OnRewarded;
        public event EventHandler<TrackerEventArgs> OnRewardFailed;
        /// <summary>
        /// Events fed by ad-unit callbacks, with TrackerAdUnitEventArgs in place of
        /// TrackerEventArgs. OnAdUnitShown is declared before OnAdUnitCallShow here, unlike the
        /// callback order.
        /// </summary>
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitRequest;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitLoaded;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitFailedToLoad;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitShown;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitCallShow;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitClicked;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitClosed;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitVideoStarted;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitVideoCompleted;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitRewarded;
        public event EventHandler<TrackerAdUnitEventArgs> OnAdUnitRewardFailed;

        #endregion

        /// <summary>
        /// Native-callable signatures. The first argument is always the GCHandle pointer given to
        /// TXADCreateTracker, and the second is the native tracker-info pointer for the event.
        /// </summary>
        internal delegate void TXADTrackAdRequestCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackAdLoadedCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackAdFailedToLoadCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackAdCallShowCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackAdShownCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackAdClickedCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackAdClosedCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackVideoStartedCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackVideoCompletedCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackRewardedCallback(nint trackerClient, nint trackerInfo);

        internal delegate void TXADTrackRewardFailedCallback(nint trackerClient, nint trackerInfo);

        /// <summary>
        /// The ad-unit variants have the same shape, but the second argument is a native
        /// ad-unit-info pointer, which FromAdUnitInfo wraps.
        /// </summary>
        internal delegate void TXADTrackAdUnitRequestCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitLoadedCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitFailedToLoadCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitCallShowCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitShownCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitClickedCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitClosedCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitVideoStartedCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitVideoCompletedCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitRewardedCallback(nint trackerClient, nint adUnitInfo);

        internal delegate void TXADTrackAdUnitRewardFailedCallback(nint trackerClient, nint adUnitInfo);

        /// <summary>
        /// Releases the native tracker through the TrackerPtr setter and leaves the pointer at
        /// zero. The GCHandle is not freed here, so this instance stays pinned until Dispose.
        /// </summary>
        public void Destroy()
        {
            this.TrackerPtr = IntPtr.Zero;
        }

        /// <summary>
        /// The native tracker is released first and the handle freed second. That way the handle
        /// stays valid for as long as the native object that stores it exists.
        /// </summary>
        public void Dispose()
        {
            this.Destroy();
            // This zero check, together with the reset below, makes a second Dispose skip Free;
            // freeing the same GCHandle twice throws InvalidOperationException.
            if (this.mTrackerClientPtr != IntPtr.Zero)
            {
                ((GCHandle) this.mTrackerClientPtr).Free();
                this.mTrackerClientPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Runs the full Dispose so that the native tracker and the handle are released if the
        /// finalizer ever runs.
        /// </summary>
        ~TaurusXTrackerClient()
        {
            this.Dispose();
        }

        #region TrackerEvent
        /// <summary>
        /// Wraps the native info pointer in a TrackerInfoClient inside the public TrackerInfo.
        /// TrackerInfoClient does not copy anything at construction; it reads each value through
        /// Externs when its getter is called.
        /// </summary>
        private static TrackerEventArgs FromTrackerInfo(nint trackInfo)
        {
            TrackerInfoClient trackerInfoClient = new TrackerInfoClient(trackInfo);
            TrackerEventArgs trackerEventArgs = new TrackerEventArgs()
            {
                TrackerInfo = new TaurusXAdSdk.Api.TrackerInfo(trackerInfoClient),
            };
            return trackerEventArgs;
        }

        /// <summary>
        /// MonoPInvokeCallback marks this static method as callable from native code under AOT
        /// compilation on iOS. That requirement is why the callbacks are static and must recover
        /// the instance from the handle pointer.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdRequestCallback))]
        private static void TrackAdRequestCallback(nint trackerClient, nint trackerInfo)
        {
            // Converts the context pointer back to the instance whose constructor allocated the
            // handle.
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            // With no subscribers nothing is built or raised, so the wrapper objects are only
            // created when someone is listening. Every callback below follows this same check,
            // wrap and raise pattern.
            if (realTracker.OnAdRequest != null)
            {
                // For example, if OnAdRequest has one handler, this creates TrackerEventArgs
                // around trackerInfo, and the handler then receives (realTracker, args).
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdRequest(realTracker, trackerEventArgs);
            }
        }

        /// <summary>
        /// Same pattern as TrackAdRequestCallback, applied to OnAdLoaded; the remaining tracker
        /// callbacks differ only in which event they raise.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdLoadedCallback))]
        private static void TrackAdLoadedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdLoaded != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdLoaded(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdFailedToLoadCallback))]
        private static void TrackAdFailedToLoadCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdFailedToLoad != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdFailedToLoad(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdCallShowCallback))]
        private static void TrackAdCallShowCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdCallShow != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdCallShow(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdShownCallback))]
        private static void TrackAdShownCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdShown != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdShown(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdClickedCallback))]
        private static void TrackAdClickedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdClicked != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdClicked(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdClosedCallback))]
        private static void TrackAdClosedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdClosed != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnAdClosed(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackVideoStartedCallback))]
        private static void TrackVideoStartedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnVideoStarted != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnVideoStarted(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackVideoCompletedCallback))]
        private static void TrackVideoCompletedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnVideoCompleted != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnVideoCompleted(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackRewardedCallback))]
        private static void TrackRewardedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnRewarded != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnRewarded(realTracker, trackerEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackRewardFailedCallback))]
        private static void TrackRewardFailedCallback(nint trackerClient, nint trackerInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnRewardFailed != null)
            {
                TrackerEventArgs trackerEventArgs = FromTrackerInfo(trackerInfo);
                realTracker.OnRewardFailed(realTracker, trackerEventArgs);
            }
        }
        #endregion

        #region AdUnitEvent
        /// <summary>
        /// The ad-unit counterpart of FromTrackerInfo. It wraps the pointer in a
        /// TrackerAdUnitInfoClient inside TrackerAdUnitInfo, and values are again read from native
        /// code on demand.
        /// </summary>
        private static TrackerAdUnitEventArgs FromAdUnitInfo(nint adUnitInfo)
        {
            TrackerAdUnitInfoClient trackerAdUnitInfoClient = new TrackerAdUnitInfoClient(adUnitInfo);
            TrackerAdUnitEventArgs trackerAdUnitEventArgs = new TrackerAdUnitEventArgs()
            {
                TrackerAdUnitInfo = new TaurusXAdSdk.Api.TrackerAdUnitInfo(trackerAdUnitInfoClient),
            };
            return trackerAdUnitEventArgs;
        }

        /// <summary>
        /// The first of eleven ad-unit callbacks. Each one resolves the instance, builds args only
        /// if its event has subscribers, and raises the event with this client as sender.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitRequestCallback))]
        private static void TrackAdUnitRequestCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitRequest != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitRequest(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitLoadedCallback))]
        private static void TrackAdUnitLoadedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitLoaded != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitLoaded(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitFailedToLoadCallback))]
        private static void TrackAdUnitFailedToLoadCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitFailedToLoad != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitFailedToLoad(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitCallShowCallback))]
        private static void TrackAdUnitCallShowCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitCallShow != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitCallShow(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitShownCallback))]
        private static void TrackAdUnitShownCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitShown != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitShown(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitClickedCallback))]
        private static void TrackAdUnitClickedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitClicked != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitClicked(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitClosedCallback))]
        private static void TrackAdUnitClosedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitClosed != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitClosed(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitVideoStartedCallback))]
        private static void TrackAdUnitVideoStartedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitVideoStarted != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitVideoStarted(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitVideoCompletedCallback))]
        private static void TrackAdUnitVideoCompletedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitVideoCompleted != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitVideoCompleted(realTracker, trackerAdUnitEventArgs);
            }
        }

        [MonoPInvokeCallback(typeof(TXADTrackAdUnitRewardedCallback))]
        private static void TrackAdUnitRewardedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitRewarded != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitRewarded(realTracker, trackerAdUnitEventArgs);
            }
        }

        /// <summary>
        /// The last ad-unit callback, matching the final argument passed to
        /// TXADSetTrackerCallbacks.
        /// </summary>
        [MonoPInvokeCallback(typeof(TXADTrackAdUnitRewardFailedCallback))]
        private static void TrackAdUnitRewardFailedCallback(nint trackerClient, nint adUnitInfo)
        {
            TaurusXTrackerClient realTracker = IntPtrToTaurusXTrackerClient(trackerClient);
            if (realTracker.OnAdUnitRewardFailed != null)
            {
                TrackerAdUnitEventArgs trackerAdUnitEventArgs = FromAdUnitInfo(adUnitInfo);
                realTracker.OnAdUnitRewardFailed(realTracker, trackerAdUnitEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Resolves the GCHandle pointer that native code passes back. The `as` cast yields null
        /// when the handle's target is not a TaurusXTrackerClient.
        /// </summary>
        private static TaurusXTrackerClient IntPtrToTaurusXTrackerClient(IntPtr trackerClient)
        {
            TaurusXTrackerClient tracker = GCHandle.FromIntPtr(trackerClient).Target as TaurusXTrackerClient;
            return tracker;
        }
    }
}
