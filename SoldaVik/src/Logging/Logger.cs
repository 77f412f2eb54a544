using BridaNia.Telemetry.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SoldaVik.Logging
{
    /// <summary>
    /// Main logger component.
    ///
    /// Use this logger for any platform.
    /// </summary>
    internal class Logger : ILogger
    {
        /// <summary>
        /// Shared by all callers, so LogStart and LogStop pair up in last-in, first-out order; a
        /// LogStop without a matching LogStart pops an outer operation.
        /// </summary>
        private static readonly Stack<TelemetryOperation> Operations = new();
        private static readonly Lazy<ILogger> LazyInstance = new(() => new Logger());

        /// <summary>
        /// Static instance for lazy creation.
        /// </summary>
        public static ILogger Instance => LazyInstance.Value;

        /// <summary>
        /// Stateful logger to write events to operating system's event logger.
        /// </summary>
        private static AbstractEventLogger eventLogger;

        /// <summary>
        /// Information about the process architecture.
        /// For example, an x86 updater in an x64 machine will get an x86 process architecture.
        /// </summary>
        private static string processArch;

        /// <summary>
        /// The operating system name (i.e. Windows, MacOS).
        /// </summary>
        private static string os;

        /// <summary>
        /// Information about the operating system architecture.
        /// For example, an x86 updater in an x64 machine will get an x64 operating system architecture.
        /// </summary>
        private static string osArch;

        /// <summary>
        /// The updater channel (version ID).
        /// </summary>
        private static string updaterChannel;

        /// <summary>
        /// The update ID. Used to associate a specific update operation with any telemetry event.
        /// </summary>
        private static string updateId;

        /// <summary>
        /// Initializes static data related to the Logger class.
        /// </summary>
        /// <param name="updaterInfo">The UpdateParameters object.</param>
        /// <returns>Update ID</returns>
        /// <exception cref="NotSupportedException"></exception>
        internal static string Init(UpdateParameters updaterInfo)
        {
            updaterChannel = updaterInfo.Channel;
            // An override ID keeps telemetry for a relaunched update under the same ID; otherwise
            // each Init starts a new one.
            updateId = updaterInfo.OverrideUpdateId ?? Guid.NewGuid().ToString();
            os = updaterInfo.OperatingSystem.ToString();
            processArch = updaterInfo.ProcessArchitecture.ToString();
            osArch = updaterInfo.OperatingSystemArchitecture.ToString();
            // Only Windows and MacOS are supported; any other value throws, and the fields above
            // stay set while eventLogger keeps its previous value.
            eventLogger = updaterInfo.OperatingSystem switch
            {
                OperatingSystem.Windows => new WinEventLogger(updaterInfo, updateId),
                OperatingSystem.MacOS => new OsxEventLogger(updaterInfo, updateId),
                _ => throw new NotSupportedException(
                        $"Platform-specific logger not supported for platform '{updaterInfo.OperatingSystem}'."),
            };
            // Returned so that callers can pass the same ID to any process they launch.
            return updateId;
        }

        /// <summary>
        /// Writes a non-paired (stateless) message to the event logger and sends a telemetry notification event.
        /// </summary>
        /// <param name="message">Message object containing information to write.</param>
        public void LogMessage(Message message, Dictionary<string, string> extraInfo = null)
        {

            // Log as an info, error, ... without operation ID
            eventLogger?.CreateEventLog(message);

            // Send a NOTIFY telemetry event
            UpdaterTelemetry.Notify(message, updateId, extraInfo);
        }

        /// <summary>
        /// Starts a paired (stateful) message to the event logger and outputs a telemetry START event.
        /// </summary>
        /// <param name="message">Message object containing information to write.</param>
        public TelemetryOperation LogStart(Message message)
        {

            // Log as an info, error, ... with generic ID
            eventLogger?.CreateEventLog(message);

            // Send a START telemetry event
            var operation = UpdaterTelemetry.Start(message);
            // Pushed only after Start returns, so if Start throws no operation is left on the
            // stack.
            Operations.Push(operation);
            return operation;
        }

        /// <summary>
        /// Ends a paired (stateful) message to the event logger and outputs a telemetry END event.
        /// </summary>
        /// <param name="message">Message object containing information to write.</param>
        public void LogStop(Message message, Version oldVersion = null, Version newVersion = null)
        {

            // Log as an info or error end, with same generic ID
            eventLogger?.CreateEventLog(message);

            // Without a started operation there is nothing to close, so the event log entry is
            // still written but no END telemetry is sent.
            if (Operations.Count <= 0)
            {
                return;
            }

            // Get current activity and context and send an END telemetry event
            var activity = Operations.Pop();

            // Versions are null when not supplied, for example when a LogStop reports a failure.
            var extraInfo = new TelemetryParameters
            {
                {"oldVersion", oldVersion?.ToString()},
                {"newVersion", newVersion?.ToString()},
                {"channel", updaterChannel},
                {"updateId", updateId},
                {"os", os},
                {"osArch", osArch},
                {"cpuArch", processArch}
            };

            // The operation counts as successful only when the closing message is of type Info.
            UpdaterTelemetry.Stop(message, activity, message.Type == MessageType.Info, extraInfo);
        }

        /// <summary>
        /// Wraps all exceptions to write a single log file.
        /// Sends a telemetry notification event.
        /// </summary>
        /// <param name="exception"></param>
        public void LogException(Exception exception)
        {
            var telemetryParameters = new TelemetryParameters
            {
                {"channel", updaterChannel},
                {"updateId", updateId},
                {"os", os},
                {"osArch", osArch},
                {"cpuArch", processArch}
            };

            // Win32 errors also send their HRESULT and native code, so failing system calls can be
            // told apart in telemetry.
            var win32Exception = exception as Win32Exception;
            if (win32Exception is not null)
            {
                // TryAdd leaves any key that is already present unchanged.
                telemetryParameters.TryAdd("errorCode", win32Exception.ErrorCode.ToString());
                telemetryParameters.TryAdd("nativeErrorCode", win32Exception.NativeErrorCode.ToString());
            }

            // Write an exception error to the event logger
            eventLogger?.CreateExceptionLog(exception);

            // Tell telemetry there was an exception
            UpdaterTelemetry.Notify(exception, telemetryParameters);
        }

        /// <summary>
        /// Encapsulates logic to define a message depending on available arguments.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="msgText"></param>
        /// <param name="msgCode"></param>
        /// <returns></returns>
        public Message CreateMessage(string id, string msgText, string msgCode) => new(
                id,
                string.IsNullOrEmpty(msgText) ? id : msgText,
                !string.IsNullOrEmpty(msgCode) && !msgCode.Equals("0") ? MessageType.Error : MessageType.Info);
    }
}
