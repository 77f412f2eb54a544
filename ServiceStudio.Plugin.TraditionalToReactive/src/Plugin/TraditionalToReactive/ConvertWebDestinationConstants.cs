namespace ServiceStudio.Plugin.TraditionalToReactive
{
    /// <summary>
    /// Names of the BridaNiaReactiveMigration elements that converted web destinations point at.
    /// </summary>
    internal static class ConvertWebDestinationConstants
    {
        internal static class Flows
        {
            // The flow under which ESpaceConverter seeds the Popup_Editor block.
            internal const string SubmitBlockWebFlowName = "RichWidgets";
        }

        internal static class WebBlocks
        {
            // The block name ESpaceConverter seeds for the popup editor.
            internal const string PopUpEditor = "Popup_Editor";
        }
    }
}
