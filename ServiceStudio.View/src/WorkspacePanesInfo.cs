/*
 * Groups pane sizes kept as strings with a bottom pane flag. The width and height getters return
 * struct copies, so change a size by assigning a whole new struct.
 */
namespace ServiceStudio.View
{
    public struct WorkspacePanesHeight
    {
        public string multipleEditorPaneHeight { get; set; }
        public string bottomPaneHeight { get; set; }
    }

    public struct WorkspacePanesWidth
    {
        public string multipleEditorPaneWidth { get; set; }
        public string rightPaneWidth { get; set; }
    }

    public struct WorkspacePanesInfo
    {
        public bool isBottomPaneVisible { get; set; }
        public WorkspacePanesWidth widths { get; set; }
        public WorkspacePanesHeight heights { get; set; }
    }
}
