/*
 * Logs in, lets the user pick a module version in the download dialog, then downloads that module
 * and opens it in an aggregator presenter. The three nested commands lead into OpenModuleFromList,
 * which shows the dialog and passes each selected module to OpenModuleFromEnvironment. That either
 * builds a new aggregator or hands the module to ExecuteSync, which downloads and loads it, closes
 * the modules already open, opens the new one and, in a background task, refreshes owner
 * application data and stores a recent-module entry. GetModuleForMerge uses the same dialog and
 * download path with the merge flag set, which skips the closing and opening. An aggregator
 * created for a download is closed again when no module comes back, unless it is fixed.
 */
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Settings = ServiceStudio.UserSettings.Settings;

namespace ServiceStudio.Presenter.Commands
{
    public static class DownloadAndOpen
    {
        [Command(InteractionType.ServerMenu, "_Open from Environment...", Icon = "ServiceStudio.Presenter/Images/Download.ico", ShortcutKey = ShortcutKey.OpenFromEnvironment, BypassCommandExecutionLogic = true, ShortcutDescription = "Open module from the environment", ShortcutGroup = ShortcutGroup.File, ShortcutPosition = 7)]
        public sealed class ServerOpenFromServer : ServerCommand<ServerOpenFromServer, ITopLevelPresenter>
        {
            /// <summary>
            /// Child presenter ids that block the command: if the current aggregator holds a child
            /// whose Id is either of these, InnerCanExecute returns false.
            /// </summary>
            private static readonly string[] IdsToTest = new string[] { "HomeBarControl", "HubStart" };

            protected override bool InnerCanExecute(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                // Only an aggregator can hold these children; any other presenter goes straight to
                // the base check.
                if (targetPresenter.Aggregator is IAggregatorPresenter aggregator)
                {
                    if (aggregator.ChildPresenters.Any(c => IdsToTest.Contains(c.Id)))
                    {
                        return false;
                    }
                }
                return base.InnerCanExecute(target, targetPresenter);
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                // The work runs directly from here, and no CommandResult is returned.
                OpenFromEnvironment(target);

                return null;
            }
        }

        [Command(InteractionType.ModuleMenu, "View Versions...", BypassCommandExecutionLogic = true)]
        public sealed class DownloadOtherVersion : ServerCommand<DownloadOtherVersion, IAggregatorPresenter>
        {
            /// <summary>
            /// InnerExecute reads ActiveESpace without a null check, so the command is enabled only
            /// while a module is active.
            /// </summary>
            protected override bool InnerCanExecute(IAggregatorPresenter target) => target.ActiveESpace != null;

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                OpenOtherVersion(target, target.ActiveESpace.CreateModuleInfo());

                return null;
            }
        }

        [Command(InteractionType.ModuleMenu, "Open other Version from Personal Area...", BypassCommandExecutionLogic = true)]
        public sealed class DownloadOtherVersionFromPTA : ServerCommand<DownloadOtherVersionFromPTA, IAggregatorPresenter>
        {
            protected override bool InnerAppliesTo(IAggregatorPresenter target)
            {
                // Applies only when the base check passes, the NewPersonalAreaUX feature is on,
                // and at least one of the two PTA flags has a value. The ?? takes the versioning
                // flag if it is set and otherwise the sharing flag, so a flag set to false still
                // counts. Example: versioning null and sharing false gives false, which is not
                // null, so the command applies.
                return base.InnerAppliesTo(target)
                       &&
                       (target.ServerCommunicationsProvider.IsPTAVersioningEnabled ??
                        target.ServerCommunicationsProvider.IsPTASharingEnabled) is not null
                       &&
                       FeaturesProvider.Values.NewPersonalAreaUX;
            }

            /// <summary>
            /// The name depends only on whether the versioning flag has a value, even a false one.
            /// Example: versioning null and sharing true gives "Open other Version without Global
            /// Settings area...".
            /// </summary>
            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
                =>
                    "Open other Version " +
                    (target.ServerCommunicationsProvider.IsPTAVersioningEnabled.HasValue ? "from" : "without") +
                    " Global Settings area...";

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Passes the current personal area as targetPTA, so ExecuteSync can select that
                // publish area and mark the download as using a PTA.
                OpenOtherVersion(target, target.ActiveESpace.CreateModuleInfo(), target.PublishInfoProvider.PersonalArea);

