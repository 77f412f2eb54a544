namespace ServiceStudio.Presenter
{
    /// <summary>
    /// list resources of the picker/tree
    /// </summary>
    public static class PickerResources
    {
        /// <summary>
        /// Labels shown as picker and tree folder names; changing one changes the visible text.
        /// </summary>
        public const string BasicTypes = "Basic Types";
        public const string Entities = "Entities";
        /// <summary>
        /// The only label here that carries a product prefix.
        /// </summary>
        public const string SampleData = "BridaNia Sample Data";
        public const string EntityIdentifiers = "Entity Identifiers";
        public const string Other = "Other";
        public const string Structures = "Structures";
        public const string Suggestions = "Suggestions";
        /// <summary>
        /// Fallback plural noun used when a list does not name its elements.
        /// </summary>
        public const string ElementsDefaultName = "elements";
        /// <summary>
        /// folder name of External Systems
        /// </summary>
        public const string ExternalSystems = "External Systems";
        /// <summary>
        /// Label on the confirming footer button of the picker.
        /// </summary>
        public const string FooterActionOkLabel = "Select";
        /// <summary>
        /// close button tooltip
        /// </summary>
        public const string FooterActionCloseLabel = "Close";
        /// <summary>
        /// tooltip of the cancel button
        /// </summary>
        public const string FooterActionCancelLabel = "Cancel";
    }
}
