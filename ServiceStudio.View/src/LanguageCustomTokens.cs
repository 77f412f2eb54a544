namespace ServiceStudio.View
{
    /// <summary>
    /// The words that the language input highlights.
    /// </summary>
    public struct LanguageCustomTokens
    {
        public string[] keywords { get; set; }
        public string[] functions { get; set; }
        public string[] dataTypes { get; set; }
        public string[] operators { get; set; }
    }
}
