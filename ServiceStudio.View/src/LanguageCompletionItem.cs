namespace ServiceStudio.View
{
    /// <summary>
    /// An entry of the language input's completion list.
    /// </summary>
    public struct LanguageCompletionItem
    {
        public string label { get; set; }
        public string insertText { get; set; }
        public bool insertTextAsSnippet { get; set; }
        public string detail { get; set; }
        public string documentation { get; set; }
        public ViewIcon icon { get; set; }
        public string[] parameters { get; set; }
    }
}
