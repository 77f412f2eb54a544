namespace ServiceStudio.View
{
    /// <summary>
    /// A value offered for a property, as the entity editor lists it.
    /// </summary>
    public struct ViewPredefinedValue
    {
        public string label { get; set; }
        public string value { get; set; }
        public string optionValue { get; set; }
        public ViewIcon icon { get; set; }
        public bool isRealValue { get; set; }
        public bool isCategory { get; set; }
    }
}
