/*
 * Drives one update pass of an installed component, with subclasses supplying file names,
 * extraction, scripts and scheduled-task handling through the abstract members.
 * ComputeComponentPaths must run first to set the root and executable paths, then
 * TryGetComponentInfo fills the id, version and proxy fields, since Run stops while
 * IsComponentInfoValid is false. Run prepares a sandbox beside the component root, asks the
 * updates service for the latest version, then downloads, hash-checks and extracts the package. It
 * then either relaunches a newer updater from the package or hands off to an update script.
 * Failures are logged and end the pass.
 */
using System;
using Newtonsoft.Json.Linq;
using SoldaVik.FeatureToggles;
using SoldaVik.Logging;
using SoldaVik.Security;
using SoldaVik.UpdatesService;
using static SoldaVik.IProcessEnvironment;

namespace SoldaVik
{
    internal abstract class AbstractUpdaterManager
    {
        /// ----------------------------------------
        /// Constants
        /// 

        private const string TempSandboxFolderPrefix = ".TEMP_";

        /// <summary>
        /// Subfolder of the sandbox given to PrepareUpdate and, through
        /// GetTempOldComponentLocation, to the update script as the folder for the old component.
        /// </summary>
        private const string TempOldComponentLocation = ".TEMP_OLD";

        /// ----------------------------------------
        /// Private attributes
        /// 

        protected readonly IFileSystemEnvironment fileSystemEnvironment;

        protected readonly ILogger logger;

        protected readonly IProcessEnvironment processEnvironment;
    
        protected readonly ISettings settings;

        private readonly IUpdatesServiceCommunicationsProvider communicationsProvider;

        private readonly ISecurityOperationsProvider securityOpsProvider;

        private readonly IParser parser;

        /// <summary>
        /// Set from the component's report and true when the report omits the flag or cannot be
        /// obtained. When false, Run still proceeds only if the service marks the update as
        /// required.
        /// </summary>
        private bool componentUpdatesEnabled;

        private string componentId;

        private string componentExecPath;

        private string componentRootDirectory;

        /// <summary>
        /// False unless the component reports otherwise; on a MacOSARM64 updater it decides whether
        /// the download stays on the MacOSX64 build (see Run).
        /// </summary>
        private bool shouldUpgradeArmToNative;

        /// <summary>
        /// Last upgrade version reported by the component, sent to the updates service alongside
        /// the current version.
        /// </summary>
        private Version componentLUV;

        private Version componentVersion;

        private bool useProxyAuthentication;

        private string proxyPassword;

        private string proxyUsername;

        /// <summary>
        /// Set only by PrepareSandboxFolders; DeleteSandbox, ClearSandbox and LaunchUpdateScript
        /// read it, so they rely on Run having called that first.
        /// </summary>
        private string sandboxPath;


        // OS Specific
        protected abstract string GetComponentExecFileName();

        /// <summary>
        /// Name of the package file inside the sandbox; a file of this name already there is reused
        /// instead of downloaded again.
        /// </summary>
        protected abstract string GetUpdateFileName(Version version, Platform platform);

        protected abstract void PrepareUpdate(string componentRootDirectory, string tempExtractLocationFolder, string tempOldComponentFolder);

        /// <summary>
        /// A false result makes Run clear the sandbox and stop.
        /// </summary>
        protected abstract bool Extract(UpdateParameters updaterInfo, string updateFilePath, string tempExtractLocationFolder);

        /// <summary>
        /// Receives the script path and the positional arguments built in LaunchUpdateScript.
        /// </summary>
        protected abstract bool InnerLaunchUpdateScript(string processName, params string[] scriptArgs);

        protected abstract string GetScriptFileExtension();

        protected abstract string GetUpdateResourceName();

        /// <summary>
        /// Maps the extraction folder to the path treated as the new component's root;
        /// TryRunNewUpdater resolves the updater's relative paths against it.
        /// </summary>
        protected abstract string GetTempExtractLocation(string tempExtractLocationFolder);

        protected abstract string GetTempOldComponentLocation(string tempOldComponentFolder);

        protected abstract void CleanupUnusedScheduledTasks();

        /// <summary>
        /// The returned task name is passed back by Program to RegisterScheduledTask as
        /// overrideTaskName after an update with a new updater.
        /// </summary>
        internal abstract string UnregisterScheduledTasks(UpdateParameters updaterInfo);

