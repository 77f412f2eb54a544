/*
 * Pairs an icon path string with a settable numeric render index.
 */
namespace ServiceStudio.View
{
    public struct IconInfo
    {
        public double iconToRenderIndex { get; set; }
        public string iconToRenderPath { get; set; }
    }
}
