namespace ServiceStudio.View
{
    /// <summary>
    /// A suggestion offered by the smart assistant.
    /// </summary>
    public struct SmartAssistantSuggestion
    {
        public string label { get; set; }
        public string value { get; set; }
        public string category { get; set; }
        public string objectKey { get; set; }
        public string iconUrl { get; set; }
    }
}
