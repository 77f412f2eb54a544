namespace ServiceStudio.View
{
    /// <summary>
    /// A suggestion that the user picked in the smart assistant.
    /// </summary>
    public struct SelectedSuggestion
    {
        public string label { get; set; }
        public string value { get; set; }
        public string category { get; set; }
        public string objectKey { get; set; }
        public double start { get; set; }
    }
}
