/*
 * Shows one application's details page: it holds the current ApplicationInfo, builds a list entry
 * for each accessible module (keyed by module key), and gives each entry a type, a default action
 * and further actions. Refreshes go through RefreshList, which may fetch the info and dependency
 * entries from the server and then applies them under lockAsync through
 * ApplicationEntriesRefresher, which rebuilds the module entries and the application's header
 * entry. Only after that is the view told of the change. Small nested scope classes hold the state
 * that the delegates passed to logger.LockWithTrace and to InteractionItem actions need. While the
 * refreshing flag is set through SetRefreshFlag, both RefreshList and RefreshEntryDetails do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter
{
    /// <summary>
    /// Presenter for the application details view.
    /// </summary>
    internal partial class ApplicationDetailsPresenter
    {
        // Held while a list refresh runs, so overlapping refreshes collapse into one.
        private readonly object lockSync = new object();
        // Guards the replacement of the application info and of the entries.
        private readonly object lockAsync = new object();
        // Guards reading the entries from the view's handlers.
        private readonly object entriesLock = new object();
        // Set while an edit of the application is being saved.
        private bool refreshing;
        private string currentPageName;
        private bool isDistributionPanelSelected;

        /// <summary>
        /// The tab of the details page the user is on; the distribution tab is remembered so a
        /// refresh reselects it.
        /// </summary>
        private string SelectedTab
        {
            get => currentPageName;
            set
            {
                currentPageName = value;
                // The flag is recomputed on every set, so it always matches the tab name just
                // stored; any other tab name clears it.
                isDistributionPanelSelected = value == StringResources.LookupString(95315);
            }
        }

        // Applications created from a sample, as the settings record them by key.
        private bool IsSampleBasedApplication => ApplicationInfo != null && Settings.Instance.SampleBasedApplicationsAppKeys.Contains(ApplicationInfo.Key.AsGuid.ToString());

        // Shown as development-purpose when this build is a development one.
        private bool IsDevelopmentPurpose => RuntimeImplementation.IsDevelopmentBuild();

        /// <summary>
        /// Carries the value for SetRefreshFlag, so the delegate run under lockAsync needs no
        /// closure.
        /// </summary>
        private sealed class DetailsFlagScope
        {
            public ApplicationDetailsPresenter Owner;
            public bool Value;

            /// <summary>
            /// Despite its name, this writes the refreshing field, which RefreshList and
            /// RefreshEntryDetails both check.
            /// </summary>
            internal void ApplyInstalledFlag() => Owner.refreshing = Value;
        }

        private sealed class ApplicationChangeScope
        {
            public ApplicationDetailsPresenter Owner;
            public ApplicationInfo NewInfo;

            /// <summary>
            /// Replacing the info and refreshing the header happen together, so no reader holding
            /// lockAsync sees new info with an old header.
            /// </summary>
            internal void ApplyInfoAndRefresh()
            {
                Owner.ApplicationInfo = NewInfo;
                Owner.RefreshEntryDetails();
            }
        }

        /// <summary>
        /// Applies what a refresh fetched; with nothing fetched, the held data is reapplied.
        /// </summary>
        private sealed class ApplicationEntriesRefresher
        {
            public ApplicationDetailsPresenter Owner;
            public IDictionary<string, ApplicationOrModuleListEntry> Entries;
            public ApplicationInfo NewInfo;

            internal void ApplyEntries()
            {
                // A null field means nothing was fetched, so the held value is kept rather than
                // cleared.
                if (NewInfo != null)
                {
                    Owner.ApplicationInfo = NewInfo;
                }
                if (Entries != null)
                {
                    Owner.allEntries = Entries;
                }
                // Module entries and the header are rebuilt on every refresh, including when
                // nothing new was fetched.
                Owner.BuildModuleEntries();
                Owner.RefreshEntryDetails();
            }
        }

        /// <summary>
        /// Holds the dictionary that BuildModuleEntries fills, so the Where filter and the Apply
        /// step can be passed as method groups.
        /// </summary>
        private sealed class ModuleAccessChecker
        {
            public ApplicationDetailsPresenter Owner;
            public Dictionary<string, ApplicationOrModuleListEntry> Entries;

            // Protected modules are listed only when the settings unlock them.
            internal bool IsModuleAccessible(ModuleInfo moduleInfo) =>
                !Owner.IsModuleProtected(moduleInfo) || Settings.Instance.AllowProtectedESpacesAndExtensions(moduleInfo.Key);

            /// <summary>
            /// The indexer assignment means a second module with the same key string replaces the
            /// first rather than throwing.
            /// </summary>
            internal void AddModuleEntry(ModuleInfo moduleInfo) => Entries[moduleInfo.Key.ToString()] = Owner.CreateModuleEntry(moduleInfo);
        }

        /// <summary>
        /// The actions offered on an entry of the details page.
        /// </summary>
        private sealed class ActionBuildScope
        {
            public ApplicationDetailsPresenter Owner;
            public ApplicationOrModuleListEntry Entry;

            /// <summary>
            /// The owning application's name is passed along, so the module opens in the context of
            /// the application it belongs to.
            /// </summary>
            internal void OpenApplicationSpace() => Owner.serverPagePresenter.OpenESpace(Entry, Entry.OwnerApplicationName);

            // Extensions open like modules; no separate integration tool is started.
            internal void OpenIntegrationStudioExtension() => Owner.serverPagePresenter.OpenESpace(Entry, Entry.OwnerApplicationName);

            internal void SelectEntry() => Owner.SetBackOfficeSpace(Entry);

            /// <summary>
            /// Removes the module from the application, using the module kind that ToModuleKind
            /// maps from the entry's item kind.
            /// </summary>
            internal void DeselectEntry() => Owner.DeleteModule(Entry, Owner.ToModuleKind(Entry.ItemKind));

            internal void InstallEntry() => Owner.MoveModule(Entry);

            internal void ShowInstalledModules() => Owner.serverPagePresenter.ShowApplicationModules(Entry.Key, Entry.Name, false);
        }

        /// <summary>
        /// Passes the same presenter as both arguments of the toolbar command.
        /// </summary>
        private sealed class AddRemoveReferencesRunner
        {
            public IAggregatorPresenter Presenter;

            internal void RunAddRemoveReferences() => AddRemoveReferencesCommands.AddRemoveReferencesFromToolBar.Instance.Execute(Presenter, Presenter);
        }

        private sealed class ApplicationInfoFetcher
        {
            public ApplicationDetailsPresenter Owner;
            public MessageDefinition Message;

            /// <summary>
            /// Always reads the key and name of the currently held info, so ApplicationInfo must be
            /// set before this runs.
            /// </summary>
            internal ApplicationInfo FetchApplicationInfo() =>
                Owner.serverPagePresenter.GetApplicationInfoFromServer(Owner.ApplicationInfo.Key, Owner.ApplicationInfo.Name, true);
        }

        /// <summary>
        /// Saves the changed application; the server's message, when the save fails, is kept on the
        /// fetcher for the error shown to the user.
        /// </summary>
        private sealed class ApplicationCreateOrUpdater
        {
            public ApplicationInfoFetcher Fetcher;
            public ApplicationInfo UpdatedInfo;

            internal bool CreateOrUpdate()
            {
                // EditApplication reports failure by returning a message; a null message means the
                // edit succeeded.
                Fetcher.Message = ApplicationCommands.EditApplication(Fetcher.Owner.topLevelPresenter, UpdatedInfo, out _, out _);
                return Fetcher.Message == null;
            }

            internal void ApplyUpdatedInfo()
            {
                // Only the module entries are rebuilt here; the header entry is refreshed only
                // when RefreshEntryDetails runs later.
                Fetcher.Owner.ApplicationInfo = UpdatedInfo;
                Fetcher.Owner.BuildModuleEntries();
            }
        }

        private void SetRefreshFlag(bool value)
        {
            var scope = new DetailsFlagScope { Owner = this, Value = value };
            // Taken under lockAsync, so the flag cannot flip in the middle of an entries swap done
            // by ApplicationEntriesRefresher or ApplicationChangeScope.
            logger.LockWithTrace(StringResources.LookupString(95796), lockAsync, scope.ApplyInstalledFlag);
        }

        private void ReplaceApplicationInfo(ApplicationInfo newInfo)
        {
            var scope = new ApplicationChangeScope { Owner = this, NewInfo = newInfo };
            // Only the swap runs under the lock; the view notification and the environment event
            // below run after it is released.
            logger.LockWithTrace(StringResources.LookupString(95863), lockAsync, scope.ApplyInfoAndRefresh);
            applicationDetailsView.ApplicationDetailsChanged();
            OnEnvironmentChanged(EnvironmentChangeType.AppSection);
        }

        /// <summary>
        /// Handle the default action of an entry.
        /// </summary>
        /// <param name="entry">The entry</param>
        private static void InvokeDefaultAction(ApplicationOrModuleListEntry entry)
        {
            // Runs the item that ConfigureEntry stored as default, which is the first item
            // BuildInteractionItems built for the entry.
            entry.DefaultAction.Action();
        }

        private void RunPrimaryAction(ApplicationOrModuleListEntry entry)
        {
            // Actions excludes the default item, so index 0 here is the second built item. For an
            // end-user module that is not home, where every condition holds, the built list is
            // open, select, deselect, install; open is the default, and this runs select. With no
            // actions, nothing runs and the view is not notified.
            InteractionItem primaryAction = entry.Actions.FirstOrDefault(a => a == entry.Actions.ElementAtOrDefault(0));
            if (primaryAction != null)
            {
                primaryAction.Action();
                applicationDetailsView.ApplicationDetailsChanged();
            }
        }

        protected void RunSecondaryAction(ApplicationOrModuleListEntry entry)
        {
            // Runs the item at index 1 of Actions, which is the third built item; the view is
            // notified only when one exists.
            InteractionItem secondaryAction = entry.Actions.FirstOrDefault(a => a == entry.Actions.ElementAtOrDefault(1));
            if (secondaryAction != null)
            {
                secondaryAction.Action();
                applicationDetailsView.ApplicationDetailsChanged();
            }
        }

        private void RunFirstActionIfAny(ApplicationOrModuleListEntry entry)
        {
            // Despite the method name, this runs the item at index 2 of Actions, the fourth built
            // item. No view notification follows.
            InteractionItem thirdAction = entry.Actions.FirstOrDefault(a => a == entry.Actions.ElementAtOrDefault(2));
            if (thirdAction != null)
            {
                thirdAction.Action();
            }
        }

        private void RunAlternateAction(ApplicationOrModuleListEntry entry)
        {
            // Runs the item at index 3 of Actions; the four-item example above has only three
            // Actions, so nothing runs for it.
            InteractionItem alternateAction = entry.Actions.FirstOrDefault(a => a == entry.Actions.ElementAtOrDefault(3));
            if (alternateAction != null)
            {
                alternateAction.Action();
            }
        }

        private ActionType MapActionType(InteractionItem action)
        {
            string label = action.Label;
            // The label is compared with localized resource strings, so the mapping only works
            // with labels built from those same strings.
            if (label == StringResources.LookupString(95922))
            {
                return ActionType.StartFree;
            }
            if (label == StringResources.LookupString(95950))
            {
                return ActionType.SubscribePlan;
            }
            if (label == StringResources.LookupString(95960))
            {
                return ActionType.ManageAccount;
            }
            if (label == StringResources.LookupString(95952))
            {
                return ActionType.ViewPayment;
            }

            // Any label other than the four listed throws, so callers must only pass items built
            // with one of those labels.
            throw new NotImplementedException(StringResources.LookupString(95977));
        }

        /// <summary>
        /// Clear the list
        /// </summary>
        public void Clear()
        {
        }

        public IEnumerable<ApplicationOrModuleListEntry> GetItems()
        {
            // Returns the module entries built by BuildModuleEntries, not the dependency entries
            // in allEntries that FindEntry searches.
            return EntryIndex.Values;
        }

        /// <summary>
        /// Refresh the list.
        /// </summary>
        public void RefreshList(bool silent, bool fetchFromServer)
        {
            // With neither field set, ApplyEntries reapplies the held info and entries, which is
            // what a call with fetchFromServer false does.
            var refresher = new ApplicationEntriesRefresher { Owner = this };

            if (!ServerCommunicationsHub.IsLoggedIn)
            {
                return;
            }
            // A refresh is skipped while an edit is being saved, so it cannot overwrite the info
            // being saved.
            if (refreshing)
            {
                return;
            }
            // TryEnter does not wait: a second caller returns at once while the first refresh
            // holds lockSync. lockSync is always taken before lockAsync.
            if (Monitor.TryEnter(lockSync))
            {
                try
                {
                    // The info is read once, so the fetch of the application and of its
                    // dependencies both use the same key even if ApplicationInfo changes
                    // meanwhile.
                    ApplicationInfo appInfo = ApplicationInfo;
                    refresher.Entries = null;
                    refresher.NewInfo = null;
                    if (fetchFromServer)
                    {
                        refresher.NewInfo = RefreshApplicationInfo(appInfo);
                        refresher.Entries = BuildDependencyEntries(appInfo);
                    }

                    // Both fetches are done before lockAsync is taken, so the lock is held only
                    // while the results are applied and not during server calls.
                    logger.LockWithTrace(StringResources.LookupString(95999), lockAsync, refresher.ApplyEntries);

                    // If serverPagePresenter is disposed, we don't refresh the view
                    if (serverPagePresenter.IsDisposed)
                    {
                        return;
                    }

                    applicationDetailsView.ApplicationDetailsChanged();
                    OnEnvironmentChanged(EnvironmentChangeType.AppSection);
                }
                catch (CommunicationException ex)
                {
                    // Errors caused by an interrupted thread, and every error of a silent refresh,
                    // are dropped without a message. Exceptions of other types are not caught here
                    // and propagate after lockSync is released.
                    if(!ex.GetInnerExceptions().Any(e => e is ThreadInterruptedException) && !silent)
                    {
                        Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter,
                            ex.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo)
                        );
                    }
                }
                finally
                {
                    Monitor.Exit(lockSync);
                }
            }
        }

        public void ScrollToHome()
        {
        }

        private void RefreshEntryDetails()
        {
            // This also runs from ApplicationChangeScope and ApplicationEntriesRefresher, so while
            // an edit is saved the header keeps its old values.
            if (ApplicationInfo == null || refreshing)
            {
                return;
            }

            // Adding a dependency is allowed only when ShouldListModules finds a listable
            // application.
            allowAddDependency = ShouldListModules(ApplicationInfo);
            applicationEntry.Name = ApplicationInfo.Name;
            applicationEntry.Description = ApplicationInfo.Description;
            applicationEntry.Icon = new Icon(ApplicationInfo.Icon, StringResources.LookupString(94488).ToIcon());
            // If several modules match, the first in module order is used; if none match, the name
            // is null.
            applicationEntry.FrontOfficeEspaceName = ApplicationInfo.Modules.Where(IsFrontOfficeModule).Select(m => m.Name).FirstOrDefault();
            applicationEntry.BackOfficeEspaceName = ApplicationInfo.Modules.Where(IsBackOfficeModule).Select(m => m.Name).FirstOrDefault();
            applicationEntry.SegmentationKind = ApplicationInfo.ApplicationKind;
            applicationEntry.ApplicationInfo = ApplicationInfo;

            // Listeners get the same applicationEntry object on every refresh, updated in place.
            applicationListEntryChanged?.Invoke(applicationEntry);

            UpdateUploadState();
        }

        /// <summary>
        /// Builds an entry from a given application info.
        /// </summary>
        /// <param name="applicationInfo">The application info</param>
        /// <param name="addInfoToList">Whether the entry's type and actions are filled in.</param>
        private ApplicationOrModuleListEntry CreateApplicationEntry(ApplicationInfo applicationInfo, bool addInfoToList = true)
        {
            // The icon is built from the raw bytes, with a resource icon passed as the unset
            // alternative.
            byte[] iconData = applicationInfo.Icon;
            var unsetIcon = StringResources.LookupString(94530).ToIcon();
            var icon = new Icon(iconData, unsetIcon);

            var entry = new ApplicationOrModuleListEntry(applicationInfo.Key, applicationInfo.ApplicationKind, 
                applicationInfo.Name, applicationInfo.Description, icon, ApplicationVisibility.IsApplicationVisible(applicationInfo.Key), applicationInfo.ForgeBaseVersion)
            {
                FrontOfficeEspaceName = applicationInfo.FrontOfficeESpaceName,
                BackOfficeEspaceName = applicationInfo.BackOfficeESpaceName,
                IsInstalled = true,
                IsInstalling = false,
                IsIsolated = applicationInfo.IsIsolated
            };
            // Without this step the entry has no type, default action or actions; only its basic
            // fields are filled.
            if(addInfoToList)
            {
                ConfigureEntry(entry);
            }

            return entry;
        }

        /// <summary>
        /// Create a custom mapping for modules based on its key.
        /// 
        /// The Id of a module only depends on the position in the solution,
        /// so it is not a possible key to identify modules.
        /// </summary>
        private void BuildModuleEntries()
        {
            // A new dictionary is built each time and assigned at the end, so readers of
            // EntryIndex never see it half filled.
            var checker = new ModuleAccessChecker { Owner = this, Entries = new Dictionary<string, ApplicationOrModuleListEntry>() };
            // ApplicationInfo is dereferenced without a null check, so it must be set before this
            // runs. With no modules, EntryIndex becomes an empty dictionary.
            if (ApplicationInfo.Modules.Any())
            {
                // Modules for which IsModuleAccessible is false are left out of the index.
                ApplicationInfo.Modules.Where(checker.IsModuleAccessible).Apply(checker.AddModuleEntry);
            }

            EntryIndex = checker.Entries;
        }

        /// <summary>
        /// Sets the type, the default action and the other actions of an entry.
        /// </summary>
        /// <param name="entry">The entry</param>
        private void ConfigureEntry(ApplicationOrModuleListEntry entry)
        {
            // Application is the fallback type for every kind not named in the switch, including
            // Application entries.
            entry.Type = ModuleType.Application;
            switch (entry.ItemKind)
            {
                case ApplicationOrModuleListEntry.Kind.ModuleFromMetadataResolver:
                    entry.Type = ModuleType.ExtensionWithNoPermissions;
                    break;
                case ApplicationOrModuleListEntry.Kind.ManuallyCreatedModule:
                    // Only the module whose key matches the front office module key is home; every
                    // other manually created module is marked not home.
                    if (entry.Key == ApplicationInfo.FrontOfficeESpaceKey)
                    {
                        entry.IsHome = true;
                        // The page-level home-published flag follows the last home entry
                        // configured; it is true only when that entry is both published and valid.
                        this.isHomePublished = entry.IsPublished && entry.IsValid;
                    }
                    else
                    {
                        entry.IsHome = false;
                    }
                    if (entry.SegmentationKind != null)
                    {
                        // Inside a Library application a service module keeps the Application
                        // type. For example, in a Service-kind application a service module
                        // becomes ConsumedService.
                        if (ApplicationInfo?.ApplicationKind != SegmentationKind.Library)
                        {
                            if (SegmentationUtil.IsService(entry.SegmentationKind.Value))
                            {
                                entry.Type = ModuleType.ConsumedService;
                            }
                        }
                        // Checked after the service test, so a module that is a library is typed
                        // ConsumedLibrary whatever the application kind.
                        if (SegmentationUtil.IsLibrary(entry.SegmentationKind.Value))
                        {
                            entry.Type = ModuleType.ConsumedLibrary;
                        }
                    }

                    break;
            }
            IEnumerable<InteractionItem> actions = BuildInteractionItems(entry);

            // An empty item list gives a null default action and no further actions.
            entry.DefaultAction = actions.FirstOrDefault();
            entry.Actions = actions.Skip(1);
        }

        /// <summary>
        /// Create an entry for a module.
        /// </summary>
        /// <param name="moduleInfo">The module returned from the module service.</param>
        protected ApplicationOrModuleListEntry CreateModuleEntry(ModuleInfo moduleInfo)
        {
            // Module entries start with an empty icon and are always marked visible.
            var entry = new ApplicationOrModuleListEntry(moduleInfo.Key, moduleInfo.ESpaceKind, moduleInfo.Name, moduleInfo.Description, Icon.Empty, true, -1m)
            {
                ItemKind = moduleInfo.Kind == ModuleKind.Base ? ApplicationOrModuleListEntry.Kind.ManuallyCreatedModule : ApplicationOrModuleListEntry.Kind.ModuleFromMetadataResolver,
                OwnerApplicationName = moduleInfo.ApplicationName,
                OwnerApplicationKey = moduleInfo.ApplicationKey,
                OwnerApplicationIsIsolated = moduleInfo.ApplicationIsIsolated,
                IsInstalled = true,
                IsPublished = moduleInfo.IsPublished(),
                Status = moduleInfo.Status(),
                ExtraInfo = moduleInfo.ExtraInfo(),
                State = GetModuleState(moduleInfo),
                StateMessages = moduleInfo.StateMessages()
            };

            // Configuring at creation means every module entry in EntryIndex has its type and
            // actions set.
            ConfigureEntry(entry);

            return entry;
        }

        private void UpdateUploadState()
        {
            // For libraries and services, canOpenInBrowser is left at whatever value it already
            // had.
            bool isLibraryOrService = ApplicationInfo.ApplicationKind.IsOneOf<SegmentationKind?>(SegmentationKind.Library, SegmentationKind.Service);
            if (isLibraryOrService)
            {
                return;
            }

            bool hasFrontOffice = !StringUtils.IsEmpty(ApplicationInfo.FrontOfficeESpaceName);
            bool isUploaded = false;
            if (hasFrontOffice)
            {
                // The front office module is found by key, not by the name just tested.
                ModuleInfo frontOfficeModule = ApplicationInfo.Modules.Where(MatchesFrontOfficeKey).FirstOrDefault();
                // A module counts as uploaded only when it is active and its upload date is not
                // the default DateTime. For example, an active module with no upload date gives
                // false.
                if (frontOfficeModule.IsActive && frontOfficeModule.UploadDate != default(DateTime))
                {
                    isUploaded = true;
                }
            }

            // Both conditions must hold for the application to be opened in a browser.
            canOpenInBrowser = hasFrontOffice & isUploaded;
        }

        protected IEnumerable<InteractionItem> BuildInteractionItems(ApplicationOrModuleListEntry entry)
        {
            // All actions built below capture this one scope, so they act on the entry passed in
            // here.
            var scope = new ActionBuildScope { Owner = this };
            scope.Entry = entry;
            var items = new List<InteractionItem>();

            if (entry.ItemKind.IsOneOf(ApplicationOrModuleListEntry.Kind.ManuallyCreatedModule, ApplicationOrModuleListEntry.Kind.ModuleFromMetadataResolver))
            {
                if (entry.ItemKind == ApplicationOrModuleListEntry.Kind.ManuallyCreatedModule)
                {
                    // The open item is always added first for modules, so ConfigureEntry makes it
                    // the default action.
                    items.Add(new InteractionItem(StringResources.LookupString(94580)) { Action = scope.OpenApplicationSpace });
                }
                else
                {
                    items.Add(new InteractionItem(StringResources.LookupString(94580)) { Action = scope.OpenIntegrationStudioExtension });
                }

                // The home-related item is offered only for manually created modules outside the
                // others application, when the application is unlocked by settings or is not
                // read-only.
                if (entry.ItemKind == ApplicationOrModuleListEntry.Kind.ManuallyCreatedModule && ApplicationInfo.Key != Constants.OthersApplicationKey)
                {
                    if (Settings.Instance.AllowProtectedESpacesAndExtensions(ApplicationInfo.Key) || !SegmentationHelper.IsReadOnlyApplication(ApplicationInfo.Key, null))
                    {
                        if (entry.SegmentationKind.HasValue && SegmentationUtil.IsEndUser(entry.SegmentationKind.Value))
                        {
                            // The home module gets an item that clears the front office setting;
                            // any other end-user module gets one that calls SetBackOfficeSpace.
                            if (entry.Key == ApplicationInfo.FrontOfficeESpaceKey)
                            {
                                items.Add(new InteractionItem(StringResources.LookupString(94607)) { Action = ClearFrontOfficeSpace });
                            }
                            else
                            {
                                items.Add(new InteractionItem(StringResources.LookupString(94617)) { Action = scope.SelectEntry });
                            }
                        }
                    }
                }

                // The deselect item is shown when settings unlock the module or the application,
                // or when neither the module nor the application is read-only.
                if (Settings.Instance.AllowProtectedESpacesAndExtensions(entry.Key) || Settings.Instance.AllowProtectedESpacesAndExtensions(ApplicationInfo.Key) ||
                    (!Constants.IsReadonlyESpace(entry.Key) && !SegmentationHelper.IsReadOnlyApplication(ApplicationInfo.Key, null)))
                {
                    items.Add(new InteractionItem(StringResources.LookupString(94613)) { Action = scope.DeselectEntry });
                }

                // The install item, which calls MoveModule, is shown for any module kind in an
                // application that is not read-only, and also for manually created modules in a
                // read-only application that settings unlock.
                if ((entry.ItemKind == ApplicationOrModuleListEntry.Kind.ManuallyCreatedModule && Settings.Instance.AllowProtectedESpacesAndExtensions(ApplicationInfo.Key)) ||
                    !SegmentationHelper.IsReadOnlyApplication(ApplicationInfo.Key, null))
                {
                    items.Add(new InteractionItem(StringResources.LookupString(94637)) { Action = scope.InstallEntry, Icon = new Icon(StringResources.LookupString(94630), true) });
                }
            }
            else if (entry.ItemKind == ApplicationOrModuleListEntry.Kind.Application)
            {
                // Application entries get only this one item, which becomes their default action
                // and leaves Actions empty. Entries of any other kind get no items.
                items.Add(new InteractionItem(StringResources.LookupString(94580)) { Action = scope.ShowInstalledModules });
            }

            return items;
        }

        private void SendTelemetryEvent(string eventName, TelemetryParameters extraParameters = null)
        {
            // Every event carries the application's name, database key and kind; ApplicationInfo
            // must be set.
            var parameters = new TelemetryParameters
            {
                { StringResources.LookupString(94678), ApplicationInfo.Name },
                { StringResources.LookupString(94694), ApplicationInfo.Key.DatabaseValue() },
                { StringResources.LookupString(94711), ApplicationInfo.ApplicationKind }
            };
            if (extraParameters != null)
            {
                // Extra parameters are appended after the three base ones.
                parameters.AddRange<KeyValuePair<string, object>>(extraParameters);
            }

            SSTelemetry.SystemEvent.Change(eventName, null, null, null, parameters);
        }

        private void InitializeNativeApps()
        {
            // The presenter is created only once; the SelectedTabChanged subscription is made in
            // the same branch, so this method is never subscribed twice.
            if (nativeAppsPresenter == null)
            {
                nativeAppsPresenter = PresenterFactory.Current.CreateNativeAppsPresenter(StringResources.LookupString(94215), serverPagePresenter, applicationDetailsView.NativeApps.View, ApplicationInfo);
                aggregatorWindow = ((ITopLevelPresenter)serverPagePresenter).GetOwnerAggregatorWindow();
                aggregatorWindow.SelectedTabChanged += InitializeNativeApps;
            }

            // Native apps are visible only when this page's top-level presenter is the one
            // selected in its aggregator window and the current tab is one of two specific tabs.
            nativeAppsPresenter.VisibilityChanged(aggregatorWindow.SelectedTopLevelPresenter == topLevelPresenter &&
                (currentPageName == StringResources.LookupString(94229) || currentPageName == StringResources.LookupString(94254)));
        }

        private void ShowHelp(double topicId)
        {
            // The cast truncates the topic id, so 12.9 becomes topic 12.
            HelpCommands.ShowHelpTopic(topLevelPresenter, (int)topicId, StringResources.LookupString(94267));
        }

        private void OpenApplicationInBrowser()
        {
            // The Uri constructor throws for a URL string that is not well formed, and that
            // happens before anything is opened or logged.
            Uri homeUri = new Uri(GetEntryPointUrl());

            Runtime.Instance.Open(topLevelPresenter, homeUri);

            // The telemetry event is sent only after the open call returns.
            SSTelemetry.SystemEvent.Open(StringResources.LookupString(94279), homeUri.ToString());
        }

        private void StartSampleWalkthrough()
        {
            // The walkthrough starts only when the feature is enabled and the settings say it has
            // not been seen; any error it raises is handled without being shown.
            if (FeaturesProvider.Values.PGE_Walkthrough && !Settings.Instance.HasSeenSampleAppWalkthrough)
            {
                ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(StartSampleAppWalkthrough), StringResources.LookupString(94302), ExceptionType.Walkthrough, null, null);
            }
        }

        private static bool ShouldListModules(ApplicationInfo applicationInfo)
        {
            // System, read-only and others applications never allow adding dependencies.
            if (Constants.IsSystemApplication(applicationInfo.Key) ||
                SegmentationHelper.IsReadOnlyApplication(applicationInfo.Key, null) ||
                applicationInfo.Key == Constants.OthersApplicationKey)
            {
                return false;
            }

            // Otherwise, at least one module of Espace kind is needed; an application with no
            // modules returns false.
            return applicationInfo.Modules.Any(m => m.Kind == ModuleKind.Espace);
        }

        /// <summary>
        /// Gets the entry from the key
        /// </summary>
        /// <param name="key">The key</param>
        internal ApplicationOrModuleListEntry FindEntry(string key)
        {
            // Looks in allEntries, which ApplicationEntriesRefresher sets, so an unknown key gives
            // null rather than throwing.
            allEntries.TryGetValue(key, out ApplicationOrModuleListEntry limitedEntryInfo);
            return limitedEntryInfo;
        }

        /// <summary>
        /// Gets the icon of the entry with the key
        /// </summary>
        /// <param name="key"></param>
        private Icon GetEntryIcon(string key)
        {
            // A missing entry, or one with no icon, falls back to the empty icon.
            return FindEntry(key)?.Icon ?? Icon.Empty;
        }

        private ApplicationOrModuleListEntry PickAddRemoveEntry(IList<ApplicationOrModuleListEntry> choices)
        {
            // A null result means the picker closed without a choice.
            if (ApplicationCommands.OpenAddRemovePicker(topLevelPresenter, choices, out ApplicationOrModuleListEntry entry))
            {
                return entry;
            }

            return null;
        }
    }
}
