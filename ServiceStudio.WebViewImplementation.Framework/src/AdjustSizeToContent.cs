/*
 * Sizing modes taken by ILayoutManager.SetAdjustSizeToContent; Manual is zero and so the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum AdjustSizeToContent
    {
        Manual,
        Height,
        Width,
        WidthAndHeight
    }
}
