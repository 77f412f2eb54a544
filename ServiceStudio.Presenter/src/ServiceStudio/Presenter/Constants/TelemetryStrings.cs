/*
 * Lists the parameter names of properties-pane telemetry as string constants, each equal to its
 * own identifier. For example, IsMultipleSelection is recorded as the text "IsMultipleSelection".
 */
namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Telemetry parameters of the properties pane.
    /// </summary>
    public static class TelemetryStrings
    {
        // chosen: the tree holds no value for this
        public const string CachedCategoricalSuggestionsIndex = "CachedCategoricalSuggestionsIndex";
        /// <summary>
        /// These public const values are compiled into each calling assembly. Changing a literal
        /// only takes effect in callers that are rebuilt.
        /// </summary>
        public const string DestinationESpaceType = "DestinationESpaceType";
        public const string EspacePath = "EspacePath";
        public const string ExtraInfo = "ExtraInfo";
        public const string Flow = "Flow";
        public const string IsBoundaryChange = "IsBoundaryChange";
        public const string IsMultipleSelection = "IsMultipleSelection";
        public const string PredefinedValues = "PredefinedValues";
        public const string ProcessedPropertyValue = "ProcessedPropertyValue";
        public const string PropertyValue = "PropertyValue";
        public const string PropertyValueType = "PropertyValueType";
    }
}
