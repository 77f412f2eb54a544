/*
 * Runs the details page for a single application on a server page. RefreshView3 builds the
 * application entry and module entries from ApplicationInfo and sets the view's read-only, kind
 * and distribution-panel flags. BindViewEvents connects the view's events to handlers here, which
 * mostly delegate to applicationOperations, serverPagePresenter or topLevelPresenter and then
 * notify the view or environment. GetApplicationDetails turns applicationEntry and the entry
 * indexes into the snapshot the view renders. The dependency handlers guard the entries with
 * entriesLock through Monitor.TryEnter, while module rebuilds and service conversion updates run
 * under applicationLockKey through logger.LockWithTrace.
 */
using BridaNia.Communication.Identity.Login;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using static ServiceStudio.Presenter.Commands.AddRemoveReferencesCommands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ApplicationKind = ServiceStudio.View.ApplicationKind;

namespace ServiceStudio.Presenter;

internal partial class ServerPagePresenter
{
    internal partial class ApplicationDetailsPresenter : IApplicationDetailsPresenter, IServerPageListPresenter, IBasePresenter, IDisposable
    {
        #region -------------------------------------------------- MVP

        private void RefreshView3()
        {
            // A new entry is built on every refresh and stored in applicationEntry, which
            // GetApplicationDetails later reads for name, icon, description, database and kind.
            var appEntry = CreateApplicationEntry(ApplicationInfo, false);
            applicationEntry = appEntry;

            applicationDetailsView.ApplicationKind = ToApplicationKind(ApplicationInfo.ApplicationKind);
            // Read-only holds for the Others application, or for a system application whose key
            // the user settings do not allow. For example, a system application for which
            // AllowProtectedESpacesAndExtensions returns false becomes read-only.
            applicationDetailsView.IsReadOnly =
                ApplicationInfo.Key == Constants.OthersApplicationKey ||
                (SegmentationHelper.IsSystemApplication(ApplicationInfo.Key, null) && !ServiceStudio.UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions.Invoke(ApplicationInfo.Key));
            // The Others key overrides whatever ToApplicationKind returned above, so that
            // application is always shown as independent modules.
            if (ApplicationInfo.Key == Constants.OthersApplicationKey)
            {
                applicationDetailsView.ApplicationKind = ApplicationKind.INDEPENDENT_MODULES;
            }
            applicationDetailsView.IsHomeLinkVisible = true;
            applicationDetailsView.ServerName = serverPagePresenter.ServerName;

            BuildModuleEntries();
            // BindViewEvents reads this flag to decide whether the four PWA-related handlers are
            // subscribed, so they are attached only if it is already true when binding runs.
            applicationDetailsView.IsDistributionPanelAvailable = IsPwaApplication();
            applicationDetailsView.IsDistributionPanelSelected = isDistributionPanelSelected;
            // When the distribution panel was already selected, the tab is set to a fixed resource
            // string and native apps are initialised, as OnSelectedTabChanged does when the user
            // switches tabs.
            if (isDistributionPanelSelected)
            {
                SelectedTab = StringResources.LookupString(95315);
                InitializeNativeApps();
            }
            if (applicationDetailsView.IsDistributionPanelAvailable)
            {
                // Application details are refreshed only when the distribution panel can be shown.
                UpdateApplicationDetails(ApplicationInfo);
            }
        }

        /// <summary>
        /// Subscriptions are made with +=. The events subscribed under the availability check are
        /// tied to the flag's value at binding time, and a later change of that flag neither adds
        /// nor removes them.
        /// </summary>
        private void BindViewEvents()
        {
            applicationDetailsView.GetApplicationDetails += GetApplicationDetails;
            applicationDetailsView.ModuleActionClicked += OnModuleActionClicked;
            applicationDetailsView.NotifyIsCreatingModuleChanged += SetIsCreatingModule;
            applicationDetailsView.CreateModuleClicked += CreateModule;
            applicationDetailsView.EditApplicationClicked += EditApplication2;
            applicationDetailsView.DeleteApplicationClicked += DeleteApplication;
            applicationDetailsView.DownloadApplicationClicked += DownloadApplication;
            applicationDetailsView.ConvertToServiceClicked += ConvertToService;
            applicationDetailsView.OpenInBrowserClicked += OpenInBrowser;
            applicationDetailsView.HomeLinkClicked += OnHomeLinkClicked;
            applicationDetailsView.SelectedTabChanged += OnSelectedTabChanged;
            applicationDetailsView.HomeModuleBecameVisible += StartSampleWalkthrough;
            applicationDetailsView.OpenDependencyClicked += OpenDependency;
            applicationDetailsView.AddDependencyClicked += AddDependency;
            applicationDetailsView.CustomResourceRequested += ResolveCustomResource;
            applicationDetailsView.GetNativeAppBuilderUrl += GetApplicationKey;
            if (applicationDetailsView.IsDistributionPanelAvailable)
            {
                applicationDetailsView.GetPwaAppUrl += GetEntryPointUrl;
                applicationDetailsView.TogglePWA += UpdatePwa;
                applicationDetailsView.OpenDoc += ShowHelp;
                applicationDetailsView.OpenApp += OpenApplicationInBrowser;
            }
        }