        internal abstract void RegisterScheduledTask(UpdateParameters updaterInfo, string overrideInstallerId = null, string overrideTaskName = null);

        /// <summary>
        /// Called by Program when the live installer id differs from the one on the command line.
        /// </summary>
        internal abstract void CorrectScheduledTaskInstallerId(UpdateParameters updaterInfo, string newInstallerId);

        /// ----------------------------------------
        /// (De)Constructors
        /// 

        protected AbstractUpdaterManager(Services services)
        {
            // With the one-argument Services constructor every service except the task scheduler
            // is null, which ComputeComponentPaths detects through settings.
            fileSystemEnvironment = services.FileSystemEnvironment;
            communicationsProvider = services.CommunicationsProvider;
            securityOpsProvider = services.SecurityOpsProvider;
            parser = services.Parser;
            processEnvironment = services.ProcessEnvironment;
            settings = services.Settings;
            logger = services.Logger;
        }

        /// ----------------------------------------
        /// Public methods
        ///

        internal void ComputeComponentPaths(UpdateParameters updaterInfo)
        {
            // Don't compute paths on TaskScheduler Environment
            if (settings == null)
            {
                // Register and unregister runs build Services with only a task-scheduler
                // environment, so settings is null and there is nothing to derive the paths from.
                return;
            }

            string rootLocationToUse;
            string execLocationToUse;

            // Check whether updater was started with a locations override
            if (updaterInfo.OverrideAssemblyPath != null)
            {
                // The override comes from the -a switch, which TryRunNewUpdater fills with the
                // current executable's location, so the settings directories are combined onto
                // that location.
                rootLocationToUse = fileSystemEnvironment.GetFullPath(fileSystemEnvironment.CombinePaths(updaterInfo.OverrideAssemblyPath, settings.ComponentRootDirectory));
                execLocationToUse = fileSystemEnvironment.GetFullPath(fileSystemEnvironment.CombinePaths(updaterInfo.OverrideAssemblyPath, settings.ComponentDirectory));
            }
            else
            {
                rootLocationToUse = fileSystemEnvironment.GetFullPath(settings.ComponentRootDirectory);
                execLocationToUse = fileSystemEnvironment.GetFullPath(settings.ComponentDirectory);
            }

            // Initialize component root directory
            componentRootDirectory = rootLocationToUse;
            // Initialize component executable path
            componentExecPath = fileSystemEnvironment.CombinePaths(execLocationToUse, GetComponentExecFileName());
        }

        /// <summary>
        /// Builds the name from prefix, component, major version and channel, e.g. component X,
        /// major 5, channel beta gives .TEMP_X_5_beta, placed in the parent directory of the
        /// component root. The same pair of major version and channel always maps to the same
        /// folder, so a package left by an earlier pass is found again.
        /// </summary>
        private string GetSandboxFullPath(UpdateParameters updaterInfo)
        {
            string sandboxName = $"{TempSandboxFolderPrefix}{settings.Component}_{updaterInfo.MajorVersion}_{updaterInfo.Channel}";
            return fileSystemEnvironment.CombinePaths(fileSystemEnvironment.GetParentDirectory(componentRootDirectory), sandboxName);
        }

        internal bool IsUpdaterRunning(UpdateParameters updaterInfo)
        {
            // The count covers processes with this process's name, scoped by the component root
            // and sandbox paths passed along.
            string processName = processEnvironment.GetCurrentProcessName();
            // There should be at least two instances of the process running:
            // - The one that spawned the current updater
            // - The current updater process
            return processEnvironment.GetNumberOfProcessesRunningInLocation(processName, componentRootDirectory, GetSandboxFullPath(updaterInfo)) > 1;
        }

        /// <summary>
        /// Program calls this before an update with a new updater; a false result makes Program
        /// exit without updating.
        /// </summary>
        internal bool WaitForRemainingAutoUpdaterProcessesExit(UpdateParameters updaterInfo)
        {
            string processName = processEnvironment.GetCurrentProcessName();
            return processEnvironment.WaitForProcessesExit(processName, componentRootDirectory, GetSandboxFullPath(updaterInfo));
        }

        /// <summary>
        /// Overload for callers that only need the fields refreshed, not the installer id.
        /// </summary>
        internal bool TryGetComponentInfo()
        {
            return TryGetComponentInfo(out _);
        }

