namespace ServiceStudio.View
{
    /// <summary>
    /// The completion list of the language input for one identifier.
    /// </summary>
    public struct LanguageCompletionData
    {
        public string identifier { get; set; }
        public LanguageCompletionItem[] items { get; set; }
        public ViewIcon defaultIcon { get; set; }
    }
}
