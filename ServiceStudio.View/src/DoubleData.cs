namespace ServiceStudio.View
{
    /// <summary>
    /// The two sides of a double view and its select-all state.
    /// </summary>
    public struct DoubleData
    {
        public PanelInfo localPanelInfo { get; set; }
        public PanelInfo foreignPanelInfo { get; set; }
        public SelectAllState selectAllState { get; set; }
        public bool showSelectAll { get; set; }
    }
}