        /// <summary>
        /// Runs the component executable with its info command line and parses the printed JSON
        /// into the fields Run reads. A failed launch, empty output or any exception lands on the
        /// fallback values below.
        /// </summary>
        internal bool TryGetComponentInfo(out string installerId)
        {
            try
            {
                if (processEnvironment.LaunchProcessAndAwait(componentExecPath, out var componentInfoOutput, settings.ComponentInfoCommandLine) && !string.IsNullOrEmpty(componentInfoOutput))
                {
                    // ParseComponentInfo returns an object with null versions on bad JSON instead
                    // of throwing; that still counts as success here but makes
                    // IsComponentInfoValid false in Run.
                    var componentInfo = parser.ParseComponentInfo(componentInfoOutput);

                    // A missing Auto-Update flag counts as enabled, and a missing Upgrade ARM flag
                    // as false.
                    componentUpdatesEnabled = componentInfo.AutoUpdateEnabled.GetValueOrDefault(true);
                    componentId = componentInfo.Id;
                    componentVersion = componentInfo.Version;
                    componentLUV = componentInfo.Luv;
                    installerId = componentInfo.InstallerId;
                    useProxyAuthentication = componentInfo.UseProxyAuthentication;
                    proxyPassword = componentInfo.ProxyPassword;
                    proxyUsername = componentInfo.ProxyUsername;
                    shouldUpgradeArmToNative = componentInfo.ShouldUpgradeArmToNative.GetValueOrDefault();

                    return true;
                }
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
            }

            componentUpdatesEnabled = true;
            componentId = string.Empty;
            componentVersion = new Version(0, 0, 0, 0);
            componentLUV = new Version(0, 0, 0, 0);

            installerId = null;
            return false;
        }

        /// <summary>
        /// Creates the sandbox only when absent, so a package downloaded by an earlier pass stays
        /// available for reuse.
        /// </summary>
        private void PrepareSandboxFolders(UpdateParameters updaterInfo)
        {
            sandboxPath = GetSandboxFullPath(updaterInfo);

            if (!fileSystemEnvironment.FolderExists(sandboxPath))
            {
                fileSystemEnvironment.CreateFolder(sandboxPath, true);
            }

            logger.LogMessage(InformationMessages.SandboxPreparationSucceeded);
        }

        /// <summary>
        /// Checked only when a download is needed; a reused package skips it.
        /// </summary>
        private static bool IsDownloadInfoValid(UpdatesServiceParameters parameters, Version newVersion, string downloadURL)
        {
            return parameters != null && newVersion != null && !string.IsNullOrEmpty(downloadURL);
        }

        /// <summary>
        /// The paths stay null when ComputeComponentPaths returned early, and the versions are null
        /// when the component's JSON could not be parsed.
        /// </summary>
        private bool IsComponentInfoValid => componentId != null && componentVersion != null && componentLUV != null && componentExecPath != null && componentRootDirectory != null;

