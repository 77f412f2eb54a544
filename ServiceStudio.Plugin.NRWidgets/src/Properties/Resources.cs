using System.IO;
using System.Reflection;

// The widget images of this plugin that the designer metadata of the widget interfaces names (OSMeta.Designer GetIconImage /
// GetPropertyImage with IconName / GetPropertyImageName). The images are embedded under Properties/Images as blank placeholders.
namespace ServiceStudio.Plugin.NRWidgets.Properties
{
    internal static class Resources
    {
        private const string ImagesResourcePrefix = "ServiceStudio.Plugin.NRWidgets.Properties.Images.";

        /// <summary>
        /// The bytes of the embedded image with the given file name (for example "nrlabel.png"); null when there is none.
        /// </summary>
        public static byte[] GetImage(string imageName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ImagesResourcePrefix + imageName))
            {
                if (stream == null)
                {
                    return null;
                }
                var bytes = new byte[stream.Length];
                stream.ReadExactly(bytes);
                return bytes;
            }
        }
    }
}
