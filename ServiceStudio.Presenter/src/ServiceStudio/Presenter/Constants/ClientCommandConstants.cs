namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the client commands that telemetry reports.
    /// </summary>
    public static class ClientCommandConstants
    {
        // chosen: the tree holds no value for this
        public const string Picker = "Picker";
    }
}