                return null;
            }
        }

        /// <summary>
        /// Used as the title given to the download dialog when viewing other versions.
        /// </summary>
        internal const string OpenOtherVersionDescription = "OpenOtherVersion";
        internal const string DownloadAndOpenForMerge = "DownloadAndOpenForMerge";
        private const string OpenFromEnvironmentDescription = "OpenFromEnvironment";

        public static void OpenFromEnvironment(ITopLevelPresenter target)
        {
            OpenModuleFromList(target, OpenFromEnvironmentDescription);
        }

        /// <summary>
        /// Because eSpaceInfo is passed on, OpenModuleFromList never forces a new aggregator on
        /// this path, whatever the multiple-module setting says.
        /// </summary>
        public static void OpenOtherVersion(IAggregatorPresenter target, ModuleInfo? eSpaceInfo, string targetPTA = null)
        {
            OpenModuleFromList(target, OpenOtherVersionDescription, eSpaceInfo, targetPTA);
        }

        private static void OpenModuleFromList(ITopLevelPresenter target, string title, ModuleInfo? eSpaceInfo = null, string targetPTA = null)
        {
            // If login fails or is cancelled, nothing is shown and nothing happens.
            if (!ServerOperations.Login(target))
            {
                return;
            }

            // The last argument is false here and true in GetModuleForMerge.
            var downloadResult = DownloadDialogProvider.Display(target, title, eSpaceInfo, targetPTA, false);

            // The result is not checked for Success here; an empty selection simply opens nothing.
            foreach (var moduleInfo in downloadResult.SelectedESpacesInfo)
            {
                // A new aggregator is forced only when no module info was given and
                // AllowMultipleESpaces is off. Example: Open from Environment with the setting off
                // opens each selection in a new aggregator; View Versions always passes false
                // here.
                OpenModuleFromEnvironment(target, moduleInfo, !eSpaceInfo.HasValue && !Settings.Instance.AllowMultipleESpaces, downloadResult.ESpaceOpenedFromSource, targetPTA);
            }
        }

        /// <summary>
        /// Opens a module from the environment
        /// </summary>
        /// <param name="target">The presenter</param> 
        /// <param name="eSpaceInfo">The eSpace info</param>
        /// <param name="forceAggregator">Forces the new Aggregator</param>
        /// <param name="eSpaceOpenedFrom">From where the operation is performed</param>
        /// <param name="targetPTA">The personal area to open from</param>
        public static void OpenModuleFromEnvironment(ITopLevelPresenter target, ModuleInfo eSpaceInfo, bool forceAggregator, ESpaceOpenedFromSource eSpaceOpenedFrom, string targetPTA = null)
        {
            // This method is public, so it logs in again on its own before opening anything.
            if (!ServerOperations.Login(target))
            {
                return;
            }

            if (forceAggregator)
            {
                // The aggregator returned by the async variant is discarded; any cleanup on
                // failure happens inside that method.
                ExecuteCreatingNewAggregatorAsync(
                    target,
                    "Opening " + eSpaceInfo.Name + " from environment",
                    eSpaceInfo.ApplicationName,
                    eSpaceInfo.ApplicationKey,
                    eSpaceInfo.ApplicationIsIsolated,
                    eSpaceInfo.VersionId,
                    eSpaceInfo.Key,
                    eSpaceInfo.Name,
                    null,
                    false,
                    false,
                    eSpaceOpenedFrom,
                    targetPTA: targetPTA);
            }
            else
            {
                // With forceNewAggregator false, the current presenter is reused unless it is
                // fixed, in which case ExecuteSync still creates a new aggregator. The aggregator
                // actually used is discarded through out _.
                ExecuteSync(target, out _,
                    "Opening " + eSpaceInfo.Name + " from environment",
                    eSpaceInfo.ApplicationName,
                    eSpaceInfo.ApplicationKey,
                    eSpaceInfo.ApplicationIsIsolated,
                    eSpaceInfo.VersionId,
                    eSpaceInfo.Key,
                    eSpaceInfo.Name,
                    null,
                    false,
                    false,
                    false,
                    eSpaceOpenedFrom,
                    targetPTA: targetPTA);
            }
        }

        /// <summary>
        /// Lets the user pick a module version and gets it for merging.
        /// </summary>
        /// <param name="target">The presenter</param>
        /// <param name="eSpaceInfo">The info about the eSpace to merge into.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        public static ESpace GetModuleForMerge(IAggregatorPresenter target, ModuleInfo? eSpaceInfo, CancellationToken cancellationToken)
        {
            if (!ServerOperations.Login(target))
            {
                return null;
            }

            // The merge flag is true here, and the caller's cancellation token is passed to the
            // dialog.
            var downloadResult = DownloadDialogProvider.Display(target, "Get module for merge", eSpaceInfo, null, true, cancellationToken);

            if (downloadResult.Success)
            {
                var selectedESpace = downloadResult.SelectedESpace;
                var selectedESpacesInfo = downloadResult.SelectedESpacesInfo;

                // The dialog can return an already loaded module; in that case nothing more is
                // downloaded.
                if (selectedESpace != null)
                {
                    return selectedESpace;
                }

                // Otherwise the first selected module is downloaded with fromMergeCommand true.
                // That keeps ExecuteSync from changing PTA state or closing and opening modules,
                // so the result goes only to the merge. This path assumes at least one module was
                // selected.
                return ExecuteSync(ref target,
                    "Getting module " + selectedESpacesInfo[0].Name + " for merge",
                    selectedESpacesInfo[0].ApplicationName,
                    selectedESpacesInfo[0].ApplicationKey,
                    selectedESpacesInfo[0].ApplicationIsIsolated,
                    selectedESpacesInfo[0].VersionId,
                    selectedESpacesInfo[0].Key,
                    selectedESpacesInfo[0].Name,
                    null,
                    false,
                    false,
                    ESpaceOpenedFromSource.DownloadDialog,
                    true);
            }

            // A dialog without Success yields null, just like a failed login.
            return null;
        }

        public static IAggregatorPresenter ExecuteCreatingNewAggregatorAsync(ITopLevelPresenter topLevelPresenter,
            string operationTitle,
            string ownerApplicationName,
            ObjectKey ownerApplicationKey,
            bool ownerAppIsIsolated,
            int version,
            ObjectKey eSpaceKey,
            string eSpaceName,
            string initialLastSavePath,
            bool silentUpgrade,
            bool forceModified,
            ESpaceOpenedFromSource eSpaceOpenedFrom,
            bool fromMergeCommand = false,
            string targetPTA = null)
        {
            // The aggregator is obtained while a slow operation is shown; the final argument is
            // true here and false in the synchronous variant.
            var aggregatorPresenter = ServiceStudio.Runtime.Instance.DoSlowOperation(topLevelPresenter, () =>
                RuntimeImplementation.Instance.GetAggregatorFor(topLevelPresenter, null, true, eSpaceName, true));

            aggregatorPresenter.ExecuteInContext(() =>
            {
                ESpace downloadedESpace = null;
                try
                {
                    // The ref overload may replace aggregatorPresenter with the aggregator that
                    // was actually used, so the finally block below checks that instance.
                    downloadedESpace = ServiceStudio.Runtime.Instance.DoSlowOperation(aggregatorPresenter, () =>
                        ExecuteSync(ref aggregatorPresenter, operationTitle, ownerApplicationName, ownerApplicationKey, ownerAppIsIsolated, version,
                                    eSpaceKey, eSpaceName, initialLastSavePath, silentUpgrade, forceModified, eSpaceOpenedFrom, fromMergeCommand,
                                    targetPTA));
                }
                finally
                {
                    // Runs even when ExecuteSync throws, so a new, unfixed aggregator is not left
                    // open when no module was loaded.
                    if (downloadedESpace is null)
                    {
                        if (aggregatorPresenter != null && !aggregatorPresenter.IsFixed)
                        {
                            aggregatorPresenter.Close();
                        }
                    }
                }
            }, false, true);

            // The presenter is returned even when the finally block above has closed it.
            return aggregatorPresenter;
        }

        public static ESpace ExecuteCreatingNewAggregator(ITopLevelPresenter topLevelPresenter,
            out IAggregatorPresenter createdAggregator,
            string operationTitle,
            string ownerApplicationName,
            ObjectKey ownerApplicationKey,
            bool ownerAppIsIsolated,
            int version,
            ObjectKey eSpaceKey,
            string eSpaceName,
            string initialLastSavePath,
            bool silentUpgrade,
            bool forceModified,
            ESpaceOpenedFromSource eSpaceOpenedFrom,
            bool fromMergeCommand = false,
            string targetPTA = null)
        {
            // Callers get null here unless a module was actually returned.
            createdAggregator = null;
            IAggregatorPresenter newAggregator = null;
            ESpace returnedESpace = null;
            try
            {
                returnedESpace = ServiceStudio.Runtime.Instance.DoSlowOperation(topLevelPresenter, () =>
                {
                    // Creation happens inside the slow operation, so newAggregator is assigned
                    // before the download and the finally block can see it.
                    newAggregator = RuntimeImplementation.Instance.GetAggregatorFor(topLevelPresenter, null, true, eSpaceName, false);
                    ESpace downloadedESpace = null;
                    // The download runs with the first registered aggregator set as owner (null if
                    // there is none). The lambda result is captured through the local, because
                    // SetOwnerAggregatorIn does not return it.
                    newAggregator.SetOwnerAggregatorIn(RuntimeImplementation.Instance.Aggregators.FirstOrDefault(), () =>
                        downloadedESpace = ExecuteSync(ref newAggregator, operationTitle, ownerApplicationName, ownerApplicationKey, ownerAppIsIsolated, version,
                                    eSpaceKey, eSpaceName, initialLastSavePath, silentUpgrade, forceModified, eSpaceOpenedFrom, fromMergeCommand,
                                    targetPTA));
                    return downloadedESpace;
                });
            }
            finally
            {
                // A null result, or an exception that skips the assignment, closes the new
                // aggregator unless it is fixed; only on success is it handed out through
                // createdAggregator.
                if (returnedESpace is null)
                {
                    if (newAggregator != null && !newAggregator.IsFixed)
                    {
                        newAggregator.Close();
                    }
                }
                else
                {
                    createdAggregator = newAggregator;
                }
            }

            return returnedESpace;
        }

        public static ESpace ExecuteSync(ITopLevelPresenter topLevelPresenter,
            out IAggregatorPresenter aggregator,
            string operationTitle,
            string ownerApplicationName,
            ObjectKey ownerApplicationKey,
            bool ownerAppIsIsolated,
            int version,
            ObjectKey eSpaceKey,
            string eSpaceName,
            string initialLastSavePath,
            bool silentUpgrade,
            bool forceModified,
            bool forceNewAggregator,
            ESpaceOpenedFromSource eSpaceOpenedFrom,
            bool fromMergeCommand = false,
            string targetPTA = null)
        {
            // A fixed top-level presenter is never reused for a download, so a new aggregator is
            // forced even when the caller asked to reuse one.
            forceNewAggregator |= topLevelPresenter.IsFixed;

            if (forceNewAggregator)
            {
                // ExecuteCreatingNewAggregator calls back into this method through the ref
                // overload with forceNewAggregator false, so the newly created aggregator does the
                // actual download.
                return ExecuteCreatingNewAggregator(topLevelPresenter, out aggregator, operationTitle,
                    ownerApplicationName, ownerApplicationKey, ownerAppIsIsolated, version,
                    eSpaceKey, eSpaceName, initialLastSavePath, silentUpgrade, forceModified, eSpaceOpenedFrom, fromMergeCommand,
                    targetPTA);
            }

            // From here the presenter must itself be an aggregator; MustBe enforces this before
            // the cast.
            topLevelPresenter.MustBe<IAggregatorPresenter>();
            aggregator = topLevelPresenter as IAggregatorPresenter;

            // Merges leave PTA state alone. Otherwise, when sharing is enabled and a personal area
            // was given, that area becomes the current publish area.
            if (!fromMergeCommand && aggregator.IsPTASharingEnabled() && targetPTA != null)
            {
                aggregator.PublishInfoProvider.SetCurrentPublishArea(targetPTA);
            }

            if (!fromMergeCommand && aggregator.IsPTAVersioningOrSharingEnabled())
            {
                // IsUsingPTA follows whether a personal area was requested, so a plain environment
                // open switches it off.
                aggregator.PublishInfoProvider.IsUsingPTA = targetPTA != null;
            }

            ESpace esDownloaded = null;
            try
            {
                esDownloaded = ServerOperations.DownloadAndLoadESpace(aggregator,
                    operationTitle,
                    version,
                    eSpaceKey,
                    eSpaceName,
                    initialLastSavePath,
                    silentUpgrade,
                    forceModified,
                    null,
                    fromMergeCommand,
                    null,
                    default,
                    ownerAppIsIsolated,
                    false,
                    targetPTA);
            }
            catch (CommunicationException ce)
            {
                // Server communication failures are shown to the user as a platform server message
                // using the aggregator's host, and the method returns null without opening
                // anything.
                ServiceStudio.Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, ce.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo), null);
                return null;
            }
            catch (Exception ex)
            {
                // Other exceptions are searched, inner exceptions included, for an
                // AbortCommandException. If none is found the exception is rethrown unchanged;
                // otherwise the abort's command result, if any, is handed to the aggregator and
                // null is returned.
                var abort = ex.GetInnerExceptions().OfType<AbortCommandException>().FirstOrDefault();
                if (abort is null)
                {
                    throw;
                }

                if (abort.CommandResult is not null)
                {
                    aggregator.HandleCommandComplete(abort.CommandResult);
                }
                return null;
            }

            IEnumerable<ModuleInfo> moduleVersions = null;

            // A download from the dialog for a specific version is treated as opening a local file
            // when that version is the newest on the server. Example: versions 3, 5 and 7 with
            // version 7 become LocalFile; version 5 stays DownloadDialog.
            if (eSpaceOpenedFrom == ESpaceOpenedFromSource.DownloadDialog &&
                version != 0)
            {
                moduleVersions = topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.GetModuleVersions(eSpaceKey);

                // An empty or null list yields the default ModuleInfo, whose VersionId cannot
                // match the nonzero version, so the source stays unchanged. The fetched list is
                // also reused by the background task below.
                var maybeLatestVersion = moduleVersions.IsNullOrEmpty() ? default : moduleVersions.MaxBy(x => x.VersionId);
                if (maybeLatestVersion.VersionId == version)
                {
                    eSpaceOpenedFrom = ESpaceOpenedFromSource.LocalFile;
                }
            }

            // Merges and failed downloads skip the closing, opening and recent-module steps.
            if (esDownloaded != null && !fromMergeCommand)
            {
                // A snapshot is taken because closing modules changes OpenedESpaces. If any module
                // refuses to close, the downloaded module is closed and null is returned, leaving
                // the remaining modules open.
                foreach (var modelOpened in aggregator.OpenedESpaces.ToArray())
                {
                    if (!aggregator.CloseESpace(modelOpened))
                    {
                        esDownloaded.Close();
                        return null;
                    }
                }

                // Owner application data is set on the publish info before the module is opened.
                aggregator.PublishInfoProvider.OwnerApplicationName = ownerApplicationName;
                aggregator.PublishInfoProvider.OwnerApplicationKey = ownerApplicationKey;
                var result = aggregator.OpenDownloadedESpace(esDownloaded);
                // If the aggregator opened a different module than the one downloaded, the
                // downloaded one is closed, the returned one takes the opened-from source, and the
                // background owner refresh and recent-module entry are skipped.
                if (result != esDownloaded)
                {
                    esDownloaded.Close();
                    UpdateESpaceOpenedFrom(eSpaceOpenedFrom, result);

                    return result;
                }

                // The background refresh runs only when both the owner key and the owner name are
                // known.
                if (ownerApplicationKey != null && ownerApplicationName != null)
                {
                    // The aggregator and host are captured in locals before the background task
                    // uses them.
                    var applicationAggregator = aggregator;
                    var applicationHost = aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo;

                    TaskRunnerProvider.Instance.Run(() =>
                    {
                        try
                        {
                            // Reuses the version list fetched for the latest-version check when
                            // there is one; otherwise it asks the server now.
                            moduleVersions = moduleVersions ?? applicationAggregator.ServerCommunicationsProvider.ApplicationManagementService.GetModuleVersions(eSpaceKey);

                            var firstVersion = moduleVersions?.FirstOrDefault();

                            // Application data from the first listed version replaces the values
                            // passed in, whenever that data is present.
                            ownerApplicationName = firstVersion?.ApplicationName ?? ownerApplicationName;
                            ownerApplicationKey = firstVersion?.ApplicationKey ?? ownerApplicationKey;
                        }
                        catch
                        {
                            // Any failure while querying versions ends the task quietly, so
                            // neither the presenter update nor the recent-module entry happens.
                            return;
                        }

                        // The updated owner data is written back in the aggregator's context, and
                        // only if that presenter supports publishing.
                        applicationAggregator.ExecuteInContext(() =>
                        {
                            var publishInfoProvider = (applicationAggregator as IBaseTopLevelPresenterWithPublishSupport)?.PublishInfoProvider;

                            if (publishInfoProvider is not null)
                            {
                                (applicationAggregator as IBaseTopLevelPresenterWithPublishSupport)!.PublishInfoProvider.OwnerApplicationName = ownerApplicationName;
                                (applicationAggregator as IBaseTopLevelPresenterWithPublishSupport)!.PublishInfoProvider.OwnerApplicationKey = ownerApplicationKey;
                            }
                        }, false, true);

                        // The recent-module entry uses the host captured before the task started
                        // and a UTC timestamp.
                        UserSettings.Settings.Instance.StoreRecentModule(new RecentItemInfo
                        {
                            HostInfo = applicationHost,
                            ESpace = esDownloaded.Name,
                            ESpaceKey = eSpaceKey.ToString(),
                            ApplicationKey = ownerApplicationKey?.ToString(),
                            ApplicationName = ownerApplicationName,
                            ApplicationIsIsolated = ownerAppIsIsolated,
                            LastOpenedDate = DateTime.UtcNow,
                        });
                    });
                }
            }
            // This also runs for merges and for a null download; the helper ignores null.
            UpdateESpaceOpenedFrom(eSpaceOpenedFrom, esDownloaded);

            return esDownloaded;
        }

        public static ESpace ExecuteSync(ref IAggregatorPresenter aggregator,
            string operationTitle,
            string ownerApplicationName,
            ObjectKey ownerApplicationKey,
            bool ownerAppIsIsolated,
            int version,
            ObjectKey eSpaceKey,
            string eSpaceName,
            string initialLastSavePath,
            bool silentUpgrade,
            bool forceModified,
            ESpaceOpenedFromSource eSpaceOpenedFrom,
            bool fromMergeCommand = false,
            string targetPTA = null)
        {
            // The same variable is passed as the top-level presenter and as the out target, so the
            // caller's reference ends up pointing at the aggregator that was actually used. That
            // can be a newly created one when the passed aggregator is fixed.
            return ExecuteSync(aggregator, out aggregator, operationTitle, ownerApplicationName, ownerApplicationKey, ownerAppIsIsolated, version,
                               eSpaceKey, eSpaceName, initialLastSavePath, silentUpgrade, forceModified, false, eSpaceOpenedFrom, fromMergeCommand,
                               targetPTA);
        }

        private static void UpdateESpaceOpenedFrom(ESpaceOpenedFromSource eSpaceOpenedFrom, ESpace eSpace)
        {
            // A null module is left untouched, so failed or aborted downloads can share this call.
            if (eSpace is not null)
            {
                eSpace.ESpaceOpenedFrom = eSpaceOpenedFrom;
            }
        }
    }
}
