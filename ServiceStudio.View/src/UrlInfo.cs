/*
 * Pairs URL text with a settable numeric render index for it.
 */
namespace ServiceStudio.View
{
    public struct UrlInfo
    {
        public string urlText { get; set; }
        public double urlTextRenderIndex { get; set; }
    }
}
