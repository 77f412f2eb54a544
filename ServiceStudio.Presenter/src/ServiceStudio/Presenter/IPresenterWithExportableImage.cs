/*
 * Returns image bytes in the requested ImageFileType.
 */
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IPresenterWithExportableImage
    {
        byte[] GetImage(ImageFileType imageFileType);
    }
}
