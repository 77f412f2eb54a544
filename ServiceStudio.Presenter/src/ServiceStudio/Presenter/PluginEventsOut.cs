namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Separators of the texts a plugin workspace logs for the messages it shows: message, detail and
    /// extra info joined in that order.
    /// </summary>
    public static class PluginEventsOut
    {
        // chosen: the tree holds no value for this
        public const string DETAILS_SEPARATOR = " | ";
        public const string EXTRAINFO_SEPARATOR = " || ";
    }
}
