namespace ServiceStudio.View
{
    /// <summary>
    /// Represents what triggered a search.
    /// </summary>
    public enum SearchTriggerSource
    {
        /// <summary>
        /// RequestedBeforehand means the search was not started from the bar or the button.
        /// </summary>
        RequestedBeforehand,
        SearchInputBar,
        SearchButton,
        // chosen: the tree holds no value for this
        KeyboardShortcut
    }
}
