/*
 * Static converters that build native iOS objects from C# configuration types through Externs and
 * return the native pointers. Each one creates its native object first and then fills it with
 * setter or add calls. Nothing here releases the returned objects.
 */
using System;
using System.Collections;
using TaurusXAdSdk.Api;

namespace TaurusXAdSdk.Platforms.iOS
{
    public static class Utils
    {
        /// <summary>
        /// Creates the native layout from layout.GetLayout(), then adds one native interactive-area
        /// entry for each part the C# InteractiveArea reports. A null InteractiveArea gives a
        /// layout with no interactive entries. For example, an area that only has a title and a
        /// call to action results in exactly two Add calls.
        /// </summary>
        public static nint ToUnityNativeAdLayout(NativeAdLayout layout)
        {
            nint nativeAdLayout = Externs.TXADCreateNativeAdLayout(layout.GetLayout());
            InteractiveArea interactiveArea = layout.GetInteractiveArea();
            if (interactiveArea != null)
            {
                if (interactiveArea.HasTitle())
                {
                    Externs.TXADAddInteractiveAreaTitle(nativeAdLayout);
                }
                if (interactiveArea.HasSubTitle())
                {
                    Externs.TXADAddInteractiveAreaSubTitle(nativeAdLayout);
                }
                if (interactiveArea.HasBody())
                {
                    Externs.TXADAddInteractiveAreaBody(nativeAdLayout);
                }
                if (interactiveArea.HasAdvertiser())
                {
                    Externs.TXADAddInteractiveAreaAdvertiser(nativeAdLayout);
                }
                if (interactiveArea.HasCallToAction())
                {
                    Externs.TXADAddInteractiveAreaCallToAction(nativeAdLayout);
                }
                if (interactiveArea.HasIconLayout())
                {
                    Externs.TXADAddInteractiveAreaIcon(nativeAdLayout);
                }
                if (interactiveArea.HasMediaViewLayout())
                {
                    Externs.TXADAddInteractiveAreaMediaView(nativeAdLayout);
                }
                if (interactiveArea.HasAdChoicesLayout())
                {
                    Externs.TXADAddInteractiveAreaAdChoices(nativeAdLayout);
                }
                if (interactiveArea.HasRatingView())
                {
                    Externs.TXADAddInteractiveAreaRatingView(nativeAdLayout);
                }
                if (interactiveArea.HasRatingTextView())
                {
                    Externs.TXADAddInteractiveAreaRatingLabel(nativeAdLayout);
                }
                if (interactiveArea.HasPrice())
                {
                    Externs.TXADAddInteractiveAreaPrice(nativeAdLayout);
                }
                if (interactiveArea.HasStore())
                {
                    Externs.TXADAddInteractiveAreaStore(nativeAdLayout);
                }
                // The root-layout flag is handled like the others; checking it does not skip or
                // override the entries added above it.
                if (interactiveArea.HasRootLayout())
                {
                    Externs.TXADAddInteractiveAreaRootView(nativeAdLayout);
                }
            }
            return nativeAdLayout;
        }

        /// <summary>
        /// Copies six CLConfig values field by field into a new native config. The config must not
        /// be null, because its getters are called without a check.
        /// </summary>
        public static nint ToCLConfig(CLConfig config)
        {
            nint clConfigPtr = Externs.TXADCreateCLConfig();
            Externs.TXADSetCLConfigMinErrorTime(clConfigPtr, config.GetMinErrorTime());
            Externs.TXADSetCLConfigMaxErrorTime(clConfigPtr, config.GetMaxErrorTime());
            Externs.TXADSetCLConfigMinFreezeTime(clConfigPtr, config.GetMinFreezeTime());
            Externs.TXADSetCLConfigMaxFreezeTime(clConfigPtr, config.GetMaxFreezeTime());
            Externs.TXADSetCLConfigDelayFactor(clConfigPtr, config.GetDelayFactor());
            Externs.TXADSetCLConfigCacheCount(clConfigPtr, config.GetCacheCount());
            return clConfigPtr;
        }

        /// <summary>
        /// Always returns a native collection. A null configs argument leaves it empty, and null
        /// entries in the list are skipped.
        /// </summary>
        public static nint ToNetworkConfigs(NetworkConfigs configs)
        {
            nint networkConfigsPtr = Externs.TXADCreateNetworkConfigs();
            if (configs != null)
            {
                ArrayList configList = configs.GetConfigList();
                for (int i = 0; i < configList.Count; i++)
                {
                    // The ArrayList is untyped, so this cast throws InvalidCastException if an
                    // entry is not a NetworkConfig.
                    NetworkConfig networkConfig = (NetworkConfig)configList[i];
                    if (networkConfig != null)
                    {
                        // Each entry converts itself to its own native pointer through
                        // ToiOSIntPrt, and that pointer is appended to the collection.
                        Externs.TXADAddNetworkConfig(networkConfigsPtr, networkConfig.ToiOSIntPrt());
                    }
                }
            }
            return networkConfigsPtr;
        }

        /// <summary>
        /// A null segment still produces a native segment, but without any channel set on it.
        /// </summary>
        public static nint ToSegment(Segment segment)
        {
            nint segmentPtr = Externs.TXADCreateSegment();
            if (segment != null)
            {
                Externs.TXADSetSegmentChannel(segmentPtr, segment.GetChannel());
            }
            return segmentPtr;
        }
    }
}
