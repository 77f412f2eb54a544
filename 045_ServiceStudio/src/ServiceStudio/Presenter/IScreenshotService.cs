using ServiceStudio.View;
using System.Threading.Tasks;
using System.Threading;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Captures a view as an image.
    /// </summary>
    public interface IScreenshotService
    {
        /// <summary>
        /// PNG is the default format; the token can cancel the capture.
        /// </summary>
        Task<byte[]> GetScreenShot(IExportableToImageView view, CancellationToken cancellationToken, ImageFileType imageFileType = ImageFileType.Png);
    }
}
