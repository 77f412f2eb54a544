namespace ServiceStudio.View
{
    /// <summary>
    /// A group of smart assistant suggestions.
    /// </summary>
    public struct SmartAssistantSuggestionGroup
    {
        public string id { get; set; }
        public string label { get; set; }
        public bool labelVisible { get; set; }
        public SmartAssistantSuggestion[] options { get; set; }
    }
}
