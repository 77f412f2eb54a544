namespace ServiceStudio.Plugin.ScreenTemplates
{
    public enum UpdateListStatus
    {
        Checking,
        Updating,
        Updated,
        Refreshing,
        /// <summary>
        /// Listed last, so it is not the default value.
        /// </summary>
        None
    }
}
