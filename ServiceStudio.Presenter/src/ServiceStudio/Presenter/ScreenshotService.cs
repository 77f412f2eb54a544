/*
 * Asks a view to render itself as an image, then polls the view every 200 ms until it yields a
 * data-URI string, and completes the returned task with the decoded bytes, an exception or a
 * cancellation. GetScreenShot sends the request, starts the polling loop without awaiting it, and
 * hands back the task at once. On each tick the loop checks for a success prefix, then a failure
 * prefix, then the cancellation token, in that order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class ScreenshotService : IScreenshotService
    {
        // Creates a RequestImage/TryGetImage loop at 200ms interval.
        const int LOOP_INTERVAL_MS = 200;

        const string IMAGE_ENCODED_IN_BASE64_PREFIX = "data:image/jpeg;base64,";
        const string PNG_IMAGE_ENCODED_IN_BASE64_PREFIX = "data:image/png;base64,";

        const string IMAGE_ENCODED_IN_BASE64_FAILED_PREFIX = "data:text/plain;failure,";

        public Task<byte[]> GetScreenShot(IExportableToImageView view, CancellationToken cancellationToken, ImageFileType imageFileType = ImageFileType.Jpeg)
        {
            // The task is completed by the loop rather than by this method, so callers get a
            // pending task straight away.
            TaskCompletionSource<byte[]> tcs = new TaskCompletionSource<byte[]>();

            try
            {
                view.RequestImage(imageFileType);
                ScreenshotLoop(tcs, view, imageFileType, cancellationToken);
            }
            catch (Exception e)
            {
                // Only errors from RequestImage or from starting the loop land here; errors raised
                // after the loop's first await are caught inside the loop.
                tcs.SetException(e);
            }

            return tcs.Task;
        }

        private async void ScreenshotLoop(TaskCompletionSource<byte[]> tcs, IExportableToImageView view, ImageFileType imageFileType, CancellationToken cancellationToken)
        {
            // ImageFileType.Jpeg selects the JPEG prefix, and any other value selects the PNG
            // prefix.
            string ImageEncodedInBase64FullPrefix = imageFileType == ImageFileType.Jpeg ? IMAGE_ENCODED_IN_BASE64_PREFIX : PNG_IMAGE_ENCODED_IN_BASE64_PREFIX;

            while(true)
            {
                try
                {
                    // The delay is not given the token, so a cancellation is noticed up to 200 ms
                    // later.
                    await Task.Delay(LOOP_INTERVAL_MS);

                    string image = view.TryGetImage();
                    if (image != null && IsEncodedInBase64(image, ImageEncodedInBase64FullPrefix))
                    {
                        // The prefix is cut by length only, e.g. the PNG prefix is 22 characters,
                        // so everything after them is decoded.
                        byte[] imageBytes = Convert.FromBase64String(RemoveBase64Prefix(image, ImageEncodedInBase64FullPrefix));
                        tcs.SetResult(imageBytes);
                        return;
                    }

                    if (image != null && IsEncodedInBase64(image, IMAGE_ENCODED_IN_BASE64_FAILED_PREFIX))
                    {
                        // The failure text becomes the exception message, and the catch below puts
                        // it on the task.
                        throw new Exception(RemoveBase64Prefix(image, IMAGE_ENCODED_IN_BASE64_FAILED_PREFIX));
                    }

                    // Cancellation is checked after the image checks, so an image that arrives on
                    // the same tick still wins.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        view.CancelImageRequest();

                        tcs.SetCanceled();
                        return;
                    }
                }
                catch (Exception rx)
                {
                    tcs.SetException(rx);
                    return;
                }
            }
        }

        private bool IsEncodedInBase64(string rawString, string prefix) => rawString.StartsWith(prefix);

        // remove the prefix data:image/*;base64, from the request result, leaving only the binary image Base64 encoded bytes
        private string RemoveBase64Prefix(string rawString, string prefix) => rawString.Substring(prefix.Length);
    }
}
