namespace ServiceStudio.View
{
    /// <summary>
    /// The sizes of the JavaScript editor's areas.
    /// </summary>
    public struct JSEditorDimensions
    {
        public JSEditorWidths widths { get; set; }
        public JSEditorHeights heights { get; set; }
    }
}
