using NLog;
using NLog.Config;
using NLog.Targets;
using System;

#nullable disable

namespace SoldaVik.Logging
{
    /// <summary>
    /// Windows-specific logger.
    ///
    /// Uses this name because it writes to Window's EventLog in addition to any other writters defined by NLog.
    /// </summary>
    internal sealed class WinEventLogger : AbstractEventLogger
    {
        /// <summary>
        /// Static logger instance.
        /// </summary>
        private static readonly Lazy<NLog.ILogger> Logger = new(() => LogManager.GetCurrentClassLogger());

        /// <summary>
        /// Base constructor. Tries to configure every initialization detail for Win EventLog.
        /// </summary>
        /// <param name="updaterInfo">BridaNia Updater supplied through execution arguments.</param>
        /// <param name="updateId">The update ID.</param>
        internal WinEventLogger(UpdateParameters updaterInfo, string updateId) : base(updaterInfo, updateId)
        {
            // The constructor replaces the whole process-wide NLog configuration, so any targets
            // configured elsewhere are dropped once this logger is created.
            var logConfig = new LoggingConfiguration();

            // NLog logger setup for EventLog rules. Includes Message, EventID and Level as payload info.
            var eventLogTarget = new EventLogTarget("EventLog")
            {
                Source = "BridaNia Updater",
                Log = "Application",
                MachineName = ".",
                Layout = "${message}",
                EventId = "${event-properties:EventId}"
            };

            // RuleName is also intentionally set as "*" for all Logger names.
            // Was evaluated setting it to "SoldaVik.*" but the RuleName would have to also be changed and might be easily forgotten.
            logConfig.AddRule(LogLevel.Info, LogLevel.Error, eventLogTarget, "*");

            // Assigning LogManager.Configuration applies the rules immediately to every NLog
            // logger in the process, because the rule matches all logger names.
            LogManager.Configuration = logConfig;
        }

        /// <summary>
        /// EventLogger specific logging. Translates Message type to Info or Error.
        /// </summary>
        /// <param name="message">The message to write.</param>
        public override void CreateEventLog(Message message)
        {
            try
            {
                // Stays null only when the default case throws, which the catch below swallows.
                LogEventInfo wlogEvent = null;
                switch (message.Type)
                {
                    case MessageType.Error:
                        wlogEvent = new LogEventInfo(LogLevel.Error, Logger.Value.Name, FormatEventLogMessage(message.Text));
                        // Errors are written with EventId 0 and Info messages with EventId 1; the
                        // target reads this property through its EventId layout.
                        wlogEvent.Properties["EventId"] = 0;
                        break;
                    case MessageType.Info:
                        wlogEvent = new LogEventInfo(LogLevel.Info, Logger.Value.Name, FormatEventLogMessage(message.Text));
                        wlogEvent.Properties["EventId"] = 1;
                        break;
                    default:
                        // A new MessageType value without a case here is silently dropped, because
                        // this exception is swallowed by the catch below.
                        throw new ArgumentException($"Missing case for MessageType {message.Type}");
                }

                Logger.Value.Log(wlogEvent);
            }
            catch
            {
                // This try catch is just to try and swallow any exception that might arise during logging.
                // We will try and not break the flow of the updater if any logging operation goes amok.
            }
        }

        /// <summary>
        /// Unlike CreateEventLog, this call is not wrapped in a try block, so an NLog failure here
        /// reaches the caller.
        /// </summary>
        public override void CreateExceptionLog(Exception exception) => Logger.Value.Error(exception);
    }
}
