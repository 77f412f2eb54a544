/*
 * Turns icons into Avalonia bitmaps or raw streams. An icon either carries its own bytes or names
 * a resource path. A path is looked up under the current theme's folder, then the Light folder,
 * then the unthemed folder, trying sizes within each, and only then as an embedded assembly
 * resource. Bytes are checked for their format: SVG is rasterized to PNG by Skia or Magick.NET,
 * chosen by a feature flag, and other formats go straight into a Bitmap. Bitmaps for the app theme
 * are cached per icon and size, and the cache is emptied on the UI thread whenever the native
 * theme changes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Avalonia;
using Avalonia.Media.Imaging;
using Avalonia.Threading;

using FeaturesProvider = ServiceStudio.Common.FeatureManagement.FeaturesProvider;
using Path = System.IO.Path;

using ImageMagick;

using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;

using ReactViewControl;

using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.View;

using Svg.Skia;

using SkiaSharp;

using WebViewControl;

namespace ServiceStudio.WebViewImplementation.Framework {
    
    public class ImageLoadFailedException : Exception {
        /// <summary>
        /// The message puts the prefix and the given text on one line and the JS stack on the lines
        /// below it.
        /// </summary>
        public ImageLoadFailedException(string message, string jsStack) : base(string.Concat("Image load failed: ", message, Environment.NewLine, jsStack)) { }
    }

    public static class Images {

        /// <summary>
        /// Cache keyed by icon and requested size. It holds only bitmaps resolved with the app
        /// theme, because GetBitmap skips it whenever the operating-system theme is requested.
        /// </summary>
        private static readonly Dictionary<Pair<Icon, ImageSize>, Bitmap> bitmaps;
        /// <summary>
        /// Byte copies keyed by stream instance. Entries are held weakly, so each one goes away
        /// together with its stream.
        /// </summary>
        private static readonly ConditionalWeakTable<Stream, byte[]> streamToBinary;
        
        private const char ResourceUrlSeparator = '/';
        /// <summary>
        /// Used only to turn a resource path into an absolute Uri that the resource helpers can
        /// parse.
        /// </summary>
        private const string ResourceUrlDummyPrefix = "scheme://domain";
        /// <summary>
        /// Ordered sizes for the size search. It holds the enum values from Small to Large
        /// inclusive, in the order Enum.GetValues returns them.
        /// </summary>
        private static readonly ImageSize[] ImageSizes;

        /// <summary>
        /// Runs once, when the class is first used, so the theme-change cache clear is hooked up
        /// before any bitmap can be cached.
        /// </summary>
        static Images() {
            bitmaps = new Dictionary<Pair<Icon, ImageSize>, Bitmap>();
            streamToBinary = new ConditionalWeakTable<Stream, byte[]>();
            ImageSizes = Enum.GetValues(typeof(ImageSize)).Cast<ImageSize>().Where(v => v >= ImageSize.Small && v <= ImageSize.Large).ToArray();
            NativeThemeProvider.ThemeChanged += OnThemeChanged;
        }

        #region Image getters

        /// <summary>
        /// Embedded bytes take priority over the path. Otherwise themed and sized resources are
        /// tried, then the assembly's embedded resource under the raw path, and a missing icon
        /// throws InvalidOperationException rather than returning null. The caller owns the
        /// returned stream and must dispose it.
        /// </summary>
        internal static Stream GetBinaryStream(Icon icon, ImageSize size, bool useOperatingSystemTheme = false) {
            if (icon.Binary != null) {
                return new MemoryStream(icon.Binary);
            } else {
                var stream = GetImageStreamFromPath(icon.ImageFile, size, useOperatingSystemTheme);
                if (stream == null) {
                    //Getting default resources from assembly
                    stream = EmbeddedResourcesProvider.GetResourceStream(icon.ImageFile);
                }
                if (stream == null) {
                    throw new InvalidOperationException($"Icon '{icon.ImageFile}' not found.");
                }
                return stream;
            }
        }

        /// <summary>
        /// Returns null for an empty icon. With useOperatingSystemTheme the cache is neither read
        /// nor written, because the result then follows the OS theme rather than the app theme that
        /// the cache and its clear-on-theme-change track.
        /// </summary>
        public static Bitmap GetBitmap(Icon icon, ImageSize size, bool useOperatingSystemTheme = false) {
            if (icon.IsEmpty()) {
                return null;
            }
            var key = Pair.Create(icon, size);
            Bitmap bitmap;
            if(!useOperatingSystemTheme && Images.bitmaps.TryGetValue(key, out bitmap)) {
                return bitmap;
            }
            if(icon.Binary != null) {
                bitmap = Images.GetBitmap(icon.Binary);
            } else {
                // Disposed here because GetBinaryStream hands over ownership of the stream.
                using(Stream stream = Images.GetBinaryStream(icon, size, useOperatingSystemTheme)) {
                    bitmap = GetBitmap(stream);
                }
            }
            if(!useOperatingSystemTheme) {
                Images.bitmaps[key] = bitmap;
            }
            return bitmap;
        }

        private static Bitmap GetBitmap(byte[] binary) {
            // The format is sniffed from the bytes, not from a file name. An SVG found under a
            // .png resource name is therefore still rasterized.
            var metadata = Runtime.Instance.GetImageMetadata(binary, true);
            if(metadata.Format == ImageFormats.Svg) {
                return GetBitmapForSVG(binary);
            } else {
                return new Bitmap(new MemoryStream(binary));
            }
        }
        
        private static Bitmap GetBitmap(Stream stream) {
            // The bytes are cached per stream instance, so a repeat call with the same stream does
            // not read it again.
            byte[] binary = GetBinaryData(stream);
            var metadata = Runtime.Instance.GetImageMetadata(binary, true);
            if(metadata.Format == ImageFormats.Svg) {
                return GetBitmapForSVG(binary);
            } else {
                // Rewinds because GetBinaryData read the stream to its end; without this the
                // Bitmap would start reading at the end and find no data.
                stream.Position = 0;
                return new Bitmap(stream);
            }
        }

        private static Bitmap GetBitmapForSVG(byte[] binary) {
            // The feature flag picks the renderer; both paths return a Bitmap built from PNG
            // bytes.
            if (FeaturesProvider.Values.DisableMagickImplementation) {
                return RenderSvgWithSkia(binary);
            } else {
                return RenderSvgWithMagick(binary);
            }
        }

        /// <summary>
        /// Renders the SVG to a transparent PNG at its native dimensions and wraps it in an Avalonia Bitmap.
        /// </summary>
        private static Bitmap RenderSvgWithSkia(byte[] binary) {
            using (var svg = new SKSvg()) {
                using (var svgStream = new MemoryStream(binary)) {
                    // Load returns null when the content cannot be parsed. That case becomes an
                    // exception that reports the byte count.
                    if (svg.Load(svgStream) == null) {
                        throw new InvalidOperationException($"Failed to render SVG icon: Svg.Skia could not parse the {binary?.Length ?? 0}-byte SVG content.");
                    }

                    using (var pngStream = new MemoryStream()) {
                        // A scale of 1 keeps the SVG's own dimensions. The transparent background
                        // leaves unpainted areas see-through.
                        svg.Save(pngStream, SKColors.Transparent, SKEncodedImageFormat.Png, quality: 100, scaleX: 1, scaleY: 1);
                        // Rewinds so the Bitmap reads the PNG from its first byte rather than from
                        // where Save stopped.
                        pngStream.Position = 0;
                        return new Bitmap(pngStream);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the SVG to PNG using Magick.NET and wraps it in an Avalonia Bitmap.
        /// </summary>
        private static Bitmap RenderSvgWithMagick(byte[] binary) {
            // A transparent background keeps areas the SVG does not paint transparent in the PNG
            // output.
            var readSettings = new MagickReadSettings { BackgroundColor = MagickColors.Transparent };

            using (var svgImage = new MagickImage(binary, readSettings)) {
                // Setting the format before ToByteArray makes the returned bytes PNG-encoded.
                svgImage.Format = MagickFormat.Png;

                var pngData = svgImage.ToByteArray();
                return new Bitmap(new MemoryStream(pngData));
            }
        }

        /// <summary>
        /// Reads the whole stream once per stream instance and reuses the bytes on later calls with
        /// that stream. The lock makes the lookup and the Add a single step, which matters because
        /// ConditionalWeakTable.Add throws when the key already exists. The stream must report its
        /// Length, and ReadExactly throws if fewer bytes arrive.
        /// </summary>
        private static byte[] GetBinaryData(Stream stream) {
            lock(streamToBinary) {
                if(!streamToBinary.TryGetValue(stream, out byte[] binary)) {
                    binary = new byte[stream.Length];
                    stream.ReadExactly(binary);
                    streamToBinary.Add(stream, binary);
                }
                return binary;
            }
        }

        private static void OnThemeChanged(AppliedTheme theme) {
            // The clear is posted to the UI thread asynchronously. A GetBitmap call made before it
            // runs can still return a bitmap cached under the old theme.
            Avalonia.Threading.Dispatcher.UIThread.AsyncExecuteInUIThread(() => { bitmaps.Clear(); });
        }
        
        public static Stream GetImageStreamFromPath(string path, ImageSize imageSize, bool useOperatingSystemTheme = false) {
            // Uses the app theme unless the caller asks for the theme the OS is applying.
            AppliedTheme theme = !useOperatingSystemTheme ? NativeThemeProvider.Theme : NativeThemeProvider.GetOperatingSystemThemeBeingApplied();
            return GetImageStreamFromPath(path, imageSize, theme, out string finalPath);
        }

        private static Stream GetImageStreamFromPath(string path, ImageSize size, AppliedTheme theme, out string finalPath) {
            // A leading slash keeps the path separate from the dummy host once the two are joined.
            if(!Path.IsPathRooted(path))
                path = $"/{path}";

            string fullPath = $"{ResourceUrlDummyPrefix}{path}";
            string resourceBase = WebViewControl.ResourceUrl.GetEmbeddedResourceAssemblyNameAndVersion(new Uri(fullPath)).Item1;
            string patternedPath = $"{resourceBase}.{theme.ToString()}";

            // ReplaceFirst changes only the first occurrence of the base, so later path segments
            // with the same text stay as they are.
            var stream = GetBestSizeResourceStream(fullPath.ReplaceFirst(resourceBase, patternedPath), size, out finalPath);
            if(stream != null) {
                return stream;
            }
            
            if(theme != AppliedTheme.Light) { // Light theme is the default if no theme specific resource exists, so we don't need to try it again
                stream = GetBestSizeResourceStream(fullPath.ReplaceFirst(resourceBase, $"{resourceBase}.{AppliedTheme.Light.ToString()}"), size, out finalPath);
                if(stream != null) {
                    return stream;
                }
            }
            
            stream = GetBestSizeResourceStream(fullPath, size, out finalPath);
            return stream;
        }


        /// <summary>
        /// Only the .png extension is tried. For any size other than Native, the order is the
        /// requested size and the larger ones, then the smaller ones from nearest downward, and
        /// last the file with no size suffix. Example: with ImageSizes [A, B, C] and B requested,
        /// the order is B, C, A, then unsized. Native goes straight to the unsized file. Any other
        /// size must be in ImageSizes, because its index starts the first loop.
        /// </summary>
        private static Stream GetBestSizeResourceStream(string path, ImageSize requestedSize, out string finalPath) {
            var requestedSizeIndex = Array.IndexOf(ImageSizes, requestedSize);
            string extension = ".png";
            // Dropping the extension lets a size number go in before ".png".
            var pathWithoutExtension = Path.ChangeExtension(path, null);
            //Trying first to get a larger size
            if (requestedSize != ImageSize.Native) { //if native we just try original native resource, else we try the other sizes
                for (int i = requestedSizeIndex; i < ImageSizes.Length; i++) {
                    var tryStream = TryGetResourceStream(pathWithoutExtension, extension, out string patternedPathTry, ImageSizes[i]);
                    if (tryStream != null) {
                        finalPath = patternedPathTry;
                        return tryStream;
                    }
                }
                for (int i = requestedSizeIndex - 1; i >= 0; i--) {
                    var tryStream = TryGetResourceStream(pathWithoutExtension, extension, out string patternedPathTry, ImageSizes[i]);
                    if (tryStream != null) {
                        finalPath = patternedPathTry;
                        return tryStream;
                    }
                }
            }

            var stream = TryGetResourceStream(pathWithoutExtension, extension, out string patternedPath);
            if (stream != null) {
                finalPath = patternedPath;
                return stream;
            }

            // An empty finalPath marks that no candidate matched.
            finalPath = string.Empty;
            return null;
        }

        private static Stream TryGetResourceStream(string imagePathWithoutExtension, string extension, out string finalPath, ImageSize? size = null) {
            if (size != null) {
                // The suffix is the size's integer value, so "/x" with a size of value N becomes
                // "/xN.png".
                extension = ((int)size.Value) + extension;
            }
            finalPath = imagePathWithoutExtension + extension;
            return ResourcesManager.TryGetResource(new Uri(finalPath));
        }
        
        /// <summary>
        /// Accepts Native and any size from Small to Large inclusive; the path argument is never
        /// read.
        /// </summary>
        public static bool HasValidImageFormatAndSize(string path, ImageSize size) {
            // This validation is supposed to check if the image format is part of the supported list + if the image size is valid
            // But it currently only validates if the image size is valid
            if ((size != ImageSize.Native && size < ImageSize.Small) || size > ImageSize.Large) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The match is exact and case-sensitive. Any other string, null included, yields Default.
        /// </summary>
        public static ImageSize ToImageSize(string size) {
            ImageSize iconSize = ImageSize.Default;
            switch (size) {
                case "small": iconSize = ImageSize.Small; break;
                case "medium": iconSize = ImageSize.Medium; break;
                case "large": iconSize = ImageSize.Large; break;
            }
            return iconSize;
        }
        #endregion
    }

}
