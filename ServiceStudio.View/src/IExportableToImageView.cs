/*
 * Declares an image-exportable view. A request starts, TryGetImage returns a string and a request
 * can be cancelled.
 */
using System;

namespace ServiceStudio.View
{
    public interface IExportableToImageView : IView, IDisposable
    {
        void RequestImage(ImageFileType ImageFileType);
        string TryGetImage();
        void CancelImageRequest();
    }
}
