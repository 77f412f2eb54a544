/*
 * Holds one shared default text selection, built with all four arguments zero.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class ViewConstants
    {
        public static readonly ServiceStudio.View.TextSelection TextSelectionDefault = new ServiceStudio.View.TextSelection(0, 0, 0, 0);
    }
}
