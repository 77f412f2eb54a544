namespace ServiceStudio.View
{
    /// <summary>
    /// Describes the bottom pane area: whether it is collapsed, the selected pane id, and each
    /// pane's type, view name, label, tooltip, icon and whether it can be closed.
    /// </summary>
    public struct PaneInfo
    {
        public string id { get; set; }
        public BottomPaneType type { get; set; }
        public string viewName { get; set; }
        public string label { get; set; }
        public string tooltip { get; set; }
        public string icon { get; set; }
        public bool canClose { get; set; }
    }

    public struct BottomPaneInfo
    {
        public bool collapsed { get; set; }
        public string selectedPaneId { get; set; }
        public PaneInfo[] panesInfo { get; set; }
    }
}
