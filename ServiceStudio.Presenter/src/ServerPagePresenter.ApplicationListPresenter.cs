/*
 * Keeps the server page's application list in step with the server and the user's actions, and
 * reports on it through telemetry. RefreshList guards against overlapping refreshes, then takes
 * entries from the server or from the local items narrowed by the last search. It merges them with
 * the entries already held, sorts them and pushes them to the view, which it reaches by casting to
 * IApplicationListViewModule. Entry actions, Forge update checks, guided tours and module opening
 * are passed on to the page, top-level and browser presenters. Small nested classes hold the state
 * that lambdas and LINQ predicates need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.ServiceCenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using DownloadAndOpen = ServiceStudio.Presenter.Commands.DownloadAndOpen;
using FixedKeys = BridaNia.Model.Implementation.FixedKeys;
using Runtime = ServiceStudio.Runtime;
using static ServiceStudio.Telemetry.SSTelemetry;
using static ServiceStudio.Common.TraceExtensions;
using ApplicationInfo = ServiceStudio.ServerCommunications.API.ApplicationInfo;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter
{
    internal sealed partial class ApplicationListPresenter
    {
        private bool IsFreshLogin()
        {
            // The first login date and the server's last login are compared to tell whether this
            // session is the account's first.
            var firstLogin = Settings.Instance.FirstLoginDate;
            var lastLogin = ((ITopLevelPresenter)pagePresenter).ServerCommunicationsProvider?.LoginInfo?.LastLogin;

            // If either date is null, the difference is null and GetValueOrDefault gives zero, so
            // the method returns true. For example, 10:00:00.4 against 10:00:01.2 is 0.8 seconds
            // apart and also counts as fresh.
            return Math.Abs((firstLogin - lastLogin).GetValueOrDefault().TotalSeconds) <= 1;
        }

        private void MarkAppUpdated(string forgePackageName)
        {
            // The view time is saved before opening the app. The Forge cache is then invalidated
            // so the next update check fetches fresh data instead of showing this package as still
            // outdated.
            var viewedAt = DateTime.Now;
            pagePresenter.SetForgeLastUpdate(forgePackageName, viewedAt);
            topLevelPresenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.OpenUpdatingApp(forgePackageName);
            forgeUpdatesProvider.InvalidateCache();
        }

        private void RefreshForgeCache()
        {
            // The cache is invalidated first so that StartForgeUpdateCheck cannot reuse stale
            // results.
            forgeUpdatesProvider.InvalidateCache();
            StartForgeUpdateCheck();
        }

        /// <summary>
        /// The wrapped action is built on the first call only and kept in openDownloadAction, so
        /// later calls reuse the same delegate.
        /// </summary>
        private void RunOpenFromEnvironment()
        {
            (openDownloadAction ??= WrapAction(OpenFromEnvironment))();
        }

        private void OpenFromEnvironment()
        {
            DownloadAndOpen.OpenFromEnvironment(topLevelPresenter);
        }

        private void ShowLogin()
        {
            topLevelPresenter.ShowLoginDialog();
        }

        private void TrackOpenEspace(string applicationKey, string applicationName, string eSpaceKey, string eSpaceName, bool isWeb, double eSpaceType)
        {
            // Both keys are parsed from text before the module is opened, and the telemetry is
            // sent only after OpenESpace returns.
            pagePresenter.OpenESpace(ObjectKey.Parse(applicationKey), applicationName, ObjectKey.Parse(eSpaceKey),
                eSpaceName, isWeb, null, false);

            // eSpaceType is cast to int, which drops any fraction. isWeb is reported as the module
            // kind, and loadingTimeMilliseconds is whatever the field holds when this runs.
            var parameters = new TelemetryParameters {
                { "server_sorting_order", (int)eSpaceType },
                { "loading_time_msec", loadingTimeMilliseconds },
                { "module_key", eSpaceKey },
                { "module_name", eSpaceName },
                { "module_kind", isWeb },
                { "application_key", applicationKey },
                { "application_name", applicationName }
            };

            SendTelemetry("applications_list_open_module", parameters);
        }

        #region IServerPageListPresenter Members

        /// <summary>
        /// Only forwards to the view, which owns the server information display.
        /// </summary>
        public void RefreshServerInfo2() {
            ((ServiceStudio.View.IApplicationListViewModule)view).RefreshServerInfo();
        }

        void IApplicationListPresenter.ClearEntries() => RefreshServerInfo2();

        public void ScrollToHome()
        {
            ((ServiceStudio.View.IApplicationListViewModule)view).ScrollToHome();
        }

        public void Clear()
        {
            // The current entries are copied into an array before allItems is emptied.
            // EnumerateCurrentItems reads allItems lazily, so without ToArray, items would end up
            // reading the emptied array.
            items = EnumerateCurrentItems().ToArray();
            allItems = Array.Empty<ServiceStudio.View.ApplicationOrModuleListEntry>();

            ((ServiceStudio.View.IApplicationListViewModule)view).RefreshServerInfo();
            ((ServiceStudio.View.IApplicationListViewModule)view).RefreshApps();
        }

        /// <summary>
        /// silent suppresses error messages and statistics telemetry. fetchFromServer chooses a
        /// server load over the local, search-filtered items.
        /// </summary>
        public void RefreshList(bool silent, bool fetchFromServer) {
            if (!topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
                return;
            
            // Only one refresh runs at a time. A call made while another is pending returns at
            // once and is not queued.
            lock (this) {
                if (isRefreshPending)
                    return;
                isRefreshPending = true;
            }
            try {

                // A null result from GetServerApplications means the server load produced nothing,
                // so the local items narrowed by the current search are used instead.
                IEnumerable<ApplicationOrModuleListEntry> installedApps = fetchFromServer ? GetServerApplications()?.ToArray() ?? FilterItems(GetItems()) : FilterItems(GetItems());
                // The page can be disposed while the fetch is in progress. Stopping here avoids
                // touching a view that no longer exists.
                if (pagePresenter.IsDisposed) {
                    return;
                }

                // The flag is true when every visible entry in the new set already belongs to the
                // current entries, as judged by entry equality in Except.
                hasNoNewVisibleEntries = installedApps.Except(EnumerateCurrentItems()).Where(it => it.IsVisible).IsNullOrEmpty();

                // Invalid entries are dropped before merging and sorting, and the result is stored
                // as an array so that later reads do not re-run the query.
                items = SortItems(installedApps.Where(it => it.IsValid)).ToArray();
                
                // Update view
                ((ServiceStudio.View.IApplicationListViewModule)view).RefreshApps();
                ((ServiceStudio.View.IApplicationListViewModule)view).RefreshRecentModules();

                // The login state is checked again because the session may have ended during the
                // fetch. Forge checks run only when the server supports Forge.
                if (topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn &&
                    topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.IsForgeSupported)
                {
                    StartForgeUpdateCheck();
                }

                NotifyEnvironmentChanged(EnvironmentChangeType.LogIn);
            }
            catch (CommunicationException e) {
                // An interrupted thread counts as a cancelled refresh rather than a server fault,
                // so no message is shown for it.
                if (!e.GetInnerExceptions().Any(it => it is ThreadInterruptedException) && !silent) {
                    Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, e.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo));
                }
                if(!silent)
                    SendListStatisticsTelemetry(false);
            }
            finally {
                // The pending flag is cleared under the same lock that set it, so a later refresh
                // can proceed even after an exception.
                lock (this) {
                    isRefreshPending = false;

                    if (!silent) {
                        SendListStatisticsTelemetry(true);
                    }
                }
            }
        }

        private void NotifyEnvironmentChanged(EnvironmentChangeType change) {
        }

        #endregion

        /// <summary>
        /// The entries the list currently holds, in order; none before the first fill.
        /// </summary>
        private sealed class EntriesIterator : IEnumerable<ApplicationOrModuleListEntry>
        {
            public ApplicationListPresenter Presenter;

            public EntriesIterator(int state)
            {
            }

            /// <summary>
            /// allItems is read each time an enumerator is requested, so every enumeration shows
            /// the array as it is at that moment.
            /// </summary>
            public IEnumerator<ApplicationOrModuleListEntry> GetEnumerator() =>
                ((IEnumerable<ApplicationOrModuleListEntry>)Presenter.allItems ?? Enumerable.Empty<ApplicationOrModuleListEntry>()).GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        /// <summary>
        /// The source entries whose name holds the text last searched for in the list, ignoring
        /// case; all of them when nothing was searched.
        /// </summary>
        private sealed class FilteredEntriesIterator : IEnumerable<ApplicationOrModuleListEntry>
        {
            public ApplicationListPresenter Presenter;
            public IEnumerable<ApplicationOrModuleListEntry> Source;

            public FilteredEntriesIterator(int state)
            {
            }

            /// <summary>
            /// The search text is read each time an enumerator is requested, so a query built
            /// earlier still follows later searches.
            /// </summary>
            public IEnumerator<ApplicationOrModuleListEntry> GetEnumerator()
            {
                string search = Presenter.pagePresenter.LastAppListSearch;
                // When searching, entries with a null name are excluded. For example, the search
                // "crm" matches "MyCRMApp".
                return (string.IsNullOrEmpty(search)
                    ? Source
                    : Source.Where(entry => entry.Name != null && entry.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)).GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }

        private IEnumerable<ApplicationOrModuleListEntry> EnumerateCurrentItems() {
            // Returns a lazy view of the entries, not a copy. Callers that need a snapshot must
            // materialize it themselves.
            return new EntriesIterator(-2) { Presenter = this };
        }
        
        #region Actions

        private void SearchForgePackages()
        {
            (searchForgePackagesAction ??= WrapAction(SearchForPackage))();
        }

        private void SearchForPackage() {
            // The browser search opens with no query text and is tagged as coming from the
            // application list, then the tab holding it is brought forward.
            topLevelPresenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.SearchForPackage(null, OpenForgeFrom.ApplicationList);
            topLevelPresenter.GetOwnerAggregatorWindow().ShowBridaNiaTab();
        }

        private void StartWalkthrough()
        {
            // A tour that is already running blocks a new one, and the user is told why.
            var isWalktorialOpen = GuidedTourControllerWrapper.Instance.IsGuidedTourRunning();
            if (isWalktorialOpen)
            {
                Runtime.Instance.ShowMessage(topLevelPresenter, (MessageId)PresenterMessageId.WalktorialRunning);
                return;
            }

            // With the feature flag on, any available guided tour may start. Otherwise an
            // invisible-type tour starts on the page presenter.
            if (FeaturesProvider.Values.PGE_SAUCE_Tutorial)
            {
                GuidedTourControllerWrapper.TryStartAnyGuidedTour(topLevelPresenter);
                return;
            }

            GuidedTourControllerWrapper.Instance.StartGuidedTour(pagePresenter, GuidedTourType.Invisible, null);
        }

        #endregion

        #region PRIVATE

        private IEnumerable<PersonalAreaInfo> GetPersonalAreas()
        {
            // The closure holds the loaded result because the loader runs inside
            // HandleCommunicationError. The method returns whatever the loader stored, or null if
            // it stored nothing.
            var closure = new PersonalAreaClosure { Presenter = this, PersonalAreas = null };

            pagePresenter.HandleCommunicationError(closure.LoadPersonalAreas);

            return closure.PersonalAreas;
        }

        private IEnumerable<ApplicationOrModuleListEntry> GetServerApplications()
        {
            var closure = new ApplicationsClosure { Presenter = this, ApplicationInfos = null };

            // ApplicationInfos stays null unless the loader sets it. A null return tells
            // RefreshList to fall back to local items.
            pagePresenter.HandleCommunicationError(closure.LoadLandingPage);
            var applications = closure.ApplicationInfos;
            if (applications == null)
            {
                return null;
            }

            // Select is deferred, so the entries are built only when the result is enumerated.
            IEnumerable<ApplicationOrModuleListEntry> installedApps = applications.Select(closure.ToListEntry);

            closure.Entries = pagePresenter.GetInstallingApplications();
            // Entries still installing are placed first, and installed applications are kept only
            // if closure.IsNotInEntries accepts them.
            if (!closure.Entries.IsEmpty()) {
                installedApps = installedApps.Where(closure.IsNotInEntries);
                return Enumerable.Concat(closure.Entries, installedApps);
            }

            return installedApps;
        }
        
        /// <summary>
        /// The entries are copied into a new array, and no sorting or action setup is applied.
        /// </summary>
        public void SetItems(IEnumerable<ApplicationOrModuleListEntry> entries) {
            items = entries.ToArray();
        }

        void IApplicationListPresenter.SetEntries(IEnumerable<ApplicationOrModuleListEntry> entries) => SetItems(entries);

        public void AddOrUpdateItem(ApplicationOrModuleListEntry entry) {
            // The lookup is by key. A match only has its Generation raised, so its other fields
            // are left as they were.
            var toUpdate = FindEntry(entry.Key);
            
            if (toUpdate != null) {
                toUpdate.Generation++;
            } else {
                ConfigureEntryActions(entry);
                // A new entry is added at the front and is not sorted until the next refresh.
                items = CollectionsExtensions.Concat(new[] { entry }, items).ToArray();
            }

            ((ServiceStudio.View.IApplicationListViewModule)view).RefreshApps();
        }

        void IApplicationListPresenter.AddEntry(ApplicationOrModuleListEntry entry) => AddOrUpdateItem(entry);

        public ApplicationOrModuleListEntry CreateListEntry(ApplicationInfo application) {
            // An application with no icon data gets Icon.Empty. Otherwise the icon is built from
            // its data together with the "ModuleBackend24" icon.
            var icon = application.Icon.IsEmpty() ? Icon.Empty : new Icon(application.Icon, "ModuleBackend24".ToIcon());
            
            // Visibility is looked up by key when the entry is created. Entries built here are
            // always marked installed and not installing.
            var listEntry = new ApplicationOrModuleListEntry(application.Key, application.ApplicationKind, application.Name, application.Description, icon, ApplicationVisibility.IsApplicationVisible(application.Key), application.ForgeBaseVersion) {
                FrontOfficeEspaceName = application.FrontOfficeESpaceName,
                BackOfficeEspaceName = application.BackOfficeESpaceName,
                IsIsolated = application.IsIsolated,
                IsInstalled = true,
                IsInstalling = false,
                ApplicationInfo = application
            };

            ConfigureEntryActions(listEntry);
            
            return listEntry;
        }

        ApplicationOrModuleListEntry IApplicationListPresenter.GetEntryForApplication(ApplicationInfo application) => CreateListEntry(application);

        private void ConfigureEntryActions(ApplicationOrModuleListEntry entry)
        {
            // The closure ties the entry to this presenter so the default action knows which entry
            // to act on.
            var closure = new EntryClosure { Entry = entry, Presenter = this };

            closure.Entry.DefaultAction = new InteractionItem("delete_application_DefaultAction")
            {
                Text = StringResources.LookupString(93379),
                Action = closure.OpenIfInstalled
            };
            // Any earlier secondary actions are replaced by an empty sequence.
            closure.Entry.Actions = Enumerable.Empty<InteractionItem>();
        }

        private IEnumerable<ApplicationOrModuleListEntry> FilterItems(IEnumerable<ApplicationOrModuleListEntry> source) {
            return new FilteredEntriesIterator(-2) { Presenter = this, Source = source };
        }

        private IEnumerable<ServiceStudio.View.ApplicationOrModuleListEntry> SortItems(IEnumerable<ServiceStudio.View.ApplicationOrModuleListEntry> installedApps) {
            // Current entries come first and only the new entries they lack are added, before
            // EntryComparer orders them all. Entries already held therefore stay even when the
            // fresh set no longer contains them.
            return Enumerable.Concat(EnumerateCurrentItems(), installedApps.Except(EnumerateCurrentItems())).OrderBy(it => it, EntryComparer.Instance);
        }

        private void TrackListMetrics(double serverSortingTime, double appsCount, double appsFromBundlesCount)
        {
            // The solo count is the total minus the bundle count. For example, 10 applications
            // with 4 from bundles gives 6.
            var parameters = new TelemetryParameters {
                { "server_sorting_time", (int)serverSortingTime },
                { "total_applications_count", (int)appsCount },
                { "total_module_count_bundle", (int)appsFromBundlesCount },
                { "total_module_count_solo", (int)appsCount - appsFromBundlesCount }
            };
            Statistics.Generic("server_applications_list", parameters);
        }

        private void OnForgeUpdatesLoaded(Task<ForgeUpdatesState> task) {
            // A failed task is turned into an error state with an empty update list, so the view
            // always receives a list.
            if (task.IsFaulted) {
                forgeUpdates = new ForgeUpdatesState() {
                    hadCommunicationError = true,
                    updatesList = Array.Empty<AppForgeUpdateItem>()
                };
            }
            else {
                this.forgeUpdates = task.Result;
            }

            lock (syncLock) {
                // A null view gives null, and null != false is true, so the method returns both
                // when there is no view and when it is disposed.
                if (view?.IsDisposed != false) {
                    return;
                }

                ((ServiceStudio.View.IApplicationListViewModule)view).RefreshForgeUpdates();
            }
        }

        private void ShowCreationWizard() => this.pagePresenter.ShowApplicationCreationWizard();
        private void StartTour() => this.StartWalkthrough();

        internal class EntryComparer : IComparer<ApplicationOrModuleListEntry> {
            private static EntryComparer instance;

            /// <summary>
            /// The shared comparer is created on first access and reused afterwards.
            /// </summary>
            public static EntryComparer Instance {
                get {
                    if (instance == null) {
                        instance = new EntryComparer();
                    }

                    return instance;
                }
            }

            public int Compare(ApplicationOrModuleListEntry x, ApplicationOrModuleListEntry y)
            {
                // Entries with equal keys count as the same position, whatever their other fields.
                if (x.Key == y.Key) return 0;

                // Installing entries come before all others, the most recently started first. For
                // example, an installation started at 10:05 sorts before one started at 10:00.
                if (x.IsInstalling && y.IsInstalling) {
                    return y.InstallationStart.CompareTo(x.InstallationStart);
                }
                else if (x.IsInstalling) {
                    return -1;
                }
                else if (y.IsInstalling) {
                    return 1;
                }
            
            
                // The New, Install Application and Checkout entries come next, in that order,
                // ahead of every named entry.
                if (x.Key == FixedKeys.Key_New) return -1;
                if (y.Key == FixedKeys.Key_New) return 1;
            
                if (x.Key == FixedKeys.Key_InstallApplication) return -1;
                if (y.Key == FixedKeys.Key_InstallApplication) return 1;
            
                if (x.Key == FixedKeys.Key_Checkout) return -1;
                if (y.Key == FixedKeys.Key_Checkout) return 1;

                // All other entries are ordered by name using string.CompareTo.
                return x.Name.CompareTo(y.Name);
            }
        }
        #endregion

        [Serializable]
        internal sealed class ApplicationListDelegates {
            public static Func<string, bool> NonBlankFilter;
            public static Func<ServiceStudio.View.ApplicationOrModuleListEntry, ObjectKey> KeySelector;
            public static Func<ServiceStudio.View.ApplicationOrModuleListEntry, string> KeyTextSelector;
            public static Func<ApplicationOrModuleListEntry, ApplicationOrModuleListEntry> IdentitySelector;
            public static Func<RecentItemInfo, bool> ApplicationKeyFilter;
            public static Func<RecentItemInfo, DateTime> LastOpenedDateSelector;
            public static Func<ServiceStudio.View.ApplicationOrModuleListEntry, bool> ForgeVersionFilter;
            public static Func<ApplicationOrModuleListEntry, ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo> ForgeUpdateInfoSelector;
            public static Func<ApplicationOrModuleListEntry, ObjectKey> EntryKeySelector;
            public static Func<ApplicationOrModuleListEntry, bool> InstallableFilter;
            public static Func<ApplicationOrModuleListEntry, bool> VisibleFilter;
            public static Func<ApplicationOrModuleListEntry, bool> ValidFilter;
            public static Func<Exception, bool> ThreadInterruptFilter;
            public static Action<ApplicationOrModuleListEntry> VisibilityRefresher;
            public static Func<ApplicationOrModuleListEntry, ApplicationOrModuleListEntry> SelfOrderKey;
            public static readonly ApplicationListDelegates Instance = new ApplicationListDelegates();
            public ApplicationListDelegates() {
                
            }
            /// <summary>
            /// A string of only whitespace counts as blank because it is trimmed before the check.
            /// </summary>
            internal bool IsNonBlank(string value) => value != null && !StringUtils.IsEmpty(value.Trim());
            internal ObjectKey GetKey(ApplicationOrModuleListEntry entry) => entry.Key;
            internal string GetKeyText(ApplicationOrModuleListEntry entry) => entry.Key.ToString();
            internal ApplicationOrModuleListEntry Identity(ApplicationOrModuleListEntry entry) => entry;
            internal bool HasApplicationKey(RecentItemInfo item) => item.ApplicationKey != null;
            internal DateTime GetLastOpenedDate(RecentItemInfo item) => item.LastOpenedDate;
            /// <summary>
            /// A ForgeBaseVersion of -1 marks an entry with no Forge base version.
            /// </summary>
            internal bool HasForgeVersion(ApplicationOrModuleListEntry entry) => entry.ForgeBaseVersion != -1;
            internal ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo ToForgeUpdateInfo(ApplicationOrModuleListEntry entry) => new ForgeApplicationsUpdateProvider.ForgeAppUpdateInfo(entry.Key, entry.ForgeBaseVersion);
            internal ObjectKey GetKeyOfEntry(ApplicationOrModuleListEntry entry) => entry.Key;
            /// <summary>
            /// An entry passes only when it is visible, valid and installed all at once.
            /// </summary>
            internal bool IsInstalledAndValid(ApplicationOrModuleListEntry entry) => entry.IsVisible && entry.IsValid && entry.IsInstalled;
            internal bool IsVisible(ApplicationOrModuleListEntry entry) => entry.IsVisible;
            internal bool IsValid(ApplicationOrModuleListEntry entry) => entry.IsValid;
            internal bool IsThreadInterrupt(Exception exception) => exception is ThreadInterruptedException;
            /// <summary>
            /// Visibility is looked up again by key and written back onto the entry.
            /// </summary>
            internal void RefreshVisibility(ApplicationOrModuleListEntry entry) => entry.IsVisible = ApplicationVisibility.IsApplicationVisible(entry.Key);
            internal ApplicationOrModuleListEntry SelfOrderKey2(ApplicationOrModuleListEntry entry) => entry;
        }
        internal sealed class AreaNameFilter {
            /// <summary>
            /// The area name that MatchesAreaName compares against, using string equality.
            /// </summary>
            public string AreaName;
            public AreaNameFilter() {
                
            }
            internal bool MatchesAreaName(PersonalAreaInfo area) => area.AreaName == AreaName;
        }
        internal sealed class KeyFilter {
            /// <summary>
            /// The key that MatchesKey compares entries against, using key equality.
            /// </summary>
            public ObjectKey TargetKey;
            public KeyFilter() {
                
            }
            internal bool MatchesKey(ApplicationOrModuleListEntry entry) => entry.Key == TargetKey;
        }
        internal sealed class NameFilter {
            /// <summary>
            /// The name that MatchesName compares entries against; the comparison is exact and
            /// case-sensitive.
            /// </summary>
            public string TargetName;
            public NameFilter() {
                
            }
            internal bool MatchesName(ApplicationOrModuleListEntry entry) => entry.Name == TargetName;
        }
        internal sealed class EntryHelpClosure {
            public ApplicationOrModuleListEntry TargetEntry;
            public EntryHelpClosure() {
                
            }
            /// <summary>
            /// TargetEntry must be set before this predicate runs, because its key is read on every
            /// call.
            /// </summary>
            internal bool MatchesEntryKey(ApplicationOrModuleListEntry entry) => entry.Key == TargetEntry.Key;
        }
        internal sealed partial class ApplicationItemMapper {
            /// <summary>
            /// Recent items and the owning presenter, both set by the creator before the mapper is
            /// used.
            /// </summary>
            public IEnumerable<RecentItemInfo> RecentItems;
            public ApplicationListPresenter Owner;
            public ApplicationItemMapper() {
                
            }
        }
    }
}