        [DoNotObfuscate]
        private void EditApplication2()
        {
            applicationOperations.EditApplication(ApplicationInfo, isPwaEnabled);
        }

        [DoNotObfuscate]
        internal void DeleteApplication()
        {
            // A false result leaves the user on this page. Only a successful delete navigates back
            // to the application list.
            if (!applicationOperations.DeleteApplication(ApplicationInfo))
                return;
            serverPagePresenter.ShowApplications();
        }

        [DoNotObfuscate]
        private void DownloadApplication()
        {
            applicationOperations.DownloadApplication(ApplicationInfo);
        }

        private void OpenInBrowser()
        {
            applicationOperations.OpenInBrowser(ApplicationInfo);
        }

        /// <summary>
        /// Converts the application to a service. The user confirms first, then fresh info is
        /// fetched in a slow operation. If that info is editable, its kind and template are
        /// switched to service and written back. Each outcome sends its own telemetry event:
        /// declined, converted, update failed or not convertible.
        /// </summary>
        [DoNotObfuscate]
        private void ConvertToService()
        {
            var fetcher = new ApplicationInfoFetcher();
            fetcher.Owner = this;
            // Clearing Message means that any failure detail shown later comes only from this
            // run's fetch or update.
            fetcher.Message = null;
            // The login requirement is checked before the user is asked to confirm anything.
            topLevelPresenter.ServerCommunicationsProvider.MustBeLoggedIn();

            if (Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ConvertApplication_Confirm,
                    StringUtils.ToLabel(ApplicationInfo.ApplicationKind.ToString())) != ShowMessageResult.Yes)
            {
                SendTelemetryEvent(StringResources.LookupString(96064), null);
                return;
            }

            var updater = new ApplicationCreateOrUpdater();
            updater.Fetcher = fetcher;
            updater.UpdatedInfo = Runtime.Instance.DoVerySlowOperation(topLevelPresenter, StringResources.LookupString(95336),
                updater.Fetcher.FetchApplicationInfo, VerySlowOperationId.ConvertApplicationToService);

            // A null fetch result or a non-editable application skips the update and falls through
            // to the not-convertible path.
            if (updater.UpdatedInfo != null && IsEditableApplication(updater.UpdatedInfo))
            {
                updater.UpdatedInfo.ApplicationKind = SegmentationKind.Service;
                // The template key is replaced together with the kind, so the converted
                // application uses the default service template.
                updater.UpdatedInfo.TemplateKey = Constants.ServiceDefaultTemplateESpaceKey;
                if (Runtime.Instance.DoVerySlowOperation(topLevelPresenter, string.Format(StringResources.LookupString(95368), updater.UpdatedInfo.Name),
                        updater.CreateOrUpdate, VerySlowOperationId.UpdateApplication))
                {
                    // Applying the updated info locally runs under applicationLockKey, the same
                    // key CreateModule uses when rebuilding module entries.
                    logger.LockWithTrace(StringResources.LookupString(95401), applicationLockKey, updater.ApplyUpdatedInfo);
                    applicationDetailsView.ApplicationDetailsChanged();
                    OnEnvironmentChanged(EnvironmentChangeType.ApplicationDetailsChange);
                    SendTelemetryEvent(StringResources.LookupString(95448), null);
                    Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ConvertApplication_Converted, SegmentationKind.Service.DisplayName());
                    return;
                }

