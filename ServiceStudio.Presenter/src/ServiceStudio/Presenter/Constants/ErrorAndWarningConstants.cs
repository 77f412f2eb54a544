namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Help topics of the error and warning dialogs.
    /// </summary>
    public static class ErrorAndWarningConstants
    {
        // chosen: the tree holds no value for this
        public static class VersionConflict
        {
            public const string WIKI_HELP_POPUP = "WIKI_HELP_POPUP";
        }
    }
}
