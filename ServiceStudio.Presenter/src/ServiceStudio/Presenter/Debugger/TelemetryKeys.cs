namespace ServiceStudio.Presenter.Debugger
{
    /// <summary>
    /// Keys of the debugger telemetry.
    /// </summary>
    internal static class TelemetryKeys
    {
        // chosen: the tree holds no value for this (each key is its own name)
        public const string BrowserChromeTempPathCountAfter = "BrowserChromeTempPathCountAfter";
        public const string BrowserChromeTempPathCountBefore = "BrowserChromeTempPathCountBefore";
        public const string ExceptionMessage = "ExceptionMessage";
        public const string ExceptionType = "ExceptionType";
    }
}
