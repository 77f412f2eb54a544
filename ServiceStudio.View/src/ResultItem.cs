namespace ServiceStudio.View
{
    /// <summary>
    /// A search result or suggestion of the guided assistance.
    /// </summary>
    public struct ResultItem
    {
        public string title { get; set; }
        public string snippet { get; set; }
        public string category { get; set; }
        public bool isAnswered { get; set; }
        public bool isSuggestion { get; set; }
    }
}
