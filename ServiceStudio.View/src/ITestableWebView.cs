
/*
 * Legacy web view, exportable to image, that hands tests a typed JS context.
 */
namespace ServiceStudio.View
{
    public interface ITestableWebView : ILegacyWebView, IViewExportableToImage
    {
        T GetJSContextForTests<T>();
    }
}
