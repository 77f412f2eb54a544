#pragma warning disable CS1591

namespace ServiceStudio.Plugin.REST
{
    /// <summary>
    /// Fixed texts for the dialog confirming that an API comes from BridaNia Developer Cloud.
    /// </summary>
    internal static class TextResources
    {
        internal const string RestClientConfirmationTitle = "Confirm ODC API producer";
        internal const string RestClientConfirmationMessage = "By selecting ODC, you confirm this is an API from BridaNia Developer Cloud. All methods will count as 0 application objects (AOs).";
        internal const string ConfirmButton = "Confirm";
        internal const string CancelButton = "Cancel";
    }
}
