/*
 * Turns the updater's command line into UpdateParameters plus the Action to run, choosing by the
 * first argument and the argument count, and parses the component's JSON self-report. A known
 * switch with the wrong count leaves action null and returns null, which Program treats as nothing
 * to do. A first argument that is not a switch is read as a plain update: major version, channel
 * and optional installer id.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SoldaVik
{
    internal class Parser : IParser
    {
        /// <summary>
        /// AbstractUpdaterManager builds its -n relaunch command from these same switches.
        /// </summary>
        internal static class CommandLineSwitches {
            public const string Register = "-r";
            public const string Unregister = "-u";
            public const string UpdateWithNewUpdater = "-n";
            public const string AssemblyPath = "-a";
            public const string SendTelemetry = "-t";
            public const string UpdateId = "-uid";
        }

        public UpdateParameters ParseCommandLineArguments(string[] arguments, out Action? action)
        {
            action = default(Action?);

            // An empty command line gives a null action and null parameters.
            if (arguments.Length == 0) return null;

            switch (arguments[0])
            {
                case CommandLineSwitches.Register:
                    // E.g. -r 5 beta Task has four arguments; with five, the fourth is the
                    // installer id.
                    if (arguments.Length is 4 or 5)
                    {
                        action = Action.RegisterTask;
                        return ParseTaskRegistrationParameters(arguments);
                    }
                    break;

                case CommandLineSwitches.Unregister:
                    if (arguments.Length is 4 or 5)
                    {
                        action = Action.UnregisterTask;
                        return ParseTaskRegistrationParameters(arguments);
                    }

                    break;

                case CommandLineSwitches.UpdateWithNewUpdater:
                    if (arguments.Length >= 3)
                    {
                        action = Action.UpdateWithNewUpdater;
                        return ParseUpdateWithNewUpdaterParameters(arguments);
                    }
                    break;
                case CommandLineSwitches.SendTelemetry:
                    // 1 switch and 5 parameters to parse
                    if (6 <= arguments.Length && arguments.Length <= 8)
                    {
                        action = Action.SendTelemetry;
                        return ParseLogTelemetryParameters(arguments);
                    }
                    break;

                default:
                    // E.g. 5 beta gives no installer id, while 5 beta abc sets it to abc.
                    if (arguments.Length is 2 or 3)
                    {
                        action = Action.Update;
                        return new UpdateParameters(arguments[0], arguments[1], arguments.Length == 3 ? arguments[2] : null, null, ".TEMP_UPDATE", null, null, null, null, null);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// With four arguments the last is the task name and the installer id is null; with five,
        /// arguments[3] is the installer id and arguments[4] the task name.
        /// </summary>
        private static UpdateParameters ParseTaskRegistrationParameters(IReadOnlyList<string> arguments)
        {
            // This parse method only focus on preperation for parcing task registration/removal parameters`
            return new UpdateParameters(
                majorVersion: arguments[1],
                channel: arguments[2],
                // is this install through CA? (registerd task name + installed id)
                installerId: arguments.Count == 5 ? arguments[3] : null,
                // if not through CA -> another custom task name
                taskName: arguments.Count == 5 ? arguments[4] : arguments[3],
                ".TEMP_UPDATE",
                null,
                null,
                null,
                null,
                null
            );
        }

        /// <summary>
        /// Reads major version, channel and installer id by position, then searches the whole array
        /// for the -a and -uid switches and takes the following argument as each value, null when a
        /// switch is absent.
        /// </summary>
        private static UpdateParameters ParseUpdateWithNewUpdaterParameters(string[] arguments){
            // Command line arguments -n <majorVersion> <channel> <installerId>: contains all the information needed to update and relaunch the new updater

            // Get additional arguments
            string GetArgumentValue(string argName)
            {
                var argIndex = Array.IndexOf(arguments, argName);
                return argIndex < 0 ? null : arguments[argIndex + 1];
            }
            var assemblyLocation = GetArgumentValue(CommandLineSwitches.AssemblyPath);
            var updateId = GetArgumentValue(CommandLineSwitches.UpdateId);

            // The quotes TryRunNewUpdater puts around the assembly path are stripped here.
            return new UpdateParameters(
                majorVersion: arguments[1],
                channel: arguments[2],
                installerId: arguments[3],
                taskName: null,
                tempExtractionFolderName: ".TEMP_UPDATE_WITH_NEW_UPDATER",
                assemblyPath: assemblyLocation?.Replace("\"", ""),
                updateId: updateId,
                null,
                null,
                null
            );
        }

        /// <summary>
        /// Positions 1 to 5 are fixed; error code and message are optional trailing arguments, null
        /// when the array stops short.
        /// </summary>
        private static UpdateParameters ParseLogTelemetryParameters(IReadOnlyList<string> arguments)
        {
            string majorVersion = arguments[1];
            string channel = arguments[2];
            string installerId = arguments[3];
            string updateId = arguments[4];
            string messageId = arguments[5];
            string errorCode = null;
            if (6 < arguments.Count)
            {
                errorCode = arguments[6];
            }

            string errorMessage = null;
            if (7 < arguments.Count)
            {
                errorMessage = arguments[7];
            }

            return new UpdateParameters(majorVersion, channel, installerId,
                taskName: null, tempExtractionFolderName: ".TEMP_UPDATE", assemblyPath: null, updateId: updateId, messageId,
                errorCode: errorCode, errorMessage: errorMessage);
        }

        /// <summary>
        /// On any parse failure it returns updates enabled, an empty id and null versions, so Run
        /// later stops on IsComponentInfoValid instead of this method throwing.
        /// </summary>
        public ComponentInfo ParseComponentInfo(string output)
        {
            try
            {
                return JObject.Parse(output).ToObject<ComponentInfo>();
            }
            catch
            {
                return new ComponentInfo(true, false, string.Empty, null, null, null, false, null, null);
            }
        }
    }
}
