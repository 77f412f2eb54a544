namespace ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors.SuggestionProviders;

/// <summary>
/// Texts and keys the smart-property suggestions use: the contexts of their silent error handling and the
/// extra-info key that marks a suggested value.
/// </summary>
internal static class Globals
{
    // chosen: the tree holds no value for this
    internal static class MessageStrings
    {
        public const string FailedCheckForExtraPropertyValues = "Failed to check for extra property values";
        public const string FailedGetExtraPropertyValues = "Failed to get extra property values";
        public const string AINBXSmartPropertiesTelemetry = "Failed to send smart properties telemetry";
    }

    internal static class PredefinedValuePropertiesKeys
    {
        public const string UseSmartProperties = "UseSmartProperties";
    }
}
