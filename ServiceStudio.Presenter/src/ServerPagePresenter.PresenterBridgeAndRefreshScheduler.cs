/*
 * Nested helpers for the server page presenter. PendingApplicationRegistry overlays locally
 * created, not yet uploaded modules onto application data fetched from the server.
 * RefreshScheduler runs one long-lived background loop that waits on per-mode events, a
 * cancellation handle or a five-minute timeout, and then refreshes the application list. The
 * remaining small classes carry captured state and callbacks for publishing, opening modules,
 * loading application info and guarding re-entrant actions. ApplicationInfoRequest calls back into
 * the registry, so pending modules show up in every successfully fetched ApplicationInfo.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter : ServiceStudio.Presenter.IServerPagePresenter, ServiceStudio.Presenter.ITopLevelPresenter, ServiceStudio.PluginAPI.Model.IContext, ServiceStudio.ServerCommunications.IBaseTopLevelPresenterWithPublishSupport, ServiceStudio.Presenter.IBaseTopLevelPresenter, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Presenter.IBasePresenter, ServiceStudio.Common.Observability.ICustomTelemetryProvider, IDisposable, ITelemetryInteractionProvider
{
    private partial class PendingApplicationRegistry : IDisposable
    {
        /// <summary>
        /// Add application modified info saved in Pending* to the application info.
        /// </summary>
        public void ApplyApplicationInfo(ApplicationInfo applicationInfo)
        {
            // Applications with nothing pending are left untouched; otherwise pending front/back
            // office modules replace the server's values and every pending module is appended.
            PendingApplication pending = FindPendingApplication(applicationInfo.Key);

            if (pending != null)
            {
                var espace = pending.PendingFrontOfficeEspace;
                if (espace != null)
                {
                    applicationInfo.FrontOfficeESpaceKey = espace.Key;
                    applicationInfo.FrontOfficeESpaceName = espace.Name;
                }

                if (pending.PendingBackOfficeEspace != null)
                {
                    applicationInfo.BackOfficeESpaceKey = pending.PendingBackOfficeEspace.Key;
                    applicationInfo.BackOfficeESpaceName = pending.PendingBackOfficeEspace.Name;
                }

                foreach (var moduleNew in pending.PendingESpaces)
                {
                    // Pending modules exist only locally, so they get placeholder values: -1 for
                    // both version fields, inactive, not downloadable and no uploader, while
                    // application key, name and isolation are copied from the owning application.
                    applicationInfo.Modules.Add(
                        new ModuleInfo
                        {
                            VersionId = -1,
                            Name = moduleNew.Name,
                            Key = moduleNew.Key,
                            ESpaceKind = moduleNew.ESpaceType,
                            IsActive = false,
                            UploadDate = default(DateTime),
                            UploaderUsername = null,
                            UploaderName = null,
                            Version = -1,
                            CommitMessage = null,
                            CanDownload = false,
                            Kind = default(ModuleKind),
                            ApplicationKey = applicationInfo.Key,
                            Messages = null,
                            ApplicationIsIsolated = applicationInfo.IsIsolated,
                            Description = moduleNew.Description,
                            DefaultThemeIsMobile = moduleNew.DefaultTheme != null && moduleNew.DefaultTheme.Mobile,
                            ApplicationName = applicationInfo.Name
                        });
                }
            }
        }

        internal bool HasPendingEspace(ObjectKey appKey, ObjectKey espaceKey)
        {
            PendingApplication pending = FindPendingApplication(appKey);
            if (pending == null)
            {
                return false;
            }

            // Returns false, rather than throwing, when the application has no pending entry.
            return pending.PendingESpaces.Any(n => n.Key == espaceKey);
        }

        internal void RemovePendingEspace(ObjectKey appKey, ObjectKey espaceKey)
        {
            // Single below throws unless exactly one pending module has this key, so callers must
            // check with HasPendingEspace first; the assert surfaces misuse in debug builds.
            DebugExtensions.MustBeTrue(HasPendingEspace(appKey, espaceKey));
            PendingApplication pending = FindPendingApplication(appKey);
            if (pending != null)
            {
                pending.RemovePendingESpace(pending.PendingESpaces.Single(n => n.Key == espaceKey));
            }
        }

        internal void MoveEspace(ObjectKey appKey, ObjectKey targetAppKey, string newName, ObjectKey espaceKey)
        {
            DebugExtensions.MustBeTrue(HasPendingEspace(appKey, espaceKey));
            var pending = FindPendingApplication(appKey);
            if (pending == null)
            {
                return;
            }

            // The module is removed from the source application before being registered under
            // targetAppKey with newName, so it is never pending in both.
            var espace = pending.PendingESpaces.Single(n => n.Key == espaceKey);
            pending.RemovePendingESpace(espace);
            AddPendingSpace(targetAppKey, newName, espace);
        }
    }

    /// <summary>
    /// Plain holder for the publish options a publish operation reads; SelectedPublishArea can only
    /// be changed through SetCurrentPublishArea.
    /// </summary>
    private class PresenterBridge : IPublishInfoProvider
    {
        string selectedPublishArea;
        readonly ServerPagePresenter owner;

        public PresenterBridge(ServerPagePresenter owner)
        {
            this.owner = owner;
        }

        string publishMessage;
        public string PublishMessage { get { return publishMessage; } set { publishMessage = value; } }

        bool forcePublish;
        public bool ForcePublish { get { return forcePublish; } set { forcePublish = value; } }

        bool includeDependencies;
        public bool IncludeDependencies { get { return includeDependencies; } set { includeDependencies = value; } }

        string selectedArea;
        public string SelectedArea { get { return selectedArea; } set { selectedArea = value; } }

        string selectedBranch;
        public string SelectedBranch { get { return selectedBranch; } set { selectedBranch = value; } }

        bool isUsingPta;
        public bool IsUsingPTA { get { return isUsingPta; } set { isUsingPta = value; } }

        bool automaticSelectOverrideInMerge;
        public bool AutomaticSelectOverrideInMerge { get { return automaticSelectOverrideInMerge; } set { automaticSelectOverrideInMerge = value; } }
        readonly string personalArea;

        public string PersonalArea { get { return personalArea; } }

        public string SelectedPublishArea { get { return selectedPublishArea; } }
        #region IPublishInfoProvider Members
        public void SetCurrentPublishArea(string area)
        {
            selectedPublishArea = area;
        }

        string ownerApplicationName;
        public string OwnerApplicationName { get { return ownerApplicationName; } set { ownerApplicationName = value; } }

        ObjectKey ownerApplicationKey;
        public ObjectKey OwnerApplicationKey { get { return ownerApplicationKey; } set { ownerApplicationKey = value; } }
        #endregion //IPublishInfoProvider Members
    }

    /// <summary>
    /// Background refresh loop for the application list. Start and Stop are serialized on this
    /// instance and RequestRefresh signals the loop without blocking the caller.
    /// </summary>
    private class RefreshScheduler
    {
        private readonly ServerPagePresenter presenter;
        CancellationTokenSource refreshCancellation;
        /// <summary>
        /// MinValue makes the first loop run refresh immediately and lets the five-minute silent
        /// check pass; it is reset to MinValue whenever the loop ends.
        /// </summary>
        private DateTime lastRefresh = DateTime.MinValue;
        static readonly TimeSpan refreshInterval = TimeSpan.FromMinutes(5);

        /// <summary>
        /// The first four slots are auto-reset events indexed by the RefreshMode value passed to
        /// RequestRefresh; the last slot is filled with the cancellation handle when the loop
        /// starts, so WaitAny's returned index doubles as the mode.
        /// </summary>
        readonly WaitHandle[] waitHandles = new WaitHandle[]
            {
                new AutoResetEvent(false),
                new AutoResetEvent(false),
                new AutoResetEvent(false),
                new AutoResetEvent(false),
                null
            };

        public RefreshScheduler(ServerPagePresenter presenter)
        {
            this.presenter = presenter;
        }

        [DebuggerNonUserCode]
        public void Start()
        {
            // A second Start while a loop is active is ignored; after Stop clears the source,
            // Start creates a fresh one and a new loop.
            lock (this)
            {
                if (refreshCancellation != null)
                {
                    return;
                }

                refreshCancellation = new CancellationTokenSource();
                // The loop gets its own CancellationTokenSource and disposes it when it exits, so
                // Stop only cancels and drops the reference.
                ServiceStudio.Runtime.SafeExecuteInTask(ExceptionType.Platform, RefreshLoop, presenter.GetPresenterContext(), refreshCancellation, TaskCreationOptions.LongRunning);
            }
        }

        public void RequestRefresh(RefreshMode mode)
        {
            // Under unit tests there is no background loop, so the refresh runs synchronously on
            // the caller's thread.
            if (ServiceStudio.Runtime.Instance.RunningUnitTests)
            {
                ExecuteRefresh(mode);
            }
            else if (waitHandles != null)
            {
                // Auto-reset events collapse repeated signals: several requests for the same mode
                // before the loop wakes up cause one refresh.
                AutoResetEvent handle = (AutoResetEvent)waitHandles[(int)mode];
                if (handle != null)
                {
                    handle.Set();
                }
            }
        }

        public void Stop()
        {
            lock (this)
            {
                if (refreshCancellation != null)
                {
                    // Cancelling sets the token's wait handle, which wakes the loop's WaitAny even
                    // in the middle of its five-minute wait.
                    refreshCancellation.Cancel();
                }

                refreshCancellation = null;

                presenter.StopLoadingIndicator();
            }
        }

        void RefreshLoop(CancellationTokenSource cancellation)
        {
            try
            {
                // Must run before the first WaitAny, which rejects an array containing null.
                waitHandles[waitHandles.Length - 1] = cancellation.Token.WaitHandle;

                // Example: a loop restarted 10 seconds after a successful refresh skips the
                // immediate refresh, while one restarted 40 seconds later, or for the first time,
                // refreshes right away.
                bool forceUpdate = DateTime.Now - lastRefresh > TimeSpan.FromSeconds(30);
                if (forceUpdate)
                {
                    RefreshCore(false, true);
                }

                while (!cancellation.IsCancellationRequested)
                {
                    // A timeout returns WaitHandle.WaitTimeout, which is cast like any index and
                    // handled by ExecuteRefresh's switch.
                    RefreshMode mode = (RefreshMode)WaitHandle.WaitAny(waitHandles, refreshInterval);
                    if (mode == RefreshMode.Cancelled)
                    {
                        return;
                    }

                    ExecuteRefresh(mode);
                }
            }
            catch
            {
                // Stop is re-entrant here because the lock is reentrant on the same thread; it
                // clears the source so a later Start can restart the loop before the exception
                // propagates.
                Stop(); // cleanup
                throw;
            }
            finally
            {
                // Resetting the timestamp makes the next Start refresh immediately and removes the
                // five-minute throttle for the next silent request.
                lastRefresh = DateTime.MinValue;
                cancellation.Dispose();
            }
        }

        void ExecuteRefresh(RefreshMode mode)
        {
            // Signals can still arrive after the presenter is disposed; they are dropped.
            if (presenter.IsDisposed)
            {
                return;
            }

            switch (mode)
            {
                case RefreshMode.Silent:
                    RefreshSilently(true, true);
                    break;
                case RefreshMode.Force:
                    RefreshCore(false, true);
                    break;
                case RefreshMode.ForceSilent:
                    RefreshCore(true, true);
                    break;
                case RefreshMode.ForceSilentOffline:
                    RefreshCore(true, false);
                    break;
                // Any other value, including the wait timeout, refreshes silently online, but only
                // while the presenter is the selected one.
                default:
                    if (presenter.IsSelected)
                    {
                        RefreshCore(true, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Throttled refresh: example, if the last successful refresh was three minutes ago the
        /// request is dropped; at five minutes or more it runs.
        /// </summary>
        private void RefreshSilently(bool silent, bool online)
        {
            if (presenter.IsSelected)
            {
                // if last call was less than refreshInterval ago don't do anything
                if (DateTime.Now - lastRefresh >= refreshInterval)
                {
                    RefreshCore(silent, online);
                }
            }
        }

        private void RefreshCore(bool silent, bool online)
        {
            // The timestamp moves only on success, so a failed refresh leaves the throttle open
            // and the next silent request tries again.
            if (presenter.RefreshApplicationList(silent, online))
            {
                lastRefresh = DateTime.Now;
            }
        }
    }

    private sealed class CustomizeFirstAppHandler
    {
        public string appKey;
        public IAggregatorPresenter aggregator;

        /// <summary>
        /// Shows the dialog at most once per application key: the key is removed from the saved
        /// list after showing, so later opens return early; List.Remove drops only the first
        /// occurrence of a duplicated key.
        /// </summary>
        internal void ApplyCustomizeFirstAppSetting()
        {
            List<string> appKeys = Settings.Instance.LaunchCustomizeFirstAppOnModuleOpenAppKeys.ToList();
            if (!appKeys.Contains(appKey))
            {
                return;
            }

            CustomizeFirstAppProvider.ShowDialog(aggregator);
            appKeys.Remove(appKey);
            Settings.Instance.LaunchCustomizeFirstAppOnModuleOpenAppKeys = appKeys;
        }
    }

    private sealed class ApplicationInfoLoader
    {
        public ServerPagePresenter owner;
        public ObjectKey applicationKey;
        public string applicationName;
        public bool includeDetails;

        internal ApplicationInfo FetchApplicationInfo()
        {
            // Always asks the server, passing true for the flag, while SyncApplication opens the
            // application without it.
            return owner.GetApplicationInfoFromServer(applicationKey, applicationName, true);
        }

        internal bool SyncApplication()
        {
            return owner.OpenApplication(applicationKey, applicationName, false, includeDetails);
        }
    }

    private sealed class DispatchedActionRunner
    {
        public bool isRunning;
        public Action action;

        /// <summary>
        /// Re-entrancy guard: a call made while the action is still running returns without running
        /// it, and the flag is cleared in finally so an exception from the action does not block
        /// later runs.
        /// </summary>
        internal void Run()
        {
            if (isRunning)
            {
                return;
            }

            try
            {
                isRunning = true;
                action();
            }
            finally
            {
                isRunning = false;
            }
        }
    }

    private sealed class ApplicationInfoRequest
    {
        public ServerPagePresenter owner;
        public ApplicationInfo applicationInfo;
        public ObjectKey key;
        public bool showMessage;
        public string applicationName;
        public Action<ServerCommunicationsProvider> syncModules;
        public Func<ApplicationInfo, bool> applicationFilter;

        /// <summary>
        /// Fetches application details with retries on communication errors. When that fails or
        /// yields no application, it checks whether the application still exists on the server. If
        /// it is gone, the user is moved back to the application list and the error is swallowed;
        /// otherwise the original error is rethrown. If no error was returned but details are
        /// missing and the application still exists, it ends without applying anything.
        /// </summary>
        internal void Run()
        {
            // The method-group delegate is cached in the field so repeated runs reuse it.
            Exception error = CommunicationsProvider.RetryOnCommunicationError(owner.communicationsProvider, syncModules ?? (syncModules = SyncModules));

            if (error != null || applicationInfo == null || applicationInfo.Key == null)
            {
                bool rethrow = true;
                try
                {
                    if (owner.communicationsProvider.IsLoggedIn)
                    {
                        if (!owner.communicationsProvider.ApplicationManagementService.ListApplications().Any(applicationFilter ?? (applicationFilter = MatchesKey)))
                        {
                            // Clearing the info here prevents the pending-module overlay below
                            // from running for an application that no longer exists.
                            applicationInfo = null;
                            if (showMessage)
                            {
                                RuntimeImplementation.Instance.ShowPlatformServerMessage(owner, MessageDefinition.GetMessage((MessageId)PresenterMessageId.Apps_AppInViewIsGone, applicationName, owner.ServerName), null, null, null);
                            }

                            owner.ShowApplications();
                            rethrow = false;
                        }
                    }
                }
                catch (CommunicationException)
                {
                    // If the existence check itself fails, the original fetch error is still the
                    // one rethrown.
                    rethrow = true;
                }
                catch (Exception e)
                {
                    owner.GetGeneralLogger().LogException(e);
                    rethrow = true;
                }

                // With no original error nothing is thrown, even when the existence check failed.
                if (error != null && rethrow)
                {
                    throw error;
                }
            }

            if (applicationInfo != null && applicationInfo.Key != null)
            {
                owner.pendingModuleStore.ApplyApplicationInfo(applicationInfo);
            }
        }

        internal void SyncModules(ServerCommunicationsProvider provider)
        {
            // When logged out, applicationInfo keeps its previous value, which Run then inspects.
            if (!owner.communicationsProvider.IsLoggedIn)
            {
                return;
            }

            applicationInfo = provider.ApplicationManagementService.GetApplicationDetails(key);
            if (applicationInfo == null)
            {
                return;
            }

            var modules = applicationInfo.Modules;
            if (modules != null)
            {
                // Each module is stamped with the application's isolation flag and written back
                // into the list at its index.
                for (int index = 0; index < modules.Count; index++)
                {
                    var module = modules[index];
                    module.ApplicationIsIsolated = applicationInfo.IsIsolated;
                    modules[index] = module;
                }
            }

            applicationInfo.Modules = modules;
        }

        internal bool MatchesKey(ApplicationInfo application)
        {
            return application.Key == key;
        }
    }

    private sealed class OpenESpaceState
    {
        public ObjectKey openedEspaceKey;
        public ServerPagePresenter owner;
        public IAggregatorPresenter aggregator;
        public ObjectKey selectedKey;
        public Func<ESpace, bool> espaceFilter;

        /// <summary>
        /// The key filter is created once and cached for repeated checks.
        /// </summary>
        internal bool HasOpenedEspace(IAggregatorPresenter presenter)
        {
            return presenter.OpenedESpaces.Any(espaceFilter ?? (espaceFilter = MatchesKey));
        }

        internal bool MatchesKey(ESpace espace)
        {
            return espace.Key == openedEspaceKey;
        }

        internal void OpenEspace()
        {
            // The selected module is identified to the aggregator by its key's GUID string.
            owner.ExecuteAggregatorActionSilently(aggregator, selectedKey.AsGuid.ToString());
        }

        /// <summary>
        /// The explicit cast turns a null aggregator into a null presenter, so the null-conditional
        /// skips the announcement.
        /// </summary>
        internal void ShowFeatureAnnouncement()
        {
            ((ITopLevelPresenter)aggregator)?.GuidedAssistanceProvider.TryShowFeatureAnnouncementPopupIfAppropriate();
        }
    }

    private sealed class AbortCommandHandler
    {
        public AbortCommandException exception;
        public OpenESpaceState state;

        internal void HandleAbort()
        {
            // Forwards the aborted command's result to the aggregator, if one is present, so it
            // can complete the command.
            state.aggregator?.HandleCommandComplete(exception.CommandResult);
        }
    }
}
