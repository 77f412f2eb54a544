using System;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Exception thrown when the file could not be read because the application is loading templates.
    /// </summary>
    public class LoadingTemplatesException : Exception
    {
        /// <summary>
        /// Creates the exception with the given message.
        /// </summary>
        public LoadingTemplatesException(String message = "")
            : base(@message) { }
    }
}
