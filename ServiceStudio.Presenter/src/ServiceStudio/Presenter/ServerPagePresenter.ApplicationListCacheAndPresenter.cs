/*
 * Saves an application's PWA flag, keeps a small array-backed cache of application and module list
 * entries, and drives the application list view. The list presenter attaches its handlers to the
 * view's events in the constructor and then calls view.Load. From then on the view pulls state
 * objects for server info, apps, recent modules and Forge updates through those callbacks instead
 * of being handed data. Those state builders read the current items, the user settings and the
 * page presenter's server name, address and last search. Settings changes start refreshes, and
 * user actions are sent as telemetry under one shared event prefix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using Strings = ServiceStudio.Properties.Strings;

namespace ServiceStudio.Presenter
{
    internal partial class ServerPagePresenter
    {
        internal partial class ApplicationDetailsPresenter
        {
            private async void UpdatePwa(bool isEnabled)
            {
                // An application with no modules is rejected before any save is tried. The user
                // gets an error, the status is set to failed, and the view is notified directly
                // because this early return skips the finally block below.
                if (!HasModules(ApplicationInfo))
                {
                    ShowPwaError(Strings.PWA_NoPublishedError_Title, Strings.PWA_NoPublishedError_Message, PresenterMessageId.PWA_NoPublishedError);
                    pwaStatus = PwaStatus.CouldNotStorePwa;
                    applicationDetailsView.ApplicationDetailsChanged();
                    return;
                }
                try
                {
                    var isSaved = await RunInBackgroundAsync(isEnabled);
                    // Telemetry is sent, the cached flag changes and the status reports a correct
                    // store only when both the save and the settings apply succeed. Otherwise the
                    // status reports the failure and isPwaEnabled keeps its old value.
                    if (isSaved && ApplySettings())
                    {
                        var eventName = "UpdatePWASettings";
                        var val = new TelemetryParameters
                        {
                            { "Application Name", ApplicationInfo.Name },
                            { "Application Key", ApplicationInfo.Key.AsGuid },
                            { "PWA", isEnabled }
                        };
                        // The event records the application name and key along with the new flag
                        // value, so a later change can be traced to a specific application.
                        SSTelemetry.SystemEvent.Change(eventName, null, null, null, val);

                        isPwaEnabled = isEnabled;
                        pwaStatus = PwaStatus.StoredPwaCorrectly;
                    }
                    else
                    {
                        pwaStatus = PwaStatus.CouldNotStorePwa;
                    }
                }
                catch (Exception ex)
                {
                    // The message holds the full exception text, stack trace included, because
                    // ex.ToString is used rather than ex.Message.
                    ShowPwaError(Strings.PWA_Error_Title, ex.ToString(), PresenterMessageId.PWA_Error);
                    pwaStatus = PwaStatus.CouldNotStorePwa;
                }
                finally
                {
                    // This runs on success, on a failed save and after an exception, so the view
                    // re-reads the PWA status in every case. That matters here because the method
                    // is async void and no caller can observe its result.
                    applicationDetailsView.ApplicationDetailsChanged();
                }
            }
        }

        /// <summary>
        /// Wraps one array of list entries. Lookups scan it linearly, and writes either replace the
        /// whole array or overwrite a slot in place.
        /// </summary>
        private class ApplicationListCache
        {
            private ApplicationOrModuleListEntry[] entries = Array.Empty<ApplicationOrModuleListEntry>();

            public ApplicationOrModuleListEntry[] GetEntries()
            {
                // Returns the live array, not a copy, so an in-place replacement made by
                // UpsertEntry shows up in arrays already handed out.
                return entries;
            }

            public void SetEntries(ApplicationOrModuleListEntry[] newEntries)
            {
                entries = newEntries;
            }

            public void UpsertEntry(ApplicationOrModuleListEntry entry)
            {
                if (entry == null)
                    return;

                // A null array gives -1, so nothing is written. A key that is not found is also
                // ignored, which means this only replaces an existing entry and never appends a
                // new one.
                int index = entries?.IndexOf(existing => existing.Key == entry.Key) ?? -1;

                if (index == -1)
                    return;
                // The slot is overwritten in place; the array reference itself does not change.
                entries[index] = entry;
            }

            public ApplicationOrModuleListEntry FindByName(String name)
            {
                // Single throws when no entry or more than one entry has the name, so callers must
                // know the name occurs exactly once.
                return entries.Single(entry => entry.Name == name);
            }

            public ApplicationOrModuleListEntry? FindByKey(ObjectKey key)
            {
                // This returns null when no key matches. When several entries match, the first one
                // wins.
                return entries.FirstOrDefault(entry => entry.Key == key);
            }

            public bool HasNoEntries()
            {
                // This is true only for an empty array. A null array gives false.
                return entries?.IsEmpty() ?? false;
            }

            public void Clear2()
            {
                // A new empty array is assigned, so arrays obtained earlier from GetEntries keep
                // their old contents.
                entries = Array.Empty<ApplicationOrModuleListEntry>();
            }
        }

        internal sealed partial class ApplicationListPresenter : IApplicationListPresenter, IServerPageListPresenter, IBasePresenter, IDisposable
        {
            /// <summary>
            /// This static counter grows by one for each presenter constructed and is sent as the
            /// session-id in selection telemetry.
            /// </summary>
            private static int instanceCount = 0;

            private IApplicationListView view;

            private readonly String id;

            private readonly ITopLevelPresenter topLevelPresenter;
            private readonly IServerPagePresenter pagePresenter;

            private bool isRefreshPending;
            private bool isRefreshRunning;

            /// <summary>
            /// Caps how many recent modules GetRecentModulesState returns.
            /// </summary>
            private const int MaxRecentModules = 6;

            private IForgeApplicationsUpdateProvider forgeUpdatesProvider;
            private ForgeUpdatesState forgeUpdates;
            private VersionFormatter versionFormatter;

            private ApplicationOrModuleListEntry[] allItems;
            private ApplicationOrModuleListEntry[] items;

            private Action? openDownloadAction;
            private Action? refreshAction;
            private Action? searchForgePackagesAction;
            /// <summary>
            /// True when the last list fetched held no visible entry beyond those already shown.
            /// </summary>
            private bool hasNoNewVisibleEntries;
            /// <summary>
            /// Sent with the open-module telemetry as loading_time_msec.
            /// </summary>
            private long loadingTimeMilliseconds;

            /// <summary>
            /// This is 0 when idle and 1 while an application selection is being handled. It is
            /// only changed through Interlocked calls in OnApplicationSelected.
            /// </summary>
            private int selectionInProgress;

            private const string NewApplicationName = "New Application";
            private const string NewApplicationDescription = "Create a New Application";
            private const string InstallFromForgeName = "Install from Forge";
            private const string InstallFromForgeDescription = "Install an Application from the Forge";
            private const string TutorialName = "Build an App in 5 min tutorial";

            /// <summary>
            /// Synchronizes access to write operations (Dispose)
            /// to prevent access to a disposed element. This lock was added as a temporary solution to prevent a crash when
            /// exiting the app while inside ServerPagePresenter's ctor.
            /// </summary>
            private readonly object syncLock = new object();

            public event Action<ApplicationOrModuleListEntry>? ApplicationListEntryChanged
            {
                add
                {
                }

                remove
                {
                }
            }

            /// <summary>
            /// List of apps that match the search box criteria.
            /// </summary>
            public IEnumerable<ApplicationOrModuleListEntry> GetItems()
            {
                return items;
            }

            /// <summary>
            /// Concrete list of apps
            /// </summary>
            public IEnumerable<ApplicationOrModuleListEntry> GetAllItems()
            {
                return allItems;
            }

            #region IServerPageListPresenter

            IView IServerPageListPresenter.View => view;

            string IBasePresenter.Id => id;

            /// <summary>
            /// SingleOrDefault returns null when nothing matches but throws if two visible items
            /// share the key. Only the filtered items from GetItems are searched, not allItems.
            /// </summary>
            public ApplicationOrModuleListEntry? FindEntry(ObjectKey key)
              => GetItems().SingleOrDefault(entry => entry.Key == key);

            public ApplicationOrModuleListEntry? FindEntry(String name)
              => GetItems().SingleOrDefault(entry => entry.Name == name);

            #endregion

            private IEnumerable<PersonalAreaInfo> AddCurrentUserArea(IEnumerable<PersonalAreaInfo> areas)
            {
                // Example: with areas for "dev1" only and the logged-in user "dev2", the result is
                // dev1's area plus a new area named and owned by "dev2". When "dev2" is already
                // present, the input is returned unchanged.
                string userName = topLevelPresenter.ServerCommunicationsProvider.LoginInfo.UserName;

                if (areas.Where(area => area.AreaName == userName).CountBiggerThan(0))
                    return areas;

                return areas.Concat(new[] { new PersonalAreaInfo { AreaName = userName, OwnerName = userName } });
            }

            /// <summary>
            /// Constructor.
            /// </summary>
            public ApplicationListPresenter(string id, IServerPagePresenter serverPagePresenter, IApplicationListView serverPageView, IForgeApplicationsUpdateProvider forgeApplicationsUpdateProvider)
            {
                this.id = id;
                instanceCount++;

                // The same object is stored through two interfaces: one gives access to server
                // communications, the other to the page's server name, address and last search.
                topLevelPresenter = serverPagePresenter;
                pagePresenter = serverPagePresenter;

                view = serverPageView;
                view.GetServerInfo += GetServerInfoState;
                view.GetAppsInfo += GetAppsState;
                view.GetRecentModulesInfo += GetRecentModulesState;
                view.GetForgeUpdatesInfo += GetForgeUpdatesState;
                view.SearchModules += RunOpenFromEnvironment;
                view.ShowEnvironmentDialog += ShowLogin;
                view.ModuleSelected += TrackOpenEspace;
                view.ApplicationSelected += OnApplicationSelected;
                view.ForgeAppUpdateClicked += MarkAppUpdated;
                view.RetryClicked += RefreshForgeCache;
                view.CustomResourceRequested += ResolveEntryIcon;
                view.SearchChanged += OnSearchChanged;
                view.NotificationsBellClicked += TrackListMetrics;
                view.IsLoggedIn = topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn;
                view.ServerName = pagePresenter.ServerName;
                view.ServerAddress = pagePresenter.ServerAddress;
                view.NewAppKey = FixedKeys.Key_New.ToString();

                Settings.Instance.PropertyChanged += OnSettingsPropertyChanged;

                forgeUpdatesProvider = forgeApplicationsUpdateProvider;
                forgeUpdates = new ForgeUpdatesState { hadCommunicationError = false, updatesList = Array.Empty<AppForgeUpdateItem>() };
                versionFormatter = new VersionFormatter();

                // Load comes last, so any callback it triggers finds the handlers attached and
                // forgeUpdates and versionFormatter already set.
                view.Load();
            }

            private void OnSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
            {
                // Only these two settings are handled; changes to any other property are ignored.
                switch (e.PropertyName)
                {
                    case nameof(Settings.ShowForgeNotifications):
                        {
                            RefreshServerInfo2();
                            break;
                        }
                    case nameof(Settings.ShowAllApplications):
                        {
                            RefreshList(true, false);
                            break;
                        }
                }
            }

            public void Dispose()
            {
                view.GetServerInfo -= GetServerInfoState;

                // The view is disposed under the same lock the constructor-exit case relies on, so
                // disposal does not overlap another guarded write.
                lock (syncLock)
                {
                    view.Dispose();
                }

                Settings.Instance.PropertyChanged -= OnSettingsPropertyChanged;
            }

            #region View Callbacks

            private ViewResource ResolveEntryIcon(string key, params string[] args)
            {
                // When no visible entry has the key, or the entry has no icon, Model.Icon.Empty is
                // used. The extra args are not read.
                return (FindEntry(ObjectKey.Parse(key))?.Icon ?? Model.Icon.Empty).ToViewResource();
            }

            private void OnSearchChanged(String search)
            {
                // The stored text comes back to the view as searchFilter through
                // GetServerInfoState.
                pagePresenter.LastAppListSearch = search;
            }

            #endregion

            #region Application Tile List FormatterGetter

            private String BuildEntryDescription(ApplicationOrModuleListEntry item)
            {
                // Entries that EnumerateCurrentItems yields with the same key show their plain
                // description. Any other entry gets the Online Only label plus an optional
                // Protected Segment tag.
                if (EnumerateCurrentItems().Any(current => current.Key == item.Key))
                {
                    return item.Description!;
                }

                bool isDescriptionEmpty = String.IsNullOrEmpty(item.Description);

                List<String> parts = new List<string>
                {
                    // This is the Online Only tag and it should not be translated
                    $"{item.Name} (Online Only)"
                };

                parts.Add(item.Description!);

                if (!Settings.Instance.AllowProtectedESpacesAndExtensions(item.Key) && SegmentationHelper.IsProtected(item.Key))
                {
                    // The leading space appears only when there is a description. Example: name
                    // "Sales", description "CRM", protected gives "Sales (Online Only)", "CRM" and
                    // " (Protected Segment)" on separate lines. With an empty description the tag
                    // line is "(Protected Segment)" and the empty description line is dropped.
                    parts.Add($"{(!isDescriptionEmpty ? " " : String.Empty)}(Protected Segment)");
                }

                //We remove empty strings and chain the remaining ones
                return parts.Where(part => !String.IsNullOrEmpty(part)).StrCat(Environment.NewLine).TrimEnd(Environment.NewLine.ToCharArray());
            }

            #endregion

            #region Wrappers to set ViewState

            private ApplicationListAppsState GetAppsState()
            {
                // Recent modules are read once and shared by every item the mapper produces, so
                // each tile can be checked against the recent list.
                var mapper = new ApplicationItemMapper
                {
                    Owner = this,
                    RecentItems = ServiceStudio.UserSettings.Settings.Instance.GetRecentModules(pagePresenter.ServerAddress, false)
                };
                return new ApplicationListAppsState
                {
                    applicationsList = GetItems().Select(mapper.ToApplicationItem).ToArray(),
                };
            }

            private ApplicationListRecentModulesState GetRecentModulesState()
            {
                // ToDictionary throws on a repeated key, so the visible items must have distinct
                // keys.
                var mapper = new ModuleItemMapper { EntriesByKey = GetItems().ToDictionary(entry => entry.Key.ToString(), entry => entry) };
                // Only recent modules with an application key and a matching visible entry are
                // kept. They are sorted newest first and cut to six.
                var recentModules = ServiceStudio.UserSettings.Settings.Instance.GetRecentModules(pagePresenter.ServerAddress, false)
                    .Where(recent => recent.ApplicationKey != null)
                    .Where(mapper.HasEntry)
                    .OrderByDescending(recent => recent.LastOpenedDate)
                    .Take(MaxRecentModules);

                return new ApplicationListRecentModulesState
                {
                    recentModulesList = recentModules.Select(mapper.ToModuleItem).ToArray(),
                };
            }

            private void StartForgeUpdateCheck()
            {
                // ContinueWith with no options runs OnForgeUpdatesLoaded after the check finishes,
                // whether it succeeded, faulted or was cancelled.
                CheckForgeUpdatesAsync().ContinueWith(OnForgeUpdatesLoaded);
            }

            private ForgeUpdatesState GetForgeUpdatesState()
            {
                // Until a check completes, this is the state set in the constructor: no
                // communication error and an empty update list.
                return forgeUpdates;
            }

            private ApplicationListServerInfoState GetServerInfoState()
            {
                // Forge updates are shown only when the user setting is on and the server's
                // application management service supports the Forge.
                bool show = ServiceStudio.UserSettings.Settings.Instance.ShowForgeNotifications && topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.IsForgeSupported;
                return new ApplicationListServerInfoState
                {
                    isLoggedIn = topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn,
                    serverName = pagePresenter.ServerName,
                    serverAddress = pagePresenter.ServerAddress,
                    searchFilter = pagePresenter.LastAppListSearch,
                    isForgeUpdatesEnabled = show
                };
            }

            #endregion

            #region View event handlers

            private void InvokeEntryDefaultAction(String key)
            {
                ApplicationOrModuleListEntry? entry = FindEntry(ObjectKey.Parse(key));
                if (entry == null)
                    return;
                // Nothing happens when the key matches no visible entry or the entry has no
                // default action.
                entry.DefaultAction?.Action.Invoke();
            }

            private void OnApplicationSelected( string applicationKey, string name,
                                        double moduleCount, double width, double x, double y,
                                        string source,
                                        double maxModuleCountX, double maxModuleCountY )
            {
                // We ignore any other attempt if one aggregation button is already being invoked.
                if (Interlocked.CompareExchange(ref selectionInProgress, 1, 0) == 1)
                    return;

                try
                {
                    InvokeEntryDefaultAction(applicationKey);
                    SendApplicationSelectedTelemetry(applicationKey, name, moduleCount, width, x, y, source, maxModuleCountX, maxModuleCountY, "OpenApplication");
                }
                finally
                {
                    // Resetting in finally keeps a throwing default action from blocking every
                    // later selection.
                    Interlocked.Exchange(ref selectionInProgress, 0);
                }
            }

            private void SendApplicationSelectedTelemetry( string applicationKey, string name,
                                        double moduleCount, double width, double x, double y,
                                        string source,
                                        double maxModuleCountX, double maxModuleCountY,
                                        string action )
            {
                // The double values are cast to int, which truncates toward zero. For example, an
                // x of 12.9 is sent as 12.
                var parameters = new TelemetryParameters
                {
                    { "x", (int) x },
                    { "y", (int) y }, 
                    { "width", (int) width },
                    
                    { "max-module-count-x", (int) maxModuleCountX }, 
                    { "max-module-count-y", (int) maxModuleCountY }, 
                    
                    { "module-count", (int) moduleCount },
                    
                    { "session-id", instanceCount },
                    { "source", source},
                    { "application-key", applicationKey },
                    { "name", name },
                    { "action", action }
                };

                SendTelemetry( "UI/ApplicationSelected", parameters );
            }

            #endregion

            #region Refresh methods

            /// <summary>
            /// This method updates the context and rebuilds the list of "top" (recent) apps in such a way that
            /// the UI tester can both log actions and verify the current state of the page.
            /// </summary>
            private void SendListStatisticsTelemetry(bool is16x9Enabled)
            {
                // Entries that are still installing are left out of the count.
                var installedItems = GetItems()?.Where( entry => !entry.IsInstalling );

                var data = new TelemetryParameters
                {
                    { "page-name", "AppListPage" }, 
                    { "source", IsFreshLogin() },
                    { "count", installedItems.Count() }, 
                    { "16x9Enabled", is16x9Enabled }
                };

                SendTelemetry( "UI/AppPageNav/PageLoaded", data );
            }

            #endregion

            private void SendTelemetry( string eventName, TelemetryParameters parameters )
            {
                // The given name is appended to a fixed prefix. For example,
                // "UI/ApplicationSelected" is sent as
                // "UI/AppPageNav/AppListPage/UI/ApplicationSelected".
                SSTelemetry.Statistics.Generic($"UI/AppPageNav/AppListPage/{eventName}", parameters, null, null);
            }
        }
    }
}
