/*
 * Supplies the macOS overrides of the AbstractUpdaterManager hooks. Update packages are .dmg
 * images: Extract mounts one under /Volumes with hdiutil, copies its .app bundle out with rsync,
 * then detaches it. The update script is a .sh resource started through bash. Extract and
 * old-component locations resolve to the .app bundle inside the given folders. The scheduled-task
 * hooks do nothing, and UnregisterScheduledTasks reports no task name.
 */
using System;
using System.Linq;

using SoldaVik.Logging;
using SoldaVik.UpdatesService;

namespace SoldaVik
{
    /// <summary>
    ///     Provides MacOS-specific methods used to perform updates for a given platform/product.
    /// </summary>
    internal class OsxUpdaterManager : AbstractUpdaterManager
    {
        public OsxUpdaterManager(Services services) : base(services) { }

        private const string VolumesDirectory = "/Volumes";
        private const string BASH = "bash";
        private const string HDIUTIL = "hdiutil";
        private const string RSYNC = "rsync";

        protected override string GetComponentExecFileName() => settings.ComponentExecFileName;

        /// <summary>
        /// Example: component Foo, version 2.1.0 and a platform described as osx-x64 give
        /// Foo-2.1.0-osx-x64.dmg.
        /// </summary>
        protected override string GetUpdateFileName(Version version, Platform platform) => $"{settings.Component}-{version}-{platform.GetDescription()}.dmg";

        /// <summary>
        /// Only the old-component folder is created here; Extract creates the extract folder later,
        /// just before rsync.
        /// </summary>
        protected override void PrepareUpdate(string componentRootDirectory, string tempExtractLocationFolder, string tempOldComponentFolder)
            => fileSystemEnvironment.CreateFolder(tempOldComponentFolder, false);

        protected override string GetScriptFileExtension() => ".sh";

        protected override string GetUpdateResourceName() => "SoldaVik.Resources.MacOS.UpdateScript.sh";

        protected override void CleanupUnusedScheduledTasks()
        {
            //NOTE NO-OP
        }

        internal override void RegisterScheduledTask(UpdateParameters updaterInfo, string? overrideInstallerId = null, string? overrideTaskName = null)
        {
            //NOTE NO-OP
        }

        /// <summary>
        /// Always null, since no scheduled task is ever registered on this platform.
        /// </summary>
        internal override string? UnregisterScheduledTasks(UpdateParameters updaterInfo) => null;

        internal override void CorrectScheduledTaskInstallerId(UpdateParameters updaterInfo, string newInstallerId)
        {
            //NOTE NO-OP
        }

        /// <summary>
        /// Detaches the volume quietly and returns whether that succeeded. Any exception counts as
        /// a failure and is not propagated.
        /// </summary>
        private bool RunUnmountCommand(string volume)
        {
            try
            {
                return processEnvironment.ExecuteShellCommandAndAwait(HDIUTIL, "detach", "-quiet", "\"" + volume + "\"");
            }
            catch
            {
                return false; // Ignoring every possible exception
            }
        }

        protected override bool Extract(UpdateParameters updaterInfo, string updateFilePath, string tempExtractLocationFolder)
        {
            try
            {
                // The mount point is specific to component, major version and channel, e.g.
                // /Volumes/Foo_3_beta, so updaters for different channels use different mount
                // points.
                var mountPointName = $"{settings.Component}_{updaterInfo.MajorVersion}_{updaterInfo.Channel}";
                var mountPointLocation = fileSystemEnvironment.CombinePaths(VolumesDirectory, mountPointName);

                // Detaches any image still mounted there from an earlier run. The result is
                // ignored because nothing may be mounted.
                RunUnmountCommand(mountPointLocation);

                // -nobrowse keeps the mounted volume out of the Finder. The quotes keep an image
                // path with spaces as one argument.
                if (!processEnvironment.ExecuteShellCommandAndAwait(HDIUTIL, "attach", "-nobrowse", "-mountpoint", mountPointLocation, "\"" + updateFilePath + "\""))
                {
                    logger.LogMessage(InformationMessages.MountFailed);
                    return false;
                }

                fileSystemEnvironment.CreateFolder(tempExtractLocationFolder, false);

                string updateMountedLocation = fileSystemEnvironment.CombinePaths(mountPointLocation, settings.ComponentAppFileName + ".app");
                // rsync -a copies the bundle recursively, keeping permissions and links. Because
                // the source has no trailing slash, the bundle directory itself lands inside the
                // extract folder, which is where GetTempExtractLocation points.
                if (!processEnvironment.ExecuteShellCommandAndAwait(RSYNC, "-a", "\"" + updateMountedLocation + "\"", "\"" + tempExtractLocationFolder + "\""))
                {
                    logger.LogMessage(InformationMessages.CopyFailed);
                    return false;
                }

                // A failed final detach is only logged. The bundle is already copied, so
                // extraction still succeeds, and the next Extract detaches the mount point first.
                if (!RunUnmountCommand(mountPointLocation))
                {
                    logger.LogMessage(InformationMessages.UnmountFailed);
                }

                return true;
            }
            catch (Exception exception)
            {
                logger.LogException(exception);
                return false;
            }
        }

        /// <summary>
        /// Example: script /tmp/u.sh with arguments a and b becomes bash "/tmp/u.sh" a b. The
        /// script path is quoted, but the arguments are passed as given.
        /// </summary>
        protected override bool InnerLaunchUpdateScript(string processName, params string[] scriptArgs) => processEnvironment.ExecuteShellCommand(BASH, new[] { "\"" + processName + "\"" }.Concat(scriptArgs).ToArray());

        /// <summary>
        /// Both locations name the .app bundle inside the folder, because Extract places the bundle
        /// itself in the extract folder.
        /// </summary>
        protected override string GetTempExtractLocation(string tempExtractLocationFolder) => fileSystemEnvironment.CombinePaths(tempExtractLocationFolder, settings.ComponentAppFileName + ".app");

        protected override string GetTempOldComponentLocation(string tempOldComponentFolder) => fileSystemEnvironment.CombinePaths(tempOldComponentFolder, settings.ComponentAppFileName + ".app");
    }
}
