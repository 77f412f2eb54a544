using System;
using System.Collections.Generic;
using System.Linq;
using ReactViewControl;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Serves "image" custom resources to a web view, caching generated sized images in a
    /// process-wide dictionary shared by every registered view.
    /// </summary>
    internal class ImageStore : BaseStore
    {
        readonly static string[] SupportedExtensions = new[] { ".png", ".ico", ".gif" };
        const string SizeParam = "size";
        /// <summary>
        /// Keyed by resource key plus size text, so the same path at two sizes gives two entries;
        /// entries live until ClearCache is called.
        /// </summary>
        readonly static Dictionary<string, ViewResource> imagesCache = new Dictionary<string, ViewResource>();
        protected override string ResourceType
        {
            get
            {
                return "image";
            }
        }

#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
        protected ImageStore() { }
#pragma warning restore CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

        private ImageStore(ExtendedReactView webView)
        {
            webView.CustomResourceRequested += GetContentStreamFor;
        }

        /// <summary>
        /// The instance is kept alive only by the event subscription on the web view, so no
        /// reference needs to be stored.
        /// </summary>
        public static void Register(ExtendedReactView webView)
        {
            new ImageStore(webView);
        }

        public static void ClearCache() 
        {
            lock (imagesCache)
            {
                imagesCache.Clear();
            }
        }

        /// <summary>
        /// Errors are swallowed by the silent error handler, so a failing lookup does not propagate
        /// into the web view's resource request.
        /// </summary>
        protected override ViewResource GetContentStreamFor(string key, IEnumerable<KeyValuePair<string, string>> options)
        {
            return Safe.Function(() => InnerGetContentStreamFor(key, options)).ExecuteWithSilentErrorHandling("ImageStore::GetContentStreamFor - InnerGetContentStreamFor");
        }

        private ViewResource InnerGetContentStreamFor(string key, IEnumerable<KeyValuePair<string, string>> options)
        {
            // With no "size" option the lookup value is null, and the image size is whatever
            // ToImageSize makes of null.
            var imageSize = Images.ToImageSize(options.FirstOrDefault(o => o.Key == SizeParam).Value);

            if (Images.HasValidImageFormatAndSize(key, imageSize))
            {
                var imageKey = key + imageSize.ToString();

                // Short read under the lock as a fast path; a miss here is confirmed again under the
                // lock before generating.
                ViewResource? imagesCachedResource;
                lock (imagesCache)
                {
                    imagesCachedResource = imagesCache.GetValueOrDefault(imageKey);
                }
                if (imagesCachedResource != null)
                {
                    return imagesCachedResource;
                }

                lock (imagesCache)
                {
                    // Check cache layer again, but under a lock to avoid:
                    // Image not cached, thread A gets lock while generating cache.
                    // Thread B waits for lock to finish, meanwhile thread A stored image in cache.
                    // Thread B could not find cached image, so generates the thumbnail again, wasting CPU+Mem
                    imagesCachedResource = imagesCache.GetValueOrDefault(imageKey);
                    if (imagesCachedResource != null)
                    {
                        return imagesCachedResource;
                    }


                    // When no stream comes back nothing is cached, so the next request retries
                    // generation instead of remembering the failure.
                    var stream = Images.GetImageStreamFromPath(key, imageSize);
                    if (stream != null)
                    {
                        var imageResource = new ViewResource(stream, null);
                        imagesCache[imageKey] = imageResource;
                        return imageResource;
                    }
                }
            }

            // This also loads the resource file i.e. "ok.png"
            if (!SupportedExtensions.Any(key.EndsWith))
            {
                return null;
            }

            // Embedded icon results are not cached, so each such request reads the stream again.
            var icon = new Icon(key);
            var binaryStream = Images.GetBinaryStream(icon, imageSize);

            return new ViewResource(binaryStream, extension: null);
        }
    }
}
