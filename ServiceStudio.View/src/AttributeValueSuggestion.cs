namespace ServiceStudio.View
{
    /// <summary>
    /// A value suggested for an attribute in the data set editor.
    /// </summary>
    public struct AttributeValueSuggestion
    {
        public string value { get; set; }
        public string label { get; set; }
    }
}
