namespace ServiceStudio.View
{
    /// <summary>
    /// A feature toggle and the value it is set to, as the feature toggles debug menu lists them.
    /// </summary>
    public struct FeatureKeyValuePair
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
