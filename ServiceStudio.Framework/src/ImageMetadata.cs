/*
 * Holds an image's width, height, format and format extension, and counts any format other than
 * Unknown as a valid image.
 */
namespace ServiceStudio
{
    public class ImageMetadata
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public virtual ImageFormats Format { get; set; }

        public string FormatExtension { get; set; }

        public bool IsValidImage
        {
            get { return Format != ImageFormats.Unknown; }
        }
    }
}
