/*
 * Image formats known here; Png is the default value 0.
 */
namespace ServiceStudio
{
    public enum ImageFormats
    {
        Png,
        Jpg,
        Gif,
        Ico,
        Svg,
        Unknown
    }
}
