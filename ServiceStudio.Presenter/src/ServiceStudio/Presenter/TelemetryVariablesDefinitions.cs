namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Keys of the expression editor pending-state telemetry.
    /// </summary>
    internal static class TelemetryVariablesDefinitions
    {
        // chosen: the tree holds no value for this (each key is its own name)
        internal static class ExpressionEditor
        {
            public const string ErrorState = "ErrorState";
            public const string ExpressionLanguage = "ExpressionLanguage";
            public const string ExpressionLength = "ExpressionLength";
            public const string IsQueryMode = "IsQueryMode";
        }
    }
}
