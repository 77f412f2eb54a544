namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Help ids of documentation pages opened from presenters (Documentation.GetHelpUrl).
    /// </summary>
    public static class DocumentationIdentifiers
    {
        /// <summary>
        /// Pages of the database configuration (catalog selection) dialogs.
        /// </summary>
        public static class Configurer
        {
            // chosen: the tree holds no value for this
            public const int DatabaseSelector = 30420;
            public const int DatabaseSelectorImpact = 30421;
        }
    }
}
