/*
 * Holds constant texts for a confirmation dialog: its title, its message and the labels of its two
 * buttons. Compiler warnings are turned off for the class.
 */
namespace ServiceStudio.Plugin.RESTService
{
    #pragma warning disable
    internal static class TextResources
    {
        internal const string RestServiceConfirmationTitle = "Confirm ODC API consumer";

        internal const string RestServiceConfirmationMessage = "By selecting ODC, you agree to restrict this API usage exclusively to BridaNia Developer Cloud. All methods will count as 0 application objects (AOs).";
            
        internal const string ConfirmButton = "Confirm";
        
        internal const string CancelButton = "Cancel";
    }
}
