/*
 * Supplies the Windows overrides of the AbstractUpdaterManager hooks. Update packages are .exe
 * installers, which Extract runs with an extract-to folder. The update script is a .cmd resource.
 * All scheduled-task hooks forward to the ITaskSchedulerEnvironment taken from Services. Extract
 * and old-component locations are the given folders themselves.
 */
using System;
using SoldaVik.Logging;
using SoldaVik.UpdatesService;

namespace SoldaVik
{
    /// <summary>
    ///     Provides Windows-specific methods used to perform updates for a given platform/product.
    /// </summary>
    internal class WinUpdaterManager : AbstractUpdaterManager
    {
        private readonly ITaskSchedulerEnvironment taskSchedulerEnvironment;

        public WinUpdaterManager(Services services) : base(services)
        {
            this.taskSchedulerEnvironment = services.TaskSchedulerEnvironment;
        }

        protected override string GetComponentExecFileName() => settings.ComponentExecFileName + ".exe";

        /// <summary>
        /// Example: component Foo, version 2.1.0 and a platform described as win-x64 give
        /// Foo-2.1.0-win-x64.exe.
        /// </summary>
        protected override string GetUpdateFileName(Version version, Platform platform) => $"{settings.Component}-{version}-{platform.GetDescription()}.exe";

        /// <summary>
        /// Example: folder C:\T\x gives /ExtractTo="C:\T\x" followed by /S. The quotes keep a path
        /// with spaces as one argument.
        /// </summary>
        private string[] GetUpdateFileArguments(string tempExtractLocationFolder) => new[] { "/ExtractTo=\"" + tempExtractLocationFolder + "\"", "/S" };

        protected override void PrepareUpdate(string componentRootDirectory, string tempExtractLocationFolder, string tempOldComponentFolder)
        {
            // Before extraction, empty folders are pruned from the extract folder and it gets the
            // component root's permissions. Any leftover old-component folder is then deleted.
            fileSystemEnvironment.DeleteEmptyFolders(tempExtractLocationFolder);
            fileSystemEnvironment.CopyDirectoryPermissions(componentRootDirectory, tempExtractLocationFolder);
            if (fileSystemEnvironment.FolderExists(tempOldComponentFolder))
            {
                fileSystemEnvironment.DeleteFolder(tempOldComponentFolder);
            }
        }

        protected override string GetScriptFileExtension() => ".cmd";

        protected override string GetUpdateResourceName() => "SoldaVik.Resources.Windows.UpdateScript.cmd";

        /// <summary>
        /// All four task hooks delegate directly to the scheduler environment, which catches and
        /// logs its own failures.
        /// </summary>
        protected override void CleanupUnusedScheduledTasks() => taskSchedulerEnvironment.CleanupUnusedScheduledTasks();

        internal override void RegisterScheduledTask(UpdateParameters updaterInfo, string? overrideInstallerId = null, string? overrideTaskName = null)
            => taskSchedulerEnvironment.RegisterScheduledTask(updaterInfo, overrideInstallerId, overrideTaskName);

        internal override string? UnregisterScheduledTasks(UpdateParameters updaterInfo) => taskSchedulerEnvironment.UnregisterScheduledTasks(updaterInfo);

        internal override void CorrectScheduledTaskInstallerId(UpdateParameters updaterInfo, string newInstallerId)
            => taskSchedulerEnvironment.UpdateScheduledTaskInstallerId(updaterInfo, newInstallerId);

        protected override bool InnerLaunchUpdateScript(string processName, params string[] scriptArgs) => processEnvironment.LaunchProcess(processName, scriptArgs);

        protected override bool Extract(UpdateParameters updaterInfo, string updateFilePath, string tempExtractLocationFolder)
        {
            try
            {
                // Success is whatever LaunchProcessAndAwait reports for the installer run.
                // Exceptions are logged and count as failure.
                return processEnvironment.LaunchProcessAndAwait(updateFilePath, GetUpdateFileArguments(tempExtractLocationFolder));
            }
            catch (Exception exception)
            {
                logger.LogException(exception);
                return false;
            }
        }

        /// <summary>
        /// The installer extracts straight into the folder, so no bundle name is appended, unlike
        /// on macOS.
        /// </summary>
        protected override string GetTempExtractLocation(string tempExtractLocationFolder) => tempExtractLocationFolder;

        protected override string GetTempOldComponentLocation(string tempOldComponentFolder) => tempOldComponentFolder;
    }
}
