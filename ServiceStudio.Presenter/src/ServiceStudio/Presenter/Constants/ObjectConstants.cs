namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Telemetry keys and values that describe compared elements.
    /// </summary>
    public static class ObjectConstants
    {
        // chosen: the tree holds no value for this
        public const string ElementMissingIdentifierType = "ElementMissingIdentifierType";
        public const string ElementNotApplicable = "ElementNotApplicable";
        public const string ElementSourceIdentifierType = "ElementSourceIdentifierType";
        public const string ElementTargetIdentifierType = "ElementTargetIdentifierType";
    }
}
