namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Marks a view whose page can be captured as an image: only such views answer RequestImage, TryGetImage and
    /// CancelImageRequest, and a dialog passes these requests on only to an inner view that has it.
    /// </summary>
    public interface IScreenshotableView
    {
    }
}
