namespace ServiceStudio.Plugin.REST.UI
{
    public class HelpIds
    {
        /// <summary>
        /// Sent to the help system as an identifier; it does not depend on any other value in this
        /// code.
        /// </summary>
        public const int RefreshRestMethodsHelpId = 30398;
    }
}
