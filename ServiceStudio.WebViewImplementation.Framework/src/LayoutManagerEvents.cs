/*
 * Delegate for ILayoutManager.ContentSizeChanged, passing width then height as doubles.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate void LayoutManagerContentSizeChangedEventHandler(double width, double height);
}
