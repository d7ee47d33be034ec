// Stand-in for the ArabicSupport plug-in (ArabicSupport.ArabicFixer). The real one reshapes Arabic letters into
// their joined presentation forms and reverses them for a left-to-right renderer; nothing here draws text, so
// this plain stand-in returns the text as it is.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str) { return str; }
    }
}
