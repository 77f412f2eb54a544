/*
 * Reports content size as width and height, takes a sizing mode, and is released through Dispose.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface ILayoutManager
    {
        event LayoutManagerContentSizeChangedEventHandler ContentSizeChanged;

        void SetAdjustSizeToContent(AdjustSizeToContent mode);

        void Dispose();
    }
}