        /// <summary>
        /// updateId is forwarded to the new updater or the update script; the telemetry ids go into
        /// the service request.
        /// </summary>
        internal void Run(UpdateParameters updaterInfo, string updateId = null, string telemetryRootId = null, string telemetryCorrelationId = null)
        {
            if (!IsComponentInfoValid)
            {
                logger.LogStop(FailureMessages.UnableToGetComponentInformation);
                return;
            }

            // Declared outside the try so the catch can log it; it stays null if the failure comes
            // before the service answers.
            Version latestVersion = null;

            try
            {
                PrepareSandboxFolders(updaterInfo);

                // An ARM64 Mac updater downloads the x64 build unless the component asked to
                // upgrade to native, e.g. MacOSARM64 with the flag false requests MacOSX64. The
                // package file name below still uses the updater's own platform.
                var platformForDownload = updaterInfo.Platform == Platform.MacOSARM64
                                          && !shouldUpgradeArmToNative
                    ? Platform.MacOSX64
                    : updaterInfo.Platform;

                UpdatesServiceParameters parameters = new UpdatesServiceParameters(componentId, settings.Component, settings.EndpointChannel, componentVersion, componentLUV, platformForDownload, telemetryRootId, telemetryCorrelationId, settings.EndpointBase, settings.EndpointVersion, settings.EndpointName, useProxyAuthentication, proxyUsername, proxyPassword);
                

                // GetLatestVersion catches service errors and then returns a result with a null
                // version, which ShouldUpdate turns into the FailedToGetLatestVersion stop.
                var latestVersionInfo = GetLatestVersion(parameters);

                latestVersion = latestVersionInfo.LatestVersion;

                // Disabled but forced update
                if (!componentUpdatesEnabled)
                {
                    // With updates disabled, only an update the service marks as required
                    // continues; otherwise the sandbox is removed and the pass ends.
                    if (latestVersionInfo.UpdateIsRequired)
                    {
                        logger.LogMessage(InformationMessages.FaultyVersionDetected);
                    }
                    else
                    {
                        DeleteSandbox();
                        logger.LogStop(InformationMessages.ComponentUpdatesDisabled, componentVersion);
                        return;
                    }
                }

                if (!ShouldUpdate(latestVersion))
                {
                    DeleteSandbox();

                    if (latestVersion == null)
                    {
                        logger.LogStop(FailureMessages.FailedToGetLatestVersion, componentVersion);
                    }
                    else
                    {
                        logger.LogStop(InformationMessages.ComponentUpToDate, componentVersion, latestVersion);
                    }
                    return;
                }

                // Normalized once, then used alike for the download, the hash check and the
                // extraction.
                string updateFilePath = fileSystemEnvironment.CombinePaths(sandboxPath, GetUpdateFileName(latestVersion, updaterInfo.Platform));
                string normalizedUpdateFilePath = fileSystemEnvironment.GetFullPath(updateFilePath);
                // A file already at this path, left by an earlier pass, is reused without
                // downloading; the hash check below still applies when the service sends a hash.
                if (ShouldDownload(normalizedUpdateFilePath))
                {
                    logger.LogMessage(InformationMessages.DownloadInstaller);
                    if (!IsDownloadInfoValid(parameters, latestVersion, latestVersionInfo.DownloadURL))
                    {
                        logger.LogStop(FailureMessages.UnableToDownload, componentVersion, latestVersion);
                        return;
                    }

                    if (!Download(parameters, latestVersionInfo.DownloadURL, normalizedUpdateFilePath))
                    {
                        logger.LogStop(FailureMessages.DownloadFailed, componentVersion, latestVersion);
                        return;
                    }
                    logger.LogMessage(InformationMessages.DownloadSucceeded);
                }
                else
                {
                    logger.LogMessage(InformationMessages.DownloadSkipped);
                }
                // Without a hash from the service, validation is skipped and the package is used
                // as is.
                if (!string.IsNullOrEmpty(latestVersionInfo.InstallerHash))
                {
                    if (!securityOpsProvider.ValidateInstallerHash(latestVersionInfo.InstallerHash, normalizedUpdateFilePath))
                    {
                        logger.LogStop(FailureMessages.InvalidHash, componentVersion, latestVersion);
                        ClearSandbox();
                        return;
                    }
                    logger.LogMessage(InformationMessages.HashValidationSucceeded);
                }
                else
                {
                    logger.LogMessage(InformationMessages.HashValidationSkipped);
                }

                // The folder name comes from the parser: .TEMP_UPDATE for a normal update and
                // .TEMP_UPDATE_WITH_NEW_UPDATER for a relaunched one, so the two passes extract to
                // different folders.
                string tempExtractLocationFolder = fileSystemEnvironment.CombinePaths(sandboxPath, updaterInfo.TempExtractionFolderName);

                // Make sure we are not doing an extraction over a previous one
                if (fileSystemEnvironment.FolderExists(tempExtractLocationFolder))
                {
                    fileSystemEnvironment.DeleteFolder(tempExtractLocationFolder);
                }

                if (!Extract(updaterInfo, normalizedUpdateFilePath, tempExtractLocationFolder))
                {
                    ClearSandbox();
                    logger.LogStop(FailureMessages.ExtractFailed, componentVersion, latestVersion);
                    return;
                }
                logger.LogMessage(InformationMessages.ExtractSucceeded);

                // A newer updater in the package takes over, so this process stops here without
                // touching scheduled tasks or launching the script.
                if (TryRunNewUpdater(normalizedUpdateFilePath, tempExtractLocationFolder, updaterInfo, updateId))
                {
                    logger.LogStop(InformationMessages.UpdateWithNewUpdaterLaunched, componentVersion, latestVersion);
                    return;
                }

                // Reached only when the current updater performs the install itself.
                CleanupUnusedScheduledTasks();

                if(LaunchUpdateScript(updaterInfo, tempExtractLocationFolder, updateId))
                {
                    logger.LogStop(InformationMessages.UpdateScriptLaunched, componentVersion, latestVersion);
                }
                else
                {
                    logger.LogStop(FailureMessages.FailedToLaunchUpdateScript, componentVersion, latestVersion);
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception ends the pass with UpdateFailed and clears the sandbox.
                logger.LogException(ex);
                logger.LogStop(FailureMessages.UpdateFailed, componentVersion, latestVersion);
                ClearSandbox();
            }
        }

        /// <summary>
        /// Finds the entry assembly's counterpart in the package by removing the component root
        /// from its path and joining the rest onto the extract location, e.g. root /opt/app and
        /// /opt/app/bin/u.dll give /bin/u.dll under it. Only a strictly higher product major.minor
        /// relaunches, with arguments that ParseUpdateWithNewUpdaterParameters reads back.
        /// </summary>
        private bool TryRunNewUpdater(string updateFilePath, string tempExtractLocationFolder, UpdateParameters updaterInfo, string updateId)
        {
            var entryAssemblyPath = processEnvironment.GetEntryAssemblyLocation();
            var entryAssemblyMajorVersion = fileSystemEnvironment.GetFileProductMajorVersion(entryAssemblyPath);
            var entryAssemblyMinorVersion = fileSystemEnvironment.GetFileProductMinorVersion(entryAssemblyPath);

            var entryAssemblyRelativePath = entryAssemblyPath.Replace(componentRootDirectory, string.Empty);
            var tempExtractLocationPath = GetTempExtractLocation(tempExtractLocationFolder);
            var entryAssemblyFromUpdatedComponent = fileSystemEnvironment.CombinePaths(tempExtractLocationPath, entryAssemblyRelativePath);

            if (!fileSystemEnvironment.FileExists(entryAssemblyFromUpdatedComponent))
            {
                // There's no updater in the new component -> not going to have a new behavior if we were to launch the new updater
                return false;
            }

            // We must use the new updater, if it's a newer/higher version than the current one
            var updatedEntryAssemblyMajorVersion = fileSystemEnvironment.GetFileProductMajorVersion(entryAssemblyFromUpdatedComponent);
            var updatedEntryAssemblyMinorVersion = fileSystemEnvironment.GetFileProductMinorVersion(entryAssemblyFromUpdatedComponent);

            // Version compares numerically part by part, so 2.10 beats 2.9, while an equal
            // major.minor does not relaunch.
            if (new Version(updatedEntryAssemblyMajorVersion, updatedEntryAssemblyMinorVersion) <= new Version(entryAssemblyMajorVersion, entryAssemblyMinorVersion))
            {
                return false;
            }

            // The executable to launch can differ from the entry assembly, so it is located and
            // checked separately.
            var currentExecutableLocation = processEnvironment.GetCurrentProcessLocation();
            var currentExecutableRelativePath = currentExecutableLocation.Replace(componentRootDirectory, string.Empty);
            var currentExecutableFromUpdatedComponent = fileSystemEnvironment.CombinePaths(tempExtractLocationPath, currentExecutableRelativePath);

            if (!fileSystemEnvironment.FileExists(currentExecutableFromUpdatedComponent))
            {
                // There's no updater in the new component -> not going to have a new behavior if we were to launch the new updater
                return false;
            }

            // Launch new updater application
            processEnvironment.LaunchProcess(currentExecutableFromUpdatedComponent, 
                Parser.CommandLineSwitches.UpdateWithNewUpdater,
                updaterInfo.MajorVersion,
                updaterInfo.Channel,
                updaterInfo.InstallerId,
                Parser.CommandLineSwitches.AssemblyPath,
                $"\"{currentExecutableLocation}\"",
                Parser.CommandLineSwitches.UpdateId,
                updateId);

            // The new process is not awaited; Run treats true as the end of this pass.
            return true;
        }

        /// <summary>
        /// Removes the sandbox including any cached package; used when no update is needed.
        /// </summary>
        private void DeleteSandbox()
        {
            if (fileSystemEnvironment.FolderExists(sandboxPath))
            {
                fileSystemEnvironment.DeleteFolder(sandboxPath);
            }
        }

        /// <summary>
        /// Used on failure paths; it calls CreateFolder on the existing sandbox and swallows any
        /// exception so the caller's own logging and return still happen.
        /// </summary>
        private void ClearSandbox()
        {
            try
            {
                if (fileSystemEnvironment.FolderExists(sandboxPath))
                {
                    fileSystemEnvironment.CreateFolder(sandboxPath, true);
                    logger.LogMessage(InformationMessages.SandboxCleared);
                }
            }
            catch
            {
                logger.LogMessage(FailureMessages.SandboxClearFailed);
            }
        }

        /// <summary>
        /// True only when no package is cached at the path.
        /// </summary>
        private bool ShouldDownload(string updateFilePath)
        {
            return !fileSystemEnvironment.FileExists(updateFilePath);
        }

        private bool ShouldUpdate(Version newVersion)
        {
            return newVersion != null && newVersion > componentVersion;
        }

        private string GetScriptFilePath()
        {
            // A fresh GUID per call gives each script copy its own file in the temp folder.
            string tempPath = fileSystemEnvironment.GetTempPath();
            string fileName = $"SoldaVik-{Guid.NewGuid()}{GetScriptFileExtension()}";
            return fileSystemEnvironment.CombinePaths(tempPath, fileName);
        }

        private LatestVersionInfo GetLatestVersion(UpdatesServiceParameters parameters)
        {
            try
            {
                // Endpoint certificates are checked by the security provider with the configured
                // timeout.
                return communicationsProvider.GetLatestVersion(parameters, (args) => securityOpsProvider.ValidateEndpointCertificate(args, settings.CertificateValidationTimeout, logger), null);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                // An error result whose null version makes ShouldUpdate false.
                return new LatestVersionInfo(null, null, default, null);
            }
        }

        private bool Download(UpdatesServiceParameters parameters, string downloadURL, string updateFilePath)
        {
            try
            {
                // Deleting first makes the existence check below reflect this download only.
                fileSystemEnvironment.DeleteFileIfExists(updateFilePath);
                communicationsProvider.DownloadUpdate(parameters, settings.DownloadTimeout, downloadURL, updateFilePath);
                return fileSystemEnvironment.FileExists(updateFilePath);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                // A partial file is removed so the next pass does not skip the download through
                // ShouldDownload.
                fileSystemEnvironment.DeleteFileIfExists(updateFilePath);
                return false;
            }
        }

        /// <summary>
        /// Prepares the swap folders, writes the platform script from an embedded resource to a
        /// temp file, signals the component, waits for its executable to exit, then starts the
        /// script.
        /// </summary>
        private bool LaunchUpdateScript(UpdateParameters updaterInfo, string tempExtractLocationFolder, string updateId)
        {
            try
            {
                string tempOldComponentFolder = fileSystemEnvironment.CombinePaths(sandboxPath, TempOldComponentLocation);

                PrepareUpdate(componentRootDirectory, tempExtractLocationFolder, tempOldComponentFolder);

                string scriptFilePath = GetScriptFilePath();
                string updateScript = GetUpdateResourceName();
                if (!fileSystemEnvironment.WriteResourceToFile(updateScript, scriptFilePath))
                {
                    return false;
                }

                // The notification name follows the sandbox naming, component_major_channel,
                // without the prefix.
                processEnvironment.NotifyProcess($"{settings.Component}_{updaterInfo.MajorVersion}_{updaterInfo.Channel}");
                // The script runs only after the component has exited; if waiting fails, nothing
                // is launched.
                if (!processEnvironment.WaitForProcessesExit(componentExecPath))
                {
                    return false;
                }

                // Arguments are positional, so their order must match what the script reads:
                // sandbox, old component folder, root, new component, timeout in seconds, this
                // process's id and location, then major version, channel, installer id and update
                // id. Paths are quoted so spaces do not split them.
                return InnerLaunchUpdateScript(scriptFilePath,
                                               $"\"{sandboxPath}\"",
                                               $"\"{GetTempOldComponentLocation(tempOldComponentFolder)}\"",
                                               $"\"{componentRootDirectory}\"",
                                               $"\"{GetTempExtractLocation(tempExtractLocationFolder)}\"",
                                               settings.UpdaterFinishTimeout.TotalSeconds.ToString(),
                                               processEnvironment.GetCurrentProcessId().ToString(),
                                               $"\"{processEnvironment.GetCurrentProcessLocation()}\"",
                                               updaterInfo.MajorVersion,
                                               updaterInfo.Channel,
                                               updaterInfo.InstallerId,
                                               updateId);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                return false;
            }
        }
    }
}
