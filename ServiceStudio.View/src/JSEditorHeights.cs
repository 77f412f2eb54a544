namespace ServiceStudio.View
{
    /// <summary>
    /// The heights of the JavaScript editor's areas, as the user settings store them.
    /// </summary>
    public struct JSEditorHeights
    {
        public string topArea { get; set; }
        public string bottomArea { get; set; }
    }
}
