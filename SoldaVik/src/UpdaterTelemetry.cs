/*
 * Static front for the telemetry library. Init must run first to create the client and cache the
 * channel and system strings, after which Notify, Start, Stop and Flush forward to that client.
 * Until Init succeeds the forwarding calls do nothing, because the client field stays null. The
 * calls into the library sit inside catch-all handlers. The cached strings are copied into each
 * updater-operation event.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;

namespace SoldaVik
{
    internal static class UpdaterTelemetry
    {
        /// <summary>
        /// Null until Init succeeds, which turns the ?. calls below into no-ops.
        /// </summary>
        private static ITelemetry? telemetry;
        private const APIEnvironment Environment = APIEnvironment.Production;
        private static string? processArch;
        private static string? os;
        private static string? osArch;
        private static string? updaterChannel;

        internal static void Init(UpdateParameters updaterInfo)
        {
            try
            {
                // Falls back to the executing assembly when there is no entry assembly, for
                // example under a host that does not set one.
                var version = FileVersionInfo.GetVersionInfo(
                    (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location
                ).ProductVersion;
                // A fresh session id per Init, so calling Init again starts a new session and
                // replaces the client.
                var sessionId = Guid.NewGuid().ToString();
                telemetry = new BridaNia.Telemetry.Telemetry(
                    Component.SoldaVik,
                    version,
                    updaterInfo.InstallerId,
                    string.Empty,
                    "",
                    sessionId
                );
                // Cached only after the client was created; if construction throws, these keep
                // their previous values.
                updaterChannel = updaterInfo.Channel;
                os = updaterInfo.OperatingSystem.ToString();
                osArch = updaterInfo.OperatingSystemArchitecture.ToString();
                processArch = updaterInfo.ProcessArchitecture.ToString();
            }
            catch
            {
                /* ignore */
            }
        }

        internal static void Notify(TelemetryEvent telemetryEvent, Dictionary<string, string>? extraInfo = null)
        {
            try
            {
                // Passes Production directly, the same value as the Environment constant used by
                // Stop.
                telemetry?.Notify(telemetryEvent, APIEnvironment.Production, null, null,
                    null, extraInfo);
            }
            catch
            {
                /* ignore */
            }
        }

        internal static void Notify(Exception exception, Dictionary<string, string>? extraInfo = null)
        {
            Notify(
                new TelemetryError(exception, null, false, "", ""),
                extraInfo
            );
        }

        /// <summary>
        /// Channel and system fields come from the Init cache and are null if Init never ran,
        /// though in that case nothing is sent.
        /// </summary>
        internal static void Notify(Logging.Message message, string? updateId, Dictionary<string, string>? extraInfo = null)
        {
            Notify(
                new TelemetryUpdaterOperation
                {
                    Id = message.Id,
                    Type = message.Type.ToString(),
                    Channel = updaterChannel,
                    UpdateId = updateId,
                    OperatingSystem = os,
                    OperatingSystemArchitecture = osArch,
                    ProcessArchitecture = processArch
                },
                extraInfo
            );
        }

        /// <summary>
        /// Returns null when telemetry is not initialized or starting fails; Stop accepts that null
        /// and forwards it.
        /// </summary>
        internal static TelemetryOperation? Start(Logging.Message message)
        {
            try
            {
                return telemetry?.StartOperation(
                    message.Id
                );
            }
            catch
            {
                /* ignore */
            }
            return null;
        }

        internal static void Stop(Logging.Message message, TelemetryOperation? operation, bool successful, Dictionary<string, string>? extraInfo = null)
        {
            try
            {
                telemetry?.StopOperation(operation, Environment, successful, message.Id, extraInfo);
            }
            catch
            {
                /* ignore */
            }
        }

        internal static void Flush()
        {
            try
            {
                telemetry?.Flush();
            }
            catch
            {
                /* ignore */
            }
        }
    }
}
