namespace ServiceStudio.Plugin.ScreenTemplates
{
    public enum EmptyListReason
    {
        None,
        // The server connected has no templates available.
        ServerWithNoTemplates,
        // No server is connected.
        NotConnected,
        /// <summary>
        /// Returned when the connection exists and templates exist but the list is still empty.
        /// </summary>
        Loading,
        NoMatch,
    }
}