                SendTelemetryEvent(StringResources.LookupString(95456), null);
                // When the update fails, the fetcher's message detail is passed if present and
                // null otherwise.
                Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ConvertApplication_Error,
                    SegmentationKind.Service.DisplayName(), updater.Fetcher.Message?.Detail);
                return;
            }

            // Falls back to the current ApplicationInfo when the fetch returned nothing, so the
            // telemetry below still has a key and modules.
            var applicationDetails = updater.UpdatedInfo ?? ApplicationInfo;

            // Records whether the application is a system one and whether any of its modules is of
            // kind Espace.
            TelemetryParameters props = new TelemetryParameters
            {
                { StringResources.LookupString(96019), SegmentationHelper.IsSystemApplication(applicationDetails.Key, null) },
                { StringResources.LookupString(96037), applicationDetails.Modules.Any(m => m.Kind == ModuleKind.Espace) }
            };

            SendTelemetryEvent(StringResources.LookupString(95476), props);
            Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ConvertApplication_NotConvertible);
        }

        private void OnHomeLinkClicked()
        {
            // A logged-out user gets the login dialog instead of the application list.
            if (ServerCommunicationsHub.IsLoggedIn)
            {
                serverPagePresenter.ShowApplications();
            }
            else
            {
                topLevelPresenter.ShowLoginDialog();
            }
        }

        private void OnSelectedTabChanged(string selectedTab, TelemetrySystemEvent gtmEvent)
        {
            SelectedTab = selectedTab;
            // Native apps are re-initialised on every tab switch, whichever tab was chosen.
            InitializeNativeApps();
            // Telemetry is sent only when a label exists. Null source, target and context are
            // replaced with empty strings.
            if (gtmEvent.label != null)
            {
                SSTelemetry.SystemEvent.Select(
                    gtmEvent.label,
                    gtmEvent.source ?? string.Empty,
                    gtmEvent.target ?? string.Empty,
                    gtmEvent.context ?? string.Empty,
                    gtmEvent.parameters);
            }
        }

        private ViewResource ResolveCustomResource(string resource, params string[] values)
        {
            // The application's own key resolves to its icon, with a default icon named by a
            // resource string as the fallback. Any other resource string is treated as an entry
            // key.
            if (resource == ApplicationInfo.Key.ToString())
            {
                return new ServiceStudio.Model.Icon(ApplicationInfo.Icon, ServiceStudio.Model.ModelExtensions.ToIcon(StringResources.LookupString(96096))).ToViewResource();
            }
            ServiceStudio.Model.Icon icon = GetEntryIcon(resource);
            return icon.ToViewResource();
        }

        private void OpenDependency(string dependencyKey)
        {
            // TryEnter does not wait. If another thread holds entriesLock, the click is dropped
            // without any action.
            if (Monitor.TryEnter(entriesLock))
            {
                try
                {
                    var item = FindEntry(dependencyKey);

                    // An unknown key, or an entry with no DefaultAction, does nothing.
                    if (item == null)
                        return;

                    item.DefaultAction?.Action();
                }
                finally
                {
                    Monitor.Exit(entriesLock);
                }
            }
        }

        /// <summary>
        /// If the module is not yet open in the owner aggregator window, it is opened through
        /// serverPagePresenter, selected, and the add/remove references runner runs in its context.
        /// Otherwise the existing aggregator is selected and the toolbar command runs on it.
        /// </summary>
        private void OpenEntry(ApplicationOrModuleListEntry module)
        {
            IAggregatorPresenter aggregatorPresenter;
            if (topLevelPresenter.GetOwnerAggregatorWindow().GetAggregatorForESpace(module.Key) == null)
            {
                var runner = new AddRemoveReferencesRunner();
                runner.Presenter = serverPagePresenter.OpenESpace(module, module.OwnerApplicationName);
                // A null presenter from OpenESpace ends the call without selecting anything.
                if (runner.Presenter == null)
                    return;
                topLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter = runner.Presenter;
                runner.Presenter.ExecuteInContext(runner.RunAddRemoveReferences, false, true);
                return;
            }

            // The aggregator is looked up again here rather than reused from the check above, and
            // a null result stops the call.
            aggregatorPresenter = topLevelPresenter.GetOwnerAggregatorWindow().GetAggregatorForESpace(module.Key);
            if (aggregatorPresenter == null)
                return;
            topLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter = aggregatorPresenter;
            AddRemoveReferencesFromToolBar.Instance.Execute(aggregatorPresenter, aggregatorPresenter);
        }

        private void AddDependency()
        {
            ApplicationOrModuleListEntry module;
            // As with OpenDependency, a held lock drops the request. OpenEntry then runs while
            // entriesLock is still held.
            if (Monitor.TryEnter(entriesLock))
            {
                try
                {
                    if (!allowAddDependency)
                        return;
                    // Only module entries count, not the application entry. The query is lazy, so
                    // Count, Single and ToList each enumerate EntryIndex.Values again inside the
                    // lock.
                    var selectedEntries = EntryIndex.Values.Where(e => e.ItemKind != ApplicationOrModuleListEntry.Kind.Application);
                    // One candidate is used directly, and several go through PickAddRemoveEntry.
                    // For example, three modules open the picker, while no modules leave module
                    // null and nothing opens.
                    module = selectedEntries.Count() switch
                    {
                        1 => selectedEntries.Single(),
                        > 1 => PickAddRemoveEntry(selectedEntries.ToList()),
                        _ => null
                    };

                    if (module is not null)
                        OpenEntry(module);
                }
                finally
                {
                    Monitor.Exit(entriesLock);
                }
            }
        }

        private bool CreateModule(string moduleName, NewModuleType moduleType)
        {
            bool created = CreateNewModule(moduleName, moduleType);

            // Module entries are rebuilt only after a successful creation, under
            // applicationLockKey. The result goes back to the view either way.
            if (created)
                logger.LockWithTrace(StringResources.LookupString(96170), applicationLockKey, BuildModuleEntries);

            return created;
        }

        #endregion

        #region -------------------------------------------------- UI Methods

        protected ApplicationDetails GetApplicationDetails()
        {
            // Visible entries are ordered by kind first, then alphabetically by name within each
            // kind.
            IEnumerable<ApplicationOrModuleListEntry> appToDisplay = EntryIndex.Values
                .Where(e => e.IsVisible)
                .OrderBy(e => e.ItemKind)
                .ThenBy(e => e.Name);

            IEnumerable<ApplicationOrModuleListEntry> libraries = null;
            // Dependencies stay null until allEntries has been loaded, and the view then receives
            // no dependency array.
            if (allEntries != null)
            {
                libraries = allEntries.Values.OrderBy(e => e.Name);
            }

            // Libraries are allowed only when cross-device is enabled, the entry's segmentation
            // kind is known and on the new runtime, and the library-modules feature is supported.
            var isLibrary = crossDeviceEnabled
                && applicationEntry.SegmentationKind.HasValue
                && SegmentationUtil.IsNewRuntime(applicationEntry.SegmentationKind.Value)
                && ServiceStudio.ModelFeatures.ModelFeatures.LibraryModules.CanBeUsedInServerAndServiceStudio(topLevelPresenter);
            string applicationDescription = applicationEntry.Description;
            string applicationDescriptionProtected = applicationEntry.Description;

            // For a system application the user settings do not allow, a note is appended to both
            // the description and the tooltip. A separator, which is a different resource for
            // each, comes first only when the existing text is non-empty. An empty description
            // therefore becomes just the note.
            if (!ServiceStudio.UserSettings.Settings.Instance.AllowProtectedESpacesAndExtensions.Invoke(applicationEntry.Key) && SegmentationHelper.IsSystemApplication(applicationEntry.Key, null))
            {
                applicationDescriptionProtected += (!StringUtils.IsEmpty(applicationDescriptionProtected) ? StringResources.LookupString(96200) : string.Empty) + StringResources.LookupString(96206);
                applicationDescription += (!StringUtils.IsEmpty(applicationDescription) ? StringResources.LookupString(96239) : string.Empty) + StringResources.LookupString(96206);
            }

            var details = new ApplicationDetails()
            {
                isReadOnly = applicationDetailsView.IsReadOnly,
                hasIcon = !applicationEntry.Icon.Binary.IsEmpty(),
                iconGeneration = applicationEntry.Icon.ByteChecksum,
                icon = applicationEntry.Icon.ConvertToViewIcon<object>(applicationEntry.ApplicationInfo ?? (object)applicationEntry, applicationDetailsView),
                name = applicationEntry.Name,
                description = applicationDescriptionProtected,
                databaseName = applicationEntry.DatabaseName,
                tooltip = applicationDescription,
                appKey = applicationEntry.Key.ToString(),
                kind = ToApplicationKind(applicationEntry.SegmentationKind),
                isDevelopmentPurpose = IsDevelopmentPurpose,
                canOpenInBrowser = canOpenInBrowser,
                appCanBeConvertedToService = IsEditableApplication(ApplicationInfo),
                hasTemplate = IsTemplateUpdatable(),
                templateName = templateName,
                newModuleName = GenerateDefaultModuleName(),
                isReactiveEnabled = crossDeviceEnabled,
                isCustomServiceTemplate = ApplicationInfo.TemplateKey != Constants.ServiceDefaultTemplateESpaceKey.Parent,
                isNew = IsNew,
                isLibrariesAllowed = isLibrary,
                allowAddDependency = allowAddDependency,
                modules = appToDisplay.Select(ToApplicationModule).ToArray(),
                dependencies = libraries != null ? libraries.Select(ToApplicationDependency).ToArray() : null,
                pwaStatus = pwaStatus,
                isPWAEnabled = isPwaEnabled,
            };

            // Same override as in RefreshView3. The Others application is also flagged as the
            // independent-modules application.
            if (ApplicationInfo.Key == Constants.OthersApplicationKey)
            {
                details.isIndependentModulesApplication = true;
                details.kind = ApplicationKind.INDEPENDENT_MODULES;
            }

            return details;
        }

        /// <summary>
        /// Builds a URL to the login host, including the port segment only when PortNumber has a
        /// value. Its path carries a springboard URL that holds the escaped username, the given
        /// url, the escaped app key, the host, the current ticks and the escaped encrypted secret.
        /// The ticks make the result vary with the time of the call.
        /// </summary>
        private static string BuildLoginUrl(string appKey, string url, ILoginInfoBase loginInfo)
        {
            var escapedAppStudioToken = Uri.EscapeDataString(loginInfo.GetBase64EncryptedSecretForWebServiceRequest());

            var host = loginInfo.HostInfo.HostName;
            var username = Uri.EscapeDataString(loginInfo.UserName);
            var applicationKey = Uri.EscapeDataString(appKey);
            var ticks = DateTime.Now.Ticks;
            var port = loginInfo.HostInfo.PortNumber.HasValue ? $"{StringResources.LookupString(96236)}{loginInfo.HostInfo.PortNumber}" : "";
            var springboardUrl = $"{StringResources.LookupString(96226)}{username}{StringResources.LookupString(96255)}{url}{StringResources.LookupString(96246)}{applicationKey}{StringResources.LookupString(95756)}{host}{StringResources.LookupString(95769)}{ticks}{StringResources.LookupString(95763)}{escapedAppStudioToken}";

            return $"{StringResources.LookupString(95784)}{host}{port}{StringResources.LookupString(95783)}{StringResources.LookupString(95781)}{StringResources.LookupString(95783)}{springboardUrl}";
        }

        private static ApplicationKind GetApplicationKind(ApplicationOrModuleListEntry module)
        {
            // A null or unlisted kind falls to the default and is shown as independent modules.
            switch (module.SegmentationKind)
            {
                case SegmentationKind.Library:
                    return ApplicationKind.LIBRARY;
                case SegmentationKind.Application:
                    // The Others application is stored as an Application, but it is shown as
                    // independent modules.
                    if (module.Key == Constants.OthersApplicationKey)
                        return ApplicationKind.INDEPENDENT_MODULES;
                    return ApplicationKind.APPLICATION;
                case SegmentationKind.Service:
                    return ApplicationKind.Service;
                case SegmentationKind.Workflow:
                    return ApplicationKind.WORKFLOW;
                default:
                    return ApplicationKind.INDEPENDENT_MODULES;
            }
        }

        private void SetIsCreatingModule(bool isCreatingModule)
        {
            IsCreatingModule = isCreatingModule;
            // The environment is notified so that listeners outside the view see the changed
            // creating state.
            OnEnvironmentChanged(EnvironmentChangeType.ApplicationDetailsChange);
        }

        private void OnModuleActionClicked(string moduleKey, ActionType actionType)
        {
            // Keys missing from EntryIndex are ignored, and action types without a case below do
            // nothing.
            if (!EntryIndex.TryGetValue(moduleKey, out ApplicationOrModuleListEntry module))
                return;
            switch (actionType)
            {
                case ActionType.Open:
                    InvokeDefaultAction(module);
                    break;
                case ActionType.OpenWith:
                    RunSecondaryAction(module);
                    break;
                // Structure maps to the primary action, and ArtifactsFolder runs the first action
                // only if the entry has one.
                case ActionType.Structure:
                    RunPrimaryAction(module);
                    break;
                case ActionType.ArtifactsFolder:
                    RunFirstActionIfAny(module);
                    break;
                case ActionType.Delete:
                    RunAlternateAction(module);
                    break;
            }
        }

        #endregion
    }
}
