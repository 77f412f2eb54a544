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

        /// <summary>
        /// Captures one container of a top-level presenter as a PNG named after the presenter id and
        /// the number of captures taken of that presenter so far; null when the view gives no image.
        /// </summary>
        BridaNia.RuntimeCommon.Pair<string, byte[]> TakeScreenshot(string topLevelPresenterId, IExportableToImageView container, System.Collections.Concurrent.ConcurrentDictionary<string, int> captureCounts)
        {
            byte[] image = GetScreenShot(container, CancellationToken.None).Result;
            if (image == null || image.Length == 0)
            {
                return null;
            }
            int captureNumber = captureCounts.AddOrUpdate(topLevelPresenterId, 1, (_, count) => count + 1);
            return new BridaNia.RuntimeCommon.Pair<string, byte[]>($"{topLevelPresenterId}_{captureNumber}.png", image);
        }
    }
}
