using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using System;
using System.Collections.Generic;

namespace BridaNia.Model.DependenciesProviders
{
    /// <summary>
    /// Same as <see cref="IGeneralLogger"/>, except this interface only exposes logging methods relevant for exceptions.
    /// </summary>
    public interface IExceptionLogger : ILogger, IDisposable
    {
        /// <summary>
        /// extraInfo and exceptionType are optional and default to null.
        /// </summary>
        void LogException(Exception exception, string extraInfo = null, ExceptionType? exceptionType = null);
    }

    /// <summary>
    /// Adds operation logging and access to all stored entries. ClearLog discards them.
    /// </summary>
    public interface IGeneralLogger : IExceptionLogger
    {
        void ClearLog();
        IEnumerable<ILogEntry> GetAllLogEntries();
        void LogBulkOperation(string title);
        /// <summary>
        /// description and extraLogInfo are optional.
        /// </summary>
        void LogOperation(string title, string description = null, Dictionary<string, object> extraLogInfo = null);
    }
}
