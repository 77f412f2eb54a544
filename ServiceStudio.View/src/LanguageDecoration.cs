namespace ServiceStudio.View
{
    /// <summary>
    /// A decoration (error, warning, ...) over a range of the language input.
    /// </summary>
    public struct LanguageDecoration
    {
        public DecorationRange range { get; set; }
        public DecorationType type { get; set; }
        public string tooltip { get; set; }
        public bool isWholeLine { get; set; }
    }
}
