/*
 * Views that can return a screenshot as PNG bytes.
 */
namespace ServiceStudio.View
{
    public interface IViewExportableToImage
    {
        byte[] GetPngScreenshot();
    }
}
