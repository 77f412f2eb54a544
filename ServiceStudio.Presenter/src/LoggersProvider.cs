/*
 * Keeps a bounded in-memory history of operations and exceptions while also forwarding each
 * message to an underlying ILogger, and builds the loggers handed out by the provider.
 * BufferedLogger sends Log calls straight through. LogOperation, LogBulkOperation and LogException
 * add entries to one of two circular queues and log the text at Information or Error level.
 * GetAllLogEntries merges both queues into one time-ordered snapshot. LoggerProvider creates three
 * Logger instances over Runtime.Instance and wraps only the general one in a BufferedLogger. The
 * extension class formats extra-info dictionaries and writes exceptions to an "Exceptions" trace
 * switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using C5;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

internal class BufferedLogger : IGeneralLogger
{
    #region Constants

    /// <summary>
    /// Capacity of the general queue; once it holds this many entries, each new entry evicts the
    /// oldest one.
    /// </summary>
    private const int GENERAL_LOG_MAX_SIZE = 400;
    /// <summary>
    /// Exceptions get their own smaller queue, so a burst of operations cannot push them out of the
    /// history.
    /// </summary>
    private const int EXCEPTION_LOG_MAX_SIZE = 75;

    #endregion

    /// <summary>
    /// Title of the last operation recorded through LogOperation; LogBulkOperation compares against
    /// it to drop immediate repeats.
    /// </summary>
    private string currentBulkOperation;

    private readonly ILogger logger;
    private readonly CircularQueue<ILogEntry> generalLog = new(GENERAL_LOG_MAX_SIZE);
    private readonly CircularQueue<ILogEntry> exceptionLog = new(EXCEPTION_LOG_MAX_SIZE);
    /// <summary>
    /// Guards both queues, so that reads, clears and the evict-then-push step in LogGeneralHelper
    /// never interleave.
    /// </summary>
    private readonly object logLock = new Object();

    #region Constructors
    public BufferedLogger(ILogger logger)
    {
        this.logger = logger;
    }
    #endregion


    #region Properties

    public LogLevel Verbosity => logger.Verbosity;

    #endregion

    public void Log(LogLevel logLevel, string message, Func<TelemetryParameters> getParameters = null) => logger.Log(logLevel, message, getParameters);

    public void Log(LogLevel logLevel, string message, Exception exception, Func<TelemetryParameters> getParameters = null) => logger.Log(logLevel, message, exception, getParameters);

    #region IGeneralLogger
    
    public IEnumerable<ILogEntry> GetAllLogEntries()
    {
        lock (logLock)
        {
            var notificationsAfterLogging = Enumerable.Empty<ILogEntry>();
            // A full queue has probably dropped older entries, so a notice entry is added to say
            // so. It is stamped with the current time, so it normally sorts after the stored
            // entries.
            if (generalLog.Count == GENERAL_LOG_MAX_SIZE)
            {
                notificationsAfterLogging = notificationsAfterLogging.Concat(new[]
                {
                    new BufferedLogEntry(StringResources.LookupString(202673), StringUtils.F(StringResources.LookupString(202692), GENERAL_LOG_MAX_SIZE))
                });
            }
            if (exceptionLog.Count == EXCEPTION_LOG_MAX_SIZE)
                notificationsAfterLogging = notificationsAfterLogging.Concat(new[]
                {
                    new BufferedLogEntry(StringResources.LookupString(202741), StringUtils.F(StringResources.LookupString(202264), EXCEPTION_LOG_MAX_SIZE))
                });

            // ToArray runs inside the lock, so callers get a snapshot instead of a lazy query that
            // would read the queues after the lock is released.
            return generalLog.Concat(exceptionLog).Concat(notificationsAfterLogging).OrderBy(x => x.Time).ToArray();
        }
    }

    public void ClearLog()
    {
        lock (logLock)
        {
            generalLog.Clear();
            exceptionLog.Clear();
        }
    }

    /// <summary>
    /// Only consecutive duplicates are skipped, because every LogOperation overwrites
    /// currentBulkOperation. For example, titles A, A, B, A record A, B, A.
    /// </summary>
    public void LogBulkOperation(string title)
    {
        // With bulk operations, we skip logs that have exactly the same title to be recorded
        if (this.currentBulkOperation == title)
        {
            return; 
        }
        LogOperation(title);
    }

    public virtual void LogOperation(string title, string description = null, Dictionary<string, object> extraLogInfo = null)
    {
        this.currentBulkOperation = title;
        
        if (extraLogInfo != null)
        {
            var extraLogInfoString = extraLogInfo.ToLogDescription();
            // Extra info is appended to an existing description after a separator, or stands alone
            // when there is no description.
            description = description == null ? extraLogInfoString : description + StringResources.LookupString(202313) + extraLogInfoString;
        }
        
        LogGeneral(title, description, false);
    }

    public void LogException(Exception exception, string extraInfo = null, ExceptionType? exceptionType = null)
    {
        LogException(exception, exceptionType, extraInfo);
    }

    public void Dispose() => logger.Dispose();

    #endregion


    #region Logs

    /// <summary>
    /// The whole body sits in a catch-all, so a failure while building or storing the exception
    /// entry is swallowed and never reaches the caller.
    /// </summary>
    protected virtual void LogException(Exception exception, ExceptionType? exceptionType, string extraInfo = null)
    {
        try
        {
            exception.AddToExceptionsTraceSwitch();

            var prefix = exceptionType.HasValue
                ? StringResources.LookupString(202317) + exceptionType.ToString() + StringResources.LookupString(202306)
                : string.Empty;

            var description = extraInfo == null ? "" : StringResources.LookupString(202304) + extraInfo;
            var title = StringResources.LookupString(202308) + prefix + description;

            var stackTraceException = exception.GetStackTrace();

            // A type-load failure carries one loader exception per type that failed to load; their
            // messages are appended because the stack trace alone does not name them.
            if (exception is ReflectionTypeLoadException refExp)
            {
                stackTraceException += StringResources.LookupString(202322);
                stackTraceException += refExp.LoaderExceptions.Select(l => l.Message).StrCat(StringResources.LookupString(202342));
            }

            LogGeneral(title, stackTraceException, true);
        }
        catch { }
    }

    #endregion

    #region Helpers
    private void LogGeneral(string title, string description, bool asException)
    {
        if (asException) LogGeneralHelper(exceptionLog, EXCEPTION_LOG_MAX_SIZE, title, description, LogLevel.Error);
        else LogGeneralHelper(generalLog, GENERAL_LOG_MAX_SIZE, title, description, LogLevel.Information);
    }

    private void LogGeneralHelper(CircularQueue<ILogEntry> log, int size, string title, string description, LogLevel logLevel)
    {
        lock (logLock)
        {
            // Evicting before pushing keeps the count at or below size, and this is what lets
            // GetAllLogEntries treat Count == size as "entries may have been lost".
            if (log.Count == size)
                log.Dequeue();

            log.Push(new BufferedLogEntry(title, description));
            logger?.Log(logLevel, title + StringResources.LookupString(202340) + description);
        }
    }

    internal sealed class BufferedLogEntry : ILogEntry
    {
        /// <summary>
        /// Length of the longest raw title seen by any entry. It is static, so it is shared across
        /// both queues and all loggers, and it only ever grows. ToString pads with it so
        /// descriptions line up in one column. For example, with a longest title of 10 characters,
        /// a 4-character title gets 6 spaces before its description.
        /// </summary>
        private static int MAX_TITLE;

        private readonly string title;
        private readonly string description;

        public DateTime Time { get; }

        public BufferedLogEntry(string title, string description)
        {
            // Creation time is the sort key GetAllLogEntries uses to interleave general and
            // exception entries.
            Time = DateTime.Now;
            this.title = title.WithoutAccelerators().Replace(StringResources.LookupString(202360), StringResources.LookupString(202365));
            this.description = description ?? string.Empty;
            MAX_TITLE = Math.Max(MAX_TITLE, title.Length);
        }

        public override string ToString()
        {
            if (StringUtils.IsEmpty(description))
                return StringResources.LookupString(202355) + Time.ToString() + StringResources.LookupString(202353) + title;

            return StringResources.LookupString(202355) + Time.ToString() + StringResources.LookupString(202353) + title +
                   StringResources.LookupString(202358) + new String(' ', MAX_TITLE - title.Length) + description;
        }
    }
    #endregion
}

/// <summary>
/// Every logger shares the same runtime and optional custom telemetry. Only the general logger is
/// buffered, so merge and references-manager messages are forwarded but not kept in memory.
/// </summary>
internal class LoggerProvider : ILoggersProvider
{
    private readonly IGeneralLogger generalLogger;
    private readonly ILogger mergeLogger;
    private readonly ILogger referencesManagerLogger;

    public LoggerProvider(ICustomTelemetryProvider customTelemetry = null)
    {
        generalLogger = new BufferedLogger(new Logger(StringResources.LookupString(202356), Runtime.Instance, customTelemetry: customTelemetry));
        mergeLogger = new Logger(StringResources.LookupString(202415), Runtime.Instance, customTelemetry: customTelemetry);
        referencesManagerLogger = new Logger(StringResources.LookupString(202434), Runtime.Instance, customTelemetry: customTelemetry);
    }
    public IGeneralLogger GeneralLogger => generalLogger;
    
    public ILogger MergeLogger => mergeLogger;
    
    public ILogger ReferencesManagerLogger => referencesManagerLogger;
}

/// <summary>
/// Helpers the loggers use to describe the extra information of an operation and to report the
/// exceptions they see on their own trace switch.
/// </summary>
internal static class LoggersProviderExtensions
{
    private static readonly System.Diagnostics.TraceSwitch ExceptionsTraceSwitch = new OSTraceSwitch("Exceptions", string.Empty);

    internal static void AddToExceptionsTraceSwitch(this Exception exception)
    {
        ExceptionsTraceSwitch.WriteLine(() => exception.ToString());
    }

    /// <summary>
    /// The entries as "key: value" pairs joined by commas, in the dictionary's order.
    /// </summary>
    internal static string ToLogDescription(this Dictionary<string, object> extraLogInfo)
    {
        // A null value adds nothing after its key, because string concatenation treats null as
        // empty. For example, {a: 1, b: null} gives "a: 1, b: ".
        return string.Join(", ", extraLogInfo.Select(entry => entry.Key + ": " + entry.Value));
    }
}
