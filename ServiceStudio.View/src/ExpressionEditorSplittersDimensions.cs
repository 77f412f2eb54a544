namespace ServiceStudio.View
{
    /// <summary>
    /// The heights of the expression editor's areas, as the user settings store them.
    /// </summary>
    public struct ExpressionEditorSplittersDimensions
    {
        public string languageInputHeight { get; set; }
        public string bottomAreaHeight { get; set; }
    }
}
