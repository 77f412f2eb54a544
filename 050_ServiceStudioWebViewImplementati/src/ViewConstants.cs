using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class ViewConstants
    {
        /// <summary>
        /// Empty selection at position zero.
        /// </summary>
        public static readonly TextSelection TextSelectionDefault = new TextSelection(0, 0, 0, 0);
    }
}
