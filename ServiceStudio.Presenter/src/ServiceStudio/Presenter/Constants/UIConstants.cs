namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Texts the login telemetry reports.
    /// </summary>
    public static class UIConstants
    {
        // chosen: the tree holds no value for this
        public const string ERROR_CONNECTING_SERVER = "ERROR_CONNECTING_SERVER";
    }
}
