namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Logging sink used by the debugger code.
    /// </summary>
    public interface ILoggingService
    {
        /// <summary>
        /// Logs the specified message.
        /// </summary>
        /// <param name="message">The message to log.</param>
        void LogMessage(string message);

        /// <summary>
        /// Logs an exception with optional extra context. A null extraInfo means no extra context.
        /// </summary>
        void LogException(System.Exception exception, string extraInfo = null);
    }
}
