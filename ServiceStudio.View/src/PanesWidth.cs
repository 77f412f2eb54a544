namespace ServiceStudio.View
{
    /// <summary>
    /// The widths of the debugger pane's side areas, as the user settings store them.
    /// </summary>
    public struct PanesWidth
    {
        public string leftPaneWidth { get; set; }
        public string rightPaneWidth { get; set; }
    }
}
