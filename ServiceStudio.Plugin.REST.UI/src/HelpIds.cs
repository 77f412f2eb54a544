namespace ServiceStudio.Plugin.REST.UI
{
    public class HelpIds
    {
        /// <summary>
        /// Sent to the help system as an identifier; it does not depend on any other value in this
        /// code.
        /// </summary>
        public const int RefreshRestMethodsHelpId = 30398;

        /// <summary>
        /// Help topic of the "Consume REST API" dialogs (the choice, the single method and the import).
        /// </summary>
        public const int ConsumeRestApiHelpId = 30397; // chosen: the tree holds no value for this
    }
}
