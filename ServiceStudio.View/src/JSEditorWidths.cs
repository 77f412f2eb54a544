namespace ServiceStudio.View
{
    /// <summary>
    /// The widths of the JavaScript editor's side areas, as the user settings store them.
    /// </summary>
    public struct JSEditorWidths
    {
        public string leftArea { get; set; }
        public string rightArea { get; set; }
    }
}
