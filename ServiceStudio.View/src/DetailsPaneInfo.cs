/*
 * Pairs an icon with a line of text for a details pane entry.
 */
namespace ServiceStudio.View
{
    public struct DetailsPaneInfo
    {
        public ViewIcon icon { get; set; }
        public string text { get; set; }
    }
}
