/*
 * Entry point that parses the command line, picks the Windows or macOS updater manager from the
 * parsed operating system and runs one action. Update and update-with-new-updater build the full
 * service set, compute paths and initialize feature toggles, and may replace the command-line
 * installer id with the one the component reports before telemetry and the logger start. Register
 * and unregister use a manager built on a task-scheduler-only service set. Telemetry is flushed on
 * every exit from the try block, including early returns and exceptions.
 */
using System;
using SoldaVik.FeatureToggles;
using SoldaVik.Logging;
using SoldaVik.Security;
using SoldaVik.UpdatesService;

namespace SoldaVik
{
    internal static class Program
    {
        /// ----------------------------------------
        /// Entry point
        /// 

        static void Main(string[] args)
        {
            var parser = new Parser();
            var updaterInfo = parser.ParseCommandLineArguments(args, out var action);

            // A local function capturing updaterInfo; it is only called after the null-action
            // check, when the parser has returned parameters.
            AbstractUpdaterManager GetUpdaterManager(Services services)
            {
                return updaterInfo.OperatingSystem switch
                {
                    OperatingSystem.Windows => new WinUpdaterManager(services),
                    OperatingSystem.MacOS => new OsxUpdaterManager(services),
                    _ => throw new Exception($"Unsupported operating system: {updaterInfo.OperatingSystem.ToString()}")
                };
            }

            // Nothing runs for an unrecognized command line, and telemetry is not flushed.
            if (action == null)
            {
                return;
            }

            string updaterSource = null;
            try
            {
                var processEnvironment = new ProcessEnvironment();
                var fileSystemEnvironment = new FileSystemEnvironment(processEnvironment);
                
                // Kept to detect whether the live installer id differs, which decides whether
                // scheduled tasks need correcting.
                var originalInstallerId = updaterInfo.InstallerId;
                var correctedUpdaterInfo = updaterInfo;

                AbstractUpdaterManager updaterManager = null;
                
                // We need component information on any of these actions
                if (action is Action.Update or Action.UpdateWithNewUpdater)
                {
                    Services services = new Services(
                        fileSystemEnvironment,
                        UpdatesService.UpdatesService.Instance,
                        SecurityOperationsService.Instance,
                        parser,
                        processEnvironment,
                        new Settings(),
                        Logger.Instance,
                        new TaskSchedulerEnvironment(processEnvironment, fileSystemEnvironment));

                    updaterManager = GetUpdaterManager(services);

                    // Initialize the component/sandbox paths before processing UpdaterEntryPointParameters
                    updaterManager.ComputeComponentPaths(updaterInfo);
                    
                    // Initialize feature toggles before processing UpdaterEntryPointParameters because this depends on some toggles
                    UpdaterFeatureToggles.Initialize(services.Settings, fileSystemEnvironment, processEnvironment, originalInstallerId);

                    // The component is queried here only when the toggle is on; its non-empty
                    // installer id then replaces the command-line one for telemetry and the run.
                    if (UpdaterFeatureToggles.Values.UseLiveInstallerIdForTelemetry &&
                        updaterManager.TryGetComponentInfo(out string installerId) &&
                        !string.IsNullOrEmpty(installerId))
                    {
                        correctedUpdaterInfo = updaterInfo.WithInstallerId(installerId);
                        
                        // Only the plain update path corrects tasks here; the new-updater path
                        // re-registers them itself after Run.
                        if (action == Action.Update && installerId != originalInstallerId)
                        {
                            // The installer ID was corrected, so we need to correct it as well on any remaining scheduled tasks
                            updaterManager.CorrectScheduledTaskInstallerId(updaterInfo, installerId);
                        }
                    }
                }
                
                // Even though we are on a detached process, we must init telemetry with a fresh instance everytime UpdaterEntryPoint is ran,
                // otherwise the telemetry counter will break.
                if (correctedUpdaterInfo.InstallerId != null)
                {
                    // Telemetry and logger start only with an installer id; without one
                    // updaterSource stays null and is passed to Run as its update id.
                    UpdaterTelemetry.Init(correctedUpdaterInfo);

                    // Initialize the logger
                    updaterSource = Logger.Init(correctedUpdaterInfo);
                }

                // Launch operation
                switch (action)
                {
                    case Action.Update:
                        var updaterManager1 = updaterManager;

                        // Someone else is doing the update, exit
                        if (updaterManager1.IsUpdaterRunning(correctedUpdaterInfo))
                        {
                            return;
                        }

                        BridaNia.Telemetry.Events.TelemetryOperation telemetryOperation = Logger.Instance.LogStart(InformationMessages.StandardUpdate);

                        // Queried again so the manager's fields are filled even when the toggle
                        // skipped the earlier call; Run needs them.
                        if (!updaterManager1.TryGetComponentInfo())
                        {
                            Logger.Instance.LogStop(FailureMessages.UnableToGetComponentInformation);
                            break;
                        }

                        updaterManager1.Run(correctedUpdaterInfo, updaterSource, telemetryOperation?.RootId, telemetryOperation?.CorrelationId);
                        break;

                    case Action.UpdateWithNewUpdater:
                        // Process must only use this switch at the end of the update process. It's being used by a temporary process that needs to be ended before updater continues its operations.
                        // The former updater (detached my the previous updater) should also unregister scheduled tasks and register new ones
                        // IMPORTANT: This case should always move first to the temporary updater
                        var updaterManager2 = updaterManager;
                        if (!updaterManager2.WaitForRemainingAutoUpdaterProcessesExit(correctedUpdaterInfo))
                        {
                            return;
                        }

                        BridaNia.Telemetry.Events.TelemetryOperation telemetryOperation2 = Logger.Instance.LogStart(InformationMessages.UpdateWithNewUpdater);

                        // The installer id the component reports now is used for re-registration
                        // below; it is null if the query fails.
                        updaterManager2.TryGetComponentInfo(out var currentInstallerId);

                        updaterManager2.Run(correctedUpdaterInfo, updaterSource, telemetryOperation2?.RootId, telemetryOperation2?.CorrelationId);

                        // Tasks are unregistered after Run and registered again under the old task
                        // name with the current installer id.
                        var oldTaskName = updaterManager2.UnregisterScheduledTasks(correctedUpdaterInfo);

                        updaterManager2.RegisterScheduledTask(correctedUpdaterInfo, currentInstallerId, oldTaskName);
                        break;

                    case Action.SendTelemetry:
                        // Reads the original parameters, since no manager or installer id
                        // correction applies to telemetry sends.
                        var errorCode = updaterInfo.UpdateTelemetryParameters.ErrorCode ?? string.Empty;
                        var errorMessage = updaterInfo.UpdateTelemetryParameters.ErrorMessage ?? string.Empty;
                        TelemetryParameters telemetryParameters = null;
                        // Error parameters are attached only when the code or the message is
                        // non-empty.
                        if (errorCode != string.Empty || errorMessage != string.Empty)
                        {
                            telemetryParameters = new TelemetryParameters()
                            {
                                {"commandErrorCode", errorCode},
                                {"commandErrorMsg", errorMessage}
                            };
                        }
                        var message = Logger.Instance.CreateMessage(
                            updaterInfo.UpdateTelemetryParameters.MessageId,
                            errorMessage,
                            errorCode
                        );

                        Logger.Instance.LogMessage(message, telemetryParameters);
                        break;
                    
                    case Action.RegisterTask:
                        // Register and unregister need only the task scheduler, so every other
                        // service is null here.
                        var updaterManagerForRegister = GetUpdaterManager(new Services(new TaskSchedulerEnvironment(processEnvironment, fileSystemEnvironment)));
                        // Existing tasks are removed before the new one is registered.
                        updaterManagerForRegister.UnregisterScheduledTasks(updaterInfo);
                        updaterManagerForRegister.RegisterScheduledTask(updaterInfo);
                        break;

                    case Action.UnregisterTask:
                        var updaterManagerForUnregister = GetUpdaterManager(new Services(new TaskSchedulerEnvironment(processEnvironment, fileSystemEnvironment)));
                        updaterManagerForUnregister.UnregisterScheduledTasks(updaterInfo);
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception from any action ends in UpdateFailed; the finally block still
                // flushes telemetry.
                Logger.Instance.LogException(ex);
                Logger.Instance.LogStop(FailureMessages.UpdateFailed);
            }
            finally
            {
                // Flush events
                UpdaterTelemetry.Flush();
            }
        }
    }
}
