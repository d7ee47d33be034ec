/*
 * Parts of a native ad view, numbered from 0 in declared order. Reordering the entries changes the
 * value of every later entry.
 */
namespace TaurusXAdSdk.Api {

    public enum InteractiveView
    {
        Title,
        SubTitle,
        Body,
        Advertiser,
        CallToAction,
        IconLayout,
        MediaViewLayout,
        AdChoicesLayout,
        RatingBar,
        RatingTextView,
        Price,
        Store,
        RootLayout,
        CustomView
    }

}
