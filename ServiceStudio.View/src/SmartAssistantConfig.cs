namespace ServiceStudio.View
{
    /// <summary>
    /// How the smart assistant input starts.
    /// </summary>
    public struct SmartAssistantConfig
    {
        public string inputPlaceholderText { get; set; }
        public bool isDisabled { get; set; }
        public bool isInitiallyCollapsed { get; set; }
        public string lastSentence { get; set; }
    }
}
